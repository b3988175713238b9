using System.Globalization;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's analytics: each event is written to the log, and the counters kept in the profile
/// (SaveDataProfile.analitics) are updated.
/// </summary>
public class Analytics
{
    public static readonly Analytics singletone = new Analytics();

    bool inBattle;
    bool moraleLow;
    bool sessionCounted;

    static void Log(string eventName)
    {
        Debug.Log("Analytics: " + eventName);
    }

    static SaveDataAnalitics Counters
    {
        get { return SavesManager.Instance != null && SavesManager.Profile != null ? SavesManager.Profile.analitics : null; }
    }

    /// <summary>The profile was loaded; the first load of a run counts a session.</summary>
    public void DataLoad()
    {
        SaveDataAnalitics counters = Counters;
        if (!sessionCounted && counters != null)
        {
            sessionCounted = true;
            counters.sessionNumber++;
        }
        Log("data_load session=" + (counters != null ? counters.sessionNumber : 0));
    }

    /// <summary>Called every frame with whether the fight interface shows; logs when a battle starts.</summary>
    public void CheckForGoingBattle(bool battle)
    {
        if (battle && !inBattle)
        {
            SaveDataAnalitics counters = Counters;
            if (counters != null)
                counters.battlesStarted++;
            Log("battle_started");
        }
        inBattle = battle;
    }

    /// <summary>Called with whether morale is low; logs when it drops.</summary>
    public void EventMoraleDown(bool low)
    {
        if (low && !moraleLow)
            Log("morale_down");
        moraleLow = low;
    }

    public void EventMakePurchase(Product product)
    {
        SaveDataAnalitics counters = Counters;
        if (counters != null)
        {
            counters.timesPurchased++;
            counters.purchaseSum += PriceOf(product);
        }
        Log("purchase " + product.definition.id + " " + product.metadata.localizedPriceString);
    }

    /// <summary>The number in a localized price such as "$4.99" or "4,99 €"; 0 if there is none.</summary>
    static float PriceOf(Product product)
    {
        string text = product.metadata.localizedPriceString ?? string.Empty;
        System.Text.StringBuilder digits = new System.Text.StringBuilder();
        foreach (char c in text)
        {
            if (char.IsDigit(c))
                digits.Append(c);
            else if ((c == '.' || c == ',') && digits.Length > 0)
                digits.Append('.');
        }
        float price;
        return float.TryParse(digits.ToString().TrimEnd('.'), NumberStyles.Float, CultureInfo.InvariantCulture, out price) ? price : 0f;
    }

    public void EventProgressReset()
    {
        SaveDataAnalitics counters = Counters;
        if (counters != null)
            counters.resetsMade++;
        Log("progress_reset");
    }

    public void EventQuestStarted(NewEvent quest)
    {
        Log("quest_started " + quest.ID);
    }

    public void EventQuestEnded(string id)
    {
        Log("quest_ended " + id);
    }

    public void EventOpenedMap(string map)
    {
        Log("map_opened " + map);
    }

    public void EventTutorial(string step)
    {
        Log("tutorial " + step);
    }

    public void EventSkipTutor()
    {
        Log("tutorial_skipped");
    }

    public void EventShipAchived(string shipId)
    {
        Log("ship_achieved " + shipId);
    }

    public void EventShopGoTO()
    {
        Log("shop_offered");
    }

    public void EventShopYes()
    {
        Log("shop_accepted");
    }

    public void EventShopFromButton()
    {
        Log("shop_from_button");
    }

    public void EventShopVisited()
    {
        Log("town_shop_visited");
    }

    public void EventBannerStart()
    {
        Log("banner_started");
    }
}
