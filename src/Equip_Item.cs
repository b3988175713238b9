/*
 * A draggable equipment item in the equip screen that shows its description on click and is
 * equipped by dropping it onto a slot. OnMouseDrag starts following the pointer after 0.2 s of
 * holding. Collision callbacks record the slot currently under the item in apply and SelectedSlot.
 * OnMouseUp equips into that slot, choosing a sub-slot for perk items, or returns the item to its
 * list. A successful drop sets test, which LateUpdate spreads over three frames: unequip and
 * click, then save, recompute and refresh, then destroy and rebuild the item list.
 */
using UnityEngine;
using UnityEngine.UI;
using Windows;
using System;

public class Equip_Item : MonoBehaviour
{
	/// <summary>
	/// Static, so it is true while any one item in the screen is being dragged. It is cleared in
	/// OnMouseUp.
	/// </summary>
	public static bool AnyItemDragging
	{
		get;
		private set;
	}

	public Tovar CurrentTovar;
	public GameObject ItemAmountBG;
	public Text CurrentTowarAmount;
	public AWE_global.SlotType ItemType;
	public Text DescName;

	public Text Describe;
	public Text DescribeParam_title;
	public Text DescribeParam_1;

	public bool firsttouch = false;
	public bool test;

	public bool test2;

	public bool test3;

	public EquipSlot_new SelectedSlot;

	public bool apply;

	public Transform parent;

	public void ClickAction()
	{
		UI_Equip.singletne.ItemsDescribtion.SetActive(true);
		UI_Equip.singletne.ItemsDescribtionScroll.value = 1;

		// Other slots and items are deselected first, so only this item's first child, its
		// highlight, ends up active.
		UI_Equip.singletne.UnselectSlots();
		UI_Equip.singletne.SelectCategory(ItemType);
		UI_Equip.singletne.UnselectItems();
		transform.GetChild(0).gameObject.SetActive(true);
		ConfigPanel.desc_CURRENT = CurrentTovar;
		if (ConfigPanel.desc_CURRENT != null)
		{
			ConfigPanel.Singleton.GenerateDescription_NEW(ref DescName, ref DescribeParam_title, ref DescribeParam_1, true, true, true, true, true, true, true, true, true, true, true);
		}
		firsttouch = true;

		// The overlap check is put off by one frame, so the description panel made active above
		// has been laid out before its rect is measured.
		this.ActionAfterFrame(() =>
		{
			if (CheckDescriptionOverlap())
			{
				// Scrolls the list so this item moves clear of the description. For example,
				// sibling index 2 with 11 children gives (2 + 1) / 10 = 0.3.
				UI_Equip.singletne.ItemsScrollRect.horizontalNormalizedPosition = (float)(transform.GetSiblingIndex() + 1) / (UI_Equip.singletne.ItemsScrollRect.content.transform.childCount - 1);
			}
		});
	}

	bool CheckDescriptionOverlap()
	{
		return UI_Equip.singletne.ItemsDescribtion.GetWorldRect().Overlaps(this.gameObject.GetWorldRect());
	}

	void Start()
	{
		parent = transform.parent;
		if (CurrentTovar._PerkSlotCategory > 0)
		{
			// Items with a perk slot category are shown at 60% scale.
			gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		}
	}

	void LateUpdate()
	{
		
		// Each flag hands over to the next, so these three steps run in three consecutive
		// LateUpdates after a drop, one step per frame.
		if (test == true)
		{
			test = false;
			test2 = true;
			GetComponent<PredlogItem>().ClickOnMe();
			ConfigPanel.Singleton.Click_Unequip();
		}
		else if (test2 == true)
		{
			test2 = false;
			test3 = true;
			// The item's inventory entry is marked as placed, and if ConfigPanel.LAST_Con_MP123
			// holds a slot index other than -1, that slot's equip index is set to this item.
			SavesManager.Profile.itemWhere[GetComponent<PredlogItem>().MyIndex_Slot] = 0;

			if (ConfigPanel.LAST_Con_MP123 != -1)
			{
				SavesManager.Profile.allSlotsEqIndx[ConfigPanel.LAST_Con_MP123].Set(GetComponent<PredlogItem>().MyIndex_Slot);
			}

			ConfigPanel.CalculateShipParametrs(true, true);
			UI_Equip.singletne.SlotList.SetActive(false);
			ConfigPanel.Singleton.HideEquipmentDialog();
			ConfigPanel.Singleton.RefreshAllSlotsIcons();
			ConfigPanel.Singleton.RefreshArtefSlotsIcons();


		}
		else if (test3 == true)
		{
			test3 = false;
			Destroy(gameObject);
			UI_Equip.singletne.DestroyItems();
			UI_Equip.singletne.CheckItems();
		}

	}

	void OnMouseDrag()
	{
		// clicktime is added to after the check, so the item only starts following the pointer
		// from the first drag frame after 0.2 s of holding. It is also not lifted while it
		// overlaps the open description.
		if (clicktime >= 0.2f && !CheckDescriptionOverlap())
		{
			AnyItemDragging = true;
			if (firsttouch == false)
			{
				ClickAction();
			}
			transform.SetParent(UI_Equip.singletne.transform, false);
			Vector3 pos = H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition);
			transform.position = new Vector3(pos.x, pos.y, 0);
			ItemAmountBG.SetActive(false);
		}
		clicktime += Time.deltaTime;
	}

	public float clicktime = 0;
	void OnMouseUp()
	{
		clicktime = 0;
		firsttouch = false;
		if (apply == true)
		{
			test = true;

			if (CurrentTovar._PerkSlotCategory > 0)
			{
				// If the required unlock is missing, the drop is cancelled: the item goes back to
				// its list parent and a shop prompt is shown instead.
				if (!Purchaser.Instance.IsMapsUnlocked())
				{
					test = false;
					SelectedSlot = null;
					transform.parent = parent;
					ItemAmountBG.SetActive(true);
					H_Message.ShowMessage("unlock_slot", "yes", "no", ShopDialogNew.ActivateShopAccepted, null);
					Analytics.singletone.EventShopGoTO();

					return;
				}


				//проверяем маленькие слоты в большом, учитывая контекст(какой маленький слот уже поставлен)
				if (SelectedSlot.FirstUpgradeSubSlot.Equiped && SelectedSlot.SecondUpgradeSubSlot.Equiped)
				{
					var t = SelectedSlot;
					// With both sub-slots full, SubSlotForOverequipIsFirst picks which one to
					// overwrite and is then flipped on the parent slot, so repeated drops
					// alternate between the two.
					SelectedSlot = (SelectedSlot.SubSlotForOverequipIsFirst) ? SelectedSlot.FirstUpgradeSubSlot : SelectedSlot.SecondUpgradeSubSlot;
					t.SubSlotForOverequipIsFirst = !t.SubSlotForOverequipIsFirst;
				}
				else if (SelectedSlot.FirstUpgradeSubSlot.Equiped)
				{
					SelectedSlot.SubSlotForOverequipIsFirst = true;
					// When only the first sub-slot is full, the second is filled, and the flag is
					// set so the next overwrite goes to the first.
					SelectedSlot = SelectedSlot.SecondUpgradeSubSlot;
				}
				else
				{
					SelectedSlot.SubSlotForOverequipIsFirst = false;
					SelectedSlot = SelectedSlot.FirstUpgradeSubSlot;
				}
			}

			SelectedSlot.ClickME();

			SelectedSlot.Equiped = true;
		}
		else
		{
			SelectedSlot = null;
			transform.SetParent(parent, false);
		}
		ItemAmountBG.SetActive(true);
		AnyItemDragging = false;
	}

	void OnCollisionStay2D(Collision2D collision)
	{
		// A collider counts as a drop target only when its Image red channel exactly equals this
		// value. apply then stays true until the item leaves that collider.
		if (collision.gameObject.GetComponent<Image>().color.r == 0.098f)
		{

			apply = true;
			SelectedSlot = collision.gameObject.GetComponent<EquipSlot_new>();
		}
	}

	void OnCollisionExit2D(Collision2D collision)
	{
		if (collision.gameObject.GetComponent<Image>().color.r == 0.098f)
		{
			apply = false;
		}
	}
}
