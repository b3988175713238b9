/*
 * Drives one item window that works in three modes, chosen by the static WindowType: 0 uses the
 * hold sprites, 1 the market sprites and 2 the storage sprites. SelectCategory clears the row
 * list, asks ConfigPanel to fill ContentList for the chosen item group, and sets addInlist. The
 * next LateUpdate then runs AddItems, which clones ItemList's template row once per usable
 * ContentList entry. SelectAmount sets currentAmountValue and rewrites the price and weight
 * labels, and SellOne and SellTen pass the trade to ConfigPanel and then patch the capacity and
 * row counts. LateUpdate also advances a market tutorial through numbered steps shared with TUT
 * and the saved tutorial settings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UI_Hold : MonoBehaviour
{
	/// <summary>
	/// Window mode that nearly every method branches on. OnEnable reads it, so its value when the
	/// object is enabled decides the sprites, titles and which action buttons appear.
	/// </summary>
	public static int WindowType = 0;

	/// <summary>
	/// Copied from ConfigPanel.__Mass at the start of SellOne and SellTen. The capacity label
	/// itself reads ConfigPanel directly in UpdateCapacity, so the 2000 default only applies until
	/// the first trade.
	/// </summary>
	public static int currentCapacity = 2000;

	public static int maxCapacity = 2000;

	/// <summary>
	/// Eight flags, one per item group number passed to the Show_*_TOWAR calls (0 to 7).
	/// CheckCategorys maps them onto the category buttons, for example groups 6 and 7 onto button
	/// 1, so a button is disabled only when all of its groups are off.
	/// </summary>
	public static bool[] categorysHoldEnabled = new bool[8];

	public static bool[] categorysMarketEnabled = new bool[8];

	public static bool[] categorysStorageEnabled = new bool[8];

	/// <summary>
	/// Assigned in Start. Unity runs Start after the first OnEnable, so the code reached from that
	/// first OnEnable does not go through this field.
	/// </summary>
	public static UI_Hold singletne;

	public Image WindowUpPanel;

	public Image ItemsPanel;

	public ScrollRect ItemsScrollRect;

	public Image WindowDownPanel;

	public UnityEngine.UI.Text ItemName;

	public UnityEngine.UI.Text ItemDescription;

	public UnityEngine.UI.Text ItemParamsTitle;

	public UnityEngine.UI.Text ItemParamsTitleOLD;

	public UnityEngine.UI.Text ItemParams;

	public UnityEngine.UI.Text ItemParamsOLD;

	public UnityEngine.UI.Text ItemParamsTitle2;

	public UnityEngine.UI.Text ItemParams2;

	public ScrollRect ItemParamsScrollRect;

	public GameObject[] Trum_Categories;

	public GameObject All;

	public GameObject Cannons;

	public GameObject Rigging;

	public GameObject Artefacts;

	public GameObject Equipment;

	public GameObject Goods;

	public GameObject SellWindow;

	public GameObject ItemList;

	public GameObject CapacityTXT;

	public RectTransform SellOneBTN;

	public RectTransform SellTenBTN;

	public GameObject SellOnePanel;

	public GameObject SellTenPanel;

	public UnityEngine.UI.Text SellOneTXT;

	public UnityEngine.UI.Text SellTenTXT;

	public UnityEngine.UI.Text SellOneTitle;

	public UnityEngine.UI.Text SellTenTitle;

	public GameObject SellWeightTXT;

	public GameObject SellWeightICN;

	public GameObject SellCoinstICN;

	public Sprite WeightICN;

	public Sprite CoinsICN;

	public GameObject ContentList;

	public UnityEngine.UI.Text ItemAmountParam;

	public UnityEngine.UI.Text ItemPriceParam;

	public UnityEngine.UI.Text ItemWeightParam;

	/// <summary>
	/// Row whose item (t_curr) the amount and trade methods read, so a row must be selected before
	/// SelectAmount, SellOne or SellTen run.
	/// </summary>
	public Hold_Item seletdedItem;

	public Sprite HoldUpPanel;

	public Sprite HoldItemsPanel;

	public Sprite HoldDownPanel;

	public Sprite MarketUpPanel;

	public Sprite MarketItemsPanel;

	public Sprite MarketDownPanel;

	public Sprite StorageUpPanel;

	public Sprite StorageItemsPanel;

	public Sprite StorageDownPanel;

	/// <summary>
	/// Normal tint of a category tab label. Color.white marks the active tab, and Unselect puts
	/// every label back to this color.
	/// </summary>
	private Color colorCategotyText = new Color(0.769f, 0.659f, 0.373f, 1f);

	private Color colorCategotyEnable = new Color(1f, 1f, 1f, 1f);

	private Color colorCategotyDisable = new Color(0.5f, 0.5f, 0.5f, 1f);

	/// <summary>
	/// Deferred-rebuild flag. SelectCategory and AddItems set it, and LateUpdate clears it and
	/// calls AddItems, so rows are built after the Show_* call has filled ContentList.
	/// </summary>
	private bool addInlist;

	/// <summary>
	/// Quantity used by both action buttons: 1, 10 or 50 as set by SelectAmount.
	/// </summary>
	public int currentAmountValue = 1;

	/// <summary>
	/// Category number from 1 to 6 as passed to SelectCategory. AddItems uses it to pick the second
	/// group, and RefreshUIAfterTrade uses it to rebuild the list.
	/// </summary>
	public int selectedCategory = 1;

	public string SelectedTXT = string.Empty;

	public RectTransform AmountLeftBTN;

	public RectTransform AmountCenterBTN;

	public RectTransform AmountRightBTN;

	public CraftComponentMobile craftComponentPrefab;

	public RectTransform craftComponentsPanel;

	/// <summary>
	/// Set for categories 2, 3 and 5, which each span two item groups. AddItems sees it, queries
	/// the second group and schedules a second pass, then clears it so there is no third pass.
	/// </summary>
	private bool uniteCategorys;

	private bool updateDescription;

	private float ScrollTime;

	public Transform TUT_Coord_Item;

	/// <summary>
	/// Unenlarged height of the amount buttons, captured in Start. SelectAmount resets all three
	/// buttons to this height before adding 10 to the chosen one.
	/// </summary>
	private float amountStartHeight;

	public HelpContentData ShopHelpData;

	public Slider CapacitySlider;

	private SaveDataMobile mobileData;

	/// <summary>
	/// Button 0 selects 1, button 1 selects 10, and any other value selects 50; all three buttons
	/// share one height reset first. For example, with a base height of 60 the chosen button
	/// becomes 70 and the other two go back to 60.
	/// </summary>
	public void SelectAmount(int button)
	{
		AmountLeftBTN.sizeDelta = (AmountRightBTN.sizeDelta = (AmountCenterBTN.sizeDelta = new Vector2(AmountLeftBTN.sizeDelta.x, amountStartHeight)));
		if (button == 0)
		{
			AmountLeftBTN.sizeDelta = new Vector2(AmountLeftBTN.sizeDelta.x, AmountLeftBTN.sizeDelta.y + 10f);
			currentAmountValue = 1;
		}
		else if (button == 1)
		{
			// Picking 10 while the market tutorial waits at step 10 moves it to 11, which is the
			// step LateUpdate watches for next.
			if (TUT.TUT_market_enabled && SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.step == 10f)
			{
				SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.step++;
			}
			AmountCenterBTN.sizeDelta = new Vector2(AmountCenterBTN.sizeDelta.x, AmountCenterBTN.sizeDelta.y + 10f);
			currentAmountValue = 10;
		}
		else
		{
			AmountRightBTN.sizeDelta = new Vector2(AmountRightBTN.sizeDelta.x, AmountRightBTN.sizeDelta.y + 10f);
			currentAmountValue = 50;
		}
		// The market shows a cost from GetTotalPrice, which rounds once over the whole amount.
		// Price 7, offer 1.2 and amount 10 give 84, shown as "-84".
		if (WindowType == 1)
		{
			SellOneTXT.text = "-" + GetTotalPrice(seletdedItem.t_curr, currentAmountValue);
		}
		else if (seletdedItem.t_curr._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
		{
			SellOneTXT.text = "+" + 120 * currentAmountValue;
		}
		else
		{
			// Selling rounds the per-unit price before multiplying. Sell price 7 with offer 1.2
			// gives 8.4, which rounds to 8, and amount 10 then shows "+80".
			SellOneTXT.text = "+" + Mathf.RoundToInt((float)seletdedItem.t_curr._Price_SELL.Get() * Events.InTown_serv_OFFER) * singletne.currentAmountValue;
		}
		if (WindowType == 0)
		{
			// Weight freed in hundredths of _Mass. A _Mass of 250 with amount 10 shows "-25",
			// rounded to two decimals.
			SellTenTXT.text = "-" + Math.Round((double)((float)seletdedItem.t_curr._Mass / 100f * (float)currentAmountValue), 2);
			if ((bool)Events.Singletone && Events.InTown)
			{
				SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue).ToUpper();
			}
			else
			{
				SellOneTitle.text = (GetThrowAwayLocalization() + " " + currentAmountValue).ToUpper();
				// Outside town the first button throws cargo away, so its text shows the freed
				// weight, not rounded, in place of the price set above.
				SellOneTXT.text = "-" + (float)seletdedItem.t_curr._Mass / 100f * (float)currentAmountValue;
			}
			SellTenTitle.text = (GetToWarehouseLocalization() + " " + currentAmountValue).ToUpper();
		}
		else if (WindowType == 1)
		{
			SellOneTitle.text = (GetBuyLocalization() + " " + currentAmountValue).ToUpper();
			singletne.SellWeightTXT.GetComponent<UnityEngine.UI.Text>().text = "+" + Math.Round((double)((float)seletdedItem.t_curr._Mass / 100f * (float)currentAmountValue), 2);
		}
		else if (WindowType == 2)
		{
			SellTenTXT.text = "+" + Math.Round((double)((float)seletdedItem.t_curr._Mass / 100f * (float)currentAmountValue), 2);
			SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue).ToUpper();
			SellTenTitle.text = (GetToShipLocalization() + " " + currentAmountValue).ToUpper();
		}
		// The market's crafting-component view depends on the amount, so the selected row rebuilds
		// it whenever the amount changes.
		if (WindowType == 1)
		{
			seletdedItem.CraftComponents();
		}
	}

	/// <summary>
	/// First action button. In hold and storage mode it sells when in town and throws away
	/// otherwise; in market mode it buys, after an overload prompt if one is needed.
	/// </summary>
	public void SellOne()
	{
		// Pressing this button during tutorial step 13 moves it to 14, and LateUpdate then removes
		// the highlighted copy.
		if (TUT.TUT_market_enabled && SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.step == 13f)
		{
			SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.step++;
		}
		maxCapacity = ConfigPanel.__TrumExtension;
		currentCapacity = ConfigPanel.__Mass;
		if (WindowType == 0 || WindowType == 2)
		{
			if ((bool)Events.Singletone && Events.InTown)
			{
				ConfigPanel.Singleton.SELL_Selected(currentAmountValue);
			}
			else
			{
				ConfigPanel.Singleton.Click_Throw_Away(currentAmountValue);
			}
			RefreshUIAfterTrade();
			return;
		}
		// When the buy would overload the ship, ProceedBuy runs only from the message's confirm
		// button. Cancelling leaves everything unchanged.
		if (CheckOverload(seletdedItem.t_curr, currentAmountValue))
		{
			ShowOverloadConfirmation(ProceedBuy);
			return;
		}
		ProceedBuy();
	}

	/// <summary>
	/// Affordability is read before BUY_DEFAULT runs, so it reflects the balance before the
	/// purchase. When money is short BUY_DEFAULT is still called, but the labels are not patched.
	/// The price is taken from PredlogItem.CURRENT, not from seletdedItem.
	/// </summary>
	private void ProceedBuy()
	{
		bool cannotAfford = false;
		if (!SavesManager.Profile.IsEnoughPiastres(GetTotalPrice(PredlogItem.CURRENT, currentAmountValue)))
		{
			cannotAfford = true;
		}
		ConfigPanel.Singleton.BUY_DEFAULT(currentAmountValue);
		if (!cannotAfford)
		{
			RefreshUIAfterTrade();
		}
	}

	/// <summary>
	/// Patches the window in place instead of rebuilding it, except for Fraction items in the
	/// market, which rebuild the whole category.
	/// </summary>
	private void RefreshUIAfterTrade()
	{
		UpdateCapacity();
		if (WindowType == 0 || WindowType == 2)
		{
			// The row's count text is parsed as an integer and reduced by the traded amount, for
			// example "12" minus 10 gives "2". AddItems replaces a blank count with "1", so this
			// parse has a number to read.
			singletne.seletdedItem.itemAmount.text = (Convert.ToInt32(singletne.seletdedItem.itemAmount.text) - currentAmountValue).ToString();
			singletne.seletdedItem.SelectItem(refreshSlot: true);
			return;
		}
		if (WindowType != 1)
		{
			return;
		}
		int stackCount = 0;
		// Scans the profile's parallel item arrays for the bought product. For non-Fraction items
		// the loop keeps going, so the count of the last matching slot is the one kept.
		for (int i = 0; i < SavesManager.Profile.itemWhere.Length; i++)
		{
			if ((int)SavesManager.Profile.itemProduct[i] != singletne.seletdedItem.t_curr._SysIndex)
			{
				continue;
			}
			stackCount = (int)SavesManager.Profile.itemCount[i];
			Trum_managment_new.singletone.RefreshTrum();
			if (singletne.seletdedItem.t_curr._Type == AWE_global.SlotType.Fraction)
			{
				SelectCategory(selectedCategory);
				return;
			}
		}
		// stackCount stays 0 if the product was not found, and then the detail texts are left unchanged.
		if (stackCount != 0)
		{
			// The detail panel shows the stack total. A stack of 30 with _Mass 250 shows weight
			// ceil(75) = 75, and price is the sell price times 30, or 120 times 30 for the
			// special-cased item.
			singletne.ItemAmountParam.text = (Convert.ToInt32(singletne.ItemAmountParam.text) + currentAmountValue).ToString();
			if (singletne.seletdedItem.t_curr._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
			{
				singletne.ItemPriceParam.text = (120 * stackCount).ToString();
			}
			else
			{
				singletne.ItemPriceParam.text = (singletne.seletdedItem.t_curr._Price_SELL.Get() * stackCount).ToString();
			}
			singletne.ItemWeightParam.text = Math.Ceiling((float)singletne.seletdedItem.t_curr._Mass / 100f * (float)stackCount).ToString();
		}
	}

	/// <summary>
	/// Second action button. The hold moves cargo to storage and storage moves it to the ship, both
	/// by currentAmountValue. The market branch buys a fixed 10, and OnEnable hides this panel in
	/// market mode.
	/// </summary>
	public void SellTen()
	{
		maxCapacity = ConfigPanel.__TrumExtension;
		currentCapacity = ConfigPanel.__Mass;
		if (WindowType == 0)
		{
			ConfigPanel.Singleton.Click_To_STORAGE(currentAmountValue);
		}
		else if (WindowType == 2)
		{
			ConfigPanel.Singleton.Click_To_TRUM(currentAmountValue);
		}
		else
		{
			ConfigPanel.Singleton.BUY_DEFAULT(10);
		}
		UpdateCapacity();
		if (WindowType == 0 || WindowType == 2)
		{
			singletne.seletdedItem.itemAmount.text = (Convert.ToInt32(singletne.seletdedItem.itemAmount.text) - currentAmountValue).ToString();
			singletne.seletdedItem.SelectItem(refreshSlot: true);
		}
	}

	/// <summary>
	/// Resets the window to no selection: labels empty, list scrolled to the top, sell window
	/// hidden, all six tab labels back to the normal tint, and every row's highlight (its child 0)
	/// turned off before the rows are removed.
	/// </summary>
	public void Unselect()
	{
		ItemName.text = string.Empty;
		ItemDescription.text = string.Empty;
		ItemsScrollRect.normalizedPosition = new Vector2(0f, 1f);
		SellWindow.SetActive(value: false);
		All.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = colorCategotyText;
		Cannons.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = colorCategotyText;
		Rigging.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = colorCategotyText;
		Artefacts.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = colorCategotyText;
		Equipment.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = colorCategotyText;
		Goods.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = colorCategotyText;
		for (int i = 0; i < ItemList.transform.childCount; i++)
		{
			ItemList.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(value: false);
		}
		// Stops at 1 so child 0 survives; AddItems clones it as the template for every row.
		// Destroy only takes effect at the end of the frame, so each row is detached first and
		// AddItems in this frame's LateUpdate sees only the template.
		for (int j = ItemList.transform.childCount - 1; j >= 1; j--)
		{
			Transform oldRow = ItemList.transform.GetChild(j);
			oldRow.SetParent(null, false);
			UnityEngine.Object.Destroy(oldRow.gameObject);
		}
	}

	/// <summary>
	/// Turns off only the row highlights and keeps the rows, so another row can be marked without
	/// rebuilding the list.
	/// </summary>
	public void UnselectItems()
	{
		for (int i = 0; i < ItemList.transform.childCount; i++)
		{
			ItemList.transform.GetChild(i).transform.GetChild(0).gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Category 1 asks for group 25; categories 2 to 6 ask for groups 6, 3, 5, 2 and 0, each for
	/// the current mode. A number outside 1 to 6 queries nothing, but it still stores the category
	/// and schedules a rebuild from whatever ContentList already holds.
	/// </summary>
	public void SelectCategory(int category)
	{
		// Clearing must come first: the old rows have to be gone before AddItems clones new ones
		// during this frame's LateUpdate.
		Unselect();
		switch (category)
		{
		case 1:
			All.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = Color.white;
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(25);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(25);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(25);
			}
			break;
		case 2:
			Cannons.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = Color.white;
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(6);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(6);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(6);
			}
			uniteCategorys = true;
			break;
		case 3:
			Rigging.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = Color.white;
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(3);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(3);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(3);
			}
			uniteCategorys = true;
			break;
		case 4:
			Artefacts.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = Color.white;
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(5);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(5);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(5);
			}
			break;
		case 5:
			Equipment.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = Color.white;
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(2);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(2);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(2);
			}
			uniteCategorys = true;
			break;
		case 6:
			Goods.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().color = Color.white;
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(0);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(0);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(0);
			}
			break;
		}
		SellWindow.SetActive(value: false);
		selectedCategory = category;
		addInlist = true;
	}

	/// <summary>
	/// Registered as the mobile back action in OnEnable, so pressing back hides the sell window and
	/// the whole window.
	/// </summary>
	private void CloseHold()
	{
		SellWindow.SetActive(value: false);
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Builds one row per ContentList child that is tagged ItemInventory and has an item index
	/// other than -1. The market also skips ships and decor, looked up in Events.InTown_sale_list
	/// by slot index.
	/// </summary>
	public void AddItems()
	{
		for (int i = 0; i < ContentList.transform.childCount; i++)
		{
			if (!ContentList.transform.GetChild(i).tag.Equals("ItemInventory") || ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Item == -1)
			{
				continue;
			}
			if (WindowType == 1)
			{
				int myIndex_Slot = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Slot;
				Tovar tovar = Events.InTown_sale_list[myIndex_Slot];
				if (tovar._Type == AWE_global.SlotType.SHIP || tovar.IsDecor)
				{
					continue;
				}
			}
			// Child 0 of ItemList is the template that Unselect keeps. Each clone takes the icon
			// from the source's child 0 image and the count from its child 1 text.
			GameObject row = UnityEngine.Object.Instantiate(ItemList.transform.GetChild(0).gameObject);
			row.transform.SetParent(ItemList.transform);
			row.name = "Item" + i;
			row.transform.GetChild(1).GetComponent<UnityEngine.UI.Image>().sprite = ContentList.transform.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Image>()
				.sprite;
			// The count badge is hidden in the market, where the listing is a price offer rather
			// than a stack.
			row.GetComponent<Hold_Item>().itemAmountBG.SetActive(WindowType != 1);
			row.GetComponent<Hold_Item>().itemAmount.text = ContentList.transform.GetChild(i).GetChild(1).GetComponent<UnityEngine.UI.Text>()
				.text;
			if (row.GetComponent<Hold_Item>().itemAmount.text.Equals(" "))
			{
				row.GetComponent<Hold_Item>().itemAmount.text = "1";
			}
			row.GetComponent<PredlogItem>().MyIndex_Item = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Item;
			row.GetComponent<PredlogItem>().MyIndex_Slot = ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Slot;
			row.SetActive(value: true);
			// Runs after each added row, so when any row exists the list ends with the first real
			// row (child 1) selected and clicked, and its details shown. That child exists here
			// because a row has just been added.
			if (ItemList.transform.GetChild(1) != null)
			{
				ItemList.transform.GetChild(1).GetComponent<Hold_Item>().SelectItem(refreshSlot: false);
				ItemList.transform.GetChild(1).GetComponent<PredlogItem>().ClickOnMe();
			}
			// During the market tutorial the cannonball row becomes the item the tutorial
			// highlights in LateUpdate.
			if (TUT.TUT_market_enabled && WindowType == 1 && Events.InTown_sale_list[ContentList.transform.GetChild(i).GetComponent<PredlogItem>().MyIndex_Slot]._Type == AWE_global.SlotType.Canonballs)
			{
				TUT_Coord_Item = row.transform;
			}
		}
		// For the merged categories, the second group is queried here and addInlist is set again.
		// The next LateUpdate then appends its rows without calling Unselect, so the first group's
		// rows stay. For example, cannons show group 6 rows and, one frame later, group 7 rows
		// below them.
		if (!uniteCategorys)
		{
			return;
		}
		if (selectedCategory == 2)
		{
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(7);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(7);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(7);
			}
		}
		else if (selectedCategory == 3)
		{
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(1);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(1);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(1);
			}
		}
		else if (selectedCategory == 5)
		{
			if (WindowType == 0)
			{
				ConfigPanel.Singleton.Show_TRUMED_TOWAR(4);
			}
			else if (WindowType == 1)
			{
				ConfigPanel.Singleton.Show_MARKET_TOWAR(4);
			}
			else
			{
				ConfigPanel.Singleton.Show_STORED_TOWAR(4);
			}
		}
		addInlist = true;
		uniteCategorys = false;
	}

	/// <summary>
	/// Takes a button out of play: it stops receiving clicks, turns grey and hides its label child.
	/// The index is the category number minus 1.
	/// </summary>
	public void DisableCategory(int category)
	{
		Trum_Categories[category].GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
		Trum_Categories[category].GetComponent<UnityEngine.UI.Image>().color = colorCategotyDisable;
		Trum_Categories[category].transform.GetChild(0).gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Re-enables the six category buttons. OnEnable calls it before CheckCategorys so that buttons
	/// disabled during an earlier opening don't stay disabled.
	/// </summary>
	public void EnableCategorys()
	{
		for (int i = 0; i < 6; i++)
		{
			Trum_Categories[i].GetComponent<UnityEngine.UI.Image>().raycastTarget = true;
			Trum_Categories[i].GetComponent<UnityEngine.UI.Image>().color = colorCategotyEnable;
			Trum_Categories[i].transform.GetChild(0).gameObject.SetActive(value: true);
		}
	}

	/// <summary>
	/// Index 0 (All) is never disabled. For indexes 1 to 5 the group pairs match the queries in
	/// SelectCategory and AddItems; for example, index 2 (rigging) depends on groups 3 and 1. The
	/// three branches differ only in which flag array they read.
	/// </summary>
	public void CheckCategorys()
	{
		if (WindowType == 0)
		{
			if (!categorysHoldEnabled[6] && !categorysHoldEnabled[7])
			{
				DisableCategory(1);
			}
			if (!categorysHoldEnabled[1] && !categorysHoldEnabled[3])
			{
				DisableCategory(2);
			}
			if (!categorysHoldEnabled[5])
			{
				DisableCategory(3);
			}
			if (!categorysHoldEnabled[2] && !categorysHoldEnabled[4])
			{
				DisableCategory(4);
			}
			if (!categorysHoldEnabled[0])
			{
				DisableCategory(5);
			}
		}
		else if (WindowType == 1)
		{
			if (!categorysMarketEnabled[6] && !categorysMarketEnabled[7])
			{
				DisableCategory(1);
			}
			if (!categorysMarketEnabled[1] && !categorysMarketEnabled[3])
			{
				DisableCategory(2);
			}
			if (!categorysMarketEnabled[5])
			{
				DisableCategory(3);
			}
			if (!categorysMarketEnabled[2] && !categorysMarketEnabled[4])
			{
				DisableCategory(4);
			}
			if (!categorysMarketEnabled[0])
			{
				DisableCategory(5);
			}
		}
		else if (WindowType == 2)
		{
			if (!categorysStorageEnabled[6] && !categorysStorageEnabled[7])
			{
				DisableCategory(1);
			}
			if (!categorysStorageEnabled[1] && !categorysStorageEnabled[3])
			{
				DisableCategory(2);
			}
			if (!categorysStorageEnabled[5])
			{
				DisableCategory(3);
			}
			if (!categorysStorageEnabled[2] && !categorysStorageEnabled[4])
			{
				DisableCategory(4);
			}
			if (!categorysStorageEnabled[0])
			{
				DisableCategory(5);
			}
		}
	}

	private void Start()
	{
		singletne = this;
		SellWindow.SetActive(value: false);
		// Captured before any SelectAmount call enlarges a button, so later resets have the true
		// base height.
		amountStartHeight = AmountLeftBTN.sizeDelta.y;
	}

	/// <summary>
	/// Hides the trading manager and registers CloseHold for the back action. SelectCategory(1)
	/// only queues the rows, which appear at this frame's LateUpdate.
	/// </summary>
	private void OnEnable()
	{
		Trum_managment_new.singletone.gameObject.SetActive(value: false);
		ConfigPanel.Singleton.PushBackActionMobile(CloseHold);
		ConfigPanel.Singleton.SelectorCONFIG.SetActive(value: false);
		EnableCategorys();
		CheckCategorys();
		// Copies the second button's size onto the first, undoing the 180 width that market mode
		// sets below.
		SellOneBTN.sizeDelta = SellTenBTN.sizeDelta;
		SellWeightTXT.SetActive(value: false);
		SellWeightICN.SetActive(value: false);
		UpdateCapacity();
		SelectCategory(1);
		SellCoinstICN.GetComponent<UnityEngine.UI.Image>().sprite = CoinsICN;
		if (WindowType == 0)
		{
			WindowUpPanel.sprite = HoldUpPanel;
			ItemsPanel.sprite = HoldItemsPanel;
			WindowDownPanel.sprite = HoldDownPanel;
			NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_5"));
			ConfigPanel.Singleton.CurrentHelpDataMobile = null;
			if ((bool)Events.Singletone && Events.InTown)
			{
				SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue).ToUpper();
				SellCoinstICN.GetComponent<UnityEngine.UI.Image>().sprite = CoinsICN;
			}
			else
			{
				SellOneTitle.text = (GetThrowAwayLocalization() + " " + currentAmountValue).ToUpper();
				// Throwing away frees weight rather than earning coins, so the first button's icon
				// switches to the weight sprite.
				SellCoinstICN.GetComponent<UnityEngine.UI.Image>().sprite = WeightICN;
			}
			// The storage button in the hold appears only where the town offers storage.
			if (Events.InTown_serv_storage)
			{
				SellTenPanel.SetActive(value: true);
				SellTenTitle.text = (GetToWarehouseLocalization() + " " + currentAmountValue).ToUpper();
			}
			else
			{
				SellTenPanel.SetActive(value: false);
			}
		}
		else if (WindowType == 1)
		{
			WindowUpPanel.sprite = MarketUpPanel;
			ItemsPanel.sprite = MarketItemsPanel;
			WindowDownPanel.sprite = MarketDownPanel;
			NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_6"));
			ConfigPanel.Singleton.CurrentHelpDataMobile = ShopHelpData;
			SellOneTitle.text = (GetBuyLocalization() + " " + currentAmountValue).ToUpper();
			SellTenTitle.text = (GetBuyLocalization() + " 10").ToUpper();
			SellTenPanel.SetActive(value: false);
			SellWeightTXT.SetActive(value: true);
			SellWeightICN.SetActive(value: true);
			SellOneBTN.sizeDelta = new Vector2(180f, SellOneBTN.sizeDelta.y);
		}
		else if (WindowType == 2)
		{
			WindowUpPanel.sprite = StorageUpPanel;
			ItemsPanel.sprite = StorageItemsPanel;
			WindowDownPanel.sprite = StorageDownPanel;
			NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("conf_title_4"));
			ConfigPanel.Singleton.CurrentHelpDataMobile = null;
			SellOneTitle.text = (GetSellLocalization() + " " + currentAmountValue).ToUpper();
			SellTenTitle.text = (GetToShipLocalization() + " " + currentAmountValue).ToUpper();
			SellTenPanel.SetActive(value: true);
		}
		ItemsScrollRect.verticalNormalizedPosition = 1f;
	}

	/// <summary>
	/// Undoes OnEnable: it shows the trading manager again, clears the rows, hides the detail and
	/// action panels, and restores the trading title and help data.
	/// </summary>
	private void OnDisable()
	{
		Trum_managment_new.singletone.gameObject.SetActive(value: true);
		Unselect();
		NEW_UI_aditional.singletne.UI_slot_details.SetActive(value: false);
		NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(value: false);
		NEW_UI_aditional.singletne.UI_slot_predlog.SetActive(value: false);
		NEW_UI_aditional.singletne.FF_PANEL.SetActive(value: false);
		NEW_UI_aditional.singletne.FF_Progressbar.SetActive(value: false);
		NEW_UI_aditional.singletne.SetTopTitleOnMobile(H_Localization.GetTextLang("trading"));
		ConfigPanel.Singleton.CurrentHelpDataMobile = Trum_managment_new.singletone.HelpData;
		if (craftComponentsPanel != null)
		{
			// Destroy only takes effect at the end of the frame, so the children stay in place
			// while this loop runs and the indexes don't shift.
			for (int i = 0; i < craftComponentsPanel.childCount; i++)
			{
				UnityEngine.Object.Destroy(craftComponentsPanel.GetChild(i).gameObject);
			}
		}
	}

	private void LateUpdate()
	{
		if (addInlist)
		{
			// Cleared before AddItems runs, because AddItems may set it again to queue the second
			// group for the next frame.
			addInlist = false;
			AddItems();
		}
		mobileData = SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial;
		// Market tutorial driven by the saved step value. Each stage places a copy of a target
		// control on the overlay, highlights it, then removes it. Steps 7, 10 and 13 are waiting
		// states advanced from outside this block, the latter two by SelectAmount and SellOne.
		if (TUT.TUT_market_enabled && (bool)TUT_Coord_Item)
		{
			if (mobileData.step == 6f)
			{
				TUT.singletone.TutorImportant.SetActive(value: true);
				if (!TUT.TempObject)
				{
					TUT.TempObject = UnityEngine.Object.Instantiate(TUT_Coord_Item.gameObject);
					RectTransform tempObjRt = TUT.TempObject.GetComponent<RectTransform>();
					tempObjRt.SetParent(TUT.singletone.TutorImportant.transform);
					// The copy's position and size are taken from the original row one frame
					// later.
					this.ActionAfterFrame(delegate
					{
						tempObjRt.position = TUT_Coord_Item.gameObject.transform.position;
						tempObjRt.sizeDelta = TUT_Coord_Item.gameObject.GetComponent<RectTransform>().sizeDelta;
					});
					TUT.singletone.ButtonHighlight.transform.SetParent(tempObjRt);
					TUT.singletone.ButtonHighlightFallow = null;
					TUT.singletone.ButtonHighlight.SetActive(value: true);
					TUT.singletone.ButtonHighlight.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
					TUT.singletone.ButtonHighlight.transform.localScale = new Vector3(1f, 1f, 1f);
					TUT.singletone.ButtonHighlight.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
				}
				mobileData.step = 7f;
			}
			if (mobileData.step == 8f)
			{
				if ((bool)TUT.TempObject)
				{
					// At step 8 the tutorial clicks the highlighted row itself, then clears the
					// dark overlay and the copy. It starts a 0.3 timer that step 9 waits on.
					TUT_Coord_Item.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
					TUT.singletone.TutorImportant.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0f);
					TUT.singletone.ButtonHighlight.transform.parent = base.gameObject.transform;
					TUT.singletone.ButtonHighlight.SetActive(value: false);
					UnityEngine.Object.Destroy(TUT.TempObject);
					TUT.TempObject = null;
				}
				mobileData.step = 9f;
				TUT.timerANY = 0.3f;
			}
			// Step 9 waits until TUT.timerANY drops below zero. It then copies the 10-amount
			// button onto the darkened overlay.
			if (mobileData.step == 9f && TUT.timerANY < 0f)
			{
				TUT.singletone.TutorImportant.SetActive(value: true);
				TUT.singletone.TutorImportant.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0.5f);
				if (TUT.TempObject == null)
				{
					TUT.TempObject = UnityEngine.Object.Instantiate(AmountCenterBTN.gameObject, AmountCenterBTN.transform.position, AmountCenterBTN.transform.rotation, TUT.singletone.TutorImportant.transform);
					this.ActionAfterFrame(delegate
					{
						TUT.TempObject.GetComponent<RectTransform>().sizeDelta = AmountCenterBTN.gameObject.GetComponent<RectTransform>().sizeDelta;
					});
					TUT.singletone.ButtonHighlight.transform.parent = TUT.TempObject.transform;
					TUT.singletone.ButtonHighlightFallow = null;
					TUT.singletone.ButtonHighlight.SetActive(value: true);
					TUT.singletone.ButtonHighlight.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 0f);
					TUT.singletone.ButtonHighlight.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
					TUT.singletone.ButtonHighlight.transform.localScale = new Vector3(1f, 1f, 1f);
				}
				mobileData.step = 10f;
			}
			if (mobileData.step == 11f)
			{
				if ((bool)TUT.TempObject)
				{
					// At step 11 the 10-amount button is pressed for the player. Because the step
					// is 11 here and not 10, SelectAmount does not advance the tutorial again.
					SelectAmount(1);
					TUT.singletone.TutorImportant.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0f);
					TUT.singletone.ButtonHighlight.transform.parent = base.gameObject.transform;
					TUT.singletone.ButtonHighlight.SetActive(value: false);
					UnityEngine.Object.Destroy(TUT.TempObject);
					TUT.TempObject = null;
				}
				mobileData.step = 12f;
				TUT.timerANY = 0.3f;
			}
			if (mobileData.step == 12f && TUT.timerANY < 0f)
			{
				TUT.singletone.TutorImportant.SetActive(value: true);
				TUT.singletone.TutorImportant.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = new Color(0f, 0f, 0f, 0.5f);
				if (!TUT.TempObject)
				{
					// The sell-button copy stays hidden until PlaceSellButtonCopy shows and
					// positions it one frame later.
					TUT.TempObject = UnityEngine.Object.Instantiate(SellOneBTN.gameObject, SellOneBTN.transform.position, SellOneBTN.transform.rotation, TUT.singletone.TutorImportant.transform);
					TUT.TempObject.SetActive(value: false);
					this.ActionAfterFrame(PlaceSellButtonCopy);
					TUT.singletone.ButtonHighlight.transform.SetParent(TUT.TempObject.transform);
					TUT.singletone.ButtonHighlightFallow = null;
					TUT.singletone.ButtonHighlight.SetActive(value: true);
					TUT.singletone.ButtonHighlight.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
					TUT.singletone.ButtonHighlight.transform.localScale = new Vector3(1f, 1f, 1f);
					TUT.singletone.ButtonHighlight.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
				}
				mobileData.step = 13f;
			}
			// Steps 14 and 15 are ordinary ifs in sequence, so cleanup and finishing happen in the
			// same frame.
			if (mobileData.step == 14f)
			{
				if ((bool)TUT.TempObject)
				{
					TUT.singletone.TutorImportant.SetActive(value: false);
					TUT.singletone.ButtonHighlight.transform.parent = base.gameObject.transform;
					TUT.singletone.ButtonHighlight.SetActive(value: false);
					UnityEngine.Object.Destroy(TUT.TempObject);
					TUT.TempObject = null;
				}
				mobileData.step = 15f;
			}
			// Ends the tutorial: step back to 0, the market tutorial marked done in the save, the
			// highlight returned to TUT, and a global save written.
			if (mobileData.step == 15f)
			{
				mobileData.step = 0f;
				TUT.TUT_market_enabled = false;
				mobileData.TUT_market = true;
				TUT.singletone.ButtonHighlight.transform.parent = TUT.singletone.gameObject.transform;
				TUT.singletone.ButtonHighlight.transform.localScale = new Vector3(1f, 1f, 1f);
				H_Core.GLOBAL_SAVE(true, false, false, false);
				H_InterfacePresetup.singletone.NewTutorial.SetActive(value: false);
			}
		}
	}

	private string GetBuyLocalization()
	{
		return H_Localization.GetTextLang("buy");
	}

	private string GetSellLocalization()
	{
		return H_Localization.GetTextLang("sell");
	}

	private string GetThrowAwayLocalization()
	{
		return H_Localization.GetTextLang("throw_away");
	}

	private string GetToWarehouseLocalization()
	{
		return H_Localization.GetTextLang("to_warehouse");
	}

	private string GetToShipLocalization()
	{
		return H_Localization.GetTextLang("to_ship");
	}

	/// <summary>
	/// __Mass is in hundredths while __TrumExtension is in whole units. With __Mass 15000, _Mass
	/// 250 and amount 10, the result is 17500 / 100 = 175, which exceeds a capacity of 150, so this
	/// returns true.
	/// </summary>
	private bool CheckOverload(Tovar tovar, int amount)
	{
		return (float)(ConfigPanel.__Mass + tovar._Mass * amount) / 100f > (float)ConfigPanel.__TrumExtension;
	}

	private void ShowOverloadConfirmation(H_Core.H_delegate onConfirmAction)
	{
		H_Message.ShowMessage("warn_buy_overload", "buy", "cancel", onConfirmAction);
	}

	/// <summary>
	/// Buy price times the town offer times the amount, rounded once. Price 7, offer 1.2 and amount
	/// 10 give 84.
	/// </summary>
	public int GetTotalPrice(Tovar tovar, int amount)
	{
		return Mathf.RoundToInt((float)tovar._Price.Get() * Events.InTown_serv_OFFER * (float)amount);
	}

	/// <summary>
	/// Converts the hundredths to units for display. __Mass 12345 with capacity 150 shows "124 /
	/// 150", and the slider is set to 123.45 / 150, about 0.82.
	/// </summary>
	private void UpdateCapacity()
	{
		CapacityTXT.GetComponent<UnityEngine.UI.Text>().text = Math.Ceiling((float)ConfigPanel.__Mass * 0.01f) + " / " + ConfigPanel.__TrumExtension;
		CapacitySlider.value = (float)ConfigPanel.__Mass * 0.01f / (float)ConfigPanel.__TrumExtension;
	}

	/// <summary>
	/// Shows the sell-button copy with centred anchors, the original's width, a height of 60 and
	/// the original's world position.
	/// </summary>
	private void PlaceSellButtonCopy()
	{
		TUT.TempObject.SetActive(value: true);
		RectTransform rectTransform = TUT.TempObject.GetComponent<RectTransform>();
		rectTransform.anchorMax = (rectTransform.anchorMin = new Vector2(0.5f, 0.5f));
		rectTransform.sizeDelta = new Vector2(SellOneBTN.GetComponent<RectTransform>().sizeDelta.x, 60f);
		rectTransform.position = SellOneBTN.position;
	}
}
