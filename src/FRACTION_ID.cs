/// <summary>
/// Fraction indexes by name, as SaveDataFractions.fractionToPlayer and ship lists use them.
/// </summary>
public enum FRACTION_ID
{
    PLAYER = 0,
    ISLA_DE_MUERTE = 1,
    ISLA_DE_MUERTE_SUPPLY = 2,
    GREAT_BRITAIN = 3,
    PIRATES_HERMITS = 4,
    SPAIN = 5,
    FRANCE = 6,
    NEDERLAND = 7,
}
