using AWE_global;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mobile window to put an officer into a deck's officer slot: it lists the owned officers of the
/// deck's kind, one button each (icon in its Image, name in its child Text). Picking one fits it
/// into the slot (an officer taken from another slot of the deck leaves that slot); the unequip
/// button empties the slot. The crew and ship stats are then recalculated and the crew screen redrawn.
/// </summary>
public class OfficersWindowMobile : BaseMonoBehaviour
{
    [SerializeField]
    private Button officerButtonPrefab;

    [SerializeField]
    private Transform officersList;

    [SerializeField]
    private Button unequipButton;

    private EquipSlot_new slot;
    private EquipSlot_new[] deckSlots;

    void Awake()
    {
        unequipButton.onClick.AddListener(Unequip);
    }

    public void Show(SlotType officersType, EquipSlot_new slot, OfficerData equippedOfficer, EquipSlot_new[] deckSlots)
    {
        this.slot = slot;
        this.deckSlots = deckSlots;

        officersList.DestroyChildren();

        foreach (OfficerData officer in SingletonMonoBehaviour<ConfigTeamMobile>.Instance.GetOfficersData(officersType))
        {
            Button button = Instantiate(officerButtonPrefab, officersList);
            button.GetComponent<Image>().sprite = officer.Tovar.spriteIcon;
            Text name = button.GetComponentInChildren<Text>(true);
            if (name != null)
                name.text = H_Localization.GetTextLang(officer.Tovar._ID);
            button.interactable = officer.SlotIndex != slot.Auto_InedxNumber;
            OfficerData chosen = officer;
            button.onClick.AddListener(() => Equip(chosen));
        }

        unequipButton.gameObject.SetActive(equippedOfficer != null);
        gameObject.SetActive(true);
    }

    void Equip(OfficerData officer)
    {
        SaveDataProfile profile = SavesManager.Profile;
        foreach (EquipSlot_new deckSlot in deckSlots)
            if (deckSlot.Auto_InedxNumber == officer.SlotIndex)
                profile.allSlotsEqIndx[officer.SlotIndex].Set(-1);

        profile.itemWhere[officer.TovIndex] = 0;
        profile.allSlotsEqIndx[slot.Auto_InedxNumber].Set(officer.TovIndex);
        Close();
    }

    public void Unequip()
    {
        SavesManager.Profile.allSlotsEqIndx[slot.Auto_InedxNumber].Set(-1);
        Close();
    }

    void Close()
    {
        SingletonMonoBehaviour<ConfigTeamMobile>.Instance.teamManageShip.RefreshTeam();
        gameObject.SetActive(false);
    }
}
