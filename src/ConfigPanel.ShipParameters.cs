/*
 * Rebuilds the player ship's derived statistics from scratch on every call. It resets the
 * accumulators to skill-based or fixed baselines, walks the profile's equipment slots to sum item
 * bonuses and apply cosmetic indices, then adds hull, sail and crew HP from crew items in storage
 * location 0. On the global map, in town or on a deep refresh, it pushes the results to the ship
 * info panel as changes against the previous call and as deltas against the base ship item,
 * computes sail and hull crew efficiency, and flags crew problems. A changed ship item respawns
 * the ship object in place, and in town any crew above the new ship's limit is moved to the town
 * store. Finally HP are rescaled to their old ratios, clamped to the new maxima, and relationships
 * refresh when the faction changed.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class ConfigPanel : MonoBehaviour
{
    #region Calcule
    /// <summary>
    /// DeepRefresh forces the info-panel block at 307 even when neither the global map nor the town
    /// is shown. RedGreenMechanic decides whether the per-parameter change markers are computed
    /// against the was___info_SHIP_* snapshot. The method does nothing at all when T_Core.MyShip is
    /// null.
    /// </summary>
    public static void CalculateShipParametrs(bool DeepRefresh = false, bool RedGreenMechanic = true)
    {
        SaveDataProfile prof = SavesManager.Profile;
        if (T_Core.MyShip != null)
        {
            // Snapshots taken before the reset so the end of the method can detect a faction
            // change (to call ChangeRelationships) and a ship change (to respawn the ship object).
            int was___FracIndex = FracIndex;
            int was___SHIP_FROM_LIST = __SHIP_FROM_LIST;
            float oldHP_case = 1;
            float oldHP_parus = 1;
            // Ratios are taken only when both maxima exceed 250; otherwise they stay 1 and the
            // restore at 742 is also skipped unless the new maxima pass the same test.
            if (T_Core.MyShip.Max_HP_case.Get() > 250 && T_Core.MyShip.Max_HP_parus.Get() > 250)
            {
                oldHP_case = (float)T_Core.MyShip.case_HP.Get() / (float)T_Core.MyShip.Max_HP_case.Get();
                oldHP_parus = (float)T_Core.MyShip.parus_HP.Get() / (float)T_Core.MyShip.Max_HP_parus.Get();
            }

            // Accumulators start from fixed baselines: trum extension from 1, the other sums from
            // 0. Cosmetic indices go back to defaults (flag 10, faction -1, case colour 2, decor
            // -1), so a slot emptied since the last call reverts its look.
            __TrumExtension = 1;
            __Mass = 0;
            __LootSearching = 0;
            FlagIndex = 10;
            FracIndex = -1;
            HerbIndex = 0;
            CaseColorIndex = 2;
            Decor_Index_Nose = -1;
            Decor_Index_Bort = -1;
            Decor_Index_Aura = -1;
            Decor_Index_Watr = -1;
            Decor_Index_Patch = -1;

            // Reset to 0 so that, when no SHIP-type item is equipped, the ship index becomes 0 and
            // the comparison at 435 may trigger a respawn.
            __SHIP_FROM_LIST = 0;
            __TeamMAX = 0;
            __PrecissionOnUs = 0;

            // Speed and manoeuvre start from the sail skills, truncated to int, before item
            // bonuses are added.
            __Speed = (int)SavesManager.Skills.sailsSpeed;
            __Maneur = (int)SavesManager.Skills.sailsManeurity;
            __ParusOpening = 0;
            __ArtefMagicMax = 0;
            __ArtefTovarLink[0] = null;
            __ArtefTovarLink[1] = null;
            __ArtefTovarLink[2] = null;
            __ArtefTovarLink[3] = null;
            __ReqEffect_pars = 0;
            __ReqEffect_case = 0;

            __Def_pars = 0;
            // Crew defence starts from the boarding-defence skill; hull and sail defence start
            // from 0.
            __Def_team = (int)SavesManager.Skills.abordageDefence;
            __Def_case = 0;

            __RepairCase = 0;
            __RepairPars = 0;

            // An active totemBuffs[4] adds 2 to each of the three defence values before items are
            // summed.
            if (prof.totemBuffs[4].Get() > 0)
            {
                __Def_case += 2;
                __Def_pars += 2;
                __Def_team += 2;
            }

            // Maxima are rebuilt by the slot loop (non-crew items) and the storage loop (crew
            // items by count). Crew maximum HP starts from 20 instead of 0.
            T_Core.MyShip.Max_HP_case.Set(0); //сбрасываем мах ХП корпуса и парусов, будет считать их обратно
            T_Core.MyShip.Max_HP_parus.Set(0); //сбрасываем мах ХП корпуса и парусов, будет считать их обратно
            T_Core.MyShip.Max_HP_team.Set(20);  //бонус к очкам брони абордажников
            __AbordReload = 0;
            __AbordDamage_min = 0;
            // Boarding maximum damage starts from the skill, while the minimum starts from 0; both
            // then sum item values.
            __AbordDamage_max = (int)SavesManager.Skills.abordageDamage;
            __distance_addon = (int)SavesManager.Skills.shootDistance;
            __CanonsShootCount = 0;
            // Precision is four points per skill level, plus 15 when totemBuffs[0] is active.
            // Example: skill 3 with the totem gives 12 + 15 = 27.
            __ShootZone_Precis = (int)SavesManager.Skills.shootPrecision * 4;
            if (prof.totemBuffs[0].Get() > 0)
            {
                __ShootZone_Precis += 15;
            }
            __ShootZone_PrecisTime = 0;     //накладывает коэффицент недолёта снарядов
            //доп.зона атаки в градусах, будут неучитываться 4 клетки спереди и сзади
            __ShootZone_Wide = 0;
            __ReloadSpeed = 0;
            __Rotate_speed = 0;
            __Rotate_limit = 0;

            __TeamXP_case = 0;
            __TeamXP_pars = 0;

            //скан карты на карте
            __ScanSpeed = 0;
            __ScanPARAMS = "000000";

            // s counts main artefact slots processed, whether filled or empty, up to
            // ArtefactsLimit. ActiveArtefacts starts at -1 and ends one below the number of filled
            // main slots, e.g. two filled slots give 1.
            int s = 0;
            ActiveArtefacts = -1;
            int totem_on = 0;
            // Clears all four artefact UI entries and per-slot data before refilling. Perk power
            // starts at six per artefactPower skill level, with 24 raised to 25: skill 3 gives 18,
            // skill 4 gives 25.
            for (int e = 0; e < 4; e++)
            {
                NewControlling.singletone.Artefact_ICON[e].gameObject.SetActive(false);
                NewControlling.singletone.Atefact_BG[e].gameObject.SetActive(false);

                Artef_perk_EnCost[e] = 0;
                Artef_perk_Power[e] = (int)SavesManager.Skills.artefactPower * 6;
                if (Artef_perk_Power[e] == 24) Artef_perk_Power[e] = 25;
                Artef_perk_Culldown[e] = 0;

                T_Core.MyShip.ArtefactOnBoard[e] = 0;
                T_Core.MyShip.ArtefactTovar[e] = null;
                __ArtefTovarLink[e] = null;
            }
            // Icons are refreshed right after clearing, before the loop repopulates the artefact
            // entries.
            Singleton.RefreshArtefSlotsIcons();

            // AllSlots_New is indexed with the same t, so it must have at least as many entries as
            // allSlotsEqIndx.
            for (int t = 0; t < prof.allSlotsEqIndx.Length; t++)
            {
                // A visible artefact slot whose Auto_InedxNumber equals MyMainLink counts as a
                // main slot and takes the next artefact position s. Only main slots that hold an
                // item fill the icon, the ship arrays and the link.
                if (Singleton.AllSlots_New[t].Visible && Singleton.AllSlots_New[t].Auto_InedxNumber == Singleton.AllSlots_New[t].MyMainLink && Singleton.AllSlots_New[t].EquipType == AWE_global.SlotType.Artefact && s < T_Core.MyShip.ArtefactsLimit)
                {
                    if (prof.allSlotsEqIndx[t].Get() >= 0)
                    {
                        // Two-step lookup: the slot holds an inventory index, itemProduct maps
                        // that to a catalogue index, and Tovars holds the item definition.
                        Tovar _towar = Singleton.TowarListLoad.Tovars[prof.itemProduct[prof.allSlotsEqIndx[t]]];

                        SetIconTovar(_towar, NewControlling.singletone.Artefact_ICON[s].GetComponent<Image>(), true);
                        NewControlling.singletone.Artefact_ICON[s].gameObject.SetActive(true);
                        NewControlling.singletone.Atefact_BG[s].gameObject.SetActive(true);
                        T_Core.MyShip.ArtefactOnBoard[s] = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.ArtefactTovar[s] = _towar;
                        __ArtefTovarLink[s] = _towar;
                        ActiveArtefacts += 1;
                    }
                    // s advances for empty main slots too, so artefact positions follow slot
                    // order, not the count of equipped artefacts.
                    s += 1;
                }
                // A linked artefact sub-slot adds its energy cost, power and cooldown to the perk
                // of the last main slot seen (s - 1). This relies on sub-slots coming after their
                // main slot in slot order. The s > 0 test keeps the index from reaching -1.
                if (s > 0 && Singleton.AllSlots_New[t].Auto_InedxNumber != Singleton.AllSlots_New[t].MyMainLink && Singleton.AllSlots_New[t].EquipType == AWE_global.SlotType.Artefact)
                {
                    if (prof.allSlotsEqIndx[t].Get() >= 0)
                    {
                        Tovar _towar = Singleton.TowarListLoad.Tovars[prof.itemProduct[prof.allSlotsEqIndx[t]]];
                        Artef_perk_EnCost[s - 1] += _towar._ArtefEnergyCost;
                        Artef_perk_Power[s - 1] += _towar._ArtefMagicPow;
                        Artef_perk_Culldown[s - 1] += _towar._ArtefCulldown;
                    }
                }

                // This summing branch applies to every enabled slot with a valid item, artefacts
                // included, so artefact items also add their stat fields. Visibility is not
                // checked here.
                if (prof.allSlotsEqIndx[t].Get() >= 0 && Singleton.AllSlots_New[t].Enabled && prof.itemProduct[prof.allSlotsEqIndx[t]] >= 0)
                {
                    Tovar _towar = Singleton.TowarListLoad.Tovars[prof.itemProduct[prof.allSlotsEqIndx[t]]];
                    __TrumExtension += _towar._TrumExtension;

                    // Else-if chain: each cosmetic type stores its index and applies it to the
                    // ship at once. Flag and faction both go through SetFlag and differ only by
                    // the bool argument. With duplicates of one type, the last slot in order wins.
                    if (_towar._Type == AWE_global.SlotType.Flag)
                    {
                        FlagIndex = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetFlag(FlagIndex, false);
                    }
                    else
                        if (_towar._Type == AWE_global.SlotType.Fraction)
                    {
                        FracIndex = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetFlag(FracIndex, true);
                    }
                    else
                            if (_towar._Type == AWE_global.SlotType.Herb)
                    {
                        HerbIndex = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetHerb(HerbIndex);
                    }
                    else
                                if (_towar._Type == AWE_global.SlotType.Case_color)
                    {
                        CaseColorIndex = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetCaseColor(CaseColorIndex);
                    }
                    else
                                    if (_towar._Type == AWE_global.SlotType.decor_aura)
                    {
                        Decor_Index_Aura = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Aura(Decor_Index_Aura);
                    }
                    else
                                        if (_towar._Type == AWE_global.SlotType.decor_water)
                    {
                        Decor_Index_Watr = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Water(Decor_Index_Watr);
                    }
                    else
                                            if (_towar._Type == AWE_global.SlotType.decor_patch)
                    {
                        Decor_Index_Patch = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Patch(Decor_Index_Patch);
                    }
                    else
                                                if (_towar._Type == AWE_global.SlotType.decor_bort)
                    {
                        Decor_Index_Bort = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Bort(Decor_Index_Bort);
                    }
                    else
                                                    if (_towar._Type == AWE_global.SlotType.decor_nose)
                    {
                        Decor_Index_Nose = _towar._UnvrsalSysIndex;
                        T_Core.MyShip.SetDecor_Nose(Decor_Index_Nose);
                    }

                    //другойзадел
                    if (_towar._Type == AWE_global.SlotType.SHIP)
                    {
                        // Checked outside the else-if chain; the ship index used for respawn
                        // comparison comes from the last SHIP-type slot in order.
                        __SHIP_FROM_LIST = _towar._UnvrsalSysIndex;
                    }
                    // From here on every equipped item adds its stat fields to the running sums,
                    // whatever its type.
                    __TeamMAX += _towar._TeamMAX;
                    __PrecissionOnUs += _towar._PrecissionOnUs;
                    __LootSearching += _towar._LootSearching;

                    __Speed += _towar._Speed;
                    __Maneur += _towar._Maneur;
                    __ParusOpening += _towar._ParusOpening;
                    __ArtefMagicMax += _towar._ArtefMagicMax;
                    __ReqEffect_pars += _towar._ReqEffect_pars;
                    __ReqEffect_case += _towar._ReqEffect_case;

                    __Def_pars += _towar._Def_pars;
                    __Def_team += _towar._Def_team;
                    __Def_case += _towar._Def_case;

                    __RepairCase += _towar._RepairCase;
                    __RepairPars += _towar._RepairPars;

                    // Crew-type items are left out here because their HP is added from storage at
                    // 276, multiplied by the count held.
                    if (_towar._Type != AWE_global.SlotType.Team_Abordage && _towar._Type != AWE_global.SlotType.Team_Parus && _towar._Type != AWE_global.SlotType.Team_Canon)
                    {
                        T_Core.MyShip.Max_HP_case += _towar._CaseHP;
                        T_Core.MyShip.Max_HP_parus += _towar._ParuHP;
                        T_Core.MyShip.Max_HP_team += _towar._TeamHP;
                    }

                    // The boarding reload sum is fed from the item's _AbordDmg_shoot field and is
                    // floored to 1 at 271.
                    __AbordReload += _towar._AbordDmg_shoot;
                    __AbordDamage_min += _towar._AbordDamage_min;
                    __AbordDamage_max += _towar._AbordDamage_max;
                    __CanonsShootCount += _towar._CanonsShootCount;

                    __ShootZone_Precis += _towar._Precision;
                    __ShootZone_PrecisTime += _towar._ShootZone_PrecisTime;

                    //аддон парусов за команду
                    if(_towar._Type == AWE_global.SlotType.Officer_Parus)__TeamXP_pars += _towar._TeamXP;

                    //аддон орудий
                    if (_towar._Type == AWE_global.SlotType.Officer_Canon) __TeamXP_case += _towar._TeamXP;

                    __ShootZone_Wide += _towar._ShootZone_Wide;
                    __distance_addon += _towar._distance;

                    __ReloadSpeed += _towar._ReloadSpeed;
                    __Rotate_speed += _towar._Rotate_speed;
                    __Rotate_limit += _towar._Rotate_limit;

                    //другое
                    __ScanSpeed += _towar._ScanSpeed;
                    // The last equipped item with a scan string longer than two characters
                    // supplies the flags.
                    if (_towar._ScanPARAMS.Length > 2) __ScanPARAMS = _towar._ScanPARAMS;

                    // Recounted after each summed item, so after the loop it holds the number of
                    // '1' flags in the final string, e.g. "101100" gives 3. If no slot reaches
                    // this branch, the previous value is kept.
                    ScanParamCnt = 0;
                    if (__ScanPARAMS[0] == '1') ScanParamCnt += 1;
                    if (__ScanPARAMS[1] == '1') ScanParamCnt += 1;
                    if (__ScanPARAMS[2] == '1') ScanParamCnt += 1;
                    if (__ScanPARAMS[3] == '1') ScanParamCnt += 1;
                    if (__ScanPARAMS[4] == '1') ScanParamCnt += 1;
                    if (__ScanPARAMS[5] == '1') ScanParamCnt += 1;
                }
                else
                    if (Singleton.AllSlots_New[t].EquipType == AWE_global.SlotType.Canonballs)
                {
                    totem_on += 1;
                }
            }

            // Called after the slot loop, so mass is recomputed from the full set of equipped
            // items.
            RecalcMass();

            // Both reload values are floored at 1, so an item set summing to 0 or less still
            // yields 1.
            if (__AbordReload < 1) __AbordReload = 1;
            if (__ReloadSpeed < 1) __ReloadSpeed = 1;


            //подсчёт бонусов от офицероф в трюмах
            for (int pp = 0; pp < prof.itemCount.Length; pp++)
            {
                if (prof.itemCount[pp] > 0 && prof.itemWhere[pp] == 0 && prof.itemProduct[pp]>=0)
                {
                    Tovar _tov = Singleton.TowarListLoad.Tovars[prof.itemProduct[pp]];
                    if (_tov._Type == AWE_global.SlotType.Team_Abordage || _tov._Type == AWE_global.SlotType.Team_Parus || _tov._Type == AWE_global.SlotType.Team_Canon)
                    {
                        int cnt = prof.itemCount[pp];

                        T_Core.MyShip.Max_HP_case += cnt * _tov._CaseHP;
                        T_Core.MyShip.Max_HP_parus += cnt * _tov._ParuHP;
                        T_Core.MyShip.Max_HP_team += cnt * _tov._TeamHP;
                    }
                }
            }

            // Seven energy points per artefactEnergy skill level are added after item energy has
            // been summed.
            __ArtefMagicMax += (int)prof.skills.artefactEnergy * 7;


            //апдейт энергопоказателей артефактов
            if (T_Core.MyShip != null)
                for (int e = 0; e < s; e++)
                {
                    if (T_Core.MyShip.ArtefactTovar[e] != null)
                    {
                        NewControlling.singletone.Artefact_txt_power[e].text = (T_Core.MyShip.ArtefactTovar[e]._ArtefMagicPow + Artef_perk_Power[e]).ToString() + "%";
                        NewControlling.singletone.Artefact_txt_energycost[e].text = "-" + (T_Core.MyShip.ArtefactTovar[e]._ArtefEnergyCost + Artef_perk_EnCost[e]).ToString();
                    }
                }


            // Panel output, crew efficiency and crew checks run only on the global map, in town,
            // or on a deep refresh.
            if (NewGlobalMap.MapShowed || Events.InTown || DeepRefresh)
            {
                // Each parameter is compared with the value stored by the previous call. The final
                // bool is false only for ReloadSpeed and ShootZonePrecisTime, and true for the
                // rest.
                if (RedGreenMechanic)
                {
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.Speed, was___info_SHIP_speed, __Speed, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.Maneur, was___info_SHIP_maneur, __Maneur, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.ParusOpening, was___info_SHIP_parusOpen, __ParusOpening, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.TrumExtension, was___info_SHIP_trumExtension, __TrumExtension, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.CanonsShootCount, was___info_SHIP_shootCount, __CanonsShootCount, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.ShootZoneWide, was___info_SHIP_shootZoneWide, __ShootZone_Wide, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.ReloadSpeed, was___info_SHIP_reloSpeed, __ReloadSpeed, false);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.Distance, was___info_SHIP_distance, __distance_addon, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.DefPars, was___info_SHIP_def_par, __Def_pars, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.DefTeam, was___info_SHIP_def_abo, __Def_team, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.DefCase, was___info_SHIP_def_case, __Def_case, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.ParuHP, was___info_SHIP_paruHP, T_Core.MyShip.Max_HP_parus.Get(), true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.TeamHP, was___info_SHIP_teamHP, T_Core.MyShip.Max_HP_team.Get(), true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.CaseHP, was___info_SHIP_caseHP, T_Core.MyShip.Max_HP_case.Get(), true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.RepairPars, was___info_SHIP_repairPars, __RepairPars, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.RepairCase, was___info_SHIP_repairCase, __RepairCase, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.TeamMAX, was___info_SHIP_teamMAX, __TeamMAX, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.AbordDamage, was___info_SHIP_abordageDmg, (__AbordDamage_min + __AbordDamage_max) / 2f, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.AbordReload, was___info_SHIP_abordageRelo, __AbordReload, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.Precision, was___info_SHIP_precis, __ShootZone_Precis, true);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.ShootZonePrecisTime, was___info_SHIP_precisTime, __ShootZone_PrecisTime, false);
                    Singleton.Info_ship_mobile.SetParameterChange(ShipParameters.ArtefMagicMax, was___info_SHIP_energy, __ArtefMagicMax, true);

                    // The snapshot is overwritten after the comparisons, so the next call marks
                    // changes relative to this result. It is updated only when RedGreenMechanic is
                    // true.
                    was___info_SHIP_speed = __Speed;
                    was___info_SHIP_maneur = __Maneur;
                    was___info_SHIP_parusOpen = __ParusOpening;
                    was___info_SHIP_trumExtension = __TrumExtension;
                    was___info_SHIP_shootCount = __CanonsShootCount;
                    was___info_SHIP_rotateLimit = __Rotate_limit;
                    was___info_SHIP_rotateSpeed = __Rotate_speed;
                    was___info_SHIP_shootZoneWide = __ShootZone_Wide;
                    was___info_SHIP_reloSpeed = __ReloadSpeed;
                    was___info_SHIP_distance = __distance_addon;
                    was___info_SHIP_def_par = __Def_pars;
                    was___info_SHIP_def_abo = __Def_team;
                    was___info_SHIP_def_case = __Def_case;
                    was___info_SHIP_paruHP = T_Core.MyShip.Max_HP_parus.Get();
                    was___info_SHIP_teamHP = T_Core.MyShip.Max_HP_team.Get();
                    was___info_SHIP_caseHP = T_Core.MyShip.Max_HP_case.Get();
                    was___info_SHIP_repairPars = __RepairPars;
                    was___info_SHIP_repairCase = __RepairCase;
                    was___info_SHIP_teamMAX = __TeamMAX;
                    was___info_SHIP_abordageDmg = (__AbordDamage_min + __AbordDamage_max) / 2f;
                    was___info_SHIP_abordageRelo = __AbordReload;
                    was___info_SHIP_precis = __ShootZone_Precis;
                    was___info_SHIP_precisTime = __ShootZone_PrecisTime;
                    was___info_SHIP_energy = __ArtefMagicMax;
                }

                // Deltas are relative to the equipped base ship item's own stats, e.g. speed 14 on
                // a base of 10 shows +4. Distance adds 10 to the addon before subtracting. Reload
                // and precision time get the localized seconds suffix.
                Tovar shipBase = Singleton.GetMyShipTovar();
                if (shipBase != null)
                {
                    string sec = " " + H_Localization.GetTextLang("sec", string.Empty);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.Speed, __Speed - shipBase._Speed, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.Maneur, __Maneur - shipBase._Maneur, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.ParusOpening, __ParusOpening - shipBase._ParusOpening, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.TrumExtension, __TrumExtension - shipBase._TrumExtension, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.CanonsShootCount, __CanonsShootCount - shipBase._CanonsShootCount, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.ShootZoneWide, __ShootZone_Wide - shipBase._ShootZone_Wide, true, string.Empty, 0.1f);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.ReloadSpeed, __ReloadSpeed - shipBase._ReloadSpeed, false, sec, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.Distance, 10 + __distance_addon - shipBase._distance, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.DefPars, __Def_pars - shipBase._Def_pars, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.DefTeam, __Def_team - shipBase._Def_team, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.DefCase, __Def_case - shipBase._Def_case, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.ParuHP, T_Core.MyShip.Max_HP_parus.Get() - shipBase._ParuHP, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.TeamHP, T_Core.MyShip.Max_HP_team.Get() - shipBase._TeamHP, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.CaseHP, T_Core.MyShip.Max_HP_case.Get() - shipBase._CaseHP, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.RepairPars, __RepairPars - shipBase._RepairPars, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.RepairCase, __RepairCase - shipBase._RepairCase, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.TeamMAX, __TeamMAX - shipBase._TeamMAX, true, string.Empty, 1);
                    // Boarding damage is compared by midpoint. When the midpoints are equal,
                    // compare stays null and the string stays empty. Otherwise the text shows
                    // signed min/max deltas, e.g. min +2 and max -1 give "+2/-1"; a zero delta
                    // prints as "0".
                    float was = (shipBase._AbordDamage_min + shipBase._AbordDamage_max) / 2f;
                    float willbe = (__AbordDamage_min + __AbordDamage_max) / 2f;
                    bool? compare = null;
                    if (was != willbe) compare = was < willbe;
                    string str = string.Empty;
                    if (was != willbe)
                    {
                        int dmg = __AbordDamage_min - shipBase._AbordDamage_min;
                        str += dmg > 0 ? "+" + dmg : dmg.ToString();
                        str += "/";
                        dmg = __AbordDamage_max - shipBase._AbordDamage_max;
                        str += dmg > 0 ? "+" + dmg : dmg.ToString();
                    }
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.AbordDamage, str, compare);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.AbordReload, __AbordReload - shipBase._AbordDmg_shoot, true, string.Empty, 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.Precision, __ShootZone_Precis - shipBase._Precision, true, "%", 1);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.ShootZonePrecisTime, __ShootZone_PrecisTime - shipBase._ShootZone_PrecisTime, false, sec, 0.1f);
                    Singleton.Info_ship_mobile.SetParameterDelta(ShipParameters.ArtefMagicMax, __ArtefMagicMax - shipBase._ArtefMagicMax, true, string.Empty, 1);
                }

                // Combined hull and sail HP as a rounded percentage of the combined maxima, capped
                // at 100. Example: 300 + 200 of 600 + 400 gives 50%.
                float full_hp = T_Core.MyShip.case_HP.Get() + T_Core.MyShip.parus_HP.Get();
                float to_full_hp = T_Core.MyShip.Max_HP_case.Get() + T_Core.MyShip.Max_HP_parus.Get();
                int HP = Mathf.RoundToInt(100f / to_full_hp * full_hp);
                if (HP > 100) HP = 100;
                Singleton.___info_SHIP_HP.text = HP.ToString() + "%";


                //добавим очков команды моря и суши
                __TeamXP_case += prof.GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Canon, 0);
                // Crew XP from cannon and sail crew held in location 0 is added to the officer XP
                // gathered in the slot loop.
                __TeamXP_pars += prof.GetTowarCountAsTeamXP(AWE_global.SlotType.Team_Parus, 0);

                //у нас теперь активные роли по которым считаем бонусы,
                //но неактивные тоже будут занимать место на корабле!
                int team_own_pars = prof.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus, 0);
                // Each crew group is counted, wounded included, because all of them take places on
                // the ship even when they give no bonus.
                int team_own_abo = prof.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);
                int team_own_case = prof.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon, 0);
                int team_own_hurted = prof.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded, 0);
                
                // Efficiency is 0.01 + 0.99 × XP / requirement. With requirement 100: XP 50 gives
                // 0.505, XP 100 gives 1.0, and XP 130 gives 1.297, capped to 1.2 below. A zero
                // requirement leaves 0.01.
                if (__ReqEffect_pars != 0) Efective_Parus = 0.01f + (0.99f / (float)__ReqEffect_pars) * (float)__TeamXP_pars;
                else Efective_Parus = 0.01f;
                if (__ReqEffect_case != 0) Efective_Case = 0.01f + (0.99f / (float)__ReqEffect_case) * (float)__TeamXP_case;
                else Efective_Case = 0.01f;

                if (Efective_Parus > 1.2f) Efective_Parus = 1.2f;
                if (Efective_Case > 1.2f) Efective_Case = 1.2f;

                // Slot icons and ship artefacts are refreshed only after all stats, including
                // artefact data, are final.
                Singleton.RefreshAllSlotsIcons();
                T_Core.MyShip.ResetMyArtefacts(); //поплавим артефакты


                // The crew-problem indicator shows when the total crew, wounded included, is below
                // __TeamMAX or when any wounded are present.
                Singleton.AvailableTeamProblems.gameObject.SetActive((team_own_pars + team_own_case + team_own_abo + team_own_hurted) < __TeamMAX || team_own_hurted > 0);
            }

            //если смена корабля
            if (was___SHIP_FROM_LIST != __SHIP_FROM_LIST)
            {

                // The ship ID, layer, X/Z position and rotation are captured before
                // DestroyImmediate, because the old object is gone afterwards. Outside main
                // gameplay the rotation is forced to -180.
                int staytrackNumber = T_Core.MyShip.UniqueID;
                int staytrackLayer = T_Core.MyShip.gameObject.layer;
                float staytrackPosX = T_Core.MyShip.transform.position.x;
                float staytrackPosZ = T_Core.MyShip.transform.position.z;
                float staytrackRotation = T_Core.MyShip.Ship_RotationCurr360;
                if (!H_Core.Main_Gameplay) staytrackRotation = -180;

                DestroyImmediate(T_Core.MyShip.gameObject);
                // The new ship is spawned with the recomputed ship index, flag and faction. Its
                // layer is restored through LastSpounedShip, and its HP comes from the profile's
                // per-ship arrays, indexed by the new ship index.
                T_Core.MySelf.InitShipAsPlayer(__SHIP_FROM_LIST, staytrackNumber, FlagIndex, FracIndex, staytrackPosX, staytrackPosZ, staytrackRotation);
                T_Core.LastSpounedShip.gameObject.layer = staytrackLayer;

                T_Core.MyShip.case_HP = prof.shipCaseHP[__SHIP_FROM_LIST];
                T_Core.MyShip.parus_HP = prof.shipSailsHP[__SHIP_FROM_LIST];
            }

            // Slot 59's item drives the ship-button icon and the crew-capacity check below.
            if (prof.allSlotsEqIndx[59].Get() >= 0)
            {
                Tovar Ship2 = Singleton.TowarListLoad.Tovars[prof.itemProduct[prof.allSlotsEqIndx[59]]];

                SetIconTovar(Ship2, Singleton.ConfigShipBtn_icon);

                //начнём проверять вмещение команды по людям на новом корабле
                if (NewGlobalMap.MapShowed || Events.InTown)
                {
                    //предыдущий корабль
                    int was_ship = WasShip;
                    // Stored as -(index + 1), e.g. ship index 3 becomes -4. A change is detected
                    // by comparing against the value kept from the previous call.
                    WasShip = -(Ship2._UnvrsalSysIndex + 1);
                    // Only in town and only when that stored value changed, items in slots now
                    // disabled or hidden are unequipped by setting the slot to -1.
                    if (was_ship != WasShip && Events.InTown)
                    {
                        Singleton.RefreshAllSlotsIcons();

                        //проверка редстоуна и болтам место
                        for (int slot = 0; slot < Singleton.AllSlots_New.Length; slot++)
                        {
                            if (prof.allSlotsEqIndx[slot].Get() >= 0)
                            {
                                if (!Singleton.AllSlots_New[slot].Enabled || !Singleton.AllSlots_New[slot].Visible)
                                {
                                    prof.allSlotsEqIndx[slot].Set(-1);
                                }
                            }
                        }

                        //накопим команду
                        int neeww_VPB_count = prof.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0) + prof.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Canon, 0) + prof.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Parus, 0) + prof.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_wunded, 0);
                        if (neeww_VPB_count > Ship2._TeamMAX)
                        {
                            int had = neeww_VPB_count - Ship2._TeamMAX;

                            for (int r = 0; r < had; r++)
                            {
                                // Because one pass can remove several units, this test ends the
                                // work early once the count fits. Example: TeamMAX 10 with 13 crew
                                // gives 3 passes, and the first pass may already remove three
                                // ranks.
                                if (neeww_VPB_count > Ship2._TeamMAX)
                                {
                                    //a1
                                    int IDshipTovar = TowarListLoad.TEAM_rank_A1._SysIndex;
                                    // A ranks are moved to the town store unchanged: one is taken
                                    // from location 0 and one is added at Events.InTown_SAVEINDEX.
                                    if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                    {
                                        prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                        prof.AddTovarUNIVERSAL(IDshipTovar, 1, Events.InTown_SAVEINDEX);
                                        neeww_VPB_count--;
                                    }

                                    //a2
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_A2._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(IDshipTovar, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //a3
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_A3._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(IDshipTovar, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //a4
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_A4._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(IDshipTovar, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //a5
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_A5._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(IDshipTovar, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //c1
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_C1._SysIndex;
                                        // C and P ranks are taken from location 0, but the town
                                        // store receives the A rank with the same number (C1 and
                                        // P1 become A1, and so on).
                                        int putIfCharged = TowarListLoad.TEAM_rank_A1._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //c2
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_C2._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A2._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //c3
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_C3._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A3._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //c4
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_C4._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A4._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //c5
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_C5._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A5._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //p1
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_P1._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A1._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //p2
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_P2._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A2._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //p3
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_P3._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A3._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //p4
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_P4._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A4._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //p5
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_P5._SysIndex;
                                        int putIfCharged = TowarListLoad.TEAM_rank_A5._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            prof.AddTovarUNIVERSAL(putIfCharged, 1, Events.InTown_SAVEINDEX);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //что там у вас wund
                                    //w1
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        // Wounded ranks are only decremented from location 0;
                                        // nothing is added to the town store for them.
                                        IDshipTovar = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //w2
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //w3
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //w4
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            neeww_VPB_count--;
                                        }
                                    }

                                    //w5
                                    if (neeww_VPB_count > Ship2._TeamMAX)
                                    {
                                        IDshipTovar = TowarListLoad.TEAM_rank_Wund5._SysIndex;
                                        if (prof.GetTowarCountUNIVERSAL(IDshipTovar, 0) > 0)
                                        {
                                            prof.DecTowarUNIVERSAL(IDshipTovar, 1, 0);
                                            neeww_VPB_count--;
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }


            // HP ratios are restored only when the ship did not change and both new maxima exceed
            // 250. On a ship change, the HP loaded from the profile arrays are kept instead.
            if (was___SHIP_FROM_LIST == __SHIP_FROM_LIST && T_Core.MyShip.Max_HP_case.Get() > 250 && T_Core.MyShip.Max_HP_parus.Get() > 250)
            {
                T_Core.MyShip.case_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * oldHP_case));
                T_Core.MyShip.parus_HP.Set(Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * oldHP_parus));
            }

            // All three flags are computed before any HP is written. Each current HP at or above
            // its new maximum is set to that maximum, e.g. after a sail item is removed.
            bool over_case = T_Core.MyShip.Max_HP_case.Get() <= T_Core.MyShip.case_HP.Get();
            bool over_parus = T_Core.MyShip.Max_HP_parus.Get() <= T_Core.MyShip.parus_HP.Get();
            bool over_team = T_Core.MyShip.Max_HP_team.Get() <= T_Core.MyShip.team_HP.Get();
            if (over_case)
            {
                T_Core.MyShip.case_HP.Set(T_Core.MyShip.Max_HP_case.Get());
            }
            if (over_parus)
            {
                T_Core.MyShip.parus_HP.Set(T_Core.MyShip.Max_HP_parus.Get());
            }
            if (over_team)
            {
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
            }

            // In town the repair option is re-evaluated against the new HP and maxima.
            if (Events.InTown)
            {
                Singleton.ShowRepairOrNot();
            }

            // Outside the fight UI, crew HP is always refilled to the new crew maximum.
            if (!NEW_UI_aditional.singletne.UI_fight.activeSelf)
            {
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
            }

            // Relationships are recomputed only when the faction index differs from the one
            // captured at the start, including a change to or from -1.
            if (FracIndex != was___FracIndex)
            {
                ChangeRelationships();
            }
        }
    }
    #endregion
}
