/// <summary>
/// What icons for markers in map are ussed
/// </summary>
public enum EventIcons : int
{
    /// <summary>
    /// None is 0, the default of an unset field; values 1 to 14 follow without gaps.
    /// </summary>
    None = 0,
    Ship = 1,
    Monster = 2,
    Skull = 3,
    Chest = 4,
    Fort = 5,
    Map = 6,
    Land = 7,
    Town = 8,
    Town1 = 9,
    Town2 = 10,
    Town3 = 11,
    DlcTown1 = 12,
    DlcTown2 = 13,
    DlcTown3 = 14,
}
