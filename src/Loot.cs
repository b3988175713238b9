/// <summary>
/// A ship's loot table. Entry i drops goods TowarIndex[i] (-1 piastres, -2 gold) with a chance of
/// TowarChance[i] percent, in an amount from TowarMin[i] to TowarMax[i].
/// </summary>
[System.Serializable]
public class Loot
{
    public string ID;
    public int[] TowarIndex = new int[0];
    public int[] TowarChance = new int[0];
    public int[] TowarMin = new int[0];
    public int[] TowarMax = new int[0];
}
