/*
 * Stores the learned level of each of the twelve skills and reads them through All, an array built
 * in field order so that a SkillTypes value indexes it directly. Summ adds every level to give the
 * points spent. CheckValues repairs a deserialised instance: it puts a new zero counter in place
 * of any null one and clamps each level into 0..MAX_LEVEL. It belongs after loading and before
 * GetSkillLevel, Summ or ResetValues, which call every counter without a null check.
 */
using System;
using Newtonsoft.Json;

/// <summary>
/// The learnable skills, in the order of the skill window's buttons.
/// </summary>
public enum SkillTypes
{
    /// <summary>
    /// These values index All, so their order must stay the same as the array's.
    /// </summary>
    RepairValue = 0,
    RepairLimit = 1,
    HealChance = 2,
    HealAuto = 3,
    ShootDistance = 4,
    ShootPrecision = 5,
    ArtefactEnergy = 6,
    ArtefactPower = 7,
    SailsManeurity = 8,
    SailsSpeed = 9,
    AbordageDefence = 10,
    AbordageDamage = 11,
}

/// <summary>
/// Learned skill levels. Each pair of skills shares 4 levels in the skill window.
/// </summary>
[Serializable]
public class SaveDataSkills
{
    public const int MAX_LEVEL = 4;

    public int_z repairValue = new int_z(0);
    public int_z repairLimit = new int_z(0);
    public int_z healChance = new int_z(0);
    public int_z healAuto = new int_z(0);
    public int_z shootDistance = new int_z(0);
    public int_z shootPrecision = new int_z(0);
    public int_z artefactEnergy = new int_z(0);
    public int_z artefactPower = new int_z(0);
    public int_z sailsManeurity = new int_z(0);
    public int_z sailsSpeed = new int_z(0);
    public int_z abordageDefence = new int_z(0);
    public int_z abordageDamage = new int_z(0);

    /// <summary>
    /// A new array is built on each read, but it holds the field objects themselves, so Set on an
    /// element changes the field; ResetValues relies on this.
    /// </summary>
    int_z[] All
    {
        get
        {
            return new int_z[] { repairValue, repairLimit, healChance, healAuto, shootDistance, shootPrecision,
                artefactEnergy, artefactPower, sailsManeurity, sailsSpeed, abordageDefence, abordageDamage };
        }
    }

    /// <summary>
    /// All learned levels together, i.e. the skill points spent.
    /// </summary>
    [JsonIgnore]
    public int Summ
    {
        get
        {
            int s = 0;
            foreach (int_z v in All)
            {
                s += v.Get();
            }
            return s;
        }
    }

    public int GetSkillLevel(SkillTypes type)
    {
        // A value outside 0..11 throws IndexOutOfRangeException.
        return All[(int)type].Get();
    }

    public void ResetValues()
    {
        foreach (int_z v in All)
        {
            v.Set(0);
        }
    }

    public void CheckValues()
    {
        foreach (var f in typeof(SaveDataSkills).GetFields())
        {
            if (f.FieldType != typeof(int_z))
            {
                continue;
            }
            int_z v = f.GetValue(this) as int_z;
            if (v == null)
            {
                f.SetValue(this, new int_z(0));
            }
            else
            {
                // Example: a stored 7 becomes 4 and a stored -2 becomes 0.
                v.Set(Math.Max(0, Math.Min(MAX_LEVEL, v.Get())));
            }
        }
    }
}
