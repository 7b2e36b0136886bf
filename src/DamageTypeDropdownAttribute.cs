/*
 * Empty marker attribute, which DamageSO applies to its damage-type name field.
 */
using UnityEngine;

public class DamageTypeDropdownAttribute : PropertyAttribute
{
}
