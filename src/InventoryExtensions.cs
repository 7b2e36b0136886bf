/*
 * Maps weapon and upgrade enums onto one shared InventoryType range and back: weapons occupy the
 * first values, with InventoryType equal to WeaponType minus one, and upgrades follow directly
 * after.
 */
using TalmeTec.Inventory;
using System;
using UnityEngine;

public static class InventoryExtensions
{
    /// <summary>
    /// WeaponType value 0 has no InventoryType slot; WeaponType 1 maps to InventoryType 0.
    /// </summary>
    public static InventoryType toInventoryType(this WeaponType weaponType)
    {
        return (InventoryType)((int)weaponType - 1);
    }

    /// <summary>
    /// With, say, 4 WeaponType values, upgrades start at InventoryType 3: UpgradeType 0 gives 4 - 1
    /// + 0 = 3.
    /// </summary>
    public static InventoryType toInventoryType(this UpgradeType upgradeType)
    {
        return (InventoryType)(Enum.GetValues(typeof(WeaponType)).Length - 1 + (int)upgradeType);
    }
    /// <summary>
    /// Shifts back to WeaponType numbering and accepts 1 up to the WeaponType count minus one, so
    /// WeaponType 0 can never result.
    /// </summary>
    public static bool isWeaponType(this InventoryType inventoryType)
    {
        int numericValue = (int)inventoryType + 1;
        int weaponTypeCount = Enum.GetValues(typeof(WeaponType)).Length;

        return numericValue >= 1 && numericValue < weaponTypeCount;
    }
    /// <summary>
    /// Uses the same range check as isWeaponType; values outside it throw InvalidCastException
    /// instead of producing an undefined WeaponType.
    /// </summary>
    public static WeaponType toWeaponType(this InventoryType inventoryType)
    {
        int numericValue = (int)inventoryType + 1;
        int weaponTypeCount = Enum.GetValues(typeof(WeaponType)).Length;
        if (numericValue >= 1 && numericValue < weaponTypeCount)
        {
            return (WeaponType)(numericValue);
        }
        else
            throw new InvalidCastException("Invalid InventoryType for WeaponType conversion");
    }
    
    public static bool isUpgradeType(this InventoryType inventoryType)
    {
        int numericValue = (int)inventoryType + 1;
        int weaponTypeCount = Enum.GetValues(typeof(WeaponType)).Length;
        int upgradeTypeCount = Enum.GetValues(typeof(UpgradeType)).Length;

        return numericValue >= weaponTypeCount && numericValue < weaponTypeCount + upgradeTypeCount;
    }
    /// <summary>
    /// Continuing the 4-weapon example, InventoryType 3 gives 4, which is in range and returns
    /// UpgradeType 4 - 4 = 0. Anything outside the upgrade range throws.
    /// </summary>
    public static UpgradeType toUpgradeType(this InventoryType inventoryType)
    {
        int numericValue = (int)inventoryType + 1;
        int weaponTypeCount = Enum.GetValues(typeof(WeaponType)).Length;
        int upgradeTypeCount = Enum.GetValues(typeof(UpgradeType)).Length;
        if (numericValue >= weaponTypeCount && numericValue < weaponTypeCount + upgradeTypeCount)
        {
            return (UpgradeType)(numericValue - weaponTypeCount);
        }
        else
            throw new InvalidCastException("Invalid InventoryType for UpgradeType conversion");
    }
}
