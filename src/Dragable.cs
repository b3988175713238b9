/*
 * Shows the equipment info panel for one assigned Tovar, independent of any equipment slot.
 */
#region using
using UnityEngine;
using UnityEngine.UI;
#endregion

public class Dragable : MonoBehaviour
{
    #region public
    public Tovar sys_MyTovar;
    #endregion

    public void ShowInfo()
    {
        // Every slot and productivity index is -1 and the other tovars are null, so the panel
        // describes only sys_MyTovar, with its count read from the profile.
        ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, //AS_It_Productivity Array_Of_Productivity_Cup
            sys_MyTovar, null, null, null, null, null, -1, -1, -1, -1, -1, -1, //Predlog_AS_Sys_Productivity_Index Cargo_Selector_Productivity_Index
            false, false, false, false, false, false, false, false, false, true, false, false,
            AWE_global.SlotType.NONE, false, false, false,
            SavesManager.Profile.GetTowarCountUNIVERSAL(sys_MyTovar._SysIndex, 0),// TowarCount,
            null,
            true);
    }
}
