/** The weapons an AI agent can hold; WeaponManager keeps one prefab and DestructionPool one pool per value */
public enum AIWeaponType
{
    Rifle,
    Launcher
}
