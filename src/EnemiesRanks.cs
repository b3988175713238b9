// 0..7 / rat: (crab)
public enum EnemiesRanks : int // Enemy Level
{
    /// <summary>
    /// Skelet is 0, so it is also the value of an unset EnemiesRanks field.
    /// </summary>
    Skelet = 0, FistRank = 1,
    SecondRank = 2, ThirdRank = 3,
    FourthRank = 4, FifhRank = 5,
    SixthRank = 6, Crab = 7,
}
