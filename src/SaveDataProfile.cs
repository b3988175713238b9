using System;
using System.Runtime.Serialization;
using AWE_global;
using UnityEngine;

/// <summary>
/// The player's saved game. Goods are kept as parallel arrays: entry i holds itemCount[i] of the
/// goods with sys index itemProduct[i] (-1 for a free entry) at place itemWhere[i], 0 being the
/// ship's hold and any other value the storage of the town with that SaveIndex. Equipment slots
/// (allSlotsEqIndx) point at entries, -1 for an empty slot.
/// </summary>
[Serializable]
public class SaveDataProfile : SaveDataBase
{
    public const int ITEMS = 1200;
    public const int SLOTS = 64;
    public const int SHIPS = 20;
    public const int TOTEM_BUFFS = 20;
    public const int TROPHIES = 10;
    /// <summary>Hull and sails HP of a ship that was never damaged; the ship's maximum caps it.</summary>
    public const int FULL_HP = 10000;
    /// <summary>Share of the bank deposit added on each settlement day.</summary>
    const float DEPOSIT_RATE = 0.01f;

    public string playerName = string.Empty;
    public bool tutorialAsked;
    public bool difficultyAsked;
    public DateTime saveDate = DateTime.UtcNow;

    public int_z piastresAmount = new int_z(0);
    public int_z goldAmount = new int_z(0);
    public int_z depositAmount = new int_z(0);
    public int teamPay;

    public int_z[] itemProduct = NewArray(ITEMS, -1);
    public int_z[] itemCount = NewArray(ITEMS, 0);
    public int_z[] itemWhere = NewArray(ITEMS, 0);

    public int_z[] allSlotsEqIndx = NewArray(SLOTS, -1);
    public bool[] buyedPerkSlots = new bool[SLOTS];
    public int selectedAmunition_index = -1;
    public int currentArtefactPower;
    public int_z[] totemBuffs = NewArray(TOTEM_BUFFS, 0);
    public int_z[] trophyCounter = NewArray(TROPHIES, 0);
    /// <summary>Indexed by the ship's CaseIndex - 1.</summary>
    public int_z[] shipCaseHP = NewArray(SHIPS, FULL_HP);
    public int_z[] shipSailsHP = NewArray(SHIPS, FULL_HP);

    public float respawnPosX;
    public float respawnPosY;
    public float respawnRotation;
    public int respawnMap;
    public string lastVisitedTown = string.Empty;

    public SaveDataMap map = new SaveDataMap();
    public SaveDataStatistics statistics = new SaveDataStatistics();
    public SaveDataSkills skills = new SaveDataSkills();
    public SaveDataPurchases purchases = new SaveDataPurchases();
    public SaveDataAchievements achievements = new SaveDataAchievements();
    public SaveDataAdvertisements advertisements = new SaveDataAdvertisements();
    public SaveDataFractions fractions = new SaveDataFractions();
    public SaveDataAnalitics analitics = new SaveDataAnalitics();
    public SaveDataTown town = new SaveDataTown();

    #region Goods
    /// <summary>
    /// How many goods of this sys index lie at the place (0 = the hold).
    /// </summary>
    public int GetTowarCountUNIVERSAL(int sysIndex, int saveIndex = 0)
    {
        int count = 0;
        for (int i = 0; i < itemProduct.Length; i++)
        {
            if (itemProduct[i].Get() == sysIndex && itemWhere[i].Get() == saveIndex && itemCount[i].Get() > 0)
            {
                count += itemCount[i].Get();
            }
        }
        return count;
    }

    /// <summary>
    /// The same by the goods' _ID; an unknown ID counts 0.
    /// </summary>
    public int GetTowarCountUNIVERSAL(string id, int saveIndex = 0)
    {
        Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == id);
        return tovar == null ? 0 : GetTowarCountUNIVERSAL(tovar._SysIndex, saveIndex);
    }

    /// <summary>
    /// How many goods of this kind lie at the place.
    /// </summary>
    public int GetTowarCountTypeUNIVERSAL(SlotType type, int saveIndex = 0)
    {
        int count = 0;
        for (int i = 0; i < itemProduct.Length; i++)
        {
            if (itemProduct[i].Get() >= 0 && itemWhere[i].Get() == saveIndex && itemCount[i].Get() > 0
                && ConfigPanel.Singleton.TowarListLoad.Tovars[itemProduct[i]]._Type == type)
            {
                count += itemCount[i].Get();
            }
        }
        return count;
    }

    /// <summary>
    /// The experience of the crew of this kind at the place: each member counts its _TeamXP.
    /// </summary>
    public int GetTowarCountAsTeamXP(SlotType type, int saveIndex)
    {
        int xp = 0;
        for (int i = 0; i < itemProduct.Length; i++)
        {
            if (itemProduct[i].Get() >= 0 && itemWhere[i].Get() == saveIndex && itemCount[i].Get() > 0)
            {
                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[itemProduct[i]];
                if (tovar._Type == type)
                {
                    xp += itemCount[i].Get() * tovar._TeamXP;
                }
            }
        }
        return xp;
    }

    /// <summary>
    /// Puts count goods at the place. With saveAccumulateData they join an entry that already
    /// holds these goods there, otherwise they take an entry of their own. update refreshes the
    /// cargo mass. A negative count takes goods away. False when no free entry is left.
    /// </summary>
    public bool AddTovarUNIVERSAL(int sysIndex, int count, int saveIndex = 0, bool update = true, bool saveAccumulateData = true)
    {
        if (count < 0)
        {
            return DecTowarUNIVERSAL(sysIndex, -count, saveIndex);
        }
        if (count == 0)
        {
            return true;
        }
        int entry = -1;
        if (saveAccumulateData)
        {
            for (int i = 0; i < itemProduct.Length; i++)
            {
                if (itemProduct[i].Get() == sysIndex && itemWhere[i].Get() == saveIndex)
                {
                    entry = i;
                    break;
                }
            }
        }
        if (entry == -1)
        {
            entry = FindFreeEntry();
            if (entry == -1)
            {
                return false;
            }
            itemProduct[entry].Set(sysIndex);
            itemWhere[entry].Set(saveIndex);
            itemCount[entry].Set(0);
        }
        itemCount[entry].Set(itemCount[entry].Get() + count);
        if (update)
        {
            RefreshCargo();
        }
        return true;
    }

    /// <summary>
    /// Takes count goods of this sys index from the place, all or none: false, and nothing taken,
    /// when fewer are there. An entry left empty is freed unless an equipment slot uses it.
    /// </summary>
    public bool DecTowarUNIVERSAL(int sysIndex, int count, int saveIndex = 0)
    {
        if (count < 0)
        {
            return AddTovarUNIVERSAL(sysIndex, -count, saveIndex);
        }
        if (GetTowarCountUNIVERSAL(sysIndex, saveIndex) < count)
        {
            return false;
        }
        for (int i = 0; i < itemProduct.Length && count > 0; i++)
        {
            if (itemProduct[i].Get() == sysIndex && itemWhere[i].Get() == saveIndex && itemCount[i].Get() > 0)
            {
                int take = Math.Min(count, itemCount[i].Get());
                itemCount[i].Set(itemCount[i].Get() - take);
                count -= take;
                if (itemCount[i].Get() == 0 && !IsEquipped(i))
                {
                    itemProduct[i].Set(-1);
                    itemWhere[i].Set(0);
                }
            }
        }
        RefreshCargo();
        return true;
    }

    bool IsEquipped(int entry)
    {
        for (int i = 0; i < allSlotsEqIndx.Length; i++)
        {
            if (allSlotsEqIndx[i].Get() == entry)
            {
                return true;
            }
        }
        return false;
    }

    int FindFreeEntry()
    {
        for (int i = 0; i < itemProduct.Length; i++)
        {
            if (itemProduct[i].Get() < 0 || (itemCount[i].Get() <= 0 && !IsEquipped(i)))
            {
                return i;
            }
        }
        return -1;
    }

    static void RefreshCargo()
    {
        if (ConfigPanel.Singleton != null)
        {
            ConfigPanel.RecalcMass();
        }
    }
    #endregion

    #region Money
    /// <summary>
    /// Adds amount piastres (takes them when negative). print shows the change in a notice;
    /// earned counts a gain in the statistics of piastres earned.
    /// </summary>
    public void ChangePiastres(int amount, bool print = true, bool earned = true)
    {
        piastresAmount.Set(piastresAmount.Get() + amount);
        if (earned && amount > 0)
        {
            statistics.totalGold.Set(statistics.totalGold.Get() + amount);
        }
        if (print && amount != 0 && H_Notify.singletone != null)
        {
            if (amount > 0)
            {
                H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, "+" + amount.ToString() + " ", false, false, true);
            }
            else
            {
                H_Notify.AddNotify(H_Notify.singletone.Piastr_Icon, 5f, false, amount.ToString() + " ", false, true, false);
            }
        }
        RefreshPiastresView();
    }

    /// <summary>
    /// With action, a shortage tells the player and offers the shop.
    /// </summary>
    public bool IsEnoughPiastres(int amount, bool action = false)
    {
        bool enough = piastresAmount.Get() >= amount;
        if (!enough && action)
        {
            ConfigPanel.NotEnoughtPiastrsMessage();
        }
        return enough;
    }

    public void ChangeGold(int amount)
    {
        goldAmount.Set(goldAmount.Get() + amount);
        if (ConfigPanel.Singleton != null)
        {
            ConfigPanel.Singleton.GoldOutput.text = goldAmount.Get().ToString();
        }
    }

    /// <summary>
    /// With action, a shortage opens the gold shop.
    /// </summary>
    public bool IsEnoughGold(int amount, bool action = false)
    {
        bool enough = goldAmount.Get() >= amount;
        if (!enough && action)
        {
            NEW_UI_aditional.singletne.Call_Monetization();
        }
        return enough;
    }

    /// <summary>
    /// Experience points are goods in the hold. save writes the profile afterwards.
    /// </summary>
    public void ChangeXpPoints(int amount, bool save = false)
    {
        if (amount > 0)
        {
            AddTovarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, amount, 0);
        }
        else if (amount < 0)
        {
            DecTowarUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, Math.Min(-amount, GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0)), 0);
        }
        if (ConfigPanel.Singleton != null)
        {
            ConfigPanel.Singleton.RefreshXpPointsView();
        }
        if (save)
        {
            H_Core.GLOBAL_SAVE(false, true, false, false);
        }
    }

    /// <summary>
    /// The bank pays its interest on the deposit.
    /// </summary>
    public void CalculateDeposit()
    {
        depositAmount.Set(depositAmount.Get() + Mathf.RoundToInt(depositAmount.Get() * DEPOSIT_RATE));
    }

    public void RefreshPiastresView()
    {
        if (ConfigPanel.Singleton != null)
        {
            ConfigPanel.Singleton.PiastrOutput.text = piastresAmount.Get().ToStringWithThousands();
        }
    }
    #endregion

    [OnSerializing]
    void OnSerializing(StreamingContext context)
    {
        saveDate = DateTime.UtcNow;
    }

    /// <summary>
    /// Gives missing parts their defaults, lengthens short arrays and brings values back into
    /// range.
    /// </summary>
    public override void CheckValues()
    {
        base.CheckValues();
        if (playerName == null) playerName = string.Empty;
        if (lastVisitedTown == null) lastVisitedTown = string.Empty;
        if (piastresAmount == null || piastresAmount.Get() < 0) piastresAmount = new int_z(0);
        if (goldAmount == null || goldAmount.Get() < 0) goldAmount = new int_z(0);
        if (depositAmount == null || depositAmount.Get() < 0) depositAmount = new int_z(0);
        if (teamPay < 0) teamPay = 0;
        if (currentArtefactPower < 0) currentArtefactPower = 0;

        itemProduct = Fix(itemProduct, ITEMS, -1);
        itemCount = Fix(itemCount, ITEMS, 0);
        itemWhere = Fix(itemWhere, ITEMS, 0);
        allSlotsEqIndx = Fix(allSlotsEqIndx, SLOTS, -1);
        totemBuffs = Fix(totemBuffs, TOTEM_BUFFS, 0);
        trophyCounter = Fix(trophyCounter, TROPHIES, 0);
        shipCaseHP = Fix(shipCaseHP, SHIPS, FULL_HP);
        shipSailsHP = Fix(shipSailsHP, SHIPS, FULL_HP);
        if (buyedPerkSlots == null || buyedPerkSlots.Length < SLOTS)
        {
            var b = new bool[SLOTS];
            if (buyedPerkSlots != null) Array.Copy(buyedPerkSlots, b, buyedPerkSlots.Length);
            buyedPerkSlots = b;
        }

        for (int i = 0; i < itemProduct.Length; i++)
        {
            if (itemCount[i].Get() < 0) itemCount[i].Set(0);
            if (itemProduct[i].Get() < 0) itemProduct[i].Set(-1);
        }
        for (int i = 0; i < allSlotsEqIndx.Length; i++)
        {
            if (allSlotsEqIndx[i].Get() < -1 || allSlotsEqIndx[i].Get() >= itemProduct.Length || (allSlotsEqIndx[i].Get() >= 0 && itemProduct[allSlotsEqIndx[i]].Get() < 0))
            {
                allSlotsEqIndx[i].Set(-1);
            }
        }
        if (selectedAmunition_index < -1 || selectedAmunition_index >= itemProduct.Length) selectedAmunition_index = -1;
        for (int i = 0; i < totemBuffs.Length; i++)
        {
            if (totemBuffs[i].Get() < 0) totemBuffs[i].Set(0);
        }
        // A profile with no hull fitted gets the starter ship of the ship list: its hull (slot 59), sails
        // (slot 0), a crew and its shot. Goods of these already in the hold are used.
        ShipParams starter = ShipListLoader.SingletoneEnemy == null ? null : ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == "Player_Sloop");
        if (allSlotsEqIndx[59].Get() < 0 && starter != null && ConfigPanel.Singleton != null && ConfigPanel.Singleton.TowarListLoad.Tovars.Count > 0)
        {
            allSlotsEqIndx[59].Set(StarterGoods(starter.NameLang, 1));
            if (allSlotsEqIndx[0].Get() < 0) allSlotsEqIndx[0].Set(StarterGoods("Sails_Linen", 1));
            StarterGoods("TP_1", 5);
            StarterGoods("TC_1", 5);
            if (starter.Amunition_case != null) StarterGoods(starter.Amunition_case._ID, 100);
        }

        if (map == null) map = new SaveDataMap();
        if (statistics == null) statistics = new SaveDataStatistics();
        if (skills == null) skills = new SaveDataSkills();
        if (purchases == null) purchases = new SaveDataPurchases();
        if (achievements == null) achievements = new SaveDataAchievements();
        if (advertisements == null) advertisements = new SaveDataAdvertisements();
        if (fractions == null) fractions = new SaveDataFractions();
        if (analitics == null) analitics = new SaveDataAnalitics();
        if (town == null) town = new SaveDataTown();
        map.CheckValues();
        statistics.CheckValues();
        skills.CheckValues();
        purchases.CheckValues();
        achievements.CheckValues();
        advertisements.CheckValues();
        fractions.CheckValues();
        town.CheckValues();
    }

    /// <summary>
    /// The hold entry of the goods with this _ID, count of them put in the hold first when it has
    /// none; -1 for unknown goods.
    /// </summary>
    int StarterGoods(string id, int count)
    {
        Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == id);
        if (tovar == null) return -1;
        if (GetTowarCountUNIVERSAL(tovar._SysIndex) == 0) AddTovarUNIVERSAL(tovar._SysIndex, count, 0, false);
        for (int i = 0; i < itemProduct.Length; i++)
        {
            if (itemProduct[i].Get() == tovar._SysIndex && itemWhere[i].Get() == 0 && itemCount[i].Get() > 0) return i;
        }
        return -1;
    }

    /// <summary>
    /// A missing or short array is filled up to its length with value; null entries get it too.
    /// </summary>
}

/// <summary>
/// Counters kept for analytics.
/// </summary>
[Serializable]
public class SaveDataAnalitics
{
    public int battlesLost;
    public int battlesStarted;
    public int artefactsCount;
    public float purchaseSum;
    public int resetsMade;
    public int sessionNumber;
    public int timesPurchased;
}

/// <summary>
/// The player's own town: its level (0..3) and which of its quests ("DLC_Town_Quest_n", entry
/// n - 1) are done.
/// </summary>
[Serializable]
public class SaveDataTown
{
    public const int MAX_LEVEL = 3;
    const int QUESTS = 10;

    public int TownLevel;
    public bool[] QuestsDone = new bool[QUESTS];

    public int GetQuestsDone()
    {
        int done = 0;
        foreach (bool q in QuestsDone)
        {
            if (q) done++;
        }
        return done;
    }

    public void CheckValues()
    {
        TownLevel = Math.Max(0, Math.Min(MAX_LEVEL, TownLevel));
        if (QuestsDone == null || QuestsDone.Length < QUESTS)
        {
            var q = new bool[QUESTS];
            if (QuestsDone != null) Array.Copy(QuestsDone, q, QuestsDone.Length);
            QuestsDone = q;
        }
    }
}
