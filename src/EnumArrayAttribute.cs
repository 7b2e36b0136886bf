/*
 * Inspector attribute that stores the enum type an array field is paired with, as on numToGuard.
 */
using System;
using UnityEngine;

public class EnumArrayAttribute : PropertyAttribute
{
    public EnumArrayAttribute(Type enumType)
    {
        this.enumType = enumType;
    }
    public Type enumType;
}
