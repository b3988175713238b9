/// <summary>
/// A share in a town shop (town DLC): once bought it pays its income every PayOffPeriodHours game
/// hours. PayOffHours counts the hours to the next payment.
/// </summary>
public class PartInShopManager
{
    public static readonly PartInShopManager Singleton = new PartInShopManager();

    public int PayOffPeriodHours = 24;
    public int Income = 1000;
    public bool PartBought;
    public int PayOffHours = 24;

    /// <summary>Called for every game hour passed.</summary>
    public void HourPass()
    {
        if (!PartBought)
            return;
        PayOffHours--;
        if (PayOffHours <= 0)
        {
            PayOffHours = PayOffPeriodHours;
            SavesManager.Profile.ChangePiastres(Income, true);
        }
    }

    /// <summary>The buy button shows while no share is owned.</summary>
    public bool ShowBuyButton()
    {
        return !PartBought;
    }
}
