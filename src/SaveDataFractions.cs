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

    public int_z[] fractionToPlayer = SaveDataBase.NewArray(FRACTIONS, 0);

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


    public void CheckValues()
    {
        fractionToPlayer = SaveDataBase.Fix(fractionToPlayer, FRACTIONS, 0);
        for (int i = 0; i < fractionToPlayer.Length; i++)
        {
            fractionToPlayer[i].Set(Math.Max(MIN, Math.Min(MAX, fractionToPlayer[i].Get())));
        }
    }
}
