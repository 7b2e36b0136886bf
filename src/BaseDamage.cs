using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the damage scripts that a DamageSO attaches to a hit object. init copies the asset's
/// values and finds what to hurt; subclasses decide when the damage lands and how the tint blinks.
/// </summary>
public abstract class BaseDamage : MonoBehaviour
{
    protected int damageAmount;
    protected Vector3 damageDirection;
    protected Color damageTintColor;
    protected IDamageable damageableObject;
    protected List<Material> materials = new List<Material>();
    protected Color originalColor;

    /// <summary>
    /// Called right after AddComponent, before Start. Finds the damageable through the
    /// IDamageableHitbox on this GameObject and remembers the colour of the first material, which
    /// OnDestroy puts back on all of them.
    /// </summary>
    public virtual void init(DamageSO damageSO, Vector3 direction)
    {
        this.damageAmount = damageSO.amount;
        this.damageDirection = direction;
        this.damageTintColor = damageSO.tintColor;
        this.damageableObject = GetComponent<IDamageableHitbox>().getDamageable();

        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            this.materials.AddRange(renderer.materials);
        }

        if (this.materials.Count > 0)
        {
            // A damage script already on the object may have tinted them: keep the colour it keeps.
            BaseDamage first = GetComponent<BaseDamage>();
            this.originalColor = first != this ? first.originalColor : this.materials[0].color;
        }
    }

    /** Sets every collected material to the given colour */
    protected void setMaterialsColorTint(Color color)
    {
        foreach (Material material in this.materials)
        {
            material.color = color;
        }
    }

    /** Restores the original colour when the damage script is removed */
    protected void OnDestroy()
    {
        setMaterialsColorTint(this.originalColor);
    }
}
