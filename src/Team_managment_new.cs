/*
 * Drives a team screen built on item counts in the saved profile: ranks 1 to 5 of the P, A, C and
 * Wund groups in slot 0, and the town slot Events.InTown_SAVEINDEX, which is shown for ranks 2 to
 * 5. Refresh and RefreshTabern read those counts and show or hide icons, labels and buttons.
 * Click_MOVE_TEAM, GradeIt and HealIt change counts and then refresh through the static singletone
 * set in Awake. Click_MOVE_TEAM checks the team limit against cnt_summ, which only Refresh
 * recomputes. Update turns a horizontal swipe into a target X of 0 or 410 and eases the panel
 * toward it.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

/// <summary>
/// The handlers refresh singletone rather than this, so with more than one instance only the last
/// one awakened has its display updated, even when the click came from another.
/// </summary>
public class Team_managment_new : MonoBehaviour
{
    /// <summary>
    /// Each block is shown only when slot 0 holds at least one item of the matching officer slot
    /// type; see Refresh_Block_officerst_visiblity, which runs only from OnEnable.
    /// </summary>
    public GameObject Offic_block_parus;
    public GameObject Offic_block_abord;
    public GameObject Offic_block_canon;

    /// <summary>
    /// Filled by Refresh as "team XP / required" from ConfigPanel, for the P and C groups
    /// respectively.
    /// </summary>
    public Text Effect_det_parus;
    public Text Effect_det_canon;

    /// <summary>
    /// Current anchored X of this panel. It is static, so every instance shares it and it keeps its
    /// value when the panel is disabled and enabled again.
    /// </summary>
    public static float OffsetX;
    /// <summary>
    /// Target for OffsetX. Update sets it to 0 on SetTabern and to 410 on SetShipOnly, then eases
    /// OffsetX toward it.
    /// </summary>
    public static float TargOffsetX;

    /// <summary>
    /// One-shot requests that any code can raise; Update reads and clears them on its next frame.
    /// If both are raised in the same frame, SetShipOnly is handled second, so the target ends at
    /// 410.
    /// </summary>
    public static bool SetTabern;
    public static bool SetShipOnly;
    public GameObject TabernBG;
    public GameObject TabernBG_2;
    public GameObject TabernBG_3;

    /// <summary>
    /// Assigned in Awake; Click_MOVE_TEAM, GradeIt and HealIt call Refresh through it.
    /// </summary>
    public static Team_managment_new singletone;
    /// <summary>
    /// Written only by Refresh; each _shadow label always receives the same string as its partner.
    /// </summary>
    public Text ___info_team_all_count;
    public Text ___info_team_effect_1;
    public Text ___info_team_effect_3;
    public Text ___info_team_Strelok;
    public Text ___info_team_Reserve;
    public Text ___info_team_count_Wunded;
    public Text ___info_team_count_Wunded_title;
    public Text ___info_team_xp_have;
    public Text ___info_team_xp_have_shadow;
    public Text ___info_team_medicine;
    public Text ___info_team_medicine_shadow;


    /// <summary>
    /// Indexed by rank minus one (0 to 4) for the Wund, P, A and C groups. RefreshTabern uses
    /// team_rest 0 to 3 for ranks 2 to 5 in the town slot and team_hire 0 to 2. HealIt reads
    /// team_wund visibility to pick the rank to heal, so these must reflect the last Refresh.
    /// </summary>
    public Image[] team_rest;
    public Image[] team_hire;
    public Image[] team_wund;
    public Image[] team_paru;
    public Image[] team_abor;
    public Image[] team_case;

    public GameObject hire_salag;

    /// <summary>
    /// Count labels parallel to the icon arrays above, with the same indexing; price_hire follows
    /// team_hire's three entries.
    /// </summary>
    public Text[] count_rest;
    public Text[] price_hire;
    public Text[] count_wund;
    public Text[] count_paru;
    public Text[] count_abor;
    public Text[] count_case;

    /// <summary>
    /// Drag price panel shown by ShowDragPricer and hidden by HideDraggingPricer; Drag_TovIcon
    /// shows the dragged item's icon.
    /// </summary>
    public GameObject DraggerPricer;
    public Slider Drag_Slider;
    public Text Drag_Count;
    public Image Drag_TovIcon;
    public Sprite PiastresPriceIcon;
    /// <summary>
    /// Per-group totals for P, A and C in slot 0, reset and summed in Refresh.
    /// </summary>
    int cnt_prs;
    int cnt_abr;
    int cnt_can;

    /// <summary>
    /// Total Wund items in slot 0, recomputed by Refresh; static so other code can read it.
    /// </summary>
    public static int cnt_wun;

    /// <summary>
    /// Sum of the P, A, C and Wund totals from the last Refresh. Click_MOVE_TEAM subtracts it from
    /// ConfigPanel.__TeamMAX to decide whether units may come back from the town slot, so it is
    /// stale until Refresh runs after any other change to the profile.
    /// </summary>
    public static int cnt_summ;

    /// <summary>
    /// Twelve buttons matching GradeIt's index: 0 to 3 raise P1 to P4, 4 to 7 raise A1 to A4 and 8
    /// to 11 raise C1 to C4, one rank each.
    /// </summary>
    public GameObject[] GradeButtons;
    /// <summary>
    /// Visibility of MoveBtns[i] follows the source group of Click_MOVE_TEAM case i+1: entries 0 to
    /// 19 need that single rank present, and 20 to 22 need any rank of P, A or C present plus town
    /// conditions.
    /// </summary>
    public GameObject[] MoveBtns;

    /// <summary>
    /// Instantiated twice per animated move in Click_MOVE_TEAM; the prefab must carry a flyAnim
    /// component and a RectTransform.
    /// </summary>
    public GameObject FlyPrefab;

    public GameObject HealButton;

    /// <summary>
    /// A group total capped at MAX_STRELOK and the surplus beyond it, both set by Refresh; strelok
    /// never exceeds the cap and reserve is never negative.
    /// </summary>
    public static int strelok;
    public static int reserve;

    /// <summary>
    /// Armed when a touch starts in Update and cleared once a swipe is detected or while the
    /// progress bar slider is visible, so each touch gives at most one swipe.
    /// </summary>
    bool SlideDetection;

    /// <summary>
    /// Shows the drag price panel with a slider limited to limitDrag. The icon is set only when the
    /// panel goes from hidden to shown, so later calls while it stays open keep the first item's
    /// icon.
    /// </summary>
    public void ShowDragPricer(float CountFloat, int Count, Tovar TovarLink, Sprite TovSprite, int limitDrag)
    {
        Drag_Slider.maxValue = limitDrag;
        Drag_Slider.direction = Slider.Direction.LeftToRight;
        // Slider position is a 3:1 blend of CountFloat and Count; for CountFloat 2 and Count 6 it
        // is (6 + 6) / 4 = 3. Unity's Slider clamps the value into its range, so a result above
        // limitDrag shows as full.
        Drag_Slider.value = ((CountFloat * 3) + (float)Count) / 4f;
        Drag_Count.text = Count.ToString();

        // Checked before SetActive below, so activeSelf still tells whether the panel was already
        // open.
        if (!DraggerPricer.activeSelf)
        {

            Drag_TovIcon.gameObject.SetActive(true);
            Drag_TovIcon.sprite = ConfigPanel.GetIconTovar(TovarLink);
        }

        DraggerPricer.SetActive(true);

    }

    public void HideDraggingPricer()
    {
        DraggerPricer.SetActive(false);
    }

    /// <summary>
    /// Moves one unit per click, chosen by f. Cases 1 to 20 swap a unit between groups at the same
    /// rank in slot 0; 21 to 23 send the lowest present rank of P, A or C from slot 0 to the town
    /// slot; 24 to 27 bring one unit of rank 2 to 5 back from the town slot as an A unit. For f
    /// outside 1 to 27, type and both indices stay -1, so nothing is saved or animated.
    /// </summary>
    public void Click_MOVE_TEAM(int f)
    {
        // All reads and writes below go through this one profile object.
        SaveDataProfile sdp = SavesManager.Profile;

        int movTov = -1;
        int toTov = -1;

        int type = -1;

        // Free places left on the team, e.g. __TeamMAX 20 and cnt_summ 18 give 2; zero or less
        // blocks cases 24 to 27.
        int max_team_check = ConfigPanel.__TeamMAX - cnt_summ;

        // Only shows a message, and not during the tutorial; the actual block is the
        // max_team_check test inside cases 24 to 27, which leaves type, movTov and toTov at -1 so
        // nothing is saved.
        if (max_team_check <= 0 && (f >= 24 && f <= 27))
        {
            if (!TUT.TUT_enabled)
            {
                H_Message.ShowMessage("full_team", "ok");
            }
        }

        // In cases 1 to 20, type is f minus one: 0 to 4 move A to P, 5 to 9 P to A, 10 to 14 C to
        // A and 15 to 19 A to C, each for rank (type mod 5) plus one. Example: f 13 gives type 12
        // and moves C3 to A3.
        switch (f)
        {
            case 1:
                movTov = TowarListLoad.TEAM_rank_A1._SysIndex;
                type = 0;
                toTov = TowarListLoad.TEAM_rank_P1._SysIndex;
                break;

            case 2:
                movTov = TowarListLoad.TEAM_rank_A2._SysIndex;
                type = 1;
                toTov = TowarListLoad.TEAM_rank_P2._SysIndex;
                break;

            case 3:
                movTov = TowarListLoad.TEAM_rank_A3._SysIndex;
                type = 2;
                toTov = TowarListLoad.TEAM_rank_P3._SysIndex;
                break;

            case 4:
                movTov = TowarListLoad.TEAM_rank_A4._SysIndex;
                type = 3;
                toTov = TowarListLoad.TEAM_rank_P4._SysIndex;
                break;

            case 5:
                movTov = TowarListLoad.TEAM_rank_A5._SysIndex;
                type = 4;
                toTov = TowarListLoad.TEAM_rank_P5._SysIndex;
                break;

            case 6:
                movTov = TowarListLoad.TEAM_rank_P1._SysIndex;
                type = 5;
                toTov = TowarListLoad.TEAM_rank_A1._SysIndex;
                break;

            case 7:
                movTov = TowarListLoad.TEAM_rank_P2._SysIndex;
                type = 6;
                toTov = TowarListLoad.TEAM_rank_A2._SysIndex;
                break;

            case 8:
                movTov = TowarListLoad.TEAM_rank_P3._SysIndex;
                type = 7;
                toTov = TowarListLoad.TEAM_rank_A3._SysIndex;
                break;

            case 9:
                movTov = TowarListLoad.TEAM_rank_P4._SysIndex;
                type = 8;
                toTov = TowarListLoad.TEAM_rank_A4._SysIndex;
                break;

            case 10:
                movTov = TowarListLoad.TEAM_rank_P5._SysIndex;
                type = 9;
                toTov = TowarListLoad.TEAM_rank_A5._SysIndex;
                break;

            case 11:
                movTov = TowarListLoad.TEAM_rank_C1._SysIndex;
                type = 10;
                toTov = TowarListLoad.TEAM_rank_A1._SysIndex;
                break;

            case 12:
                movTov = TowarListLoad.TEAM_rank_C2._SysIndex;
                type = 11;
                toTov = TowarListLoad.TEAM_rank_A2._SysIndex;
                break;

            case 13:
                movTov = TowarListLoad.TEAM_rank_C3._SysIndex;
                type = 12;
                toTov = TowarListLoad.TEAM_rank_A3._SysIndex;
                break;

            case 14:
                movTov = TowarListLoad.TEAM_rank_C4._SysIndex;
                type = 13;
                toTov = TowarListLoad.TEAM_rank_A4._SysIndex;
                break;

            case 15:
                movTov = TowarListLoad.TEAM_rank_C5._SysIndex;
                type = 14;
                toTov = TowarListLoad.TEAM_rank_A5._SysIndex;
                break;

            case 16:
                movTov = TowarListLoad.TEAM_rank_A1._SysIndex;
                type = 15;
                toTov = TowarListLoad.TEAM_rank_C1._SysIndex;
                break;

            case 17:
                movTov = TowarListLoad.TEAM_rank_A2._SysIndex;
                type = 16;
                toTov = TowarListLoad.TEAM_rank_C2._SysIndex;
                break;

            case 18:
                movTov = TowarListLoad.TEAM_rank_A3._SysIndex;
                type = 17;
                toTov = TowarListLoad.TEAM_rank_C3._SysIndex;
                break;

            case 19:
                movTov = TowarListLoad.TEAM_rank_A4._SysIndex;
                type = 18;
                toTov = TowarListLoad.TEAM_rank_C4._SysIndex;
                break;

            case 20:
                movTov = TowarListLoad.TEAM_rank_A5._SysIndex;
                type = 19;
                toTov = TowarListLoad.TEAM_rank_C5._SysIndex;
                break;


            // Takes the lowest P rank with any count in slot 0, checking P1 first; the same item
            // is then added to the town slot, so source and target index match. Cases 22 and 23 do
            // the same for A and C.
            case 21:
                if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_P1._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_P2._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_P3._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_P4._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_P5._SysIndex;
                }

                // All three outgoing town cases share type 20, which selects the slot 0 to town
                // save branch and triggers RefreshTabern.
                type = 20;
                toTov = movTov;

                break;

            case 22:
                if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_A1._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_A2._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_A3._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_A4._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_A5._SysIndex;
                }

                type = 20;
                toTov = movTov;

                break;

            case 23:

                if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_C1._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_C2._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_C3._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_C4._SysIndex;
                }
                else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0) > 0)
                {
                    movTov = TowarListLoad.TEAM_rank_C5._SysIndex;
                }

                type = 20;
                toTov = movTov;

                break;

            // Brings back a rank 2 unit from the town slot, taking A2 first, then C2, then P2, and
            // always storing it in slot 0 as A2; cases 25 to 27 do the same for ranks 3 to 5.
            case 24:
                if (max_team_check > 0)
                {
                    type = 23;

                    if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_A2._SysIndex;
                    }
                    else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_C2._SysIndex;
                    }
                    else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_P2._SysIndex;
                    }

                    toTov = TowarListLoad.TEAM_rank_A2._SysIndex;
                }

                break;

            case 25:
                if (max_team_check > 0)
                {
                    type = 23;

                    if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_A3._SysIndex;
                    }
                    else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_C3._SysIndex;
                    }
                    else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_P3._SysIndex;
                    }

                    toTov = TowarListLoad.TEAM_rank_A3._SysIndex;
                }

                break;

            case 26:
                if (max_team_check > 0)
                {
                    type = 23;

                    if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_A4._SysIndex;
                    }
                    else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_C4._SysIndex;
                    }
                    else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_P4._SysIndex;
                    }

                    toTov = TowarListLoad.TEAM_rank_A4._SysIndex;
                }

                break;

            case 27:
                if (max_team_check > 0)
                {
                    type = 23;

                    if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_A5._SysIndex;
                    }
                    else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_C5._SysIndex;
                    }
                    else if (sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, Events.InTown_SAVEINDEX) > 0)
                    {
                        movTov = TowarListLoad.TEAM_rank_P5._SysIndex;
                    }

                    toTov = TowarListLoad.TEAM_rank_A5._SysIndex;
                }

                break;
        }

        // Save branches: type 23 removes from the town slot and adds to slot 0, type 20 does the
        // reverse, and cases 1 to 20 move within slot 0.
        if (type == 23)
        {
            sdp.DecTowarUNIVERSAL(movTov, 1, Events.InTown_SAVEINDEX);
            sdp.AddTovarUNIVERSAL(toTov, 1, 0, false, true);
        }
        else if (type == 20 || type == 21 || type == 22)
        {
            sdp.DecTowarUNIVERSAL(movTov, 1, 0);
            sdp.AddTovarUNIVERSAL(toTov, 1, Events.InTown_SAVEINDEX, false, true);
        }
        else if (movTov != -1 || toTov != -1)
        {
            sdp.DecTowarUNIVERSAL(movTov, 1, 0);
            sdp.AddTovarUNIVERSAL(toTov, 1, 0, false, true);
        }


        // Each animation spawns two flyAnim copies at the source icon, both flying to the target
        // icon: the first shows the source sprite, the second shows the target sprite, starts
        // fully transparent (Color.white * 0 zeroes alpha too) and has InvertAlpha set. Positions
        // are read before Refresh hides an emptied icon. Types 0 to 4 fly from team_abor to
        // team_paru at index type.
        if (type >= 0 && type <= 4)
        {
            GameObject fly = Instantiate(FlyPrefab, team_abor[type].transform.position, team_abor[type].transform.rotation, team_abor[type].transform.parent);

            fly.GetComponent<flyAnim>().To = team_paru[type].transform.position;
            fly.GetComponent<flyAnim>().Myself.sprite = team_abor[type].sprite;
            fly.GetComponent<RectTransform>().sizeDelta = team_abor[type].GetComponent<RectTransform>().sizeDelta;

            GameObject Back = Instantiate(FlyPrefab, fly.transform.position, fly.transform.rotation, fly.transform.parent);

            Back.GetComponent<flyAnim>().To = team_paru[type].transform.position;
            Back.GetComponent<flyAnim>().InvertAlpha = true;
            Back.GetComponent<flyAnim>().Myself.sprite = team_paru[type].sprite;
            Back.GetComponent<flyAnim>().Myself.color = Color.white * 0;
            Back.GetComponent<RectTransform>().sizeDelta = team_paru[type].GetComponent<RectTransform>().sizeDelta;
        }
        else if (type >= 5 && type <= 9)
        {
            // Types 5 to 9 fly from team_paru to team_abor; Dif, type minus 5, is the rank index.
            int Dif = type - 5;
            GameObject fly = Instantiate(FlyPrefab, team_paru[Dif].transform.position, team_paru[Dif].transform.rotation, team_paru[Dif].transform.parent);

            fly.GetComponent<flyAnim>().To = team_abor[Dif].transform.position;
            fly.GetComponent<flyAnim>().Myself.sprite = team_paru[Dif].sprite;
            fly.GetComponent<RectTransform>().sizeDelta = team_paru[type - 5].GetComponent<RectTransform>().sizeDelta;

            GameObject Back = Instantiate(FlyPrefab, fly.transform.position, fly.transform.rotation, fly.transform.parent);

            Back.GetComponent<flyAnim>().To = team_abor[Dif].transform.position;
            Back.GetComponent<flyAnim>().InvertAlpha = true;
            Back.GetComponent<flyAnim>().Myself.sprite = team_abor[Dif].sprite;
            Back.GetComponent<flyAnim>().Myself.color = Color.white * 0;
            Back.GetComponent<RectTransform>().sizeDelta = team_abor[Dif].GetComponent<RectTransform>().sizeDelta;
        }
        else if (type >= 10 && type <= 14)
        {
            // Types 10 to 14 fly from team_case to team_abor at rank index type minus 10.
            int Dif = type - 10;
            GameObject fly = Instantiate(FlyPrefab, team_case[Dif].transform.position, team_case[Dif].transform.rotation, team_case[Dif].transform.parent);

            fly.GetComponent<flyAnim>().To = team_abor[Dif].transform.position;
            fly.GetComponent<flyAnim>().Myself.sprite = team_case[Dif].sprite;
            fly.GetComponent<RectTransform>().sizeDelta = team_case[type - 10].GetComponent<RectTransform>().sizeDelta;

            GameObject Back = Instantiate(FlyPrefab, fly.transform.position, fly.transform.rotation, fly.transform.parent);

            Back.GetComponent<flyAnim>().To = team_abor[Dif].transform.position;
            Back.GetComponent<flyAnim>().InvertAlpha = true;
            Back.GetComponent<flyAnim>().Myself.sprite = team_abor[Dif].sprite;
            Back.GetComponent<flyAnim>().Myself.color = Color.white * 0;
            Back.GetComponent<RectTransform>().sizeDelta = team_abor[Dif].GetComponent<RectTransform>().sizeDelta;
        }
        else if (type >= 15 && type <= 19)
        {
            // Types 15 to 19 fly from team_abor to team_case at rank index type minus 15.
            int Dif = type - 15;
            GameObject fly = Instantiate(FlyPrefab, team_abor[Dif].transform.position, team_abor[Dif].transform.rotation, team_abor[Dif].transform.parent);

            fly.GetComponent<flyAnim>().To = team_case[Dif].transform.position;
            fly.GetComponent<flyAnim>().Myself.sprite = team_abor[Dif].sprite;
            fly.GetComponent<RectTransform>().sizeDelta = team_abor[type - 15].GetComponent<RectTransform>().sizeDelta;

            GameObject Back = Instantiate(FlyPrefab, fly.transform.position, fly.transform.rotation, fly.transform.parent);

            Back.GetComponent<flyAnim>().To = team_case[Dif].transform.position;
            Back.GetComponent<flyAnim>().InvertAlpha = true;
            Back.GetComponent<flyAnim>().Myself.sprite = team_case[Dif].sprite;
            Back.GetComponent<flyAnim>().Myself.color = Color.white * 0;
            Back.GetComponent<RectTransform>().sizeDelta = team_case[Dif].GetComponent<RectTransform>().sizeDelta;
        }

        // Only the town transfers (types 20 and 23) change the town slot, so only they redraw it;
        // Refresh then runs after every click, even when nothing moved.
        if(type >= 20)
        {
            singletone.RefreshTabern();
        }

      

        singletone.Refresh();

    }


    /// <summary>
    /// Upgrades one unit by one rank, paid in XP. index is the GradeButtons index, and the cost is
    /// its position within the group plus one, so index 6 (A3 to A4) costs 3 XP, matching the
    /// thresholds Refresh uses to show the buttons. XP is taken before the items change.
    /// </summary>
    public void GradeIt(int index)
    {
        int XP_COST = 1;

        if(index == 1 || index == 5 || index == 9)
        {
            XP_COST = 2;
        }

        if (index == 2 || index == 6 || index == 10)
        {
            XP_COST = 3;
        }

        if (index == 3 || index == 7 || index == 11)
        {
            XP_COST = 4;
        }

        SavesManager.Profile.ChangeXpPoints(-XP_COST, true);

        // GradeTovID is the rank gained: index 0 to 3 give P2 to P5, 4 to 7 give A2 to A5, 8 to 11
        // give C2 to C5.
        int GradeTovID = -1;

        if (index == 0)
        {
            GradeTovID = TowarListLoad.TEAM_rank_P2._SysIndex;
        }
        else
        if (index == 1)
        {
            GradeTovID = TowarListLoad.TEAM_rank_P3._SysIndex;
        }
        else
        if (index == 2)
        {
            GradeTovID = TowarListLoad.TEAM_rank_P4._SysIndex;
        }
        else
        if (index == 3)
        {
            GradeTovID = TowarListLoad.TEAM_rank_P5._SysIndex;
        }
        else
        if (index == 4)
        {
            GradeTovID = TowarListLoad.TEAM_rank_A2._SysIndex;
        }
        else
        if (index == 5)
        {
            GradeTovID = TowarListLoad.TEAM_rank_A3._SysIndex;
        }
        else
        if (index == 6)
        {
            GradeTovID = TowarListLoad.TEAM_rank_A4._SysIndex;
        }
        else
        if (index == 7)
        {
            GradeTovID = TowarListLoad.TEAM_rank_A5._SysIndex;
        }
        else
        if (index == 8)
        {
            GradeTovID = TowarListLoad.TEAM_rank_C2._SysIndex;
        }
        else
        if (index == 9)
        {
            GradeTovID = TowarListLoad.TEAM_rank_C3._SysIndex;
        }
        else
        if (index == 10)
        {
            GradeTovID = TowarListLoad.TEAM_rank_C4._SysIndex;
        }
        else
        if (index == 11)
        {
            GradeTovID = TowarListLoad.TEAM_rank_C5._SysIndex;
        }

        // The rank given up is GradeTovID - 1, so this only removes the right item while each
        // rank's _SysIndex is one more than that of the rank below it, e.g. A2's is A1's plus one.
        SavesManager.Profile.AddTovarUNIVERSAL(GradeTovID, 1, 0, false, true);
        SavesManager.Profile.DecTowarUNIVERSAL(GradeTovID - 1, 1, 0);

        singletone.Refresh();
    }

    /// <summary>
    /// Turns one Wund unit back into an active unit of the same rank and uses one item of
    /// TEAM_rank_Wund1._Price_TOW[0], the item counted in the medicine label.
    /// </summary>
    public void HealIt()
    {
        //GET TOWAR WOUND TO HEAL
        int IndexWound = -1;
        int GradeIndex = -1;

        // The rank comes from which team_wund icons are visible, so it relies on the last Refresh;
        // the highest visible rank wins, e.g. Wund2 and Wund4 present give rank 4.
        if (team_wund[4].gameObject.activeSelf)
        {
            IndexWound = TowarListLoad.TEAM_rank_Wund5._SysIndex;
            GradeIndex = 5;
        }
        else if (team_wund[3].gameObject.activeSelf)
        {
            IndexWound = TowarListLoad.TEAM_rank_Wund4._SysIndex;
            GradeIndex = 4;
        }
        else if (team_wund[2].gameObject.activeSelf)
        {
            IndexWound = TowarListLoad.TEAM_rank_Wund3._SysIndex;
            GradeIndex = 3;
        }
        else if (team_wund[1].gameObject.activeSelf)
        {
            IndexWound = TowarListLoad.TEAM_rank_Wund2._SysIndex;
            GradeIndex = 2;
        }
        else if (team_wund[0].gameObject.activeSelf)
        {
            IndexWound = TowarListLoad.TEAM_rank_Wund1._SysIndex;
            GradeIndex = 1;
        }

        int HealTovar = -1;

        bool MODE_atack = false;
        bool MODE_parus = false;
        bool MODE_case = true;


        // eff becomes the smaller of Efective_Parus and Efective_Case, ignoring any value below
        // 0.01 or not below the starting 1000.
        float eff = 1000;

        if (ConfigPanel.Efective_Parus < eff && ConfigPanel.Efective_Parus >= 0.01f)
        {
            eff = ConfigPanel.Efective_Parus;
        }

        if (ConfigPanel.Efective_Case < eff && ConfigPanel.Efective_Case >= 0.01f)
        {
            eff = ConfigPanel.Efective_Case;
        }

        // Having 1 to 4 items of slot type Team_Abordage in slot 0 overrides eff with 70, which
        // sends the healed unit to the A group unless one effectivity value also equals 70.
        int ABOR_ALL = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);

        if (ABOR_ALL < 5 && ABOR_ALL >= 1)
        {
            eff = 70;
        }

        // Group choice: P if Efective_Parus equals eff, else C if Efective_Case does, else A for
        // eff 70; when none match, MODE_case keeps its initial true. Example: Parus 0.4, Case 0.6
        // and no A units give P; with 3 A units they give A.
        if (ConfigPanel.Efective_Parus == eff)
        {
            MODE_parus = true;
            MODE_case = false;
            MODE_atack = false;
        }
        else if (ConfigPanel.Efective_Case == eff)
        {
            MODE_parus = false;
            MODE_case = true;
            MODE_atack = false;
        }
        else if (eff == 70)
        {
            MODE_parus = false;
            MODE_case = false;
            MODE_atack = true;
        }

        if (MODE_atack)
        {
            if (GradeIndex == 1)
            {
                HealTovar = TowarListLoad.TEAM_rank_A1._SysIndex;
            }

            if (GradeIndex == 2)
            {
                HealTovar = TowarListLoad.TEAM_rank_A2._SysIndex;
            }

            if (GradeIndex == 3)
            {
                HealTovar = TowarListLoad.TEAM_rank_A3._SysIndex;
            }

            if (GradeIndex == 4)
            {
                HealTovar = TowarListLoad.TEAM_rank_A4._SysIndex;
            }

            if (GradeIndex == 5)
            {
                HealTovar = TowarListLoad.TEAM_rank_A5._SysIndex;
            }
        }
        else if (MODE_parus)
        {
            if (GradeIndex == 1)
            {
                HealTovar = TowarListLoad.TEAM_rank_P1._SysIndex;
            }

            if (GradeIndex == 2)
            {
                HealTovar = TowarListLoad.TEAM_rank_P2._SysIndex;
            }

            if (GradeIndex == 3)
            {
                HealTovar = TowarListLoad.TEAM_rank_P3._SysIndex;
            }

            if (GradeIndex == 4)
            {
                HealTovar = TowarListLoad.TEAM_rank_P4._SysIndex;
            }

            if (GradeIndex == 5)
            {
                HealTovar = TowarListLoad.TEAM_rank_P5._SysIndex;
            }
        }
        else if (MODE_case)
        {
            if (GradeIndex == 1)
            {
                HealTovar = TowarListLoad.TEAM_rank_C1._SysIndex;
            }

            if (GradeIndex == 2)
            {
                HealTovar = TowarListLoad.TEAM_rank_C2._SysIndex;
            }

            if (GradeIndex == 3)
            {
                HealTovar = TowarListLoad.TEAM_rank_C3._SysIndex;
            }

            if (GradeIndex == 4)
            {
                HealTovar = TowarListLoad.TEAM_rank_C4._SysIndex;
            }

            if (GradeIndex == 5)
            {
                HealTovar = TowarListLoad.TEAM_rank_C5._SysIndex;
            }
        }

        // The new unit is added before the Wund unit and one medicine item are removed; the
        // notification shows the medicine icon with "-1".
        SavesManager.Profile.AddTovarUNIVERSAL(HealTovar, 1, 0, false, false);
        SavesManager.Profile.DecTowarUNIVERSAL(IndexWound, 1, 0);

        SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 1, 0);

        H_Notify.AddNotify(ConfigPanel.GetIconTovar(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]), 3.7f, false, "-1", false, true);
        singletone.Refresh();

        H_Sound_Music.PlayClipAt(ConfigPanel.Singleton.BuySound, Vector3.zero, 0.6f, 3, 25);
    }

    /// <summary>
    /// Rebuilds the slot 0 side of the screen: counts per rank, icons, labels, grade, move and heal
    /// buttons, team totals and the A group figures. Every handler here ends with it, and it reads
    /// T_Core.MyShip.CrewSpounPoints, so T_Core.MyShip must exist when it runs.
    /// </summary>
    public void Refresh()
    {
        SaveDataProfile sdp = SavesManager.Profile;

       // Index 0 to 4 holds ranks 1 to 5; the running totals are reset next to each array because
       // they are fields summed in the loop below.
       int[] countsPARUS = new int[5];
        countsPARUS[0] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, 0);
        countsPARUS[1] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0);
        countsPARUS[2] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0);
        countsPARUS[3] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, 0);
        countsPARUS[4] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0);
        cnt_prs = 0;

       int[] countsABOR = new int[5];
        countsABOR[0] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0);
        countsABOR[1] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0);
        countsABOR[2] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0);
        countsABOR[3] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0);
        countsABOR[4] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
        cnt_abr = 0;

       int[] countsCASE = new int[5];
        countsCASE[0] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 0);
        countsCASE[1] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0);
        countsCASE[2] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0);
        countsCASE[3] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, 0);
        countsCASE[4] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0);
        cnt_can = 0;

       int[] countsWUND = new int[5];
        countsWUND[0] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 0);
        countsWUND[1] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, 0);
        countsWUND[2] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, 0);
        countsWUND[3] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, 0);
        countsWUND[4] = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, 0);
        cnt_wun = 0;

        // Each icon's Dragable is pointed at its rank item on every refresh, so dragging an icon
        // carries that item.
        team_abor[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A1;
        team_abor[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A2;
        team_abor[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A3;
        team_abor[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A4;
        team_abor[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_A5;

        team_case[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C1;
        team_case[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C2;
        team_case[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C3;
        team_case[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C4;
        team_case[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_C5;

        team_paru[0].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P1;
        team_paru[1].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P2;
        team_paru[2].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P3;
        team_paru[3].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P4;
        team_paru[4].GetComponent<Dragable>().sys_MyTovar = TowarListLoad.TEAM_rank_P5;

        // An icon and its count label are shown only for a count above zero; the label text is set
        // even while hidden.
        for (int i = 0; i < 5; i++)
        {
            cnt_prs += countsPARUS[i];
            team_paru[i].gameObject.SetActive(countsPARUS[i] > 0);
            count_paru[i].gameObject.SetActive(countsPARUS[i] > 0);
            count_paru[i].text = countsPARUS[i].ToString();

            cnt_abr += countsABOR[i];
            team_abor[i].gameObject.SetActive(countsABOR[i] > 0);
            count_abor[i].gameObject.SetActive(countsABOR[i] > 0);
            count_abor[i].text = countsABOR[i].ToString();

            cnt_can += countsCASE[i];
            team_case[i].gameObject.SetActive(countsCASE[i] > 0);
            count_case[i].gameObject.SetActive(countsCASE[i] > 0);
            count_case[i].text = countsCASE[i].ToString();

            cnt_wun += countsWUND[i];
            team_wund[i].gameObject.SetActive(countsWUND[i] > 0);
            count_wund[i].gameObject.SetActive(countsWUND[i] > 0);
            count_wund[i].text = countsWUND[i].ToString();

        }

        int XP_HAVE = sdp.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0);

        // Outside the tutorial a button needs its source rank shown and as much XP as GradeIt will
        // charge (1 to 4). In the tutorial only the rank 1 buttons use a threshold of 1, and only
        // once TUT.proc passes 54; the others need 200, 300 or 400 XP.
        if (!TUT.TUT_enabled)
        {
            GradeButtons[0].SetActive(team_paru[0].gameObject.activeSelf && XP_HAVE >= 1);
            GradeButtons[1].SetActive(team_paru[1].gameObject.activeSelf && XP_HAVE >= 2);
            GradeButtons[2].SetActive(team_paru[2].gameObject.activeSelf && XP_HAVE >= 3);
            GradeButtons[3].SetActive(team_paru[3].gameObject.activeSelf && XP_HAVE >= 4);

            GradeButtons[4].SetActive(team_abor[0].gameObject.activeSelf && XP_HAVE >= 1);
            GradeButtons[5].SetActive(team_abor[1].gameObject.activeSelf && XP_HAVE >= 2);
            GradeButtons[6].SetActive(team_abor[2].gameObject.activeSelf && XP_HAVE >= 3);
            GradeButtons[7].SetActive(team_abor[3].gameObject.activeSelf && XP_HAVE >= 4);

            GradeButtons[8].SetActive(team_case[0].gameObject.activeSelf && XP_HAVE >= 1);
            GradeButtons[9].SetActive(team_case[1].gameObject.activeSelf && XP_HAVE >= 2);
            GradeButtons[10].SetActive(team_case[2].gameObject.activeSelf && XP_HAVE >= 3);
            GradeButtons[11].SetActive(team_case[3].gameObject.activeSelf && XP_HAVE >= 4);
        }
        else
        {
            GradeButtons[0].SetActive(team_paru[0].gameObject.activeSelf && XP_HAVE >= 1 && TUT.proc > 54);
            GradeButtons[1].SetActive(team_paru[1].gameObject.activeSelf && XP_HAVE >= 200);
            GradeButtons[2].SetActive(team_paru[2].gameObject.activeSelf && XP_HAVE >= 300);
            GradeButtons[3].SetActive(team_paru[3].gameObject.activeSelf && XP_HAVE >= 400);

            GradeButtons[4].SetActive(team_abor[0].gameObject.activeSelf && XP_HAVE >= 1 && TUT.proc > 54);
            GradeButtons[5].SetActive(team_abor[1].gameObject.activeSelf && XP_HAVE >= 200);
            GradeButtons[6].SetActive(team_abor[2].gameObject.activeSelf && XP_HAVE >= 300);
            GradeButtons[7].SetActive(team_abor[3].gameObject.activeSelf && XP_HAVE >= 400);

            GradeButtons[8].SetActive(team_case[0].gameObject.activeSelf && XP_HAVE >= 1 && TUT.proc > 54);
            GradeButtons[9].SetActive(team_case[1].gameObject.activeSelf && XP_HAVE >= 200);
            GradeButtons[10].SetActive(team_case[2].gameObject.activeSelf && XP_HAVE >= 300);
            GradeButtons[11].SetActive(team_case[3].gameObject.activeSelf && XP_HAVE >= 400);
        }

        // MoveBtns 0 to 19 follow the source icon of the matching Click_MOVE_TEAM case; 20 to 22
        // need any rank of the group plus Events.InTown, Events.InTown_serv_tabern and no
        // tutorial.
        MoveBtns[0].SetActive(team_abor[0].gameObject.activeSelf);
        MoveBtns[1].SetActive(team_abor[1].gameObject.activeSelf);
        MoveBtns[2].SetActive(team_abor[2].gameObject.activeSelf);
        MoveBtns[3].SetActive(team_abor[3].gameObject.activeSelf);
        MoveBtns[4].SetActive(team_abor[4].gameObject.activeSelf);

        MoveBtns[5].SetActive(team_paru[0].gameObject.activeSelf);
        MoveBtns[6].SetActive(team_paru[1].gameObject.activeSelf);
        MoveBtns[7].SetActive(team_paru[2].gameObject.activeSelf);
        MoveBtns[8].SetActive(team_paru[3].gameObject.activeSelf);
        MoveBtns[9].SetActive(team_paru[4].gameObject.activeSelf);

        MoveBtns[10].SetActive(team_case[0].gameObject.activeSelf);
        MoveBtns[11].SetActive(team_case[1].gameObject.activeSelf);
        MoveBtns[12].SetActive(team_case[2].gameObject.activeSelf);
        MoveBtns[13].SetActive(team_case[3].gameObject.activeSelf);
        MoveBtns[14].SetActive(team_case[4].gameObject.activeSelf);

        MoveBtns[15].SetActive(team_abor[0].gameObject.activeSelf);
        MoveBtns[16].SetActive(team_abor[1].gameObject.activeSelf);
        MoveBtns[17].SetActive(team_abor[2].gameObject.activeSelf);
        MoveBtns[18].SetActive(team_abor[3].gameObject.activeSelf);
        MoveBtns[19].SetActive(team_abor[4].gameObject.activeSelf);

        MoveBtns[20].SetActive((team_paru[0].gameObject.activeSelf || team_paru[1].gameObject.activeSelf || team_paru[2].gameObject.activeSelf || team_paru[3].gameObject.activeSelf || team_paru[4].gameObject.activeSelf)  && Events.InTown && !TUT.TUT_enabled && Events.InTown_serv_tabern);
        MoveBtns[21].SetActive((team_abor[0].gameObject.activeSelf || team_abor[1].gameObject.activeSelf || team_abor[2].gameObject.activeSelf || team_abor[3].gameObject.activeSelf || team_abor[4].gameObject.activeSelf)  && Events.InTown && !TUT.TUT_enabled && Events.InTown_serv_tabern);
        MoveBtns[22].SetActive((team_case[0].gameObject.activeSelf || team_case[1].gameObject.activeSelf || team_case[2].gameObject.activeSelf || team_case[3].gameObject.activeSelf || team_case[4].gameObject.activeSelf) && Events.InTown && !TUT.TUT_enabled && Events.InTown_serv_tabern);
 
         // Count in slot 0 of the item HealIt consumes.
         int XP_MEDICINE = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 0);

        // && binds tighter than ||, so the button shows with at least one item and any of Wund1 to
        // Wund4, or with Wund5 and at least two items. Example: one item and only Wund5 keep it
        // hidden.
        HealButton.SetActive(XP_MEDICINE >= 1 && (team_wund[0].gameObject.activeSelf || team_wund[1].gameObject.activeSelf || team_wund[2].gameObject.activeSelf || team_wund[3].gameObject.activeSelf) || (team_wund[4].gameObject.activeSelf && XP_MEDICINE >= 2));

        ___info_team_xp_have_shadow.text = ___info_team_xp_have.text = H_Localization.GetTextLang("XP_point") + "\n" + XP_HAVE.ToString();
        ___info_team_medicine_shadow.text = ___info_team_medicine.text = H_Localization.GetTextLang(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._ID) + "\n" + XP_MEDICINE.ToString();


        // Total used by Click_MOVE_TEAM's limit check and shown as "total/max".
        cnt_summ = cnt_prs + cnt_can + cnt_abr + cnt_wun;

        // Runs once all counts are refreshed and before the labels below read ConfigPanel values;
        // keep that order if moving it.
        ConfigPanel.CalculateShipParametrs(true, true);

        if(cnt_wun == 0)
        {
            ___info_team_count_Wunded.enabled = false;
            ___info_team_count_Wunded_title.enabled = false;

        }
        else
        {
            ___info_team_count_Wunded.text = cnt_wun.ToString();
            ___info_team_count_Wunded.enabled = true;
            ___info_team_count_Wunded_title.enabled = true;
        }

        ___info_team_all_count.text = cnt_summ.ToString() + "/" + ConfigPanel.__TeamMAX.ToString();

        // Effectivity is shown as a rounded percent, e.g. 0.456 gives "46%", and as "0%" when the
        // requirement is zero or less.
        if (ConfigPanel.__ReqEffect_pars > 0)
        {
            ___info_team_effect_1.text = Mathf.RoundToInt(ConfigPanel.Efective_Parus * 100f).ToString() + "%";
        }
        else
        {
            ___info_team_effect_1.text = "0%";
        }
       
        // The cap comes from the child count of the ship's CrewSpounPoints, or 8 when that is
        // null. Example: 11 A units and 8 children give strelok 8 and reserve 3; 5 units give 5
        // and 0.
        int MAX_STRELOK = 8;
        if (T_Core.MyShip.CrewSpounPoints != null)
        { 
            MAX_STRELOK = T_Core.MyShip.CrewSpounPoints.childCount; 
        }

        strelok =  sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, 0) + 
                   sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0) + 
                   sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0) + 
                   sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, 0) + 
                   sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0);
        reserve = strelok - MAX_STRELOK;

        if (reserve < 0)
        {
            reserve = 0;
        }

        if (strelok > MAX_STRELOK)
        {
            strelok = MAX_STRELOK;
        }

        ___info_team_Strelok.text = strelok.ToString() + " / " + MAX_STRELOK.ToString();

        ___info_team_Reserve.text = reserve.ToString();

        if (ConfigPanel.__ReqEffect_case > 0)
        {
            ___info_team_effect_3.text = Mathf.RoundToInt(ConfigPanel.Efective_Case * 100f).ToString() + "%";
        }
        else
        {
            ___info_team_effect_3.text = "0%";
        }

        Effect_det_parus.text = ConfigPanel.__TeamXP_pars.ToString() + " / " + ConfigPanel.__ReqEffect_pars.ToString();
        Effect_det_canon.text = ConfigPanel.__TeamXP_case.ToString() + " / " + ConfigPanel.__ReqEffect_case.ToString();
    }

    /// <summary>
    /// Rebuilds the town side: which of three items appear in Events.InTown_sale_list, and how many
    /// units of ranks 2 to 5 are in the town slot.
    /// </summary>
    public void RefreshTabern()
    {
        SaveDataProfile sdp = SavesManager.Profile;
        // Without an Events instance or without Events.InTown_serv_tabern, all three offer icons
        // and prices are hidden.
        if (Events.Singletone != null && Events.InTown_serv_tabern)
        {
            bool sal_par = false;
            bool sal_abor = false;
            bool sal_case = false;

            // Entries are compared with == against P2, P3 and P4, which drive team_hire 0, 1 and 2
            // in that order.
            for (int i = 0; i < Events.InTown_sale_list.Length; i++)
            {
                if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P2)
                {
                    sal_par = true;
                }

                if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P3)
                {
                    sal_abor = true;
                }

                if (Events.InTown_sale_list[i] == TowarListLoad.TEAM_rank_P4)
                {
                    sal_case = true;
                }
            }

            team_hire[0].gameObject.SetActive(sal_par);
            price_hire[0].gameObject.SetActive(sal_par);
            team_hire[1].gameObject.SetActive(sal_abor);
            price_hire[1].gameObject.SetActive(sal_abor);
            team_hire[2].gameObject.SetActive(sal_case);
            price_hire[2].gameObject.SetActive(sal_case);
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                team_hire[i].gameObject.SetActive(false);
                price_hire[i].gameObject.SetActive(false);
            }
        }

        // Each rank's town count adds A, P and C together, matching cases 24 to 27 of
        // Click_MOVE_TEAM, which take back any of them.
        int cnt_r19 = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, Events.InTown_SAVEINDEX);
        cnt_r19 += sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, Events.InTown_SAVEINDEX);
        cnt_r19 += sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, Events.InTown_SAVEINDEX);

        int cnt_r20 = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, Events.InTown_SAVEINDEX);
        cnt_r20 += sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, Events.InTown_SAVEINDEX);
        cnt_r20 += sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, Events.InTown_SAVEINDEX);

        int cnt_r21 = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, Events.InTown_SAVEINDEX);
        cnt_r21 += sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, Events.InTown_SAVEINDEX);
        cnt_r21 += sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, Events.InTown_SAVEINDEX);

        int cnt_r22 = sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, Events.InTown_SAVEINDEX);
        cnt_r22 += sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, Events.InTown_SAVEINDEX);
        cnt_r22 += sdp.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, Events.InTown_SAVEINDEX);


        // team_rest[k] holds rank k plus 2 and is shown only when that count is above zero; its
        // button is Click_MOVE_TEAM case 24 plus k.
        count_rest[0].text = cnt_r19.ToString();
        team_rest[0].gameObject.SetActive(cnt_r19 > 0);

        count_rest[1].text = cnt_r20.ToString();
        team_rest[1].gameObject.SetActive(cnt_r20 > 0);

        count_rest[2].text = cnt_r21.ToString();
        team_rest[2].gameObject.SetActive(cnt_r21 > 0);

        count_rest[3].text = cnt_r22.ToString();
        team_rest[3].gameObject.SetActive(cnt_r22 > 0);
    }

    /// <summary>
    /// Shows each officer block only when slot 0 holds any item of that officer slot type; it runs
    /// only from OnEnable, so changes while the panel is open don't update it.
    /// </summary>
    void Refresh_Block_officerst_visiblity()
    {
        int PARUS_TEAM_COUNT = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Parus, 0);

        int ABORDG_TEAM_COUNT = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Abordage, 0);

        int CANNON_TEAM_COUNT = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Officer_Canon, 0);

        Offic_block_parus.SetActive(PARUS_TEAM_COUNT != 0);
        Offic_block_abord.SetActive(ABORDG_TEAM_COUNT != 0);
        Offic_block_canon.SetActive(CANNON_TEAM_COUNT != 0);
    }

    /// <summary>
    /// Skips every refresh until T_Core.MyShip exists, because Refresh reads
    /// T_Core.MyShip.CrewSpounPoints.
    /// </summary>
    void OnEnable()
    {
        if(T_Core.MyShip != null)
        { 
        Refresh();
        RefreshTabern();
            Refresh_Block_officerst_visiblity();

        }
    }


    /// <summary>
    /// Unity runs Awake before OnEnable on the same object, so singletone is set before the first
    /// refresh.
    /// </summary>
    void Awake()
    {
        singletone = this;
    }


    /// <summary>
    /// Turns a horizontal swipe into a panel target and eases the panel toward it each frame.
    /// </summary>
    void Update()
    {
        if (Events.Singletone != null)
        {
            // Swipes count only in town with Events.InTown_serv_tabern set.
            if (Events.InTown_serv_tabern && Events.InTown)
            {
                if (H_input.Down[0])
                {
                    SlideDetection = true;
                }

                // Checked after the touch test, so a touch that starts while the progress bar
                // slider is visible never arms a swipe.
                if (NEW_UI_aditional.singletne.FF_ProgressbarSlider.gameObject.activeInHierarchy)
                {
                    SlideDetection = false;
                    
                }

                if (SlideDetection)
                {
                    // A frame delta beyond 0.03 picks the target and disarms: a positive x
                    // requests 0 and a negative x requests 410, so one touch yields at most one
                    // switch.
                    if(H_input.delta[0].x > 0.03f)
                    {
                        SetTabern = true;
                        SetShipOnly = false;
                        SlideDetection = false;
                    }
                    if(H_input.delta[0].x < -0.03f)
                    {
                        SetTabern = false;
                        SetShipOnly = true;
                        SlideDetection = false;
                    }
                }
            }
        }

        // Requests are consumed here even when raised by other code outside town.
        if(SetTabern)
        {
            SetTabern = false;

            TargOffsetX = 0;
        }

        if(SetShipOnly)
        {
            SetShipOnly = false;
            TargOffsetX = 410;
        }

        // The position is written only while OffsetX differs from the target; it moves by two Flow
        // steps and one Fade step per frame, then only the x of anchoredPosition is replaced. The
        // Vector3 round trip uses Unity's implicit Vector2 conversions, so y is kept.
        if(OffsetX != TargOffsetX)
        {
            H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);
            H_math.Flow(ref OffsetX, TargOffsetX, 1, 2);

            H_math.Fade(ref OffsetX, TargOffsetX, 5);

            Vector3 Anch = GetComponent<RectTransform>().anchoredPosition;

            Anch.x = OffsetX;

            GetComponent<RectTransform>().anchoredPosition = Anch;
        }
    }
}
