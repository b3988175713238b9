/*
 * Drives one deck's stats block: an efficiency percentage, extra stat texts and officer slots.
 * SetOfficers fills each slot from ConfigTeamMobile.GetOfficersData and remembers the officer
 * type. A slot click then opens OfficersWindowMobile with that type, the slot, its officer and
 * every slot of the deck. Each stat's visibility is toggled on its Key object, while its value
 * goes to its Text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DeckStatsMobile : BaseMonoBehaviour
{

    [SerializeField]
    private OfficersWindowMobile officersWindow;

    [SerializeField]
    private TwoTextControls efficiencyControls;

    [SerializeField]
    private TwoTextControls[] extraStatsControls;

    [SerializeField]
    private OfficerSlot[] officerSlots;

    /// <summary>
    /// Stored by SetOfficers and passed on by OfficerSlotOnClick, so SetOfficers must run before a
    /// slot is clicked.
    /// </summary>
    private AWE_global.SlotType officersType;

    public void SetEfficiencyVisible(bool isVisible)
    {
        this.efficiencyControls.Key.gameObject.SetActive(isVisible);
    }

    public void SetEfficiency(int efficiency)
    {
        // For example 75 is shown as "75%".
        this.efficiencyControls.Value.text = efficiency.ToString() + '%';
    }

    public void SetExtraStat(int index, string value)
    {
        this.extraStatsControls[index].Value.text = value;
    }

    public void SetExtraStatVisible(int index, bool isVisible)
    {
        this.extraStatsControls[index].Key.gameObject.SetActive(isVisible);
    }

    public void SetOfficers(AWE_global.SlotType officersType)
    {
        this.officersType = officersType;

        List<OfficerData> officersData = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.GetOfficersData(officersType);
        // Officers with SlotIndex -1 are owned but equipped nowhere; each one may fill one empty
        // slot as an add button.
        int freeOfficers = officersData.FindAll(o => o.SlotIndex == -1).Count;

        for (int i = 0; i < this.officerSlots.Length; i++)
        {
            OfficerSlot officerSlot = this.officerSlots[i];

            // SlotIndex is a position in the profile's slot array, so it is matched against the
            // slot's Auto_InedxNumber.
            OfficerData slotOfficerData = officersData.Find(o => o.SlotIndex == officerSlot.EquipSlot.Auto_InedxNumber);
            if (slotOfficerData != null)
            {
                officerSlot.Icon.sprite = slotOfficerData.Tovar.spriteIcon;
                officerSlot.Button.interactable = true;
                officerSlot.EquippedOfficerData = slotOfficerData;
            }
            else if (freeOfficers > 0)
            {
                // Empty slots take the add sprite while free officers remain; after that they show
                // the no-officer sprite and cannot be pressed. With 2 free officers and 4 empty
                // slots, the first two offer adding and the last two are disabled.
                officerSlot.Icon.sprite = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.AddSprite;
                officerSlot.Button.interactable = true;
                officerSlot.EquippedOfficerData = null;
                freeOfficers--;
            }
            else
            {
                officerSlot.Icon.sprite = SingletonMonoBehaviour<ConfigTeamMobile>.Instance.NoOfficerSprite;
                officerSlot.Button.interactable = false;
                officerSlot.EquippedOfficerData = null;
            }
        }
    }

    public void OfficerSlotOnClick(int index)
    {
        var officerSlot = this.officerSlots[index];
        this.officersWindow.Show(this.officersType, officerSlot.EquipSlot, officerSlot.EquippedOfficerData, this.officerSlots.Select(s => s.EquipSlot).ToArray());
    }

    [Serializable]
    private class TwoTextControls : KeyValuePairClass<GameObject, Text>
    {
    }

    [Serializable]
    public class OfficerSlot
    {
        [SerializeField]
        private EquipSlot_new equipSlot;

        [SerializeField]
        private Image icon;

        [SerializeField]
        private Button button;

        [SerializeField]
        private PopupInfoMobile popupInfo;

        private OfficerData equippedOfficerData;

        public EquipSlot_new EquipSlot
        {
            get
            {
                return this.equipSlot;
            }
        }

        public Image Icon
        {
            get
            {
                return this.icon;
            }
        }

        public Button Button
        {
            get
            {
                return this.button;
            }
        }

        public OfficerData EquippedOfficerData
        {
            get
            {
                return this.equippedOfficerData;
            }
            set
            {
                this.equippedOfficerData = value;
                // The popup info is enabled only while no officer is in the slot.
                this.popupInfo.enabled = this.EquippedOfficerData == null;
            }
        }
    }
}
