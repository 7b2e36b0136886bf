/*
 * Holds one damage configuration as an asset and attaches the matching damage component to a
 * target object. The damage class is stored as a type-name string and resolved on each access, and
 * both attach methods validate it before adding anything. addDamageComponent either lengthens an
 * existing damage-over-time component or adds a new component and hands it this asset's values
 * through init.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "NewDamageSO", menuName = "Damage/Type")]
public class DamageSO : ScriptableObject
{
    [SerializeField]
    [DamageTypeDropdown]
    private string damageName;
    /// <summary>
    /// Resolved with Type.GetType on every read, so it is null when the stored name matches no
    /// loadable type.
    /// </summary>
    public System.Type DamageType
    {
        get
        {
            return System.Type.GetType(damageName);
        }
    }
    public int amount;

    public int staminaCost;

    public float duration;

    public Color tintColor;
    public GameObject particlePrefab;

    public bool attachDamage(GameObject parent, Vector3 direction, bool applyKnockBack = false)
    {
        if (!isValidDamageType())
        {
            Debug.LogError("Invalid damage type specified. The type must be a subclass of BaseDamage and a MonoBehaviour.");
            return false;
        }

        addDamageComponent(parent, direction, applyKnockBack);
        return true;
    }

    public bool attachDamage<T>(GameObject parent, Vector3 direction, bool applyKnockBack = false)
    {
        if (!isValidDamageType())
        {
            Debug.LogError("Invalid damage type specified. The type must be a subclass of BaseDamage and a MonoBehaviour.");
            return false;
        }

        // Returns false with no log when the configured damage class is neither T nor derived from
        // it, so the component is added only on a match.
        if (!typeof(T).IsAssignableFrom(DamageType))
        {
            return false;
        }

        addDamageComponent(parent, direction, applyKnockBack);

        return true;
    }

    private bool isValidDamageType()
    {
        if (DamageType == null ||
            !typeof(BaseDamage).IsAssignableFrom(DamageType) || 
            !typeof(MonoBehaviour).IsAssignableFrom(DamageType))
        {
            return false;
        }

        return true;
    }
    private void addDamageComponent(GameObject parent, Vector3 direction, bool applyKnockBack)
    {
        Component comp = parent.GetComponent(DamageType);

        // Only one damage-over-time component of a given class stays on an object: a repeat hit
        // keeps the existing one and may lengthen it instead of stacking a second.
        if (typeof(DoTDamage).IsAssignableFrom(DamageType) && comp)
        {
            DoTDamage dotComp = comp as DoTDamage;
            dotComp.extendDuration(duration);

            return;
        }

        BaseDamage damageComp = parent.AddComponent(DamageType) as BaseDamage;

        InstantDamage instantComp = damageComp as InstantDamage;
        // Knockback is set before init so it is in place when the component's Start applies the
        // hit, and Unity runs Start only after AddComponent returns.
        if (instantComp)
        {
            instantComp.setApplyKnockBack(applyKnockBack);
        }

        // init copies this asset's values onto the new component, and Start reads them later, so
        // this call has to happen here.
        damageComp.init(this, direction);
    }
}
