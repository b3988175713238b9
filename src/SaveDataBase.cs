using System;

/// <summary>
/// Base of every record SavesManager reads and writes as "TSF" plus JSON. CheckValues runs after
/// each load and repairs values an older or damaged file left out of range.
/// </summary>
[Serializable]
public class SaveDataBase
{
    public virtual void CheckValues()
    {
    }

    /// <summary>An array of length counters, each holding value.</summary>
    internal static int_z[] NewArray(int length, int value)
    {
        var a = new int_z[length];
        for (int i = 0; i < length; i++)
        {
            a[i] = new int_z(value);
        }
        return a;
    }

    /// <summary>The array grown to length (new entries hold value) and its missing entries filled.</summary>
    internal static int_z[] Fix(int_z[] a, int length, int value)
    {
        if (a == null || a.Length < length)
        {
            var n = NewArray(length, value);
            if (a != null) Array.Copy(a, n, a.Length);
            a = n;
        }
        for (int i = 0; i < a.Length; i++)
        {
            if (a[i] == null) a[i] = new int_z(value);
        }
        return a;
    }
}
