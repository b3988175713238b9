/*
 * Reads an enum value as an int, or fetches a custom attribute placed on its named member.
 */
using System.Reflection;
using System;

public static class EnumExtensions
{
    public static int ToInt32(this Enum enumObj)
    {
        // Unboxing to int works only for enums whose underlying type is int; other enums throw
        // InvalidCastException.
        return (int)(ValueType)enumObj;
    }

    public static T GetAttribute<T>(this Enum value) where T : Attribute
    {
        Type type = value.GetType();
        string name = Enum.GetName(type, value);

        object[] customAttributes = type.GetField(name).GetCustomAttributes(typeof(T), false);

        return (customAttributes.Length == 0) ? null : ((T)customAttributes[0]);
    }

}
