/*
 * Runs the mobile in-game HUD: it holds inspector links to the HUD panels and, every LateUpdate,
 * works out from global game state which of them should be visible. That state includes the map,
 * fight, town, journal, tutorial step, tournament spectator mode and the black screen. Awake
 * registers the instance in the static singletne field, destroys the PC info bar, spawns the
 * speed-up ad timer and sets up the piastr button for the IAP mode. Button handlers open the
 * journal or the monetization panel, leave a town for the global map, zoom the DLC map and confirm
 * skipping the tutorial. Panels driven by LateUpdate are rewritten every frame, so calling
 * SetActive on them elsewhere lasts only until the next LateUpdate.
 */
#pragma warning disable 512, 108

using System;
using UnityEngine;
using UnityEngine.UI;

public class NEW_UI_aditional : RectTransformMonoBehaviour
{
	public Transform UI_main_menu_grey;

	public Button UI_user_main_ui_back_locker;

	public Button UI_user_main_ui_locker;

	public GameObject UI_morale;

	public GameObject Map_title;

	public Text Map_title_text;

	public Image Map_title_bg;

	public GameObject UI_journBtn;

	public EquipSlot_new UI_fracBtnChange;

	[SerializeField]
	private Transform pc_fracButtonParrent;

	public GameObject UI_base_down;

	public GameObject UI_base_MENU_HELP;

	public GameObject UI_monetization;

	public GameObject UI_monetization_bougth;

	public GameObject UI_fight;

	public GameObject UI_fight_controll;

	public GameObject UI_Compass;

	public GameObject UI_artefact_btns;

	public GameObject UI_fight_CanonsRotation;

	public RateMeDialog UI_RateMeDialog;

	public Button UI_PiastrMobileButton;

	public GoldButtonEffect UI_PiastrMobileEffect;

	public ShopDialogNew UI_ShopDialogNew;

	public GameObject UI_fight_victory_speedUP;

	public GameObject UI_fight_pickup;

	public GameObject PauseBt;

	public GameObject UI_map;

	public GameObject UI_town;

	public GameObject UI_conf;

	public GameObject UI_conf_equip;

	public GameObject UI_conf_qwest;

	public GameObject UI_conf_artef;

	public GameObject UI_conf_decor;

	public GameObject UI_conf_decor_mobile;

	public GameObject UI_conf_team;

	public GameObject UI_conf_team_mobile;

	public GameObject UI_conf_skill;

	public GameObject UI_trum_storage_market;

	public GameObject UI_evnt_revard;

	public GameObject UI_slot_predlog;

	public GameObject UI_slot_details;

	public GameObject UI_slot_details_BG;

	public GameObject UI_slot_Functions_FF_show_on_map;

	public GameObject UI_slot_Functions_FF_show_on_map_mobile;

	public GameObject FF_PANEL;

	public GameObject FF_BuySimple;

	public GameObject FF_BuyPremium;

	public GameObject FF_Unequip;

	public GameObject FF_Equip;

	public GameObject FF_ToShip;

	public GameObject FF_ToStorage;

	public GameObject FF_ThrowAway;

	public GameObject FF_Sell;

	public GameObject FF_Progressbar;

	public Slider FF_ProgressbarSlider;

	public Text FF_ProgressbarText;

	public GameObject FF_NoReconfig;

	public GameObject UI_RepairServ;

	public GameObject UI_RepairServPiastr;

	public RectTransform UI_RepairSlider;

	public RectTransform Repair_LONG;

	public RectTransform Repair_SHORT;

	public RectTransform Repair_NOGOLD;

	public GameObject UI_Journal;

	public GameObject UI_SwitchToMap;

	public GameObject UI_SwitchToWorld;

	[Header("Network UI")]
	public RectTransform UI_chat_btn;

	public RectTransform UI_chat_list;

	[Space(10f)]
	public RectTransform UI_top_title_parent;

	public Text UI_top_title;

	public RectTransform UI_fraction_parent;

	public Text UI_fraction;

	public GameObject UI_faction_change_mobile;

	[SerializeField]
	private GameObject ui_InfoBar_PC;

	[SerializeField]
	private GameObject ui_InfoBar_Mobile;

	public GameObject UI_Zoom;

	public Text ReloadTimeL;

	public Text ReloadTimeR;

	public Image ReloadTimeL_img;

	public Image ReloadTimeR_img;

	public PopupInfoViewMobile PopupInfoViewMobilePrefab;

	/// <summary>
	/// Adds up unscaled time while the pointer is held; onHoldPointUP reads it to tell a tap from a
	/// hold.
	/// </summary>
	private float ScrollTime;

	public GameObject UI_Hold_Window;

	public Alert UI_top_alert;

	public GameObject dlc_map;

	public GameObject dlc_map1;

	public GameObject dlc_map2;

	public GameObject dlc_map3;

	/// <summary>
	/// The DLC map's scale and position saved before zooming, so ZoomDlcMap can restore them.
	/// </summary>
	private Vector3 dlc_map_scale;

	private Vector3 dlc_map_pos;

	/// <summary>
	/// Counts ZoomDlcMap calls: an even count means the next call zooms in, an odd count means it
	/// restores.
	/// </summary>
	private int dlc_map_zoom;

	[SerializeField]
	private AdvertisingTimer adTimerPrefab;

	public GameObject skipTutBtn;

	/// <summary>
	/// Static flag that only ConfirmSkipTutor sets; nothing in this class resets it.
	/// </summary>
	[HideInInspector]
	public static bool tutorWasSkiped = false;

	/// <summary>
	/// Assigned in Awake and null before that; ToggleUiDisplay and LateUpdate dereference it
	/// without a check.
	/// </summary>
	public static NEW_UI_aditional singletne = null;

	/// <summary>
	/// Always returns the mobile panel, whatever the platform.
	/// </summary>
	public GameObject UI_conf_decor_by_platform
	{
		get
		{
			return UI_conf_decor_mobile;
		}
	}

	public GameObject UI_conf_team_by_platform
	{
		get
		{
			return UI_conf_team_mobile;
		}
	}

	/// <summary>
	/// Always the mobile info bar, because Awake destroys the PC one.
	/// </summary>
	public GameObject UI_InfoBar
	{
		get
		{
			return ui_InfoBar_Mobile;
		}
	}

	/// <summary>
	/// An extra gate ANDed into UI_conf's visibility in LateUpdate; Awake sets it to true.
	/// </summary>
	public bool UIConfVisibleExtra { get; set; }

	/// <summary>
	/// Created in Awake and parented under UI_fight_victory_speedUP, so it shows and hides with
	/// that panel.
	/// </summary>
	public AdvertisingTimer SpeedUpAdTimer { get; private set; }

	/// <summary>
	/// Adds one frame's unscaled delta per call, so it has to be called every frame while the
	/// pointer is down; unscaled time keeps counting even when timeScale is zero.
	/// </summary>
	public void onHoldPointDOWN()
	{
		ScrollTime += Time.unscaledDeltaTime;
	}

	/// <summary>
	/// A release before 0.2 s counts as a tap and opens the hold window for the given type. For
	/// example, three frames of 0.05 s give 0.15 s, which opens it. The timer is reset on every
	/// release.
	/// </summary>
	public void onHoldPointUP(int window)
	{
		if (ScrollTime < 0.2f)
		{
			UI_Hold.WindowType = window;
			UI_Hold_Window.SetActive(true);
		}
		ScrollTime = 0f;
	}

	/// <summary>
	/// Picks one action in priority order: the first active, highlighted map point runs its button
	/// action; with no fight bars, or in a map town, the game goes to the map; otherwise the first
	/// shown, unskipped fight bar is activated. If no bar qualifies, all bars are cleared and the
	/// game goes to the map.
	/// </summary>
	public void Ship_Map_TimeGoStop_nodelegat()
	{
		PointOnMap pointOnMap = null;
		// Scans the whole scene on every call; the first point that is active in the hierarchy and
		// has its highlight shown is used.
		PointOnMap[] mapPoints = (PointOnMap[])UnityEngine.Object.FindObjectsOfType(typeof(PointOnMap));
		for (int i = 0; i < mapPoints.Length; i++)
		{
			PointOnMap candidate = mapPoints[i];
			if (candidate.gameObject.activeInHierarchy && candidate.ClickHighlight.activeInHierarchy)
			{
				pointOnMap = candidate;
				break;
			}
		}
		if (pointOnMap != null)
		{
			pointOnMap.GetComponent<H_UI_button>().DelegateAction();
		}
		else if (Events.FightBAR_cnt == 0 || T_Core.MyShip.InMapTown)
		{
			Ship_Map_TimeGoStop();
		}
		else
		{
			bool barActivated = false;
			// Checks slots 0 to 2; a slot whose skip icon has the skipAllay1 color is passed over.
			for (int j = 0; j < 3; j++)
			{
				if (Events.Singletone.FightBAR[j].activeSelf && Events.Singletone.FightBAR_skip1[j].color != Events.Singletone.skipAllay1)
				{
					Events.Singletone.FightBarAct(j);
					barActivated = true;
					break;
				}
			}
			if (!barActivated)
			{
				// Setting the count to zero means the next call takes the direct map branch; each
				// of the three slots is then disabled the same way.
				Events.FightBAR_cnt = 0;
				Events.Singletone.FightBAR_icon[0].GetComponent<Button>().interactable = false;
				Events.Singletone.FightBAR_auto[0].SetActive(false);
				Events.Singletone.FightBAR_appearTARG[0] = -145f;
				Events.Singletone.FightBAR_icon[1].GetComponent<Button>().interactable = false;
				Events.Singletone.FightBAR_auto[1].SetActive(false);
				Events.Singletone.FightBAR_appearTARG[1] = -145f;
				Events.Singletone.FightBAR_icon[2].GetComponent<Button>().interactable = false;
				Events.Singletone.FightBAR_auto[2].SetActive(false);
				Events.Singletone.FightBAR_appearTARG[2] = -145f;
				Ship_Map_TimeGoStop();
			}
		}
	}

	/// <summary>
	/// Clears the map track and shows the global map, passing leaveTown as ShowMap's callback. The
	/// caller's addIt is attached only when no other ship stands at the player's map point.
	/// </summary>
	public void Ship_Map_TimeGoStop(H_Core.H_delegate addIt = null)
	{
		NewGlobalMap.ClearMapTrack();
		// Resets every town flag and service, sets the offer to 1 and drops the sale list. It is
		// handed to ShowMap rather than run here, so ShowMap decides when it runs.
		H_Core.H_delegate leaveTown = delegate
		{
			Events.SetWeather(false);
			Events.InTown = false;
			Events.InTown_serv_repair = false;
			Events.InTown_serv_reconfig = false;
			Events.InTown_serv_storage = false;
			Events.InTown_serv_market = false;
			Events.InTown_serv_tabern = false;
			Events.InTown_serv_OFFER = 1f;
			Events.InTown_sale_list = null;
			if (H_Core.DLC_TOWN)
			{
				ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
				ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
			}
		};
		bool otherShipHere = false;
		// Looks for ships that OwnerOnMap marks as not this owner and whose target position lies
		// within 0.1 units of ShipPoint; 0.01 is the squared distance. For example, an offset of
		// (0.05, 0, 0.05) gives 0.005, which counts as here.
		if (H_Network.InRoom)
		{
			for (int i = 0; i < Ship.MapShipsArray.Length; i++)
			{
				if (!Ship.MapShipsArray[i].GetComponent<MapShip>().OwnerOnMap && (NewGlobalMap.singletone.ShipPoint.position - Ship.MapShipsArray[i].GetComponent<MapShip>().OSM_MustBeHere).sqrMagnitude < 0.01f)
				{
					otherShipHere = true;
					break;
				}
			}
		}
		if (addIt == null || otherShipHere)
		{
			NewGlobalMap.singletone.ShowMap(false, leaveTown, false);
		}
		else
		{
			// The combined delegate runs leaveTown first and then addIt.
			NewGlobalMap.singletone.ShowMap(false, (H_Core.H_delegate)Delegate.Combine(leaveTown, addIt), false);
		}
	}

	/// <summary>
	/// Pauses, opens a sub-window and registers Close_Journal as the mobile back action. It then
	/// clears the top title (hiding it) and shows the journal.
	/// </summary>
	public void Call_Journal()
	{
		H_Menu.singletone.MM_ResumeOrPause(true);
		ConfigPanel.Singleton.EnterSubWindow();
		ConfigPanel.Singleton.PushBackActionMobile(Journal.singletone.Close_Journal);
		ConfigPanel.Singleton.SetBackBtnInteractableMobile(false);
		ConfigPanel.Singleton.CurrentHelpDataMobile = Journal.singletone.HelpData;
		SetTopTitleOnMobile(string.Empty);
		UI_Journal.SetActive(true);
		// In free explore all tab buttons and the selector are hidden; otherwise they are all
		// shown, so the state never carries over from an earlier opening.
		if (Explore.Singletone.FREE_EXPLORE)
		{
			if (Journal.singletone.SelectorDownMenu != null)
			{
				Journal.singletone.SelectorDownMenu.gameObject.SetActive(false);
			}
			Journal.singletone.Btn_Task.gameObject.SetActive(false);
			Journal.singletone.Btn_Lege.gameObject.SetActive(false);
			Journal.singletone.Btn_Immu.gameObject.SetActive(false);
			Journal.singletone.Btn_Frac.gameObject.SetActive(false);
			Journal.singletone.Btn_Stat.gameObject.SetActive(false);
			Journal.singletone.Btn2_Task.gameObject.SetActive(false);
			Journal.singletone.Btn2_Lege.gameObject.SetActive(false);
			Journal.singletone.Btn2_Immu.gameObject.SetActive(false);
			Journal.singletone.Btn2_Frac.gameObject.SetActive(false);
			Journal.singletone.Btn2_Stat.gameObject.SetActive(false);
		}
		else
		{
			if (Journal.singletone.SelectorDownMenu != null)
			{
				Journal.singletone.SelectorDownMenu.gameObject.SetActive(true);
			}
			Journal.singletone.Btn_Task.gameObject.SetActive(true);
			Journal.singletone.Btn_Lege.gameObject.SetActive(true);
			Journal.singletone.Btn_Immu.gameObject.SetActive(true);
			Journal.singletone.Btn_Frac.gameObject.SetActive(true);
			Journal.singletone.Btn_Stat.gameObject.SetActive(true);
			Journal.singletone.Btn2_Task.gameObject.SetActive(true);
			Journal.singletone.Btn2_Lege.gameObject.SetActive(true);
			Journal.singletone.Btn2_Immu.gameObject.SetActive(true);
			Journal.singletone.Btn2_Frac.gameObject.SetActive(true);
			Journal.singletone.Btn2_Stat.gameObject.SetActive(true);
		}
		// In the journal tutorial the Task page is forced on and refreshed, and the early return
		// skips the other pages.
		if (TUT.TUT_journal_enabled)
		{
			if (!Journal.singletone.Task.activeSelf)
			{
				Journal.Task_Page = 0;
				Journal.singletone.Task.SetActive(true);
				Journal.singletone.Legend.SetActive(false);
				Journal.singletone.Goods.SetActive(false);
				Journal.singletone.Status.SetActive(false);
				Journal.singletone.Statistic.SetActive(false);
				Journal.singletone.Task_describe.SetActive(false);
			}
			Journal.singletone.Task_refresh();
			return;
		}
		// Separate ifs so that every page that is currently active gets refreshed.
		if (Journal.singletone.Task.activeSelf)
		{
			Journal.singletone.Task_refresh();
		}
		if (Journal.singletone.Legend.activeSelf)
		{
			Journal.singletone.Legend_refresh();
		}
		if (Journal.singletone.Goods.activeSelf)
		{
			Journal.singletone.Goods_refresh();
		}
		if (Journal.singletone.Status.activeSelf)
		{
			Journal.singletone.Status_Refresh();
		}
		if (Journal.singletone.Statistic.activeSelf)
		{
			Journal.singletone.Statistic_Refresh();
		}
	}

	/// <summary>
	/// Does nothing when gold is disabled. It turns the current camera off while the panel covers
	/// the screen; Close_Monetization always turns it back on.
	/// </summary>
	public void Call_Monetization()
	{
		if (H_Core.ENABLED_GOLD)
		{
			UI_monetization.SetActive(true);
			H_camera.CurCamera.GetComponent<Camera>().enabled = false;
		}
	}

	public void Close_Monetization()
	{
		UI_monetization.SetActive(false);
		H_camera.CurCamera.GetComponent<Camera>().enabled = true;
	}

	public void RotaionCamera()
	{
		H_camera.CurCamera.Rot_By_MouseMove = true;
	}

	/// <summary>
	/// base.Awake runs first. The PC info bar is then destroyed so that only the mobile one that
	/// UI_InfoBar returns is left.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		UnityEngine.Object.Destroy(ui_InfoBar_PC.gameObject);
		SpeedUpAdTimer = UnityEngine.Object.Instantiate(adTimerPrefab);
		SpeedUpAdTimer.transform.SetParent(UI_fight_victory_speedUP.transform, false);
		bool piastrPurchasable = false;
		// The piastr button is enlarged to 1.5x, interactable and animated only in F2P or Premium
		// IAP mode; otherwise it is normal size, disabled and without its effect.
		piastrPurchasable = Purchaser.IAPMode == Purchaser.IAPModes.F2P || Purchaser.IAPMode == Purchaser.IAPModes.Premium;
		if (piastrPurchasable)
		{
			UI_PiastrMobileButton.transform.localScale = new Vector3(1.5f, 1.5f);
			UI_PiastrMobileButton.interactable = true;
			UI_PiastrMobileEffect.gameObject.SetActive(true);
		}
		else
		{
			UI_PiastrMobileButton.transform.localScale = Vector3.one;
			UI_PiastrMobileButton.interactable = false;
			UI_PiastrMobileEffect.gameObject.SetActive(false);
		}
		// Registers the singletons that other code and LateUpdate rely on.
		singletne = this;
		Monetiz_Bought.singletone = UI_monetization_bougth.GetComponent<Monetiz_Bought>();
		// These two panels are switched on at startup.
		UI_conf_team.SetActive(true);
		UI_trum_storage_market.SetActive(true);
		UIConfVisibleExtra = true;
	}

	/// <summary>
	/// On even counts it saves scale and position, centers the map and scales it 2.5x; on odd
	/// counts it restores them. For example, a scale of 1 becomes 2.5 and then 1 again.
	/// </summary>
	public void ZoomDlcMap()
	{
		if (dlc_map_zoom % 2 == 0)
		{
			dlc_map_scale = dlc_map.GetComponent<RectTransform>().localScale;
			dlc_map_pos = dlc_map.GetComponent<RectTransform>().localPosition;
			dlc_map.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
			dlc_map.GetComponent<RectTransform>().localScale = dlc_map_scale * 2.5f;
		}
		else
		{
			dlc_map.GetComponent<RectTransform>().localPosition = dlc_map_pos;
			dlc_map.GetComponent<RectTransform>().localScale = dlc_map_scale;
		}
		dlc_map_zoom++;
	}

	/// <summary>
	/// LateUpdate also forces this panel off every frame.
	/// </summary>
	private void Start()
	{
		UI_fight_CanonsRotation.SetActive(false);
	}

	/// <summary>
	/// With touch controls, lifting input 0 stops panning by the left mouse button or finger.
	/// </summary>
	private void Update()
	{
		if (SavesManager.Instance.Settings.touchControls && H_input.Up[0])
		{
			H_camera.CurCamera.Pan_By_LMB_or_Finger = false;
		}
	}

	/// <summary>
	/// Recomputes HUD visibility after all Update calls, so it sees this frame's state. Later
	/// writes override earlier ones for the same panel.
	/// </summary>
	private void LateUpdate()
	{
		SaveDataMobile save = SavesManager.Instance.Settings.tutorial;
		// The pause button is hidden while the equip, team or decor config screen or the back
		// button is shown.
		SetGameObjectActive(PauseBt, !UI_conf_equip.GetActive() && !UI_conf_team_mobile.GetActive() && !UI_conf_decor_mobile.GetActive() && !ConfigPanel.Singleton.BackBtn.activeSelf);
		SetGameObjectActive(UI_map, !ConfigPanel.Singleton.BackBtn.activeSelf && NewGlobalMap.MapShowed && !UI_monetization.activeSelf && !UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
		SetGameObjectActive(UI_base_MENU_HELP, !UI_monetization.activeSelf && !UI_Journal.activeSelf);
		// MapShowed == MapTargetShowed means the map is not part-way through opening or closing;
		// several buttons wait for that.
		SetGameObjectActive(UI_journBtn, !H_Network.TournamentMode && !UI_monetization.activeSelf && (((bool)NewControlling.EnemyInAGR == false && ColossusAttack.AttackCount <= 0) || NewGlobalMap.MapShowed) && (!UI_Journal.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && !UI_slot_predlog.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf) && ((H_blackScreen.singletone != null && !H_blackScreen.singletone.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !T_Core.MyShip.DEFEATED);
		SetGameObjectActive(UI_base_down, NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0 && !UI_Journal.activeSelf && !UI_faction_change_mobile.activeSelf);
		SetGameObjectActive(UI_town, !H_Network.TournamentSpectator && Events.InTown && !NewGlobalMap.MapShowed && !NewControlling.zoom);
		// An empty title hides its parent, which is how SetTopTitleOnMobile(string.Empty) hides
		// the title.
		SetGameObjectActive(UI_top_title_parent.gameObject, !string.IsNullOrEmpty(UI_top_title.text));
		SetGameObjectActive(UI_fraction_parent.gameObject, UI_town.activeSelf && UI_fight_controll.activeSelf && !string.IsNullOrEmpty(UI_fraction.text));
		Vector2 titlePosition;
		Vector2 fractionPosition;
		// When the fight controls are shown, the title and fraction sit lower, at -22 and -60,
		// instead of 0 and -37.
		if (UI_fight_controll.activeSelf)
		{
			titlePosition = new Vector2(0f, -22f);
			fractionPosition = new Vector2(0f, -60f);
		}
		else
		{
			UI_top_title_parent.anchoredPosition = new Vector2(0f, 1f);
			UI_fraction_parent.anchoredPosition = new Vector2(0f, -47f);
			titlePosition = new Vector2(0f, 0f);
			fractionPosition = new Vector2(0f, -37f);
		}
		UI_top_title_parent.anchoredPosition = titlePosition;
		UI_fraction_parent.anchoredPosition = fractionPosition;
		SetGameObjectActive(UI_SwitchToMap, !ConfigPanel.Singleton.BackBtn.activeSelf && !NewGlobalMap.MapShowed && !NewControlling.EnemyInAGR && ColossusAttack.AttackCount <= 0 && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && ((H_blackScreen.singletone != null && !H_blackScreen.singletone.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !UI_Journal.activeSelf);
		SetGameObjectActive(UI_Zoom, !ConfigPanel.Singleton.BackBtn.activeSelf && NewControlling.zoom && !NewGlobalMap.MapShowed && ((H_blackScreen.singletone != null && !H_blackScreen.singletone.gameObject.activeSelf) || H_blackScreen.ShowingPeek));
		// During the shooting tutorial the fight panel is shown only for steps from 1 up to but
		// not including 8. For example, 7.5 shows it and 8 hides it.
		if (TUT.TUT_enabled && TUT.newTUT && TUT.newTUT_visual2 && !save.TUT_shooting)
		{
			SetGameObjectActive(UI_fight, save.step >= 1f && save.step < 8f);
		}
		else
		{
			SetGameObjectActive(UI_fight, !H_Network.TournamentSpectator && (NewControlling.EnemyInAGR != null || ColossusAttack.AttackCount > 0) && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED);
			// Analytics gets the fight panel's state every frame outside that tutorial case.
			Analytics.singletone.CheckForGoingBattle(UI_fight.activeSelf);
		}
		// The violin comes first: the drink button reads the violin's state set just above, so
		// both are never shown together.
		SetGameObjectActive(NewControlling.singletone.MoraleViolin, !UI_fight.activeSelf && NewControlling.AllowPlayViolin);
		SetGameObjectActive(NewControlling.singletone.MoraleDrink, NewControlling.AllowDrinkRum && !UI_fight.activeSelf && !NewControlling.singletone.MoraleViolin.activeSelf);
		bool centralPanelShown = true;
		// In the tutorial, UI_conf also needs the central panel's parent active and at least one
		// of its seven links shown.
		if (TUT.TUT_enabled)
		{
			centralPanelShown = H_input.singletone.LinkCentralPanel[1].parent.gameObject.activeSelf && (H_input.singletone.LinkCentralPanel[0].gameObject.activeSelf || H_input.singletone.LinkCentralPanel[1].gameObject.activeSelf || H_input.singletone.LinkCentralPanel[2].gameObject.activeSelf || H_input.singletone.LinkCentralPanel[3].gameObject.activeSelf || H_input.singletone.LinkCentralPanel[4].gameObject.activeSelf || H_input.singletone.LinkCentralPanel[5].gameObject.activeSelf || H_input.singletone.LinkCentralPanel[6].gameObject.activeSelf);
		}
		SetGameObjectActive(UI_conf, UIConfVisibleExtra && centralPanelShown && !UI_monetization.activeSelf && !NewGlobalMap.MapShowed && !NewControlling.zoom && !UI_fight.activeSelf && !UI_slot_predlog.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf && !T_Core.MyShip.DEFEATED && ((H_blackScreen.singletone != null && !H_blackScreen.singletone.gameObject.activeSelf) || H_blackScreen.ShowingPeek) && !H_Network.TournamentSpectator && save.TUT_shooting);
		// Until the team tutorial is done, UI_conf is forced on in town, overriding the rule
		// above.
		if (!save.TUT_team_main && Events.InTown)
		{
			SetGameObjectActive(UI_conf, true);
		}
		if (TUT.TUT_enabled && TUT.newTUT && TUT.newTUT_visual2 && !save.TUT_shooting)
		{
			SetGameObjectActive(UI_fight_controll, save.step >= 1f && save.step < 8f);
		}
		else
		{
			SetGameObjectActive(UI_fight_controll, !H_Network.TournamentSpectator && T_Core.MyShip.UnderAbordage == null && !ConfigPanel.Singleton.BackBtn.activeSelf && !ConfigPanel.Singleton.BackBtnMobile.gameObject.activeSelf && !NewControlling.zoom && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf);
		}
		// If the fight controls disappear while a turn button is pressed, both touch flags are
		// cleared.
		if (!UI_fight_controll.activeSelf && ((bool)NewControlling.Pressed_Left || (bool)NewControlling.Pressed_Right))
		{
			NewControlling.singletone.setLeft_touch(false);
			NewControlling.singletone.setRight_touch(false);
		}
		SetGameObjectActive(UI_Compass, T_Core.MyShip.UnderAbordage == null && !ConfigPanel.Singleton.BackBtn.activeSelf && !ConfigPanel.Singleton.BackBtnMobile.gameObject.activeSelf && !NewControlling.zoom && !NewGlobalMap.MapShowed && !T_Core.MyShip.DEFEATED && !M_Event_ResultWin.singletone.MySelf.activeSelf && !UI_Journal.activeSelf);
		// Artefact buttons show when any of the four artefact slots is filled and both fight
		// panels are visible.
		bool showArtefactButtons = ConfigPanel.__ArtefTovarLink[0] != null || ConfigPanel.__ArtefTovarLink[1] != null || ConfigPanel.__ArtefTovarLink[2] != null || ConfigPanel.__ArtefTovarLink[3] != null;
		SetGameObjectActive(UI_fight_CanonsRotation, false);
		showArtefactButtons &= UI_fight.activeSelf && UI_fight_controll.activeSelf;
		SetGameObjectActive(UI_artefact_btns, showArtefactButtons);
		// The faction button is left alone during the tutorial.
		if (!TUT.TUT_enabled)
		{
			SetGameObjectActive(((Component)UI_fracBtnChange).gameObject, !UI_fight.activeSelf && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed && ((!ConfigPanel.Singleton.BackBtn.activeSelf && !UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf) || UI_RepairServ.activeInHierarchy));
		}
		SetGameObjectActive(UI_morale, false);
		SetGameObjectActive(ConfigPanel.Singleton.Info_ship, false);
		if (TUT.TUT_enabled && TUT.newTUT && TUT.newTUT_visual2 && !save.TUT_shooting)
		{
			SetGameObjectActive(UI_InfoBar, save.step >= 1f && save.step < 8f);
		}
		else
		{
			SetGameObjectActive(UI_InfoBar, !H_Network.TournamentSpectator && !ConfigPanel.Singleton.BackBtn.activeSelf && !UI_Journal.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf && ((H_blackScreen.singletone != null && !H_blackScreen.singletone.gameObject.activeSelf) || H_blackScreen.ShowingPeek) || UI_RepairServ.activeInHierarchy);
		}
		if (TUT.TUT_enabled)
		{
			TUT.singletone.ButtonHighlight.GetComponent<Image>().enabled = !UI_Zoom.activeSelf;
			TUT.singletone.ButtonHighlight.transform.GetChild(0).GetComponent<Image>().enabled = !UI_Zoom.activeSelf;
		}
		// The speed-up panel shows only outside explore mode, zoom, fight, town and network rooms,
		// with fight controls or the map up.
		bool f = (!Explore.ExploreMode && !NewControlling.zoom && !UI_fight.activeSelf && !Events.InTown && (UI_fight_controll.activeSelf || NewGlobalMap.MapShowed) && (!NewControlling.singletone.MoraleDrink.activeSelf && !ConfigPanel.Singleton.BackBtn.activeSelf) && !H_Network.InRoom) ? true : false;
		SetGameObjectActive(singletne.UI_fight_victory_speedUP, f);
		// When an enemy is in aggro or a colossus attacks, all open back-button windows are
		// closed. This is skipped while the result window, the journal tutorial or the shop dialog
		// is up.
		if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ConfigPanel.Singleton.AnyBackButtonsActive && ((bool)NewControlling.EnemyInAGR || ColossusAttack.AttackCount > 0) && !TUT.TUT_journal_enabled && !UI_ShopDialogNew.gameObject.activeSelf)
		{
			ConfigPanel.Singleton.Call_BACK_All();
		}
		SetGameObjectActive(NewControlling.singletone.BTTN_ZOOM, !H_Network.TournamentSpectator && T_Core.MyShip.UnderAbordage == null && NewControlling.singletone.ICON_ZOOM.sprite != null && !ConfigPanel.Singleton.BackBtn.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf && !M_Event_ResultWin.singletone.MySelf.activeSelf);
		// Applied last so that spectator mode overrides the rules above.
		if (H_Network.TournamentSpectator)
		{
			SetGameObjectActive(UI_base_down, true);
			SetGameObjectActive(UI_map, NewGlobalMap.MapShowed && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
			SetGameObjectActive(UI_SwitchToMap, !NewGlobalMap.MapShowed && NewGlobalMap.MapShowed == NewGlobalMap.MapTargetShowed);
			SetGameObjectActive(UI_Compass, !NewGlobalMap.MapShowed);
		}
		// This is the only place the skip button is touched, and it is only ever shown.
		if (H_Core.isTutorEnabled && !save.TUT_shooting)
		{
			skipTutBtn.SetActive(true);
		}
	}

	public void SetTopTitleOnMobile(string text)
	{
		UI_top_title.text = text;
	}

	/// <summary>
	/// Calls SetActive only when activeSelf differs from the wanted state.
	/// </summary>
	private void SetGameObjectActive(GameObject o, bool active)
	{
		if (active && !o.activeSelf)
		{
			o.SetActive(true);
		}
		else if (!active && o.activeSelf)
		{
			o.SetActive(false);
		}
	}

	/// <summary>
	/// Asks for confirmation; ConfirmSkipTutor receives the index of the pressed button.
	/// </summary>
	public void OnSkipTutorBtnClick()
	{
		H_Message.ShowMessage("ExitTutor", "yes", "no", ConfirmSkipTutor);
	}

	private void ConfirmSkipTutor(int button)
	{
		// Index 0 is the first option. It ends the tutorial, unlocks team and rotation, marks the
		// saved tutorial as completed and reloads through STRICT_LOAD. Off the map it also gives
		// camera control back.
		if (button == 0)
		{
			Analytics.singletone.EventSkipTutor();
			tutorWasSkiped = true;
			H_Core.isTutorEnabled = false;
			TUT.Lock_RMB_rot = false;
			TUT.TUT_team_enabled = true;
			SavesManager.Instance.Settings.tutorial.Completed = true;
			TUT.singletone.enabled = false;
			TUT.proc = -1;
			H_Core.STRICT_LOAD(false, true, false);
			if (!NewGlobalMap.MapShowed)
			{
				H_camera.CurCamera.LockCameraControl = false;
				H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
				H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
			}
		}
	}

	/// <summary>
	/// Flips the HUD and all notifications to the same state. While the HUD is inactive its
	/// LateUpdate does not run, so panel rules stay frozen until it is shown again. Outside explore
	/// and boarding, each telegraph object is told the new state through SendMessage.
	/// </summary>
	public static void ToggleUiDisplay()
	{
		bool show = !singletne.gameObject.activeSelf;
		singletne.gameObject.SetActive(show);
		for (int i = 0; i < H_Notify.singletone.Notify.Length; i++)
		{
			H_Notify.singletone.Notify[i].gameObject.SetActive(show);
		}
		if (!Explore.ExploreMode && !Explore.AbordageMode)
		{
			GameObject[] telegraphs = GameObject.FindGameObjectsWithTag("Telegraph");
			foreach (GameObject telegraph in telegraphs)
			{
				telegraph.SendMessage("AllowShow", show);
			}
		}
	}
}
