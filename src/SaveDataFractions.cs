using System;
using Newtonsoft.Json;

/// <summary>
/// The player's standing with each fraction, from -1000 (war) to 1000 (ally).
/// </summary>
[Serializable]
public class SaveDataFractions
{
    public const int MIN = -1000;
    public const int MAX = 1000;
    const int FRACTIONS = 9;

    public int_z[] fractionToPlayer = NewArray();

    [JsonIgnore]
    public int count
    {
        get { return fractionToPlayer.Length; }
    }

    /// <summary>
    /// Adds delta to the standing with fraction, kept within -1000..1000.
    /// </summary>
    public void ChangeFrac2Player(int fraction, int delta)
    {
        fractionToPlayer[fraction].Set(Math.Max(MIN, Math.Min(MAX, fractionToPlayer[fraction].Get() + delta)));
    }

    public void ChangeFrac2Player(FRACTION_ID fraction, int delta)
    {
        ChangeFrac2Player((int)fraction, delta);
    }

    static int_z[] NewArray()
    {
        var a = new int_z[FRACTIONS];
        for (int i = 0; i < a.Length; i++)
        {
            a[i] = new int_z(0);
        }
        return a;
    }

    public void CheckValues()
    {
        if (fractionToPlayer == null || fractionToPlayer.Length < FRACTIONS)
        {
            var a = NewArray();
            if (fractionToPlayer != null)
            {
                Array.Copy(fractionToPlayer, a, fractionToPlayer.Length);
            }
            fractionToPlayer = a;
        }
        for (int i = 0; i < fractionToPlayer.Length; i++)
        {
            if (fractionToPlayer[i] == null)
            {
                fractionToPlayer[i] = new int_z(0);
            }
            fractionToPlayer[i].Set(Math.Max(MIN, Math.Min(MAX, fractionToPlayer[i].Get())));
        }
    }
}
