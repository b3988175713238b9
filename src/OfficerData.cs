/// <summary>
/// Holds an officer's tovar, its inventory entry index and the slot it is equipped in, with -1
/// meaning none.
/// </summary>
public class OfficerData
{
    public OfficerData(Tovar tovar, int tovIndex, int slotIndex)
    {
        this.Tovar = tovar;
        this.TovIndex = tovIndex;
        this.SlotIndex = slotIndex;
    }

    public Tovar Tovar { get; set; }

    public int TovIndex { get; set; }

    public int SlotIndex { get; set; }
}
