/*
 * Hitscan weapon that fires repeatedly while attacking, at a randomised interval around fireRate.
 * Each shot casts a ray from the muzzle toward the target up to missDistance and applies the
 * weapon hit to the first collider found. It then animates a pooled tracer to the hit point or the
 * miss point. updateWeapon must be called each frame with the current target for shots to happen,
 * while startAttack and stopAttack only switch firing on and off.
 */
using System.Collections;
using UnityEngine;

public class RaycastWeapon : BaseWeapon
{
    [SerializeField]
    protected Transform raycastOrigin;
    [SerializeField]
    protected float fireRate = 0.2f;
    [SerializeField]
    protected float projectileSpeed = 20f;
    [SerializeField]
    protected GameObject projectilePrefab;
    [SerializeField]
    protected float missDistance = 15f;

    protected DestructionPool destructionPool;
    protected WeaponSlot parentSlot;

    private bool isFiring;
    private Ray ray;
    private RaycastHit hitInfo;
    private float lastFireTime;
    private float currFireRate;

    public GameObject ProjectilePrefab
    {
        get { return projectilePrefab; }
    }

    public float FireRate
    {
        get { return fireRate; }
    }

    private void Start()
    {
        this.useOnWeaponFire = true;
        this.destructionPool = DestructionPool.Instance;
    }

    public void setParentSlot(WeaponSlot slot)
    {
        this.parentSlot = slot;
    }
    public override void updateWeapon(float deltaTime, Vector3 target)
    {
        if (this.isFiring)
        {
            updateFiring(deltaTime, target);
        }
    }

    public override void startAttack()
    {
        base.startAttack();
        this.isFiring = true;
        // Each interval is drawn from fireRate ± 0.1 s, so a fireRate of 0.2 gives 0.1 to 0.3 s
        // between shots.
        this.currFireRate = Random.Range(this.fireRate - 0.1f, this.fireRate + 0.1f);
        // Resetting the clock here means the first shot comes one interval after the attack
        // starts, not immediately.
        this.lastFireTime = Time.time;
    }

    public override void stopAttack()
    {
        this.isFiring = false;
    }

    public void updateFiring(float deltaTime, Vector3 target)
    {
        // At most one shot fires per call, so an interval shorter than a frame still yields only
        // one shot per frame.
        if (Time.time - this.lastFireTime >= this.currFireRate)
        {
            this.fireBullet(target);
            this.lastFireTime = Time.time;
            this.currFireRate = Random.Range(this.fireRate - 0.1f, this.fireRate + 0.1f);
        }
    }
    public override bool isAttacking()
    {
        return isFiring;
    }

    protected virtual void fireBullet(Vector3 target)
    {
        ray.origin = this.raycastOrigin.position;
        // Ray normalises the assigned direction, so the miss point below lies exactly missDistance
        // from the origin.
        ray.direction = target - this.ray.origin;

        // Only the layers that UtilsLayers returns for the weapon's own layer are tested.
        LayerMask layerMask = UtilsLayers.getCollidingLayerMask(this.gameObject.layer);
        if (Physics.Raycast(this.ray, out hitInfo, missDistance, layerMask))
        {

            weaponHit(hitInfo.collider.gameObject);
            // The tracer is only visual, since the damage was already applied by weaponHit above.
            StartCoroutine(playTrail(this.ray.origin, this.hitInfo.point));
        }
        else
        {
            StartCoroutine(playTrail(
                this.ray.origin, 
                this.ray.origin + this.ray.direction * this.missDistance));
        }

        playAttackSFX();
        if (parentSlot)
        {
            parentSlot.onWeaponFire();
        }
    }

    private IEnumerator playTrail(Vector3 start, Vector3 end)
    {
        Vector3 dir = (end - start).normalized;
        GameObject projectile = destructionPool.spawnProjectile(weaponType, start, Quaternion.LookRotation(dir));

        if (!projectile)
        {
            yield break;
        }

        UtilsLayers.setLayerRecursively(projectile, this.gameObject.layer);

        float distance = Vector3.Distance(start, end);
        float totalTime = distance / this.projectileSpeed;
        float elapsedTime = 0f;

        while (elapsedTime < totalTime)
        {
            float t = Mathf.Clamp01(elapsedTime / totalTime);
            // Lerps from the tracer's current position rather than from start, so each frame
            // covers a growing fraction of the remaining gap. The snap after the loop places it
            // exactly at end after roughly distance / projectileSpeed seconds.
            projectile.transform.position = Vector3.Lerp(projectile.transform.position, end, t);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        projectile.transform.position = end;

        TrailRenderer trail = projectile.GetComponent<TrailRenderer>();
        if (trail)
        {
            // Waiting for the trail's lifetime lets the trail fade fully before the object goes
            // back to the pool.
            yield return new WaitForSeconds(trail.time);
        }

        destructionPool.returnProjectile(weaponType, projectile);
    }
}
