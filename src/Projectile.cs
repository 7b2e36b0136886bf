/*
 * Moves a pooled projectile in a straight line from where it was enabled to an end point set by
 * the firing weapon, then hands it back to the pool. Its trigger damage comes from the base class.
 * On a damaging hit it spawns an impact prefab, plays a sound at that spot and returns itself to
 * the pool at once.
 */
using UnityEngine;

public class Projectile : SecondaryTriggerDamage
{
    [SerializeField]
    private GameObject damagePrefab;
    [SerializeField]
    private AudioClip audioClip;
    [SerializeField]
    private float volume;

    [HideInInspector]
    public WeaponTypeUnion weaponType;
    [HideInInspector]
    public Vector3 endPosition;
    [HideInInspector]
    public float totalTime;
    [HideInInspector]
    public float elapsedTime;

    private AudioSource projectileSFX;
    private float startTime;
    private Vector3 startPosition;

    private void Awake()
    {
        this.projectileSFX = this.GetComponent<AudioSource>();
    }

    /// <summary>
    /// Start time and position are recorded on every enable because pooled objects are reused, so
    /// the flight begins wherever the object sits when it is enabled.
    /// </summary>
    private void OnEnable()
    {
        this.startTime = Time.time;
        this.startPosition = this.transform.position;
        if (this.projectileSFX != null && this.projectileSFX.clip != null)
        {
            AudioManager.Instance.playSFX(this.projectileSFX);
        }
    }

    private void OnDisable()
    {
        if (this.projectileSFX != null && this.projectileSFX.clip != null)
        {
            this.projectileSFX.Stop();
        }
    }

    private void Update()
    {
        // Elapsed time is measured from OnEnable, and the frame after it reaches totalTime snaps
        // to the end point and returns the object. Example: with a totalTime of 0.75 s, the return
        // happens on the first frame after 0.75 s have passed.
        if (this.elapsedTime < this.totalTime)
        {
            this.elapsedTime = Time.time - this.startTime;
            float t = Mathf.Clamp01(this.elapsedTime / this.totalTime);
            this.transform.position = Vector3.Lerp(this.startPosition, this.endPosition, t);

        }
        else
        {
            this.transform.position = this.endPosition;

            DestructionPool.Instance.returnProjectile(this.weaponType, this.gameObject);
        }
    }

    protected override void onCollision()
    {
        if (this.damagePrefab)
        {
            Instantiate(this.damagePrefab, this.transform.position, Quaternion.identity);
        }

        if (this.audioClip)
        {
            AudioManager.Instance.playSFXAtPoint(this.audioClip, this.transform.position, this.volume);
        }

        // The projectile goes back to the pool right after its first damaging hit.
        DestructionPool.Instance.returnProjectile(this.weaponType, this.gameObject);
    }
}
