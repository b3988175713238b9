/*
 * Acts as one ship customization slot that takes clicks and drag-and-drop. A click raises OnClick
 * with the slot. A drop of a CustomizeItemMobile raises OnAcceptDrop, then copies ConfigPanel's
 * current index for the item's type into the matching ConfigCustomizeMobile static field.
 * EquippedTovarData is kept here for other code to read and write.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Models;

public class CustomizeEquipSlotMobile : RectTransformMonoBehaviour, IDropHandler
{
    [SerializeField]
    private EquipSlot_new equipSlot;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Image highlightImage;

    [SerializeField]
    private PopupInfoMobile popupInfo;

    /// <summary>
    /// Both events start with an empty delegate, so raising them with no subscribers does not
    /// throw.
    /// </summary>
    public static event Action<CustomizeEquipSlotMobile> OnClick = delegate (CustomizeEquipSlotMobile slot) { };
    public static event Action<CustomizeEquipSlotMobile, CustomizeItemMobile> OnAcceptDrop = delegate (CustomizeEquipSlotMobile slot, CustomizeItemMobile item) { };

    public EquipSlot_new EquipSlot
    {
        get
        {
            return this.equipSlot;
        }
    }

    public Image IconImage
    {
        get
        {
            return this.iconImage;
        }
    }

    public Image HighlightImage
    {
        get
        {
            return this.highlightImage;
        }
    }

    public PopupInfoMobile PopupInfo
    {
        get
        {
            return this.popupInfo;
        }
    }

    /// <summary>
    /// Not set inside this class; its value comes from callers.
    /// </summary>
    public TovarData EquippedTovarData { get; set; }

    /// <summary>
    /// Wired to the slot's button; subscribers to OnClick receive this slot.
    /// </summary>
    public void CustomizeSlotOnClick()
    {
        CustomizeEquipSlotMobile.OnClick(this);
    }

    /// <summary>
    /// The accept event fires only when the item is draggable and its type matches this slot's
    /// equip type. The index recording below runs only under the same conditions.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        // GetComponent returns null when the dragged object has no CustomizeItemMobile, and the
        // Unity object checks below then fail.
        var customizeItem = eventData.pointerDrag.GetComponent<CustomizeItemMobile>();
        if (customizeItem && customizeItem.CanDragging && customizeItem.TovarData.Tovar._Type == this.EquipSlot.EquipType)
        {
            CustomizeEquipSlotMobile.OnAcceptDrop(this, customizeItem);
        }

        // The index copy runs after OnAcceptDrop, so it reads the ConfigPanel values as they stand
        // once those handlers have returned.
        if (customizeItem && customizeItem.CanDragging && customizeItem.TovarData != null && customizeItem.TovarData.Tovar != null && customizeItem.TovarData.Tovar._Type == this.EquipSlot.EquipType)
        {
            // Each of these eight types copies one ConfigPanel index; for example a Flag drop
            // stores ConfigPanel.FlagIndex in flagIndexOnship. A matching item of any other type
            // records nothing.
            if (customizeItem.TovarData.Tovar._Type == AWE_global.SlotType.Herb)
            {
                ConfigCustomizeMobile.herbIndexOnship = ConfigPanel.HerbIndex;
            }
            else if (customizeItem.TovarData.Tovar._Type == AWE_global.SlotType.Flag)
            {
                ConfigCustomizeMobile.flagIndexOnship = ConfigPanel.FlagIndex;
            }
            else if (customizeItem.TovarData.Tovar._Type == AWE_global.SlotType.decor_nose)
            {
                ConfigCustomizeMobile.noseIndexOnship = ConfigPanel.Decor_Index_Nose;
            }
            else if (customizeItem.TovarData.Tovar._Type == AWE_global.SlotType.Case_color)
            {
                ConfigCustomizeMobile.caseIndexOnship = ConfigPanel.CaseColorIndex;
            }
            else if (customizeItem.TovarData.Tovar._Type == AWE_global.SlotType.decor_aura)
            {
                ConfigCustomizeMobile.auraIndexOnship = ConfigPanel.Decor_Index_Aura;
            }
            else if (customizeItem.TovarData.Tovar._Type == AWE_global.SlotType.decor_bort)
            {
                ConfigCustomizeMobile.bortIndexOnship = ConfigPanel.Decor_Index_Bort;
            }
            else if (customizeItem.TovarData.Tovar._Type == AWE_global.SlotType.decor_patch)
            {
                ConfigCustomizeMobile.patchIndexOnship = ConfigPanel.Decor_Index_Patch;
            }
            else if (customizeItem.TovarData.Tovar._Type == AWE_global.SlotType.decor_water)
            {
                ConfigCustomizeMobile.waterIndexOnship = ConfigPanel.Decor_Index_Watr;
            }
        }
    }
}
