/*
 * Drives the in-game journal window and its five panels: tasks, legends, goods, faction status and
 * statistics, plus a reputation readout. Each tab's refresh method moves the bottom selector onto
 * that tab's button and shows only its own panel. It then rebuilds the rows from
 * Events.Singletone.NewEventsList or the loaded save profile, with 10 rows per page for tasks and
 * legends and 9 for goods. The static OnThisPage array maps visible row slots back to events, so
 * Task_List_Click and LegendClick read whatever the most recent task or legend refresh stored
 * there. Save data reaches the class through the SavesManager subscription made in Awake, and
 * Update turns horizontal swipes into next or previous page calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Journal component whose Awake stores the instance in singletone. Task_refresh reads flag sprites
/// through that static reference.
/// </summary>
public class Journal : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it points at whichever Journal woke last.
	/// </summary>
	public static Journal singletone;

	/// <summary>
	/// Each tab refresh copies its tab button's world position onto this selector, and
	/// Close_Journal nudges it by a fixed offset.
	/// </summary>
	public Transform SelectorDownMenu;

	/// <summary>
	/// Tab buttons whose positions Task_refresh, Legend_refresh, Goods_refresh_mob,
	/// Goods_refresh_pc, Status_Refresh and Statistic_Refresh copy onto SelectorDownMenu.
	/// </summary>
	public Transform Btn_Task;
	public Transform Btn_Lege;
	public Transform Btn_Immu;
	public Transform Btn_Frac;
	public Transform Btn_Stat;

	public Transform Btn2_Task;
	public Transform Btn2_Lege;
	public Transform Btn2_Immu;
	public Transform Btn2_Frac;
	public Transform Btn2_Stat;

	/// <summary>
	/// Highlight bars, each placed at the selected row's local y minus 8 when a row is chosen.
	/// </summary>
	public RectTransform SelectorLINE_task;
	public RectTransform SelectorLINE_legend;
	public RectTransform SelectorLINE_goods;

	public GameObject Task;
	public GameObject Task_describe;
	/// <summary>
	/// Task rows are addressed by page slot 0 to 9. In each row, child 0 is the flag icon, child 1
	/// is the new-entry marker, and the row itself carries the Text label.
	/// </summary>
	public GameObject[] Task_List;
	public Button Task_next;
	public Button Task_prev;
	public Text Task_pages_out;
	public Text Task_ev_desc;
	public Text Task_ev_choose;
	public Button[] Task_ev_ChoseBG;
	public Toggle Task_show_on_map;

	public GameObject Legend;
	public GameObject[] Legend_List;
	public Button Legend_next;
	public Button Legend_prev;
	public Text Legend_pages_out;
	public Image Legend_Image;
	/// <summary>
	/// Sprite that LegendClick builds from texArt. Both are reset on every click before the art is
	/// loaded again.
	/// </summary>
	private Sprite Legend_Image_sprite;
	private Texture2D texArt;
	public Text Legend_Describe;

	public GameObject Goods;
	public GameObject[] Goods_List;
	public Button Goods_next;
	public Button Goods_prev;
	public Text Goods_pages_out;
	/// <summary>
	/// Nine goods slots: child 0 holds the label Text and child 1 the icon Image.
	/// </summary>
	public GameObject[] Goods_Tovars;
	/// <summary>
	/// 0 lists profile items whose itemWhere is 0, 1 lists items whose itemWhere is above 0, and 2
	/// lists the catalogue of goods offered by towns. It also indexes Goods_List to place the goods
	/// selector line.
	/// </summary>
	public int Goods_ShowType;

	public GameObject Status;
	/// <summary>
	/// StatePoints, StateName and Progress are indexed by rank row, while Status_Flags is indexed
	/// by faction id and each flag gets moved onto the row where that faction lands.
	/// </summary>
	public Text[] Status_StatePoints;
	public Text[] Status_StateName;
	public Image[] Status_Flags;
	public Slider[] Status_Progress;
	/// <summary>
	/// Band colours used by Status_Refresh: WARS below -750, ENEM below -250, NEUT below 0, FRND
	/// below 500, ALAY from 500 up.
	/// </summary>
	public Color Col_ALAY;
	public Color Col_FRND;
	public Color Col_NEUT;
	public Color Col_ENEM;
	public Color Col_WARS;

	public GameObject Statistic;
	public Text[] Statistic_Text;

	public HelpContentData HelpData;

	/// <summary>
	/// Percentage of the map opened in the fog-of-war system. Statistic_Refresh rounds it to a
	/// whole number.
	/// </summary>
	public float AreaDiscovered
	{
		get
		{
			return SimpleFogOfWar.FogOfWarSystem.Instance.CalculateOpennedPercentage();
		}
	}
	
	/// <summary>
	/// Ten slots shared by the task and legend tabs. Each refresh overwrites only the slots it
	/// fills, so click handlers must follow the refresh of the same tab.
	/// </summary>
	private static NewEvent[] OnThisPage = new NewEvent[10];
	/// <summary>
	/// Selected task slot, or -1 for none. OnTaskShowOnMapValueChanged writes the map toggle only
	/// when this is set.
	/// </summary>
	private int currentTaskIndex = -1;

	/// <summary>
	/// Resolves the loca-th choice of the current shown-text event. Starting right after
	/// Events.ShowText_EXE, it counts consecutive commands with cmd 11 or 17 and stops at the first
	/// other command. For example, with loca 2 it takes the third such command. Index and amount
	/// come from M_Event_ResultWin's arrays while the reward window is active, and from the
	/// command's own param_int otherwise.
	/// </summary>
	public void Choose_Btn_Act(int loca)
	{
		int ev_index = -1;
		int ev_count = 0;
		int curr = 0;
		Tovar tow = null;
		for (int i = Events.ShowText_EXE + 1; i < Events.ShowText_Event.SCR.Count; i++)
		{
			if (Events.ShowText_Event.SCR[i].cmd == 11 || Events.ShowText_Event.SCR[i].cmd == 17)
			{
				if (curr == loca)
				{
					if (Events.ShowText_Event.SCR[i].param_int[0] >= 0 || Events.ShowText_Event.SCR[i].param_int[0] == -201 || Events.ShowText_Event.SCR[i].param_int[0] == -202)
					{
						if (NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf)
						{
							ev_index = M_Event_ResultWin.ChooseTov[loca]._SysIndex;
							ev_count = M_Event_ResultWin.ChooseCOUNT[loca];
						}
						else
						{
							ev_index = Events.ShowText_Event.SCR[i].param_int[0];
							ev_count = Events.ShowText_Event.SCR[i].param_int[1];
						}
					}
					break;
				}
				else
				{
					curr++;
				}
			}
			else
			{
				break;
			}
		}
		// Only a non-negative goods index is looked up. Otherwise tow stays null and no equipment
		// view opens.
		if (ev_index >= 0)
		{
			tow = ConfigPanel.Singleton.TowarListLoad.Tovars[ev_index];
		}
		// When a choice is required, the first tap only marks the trophy as selected. Tapping the
		// already selected trophy again opens its equipment view with the amount.
		if (M_Event_ResultWin.RequireChoose)
		{
			if (M_Event_ResultWin.singletone.SelectedTrophy == loca && tow != null)
			{
				ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tow, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, ev_count);
			}
			else
			{
				M_Event_ResultWin.singletone.SelectedTrophy = loca;
			}
		}
		else if (tow != null)
		{
			ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, tow, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, AWE_global.SlotType.NONE, false, false, false, ev_count);
		}
	}

	/// <summary>
	/// Set by Task_refresh while quests are locked and a Ragu_kraken event is listed. It makes slot
	/// 0 prompt the unlock message and arms the one-time click in Update.
	/// </summary>
	bool block_legends = false;

	/// <summary>
	/// Selects a task row by page slot, or clears the selection with -1. The description text is
	/// taken from the localization key in the last cmd 38 among the event's executed commands
	/// (index below EXE).
	/// </summary>
	public void Task_List_Click(int local)
	{
		bool _forced_locked = false;

		// Only slot 0 is gated. While quests are locked, it shows the unlock dialog, wired to open
		// the shop on acceptance, and logs a shop analytics event.
		if (block_legends && local == 0)
		{
			if(!Purchaser.Instance.IsQuestsUnlocked())
            {
				H_Message.ShowMessage("unlock_legends", "yes", "no", ShopDialogNew.ActivateShopAccepted, null, null);
				Analytics.singletone.EventShopGoTO();

				_forced_locked = true;
            }
		}


		currentTaskIndex = local;
		if (local == -1)
		{
			Task_describe.SetActive(false);
			SelectorLINE_task.gameObject.SetActive(false);
		}
		else
		{
			string desc_key = string.Empty;
			// Later cmd 38 commands overwrite earlier ones, so the newest executed description
			// wins. If none exists, desc_key stays empty.
			for (int i = 0; i < OnThisPage[local].EXE.Get(); i++)
            {
				if (OnThisPage[local].SCR[i].cmd == 38)
				{
					desc_key = OnThisPage[local].SCR[i].param_str[0];
				}
				
			}
			// '#' in localized text marks a line break.
			Task_ev_desc.text = H_Localization.GetTextLang(desc_key).Replace('#', '\n');

			// Opening a new task clears its flag and hides the row's marker (child 1), then asks
			// Events to recheck whether any new journal entries remain.
			if (OnThisPage[local].NewQwestInJournal)
            {
					OnThisPage[local].NewQwestInJournal = false;

					Task_List[local].transform.GetChild(1).gameObject.SetActive(false);
					Events.Singletone.CheckNewJournalMessage();
			}

			if (!_forced_locked)
			{ 
				Task_describe.SetActive(true);
			}
			else
			{
				Task_describe.SetActive(false);
			}

			Task_describe.SetActive(true);
			// A positive DaysTo_Block adds a localized days-remaining line under the description.
			if (OnThisPage[local].DaysTo_Block.Get() > 0)
			{
				Task_ev_desc.text += "\n" + H_Localization.GetTextLang("days_remain") + ": " + OnThisPage[local].DaysTo_Block.Get().ToString();
			}
			
			SelectorLINE_task.gameObject.SetActive(true);
			// The bar sits at a fixed x of 27 and 8 units below the selected row.
			SelectorLINE_task.localPosition = new Vector3(27, Task_List[local].GetComponent<RectTransform>().localPosition.y - 8f, 0);
			
			Task_show_on_map.gameObject.SetActive(true);
			// Mirrors the event's ShowOnMap. currentTaskIndex is already set above, so
			// OnTaskShowOnMapValueChanged writes back to this same event.
			Task_show_on_map.isOn = OnThisPage[local].ShowOnMap;
		}
	}
	
	/// <summary>
	/// Hides the journal, re-enables the current camera, resumes the game, saves, and refreshes
	/// event icons and the legend_ event points before calling ConfigPanel's back action. The whole
	/// sequence runs again while ConfigPanel's back button stays active.
	/// </summary>
	public void Close_Journal()
	{
		NEW_UI_aditional.singletne.UI_Journal.SetActive(false);
		H_camera.CurCamera.GetComponent<Camera>().enabled = true;
		SelectorDownMenu.transform.position += new Vector3(0.1f,0.2f,0.2f);
		H_Menu.singletone.MM_ResumeOrPause(false);
		H_Core.GLOBAL_SAVE(false, false, false, true);
		Events.Singletone.Refresh_small_icons(null);
		Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false, false, "legend_", "");
		ConfigPanel.Singleton.Call_BACK();
		if (ConfigPanel.Singleton.BackBtn.activeSelf)
		{
			Close_Journal();
		}
	}
	
	/// <summary>
	/// Static, so the page survives reopening. It is reset to 0 only when the task panel was not
	/// already active.
	/// </summary>
	public static int Task_Page = 0;
	/// <summary>
	/// Rebuilds the task list for Task_Page. Every row is hidden first, and qualifying events are
	/// then counted in list order, with only those falling on the current page being drawn. It ends
	/// by clearing the selection and writing the page label.
	/// </summary>
	public void Task_refresh()
	{
		
		SelectorDownMenu.transform.position = Btn_Task.transform.position;
		SelectorLINE_task.gameObject.SetActive(false);

		// A first switch to this tab resets paging and hides the other panels. A refresh while
		// already on the tab keeps the current page.
		if (!Task.activeSelf)
		{
			Task_Page = 0;
			Task.SetActive(true);
			Legend.SetActive(false);
			Goods.SetActive(false);
			Status.SetActive(false);
			Statistic.SetActive(false);
			Task_describe.SetActive(false);
		}
		
		for (int i = 0; i < Task_List.Length; i++)
		{
			Task_List[i].gameObject.SetActive(false);
		}
		Task_next.gameObject.SetActive(false);
		// Prev and the page label appear only past the first page. Next stays hidden until the
		// loop below finds more rows than the page holds.
		Task_pages_out.gameObject.SetActive(Task_Page > 0);
		Task_prev.gameObject.SetActive(Task_Page > 0);
		
		int count = 0;
		foreach (NewEvent n in Events.Singletone.NewEventsList)
		{
			// An event qualifies when it has HAVE_QWEST, ENABLE is 1, and the last cmd 38 or 301
			// among its executed commands is 38. Commands ending 38 then 301 are left out, while
			// 301 then 38 is listed.
			if (n.HAVE_QWEST && n.ENABLE.Get() == 1)
			{
				bool active = false;
				int calss = -1;
				for (int i = 0; i < n.EXE.Get(); i++)
				{
					if (n.SCR[i].cmd == 38 || n.SCR[i].cmd == 301)
					{
						calss = n.SCR[i].cmd;
						active = true;
					}
				}
				if (active && calss == 301)
				{
					active = false;
				}
				if (active)
				{
					// The slot is count minus Task_Page times 10. On page 1, qualifying events 10
					// to 19 fill slots 0 to 9.
					if (count - (Task_Page * 10) >= 0 && count - (Task_Page * 10) < 10)
					{
						Task_List[count - (Task_Page * 10)].SetActive(true);
						Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(false);
						// For names of 6 or more characters with "ra" at positions 1-2 or 4-5, the
						// digit at position 5 picks the Status_Flags sprite with the same index.
						// Digits without a branch, such as 1, leave the flag hidden.
						if (n.NAME.Length > 5) {
							if ((n.NAME[1] == 'r' && n.NAME[2] == 'a') || (n.NAME[4] == 'r' && n.NAME[5] == 'a'))
							{
								if (n.NAME[5] == '0')
								{
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).GetComponent<Image>().sprite = singletone.Status_Flags[0].sprite;
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(true);
								}
								else if (n.NAME[5] == '2')
								{
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).GetComponent<Image>().sprite = singletone.Status_Flags[2].sprite;
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(true);
								}
								else if (n.NAME[5] == '3')
								{
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).GetComponent<Image>().sprite = singletone.Status_Flags[3].sprite;
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(true);
								}
								else if (n.NAME[5] == '4')
								{
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).GetComponent<Image>().sprite = singletone.Status_Flags[4].sprite;
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(true);
								}
								else if (n.NAME[5] == '5')
								{
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).GetComponent<Image>().sprite = singletone.Status_Flags[5].sprite;
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(true);
								}
								else if (n.NAME[5] == '6')
								{

									Task_List[count - (Task_Page * 10)].transform.GetChild(0).GetComponent<Image>().sprite = singletone.Status_Flags[6].sprite;
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(true);
								}
								else if (n.NAME[5] == '7' || (n.NAME[1] == 'L' && n.NAME[8] == '7'))
								{
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).GetComponent<Image>().sprite = singletone.Status_Flags[7].sprite;
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(true);
								}
								else if (n.NAME[5] == '8')
								{
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).GetComponent<Image>().sprite = singletone.Status_Flags[8].sprite;
									Task_List[count - (Task_Page * 10)].transform.GetChild(0).gameObject.SetActive(true);
								}
							}
						}

						// The new-entry marker follows the event's NewQwestInJournal flag.
						Task_List[count - (Task_Page * 10)].transform.GetChild(1).gameObject.SetActive(n.NewQwestInJournal);

						Task_List[count - (Task_Page * 10)].GetComponent<Text>().text = H_Localization.GetTextLang(n.NAME);
						OnThisPage[count - (Task_Page * 10)] = n;

                        // While quests are locked, a listed event whose ID contains Ragu_kraken
                        // sets block_legends and keeps its new marker lit. Once quests are
                        // unlocked, each drawn row clears block_legends.
                        if (!Purchaser.Instance.IsQuestsUnlocked()) {
							if (n.ID.Contains("Ragu_kraken")) {
								block_legends = true;
								n.NewQwestInJournal = true;
								Task_List[count - (Task_Page * 10)].transform.GetChild(1).gameObject.SetActive(n.NewQwestInJournal);
							}
						}
						else
						{
							block_legends = false;
						}

					}
					// count includes every qualifying event, on this page or not, so it also feeds
					// the page total.
					count++;
					// Next appears once count passes the page start by more than 10. On page 0, 11
					// qualifying events show it and exactly 10 do not.
					if (count - (Task_Page * 10) > 10)
					{
						Task_pages_out.gameObject.SetActive(true);
						Task_next.gameObject.SetActive(true);
					}
				}
			}
			
		}
		// Clears any previous selection, which hides the description and the selector bar.
		Task_List_Click(-1);
		// Total pages is (count - 1 + 10) / 10 in integer maths. For example, 25 events give 34 /
		// 10 = 3.
		Task_pages_out.text = H_Localization.GetTextLang("page") + " " + (Task_Page + 1).ToString() + "/" + ((count - 1 + 10) / 10).ToString();
	}
	/// <summary>
	/// Page bounds come from Task_refresh, which shows the next and prev buttons only when another
	/// page exists.
	/// </summary>
	public void Task_next_ACT()
	{
		Task_Page++;
		Task_refresh();
	}
	public void Task_prev_ACT()
	{
		Task_Page--;
		Task_refresh();
	}

	/// <summary>
	/// Rebuilt from scratch on every LegendClick.
	/// </summary>
	private static string Legend_Text = "";
	private NewEvent Legend_Event;
	/// <summary>
	/// Shows the legend in a page slot. Art is loaded from Resources under the event NAME, and the
	/// image appears only when a texture is found. The text is assembled from executed cmd 9
	/// entries, newest first.
	/// </summary>
	public void LegendClick(int local)
	{
		Legend_Event = OnThisPage[local];
		Legend_Image.gameObject.SetActive(false);
		Legend_Image_sprite = null;
		texArt = null;
		texArt = Resources.Load(Legend_Event.NAME) as Texture2D;
		if (texArt != null)
		{
			// The sprite covers the whole texture with a centred pivot.
			Legend_Image_sprite = Sprite.Create(texArt, new Rect(0.0f, 0.0f, texArt.width, texArt.height), new Vector2(0.5f, 0.5f));
			Legend_Image.sprite = Legend_Image_sprite;
			Legend_Image.gameObject.SetActive(true);
		}
		SelectorLINE_legend.gameObject.SetActive(true);
		SelectorLINE_legend.localPosition = new Vector3(0, Legend_List[local].GetComponent<RectTransform>().localPosition.y - 8f, 0);
		Legend_Text = "";
		// Walks down from EXE, so the most recent entries come first. EXE can reach SCR.Count,
		// which the bounds test below covers.
		for (int i = Legend_Event.EXE.Get(); i >= 0; i--)
        {
			if (i < OnThisPage[local].SCR.Count && OnThisPage[local].SCR[i].cmd == 9)
			{
				int date = OnThisPage[local].SCR[i].param_journ_save.Get();
				// A stored value of 0 means no entry is written.
				if (date != 0)
				{
					// The stored number packs year, month and day as year*10000 + month*100 + day.
					// For example, 17250312 gives year 1725, month 172503 - 172500 = 3, and day
					// 17250312 - 17250000 - 300 = 12. A zero month is shown as 1, and a computed
					// day of zero as 30.
					int year = date / 10000;
					int month = (date / 100) - (year * 100);
					if (month == 0)
					{
						month = 1;
					}
					int day = date - (year * 10000) - (month * 100);
					if (day == 0)
					{
						day = 30;
					}
					// Each entry is a "day month year:" heading using the localized key "month"
					// plus the number, then the entry text with '#' as line breaks, then a blank
					// line.
					Legend_Text += day.ToString() + " " + H_Localization.GetTextLang("month" + (month).ToString()) + " " + year.ToString() + ":\n" + H_Localization.GetTextLang(OnThisPage[local].SCR[i].param_str[0]).Replace('#', '\n') + "\n\n";
				}
			}
		}
		Legend_Describe.text = Legend_Text;
		// Curly braces in localized text become rich-text red colour tags.
		string s = Legend_Describe.text.Replace("{", "<color=#c90000>");
		s = s.Replace("}", "</color>");
		Legend_Describe.text = s;
		Legend_Describe.transform.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = -6f;
	}
	
	/// <summary>
	/// Rebuilds the legend list for Legend_Page. An event qualifies when IS_LEGEND is set, ENABLE
	/// is nonzero, and an executed cmd 9 has param_journ_save other than -1. The first row is
	/// opened automatically when it is visible.
	/// </summary>
	public void Legend_refresh()
	{
		SelectorDownMenu.transform.position = Btn_Lege.transform.position;
		SelectorLINE_legend.gameObject.SetActive(false);

		if (!Legend.activeSelf)
		{
			Legend_Page = 0;
			Task.SetActive(false);
			Legend.SetActive(true);
			Goods.SetActive(false);
			Status.SetActive(false);
			Statistic.SetActive(false);
		}
		Legend_next.gameObject.SetActive(false);
		Legend_pages_out.gameObject.SetActive(Legend_Page > 0);
		Legend_prev.gameObject.SetActive(Legend_Page > 0);
		Legend_Image.gameObject.SetActive(false);
		for (int i = 0; i < Legend_List.Length; i++)
        {
			Legend_List[i].gameObject.SetActive(false);
        }
		int count = 0;




		foreach (NewEvent n in Events.Singletone.NewEventsList)
		{
			if (n.IS_LEGEND && n.ENABLE.Get() != 0)
			{
				bool active = false;
				for (int j = 0; j < n.EXE.Get(); j++)
				{
					if (n.SCR[j].cmd == 9 && n.SCR[j].param_journ_save != -1)
					{
						active = true;
						break;
					}
					
				}
				if (active)
	            {
						// Same paging as the task list: slot is count minus Legend_Page times 10,
						// with 10 slots per page.
						if (count - (Legend_Page * 10) >= 0 && count - (Legend_Page * 10) < 10)
						{
							Legend_List[count - (Legend_Page * 10)].SetActive(true);
							Legend_List[count - (Legend_Page * 10)].GetComponent<Text>().text = H_Localization.GetTextLang(n.NAME);
							OnThisPage[count - (Legend_Page * 10)] = n;
						}
						count++;
						if (count - (Legend_Page * 10) > 10)
						{
							Legend_next.gameObject.SetActive(true);
							Legend_pages_out.gameObject.SetActive(true);
						}
				}
			}
			
			
		}
		// Total pages is (count - 1 + 10) / 10, so 11 legends give 2.
		Legend_pages_out.text = H_Localization.GetTextLang("page") + " " + (Legend_Page + 1).ToString() + "/" + ((count - 1 + 10) / 10).ToString();
		// Opens the first row only when the current page has at least one legend.
		if (Legend_List[0].activeSelf == true)
		{
			LegendClick(0);
		}
	}

	/// <summary>
	/// Static like Task_Page. It is reset when the legend panel is first shown.
	/// </summary>
	public static int Legend_Page = 0;
	public void Legend_next_act()
	{
		++Legend_Page;
		Legend_refresh();
	}
	public void Legend_prev_act()
	{
		--Legend_Page;
		Legend_refresh();
	}

	public static int Goods_Page = 0;
	/// <summary>
	/// The goods tab always goes through the mobile layout path.
	/// </summary>
	public void Goods_refresh()
	{
        Goods_refresh_mob();
		
    }

	/// <summary>
	/// Static caches shared by the goods methods. FullList is the town catalogue and only ever
	/// grows. FullListTownList and town_indexes run parallel to it. TovarList and TownList map the
	/// nine visible slots to profile item indexes and town save indexes.
	/// </summary>
	private static string[] FullListTownList = new string[0];
	public static int[] town_indexes = new int[0];
	private static int[] TovarList = new int[9];
	private static int[] TownList = new int[9];
	private static Tovar[] FullList = new Tovar[0];
	/// <summary>
	/// Rebuilds the goods panel. It first refreshes the town catalogue from qualifying town events,
	/// then draws either the catalogue (type 2) or profile items filtered by location (types 0 and
	/// 1), 9 per page.
	/// </summary>
	public void Goods_refresh_mob()
    {

		SelectorDownMenu.transform.position = Btn_Immu.transform.position;
		Goods_next.gameObject.SetActive(false);

		Goods_prev.gameObject.SetActive(Goods_Page > 0);
		Goods_pages_out.gameObject.SetActive(Goods_Page > 0);

		Task.SetActive(false);
		Legend.SetActive(false);
		Goods.SetActive(true);
		Status.SetActive(false);
		Statistic.SetActive(false);
		Task_describe.SetActive(false);
		for (int i = 0; i < Goods_Tovars.Length; i++)
		{
			Goods_Tovars[i].gameObject.SetActive(false);
		}
		SelectorLINE_goods.gameObject.SetActive(true);
		SelectorLINE_goods.localPosition = new Vector3(0, Goods_List[Goods_ShowType].GetComponent<RectTransform>().localPosition.y - 8f, 0);
		int count = 0;

		// Texts and town indexes are cleared but catalogue entries are kept, so goods seen earlier
		// stay listed.
		for (int i = 0; i < FullListTownList.Length; i++)
		{
			FullListTownList[i] = "";
		}
		for (int i = 0; i < town_indexes.Length; i++)
		{
			town_indexes[i] = 0;
		}

		foreach (NewEvent n in Events.Singletone.NewEventsList)
		{
			// Only events with SaveIndex from 500 to 6000 whose profile count of the I_was_Here
			// goods at that SaveIndex is positive contribute their first command's goods.
			if (n.SaveIndex >= 500 && n.SaveIndex <= 6000)
			{
				int pos = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, n.SaveIndex);
				if (pos > 0)
				{
					// Team_Abordage, Team_Canon and Team_Parus goods are not catalogued.
					for (int i = 0; i < n.SCR[0].param_tovar.Count; i++)
					{
						if (n.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Abordage && n.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Canon && n.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Parus)
						{
							// ShipGaleoDLC is skipped unless H_Core.DLC_LANDING is set.
							if (!H_Core.DLC_LANDING && n.SCR[0].param_tovar[i]._ID == "ShipGaleoDLC") {
								continue;
							}
							
							int local = -1;
							for (int j = 0; j < FullList.Length; j++)
							{
								if (FullList[j]._ID == n.SCR[0].param_tovar[i]._ID)
								{
									local = j;
									break;
								}
								else
								{
									local = -1;
								}
							}
							// For a known goods entry, the town text is replaced rather than
							// appended, so the last qualifying event in the list is the one shown.
							if (local >= 0)
							{
								FullListTownList[local] = H_Localization.GetTextLang("YouCanBuyHere") + "\n\n";
								FullListTownList[local] += H_Localization.GetTextLang(n.NAME) + "\n";
								town_indexes[local] = n.SaveIndex;
							}
							else
							{

								// A new goods entry grows the catalogue, its text array and
								// town_indexes by one each, keeping all three aligned at the same
								// index.
								int length = FullList.Length;
								System.Array.Resize(ref FullList, length + 1);
								System.Array.Resize(ref FullListTownList, length + 1);
								FullList[length] = n.SCR[0].param_tovar[i];
								int townIndexCount = town_indexes.Length;
								System.Array.Resize(ref town_indexes, townIndexCount + 1);
								town_indexes[townIndexCount] = n.SaveIndex;
								FullListTownList[length] = H_Localization.GetTextLang("YouCanBuyHere") + "\n\n";
								FullListTownList[length] += H_Localization.GetTextLang(n.NAME) + "\n";
							}
						}
					}
				}
			}
		}
        // Catalogue mode pages over FullList directly, 9 entries per page.
        if (Goods_ShowType == 2)
        {
			for (int i = 0; i < FullList.Length; i++)
			{
				if (i - (Goods_Page * 9) >= 0 && i - (Goods_Page * 9) < 9)
				{
					TownList[count - (Goods_Page * 9)] = town_indexes[i];
					Goods_Tovars[count - (Goods_Page * 9)].gameObject.SetActive(true);
					ConfigPanel.SetIconTovar(FullList[i], Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(1).GetComponent<Image>());
					Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(FullList[i]._ID);
					// Labels longer than 16 characters are cut to 16 and followed by "...".
					if (Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text.Length > 16)
					{
						Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text = Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text.Remove(16) + "...";
					}
				}
				count++;
				if (count - (Goods_Page * 9) > 9)
				{
					Goods_next.gameObject.SetActive(true);
					Goods_pages_out.gameObject.SetActive(true);
				}
			}
		}
		
		// Profile items are listed when count is above 0, product index is non-negative and the
		// location matches the mode. In mode 2 neither location test passes, so only the catalogue
		// shows.
		for (int i = 0; i < profile.itemProduct.Length; i++)
		{
			if (profile.itemCount[i] > 0 && profile.itemProduct[i] >= 0)
			{
				if ((Goods_ShowType == 0 && profile.itemWhere[i] == 0) || (Goods_ShowType == 1 && profile.itemWhere[i] > 0))
				{
					Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
					// Cosmetic, crew, officer, ship, XP, herb, flag and faction goods are
					// excluded, along with any goods without an icon.
					if (t._Type != AWE_global.SlotType.Case_color &&
						t._Type != AWE_global.SlotType.decor_aura &&
						t._Type != AWE_global.SlotType.decor_bort &&
						t._Type != AWE_global.SlotType.decor_nose &&
						t._Type != AWE_global.SlotType.decor_patch &&
						t._Type != AWE_global.SlotType.decor_water &&
						t._Type != AWE_global.SlotType.XP_poin &&
						t._Type != AWE_global.SlotType.SHIP &&
						t._Type != AWE_global.SlotType.Team_Abordage &&
						t._Type != AWE_global.SlotType.Team_Canon &&
						t._Type != AWE_global.SlotType.Team_Parus &&
						t._Type != AWE_global.SlotType.Team_wunded &&
						t._Type != AWE_global.SlotType.Officer_Abordage &&
						t._Type != AWE_global.SlotType.Officer_Canon &&
						t._Type != AWE_global.SlotType.Officer_Parus &&
						t._Type != AWE_global.SlotType.Herb &&
						t._Type != AWE_global.SlotType.Flag &&
						t._Type != AWE_global.SlotType.Fraction &&
						t._IconID >= 0)
					{
						if (count - (Goods_Page * 9) >= 0 && count - (Goods_Page * 9) < 9)
						{
							// The item is matched to its catalogue entry to record the town for
							// the slot. In mode 1, the item's own itemWhere replaces that stored
							// town index.
							for (int j = 0; j < FullList.Length; j++)
							{
								if (t._ID == FullList[j]._ID)
								{
									if (Goods_ShowType == 1 && profile.itemWhere[i] > 0)
									{
										town_indexes[j] = profile.itemWhere[i];
									}
									TownList[count - (Goods_Page * 9)] = town_indexes[j];
									break;
								}
							}
							// The slot stores the profile array index, not the goods index.
							// Goods_Show_Descr resolves it through profile.itemProduct.
							TovarList[count - (Goods_Page * 9)] = i;
							Goods_Tovars[count - (Goods_Page * 9)].gameObject.SetActive(true);
							ConfigPanel.SetIconTovar(t, Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(1).GetComponent<Image>());
							// Profile item labels show the owned count instead of a name.
							Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text = profile.itemCount[i].Get().ToString();

						}
						count++;
						if (count - (Goods_Page * 9) > 9)
						{
							Goods_next.gameObject.SetActive(true);
							Goods_pages_out.gameObject.SetActive(true);
						}
					}
				}
			}
		}
		// Pages of 9: (count - 1 + 9) / 9, so 20 items give 28 / 9 = 3.
		Goods_pages_out.text = H_Localization.GetTextLang("page") + " " + (Goods_Page + 1).ToString() + "/" + ((count - 1 + 9)/9).ToString();
	}
    /// <summary>
    /// Variant of the goods refresh that rebuilds the catalogue only in mode 2. It appends every
    /// qualifying town's name under one header per goods entry and stores _SysIndex in TovarList
    /// for catalogue slots. It does not update town_indexes or TownList.
    /// </summary>
    public void Goods_refresh_pc()
    {


		SelectorDownMenu.transform.position = Btn_Immu.transform.position;
		Goods_next.gameObject.SetActive(false);

		Goods_prev.gameObject.SetActive(Goods_Page > 0);
		Goods_pages_out.gameObject.SetActive(Goods_Page > 0);

		Task.SetActive(false);
		Legend.SetActive(false);
		Goods.SetActive(true);
		Status.SetActive(false);
		Statistic.SetActive(false);
		Task_describe.SetActive(false);
		for (int i = 0; i < Goods_Tovars.Length; i++)
		{
			Goods_Tovars[i].gameObject.SetActive(false);
		}
		SelectorLINE_goods.gameObject.SetActive(true);
		SelectorLINE_goods.localPosition = new Vector3(0, Goods_List[Goods_ShowType].GetComponent<RectTransform>().localPosition.y - 8f, 0);
		int count = 0;
		if (Goods_ShowType == 2)
		{
			for (int i = 0; i < FullListTownList.Length; i++)
			{
				FullListTownList[i] = "";
			}

			foreach (NewEvent n in Events.Singletone.NewEventsList)
			{
				if (n.SaveIndex >= 500 && n.SaveIndex <= 6000)
				{
					int pos = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.I_was_Here._SysIndex, n.SaveIndex);
					if (pos > 0)
					{
						for (int i = 0; i < n.SCR[0].param_tovar.Count; i++)
						{
							if (n.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Abordage && n.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Canon && n.SCR[0].param_tovar[i]._Type != AWE_global.SlotType.Team_Parus)
							{
								int local = -1;
								for (int j = 0; j < FullList.Length; j++)
								{
									if (FullList[j]._ID == n.SCR[0].param_tovar[i]._ID)
									{
										local = j;
										break;
									}
									else
									{
										local = -1;
									}
								}
								if (local >= 0)
								{
									// The "YouCanBuyHere" header is written only when the text is
									// null or shorter than 5 characters, so later towns are added
									// under the same header.
									if (FullListTownList[local] == null || FullListTownList[local].Length < 5) {
										FullListTownList[local] = H_Localization.GetTextLang("YouCanBuyHere") + "\n\n";
									}

									FullListTownList[local] += H_Localization.GetTextLang(n.NAME) + "\n";
								}
								else
								{

									int length = FullList.Length;
									System.Array.Resize(ref FullList, length + 1);
									System.Array.Resize(ref FullListTownList, length + 1);
									FullList[length] = n.SCR[0].param_tovar[i];
									if (FullListTownList[length] == null || FullListTownList[length].Length < 5)
                                    {
										FullListTownList[length] = H_Localization.GetTextLang("YouCanBuyHere") + "\n\n";
									}
									FullListTownList[length] += H_Localization.GetTextLang(n.NAME) + "\n";
								}
							}
						}
					}
				}
			}

			for (int i = 0; i < FullList.Length; i++)
			{
				if (i - (Goods_Page * 9) >= 0 && i - (Goods_Page * 9) < 9)
				{
					TovarList[count - (Goods_Page * 9)] = FullList[i]._SysIndex;
					Goods_Tovars[count - (Goods_Page * 9)].gameObject.SetActive(true);
					ConfigPanel.SetIconTovar(FullList[i], Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(1).GetComponent<Image>());
					Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text = H_Localization.GetTextLang(FullList[i]._ID);
					if (Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text.Length > 16)
					{
						Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text = Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text.Remove(16) + "...";
					}
				}
				count++;
				if (count - (Goods_Page * 9) > 9)
				{
					Goods_next.gameObject.SetActive(true);
					Goods_pages_out.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			for (int i = 0; i < profile.itemProduct.Length; i++)
			{
				if (profile.itemCount[i] > 0 && profile.itemProduct[i] >= 0)
				{
					if ((Goods_ShowType == 0 && profile.itemWhere[i] == 0) || (Goods_ShowType == 1 && profile.itemWhere[i] > 0))
					{
						Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[i]];
						if (t._Type != AWE_global.SlotType.Case_color &&
							t._Type != AWE_global.SlotType.decor_aura &&
							t._Type != AWE_global.SlotType.decor_bort &&
							t._Type != AWE_global.SlotType.decor_nose &&
							t._Type != AWE_global.SlotType.decor_patch &&
							t._Type != AWE_global.SlotType.decor_water &&
							t._Type != AWE_global.SlotType.XP_poin &&
							t._Type != AWE_global.SlotType.SHIP &&
							t._Type != AWE_global.SlotType.Team_Abordage &&
							t._Type != AWE_global.SlotType.Team_Canon &&
							t._Type != AWE_global.SlotType.Team_Parus &&
							t._Type != AWE_global.SlotType.Team_wunded &&
							t._Type != AWE_global.SlotType.Officer_Abordage &&
							t._Type != AWE_global.SlotType.Officer_Canon &&
							t._Type != AWE_global.SlotType.Officer_Parus &&
							t._Type != AWE_global.SlotType.Herb &&
							t._Type != AWE_global.SlotType.Flag &&
							t._Type != AWE_global.SlotType.Fraction &&
							t._IconID >= 0)
						{
							if (count - (Goods_Page * 9) >= 0 && count - (Goods_Page * 9) < 9)
							{
								TovarList[count - (Goods_Page * 9)] = i;
								Goods_Tovars[count - (Goods_Page * 9)].gameObject.SetActive(true);
								ConfigPanel.SetIconTovar(t, Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(1).GetComponent<Image>());
								Goods_Tovars[count - (Goods_Page * 9)].transform.GetChild(0).GetComponent<Text>().text = profile.itemCount[i].Get().ToString();

							}
							count++;
							if (count - (Goods_Page * 9) > 9)
							{
								Goods_next.gameObject.SetActive(true);
								Goods_pages_out.gameObject.SetActive(true);
							}
						}
					}
				}
			}
		}
		Goods_pages_out.text = H_Localization.GetTextLang("page") + " " + (Goods_Page + 1).ToString() + "/" + ((count - 1 + 9) / 9).ToString();
	}

	/// <summary>
	/// Registered as the mobile back action by Goods_Show_Descr. It closes the equipment dialog and
	/// refreshes slot icons.
	/// </summary>
	private void Push_Goods_Show_Descr()
	{
            ConfigPanel.Singleton.HideEquipmentDialog();
			ConfigPanel.Singleton.RefreshAllSlotsIcons();
	}

	/// <summary>
	/// Pops the mobile back action only while the journal window is open.
	/// </summary>
	public void Pop_Goods_Show_Descr()
	{
		if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
		{
			ConfigPanel.Singleton.PopBackActionMobile();
		}
	}

	/// <summary>
	/// Opens the equipment view for a goods slot after registering the back action. It sets
	/// ConfigPanel.TownIndex from TownList for the slot first.
	/// </summary>
	public void Goods_Show_Descr(int localTT)
	{
        ConfigPanel.Singleton.PushBackActionMobile(Push_Goods_Show_Descr);
        // In catalogue mode the goods entry is found at Goods_Page times 9 plus the slot. The
        // count passed is 0, and the description is replaced with the town list.
        if (Goods_ShowType == 2)
		{
			Tovar t = FullList[(Goods_Page * 9) + localTT];
			int count = 0;
			ConfigPanel.TownIndex = TownList[localTT];
			ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, t, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, t._Type, false, false, false, count, null, true);
			ConfigPanel.Singleton.DescribeParam_1.text = "";
			ConfigPanel.Singleton.DescribeParam_title.text = "";
			ConfigPanel.Singleton.Describe.text = FullListTownList[(Goods_Page * 9) + localTT];
		}
		else
		{
			// In the other modes the slot holds a profile index, which is resolved to goods
			// through itemProduct and to the owned amount through itemCount.
			Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[profile.itemProduct[TovarList[localTT]]];
			int count = profile.itemCount[TovarList[localTT]];
            ConfigPanel.TownIndex = TownList[localTT];
            ConfigPanel.Singleton.Show_Refresh_Equipment_Universal(-1, -1, -1, -1, -1, t, null, null, null, null, null, -1, -1, -1, -1, -1, -1, false, false, false, false, false, true, false, false, false, true, false, false, t._Type, false, false, false, count, null, true);
        }
	}

	public void Goods_next_act()
	{
		++Goods_Page;
		Goods_refresh();
	}
	public void Goods_prev_act()
	{
		--Goods_Page;
		Goods_refresh();
	}
	/// <summary>
	/// Changing category restarts at the first page.
	/// </summary>
	public void Goods_category(int choose)
	{
		Goods_ShowType = choose;
		Goods_Page = 0;
		Goods_refresh();
	}

	/// <summary>
	/// Ranks factions by reputation toward the player, skipping the neutral faction. Row e gets the
	/// highest value not yet placed, with ties going to the later faction index because of the
	/// &gt;= test. The chosen faction's flag is moved to that row, and the row's text, slider,
	/// colours and rating label come from its value.
	/// </summary>
	public void Status_Refresh()
	{
        int maxID_now = -100000;
        int maxID_now_ID = -1;
        SelectorDownMenu.transform.position = Btn_Frac.transform.position;
        Task.SetActive(false);
        Legend.SetActive(false);
        Goods.SetActive(false);
        Status.SetActive(true);
        Statistic.SetActive(false);
        Task_describe.SetActive(false);
        bool[] goodIDS = new bool[SavesManager.Fractions.count];
        for (int i = 0; i < SavesManager.Fractions.count; i++)
        {
            if (i != (int)H_Core.ID_FRACTION_TYPE.ID_NEUTRAL)
            {
                goodIDS[i] = false;
            }
        }
        for (int e = 0; e < SavesManager.Fractions.count; e++)
        {
            if (e != (int)H_Core.ID_FRACTION_TYPE.ID_NEUTRAL)
            {
                // Start value below any reputation the comparison expects, so the first unplaced
                // faction is taken.
                maxID_now = -800000;
                maxID_now_ID = -1;
                for (int i = 0; i < SavesManager.Fractions.count; i++)
                {
                    if (i != (int)H_Core.ID_FRACTION_TYPE.ID_NEUTRAL && (SavesManager.Fractions.fractionToPlayer[i].Get() >= maxID_now && !goodIDS[i]))
                    {
                        maxID_now = SavesManager.Fractions.fractionToPlayer[i].Get();
                        maxID_now_ID = i;
                    }
                }
                goodIDS[maxID_now_ID] = true;
                if (maxID_now_ID == -1)
                {
                    maxID_now_ID = e;
                }
                int val = SavesManager.Fractions.fractionToPlayer[maxID_now_ID].Get();
                if (SavesManager.Fractions.fractionToPlayer[maxID_now_ID].Get() > 0)
                {
                    // Positive values get an explicit "+". Zero and negatives are printed as is.
                    Status_StatePoints[e].text = "+" + val.ToString();
                }
                else
                {
                    Status_StatePoints[e].text = "" + val.ToString();
                }
                // The slider receives the raw reputation value.
                Status_Progress[e].value = (float)val;
                Vector3 pos = Status_StatePoints[e].transform.localPosition;
                // The flag sits at a fixed x of -118.3 and slightly below the row's points text.
                pos.x = -118.3f;
                pos.y -= 0.002f;
                Status_Flags[maxID_now_ID].transform.localPosition = pos + (Vector3.up * -0.021f);

                int val_val = SavesManager.Fractions.fractionToPlayer[maxID_now_ID].Get();

                if (val_val < -750)
                {
                    // Adding twice Color.black adds 2 to alpha only, and multiplying by 0.334
                    // scales everything. A band colour (0.9, 0.3, 0.3, 1) becomes about (0.30,
                    // 0.10, 0.10, 1.00), a darker shade of the band.
                    Status_StateName[e].color = (Col_WARS + (Color.black * 2)) * 0.334f;
                }
                else if (val_val < -250)
                {
                    Status_StateName[e].color = (Col_ENEM + (Color.black * 2)) * 0.334f;
                }
                else if (val_val < 0)
                {
                    Status_StateName[e].color = (Col_NEUT + (Color.black * 2)) * 0.334f;
                }
                else if (val_val< 500)
                {
                    Status_StateName[e].color = (Col_FRND + (Color.black * 2)) * 0.334f;
                }
                else
                {
                    Status_StateName[e].color = (Col_ALAY + (Color.black * 2)) * 0.334f;
                }


                Color c = Color.white;

                if (val_val < -750)
                {
                    c = Col_WARS;
                }
                else if (val_val < -250)
                {
                    c = Col_ENEM;
                }
                else if (val_val < 0)
                {
                    c = Col_NEUT;
                }
                else if (val_val< 500)
                {
                    c = Col_FRND;
                }
                else
                {
                    c = Col_ALAY;
                }

                // The slider fill image (child 1, then its child 0) takes the full band colour.
                Status_Progress[e].transform.GetChild(1).GetChild(0).GetComponent<Image>().color = c;

                SaveDataFractions f = SavesManager.Fractions;
                // Eight labels in steps of 250. For example, -600 gets frac_rate2, 300 gets
                // frac_rate6 and 800 gets frac_rate8.
                if (f.fractionToPlayer[maxID_now_ID].Get() < -750)
                {
                    Status_StateName[e].text = H_Localization.GetTextLang("frac_rate1");
                }
                else if (f.fractionToPlayer[maxID_now_ID].Get() < -500)
                {
                    Status_StateName[e].text = H_Localization.GetTextLang("frac_rate2");
                }
                else if (f.fractionToPlayer[maxID_now_ID].Get() < -250)
                {
                    Status_StateName[e].text = H_Localization.GetTextLang("frac_rate3");
                }
                else if (f.fractionToPlayer[maxID_now_ID].Get() < 0)
                {
                    Status_StateName[e].text = H_Localization.GetTextLang("frac_rate4");
                }
                else if (f.fractionToPlayer[maxID_now_ID].Get() < 250)
                {
                    Status_StateName[e].text = H_Localization.GetTextLang("frac_rate5");
                }
                else if (f.fractionToPlayer[maxID_now_ID].Get() < 500)
                {
                    Status_StateName[e].text = H_Localization.GetTextLang("frac_rate6");
                }
                else if (f.fractionToPlayer[maxID_now_ID].Get() < 750)
                {
                    Status_StateName[e].text = H_Localization.GetTextLang("frac_rate7");
                }
                else
                {
                    Status_StateName[e].text = H_Localization.GetTextLang("frac_rate8");
                }
            }
        }
    }

	/// <summary>
	/// Reputation percentages computed by Recalc_Reputation and kept static.
	/// </summary>
	public static int hawk = 0;
	public static int ram = 0;
	public static int spider = 0;
	public static int rabbit = 0;
	public static int snake = 0;
	/// <summary>
	/// Shows the statistics panel and fills Statistic_Text slots 0 to 14 in a fixed order. It needs
	/// stats assigned by OnProfileLoaded first.
	/// </summary>
	public void Statistic_Refresh()
	{
		SelectorDownMenu.transform.position = Btn_Stat.transform.position;
		Task.SetActive(false);
		Legend.SetActive(false);
		Goods.SetActive(false);
		Status.SetActive(false);
		Statistic.SetActive(true);

		Statistic_Text[0].text = stats.distancePassed.Get().ToString();
		Statistic_Text[1].text = Mathf.RoundToInt(AreaDiscovered) + "%";
		Statistic_Text[2].text = stats.questsDone.Get().ToString();
		Statistic_Text[3].text = stats.legendsDone.Get().ToString();
		Statistic_Text[4].text = stats.totalGold.Get().ToString();
		Statistic_Text[5].text = stats.totalTrade.Get().ToString();
		Statistic_Text[6].text = stats.canonballsShoot.Get().ToString();
		Statistic_Text[7].text = stats.CalculateStatMiss() + "%";
		Statistic_Text[8].text = stats.kills.Get().ToString();
		Statistic_Text[9].text = stats.lose.Get().ToString();
		Statistic_Text[10].text = stats.abordagesTotal.Get().ToString();
		Statistic_Text[11].text = stats.abordagesFailed.Get().ToString();
		Statistic_Text[12].text = stats.timesEscaped.Get().ToString();
		Statistic_Text[13].text = stats.towersDestroyed.Get().ToString();
		Statistic_Text[14].text = stats.monstersKilled.Get().ToString();

	}

	/// <summary>
	/// Subscribes to profile loads, hides the map toggle until a task is selected, and sets the
	/// static instance.
	/// </summary>
	void Awake()
	{
		SavesManager.Subscribe(OnProfileLoaded);
		Task_show_on_map.gameObject.SetActive(false);
		singletone = this;
	}

	/// <summary>
	/// Both are null until the SavesManager subscription delivers a loaded profile.
	/// </summary>
	SaveDataStatistics stats;
	SaveDataProfile profile;

	public Button[] ReputationICONS;

	public Text[] Reputation_Percent;
	public Text Reputation_Desc;

	/// <summary>
	/// Shows the title and body for reputation num, using localization keys Rep_N_title and Rep_N,
	/// with braces turned into red colour tags.
	/// </summary>
	public void ShowDescribe(int num)
	{
		Reputation_Desc.text = H_Localization.GetTextLang("Rep_" + num.ToString() + "_title") + "\n" + H_Localization.GetTextLang("Rep_" + num.ToString());
		string s = Reputation_Desc.text.Replace("{", "<color=#c90000>");
		s = s.Replace("}", "</color>");
		Reputation_Desc.text = s;
	}

	/// <summary>
	/// Each rate is a weighted ratio in percent, and a zero denominator gives 0. For example, 25
	/// far shots out of 200 cannonballs give hawk = 25 * 4 / 200 * 100 = 50. 10 ram hits over 30
	/// kills give ram = 10 * 3 / 30 * 100 = 100.
	/// </summary>
	public void Recalc_Reputation()
	{
		if (stats.canonballsShoot.Get() != 0)
		{
			hawk = Mathf.RoundToInt(stats.HAWK_far_shoot.Get() * 4f / stats.canonballsShoot.Get() * 100f);
		}
		else
		{
			hawk = 0;
		}

		if (stats.kills.Get() != 0)
		{
			ram = Mathf.RoundToInt(stats.RAM_hits.Get() * 3f / stats.kills.Get() * 100f);
		}
		else
		{
			ram = 0;
		}

		if (stats.canonballsShoot.Get() != 0)
		{
			spider = Mathf.RoundToInt(stats.SPIDER_knipp_canonb.Get() * 3f / stats.canonballsShoot.Get() * 100f);
		}
		else
		{
			spider = 0;
		}
        if (stats.kills.Get() != 0)
        {
			// Works out to escapes * 150 / kills. For example, 4 escapes over 20 kills give 30.
			rabbit = Mathf.RoundToInt(stats.timesEscaped.Get() * 3f / stats.kills.Get() * 0.5f * 100f);
		}
		else
		{
			rabbit = 0;
		}
		if (stats.canonballsShoot.Get() != 0)
		{
			snake = Mathf.RoundToInt(stats.SNAKE_pois_canonb.Get() * 3f / stats.canonballsShoot.Get() * 100f);
		}
		else
		{
			snake = 0;
		}


		Reputation_Percent[0].text = hawk.ToString() + "%";
		Reputation_Percent[1].text = ram.ToString() + "%";
		Reputation_Percent[2].text = spider.ToString() + "%";
		Reputation_Percent[3].text = rabbit.ToString() + "%";
		Reputation_Percent[4].text = snake.ToString() + "%";

		// An icon becomes interactable once its rate reaches 100 percent.
		ReputationICONS[0].interactable = hawk >= 100;
		ReputationICONS[1].interactable = ram >= 100;
		ReputationICONS[2].interactable = spider >= 100;
		ReputationICONS[3].interactable = rabbit >= 100;
		ReputationICONS[4].interactable = snake >= 100;



	}



	/// <summary>
	/// Caches the profile and statistics objects from SavesManager on each load.
	/// </summary>
	void OnProfileLoaded(object obj)
	{
		profile = SavesManager.Profile;
		stats   = SavesManager.Statictics;
	}

    /// <summary>
    /// Activates the global map object. refreshJournal starts false only while quests are locked,
    /// which arms the one-time prompt in Update.
    /// </summary>
    void Start()
    {
		NewGlobalMap.singletone.gameObject.SetActive(true);
		refreshJournal = true;
		if (!Purchaser.Instance.IsQuestsUnlocked()) {
			refreshJournal = false;
		}
    }
    /// <summary>
    /// Writes the toggle into the selected task's ShowOnMap.
    /// </summary>
    public void OnTaskShowOnMapValueChanged(bool isOn)
    {
        if (currentTaskIndex != -1)
        {
			OnThisPage[currentTaskIndex].ShowOnMap = isOn;
        }
    }

    /// <summary>
    /// Guard for the one-time Task_List_Click(0) in Update.
    /// </summary>
    bool refreshJournal = false;

    /// <summary>
    /// Pairs with the subscription made in Awake.
    /// </summary>
    void OnDestroy()
	{
		SavesManager.Unsubscribe(OnProfileLoaded);
	}
	
	/// <summary>
	/// Runs once while quests are locked and block_legends is set: it clears the flag and clicks
	/// task slot 0, which shows the unlock dialog. While the journal is open, a mostly horizontal
	/// swipe turns the visible panel's page when that direction's button is shown.
	/// </summary>
	void Update()
	{
		if (!refreshJournal && block_legends && !Purchaser.Instance.IsQuestsUnlocked())
        {
			refreshJournal = true;
			block_legends = false;
			Task_List_Click(0);
		}

		if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
        {
			// A new touch re-arms swiping.
			if(H_input.Down[0])
            {
				swiped = false;
            }

			// Rightward delta over 0.12 with vertical drift under 0.05 counts as next. swiped then
			// blocks further page turns until the next touch down.
			if(H_input.delta[0].x > 0.12f && Mathf.Abs(H_input.delta[0].y) < 0.05f && !swiped)
            {
				if (Task.activeSelf && Task_next.gameObject.activeSelf)
				{
					Task_next_ACT();
				}

				if (Legend.activeSelf && Legend_next.gameObject.activeSelf)
                {
					Legend_next_act();
				}

				if (Goods.activeSelf && Goods_next.gameObject.activeSelf)
				{
					Goods_next_act();
				}
				swiped = true;
			}

			// A leftward swipe with the same thresholds goes to the previous page.
			if (H_input.delta[0].x < -0.12f && Mathf.Abs(H_input.delta[0].y) < 0.05f && !swiped)
			{
				if (Task.activeSelf && Task_prev.gameObject.activeSelf)
				{
					Task_prev_ACT();
				}

				if (Legend.activeSelf && Legend_prev.gameObject.activeSelf)
				{
					Legend_prev_act();
				}

				if (Goods.activeSelf && Goods_prev.gameObject.activeSelf)
				{
					Goods_prev_act();
				}
				swiped = true;
			}
		}
	}

	bool swiped = false;

	public static NewEvent EveCurr;
	
	

	
}
