/*
 * Part of the ConfigPanel behaviour, covering faction relabelling of AI ships, out-of-currency
 * prompts, the XP counter, equipment slot visibility and icons, and the horizontal list of items
 * offered for a slot. The slot code reads and writes the shared profile arrays: itemProduct,
 * itemCount and itemWhere are indexed by item entry, and allSlotsEqIndx holds, per slot, an entry
 * index or -1 for empty. Refresh_Predlog_List builds its list from the hold, the town storage and
 * the town store. Which of these sources are used, and the filter applied, come from the LAST_*
 * fields set before it is called. Awake assigns Singleton, which several of these methods read.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using Models.Profile;

public partial class ConfigPanel : MonoBehaviour {
   /// <summary>
   /// Works only while the global map is hidden, and only on AI ships that are not the player's.
   /// FracIndex below 100 is shifted into the hundred band of InitialFracIndex: with
   /// InitialFracIndex 150, FracIndex 50 becomes 150. FracIndex of 100 or more is shifted back down
   /// by 100 or 200 when that lands on the player's FracIndex: with the player at 50, FracIndex 250
   /// becomes 150 and 150 becomes 50. Any other value is left as it is, but the view is refreshed
   /// either way.
   /// </summary>
   static void ChangeRelationships() {
        if (!NewGlobalMap.MapShowed) {
            foreach (Ship MyAIShip in Ship.ShipsArray) {
                Ship shipScript = MyAIShip.GetComponent<Ship>();
                // Unity's bool conversion on the component skips ships whose Ship component is
                // missing or destroyed.
                if (shipScript) {
                    if (!shipScript.is_Me && shipScript.is_AI) {
                        if (shipScript.FracIndex < 100) {
                            // InitialFracIndex of 300 or more, or below 100, leaves a low
                            // FracIndex unchanged.
                            if ((shipScript.InitialFracIndex >= 100) && (shipScript.InitialFracIndex < 200)) {
                                shipScript.FracIndex = shipScript.FracIndex + 100;
                            } else {
                                if ((shipScript.InitialFracIndex >= 200) && (shipScript.InitialFracIndex < 300)) {
                                    shipScript.FracIndex = shipScript.FracIndex + 200;
                                }
                            }
                        } else {
                            // The 100 offset is tested before the 200 offset, so at most one
                            // subtraction happens per call.
                            if (shipScript.FracIndex - 100 == T_Core.MyShip.FracIndex) {
                                shipScript.FracIndex = shipScript.FracIndex - 100;
                            } else {
                                if (shipScript.FracIndex - 200 == T_Core.MyShip.FracIndex) {
                                    shipScript.FracIndex = shipScript.FracIndex - 200;
                                }
                            }
                        }
                        shipScript.SetAllayOrEnemyView();
                    }
                }
            }
        }
    }
    /// <summary>
    /// Picks the prompt by currency setup. With gold enabled, "yes" opens monetization. Otherwise
    /// the IAP mode decides between a shop offer and a plain notice.
    /// </summary>
    public static void NotEnoughtPiastrsMessage() {
        if (H_Core.ENABLED_GOLD) {
            H_Core.H_delegate PushYes = () => { NEW_UI_aditional.singletne.Call_Monetization(); };
            H_Message.ShowMessage("no_piastrs", "yes", "no", PushYes, null, null);
        } else {
            // Every mode other than Full offers the shop on "yes". Premium only swaps the
            // localisation key of the text.
            if (Purchaser.IAPMode != Purchaser.IAPModes.Full) {
                string MessageLocalKey = "need_gold";
                if (Purchaser.IAPMode == Purchaser.IAPModes.Premium) {
                    MessageLocalKey = "need_gold_premium";
                }
                H_Message.ShowMessage(MessageLocalKey, "yes", "no", ShowShopForMoney, null, null);
            } else {
                // In Full mode the message has just an "ok" button and no callback.
                H_Message.ShowMessage("no_gold", "ok"); 
            } 
        }
    }
    /// <summary>
    /// Logs the shop visit before opening the shop on a fixed entry key.
    /// </summary>
    static void ShowShopForMoney() {
        Analytics.singletone.EventShopGoTO();
        ShopDialogNew.ActivateShopAccepted("free_version_cash1");
    }
    public void RefreshXpPointsView() {
        // Reads the profile count of the XP item by its _SysIndex and formats it with thousands
        // separators. It needs Singleton to be assigned, which happens in Awake.
        Singleton.XpPointsCount.text = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex).ToStringWithThousands();
    }
    void Awake() {
        // Singleton is assigned here, so static code that goes through Singleton works only after
        // this Awake has run.
        SavesManager.Subscribe(OnProfileLoaded);
        Singleton = this;
        AvailableTeamProblems.RedMarkerMobile();
        Info_ship_mobile.Init();
        SetupBackButtons();
    }

    /// <summary>
    /// Makes the back button cover its parent exactly. Anchors at 0 and 1 with zero size delta and
    /// zero position stretch it edge to edge, and Transition.None stops any tint or sprite change
    /// on press.
    /// </summary>
    void SetupBackButtons() {
        BackBtnSelf.transition = Selectable.Transition.None;
        var rt = BackBtnSelf.GetComponent<RectTransform>();
        rt.anchorMin = Vector2.zero;
        rt.anchorMax = Vector2.one;
        rt.sizeDelta = rt.anchoredPosition = Vector2.zero;
    }

    public void HideEquipmentDialog() {
        // The three Trum lists are refreshed only while that panel is open, so a hidden panel is
        // not rebuilt.
        if (Trum_managment_new.singletone.gameObject.activeSelf) {
            Trum_managment_new.singletone.RefreshMarket();
            Trum_managment_new.singletone.RefreshTrum();
            Trum_managment_new.singletone.RefreshStorage();
        }
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        NEW_UI_aditional.singletne.FF_PANEL.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);

        if (Team_managment_new.singletone.gameObject.activeSelf) {
            Team_managment_new.singletone.Refresh();
        }
        // The camera goes back to the main view only when neither the global map nor free explore
        // owns it.
        if (!NewGlobalMap.MapShowed && (!Explore.Singletone.FREE_EXPLORE)) {         
            H_camera.ChangeCamera("H_Camera_Main");            
        }
    }

    /// <summary>
    /// Slots 24 to 35 form four groups of three. Group k is shown when ArtefactsLimit is at least
    /// k, so a limit of 2 shows 24 to 29 and hides 30 to 35. Without a player ship nothing changes.
    /// </summary>
    public void RefreshArtefSlotsIcons() {
        if (T_Core.MyShip != null) {
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);

            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);

            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);

            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
        }
    }

    /// <summary>
    /// Same artefact rule as RefreshArtefSlotsIcons, followed by slot counts taken from the
    /// equipped ship item. The second loop, which syncs every slot's icon with the profile, runs
    /// even when there is no player ship.
    /// </summary>
    public void RefreshAllSlotsIcons() {
        if (T_Core.MyShip != null) {
            AllSlots_New[24].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[25].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);
            AllSlots_New[26].SetVisible(T_Core.MyShip.ArtefactsLimit >= 1);

            AllSlots_New[27].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[28].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);
            AllSlots_New[29].SetVisible(T_Core.MyShip.ArtefactsLimit >= 2);

            AllSlots_New[30].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[31].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);
            AllSlots_New[32].SetVisible(T_Core.MyShip.ArtefactsLimit >= 3);

            AllSlots_New[33].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[34].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);
            AllSlots_New[35].SetVisible(T_Core.MyShip.ArtefactsLimit >= 4);

            Tovar ShipItem;
            // Slot 59 holds the equipped ship item. A negative entry index means no ship, in which
            // case the sail, case and canon slots keep their current visibility.
            int tekindex = profile.allSlotsEqIndx[59].Get();
            if (tekindex >= 0) {
                ShipItem = Singleton.TowarListLoad.Tovars[profile.itemProduct[tekindex]];
                // parsslt, caseslt and canonslt are fields, so they keep the last equipped ship's
                // counts after this block.
                parsslt = ShipItem._SlotParus;
                caseslt = ShipItem._SlotCase;
                canonslt = ShipItem._SlotCanon;
                // Each extra count unlocks three slots. Sail uses 3-5 for 2 and 6-8 for 3, case
                // uses 15-17 and 18-20, and canon uses 60-62 and 39-41. A ship with _SlotCanon 2
                // shows 60-62 and hides 39-41.
                AllSlots_New[3].SetVisible(parsslt >= 2);
                AllSlots_New[4].SetVisible(parsslt >= 2);
                AllSlots_New[5].SetVisible(parsslt >= 2);
                AllSlots_New[6].SetVisible(parsslt >= 3);
                AllSlots_New[7].SetVisible(parsslt >= 3);
                AllSlots_New[8].SetVisible(parsslt >= 3);

                AllSlots_New[15].SetVisible(caseslt >= 2);
                AllSlots_New[16].SetVisible(caseslt >= 2);
                AllSlots_New[17].SetVisible(caseslt >= 2);
                AllSlots_New[18].SetVisible(caseslt >= 3);
                AllSlots_New[19].SetVisible(caseslt >= 3);
                AllSlots_New[20].SetVisible(caseslt >= 3);

                AllSlots_New[60].SetVisible(canonslt >= 2);
                AllSlots_New[61].SetVisible(canonslt >= 2);
                AllSlots_New[62].SetVisible(canonslt >= 2);
                AllSlots_New[39].SetVisible(canonslt >= 3);
                AllSlots_New[40].SetVisible(canonslt >= 3);
                AllSlots_New[41].SetVisible(canonslt >= 3);
            }

            // Perk slots are those whose MyPerkLink_1 or MyPerkLink_2 equals their own
            // Auto_InedxNumber. For the non-officer ones, Enabled and the open or closed sprite
            // are set here, and locked maps force the closed state.
            for (int i = 0; i < AllSlots_New.Length; i++) {
                if (AllSlots_New[i].MyPerkLink_1 == AllSlots_New[i].Auto_InedxNumber ||
                    AllSlots_New[i].MyPerkLink_2 == AllSlots_New[i].Auto_InedxNumber) {
                    if (AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Abordage &&
                        AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Canon &&
                        AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Parus) {
                        AllSlots_New[i].BuyedPerkSlot = true; 
                        if (!AllSlots_New[i].BuyedPerkSlot) {
                            AllSlots_New[i].Enabled = false;
                            AllSlots_New[i].GetComponent<Image>().sprite = ClosedPerk;
                        } else {
                            AllSlots_New[i].Enabled = true;
                            AllSlots_New[i].GetComponent<Image>().sprite = OpenedPerk;
                            if (!Purchaser.Instance.IsMapsUnlocked()) {
                                AllSlots_New[i].Enabled = false;
                                AllSlots_New[i].GetComponent<Image>().sprite = ClosedPerk;
                            }
                        }
                    }
                }
            }
        }

        for (int i = 0; i < AllSlots_New.Length; i++) {
            // An equipped entry whose count has dropped to zero or below is unequipped. For
            // example, a slot pointing at entry 12 with count 0 becomes -1, so the rest of the
            // pass treats it as empty.
            int tekindex = profile.allSlotsEqIndx[i].Get();

            if (tekindex >= 0) {
                if (profile.itemCount[tekindex] <= 0) {
                    profile.allSlotsEqIndx[i].Set(-1);
                    tekindex = -1;
                }
            }

            // Disabled slots always hide child 0. Non-officer slots also lose their equipped entry
            // and hide child 1, while officer slots keep their entry and show child 1.
            if (!AllSlots_New[i].Enabled) {
                if (AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Abordage &&
                    AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Parus &&
                    AllSlots_New[i].EquipType != AWE_global.SlotType.Officer_Canon) {
                    profile.allSlotsEqIndx[i].Set(-1);
                    AllSlots_New[i].transform.GetChild(1).gameObject.SetActive(false);
                } else { AllSlots_New[i].transform.GetChild(1).gameObject.SetActive(true); }
                AllSlots_New[i].transform.GetChild(0).gameObject.SetActive(false);
            } else {
                // Child 0 follows the slot's own active state. Child 1 shows only on an active
                // slot that is not CanBeEquipedAnywhere while the in-town reconfig condition is
                // false.
                bool GOAC = AllSlots_New[i].gameObject.activeSelf;
                AllSlots_New[i].transform.GetChild(0).gameObject.SetActive(GOAC);
                if (GOAC) { var inTownAndNotEquipErr = (Events.Town_Event != null) && Events.InTown_serv_reconfig;
                    AllSlots_New[i].transform.GetChild(1).gameObject.SetActive(!(AllSlots_New[i].CanBeEquipedAnywhere || inTownAndNotEquipErr));
                } else { AllSlots_New[i].transform.GetChild(1).gameObject.SetActive(GOAC); }

                // Empty slots get a placeholder sprite only when they are their own main slot
                // (MyMainLink equals Auto_InedxNumber). The first chain chooses zoom, guns or the
                // generic sprite, and the second chain then overrides it for parus, canon, case
                // and artefact. A main Parus slot therefore ends with NullSprite_parus.
                if (tekindex < 0) {
                    if ((AllSlots_New[i].EquipType == AWE_global.SlotType.Zoom) &&
                        (AllSlots_New[i].MyMainLink == AllSlots_New[i].Auto_InedxNumber)) {
                        AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_zoom;
                    } else {
                        if ((AllSlots_New[i].EquipType == AWE_global.SlotType.Guns) &&
                            (AllSlots_New[i].MyMainLink == AllSlots_New[i].Auto_InedxNumber)) {
                            AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_abord;
                        } else {
                            AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite;
                        }
                    }
                    if ((AllSlots_New[i].EquipType == AWE_global.SlotType.Parus) &&
                        (AllSlots_New[i].MyMainLink == AllSlots_New[i].Auto_InedxNumber)) {
                        AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_parus;
                    } else {
                        if ((AllSlots_New[i].EquipType == AWE_global.SlotType.Canon) &&
                            (AllSlots_New[i].MyMainLink == AllSlots_New[i].Auto_InedxNumber)) {
                            AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_cannon;
                        } else {
                            if ((AllSlots_New[i].EquipType == AWE_global.SlotType.Case) &&
                                (AllSlots_New[i].MyMainLink == AllSlots_New[i].Auto_InedxNumber)) {
                                AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_case;
                            } else {
                                if ((AllSlots_New[i].EquipType == AWE_global.SlotType.Artefact) &&
                                    (AllSlots_New[i].MyMainLink == AllSlots_New[i].Auto_InedxNumber)) {
                                    AllSlots_New[i].transform.GetChild(0).GetComponent<Image>().sprite = NullSprite_artef;
                                }
                            }
                        }
                    }
                } else {
                    // Filled slots map their entry index to a product through itemProduct, then to
                    // the Tovar whose icon is drawn.
                    Tovar tek_Tovar = Singleton.TowarListLoad.Tovars[profile.itemProduct[tekindex]];
                    SetIconTovar(tek_Tovar, AllSlots_New[i].transform.GetChild(0).GetComponent<Image>());
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the offer strip when LAST_ShowList is set, spawning one prefab per qualifying item
    /// from up to three sources in order: hold, town storage and town store. Afterwards it either
    /// reselects reselect_tovar by simulating a click, or clears the action buttons.
    /// </summary>
    public void Refresh_Predlog_List(Tovar reselect_tovar = null) {
        int LAST_CHILDCOUNT = ItemsPredlog_LIST.childCount;
        if (LAST_ShowList) {
            // Child 0 is kept. Destruction is deferred to the end of the frame, so childCount does
            // not shrink while this loop runs and every later child is visited.
            for (int i = 1; i < ItemsPredlog_LIST.childCount; i++) { DestroyObject(ItemsPredlog_LIST.GetChild(i).gameObject); }
            // The width starts at 0 and grows by 70 per spawned item. Items sit at x = 44 + 70 *
            // position, so the third item is at 184 and the width after it is 210.
            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
            int ADD_X = 0;
            GameObject Selected = null;
            if (LAST_ListTrum) {
                for (int i = 0; i < profile.itemCount.Length; i++) {                    
                    // Hold entries are those with itemWhere 0, a valid product and a count of at
                    // least 1.
                    if ((profile.itemProduct[ i ] >= 0) && (profile.itemCount[ i ] >= 1) && (profile.itemWhere[ i ] == 0)) {
                        Tovar _TOWAR = Singleton.TowarListLoad.Tovars[ profile.itemProduct[ i ] ];

                        int TEK_CNT = (int) profile.itemCount[ i ];
                        // For non-decor filters, each slot that equips this exact entry lowers the
                        // shown count by one. An entry of 3 with two equipping slots shows 1,
                        // which gets a blank label, and an entry whose copies are all equipped is
                        // skipped.
                        if (LAST_ListFilter != AWE_global.SlotType.decor_aura &&
                            LAST_ListFilter != AWE_global.SlotType.Case_color &&
                            LAST_ListFilter != AWE_global.SlotType.decor_bort &&
                            LAST_ListFilter != AWE_global.SlotType.decor_nose &&
                            LAST_ListFilter != AWE_global.SlotType.decor_patch &&
                            LAST_ListFilter != AWE_global.SlotType.decor_water &&
                            LAST_ListFilter != AWE_global.SlotType.Flag &&
                            LAST_ListFilter != AWE_global.SlotType.Fraction &&
                            LAST_ListFilter != AWE_global.SlotType.Herb &&
                            LAST_ListFilter != AWE_global.SlotType.SHIP) {
                            for (int iy = 0; iy < AllSlots_New.Length; iy++) {
                                if ((profile.allSlotsEqIndx[ iy ].Get() != -1) &&
                                    (Singleton.TowarListLoad.Tovars[
                                    profile.itemProduct[ (int) profile.allSlotsEqIndx[ iy ] ] ] == _TOWAR) &&
                                    (profile.allSlotsEqIndx[ iy ].Get() == i)) {
                                    TEK_CNT--;
                                }
                            }
                        }                        

                        if (TEK_CNT > 0) {
                            // Matches the filter type exactly, or ALL with any type ordered below
                            // Case_color, or ALL_decor with Flag, Fraction, Herb or the Decor_skin
                            // to Accessory_Belt range.
                            if ((_TOWAR._Type == LAST_ListFilter) ||
                                ((LAST_ListFilter == AWE_global.SlotType.ALL) && (_TOWAR._Type < AWE_global.SlotType.Case_color)) ||
                                ((LAST_ListFilter == AWE_global.SlotType.ALL_decor) && ((_TOWAR._Type == AWE_global.SlotType.Flag) ||
                                (_TOWAR._Type == AWE_global.SlotType.Fraction) ||
                                (_TOWAR._Type == AWE_global.SlotType.Herb) ||
                                ((_TOWAR._Type >= AWE_global.SlotType.Decor_skin) && (_TOWAR._Type <= AWE_global.SlotType.Accessory_Belt))))) {
                                // Passes when no LAST_vis flag is set, or the filter is ALL or
                                // ALL_decor. It also passes when the selected slot is LAST_Con_M
                                // and the item has perk category 0 or the Trum panel is open, or
                                // when another slot is selected and the item has a non-zero perk
                                // category.
                                if ((!LAST_vis_M && !LAST_vis_P1 && !LAST_vis_P2 && !LAST_vis_P3) ||
                                    ((LAST_Con_MP123 == LAST_Con_M) && ((_TOWAR._PerkSlotCategory == 0) || (Trum_managment_new.singletone.gameObject.activeSelf))
                                    || ((LAST_ListFilter == AWE_global.SlotType.ALL) || (LAST_ListFilter == AWE_global.SlotType.ALL_decor))) ||
                                    ((LAST_Con_MP123 != LAST_Con_M) && (_TOWAR._PerkSlotCategory != 0) || ((LAST_ListFilter == AWE_global.SlotType.ALL) || (LAST_ListFilter == AWE_global.SlotType.ALL_decor)))) {
                                    GameObject SPAWN = Instantiate(ItemPredlogPrefab) as GameObject;
                                    SPAWN.transform.position = new Vector3(0, 5.9f, 0); SPAWN.transform.rotation = H_math.ZeroAngle;
                                    SetIconTovar(_TOWAR, SPAWN.transform.GetChild(0).GetComponent<Image>());
                                    // Counts of 1 get a single space instead of a number.
                                    if (TEK_CNT > 1) {
                                        SPAWN.transform.GetChild(1).GetComponent<Text>().text = TEK_CNT.ToString();
                                    } else { SPAWN.transform.GetChild(1).GetComponent<Text>().text = " "; }
                                    if ((reselect_tovar != null) && (reselect_tovar == _TOWAR)) { Selected = SPAWN; }
                                    // MyIndex_Item is the position in the strip, and MyIndex_Slot
                                    // is the profile entry index for hold and storage items.
                                    SPAWN.GetComponent<PredlogItem>().MyIndex_Item = ADD_X;
                                    SPAWN.GetComponent<PredlogItem>().MyIndex_Slot = i;
                                    SPAWN.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                    SPAWN.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
                                    // Flag and Fraction icons are drawn smaller, at 0.72.
                                    if ((_TOWAR._Type == AWE_global.SlotType.Flag) || (_TOWAR._Type == AWE_global.SlotType.Fraction)) {
                                        SPAWN.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                                    }
                                    SPAWN.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + (ADD_X * 70), 5.9f);
                                    ADD_X++;
                                    ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ADD_X * 70);
                                }
                            }
                        }
                    }
                }
            }

            if (LAST_ListStorage) {
                // -777777 marks "not in a town", so storage is listed only while in town. It then
                // lists entries whose itemWhere equals the town's save index.
                int LocIndex = -777777;
                if (Events.InTown) { LocIndex = Events.InTown_SAVEINDEX; }
                if (LocIndex != -777777) {
                    for (int i = 0; i < profile.itemCount.Length; i++) {
                        if ((profile.itemProduct[ i ] >= 0) && (profile.itemCount[ i ] >= 1) && ((int) profile.itemWhere[ i ] == LocIndex)) {
                            Tovar _TOWAR = Singleton.TowarListLoad.Tovars[ profile.itemProduct[ i ] ];
                            int TEK_CNT = (int) profile.itemCount[ i ];

                            // Storage items skip the equipped-count subtraction and the perk
                            // filter, applying only the type filter.
                            if (TEK_CNT > 0) {
                                if ((_TOWAR._Type == LAST_ListFilter) ||
                                    ((LAST_ListFilter == AWE_global.SlotType.ALL) && (_TOWAR._Type < AWE_global.SlotType.Case_color)) ||
                                    ((LAST_ListFilter == AWE_global.SlotType.ALL_decor) && ((_TOWAR._Type == AWE_global.SlotType.Flag) ||
                                    (_TOWAR._Type == AWE_global.SlotType.Fraction) ||
                                    (_TOWAR._Type == AWE_global.SlotType.Herb) ||
                                    ((_TOWAR._Type >= AWE_global.SlotType.Decor_skin) && (_TOWAR._Type <= AWE_global.SlotType.Accessory_Belt))))) {
                                    GameObject SPAWN = Instantiate(ItemPredlogPrefab) as GameObject;
                                    SPAWN.transform.position = new Vector3(0, 5.9f, 0); SPAWN.transform.rotation = H_math.ZeroAngle;
                                    SetIconTovar(_TOWAR, SPAWN.transform.GetChild(0).GetComponent<Image>());
                                    if (TEK_CNT > 1) {
                                        SPAWN.transform.GetChild(1).GetComponent<Text>().text = TEK_CNT.ToString();
                                    } else { SPAWN.transform.GetChild(1).GetComponent<Text>().text = " "; }
                                    if ((reselect_tovar != null) && (reselect_tovar == _TOWAR)) { Selected = SPAWN; }
                                    SPAWN.GetComponent<PredlogItem>().MyIndex_Item = ADD_X;
                                    SPAWN.GetComponent<PredlogItem>().MyIndex_Slot = i;
                                    SPAWN.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                                    SPAWN.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
                                    if ((_TOWAR._Type == AWE_global.SlotType.Flag) || (_TOWAR._Type == AWE_global.SlotType.Fraction)) {
                                        SPAWN.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                                    }
                                    SPAWN.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + (ADD_X * 70), 5.9f);
                                    ADD_X++;
                                    ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ADD_X * 70);
                                }
                            }
                        }
                    }
                }
            }

            if (LAST_ListStore && Events.InTown) {
                for (int i = 0; i < Events.InTown_sale_list.Length; i++) {
                    Tovar _TOWAR = Events.InTown_sale_list[ i ];
                    bool HAVE = false;
                    // One-of-a-kind types (ship, flag, fraction, herb, colour and decor kinds) are
                    // left out of the store when the profile already holds any entry of that
                    // product with a positive count.
                    if ((_TOWAR._Type == AWE_global.SlotType.SHIP) || (_TOWAR._Type == AWE_global.SlotType.Flag) || (_TOWAR._Type == AWE_global.SlotType.Fraction) ||
                        (_TOWAR._Type == AWE_global.SlotType.Herb) || (_TOWAR._Type == AWE_global.SlotType.Case_color) || (_TOWAR._Type == AWE_global.SlotType.decor_aura) ||
                        (_TOWAR._Type == AWE_global.SlotType.decor_water) || (_TOWAR._Type == AWE_global.SlotType.decor_patch) || (_TOWAR._Type == AWE_global.SlotType.decor_nose) ||
                        (_TOWAR._Type == AWE_global.SlotType.decor_bort)
                        ) {
                        for (int ix = 0; ix < profile.itemProduct.Length; ix++) {
                            if ((profile.itemCount[ ix ] > 0) && (profile.itemProduct[ ix ] == _TOWAR._SysIndex)) {
                                HAVE = true;
                                break;
                            }
                        }
                    }

                    if (!HAVE) {
                        // In the store, ALL also takes SHIP, Fraction and the decor group, which
                        // ALL excludes for hold and storage.
                        if ((_TOWAR._Type == LAST_ListFilter) ||
                            ((LAST_ListFilter == AWE_global.SlotType.ALL) && (_TOWAR._Type < AWE_global.SlotType.Case_color || _TOWAR._Type == AWE_global.SlotType.SHIP || _TOWAR._Type == AWE_global.SlotType.Fraction)) ||
                            (((LAST_ListFilter == AWE_global.SlotType.ALL_decor) || (LAST_ListFilter == AWE_global.SlotType.ALL)) && ((_TOWAR._Type == AWE_global.SlotType.Flag) ||
                            (_TOWAR._Type == AWE_global.SlotType.Fraction) ||
                            (_TOWAR._Type == AWE_global.SlotType.Herb) ||
                            ((_TOWAR._Type >= AWE_global.SlotType.Decor_skin) && (_TOWAR._Type <= AWE_global.SlotType.Accessory_Belt))))) {
                            GameObject SPAWN = Instantiate(ItemPredlogPrefab) as GameObject;
                            SPAWN.transform.position = new Vector3(0, 5.9f, 0); SPAWN.transform.rotation = H_math.ZeroAngle;
                            SetIconTovar(_TOWAR, SPAWN.transform.GetChild(0).GetComponent<Image>());
                            // The shown purchase quantity is 1000 for Canonballs, 100 for Towel
                            // and 1 for anything else, which leaves the label blank.
                            int TEK_CNT = 1;
                            if (_TOWAR._Type == AWE_global.SlotType.Canonballs) { TEK_CNT = 1000;}
                            if (_TOWAR._Type == AWE_global.SlotType.Towel) { TEK_CNT = 100; }
                            if (TEK_CNT > 1) {
                                SPAWN.transform.GetChild(1).GetComponent<Text>().text = TEK_CNT.ToString();
                            } else { SPAWN.transform.GetChild(1).GetComponent<Text>().text = " "; }
                            if ((reselect_tovar != null) && (reselect_tovar == _TOWAR)) { Selected = SPAWN; }
                            SPAWN.GetComponent<PredlogItem>().MyIndex_Item = ADD_X;
                            // For store items MyIndex_Slot is the index into InTown_sale_list, not
                            // a profile entry.
                            SPAWN.GetComponent<PredlogItem>().MyIndex_Slot = i;
                            SPAWN.GetComponent<RectTransform>().SetParent(ItemsPredlog_LIST);
                            SPAWN.GetComponent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1f);
                            if ((_TOWAR._Type == AWE_global.SlotType.Flag) || (_TOWAR._Type == AWE_global.SlotType.Fraction)) {
                                SPAWN.transform.GetChild(0).localScale = new Vector3(0.72f, 0.72f, 0.72f);
                            }
                            SPAWN.GetComponent<RectTransform>().anchoredPosition = new Vector2(44 + (ADD_X * 70), 5.9f);
                            ADD_X++;
                            ItemsPredlog_LIST.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, ADD_X * 70);
                        }
                    }
                }
            }

            // The selector is dropped when the details view is closed, or when a reselect is asked
            // for, in which case the click below restores it.
            if (!NEW_UI_aditional.singletne.UI_slot_details.activeSelf || (reselect_tovar != null)) { Selector.SetActive(false); }
            if (Selected != null) {
                // Clicking the rebuilt item matching reselect_tovar restores the selection and its
                // details. When several spawned items share that Tovar, the last one spawned wins.
                Selected.GetComponent<PredlogItem>().ClickOnMe();
            } else {
                // The selector is also hidden when the child count differs from the count taken on
                // entry.
                if (LAST_CHILDCOUNT != ItemsPredlog_LIST.childCount) { Selector.SetActive(false); }
                NEW_UI_aditional.singletne.FF_Progressbar.SetActive(false);
                NEW_UI_aditional.singletne.FF_Sell.SetActive(false);
                NEW_UI_aditional.singletne.FF_BuySimple.SetActive(false);
                NEW_UI_aditional.singletne.FF_BuyPremium.SetActive(false);
                NEW_UI_aditional.singletne.FF_ThrowAway.SetActive(false);
                NEW_UI_aditional.singletne.FF_ToShip.SetActive(false);
                NEW_UI_aditional.singletne.FF_ToStorage.SetActive(false);
                // LAST_Con_MP123 of -1 means no slot is chosen, so the details view closes and the
                // open Trum panel is refreshed. Otherwise the chosen slot is re-clicked when
                // LAST_ListClicked is set.
                if (LAST_Con_MP123 == -1) {
                    NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
                    NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);
                    if (Trum_managment_new.singletone.gameObject.activeSelf) {
                        Trum_managment_new.singletone.RefreshMarket();
                        Trum_managment_new.singletone.RefreshTrum();
                        Trum_managment_new.singletone.RefreshStorage();
                    }
                } else {
                    if (LAST_ListClicked) { AllSlots_New[LAST_Con_MP123].ClickME(); }
                }
            }
        }
    }
}
