/// <summary>
/// Player upgrade kinds placed on the monster grid; each placed one adds Constants.UPGRADE_VALUES
/// to the matching base value.
/// </summary>
public enum UpgradeType
{
    Health,
    Stamina
}
