using System;

/*
 * Represents a union type for AIWeaponType and WeaponType.
 * This type holds a value of either AIWeaponType or WeaponType,
 * ensuring only one of them is set at a time.
 */
public struct WeaponTypeUnion
{
    private WeaponType? weaponType;
    private AIWeaponType? aiWeaponType;

    /// <summary>
    /// Each constructor sets exactly one side; a default instance has neither set.
    /// </summary>
    public WeaponTypeUnion(WeaponType type)
    {
        this.weaponType = type;
        this.aiWeaponType = null;
    }

    public WeaponTypeUnion(AIWeaponType type)
    {
        this.weaponType = null;
        this.aiWeaponType = type;
    }

    public bool hasWeaponType => weaponType.HasValue;
    public bool hasAIWeaponType => aiWeaponType.HasValue;

    /// <summary>
    /// Throws when this union holds the other kind; check hasWeaponType first.
    /// </summary>
    public WeaponType Weapon
    {
        get
        {
            if (!weaponType.HasValue)
            {
                throw new InvalidOperationException("WeaponType is not set.");
            }
            return weaponType.Value;
        }
    }

    public AIWeaponType AIWeapon
    {
        get
        {
            if (!aiWeaponType.HasValue)
            {
                throw new InvalidOperationException("AIWeaponType is not set.");
            }
            return aiWeaponType.Value;
        }
    }

    public string name()
    {
        if (hasWeaponType)
        {
            return Enum.GetName(typeof(WeaponType), Weapon);
        }

        // For a default instance with neither set, this throws from the AIWeapon getter.
        return Enum.GetName(typeof(AIWeaponType), AIWeapon);
    }
}
