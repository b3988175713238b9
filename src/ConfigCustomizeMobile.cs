/// <summary>
/// What the ship wears on the mobile cosmetics screen: the item index of each decor kind put on
/// the ship by dropping it into its slot (taken from ConfigPanel's current index of that kind).
/// </summary>
public static class ConfigCustomizeMobile
{
    public static int herbIndexOnship;
    public static int flagIndexOnship;
    public static int noseIndexOnship;
    public static int caseIndexOnship;
    public static int auraIndexOnship;
    public static int bortIndexOnship;
    public static int patchIndexOnship;
    public static int waterIndexOnship;
}
