using UnityEngine;

/// <summary>
/// The town trading window: the hold ("trum"), the town storage and the market side by side, each
/// with its category buttons that show the matching goods list (ConfigPanel.Show_TRUMED_TOWAR,
/// Show_STORED_TOWAR, Show_MARKET_TOWAR). The Refresh methods recount, after goods have moved,
/// which goods kinds each place holds; the category buttons (also UI_Hold's) follow these flags.
/// </summary>
public class Trum_managment_new : MonoBehaviour
{
    /// <summary>
    /// OffsetX is the window's horizontal anchor and TargOffsetX where Update eases it to (0 with
    /// a market, 428 with storage only, 295 otherwise).
    /// </summary>
    public static float OffsetX;
    public static float TargOffsetX;

    public static Trum_managment_new singletone;

    public GameObject[] Trum_Categories;
    public GameObject[] Storage_Categories;
    public GameObject[] Market_Categories;

    public GameObject Storage;
    public GameObject Market;
    /// <summary>Shown in town where the side panels leave room.</summary>
    public GameObject NoStoreText;

    public HelpContentData HelpData;

    void Awake()
    {
        singletone = this;
    }

    /// <summary>Opening the window recounts all three places.</summary>
    void OnEnable()
    {
        if (ConfigPanel.Singleton == null)
            return;
        RefreshTrum();
        RefreshStorage();
        RefreshMarket();
    }

    /// <summary>Marks which of the goods kinds 0..7 (SlotType TOWAR..Canonballs) the hold holds, in UI_Hold.categorysHoldEnabled.</summary>
    public void RefreshTrum()
    {
        FillFromProfile(UI_Hold.categorysHoldEnabled, 0);
    }

    /// <summary>The same for the storage of the current town, in UI_Hold.categorysStorageEnabled.</summary>
    public void RefreshStorage()
    {
        FillFromProfile(UI_Hold.categorysStorageEnabled, Events.InTown_SAVEINDEX);
    }

    /// <summary>The same for the goods the town market sells, in UI_Hold.categorysMarketEnabled.</summary>
    public void RefreshMarket()
    {
        bool[] kinds = UI_Hold.categorysMarketEnabled;
        System.Array.Clear(kinds, 0, kinds.Length);
        if (Events.InTown_sale_list == null)
            return;
        foreach (Tovar t in Events.InTown_sale_list)
            Mark(kinds, t);
    }

    static void FillFromProfile(bool[] kinds, int place)
    {
        System.Array.Clear(kinds, 0, kinds.Length);
        if (place < 0 || ConfigPanel.Singleton == null || SavesManager.Instance == null)
            return;
        SaveDataProfile profile = SavesManager.Profile;
        for (int i = 0; i < profile.itemCount.Length; i++)
        {
            if (profile.itemProduct[i] >= 0 && profile.itemCount[i] >= 1 && profile.itemWhere[i] == place)
                Mark(kinds, ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]]);
        }
    }

    static void Mark(bool[] kinds, Tovar t)
    {
        if (t != null && (int)t._Type >= 0 && (int)t._Type < kinds.Length)
            kinds[(int)t._Type] = true;
    }

    void Update()
    {
        if (OffsetX != TargOffsetX)
        {
            // Same easing as Team_managment_new; it ends exactly on the target.
            H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);
            H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);
            H_math.Fade(ref OffsetX, TargOffsetX, 5);

            RectTransform rect = GetComponent<RectTransform>();
            Vector2 anch = rect.anchoredPosition;
            anch.x = OffsetX;
            rect.anchoredPosition = anch;
        }
    }
}
