/*
 * Runs the crew screen. It totals how many crew the player's profile holds in each of four states
 * across ranks 1 to 5, maps a crewman's rank and state to the tovar that stores them, and lists
 * owned officers with the slot each one occupies. OnEnable calls Refresh, sets the static
 * singleton, then may start or advance a team tutorial; OnDisable ends that tutorial and may start
 * the swimming one. Refresh recomputes the counts and pushes them to the title, the problem
 * markers and Team_managment_new. DeckPanelMobile, CrewmanInfoWindowMobile and DeckStatsMobile
 * read its tovar lookups, hire prices and officer data.
 */
using System.Linq;
using UnityEngine.UI;

public class ConfigTeamMobile : SingletonMonoBehaviour<ConfigTeamMobile>
{
    /// <summary>
    /// Set in OnEnable and read by the tutorial check there; the other classes shown reach this
    /// component through SingletonMonoBehaviour Instance instead.
    /// </summary>
    public static ConfigTeamMobile singleton;

    [UnityEngine.SerializeField]
    public TeamManageShipMobile teamManageShip;

    [UnityEngine.SerializeField]
    public TeamManageTavernMobile teamManageTavern;

    [UnityEngine.SerializeField]
    private UnityEngine.Sprite addSprite;

    [UnityEngine.SerializeField]
    private UnityEngine.Sprite noOfficerSprite;

    /// <summary>
    /// Ranks run from 1 to MaxRank; each tovar array below has MaxRank entries, indexed by rank -
    /// 1.
    /// </summary>
    public const int MaxRank = 5;

    /// <summary>
    /// These four counts are only current after Refresh, which zeroes them and re-sums them from
    /// the profile.
    /// </summary>
    public int ParuCount { get; private set; }

    public int AboardCount { get; private set; }

    public int CanonCount { get; private set; }

    public int WoundedCount { get; private set; }

    public int TotalCount
    {
        get
        {
            return ParuCount + AboardCount + CanonCount + WoundedCount;
        }
    }

    public int XpPoints
    {
        get
        {
            // XP points are held as a count of the XP tovar in the profile, read with the same
            // call used for crew counts.
            return SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0);
        }
    }

    public UnityEngine.Sprite AddSprite
    {
        get
        {
            return this.addSprite;
        }
    }

    public UnityEngine.Sprite NoOfficerSprite
    {
        get
        {
            return this.noOfficerSprite;
        }
    }

    /// <summary>
    /// Each of these getters builds a new array on every access; entry i holds the tovar for rank i
    /// + 1, so ParuTovars[2] is TEAM_rank_P3.
    /// </summary>
    public Tovar[] ParuTovars
    {
        get
        {
            return new Tovar[]
            {
                TowarListLoad.TEAM_rank_P1,
                TowarListLoad.TEAM_rank_P2,
                TowarListLoad.TEAM_rank_P3,
                TowarListLoad.TEAM_rank_P4,
                TowarListLoad.TEAM_rank_P5,
            };
        }
    }

    public Tovar[] AboardTovars
    {
        get
        {
            return new Tovar[]
            {
                TowarListLoad.TEAM_rank_A1,
                TowarListLoad.TEAM_rank_A2,
                TowarListLoad.TEAM_rank_A3,
                TowarListLoad.TEAM_rank_A4,
                TowarListLoad.TEAM_rank_A5,
            };
        }
    }

    public Tovar[] CanonTovars
    {
        get
        {
            return new Tovar[]
            {
                TowarListLoad.TEAM_rank_C1,
                TowarListLoad.TEAM_rank_C2,
                TowarListLoad.TEAM_rank_C3,
                TowarListLoad.TEAM_rank_C4,
                TowarListLoad.TEAM_rank_C5,
            };
        }
    }

    public Tovar[] WoundedTovars
    {
        get
        {
            return new Tovar[]
            {
                TowarListLoad.TEAM_rank_Wund1,
                TowarListLoad.TEAM_rank_Wund2,
                TowarListLoad.TEAM_rank_Wund3,
                TowarListLoad.TEAM_rank_Wund4,
                TowarListLoad.TEAM_rank_Wund5,
            };
        }
    }

    /// <summary>
    /// Maps each tovar to its _SysIndex, the index the profile count calls take; like the tovar
    /// arrays, a new array is made on each access.
    /// </summary>
    public int[] ParuIndexes
    {
        get
        {
            return this.ParuTovars.Select(i => i._SysIndex).ToArray();
        }
    }

    public int[] AboardIndexes
    {
        get
        {
            return this.AboardTovars.Select(i => i._SysIndex).ToArray();
        }
    }

    public int[] CanonIndexes
    {
        get
        {
            return this.CanonTovars.Select(i => i._SysIndex).ToArray();
        }
    }

    public int[] WoundedIndexes
    {
        get
        {
            return this.WoundedTovars.Select(i => i._SysIndex).ToArray();
        }
    }

    /// <summary>
    /// Four prices for ranks 1 to 4, read at rank - 1: rank 1 gives 0 and rank 2 gives the price of
    /// TEAM_rank_C2. There is no entry for MaxRank, and CrewmanInfoWindowMobile reads it only below
    /// MaxRank.
    /// </summary>
    public int_z[] HirePrices
    {
        get
        {
            return new int_z[]
            {
                new int_z(0),
                TowarListLoad.TEAM_rank_C2._Price,
                TowarListLoad.TEAM_rank_C3._Price,
                TowarListLoad.TEAM_rank_C4._Price,
            };
        }
    }

    public Tovar GetCrewmanTovar(CrewmanShipMobile crewman)
    {
        return GetCrewmanTovar(crewman.Rank, crewman.State);
    }

    /// <summary>
    /// Returns null for Wounded and any other state outside the switch; crewmanRank must be 1 to
    /// MaxRank or the array access throws. For example rank 3 with Canon gives CanonTovars[2],
    /// which is TEAM_rank_C3.
    /// </summary>
    public Tovar GetCrewmanTovar(int crewmanRank, CrewmanShipMobile.States crewmanState)
    {
        Tovar tovar = null;
        switch (crewmanState)
        {
            case CrewmanShipMobile.States.Paru:
                tovar = this.ParuTovars[crewmanRank - 1]; break;
            case CrewmanShipMobile.States.Aboard:
                tovar = this.AboardTovars[crewmanRank - 1]; break;
            case CrewmanShipMobile.States.Canon:
                tovar = this.CanonTovars[crewmanRank - 1]; break;
        }
        return tovar;
    }

    /// <summary>
    /// -1 means the crewman's state has no tovar here, as for Wounded; DeckPanelMobile uses it to
    /// skip a move.
    /// </summary>
    public int GetCrewmanTovarIndex(CrewmanShipMobile crewman)
    {
        Tovar tovar = this.GetCrewmanTovar(crewman);
        return tovar != null ? tovar._SysIndex : -1;
    }

    public int GetCrewmanTovarIndex(int crewmanRank, CrewmanShipMobile.States crewmanState)
    {
        Tovar tovar = this.GetCrewmanTovar(crewmanRank, crewmanState);
        return tovar != null ? tovar._SysIndex : -1;
    }

    void OnEnable()
    {
        // Refresh runs first so TotalCount is current when the tutorial check below compares it
        // with __TeamMAX.
        this.Refresh();

        this.teamManageShip.gameObject.SetActive(true);

        ConfigPanel.Singleton.XpPointsParent.gameObject.SetActive(true);

        ConfigPanel.Singleton.RefreshXpPointsView();

        // The static field must be set before the town branch reads singleton.TotalCount; on the
        // first enable it would otherwise still be null.
        ConfigTeamMobile.singleton = this;

        SaveDataMobile save = SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial;
        // In town, a running team tutorial whose main part is unfinished just moves one step on;
        // otherwise, if the tavern part is unfinished and the crew is below __TeamMAX, the
        // tutorial restarts at step 0 with proc 1000.
        if (Events.InTown)
        {
            // обработка туториала
            if (TUT.TUT_team_enabled && !save.TUT_team_main)
            {
                save.step += 1f;
            }
            else if (!save.TUT_team_toverna && singleton.TotalCount < ConfigPanel.__TeamMAX)
            {
                TUT.TUT_team_enabled = true;
                H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
                TUT.proc = 1000;
                save.step = 0f;
            }
        }
        // Checked in and out of town: once the main part is done and the player has at least 2 XP
        // points, which is XpPointsForUpgrade for a rank 1 crewman, the upgrade tutorial starts at
        // step 0.
        if (!save.TUT_team_upgrade && this.XpPoints >= 2 && save.TUT_team_main)
        {
            TUT.TUT_team_enabled = true;
            H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
            TUT.proc = 1000;
            save.step = 0f;
        }
    }

    void OnDisable()
    {
        // Hides the XP view that OnEnable showed and the top alert that Refresh may have shown.
        ConfigPanel.Singleton.XpPointsParent.gameObject.SetActive(false);
        NEW_UI_aditional.singletne.UI_top_alert.gameObject.SetActive(false);

        if (Events.InTown)
        {
            // Leaving the screen ends any running team tutorial.
            if (TUT.TUT_team_enabled)
            {
                TUT.TUT_team_enabled = false;
                H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
            }

            SaveDataSettings settingsData = SingletonMonoBehaviour<SavesManager>.Instance.Settings;
            // The Tutor achievement is unlocked after the tutorial is marked completed; the
            // IsAchUnlocked check skips it when it is already unlocked.
            if (settingsData.tutorial.Completed && !H_Achieves.singletone.IsAchUnlocked(Achievement.Tutor))
            {
                H_Achieves.singletone.UnlockAchieve(Achievement.Tutor, true, false);
            }

            // When the main team part is done but swimming is not, leaving the screen starts the
            // swimming tutorial from step 0.
            if (settingsData.tutorial.TUT_team_main && !settingsData.tutorial.TUT_swimming)
            {
                TUT.TUT_swimming_enabled = true;
                TUT.proc = 1000;
                settingsData.tutorial.step = 0;
                H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
            }
        }
    }

    public void Refresh()
    {
        ConfigPanel.CalculateShipParametrs(true, true);

        // The counts are zeroed before the loop because it accumulates into them; each rank adds
        // its Paru, Aboard, Canon and Wounded tovar counts from the profile.
        this.ParuCount = 0;
        this.AboardCount = 0;
        this.CanonCount = 0;
        this.WoundedCount = 0;
        for (int i = 0; i < ConfigTeamMobile.MaxRank; i++)
        {
            int paruCount = SavesManager.Profile.GetTowarCountUNIVERSAL(this.ParuIndexes[i], 0);
            this.ParuCount += paruCount;

            int aboardCount = SavesManager.Profile.GetTowarCountUNIVERSAL(this.AboardIndexes[i], 0);
            this.AboardCount += aboardCount;

            int canonCount = SavesManager.Profile.GetTowarCountUNIVERSAL(this.CanonIndexes[i], 0);
            this.CanonCount += canonCount;

            int woundedCount = SavesManager.Profile.GetTowarCountUNIVERSAL(this.WoundedIndexes[i], 0);
            this.WoundedCount += woundedCount;
        }

        // The localized "team" text has ':' replaced by a space and is followed by the total and
        // the maximum, so 12 crew with a maximum of 20 ends in "12/20".
        NEW_UI_aditional.singletne.SetTopTitleOnMobile(
            H_Localization.GetTextLang("team", string.Empty).Replace(':', ' ')
            + this.TotalCount + "/" + ConfigPanel.__TeamMAX);

        // A crew below __TeamMAX, or one with any wounded member, lights both the team problem
        // marker and the top alert.
        bool hasProblemWithTeam = this.TotalCount < ConfigPanel.__TeamMAX || this.WoundedCount > 0;
        ConfigPanel.Singleton.AvailableTeamProblems.gameObject.SetActive(hasProblemWithTeam);
        Alert alert = NEW_UI_aditional.singletne.UI_top_alert;
        alert.gameObject.SetActive(hasProblemWithTeam);
        alert.RedMarkerMobile();

        Team_managment_new.singletone.Refresh();
    }

    /// <summary>
    /// Scans the profile inventory, where itemProduct, itemCount and itemWhere are parallel arrays
    /// indexed by entry, and returns one OfficerData per entry of officerType.
    /// </summary>
    public System.Collections.Generic.List<OfficerData> GetOfficersData(AWE_global.SlotType officerType)
    {
        System.Collections.Generic.List<OfficerData> officersData = new System.Collections.Generic.List<OfficerData>();

        for (int tovarIndex = 0; tovarIndex < SavesManager.Profile.itemCount.Length; tovarIndex++)
        {
            int towarIndex = SavesManager.Profile.itemProduct[tovarIndex];
            int count = SavesManager.Profile.itemCount[tovarIndex];
            int where = SavesManager.Profile.itemWhere[tovarIndex];

            // An entry counts only if it names a tovar, holds at least one item and has where
            // equal to 0.
            if (towarIndex >= 0 && count >= 1 && where == 0)
            {
                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[towarIndex];
                if (tovar._Type == officerType)
                {
                    // allSlotsEqIndx[j] holds the inventory entry equipped in slot j, or -1. The
                    // loop bound comes from AllSlots_New, so the two are used as parallel arrays.
                    // SlotIndex stays -1 when no slot holds this entry.
                    int slotIndex = -1;
                    for (int j = 0; j < ConfigPanel.Singleton.AllSlots_New.Length; j++)
                    {
                        int equippedTovarIndex = SavesManager.Profile.allSlotsEqIndx[j].Get();
                        if (equippedTovarIndex != -1 && ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[equippedTovarIndex]] == tovar && equippedTovarIndex == tovarIndex)
                        {
                            slotIndex = j;
                            break;
                        }
                    }
                    officersData.Add(new OfficerData(tovar, tovarIndex, slotIndex));
                }
            }
        }
        return officersData;
    }

    public void ClosePopupWindow()
    {
        // Runs the action returned by PopBackActionMobile at once; CrewmanInfoWindowMobile pushes
        // one on enable that hides that window.
        ConfigPanel.Singleton.PopBackActionMobile()();
    }
}
