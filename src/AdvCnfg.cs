/// <summary>The game's balance numbers.</summary>
public static class AdvCnfg
{
    /// <summary>World units per point of shooting distance (goods' _distance and a hull's Base_Range).</summary>
    public static float DistanceEtalon = 2f;
    /// <summary>Chance in percent that a lost crewman dies rather than being wounded, before the healing skill.</summary>
    public static int PercentKill = 50;
    /// <summary>Standing lost with a faction for sinking one of its ships.</summary>
    public static int frac_points = 20;
    /// <summary>Further standing lost for sinking an ally, and gained with one's own faction for sinking its enemy.</summary>
    public static int frac_points_allay = 10;
    /// <summary>Prices of opening the first and second perk slot (piastres) and of the second in gold.</summary>
    public static int OpenSlotPrc1 = 5000;
    public static int OpenSlotPrc2 = 15000;
    public static int OpenSlotPrc3 = 30;
    /// <summary>Port fee for a town whose faction does not welcome the player.</summary>
    public static int PortEnterPrice = 500;
    /// <summary>Standing with the town's faction from which entering is free.</summary>
    public static int_z Frac_town_acces = new int_z(0);
    /// <summary>Set when the player must dock again on coming back from a landing.</summary>
    public static bool RequirePortEnter;
    /// <summary>Repair price in piastres per missing hull or sail point, and its share paid in gold.</summary>
    public static float MulPriceRepair = 2f;
    public static float MulPriceRepairPremium = 0.01f;
    /// <summary>Global map: speed factor of time while sailing, and game hours per second at that factor 1.</summary>
    public static float MapSpeed_K = 1f;
    public static float Time_Speed = 0.5f;
}
