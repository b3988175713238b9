/*
 * A selectable tile in the mobile customization list that previews its item on T_Core.MyShip,
 * shows the item's state, and can be picked up and dragged. Pressing the tile writes the item's
 * index for its slot type into ConfigPanel and applies it to the ship at once. A short coroutine
 * then tells a tap from a hold: after 0.2 s, or once the pointer rises far enough, a tile that is
 * still pressed turns its toggle on and, if CanDragging, lifts itself under ParentOnDrag while an
 * invisible clone keeps its place. Pointer-up or end-drag puts it back, and scroll gestures are
 * passed on to AssignScrollRect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections;
using Models;

[RequireComponent(typeof(CanvasGroup))]
[RequireComponent(typeof(Toggle))]
public class CustomizeItemMobile : RectTransformMonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	/// <summary>
	/// Both static events start with an empty delegate, so they can be raised without a null check
	/// even when nothing has subscribed.
	/// </summary>
	public static event Action<CustomizeItemMobile, bool> OnToggleValueChanged = delegate {};
	public static event Action<CustomizeItemMobile, bool> OnDragStateChanged = delegate {};

	public enum States
	{
		CanEquip,
		Equipped,
		CanBuy,
		CanSellOrEquip,
		Locked,
	}

	[SerializeField] Image iconImage;
	[SerializeField] Image stateImage;
	[SerializeField] Image stateSubImage;
	[SerializeField] Image lockImage;
	[SerializeField] Sprite greenStateSprite;
	[SerializeField] Sprite redStateSprite;
	[SerializeField] Sprite equippedSprite;
	[SerializeField] Sprite canSellSprite;
	[SerializeField] Sprite canBuySprite;

	[SerializeField] Text count;
	[SerializeField] Transform selectionPlace;
	[SerializeField] Toggle toggle;

	[SerializeField] CanvasGroup canvasGroup;

	States state = States.CanEquip;
	public States State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;

			// Every indicator is hidden and the state image is re-anchored to the top-right corner
			// first, so each case below only turns on what it needs. Switching away from
			// CanSellOrEquip therefore also undoes its bottom-right anchoring.
			stateImage.gameObject.SetActive(false);
			stateSubImage.gameObject.SetActive(false);
			lockImage.gameObject.SetActive(false);

			RectTransform stateRect = stateImage.rectTransform;
			stateRect.pivot = stateRect.anchorMin = stateRect.anchorMax = Vector2.one;
			stateRect.anchoredPosition = Vector2.zero;

			switch (State)
			{
				// CanEquip shows no indicator at all.
				case States.CanEquip:
					break;
				case States.Equipped:
					stateImage.sprite = greenStateSprite;
					stateImage.gameObject.SetActive(true);

					stateSubImage.sprite = equippedSprite;
					stateSubImage.gameObject.SetActive(true);
					break;
				case States.CanBuy:
					stateImage.sprite = canBuySprite;
					stateImage.gameObject.SetActive(true);
					break;
				case States.CanSellOrEquip:
					stateImage.sprite = redStateSprite;
					stateImage.gameObject.SetActive(true);
					stateSubImage.sprite = canSellSprite;
					stateSubImage.gameObject.SetActive(true);

					// This is the only state that moves the state image, to the bottom-right
					// corner, so it does not overlap the sell sub-image.
					stateRect.pivot = stateRect.anchorMin = stateRect.anchorMax = new Vector2(1, 0);
					break;
				case States.Locked:
					lockImage.gameObject.SetActive(true);
					break;
			}
		}
	}

	public Image LockImage
	{
		get
		{
			return this.lockImage;
		}
	}

	public Toggle Toggle
	{
		get
		{
			return this.toggle;
		}
	}

	public Image IconImage
	{
		get
		{
			return this.iconImage;
		}
	}

	public Transform SelectionPlace
	{
		get
		{
			return this.selectionPlace;
		}
	}

	public Transform ParentOnDrag { get; set; }
	public TovarData TovarData { get; set; }
	public ScrollRect AssignScrollRect { get; set; }

	void OnEnable()
	{
		// The lambda raises the static event with this tile, so one subscriber can tell which tile
		// in the list changed.
		Toggle.onValueChanged.AddListener((bool isOn) =>
		{
			OnToggleValueChanged(this, isOn);
		});
	}

	void OnDisable()
	{
		// This pairs with OnEnable so that re-enabling the tile does not stack a second forwarding
		// listener.
		Toggle.onValueChanged.RemoveAllListeners();
	}

	bool isPointerHold = false;
	bool isDragging = false;

	public bool CanDragging { get; set; }

	public void OnPointerDown(PointerEventData eventData)
	{
		// The item is previewed on the ship when the pointer goes down, before the interactable
		// check, so even a tile whose toggle is not interactable still updates ConfigPanel and the
		// ship. Slot types not listed here change nothing.
		if (TovarData != null && TovarData.Tovar != null)
		{
			if (TovarData.Tovar._Type == AWE_global.SlotType.Herb)
			{
				ConfigPanel.HerbIndex = TovarData.Tovar._UnvrsalSysIndex;

				T_Core.MyShip.SetHerb(ConfigPanel.HerbIndex);
			}
			else if (TovarData.Tovar._Type == AWE_global.SlotType.Flag)
			{
				ConfigPanel.FlagIndex = TovarData.Tovar._UnvrsalSysIndex;

				T_Core.MyShip.SetFlag(ConfigPanel.FlagIndex, false);
			}
			else if (TovarData.Tovar._Type == AWE_global.SlotType.decor_nose)
			{
				ConfigPanel.Decor_Index_Nose = TovarData.Tovar._UnvrsalSysIndex;

				T_Core.MyShip.SetDecor_Nose(ConfigPanel.Decor_Index_Nose);
			}
			else if (TovarData.Tovar._Type == AWE_global.SlotType.Case_color)
			{
				ConfigPanel.CaseColorIndex = TovarData.Tovar._UnvrsalSysIndex;

				T_Core.MyShip.SetCaseColor(ConfigPanel.CaseColorIndex);
			}
			else if (TovarData.Tovar._Type == AWE_global.SlotType.decor_aura)
			{
				ConfigPanel.Decor_Index_Aura = TovarData.Tovar._UnvrsalSysIndex;

				T_Core.MyShip.SetDecor_Aura(ConfigPanel.Decor_Index_Aura);
			}
			else if (TovarData.Tovar._Type == AWE_global.SlotType.decor_bort)
			{
				ConfigPanel.Decor_Index_Bort = TovarData.Tovar._UnvrsalSysIndex;

				T_Core.MyShip.SetDecor_Bort(ConfigPanel.Decor_Index_Bort);
			}
			else if (TovarData.Tovar._Type == AWE_global.SlotType.decor_patch)
			{
				ConfigPanel.Decor_Index_Patch = TovarData.Tovar._UnvrsalSysIndex;

				T_Core.MyShip.SetDecor_Patch(ConfigPanel.Decor_Index_Patch);
			}
			else if (TovarData.Tovar._Type == AWE_global.SlotType.decor_water)
			{
				ConfigPanel.Decor_Index_Watr = TovarData.Tovar._UnvrsalSysIndex;

				T_Core.MyShip.SetDecor_Water(ConfigPanel.Decor_Index_Watr);
			}
		}

		if (!toggle.interactable) return;

		isPointerHold = true;
		// isPointerHold is what the coroutine checks after its wait; EndDragging clears it, so
		// releasing before the wait ends cancels both the selection and the drag.
		StartCoroutine(OnPointerDownCoroutine(eventData));
	}

	private IEnumerator OnPointerDownCoroutine(PointerEventData eventData)
	{
		float timeout = Time.time + 0.2f;

		Vector3[] worldCorners = new Vector3[4];
		// Corners come back bottom-left, top-left, top-right, bottom-right, so corners 1 and 0
		// give the tile's world height. For example, a pointer at y 2.0 and a tile 0.8 high give
		// maxYToDrag 2.2.
		RectTransform.GetWorldCorners(worldCorners);
		maxYToDrag = H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition).y + (worldCorners[1].y - worldCorners[0].y) / 4;
		
		// The wait ends when 0.2 s have passed or the pointer has risen more than a quarter of the
		// tile's height, whichever comes first.
		yield return new WaitWhile(() => Time.time < timeout && H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition).y < maxYToDrag);

		if (isPointerHold)
		{
			if (!toggle.isOn)
			{
				toggle.isOn = true;
			}

			if (CanDragging)
			{
				isDragging = true;
				OnDragStateChanged(this, true);
				
				startParent = transform.parent;
				startPosition = transform.position;
				startSiblingIndex = transform.GetSiblingIndex();
				
				// The clone keeps the tile's sibling slot in the layout while the real tile is
				// moved out. It has zero alpha and is not interactable, so it takes up space but
				// shows nothing.
				copyOnDrag = Instantiate(this);
				copyOnDrag.transform.SetParent(transform.parent);
				copyOnDrag.transform.SetSiblingIndex(startSiblingIndex);
				copyOnDrag.canvasGroup.alpha = 0;
				copyOnDrag.canvasGroup.interactable = false;
				
				// worldPositionStays is true so the tile does not jump when it changes parent.
				// Turning off blocksRaycasts lets pointer events reach whatever lies under the
				// dragged tile.
				transform.SetParent(ParentOnDrag, true);
				canvasGroup.blocksRaycasts = false;
				
				SetDragPosition();
			}
		}
	}

	Transform startParent;
	Vector3 startPosition;
	int startSiblingIndex;
	CustomizeItemMobile copyOnDrag;

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Drag callbacks are passed on to the owning ScrollRect, because this handler would
		// otherwise take the gesture and the list could not be scrolled by swiping over a tile.
		if (AssignScrollRect)
		{
			AssignScrollRect.OnBeginDrag(eventData);
		}
	}

	float maxYToDrag;

	public void OnDrag(PointerEventData eventData)
	{
		if (AssignScrollRect)
		{
			AssignScrollRect.OnDrag(eventData);
		}

		if (isDragging)
		{
			SetDragPosition();
		}
	}

	private void SetDragPosition()
	{
		Vector3 mousePos = H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition);
		// Only x and y follow the pointer. z stays at the value recorded when the drag began, so
		// the tile stays on the same UI plane.
		transform.position = new Vector3(mousePos.x, mousePos.y, startPosition.z);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (AssignScrollRect)
		{
			AssignScrollRect.OnEndDrag(eventData);
		}

		EndDragging();
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		EndDragging();
	}

	/// <summary>
	/// Both OnEndDrag and OnPointerUp can run for the same gesture. The isDragging guard makes the
	/// second call do nothing beyond clearing isPointerHold.
	/// </summary>
	void EndDragging()
	{
		isPointerHold = false;

		if (isDragging)
		{
			isDragging = false;
			OnDragStateChanged(this, false);
			if (copyOnDrag)
			{
				Destroy(copyOnDrag.gameObject);
			}
			// Restoring the recorded parent and sibling index puts the tile back in its list slot
			// that the destroyed clone was holding.
			transform.SetParent(startParent, true);
			transform.SetSiblingIndex(startSiblingIndex);
			canvasGroup.blocksRaycasts = true;
		}
	}

	public int Count
	{
		set
		{
			// The count label appears only for stacks larger than one; 0, 1 or a negative value
			// hide it.
			if (value > 1)
			{
				count.text = value.ToString();
				count.gameObject.SetActive(true);
			}
			else
			{
				count.gameObject.SetActive(false);
			}
		}
	}
}
