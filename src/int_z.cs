using System.Collections.Generic;
using System.IO;

/// <summary>
/// A plain int holder kept as a reference, so that a value stored in several places
/// (saves, ships, prices) is read and written through Get/Set.
/// </summary>
[System.Serializable]
public class int_z
{
    private int value;

    public static int_z i_true { get { return new int_z(1); } }

    public static int_z False { get { return new int_z(0); } }

    public int_z() { }

    public int_z(int v)
    {
        value = v;
    }

    public int Get()
    {
        return value;
    }

    public void Set(int v)
    {
        value = v;
    }

    /// <summary>Reads the next line of an old text save as the value.</summary>
    public int_z LoadOldSave(StreamReader reader)
    {
        return new int_z(int.Parse(reader.ReadLine()));
    }

    /// <summary>Reads line <paramref name="index"/> of an old text save and moves the cursor on.</summary>
    public int_z LoadOldSave(List<string> lines, ref int index)
    {
        if (index >= lines.Count)
        {
            return new int_z(0);
        }
        return new int_z(int.Parse(lines[index++]));
    }

    public static implicit operator int(int_z z)
    {
        return z.value;
    }

    public static implicit operator int_z(int v)
    {
        return new int_z(v);
    }

    public static int_z operator ++(int_z z)
    {
        return new int_z(z.value + 1);
    }

    public static int_z operator --(int_z z)
    {
        return new int_z(z.value - 1);
    }

    public override string ToString()
    {
        return value.ToString();
    }
}
