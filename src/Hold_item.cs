/*
 * Drives one item slot in a shared item window. Awake resolves the slot's goods record into
 * t_curr. SelectItem, called when the slot is chosen, writes that record into the single UI_Hold
 * panel: name, description, amount buttons, price and weight texts, and totals held in slots whose
 * itemWhere is 0. The code branches on the static UI_Hold.WindowType: types 0 and 2 read the slot
 * through the profile arrays, and any other type reads Events.InTown_sale_list and lists craft
 * components. SelectItem only copies the parameter texts and raises updateDescription, and the
 * next LateUpdate splits them into two columns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Hold_Item : MonoBehaviour
{
	public GameObject itemAmountBG;

	/// <summary>
	/// Holds the slot's count as text. SelectItem parses it with Convert.ToInt32, so it must stay a
	/// plain integer.
	/// </summary>
	public Text itemAmount;

	public Tovar t_curr;

	/// <summary>
	/// Set by SelectItem and consumed once by LateUpdate, which then splits the parameter texts.
	/// </summary>
	private bool updateDescription;

	/// <summary>
	/// refreshSlot true keeps the amount step already chosen if the stack still covers it; false
	/// always resets to step 0.
	/// </summary>
	public void SelectItem(bool refreshSlot = false)
	{
        // In the market tutorial, selecting an item at step 7 moves it to step 8.
        if(TUT.TUT_market_enabled && SavesManager.Instance.Settings.tutorial.step == 7)
        {
            SavesManager.Instance.Settings.tutorial.step++;
        }
        UI_Hold.singletne.seletdedItem = this;
		// An empty slot is still recorded as selected, but instead of opening the sell window the
		// current category is selected again to rebuild the list.
		if (itemAmount.text.Equals("0"))
		{
			UI_Hold.singletne.SelectCategory(UI_Hold.singletne.selectedCategory);
			return;
		}
		UI_Hold.singletne.UnselectItems();
		base.transform.GetChild(0).gameObject.SetActive(true);
		UI_Hold.singletne.SellWindow.SetActive(true);
		UI_Hold.singletne.ItemName.text = H_Localization.GetTextLang(this.t_curr._ID, string.Empty);
        UI_Hold.singletne.ItemDescription.text = H_Localization.GetTextLang(this.t_curr._Desc, string.Empty).Replace("#", " ");
		// Amount buttons follow the count: 12 items show the left and center buttons and hide the
		// right one, and 50 or more show all three.
		UI_Hold.singletne.AmountCenterBTN.gameObject.SetActive(Convert.ToInt32(itemAmount.text) >= 10);
		UI_Hold.singletne.AmountRightBTN.gameObject.SetActive(Convert.ToInt32(itemAmount.text) >= 50);
		UI_Hold.singletne.AmountLeftBTN.gameObject.SetActive(UI_Hold.singletne.AmountCenterBTN.gameObject.activeSelf);
        // Example: with 50 chosen and the stack down to 30, the 50 branch fails on the count and
        // the 10 branch fails because currentAmountValue is 50, so the step drops to 0.
        if (!refreshSlot)
        {
            UI_Hold.singletne.SelectAmount(0);
        }
        else if (UI_Hold.singletne.currentAmountValue == 50 && Convert.ToInt32(itemAmount.text) >= 50)
        {
            UI_Hold.singletne.SelectAmount(2);
        }
        else if (UI_Hold.singletne.currentAmountValue == 10 && Convert.ToInt32(itemAmount.text) >= 10)
        {
            UI_Hold.singletne.SelectAmount(1);
        }
        else
        {
            UI_Hold.singletne.SelectAmount(0);
        }
        if (UI_Hold.WindowType == 0 || UI_Hold.WindowType == 2)
        {
            // In town the first line shows the gain: sell price times the town offer, rounded,
            // times the amount. Item 353 outside map 3 is priced at a flat 120 each.
            if(Events.Singletone != null && Events.InTown)
            {
                if (this.t_curr._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
                {
                    UI_Hold.singletne.SellOneTXT.text = "+" + (120 * UI_Hold.singletne.currentAmountValue).ToString();
                }
                else
                {
                    UI_Hold.singletne.SellOneTXT.text = "+" + (Mathf.RoundToInt(this.t_curr._Price_SELL.Get() * Events.InTown_serv_OFFER) * UI_Hold.singletne.currentAmountValue).ToString();
                }
            }
			else
			{
				// Outside town it shows the mass change instead, with _Mass divided by 100, so
				// _Mass 250 at amount 10 prints -25.
				UI_Hold.singletne.SellOneTXT.text = "-" + (this.t_curr._Mass / 100f * UI_Hold.singletne.currentAmountValue).ToString();
			}
            // Window type 0 prints the mass as a loss, type 2 as a gain.
            if (UI_Hold.WindowType == 0)
            {
                UI_Hold.singletne.SellTenTXT.text = "-" + (this.t_curr._Mass / 100f * UI_Hold.singletne.currentAmountValue).ToString();
            }
            else
            {
                UI_Hold.singletne.SellTenTXT.text = "+" + (this.t_curr._Mass / 100f * UI_Hold.singletne.currentAmountValue).ToString();
            }
			// The sell line is hidden for items whose sell price is 0 or less.
			UI_Hold.singletne.SellOnePanel.SetActive(this.t_curr._Price_SELL.Get() > 0);
		}
		else
		{
			// Other window types show the total price as a cost and the added mass as a gain.
			UI_Hold.singletne.SellOneTXT.text = "-" + UI_Hold.singletne.GetTotalPrice(this.t_curr, UI_Hold.singletne.currentAmountValue);
			UI_Hold.singletne.SellWeightTXT.GetComponent<Text>().text = "+" + (this.t_curr._Mass / 100f * UI_Hold.singletne.currentAmountValue).ToString();
			UI_Hold.singletne.SellOnePanel.SetActive(true);
		}
		// Takes the count from the first profile slot holding this product with itemWhere 0, or 0
		// when none does. itemProduct and itemCount are read at the same index as itemWhere.
		int heldCount = 0;
        for(int i = 0; i < SavesManager.Profile.itemWhere.Length; i++)
        {
            if (SavesManager.Profile.itemProduct[i] == this.t_curr._SysIndex && SavesManager.Profile.itemWhere[i] == 0)
            {
                heldCount = SavesManager.Profile.itemCount[i];
                break;
            }
        }

		UI_Hold.singletne.ItemAmountParam.text = heldCount.ToString();
        // This total uses the raw sell price without the town offer, and the same flat 120 per
        // item for 353 outside map 3.
        if(this.t_curr._SysIndex == 353 && SavesManager.Profile.map.currentMapNumber != 3)
        {
            UI_Hold.singletne.ItemPriceParam.text = (120 * heldCount).ToString();
        }
        else
        {
            UI_Hold.singletne.ItemPriceParam.text = (this.t_curr._Price_SELL.Get() * heldCount).ToString();
        }
		// Weight is rounded up: _Mass 250 with 3 held gives 7.5, shown as 8.
		UI_Hold.singletne.ItemWeightParam.text = Math.Ceiling((double)(this.t_curr._Mass / 100f * heldCount)).ToString();
		// The full texts are copied now; LateUpdate may then replace them with two halves.
		UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text;
		UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text;
        updateDescription = true;
        if (UI_Hold.WindowType == 1)
        {
            CraftComponents();
        }
        // A value of 1 scrolls the parameter list back to the top.
        UI_Hold.singletne.ItemParamsScrollRect.verticalNormalizedPosition = 1f;
    }

    /// <summary>
    /// Rebuilds the component rows for the chosen amount. Each row shows the per-item count times
    /// currentAmountValue, in red when the profile holds fewer. Example: 3 per item at amount 10
    /// needs 30, so holding 25 turns the row red.
    /// </summary>
    public void CraftComponents()
    {
        // Destroy is deferred to the end of the frame, so childCount does not shrink inside this
        // loop and every old row is reached.
        for (int i = 0; i < UI_Hold.singletne.craftComponentsPanel.childCount; i++)
        {
            Destroy(UI_Hold.singletne.craftComponentsPanel.GetChild(i).gameObject);
        }
        for (int i = 0; i < t_curr._Price_TOW.Length; i++)
        {
            CraftComponentMobile componentRow = Instantiate(UI_Hold.singletne.craftComponentPrefab);
            ConfigPanel.SetIconTovar(t_curr._Price_TOW[i], componentRow.IconImage, true);
            componentRow.AmountText.text = (t_curr._Price_TOW_cnt[i].Get() * UI_Hold.singletne.currentAmountValue).ToString();
            if (SavesManager.Profile.GetTowarCountUNIVERSAL(t_curr._Price_TOW[i]._SysIndex, 0) >= t_curr._Price_TOW_cnt[i].Get() * UI_Hold.singletne.currentAmountValue)
            {
                componentRow.AmountText.color = ConfigPanel.Singleton.Normal_text;
            }
            else
            {
                componentRow.AmountText.color = ConfigPanel.Singleton.Reddy_text;
            }
            // worldPositionStays false makes the row keep its local layout values under the panel.
            componentRow.transform.SetParent(UI_Hold.singletne.craftComponentsPanel, false);
        }
    }

	/// <summary>
	/// For window types 0 and 2, MyIndex_Slot indexes the profile arrays and the product id stored
	/// there picks the record. For other types it indexes the town sale list directly. A negative
	/// index leaves t_curr as it was.
	/// </summary>
	private void Awake()
	{
        int itemIndex;
        if (UI_Hold.WindowType == 0 || UI_Hold.WindowType == 2)
        {
            itemIndex = SavesManager.Profile.itemProduct[this.gameObject.GetComponent<PredlogItem>().MyIndex_Slot].Get();
        }
        else
        {
            itemIndex = this.gameObject.GetComponent<PredlogItem>().MyIndex_Slot;
        }
		if (itemIndex >= 0)
		{
            if (UI_Hold.WindowType == 0 || UI_Hold.WindowType == 2)
            {
                this.t_curr = ConfigPanel.Singleton.TowarListLoad.Tovars[itemIndex];
            }
            else
            {
                this.t_curr = Events.InTown_sale_list[itemIndex];
            }
		}

		if (t_curr != null)
		{
			// Fraction and Flag icons are turned a quarter turn and given a sizeDelta of -40 on
			// each axis.
			if (this.t_curr._Type == AWE_global.SlotType.Fraction || this.t_curr._Type == AWE_global.SlotType.Flag)
			{
				base.gameObject.transform.GetChild(1).transform.Rotate(new Vector3(0f, 0f, -90f));
				base.gameObject.transform.GetChild(1).GetComponent<RectTransform>().sizeDelta = new Vector2(-40f, -40f);
			}
        }
	}

	private void Update()
	{
    }

    /// <summary>
    /// Finds the fifth newline of each parameter text. What comes before it goes to the first
    /// column and what follows it goes to the second. With fewer than five newlines the whole text
    /// stays in the first column. Example: six lines a to f split into a to e and f.
    /// </summary>
    void LateUpdate()
    {
        if (updateDescription)
        {
            updateDescription = false;
            int lines = 0;
            int splitPoint = 0;
            for (int i = 0; i < UI_Hold.singletne.ItemParamsTitleOLD.text.Length; i++)
            {
                if (UI_Hold.singletne.ItemParamsTitleOLD.text[i].Equals('\n'))
                {
                    lines++;
                }
                if (lines > 4)
                {
                    splitPoint = i;
                    break;
                }
            }
            if (splitPoint > 0)
            {
                UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text.Substring(0, splitPoint);
                UI_Hold.singletne.ItemParamsTitle2.text = UI_Hold.singletne.ItemParamsTitleOLD.text.Substring(splitPoint+1);
            }
            else
            {
                UI_Hold.singletne.ItemParamsTitle.text = UI_Hold.singletne.ItemParamsTitleOLD.text;
                UI_Hold.singletne.ItemParamsTitle2.text = string.Empty;
            }
            lines = 0;
            splitPoint = 0;
            for (int i = 0; i < UI_Hold.singletne.ItemParamsOLD.text.Length; i++)
            {
                if (UI_Hold.singletne.ItemParamsOLD.text[i].Equals('\n'))
                {
                    lines++;
                }
                if (lines > 4)
                {
                    splitPoint = i;
                    break;
                }
            }
            if (splitPoint > 0)
            {
                // In the split case spaces are stripped from both halves and a leading newline is
                // dropped from the first; unsplit text is copied unchanged.
                UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text.Substring(0, splitPoint).Replace(" ", string.Empty);
                UI_Hold.singletne.ItemParams2.text = UI_Hold.singletne.ItemParamsOLD.text.Substring(splitPoint+1).Replace(" ", string.Empty);
                if (UI_Hold.singletne.ItemParams.text[0].Equals('\n'))
                {
                    UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParams.text.Substring(1);
                }
            }
            else
            {
                UI_Hold.singletne.ItemParams.text = UI_Hold.singletne.ItemParamsOLD.text;
                UI_Hold.singletne.ItemParams2.text = string.Empty;
            }
        }
    }
}
