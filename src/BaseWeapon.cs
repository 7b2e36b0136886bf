using UnityEngine;

/// <summary>
/// Base of every weapon, player or AI. Whoever spawns a weapon sets its weaponType (the pool it
/// came from); the holder drives it with startAttack, updateWeapon and stopAttack.
/// </summary>
public abstract class BaseWeapon : MonoBehaviour
{
    /** The pool this weapon was spawned from, set by whoever spawns it */
    public WeaponTypeUnion weaponType;

    /** Damage applied to whatever the weapon hits */
    public DamageSO weaponDamageSO;

    /// <summary>
    /// True: the weapon reports each shot to its WeaponSlot itself. False: the slot counts the
    /// start of an attack as the use.
    /// </summary>
    public bool useOnWeaponFire;

    /// <summary>
    /// Hook for subclasses; the base weapon has nothing of its own to set up when an attack starts.
    /// </summary>
    public virtual void startAttack()
    {
    }

    public abstract void stopAttack();

    /** Runs every frame the holder updates the weapon, aiming at target */
    public abstract void updateWeapon(float deltaTime, Vector3 target);

    public abstract bool isAttacking();

    /// <summary>
    /// Applies this weapon's damage through the IDamageableHitbox of the hit object or one of its
    /// parents, along the direction from the weapon to the hit object. Objects without a hitbox
    /// are left alone.
    /// </summary>
    protected void weaponHit(GameObject hitObject)
    {
        IDamageableHitbox hitbox = hitObject.GetComponentInParent<IDamageableHitbox>();
        if (hitbox != null)
        {
            Vector3 direction = hitObject.transform.position - this.transform.position;
            hitbox.applyDamageScript(this.weaponDamageSO, direction);
        }
    }

    /** Plays the weapon's own AudioSource through the AudioManager */
    protected void playAttackSFX()
    {
        AudioManager.Instance.playSFX(GetComponent<AudioSource>());
    }
}
