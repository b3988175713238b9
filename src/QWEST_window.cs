/*
 * Builds and runs a town quest window: CallWindow checks tournament and town state, then fills the
 * faction text, reputation band, perk buttons and one button per quest slot from the fraction's
 * reputation and from enabled entries in Events.Singletone.NewEventsList. In the own-town case it
 * hands off to LoadOurTown, which gates slots by town level instead. Run_QWEST starts the picked
 * quest by enabling its event and sets CallWindow as the result dialog's accept action, so the
 * window is rebuilt afterwards. CALL_SPEC runs the faction perks, each behind a reward-video
 * check. The fraction field is set by CallWindow and read by Run_QWEST and OnLanguageChanged, and
 * InitForFreeVersion must run before CallWindow because CallWindow uses the ad timer it creates.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QWEST_window : MonoBehaviour
{
    /// <summary>
    /// Wide size used by LoadOurTown for the own-town specialization text; OnDisable puts back the
    /// small size and start position below.
    /// </summary>
    private static readonly Vector2 fracTextBigSize = new Vector2(1600, 270);
    private static readonly Vector2 fracTextSmallSize = new Vector2(700, 270);
    private static readonly Vector3 fracTextStartPos = new Vector3(-243.4f, 67.4f, 0f);
    
    public static QWEST_window singletone;
    public GameObject MyWindow;
    public Text Frac_describe, Frac_specialization;
    public Image FlagOnTop;
    public Text ReputatoionText, ReputatoionPoints;
    public Slider ReputatoionBar;
    /// <summary>
    /// qwests_titles, qwests_buttons and qwests_available are parallel per-slot arrays: CallWindow
    /// loops over qwests_titles.Length and indexes the other two with the same i, so neither may be
    /// shorter.
    /// </summary>
    public Text[] qwests_titles;//Заголовки
    public Button[] qwests_buttons;//Кнопки для выбора
    public Text[] qwests_available;//Статусы доступности
    public RectTransform Fraction_spec_panel;
    /// <summary>
    /// Indexed by fraction number for i up to SavesManager.Fractions.count - 1 in CallWindow, so
    /// the array must be at least that long; null entries are skipped.
    /// </summary>
    public GameObject[] Fraction_spec_button; // "Perk" button per fraction
    public GameObject OrdenDLC;
    /// <summary>
    /// FRAC_reputation_FLAG and FRAC_reputation_Shadow are shown on the faction path of CallWindow
    /// and hidden by LoadOurTown.
    /// </summary>
    [SerializeField] GameObject FRAC_reputation_FLAG;
    [SerializeField] GameObject FRAC_reputation_Shadow;
    [SerializeField] Sprite fraction_spec_button_mobile_img;
    [SerializeField] private HelpContentData HelpData;
    /// <summary>
    /// Instantiated at most once, by InitForFreeVersion, into Fraction_spec_panel.
    /// </summary>
    [SerializeField] AdvertisingTimer adTimerPrefab;

    /// <summary>
    /// Null until InitForFreeVersion runs; CallWindow sets its active state without a null check.
    /// </summary>
    public AdvertisingTimer FactionPerkAdTimer { get; private set; }
    /// <summary>
    /// False until Update first sees quests unlocked and forces one CallWindow. Once true, a
    /// CallWindow call while the window is already open goes back instead of rebuilding.
    /// </summary>
    private bool refreshQuests;

    public Slider Artef_energy;
    public Text Bank_output;

    /// <summary>
    /// -1 until CallWindow copies Events.InTownFortFraction; OnLanguageChanged returns early while
    /// it is negative.
    /// </summary>
    private int fraction = -1;

	/// <summary>
	/// Creates the perk ad timer only when none exists. Unity's object bool test is false for a
	/// destroyed object too, so a destroyed timer is recreated on the next call.
	/// </summary>
	public void InitForFreeVersion()
	{
		if (!FactionPerkAdTimer)
		{
            FactionPerkAdTimer = Instantiate(adTimerPrefab);
            // worldPositionStays false keeps the prefab's local layout under the panel, and the
            // timer is then drawn at double scale.
            FactionPerkAdTimer.transform.SetParent(Fraction_spec_panel, false);
            FactionPerkAdTimer.transform.localScale = new Vector2(2, 2);
        }
	}

	/// <summary>
	/// Number is a zero-based slot. Slot 0 may always start; any higher slot, while quests are
	/// locked, offers the shop and returns. The event ID is
	/// "Frac_&lt;fraction&gt;_&lt;Number+1&gt;", e.g. fraction 2, Number 0 gives "Frac_2_1". On map
	/// 3 it is prefixed to "DLCFrac_2_1".
	/// </summary>
	public void Run_QWEST(int Number)
    {
        if (!Purchaser.Instance.IsQuestsUnlocked() && Number > 0)
        {
            H_Message.ShowMessage(
                "unlock_quests", 
                "yes", 
                "no", 
                ShopDialogNew.ActivateShopAccepted,
                null);

            Analytics.singletone.EventShopGoTO();
            // Reopens the quest window under CallWindow's own rules once the shop prompt is shown.
            CallWindow();
            return;
        }

        string Eventname = "Frac_" + fraction.ToString() + "_" + (Number+1).ToString();
        if(SavesManager.Profile.map.currentMapNumber == 3) { Eventname = "DLC" + Eventname; }
        // Checked last, so inside the own town it overrides both forms above with
        // "DLC_Town_Quest_<Number+1>".
        if (OurTownScript.Singleton.InOurTown()) { Eventname = "DLC_Town_Quest_" + (Number + 1).ToString(); }

        bool found = false;
        // Linear scan; only the first event whose ID matches is started.
        for (int i = 0; i < Events.Singletone.NewEventsList.Count; i++)
        {
            if(Events.Singletone.NewEventsList[i].ID == Eventname)
            {
                // The window is hidden before the event starts. The pirate scene and NPC camera
                // are switched on only when PirateAnimation.singletone exists.
                MyWindow.SetActive(false);
                if(PirateAnimation.singletone != null)
                {
                    PirateAnimation.singletone.gameObject.SetActive(true);
                    H_camera.ChangeCamera("CameraNPC");
                }
                
                // ENABLE = 1 is what CallWindow later reads as "Taken"; EXE and debug_EXE are
                // reset to 0 before the event point is enabled.
                Events.Singletone.NewEventsList[i].ENABLE.Set(1);
                Events.Singletone.NewEventsList[i].EXE.Set(0);
                Events.Singletone.NewEventsList[i].debug_EXE = 0;

                // When the event result is accepted, CallWindow runs again, so the slot states are
                // rebuilt from the changed event list.
                M_Event_ResultWin.singletone.OnAcceptAction = CallWindow;
                Events.Singletone.NEW_DisablingEnablingEventsPoint(Events.Singletone.NewEventsList[i], false, true);
                found = true;
                break;
            }
        }
        if (found)
        {
            // The slot is locked and relabeled right away, so it cannot be taken twice before the
            // next rebuild, and then the available-quest count is recomputed.
            qwests_buttons[Number].interactable = false;
            qwests_available[Number].text = H_Localization.GetTextLang("Taken");
            ConfigPanel.Singleton.CountAvailableQwests();
        }
        else
        {
            // An ID with no matching event only produces this message, carrying the ID that was
            // looked up.
            H_Message.ShowMessage("No such qwest in events list:\n" + Eventname, "ok");
        }
    }

    /// <summary>
    /// Every call first asks Advertising whether the reward video for this perk code was seen and
    /// returns if not. The codes are listed inline; 4 and any other unlisted value do nothing past
    /// the check.
    /// </summary>
    public void CALL_SPEC(int func
                          /*0 - fraction repair
                           1 - xp 4 team
                           2 - maximum artefact power
                           3 - fraction toggle team
                           5 - put 1000 in deposit
                           55 - take 1000 from deposit
                           6 - free ammo pack up to 30
                           7 - increase reputation with a random fraction
                           8 - heal wounded team
                           */ )
    {
        SaveDataProfile profile = SavesManager.Profile;
        
        // This check is passed the perk code, so it is made per perk.
        if (!Advertising.singleton.IfRewardVideoSeen(Advertising.RewardType.Perk, func))
        {
            return;
        }

		// Perk 0 raises hull and sail HP to 70% of their maximum, rounded; values already at or
		// above that stay as they are. E.g. max 300 and current 100 gives 210.
		if (func == 0)
        {
            if (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() * 0.7f)
            {
                T_Core.MyShip.case_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.7f));
            }
            if (T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.7f)
            {
                T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.7f));
            }

            // Writes the new values back into the profile slots at CaseIndex-1, then recalculates
            // ship parameters and the repair progress bar.
            SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex-1] = T_Core.MyShip.case_HP;
            SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex-1] = T_Core.MyShip.parus_HP;
            ConfigPanel.CalculateShipParametrs(true,true);
            Services_Repair.singletone.ProgerssbarChanging();

			// Free pirate ammo is counted in slot 0 plus the town event's save slot, and the
			// difference to 200 is added to slot 0. E.g. 150 held gives +50; exactly 200 adds
			// nothing.
			int ammoCount = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, 0);
			ammoCount += SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, Events.Town_Event.SaveIndex);

			int PackSize = 200 - ammoCount;

            if (PackSize != 0)
            {
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_pirates), 5f, false, "+" + PackSize.ToString() + " ");
                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, PackSize, 0);
            }
        }
        else if (func == 1)
        {
            // Perk 1 sums ranks 2 to 5 across the A, C and P lines into team_xp.
            int team_xp=0;
            int tX = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
            int tY = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
            int tZ = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
            int tR = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
            int cX = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
            int cY = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
            int cZ = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
            int cR = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);
            int pX = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
            int pY = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
            int pZ = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
            int pR = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);

            team_xp = tX + tY + tZ + tR + cX + cY + cZ + cR + pX + pY + pZ + pR;
            
            // At least 12 points must exist, while the spend below is 9.
            if (team_xp < 4 * 3)
            {
                H_Message.ShowMessage("no_xp_team", "ok");
            }
            else
            {
                // Spends 9 points from the highest rank down: rank 5 of A, then C, then P, then
                // rank 4, and so on down to rank 2. Each step takes at most what is still owed.
                // E.g. A5 = 4, P5 = 2 and A4 = 10 gives 4 from A5 (5 left), 2 from P5 (3 left) and
                // 3 from A4 (0 left), so xpGot5 = 6 and xpGot4 = 3.
                int xpGot2 = 0, xpGot3 = 0, xpGot4 = 0, xpGot5 = 0;
                int XPcost = 3 * 3;
                #region UPGRADE TEAM XP LEVEL CALC

                if (tR != 0 && XPcost != 0)
                {
                    // Caps the take at the remaining cost, so XPcost never goes below zero.
                    if (tR > XPcost) { tR = XPcost; }
                    xpGot5 += tR;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, tR, 0);
                    XPcost -= tR;
                }
                if (cR != 0 && XPcost != 0)
                {
                    if (cR > XPcost) { cR = XPcost; }
                    xpGot5 += cR;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, cR, 0);
                    XPcost -= cR;
                }
                if (pR != 0 && XPcost != 0)
                {
                    if (pR > XPcost) { pR = XPcost; }
                    xpGot5 += pR;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, pR, 0);
                    XPcost -= pR;
                }

                if (tZ != 0 && XPcost != 0)
                {
                    if (tZ > XPcost) { tZ = XPcost; }
                    xpGot4 += tZ;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, tZ, 0);
                    XPcost -= tZ;
                }
                if (cZ != 0 && XPcost != 0)
                {
                    if (cZ > XPcost) { cZ = XPcost; }
                    xpGot4 += cZ;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, cZ, 0);
                    XPcost -= cZ;
                }
                if (pZ != 0 && XPcost != 0)
                {
                    if (pZ > XPcost) { pZ = XPcost; }
                    xpGot4 += pZ;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, pZ, 0);
                    XPcost -= pZ;
                }

                if (tY != 0 && XPcost != 0)
                {
                    if (tY > XPcost) { tY = XPcost; }
                    xpGot3 += tY;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, tY, 0);
                    XPcost -= tY;
                }
                if (cY != 0 && XPcost != 0)
                {
                    if (cY > XPcost) { cY = XPcost; }
                    xpGot3 += cY;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, cY, 0);
                    XPcost -= cY;
                }
                if (pY != 0 && XPcost != 0)
                {
                    if (pY > XPcost) { pY = XPcost; }
                    xpGot3 += pY;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, pY, 0);
                    XPcost -= pY;
                }
                if (tX != 0 && XPcost != 0)
                {
                    if (tX > XPcost) { tX = XPcost; }
                    xpGot2 += tX;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, tX, 0);
                    XPcost -= tX;
                }
                if (cX != 0 && XPcost != 0)
                {
                    if (cX > XPcost) { cX = XPcost; }
                    xpGot2 += cX;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, cX, 0);
                    XPcost -= cX;
                }
                if (pX != 0 && XPcost != 0)
                {
                    if (pX > XPcost) { pX = XPcost; }
                    xpGot2 += pX;
                    profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, pX, 0);
                    XPcost -= pX;
                }

                #endregion

                // One notification per rank tier shows the total removed from that tier, always
                // with the A-line icon of that rank.
                if (xpGot2 > 0)
                {
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + xpGot2.ToString(), false, true, false);
                }
                if (xpGot3 > 0)
                {
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + xpGot3.ToString(), false, true, false);
                }
                if (xpGot4 > 0)
                {
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + xpGot4.ToString(), false, true, false);
                }
                if (xpGot5 > 0)
                {
                    H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + xpGot5.ToString(), false, true, false);
                }

                // Unity's int Range excludes the upper bound, so this draws 1 to 99, and 10 of
                // those 99 values give a find.
                if (UnityEngine.Random.Range(1,100) <= 10)
                {
                    H_Message.ShowMessage("found_something", "ok");

                    Tovar artef = null;
                    while (true)
                    {
                        // Indexes run from 0 to Count-2 because of the exclusive bound. The loop
                        // keeps drawing until it hits an entry of type Artefact and has no other
                        // exit, so such an entry must exist in that range.
                        int randArtef = UnityEngine.Random.Range(0, ConfigPanel.Singleton.TowarListLoad.Tovars.Count - 1);
                        Tovar testArtef = ConfigPanel.Singleton.TowarListLoad.Tovars[randArtef];
                        if (testArtef._Type == AWE_global.SlotType.Artefact)
                        {
                            artef = testArtef;
                            break;
                        }
                    }

                    if (artef != null)
                    {
                        // One found artefact is added to slot 0 and announced with its icon.
                        profile.AddTovarUNIVERSAL(artef._SysIndex, 1, 0);

                        H_Notify.AddNotify(artef.spriteIcon, 7f, false, "+1");
                    }
                }
                else
                {
                    H_Message.ShowMessage("nothing_found", "ok");
                }
            }
        }
        else if (func == 2)
        {
            // Perk 2 sets artefact power to ConfigPanel.__ArtefMagicMax and the slider to full,
            // then re-checks whether the artefact can be used.
            SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax; Artef_energy.value = 1f;
            NewControlling.singletone.CheckArtefactEnabing();
        }
        else if (func == 3)
        {
            // Perk 3 turns ranks 1 and 2 of each line into rank 3 of the same line, and
            // changeCount sums how many moved. E.g. A1 = 2 and A2 = 3 gives A3 +5 and a "+5"
            // notice.
            int changeCount = 0;
            int countTYPE = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
            if (countTYPE > 0)
            {
                changeCount += countTYPE;
                profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, countTYPE, 0);
                profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, countTYPE, 0, false, true);
            }
            countTYPE = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
            if (countTYPE > 0)
            {
                changeCount += countTYPE;
                profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, countTYPE, 0);
                profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, countTYPE, 0, false, true);
            }

            countTYPE = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
            if (countTYPE > 0)
            {
                changeCount += countTYPE;
                profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, countTYPE, 0);
                profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, countTYPE, 0, false, true);
            }
            countTYPE = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
            if (countTYPE > 0)
            {
                changeCount += countTYPE;
                profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, countTYPE, 0);
                profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, countTYPE, 0, false, true);
            }

            countTYPE = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);
            if (countTYPE > 0)
            {
                changeCount += countTYPE;
                profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, countTYPE, 0);
                profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, countTYPE, 0, false, true);
            }
            countTYPE = profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
            if (countTYPE > 0)
            {
                changeCount += countTYPE;
                profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, countTYPE, 0);
                profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, countTYPE, 0, false, true);
            }

            // When nothing was converted, only a message is shown and the team view is not
            // refreshed.
            if (changeCount == 0)
            {
                H_Message.ShowMessage("no_slabak", "ok");
            }
            else
            {
                H_Notify.AddNotify(Team_managment_new.singletone.team_case[2].sprite, 3f, false, "+" + changeCount.ToString());
                Team_managment_new.singletone.Refresh();
            }
        }
        else if (func == 5)
        {
            // Perk 5 deposits up to 1000 of the piastres held, capped so the deposit stays at most
            // 15000. E.g. 800 held with 14500 deposited: 14500 + 800 is over the cap, so 500
            // moves.
            int needs = (int)SavesManager.Profile.piastresAmount;
            if (needs > 1000) { needs = 1000; }
            if ((int)(SavesManager.Profile.depositAmount + needs) > 15000)
            {
                needs = (int)((int_z)15000 - SavesManager.Profile.depositAmount);
            }

            // A zero amount leaves piastres, the deposit and the bank text as they were.
            if (needs != 0)
            {
                SavesManager.Profile.ChangePiastres(-needs);
                SavesManager.Profile.depositAmount += needs;
                Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
            }
        }
        else if (func == 55)
        {
            // Perk 55 withdraws the smaller of the deposit and 1000. E.g. 600 deposited gives all
            // 600 back.
            int take = (int)SavesManager.Profile.depositAmount;
            if (take > 1000) { take = 1000; }
            SavesManager.Profile.ChangePiastres(take);
            SavesManager.Profile.depositAmount -= take;
            Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();
        }
        else if(func == 6)
        {
			// Perk 6 counts free dominion ammo in slot 0 plus the town event slot and tops slot 0
			// up so the total reaches 30, only when the total is below that. E.g. 12 held gives
			// +18.
			int ammoCount = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, 0);
			ammoCount += SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, Events.Town_Event.SaveIndex);

			int PackSize = 30 - ammoCount;

            if (PackSize > 0)
            {
                H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.Free_ammo_dominion), 5f, false, "+" + PackSize.ToString() + " ");
                SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.Free_ammo_dominion._SysIndex, PackSize, 0);
            }
        }
        else if (func == 7)
        {
            // Perk 7 draws a random fraction other than 1, 7 and 9 whose reputation is below 950.
            // After each failed draw it scans for any such fraction and gives up with -1 if none
            // exists, so the loop cannot spin on an empty pool.
            int randomFrac = -1;
            while (true)
            {
                randomFrac = UnityEngine.Random.Range(0, SavesManager.Fractions.count);
                if (randomFrac != 1 && randomFrac != 7 && randomFrac != 9)
                {
                    if (SavesManager.Fractions.fractionToPlayer[randomFrac].Get() < 950)
                    {
                        break;
                    }
                }

                bool cantFind = true;
				for(int i = 0; i < SavesManager.Fractions.count; i++)
				{
					if (i != 1 && i != 7 && i != 9)
					{
						if (SavesManager.Fractions.fractionToPlayer[i].Get() < 950)
						{
                            cantFind = false;
                            break;
						}
					}
				}
                if (cantFind)
                {
                    randomFrac = -1;
                    break;
                }
            }
            // Charges 500 piastres, raises the drawn fraction by 15 to 74 (exclusive int bound)
            // and lowers fraction 7 by 5, but only when IsEnoughPiastres passes.
            if (randomFrac != -1)
            {
                if (profile.IsEnoughPiastres(500, true))
                {
                    profile.fractions.ChangeFrac2Player(randomFrac, UnityEngine.Random.Range(15, 75));
                    profile.fractions.ChangeFrac2Player(7, -5);
                    profile.ChangePiastres(-500, true, false);
                }
            }
        }
        else if (func == 8)
        {
            // Perk 8 goes through wound levels 1 to 5 and moves all wounded of a level into the
            // same level of one line; wundCount counts the levels converted, not the crew.
            int wundCount = 0;
            #region USE
            for (int level = 1; level <= 5; level++)
            {
                int count = 0;
                int SysIndex = -1;
                if (level == 1)
                {
                    SysIndex = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                }
                else if (level == 2)
                {
                    SysIndex = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                }
                else if (level == 3)
                {
                    SysIndex = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                }
                else if (level == 4)
                {
                    SysIndex = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                }
                else if (level == 5)
                {
                    SysIndex = TowarListLoad.TEAM_rank_Wund5._SysIndex;
                }

                if (SysIndex != -1) { count = profile.GetTowarCountUNIVERSAL(SysIndex, 0); }
                if (count != 0)
                {
                    Tovar Exchanger = null;
                    bool type1 = true, type2 = false, type3 = false;
                    // min becomes the lower of Efective_Parus and Efective_Case among values in
                    // [0.01, 1000). A boarding crew count of 1 to 4 then forces min to 70,
                    // overriding both.
                    float min = 1000f;
                    int ABORTdoners = profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);

                    if (ConfigPanel.Efective_Parus < min && ConfigPanel.Efective_Parus >= 0.01f) { min = ConfigPanel.Efective_Parus; }
                    if (ConfigPanel.Efective_Case < min && ConfigPanel.Efective_Case >= 0.01f) { min = ConfigPanel.Efective_Case; }
                    if (ABORTdoners < 5 && ABORTdoners >= 1) { min = 70f; }

                    // Sail matching min picks the P line, case matching min picks the C line, and
                    // min of 70 picks the A line. If none match, the default type1 keeps the C
                    // line. E.g. sail 0.4, case 0.6 and 10 boarders gives P, while 3 boarders
                    // gives A.
                    if (ConfigPanel.Efective_Parus == min) { type3 = true; type1 = false; type2 = false; }
                    else if (ConfigPanel.Efective_Case == min) { type3 = false; type1 = true; type2 = false; }
                    else if (min == 70f) { type3 = false; type1 = false; type2 = true; }

                    if (type2)
                    {
                        if (level == 1) { Exchanger = TowarListLoad.TEAM_rank_A1; }
                        if (level == 2) { Exchanger = TowarListLoad.TEAM_rank_A2; }
                        if (level == 3) { Exchanger = TowarListLoad.TEAM_rank_A3; }
                        if (level == 4) { Exchanger = TowarListLoad.TEAM_rank_A4; }
                        if (level == 5) { Exchanger = TowarListLoad.TEAM_rank_A5; }
                    }
                    if (type3)
                    {
                        if (level == 1) { Exchanger = TowarListLoad.TEAM_rank_P1; }
                        if (level == 2) { Exchanger = TowarListLoad.TEAM_rank_P2; }
                        if (level == 3) { Exchanger = TowarListLoad.TEAM_rank_P3; }
                        if (level == 4) { Exchanger = TowarListLoad.TEAM_rank_P4; }
                        if (level == 5) { Exchanger = TowarListLoad.TEAM_rank_P5; }
                    }
                    if (type1)
                    {
                        if (level == 1) { Exchanger = TowarListLoad.TEAM_rank_C1; }
                        if (level == 2) { Exchanger = TowarListLoad.TEAM_rank_C2; }
                        if (level == 3) { Exchanger = TowarListLoad.TEAM_rank_C3; }
                        if (level == 4) { Exchanger = TowarListLoad.TEAM_rank_C4; }
                        if (level == 5) { Exchanger = TowarListLoad.TEAM_rank_C5; }
                    }

                    if (Exchanger != null)
                    {
                        wundCount++;
                        // The chosen rank gets count added before the same count is removed from
                        // the wound item, and the notice shows the count healed.
                        profile.AddTovarUNIVERSAL(Exchanger._SysIndex, count, 0);
                        profile.DecTowarUNIVERSAL(SysIndex, count, 0);

                        H_Notify.AddNotify(Exchanger.spriteIcon, 3.7f, false, "+" + count);
                    }
                }
            }
            #endregion

            if (wundCount != 0)
            {
                Team_managment_new.singletone.Refresh();
            }
            else
            {
                H_Message.ShowMessage("no_wunded", "ok");
            }
        }
    }

    /// <summary>
    /// First refuses in tournament mode, then outside a town, showing a message each time. When
    /// already open after refreshQuests is set, it goes back instead, so it acts as a toggle.
    /// </summary>
    public void CallWindow()
    {
        if (H_Network.TournamentMode)
        {
            H_Message.ShowMessage("Exit_tournament_to_qwest", "ok");
            return;
        }

        if (Events.Town_Event == null || !NEW_UI_aditional.singletne.UI_town.activeSelf)
        {
            H_Message.ShowMessage("InTownElseJourn", "ok");
            return;
        }

        if (MyWindow.activeSelf && refreshQuests)
        {
            ConfigPanel.Singleton.Call_BACK();
            return;
        }

        ConfigPanel.Singleton.EnterSubWindow();
        ConfigPanel.Singleton.SelectorCONFIG.SetActive(true);        
        // Places the selector on the third config button, then syncs the artefact slider (as a
        // fraction of the max) and the bank text before any faction work.
        ConfigPanel.Singleton.SelectorCONFIG.transform.position = ConfigPanel.Singleton.buttonsCONFIG[2].transform.position;

        Artef_energy.value = (float)SavesManager.Profile.currentArtefactPower / ConfigPanel.__ArtefMagicMax;
        Bank_output.text = SavesManager.Profile.depositAmount.Get().ToString();

        // The stored fraction drives every key, ID and array index below, and is reused later by
        // Run_QWEST and OnLanguageChanged.
        fraction = Events.InTownFortFraction;

        for (int i = 0; i < SavesManager.Fractions.count; i++)
        {
            if (Fraction_spec_button[i] != null)
            {
                // Only the current fraction's perk button shows, and none on map 3, where OrdenDLC
                // is shown instead.
                Fraction_spec_button[i].SetActive((i == fraction) && !(SavesManager.Profile.map.currentMapNumber == 3));
            }
        }
        OrdenDLC.SetActive((SavesManager.Profile.map.currentMapNumber == 3));

        // The perk ad timer is hidden for fraction 4 and on map 3.
        FactionPerkAdTimer.gameObject.SetActive(fraction != 4 && !(SavesManager.Profile.map.currentMapNumber == 3));
        Journal.singletone.Status_Refresh();

        // The own-town path returns here, so LoadOurTown shows the window itself, and the mobile
        // title, alert and back-action setup further down are not run on that path.
        if (H_Core.DLC_TOWN && OurTownScript.Singleton.InOurTown()) { LoadOurTown(); return; }

        FRAC_reputation_FLAG.SetActive(true);
        FRAC_reputation_Shadow.SetActive(true);

        Color rep_col = Color.white;

        int repuattion = SavesManager.Fractions.fractionToPlayer[fraction].Get();

        // Colour bands are coarser than the text bands below: under -750, under -250, under 0,
        // under 500, else. E.g. 300 gets Col_FRND colour with frac_rate6 text.
        if (repuattion < -750) { rep_col = Journal.singletone.Col_WARS; }
        else if (repuattion < -250) { rep_col = Journal.singletone.Col_ENEM; }
        else if (repuattion < 0) { rep_col = Journal.singletone.Col_NEUT; }
        else if (repuattion < 500) { rep_col = Journal.singletone.Col_FRND; }
        else { rep_col = Journal.singletone.Col_ALAY; }

        if (SavesManager.Profile.map.currentMapNumber == 3)
        {
            Frac_describe.text = H_Localization.GetTextLang("frac_descDLC");
            Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC");
        }
        else
        {
            Frac_describe.text = H_Localization.GetTextLang("frac_desc" + fraction.ToString());
            Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + fraction.ToString());
        }

        FlagOnTop.sprite = Journal.singletone.Status_Flags[fraction].sprite;
        // Eight text bands, each 250 wide, from under -750 up to 750 and above.
        if (repuattion < -750)
        {
            ReputatoionText.text = H_Localization.GetTextLang("frac_rate1");
        }
        else if (repuattion < -500)
        {
            ReputatoionText.text = H_Localization.GetTextLang("frac_rate2");
        }
        else if (repuattion < -250)
        {
            ReputatoionText.text = H_Localization.GetTextLang("frac_rate3");
        }
        else if (repuattion < 0)
        {
            ReputatoionText.text = H_Localization.GetTextLang("frac_rate4");
        }
        else if (repuattion < 250)
        {
            ReputatoionText.text = H_Localization.GetTextLang("frac_rate5");
        }
        else if (repuattion < 500)
        {
            ReputatoionText.text = H_Localization.GetTextLang("frac_rate6");
        }
        else if (repuattion < 750)
        {
            ReputatoionText.text = H_Localization.GetTextLang("frac_rate7");
        }
        else
        {
            ReputatoionText.text = H_Localization.GetTextLang("frac_rate8");
        }

        // For fraction 1 every quest button is hidden, though the slot loop below still fills
        // them.
        for (int i = 0; i < qwests_buttons.Length; i++)
        {
            qwests_buttons[i].gameObject.SetActive(fraction != 1);
        }

        // Only positive values get a "+"; zero shows as "0".
        if (repuattion > 0) { ReputatoionPoints.text = "+" + repuattion.ToString(); }
        else { ReputatoionPoints.text = repuattion.ToString(); }
        // The slider takes the raw reputation, so its min and max must be on the reputation scale.
        ReputatoionBar.value = repuattion;
        // Colours the fourth child's first child of the slider, so this depends on the slider's
        // child order.
        ReputatoionBar.transform.GetChild(3).GetChild(0).GetComponent<Image>().color = rep_col;

        for (int i = 0; i < qwests_titles.Length; i++)
        {
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				qwests_titles[i].text = H_Localization.GetTextLang("DLCFrac_"+fraction.ToString()+"_"+(i+1).ToString());
			}
			else
			{
				qwests_titles[i].text = H_Localization.GetTextLang("Frac_" + fraction.ToString() + "_" + (i+1).ToString());
			}

            bool Qwest_on_cooldown = true;
            // True when reputation meets the slot pair's threshold: slots 0-1 at -1000 or more,
            // 2-3 at 0, 4-5 at 250, 6-7 at 500 and 8-9 at 750; slots past 9 stay true. E.g. 300
            // opens slots 0 to 5.
            if (i <= 1) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= -1000); }
            else if (i <= 3) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 0); }
            else if (i <= 5) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 250); }
            else if (i <= 7) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 500); }
            else if (i <= 9) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 750); }


            string EventID = "Frac_" + fraction.ToString() + "_" + (i + 1).ToString();
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				EventID = "DLC" + EventID;
			}
            if (OurTownScript.Singleton.InOurTown()) { EventID = "DLC_Town_Quest_" + (i + 1).ToString(); }

            // The cooldown ID has three forms. For fraction 2, slot 0 it is "Frac_2_1_culldown" by
            // default, "Drac_2_1_culldown" on map 3 (not built from EventID), and
            // "DLC_Town_Quest_1_cooldown" in the own town, which is applied last.
            string EventCulldownID = EventID + "_culldown";
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				EventCulldownID = "Drac_" + fraction.ToString() + "_" + (i + 1).ToString() + "_culldown";
            }
            if (OurTownScript.Singleton.InOurTown()) { EventCulldownID = EventID + "_cooldown"; }

            bool EventNotCompleteted = false;
            int daysToUnlock = -1;
            // activ complete events check
            for (int o = 0; o < Events.Singletone.NewEventsList.Count; o++)
            {
                if (Events.Singletone.NewEventsList[o].ID == EventID)
                {
                    if (Events.Singletone.NewEventsList[o].ENABLE.Get() == 1)
                    {
                        EventNotCompleteted = true;
                        break;
                    }
                }
            }
            //cooldown check
            for (int o = 0; o < Events.Singletone.NewEventsList.Count; o++)
            {
                if (Events.Singletone.NewEventsList[o].ID == EventCulldownID)
                {
                    if (Events.Singletone.NewEventsList[o].ENABLE.Get() == 1)
                    {
                        EventNotCompleteted = true;
                        daysToUnlock = Events.Singletone.NewEventsList[o].DaysTo_Block.Get();
                        break;
                    }
                }
            }

            if (EventNotCompleteted)
            {
                qwests_buttons[i].interactable = false;
                qwests_available[i].text = H_Localization.GetTextLang("Taken");
                if (daysToUnlock >= 1)
                {
                    // In the localized template "#" becomes a line break and every "7" character
                    // is replaced by the day count, e.g. 3 days left shows "3".
                    string timeString = H_Localization.GetTextLang("BecomeIn");
                    timeString = timeString.Replace("#", "\n");
                    timeString = timeString.Replace("7", daysToUnlock.ToString());
                    qwests_available[i].text = timeString;
                }
				// The button's fourth child is hidden on taken slots above 0 once quests are
				// bought.
				if (Purchaser.Instance.IsQuestsUnlocked() && i > 0)
				{
					qwests_buttons[i].gameObject.transform.GetChild(3).gameObject.SetActive(false);
				}
            }
            else
            {
                qwests_buttons[i].interactable = Qwest_on_cooldown;

                var block = qwests_buttons[i].colors;

				// While quests are not bought, slots above 0 stay clickable so Run_QWEST can offer
				// the shop. They are painted with the disabled colour, show their fourth child,
				// and are forced to read "Unavailable".
				if (!Purchaser.Instance.IsQuestsUnlocked() && i > 0)
				{
					Qwest_on_cooldown = false;
					qwests_buttons[i].interactable = true;
					block.normalColor = qwests_buttons[i].colors.disabledColor; 
					qwests_buttons[i].colors = block;				
					qwests_buttons[i].gameObject.transform.GetChild(3).gameObject.SetActive(true);
				}
				else
				{
					// Otherwise the normal colour is copied from button 0, so that button's
					// colours are the reference for all slots.
					block.normalColor = qwests_buttons[0].colors.normalColor;
					qwests_buttons[i].colors = block;
					if (i > 0)
					{
						qwests_buttons[i].gameObject.transform.GetChild(3).gameObject.SetActive(false);
					}
				}

				// Labels, in order: open slots read "Available", unbought slots "Unavailable", and
				// the rest name the reputation band they need.
				if (Qwest_on_cooldown)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("Available");
                }
				else if (!Purchaser.Instance.IsQuestsUnlocked())
				{
					qwests_available[i].text = H_Localization.GetTextLang("Unavailable");
				}
                else if (i <= 3)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("ForNeutral");
                }
                else if(i <= 5)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("ForBlago");
                }
                else if (i <= 7)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("ForDover");
                }
                else if (i <= 9)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("ForAllay");
                }
            }
        }

        NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_10"));
        // The top alert shows only when CountAvailableQwests finds at least one open quest.
        // Call_BACK is pushed as the mobile back action while the back button is made
        // non-interactable.
        int count = ConfigPanel.Singleton.CountAvailableQwests();
        NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(count > 0);
		NEW_UI_aditional.singletne.UI_top_alert.GreenMarkerMobile();
        ConfigPanel.Singleton.PushBackActionMobile(ConfigPanel.Singleton.Call_BACK);
        ConfigPanel.Singleton.SetBackBtnInteractableMobile(false);
        ConfigPanel.Singleton.CurrentHelpDataMobile = HelpData;

        // The window is activated only after every field is filled.
        MyWindow.SetActive(true);
    }

    /// <summary>
    /// Own-town layout: hides the reputation flag, clears the description, widens and centres the
    /// specialization text and moves it to world x = 0. OnDisable undoes the size, position and
    /// alignment.
    /// </summary>
    private void LoadOurTown()
    {
        FRAC_reputation_FLAG.SetActive(false);
        FRAC_reputation_Shadow.SetActive(false);

        Color rep_col = Journal.singletone.Col_ALAY;

        Frac_describe.text = string.Empty;
        Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC_Town");
        Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextBigSize;
        Frac_specialization.alignment = TextAnchor.MiddleCenter;

        Vector3 pos = Frac_specialization.gameObject.transform.position;
        pos.x = 0f;
        Frac_specialization.gameObject.transform.position = pos;

        // Fraction 1 still hides the buttons here, as on the faction path.
        for (int i = 0; i < qwests_buttons.Length; i++)
        {
            qwests_buttons[i].gameObject.SetActive(fraction != 1);
        }

        for (int i = 0; i < qwests_titles.Length; i++)
        {
            qwests_titles[i].text = H_Localization.GetTextLang("DLC_Town_Quest_" + (i + 1).ToString());

            bool Qwest_on_cooldown = true;
            // Slots unlock by town level: 0-2 always, 3-5 above level 0, 6-7 above 1 and 8-9 above
            // 2. E.g. level 1 opens slots 0 to 5.
            if (i <= 2) { Qwest_on_cooldown = true; }
            else if (i <= 5) { Qwest_on_cooldown = (SavesManager.Profile.town.TownLevel > 0); }
            else if (i <= 7) { Qwest_on_cooldown = (SavesManager.Profile.town.TownLevel > 1); }
            else if (i <= 9) { Qwest_on_cooldown = (SavesManager.Profile.town.TownLevel > 2); }


            string EventID = "DLC_Town_Quest_" + (i + 1).ToString();
            // Only the "_cooldown" form is used here, matching the own-town IDs built by
            // CallWindow and Run_QWEST.
            string EventCulldownID = EventID + "_cooldown";

            bool EventNotCompleteted = false;
            int daysToUnlock = -1;
            // activ complete events check
            for (int o = 0; o < Events.Singletone.NewEventsList.Count; o++)
            {
                if (Events.Singletone.NewEventsList[o].ID == EventID)
                {
                    if (Events.Singletone.NewEventsList[o].ENABLE.Get() == 1)
                    {
                        EventNotCompleteted = true;
                        break;
                    }
                }
            }
            //cooldown check
            for (int o = 0; o < Events.Singletone.NewEventsList.Count; o++)
            {
                if (Events.Singletone.NewEventsList[o].ID == EventCulldownID)
                {
                    if (Events.Singletone.NewEventsList[o].ENABLE.Get() == 1)
                    {
                        EventNotCompleteted = true;
                        daysToUnlock = Events.Singletone.NewEventsList[o].DaysTo_Block.Get();
                        break;
                    }
                }
            }

            if (EventNotCompleteted)
            {
                qwests_buttons[i].interactable = false;
                qwests_available[i].text = H_Localization.GetTextLang("Taken");
                if (daysToUnlock >= 1)
                {
                    string timeString = H_Localization.GetTextLang("BecomeIn");
                    timeString = timeString.Replace("#", "\n");
                    timeString = timeString.Replace("7", daysToUnlock.ToString());
                    qwests_available[i].text = timeString;
                }
            }
            else
            {
                qwests_buttons[i].interactable = Qwest_on_cooldown;

                if (Qwest_on_cooldown)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("Available");
                }
                else if (i <= 5)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("RequiredLevel1");
                }
                else if (i <= 7)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("RequiredLevel2");
                }
                else if (i <= 9)
                {
                    qwests_available[i].text = H_Localization.GetTextLang("RequiredLevel3");
                }
            }
        }

        MyWindow.SetActive(true);
    }

    /// <summary>
    /// Swaps the mobile sprite onto every perk button that is set.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < Fraction_spec_button.Length; i++)
        {
            if (Fraction_spec_button[i] != null)
            {
                Fraction_spec_button[i].GetComponent<Image>().sprite = fraction_spec_button_mobile_img;
            }
        }
    }

	/// <summary>
	/// Hides the top alert, restores the text layout LoadOurTown changed, and drops the language
	/// subscription added in OnEnable, so only one subscription exists while enabled.
	/// </summary>
	void OnDisable()
	{
        NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(false);
        Frac_specialization.gameObject.GetComponent<RectTransform>().sizeDelta = fracTextSmallSize;
        Frac_specialization.gameObject.transform.position = fracTextStartPos;
        Frac_specialization.alignment = TextAnchor.MiddleRight;
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }

    void OnEnable()
    {
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    /// <summary>
    /// Re-applies the localized faction texts, reputation band and slot titles and labels after a
    /// language switch, using the same thresholds and event IDs as CallWindow. It does not touch
    /// button colours or the fourth-child markers. Does nothing before CallWindow has set fraction.
    /// </summary>
    private void OnLanguageChanged()
	{
		if (fraction < 0) { return; }
		if (SavesManager.Profile.map.currentMapNumber == 3)
		{
			Frac_describe.text = H_Localization.GetTextLang("frac_descDLC");
			Frac_specialization.text = H_Localization.GetTextLang("frac_specDLC");
		}
		else
		{
			Frac_describe.text = H_Localization.GetTextLang("frac_desc" + fraction.ToString());
			Frac_specialization.text = H_Localization.GetTextLang("frac_spec" + fraction.ToString());
		}

		int repuattion = SavesManager.Fractions.fractionToPlayer[fraction].Get();

		if (repuattion < -750)
		{
			ReputatoionText.text = H_Localization.GetTextLang("frac_rate1");
		}
		else if (repuattion < -500)
		{
			ReputatoionText.text = H_Localization.GetTextLang("frac_rate2");
		}
		else if (repuattion < -250)
		{
			ReputatoionText.text = H_Localization.GetTextLang("frac_rate3");
		}
		else if (repuattion < 0)
		{
			ReputatoionText.text = H_Localization.GetTextLang("frac_rate4");
		}
		else if (repuattion < 250)
		{
			ReputatoionText.text = H_Localization.GetTextLang("frac_rate5");
		}
		else if (repuattion < 500)
		{
			ReputatoionText.text = H_Localization.GetTextLang("frac_rate6");
		}
		else if (repuattion < 750)
		{
			ReputatoionText.text = H_Localization.GetTextLang("frac_rate7");
		}
		else
		{
			ReputatoionText.text = H_Localization.GetTextLang("frac_rate8");
		}

		for (int i = 0; i < qwests_titles.Length; i++)
		{
			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				qwests_titles[i].text = H_Localization.GetTextLang("DLCFrac_" + fraction.ToString() + "_" + (i + 1).ToString());
			}
			else
			{
				qwests_titles[i].text = H_Localization.GetTextLang("Frac_" + fraction.ToString() + "_" + (i + 1).ToString());
			}

			bool Qwest_on_cooldown = true;
			if (i <= 1) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= -1000); }
			else if (i <= 3) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 0); }
			else if (i <= 5) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 250); }
			else if (i <= 7) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 500); }
			else if (i <= 9) { Qwest_on_cooldown = (SavesManager.Fractions.fractionToPlayer[fraction].Get() >= 750); }


			string EventID = "Frac_" + fraction.ToString() + "_" + (i + 1).ToString();

			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				EventID = "DLC" + EventID;
			}

            if (OurTownScript.Singleton.InOurTown()) { EventID = "DLC_Town_Quest_" + (i + 1).ToString(); }

            string EventCulldownID = EventID + "_culldown";

			if (SavesManager.Profile.map.currentMapNumber == 3)
			{
				EventCulldownID = "Drac_" + fraction.ToString() + "_" + (i + 1).ToString() + "_culldown";
			}

            if (OurTownScript.Singleton.InOurTown()) { EventCulldownID = EventID + "_cooldown"; }

            bool EventNotCompleteted = false;
			int daysToUnlock = -1;
			// activ complete events check
			for (int o = 0; o < Events.Singletone.NewEventsList.Count; o++)
			{
				if (Events.Singletone.NewEventsList[o].ID == EventID)
				{
					if (Events.Singletone.NewEventsList[o].ENABLE.Get() == 1)
					{
						EventNotCompleteted = true;
						break;
					}
				}
			}
			//cooldown check
			for (int o = 0; o < Events.Singletone.NewEventsList.Count; o++)
			{
				if (Events.Singletone.NewEventsList[o].ID == EventCulldownID)
				{
					if (Events.Singletone.NewEventsList[o].ENABLE.Get() == 1)
					{
						EventNotCompleteted = true;
						daysToUnlock = Events.Singletone.NewEventsList[o].DaysTo_Block.Get();
						break;
					}
				}
			}

			if (EventNotCompleteted)
			{
				qwests_buttons[i].interactable = false;
				qwests_available[i].text = H_Localization.GetTextLang("Taken");
				if (daysToUnlock >= 1)
				{
					string timeString = H_Localization.GetTextLang("BecomeIn");
					timeString = timeString.Replace("#", "\n");
					timeString = timeString.Replace("7", daysToUnlock.ToString());
					qwests_available[i].text = timeString;
				}
			}
			else
			{
				qwests_buttons[i].interactable = Qwest_on_cooldown;

				if (Qwest_on_cooldown)
				{
					qwests_available[i].text = H_Localization.GetTextLang("Available");
				}
				else if (i <= 3)
				{
					qwests_available[i].text = H_Localization.GetTextLang("ForNeutral");
				}
				else if (i <= 5)
				{
					qwests_available[i].text = H_Localization.GetTextLang("ForBlago");
				}
				else if (i <= 7)
				{
					qwests_available[i].text = H_Localization.GetTextLang("ForDover");
				}
				else if (i <= 9)
				{
					qwests_available[i].text = H_Localization.GetTextLang("ForAllay");
				}
			}
			// Runs on every loop pass, setting the mobile title and activating the window each
			// time.
			NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_10"));
			MyWindow.SetActive(true);
		}
    }

	/// <summary>
	/// The first frame that quests are unlocked, CallWindow runs once to rebuild the slots with the
	/// purchase applied. refreshQuests is still false during that call, so the go-back branch is
	/// not taken, and setting it afterwards keeps this from repeating. Outside a town the call
	/// shows CallWindow's guard message instead.
	/// </summary>
	void Update()
	{
		if (!refreshQuests && Purchaser.Instance.IsQuestsUnlocked())
		{
			CallWindow();
            refreshQuests = true;
		}
	}
}
