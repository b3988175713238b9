/// <summary>
/// Lists 23 achievements with explicit integer values 0 to 22, one each and no gaps; reordering the
/// names keeps their numbers because every value is written out.
/// </summary>
public enum Achievement : int
{
    Manuevers = 0,
    Legends = 1,
    Oscars = 2,
    Forts = 3,
    Piastres = 4,
    FractionRating = 5,
    RamKills = 6,
    Boarding = 7,
    PoisonedAspid = 8,
    TeamRecover = 9,
    LeviathanDeaths = 10,
    Multiplayer = 11,
    Tutor = 12,
    Tornados = 13,
    MeetDev = 14,
    DlcLanging = 15,
    DlcChina = 16,
    Doctor = 17,
    CreatureProtector = 18,
    Deceiver = 19,
    Saint = 20,
    Maestro = 21,
    Tricky = 22,
}
