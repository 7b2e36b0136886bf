/*
 * Tracks only whether a swing is in progress: starting and stopping an attack toggle the flag, and
 * per-frame updates do nothing.
 */
using UnityEngine;

public class MeleeWeapon : BaseWeapon
{
    private bool isSwinging;

    public MeleeWeapon() : base()
    {
         this.isSwinging = false;
    }
    public override void updateWeapon(float deltaTime, Vector3 target)
    {
    }

    public override void startAttack()
    {
        base.startAttack();

        this.isSwinging = true;
    }

    /// <summary>
    /// Unlike startAttack, this does not call the base method.
    /// </summary>
    public override void stopAttack()
    {
        this.isSwinging = false;
    }

    public override bool isAttacking()
    {
        return this.isSwinging;
    }
}
