/*
 * Counts play events and lets quests read any counter through a switch from StatisticParameters to
 * the matching field, with 0 for a value the switch doesn't know. CalculateStatMiss derives a
 * whole-number miss rate from two of the counters. CheckValues repairs a deserialised instance
 * through reflection, putting a new zero counter in place of any null or negative one.
 */
using System;

/// <summary>
/// The counters a quest can test through GetStatisticValue; the values follow the fields of
/// SaveDataStatistics.
/// </summary>
public enum StatisticParameters
{
    HAWK_far_shoot = 0,
    RAM_hits = 1,
    SPIDER_knipp_canonb = 2,
    SNAKE_pois_canonb = 3,
    distancePassed = 4,
    questsDone = 5,
    legendsDone = 6,
    totalGold = 7,
    totalTrade = 8,
    canonballsShoot = 9,
    canonballsMiss = 10,
    kills = 11,
    lose = 12,
    abordagesTotal = 13,
    abordagesFailed = 14,
    timesEscaped = 15,
    towersDestroyed = 16,
    monstersKilled = 17,
}

/// <summary>
/// Play statistics shown in the journal; they only grow, except where a cheat sets them.
/// </summary>
[Serializable]
public class SaveDataStatistics
{
    /// <summary>
    /// These are declared in the order of StatisticParameters, but reads go through the switch, so
    /// nothing depends on that order.
    /// </summary>
    public int_z HAWK_far_shoot = new int_z(0);
    public int_z RAM_hits = new int_z(0);
    public int_z SPIDER_knipp_canonb = new int_z(0);
    public int_z SNAKE_pois_canonb = new int_z(0);
    public int_z distancePassed = new int_z(0);
    public int_z questsDone = new int_z(0);
    public int_z legendsDone = new int_z(0);
    /// <summary>Piastres earned in total.</summary>
    public int_z totalGold = new int_z(0);
    public int_z totalTrade = new int_z(0);
    public int_z canonballsShoot = new int_z(0);
    public int_z canonballsMiss = new int_z(0);
    public int_z kills = new int_z(0);
    public int_z lose = new int_z(0);
    public int_z abordagesTotal = new int_z(0);
    public int_z abordagesFailed = new int_z(0);
    public int_z timesEscaped = new int_z(0);
    public int_z towersDestroyed = new int_z(0);
    public int_z monstersKilled = new int_z(0);

    public int GetStatisticValue(StatisticParameters parameter)
    {
        switch (parameter)
        {
            // Returning an int_z where an int is expected relies on an implicit conversion that
            // int_z defines.
            case StatisticParameters.HAWK_far_shoot: return HAWK_far_shoot;
            case StatisticParameters.RAM_hits: return RAM_hits;
            case StatisticParameters.SPIDER_knipp_canonb: return SPIDER_knipp_canonb;
            case StatisticParameters.SNAKE_pois_canonb: return SNAKE_pois_canonb;
            case StatisticParameters.distancePassed: return distancePassed;
            case StatisticParameters.questsDone: return questsDone;
            case StatisticParameters.legendsDone: return legendsDone;
            case StatisticParameters.totalGold: return totalGold;
            case StatisticParameters.totalTrade: return totalTrade;
            case StatisticParameters.canonballsShoot: return canonballsShoot;
            case StatisticParameters.canonballsMiss: return canonballsMiss;
            case StatisticParameters.kills: return kills;
            case StatisticParameters.lose: return lose;
            case StatisticParameters.abordagesTotal: return abordagesTotal;
            case StatisticParameters.abordagesFailed: return abordagesFailed;
            case StatisticParameters.timesEscaped: return timesEscaped;
            case StatisticParameters.towersDestroyed: return towersDestroyed;
            case StatisticParameters.monstersKilled: return monstersKilled;
        }
        // Reached only for a value outside the enum, such as a cast integer.
        return 0;
    }

    /// <summary>
    /// Missed balls as a percentage of those shot, 0 before the first shot.
    /// </summary>
    public int CalculateStatMiss()
    {
        if (canonballsShoot.Get() <= 0)
        {
            return 0;
        }
        // Integer division truncates: 7 misses out of 30 shots give 700 / 30 = 23. A zero or
        // negative shot count has already returned 0 above, so this line never divides by zero.
        return canonballsMiss.Get() * 100 / canonballsShoot.Get();
    }

    public void CheckValues()
    {
        // A missing counter becomes 0 and a negative one is raised to 0.
        foreach (var f in typeof(SaveDataStatistics).GetFields())
        {
            int_z v = f.GetValue(this) as int_z;
            // Every public field must be an int_z. Unlike SaveDataSkills there is no type filter,
            // so a field of another type would give null here and SetValue would then throw. No
            // upper bound is applied.
            if (v == null || v.Get() < 0)
            {
                f.SetValue(this, new int_z(0));
            }
        }
    }
}
