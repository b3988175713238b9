/*
 * Handles a click on one entry of the config panel's item list. It clears and then sets the static
 * CURRENT to the clicked goods and moves the panel's selector onto the entry. The list mode last
 * stored in ConfigPanel picks what happens next. In a town store it reads the town sale list and
 * sets a purchase limit. In hold or storage it resolves the goods through the profile and counts
 * how many are owned. Either way it refreshes the panel and counter with the result, and a caught
 * double click then triggers change-or-equip.
 */
using UnityEngine;

public class PredlogItem : MonoBehaviour
{
    /// <summary>
    /// Shared with other code; it stays null when the slot holds no goods.
    /// </summary>
    public static Tovar CURRENT;
    /// <summary>
    /// In store mode an index into the town sale list; in hold or storage mode an index into the
    /// profile's itemProduct.
    /// </summary>
    public int MyIndex_Slot = -1;
    public int MyIndex_Item = -1;

    public void ClickOnMe()
    {
        CURRENT = null;
        // Starts from the last description setting and is forced on while the Trum management
        // panel is open.
        bool DESCRIB = ConfigPanel.LAST_ShowDescribe;
        if (Trum_managment_new.singletone.gameObject.activeSelf)
            DESCRIB = true;

        // Places the selector over this entry by copying its local position.
        ConfigPanel.Singleton.Selector.gameObject.GetComponent<RectTransform>().localPosition = GetComponent<RectTransform>().localPosition;
        ConfigPanel.Singleton.Selector.SetActive(true);

        // The store branch wins whenever in a town with the store list shown.
        if (ConfigPanel.LAST_ListStore && Events.InTown)
        {
            Tovar temp = null;
            int tt = MyIndex_Slot;
            if (tt >= 0)
            {
                temp = Events.InTown_sale_list[MyIndex_Slot];
                CURRENT = temp;
            }
            // Counter limit: 1000 for cannonballs, 100 for gold, otherwise 1.
            int max_count = 1;
            if (temp != null && temp._Type == AWE_global.SlotType.Canonballs)
                max_count = 1000;
            if (temp != null && temp._Type == AWE_global.SlotType.Gold)
                max_count = 100;
            NEW_UI_aditional.singletne.FF_PANEL.SetActive(true);
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, temp, -1, -1, -1, -1, -1, MyIndex_Slot, true, false, false, false, false, true, false, false, false, DESCRIB, true, false, ConfigPanel.LAST_ListFilter, true, false, false, max_count);
            ConfigPanel.Singleton.Call_Universal_Counter(max_count);
        }
        else if (ConfigPanel.LAST_ListTrum || ConfigPanel.LAST_ListStorage)
        {
            Tovar temp = null;
            // A negative product value means an empty slot: temp stays null and old_count stays 0.
            int tt = (int)SavesManager.Profile.itemProduct[MyIndex_Slot];
            if (tt >= 0)
            {
                temp = ConfigPanel.Singleton.TowarListLoad.Tovars[tt];
                CURRENT = temp;
            }
            int old_count = 0;
            if (temp != null)
            {
                // Hold count is the total under save index 0 minus one for each equipped slot
                // holding the same goods; with 3 owned and 1 equipped it gives 2.
                if (ConfigPanel.LAST_ListTrum)
                {
                    old_count = SavesManager.Profile.GetTowarCountUNIVERSAL(temp._SysIndex, 0);
                    for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
                    {
                        if (SavesManager.Profile.allSlotsEqIndx[i].Get() != -1)
                            if ((int)SavesManager.Profile.itemProduct[(int)SavesManager.Profile.allSlotsEqIndx[i]] == temp._SysIndex)
                                old_count--;
                    }
                }
                // Storage uses the current town's save index; if both list flags are set this
                // count replaces the hold count.
                if (ConfigPanel.LAST_ListStorage)
                {
                    old_count = SavesManager.Profile.GetTowarCountUNIVERSAL(temp._SysIndex, Events.InTown_SAVEINDEX);
                }
            }
            // With the Trum panel open, the connection slot arguments are passed as -1 and null
            // instead of the stored ConfigPanel values.
            if (Trum_managment_new.singletone.gameObject.activeSelf)
            {
                ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, null, null, null, null, null, temp, -1, -1, -1, -1, -1, MyIndex_Slot, true, false, false, false, false, true, false, false, false, DESCRIB, ConfigPanel.LAST_ShowList, false, ConfigPanel.LAST_ListFilter, ConfigPanel.LAST_ListStore, ConfigPanel.LAST_ListTrum, ConfigPanel.LAST_ListStorage, old_count);
                ConfigPanel.Singleton.Call_Universal_Counter(old_count);
            }
            else
            {
                // Forces the description when the last connected slot is not list-only.
                if (ConfigPanel.LAST_Con_MP123 >= 0)
                    if (!ConfigPanel.Singleton.AllSlots_New[ConfigPanel.LAST_Con_MP123].ListOnly)
                        DESCRIB = true;
                ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(ConfigPanel.LAST_Con_MP123, ConfigPanel.LAST_Con_M, ConfigPanel.LAST_Con_P1, ConfigPanel.LAST_Con_P2, ConfigPanel.LAST_Con_P3, ConfigPanel.LAST_T_MP123, ConfigPanel.LAST_T_M, ConfigPanel.LAST_T_P1, ConfigPanel.LAST_T_P2, ConfigPanel.LAST_T_P3, temp, ConfigPanel.LAST_Tindx_MP123, ConfigPanel.LAST_Tindx_M, ConfigPanel.LAST_Tindx_P1, ConfigPanel.LAST_Tindx_P2, ConfigPanel.LAST_Tindx_P3, MyIndex_Slot, true, ConfigPanel.LAST_selectable_M, ConfigPanel.LAST_selectable_P1, ConfigPanel.LAST_selectable_P2, ConfigPanel.LAST_selectable_P3, ConfigPanel.LAST_vis_M, ConfigPanel.LAST_vis_P1, ConfigPanel.LAST_vis_P2, ConfigPanel.LAST_vis_P3, DESCRIB, ConfigPanel.LAST_ShowList, false, ConfigPanel.LAST_ListFilter, ConfigPanel.LAST_ListStore, ConfigPanel.LAST_ListTrum, ConfigPanel.LAST_ListStorage, old_count);
                ConfigPanel.Singleton.Call_Universal_Counter(old_count);

                // Selecting one of these kinds changes or equips it at once, without a second
                // click.
                if (ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Case_color ||
                    ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_aura ||
                    ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_bort ||
                    ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_nose ||
                    ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_patch ||
                    ConfigPanel.LAST_ListFilter == AWE_global.SlotType.decor_water ||
                    ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Flag ||
                    ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Fraction ||
                    ConfigPanel.LAST_ListFilter == AWE_global.SlotType.Herb
                    )
                {
                    ConfigPanel.Singleton.Click_Change_or_Equip();
                }
            }
        }
        // The double-click flag is cleared even when the button is hidden, so one double click
        // acts at most once.
        if (H_input.DoubleClick_catch)
        {
			if (T_Core.MySelf.ChangeOrEquip_BTN_remote.activeSelf)
				ConfigPanel.Singleton.Click_Change_or_Equip();
			H_input.DoubleClick_catch = false;
        }
    }
}
