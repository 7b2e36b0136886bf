/// <summary>
/// Player weapon kinds. Default comes first and means "no weapon"; InventoryExtensions relies on
/// that by shifting the other values down by one to reach InventoryType.
/// </summary>
public enum WeaponType
{
    Default,
    Melee,
    Raycast,
    Projectile
}
