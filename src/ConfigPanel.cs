/*
 * Runs a Unity ship-configuration and town-trade panel. It shows the active totem buffs as up to
 * six icon slots. It moves goods between the ship hold (location 0) and the current town's
 * storage, and counts the town quests the player can take. It also drives a shared quantity slider
 * that reprices the buy and sell labels. The `profile` instance does all inventory reads and
 * writes, and the static LAST_ fields carry the current list selection between calls.
 * Call_Universal_Counter sets the slider range before Inc_valuer, Dec_valuer or any Click_ method
 * reads the slider, and Counter_On_Change needs PredlogItem.CURRENT to be set.
 */
using Fun_Unity_Functions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public partial class ConfigPanel : MonoBehaviour
{
    #region =============================================================================================================
    // кнопки бафов в куче
    public Image[] TotBufsBtns;
    /// <summary>
    /// Parallel to TotBufsBtns by slot index: each timer image's fillAmount shows how much of its
    /// buff is left. ShowBufsFrom writes slots up to index 5.
    /// </summary>
    public Image[] TotBufsTimers;
    /// <summary>
    /// Maps a clicked slot index back to a buff by repeating the slot layout of RefreshBufs. Slot 0
    /// belongs to the money booster while it is active, and the remaining slots follow the active
    /// totem buffs in array order.
    /// </summary>
    public void ClickBuf(int id)
    {
        // Running slot index of the next active buff met in the loop.
        int a = 0;
        // Clicking slot 0 while the booster is active shows the booster message instead of a buff.
        if (id == 0 && Purchaser.IsMoneyBoosterActive())
        {
            H_Message.ShowMessage("pBuyPremX2", "ok");
        }
        else
        {
            // With the booster active, buffs start at slot 1. Example: buffs 2 and 5 are active
            // and slot 2 is clicked; `a` starts at 1, buff 2 raises it to 2, then buff 5 matches
            // and "Buf_5" is shown.
            if (Purchaser.IsMoneyBoosterActive()) a++;
            // Inactive buffs (Get() <= 0) take no slot, so they do not advance `a`.
            for (int i = 0; i < profile.totemBuffs.Length; i++)
            {
                // Если дейстует бaф
                if (profile.totemBuffs[i].Get() > 0)
                {
                    // и если его id совпадает с тем что в списке бафов отображается
                    if (a == id)
                    {
                        // The message key uses the buff's array index i, not the slot index.
                        H_Message.ShowMessage("Buf_" + i.ToString(), "ok");
                        break;
                    }
                    a++;
                }
            }
        }
    }
    /// <summary>
    /// Fills icon slots with active totem buffs, starting at slot bufNumber, in buff array order.
    /// </summary>
    void ShowBufsFrom(int bufNumber)
    {
        // Every slot is hidden first, so slots left over from earlier buffs disappear. Callers
        // must set any slot in front of bufNumber after this call.
        for (int o = 0; o < TotBufsBtns.Length; o++) TotBufsBtns[o].gameObject.SetActive(false);

        int im = bufNumber;
        for (int i = 0; i < profile.totemBuffs.Length; i++)
        {
            // A value above zero means the buff is active, and the value is also the remaining
            // amount drawn on the timer.
            int buf = profile.totemBuffs[i].Get();
            if (buf > 0)
            {
                TotBufsBtns[im].gameObject.SetActive(true);
                TotBufsBtns[im].sprite = Explore.Singletone.TotPowIcons[i];
                // The timer is full at 140. Example: 70 gives a fill of 0.5. A value above 140
                // gives more than 1, which Unity's Image clamps.
                TotBufsTimers[im].fillAmount = buf / 140f;
                im++;
                // Caps the display at slot index 5. Further active buffs are not shown.
                if (im == 6) break;
            }
        }
    }
    /// <summary>
    /// Redraws the buff bar. When the money booster is active, it reserves slot 0 for it and shifts
    /// the totem buffs one slot right.
    /// </summary>
    public void RefreshBufs()
    {
        if (Purchaser.IsMoneyBoosterActive())
        {
            // Must run before slot 0 is filled, because ShowBufsFrom hides every slot, slot 0
            // included.
            ShowBufsFrom(1);
            TotBufsBtns[0].gameObject.SetActive(true);
            TotBufsBtns[0].sprite = Explore.Singletone.TotPowIcons[9];
            // The booster timer is full at 86400. Example: 43200 remaining fills half the bar.
            TotBufsTimers[0].fillAmount = Purchaser.Instance.DoublePiastresTime / 86400f;
        }
        else ShowBufsFrom(0);


    }
    #endregion //===================================================

    // при включении панелей сразу применяется нижний хлист хлг и ресурс-панель
    [SerializeField] HorizontalLayoutGroup ResourcePanelMobileHLG;
    [SerializeField] GameObject buyShopPartButton, townUpgradeBtn, townUpgradeBtnBack;
    float updateBuffsInterval = 0f;

    // сохраняе провиль
    private SaveDataProfile profile = new SaveDataProfile();

    public GameObject SelectorCONFIG, SlotDescribe;
    public GameObject[] buttonsCONFIG;
    public AudioClip BuySound;
    /// <summary>
    /// True when either the hull HP or the sail HP of the player's ship is below its maximum.
    /// </summary>
    public bool NeedRepair
    {
        get
        {
            return (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get()) || (T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get());
        }
    }

    /// <summary>
    /// Static, so shared by every ConfigPanel. They hold the last selection state. LAST_InList is
    /// read by ShowInfo and the Click_ transfer methods as the currently selected list item.
    /// </summary>
    public static int LAST_Con_MP123, LAST_Con_M, LAST_Con_P1, LAST_Con_P2;
    public static Tovar LAST_T_MP123, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, LAST_InList;
    public static int LAST_Tindx_MP123, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, LAST_Tindx_InList;
    public static bool LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3,
        LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3, LAST_ShowDescribe, LAST_ShowList, LAST_RebuildList,
        LAST_ListStore, LAST_ListTrum, LAST_ListStorage;
    public static AWE_global.SlotType LAST_ListFilter;
    /// <summary>
    /// Quantity that Click_Throw_Away hands back to Call_Universal_Counter to reset the slider.
    /// </summary>
    public static int LAST_CountOutput;

    public static int WasShip;

    public GameObject GOLD_panel;
    public RectTransform Money_panel;
    public GameObject Repair_GOLD_HL;
    public GameObject Repair_GOLD_BTN;
    public GameObject Repair_PIASTRES;
    public GameObject No_GOLD_panel;
    public GameObject Monetiz_BTN;
    public GameObject MoneyPlusIcon;

    public Alert AvailableQwestsCounter, AvailableTeamProblems, AvailableSkillPoint, AvailableShipAsSlot;

    public GameObject Barelief1;
    public GameObject Barelief2;
    public GameObject bgArtefBt, shineArtefBt1, shineArtefBt2, shineArtefBt3, ArtefBt;
    public GameObject MoneyOut;

    public GameObject MoneyOutMobile, XpPointsParent;
    public Text XpPointsCount;

    public HelpContentData TownButtonsHelpData, ShipControllingHelpData;

    [SerializeField] Button helpButtonMobile;
    HelpContentData currentHelpDataMobile;
    /// <summary>
    /// Setting this also toggles the mobile help button. The value is used as a bool, so the button
    /// shows only while help data is assigned.
    /// </summary>
    public HelpContentData CurrentHelpDataMobile
    {
        get
        {
            return currentHelpDataMobile;
        }

        set
        {
            currentHelpDataMobile = value;
            helpButtonMobile.gameObject.SetActive(CurrentHelpDataMobile);
        }
    }
    /// <summary>
    /// Does nothing when no help data is assigned.
    /// </summary>
    public void HelpButtonMobileOnClick()
    {
        if (CurrentHelpDataMobile)
            H_Message.ShowHelpMessage(CurrentHelpDataMobile);
    }


    /// <summary>
    /// Moves every free cargo item from the hold into the storage of the town the player is in.
    /// Equipped items and the excluded slot types stay on the ship.
    /// </summary>
    public void DropAllToStorage()
    {
        // -1 means the player is not in a town, and then nothing is moved or refreshed.
        if (Events.InTown_SAVEINDEX != -1)
        {
            // Walks every item record. Location 0 is the ship hold.
            for (int id = 0; id < profile.itemWhere.Length; id++)
                // если на корабле
                if ((int)profile.itemWhere[id] == 0)
                {
                    /// узнаем используется ли данный товар
                    bool Used = false;
                    // A record counts as in use when any equipment slot points at this record id.
                    for (int i = 0; i < profile.allSlotsEqIndx.Length; i++)
                        if (profile.allSlotsEqIndx[i].Get() == id)
                        {
                            Used = true;
                            break;
                        }
                    // Добавлям груз к грузу, если он не используется кораблем
                    if (!Used)
                        if ((int)profile.itemProduct[id] >= 0)
                        {
                            Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[id]];
                            // Items marked _CantThrowAway and all the listed types stay on the
                            // ship: decor, flags, fraction, herbs, officers, teams, the ship
                            // itself and XP points.
                            if (!t._CantThrowAway &&
                                t._Type != AWE_global.SlotType.Case_color &&
                                t._Type != AWE_global.SlotType.decor_aura &&
                                t._Type != AWE_global.SlotType.decor_bort &&
                                t._Type != AWE_global.SlotType.decor_nose &&
                                t._Type != AWE_global.SlotType.decor_patch &&
                                t._Type != AWE_global.SlotType.decor_water &&
                                t._Type != AWE_global.SlotType.Flag &&
                                t._Type != AWE_global.SlotType.Fraction &&
                                t._Type != AWE_global.SlotType.Herb &&
                                t._Type != AWE_global.SlotType.Officer_Abordage &&
                                t._Type != AWE_global.SlotType.Officer_Canon &&
                                t._Type != AWE_global.SlotType.Officer_Parus &&
                                t._Type != AWE_global.SlotType.SHIP &&
                                t._Type != AWE_global.SlotType.Team_Abordage &&
                                t._Type != AWE_global.SlotType.Team_Canon &&
                                t._Type != AWE_global.SlotType.Team_Parus &&
                                t._Type != AWE_global.SlotType.Team_wunded &&
                                t._Type != AWE_global.SlotType.XP_poin
                                )
                            {
                                // The count is taken by product (_SysIndex) across the whole hold,
                                // so all units of that product move at once. Later records of the
                                // same product then see whatever count is left.
                                int c = profile.GetTowarCountUNIVERSAL(t._SysIndex, 0); // количество такого товара
                                // Removed from the hold first, then added to the town storage
                                // under InTown_SAVEINDEX.
                                profile.DecTowarUNIVERSAL(t._SysIndex, c, 0);
                                profile.AddTovarUNIVERSAL(t._SysIndex, c, Events.InTown_SAVEINDEX, false, false);
                            }
                        }
                }
            // Mass and both views are refreshed once, after the whole loop.
            RecalcMass();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }
    }
    /// <summary>
    /// Moves everything in the current town's storage back into the ship hold. Only the three Team_
    /// types stay behind.
    /// </summary>
    public void DropAllToTrum()
    {
        if (Events.InTown_SAVEINDEX != -1)
        {
            for (int id = 0; id < profile.itemWhere.Length; id++)
                if ((int)profile.itemWhere[id] == Events.InTown_SAVEINDEX)
                {
                    if ((int)profile.itemProduct[id] >= 0)
                    {
                        Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)profile.itemProduct[id]];
                        // Much fewer exclusions than DropAllToStorage: decor, officers and other
                        // types do come back to the hold.
                        if (t._Type !=
                            AWE_global.SlotType.Team_Abordage && t._Type != AWE_global.SlotType.Team_Canon && t._Type != AWE_global.SlotType.Team_Parus)
                        {
                            // Takes the full count of this product in storage and moves it to
                            // location 0 in one step.
                            int c = profile.GetTowarCountUNIVERSAL(t._SysIndex, Events.InTown_SAVEINDEX);
                            profile.DecTowarUNIVERSAL(t._SysIndex, c, Events.InTown_SAVEINDEX);
                            profile.AddTovarUNIVERSAL(t._SysIndex, c, 0, false, false);
                        }

                    }
                }
            RecalcMass();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }
    }




    /// <summary>
    /// Counts the quests that can be taken in the current town and shows or hides the quest counter
    /// alert. The count is returned even when the alert stays hidden.
    /// </summary>
    public int CountAvailableQwests()
    {
        int fracInd = -1;
        // -1 means no town event, so the town-level rules below apply instead of faction
        // reputation.
        if (Events.Town_Event != null) fracInd = Events.InTownFortFraction;
        // чистим список
        int QwestsCount = 0;
        // In tournament mode no slot is checked and the count stays 0.
        if (!H_Network.TournamentMode)
            // проверяем все доступные события
            for (int i = 0; i < 10; i++)
            {
                // Проверка выполнения уловий события
                // [ 1 ] Situation ( Frac_X_ (1 || 2) - любая ситуация | Frac_X_ (3 || 4) - сит +0 | Frac_X_ (5 || 6) - сит +250 | Frac_X_ (7 || 8) - сит +500 | Frac_X_ (9 || 10) - сит +750 )
                bool situationOk = true;
                // Ten quest slots come in pairs with reputation floors: slots 0-1 need -1000, 2-3
                // need 0, 4-5 need 250, 6-7 need 500 and 8-9 need 750.
                if (fracInd != -1)
                {
                    if (i <= 1) situationOk = SavesManager.Fractions.fractionToPlayer[fracInd].Get() >= -1000;
                    else
                    if (i <= 3) situationOk = SavesManager.Fractions.fractionToPlayer[fracInd].Get() >= 0;
                    else
                      if (i <= 5) situationOk = SavesManager.Fractions.fractionToPlayer[fracInd].Get() >= 250;
                    else
                        if (i <= 7) situationOk = SavesManager.Fractions.fractionToPlayer[fracInd].Get() >= 500;
                    else
                            if (i <= 9) situationOk = SavesManager.Fractions.fractionToPlayer[fracInd].Get() >= 750;
                }
                else
                {
                    // Without a faction the floors are town levels: slots 0-2 need level 0, 3-5
                    // level 1, 6-7 level 2 and 8-9 level 3.
                    if (i <= 2) situationOk = SavesManager.Profile.town.TownLevel >= 0;
                    else
                        if (i <= 5) situationOk = SavesManager.Profile.town.TownLevel >= 1;
                    else
                            if (i <= 7) situationOk = SavesManager.Profile.town.TownLevel >= 2;
                    else
                                if (i <= 9) situationOk = SavesManager.Profile.town.TownLevel >= 3;
                }

                // [ 2 ] Situation ( Frac_X_ (1 || 2) - Фракционный квест кулдаун | Frac_X_ (3 || 4) - сит +0 | Frac_X_ (5 || 6) - сит +250 | Frac_X_ (7 || 8) - сит +500 | Frac_X_ (9 || 10) - сит +750 )
                string id = "Frac_" + fracInd + "_" + (i + 1);

                // Quest ids are 1-based. Example: faction 2 and slot 4 give "Frac_2_5", which
                // becomes "DLCFrac_2_5" on map 3.
                if (SavesManager.Profile.map.currentMapNumber == 3)
                    id = "DLC" + id;

                // The own-town check runs last, so its id replaces both faction forms.
                if (OurTownScript.Singleton.InOurTown())
                    id = "DLC_Town_Quest_" + (i + 1);

                string cullDown = id + "_culldown";

                // Map 3 builds its cooldown id from "Drac_" rather than from the quest id.
                if (SavesManager.Profile.map.currentMapNumber == 3)
                    cullDown = "Drac_" + fracInd + "_" + (i + 1) + "_culldown";

                // In the own town the suffix is "_cooldown", while the other forms use
                // "_culldown".
                if (OurTownScript.Singleton.InOurTown())
                    cullDown = id + "_cooldown";

                // ищем состояния событий
                bool QDisabled = false, QFounded = false;
                // Stops at the first event with a matching id. A quest with no matching event is
                // never counted.
                for (int ii = 0; ii < Events.Singletone.NewEventsList.Count; ii++)
                {
                    var e = Events.Singletone.NewEventsList[ii];
                    if (e.ID == id)
                    {
                        QFounded = true;
                        // An ENABLE value of 1 on the quest event itself marks it as not
                        // available.
                        if (e.ENABLE.Get() == 1)
                        {
                            QDisabled = true;
                        }
                        break;
                    }
                }
                    // проверяем куллдауны
                    for (int ii = 0; ii < Events.Singletone.NewEventsList.Count; ii++)
                {
                    // Any cooldown event with ENABLE 1 also blocks the quest. Example:
                    // "Frac_2_5_culldown" enabled hides "Frac_2_5".
                    var e = Events.Singletone.NewEventsList[ii];
                    if (e.ID == cullDown && e.ENABLE.Get() == 1)
                    {
                        QDisabled = true;
                        break;
                    }
                }
                // если найдены следующие элементы
                if (situationOk && !QDisabled && QFounded)
                {
                    // Counted only when the reputation or level floor is met, the event exists and
                    // nothing blocks it.
                    QwestsCount++;
                }

            }
        // вывод числа доступных квестов в меню
        if (QwestsCount == 0 || Events.InTown == false) AvailableQwestsCounter.gameObject.SetActive(false);
        else
        if (Events.InTown == true)
        {
            AvailableQwestsCounter.gameObject.SetActive(true);
            AvailableQwestsCounter.GreenMarkerMobile();
        }

        // The alert is shown only while in town with at least one quest, and it gets the green
        // mobile marker.
        return QwestsCount;
    }

    // список товаров, нужных для покупки, и сколько их есть в трюме
    public void ShowInfo()
    {
        // Shows a single message only when the selected item needs other goods to buy. Each line
        // gives a good's localized name and how many the hold (location 0) has.
        if (LAST_InList._Price_TOW.Length > 0)
        {
            string text = H_Localization.GetTextLang("Require_tow", string.Empty) + "\n";
            for (int i = 0; i < LAST_InList._Price_TOW.Length; i++)
            {
                Tovar t = LAST_InList._Price_TOW[i];
                int count = profile.GetTowarCountUNIVERSAL(t._SysIndex, 0);
                text += "\n" + H_Localization.GetTextLang(t._ID, string.Empty)
                    + " ( " + H_Localization.GetTextLang("have", string.Empty) + " " + count.ToString() + " )";
            }
            H_Message.ShowMessage(text, "ok");
        }
    }

    [Header("Info")]
    public GameObject Info_ship;
    public InfoShipParamsMobile Info_ship_mobile;
    public GameObject Close_In_describe;

    public Sprite OpenedPerk, ClosedPerk;
    public Sprite NullSprite, NullSprite_abord, NullSprite_zoom, NullSprite_parus,
        NullSprite_cannon, NullSprite_case, NullSprite_artef,
        NullSprite_parus_A, NullSprite_cannon_A, NullSprite_case_A, NullSprite_artef_A;
    public static int __TrumExtension, __Mass, __LootSearching, __SHIP_FROM_LIST, __TeamMAX;
    public static int __PrecissionOnUs, __Speed, __Maneur, __ParusOpening,
        __ArtefMagicMax, __TeamXP_pars, __TeamXP_case, __ReqEffect_pars,
        __ReqEffect_case, __Def_pars, __Def_team, __Def_case, __RepairCase, __RepairPars, __AbordReload,
        __AbordDamage_min, __AbordDamage_max, __distance_addon, __CanonsShootCount, __ShootZone_Precis,
        __ShootZone_PrecisTime, __ShootZone_Wide, __ReloadSpeed, __Rotate_speed, __Rotate_limit,
        __ScanSpeed;


    /// <summary>
    /// Resets the quantity slider to range 0..Max and puts its value at Max, then redraws all
    /// prices through Counter_On_Change.
    /// </summary>
    public void Call_Universal_Counter(int Max)
    {
        // Negative maxima become 0, so the slider range never inverts.
        if (Max <= 0) Max = 0;
        // текст
        NEW_UI_aditional.singletne.FF_ProgressbarText.text = Max.ToString();
        // слайдер
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.maxValue = Max;
        // Only raises the value. A Unity Slider already clamps a higher value down when maxValue
        // is set, so the value ends at Max either way.
        if (NEW_UI_aditional.singletne.FF_ProgressbarSlider.value < Max) NEW_UI_aditional.singletne.FF_ProgressbarSlider.value = Max;
        Counter_On_Change();
    }
    /// <summary>
    /// Steps the slider down by 1, or by 5 while Left Shift is held. The Unity Slider clamps the
    /// result at its minimum.
    /// </summary>
    public void Dec_valuer()
    {
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value--;
        // This adds 4 on top of the earlier decrement, giving 5 in total.
        if (Input.GetKey(KeyCode.LeftShift)) NEW_UI_aditional.singletne.FF_ProgressbarSlider.value -= 4;
        Counter_On_Change();
    }
    /// <summary>
    /// Steps the slider up by 1, or by 5 with Left Shift. The result is clamped at maxValue.
    /// </summary>
    public void Inc_valuer()
    {
        NEW_UI_aditional.singletne.FF_ProgressbarSlider.value++;
        if (Input.GetKey(KeyCode.LeftShift)) NEW_UI_aditional.singletne.FF_ProgressbarSlider.value += 4;
        Counter_On_Change();
    }

    /// <summary>
    /// Redraws every price label for the quantity on the slider and colours each one by whether the
    /// player can pay. The labels are found by fixed child indices under the FF_ panels, so the
    /// prefab hierarchy must keep that layout.
    /// </summary>
    public void Counter_On_Change()
    {
        // текст
        NEW_UI_aditional.singletne.FF_ProgressbarText.text = NEW_UI_aditional.singletne.FF_ProgressbarSlider.value.ToString();
        // цены
        // за пьастры
        NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(0).GetComponent<Text>().text =
          (Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER) * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();
        // The unit price is rounded before it is multiplied. Example: price 10, offer 1.3 and
        // quantity 4 show "13x4=" and a total of 52.
        NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(1).GetComponent<Text>().text =
             Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER).ToString() + "x" + NEW_UI_aditional.singletne.FF_ProgressbarSlider.value.ToString() + "=";

        // за премиум-голду
        NEW_UI_aditional.singletne.FF_BuyPremium.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
          Mathf.RoundToInt(PredlogItem.CURRENT._Price_Premium.Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();

        // Item 353 sells at a fixed 120 per unit off map 3, whatever its _Price_SELL and the town
        // offer are.
        if (PredlogItem.CURRENT._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3) NEW_UI_aditional.singletne.FF_Sell.transform.GetChild(1).GetChild(0).GetComponent<Text>().text =
            (120 * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();   // Цена для эля
        else NEW_UI_aditional.singletne.FF_Sell.transform.GetChild(1).GetChild(0).GetComponent<Text>().text =
            (Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER) * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();


        if (PredlogItem.CURRENT._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3) NEW_UI_aditional.singletne.FF_Sell.transform.GetChild(1).GetChild(1).GetComponent<Text>().text =
             "120x" + NEW_UI_aditional.singletne.FF_ProgressbarSlider.value.ToString() + "=";
        else NEW_UI_aditional.singletne.FF_Sell.transform.GetChild(1).GetChild(1).GetComponent<Text>().text =
                 Mathf.RoundToInt(PredlogItem.CURRENT._Price_SELL.Get() * Events.InTown_serv_OFFER).ToString() + "x" + NEW_UI_aditional.singletne.FF_ProgressbarSlider.value.ToString() + "=";

        // The three required-goods slots (children 1 to 3) are hidden, and then one is shown per
        // required good.
        for (int i = 0; i < 3; i++) NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).gameObject.SetActive(false);
        // Each required good shows its per-unit count multiplied by the quantity.
        for (int i = 0; i < PredlogItem.CURRENT._Price_TOW.Length; i++)
        {
            NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).gameObject.SetActive(true);
            SetIconTovar(PredlogItem.CURRENT._Price_TOW[i], NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).GetChild(0).GetComponent<Image>(), false);
            NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).GetChild(2).GetComponent<Text>().text =
                (PredlogItem.CURRENT._Price_TOW_cnt[i].Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value).ToString();
        }


        // выделение доступных и нет 

        // проверка гроша
        if (profile.IsEnoughPiastres(Mathf.RoundToInt(PredlogItem.CURRENT._Price.Get() * Events.InTown_serv_OFFER * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), false))
            NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(0).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
        else NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(4).GetChild(0).GetComponent<Text>().color = Color.red;
        // проверка гроша
        if (profile.IsEnoughGold(Mathf.RoundToInt(PredlogItem.CURRENT._Price_Premium.Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), false))
            NEW_UI_aditional.singletne.FF_BuyPremium.transform.GetChild(0).GetChild(0).GetComponent<Text>().color = new Color32(255, 184, 77, 255);
        else NEW_UI_aditional.singletne.FF_BuyPremium.transform.GetChild(0).GetChild(0).GetComponent<Text>().color = Color.red;


        // проверка TOW
        for (int i = 0; i < PredlogItem.CURRENT._Price_TOW.Length; i++)
        {
            int count = profile.GetTowarCountUNIVERSAL(PredlogItem.CURRENT._Price_TOW[i]._SysIndex, 0);

            // A required good shows in normal colour when the hold has at least the rounded count
            // times the quantity, and in red otherwise.
            if (count >= Mathf.RoundToInt(PredlogItem.CURRENT._Price_TOW_cnt[i].Get() * NEW_UI_aditional.singletne.FF_ProgressbarSlider.value))
                NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).GetChild(2).GetComponent<Text>().color = new Color32(255, 208, 137, 255);
            else NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1 + i).GetChild(2).GetComponent<Text>().color = Color.red;
        }
    }

    /// <summary>
    /// Opens the goods list for the ship hold, filtered by `type` cast to AWE_global.SlotType. The
    /// three Show_ methods differ only in which of the three flags near the end is set: market,
    /// hold or storage.
    /// </summary>
    public void Show_TRUMED_TOWAR(int type)
    {
        Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1,
           null, null, null, null, null, null, -1, -1, -1, -1, -1, -1,
           false, false, false, false, false, false, false, false, false, false,
           true, true, (AWE_global.SlotType)type, false, true, false, 0, null, true);

        // The additional UI panel is made clickable and fully opaque after the list is built.
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }
    /// <summary>
    /// Same as Show_TRUMED_TOWAR, but with the storage flag set.
    /// </summary>
    public void Show_STORED_TOWAR(int type)
    {
        Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1,
          null, null, null, null, null, null, -1, -1, -1, -1, -1, -1,
          false, false, false, false, false, false, false, false, false, false,
          true, true, (AWE_global.SlotType)type, false, false, true, 0, null, true);

        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }
    /// <summary>
    /// Same as Show_TRUMED_TOWAR, but with the market flag set.
    /// </summary>
    public void Show_MARKET_TOWAR(int type)
    {
        Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1,
           null, null, null, null, null, null, -1, -1, -1, -1, -1, -1,
           false, false, false, false, false, false, false, false, false, false,
           true, true, (AWE_global.SlotType)type, true, false, false, 0, null, true);

        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().interactable = true;
        NEW_UI_aditional.singletne.GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// Removes the slider quantity of the selected item from the hold, then redraws the list and
    /// the mass.
    /// </summary>
    public void Click_Throw_Away()
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            // The slider value is a float and is rounded to whole units.
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
        // Runs even when nothing is selected, so the slider is always reset to LAST_CountOutput.
        Call_Universal_Counter(LAST_CountOutput);
    }
    /// <summary>
    /// Moves the slider quantity of the selected item from the hold into the town storage.
    /// </summary>
    public void Click_To_STORAGE()
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0);
            // The target is Events.Town_Event.SaveIndex, so a town event must exist when this
            // runs.
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex, false, true);
            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }
    /// <summary>
    /// Same transfer as the overload above, but with an explicit count instead of the slider value.
    /// </summary>
    public void Click_To_STORAGE(int value)
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, 0);
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, value, Events.Town_Event.SaveIndex, false, true);
            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }
    /// <summary>
    /// Moves the slider quantity of the selected item from town storage back into the hold
    /// (location 0).
    /// </summary>
    public void Click_To_TRUM()
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            // Units are removed from storage before they are added to the hold.
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), Events.Town_Event.SaveIndex);
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, Mathf.RoundToInt(NEW_UI_aditional.singletne.FF_ProgressbarSlider.value), 0, false, true);
            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }
    /// <summary>
    /// Same transfer as the overload above, but with an explicit count.
    /// </summary>
    public void Click_To_TRUM(int value)
    {
        if (LAST_ListClicked && LAST_InList != null)
        {
            profile.DecTowarUNIVERSAL(LAST_InList._SysIndex, value, Events.Town_Event.SaveIndex);
            profile.AddTovarUNIVERSAL(LAST_InList._SysIndex, value, 0, false, true);
            Refresh_Predlog_List(LAST_InList);
            RecalcMass();
        }
    }

    #region colors

    /// <summary>
    /// Normal text colours for the PC and mobile layouts, kept apart from the green and red state
    /// colours.
    /// </summary>
    [SerializeField] Color Normal_text_PC, Normal_text_mobile;
    public Color Greeny_text, Reddy_text;

    #endregion

    public Text
        ___info_Tov_Gruzopod,
        ___info_Tov_Gruzopod_percent,
        ___info_SHIP_speed,
        ___info_SHIP_maneur,
        ___info_SHIP_parusOpen,
        ___info_SHIP_shootCount,
        ___info_SHIP_reloSpeed,
        ___info_SHIP_distance,
        ___info_SHIP_def_par,
        ___info_SHIP_def_abo,
        ___info_SHIP_def_case,
        ___info_SHIP_abordageDmg,
        ___info_SHIP_abordageRelo,
        ___info_SHIP_Precis,
        ___info_SHIP_PrecisTime,
        ___info_SHIP_Energy,
        ___info_SHIP_HP;


    /// <summary>
    /// Singleton is static, so every caller reaches the same panel. DropAllToStorage and the Show_
    /// methods go through it.
    /// </summary>
    [Header("Colors")]
    public static ConfigPanel Singleton;
    public Button Prev, Next;
    public TowarListLoad TowarListLoad;
    public Sprite[] TowarsListSprite;
    public Texture2D[] HerbListIconsAsTextures;
    public Text GoldOutput;
    public Text PiastrOutputPC, PiastrOutputMobile;
    public GameObject Unequip, Change_or_Equip;
    public Text DescName, Describe, DescribeParam_title, DescribeParam_1, Tov_Count;
    public GameObject Selector, Selector_M, Selector_P1, Selector_P2, Selector_P3;
    public RectTransform ItemsPredlog_LIST;
    public GameObject ItemPredlogPrefab;
    public GameObject[] PerkSlotsAllToHideOrShow;
    public GameObject MainSlotAll;
    public EquipSlot_new[] AllSlots_New;
    public UnityEngine.UI.Text OffersOutput;
    public GameObject Twn_Btn_MAIL, Twn_Btn_MAIL_TownVisit;
    public GameObject BackBtn;
    public UnityEngine.UI.Button BackBtnMobile;
    public UnityEngine.UI.Image ConfigShipBtn_icon;

    /// <summary>
    /// Back actions for the mobile back button. As a stack it returns the most recently pushed
    /// action first.
    /// </summary>
    private Stack<System.Action> backBtnMobileActions = new Stack<System.Action>();
    private bool backBtnInteractablePrev = true;


    public Transform SlotPositionCalibration;

    public Text[] Hire_Price_output;
    Text CurrentPricer;




    /// <summary>
    /// Holds 1/100 of a second.
    /// </summary>
    public float InTownRefreshQwests = 1.0f / 100.0f;


    private static H_Core.H_delegate avs, avt;
}
