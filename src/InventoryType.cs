/// <summary>
/// Every inventory item: the weapons first (in WeaponType order without Default), then the
/// upgrades (in UpgradeType order), as InventoryExtensions maps them.
/// </summary>
public enum InventoryType
{
    Melee,
    Raycast,
    Projectile,
    Health,
    Stamina
}
