using UnityEngine;

/// <summary>
/// The part of an object that weapons and projectiles hit: it attaches a damage script and names
/// the IDamageable that the script hurts.
/// </summary>
public interface IDamageableHitbox : IDamageable
{
    /// <summary>
    /// Attaches the damage described by damageSO; returns whether a damage script was applied.
    /// </summary>
    bool applyDamageScript(DamageSO damageSO, Vector3 direction, bool applyKnockBack = false);

    /// <summary>
    /// The object whose health the attached damage scripts lower.
    /// </summary>
    IDamageable getDamageable();
}
