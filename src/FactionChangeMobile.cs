/*
 * Faction picker panel: on enable it builds one toggle item per owned faction in the profile, pads
 * the grid with locked placeholders and marks the equipped faction. Turning an item's toggle on
 * moves a shared selection frame onto it, shows its localized name and writes its index into the
 * profile's faction equip slot. On disable the items and the frame are destroyed and ship
 * parameters are recalculated. The handler is subscribed to a static event, so OnEnable and
 * OnDisable must stay paired.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Models;

public class FactionChangeMobile : RectTransformMonoBehaviour
{
    [SerializeField]
    Text factionTitleText;

    [SerializeField]
    ToggleGroup factionsPanel;

    [SerializeField]
    CustomizeItemMobile factionItemPrefab;

    [SerializeField]
    Sprite emptyFactionSprite;

    [SerializeField]
    EquipSlot_new factionEquipSlot;

    [SerializeField]
    RectTransform selectionPrefab;



    private RectTransform selection;
    private CustomizeItemMobile selectedItem;



    void OnEnable()
    {
        CustomizeItemMobile.OnToggleValueChanged += FactionItemOnToggleValueChanged;

        // The frame is created unparented and hidden; stretch anchors let it fill whichever
        // SelectionPlace it is later parented to.
        selection = Instantiate(selectionPrefab) as RectTransform;
        selection.anchorMin = Vector2.zero;
        selection.anchorMax = Vector2.one;
        selection.gameObject.SetActive(false);

        FillFactions();

        ConfigPanel.Singleton.CurrentHelpDataMobile = null;
    }

    void OnDisable()
    {
        CustomizeItemMobile.OnToggleValueChanged -= FactionItemOnToggleValueChanged;

        Destroy(selection.gameObject);

        ClearFactions();

        ConfigPanel.CalculateShipParametrs(true);

        H_Menu.singletone.MM_ResumeOrPause(false);
    }

    private void FillFactions()
    {
        int countShow =0;
        var factionItemList = new List<CustomizeItemMobile>();

        // Walks every profile inventory slot; a negative product index marks an empty slot, and
        // only Fraction items with a count of at least one and a where value of 0 are shown.
        for (int i = 0, itemCount = SavesManager.Profile.itemCount.Length; i < itemCount; i++)
        {
            int tovarIndex = (int)SavesManager.Profile.itemProduct[i];

            if (tovarIndex < 0) continue;

            var tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[tovarIndex];
            if (tovar._Type != AWE_global.SlotType.Fraction) continue;


            var tovarData = new TovarData(tovar, i);
            var itemCountValue = (int)SavesManager.Profile.itemCount[i];
            var itemWhere_0 = (int)SavesManager.Profile.itemWhere[i];

            if (itemCountValue >= 1 && itemWhere_0 == 0)
            {
                countShow++;
                // Создание префаба
                var factionItem = Instantiate(factionItemPrefab);
                factionItem.transform.SetParent(factionsPanel.transform, false);
                ConfigPanel.SetIconTovar(tovar, factionItem.IconImage, true);
                factionItem.TovarData = tovarData;
                factionItem.Toggle.group = factionsPanel;
                factionItem.Toggle.isOn = false;
                factionItemList.Add(factionItem);

                // The equip slot stores an inventory slot index, so it is compared with i, not
                // with the catalog index.
                if (SavesManager.Profile.allSlotsEqIndx[factionEquipSlot.Auto_InedxNumber].Get() == i)
                    factionItem.State = CustomizeItemMobile.States.Equipped;
                else
                    factionItem.State = CustomizeItemMobile.States.CanEquip;
            }
        }

        // Pads to eight items in total: with 3 factions shown, 5 placeholders are added, and with
        // eight or more, none.
        for (int max = 0; max < (8 - countShow); max++)
        {
            // Создаем пустой префаб, если набрали не все возможное количество слотов
            var factionItem = Instantiate(factionItemPrefab);
            factionItem.transform.SetParent(factionsPanel.transform, false);
            factionItem.IconImage.sprite = emptyFactionSprite;
            factionItem.Toggle.group = factionsPanel;
            factionItem.Toggle.isOn = false;
            factionItem.Toggle.interactable = false;
            factionItem.State = CustomizeItemMobile.States.Locked;
            factionItem.LockImage.gameObject.SetActive(false);
            factionItem.gameObject.AddComponent<PopupInfoMobile>().TextLocalizationKeys = new string[] { "popup_slot_faction" };

            factionItemList.Add(factionItem);
            
        }

        // Find returns the first equipped item, if any, and its toggle is turned on only after
        // every item has joined the group.
        var equippedFaction = factionItemList.Find(i => i.State == CustomizeItemMobile.States.Equipped);
        if (equippedFaction)
            equippedFaction.Toggle.isOn = true;

        // This is set last, so once an item is on, the group keeps one on; with no equipped
        // faction, no toggle starts on.
        factionsPanel.allowSwitchOff = false;
    }

    private void ClearFactions()
    {
        // Destroy is deferred to the end of the frame, so childCount and the indexes stay valid
        // during the loop.
        for (int i = 0, childCount = factionsPanel.transform.childCount; i < childCount; ++i)
            Destroy(factionsPanel.transform.GetChild(i).gameObject);
    }

    private void FactionItemOnToggleValueChanged(CustomizeItemMobile factionItem, bool isOn)
    {
        if (isOn)
        {
            // An item left over from an earlier opening has been destroyed by then, so it tests
            // false through Unity's object bool check.
            if (selectedItem)
            {
                selectedItem.State = CustomizeItemMobile.States.CanEquip;
            }

            selectedItem = factionItem;
            selection.gameObject.SetActive(true);
            selection.SetParent(factionItem.SelectionPlace, false);
            selection.anchoredPosition = Vector2.zero;
            selection.sizeDelta = Vector2.zero;

            factionItem.State = CustomizeItemMobile.States.Equipped;
            factionTitleText.text = H_Localization.GetTextLang(factionItem.TovarData.Tovar._ID);

            
            SavesManager.Profile.allSlotsEqIndx[factionEquipSlot.Auto_InedxNumber].Set(factionItem.TovarData.TovarIndex);
        }
    }
}
