using UnityEngine;

/// <summary>
/// Anything that has health and can be hurt.
/// </summary>
public interface IDamageable
{
    /// <summary>
    /// Lowers health by amount, hit along direction; returns whether the object is now dead or
    /// destroyed.
    /// </summary>
    bool takeDamage(int amount, Vector3 direction, bool applyKnockBack = false);
}
