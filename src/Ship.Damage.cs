/*
 * Applies hits to a ship and redraws its visible damage. DamageShip skips ships under boarding,
 * and skips the player's ship while in town. Otherwise it reduces hull, sail and crew points after
 * defence. For the player's ship it also saves those points to the profile and spends crew items
 * against shared damage accumulators. It then recomputes the reload, slow and freeze flags,
 * applies the special hit type and calls RefreshShipDamageView. That method turns the three point
 * ratios into hull overlays, deck objects, the officer bar, the sail texture and smoke, and
 * redraws only the levels that changed. The two static methods rebuild scene-wide ship lists.
 */
using UnityEngine;

public partial class Ship : MonoBehaviour {

    /// <summary>
    /// _case, _parus and _team are raw hull, sail and crew damage. _type picks a side effect: 1
    /// poison, 2 blind, 3 fire, 4 artefact charge, 5 heal. FromUs marks hits made by the player's
    /// ship. RefreshView false lets a caller apply several hits before one redraw.
    /// </summary>
    public void DamageShip(int _case, int _parus, int _team, int _type = 0, bool RefreshView = true, bool FromUs = false) {
        // Boarded ships take no damage, and the player's ship takes none in town. With this guard
        // false, nothing below runs, not even the view refresh.
        if (UnderAbordage == null && (!is_Me || (is_Me && !Events.InTown))) {
            // Point loss, debuffs and types 1 to 3 apply only while SyncTime is negative or for
            // towers. Types 4 and 5, lastHitedBy and the refresh further down run either way.
            if (SyncTime < 0 || IsTower) {
                // Only a hull hit on a hull under 35% can ignite. Random.Range(0, 100) yields
                // 0..99, so values 0..19 give a 20% chance. Type 3 below sets fire
                // unconditionally.
                if (_case > 0 && case_HP.Get() < Max_HP_case.Get() * 0.35f && Random.Range(0, 100) < 20) FireOnShip = true;
                // Defence is applied before any branch, so the player's ship and other ships
                // subtract the already reduced values.
                int CaseDmg = GetDmgCaseWithDefence(_case);
                int ParusDmg = GetDmgParusWithDefence(_parus);
                int TeamDmg = GetDmgTeamWithDefence(_team);

                if (is_Me) {
                    case_HP -= CaseDmg;
                    parus_HP -= ParusDmg;
                    team_HP -= TeamDmg;

                    // During the early tutorial, hull and sails cannot fall below 55% of max. With
                    // max hull 200, a hull of 90 is raised to 110.
                    if (TUT.TUT_enabled && TUT.proc < 152) {
                        if (case_HP.Get() < Max_HP_case.Get() * 0.55f) case_HP.Set(Mathf.RoundToInt(Max_HP_case.Get() * 0.55f));
                        if (parus_HP.Get() < Max_HP_parus.Get() * 0.55f) parus_HP.Set(Mathf.RoundToInt(Max_HP_parus.Get() * 0.55f));
                    }

                    // The profile arrays are indexed by CaseIndex - 1, so CaseIndex starts at 1.
                    // These are the same writes the type 5 heal makes, which keeps saved points in
                    // step after each change.
                    SavesManager.Profile.shipCaseHP[CaseIndex - 1] = case_HP; SavesManager.Profile.shipSailsHP[CaseIndex - 1] = parus_HP;


                    if (TeamDmg != 0) {
                        // Crew never drops below 15% of max once crew damage lands. When max crew
                        // is exactly 20, crew is set to round(3.0) = 3 on every crew hit, whatever
                        // its value before.
                        if (team_HP.Get() < Max_HP_team.Get() * 0.15f || Max_HP_team.Get() == 20) team_HP.Set(Mathf.RoundToInt(Max_HP_team.Get() * 0.15f));
                    }
					// These accumulators live on ConfigPanel, not on this ship, so damage builds
					// up across calls and is spent only in the checks below.
					ConfigPanel.DamageAccumP += ParusDmg;
					ConfigPanel.DamageAccumC += CaseDmg;
                    if (!TUT.TUT_enabled) {
                        int th = 8;
                        // The cast applies to healChance before multiplying, so a healChance of
                        // 2.7 gives 2 * 5 = 10.
                        int sk = (int)SavesManager.Skills.healChance * 5;
						// Each of the five hull ranks is checked once per call, in order. A rank
						// fires when accumulated hull damage exceeds its _CaseHP * 8 and the
						// profile holds one of it. Firing removes one, subtracts that threshold
						// and lowers morale. Example: _CaseHP 10 gives a threshold of 80, and an
						// accumulator of 100 drops to 20 before rank 2 is tested.
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C1._CaseHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0) >= 1) {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C1._CaseHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C1), 3, false, "-1 ");
                            // The removed crew turns into a wounded item of the same rank when the
                            // roll beats PercentKill minus the heal bonus. With PercentKill 50 and
                            // sk 10, rolls 41..99 pass, a 59% chance.
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -1, -1);
                        }
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C2._CaseHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C2._CaseHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C2), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -1, -2);
                        }
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C3._CaseHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C3._CaseHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C3), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -1, -2);
                        }
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C4._CaseHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C4._CaseHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C4), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -1, -2);
                        }
						if (ConfigPanel.DamageAccumC > TowarListLoad.TEAM_rank_C5._CaseHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumC -= TowarListLoad.TEAM_rank_C5._CaseHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_C5), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -2, -2);
                        }
						// Sail damage uses the same scheme with _ParuHP thresholds and its own
						// accumulator. It yields the same wounded ranks as the hull checks.
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P1._ParuHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 1, 0);
							ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P1._ParuHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P1), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -1, -1);
                        }
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P2._ParuHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P2._ParuHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P2), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -1, -2);
                        }
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P3._ParuHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P3._ParuHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P3), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -1, -2);
                        }
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P4._ParuHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P4._ParuHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P4), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -2, -2);
                        }
						if (ConfigPanel.DamageAccumP > TowarListLoad.TEAM_rank_P5._ParuHP * th && SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0) >= 1)
                        {
                            SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 1, 0);
                            ConfigPanel.DamageAccumP -= TowarListLoad.TEAM_rank_P5._ParuHP * th;
                            H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_P5), 3, false, "-1 ");
                            if (Random.Range(0, 100) > AdvCnfg.PercentKill - sk) SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 1, 0);
                            NewControlling.singletone.ChangeMorale(-1, -2, -2);
                        }
                    }
                } else {

                    // Other ships get the same point loss and crew floor, but no saving, tutorial
                    // clamp or crew item spending.
                    case_HP -= CaseDmg;
                    parus_HP -= ParusDmg;
                    team_HP -= TeamDmg;
                    if (TeamDmg != 0) {
                        if (team_HP.Get() < Max_HP_team.Get() * 0.15f || Max_HP_team.Get() == 20) team_HP.Set(Mathf.RoundToInt(Max_HP_team.Get() * 0.15f));
                    }
                }

                // Debuff thresholds: reload below 50% hull, slow below 60% sails, freeze below 15%
                // sails. Freeze always implies slow.
                debuf_C_reload = case_HP.Get() < Max_HP_case.Get() * 0.5f;
                debuf_P_slow = parus_HP.Get() < Max_HP_parus.Get() * 0.6f;
                debuf_P_freez = parus_HP.Get() < Max_HP_parus.Get() * 0.15f;

                if (is_Me) {
                    if (debuf_C_reload) H_Notify.AddNotify(H_Notify.singletone.Debuf_reload, 7, true, "notf_reload");
                    // Freeze hides the slow notice, so at most one sail notice shows per hit.
                    if (debuf_P_freez) H_Notify.AddNotify(H_Notify.singletone.Freez, 7, true, "notf_freez");
                    else if (debuf_P_slow) H_Notify.AddNotify(H_Notify.singletone.Slower, 7, true, "notf_slow");
                }


                if (_type != 0) {

                    if (_type == 1) {
                        // Poison adds 0.5 per hit. It adds 1 only for the player's own hits once
                        // Journal.snake reaches 100.
                        if (FromUs) { if (Journal.snake >= 100) PoisonTimer += 1; else PoisonTimer += 0.5f; } else PoisonTimer += 0.5f;
                    } else if (_type == 2) {
                        BlindTimer += 0.7f;
                    } else if (_type == 3) {
                        FireOnShip = true;
                    }
                }
            }

            // Types 4 and 5 count only for the player's own hits and do not depend on SyncTime.
            // They change the profile and the player's ship, not the ship that was hit.
            if (_type != 0) {
                if (_type == 4 && FromUs) {
                    SavesManager.Profile.currentArtefactPower += 1;
                    // Values 76..99 pass, a 24% chance of a second point. The cap is then applied
                    // once for both.
                    if (Random.Range(0, 100) > 75) SavesManager.Profile.currentArtefactPower += 1;
                    if (SavesManager.Profile.currentArtefactPower > ConfigPanel.__ArtefMagicMax) SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;
                    NewControlling.singletone.CheckArtefactEnabing();
                } else if (_type == 5 && FromUs) {
                    // Hull and crew heal only while above zero, but sails always gain 2. All three
                    // are then clamped to their maxima.
                    if (T_Core.MyShip.case_HP.Get() > 0) T_Core.MyShip.case_HP += 5;

                    if (T_Core.MyShip.team_HP.Get() > 0) T_Core.MyShip.team_HP += 1;

                    T_Core.MyShip.parus_HP += 2;
                    if (T_Core.MyShip.case_HP.Get() > T_Core.MyShip.Max_HP_case.Get()) T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
                    if (T_Core.MyShip.parus_HP.Get() > T_Core.MyShip.Max_HP_parus.Get()) T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
                    if (T_Core.MyShip.team_HP.Get() > T_Core.MyShip.Max_HP_team.Get()) T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());

                    // Saving and recomputing the player's debuffs here is needed because the
                    // damage branch above may not have run for the player's ship.
                    SavesManager.Profile.shipCaseHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.case_HP; SavesManager.Profile.shipSailsHP[T_Core.MyShip.CaseIndex - 1] = T_Core.MyShip.parus_HP;
                    T_Core.MyShip.debuf_C_reload = T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() * 0.5f;
                    T_Core.MyShip.debuf_P_slow = T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.6f;
                    T_Core.MyShip.debuf_P_freez = T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get() * 0.15f;
                    // Once sails are out of freeze, both boarding areas are switched off.
                    if (!T_Core.MyShip.debuf_P_freez) { T_Core.MyShip.BoardingArea1.SetActive(false); T_Core.MyShip.BoardingArea2.SetActive(false); }
                }
            }

            // Records the player's ship as the last attacker only for ships other than the
            // player's.
            if (!is_Me && FromUs) lastHitedBy = T_Core.MyShip;
            if (RefreshView) RefreshShipDamageView();
        }
    }

    public void RefreshShipDamageView() {
        if (!IsTower) {

            // Hull ratio maps to 0..6. Lower levels enable more overlays. Example: 50/100 * 6 = 3
            // turns on Damages[0..2] and off Damages[3..5]. CurTexCase avoids re-toggling when the
            // level is unchanged.
            NewTexCase = Mathf.Clamp(Mathf.RoundToInt(((float)case_HP.Get() / (float)Max_HP_case.Get()) * 6), 0, 6);
            if (CurTexCase != NewTexCase) {
                CurTexCase = NewTexCase;
                Damages[0].SetActive(NewTexCase < 6);
                Damages[1].SetActive(NewTexCase < 5);
                Damages[2].SetActive(NewTexCase < 4);
                Damages[3].SetActive(NewTexCase < 3);
                Damages[4].SetActive(NewTexCase < 2);
                Damages[5].SetActive(NewTexCase < 1);
            }

            // Crew ratio maps to 0..3, and each level step toggles a pair of deck objects. A sixth
            // object is optional, but indices 0..4 are written whenever the array is not empty.
            NewTexTeam = Mathf.Clamp(Mathf.RoundToInt(((float)team_HP.Get() / (float)Max_HP_team.Get()) * 3), 0, 3);
            if (CurTexTeam != NewTexTeam) {
                if (DamagesDeck.Length > 0) {
                    DamagesDeck[0].SetActive(NewTexTeam < 1);
                    DamagesDeck[1].SetActive(NewTexTeam < 1);
                    DamagesDeck[2].SetActive(NewTexTeam < 2);
                    DamagesDeck[3].SetActive(NewTexTeam < 2);
                    DamagesDeck[4].SetActive(NewTexTeam < 3);
                    if (DamagesDeck.Length == 6) DamagesDeck[5].SetActive(NewTexTeam < 3);
                }

                // CurTexTeam is stored only in this branch. Without the officer sprite, or with
                // zero max crew, the deck objects are set again on every refresh.
                if (AllowOffixerSprite) {
                    if (Max_HP_team.Get() == 0) Officers1.gameObject.SetActive(false);
                    else {
                        if (!Officers1.gameObject.activeSelf) Officers1.gameObject.SetActive(true);

                        // Maps crew 0..100% onto 0.1..1.0, so the bar never reads empty. Half crew
                        // gives 0.5 * 0.9 + 0.1 = 0.55.
                        Officers1.PercentHP = (Mathf.Clamp01(((float)team_HP.Get() / (float)Max_HP_team.Get())) * 0.9f) + 0.1f;
                        CurTexTeam = NewTexTeam;
                    }
                }
            }

            // Sail ratio maps to 0..2. ParusesDamage[2 - level] picks index 0 at full sails and
            // index 2 when they are nearly gone.
            NewTexPrs1 = Mathf.RoundToInt(((float)parus_HP.Get() / (float)Max_HP_parus.Get()) * 2);
            NewTexPrs1 = Mathf.Clamp(NewTexPrs1, 0, 2);
            if (CurTexPrs1 != NewTexPrs1) {
                CurTexPrs1 = NewTexPrs1;
                SetSailsTextureAndMaterial(ConfigPanel.Singleton.HerbListIconsAsTextures[HerbIndex], ParusesDamage[2 - NewTexPrs1]);
                UpdateSailsView();
            }
            // SetHerb runs on every refresh, not only on sail level changes.
            SetHerb(HerbIndex);
        }

        // Smoke shows below 60% hull and is set for towers too, outside the IsTower check.
        if (MySmokePFX != null)
            MySmokePFX.enableEmission = case_HP.Get() < Max_HP_case.Get() * 0.6f;
    }

    public static void RecalcShipList() {
        // FindObjectsOfType returns only active Ship components, so call this again after ships
        // are spawned, enabled or destroyed.
        ShipsArray = FindObjectsOfType<Ship>();
    }

    public static void RecalcMapShipList() {
        // Collects active GameObjects tagged MapShip. Inactive ones are left out until the list is
        // rebuilt.
        MapShipsArray = GameObject.FindGameObjectsWithTag("MapShip");
    }
}
