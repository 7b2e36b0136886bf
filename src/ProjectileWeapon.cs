/*
 * Fires a physical pooled projectile instead of a hitscan ray. It spawns the projectile at the
 * muzzle, matches its world scale to the weapon, and gives it the weapon's damage, end point and
 * flight time. It then plays the fire sound and notifies the parent slot.
 */
using UnityEngine;

public class ProjectileWeapon : RaycastWeapon
{
    protected override void fireBullet(Vector3 target)
    {
        Vector3 start = this.raycastOrigin.position;
        Vector3 dir = target - start;
        // The end point lies missDistance along the aim line, whatever the target's distance.
        Vector3 end = start + dir.normalized * this.missDistance;
        GameObject projectile = destructionPool.spawnProjectile(weaponType, start, Quaternion.LookRotation(dir));
        if (!projectile)
        {
            return;
        }

        UtilsLayers.setLayerRecursively(projectile, this.gameObject.layer);
        Vector3 weaponScale = this.transform.lossyScale;
        Vector3 parentScale = projectile.transform.parent.lossyScale;
        // Sets local scale so the world scale matches the weapon: a weapon scale of 2 under a pool
        // parent of 0.5 gives 4. The spawned object must have a parent.
        projectile.transform.localScale = new Vector3(
                weaponScale.x / parentScale.x,
                weaponScale.y / parentScale.y,
                weaponScale.z / parentScale.z
            );

        if (projectile.TryGetComponent(out Projectile bullet))
        {
            bullet.damageSO = weaponDamageSO;
            bullet.weaponType = this.weaponType;
            bullet.endPosition = end;
            // Example: 15 units at a speed of 20 gives a 0.75 s flight.
            bullet.totalTime = missDistance / this.projectileSpeed;
            bullet.elapsedTime = 0f;
        }
        else
        {
            // Without a Projectile component, the object goes straight back to the pool and no
            // sound or slot callback happens.
            DestructionPool.Instance.returnProjectile(weaponType, projectile);
            return;
        }

        playAttackSFX();
        if (parentSlot)
        {
            parentSlot.onWeaponFire();
        }
    }
}
