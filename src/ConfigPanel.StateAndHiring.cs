/*
 * Holds shared static state for the ship configuration screen and handles the mobile buy, sell and
 * crew-hire actions. Each action checks the cached profile, adjusts piastres and item counts,
 * shows notifications and plays the buy sound, and buying or selling then recalculates cargo mass.
 * Start reshapes the button layout once through EditConfigPanel and switches the gold and purchase
 * widgets. Update runs a timed event refresh while in town, an easing horizontal slide of the
 * offer list, and a buff refresh every five seconds. OnProfileLoaded refreshes the profile field
 * that the actions read.
 */
using UnityEngine;
using UnityEngine.UI;
using AWE_global;

public partial class ConfigPanel : MonoBehaviour
{
    public static int DamageAccumC = 0;
    public static int DamageAccumP = 0;
    public static int FlagIndex = 10;
    public static int FracIndex = -1;
    public static int HerbIndex = 0;
    public static int CaseColorIndex = 0;
    public static int Decor_Index_Nose = -1;
    public static int Decor_Index_Bort = -1;
    public static int Decor_Index_Aura = -1;
    public static int Decor_Index_Watr = -1;
    public static int Decor_Index_Patch = -1;

    public static Tovar[] __ArtefTovarLink = new Tovar[4] { null, null, null, null };
    public static float[] ArtefactACTIVATION = new float[4] { 0, 0, 0, 0 };
    public static int[] Artef_perk_EnCost = new int[4];
    public static int[] Artef_perk_Power = new int[4];
    public static int[] Artef_perk_Culldown = new int[4];

    public static string __ScanPARAMS = "000000";
    public static int ScanParamCnt = 0;

    public static int was___info_SHIP_speed = -1000,
            was___info_SHIP_maneur = -1000,
            was___info_SHIP_parusOpen = -1000,
            was___info_SHIP_shootCount = -1000,
            was___info_SHIP_reloSpeed = -1000,
            was___info_SHIP_distance = -1000,
            was___info_SHIP_def_par = -1000,
            was___info_SHIP_def_abo = -1000,
            was___info_SHIP_def_case = -1000;
    public static float was___info_SHIP_abordageDmg = -1000;
    public static int was___info_SHIP_abordageRelo = -1000,
            was___info_SHIP_precis = -1000,
              was___info_SHIP_precisTime = -1000,
              was___info_SHIP_energy = -1000,
              was___info_SHIP_trumExtension = -1000,
              was___info_SHIP_rotateLimit = -1000,
              was___info_SHIP_rotateSpeed = -1000,
              was___info_SHIP_shootZoneWide = -1000,
              was___info_SHIP_paruHP = -1000,
              was___info_SHIP_teamHP = -1000,
              was___info_SHIP_caseHP = -1000,
              was___info_SHIP_repairPars = -1000,
              was___info_SHIP_repairCase = -1000,
              was___info_SHIP_teamMAX = -1000;

    /// <summary>
    /// Effectiveness values for sails and hull. Click_HIRE_BTN compares them, ignoring any below
    /// 0.01, to decide which crew variant a hire grants.
    /// </summary>
    public static float Efective_Parus = 1.0f;
    public static float Efective_Case = 1.0f;

    public static bool PremiumBuy = false;
    public static bool AnyBuy = false;
    public static bool TowEnought = false;

    /// <summary>
    /// Pending horizontal slide of the offer list. Update eases it toward zero and moves the list
    /// by each frame's decrease, so over the whole decay the list travels the full amount that was
    /// set.
    /// </summary>
    static float PushSide = 0.0f;
    public static H_Core.H_delegate Twn_Btn_MAIL_delegate = null;
    public static H_Core.H_delegate Twn_Btn_MAIL_TownVisit_delegate = null;
    public static int TowIndex = 0;
    public static int TownIndex = 0;

    public static Tovar desc_CURRENT = null;

    public static float GRUZOPODJOMmul = 1;

    public static int ActiveArtefacts = -1;

    public static int parsslt = 1, caseslt = 1, canonslt = 1;

    public static int LAST_Con_P3 = -1;
    public static bool LAST_ListClicked = false;

    public bool BUY_TOVAR_MOBILE(Tovar tovar, int value = 1)
    {
        // Every required material must cover its per-unit count times value, and the loop stops at
        // the first shortfall. Example: 4 of a material per unit with value 3 needs at least 12 in
        // stock.
        var allItemsToBuy = true;

        for (var i = 0; i < tovar._Price_TOW.Length; i++)
        {
            var towCount = profile.GetTowarCountUNIVERSAL(tovar._Price_TOW[i]._SysIndex, 0);
            var towPrice = tovar._Price_TOW_cnt[i].Get() * value;
            if (towCount < towPrice)
            {
                allItemsToBuy = false;
                break;
            }
        }

        if (!allItemsToBuy)
        {
            H_Message.ShowMessage("Not_enought_mtrl", "ok");
            return false;
        }

        // Piastre cost is the base price times the town offer multiplier times the quantity,
        // rounded once. Example: price 100, offer 1.2 and value 3 cost 360. Lacking piastres
        // returns false with no message, unlike the material shortfall above.
        if (profile.IsEnoughPiastres(Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER * value)))
        {
            profile.ChangePiastres(-Mathf.RoundToInt(tovar._Price.Get() * Events.InTown_serv_OFFER * value), true);

            // Materials are removed only after the piastre payment has gone through, and each one
            // gets its own minus notification.
            for (var i = 0; i < tovar._Price_TOW_cnt.Length; i++)
            {
                profile.DecTowarUNIVERSAL(tovar._Price_TOW[i]._SysIndex, tovar._Price_TOW_cnt[i].Get() * value);

                H_Notify.AddNotify(GetIconTovar(tovar._Price_TOW[i]), 5, false, "-" + Mathf.RoundToInt(tovar._Price_TOW_cnt[i].Get() * value), tovar._Price_TOW[i].NeedRotateIcon, true);
            }

            // The fourth argument is true for every item type except ships.
            profile.AddTovarUNIVERSAL(tovar._SysIndex, value, 0, tovar._Type != SlotType.SHIP, true);

            H_Notify.AddNotify(GetIconTovar(tovar), 5, false, "+" + value, tovar.NeedRotateIcon, false, true);

            // Mass is recalculated after the inventory changes so the cargo load includes the new
            // item.
            RecalcMass();

            H_Sound_Music.PlayClipAt(BuySound, Vector3.zero);
            return true;
        }

        return false;
    }

    public void SELL_Selected_Mobile(Tovar tovar, int amount = 1, int where = 0)
    {
        // Item 353 sells for a fixed 120 each, except on map 3, where it uses the normal sell
        // price like every other item.
        if (tovar._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
        {
            profile.ChangePiastres(120 * amount, true);
        }
        else
        {
            // The unit price is rounded before it is multiplied by amount. Example: sell price 7
            // at offer 0.9 gives 6 per unit, so 5 units pay 30 rather than 31.5.
            profile.ChangePiastres(Mathf.RoundToInt(tovar._Price_SELL.Get() * Events.InTown_serv_OFFER) * amount, true);
        }

        H_Sound_Music.PlayClipAt(BuySound, Vector3.zero);
        H_Notify.AddNotify(GetIconTovar(tovar), 5, false, "-" + amount, tovar.NeedRotateIcon, true);

        // Only goods of type TOWAR count toward the trade statistic.
        if (tovar._Type == SlotType.TOWAR)
        {
            SavesManager.Statictics.totalTrade += Mathf.RoundToInt(amount);
        }

        // Removal happens after payment, and where is passed straight through to
        // DecTowarUNIVERSAL.
        profile.DecTowarUNIVERSAL(tovar._SysIndex, amount, where);

        RecalcMass();
    }

    #region TOWER
    /// <summary>
    /// Hire_chelowek values 1 to 4 select crew ranks C1 to C4. The item granted depends on whether
    /// Efective_Parus or Efective_Case is lower; minimumBuf starts at 1000, and values under 0.01
    /// are ignored. Example: Parus 0.4 and Case 0.9 give a minimumBuf of 0.4, so hiring rank 2 adds
    /// TEAM_rank_P2, while Parus 0.8 and Case 0.5 add TEAM_rank_C2. On a tie the sails win, because
    /// the hull check needs a strictly smaller value.
    /// </summary>
    public void Click_HIRE_BTN(int Hire_chelowek)
    {
        // Price labels for ranks 2 to 4 are refreshed on every click, whether or not the hire
        // succeeds.
        Hire_Price_output[0].text = TowarListLoad.TEAM_rank_C2._Price.Get().ToString();
        Hire_Price_output[1].text = TowarListLoad.TEAM_rank_C3._Price.Get().ToString();
        Hire_Price_output[2].text = TowarListLoad.TEAM_rank_C4._Price.Get().ToString();

        Tovar hireTovar = null;

        if (Hire_chelowek == 1)
        {
            hireTovar = TowarListLoad.TEAM_rank_C1;
        }
        if (Hire_chelowek == 2)
        {
            hireTovar = TowarListLoad.TEAM_rank_C2;
        }
        if (Hire_chelowek == 3)
        {
            hireTovar = TowarListLoad.TEAM_rank_C3;
        }
        if (Hire_chelowek == 4)
        {
            hireTovar = TowarListLoad.TEAM_rank_C4;
        }

        // Free seats are the team limit minus the current crew count. During the tutorial, up to
        // progress 60, three seats are held back, so a limit of 10 with 6 crew leaves 1 free seat.
        var FreeSpaceInTeamForChelcs = __TeamMAX - Team_managment_new.cnt_summ;

        if (TUT.TUT_enabled)
        {
            if (TUT.proc <= 60)
            {
                FreeSpaceInTeamForChelcs -= 3;
            }
        }

        // With no free seat, the full-team message is shown only outside the tutorial.
        if (FreeSpaceInTeamForChelcs <= 0)
        {
            if (!TUT.TUT_enabled)
            {
                H_Message.ShowMessage("full_team", "ok");
            }
        }
        else
        {
            // Without enough piastres the click does nothing and shows no message.
            if (profile.IsEnoughPiastres(Mathf.RoundToInt(hireTovar._Price.Get())))
            {
                int _hireAtarInd = -1;

                var _isItHasAlwaysArt = false;
                var _itHasAlwaysParus = false;
                var _itHasAlwaysCase = true;

                var minimumBuf = 1000.0f;

                if (Efective_Parus < minimumBuf && Efective_Parus >= 0.01f)
                {
                    minimumBuf = Efective_Parus;
                }
                if (Efective_Case < minimumBuf && Efective_Case >= 0.01f)
                {
                    minimumBuf = Efective_Case;
                }

                // If neither value qualified, both comparisons fail and the case flag keeps its
                // initial true, so the plain C rank is granted.
                if (Efective_Parus == minimumBuf)
                {
                    _itHasAlwaysParus = true;
                    _itHasAlwaysCase = false;
                    _isItHasAlwaysArt = false;
                }
                else
                {
                    if (Efective_Case == minimumBuf)
                    {
                        _itHasAlwaysParus = false;
                        _itHasAlwaysCase = true;
                        _isItHasAlwaysArt = false;
                    }
                }

                if (_isItHasAlwaysArt)
                {
                    if (hireTovar == TowarListLoad.TEAM_rank_C1) _hireAtarInd = (TowarListLoad.TEAM_rank_A1)._SysIndex;
                    if (hireTovar == TowarListLoad.TEAM_rank_C2) _hireAtarInd = (TowarListLoad.TEAM_rank_A2)._SysIndex;
                    if (hireTovar == TowarListLoad.TEAM_rank_C3) _hireAtarInd = (TowarListLoad.TEAM_rank_A3)._SysIndex;
                    if (hireTovar == TowarListLoad.TEAM_rank_C4) _hireAtarInd = (TowarListLoad.TEAM_rank_A4)._SysIndex;
                }
                else
                {
                    if (_itHasAlwaysParus)
                    {
                        if (hireTovar == TowarListLoad.TEAM_rank_C1) _hireAtarInd = (TowarListLoad.TEAM_rank_P1)._SysIndex;
                        if (hireTovar == TowarListLoad.TEAM_rank_C2) _hireAtarInd = (TowarListLoad.TEAM_rank_P2)._SysIndex;
                        if (hireTovar == TowarListLoad.TEAM_rank_C3) _hireAtarInd = (TowarListLoad.TEAM_rank_P3)._SysIndex;
                        if (hireTovar == TowarListLoad.TEAM_rank_C4) _hireAtarInd = (TowarListLoad.TEAM_rank_P4)._SysIndex;
                    }
                    else
                    {
                        if (_itHasAlwaysCase)
                        {
                            if (hireTovar == TowarListLoad.TEAM_rank_C1) _hireAtarInd = (TowarListLoad.TEAM_rank_C1)._SysIndex;
                            if (hireTovar == TowarListLoad.TEAM_rank_C2) _hireAtarInd = (TowarListLoad.TEAM_rank_C2)._SysIndex;
                            if (hireTovar == TowarListLoad.TEAM_rank_C3) _hireAtarInd = (TowarListLoad.TEAM_rank_C3)._SysIndex;
                            if (hireTovar == TowarListLoad.TEAM_rank_C4) _hireAtarInd = (TowarListLoad.TEAM_rank_C4)._SysIndex;
                        }
                    }
                }

                // Payment always uses the selected C rank's price, even when the item added is its
                // P-rank counterpart.
                profile.ChangePiastres(-Mathf.RoundToInt(hireTovar._Price.Get()), true);
                profile.AddTovarUNIVERSAL(_hireAtarInd, 1, 0);

                // The team panel is refreshed after the item is added so it shows the new member.
                Team_managment_new.singletone.Refresh();

                H_Sound_Music.PlayClipAt(BuySound, Vector3.zero);
            }
        }
    }

    #endregion

    /// <summary>
    /// Enlarges the selector and the config buttons and spreads the buttons apart. Buttons 1 and 2
    /// shift right by 40 and 80, buttons 4 and 5 shift left by 80 and 40, and their borders follow
    /// by 16 or 32. The moved buttons are raised by 20 and their borders by 8, while button 3 is
    /// only scaled. Every change is added to the current value, so a second call would compound
    /// them; Start calls it once.
    /// </summary>
    void EditConfigPanel()
    {
        HideArtefConfig();

        SelectorCONFIG.transform.localScale = new Vector3(SelectorCONFIG.transform.localScale.x + 0.6f, SelectorCONFIG.transform.localScale.y + 0.6f, SelectorCONFIG.transform.localScale.z);

        for (var i = 0; i < buttonsCONFIG.Length; i++)
        {
            buttonsCONFIG[i].transform.localScale = new Vector3(buttonsCONFIG[i].transform.localScale.x + 0.7f, buttonsCONFIG[i].transform.localScale.y + 0.7f, buttonsCONFIG[i].transform.localScale.z);
            buttonsCONFIG[i].GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale = new Vector3(buttonsCONFIG[i].GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale.x + 0.15f, buttonsCONFIG[i].GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale.y + 0.15f, buttonsCONFIG[i].GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale.z);
        }

        // Button 0 takes button 1's y plus 20, read before button 1 itself is raised, so both
        // buttons finish at the same height.
        buttonsCONFIG[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[0].GetComponent<RectTransform>().anchoredPosition.x, buttonsCONFIG[1].GetComponent<RectTransform>().anchoredPosition.y + 20);
        buttonsCONFIG[0].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[0].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.x, buttonsCONFIG[0].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.y + 8);

        buttonsCONFIG[1].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[1].GetComponent<RectTransform>().anchoredPosition.x + 40, buttonsCONFIG[1].GetComponent<RectTransform>().anchoredPosition.y + 20);
        buttonsCONFIG[1].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[1].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.x + 16, buttonsCONFIG[1].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.y + 8);

        buttonsCONFIG[2].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[2].GetComponent<RectTransform>().anchoredPosition.x + 80, buttonsCONFIG[2].GetComponent<RectTransform>().anchoredPosition.y + 20);
        buttonsCONFIG[2].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[2].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.x + 32, buttonsCONFIG[2].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.y + 8);

        buttonsCONFIG[4].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[4].GetComponent<RectTransform>().anchoredPosition.x - 80, buttonsCONFIG[4].GetComponent<RectTransform>().anchoredPosition.y + 20);
        buttonsCONFIG[4].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[4].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.x - 32, buttonsCONFIG[4].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.y + 8);

        buttonsCONFIG[5].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[5].GetComponent<RectTransform>().anchoredPosition.x - 40, buttonsCONFIG[5].GetComponent<RectTransform>().anchoredPosition.y + 20);
        buttonsCONFIG[5].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[5].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.x - 16, buttonsCONFIG[5].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.y + 8);

        buttonsCONFIG[6].GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[6].GetComponent<RectTransform>().anchoredPosition.x, buttonsCONFIG[6].GetComponent<RectTransform>().anchoredPosition.y + 20);
        buttonsCONFIG[6].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition = new Vector2(buttonsCONFIG[6].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.x, buttonsCONFIG[6].GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.y + 8);

        // The town upgrade button gets the same scale and lift only when the town content flag is
        // on.
        if (H_Core.DLC_TOWN)
        {
            townUpgradeBtn.transform.localScale = new Vector3(townUpgradeBtn.transform.localScale.x + 0.7f, townUpgradeBtn.transform.localScale.y + 0.7f, townUpgradeBtn.transform.localScale.z);
            townUpgradeBtn.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale = new Vector3(townUpgradeBtn.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale.x + 0.15f, townUpgradeBtn.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale.y + 0.15f, townUpgradeBtn.GetComponent<ConfigButtonParams>().ButtonBorder.transform.localScale.z);
            townUpgradeBtn.GetComponent<RectTransform>().anchoredPosition = new Vector2(townUpgradeBtn.GetComponent<RectTransform>().anchoredPosition.x, townUpgradeBtn.GetComponent<RectTransform>().anchoredPosition.y + 20);
            townUpgradeBtn.GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition = new Vector2(townUpgradeBtn.GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.x, townUpgradeBtn.GetComponent<ConfigButtonParams>().ButtonBorder.GetComponent<RectTransform>().anchoredPosition.y + 8);
        }

        // The selector is hidden and the mobile money panel replaces MoneyOut, which is destroyed
        // rather than hidden.
        SelectorCONFIG.SetActive(false);

        MoneyOutMobile.SetActive(true);
        Destroy(MoneyOut);
    }

    public void HideArtefConfig()
    {
        Barelief1.SetActive(false);
        Barelief2.SetActive(false);
        bgArtefBt.SetActive(false);
        shineArtefBt1.SetActive(false);
        shineArtefBt2.SetActive(false);
        shineArtefBt3.SetActive(false);
        ArtefBt.SetActive(false);
    }

    public void OnOpenAgreementClick()
    {
        H_logos.OpenAgreementUrl();
    }

    /// <summary>
    /// Caches the loaded profile and copies each entry of buyedPerkSlots into AllSlots_New by
    /// index. This requires buyedPerkSlots to be at least as long as AllSlots_New.
    /// </summary>
    private void OnProfileLoaded(object obj)
    {
        profile = SavesManager.Profile;
        for (var i = 0; i < AllSlots_New.Length; i++)
        {
            AllSlots_New[i].BuyedPerkSlot = profile.buyedPerkSlots[i];
        }
    }

    void Start()
    {
        // Layout changes run first. The gold-related panels then follow H_Core.ENABLED_GOLD, and
        // without gold the money panel is moved to (-68.5, -14).
        EditConfigPanel();
        GOLD_panel.SetActive(H_Core.ENABLED_GOLD);
        Repair_GOLD_HL.SetActive(H_Core.ENABLED_GOLD);
        Repair_GOLD_BTN.SetActive(H_Core.ENABLED_GOLD);
        No_GOLD_panel.SetActive(!H_Core.ENABLED_GOLD);

        if (!H_Core.ENABLED_GOLD)
        {
            Money_panel.anchoredPosition = new Vector2(-68.5f, -14f);
        }

        // A nonzero purchase mode shows the plus icon and widens the resource row spacing to 100.
        if (Purchaser.IAPMode != 0)
        {
            MoneyPlusIcon.SetActive(true);
            ResourcePanelMobileHLG.spacing = 100;
        }

        // Removing the Button component leaves Monetiz_BTN on screen but no longer clickable
        // through that button.
        if (Monetiz_BTN.GetComponent<Button>() != null)
        {
            Destroy(Monetiz_BTN.GetComponent<Button>());
        }

        Twn_Btn_MAIL.SetActive(false);
        Twn_Btn_MAIL_TownVisit.SetActive(false);
        
        // Ship parameters are filled through ActionAfterFrame rather than directly inside Start.
        this.ActionAfterFrame(() =>
        {
            Info_ship_mobile.FillShipParameters(GetMyShipTovar());
        });
    }

    private void OnDestroy()
    {
        // Removes OnProfileLoaded from SavesManager when this panel is destroyed.
        SavesManager.Unsubscribe(OnProfileLoaded);
    }

    void Update()
    {

        // The quest refresh timer counts down only in town, and only while neither the result
        // window nor the back button is showing. When it drops below zero, the event points are
        // rebuilt once. It then stays negative and is skipped until something sets it back to zero
        // or above.
        if (Events.InTown)
        {
            if (!M_Event_ResultWin.singletone.MySelf.activeSelf && !BackBtn.activeSelf)
            {
                if (InTownRefreshQwests >= 0)
                {
                    InTownRefreshQwests -= Time.deltaTime;
                    if (InTownRefreshQwests < 0)
                    {
                        Events.Singletone.NEW_DisablingEnablingEventsPoint(null);
                    }
                }
            }
        }

        // PushSide is eased toward zero twice per frame, and the list moves by the amount it
        // dropped. Example: if PushSide goes from 100 to 80 this frame, the list shifts 20 to the
        // right.
        if (PushSide != 0)
        {
            var bufme = PushSide;
            // DOUBLE SEPARATED CALCULATION
            H_math.Flow(ref PushSide, 0, 1, 2, false);
            H_math.Flow(ref PushSide, 0, 1, 2, false);

            var chunk = bufme - PushSide;

            var vtc = ItemsPredlog_LIST.gameObject.GetComponent<RectTransform>().anchoredPosition;
            vtc.x += chunk;

            ItemsPredlog_LIST.gameObject.GetComponent<RectTransform>().anchoredPosition = vtc;
        }

        // Unscaled time keeps the five-second buff refresh running even when the game's time scale
        // is zero.
        updateBuffsInterval += Time.unscaledDeltaTime;
        if (updateBuffsInterval > 5)
        {
            updateBuffsInterval = 0;
            RefreshBufs();
        }
    }

    public Tovar GetMyShipTovar()
    {
        // Equipment slot 59 holds the ship's product index. A negative value means no ship, and
        // the method returns null.
        return profile.allSlotsEqIndx[59].Get() >= 0 ? Singleton.TowarListLoad.Tovars[profile.itemProduct[profile.allSlotsEqIndx[59]]] : null;
    }

    public void RefreshAvailableSkillPoint()
    {
        var currentSkillPoints = profile.GetTowarCountUNIVERSAL(Skills.SkillCurrency._SysIndex, 0);
        // The marker shows once the skill currency count reaches at least one skill's price.
        AvailableSkillPoint.gameObject.SetActive(currentSkillPoints >= Skills.SkillPrice);
        AvailableSkillPoint.GreenMarkerMobile();
    }

    public void BuyShopPart()
    {
    }
}
