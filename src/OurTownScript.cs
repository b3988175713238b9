/*
 * Manages the player's own town event on the global map, whose level lives in the saved profile.
 * Start finds the event named OurTown, turns the per-level goods names into Tovar lists and
 * applies the current level through ValidateTown, which sets the town's location, extra traders,
 * goods and icon. An upgrade needs the current level's piastre price and a cumulative quest count;
 * on acceptance it charges the price, raises the level, revalidates, and reloads the town location
 * behind a black screen. CheckQuest records finished DLC_Town_Quest quests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class OurTownScript : MonoBehaviour
{
    [System.Serializable]
    public class ListOfGoods
    {
        public List<string> goodsList;
    }
    [SerializeField]
    List<string> townLocations;
    [SerializeField]
    List<ListOfGoods> townGoodsNamesLists;
    //Список списков с тоаварами, которые можно будет купить в данной локации.
    //Список 0-го уровня доступен всегда, 1-го - после первого апгрейда, 3-го - после 2-го апгрейда
    List<List<Tovar>> townGoodsLists;//Выше - названия товаров. Тут - сами товары

    /// <summary>
    /// Reads and writes the level straight from the profile, so it persists with saves; it indexes
    /// townLocations, piastrsForUpgrade and questsRequirdForNextLevel.
    /// </summary>
    private int curTownLevel
    {
        get
        {
            return SavesManager.Profile.town.TownLevel;
        }
        set
        {
            SavesManager.Profile.town.TownLevel = value;
        }
    }
    NewEvent eventTown;
    public static OurTownScript Singleton;

    /// <summary>
    /// Cumulative thresholds: entry n is the total number of finished quests needed to leave level
    /// n.
    /// </summary>
    [SerializeField]
    List<int> questsRequirdForNextLevel;
    [SerializeField]
    List<int> piastrsForUpgrade;
    [SerializeField]
    ShopRequirements RequirmentsForUpgradeWindow;

    /// <summary>
    /// Compares current piastres with the price for leaving the current level.
    /// </summary>
    private bool moneyEnough { get { return SavesManager.Profile.piastresAmount.Get() >= piastrsForUpgrade[curTownLevel]; } }
    //Находим event "нашего города" и записываем ссылку на self
    private void UpdateTownEve()
    {
        // Keeps the first event named OurTown; if none exists, eventTown stays as it was, and
        // ValidateTown then does nothing while it is null.
        foreach (NewEvent ev in Events.Singletone.NewEventsList)
        {
            if (ev.NAME == "OurTown")
            {
                eventTown = ev;
                break;
            }
        }
    }
    //Каждый раз, когда переходим на карту должно обновляться состояние города
    private void Start()
    {
        // GetTovarsFromNames must run before ValidateTown, because ValidateTown reads
        // townGoodsLists.
        Singleton = this;
        UpdateTownEve();
        townGoodsLists = new List<List<Tovar>>();
        GetTovarsFromNames();
        ValidateTown();
    }

    public void UpgradeBtnAct()
    {
        // The template window is filled in first and then cloned into the message, so the clone
        // carries the current price, money state and quest list.
        RequirmentsForUpgradeWindow.PersonalizeWindowForUpgradeTown(piastrsForUpgrade[curTownLevel], moneyEnough, GetComplitedQuests());
        string mNAME;
        string mButton1;
        string mButton2;
        H_Core.H_delegate mFunc;
        Transform transform;
        if (CanUpgradeTown())
        {
            mNAME = "DLC_town_can_upgrade";
            mButton1 = "agree_upgrade";
            mButton2 = "disagree_upgrade";
            mFunc = AcceptBtnAct;
            transform = Instantiate(RequirmentsForUpgradeWindow.transform);
            H_Message.ShowMessage(mNAME, mButton1, mButton2, mFunc, null, transform);
        }
        else
        {
            mButton1 = "DLC_town_can_upgrade";
            mButton2 = "OK";
            transform = Instantiate(RequirmentsForUpgradeWindow.transform);
            H_Message.ShowMessage(mButton1, mButton2, null, transform);
        }
    }

    void AcceptBtnAct()
    {
        UpdateTownEve();
        // The price is charged before UpgradeTown raises the level, so it uses the price of the
        // level being left.
        SavesManager.Profile.ChangePiastres(-piastrsForUpgrade[curTownLevel], false);
        UpgradeTown();
        // Runs under the black screen: drops the old location object, rebuilds the open world,
        // loads the location that ValidateTown just set, and enters the town through a fresh
        // TownDetector.
        H_Core.H_delegate mFunc = () =>
        {
            if (eventTown.loadedLocation != null)
            {
                Destroy(eventTown.loadedLocation.gameObject);
                Destroy(eventTown.loadedLocation);
            }
            NewGlobalMap.singletone.ClearOpenWorld();
            NewGlobalMap.singletone.OpenWorld(false, false);
            if (H_camera.CurCamera.name != "H_Camera_Main")
            {
                H_camera.ChangeCamera("H_Camera_Main");
            }
            eventTown.loadedLocation = Location_Load.singletone.LOAD(eventTown.SCR[0].param_strLOC, eventTown.SCR[0].visualComponent.transform.position, eventTown.SCR[0].param_flo[2], true, false);
            eventTown.loadedLocation.AddComponent<TownDetector>();
            TownDetector comp = eventTown.loadedLocation.GetComponent<TownDetector>();
            comp.timer = 100f;
            comp.eventLink = eventTown;
            comp.eventLinkEXE = 0;
            TownDetector.SysEnterTown(eventTown, (int)eventTown.EXE);
        };
        H_blackScreen.CallBlackScreen(mFunc);
    }

    public void UpgradeTown()
    {
        curTownLevel++;
        // After the third upgrade both upgrade buttons are hidden.
        if (curTownLevel >= 3)//if town is fully upgraded - hide upgrade button
        {
            ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
            ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
        }
        ValidateTown();
    }

    public void ValidateTown()
    {
        if (eventTown == null)
        {
            return;
        }
        //устанавливаем локацию
        eventTown.SCR[0].param_strLOC = townLocations[curTownLevel];
        //Устанавливаем торговцев, если есть достаточный уровень
        if (curTownLevel > 0 && !eventTown.SCR[0].param_str.Contains("5")) eventTown.SCR[0].param_str.Add("5");//Устанавливаем 2-ого торговца
        if (curTownLevel > 0 && !eventTown.SCR[0].param_str.Contains("6")) eventTown.SCR[0].param_str.Add("6");//Устанавливаем 2-ого торговца

        // Goods build up across levels: every list from level 0 up to the current one is added,
        // and lists beyond the number defined are ignored.
        for (int i = 0; i <= curTownLevel && i < townGoodsLists.Count; i++)
        {
            AddGoods(townGoodsLists[i]);
        }
        // The icon code is 8 plus the level, converted to EventIcons to choose the sprite.
        eventTown.SCR[0].param_int[2] = 8 + curTownLevel;
        //устанавливаем иконку города
        eventTown.SCR[0].visualComponent.GetComponent<SpriteRenderer>().sprite = New_Event_Loader.Singleton.GetEventIcon(eventTown.SCR[0].param_int[2].ToEnum<EventIcons>());
    }

    /// <summary>
    /// Appends each Tovar not already in the event's goods, so repeated validation does not create
    /// duplicates.
    /// </summary>
    void AddGoods(List<Tovar> goods)
    {
        foreach(Tovar tovar in goods)
        {
            if (eventTown.SCR[0].param_tovar.Contains(tovar))
            {
                continue;
            }
            eventTown.SCR[0].param_tovar.Add(tovar);
        }
    }

    string GetComplitedQuests()
    {
        string s = string.Empty;
        // Lists only the quests of the current level's step. With thresholds [2, 5] at level 1,
        // start is 2 and i runs 2 to 4, showing DLC_Town_Quest_3 to _5, green if done and red if
        // not.
        int start = curTownLevel == 0 ? 0 : questsRequirdForNextLevel[curTownLevel - 1];
        for(int i = start; i < questsRequirdForNextLevel[curTownLevel]; i++)
        {
            string color = SavesManager.Profile.town.QuestsDone[i] ? "<color=#00ff00ff>" : "<color=#ff0000ff>";
            s += (color + H_Localization.GetTextLang("DLC_Town_Quest_" + (i + 1).ToString(), string.Empty) + "</color>" + '\n');
        }
        return s;
    }

    /// <summary>
    /// Each name maps to the first Tovar whose _ID matches, and names with no match are dropped;
    /// one list is built per level, in the same order.
    /// </summary>
    void GetTovarsFromNames()
    {
        foreach(ListOfGoods LOG in townGoodsNamesLists)
        {
            List<Tovar> tovList = new List<Tovar>();
            foreach (string tovarName in LOG.goodsList)
            {
                foreach(Tovar cur in ConfigPanel.Singleton.TowarListLoad.Tovars)
                {
                    if(cur._ID == tovarName)
                    {
                        tovList.Add(cur);
                        break;
                    }
                }
            }
            townGoodsLists.Add(tovList);
        }
    }


    public void EnableTown(bool enable)
    {
        eventTown.ENABLE = enable == true ? int_z.i_true : int_z.False;
    }

    public bool InOurTown()
    {
        // True only when the player is inside a town and that town's event ID equals this town
        // event's ID.
        return eventTown != null && Events.Town_Event != null && Events.InTown && eventTown.ID == Events.Town_Event.ID;
    }

    public void CheckQuest(string questID)
    {
        if(!questID.Contains("DLC_Town_Quest"))
        {
            return;
        }
        int id = 0;
        // Quest names are one-based and QuestsDone is zero-based: DLC_Town_Quest_4 sets
        // QuestsDone[3]. A suffix that is not a number is ignored.
        if(int.TryParse(questID.Replace("DLC_Town_Quest_", string.Empty), out id))
        {
            SavesManager.Profile.town.QuestsDone[id - 1] = true;
        }
    }

    private bool CanUpgradeTown()
    {
        // Upgrading needs enough piastres and a total of finished quests at least equal to the
        // current level's threshold.
        return moneyEnough && !(questsRequirdForNextLevel[curTownLevel] > SavesManager.Profile.town.GetQuestsDone());
    }

    private void Update()
    {
        if( InOurTown() && ConfigPanel.Singleton.TownUpgradeBtn.activeSelf)
        {
            // Dims the upgrade button to half brightness while the upgrade is unavailable; the
            // highlight is 0.1 brighter than the normal colour.
            float val = CanUpgradeTown() ? 1.0f : 0.5f;
            ColorBlock colors = ConfigPanel.Singleton.TownUpgradeBtn.GetComponent<Button>().colors;
            colors.normalColor = new Color(val, val, val);
            colors.highlightedColor = new Color(val + 0.1f, val + 0.1f, val + 0.1f);
            ConfigPanel.Singleton.TownUpgradeBtn.GetComponent<Button>().colors = colors;
        }
    }

    /// <summary>
    /// Sets every upgrade price to 1 piastre and every quest threshold to 0.
    /// </summary>
    public void DisableRequirementsForUpgrade()
    {
        for (int i = 0; i < piastrsForUpgrade.Count; i++)
        {
            piastrsForUpgrade[i] = 1;
            questsRequirdForNextLevel[i] = 0;
        }
    }
}
