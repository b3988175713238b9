/*
 * A clickable equipment slot that forms a group with a main slot and up to three perk slots
 * through index links. ClickME resolves, from the saved profile, the Tovar equipped in each linked
 * slot, picks the one belonging to this slot, and hands all of them to the shared equipment panel.
 * It also passes the linked slots' Visible and Enabled flags, read from
 * ConfigPanel.Singleton.AllSlots_New. It may offer a map unlock and switches the camera to suit
 * the slot type. The Equiped flag toggles the slot's mobile popup, and the slot's Button unequips
 * it.
 */
#pragma warning disable 0649
using UnityEngine;
using UnityEngine.UI;


public class EquipSlot_new : MonoBehaviour
{
    public AWE_global.SlotType EquipType;
    public bool Visible = true;
    public bool Enabled = true;
    public bool ListOnly = false;
    public bool BuyedPerkSlot = true;
    public bool CanBeEquipedAnywhere = false;
    /// <summary>
    /// This slot's own index; ClickME compares it with the four links below to find which role this
    /// slot plays in its group.
    /// </summary>
    public int Auto_InedxNumber = 0;
    /// <summary>
    /// Indexes into both Profile.allSlotsEqIndx and ConfigPanel.Singleton.AllSlots_New; a negative
    /// value means the group has no slot in that role.
    /// </summary>
    public int MyMainLink = 0;
    public int MyPerkLink_1 = 0;
    public int MyPerkLink_2 = 0;
    public int MyPerkLink_3 = 0;
    /// <summary>
    /// Backs SubSlotForOverequipIsFirst and starts as true.
    /// </summary>
    private bool equipUpgradeToFirstSubSlot = true;

    /// <summary>
    /// Relies on child order: child 2 is the first upgrade sub-slot and child 3 is the second, so
    /// the slot needs at least three or four children respectively.
    /// </summary>
    public EquipSlot_new FirstUpgradeSubSlot
    {
        get { return transform.GetChild(2).GetComponent<EquipSlot_new>(); }
    }
    public EquipSlot_new SecondUpgradeSubSlot
    {
        get { return transform.GetChild(3).GetComponent<EquipSlot_new>(); }
    }
    public bool SubSlotForOverequipIsFirst
    {
        get { return equipUpgradeToFirstSubSlot; }
        set { equipUpgradeToFirstSubSlot = value; }
    }
    private bool equiped;
    public bool Equiped
    {
        get
        {
            return equiped;
        }
        // While equipped, the PopupInfoMobile component is disabled, and it is re-enabled on
        // unequip; slots without that component only store the flag.
        set
        {
            equiped = value;
            PopupInfoMobile popInfo = transform.GetComponent<PopupInfoMobile>();
            if (popInfo)
            {
                popInfo.enabled = !Equiped;
            }
        }
    }

    /// <summary>
    /// Clicking the slot's Button, if it has one, unequips it.
    /// </summary>
    void Start()
    {
        Button but = transform.GetComponent<Button>();
        if (but)
        {
            but.onClick.AddListener(delegate { UnEquip(); });
        }
    }
    public void UnEquip()
    {
        Equiped = false;
    }

    static H_Core.H_delegate awe;

    /// <summary>
    /// Keeps Visible in step with the GameObject's active state, because other slots read Visible
    /// from AllSlots_New when they build the panel.
    /// </summary>
    public void SetVisible(bool Vis)
    {
        Visible = Vis;
        this.gameObject.SetActive(Vis);
    }

    /// <summary>
    /// Gathers this slot group's equipped items and opens the equipment panel for this slot.
    /// </summary>
    public void ClickME()
    {
        BuyedPerkSlot = true;

        if (!BuyedPerkSlot)
        {
            if (Auto_InedxNumber == MyPerkLink_1)
            {

                H_Core.H_delegate myFunc = () =>
                {
                    if (SavesManager.Profile.IsEnoughPiastres(AdvCnfg.OpenSlotPrc1, true) == true)
                    {
                        SavesManager.Profile.ChangePiastres(-AdvCnfg.OpenSlotPrc1, true);
                        Enabled = true;
                        GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
                        BuyedPerkSlot = true;
                    }
                };

                string price1 = H_Localization.GetTextLang("unl_Price1", string.Empty);
                price1 = price1.Replace("777", AdvCnfg.OpenSlotPrc1.ToString());
                H_Message.ShowMessage("OpenModule", price1, "Cancel", myFunc);


            }
            else if (Auto_InedxNumber == MyPerkLink_2)
            {
                H_Core.H_delegate myFunc = () =>
                {

                    if (SavesManager.Profile.IsEnoughPiastres(AdvCnfg.OpenSlotPrc2, true) == true)
                    {
                        SavesManager.Profile.ChangePiastres(-AdvCnfg.OpenSlotPrc2, true);
                        Enabled = true;
                        GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
                        BuyedPerkSlot = true;
                    }
                };
                if (H_Core.ENABLED_GOLD)
                {
                    H_Core.H_delegate myFunc_2 = () =>
                    {
                        if (SavesManager.Profile.IsEnoughGold(AdvCnfg.OpenSlotPrc3, true) == true)
                        {
                            SavesManager.Profile.ChangeGold(-AdvCnfg.OpenSlotPrc3);
                            Enabled = true;
                            GetComponent<Image>().sprite = ConfigPanel.Singleton.OpenedPerk;
                            BuyedPerkSlot = true;
                        }
                    };
                    string price1 = H_Localization.GetTextLang("unl_Price1", string.Empty);
                    price1 = price1.Replace("777", AdvCnfg.OpenSlotPrc2.ToString());
                    string price2 = H_Localization.GetTextLang("unl_Price2", string.Empty);
                    price2 = price2.Replace("7", AdvCnfg.OpenSlotPrc3.ToString());
                    H_Message.ShowMessage("OpenModule", price2, "Cancel", price1, myFunc_2, null, myFunc);

                }
                else
                {
                    string price1 = H_Localization.GetTextLang("unl_Price1", string.Empty);
                    price1 = price1.Replace("777", AdvCnfg.OpenSlotPrc2.ToString());
                    H_Message.ShowMessage("OpenModule", price1, "Cancel", myFunc);
                }

            }
        }
        else
        {

            // The unlock prompt is skipped for ship slots and while another message window is
            // already open.
            if (this.EquipType != AWE_global.SlotType.SHIP && !H_Message.singletone.MsgWin.activeSelf)
            {

                // A slot whose third child has a name containing "sub_" has upgrade sub-slots and
                // gets no map-unlock prompt; the panel below still opens whether or not the prompt
                // appears.
                bool showMapMessageToUnlock = true;
                if (this.gameObject.transform.childCount > 2)
                {
                    GameObject subSlot = this.gameObject.transform.GetChild(2).gameObject;
                    if (subSlot != null)
                    {
                        if (subSlot.name.Contains("sub_"))
                        {
                            showMapMessageToUnlock = false;
                        }
                    }
                }

                if (!Purchaser.Instance.IsMapsUnlocked() && showMapMessageToUnlock)
                {
                    H_Message.ShowMessage("unlock_slot", "yes", "no", ShopDialogNew.ActivateShopAccepted);
                    Analytics.singletone.EventShopGoTO();
                }
            }



            // One Tovar and one item index per role: aa main, bb to dd the three perks; null and
            // -1 mean empty.
            Tovar aa = null, bb = null, cc = null, dd = null;
            int aa_Indx = -1, bb_Indx = -1, cc_Indx = -1, dd_Indx = -1;
            int Auto_My_Indx = -1;


            // Ship slots close the storage-market and team panels before the equipment panel
            // opens.
            if (this.EquipType == AWE_global.SlotType.SHIP)
            {
                NEW_UI_aditional.singletne.UI_trum_storage_market.SetActive(false);
                NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
            }



            // Two-step lookup: allSlotsEqIndx[link] gives an item index (negative when empty), and
            // itemProduct at that index gives the position in TowarListLoad.Tovars. For example,
            // link 4 with allSlotsEqIndx[4] = 7 and itemProduct[7] = 12 yields aa_Indx 7 and aa =
            // Tovars[12].
            if (MyMainLink >= 0)
            {
                if (SavesManager.Profile.allSlotsEqIndx[MyMainLink].Get() >= 0)
                {
                    if ((int)SavesManager.Profile.itemProduct[(int)SavesManager.Profile.allSlotsEqIndx[MyMainLink]] >= 0)
                    {
                        aa_Indx = SavesManager.Profile.allSlotsEqIndx[MyMainLink].Get();
                        aa = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[aa_Indx]];
                    }
                }
            }
            if (MyPerkLink_1 >= 0)
            {
                if (SavesManager.Profile.allSlotsEqIndx[MyPerkLink_1].Get() >= 0)
                {
                    if ((int)SavesManager.Profile.itemProduct[(int)SavesManager.Profile.allSlotsEqIndx[MyPerkLink_1]] >= 0)
                    {
                        bb_Indx = SavesManager.Profile.allSlotsEqIndx[MyPerkLink_1].Get();
                        bb = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[bb_Indx]];
                    }
                }
            }
            if (MyPerkLink_2 >= 0)
            {
                if (SavesManager.Profile.allSlotsEqIndx[MyPerkLink_2].Get() >= 0)
                {
                    if ((int)SavesManager.Profile.itemProduct[(int)SavesManager.Profile.allSlotsEqIndx[MyPerkLink_2]] >= 0)
                    {
                        cc_Indx = SavesManager.Profile.allSlotsEqIndx[MyPerkLink_2].Get();
                        cc = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[cc_Indx]];
                    }
                }
            }
            if (MyPerkLink_3 >= 0)
            {
                if (SavesManager.Profile.allSlotsEqIndx[MyPerkLink_3].Get() >= 0)
                {
                    if ((int)SavesManager.Profile.itemProduct[(int)SavesManager.Profile.allSlotsEqIndx[MyPerkLink_3]] >= 0)
                    {
                        dd_Indx = SavesManager.Profile.allSlotsEqIndx[MyPerkLink_3].Get();
                        dd = ConfigPanel.Singleton.TowarListLoad.Tovars[(int)SavesManager.Profile.itemProduct[dd_Indx]];
                    }
                }
            }

            bool curTowCantThrow = false;
            int curTowTowCount = 0;
            Tovar curTowTow = null;
            // The four checks run in order, so if this slot's index matched several links, the
            // last non-empty match decides curTowTow and Auto_My_Indx.
            if (Auto_InedxNumber == MyMainLink)
            {
                if (aa != null)
                {
                    curTowTow = aa;
                    Auto_My_Indx = aa_Indx;
                }
            }
            if (Auto_InedxNumber == MyPerkLink_1)
            {
                if (bb != null)
                {
                    curTowTow = bb;
                    Auto_My_Indx = bb_Indx;
                }
            }
            if (Auto_InedxNumber == MyPerkLink_2)
            {
                if (cc != null)
                {
                    curTowTow = cc;
                    Auto_My_Indx = cc_Indx;
                }
            }
            if (Auto_InedxNumber == MyPerkLink_3)
            {
                if (dd != null)
                {
                    curTowTow = dd;
                    Auto_My_Indx = dd_Indx;
                }
            }

            // The item count comes from the profile only when this slot holds an item; otherwise
            // it stays 0.
            if (curTowTow != null)
            {
                curTowCantThrow = curTowTow._CantThrowAway;
                curTowTowCount = SavesManager.Profile.GetTowarCountUNIVERSAL(curTowTow._SysIndex, 0);
            }


            // The remove button appears only for slots not marked ListOnly that actually hold an
            // item.
            bool canBeRemoved = !ListOnly;
            if (canBeRemoved && curTowTow == null)
                canBeRemoved = false;
            // The selector is hidden unless the slot-suggestion panel is already open.
            if (!NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf)
            {
                ConfigPanel.Singleton.Selector.SetActive(false);
            }
            // For each role the linked slot's Visible and Enabled flags are passed, or false when
            // the link is negative, so the panel shows only the slots that exist in this group.
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal
                (
                    Auto_InedxNumber, MyMainLink, MyPerkLink_1, MyPerkLink_2, MyPerkLink_3,//Indexes
                    curTowTow, aa, bb, cc, dd, null,//tovars
                    Auto_My_Indx, aa_Indx, bb_Indx, cc_Indx, dd_Indx, -1,//productivity
                    false,// Show_Generator_Power_Up_Curves,
                    (MyMainLink >= 0) ? ConfigPanel.Singleton.AllSlots_New[MyMainLink].Visible : false,// BigSlot_Visible
                    (MyPerkLink_1 >= 0) ? ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Visible : false,//Perk1_Visible
                    (MyPerkLink_2 >= 0) ? ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Visible : false,//Perk2_Visible
                    (MyPerkLink_3 >= 0) ? ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Visible : false, //Perk3_Visible
                    (MyMainLink >= 0) ? ConfigPanel.Singleton.AllSlots_New[MyMainLink].Enabled : false,//BigSlot_Enabled
                    (MyPerkLink_1 >= 0) ? ConfigPanel.Singleton.AllSlots_New[MyPerkLink_1].Enabled : false,//P1_en
                    (MyPerkLink_2 >= 0) ? ConfigPanel.Singleton.AllSlots_New[MyPerkLink_2].Enabled : false,//P2_en
                    (MyPerkLink_3 >= 0) ? ConfigPanel.Singleton.AllSlots_New[MyPerkLink_3].Enabled : false,//P3_en
                    canBeRemoved, 																//Show_REMOVE_BTN
                    true,
                    true,
                    this.EquipType, false, true,
                    false,//	Show_Only_current_Tovar_Char
                    curTowTowCount,// TowarCount,
                    null,
                    true
                );

            // The camera changes only while the global map is not shown; decoration, flag and herb
            // slot types each pick one of the ship's LeftRightDamageCamera entries.
            if (!NewGlobalMap.MapShowed)
            {
                if (EquipType == AWE_global.SlotType.Flag ||
                    EquipType == AWE_global.SlotType.Fraction)
                {
                    H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[10]);
                }
                else if (EquipType == AWE_global.SlotType.Herb)
                {
                    H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[9]);
                }
                else if (EquipType == AWE_global.SlotType.decor_nose)
                {
                    H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[8]);
                }
                else if (EquipType == AWE_global.SlotType.decor_bort ||
                    EquipType == AWE_global.SlotType.Case_color ||
                    EquipType == AWE_global.SlotType.decor_aura ||
                    EquipType == AWE_global.SlotType.decor_water)
                {
                    H_camera.ChangeCamera(T_Core.MyShip.LeftRightDamageCamera[11]);
                }
                else if (!Explore.Singletone.FREE_EXPLORE)
                {
                    H_camera.ChangeCamera("H_Camera_Main");
                }
            }
        }
    }


}
