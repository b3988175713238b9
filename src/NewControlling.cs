/*
 * Runs the player ship's sea HUD and controls. Update reads keyboard, gamepad and touch input
 * every frame to steer, set sails, aim and fire the cannons, switch ammunition, use artefacts,
 * zoom, collect loot and start boarding when hulls touch. UI buttons call its public methods
 * directly, and other code reaches it through the static singletone set in Awake and through
 * static flags such as zoom, PointTarget and the shoot rotations. It shares state with the player
 * ship through T_Core.MyShip and with the save profile through SavesManager.Profile, so choosing
 * ammunition, changing morale or ending a boarding writes into both at once. Periodic work runs on
 * timers: loot and enemy scans every half second, boarding checks every tenth of a second, and
 * queued event ships one per half second.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class NewControlling : MonoBehaviour
{
    //CAMERAS HUD
    private int PrevOWcrdX = -7777, PrevOWcrdY = -7777;
    /// <summary>
    /// Cached settings object; Update reads all key and gamepad bindings from it, so it must be
    /// assigned (in Start or by the settings-loaded event) before the first Update.
    /// </summary>
    private SaveDataSettings settings;
    
    /// <summary>
    /// Countdown that Update resets to 0.5 whenever it drops below zero; the frame on which it
    /// equals exactly 0.5 is the only frame that may spawn one queued event ship.
    /// </summary>
    private float OncePerHalSec = 0.5f;
    /// <summary>
    /// The CamAlign arrays run in parallel by slot index: CamAlign[i] is the target button,
    /// CamAlignHP[i] its hull bar, CamAlignEye[i] the "followed" marker, CamShipLink[i] the ship
    /// shown and CamAlignIcon[i] its icon. They must have matching lengths, and LinkToIt and
    /// HideCamPanel assume at least three slots.
    /// </summary>
    public GameObject[] CamAlign;
    public Image[] CamAlignHP;
    public GameObject[] CamAlignEye;
    public Ship[] CamShipLink;
    public Image[] CamAlignIcon;
    [SerializeField]
    GameObject PCBoardingWaiter;
    [SerializeField]
    Image PCBoardingTimer;

    [SerializeField]
    AutoFocusIcons AutoFocusIcons;
    /// <summary>
    /// Time of the last speed text refresh; Update redraws the speed number at most once per
    /// second.
    /// </summary>
    float lastSetSpeedTime;

    public WindDirection WindDirectionPrefab;
    public RectTransform MORALE_BAR_speed;
    /// <summary>
    /// Number of fitting ships found on the previous SetCamAligns call; a change in this count
    /// makes the next call hide the active slots before filling them again.
    /// </summary>
    int enemiesCount;
    public Slider Morale;
    public Color MoraleMax;
    public Color MoraleMid;
    public Color MoraleMin;
    [SerializeField]
    GameObject moraleDrinkPC;
    [SerializeField]
    GameObject moraleDrinkMobile;
    [SerializeField]
    GameObject moraleViolinPC;
    [SerializeField]
    GameObject moraleViolinMobile;
    [SerializeField]
    Image moraleViolinPCFiller;
    [SerializeField]
    Image moraleViolinMobileFiller;
    /// <summary>
    /// Remaining violin cooldown; PlayViolin does nothing while it is above zero.
    /// </summary>
    float violinCooldown;
    [SerializeField]
    float violinCooldownPerUse;
    public GameObject MoraleDrink { get { return moraleDrinkMobile; } }

    public GameObject MoraleViolin { get { return moraleViolinMobile; } }

    public Text TeamPayment;
    public Text TeamPaymentDaily;
    /// <summary>
    /// Both flags are recomputed in ChangeMorale from current morale and stock, so they only stay
    /// current if morale changes go through that method.
    /// </summary>
    public static bool AllowDrinkRum;
    public static bool AllowPlayViolin;
    public GameObject ArefactBlock;


    public GameObject BoardingResult;
    public GameObject BRcannotRepair;
    public GameObject BRcannotDobor;
    public GameObject boardingExitButton;
    public Image TrophyShipIcon;
    /// <summary>
    /// Enemy ship from the last boarding. The boarding-end methods write its HP and report it to
    /// the network, and the reward methods read its ammunition goods and hull index; each of them
    /// checks it for null except AfterBoarTrophyShip.
    /// </summary>
    public Ship WasUnderBoarding;
    
    /// <summary>
    /// Marks slot id as the followed target by storing it in the static LinkIt and turning on that
    /// slot's eye marker alone. An id outside 0..2 clears all three markers but still stores the
    /// id.
    /// </summary>
    public void LinkToIt(int id)
    {
        LinkIt = id;
        CamAlignEye[0].SetActive(id == 0);
        CamAlignEye[1].SetActive(id == 1);
        CamAlignEye[2].SetActive(id == 2);
    }


    /// <summary>
    /// Resets LinkIt to -1 and hides every marker and slot. Since no slot is then active, the next
    /// SetCamAligns call treats the panel as opened for the first time: it sorts by distance and
    /// auto-selects slot 0.
    /// </summary>
    public void HideCamPanel()
    {
        LinkIt = -1;
        CamAlignEye[0].SetActive(false);
        CamAlignEye[1].SetActive(false);
        CamAlignEye[2].SetActive(false);
        CamAlign[0].SetActive(false);
        CamAlign[1].SetActive(false);
        CamAlign[2].SetActive(false);
    }

    /// <summary>
    /// Public entry point for UI or other code to rebuild the target panel.
    /// </summary>
    public void RefreshCamPanel() { SetCamAligns(); }

    /// <summary>
    /// Fills the target panel slots with nearby hostile ships, choosing an icon for each and
    /// showing their buttons.
    /// </summary>
    private void SetCamAligns()
    {
        int slotsCount = CamAlign.Length;
        List<Ship> fittingShips = new List<Ship>();
        int emenyInPanelCount = 0;
        // True when no slot is visible yet, which means the panel is opening now instead of being
        // refreshed.
        bool firstOpenPanel = !Array.Exists(CamAlign, element => element.activeSelf);
        // The scan stops once slotsCount ships that are neither escaping nor towers have been
        // found. Escaping ships and towers still join the list but do not count toward that limit,
        // so the list can hold more entries than there are slots.
        for (int i = 0; i < Ship.ShipsArray.Length && emenyInPanelCount < slotsCount; i++)
        {
            Ship t = Ship.ShipsArray[i];
            // Only active, undefeated ships with CaseIndex at most 12 and FracIndex at least 100
            // are candidates.
            if (t.gameObject.activeSelf && !t.DEFEATED && t.CaseIndex <= 12 && t.FracIndex >= 100)
            {
                fittingShips.Add(t);
                if (!t.ESC_SURREND && !t.IsTower)
                {
                    emenyInPanelCount++;
                }
            }
        }

        for (int i = 0; i < slotsCount; i++)
        {
            if (CamAlign[i].activeSelf)
            {
                // If the candidate count changed since the last call, every visible slot is hidden
                // first, so a slot whose ship has left is not left showing while the others are
                // refilled.
                if (enemiesCount != fittingShips.Count)
                {
                    CamAlign[i].SetActive(false);
                }
            }
        }

        // The comparator adds the two CompareTo results, so ships that are neither escaping nor
        // towers sort first. When one ship is escaping and the other is a tower the terms cancel
        // to 0 and those two count as equal. List.Sort is not stable, so equal ships may swap
        // places between calls.
        fittingShips.Sort((e1, e2) =>
        {
            return e1.ESC_SURREND.CompareTo(e2.ESC_SURREND) + e1.IsTower.CompareTo(e2.IsTower);
        });
        // Only on first opening is the list sorted again by squared distance to the player's ship,
        // which discards the order from the first sort, so the closest ship lands in slot 0.
        if (firstOpenPanel)
        {
            fittingShips.Sort((e1, e2) =>
            {
                float dist1 = (e1.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                return dist1.CompareTo((e2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude);
            });
        }

        // Each slot up to the slot count gets the ship at its index. Slots beyond the list length
        // keep their previous state, unless they were hidden above.
        for (int i = 0; i < fittingShips.Count && i < slotsCount; i++)
        {
            Ship t = fittingShips[i];
            Sprite icon = null;
            // These creature configs all share the monster icon. Towers get the fort icon, and
            // every other ship takes ShipIcons by its CaseIndex, which the filter above limits to
            // 12 or below.
            if (t.Sys_config == "SYS_kraken" ||
                t.Sys_config == "SYS_crab" ||
                t.Sys_config == "SYS_unicorn" ||
                t.Sys_config == "SYS_dragon" ||
                t.Sys_config == "SYS_crab_small" ||
                t.Sys_config == "SYS_kraken_small" ||
                t.Sys_config == "SYS_kraken_qween" ||
                t.Sys_config == "SYS_kraken_child")
            {
                icon = AutoFocusIcons.MonsterIcon;
            }
            else if (t.IsTower)
            {
                icon = AutoFocusIcons.FortIcon;
            }
            else
            {
                icon = AutoFocusIcons.ShipIcons[t.CaseIndex];
            }

            CamAlignIcon[i].sprite = icon;
            CamShipLink[i] = t;
            if (!CamAlign[i].activeSelf)
            {
                CamAlign[i].SetActive(true);
            }
        }

        // On first opening the closest target is clicked for the player through its button's
        // onClick. This is skipped while the tutorial runs.
        if (firstOpenPanel && CamAlign[0].activeSelf)
        {
            if (!TUT.TUT_enabled)
            {
                CamAlign[0].GetComponent<Button>().onClick.Invoke();
            }
        }
        // Stored for the next call's change check.
        enemiesCount = fittingShips.Count;
    }


    public void HintMorale()
    {
        H_Message.ShowMessage("HintMorale2", "ok");
    }
    /// <summary>
    /// Shows the HP description, then rewrites the displayed text so that each "olor=" followed by
    /// a line break becomes "olor=#". This turns those fragments into colour markup with '#'
    /// values.
    /// </summary>
    public void HintHP()
    {
        H_Message.ShowMessage("HP_desc", "ok");
        H_Message.singletone.MessageText.text = H_Message.singletone.MessageText.text.Replace("olor=\n", "olor=#");
    }

    /// <summary>
    /// Asks the player whether to drink rum. The rum cost grows with crew size: 1 + cnt_summ / 6,
    /// so 20 crew needs 1 + 3 = 4 rum. Nothing is spent unless the player answers yes.
    /// </summary>
    public void DringRum()
    {
        // If the crew count reads 0, the team manager is refreshed first, so the cost is not
        // computed from a count that has not been filled yet.
        if (Team_managment_new.cnt_summ == 0) { Team_managment_new.singletone.Refresh(); }
        int RomReq = 1 + Team_managment_new.cnt_summ / 6;
        if (RomReq < 1) { RomReq = 1; }
        // Runs only on "yes". It removes the rum, shows a "-N" notice and raises morale by 50, 45
        // or 40 by difficulty, through the singleton instance.
        H_Core.H_delegate d1 = delegate
        {
            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.Rum._SysIndex, RomReq);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Rum), 5, false, "-" + RomReq.ToString() + " ", false, true, false, -1, false);
            singletone.ChangeMorale(50, 45, 40);
        };
        H_Message.ShowMessage(H_Localization.GetTextLang("rum_party").Replace("$", RomReq.ToString()), "yes", "no", d1);
    }

    /// <summary>
    /// Morale at 33 or above jumps to 100; below 33 it is set to 66. So one use always brings
    /// morale into the top band.
    /// </summary>
    public void PlayViolin()
    {
        if (violinCooldown > 0)
            return;


        if (Morale.value >= 33)
            Morale.value = 100;
        else Morale.value = 66;

        // A zero change reruns ChangeMorale's side effects (bar colour, rum and violin flags,
        // payment text) for the new value.
        ChangeMorale(0, 0, 0);
        violinCooldown = violinCooldownPerUse;
        UpdateViolinUseFiller();
    }

    /// <summary>
    /// Fill = remaining cooldown / per-use cooldown. Each call then takes one unit off the
    /// cooldown, so the cooldown counts down only as often as this method is called, not with time.
    /// </summary>
    public void UpdateViolinUseFiller()
    {
        moraleViolinMobileFiller.fillAmount = violinCooldown / violinCooldownPerUse;
        violinCooldown--;
    }

    /// <summary>
    /// Adds one of three amounts picked by difficulty: above 1.35 uses valHard, above 0.65 uses
    /// valNorm, otherwise valEasy. At difficulty 1.0, ChangeMorale(50, 45, 40) adds 45. Morale is
    /// floored at 5, and then the bar colour, the rum and violin flags and the daily pay text are
    /// recomputed.
    /// </summary>
    public void ChangeMorale(int valEasy, int valNorm, int valHard)
    {
        if (SavesManager.Instance.Settings.difficulty > 1.35f)
        {
            Morale.value += valHard;
        }
        else
            if (SavesManager.Instance.Settings.difficulty > 0.65f)
        {
            Morale.value += valNorm;
        }
        else
        {
            Morale.value += valEasy;
        }
        if (Morale.value < 5)
        {
            Morale.value = 5;
        }

        // Colour bands: 66 and up uses MoraleMax, 33 to 65 MoraleMid, below 33 MoraleMin. The fill
        // image is the first child of the slider's first child.
        if (Morale.value >= 66)
        {
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMax;
        }
        else
        if (Morale.value >= 33)
        {
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMid;
        }
        else
        {
            Morale.transform.GetChild(0).GetChild(0).GetComponent<Image>().color = MoraleMin;
        }
        if (Team_managment_new.cnt_summ == 0) { Team_managment_new.singletone.Refresh(); }

        // Same rum cost formula as DringRum, so the rum button is allowed only when the stock
        // covers what DringRum will charge.
        int RomReq = 1 + Team_managment_new.cnt_summ / 6;
        if (RomReq < 1) { RomReq = 1; }

        // Violin needs the town DLC, morale below 66 and at least one violin artefact in stock.
        // Rum needs morale below 66 and enough rum. Both are off in the top morale band.
        AllowPlayViolin = (H_Core.DLC_TOWN && Morale.value < 66) && (SavesManager.Profile.GetTowarCountUNIVERSAL("Artefact_violin") > 0);
        AllowDrinkRum = Morale.value < 66 && (SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Rum._SysIndex) >= RomReq);


        // Reports whether morale is below 66.
        Analytics.singletone.EventMoraleDown(Morale.value < 66);
        if (Team_managment_new.cnt_summ == 0) { Team_managment_new.singletone.Refresh(); }
        // Daily pay shown as a multiple of half the crew count, using integer division. With 15
        // crew, 15 / 2 = 7 gives "(+7)" at 66 and up, "(+14)" at 33 to 65 and "(+21)" below 33.
        if (Morale.value >= 66)
        {
            TeamPaymentDaily.text = "(+" + (Team_managment_new.cnt_summ / 2).ToString() + ")";
        }
        else
        if (Morale.value >= 33)
        {
            TeamPaymentDaily.text = "(+" + ((Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2)).ToString() + ")";
        }
        else
        {
            TeamPaymentDaily.text = "(+" + ((Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2) + (Team_managment_new.cnt_summ / 2)).ToString() + ")";
        }
    }

    /// <summary>
    /// Gives a bonus after a boarding: 100 to 299 piastres (the int Random.Range excludes 300)
    /// times the purchase booster. If the boarded ship is known, it also gives 30 to 39 and 20 to
    /// 29 of that ship's two ammunition goods.
    /// </summary>
    public void AditionalReward()
    {
        int plus = UnityEngine.Random.Range(100, 300);
        plus *= Purchaser.BoosterMult;
        SavesManager.Profile.ChangePiastres(plus, true, false);

        if (WasUnderBoarding != null)
        {
            plus = UnityEngine.Random.Range(30, 40);
            SavesManager.Profile.AddTovarUNIVERSAL(WasUnderBoarding.ParamsLink.Amunition_case._SysIndex, plus, update: false);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(WasUnderBoarding.ParamsLink.Amunition_case), 3f, false, "+" + plus.ToString() + " ");
            plus = UnityEngine.Random.Range(20, 30);
            // Only this second add passes update: true, so both additions are applied before that
            // single update.
            SavesManager.Profile.AddTovarUNIVERSAL(WasUnderBoarding.ParamsLink.Amunition_paru._SysIndex, plus, update: true);
            H_Notify.AddNotify(ConfigPanel.GetIconTovar(WasUnderBoarding.ParamsLink.Amunition_paru), 3f, false, "+" + plus.ToString() + " ");
        }
    }

    /// <summary>
    /// Repair choice after boarding. It does nothing while the "cannot repair" marker is shown.
    /// Otherwise it adds 300 to 499 to both hull and sails, clamps each to its maximum and copies
    /// the results into the profile.
    /// </summary>
    public void AfterBoardRepair()
    {
        if (!BRcannotRepair.activeSelf)
        {
            T_Core.MyShip.case_HP += UnityEngine.Random.Range(300, 500);
            T_Core.MyShip.parus_HP += UnityEngine.Random.Range(300, 500);
            if (T_Core.MyShip.case_HP.Get() > T_Core.MyShip.Max_HP_case.Get()) { T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get()); }
            if (T_Core.MyShip.parus_HP.Get() > T_Core.MyShip.Max_HP_parus.Get()) { T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get()); }

            // Profile HP arrays are indexed by CaseIndex - 1, so CaseIndex must start at 1 for the
            // player's hull.
            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1].Set(T_Core.MyShip.case_HP.Get());
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1].Set(T_Core.MyShip.parus_HP.Get());
            T_Core.HEAL_SHIP(true);
            // Repair also ends the boarding with the enemy destroyed, which grants AditionalReward
            // as well.
            EndBoardingWithDestroy();
        }
    }

    /// <summary>
    /// Crew choice after boarding. It does nothing while the "cannot recruit" marker is shown.
    /// Otherwise it counts the crew in all four team slot types and adds one random crew member per
    /// free place up to ConfigPanel.__TeamMAX. If the crew is already full or over, the loop does
    /// not run.
    /// </summary>
    public void AfterBoardTeam()
    {
        if (!BRcannotDobor.activeSelf)
        {
            int eqTeam;
            eqTeam = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage);
            eqTeam += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon);
            eqTeam += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus);
            eqTeam += SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded);

            for (int i = 0; i < ConfigPanel.__TeamMAX - eqTeam; i++)
            {
                Tovar memberBag = null;
                // Random.Range(0, 90) returns 0 to 89, so each of the nine ranks below has a
                // 10-in-90 chance. The last branch accepts up to 100, but in practice only 80 to
                // 89 reaches it.
                int pickOne = UnityEngine.Random.Range(0, 90);
                if (pickOne < 10)
                {
                    memberBag = TowarListLoad.TEAM_rank_A2;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                else
                if (pickOne < 20)
                {
                    memberBag = TowarListLoad.TEAM_rank_A3;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                else
                if (pickOne < 30)
                {
                    memberBag = TowarListLoad.TEAM_rank_A4;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                else
                if (pickOne < 40)
                {
                    memberBag = TowarListLoad.TEAM_rank_C2;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                else
                if (pickOne < 50)
                {
                    memberBag = TowarListLoad.TEAM_rank_C3;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                else
                if (pickOne < 60)
                {
                    memberBag = TowarListLoad.TEAM_rank_C4;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                else
                if (pickOne < 70)
                {
                    memberBag = TowarListLoad.TEAM_rank_P2;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                else
                if (pickOne < 80)
                {
                    memberBag = TowarListLoad.TEAM_rank_P3;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                else if (pickOne <= 100)
                {
                    memberBag = TowarListLoad.TEAM_rank_P4;
                    SavesManager.Profile.AddTovarUNIVERSAL(memberBag._SysIndex, 1, update: true);
                }
                if (memberBag != null)
                {
                    H_Notify.AddNotify(ConfigPanel.GetIconTovar(memberBag), 3f, false, "+1");
                }
            }
            // Refreshed after all additions so the team view and crew count include the new
            // members before the boarding ends.
            Team_managment_new.singletone.Refresh();
            EndBoardingWithDestroy();
        }
    }

    /// <summary>
    /// Ends the boarding with the enemy sunk: the reward is paid first, then the enemy is left with
    /// 1 crew and 0 hull, and CloseBoardingDialog sends that 0 hull value to the network.
    /// </summary>
    public void EndBoardingWithDestroy()
    {
        AditionalReward();
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.team_HP.Set(1);
            WasUnderBoarding.case_HP.Set(0);
        }
        CloseBoardingDialog();
    }

    /// <summary>
    /// Ends the boarding with the enemy ship taken: only its crew is set to 0 and its hull HP is
    /// kept, before the shared closing steps.
    /// </summary>
    public void EndBoardingWithTrophy()
    {
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.team_HP.Set(0);
        }
        CloseBoardingDialog();
    }

    /// <summary>
    /// Shared end of every boarding result. The enemy's DEFEATED flag is cleared, its hull HP is
    /// sent by unique id, the result window is hidden, the cursor is hidden and locked, and an exit
    /// area is spawned at the player's first-person camera point with Explore's exit timer reset to
    /// 0.
    /// </summary>
    void CloseBoardingDialog()
    {
        if (WasUnderBoarding != null)
        {
            WasUnderBoarding.DEFEATED = false;
            H_Network.ShpFrmClnt(WasUnderBoarding.UniqueID, WasUnderBoarding.case_HP.Get(), 0);
        }
        BoardingResult.SetActive(false);
        H_input.Hide_Cursor();
        Cursor.lockState = CursorLockMode.Locked;
        Explore.Singletone.ExitAreaInited = Instantiate(Explore.Singletone.ExitAreaPref, T_Core.MyShip.FirstPersonCampos.position, H_math.ZeroAngle);
        Explore.ExitTimer = 0;
    }

    /// <summary>
    /// Trophy choice after boarding. If ships are not unlocked by purchase, it offers the shop and
    /// ends nothing, so the result window stays open. Otherwise it looks up the ship good matching
    /// the boarded hull, adds one of it and ends the boarding as a trophy.
    /// </summary>
    public void AfterBoarTrophyShip()
    {
        if (!Purchaser.Instance.IsShipsUnlocked())
        {
            H_Message.ShowMessage("unlock_boarding", "yes", "no", ShopDialogNew.ActivateShopAccepted);
            Analytics.singletone.EventShopGoTO();
        }
        else
        {
            Tovar BoardTrophy = null;
            // With the landing DLC, hull index 10 maps to the fixed catalog entry 350. All other
            // hulls are searched from index 30 onward for the first SHIP good whose universal
            // index equals the hull's CaseIndex.
            if (H_Core.DLC_LANDING && WasUnderBoarding.CaseIndex == 10)
            {
                BoardTrophy = ConfigPanel.Singleton.TowarListLoad.Tovars[350];
            }
            else
                for (int i = 30; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++)
            {
                if (ConfigPanel.Singleton.TowarListLoad.Tovars[i]._Type == AWE_global.SlotType.SHIP)
                {
                    if (ConfigPanel.Singleton.TowarListLoad.Tovars[i]._UnvrsalSysIndex == WasUnderBoarding.ParamsLink.CaseIndex)
                    {
                        BoardTrophy = ConfigPanel.Singleton.TowarListLoad.Tovars[i];
                        break;
                    }
                }
            }

            // When no good matches, no item is given, but the boarding still closes.
            if (BoardTrophy != null)
            {
                SavesManager.Profile.AddTovarUNIVERSAL(BoardTrophy._SysIndex, 1, update: false);
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(BoardTrophy), 5f, false, "+1");
            }
            EndBoardingWithTrophy();
        }
    }

    /// <summary>
    /// Seconds of play in stereo 3D, counted in FixedUpdate.
    /// </summary>
    public float timer3D;
    public Image ICON_ZOOM;
    public GameObject BTTN_ZOOM;
    public static bool zoom;
    /// <summary>
    /// Currently loaded shot type. Static, so the whole game sees one selection. It is paired with
    /// SavesManager.Profile.selectedAmunition_index, the profile slot it came from, and
    /// UpdatemainPanel clears both together.
    /// </summary>
    public static Tovar SelectedAmunition;
    public Image SelectedAmunIcon;
    public Text SelectedAmunText;
    public GameObject AmunList_group;
    public GameObject[] AmunList;
    public Image[] AmunList_icon;
    public Text[] AmunList_text;

    public Image CANON_SHOOT_BUTTON_ICON;
    public Sprite DefaultCanon;

    public Text Speed_Percent_text;
    public Text CanonRotation_text;
    public Image SpeedToggle_Icon;
    public Sprite ParusIcon_0;
    public Sprite ParusIcon_50;
    public Sprite ParusIcon_100;
    public UnityEngine.Transform shturwal;
    public Image shturwal_img;
    private bool SpriteBlured;
    public Sprite whell_normal;
    public Sprite whell_blured;
    /// <summary>
    /// Nearest enemy within 400 units (EnemyInAGR) and within 1800 units (EnemyInVISION). Both are
    /// refreshed every half second in Update; EnemyInAGR is also refreshed after an artefact is
    /// used.
    /// </summary>
    public static Ship EnemyInAGR;
    public static Ship EnemyInVISION;
    public float Roter;
    /// <summary>
    /// Maps each visible ammunition list button to the profile slot it shows; OpenList fills it and
    /// SelectAmunitionSlot reads it.
    /// </summary>
    int[] Potencial_Amun_Index = new int[10];
    public GameObject settingsWindows;
    /// <summary>
    /// Auto-selects the first cannonball stack in the hold when nothing is selected.
    /// </summary>
    public void SetAmunitionIfEmpty()
    {
        if (SelectedAmunition == null)
        {
            SetAmunition(0, true);
        }
    }

    /// <summary>
    /// Switches between the zoom camera and the main camera. It does nothing while the free camera
    /// is on or outside main gameplay. The camera's Z rotation is saved before the switch and
    /// restored after, so the heading the player looks along does not jump.
    /// </summary>
    public static void SetZoom(bool IsZoom)
    {
        if (H_camera.CameraFree) { return; }

        if (H_Core.Main_Gameplay)
        {
            zoom = IsZoom;
            if (IsZoom)
            {
                // Entering zoom re-shows the extra UI and every notification slot if that UI was
                // hidden.
                if (!NEW_UI_aditional.singletne.gameObject.activeSelf)
                {
                    NEW_UI_aditional.singletne.gameObject.SetActive(true);
                    for (int i = 0; i < H_Notify.singletone.Notify.Length; i++)
                    {
                        H_Notify.singletone.Notify[i].gameObject.SetActive(true);
                    }
                }

                float SavedRotZ = H_camera.CurCamera.Rot_Z;

                H_camera.ChangeCamera("H_Camera_Zoom");
                // The zoom camera starts at X rotation 720 on both the current and target values,
                // so it does not ease in from an older angle.
                H_camera.CurCamera.Rot_X = H_camera.CurCamera.Targ_Rot_X = 720;
                H_camera.CurCamera.Rot_Z = H_camera.CurCamera.Targ_Rot_Z = SavedRotZ;
                T_Core.MyShip.SetShipView(Ship.ViewType.Zoom);


                ConfigPanel.Singleton.CurrentHelpDataMobile = null;

            }
            else
            {
                NEW_UI_aditional.singletne.UI_Zoom.SetActive(false);

                float SavedRotZ = H_camera.CurCamera.Rot_Z;
                H_camera.ChangeCamera("H_Camera_Main");
                H_camera.CurCamera.Rot_Z = SavedRotZ;
                H_camera.CurCamera.Targ_Rot_Z = SavedRotZ;

                // Leaving zoom returns the ship view to first person or the default view to match
                // the auto camera mode, then calls the config panel's back action.
                if (Auto_camera.FirstPerson)
                {
                    T_Core.MyShip.SetShipView(Ship.ViewType.FirstPerson);
                }
                else
                {
                    T_Core.MyShip.SetShipView(Ship.ViewType.Default);
                }

                ConfigPanel.Singleton.Call_BACK();
            }
        }
    }

    /// <summary>
    /// Refreshes the cannon toolbar. Equipment slot 36 supplies the fire button icon, using a
    /// default sprite when empty. Slot 9 supplies the zoom icon, set to null when empty; the zoom
    /// key in Update checks that null to refuse zoom.
    /// </summary>
    public void UpdatemainPanel()
    {

        if (SavesManager.Profile.allSlotsEqIndx[36].Get() >= 0)
        {
            Tovar CurrAmunToolbar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[SavesManager.Profile.allSlotsEqIndx[36]]];
            CANON_SHOOT_BUTTON_ICON.sprite = ConfigPanel.GetIconTovar(CurrAmunToolbar);
        }
        else
        {
            CANON_SHOOT_BUTTON_ICON.sprite = DefaultCanon;
        }
        if (SavesManager.Profile.allSlotsEqIndx[9].Get() >= 0)
        {
            Tovar CurrAmunToolbar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[SavesManager.Profile.allSlotsEqIndx[9]]];
            ICON_ZOOM.sprite = ConfigPanel.GetIconTovar(CurrAmunToolbar);
        }
        else
        {
            ICON_ZOOM.sprite = null;
        }

        // A selected stack whose count has dropped to 0 is cleared here, so firing the last shot
        // leaves no selection.
        if (SavesManager.Profile.selectedAmunition_index != -1 && (int)SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] == 0)
        {
            SelectedAmunition = null;
            SavesManager.Profile.selectedAmunition_index = -1;
        }

        // Shows the selected shot's icon and remaining count only when both the Tovar and the
        // profile index are set. Otherwise both are reset together, so they never drift apart.
        if (SelectedAmunition != null && SavesManager.Profile.selectedAmunition_index != -1)
        {
            SelectedAmunIcon.gameObject.SetActive(true);
            SelectedAmunIcon.sprite = ConfigPanel.GetIconTovar(SelectedAmunition);

            SelectedAmunText.text = SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index].Get().ToString();
        }
        else
        {
            SelectedAmunIcon.gameObject.SetActive(false);
            SelectedAmunText.text = " ";
            SelectedAmunition = null;
            SavesManager.Profile.selectedAmunition_index = -1;
        }
    }

    /// <summary>
    /// Handler for the ammunition list buttons. It selects the stack mapped to that button without
    /// auto fallback (SetAmunition still falls back if that stack is invalid) and closes the list.
    /// </summary>
    public void SelectAmunitionSlot(int slot)
    {
        SetAmunition(Potencial_Amun_Index[slot], false);
        AmunList_group.SetActive(false);
    }

    /// <summary>
    /// Fires each broadside that is reloaded and has a target. Tutorial steps advance first, and
    /// nothing happens while the tutorial locks shooting.
    /// </summary>
    public void Manual_Shoot()
    {

        if (!TUT.Lock_shoot)
        {
            SaveDataMobile SDM = SavesManager.Instance.Settings.tutorial;
            // In the first tutorial layout, a shot at step 2 or 4 moves one step forward and
            // unpauses; reaching step 3 also resizes the highlight.
            if (TUT.newTUT)
            {
                if (SDM.step == 2 || SDM.step == 4)
                {
                    if (!TUT.newTUT_visual2)
                    {
                        SDM.step++;
                        TUT.nextStep = true;
                        TUT.TutPause = false;
                        if (SDM.step == 3) { TUT.singletone.Highlight_Size(1, 750, 750); }
                    }
                }
            }

            // In the second tutorial layout, step 2.1 moves to 2.2 and steps 3 and 5 move up by
            // one. Slow motion is also turned off by setting its factor to 1.
            if (TUT.newTUT && TUT.newTUT_visual2)
            {
                if (SDM.step == 2.1f || SDM.step == 3f || SDM.step == 5)
                {
                    if (SDM.step == 2.1f) { SDM.step = 2.2f; }
                    else
                    { SDM.step++; }
                    H_Core.SetSlowMo(1);
                }
            }
            // Accuracy grows linearly from 0.3 to 1 with aiming time. With PrecissionShootTime 2.3
            // and 1.15 s aimed, 0.3 + 0.7 / 2.3 * 1.15 = 0.65. Past 2.3 s the factor goes above 1,
            // because nothing here clamps it.
            float PrecissFromTime = 0.3f + 0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_LEFT;

            //SHOOT TO LEFT
            int AnyShootLeft = 0;
            // AnyShootRight ends up counting how many sides fired (0, 1 or 2). AnyShootLeft is
            // reused for the return value of each side's CTRL_Shoot.
            int AnyShootRight = 0;
            // A side is loaded when its reload timer passes __ReloadSpeed / (0.1 + 0.9 ×
            // Efective_Case). With speed 10 and Efective_Case 0.5 that is 10 / 0.55 ≈ 18.2. At
            // Efective_Case 0 the time becomes ten times the base, and at 1 it is the base.
            if (T_Core.MyShip.AUTO_reload_left > ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) && T_Core.MyShip.Telegraph_LEFT.MyTargets[0] != null)
            {
                // Fires only while the selected stack index is valid and still has shots.
                if (SavesManager.Profile.selectedAmunition_index >= 0 && SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0)
                {
                    AnyShootLeft = T_Core.MyShip.CTRL_Shoot(SelectedAmunition, true, false, PrecissFromTime);
                }

                if (AnyShootLeft != 0)
                {
                    AnyShootRight++;
                   
                    // Cinematic shots happen with a percentage chance equal to the
                    // cinematicCameraDuration setting, and only while the first pointer is not
                    // pressed and neither pointer is held. Left shots choose one of damage cameras
                    // 0 to 3, following the target's camera offset when it has one.
                    if (UnityEngine.Random.Range(0, 100) < SavesManager.Instance.Settings.cinematicCameraDuration && cinematic_culldown <= 0 && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                    { if (T_Core.MyShip.Telegraph_LEFT.MyTargets[0].CameraOffsetGO != null) { Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], 3, T_Core.MyShip.Telegraph_LEFT.MyTargets[0].CameraOffsetGO.transform); } else { Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(0, 4)], 3); } cinematic_culldown = 0; }

                    T_Core.MyShip.PrecissionTime_LEFT = 0;
                    // After firing, reload restarts at 0, or at -5 under the reload debuff (a
                    // longer wait). A totem buff then adds 2 seconds' head start.
                    if (T_Core.MyShip.debuf_C_reload) { T_Core.MyShip.AUTO_reload_left = -5; }
                    else { T_Core.MyShip.AUTO_reload_left = 0;}

                    if (SavesManager.Profile.totemBuffs[1].Get() > 0) { T_Core.MyShip.AUTO_reload_left += 2; }
                    // The aim line is hidden and the target's aimed marker cleared until the side
                    // is ready again.
                    T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                    T_Core.MyShip.TargetLeft.GetComponent<Ship>().ChangeMyAimState(false);
                    
                   
                }
            }

            //SHOOT TO RIGHT
            PrecissFromTime = 0.3f + 0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_RIGHT;
            AnyShootLeft = 0;

            // Same sequence for the right side, but its cinematic cameras come from indices 4 to
            // 7.
            if (T_Core.MyShip.AUTO_reload_right > ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) && T_Core.MyShip.Telegraph_RIGHT.MyTargets[0] != null)
            {
                if (SavesManager.Profile.selectedAmunition_index >= 0 && SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0)
                {
                    AnyShootLeft = T_Core.MyShip.CTRL_Shoot(SelectedAmunition, false, true, PrecissFromTime);
                }

                if (AnyShootLeft != 0)
                {
                    AnyShootRight++;
                    if (UnityEngine.Random.Range(0, 100) < SavesManager.Instance.Settings.cinematicCameraDuration && cinematic_culldown <= 0 && !H_input.Down[0] && !H_input.Downed[0] && !H_input.Downed[1])
                    { if (T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].CameraOffsetGO != null) { Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], 3, T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].CameraOffsetGO.transform); } else { Auto_camera.SetRakurs(T_Core.MyShip.LeftRightDamageCamera[UnityEngine.Random.Range(4, 8)], 3); } cinematic_culldown = 0; }

                    T_Core.MyShip.PrecissionTime_RIGHT = 0;
                    if (T_Core.MyShip.debuf_C_reload) { T_Core.MyShip.AUTO_reload_right = -5; }
                    else { T_Core.MyShip.AUTO_reload_right = 0; }
                    if (SavesManager.Profile.totemBuffs[1].Get() > 0) { T_Core.MyShip.AUTO_reload_right += 2; }
                    T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
                    T_Core.MyShip.TargetRight.GetComponent<Ship>().ChangeMyAimState(false);
                }
            }

            // Firing both sides in one call counts toward the maneuvers achievement.
            if(AnyShootRight == 2)
            {
                SavesManager.Profile.achievements.UpdateAchievement(Achievement.Manuevers, 1);
            }
        }
    }





    /// <summary>
    /// Sail toggle button: stopped goes to full sail; any other speed stops the ship, drops the
    /// click-to-sail target and its trail, and zeroes the turn input.
    /// </summary>
    public void Toggle_Speed()
    {
        if (!TUT.Lock_ControllParus)
        {
            if (T_Core.MyShip.Ship_TargetSpeed == 0)
            {
                SetParusSpeed(1);
                Set_spd_Icon(100);
            }
            else
            {
                PointTarget = false;
                TrackHlight.enableEmission = false;
                TrackHlight.Clear();
                SetParusSpeed(0);
                Set_spd_Icon(0);
                T_Core.MyShip.Ship_RotationChange = 0;
            }
        }
    }

    /// <summary>
    /// Touch steering buttons set the static flags that Update reads as held left or right.
    /// </summary>
    public void setLeft_touch(bool set) { Pressed_Left = set; }

    public void setRight_touch(bool set) { Pressed_Right = set; }

    /// <summary>
    /// Leaves mouse-look on both cameras and shows the cursor. The cursor ends up confined to the
    /// window when that setting is on, and free otherwise.
    /// </summary>
    public void ExitMouseLook()
    {
        if (H_input.MouseMoveCam_ON)
        {
            H_input.MouseMoveCam_ON = false;
            H_Settings.singletone.zoomCam.Rot_By_MouseMove = false;
            H_Settings.singletone.zoomCam.Rot_By_MouseMove_lock_cursor = false;
            H_Settings.singletone.mainCam.Rot_By_MouseMove = false;
            H_Settings.singletone.mainCam.Rot_By_MouseMove_lock_cursor = false;

            H_input.Show_Cursor();
            if (SavesManager.Instance.Settings.lockCursorInWindow)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.lockState = CursorLockMode.Confined;
            }
            else
                Cursor.lockState = CursorLockMode.None;
        }
    }

    /// <summary>
    /// Held-steering input: Ship_RotationChange is passed through H_math.Fade toward -1 here, 1 in
    /// Rot_RIGHT and 0 in Rot_STOP. Touching either turn in the tutorial marks its controls as
    /// used.
    /// </summary>
    public void Rot_LEFT()
    {
        if (TUT.TUT_enabled) { TUT.TUT_controls_enable = true; }

            H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -1, 2, false);
    }
    public void Rot_RIGHT() {
        if (TUT.TUT_enabled) { TUT.TUT_controls_enable = true; }

            H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 1, 2, false);
    }

    public void Rot_STOP() { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0, 2, false); }

    public static bool Pressed_Left, Pressed_Right;

    public GameObject Arrow1_area, Arrow2_area;

    public Image RightBg, LeftBg;

    /// <summary>
    /// 0 shows the furled-sail icon and 50 the half-sail icon; any other value shows full sail.
    /// </summary>
    public void Set_spd_Icon(int parus)
    {
        if (parus == 0) { SpeedToggle_Icon.sprite = ParusIcon_0; }
        else
        if (parus == 50) { SpeedToggle_Icon.sprite = ParusIcon_50; }
        else { SpeedToggle_Icon.sprite = ParusIcon_100; }
    }


    /// <summary>
    /// Toggles the ammunition list. When opening, it lists every cannonball stack in the hold
    /// (itemWhere 0) except ones of the currently selected type, compared by reference, up to one
    /// per button.
    /// </summary>
    public void OpenList()
    {
        if (AmunList_group.activeSelf)
        {
            AmunList_group.SetActive(false);
        }
        else
        {
            for (int i = 0; i < AmunList.Length; i++)
            {
                AmunList[i].SetActive(false);
            }
            int Count = 0;
            for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
            {
                if ((int)SavesManager.Profile.itemCount[i] > 0)
                {
                    if ((int)SavesManager.Profile.itemWhere[i] == 0)
                    {
                        if (SavesManager.Profile.itemProduct[i] >= 0)
                        {
                            Tovar Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[i]];
                            if (Tovar._Type == AWE_global.SlotType.Canonballs)
                            {
                                // Checking by reference means all stacks of the selected good are
                                // hidden, not only the selected slot, so the list only offers a
                                // switch to a different shot type.
                                if ((object)Tovar != (object)SelectedAmunition)
                                {
                                    Potencial_Amun_Index[Count] = i;
                                    AmunList[Count].SetActive(true);
                                    AmunList_icon[Count].sprite = ConfigPanel.GetIconTovar(Tovar);
                                    AmunList_text[Count].text = SavesManager.Profile.itemCount[i].Get().ToString();
                                    Count++;
                                    if (Count == AmunList.Length) { break; }
                                }
                            }
                        }
                    }
                }
            }
            AmunList_group.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the static instance before any Start runs, and subscribes to settings loading so the
    /// cached settings follow later reloads. OnDestroy removes that same subscription.
    /// </summary>
    private void Awake()
    {
        singletone = this;
        InGameEventManager.Subsribe(InGameEvents.OnSettingsLoaded, OnSettingsLoaded);
    }

    private void OnDestroy()
    {
        InGameEventManager.Unsubsribe(InGameEvents.OnSettingsLoaded, OnSettingsLoaded);
    }

    public void OnSettingsLoaded(object obj)
    {
        settings = SavesManager.Instance.Settings;
    }

    /// <summary>
    /// Selects a profile slot as the current shot type. Any invalid request (negative index, empty
    /// stack, stack not in the hold, no product, or not cannonballs) switches to auto mode. Auto
    /// mode picks the first valid cannonball stack in the hold.
    /// </summary>
    public void SetAmunition(int Int_Slot_link, bool Auto)
    {
        if (Int_Slot_link < 0) {
            Auto = true;
        }
        else
        {
            if ((int)SavesManager.Profile.itemCount[Int_Slot_link] <= 0) { Auto = true; }
            else
            if ((int)SavesManager.Profile.itemWhere[Int_Slot_link] != 0) { Auto = true; }
            else
            if (SavesManager.Profile.itemProduct[Int_Slot_link] < 0) { Auto = true; }
            else
            {
                Tovar Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[Int_Slot_link]];
                if (Tovar._Type != AWE_global.SlotType.Canonballs)
                {
                    Auto = true;
                }
            }
        }

        // If auto mode finds no stack, SelectedAmunition and the index keep their previous values.
        // UpdatemainPanel at the end then clears them if that old stack is empty.
        if (Auto)
        {
            for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
            {
                if ((int)SavesManager.Profile.itemCount[i] > 0)
                {
                    if ((int)SavesManager.Profile.itemWhere[i] == 0)
                    {
                        if (SavesManager.Profile.itemProduct[i] >= 0)
                        {
                            Tovar Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[i]];
                            if (Tovar._Type == AWE_global.SlotType.Canonballs)
                            {
                                SelectedAmunition = Tovar;
                                SavesManager.Profile.selectedAmunition_index = i;
                                break;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            SelectedAmunition = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[Int_Slot_link]];
            SavesManager.Profile.selectedAmunition_index = Int_Slot_link;
        }
        if (SelectedAmunition != null)
        {

            // Switching ammunition restarts both reloads (same debuff and totem rules as firing).
            // Before the first shot, NoShootsYet skips this so the guns stay ready.
            if (!NoShootsYet)
            {
                if (T_Core.MyShip.debuf_C_reload) { T_Core.MyShip.AUTO_reload_left = -5; T_Core.MyShip.AUTO_reload_right = -5; }
                else { T_Core.MyShip.AUTO_reload_left = 0; T_Core.MyShip.AUTO_reload_right = 0; }
                
                if (SavesManager.Profile.totemBuffs[1].Get() > 0) { T_Core.MyShip.AUTO_reload_left += 2; T_Core.MyShip.AUTO_reload_right += 2; }
            }

            // Aim line length = (__distance_addon + shot distance) × DistanceEtalon. With addon 2,
            // distance 10 and etalon 5 that is 60 units. Its width is WIDE.
            T_Core.MyShip.Telegraph_LEFT.SetParams_Line((ConfigPanel.__distance_addon * AdvCnfg.DistanceEtalon) + (SelectedAmunition._distance * AdvCnfg.DistanceEtalon), WIDE);
            T_Core.MyShip.Telegraph_RIGHT.SetParams_Line((ConfigPanel.__distance_addon * AdvCnfg.DistanceEtalon) + (SelectedAmunition._distance * AdvCnfg.DistanceEtalon), WIDE);
            if (!NoShootsYet)
            { 
                T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
                T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
            }

        }
        else //Фиксация отрисовки в НоллПоинте ( если выбрать пустую ячейку снаряда ).
        {
            T_Core.MyShip.Telegraph_LEFT.SetVisible(false);
            T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        }
        // SetPrecission resets aiming time, and UpdatemainPanel redraws the toolbar for the new
        // choice.
        SetPrecission();
        UpdatemainPanel();
    }


    /// <summary>
    /// Aim line width for both telegraphs. PrecissionShootTime is the aiming time needed for full
    /// accuracy, recomputed in SetPrecission.
    /// </summary>
    public static float WIDE = 29;
    public static float PrecissionShootTime = 2.3f;

    /// <summary>
    /// Sets target sail speed from 0 to 1, but only when not boarding and no boarding result is
    /// open. The sail junk refresh at the end runs in every case.
    /// </summary>
    public void SetParusSpeed(float speedSet01)
    {
        if (T_Core.MyShip.UnderAbordage == null && !BoardingResult.activeSelf)
        {
            // SoundScreamBlock is set to 10 and Update counts it down in real seconds, so the sail
            // sound and crew shout play at most once per 10 s, and only for a change larger than
            // 0.2.
            if (SoundScreamBlock <= 0)
            {  
                SoundScreamBlock = 10;
                if (Mathf.Abs(speedSet01 - T_Core.MyShip.Ship_TargetSpeed) > 0.2)
                {
                    {
                        H_Sound_Music.PlayClipAt(T_Core.MySelf.DeployingSails[0], T_Core.MyShip.transform.position, 1f, 1f, 11);
                        T_Core.MySelf.PutTeamScreem(T_Core.MyShip.transform.position);
                    }
                }
            }


                T_Core.MyShip.Ship_TargetSpeed = speedSet01;
        }
        T_Core.MyShip.JunkParusRefresh();
    }


    /// <summary>
    /// The button wired as INCREASE sets PressedDEC, which Update uses to raise the shoot angle.
    /// The DECREASE button sets PressedINC, which lowers it. Both are ignored while the tutorial
    /// locks cannon rotation.
    /// </summary>
    public static int SelectedAmunition_indexDEC = -1;
    public void RotateTelegraph_INCREASE(bool increase)
    {
        if (!TUT.Lock_canonRot) { PressedDEC = increase; }
    }
    public void RotateTelegraph_DECREASE(bool increase)
    {
        if (!TUT.Lock_canonRot) { PressedINC = increase; }
    }

    /// <summary>
    /// Resets aiming time on both sides and recomputes full-accuracy time: __ShootZone_PrecisTime ×
    /// 0.1 / (0.1 + 0.9 × Efective_Case). With 23 and Efective_Case 1 that is 2.3 s; at
    /// Efective_Case 0 it becomes 23 s.
    /// </summary>
    public void SetPrecission()
    {
        T_Core.MyShip.PrecissionTime_LEFT = 0;
        T_Core.MyShip.PrecissionTime_RIGHT = 0;

        PrecissionShootTime = ConfigPanel.__ShootZone_PrecisTime * 0.1f / (0.1f + ConfigPanel.Efective_Case * 0.9f);

        //для открытия экрана при выборе ячейки снаряда
        if (SelectedAmunition != null)
        {
            // The lines are re-sent with their current radius to apply WIDE; with no ammunition
            // both lines are hidden instead.
            T_Core.MyShip.Telegraph_LEFT.SetParams_Line(T_Core.MyShip.Telegraph_LEFT.Radius, WIDE);
            T_Core.MyShip.Telegraph_RIGHT.SetParams_Line(T_Core.MyShip.Telegraph_RIGHT.Radius, WIDE);
        }
        else
        {
            T_Core.MyShip.Telegraph_LEFT.SetVisible(false); //Фиксация отрисовки в НоллПоинте ( если выбрать пустую ячейку снаряда ).
            T_Core.MyShip.Telegraph_RIGHT.SetVisible(false);
        }
    }

    /// <summary>
    /// Wind factor for the player's ship; the speed text turns orange while it is below 1.
    /// </summary>
    public static float Player_Wind_Affect_keeper;
    /// <summary>
    /// Vertical cannon angles for each side, changed by held buttons in Update and clamped to ±30
    /// in the tutorial or ±__Rotate_limit otherwise.
    /// </summary>
    public static float ShootRotationL;
    public static float ShootRotationR;
    /// <summary>
    /// PressedINC and PressedDEC are held states set by the touch buttons. The _keyb pair is
    /// cleared and set again every frame from held keys, so releasing a key stops the change at
    /// once.
    /// </summary>
    public static bool PressedINC;
    public static bool PressedDEC;
    public static bool PressedINC_keyb;
    public static bool PressedDEC_keyb;
    public Slider ArtefactPower;
    public Text[] Artefact_reload_culldown;
    public Text[] Artefact_txt_power;
    public Text[] Artefact_txt_energycost;
    public Button[] Artefact_ICON;
    public Image[] Atefact_BG;
    /// <summary>
    /// Fires artefact slot loc. Each FindNearesShip call overwrites NearestEnemyShip, so every
    /// result is copied out right after its call. The order sets which search ends up in
    /// EnemyInAGR: the final 400-unit search.
    /// </summary>
    public void DownArtefacet(int loc)
    {
        if (!TUT.Lock_Artefacts)
        {
            bool AnyAGR = false;
            // Searches, in order: any enemy within 400 (sets AnyAGR), the nearest at 210, another
            // 210 search with different flags, and a ship within 2.5 (the boarding-range target).
            T_Core.MyShip.FindNearesShip(false, 400, true, true);
            AnyAGR = T_Core.MyShip.NearestEnemyShip != null;
            T_Core.MyShip.FindNearesShip(false, 210, true, true);
            Ship EnemyInBirzha = T_Core.MyShip.NearestEnemyShip;
            T_Core.MyShip.FindNearesShip(true, 210, false, true);
            Ship ShipInLastLook = T_Core.MyShip.NearestEnemyShip;
            T_Core.MyShip.FindNearesShip(true, 2.5f, false, false);
            Ship ShipInAbordage = T_Core.MyShip.NearestEnemyShip;

            T_Core.MyShip.RunArtefact(loc, 1, EnemyInBirzha, ShipInLastLook, ShipInAbordage, AnyAGR, true);
            T_Core.MyShip.FindNearesShip(true, 400, false, true);
            EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
        }
    }

    /// <summary>
    /// Enables each equipped artefact button only when stored power covers its cost plus the slot's
    /// perk cost and that slot's activation timer has run out.
    /// </summary>
    public void CheckArtefactEnabing()
    {
        for (int i = 0; i < T_Core.MyShip.ArtefactsLimit; i++)
        {
            if (T_Core.MyShip.ArtefactTovar[i] != null)
            {
                singletone.Artefact_ICON[i].interactable = (SavesManager.Profile.currentArtefactPower >= T_Core.MyShip.ArtefactTovar[i]._ArtefEnergyCost + ConfigPanel.Artef_perk_EnCost[i]) && ConfigPanel.ArtefactACTIVATION[i] <= 0;
            }
        }
    }

    bool PickUpAllWithPercent;
    /// <summary>
    /// Asks the next Update to collect all nearby loot at 70%. Setting the check timer below zero
    /// runs the scan on the very next frame instead of waiting up to half a second.
    /// </summary>
    public void PickUP()
    {
        {
            PickUpAllWithPercent = true;
            CheckPickUp = -1;
            AnyLootAround = false;
        }
    }

    #region CINEMATIC CAMERA
    public const float CinematicSeconds = 3;
    /// <summary>
    /// Seconds until another cinematic camera may start; counted down in Update.
    /// </summary>
    public static float cinematic_culldown;
    public const float cinematic_culldown_set = 0;
    /// <summary>
    /// Seconds left of the current cinematic shot; when it runs out, Update turns the special
    /// camera angle off.
    /// </summary>
    public static float cinematic;
    public static bool ShowSecondaryRakurs = false;
    #endregion

    public static NewControlling singletone;
    /// <summary>
    /// Countdown to the next loot scan; Update resets it to 0.5 after each scan.
    /// </summary>
    float CheckPickUp;
    public static bool AnyLootAround;

    static float timer05;
    static float timer01;

    /// <summary>
    /// Opens zoom only when not already zoomed and not boarding. Touch steering is released and the
    /// chat input hidden first. BlockUnzoomOneFrame = 10 keeps the same click from closing zoom
    /// again for the next ten Update frames.
    /// </summary>
    public void Zoom_Btn_Act()
    {
        if (!TUT.Lock_Podzorka_zoom)
        {
            if (!zoom && !BoardingResult.activeSelf && T_Core.MyShip.UnderAbordage == null)
            {
                setLeft_touch(false);
                setRight_touch(false);
                H_Network.singletone.NewChatInput.gameObject.SetActive(false);
                SetZoom(true);
                BlockUnzoomOneFrame = 10;
            }
        }
    }


    /// <summary>
    /// True until the first shot. While set, choosing ammunition does not reset the reload timers.
    /// </summary>
    public static bool NoShootsYet = true;

    public AudioClip ManeurLeft;
    public AudioClip ManeurRight;
    private static int BlockUnzoomOneFrame;
    /// <summary>
    /// Static index of the followed target panel slot; -1 when the panel is hidden.
    /// </summary>
    public static int LinkIt = -1;

    /// <summary>
    /// Set when the matching turn sound plays and cleared when the opposite one plays, so each
    /// sound plays once per hard turn.
    /// </summary>
    bool RightSound;
    bool LeftSound;

    /// <summary>
    /// Ship heading on the previous frame, used to rotate the camera with the ship.
    /// </summary>
    float WasShip_Rot;

    /// <summary>
    /// wasCameraZoom records that the current drag changed camera zoom, so releasing that touch is
    /// not read as a sail-to click.
    /// </summary>
    bool wasCameraZoom;
    float ZoomAwait;
    float wasZoom_targ;
    /// <summary>
    /// True when the last press began over a menu, message, reward window or back button; such
    /// presses never set a sail-to target.
    /// </summary>
    private static bool LockPointSea = false;
    public ParticleSystem TrackHlight;
    /// <summary>
    /// Click-to-sail destination stored as (x, -z). The trail and the distance checks turn it back
    /// into world space by negating y again.
    /// </summary>
    public static Vector2 Patch;
    public static bool PointTarget;

    static float SoundScreamBlock;
    /// <summary>
    /// Caches settings, hides the boarding wait indicator, starts on the main camera and hides
    /// every target slot, so the first SetCamAligns call counts as a first opening.
    /// </summary>
    private void Start()
    {
        settings = SavesManager.Instance.Settings;
        PCBoardingWaiter.SetActive(false);
        SetZoom(false);
        foreach (GameObject cam in CamAlign)
        {
            cam.SetActive(false);
        }
    }

    /// <summary>
    /// Stereo 3D time counts in fixed steps. After 3600 s the warning waits until the global map is
    /// showing, then offers "close" or "off" ("off" disables 3D) and resets the count. Outside 3D
    /// the count is held at 0.
    /// </summary>
    private void FixedUpdate()
    {
        if (H_camera.Stereo3D)
        {
            timer3D += Time.fixedDeltaTime;
            if (timer3D > 3600)
            {
                if (NewGlobalMap.MapShowed)
                {
                    timer3D = 0;
                    H_Core.H_delegate turnOff3D = delegate
                    {
                        SavesManager.Instance.Settings.TV3DRender = false;
                    };
                    H_Core.H_delegate closeMessage = delegate
                    {
                    };
                    H_Message.ShowMessage("TooLong3D", "close", "off", closeMessage, turnOff3D);
                }
            }
        }
        else
        {
            if (timer3D != 0) { timer3D = 0; }
        }
    }

    /// <summary>
    /// Per-frame control loop. It handles hotkeys and spectator movement, updates HUD values,
    /// steers by keys or by click target, manages zoom, reload displays, loot pickup and enemy
    /// searches, checks for boarding, spawns event ships and updates the open world map.
    /// </summary>
    private void Update()
    {
        if (H_Core.Main_Gameplay && !H_Menu.singletone.Menu.activeSelf)
        {
            // A tournament spectator moves the player ship as a free camera. The camera's Z
            // rotation gives a basis so that drag and WASD move along the view. Keys move 0.005 ×
            // 20 = 0.1 units per frame, not scaled by time.
            if (H_Network.TournamentSpectator)
            {
                float BasisX = -H_math.GRADsin(H_camera.CurCamera.Rot_Z);
                float BasisY = -H_math.GRADcos(H_camera.CurCamera.Rot_Z);

                if (H_input.Moving[0] && !H_input.Moving[1])
                {
                    T_Core.MyShip.transform.position += new Vector3(H_input.Frame_delta[0].y * 20 * BasisX + H_input.Frame_delta[0].x * 20 * BasisY, 0, -(H_input.Frame_delta[0].x * 20 * BasisX - H_input.Frame_delta[0].y * 20 * BasisY));
                }

                Vector2 KeyedVelocity = Vector2.zero;

                if (H_input.Gamepad_Downed[settings.gamepadMap[18]] || Input.GetKey(KeyCode.A)) { KeyedVelocity.x = 0.005f; }
                if (H_input.Gamepad_Downed[settings.gamepadMap[19]] || Input.GetKey(KeyCode.D)) { KeyedVelocity.x = -0.005f; }
                if (H_input.Gamepad_Downed[settings.gamepadMap[16]] || Input.GetKey(KeyCode.W)) { KeyedVelocity.y = -0.005f; }
                if (H_input.Gamepad_Downed[settings.gamepadMap[17]] || Input.GetKey(KeyCode.S)) { KeyedVelocity.y = 0.005f; }

                T_Core.MyShip.transform.position += new Vector3(KeyedVelocity.y * 20 * BasisX + KeyedVelocity.x * 20 * BasisY, 0, -(KeyedVelocity.x * 20 * BasisX - KeyedVelocity.y * 20 * BasisY));
            }

            // Hotkeys toggle the UI (38/39), slow motion (40/41, offline and off the global map
            // only) and the free camera (42/43, off the map). Each action has two key bindings.
            if (Input.GetKeyDown(settings.keys[38]) || Input.GetKeyDown(settings.keys[39]))
            {
                NEW_UI_aditional.ToggleUiDisplay();
            }

            if (!H_Network.InRoom && !NewGlobalMap.MapShowed)
            {
                if (Input.GetKeyDown(settings.keys[40]) || Input.GetKeyDown(settings.keys[41]))
                {
                    H_Core.ToggleSlowMo();
                }
            }
            if (!NewGlobalMap.MapShowed)
            {
                if (Input.GetKeyDown(settings.keys[42]) || Input.GetKeyDown(settings.keys[43]))
                {
                    H_camera.ToggleFreeCamera();
                }
            }
            // Camera heading relative to the ship, brought into 0..360. Below 180 the camera faces
            // the left broadside. Camera 30° with ship 100° gives -70, becoming 290, so the right
            // side's angle is shown.
            float angle = H_camera.CurCamera.Rot_Z - T_Core.MyShip.Ship_RotationCurr360;
            angle %= 360;
            if (angle < 0) { angle += 360; }
            if (angle < 180)
            {
                CanonRotation_text.text = ShootRotationL.ToString("0.0") + "°";
            }
            else
            {
                CanonRotation_text.text = ShootRotationR.ToString("0.0") + "°";
            }



            if (Auto_camera.FirstPerson)
            {
                // In first person, the map model slides into view while the relative angle is
                // between 123 and 167, and its marker follows the ship. Otherwise it slides away.
                // Its local position is written only when ShowHide changed this frame.
                float KEEP = T_Core.MyShip.ShowHide;
                if (angle > 123 && angle < 167)
                {
                    H_math.Flow(ref T_Core.MyShip.ShowHide, -0.0088f, 1, 2, false);
                    H_math.Fade(ref T_Core.MyShip.ShowHide, -0.0088f, 0.003f, false);

                    T_Core.MyShip.MapPointFP.transform.localPosition = new Vector3((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) * 0.0000115f, (T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) * 0.0000115f, -0.00024f);
                    T_Core.MyShip.MapPointFP.transform.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 - 180);
                }
                else
                {
                    H_math.Flow(ref T_Core.MyShip.ShowHide, -0.0166f, 9, 10, false);
                    H_math.Fade(ref T_Core.MyShip.ShowHide, -0.0166f, 0.001f, false);
                }
                if (KEEP != T_Core.MyShip.ShowHide) { T_Core.MyShip.MapFP.transform.localPosition = new Vector3(-0.0122f, T_Core.MyShip.ShowHide, 0.01651f); }
            }


            // Held buttons move the faced side's cannon angle by __Rotate_speed × 0.1 degrees per
            // real second. unscaledDeltaTime keeps aiming at full speed during slow motion.
            if (PressedINC || PressedINC_keyb)
            {
                {
                    if (angle < 180)
                    {
                        ShootRotationL -= ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                        if (TUT.TUT_enabled)
                        {
                            if (ShootRotationL < -30) { ShootRotationL = -30; }
                        }

                        else
                        {
                            if (ShootRotationL < -ConfigPanel.__Rotate_limit) { ShootRotationL = -ConfigPanel.__Rotate_limit; }
                        }
                    }
                    else
                    {
                        ShootRotationR -= ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;

                        if (TUT.TUT_enabled)
                        {
                            if (ShootRotationR < -30) { ShootRotationR = -30; }
                        }
                        else
                        {
                            if (ShootRotationR < -ConfigPanel.__Rotate_limit) { ShootRotationR = -ConfigPanel.__Rotate_limit; }
                        }
                    }
                }
            }

            if (PressedDEC || PressedDEC_keyb)
            {
                {
                    if (angle < 180)
                    {
                        ShootRotationL += ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;
                        if (TUT.TUT_enabled)
                        {
                            if (ShootRotationL > 30) { ShootRotationL = 30; }
                        }
                        else
                        {
                            if (ShootRotationL > ConfigPanel.__Rotate_limit) { ShootRotationL = ConfigPanel.__Rotate_limit; }
                        }
                    }
                    else
                    {
                        ShootRotationR += ConfigPanel.__Rotate_speed * 0.1f * Time.unscaledDeltaTime;

                        if (TUT.TUT_enabled)
                        {
                            if (ShootRotationR > 30) { ShootRotationR = 30; }
                        }
                        else
                        {
                            if (ShootRotationR > ConfigPanel.__Rotate_limit) { ShootRotationR = ConfigPanel.__Rotate_limit; }
                        }
                    }
                }
            }

            // Hotkeys are ignored while the player list or chat input is open, so typing does not
            // trigger them.
            if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
            {
                if (Input.GetKeyDown(settings.keys[8]) || Input.GetKeyDown(settings.keys[18]))
                {
                    if (NEW_UI_aditional.singletne.UI_journBtn.activeSelf && !TUT.Lock_JournalCall)
                    {
                        NEW_UI_aditional.singletne.Call_Journal();
                    }
                }

                // This key or gamepad button 13 (the gamepad button that also fires the cannons)
                // runs the main action. With the loot prompt showing it collects all loot.
                // Otherwise, if the map has finished opening or closing, it either toggles map
                // time or leaves the scene.
                if (Input.GetKeyDown(settings.keys[9]) || Input.GetKeyDown(settings.keys[19]) || H_input.Gamepad_Down[settings.gamepadMap[13]])
                {
                    if (!NEW_UI_aditional.singletne.UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                    {
                        if ((NEW_UI_aditional.singletne.UI_SwitchToMap.activeInHierarchy && NEW_UI_aditional.singletne.UI_SwitchToMap.transform.GetChild(0).GetComponent<Button>().interactable) ||
                            (NEW_UI_aditional.singletne.UI_map.transform.GetChild(0).gameObject.activeInHierarchy && NEW_UI_aditional.singletne.UI_map.transform.GetChild(0).GetChild(0).GetComponent<Button>().interactable) ||
                            NEW_UI_aditional.singletne.UI_fight_pickup.activeInHierarchy)
                        {
                            if (NEW_UI_aditional.singletne.UI_fight_pickup.activeSelf) 
                            { 
                                singletone.PickUP();
                                NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(false);
                            }
                            else

                            if (NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed)
                            {
                                if (NewGlobalMap.MapShowed)
                                {
                                    NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();
                                }
                                else
                                {
                                    ConfigPanel.Singleton.Call_Exit();
                                }
                            }
                        }
                    }
                }
            }
        }

        // Everything below runs only while the player ship exists and is not defeated, during main
        // gameplay and off the global map.
        if (T_Core.MyShip != null && !T_Core.MyShip.DEFEATED && H_Core.Main_Gameplay && !NewGlobalMap.MapShowed)
        {
            if ((Time.time - lastSetSpeedTime) >= 1f)
            {
                lastSetSpeedTime = Time.time;
                // Shows speed × 10 with at most one decimal, refreshed once a second.
                Speed_Percent_text.text = (T_Core.MyShip.Speed * 10).ToString("0.#");
            }
            if (Player_Wind_Affect_keeper < 1) { Speed_Percent_text.color = new Color32(248, 107, 66, 255); }
            else { Speed_Percent_text.color = new Color32(238, 255, 161, 255); }
                    
            if (SavesManager.Instance.Settings.cameraFollow && Auto_camera.singletone.MainCamera.enabled)
            {

                // Heading change since last frame, wrapped into -180..180, so that crossing 0/360
                // does not spin the camera. From 350° to 10°: 350 - 10 = 340, wrapped to -20. The
                // camera then turns by 75% of that (15°), and not while the black screen is up.
                float curr_wiev_Rot = WasShip_Rot - T_Core.MyShip.Ship_RotationCurr360;
                WasShip_Rot = T_Core.MyShip.Ship_RotationCurr360;

                if (curr_wiev_Rot > 180) { curr_wiev_Rot -= 360; }
                if (curr_wiev_Rot > 180) { curr_wiev_Rot -= 360; }
                if (curr_wiev_Rot < -180) { curr_wiev_Rot += 360; }
                if (curr_wiev_Rot < -180) { curr_wiev_Rot += 360; }
                if (!H_blackScreen.singletone.gameObject.activeSelf)
                {
                    H_camera.CurCamera.Rot_Z -= curr_wiev_Rot * 0.75f;
                }
            }
            if (SoundScreamBlock > 0) { SoundScreamBlock -= Time.deltaTime; }
            // Loot scan every half second, or at once after PickUP. Items farther than 12000 are
            // destroyed after 1 s.
            CheckPickUp -= Time.deltaTime;
            if (CheckPickUp < 0)
            {
                CheckPickUp = 0.5f;
                AnyLootAround = false;
                
                Vector3 CoreShipPoz = T_Core.MyShip.transform.position;
                int AllProfit = 0;
                int AllGold = 0;
                foreach (GameObject Solidus in GameObject.FindGameObjectsWithTag("PickUp"))
                {

                    float Dist2D = H_math.FindDistance3D_opt(Solidus.transform.position, CoreShipPoz);
                    if (Dist2D > 12000f) { Destroy(Solidus, 1f); }
                    // An item is taken when within 2.2 units, or, in collect-all mode, when it has
                    // at least 3 children or a hidden mesh. Any other item with at least 3
                    // children sets AnyLootAround, which keeps the pickup prompt possible.
                    if (Dist2D < 2.2f || (PickUpAllWithPercent && (Solidus.transform.childCount >= 3 || !(Solidus.GetComponent<MeshRenderer>().enabled))))
                    {
                        PickUp pickup = Solidus.GetComponent<PickUp>();
                        int Count = pickup.Count;
                        int Type = pickup.Type;
                        // Type -1 is piastres and -2 is gold; 0 and up is an index into the goods
                        // list. Money gets a difficulty bonus: +50% at 0.65 or below, +25% at
                        // exactly 1. So 10 coins become 15 on easy.
                        if (Type <= -1)
                        {
                            if (SavesManager.Instance.Settings.difficulty <= 0.65f) { Count += Count / 2; }
                            if (SavesManager.Instance.Settings.difficulty == 1) { Count += Count / 4; }
                        }
                        if (PickUpAllWithPercent)
                        {
                            // Collect-all keeps 70% rounded to nearest with ties to even: 15 × 0.7
                            // = 10.5, which rounds to 10.
                            Count = Mathf.RoundToInt(Count * 0.7f);
                        }

                        if (Count != 0)
                        {
                            if (PickUpAllWithPercent)
                            {
                                // In collect-all mode gold and piastres are summed and paid once
                                // after the loop. Without gold enabled, each gold coin is worth 13
                                // piastres.
                                if (Type == -2)
                                {
                                    if (H_Core.ENABLED_GOLD)
                                    {
                                        AllGold += Count;
                                    }
                                    else
                                    {
                                        AllProfit += Count * 13;
                                    }
                                }
                                else
                                    if (Type == -1)
                                {
                                    AllProfit += Count;
                                }
                                else
                                {
                                    Tovar Current_Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[Type];
                                    if (SavesManager.Profile.AddTovarUNIVERSAL(Type, Count, update: true))
                                    {
                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(Current_Tovar), 5f, false, "+" + Count.ToString() + " ", Current_Tovar._Type == AWE_global.SlotType.Flag || Current_Tovar._Type == AWE_global.SlotType.Fraction);
                                    }
                                }
                            }
                            else
                            {

                                // Single pickups pay at once. The booster multiplies each pickup's
                                // amount, and gold becomes 13 piastres each when gold is disabled.
                                if (Type == -2)
                                {
                                    if (H_Core.ENABLED_GOLD)
                                    {
                                        SavesManager.Profile.ChangeGold(Count);
                                        H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5f, false, "+" + Count.ToString() + " ");
                                    }
                                    else
                                    {
                                        Count *= Purchaser.BoosterMult;
                                        SavesManager.Profile.ChangePiastres(Count * 13, true, true);
                                    }
                                }
                                else
                                    if (Type == -1)
                                {
                                    Count *= Purchaser.BoosterMult;
                                    SavesManager.Profile.ChangePiastres(Count, true, true);

                                }
                                else
                                {
                                    Tovar Current_Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[Type];
                                    if (SavesManager.Profile.AddTovarUNIVERSAL(Type, Count, update: true))
                                    {
                                        H_Notify.AddNotify(ConfigPanel.GetIconTovar(Current_Tovar), 5f, false, "+" + Count.ToString() + " ", Current_Tovar._Type == AWE_global.SlotType.Flag || Current_Tovar._Type == AWE_global.SlotType.Fraction);
                                    }
                                }
                            }
                        }
                        // Destroyed immediately so that a later tag search, or a second scan
                        // triggered this frame, cannot count the same item twice.
                        DestroyImmediate(Solidus);

                    }
                    else
                        if (Solidus.transform.childCount >= 3)
                    {
                        AnyLootAround = true;
                    }
                }
                // The summed totals are paid here; the booster is applied once to the piastre
                // total. Collect-all mode then turns off, so it lasts one scan only.
                if (PickUpAllWithPercent)
                {

                    if (AllGold > 0)
                    {
                        SavesManager.Profile.ChangeGold(AllGold);
                        H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5, false, "+" + AllGold.ToString() + " ");
                        AllGold = 0;
                    }


                    if (AllProfit > 0)
                    {
                        AllProfit *= Purchaser.BoosterMult;
                        SavesManager.Profile.ChangePiastres(AllProfit, true, false);
                        AllProfit = 0;
                    }
                    PickUpAllWithPercent = false;
                }
            }

            T_Core.MyShip.ShootPrecission_z = ConfigPanel.__ShootZone_Precis;

            if (ZoomAwait > 0) { ZoomAwait -= Time.deltaTime; }
            // A new press records the camera zoom. If the zoom differs while still held, the
            // gesture counts as camera zoom and does not set a sail-to target on release.
            if (H_input.Down[0]) { wasCameraZoom = false; ZoomAwait = 0.2f; wasZoom_targ = H_camera.CurCamera.Zoom; }
            if (H_input.Downed[0] && !wasCameraZoom && wasZoom_targ != H_camera.CurCamera.Zoom) { wasCameraZoom = true; }


            // The over-UI lock is decided when the press starts, so a press that began on a window
            // cannot become a sail-to click.
            if (H_input.Down[0])
            {
                //Пребывание мыши над НЕ игровым экраном
                LockPointSea = H_Menu.singletone.Menu.activeSelf || NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf || H_Message.singletone.MsgWin.activeSelf || ConfigPanel.Singleton.BackBtn.activeSelf || H_blackScreen.singletone == null || H_blackScreen.singletone.gameObject.activeSelf;
            }

            if (!H_input.Downed[0] && !H_input.Downed[1])
            {
                wasCameraZoom = false;
                ZoomAwait = -0.1f;
            }
            if (!H_Menu.singletone.Menu.activeSelf && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !H_Message.singletone.MsgWin.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf)
            {

                if (!H_Core.Pause && !H_Settings.singletone.SettingsWindow.activeSelf)
                {
                    // Click-to-sail needs the setting on outside the tutorial, or the tutorial's
                    // permission during it. It needs no boarding, and a click that is not over UI,
                    // not in zoom, not a camera zoom and not in town.
                    if ((!TUT.TUT_enabled && SavesManager.Instance.Settings.clickToSwim) || (TUT.TUT_enabled && TUT.Allow_PointSwim))
                    {
                        if (T_Core.MyShip.UnderAbordage == null)
                        {
                            if (H_input.Click[0] && !LockPointSea && !H_input.OnGui && !zoom && !wasCameraZoom && !H_input.OverGui && !Events.InTown)
                            {
                                Vector3 Start = new Vector3(H_input.PlaneIntersect[0].x, 6, H_input.PlaneIntersect[0].z);

                                bool ObstacleMasterFix = false;
                                // At tutorial stage 20 a click counts only within √7 ≈ 2.65 units
                                // of the set point. A click that close snaps to that exact point,
                                // and any other click is ignored.
                                if (TUT.TUT_enabled && TUT.proc == 20)
                                {
                                    //advisor 31.41, -85.13
                                    if ((Start - new Vector3(31.41f, 6, -85.13f) + NewGlobalMap.OFFSET).sqrMagnitude > 7f) { ObstacleMasterFix = true; }
                                    else
                                    {
                                        Start = new Vector3(31.41f, 6, -85.13f) - NewGlobalMap.OFFSET;
                                        H_input.PlaneIntersect[0].x = 31.41f - NewGlobalMap.OFFSET.x;
                                        H_input.PlaneIntersect[0].z = -85.13f - NewGlobalMap.OFFSET.z;
                                    }
                                }
                                // A ray from height 6 downward for 6.5 units (to y = -0.5) must
                                // hit nothing, so clicks on land or objects are rejected. A valid
                                // click sets full sail and moves the trail marker to the target.
                                if (!ObstacleMasterFix && !Physics.Raycast(Start, Vector3.down, 6.5f))
                                {
                                    PointTarget = true;
                                    SetParusSpeed(1);
                                    Set_spd_Icon(100);
                                    Patch.x = H_input.PlaneIntersect[0].x;
                                    Patch.y = -H_input.PlaneIntersect[0].z;
                                    TrackHlight.transform.position = new Vector3(Patch.x, 0, -Patch.y);
                                    TrackHlight.enableEmission = true;
                                }
                            }
                        }
                    }
                }
                // Boarding, or pressing any turn or sail key, cancels click-to-sail so manual
                // control takes over at once.
                bool CanYouPointThisShip = T_Core.MyShip.UnderAbordage != null;
                if (!TUT.Lock_RotationShip)
                {
                    if (Input.GetKeyDown(settings.keys[2]) || Input.GetKeyDown(settings.keys[12]) || H_input.Gamepad_Downed[settings.gamepadMap[18]] || Pressed_Left) { CanYouPointThisShip = true; }
                    else
                    if (Input.GetKeyDown(settings.keys[3]) || Input.GetKeyDown(settings.keys[13]) || H_input.Gamepad_Downed[settings.gamepadMap[19]] || Pressed_Right) { CanYouPointThisShip = true; }
                    
                }

                if (!TUT.Lock_ControllParus && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                {
                    if (Input.GetKeyDown(settings.keys[1]) || Input.GetKeyDown(settings.keys[11]) || H_input.Gamepad_Down[settings.gamepadMap[15]]) { CanYouPointThisShip = true; }
                    if (Input.GetKeyDown(settings.keys[0]) || Input.GetKeyDown(settings.keys[10]) || H_input.Gamepad_Down[settings.gamepadMap[15]]) { CanYouPointThisShip = true; }
                }

                if (CanYouPointThisShip)
                {
                    PointTarget = false;
                    TrackHlight.enableEmission = false;
                    TrackHlight.Clear();
                }

                if (PointTarget)
                {
                    // Turn thresholds scale with maneuverability: Torg = 0.035 × (__Maneur × 0.5 +
                    // 5). At __Maneur 10 that gives Torg 0.35 and From 0.15.
                    float Torg = 0.035f * (ConfigPanel.__Maneur * 0.5f + 5f);
                    float From = 0.015f * (ConfigPanel.__Maneur * 0.5f + 5f);
                    float TorgProcess = Torg + 0.05f;
                    float FromProcess = From + 0.05f;

                    float WantRotation = H_math.GetAngle2D(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z, Patch.x, -Patch.y);
                    float CurrRotation =
                        T_Core.MyShip.Ship_RotationCurr;
                    // The turn toward the target heading is computed at 0.8, 0.4 and 0.2 of
                    // TorgProcess and tested against the same shares of Torg. The first test that
                    // passes sets the turn input to ±1, ±0.5 or ±0.2, and a heading close enough
                    // lets it go to 0.
                    float WantedRotationForce = H_math.AngularInterpol_RAD_noTimeFactor(CurrRotation, WantRotation, TorgProcess * 0.8f);
                    float WantedRotationForce_05 = H_math.AngularInterpol_RAD_noTimeFactor(CurrRotation, WantRotation, TorgProcess * 0.4f);
                    float WantedRotationForce_01 = H_math.AngularInterpol_RAD_noTimeFactor(CurrRotation, WantRotation, TorgProcess * 0.2f);
                    bool FadeHasBeenActivatedLEVEL999 = false;
                    if (WantedRotationForce > Torg * 0.8f)
                    {
                        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 1, 2, false);
                        FadeHasBeenActivatedLEVEL999 = true;
                    }
                    else if (WantedRotationForce < -Torg * 0.8f)
                    {
                        H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -1, 2, false);
                        FadeHasBeenActivatedLEVEL999 = true;
                    }
                    if (!FadeHasBeenActivatedLEVEL999)
                    {
                        if (WantedRotationForce_05 > Torg * 0.4f)
                        {
                            H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0.5f, 2, false);
                            FadeHasBeenActivatedLEVEL999 = true;
                        }
                        else if (WantedRotationForce_05 < -Torg * 0.4f)
                        {
                            H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -0.5f, 2, false);
                            FadeHasBeenActivatedLEVEL999 = true;
                        }
                        if (!FadeHasBeenActivatedLEVEL999)
                        {
                            if (WantedRotationForce_01 > Torg * 0.2f)
                            {
                                H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0.2f, 2, false);
                                FadeHasBeenActivatedLEVEL999 = true;
                            }
                            else if (WantedRotationForce_01 < -Torg * 0.2f)
                            {
                                H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, -0.2f, 2, false);
                                FadeHasBeenActivatedLEVEL999 = true;
                            }
                        }
                    }
                    

                    if (!FadeHasBeenActivatedLEVEL999) { H_math.Fade(ref T_Core.MyShip.Ship_RotationChange, 0, 2, false); }

                    float TargetDistance = H_math.FindDistance3D_opt(T_Core.MyShip.transform.position, new Vector3(Patch.x, 0, -Patch.y));

                    int StatusSide = 0;
                    float WantedRotationForce360From = H_math.AngularInterpol_RAD_noTimeFactor(CurrRotation, WantRotation, FromProcess);
                    if (Mathf.Abs(WantedRotationForce360From) > From) { StatusSide++; }
                    float WantedRotationForce360Torq = H_math.AngularInterpol_RAD_noTimeFactor(CurrRotation, WantRotation, TorgProcess);
                    if (Mathf.Abs(WantedRotationForce360Torq) > Torg) { StatusSide++; }
                    // Within 1.8 units of the target the ship stops: sails furled, trail cleared,
                    // turn input zeroed.
                    if ((TargetDistance < 1.8f))
                    {
                        PointTarget = false;
                        TrackHlight.enableEmission = false;
                        TrackHlight.Clear();
                        SetParusSpeed(0);
                        Set_spd_Icon(0);
                        T_Core.MyShip.Ship_RotationChange = 0;
                    }
                }
                else
                {
                    if (!TUT.Lock_RotationShip)
                    {
                        if (Input.GetKey(settings.keys[2]) || Input.GetKey(settings.keys[12]) || H_input.Gamepad_Downed[settings.gamepadMap[18]] || Pressed_Left) { Rot_LEFT(); }
                        else
                        if (Input.GetKey(settings.keys[3]) || Input.GetKey(settings.keys[13]) || H_input.Gamepad_Downed[settings.gamepadMap[19]] || Pressed_Right) { Rot_RIGHT(); }

                        else { Rot_STOP(); }
                    }
                    else
                    {
                        Rot_STOP();
                    }
                    if (!TUT.Lock_ControllParus && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                    {
                        // Gamepad button 15 cycles sail through stopped, half and full: 0.1 or
                        // less goes to half, up to 0.9 goes to full, above that stops.
                        if (H_input.Gamepad_Down[settings.gamepadMap[15]])
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed <= 0.1f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else
                                if (T_Core.MyShip.Ship_TargetSpeed <= 0.9f)
                            {
                                SetParusSpeed(1);
                                Set_spd_Icon(100);
                            }
                            else
                            {
                                SetParusSpeed(0);
                                Set_spd_Icon(0);
                            }
                        }



                        // One key lowers sail (full goes to half, anything else stops). The other
                        // raises it (stopped goes to half, anything else goes to full).
                        if (Input.GetKeyDown(settings.keys[1]) || Input.GetKeyDown(settings.keys[11]))
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed > 0.9f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else
                            {
                                SetParusSpeed(0);
                                Set_spd_Icon(0);
                            }
                        }

                        if (Input.GetKeyDown(settings.keys[0]) || Input.GetKeyDown(settings.keys[10]))
                        {
                            if (T_Core.MyShip.Ship_TargetSpeed <= 0.1f)
                            {
                                SetParusSpeed(0.5f);
                                Set_spd_Icon(50);
                            }
                            else
                            {
                                SetParusSpeed(1);
                                Set_spd_Icon(100);
                            }
                        }
                    }


                    // The wheel image switches to its blurred sprite while the turn input is above
                    // 0.9 either way, and back at 0.9 or below; the flag limits this to one sprite
                    // change per crossing.
                    if (!SpriteBlured && Mathf.Abs(T_Core.MyShip.Ship_RotationChange) > 0.9f)
                    {
                        SpriteBlured = true;
                        shturwal_img.sprite = whell_blured;
                    }

                    if (SpriteBlured && Mathf.Abs(T_Core.MyShip.Ship_RotationChange) <= 0.9f)
                    {
                        SpriteBlured = false;
                        shturwal_img.sprite = whell_normal;
                    }

                    // The wheel turns 380° per second at full turn input, opposite in sign to the
                    // turn.
                    Roter -= T_Core.MyShip.Ship_RotationChange * 380 * Time.deltaTime;
                    if (Roter > 360) { Roter -= 360; }
                    if (Roter < 0) { Roter = Roter; }
                    shturwal.rotation = Quaternion.Euler(0, 0, Roter);
                }

                // Keyboard aim flags are cleared each frame and set again only while their keys
                // are held.
                PressedINC_keyb = false;
                PressedDEC_keyb = false;
                if (!H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf)
                {
                    if (!TUT.Lock_canonRot)
                    {
                        if (Input.GetKey(settings.keys[7]) || Input.GetKey(settings.keys[17]) || H_input.Gamepad_Downed[settings.gamepadMap[8]]) { PressedINC_keyb = true; }
                        if (Input.GetKey(settings.keys[6]) || Input.GetKey(settings.keys[16]) || H_input.Gamepad_Downed[settings.gamepadMap[9]]) { PressedDEC_keyb = true; }
                    }

                    // Fire is ignored while boarding.
                    if (Input.GetKeyDown(settings.keys[4]) || Input.GetKeyDown(settings.keys[14]) || H_input.Gamepad_Down[settings.gamepadMap[13]])
                    {
                        if (T_Core.MyShip.UnderAbordage == null)
                        {
                            Manual_Shoot();
                        }
                    }

                    // The zoom key leaves zoom when zoomed. Otherwise it enters zoom only if slot
                    // 9 gave the zoom button an icon in UpdatemainPanel.
                    if (Input.GetKeyDown(settings.keys[20]) || Input.GetKeyDown(settings.keys[21]) || H_input.Gamepad_Down[settings.gamepadMap[14]])
                    {
                        if (zoom)
                        {
                            SetZoom(false);
                        }
                        else
                        {
                            if (ICON_ZOOM.sprite != null)
                            {
                                {
                                    Zoom_Btn_Act();
                                }
                            }
                        }
                    }

                    if (!TUT.Lock_AmunitionChange)
                    {
                        // Cycles to the next shot type. The first pass finds the selected type,
                        // then picks the next stack of a different type after it. If nothing
                        // follows, the second pass wraps around to the first different type. With
                        // stacks A (selected), B, C it picks B; with C selected it wraps to A.
                        if (Input.GetKeyDown(settings.keys[5]) || Input.GetKeyDown(settings.keys[15]) || H_input.Gamepad_Down[settings.gamepadMap[12]])
                        {
                            bool GoTo = false;
                            bool Find = false;
                            for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
                            {
                                if ((int)SavesManager.Profile.itemCount[i] > 0)
                                {
                                    if ((int)SavesManager.Profile.itemWhere[i] == 0)
                                    {
                                        if (SavesManager.Profile.itemProduct[i] >= 0)
                                        {
                                            Tovar Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[i]];
                                            if (Tovar._Type == AWE_global.SlotType.Canonballs)
                                            {
                                                if ((object)Tovar == (object)SelectedAmunition) { GoTo = true; }
                                                else
                                                    if ((object)Tovar != (object)SelectedAmunition && GoTo)
                                                { Find = true; SetAmunition(i, false); break; }
                                            }
                                        }
                                    }
                                }
                            }
                            if (!Find)
                            {
                                for (int i = 0; i < SavesManager.Profile.itemCount.Length; i++)
                                {
                                    if ((int)SavesManager.Profile.itemCount[i] > 0)
                                    {
                                        if ((int)SavesManager.Profile.itemWhere[i] == 0)
                                        {
                                            if (SavesManager.Profile.itemProduct[i] >= 0)
                                            {
                                                Tovar Tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[i]];
                                                if (Tovar._Type == AWE_global.SlotType.Canonballs)
                                                {
                                                    if ((object)Tovar != (object)SelectedAmunition) { SetAmunition(i, false); break; }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if ((!TUT.Lock_Artefacts) && (T_Core.MyShip.UnderAbordage == null))
                    {
                        // Keys 30 to 37 and gamepad buttons 3, 5, 2 and 4 fire artefact slots 0 to
                        // 3, only when that button is shown and enabled. Gamepad buttons 3 and 5
                        // are ignored while the gamepad menu list 8 is active.
                        if (Input.GetKeyDown(settings.keys[30]) || Input.GetKeyDown(settings.keys[31]) || (H_input.Gamepad_Down[settings.gamepadMap[3]] && GamepadAddon.CurrLinkList != 8))
                        {
                            if (Artefact_ICON[0].gameObject.activeSelf && Artefact_ICON[0].interactable)
                            {
                                DownArtefacet(0);
                            }
                        }
                        if (Input.GetKeyDown(settings.keys[32]) || Input.GetKeyDown(settings.keys[33]) || (H_input.Gamepad_Down[settings.gamepadMap[5]] && GamepadAddon.CurrLinkList != 8))
                        {
                            if (Artefact_ICON[1].gameObject.activeSelf && Artefact_ICON[1].interactable)
                            {
                                DownArtefacet(1);
                            }
                        }
                        if (Input.GetKeyDown(settings.keys[34]) || Input.GetKeyDown(settings.keys[35]) || H_input.Gamepad_Down[settings.gamepadMap[2]])
                        {
                            if (Artefact_ICON[2].gameObject.activeSelf && Artefact_ICON[2].interactable)
                            {
                                DownArtefacet(2);
                            }
                        }
                        if (Input.GetKeyDown(settings.keys[36]) || Input.GetKeyDown(settings.keys[37]) || H_input.Gamepad_Down[settings.gamepadMap[4]])
                        {
                            if (Artefact_ICON[3].gameObject.activeSelf && Artefact_ICON[3].interactable)
                            {
                                DownArtefacet(3);
                            }
                        }
                    }
                }
            }
            else
            {
                // Under a blocking window the turn input eases back to 0.
                Rot_STOP();
            }

            if (Auto_camera.FirstPerson) { T_Core.MyShip.Wheel.localRotation = Quaternion.Euler(0, -Roter, 0); }

            // Turn sounds play once when the turn input passes 0.95 to one side, and again only
            // after a hard turn to the other side.
            if (T_Core.MyShip.Ship_RotationChange > 0.95f && !RightSound)
            {
                RightSound = true;
                LeftSound = false;
                H_Sound_Music.PlayClipAt(ManeurRight, T_Core.MyShip.transform.position, 0.6f, 1.2f, 7);
            }
            if (T_Core.MyShip.Ship_RotationChange < -0.95f && !LeftSound)
            {
                LeftSound = true;
                RightSound = false;
                H_Sound_Music.PlayClipAt(ManeurLeft, T_Core.MyShip.transform.position, 0.6f, 1.2f, 7);
            }

            if (zoom)
            {
                if (H_input.Click[0] || Input.GetKeyDown(settings.keys[20]) || Input.GetKeyDown(settings.keys[21]))
                {
                    // A click or the zoom key leaves zoom unless the ten-frame block from opening
                    // is still running or a list, chat, menu or settings window is open.
                    if (BlockUnzoomOneFrame == 0 && !H_Network.singletone.MAIN_List.activeInHierarchy && !H_Network.singletone.NewChatInput.gameObject.activeSelf && !H_Menu.singletone.Menu.activeSelf && !settingsWindows.activeSelf)
                    {
                        SetZoom(false);
                    }
                }
            }
            if (BlockUnzoomOneFrame > 0) { BlockUnzoomOneFrame--; }

            // Artefact power bar = stored power / maximum, skipped when the maximum is 0 or no
            // artefact is active.
            if (ConfigPanel.__ArtefMagicMax != 0 && ConfigPanel.ActiveArtefacts != -1) { ArtefactPower.value = (float)SavesManager.Profile.currentArtefactPower / ConfigPanel.__ArtefMagicMax; }

            // Seconds until each side is loaded (full reload time minus elapsed), clamped to
            // 0..100.
            float ReloadFullL = Mathf.Clamp(ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) - T_Core.MyShip.AUTO_reload_left, 0f, 100f);
            float ReloadFullR = Mathf.Clamp(ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f) - T_Core.MyShip.AUTO_reload_right, 0f, 100f);

            // With no ammunition the side shows "!" and an empty ring. When loaded it shows the
            // accuracy a shot would have now: ShootPrecission_z × the aiming factor from
            // Manual_Shoot, as a whole percent, left blank before any aiming time.
            if (ReloadFullL == 0 || SelectedAmunition == null)
            {
                if (SelectedAmunition == null)
                {
                    NEW_UI_aditional.singletne.ReloadTimeL.text = "!";
                    NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0;
                }
                else
                {
                    float fr9 = T_Core.MyShip.ShootPrecission_z;
                    float ReloadAhead = fr9 * (0.3f + 0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_LEFT);

                    if (T_Core.MyShip.PrecissionTime_LEFT > 0) { NEW_UI_aditional.singletne.ReloadTimeL.text = Mathf.RoundToInt(ReloadAhead) + "%"; }
                    else
                    { NEW_UI_aditional.singletne.ReloadTimeL.text = string.Empty; }
                    NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0.5f;
                }
            }
            else
            {
                if (ReloadFullL <= 1) { NEW_UI_aditional.singletne.ReloadTimeL.text = ReloadFullL.ToString("0.0") + " " + H_Localization.GetTextLang("sec"); }
                else { NEW_UI_aditional.singletne.ReloadTimeL.text = ReloadFullL.ToString("0") + " " + H_Localization.GetTextLang("sec"); }
                // While reloading, the ring fills from 0 to 0.5. With a full time of 18.2 s and
                // 9.1 s left: 0.5 - 9.1 / 18.2 × 0.5 = 0.25.
                NEW_UI_aditional.singletne.ReloadTimeL_img.fillAmount = 0.5f - 1f / (ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f)) * ReloadFullL * 0.5f;
            }

            if (ReloadFullR == 0 || SelectedAmunition == null)
            {
                if (SelectedAmunition == null)
                {
                    NEW_UI_aditional.singletne.ReloadTimeR.text = "!";
                    NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0;
                }
                else
                {
                    float fr9 = T_Core.MyShip.ShootPrecission_z;
                    float ReloadAhead = fr9 * (0.3f + 0.7f / PrecissionShootTime * T_Core.MyShip.PrecissionTime_RIGHT);

                    if (T_Core.MyShip.PrecissionTime_RIGHT > 0) { NEW_UI_aditional.singletne.ReloadTimeR.text = Mathf.RoundToInt(ReloadAhead) + "%"; }
                    else
                    { NEW_UI_aditional.singletne.ReloadTimeR.text = string.Empty; }
                    NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0.5f;
                }

            }
            else
            {
                if (ReloadFullR <= 1) { NEW_UI_aditional.singletne.ReloadTimeR.text = ReloadFullR.ToString("0.0") + " " + H_Localization.GetTextLang("sec"); }
                else { NEW_UI_aditional.singletne.ReloadTimeR.text = ReloadFullR.ToString("0") + " " + H_Localization.GetTextLang("sec"); }
                NEW_UI_aditional.singletne.ReloadTimeR_img.fillAmount = 0.5f - 1f / (ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f)) * ReloadFullR * 0.5f;
            }

            #region CINEMATIC CAMERA
            if (cinematic_culldown > 0) { cinematic_culldown -= Time.deltaTime; }
            if (cinematic > 0)
            {
                cinematic -= Time.deltaTime;
                // The special camera angle starts following its object once less than 1.95 s of
                // the 3-second shot remain, and only if an object is set.
                H_camera.CurCamera.Rot_As_Fallow_Active = cinematic < (3 - 1.05f) && H_camera.CurCamera.Rot_As_Fallow_object != null;

                if (cinematic <= 0)
                {
                    Auto_camera.OffRakurs();
                }
            }
            #endregion

            // timer01 goes back to 0 each time it passes 0.1 s, and the boarding check below runs
            // only on frames where it is 0.
            timer01 += Time.deltaTime;
            if (timer01 > 0.1f) { timer01 = 0; }
            timer05 += Time.deltaTime;
            if (timer05 > 0.5f)
            {

                timer05 = 0;

                // Every half second: the enemy within 400 becomes EnemyInAGR, and when there is
                // one the journal closes and the target panel's hull bars refresh. Then the
                // nearest within 1800 becomes EnemyInVISION.
                T_Core.MyShip.FindNearesShip(true, 400, false, true);
                EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
                if (EnemyInAGR != null)
                {
                    bool journalOpened = NEW_UI_aditional.singletne.UI_Journal.activeSelf;
                    if (journalOpened)
                    {
                        Journal.singletone.Close_Journal();
                    }

                    for (int i = 0; i < CamAlignHP.Length; i++)
                    {
                        if (CamShipLink[i] != null)
                            CamAlignHP[i].fillAmount = (float)CamShipLink[i].case_HP.Get() / (float)CamShipLink[i].Max_HP_case.Get();
                    }

                }
                T_Core.MyShip.FindNearesShip(false, 1800, false, true);
                EnemyInVISION = T_Core.MyShip.NearestEnemyShip;

                // This last 400-unit search leaves NearestEnemyShip as the ship the boarding check
                // uses until the next half-second scan.
                T_Core.MyShip.FindNearesShip(false, 400, false, true);
                if (!TUT.TUT_enabled)
                {
                    // Outside the tutorial, an AI ship beyond 1900 units is destroyed unless some
                    // map ship, converted to world coordinates, is within 1800 of it.
                    GameObject farShip = T_Core.MyShip.FindFarShip(1900);
                    if (farShip != null)
                    {
                        if (farShip.GetComponent<Ship>().is_AI)
                        {
                            bool AppearanceFixOn = false;
                            for (int j = 0; j < Ship.MapShipsArray.Length; j++)
                            {
                                float distance = H_math.FindDistance2D_opt(new Vector2(Ship.MapShipsArray[j].transform.position.x * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET.x, Ship.MapShipsArray[j].transform.position.z * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET.z), new Vector2(farShip.transform.position.x, farShip.transform.position.z));
                                if (distance < 1800) { AppearanceFixOn = true; }
                            }
                            if (!AppearanceFixOn) { Destroy(farShip); }
                        }
                    }
                }
            }

            if (timer01 == 0)
            {
                if (T_Core.MyShip.UnderAbordage == null)
                {
                    float Abordage1 = 10000;
                    float Abordage2 = 10000;
                    // Boarding distance is the squared distance between the enemy and the player's
                    // boarding areas. Enemy ships that are defeated, already boarded, under
                    // boarding or named by a multiplayer player are excluded.
                    if (T_Core.MyShip.NearestEnemyShip != null && (!T_Core.MyShip.DEFEATED) && (!T_Core.MyShip.NearestEnemyShip.DEFEATED) && !T_Core.MyShip.NearestEnemyShip.BoardedOnce && T_Core.MyShip.NearestEnemyShip.MultiplayerName.Length <= 1 && T_Core.MyShip.NearestEnemyShip.UnderAbordage == null)
                    {
                        if (T_Core.MyShip.BoardingArea1.activeSelf || T_Core.MyShip.BoardingArea2.activeSelf)
                        {
                            Abordage1 = (T_Core.MyShip.NearestEnemyShip.transform.position - T_Core.MyShip.BoardingArea1.transform.position).sqrMagnitude;
                            Abordage2 = (T_Core.MyShip.NearestEnemyShip.transform.position - T_Core.MyShip.BoardingArea2.transform.position).sqrMagnitude;
                        }
                    }
                    // An enemy already boarded once is marked defeated on the next check while the
                    // player's hull holds.
                    if (T_Core.MyShip.NearestEnemyShip != null && T_Core.MyShip.case_HP.Get() > 0 && T_Core.MyShip.NearestEnemyShip.BoardedOnce && !T_Core.MyShip.NearestEnemyShip.DEFEATED)
                    {
                        T_Core.MyShip.NearestEnemyShip.DEFEATED = true;
                    }

                    // When the enemy's own boarding areas are active, their squared distance to
                    // the player's ship replaces the values above. This needs the player to have
                    // crew and hull left and not be defeated.
                    if (T_Core.MyShip.NearestEnemyShip != null && T_Core.MyShip.team_HP.Get() > 0 && T_Core.MyShip.case_HP.Get() > 0 && !T_Core.MyShip.DEFEATED && !T_Core.MyShip.NearestEnemyShip.DEFEATED && T_Core.MyShip.NearestEnemyShip.UnderAbordage == null && !T_Core.MyShip.NearestEnemyShip.BoardedOnce)
                    {
                        if ((T_Core.MyShip.NearestEnemyShip.BoardingArea1 != null && T_Core.MyShip.NearestEnemyShip.BoardingArea1.activeSelf) || (T_Core.MyShip.NearestEnemyShip.BoardingArea2 != null && T_Core.MyShip.NearestEnemyShip.BoardingArea2.activeSelf))
                        {
                            Abordage1 = (T_Core.MyShip.NearestEnemyShip.BoardingArea1.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                            Abordage2 = (T_Core.MyShip.NearestEnemyShip.BoardingArea2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                        }
                    }

                    // A squared distance below 0.3 (about 0.55 units) starts boarding. Both ships
                    // point to each other, the enemy is marked boarded and last hit by the player,
                    // and Explore.InitBoarding runs behind the black screen.
                    if (Abordage1 < 0.3f || Abordage2 < 0.3f)
                    {
                        T_Core.MyShip.UnderAbordage = T_Core.MyShip.NearestEnemyShip;
                        T_Core.MyShip.NearestEnemyShip.UnderAbordage = T_Core.MyShip;
                        T_Core.MyShip.UnderAbordage.lastHitedBy = T_Core.MyShip;
                        T_Core.MyShip.NearestEnemyShip.BoardedOnce = true;
                        H_Core.H_delegate d1 = delegate
                        {
                            Explore.Singletone.InitBoarding();
                        };
                        H_blackScreen.CallBlackScreen(d1);
                    }
                }
            }
        }

        OncePerHalSec -= Time.deltaTime;
        if (OncePerHalSec < 0) { OncePerHalSec = 0.5f; }
        // Queued event ships spawn one per half second while init_count is not -1 and below the
        // last index. The count goes down even in tournament mode, where spawning is skipped.
        if (Events.init_count != -1 && OncePerHalSec == 0.5f)
        {
            if (Events.Singletone.init_param.Length - 1 > Events.init_count)
            {
                if (!H_Network.TournamentMode)
                {
                    T_Core.MySelf.InitShipAsPlayer(Events.Singletone.init_param[Events.init_count], 0, Events.Singletone.init_frac[Events.init_count], Events.Singletone.init_coord[Events.init_count].x, Events.Singletone.init_coord[Events.init_count].y, Events.Singletone.init_angle[Events.init_count], false, true, 0.7f, Events.Singletone.init_as_quest[Events.init_count], Events.Singletone.init_as_questChangeTeam[Events.init_count], Events.Singletone.init_initial_frac[Events.init_count], Events.Singletone.init_loot[Events.init_count]);
                    T_Core.LastSpounedShip.InitedFromHere = Events.Singletone.initEventThis;
                }
                Events.init_count--;
            }

        }

        if (!NewGlobalMap.MapShowed)
        {
            // The ship's open-world grid cell. Moving into a new cell reloads the open world
            // around the ship.
            int X = NewGlobalMap.WrldToGridX((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD);
            int Y = NewGlobalMap.WrldToGridY((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD);
            
            if (PrevOWcrdX == -7777)
            {
                PrevOWcrdX = X;
            }
            if (PrevOWcrdY == -7777)
            {
                PrevOWcrdY = Y;
            }
            if (PrevOWcrdX != X || PrevOWcrdY != Y)
            {
                PrevOWcrdX = X;
                PrevOWcrdY = Y;
                NewGlobalMap.singletone.OpenWorld(false, true);
            }
            // Day time moves forward 0.019 per second; the second argument is true only when no
            // enemy is within 1800 units.
            if (H_Core.Main_Gameplay) { NewGlobalMap.DayProcAdd(0.019f * Time.deltaTime, EnemyInVISION == null); }

            // The waypoint index goes forward every frame and wraps from the last slot to 0, then
            // at once to 1, so slot 0 is never written here. A waypoint is placed only after the
            // ship moves more than √95 ≈ 9.75 units since the last one, together with the map
            // marker, distance statistic and fog-of-war update.
            if (NewGlobalMap.WriteFromOpenWorld >= NewGlobalMap.singletone.WayPoints.Length - 1) { NewGlobalMap.WriteFromOpenWorld = 0; }
            if (NewGlobalMap.WriteFromOpenWorld < NewGlobalMap.singletone.WayPoints.Length - 1)
            {
                NewGlobalMap.WriteFromOpenWorld++;
                if ((T_Core.MyShip.transform.position - NewGlobalMap.OpenWrldLastCrd).sqrMagnitude > 95f)
                {
                    Vector3 Targ = (T_Core.MyShip.transform.position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD;
                    Targ.y = 0;
                    NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = Targ;
                    NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].gameObject.SetActive(true);
                    NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].sprite = NewGlobalMap.singletone.PassedPointWay;
                    NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].transform.localRotation = Quaternion.Euler(0, 0, -T_Core.MyShip.Ship_RotationCurr360 + 90);
                    NewGlobalMap.singletone.WayPoints[NewGlobalMap.WriteFromOpenWorld].transform.position = new Vector3((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD, 0, (T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD);
                    SavesManager.Statictics.distancePassed += 1;
                    SimpleFogOfWar.FogOfWarSystem.Instance.ExternalUpdate((T_Core.MyShip.transform.position + NewGlobalMap.OFFSET) / NewGlobalMap.SCALE_COORD);
                    NewGlobalMap.OpenWrldLastCrd = T_Core.MyShip.transform.position;
                }
            }
        }
    }
}
