/*
 * Applies its assigned DamageSO to any damageable hitbox that enters its trigger, then calls an
 * overridable hook for subclasses.
 */
using UnityEngine;

public class SecondaryTriggerDamage : MonoBehaviour
{
    [HideInInspector]
    public DamageSO damageSO;

    protected void OnTriggerEnter(Collider collider)
    {
        if (damageSO && collider.TryGetComponent(out IDamageableHitbox hitbox))
        {
            // Direction points from this object to the hit collider, and knockback is always off
            // here.
            Vector3 direction = collider.transform.position - this.transform.position;
            hitbox.applyDamageScript(this.damageSO, direction, false);
            this.onCollision();
        }
    }

    protected virtual void onCollision()
    {
    }
}
