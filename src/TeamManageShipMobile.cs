/*
 * Runs the mobile ship-crew screen. It reads crew counts for five ranks in the Paru, Aboard and
 * Canon groups, plus wounded, from save index 0 of the profile and shows them in fixed rank slots
 * with per-deck stats. It also handles upgrades, healing, heal-all, dragging crew to the tavern,
 * and a scroll down to a medbay panel. OnEnable resets the scroll, subscribes to the static
 * CrewmanShipMobile events and pushes a back action, and OnDisable unsubscribes. Every profile
 * change is followed by RefreshTeam, which calls ConfigTeamMobile.Refresh before reading its
 * totals. isScrolledDown and the back-action stack link MedbayButtonClick, Scroll and
 * CheckAutoBackFromMedbay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamManageShipMobile : BaseMonoBehaviour
{
    [SerializeField]
    private RectTransform scrollingPanel;
    [SerializeField]
    private Image topShadowImage;
    [SerializeField]
    private Image bottomShadowImage;
    [SerializeField]
    private Button tavernButton;
    [SerializeField]
    private Button medbayButton;
    [SerializeField]
    private Text woundedText;

    /// <summary>
    /// Each team array has one slot per rank at index rank - 1. RefreshTeam reads indices 0 to 4,
    /// so each array needs five entries, and the upgrade path uses index Rank as the next-rank
    /// slot.
    /// </summary>
    [SerializeField]
    public CrewmanShipMobile[] teamParu;
    [SerializeField]
    public CrewmanShipMobile[] teamAboard;
    [SerializeField]
    public CrewmanShipMobile[] teamCanon;
    [SerializeField]
    private CrewmanShipMobile[] teamWounded;

    /// <summary>
    /// RefreshTeam fills index 0 with Paru deck stats, index 1 with Aboard and index 2 with Canon.
    /// </summary>
    [SerializeField]
    private DeckStatsMobile[] decksStats;

    [SerializeField]
    private Text medicineCountText;
    [SerializeField]
    private Button healAllButton;
    [SerializeField]
    private Text healAllCountText;

    [SerializeField]
    private UpgradeCrewmanWindowMobile upgradeWindow;
    [SerializeField]
    private TeamManageTavernMobile teamManageTavernMobile;

    [SerializeField]
    private CrewmanInfoWindowMobile cremanInfoWindow;

    [SerializeField]
    private RectTransform medbayPanel;

    [SerializeField]
    private HelpContentData helpData;

    /// <summary>
    /// Holds slots that were inactive and were shown only while a drag is in progress.
    /// CrewmanDragOnDragStart fills it and CrewmanDragOnDragEnd hides the slots and clears it.
    /// </summary>
    private List<CrewmanShipMobile> tempActiveHighlightTeam;

    /// <summary>
    /// RefreshTeam caches this before its rank loop because SetCrewmanShip reads it to set CanHeal
    /// on the wounded slots.
    /// </summary>
    private int medicineCount;

    /// <summary>
    /// Set only by Scroll; CheckAutoBackFromMedbay acts only while it is true.
    /// </summary>
    private bool isScrolledDown;

    /// <summary>
    /// GetWorldCorners puts the bottom-left corner at index 0, so this is true when the panel's
    /// bottom edge maps to screen y of 0 or higher, meaning the panel bottom is on screen.
    /// </summary>
    public bool IsMedbayVisibleByScreen {
        get {
            Vector3[] corners = new Vector3[4];
            medbayPanel.GetWorldCorners (corners);

            return H_UI_Resizer.singletone.CameraUI.WorldToScreenPoint (corners [0]).y >= 0;
        }
    }

    private void OnEnable()
    {
        // Snaps the panel to the top without a tween, so the medbay visibility check in
        // RefreshTeam sees the unscrolled layout.
        scrollingPanel.anchoredPosition = new Vector2(scrollingPanel.anchoredPosition.x, 0);
        isScrolledDown = false;
        topShadowImage.gameObject.SetActive(false);
        bottomShadowImage.gameObject.SetActive(false);

        // The tavern button appears only in a town that offers the tavern service.
        tavernButton.gameObject.SetActive(Events.Singletone != null && Events.InTown_serv_tabern);

        RefreshTeam();

        CrewmanShipMobile.ActionButtonClicked += CrewmanOnActionButtonClicked;
        CrewmanShipMobile.BodyButtonClicked += CrewmanOnBodyButtonClicked;

        // TavernButtonClick pops this back action before it switches screens.
        ConfigPanel.Singleton.PushBackActionMobile(ConfigPanel.Singleton.Call_BACK);
        ConfigPanel.Singleton.CurrentHelpDataMobile = helpData;
    }

    private void OnDisable()
    {
        CrewmanShipMobile.ActionButtonClicked -= CrewmanOnActionButtonClicked;
        CrewmanShipMobile.BodyButtonClicked -= CrewmanOnBodyButtonClicked;

        ConfigPanel.Singleton.CurrentHelpDataMobile = null;
    }

    public void RefreshTeam ()
    {
        // ConfigTeamMobile is refreshed first so XpPoints, the index tables and WoundedCount match
        // the current profile.
        SingletonMonoBehaviour<ConfigTeamMobile>.Instance.Refresh ();

        int xpPoints = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.XpPoints;
        medicineCount = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 0);

        for (int i = 0; i < 5; i++)
        {
            // Ranks are 1-based, so loop index 0 fills the rank 1 slot of each group.
            int rank = i + 1;

            int paruCount = SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[i], 0);
            SetCrewmanShip(teamParu[i], rank, paruCount, xpPoints);

            int aboardCount = SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[i], 0);
            SetCrewmanShip(teamAboard[i], rank, aboardCount, xpPoints);

            int canonCount = SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[i], 0);
            SetCrewmanShip(teamCanon[i], rank, canonCount, xpPoints);

            int woundedCount = SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedIndexes[i], 0);
            SetCrewmanShip(teamWounded[i], rank, woundedCount, xpPoints);
        }

        // The shortcut to the medbay is offered only while the medbay panel is off-screen and
        // there is at least one wounded crewman.
        medbayButton.gameObject.SetActive(!IsMedbayVisibleByScreen && SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount > 0);
        woundedText.text = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount.ToString();

        string secondsPostfix = ' ' + H_Localization.GetTextLang("sec");

        // Efficiency is shown as a rounded percentage, so 0.856 becomes 86. It shows 0 when no
        // Paru effect is required.
        decksStats[0].SetEfficiency(ConfigPanel.__ReqEffect_pars > 0 ? Mathf.RoundToInt(ConfigPanel.Efective_Parus * 100) : 0);
        decksStats[0].SetExtraStat(0, ConfigPanel.__Speed.ToString());
        decksStats[0].SetExtraStat(1, ConfigPanel.__ParusOpening.ToString());
        decksStats[0].SetExtraStatVisible(2, false);
        decksStats[0].SetOfficers(AWE_global.SlotType.Officer_Parus);

        decksStats[1].SetEfficiencyVisible(false);
        // The cap is the number of spawn-point children, or 8 when there are no spawn points.
        int maxCrewSpounLimits = T_Core.MyShip.CrewSpounPoints != null ? T_Core.MyShip.CrewSpounPoints.childCount : 8;
        int crewCount_Abordage = 0;
        for (int i = 0; i < SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes.Length; i++)
        {
            crewCount_Abordage += SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[i], 0);
        }
        // With 11 Aboard crew and a cap of 8, the extra value is 3 and the stat reads "8/8". With
        // 5 crew it reads "5/8" and the extra value is 0.
        int extraSlotsValue = Mathf.Max(0, crewCount_Abordage - maxCrewSpounLimits);
        if (crewCount_Abordage > maxCrewSpounLimits)
        {
            crewCount_Abordage = maxCrewSpounLimits;
        }
        decksStats[1].SetExtraStat(0, crewCount_Abordage + "/" + maxCrewSpounLimits);
        decksStats[1].SetExtraStat(1, extraSlotsValue.ToString());
        decksStats[1].SetOfficers(AWE_global.SlotType.Officer_Abordage);

        decksStats[2].SetEfficiency(ConfigPanel.__ReqEffect_case > 0 ? Mathf.RoundToInt(ConfigPanel.Efective_Case * 100) : 0);
        // The stored time is scaled by 0.1, so a value of 25 displays as "2.5" followed by the
        // localized seconds suffix.
        decksStats[2].SetExtraStat(0, ((float)ConfigPanel.__ShootZone_PrecisTime * 0.1f).ToString("0.0") + secondsPostfix);
        decksStats[2].SetExtraStat(1, ConfigPanel.__ReloadSpeed.ToString() + secondsPostfix);
        decksStats[2].SetExtraStatVisible(2, false);
        decksStats[2].SetOfficers(AWE_global.SlotType.Officer_Canon);

        medicineCountText.text = medicineCount.ToString();
        // Heal-all uses one medicine per wounded crewman, so it is offered only when the stock
        // covers every wounded one and at least one is wounded.
        healAllButton.gameObject.SetActive(medicineCount >= SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount && SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount > 0);
        healAllCountText.text = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount.ToString();
    }

    /// <summary>
    /// Hides the slot when the count is 0. Deck slots show their rank and can upgrade when the rank
    /// is below 5 and xpPoints is at least XpPointsForUpgrade. Wounded slots can heal while any
    /// medicine is held.
    /// </summary>
    private void SetCrewmanShip (CrewmanShipMobile crewman, int rank, int count, int xpPoints)
    {
        if (count > 0)
        {
            crewman.Count = count;
            switch (crewman.State)
            {
                case CrewmanShipMobile.States.Paru:
                case CrewmanShipMobile.States.Aboard:
                case CrewmanShipMobile.States.Canon:
                    crewman.ShowRank = true;
                    crewman.CanUpgrade = rank != 5 && !(xpPoints < crewman.XpPointsForUpgrade);
                    break;
                case CrewmanShipMobile.States.Wounded:
                    crewman.CanHeal = medicineCount > 0;
                    break;
            }

            crewman.gameObject.SetActive(true);
        }
        else
        {
            crewman.gameObject.SetActive(false);
        }
    }

    private void CrewmanOnActionButtonClicked (CrewmanShipMobile crewman)
    {
        // Both this screen and the tavern screen receive the same static event; here only wounded
        // and deck states react.
        switch (crewman.State)
        {
            case CrewmanShipMobile.States.Wounded:
                // HealCrewman handles a single unit, so the notification shows one medicine spent.
                HealCrewman(crewman);

                H_Notify.AddNotify (ConfigPanel.GetIconTovar (TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7f, false, "-1");
                RefreshTeam ();

                H_Sound_Music.PlayClipAt (ConfigPanel.Singleton.BuySound);

                CheckAutoBackFromMedbay ();
                break;
            case CrewmanShipMobile.States.Paru:
            case CrewmanShipMobile.States.Aboard:
            case CrewmanShipMobile.States.Canon:
                if (crewman.CanUpgrade)
                {
                    // Rank is 1-based, so teamX[Rank] is the slot of the next rank up. Rank 5
                    // never gets CanUpgrade, so index 5 is not reached.
                    CrewmanShipMobile nextCrewman = null;
                    switch (crewman.State)
                    {
                        case CrewmanShipMobile.States.Paru:
                            nextCrewman = teamParu[crewman.Rank];
                            break;
                        case CrewmanShipMobile.States.Aboard:
                            nextCrewman = teamAboard[crewman.Rank];
                            break;
                        case CrewmanShipMobile.States.Canon:
                            nextCrewman = teamCanon[crewman.Rank];
                            break;
                    }

                    // On a confirmed upgrade, a copy of the body image glides to the next-rank
                    // slot over 0.5 seconds. RefreshTeam waits until the tween ends, so the old
                    // slot keeps its image during the animation.
                    upgradeWindow.Show (crewman, nextCrewman, (wasUpgrade) =>
                        {
                            if (wasUpgrade)
                            {
                                Image bodyCopy = Instantiate (crewman.BodyImage);
                                bodyCopy.transform.SetParent (transform);
                                bodyCopy.transform.position = crewman.BodyImage.transform.position;
                                bodyCopy.SetAlpha (0.8f);

                                LeanTween.moveX (bodyCopy.gameObject, nextCrewman.transform.position.x, 0.5f).setOnComplete (() =>
                                    {
                                        Destroy (bodyCopy.gameObject);

                                        RefreshTeam ();
                                    });
                            }
                        });
                }
                break;
        }
    }

    /// <summary>
    /// The pushed action scrolls back up. It runs either from the back button or from
    /// CheckAutoBackFromMedbay once no wounded remain.
    /// </summary>
    public void MedbayButtonClick ()
    {
        Scroll (true);
        ConfigPanel.Singleton.PushBackActionMobile (() =>
            {
                Scroll (false);
            });
    }

    public void TavernButtonClick ()
    {
        // Removes the back action pushed in OnEnable; the tavern screen's OnEnable pushes its own
        // action that returns here.
        ConfigPanel.Singleton.PopBackActionMobile ();

        gameObject.SetActive (false);
        teamManageTavernMobile.gameObject.SetActive (true);

        if (TUT.TUT_team_enabled)
        {
            // While the team tutorial is active, opening the tavern advances it by one step.
            SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.step++;
        }
    }

    /// <summary>
    /// Slides the panel to y = 390 when scrolling down or to 0 when scrolling up, over 0.5 seconds,
    /// while both shadows fade from alpha 0 to 1 or from 1 to 0. Shadows are activated before the
    /// fade-in and deactivated only after the fade-out completes, so both fades stay visible.
    /// </summary>
    private void Scroll (bool isScrollDown) {
        isScrolledDown = isScrollDown;

        if (isScrollDown) {
            topShadowImage.gameObject.SetActive (true);
            bottomShadowImage.gameObject.SetActive (true);
        }

        float duration = 0.5f;
        float initY = scrollingPanel.anchoredPosition.y;
        float targetY = isScrollDown ? 390 : 0;
        bool initValue = isScrollDown ? false : true;
        bool targetValue = isScrollDown ? true : false;
        topShadowImage.color = new Color (topShadowImage.color.r, topShadowImage.color.g, topShadowImage.color.b, initValue ? 1 : 0);
        bottomShadowImage.color = new Color (bottomShadowImage.color.r, bottomShadowImage.color.g, bottomShadowImage.color.b, initValue ? 1 : 0);
        LeanTween.value (topShadowImage.gameObject, (float alpha) => {
            topShadowImage.SetAlpha (alpha);
            bottomShadowImage.SetAlpha (alpha);
        }, initValue ? 1 : 0, targetValue ? 1 : 0, duration).setOnComplete (() => {
            if (!isScrollDown) {
                topShadowImage.gameObject.SetActive (false);
                bottomShadowImage.gameObject.SetActive (false);
            }
        });
        LeanTween.value (scrollingPanel.gameObject, (float y) => {
            scrollingPanel.anchoredPosition = new Vector2 (scrollingPanel.anchoredPosition.x, y);
        }, initY, targetY, duration);
    }

    /// <summary>
    /// Moves one wounded unit of the crewman's rank into the deck group with the lowest effect,
    /// then spends one medicine. MIN_EFFECT takes Efective_Parus and then Efective_Case, each only
    /// if it is at least 0.01 and lower. If 1 to 4 Team_Abordage units are held, the minimum is
    /// forced to 70. For example, Parus 0.6, Case 0.8 and no Aboard units select Paru. If neither
    /// effect qualifies and no override applies, MIN_EFFECT stays 1000 and the IsCanon default
    /// selects Canon.
    /// </summary>
    private void HealCrewman (CrewmanShipMobile crewman)
    {
        int woundedTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedIndexes[crewman.Rank - 1];
        int healTovarSysIndex = -1;

        bool IsAbordage = false;
        bool IsCanon = true;
        bool IsPars = false;

        float MIN_EFFECT = 1000f;
        int abordageCount = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);

        if (ConfigPanel.Efective_Parus < MIN_EFFECT && ConfigPanel.Efective_Parus >= 0.01f)
            MIN_EFFECT = ConfigPanel.Efective_Parus;

        if (ConfigPanel.Efective_Case < MIN_EFFECT && ConfigPanel.Efective_Case >= 0.01f)
            MIN_EFFECT = ConfigPanel.Efective_Case;

        // With 1 to 4 Aboard units, this override wins unless one of the effects equals exactly
        // 70.
        if (abordageCount < 5 && abordageCount >= 1) {
            MIN_EFFECT = 70f;
        }

        // find min
        if (ConfigPanel.Efective_Parus == MIN_EFFECT) {
            IsPars = true;
            IsCanon = false;
            IsAbordage = false;
        } else {
            if (ConfigPanel.Efective_Case == MIN_EFFECT) {
                IsPars = false;
                IsCanon = true;
                IsAbordage = false;
            } else {
                if (MIN_EFFECT == 70f) {
                    IsPars = false;
                    IsCanon = false;
                    IsAbordage = true;
                }
            }
        }

        if (IsAbordage)
        {
            healTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[crewman.Rank - 1];
        }
        else if (IsPars)
        {
            healTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[crewman.Rank - 1];
        }
        else if (IsCanon)
        {
            healTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[crewman.Rank - 1];
        }

        // The target group gains one unit and the wounded stock of the same rank loses one, so the
        // total crew count is unchanged.
        SavesManager.Profile.AddTovarUNIVERSAL(healTovarSysIndex, 1, 0, false);
        SavesManager.Profile.DecTowarUNIVERSAL(woundedTovarSysIndex, 1, 0);

        // medicine
        SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 1, 0);
    }

    public void RewardHealCrewman(CrewmanShipMobile crewman){
        // Passes the Heal reward type and the crewman's rank to the advertising service.
        Advertising.singleton.IfRewardVideoSeen(Advertising.RewardType.Heal, crewman.Rank);
    }

    /// <summary>
    /// Applies the same group choice as HealCrewman for the given 1-based rank but spends no
    /// medicine. It then does the refresh, sound and auto-return itself.
    /// </summary>
    public void HealForVideo(int rank)
    {
        int woundedTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedIndexes[rank - 1];
        int healTovarSysIndex = -1;

        bool IsAbordage = false;
        bool IsCanon = true;
        bool IsPars = false;

        float MIN_EFFECT = 1000f;
        int abordageCount = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);

        if (ConfigPanel.Efective_Parus < MIN_EFFECT && ConfigPanel.Efective_Parus >= 0.01f)
            MIN_EFFECT = ConfigPanel.Efective_Parus;

        if (ConfigPanel.Efective_Case < MIN_EFFECT && ConfigPanel.Efective_Case >= 0.01f)
            MIN_EFFECT = ConfigPanel.Efective_Case;

        if (abordageCount < 5 && abordageCount >= 1) {
            MIN_EFFECT = 70f;
        }

        // find min
        if (ConfigPanel.Efective_Parus == MIN_EFFECT) {
            IsPars = true;
            IsCanon = false;
            IsAbordage = false;
        } else {
            if (ConfigPanel.Efective_Case == MIN_EFFECT) {
                IsPars = false;
                IsCanon = true;
                IsAbordage = false;
            } else {
                if (MIN_EFFECT == 70f) {
                    IsPars = false;
                    IsCanon = false;
                    IsAbordage = true;
                }
            }
        }

        if (IsAbordage)
        {
            healTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AboardIndexes[rank - 1];
        }
        else if (IsPars)
        {
            healTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.ParuIndexes[rank - 1];
        }
        else if (IsCanon)
        {
            healTovarSysIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.CanonIndexes[rank - 1];
        }

        SavesManager.Profile.AddTovarUNIVERSAL(healTovarSysIndex, 1, 0, false);
        SavesManager.Profile.DecTowarUNIVERSAL(woundedTovarSysIndex, 1, 0);

        RefreshTeam();

        H_Sound_Music.PlayClipAt(ConfigPanel.Singleton.BuySound);

        CheckAutoBackFromMedbay();
    }

    public void HealAllButtonClick ()
    {
        // Each rank's wounded count is read from the profile before its inner loop, so every
        // wounded unit is healed once, at one medicine each.
        for (int i = 0; i < 5; i++)
        {
            CrewmanShipMobile crewman = teamWounded[i];

            int woundedCount = SavesManager.Profile.GetTowarCountUNIVERSAL(SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedIndexes[i], 0);

            for (int j = 0; j < woundedCount; j++)
            {
                HealCrewman(crewman);
            }
        }

        // WoundedCount is read here before RefreshTeam calls ConfigTeamMobile.Refresh again.
        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7f, false, "-" + SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount);
        RefreshTeam();

        H_Sound_Music.PlayClipAt(ConfigPanel.Singleton.BuySound);

        CheckAutoBackFromMedbay();
    }

    /// <summary>
    /// Removes one unit of the dropped crewman from save index 0. Ranks above 1 are added to the
    /// town's save index; rank 1 crew are only removed. A lookup result of -1 changes nothing.
    /// </summary>
    public void OnTavernDropped (Drag droppedObj)
    {
        CrewmanShipMobile crewman = droppedObj.ExtraData.GetComponent<CrewmanShipMobile>();
        int saveIndex = Events.InTown_SAVEINDEX;

        int tovarIndex = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.GetCrewmanTovarIndex(crewman);

        int dropTovarIndex = tovarIndex;

        if (tovarIndex != -1) {
            SavesManager.Profile.DecTowarUNIVERSAL(tovarIndex, 1, 0);

            if(crewman.Rank > 1){
                SavesManager.Profile.AddTovarUNIVERSAL(dropTovarIndex, 1, saveIndex, false, true);
            }

            RefreshTeam();
        }
    }

    /// <summary>
    /// Returns from the medbay once it is empty by popping and running the top back action. That
    /// action is the scroll-up pushed by MedbayButtonClick.
    /// </summary>
    private void CheckAutoBackFromMedbay ()
    {
        if (isScrolledDown && SingletonMonoBehaviour<ConfigTeamMobile>.Instance.WoundedCount == 0)
        {
            ConfigPanel.Singleton.PopBackActionMobile ().Invoke ();
        }
    }

    /// <summary>
    /// Shows each inactive highlight-target slot, with its controls hidden, so it can receive the
    /// drop, and records it so the drag end can hide it again.
    /// </summary>
    public void CrewmanDragOnDragStart (Drag drag)
    {
        tempActiveHighlightTeam = new List<CrewmanShipMobile> ();

        for (int i = 0; i < drag.HighlightTargets.Length; i++)
        {
            CrewmanShipMobile crewman = drag.HighlightTargets[i].transform.parent.GetComponent<CrewmanShipMobile> ();
            if (crewman && !crewman.gameObject.activeSelf)
            {
                crewman.gameObject.SetActive (true);
                crewman.HideControls ();
                tempActiveHighlightTeam.Add (crewman);
            }
        }
    }

    /// <summary>
    /// Re-hides only the slots that the drag start activated.
    /// </summary>
    public void CrewmanDragOnDragEnd ()
    {
        foreach (var i in tempActiveHighlightTeam)
        {
            i.gameObject.SetActive (false);
        }

        tempActiveHighlightTeam.Clear ();
    }

    public void CrewmanOnBodyButtonClicked (CrewmanShipMobile crewman)
    {
        // A tap on the crewman's body opens the info window for that slot.
        cremanInfoWindow.Show (crewman);
    }
}
