/*
 * Applies a DamageSO's full amount in one hit when it starts. It then blinks the target's
 * materials toward the tint colour and back before removing itself.
 */
using UnityEngine;

public class InstantDamage : BaseDamage
{
    protected bool applyKnockBack;
    protected float blinkDuration = 0.1f;
    protected float blinkTimer = 0;
    protected bool blinkOut = false;

    protected void Start()
    {
        // The hit lands once, using the direction and knockback flag set during attachment.
        this.damageableObject.takeDamage(this.damageAmount, this.damageDirection, this.applyKnockBack);
    }

    protected void Update()
    {
        // Each phase lasts blinkDuration (0.1 s), so the whole blink takes about 0.2 s. Color.Lerp
        // clamps t, so an overshooting last frame still ends on the target colour.
        if (this.blinkTimer < this.blinkDuration)
        {
            this.blinkTimer += Time.deltaTime;
            float t = this.blinkTimer / this.blinkDuration;
            Color newColor = Color.Lerp(this.originalColor, this.damageTintColor, t);
            if (this.blinkOut)
            {
                newColor = Color.Lerp(this.damageTintColor, this.originalColor, t);
            }
            this.setMaterialsColorTint(newColor);
        }
        else
        {
            if(!this.blinkOut)
            {
                this.blinkOut = true;
                this.blinkTimer = 0f;
            }
            else
            {
                Destroy(this);
            }
        }
    }

    public virtual void setApplyKnockBack(bool applyKnockBack)
    {
        this.applyKnockBack = applyKnockBack;
    }
}
