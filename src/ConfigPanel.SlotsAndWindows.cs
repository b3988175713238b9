/*
 * Drives the configuration panel's slot buttons and its sub-window navigation. Slot handlers
 * unequip, equip or reopen the equipment dialog for one main slot and three perk slots, using the
 * cached LAST_* selection fields, and then recalculate ship parameters. Each sub-window opener
 * (equipment, artefacts, decor, skills, team, storage and market, faction change, mail) starts
 * with EnterSubWindow, which unwinds pending back actions and hides the other panels; clicking an
 * opener whose panel is already open calls Call_BACK instead. Back navigation runs on a stack of
 * actions: Call_BACK pops and runs one, and only an empty stack falls through to CloseScreens,
 * which resets panels, camera, title and help data.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class ConfigPanel : MonoBehaviour
{
    public void Click_Unequip()
    {
        // Keep the item before LAST_T_MP123 is nulled below, so the suggestion list can still be
        // refreshed for it at the end.
        Tovar tBuffer = LAST_T_MP123;

        // -1 means no slot container is selected, so the profile is not written in that case.
        if (LAST_Con_MP123 != -1)
        {
            profile.allSlotsEqIndx[LAST_Con_MP123].Set(-1);
        }
        // The four cached slot selections are compared by item index, not by object; every one
        // that matches the unequipped item is reset, so a stale M or P1..P3 entry cannot point at
        // the removed item.
        if (LAST_Tindx_MP123 == LAST_Tindx_M)
        {

            LAST_T_M = null; LAST_Tindx_M = -1;
        }
        if (LAST_Tindx_MP123 == LAST_Tindx_P1)
        {
            LAST_T_P1 = null; LAST_Tindx_P1 = -1;
        }
        if (LAST_Tindx_MP123 == LAST_Tindx_P2)
        {
            LAST_T_P2 = null; LAST_Tindx_P2 = -1;
        }
        if (LAST_Tindx_MP123 == LAST_Tindx_P3)
        {
            LAST_T_P3 = null; LAST_Tindx_P3 = -1;
        }
        // The active selection is cleared only after the comparisons above, which still need
        // LAST_Tindx_MP123.
        LAST_T_MP123 = null;
        LAST_Tindx_MP123 = -1;


        if (LAST_Con_MP123 != -1)
        {
            // Re-triggers the slot's own click handler after the profile change, so the slot's
            // view is rebuilt from the now-empty index.
            AllSlots_New[LAST_Con_MP123].ClickME();
        }

        // Both calls use the buffered item and full recalculation, so the list and the ship stats
        // agree with the new empty slot.
        Refresh_Predlog_List(tBuffer);
        CalculateShipParametrs(true, true);
    }

    /// <summary>
    /// Equips the item picked in the list into the selected slot container. It runs only when an
    /// item is picked and the container index is 0 or higher, and it does nothing when the picked
    /// item is already the one in that slot.
    /// </summary>
    public void Click_Change_or_Equip()
    {


        if (LAST_InList != null && LAST_Con_MP123 >= 0)
        {
            if (LAST_T_MP123 != LAST_InList)
            {
                // The item's itemWhere entry is set to 0 before the slot records its index.
                profile.itemWhere[LAST_Tindx_InList] = 0;
                profile.allSlotsEqIndx[LAST_Con_MP123].Set(LAST_Tindx_InList);
                AllSlots_New[LAST_Con_MP123].ClickME();
                CalculateShipParametrs(true, true);
                // Only under the ship filter is the repair marker refreshed, since a ship change
                // can change current and maximum hull and sail HP.
                if (LAST_ListFilter == AWE_global.SlotType.SHIP)
                {
                    ShowRepairOrNot();
                }
            }
        }
    } 

    /// <summary>
    /// Reopens the equipment dialog focused on the main slot, if it is selectable. v is the
    /// profile's count of the slotted item, or 0 when the slot is empty.
    /// </summary>
    public void ClickMainSlot()
    {
        if (LAST_selectable_M)
        {
            int v = 0;


            if (LAST_T_M != null)
            {
                v = profile.GetTowarCountUNIVERSAL(LAST_T_M._SysIndex, 0);
            }

            // In each group the first argument picks the active slot and the next four give the
            // full main, P1, P2, P3 set; only the leading argument differs between the four slot
            // handlers.
            Show_Refresh_Equipment_Universal(LAST_Con_M, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3,
                                             LAST_T_M, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null,
                                             LAST_Tindx_M, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false,
                                             LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3,
                                             LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3,
                                             true, true, true, LAST_ListFilter, false, true, false, v, null, true);

        }

    }

    /// <summary>
    /// Same as ClickMainSlot, but the leading container, item and index are perk slot 1.
    /// </summary>
    public void ClickPerkSlot_1()
    {
        if (LAST_selectable_P1)
        {
            int v = 0;


            if (LAST_T_P1 != null)
            {
                v = profile.GetTowarCountUNIVERSAL(LAST_T_P1._SysIndex, 0);
            }

            Show_Refresh_Equipment_Universal(LAST_Con_P1, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3,
                                             LAST_T_P1, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null,
                                             LAST_Tindx_P1, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false,
                                             LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3,
                                             LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3,
                                             true, true, true, LAST_ListFilter, false, true, false, v, null, true);

        }
    }

    /// <summary>
    /// Same as ClickMainSlot, but the leading container, item and index are perk slot 2.
    /// </summary>
    public void ClickPerkSlot_2()
    {
        if (LAST_selectable_P2)
        {
            int v = 0;


            if (LAST_T_P2 != null)
            {
                v = profile.GetTowarCountUNIVERSAL(LAST_T_P2._SysIndex, 0);
            }

            Show_Refresh_Equipment_Universal(LAST_Con_P2, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3,
                                             LAST_T_P2, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null,
                                             LAST_Tindx_P2, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false,
                                             LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3,
                                             LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3,
                                             true, true, true, LAST_ListFilter, false, true, false, v, null, true);

        }
    }

    /// <summary>
    /// Same as ClickMainSlot, but the leading container, item and index are perk slot 3.
    /// </summary>
    public void ClickPerkSlot_3()
    {
        if (LAST_selectable_P3)
        {
            int v = 0;


            if (LAST_T_P3 != null)
            {
                v = profile.GetTowarCountUNIVERSAL(LAST_T_P3._SysIndex, 0);
            }

            Show_Refresh_Equipment_Universal(LAST_Con_P3, LAST_Con_M, LAST_Con_P1, LAST_Con_P2, LAST_Con_P3,
                                             LAST_T_P3, LAST_T_M, LAST_T_P1, LAST_T_P2, LAST_T_P3, null,
                                             LAST_Tindx_P3, LAST_Tindx_M, LAST_Tindx_P1, LAST_Tindx_P2, LAST_Tindx_P3, -1, false,
                                             LAST_selectable_M, LAST_selectable_P1, LAST_selectable_P2, LAST_selectable_P3,
                                             LAST_vis_M, LAST_vis_P1, LAST_vis_P2, LAST_vis_P3,
                                             true, true, true, LAST_ListFilter, false, true, false, v, null, true);

        }
    }

    public Color Normal_text
    {
        get
        {
            return Normal_text_mobile;
        }
    }

    /// <summary>
    /// Adds step to PushSide while Click_Next subtracts it, so one Prev and one Next with the same
    /// step (default 200) cancel out.
    /// </summary>
    public void Click_Prev(float step = 200)
    {
        PushSide += step;
    }

    public void Click_Next(float step = 200)
    {
        PushSide -= step;
    }

    public Text PiastrOutput
    {
        get
        {
            return PiastrOutputMobile;
        }
    }

    /// <summary>
    /// Shows the slot details panel and its background, and hides the suggestion list and
    /// Close_In_describe.
    /// </summary>
    public void Slot_Click(int localF)
    {
        NEW_UI_aditional.singletne.UI_slot_details.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(true);
        NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(false);
        Close_In_describe.SetActive(false);

    }

    /// <summary>
    /// Opens the town-visit mail only when its delegate is set; with no delegate nothing happens,
    /// unlike Call_MAIL, which logs.
    /// </summary>
    public void Call_MAIL_townVisit()
    {
        if (Twn_Btn_MAIL_TownVisit_delegate != null)
        {

            // EnterSubWindow runs first so the back stack and other panels are cleared before the
            // mail view appears.
            EnterSubWindow();
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            
            HideEquipmentDialog();
            // The NPC camera is switched only when the pirate animation object exists.
            if (PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }
            // The button is hidden before the delegate runs, so the delegate sees it already off.
            Twn_Btn_MAIL_TownVisit.SetActive(false);
            Twn_Btn_MAIL_TownVisit_delegate();
        }
    }

    /// <summary>
    /// Same sequence as Call_MAIL_townVisit for the plain mail button, but a missing delegate is
    /// logged.
    /// </summary>
    public void Call_MAIL()
    {
        if (Twn_Btn_MAIL_delegate != null)
        {
            EnterSubWindow();
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            
            HideEquipmentDialog();
            if (PirateAnimation.singletone != null)
            {
                PirateAnimation.singletone.gameObject.SetActive(true);
                H_camera.ChangeCamera("CameraNPC");
            }
            Twn_Btn_MAIL.SetActive(false);
            Twn_Btn_MAIL_delegate();
        }
        else
        {
            Debug.Log("CallMail==null! fail!");
        }
    }

    /// <summary>
    /// Repair counts as available only in a town event with the repair service on; it is needed
    /// only if hull or sail HP is below its maximum. Example: hull 80 of 100 and full sails gives
    /// needRepairNow true, so the marker is shown.
    /// </summary>
    public void ShowRepairOrNot()
    {
        bool isRepairNowAvailable = Events.Town_Event != null && Events.InTown && Events.InTown_serv_repair;
        bool needRepairNow = false;

        if (isRepairNowAvailable)
            needRepairNow = (T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get() || T_Core.MyShip.parus_HP.Get() < T_Core.MyShip.Max_HP_parus.Get());

        if (needRepairNow)
        {
            // isRepairNowAvailable is always true here, since needRepairNow can only be set when
            // it is.
            AvailableShipAsSlot.gameObject.SetActive(isRepairNowAvailable);
            AvailableShipAsSlot.RedMarkerMobile();
            Services_Repair.singletone.ProgerssbarChanging();
        }
        else
            AvailableShipAsSlot.gameObject.SetActive(false);
    }

    /// <summary>
    /// Toggles the equipment window; the selector moves to button 5 even when the click closes the
    /// window.
    /// </summary>
    public void CallEquipment()
    {
        SelectorCONFIG.transform.position = buttonsCONFIG[5].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            // Stats are recalculated with the first flag false before the panel is shown.
            CalculateShipParametrs(false, true);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            
            HideEquipmentDialog();
            RefreshAllSlotsIcons();
            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_9"));
            // The pushed Call_BACK makes the mobile back button visible; the desktop back button
            // is then made non-interactable, saving its previous state for
            // RestoreBackBtnInteractableMobile.
            PushBackActionMobile(Call_BACK);
            SetBackBtnInteractableMobile(false);
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the artefact window. No back action is pushed, so after EnterSubWindow empties the
    /// stack, Call_BACK from here goes straight to CloseScreens.
    /// </summary>
    public void CallArtefact()
    {
        SelectorCONFIG.transform.position = buttonsCONFIG[3].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_artef.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            CalculateShipParametrs(false, true);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            
            HideEquipmentDialog();
            RefreshAllSlotsIcons();
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the decor window, keyed on the platform-specific decor panel.
    /// </summary>
    public void CallDecor()
    {
        SelectorCONFIG.transform.position = buttonsCONFIG[0].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_decor_by_platform.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(true);
            // BackBtn is hidden again right after EnterSubWindow turned it on, leaving only the
            // mobile back action.
            BackBtn.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            
            HideEquipmentDialog();
            RefreshAllSlotsIcons();
            PushBackActionMobile(Call_BACK);
            SetBackBtnInteractableMobile(false);
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the captain skills window. Outside free explore it switches the ship view and
    /// camera; in free explore it shows and unlocks the cursor instead.
    /// </summary>
    public void CallHeroXP()
    {
        SelectorCONFIG.transform.position = buttonsCONFIG[1].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(true);
            if (!Explore.Singletone.FREE_EXPLORE)
            {
                T_Core.MyShip.SetShipView(Ship.ViewType.CaptainSkills);
                H_camera.ChangeCamera("CameraNPCship");
            }
            else
            {
                H_input.Show_Cursor();
                Cursor.lockState = CursorLockMode.None;
            }
            NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_skill"));
            SetBackBtnInteractableMobile(false);
            Info_ship_mobile.ChangeState(true);
            Info_ship_mobile.gameObject.SetActive(true);
            Info_ship_mobile.FillShipParameters(GetMyShipTovar());
            // The info panel's original anchor is captured here, moved to y 0, and restored by the
            // pushed back action before Call_BACK continues the unwinding.
            var infoShipAnchPos = Info_ship_mobile.RectTransform.anchoredPosition;
            Info_ship_mobile.RectTransform.anchoredPosition = new Vector2(infoShipAnchPos.x, 0);
            PushBackActionMobile(() =>
            {
                Info_ship_mobile.RectTransform.anchoredPosition = infoShipAnchPos;
                Call_BACK();
            });

            CurrentHelpDataMobile = Skills.Instance.HelpData;
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the team window; tavern layout changes apply only when the platform panel is the
    /// generic UI_conf_team.
    /// </summary>
    public void Call_TeamWindow()
    {
        SelectorCONFIG.transform.position = buttonsCONFIG[4].transform.position;

        if (!NEW_UI_aditional.singletne.UI_conf_team_by_platform.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            
            if (NEW_UI_aditional.singletne.UI_conf_team_by_platform == NEW_UI_aditional.singletne.UI_conf_team)
            {

                if (Events.InTown_serv_tabern)
                {
                    Team_managment_new.singletone.TabernBG.SetActive(true);
                    Team_managment_new.singletone.TabernBG_2.SetActive(true);
                    Team_managment_new.singletone.TabernBG_3.SetActive(true);
                }
                else
                {
                    // Without a tavern, both current and target offsets are set to 410 and the
                    // anchor snapped to it, so the panel appears in place rather than sliding.
                    Team_managment_new.OffsetX = 410;
                    Team_managment_new.TargOffsetX = 410;
                    Vector3 backup = Team_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                    backup.x = 410;
                    Team_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = backup;

                    Team_managment_new.singletone.TabernBG.SetActive(false);
                    Team_managment_new.singletone.TabernBG_2.SetActive(false);
                    Team_managment_new.singletone.TabernBG_3.SetActive(false);
                }
            }

            NEW_UI_aditional.singletne.UI_conf_team_by_platform.SetActive(true);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);

            if (NEW_UI_aditional.singletne.UI_conf_team_by_platform == NEW_UI_aditional.singletne.UI_conf_team)
            {

                // These flags are set only for the generic team panel.
                Team_managment_new.SetTabern = false;
                Team_managment_new.SetShipOnly = true;
            }
            
            HideEquipmentDialog();
            Singleton.RefreshAllSlotsIcons();
            SetBackBtnInteractableMobile(false);
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Toggles the storage and market window and picks its horizontal offset. In town: market
    /// present gives 0, else storage gives 428, else 295; outside town it is 295 with all three
    /// parts hidden. Example: town with storage and no market gives 428.
    /// </summary>
    public void Call_Trum_Store_Storage()
    {
        SelectorCONFIG.transform.position = buttonsCONFIG[6].transform.position;

        if (!NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf)
        {
            EnterSubWindow();
            SelectorCONFIG.SetActive(true);
            CalculateShipParametrs(false, true);
            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);

            if (Events.Singletone != null && Events.InTown)
            {
                Analytics.singletone.EventShopVisited();
                Trum_managment_new.singletone.Storage.SetActive(Events.InTown_serv_storage);
                // The no-store text is shown whenever in town, independent of which services
                // exist.
                Trum_managment_new.singletone.NoStoreText.SetActive(true);
                Trum_managment_new.singletone.Market.SetActive(Events.InTown_serv_market);

                if (Events.InTown_serv_market)
                {
                    Trum_managment_new.OffsetX = 0;
                    Trum_managment_new.TargOffsetX = 0;
                }
                else
                {
                    if (Events.InTown_serv_storage)
                    {
                        Trum_managment_new.OffsetX = 428;
                        Trum_managment_new.TargOffsetX = 428;
                    }
                    else
                    {
                        Trum_managment_new.OffsetX = 295;
                        Trum_managment_new.TargOffsetX = 295;
                    }
                }

                // The anchor's x is snapped to the chosen target offset so the panel opens already
                // in place.
                Vector3 backup = Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                backup.x = Trum_managment_new.TargOffsetX;
                Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = backup;
            }
            else
            {
                Trum_managment_new.OffsetX = 295;
                Trum_managment_new.TargOffsetX = 295;
                Vector3 backup = Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition;
                backup.x = 295;
                Trum_managment_new.singletone.GetComponent<RectTransform>().anchoredPosition = backup;

                Trum_managment_new.singletone.Storage.SetActive(false);
                Trum_managment_new.singletone.NoStoreText.SetActive(false);
                Trum_managment_new.singletone.Market.SetActive(false);
            }
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(true);

            HideEquipmentDialog();
            RefreshAllSlotsIcons();
            PushBackActionMobile(Call_BACK);
            SetBackBtnInteractableMobile(false);
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// Leaves the configuration screens for the global map, unless the boarding result is showing,
    /// in which case nothing happens.
    /// </summary>
    public void Call_Exit()
    {
        if (!NewControlling.singletone.BoardingResult.activeSelf)
        {
            // Ends the swimming tutorial: time scale back to 1 and every config button that has a
            // Button component made interactable again.
            if (TUT.TUT_swimming_enabled)
            {
                H_Core.SetSlowMo(1);
                TUT.TUT_swimming_enabled = false;
                for (int i = 0; i < Singleton.buttonsCONFIG.Length; i++)
                {
                    if (Singleton.buttonsCONFIG[i].GetComponent<Button>() != null)
                    {
                        Singleton.buttonsCONFIG[i].GetComponent<Button>().interactable = true;
                    }
                }
                H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
            }

            // Back runs first so the top pending back action or CloseScreens executes before the
            // panels are forced off below.
            if (BackBtn.activeSelf)
            {
                Call_BACK();
            }

            // Unused assets are released and a collection forced before the map is shown.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_decor.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
            NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
            NewGlobalMap.singletone.ShowMap(true);

        }
    }

    /// <summary>
    /// Toggles the faction change window and calls the menu's pause or resume with true after
    /// pushing its back action.
    /// </summary>
    public void CallFactionChange()
    {
        if (!NEW_UI_aditional.singletne.UI_faction_change_mobile.activeSelf)
        {
            EnterSubWindow();
            NEW_UI_aditional.singletne.UI_faction_change_mobile.SetActive(true);
            PushBackActionMobile(Call_BACK);
            H_Menu.singletone.MM_ResumeOrPause(true);
        }
        else
        {
            Call_BACK();
        }
    }

    /// <summary>
    /// The back Button lives on BackBtn's first child and is looked up with GetComponent on every
    /// access.
    /// </summary>
    public Button BackBtnSelf { get { return BackBtn.transform.GetChild(0).GetComponent<Button>(); } }

    public bool BackBtnInteractable
    {
        get { return BackBtnSelf.interactable; }
        set { BackBtnSelf.interactable = true; }
    }

    /// <summary>
    /// After a push the stack has at least one entry, so the mobile back button is always shown
    /// here.
    /// </summary>
    public void PushBackActionMobile(Action backAction)
    {
        backBtnMobileActions.Push(backAction);
        BackBtnMobile.gameObject.SetActive(backBtnMobileActions.Count > 0);
    }

    /// <summary>
    /// Returns null on an empty stack; popping the last entry hides the mobile back button.
    /// </summary>
    public Action PopBackActionMobile()
    {
        if (backBtnMobileActions.Count == 0) return null;
        var action = backBtnMobileActions.Pop();
        BackBtnMobile.gameObject.SetActive(backBtnMobileActions.Count > 0);
        return action;
    }

    public bool AnyBackButtonsActive {
        get
        {
            return BackBtn.activeSelf || BackBtnMobile.gameObject.activeSelf;
        }
    }

    public GameObject BuyShopPartButton
    {
        get { return buyShopPartButton; }
    }

    public GameObject TownUpgradeBtn
    {
        get { return townUpgradeBtn; }
    }

    public GameObject TownUpgradeBtnBack
    {
        get { return townUpgradeBtnBack; }
    }

    /// <summary>
    /// Only one previous state is kept: two calls in a row overwrite it, so Restore returns to the
    /// state before the second call.
    /// </summary>
    public void SetBackBtnInteractableMobile(bool interactable)
    {
        backBtnInteractablePrev = BackBtnSelf.interactable;
        BackBtnSelf.interactable = interactable;
    }

    public void RestoreBackBtnInteractableMobile()
    {
        BackBtnSelf.interactable = backBtnInteractablePrev;
    }

    /// <summary>
    /// Common entry for every sub-window. Call_BACK_All runs all pending back actions and then
    /// CloseScreens, so each window starts from a reset panel set.
    /// </summary>
    public void EnterSubWindow()
    {
        Call_BACK_All();
        HideEquipmentDialog();
        RefreshAllSlotsIcons();
        NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(false);
        // Leaving the skill window also exits first-person view and fully recalculates stats; this
        // is skipped when it was not open.
        if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
            H_camera.CurCamera.Exit_firstPerson();
            CalculateShipParametrs(true, true);
        }
        QWEST_window.singletone.MyWindow.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
        NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
        NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
        
        // Back button alpha becomes 0.85 while a sub-window is open; CloseScreens sets it back to
        // 0.75.
        var btnImg = BackBtn.transform.GetChild(0).GetComponent<Image>();
        btnImg.color = new Color(btnImg.color.r, btnImg.color.g, btnImg.color.b, 0.85f);
        BackBtn.transform.GetChild(0).GetComponent<Image>().color = btnImg.color;
        NEW_UI_aditional.singletne.UIConfVisibleExtra = false;
       
        BackBtn.SetActive(true);
        Twn_Btn_MAIL.SetActive(false);
        Twn_Btn_MAIL_TownVisit.SetActive(false);
        ShowRepairOrNot();
    }

    public void CallSettings()
    {
        H_Menu.singletone.MM_CallMenu();
    }

    /// <summary>
    /// result is true when a stacked back action ran, and false when the stack was empty and
    /// CloseScreens ran instead.
    /// </summary>
    public void Call_BACK(ref bool result)
    {
        var action = PopBackActionMobile();

        if (action != null)
        {
            action();

            result = true;
        }
        else
        {
            CloseScreens();

            result = false;
        }
    }

    /// <summary>
    /// Runs only the top back action; CloseScreens is used only when none is stacked.
    /// </summary>
    public void Call_BACK()
    {
        var action = PopBackActionMobile();

        if (action != null)
        {
            action();
        }
        else
        {
            CloseScreens();
        }
    }

    /// <summary>
    /// Pops until the stack is empty; an action that itself calls Call_BACK consumes the next entry
    /// too. CloseScreens always runs at the end, even if actions already closed things.
    /// </summary>
    public void Call_BACK_All()
    {
        var action = PopBackActionMobile();

        while (action != null)
        {
            action();
            action = PopBackActionMobile();
        }

        CloseScreens();
    }

    /// <summary>
    /// All closing work runs only when either back button is interactable. The final cursor relock
    /// check below runs regardless.
    /// </summary>
    private void CloseScreens()
    {   
        if (BackBtnSelf.interactable || BackBtnMobile.interactable)
        {
            SelectorCONFIG.SetActive(false);
            // The shop is found by object name; leaving it while visible in a town shows an
            // interstitial and records the shop visit in the profile.
            GameObject shopScreen = GameObject.Find("TRUM_STORE_STORAGE");
            if (Events.InTown && (Events.Town_Event != null) && (shopScreen != null) && shopScreen.activeSelf)
            {
                Advertising.singleton.ShowInterstitialVideo();
                SavesManager.Profile.advertisements.wasInShop = true;
            }
            // An open suggestion dialog takes priority: only it closes, and every other panel
            // stays as it is.
            if (NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf)
            {
                Singleton.HideEquipmentDialog();
                Singleton.RefreshAllSlotsIcons();
            }
            else
            {

                if (BackBtn.activeSelf || BackBtnMobile.interactable)
                {
                    if (PirateAnimation.singletone != null)
                    {
                        PirateAnimation.singletone.gameObject.SetActive(false);
                    }
                    if (NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
                    {
                        NewControlling.singletone.UpdatemainPanel();
                    }

                    BackBtn.SetActive(false);
                    NEW_UI_aditional.singletne.UI_conf_decor_by_platform.SetActive(false);
                    NEW_UI_aditional.singletne.UI_conf_qwest.SetActive(false);
                    QWEST_window.singletone.MyWindow.SetActive(false);
                    NEW_UI_aditional.singletne.UI_conf_artef.SetActive(false);
                    NEW_UI_aditional.singletne.UI_conf_team_by_platform.SetActive(false);
                    NEW_UI_aditional.singletne.UI_conf_equip.SetActive(false);
                    NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
                    NEW_UI_aditional.singletne.UI_faction_change_mobile.SetActive(false);
                    // The main camera is restored only when neither the global map nor explore
                    // mode is active.
                    if (!NewGlobalMap.MapShowed && !Explore.ExploreMode)
                    {
                        H_camera.ChangeCamera("H_Camera_Main");
                    }
                    T_Core.MyShip.PirateOnShip.SetActive(false);
                    if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
                    {
                        NEW_UI_aditional.singletne.UI_conf_skill.SetActive(false);
                        H_camera.CurCamera.Exit_firstPerson();
                        CalculateShipParametrs(true, true);
                    }
                    Twn_Btn_MAIL.SetActive(false);
                    Twn_Btn_MAIL_TownVisit.SetActive(false);
                    InTownRefreshQwests = 0.01f;
                    Info_ship_mobile.ChangeState(false);
                    Info_ship_mobile.gameObject.SetActive(false);
                    var btnImg = BackBtn.transform.GetChild(0).GetComponent<Image>();
                    btnImg.color = new Color(btnImg.color.r, btnImg.color.g, btnImg.color.b, 0.75f);
                    BackBtn.transform.GetChild(0).GetComponent<Image>().color = btnImg.color;
                    NEW_UI_aditional.singletne.UIConfVisibleExtra = true;

                    // Title stays empty outside a town. Help data: town (not free explore) gives
                    // town help and the town name; map shown gives map help; any other case gives
                    // ship control help, so helpData is always assigned.
                    string title = string.Empty;
                    HelpContentData helpData = null;

                    if (Events.InTown && (Events.Town_Event != null) && !Explore.Singletone.FREE_EXPLORE)
                    {
                        title = H_Localization.GetTextLang(Events.Town_Event.NAME);
                        helpData = TownButtonsHelpData;
                    }
                    else if (NewGlobalMap.MapShowed)
                    {
                        helpData = NewGlobalMap.singletone.HelpData;
                    }
                    else if (!NewGlobalMap.MapShowed)
                    {
                        helpData = ShipControllingHelpData;
                    }

                    NEW_UI_aditional.singletne.SetTopTitleOnMobile(title);
                    CurrentHelpDataMobile = helpData;
                    // Restores the interactable state saved by the last
                    // SetBackBtnInteractableMobile call.
                    RestoreBackBtnInteractableMobile();
                }
            }
        }
        // In free explore the cursor is hidden and locked again unless the exit-to-ship prompt,
        // storage and market, team or skill panel is still visible.
        if (Explore.Singletone.FREE_EXPLORE && !Explore.Singletone.ExitToShipFromFreeLanding.activeSelf && !NEW_UI_aditional.singletne.UI_trum_storage_market.activeSelf && !NEW_UI_aditional.singletne.UI_conf_team.activeSelf && !NEW_UI_aditional.singletne.UI_conf_skill.activeSelf)
        {
            H_input.Hide_Cursor();
            Cursor.lockState = CursorLockMode.Locked;
        }
    }
}
