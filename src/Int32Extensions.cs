/*
 * Formats ints with spaces as thousand separators, e.g. 1234567 as "1 234 567", and converts ints
 * to enum values.
 */
using System;
using System.Globalization;

public static class Int32Extensions
{
    public static string ToStringWithThousands(this int i)
    {
        return i.ToString("N0", CultureInfo.InvariantCulture).Replace(',', ' ');
    }

    public static T ToEnum<T>(this int i)
    {
        return (T)Enum.ToObject(typeof(T), i);
    }

}
