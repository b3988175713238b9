using System;

/// <summary>Human-readable name of an enum member (CommandTypes), read with EnumExtensions.GetAttribute.</summary>
[AttributeUsage(AttributeTargets.Field)]
public class DisplayNameUniversalAttribute : Attribute
{
    public string DisplayName;

    public DisplayNameUniversalAttribute(string displayName)
    {
        DisplayName = displayName;
    }
}
