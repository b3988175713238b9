using System;

/// <summary>
/// What the player has bought. The purchase flags hold a PurchaseStatus value.
/// </summary>
[Serializable]
public class SaveDataPurchases
{
    /// <summary>
    /// Values of the purchase flags; saves store them as plain ints.
    /// </summary>
    public static class PurchaseStatus
    {
        public const int NotPurchased = 0;
        public const int Purchased = 1;
    }

    public int_z fullVersionPurchased = new int_z(PurchaseStatus.NotPurchased);
    public int_z noAdsPurchased = new int_z(PurchaseStatus.NotPurchased);
    public int_z mapsPurchased = new int_z(PurchaseStatus.NotPurchased);
    public int_z shipsPurchased = new int_z(PurchaseStatus.NotPurchased);
    public int_z legendsPurchased = new int_z(PurchaseStatus.NotPurchased);
    public int_z dlc_unlock = new int_z(0);
    public int_z dlc3_unlock = new int_z(0);
    public bool wasGoldPurchased;
    /// <summary>Seconds left of the double-piastres booster.</summary>
    public float doublePiastresTimeRemains;

    public void CheckValues()
    {
        if (fullVersionPurchased == null) fullVersionPurchased = new int_z(PurchaseStatus.NotPurchased);
        if (noAdsPurchased == null) noAdsPurchased = new int_z(PurchaseStatus.NotPurchased);
        if (mapsPurchased == null) mapsPurchased = new int_z(PurchaseStatus.NotPurchased);
        if (shipsPurchased == null) shipsPurchased = new int_z(PurchaseStatus.NotPurchased);
        if (legendsPurchased == null) legendsPurchased = new int_z(PurchaseStatus.NotPurchased);
        if (dlc_unlock == null) dlc_unlock = new int_z(0);
        if (dlc3_unlock == null) dlc3_unlock = new int_z(0);
        if (doublePiastresTimeRemains < 0f)
        {
            doublePiastresTimeRemains = 0f;
        }
    }
}
