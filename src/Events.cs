using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Scene component whose instance is published through Singletone. Many fields below are public
/// statics, so any script can read or change them between the calls made here.
/// </summary>
public class Events : MonoBehaviour
{
	/// <summary>
	/// Compared with H_Core.MainGameplayTime. While gameplay time is below this value, generated
	/// enemy ShipParams go through DecreaseShipParams before they are spawned or auto-resolved, so
	/// early fights use stats cut to 70 percent.
	/// </summary>
	private const float mobileDecreaseParamsTime = 1800f;

	//Визуальные кораблики и элементы 
	public Color skipEnem1;
	public Color skipEnem2;
	public Color skipEnem3;

	public Color skipAllay1;
	public Color skipAllay2;
	public Color skipAllay3;

	//Сохраняемые и Статические вещи
	public static float WaterChanger = 1f;
	/// <summary>
	/// Chase state. It is 0 when idle, set to 1 when childDeleg spawns a fight, and moved to 2 by
	/// the half-second check in Update once an enemy is in aggro range. State 2 is resolved when no
	/// aggro enemy remains, then reset to 0; a defeated player ship also forces 0.
	/// </summary>
	public static int RequestEscape = 0;
	/// <summary>
	/// HighWATER is the applied sea state and TargHightWATER the wanted one, read each passed hour
	/// from NewGlobalMap.waterIndex. SetWeather flips HighWATER only after WaterChanger, the wave
	/// multiplier, has eased down to exactly 0.05, so the sea mesh changes while the waves are
	/// lowest.
	/// </summary>
	public static bool HighWATER = false;
	public static bool TargHightWATER = false;

	/// <summary>
	/// Number of fight bars counted as present. Adding a bar sets it to the shown count plus one,
	/// each bar that finishes hiding lowers it without going below 0, and both bar buttons reset it
	/// to 0. While it is non-zero on the map, the dark overlay fades in.
	/// </summary>
	public static int FightBAR_cnt = 0;

	public Image FightBAR_shadow;
	/// <summary>
	/// Alpha of the black overlay behind the bars. Update eases it toward 0.7 while bars are
	/// counted and toward 0 otherwise, and deactivates the overlay once it reaches exactly 0.
	/// </summary>
	public static float FightBAR_shadowAlpha;
	/// <summary>
	/// Per-bar parallel arrays. Update and the bar setup index them 0 to 2 directly, so each one
	/// must hold at least three entries in the same slot order.
	/// </summary>
	public GameObject[] FightBAR;
	public RectTransform[] FightBAR_rect;
	public Image[] FightBAR_skip1;
	/// <summary>
	/// FightBAR_skipValue drives the fill: the three fill images flow toward 0.14 + value × 0.7, so
	/// a value of 1 gives 0.84 and 0 gives 0.14. FightBAR_skipSpeed is set to 1 divided by the
	/// step's param_int[1], or to 0 when that parameter is not positive.
	/// </summary>
	public float[] FightBAR_skipSpeed;
	public float[] FightBAR_skipValue;
	public Image[] FightBAR_skip2;
	public Image[] FightBAR_skip3;
	public GameObject[] FightBAR_auto;
	public Image[] FightBAR_f1;
	public Text[] FightBAR_title;
	public Image[] FightBAR_f2;
	public Image[] FightBAR_icon;
	/// <summary>
	/// Event that filled each bar slot. The fight command checks it so that an event which already
	/// owns a shown bar does not get a second one.
	/// </summary>
	public NewEvent[] FightBar_event { get; private set; }
	/// <summary>
	/// Event whose manual fight is running. When the chase ends, the escape resolution in Update
	/// sets Answer_FORVARD on this event so its WAIT step is passed, then clears the field.
	/// </summary>
	public static NewEvent FightBarEventCurrent;

	/// <summary>
	/// Button actions per bar. FightBAR_Delegate runs the manual fight through the map time control
	/// and FightBAR_DelegateAuto resolves it at once; both are replaced each time a free slot is
	/// filled.
	/// </summary>
	public H_Core.H_delegate[] FightBAR_Delegate = new H_Core.H_delegate[3];
	public H_Core.H_delegate[] FightBAR_DelegateAuto = new H_Core.H_delegate[3];

	/// <summary>
	/// Manual fight button for bar index. Every bar is made non-interactive, loses its auto button
	/// and is sent to the hidden height of -145 before the stored delegate runs, so one click
	/// commits to one fight and the other offers slide away.
	/// </summary>
	public void FightBarAct(int index)
	{
		if (ConfigPanel.Singleton.BackBtn.activeSelf)
		{
			ConfigPanel.Singleton.Call_BACK();
		}
		FightBAR_icon[0].GetComponent<Button>().interactable = false;
		FightBAR_auto[0].SetActive(false);
		FightBAR_appearTARG[0] = -145f;
		FightBAR_icon[1].GetComponent<Button>().interactable = false;
		FightBAR_auto[1].SetActive(false);
		FightBAR_appearTARG[1] = -145f;
		FightBAR_icon[2].GetComponent<Button>().interactable = false;
		FightBAR_auto[2].SetActive(false);
		FightBAR_appearTARG[2] = -145f;
		FightBAR_cnt = 0;
		if (Singletone.FightBAR_Delegate[index] != null)
		{
			Singletone.FightBAR_Delegate[index]();
		}
	}

	/// <summary>
	/// Auto-resolve button. While the player ship has the reload debuff, only an alert flash is
	/// raised and the bars stay as they are. Otherwise all bars close as in FightBarAct and the
	/// stored auto delegate is called.
	/// </summary>
	public void FightBarActAuto(int index)
	{
		if (T_Core.MyShip.debuf_C_reload)
		{
			InfoBarMobile.Instance.AlertAF = 0.1f;
		}
		else
		{
			FightBAR_icon[0].GetComponent<Button>().interactable = false;
			FightBAR_auto[0].SetActive(false);
			FightBAR_appearTARG[0] = -145f;
			FightBAR_icon[1].GetComponent<Button>().interactable = false;
			FightBAR_auto[1].SetActive(false);
			FightBAR_appearTARG[1] = -145f;
			FightBAR_icon[2].GetComponent<Button>().interactable = false;
			FightBAR_auto[2].SetActive(false);
			FightBAR_appearTARG[2] = -145f;
			FightBAR_cnt = 0;
			Singletone.FightBAR_DelegateAuto[index]();
		}
	}



	/// <summary>
	/// Animated bar position. Appear is the vertical offset (-145 hidden, 50 shown) and slide is
	/// the horizontal offset (0, ±103 or ±206). Update eases each CURR value toward its TARG and
	/// writes both into the bar's anchoredPosition.
	/// </summary>
	public float[] FightBAR_appearCURR;
	public float[] FightBAR_appearTARG;
	public float[] FightBAR_slide_CURR;
	public float[] FightBAR_slide_TARG;
	/// <summary>
	/// Queue of ships to spawn later, written by childDeleg when a fight starts away from the
	/// global map. init_count is the index of the last filled slot and starts at -1; every init_*
	/// array is indexed by it in step.
	/// </summary>
	public bool[] init_as_quest; public static int init_count = -1;
	public bool[] init_as_questChangeTeam;
	public int[] init_frac;
	public float[] init_angle;
	public Vector2[] init_coord;
	/// <summary>
	/// init_param and init_loot are created with 12 entries, while the other init_* arrays come
	/// from the inspector. The queueing code bounds init_count only against init_as_quest.Length.
	/// </summary>
	public ShipParams[] init_param = new ShipParams[12];
	public int[] init_initial_frac;
	public Loot[] init_loot = new Loot[12];

	//статические вещи
	public static float LockFightInOpenWorld;
	//статические вещи
	public static float EnemyAgressiveArea_SQR = 120f;
	//параметры фортов
	public static int FortRespounMinDays = 15;
	public static int FortRespounMaxDays = 20;
	//таверна
	public static float InTown_serv_OFFER = 1f;
	public static int InTown_SAVEINDEX = -1;
	public static int InTownFortFraction = -1;

	/// <summary>
	/// ShowText_EXE is the step index of ShowText_Event, the event that owns the open text or
	/// choice window. It starts at -1, and OnMultiChoiceBtn resets it to 0 when the window closes.
	/// </summary>
	public static int ShowText_EXE = -1;
	public static int Town_EXE = -1;
	//таверна

	private bool refreshIcons;


	/// <summary>
	/// True while a multi-phase sea fight started by command 360 is running. Off the map, Update
	/// then calls mtsfChecker each frame; with the map shown it calls mtsfCheckForComlite, which
	/// completes the fight or abandons it.
	/// </summary>
	private bool mtsfStarted;

	public static bool State_Have_EnterEvent_Highlight;

	/// <summary>
	/// Colour tables indexed by hour 0 to 23. SetWeather blends the entry for the previous hour
	/// with the entry for the current hour, weighted by the fraction of the hour that has passed.
	/// </summary>
	public Color[]
		HoursColor_Light,
		HoursColor_HAZE,
		HoursColor_Fog,
		HoursColor_Shadow;
	public SpriteRenderer Haze1;
	public static float wasStarsAlpha = -0.1f;


	/// <summary>
	/// Maps each event ID to its position in NewEventsList; ResetEvents rebuilds it each time the
	/// asset is loaded.
	/// </summary>
	private readonly Dictionary<string, int> eventIndexes = new Dictionary<string, int>();
	private EventsScriptableObject eventsScrObj;
	public static Events Singletone;
	/// <summary>
	/// Either the event bound to the running multi-phase fight, or the event whose ships were last
	/// queued in the init_* arrays. clearMTSF and the map spawn path set it back to null.
	/// </summary>
	public NewEvent initEventThis { get; private set; }
	public Sprite[] EventsIcons;

	public static bool InTown;
	public static bool InTown_serv_repair;
	public static bool InTown_serv_reconfig;
	public static bool InTown_serv_storage;
	public static bool InTown_serv_market;
	public static bool InTown_serv_tabern;
	public static bool InFortBatllt;
	public static Tovar[] InTown_sale_list;

	public static NewEvent ShowText_Event;
	public static NewEvent Town_Event;

	/// <summary>
	/// All event steps and their state live in the loaded EventsScriptableObject, so this list is
	/// only valid after ResetEvents has loaded the asset.
	/// </summary>
	public List<NewEvent> NewEventsList
	{
		get { return eventsScrObj.Events; }
	}


	/// <summary>
	/// Half-second timer for the enemy check in Update. It is reset to exactly 0 once it passes
	/// 0.5, and the check runs only on that frame, so about twice a second.
	/// </summary>
	private static float Freq_halfsec = 0;
	/// <summary>
	/// Limits each NEW_DisablingEnablingEventsPoint pass to one fight setup. It is cleared at the
	/// start of the pass and set when a fight command builds its delegates.
	/// </summary>
	private bool DoneOneFightPerCheck;


	//квестовый журнал
	public GameObject NewTask_main_btn;
	public GameObject NewTask_journ_btn;


	public Material StarsMtrl;
	public Transform StarsTransfor;

	//погодные штуки
	public static bool RAIN;
	public static bool WIND;
	/// <summary>
	/// Chances in percent, compared in GetWeatherByDay against a roll from 1 to 100. Awake uses the
	/// Init values. Each passed hour uses the HourPass values, and the Net rain chance replaces the
	/// plain one while the map is hidden.
	/// </summary>
	private const float RainInitChance = 80f;
	private const float RainHourPassChance = 50f;
	private const float RainHourPassNetChance = 60f;
	private const float WindInitChance = 60f;
	private const float WindHourPassChance = 60f;
	/// <summary>
	/// Multiplier for every weather chance during map hours 9 to 18. For example, rain at 80
	/// percent becomes 40 percent by day.
	/// </summary>
	private const float WeatherChancesDayCoef = 0.5f;

	public static float RainPower = 0f;	//от 0 до 1
	public static float WindPower = 0f;	//от 0 до 1

	public Transform SkyBoxTranform;


	/// <summary>
	/// Current and target fog density. SetWeather eases FogPower toward FogPowerTarg, or toward 70
	/// percent of it at water quality 3, and writes the result to RenderSettings.fogDensity.
	/// </summary>
	public static float FogPower = 0.04f;
	public static float FogPowerTarg = 0.04f;

	/// <summary>
	/// Seconds left until the next lightning flash while it rains. After each flash it is reset to
	/// 2, 3 or 4.
	/// </summary>
	static float Flash = 4;

	/// <summary>
	/// Shown skybox index and the one wanted after rain starts. SwitchSkyProc rises to 1 before the
	/// material is swapped and falls back to 0 afterwards; it also serves as the alpha of the sky
	/// tint.
	/// </summary>
	private static int CurrentSkyBox = 0;
	public static int TargetSkyBox = 0;
	private static float SwitchSkyProc;

	public SpriteRenderer Sun;
	public SpriteRenderer Moon;
	public SpriteRenderer MoonHalf;
	
	/// <summary>
	/// Spawns paramInt[0] ships for the task in one frame, then moves straight on to the task's
	/// nextStep, so this task never waits.
	/// </summary>
	private void mtsbSpounEnemy(WaterFightTasks task)
	{
		for (int i = 0; i < task.paramInt[0]; i++)
		{
			SpounShipForTask(task);
		}
		mtsbNextStep();
	}

	/// <summary>
	/// Places one task ship along the direction of the global map marker. Monsters are probed at
	/// radius 5 + far instead of 20 + far and are built from fixed prefabs instead of
	/// InitShipAsPlayer. Both paths link the spawned ship to initEventThis.
	/// </summary>
	private void SpounShipForTask(WaterFightTasks task)
	{
		float posx = T_Core.MyShip.transform.position.x;
		float posz = T_Core.MyShip.transform.position.z;
		float spoun_angle;

		float rotate = T_Core.MyShip.Ship_RotationCurr360 + 180f;
		// The direction is the negative z rotation of the map marker plus 90 degrees, in the
		// degree convention of H_math.GRADsin and GRADcos.
		rotate = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90f;

		// Only these seven IDs are treated as monsters.
		bool is_monster = task.shipParams.ID == "SYS_kraken";
		is_monster = is_monster || task.shipParams.ID == "SYS_crab";
		is_monster = is_monster || task.shipParams.ID == "SYS_unicorn";
		is_monster = is_monster || task.shipParams.ID == "SYS_kraken_qween";
		is_monster = is_monster || task.shipParams.ID == "SYS_crab_small";
		is_monster = is_monster || task.shipParams.ID == "SYS_kraken_small";
		is_monster = is_monster || task.shipParams.ID == "SYS_kraken_child";

		// Extra distance added to both the probe radius and the spawn radius.
		float far = 3;
		float randomDistanceFromSpawn = UnityEngine.Random.Range(10, 90);
		float randomSwapp = UnityEngine.Random.Range(-30, 70);

		int kk = 0;
		// Probes three points 8 degrees apart at the probe radius. If any downward raycast hits,
		// the direction turns 65 degrees and is tried again; after 21 probes the last direction is
		// used even if it is still blocked.
		while (true)
		{
			kk++;
			float a = 8;
			float bb = 20;
			if (is_monster)
			{
				bb = 5;
			}
			spoun_angle = rotate - a;
			Vector3 SpounPnt1 = new Vector3(posx + H_math.GRADsin(spoun_angle) * (bb + far), 10f, posz + H_math.GRADcos(spoun_angle) * (bb + far));
			spoun_angle = rotate;
			Vector3 SpounPnt2 = new Vector3(posx + H_math.GRADsin(spoun_angle) * (bb + far), 10f, posz + H_math.GRADcos(spoun_angle) * (bb + far));
			spoun_angle = rotate + a;
			Vector3 SpounPnt3 = new Vector3(posx + H_math.GRADsin(spoun_angle) * (bb + far), 10f, posz + H_math.GRADcos(spoun_angle) * (bb + far));

			// A hit means some collider lies within 12 units below a probe held at height 10.
			if (Physics.Raycast(SpounPnt2, Vector3.down, 12f) || Physics.Raycast(SpounPnt1, Vector3.down, 12f) || Physics.Raycast(SpounPnt3, Vector3.down, 12f))
			{
				rotate += 65;
			}
			else
			{
				break;
			}

			if (kk > 20)
			{
				break;
			}
		}

		// A side offset is added to the base fraction: +200 when paramBool[0] is set, otherwise
		// +100. The event fight code uses the same offsets to mark its two sides.
		int fraction = task.shipParams.Fraction;
		if (task.paramBool[0])//врул
		{
			fraction += 200;
		}
		else
		{
			fraction += 100;
		}

		if (!is_monster)
		{
			// Non-monster ships spawn 23 units out (20 + far) and face 20 degrees off the spawn
			// direction.
			float px = posx + H_math.GRADsin(rotate) * (20 + far);
			float py = T_Core.MyShip.transform.position.y;
			float pz = posz + H_math.GRADcos(rotate) * (20 + far);

			T_Core.MySelf.InitShipAsPlayer(task.shipParams, 0, fraction, px, pz, rotate + 20f, false, true, 0.7f, initEventThis.HAVE_QWEST || initEventThis.IS_LEGEND, false, fraction);
		}
		else
		{
			// Picks prefab index and scale by monster ID. The kraken variants share prefab 88 and
			// differ only in scale.
			int ShipIndex = 0;

			Vector3 Scale = new Vector3(1f, 1f, 1f);
			switch (task.shipParams.ID)
			{
				case "SYS_kraken":
					ShipIndex = 88;
					break;

				case "SYS_kraken_child":
					ShipIndex = 88;
					Scale = new Vector3(0.72f, 0.72f, 0.72f);
					break;
				case "SYS_kraken_small":
					ShipIndex = 88;
					Scale = new Vector3(0.82f, 0.82f, 0.82f);
					break;
				case "SYS_kraken_qween":
					ShipIndex = 88;
					Scale = new Vector3(1.16f, 1.16f, 1.16f);
					break;
				case "SYS_crab":
					ShipIndex = 55;
					break;
				case "SYS_crab_small":
					ShipIndex = 55;
					Scale = new Vector3(0.82f, 0.82f, 0.82f);
					break;
				case "SYS_unicorn":
					ShipIndex = 87;
					break;
			}
			spoun_angle = rotate;
			// Monsters spawn 8 units out (5 + far), at the player's height and with identity
			// rotation.
			float px = posx + H_math.GRADsin(spoun_angle) * (5 + far);
			float py = T_Core.MyShip.transform.position.y;
			float pz = posz + H_math.GRADcos(spoun_angle) * (5 + far);
			GameObject SHIP;
			float wasHour = SavesManager.Profile.map.time;

			SHIP = (GameObject)Object.Instantiate(Location_Load.singletone.List.prefabs[ShipIndex], new Vector3(px, py, pz), Quaternion.identity);
			SHIP.GetComponent<Ship>().Sys_config = task.shipParams.ID;
			SHIP.GetComponent<Ship>().InitedFromHere = initEventThis;
			SHIP.transform.localScale = Scale;
		}

		// The ship most recently created through T_Core is also linked to the event.
		T_Core.LastSpounedShip.InitedFromHere = initEventThis;
	}

	/// <summary>
	/// Advances once FindNearesShip reports no enemy within 400 units; until then the task is
	/// checked again every frame.
	/// </summary>
	private void mtsbWaitForDestroingEnemies(WaterFightTasks task)
	{
		T_Core.MyShip.FindNearesShip(true, 400f, false, true);
		if (T_Core.MyShip.NearestEnemyShip == null)
		{
			mtsbNextStep();
		}
	}

	/// <summary>
	/// Counts down a working copy of paramFloat[0] kept in a second slot, so the configured time
	/// stays as it is. For example, [3] becomes [3, 3]; the second value loses deltaTime each
	/// frame, and once it drops below 0 the copy is removed and the next step starts.
	/// </summary>
	private void mtsbWaitTime(WaterFightTasks task)
	{
		if (task.paramFloat.Count == 1)
		{
			task.paramFloat.Add(task.paramFloat[0]);
		}
		task.paramFloat[1] -= Time.deltaTime;
		if (task.paramFloat[1] < 0)
		{
			task.paramFloat.Remove(task.paramFloat[1]);
			mtsbNextStep();
		}
	}

	/// <summary>
	/// Opens the message only while none is open. The OK callback advances the step, so the task
	/// holds until the player accepts.
	/// </summary>
	private void mtsbShowMessage(WaterFightTasks task)
	{
		if (!H_Message.singletone.IsOpened())
		{
			H_Message.ShowMessage(task.paramString[0], "ok", OnAcceptBtnMessageClick, null);
		}
	}

	/// <summary>
	/// Takes the first option whose conditions all hold. It stores the option's nextQuest when one
	/// is named and jumps to its nextStep. If no option passes, the task stays in place and is
	/// checked again next frame.
	/// </summary>
	private void mtsbBranshing(WaterFightTasks task)
	{
		foreach (WaterFightOption option in task.options)
		{
			bool conditionGood = true;
			Dictionary<WaterFightCondiotonType, int> statistics = initEventThis.SCR[initEventThis.EXE].waterMultiPhase.statistics;
			foreach (WaterFightCondition condition in option.conditions)
			{
				switch (condition.conditionType)
				{
					case WaterFightCondiotonType.None:
						break;
					case WaterFightCondiotonType.ShipsDestroid:
						conditionGood &= statistics[condition.conditionType] >= condition.value;
						break;
					case WaterFightCondiotonType.ShotsMade:


						// With value 0, ShotsMade requires that no shot was made; any other value
						// only requires at least one shot.
						if (condition.value == 0)
						{
							conditionGood &= statistics[condition.conditionType] == 0;
						}
						else
						{
							conditionGood &= statistics[condition.conditionType] > 0;
						}


						break;
					case WaterFightCondiotonType.WaitForSec:
						// WaitForSec adds whole milliseconds from deltaTime on each frame this
						// condition is reached. At 60 frames per second each frame adds 16, so a
						// value of 5 needs 313 frames, about 5.2 seconds.
						statistics[condition.conditionType] += (int)(Time.deltaTime * 1000f);
						conditionGood &= statistics[condition.conditionType] >= condition.value * 1000;
						break;
				}
				// Skips the remaining conditions once one fails, so a later WaitForSec counter
				// only grows while every condition before it holds.
				if (!conditionGood) break;
			}
			if (conditionGood)
			{
				if (option.nextQuest != string.Empty)
				{
					initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest = option.nextQuest;
				}
				mtsbNextStep(option.nextStep);
				break;
			}
		}
	}

	/// <summary>
	/// Ends the running multi-phase fight. It completes the fight when the current task is End and
	/// otherwise resets it and clears the field. Update also calls this when the global map opens
	/// mid-fight, so going to the map abandons an unfinished fight.
	/// </summary>
	private void mtsfCheckForComlite()
	{
		if (initEventThis == null) return;
		WaterFightTasks task = initEventThis.SCR[initEventThis.EXE].waterMultiPhase.tasks[initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber];
		if (task.type == WaterFightTasksType.End)
		{
			mtsfCompleteMTSF();
		}
		else
		{
			clearMTSF();
		}
		mtsfStarted = false;
	}

	/// <summary>
	/// Resets the phase to step 0 with empty statistics and no nextQuest, drops initEventThis, and
	/// destroys every non-player ship.
	/// </summary>
	private void clearMTSF()
	{
		initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = 0;
		initEventThis.SCR[initEventThis.EXE].waterMultiPhase.statistics.Clear();
		initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest = string.Empty;
		initEventThis = null;
		mtsbClearField();
	}

	/// <summary>
	/// Enables the chosen follow-up quest, resets the phase, hides the step's visual and moves the
	/// event one step on. initEventThis is kept in tempEvent first, because clearMTSF sets it to
	/// null.
	/// </summary>
	private void mtsfCompleteMTSF()
	{
		if (initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest != string.Empty)
		{
			Singletone.EnableQuest(initEventThis.SCR[initEventThis.EXE].waterMultiPhase.nextQuest);
		}
		NewEvent tempEvent = initEventThis;
		clearMTSF();
		tempEvent.SCR[tempEvent.EXE].visualComponent.SetActive(false);
		tempEvent.EXE++;
		tempEvent.debug_EXE++;
	}

	/// <summary>
	/// Destroys every active object tagged Ship whose Ship component is not flagged is_Me.
	/// </summary>
	private void mtsbClearField()
	{
		var ships = GameObject.FindGameObjectsWithTag("Ship");
		foreach (var ship in ships)
		{
			if (ship.GetComponent<Ship>().is_Me) continue;
			Destroy(ship);
		}
	}

	/// <summary>
	/// Runs the current task of the active phase once per frame off the map; each handler decides
	/// when to call mtsbNextStep.
	/// </summary>
	private void mtsfChecker()
	{
		if (initEventThis == null) return;
		WaterFightTasks task = initEventThis.SCR[initEventThis.EXE].waterMultiPhase.tasks[initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber];
		switch (task.type)
		{
			case WaterFightTasksType.ShowMessage:
				mtsbShowMessage(task);
				break;
			case WaterFightTasksType.WaitTime:
				mtsbWaitTime(task);
				break;
			case WaterFightTasksType.WaitForDestroingEnemies:
				mtsbWaitForDestroingEnemies(task);
				break;
			case WaterFightTasksType.SpounEnemy:
				mtsbSpounEnemy(task);
				break;
			case WaterFightTasksType.Branching:
				mtsbBranshing(task);
				break;
			case WaterFightTasksType.ClearField:
				mtsbClearField();
				mtsbNextStep();
				break;
			case WaterFightTasksType.End:
				mtsfCheckForComlite();
				break;
		}
	}

	/// <summary>
	/// Jumps the phase to an explicit task index.
	/// </summary>
	private void mtsbNextStep(int step)
	{
		initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = step;
	}

	/// <summary>
	/// Follows the current task's own nextStep.
	/// </summary>
	private void mtsbNextStep()
	{
		mtsbNextStep(initEventThis.SCR[initEventThis.EXE].waterMultiPhase.tasks[initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber].nextStep);
	}

	private void OnAcceptBtnMessageClick()
	{
		mtsbNextStep();
	}

	/// <summary>
	/// Publishes the instance and rolls the first rain and wind with the init chances. The bar
	/// event array is created here because its setter is private.
	/// </summary>
	private void Awake()
	{
		Singletone = this;
		RAIN = GetWeatherByDay(RainInitChance);
		WIND = GetWeatherByDay(WindInitChance);
		FightBar_event = new NewEvent[3];
	}


	/// <summary>
	/// Returns the list position of an event ID, or -1 when the ID is unknown; it depends on the
	/// table that ResetEvents builds.
	/// </summary>
	public int GetEventIndex(string id)
	{
		if (eventIndexes.ContainsKey(id))
		{
			return eventIndexes[id];
		}
		return -1;
	}


	/// <summary>
	/// Shows both new-task buttons when at least one enabled event has NewQwestInJournal set, and
	/// hides them otherwise.
	/// </summary>
	public void CheckNewJournalMessage()
	{
		Singletone.NewTask_journ_btn.SetActive(false);
		Singletone.NewTask_main_btn.SetActive(false);

		foreach (NewEvent eve in NewEventsList)
		{
			if (eve.ENABLE.Get() == 1 && eve.NewQwestInJournal)
			{
				Singletone.NewTask_journ_btn.SetActive(true);
				Singletone.NewTask_main_btn.SetActive(true);
				break;
			}
		}
	}


	/// <summary>
	/// The events have to be loaded before the journal check and the weather update read them.
	/// </summary>
	private void Start()
	{
		ResetEvents();
		CheckNewJournalMessage();
		SetWeather(false);
	}


	/// <summary>
	/// On the global map, Update animates the fight bars and closes any running multi-phase fight.
	/// Off the map, it lets the fight lock decay, hides the bars and steps the multi-phase fight.
	/// In main gameplay it also turns the sky and runs the twice-a-second enemy and escape check.
	/// </summary>
	void Update()
	{
		if (NewGlobalMap.MapShowed)
		{
			if (mtsfStarted)
			{
				mtsfCheckForComlite();
			}

			// With quests still locked, the events pass is rerun without fights and the map icons
			// are refreshed.
			if (!refreshIcons)
			{
				if (!Purchaser.Instance.IsQuestsUnlocked())
				{
					NEW_DisablingEnablingEventsPoint(null, false);
					Refresh_small_icons();
				}

				refreshIcons = true;
			}

			// Darkens the screen behind the bars while any are counted; the overlay fades out
			// further below once no bar is near its shown height.
			if (FightBAR_cnt != 0)
			{
				H_math.Fade(ref FightBAR_shadowAlpha, 0.7f, 0.5f, false);
				FightBAR_shadow.color = Color.black * FightBAR_shadowAlpha;
				if (!FightBAR_shadow.gameObject.activeSelf)
				{
					FightBAR_shadow.gameObject.SetActive(true);
				}
			}


			for (int kk = 0; kk < 3; kk++)
			{
				if (FightBAR[kk].activeSelf)
				{
					// The three fill images of each shown bar move together toward 0.14 +
					// skipValue × 0.7, starting from the second image's current fill.
					float chv = FightBAR_skip2[kk].fillAmount;
					H_math.Flow(ref chv, 0.14f + FightBAR_skipValue[kk] * 0.7f, 3, 4, false);
					FightBAR_skip1[kk].fillAmount = chv;
					FightBAR_skip2[kk].fillAmount = chv;
					FightBAR_skip3[kk].fillAmount = chv;
					bool slideChanged = false;
					// Vertical ease toward the target; Fade and then Flow are applied on each
					// frame.
					if (FightBAR_appearCURR[kk] != FightBAR_appearTARG[kk])
					{
						slideChanged = true;
						H_math.Fade(ref FightBAR_appearCURR[kk], FightBAR_appearTARG[kk], 4f, false);
						H_math.Flow(ref FightBAR_appearCURR[kk], FightBAR_appearTARG[kk], 1, 2, false);
						if (FightBAR_appearTARG[kk] < 0)
						{
							// A bar sent to -145 counts as gone once it is below -143. The count
							// drops, the bar is deactivated and the remaining bars are re-centred.
							if (FightBAR_appearCURR[kk] < -143f)
							{
								//закончили полностью
								FightBAR_cnt--;
								if (FightBAR_cnt < 0)
								{
									FightBAR_cnt = 0;
								}
								FightBAR[kk].SetActive(false);

								// has_L and has_R record whether any shown bar targets the left
								// side (at or below -50) or the right side (at or above 50).
								bool has_L = false;
								for (int jj = 0; jj < 3; jj++)
								{
									if (Singletone.FightBAR[jj].activeSelf)
									{
										if (Singletone.FightBAR_slide_TARG[jj] <= -50f)
										{
											has_L = true;
											break;
										}
									}
								}

								bool has_R = false;
								for (int jj = 0; jj < 3; jj++)
								{
									if (Singletone.FightBAR[jj].activeSelf)
									{
										if (Singletone.FightBAR_slide_TARG[jj] >= 50f)
										{
											has_R = true;
											break;
										}
									}
								}

								// Shown bars on the left move right by 103 and those on the right
								// move left by 103; centre bars move toward the side that still
								// has a bar. For example, with bars at -206, 0 and 206 and the
								// right one hidden, -206 becomes -103 and 0 becomes 103, which is
								// the two-bar layout.
								for (int jj = 0; jj < 3; jj++)
								{
									if (Singletone.FightBAR[jj].activeSelf && Singletone.FightBAR_slide_TARG[jj] <= -50f)
									{
										Singletone.FightBAR_slide_TARG[jj] += 103;
									}
									else if (Singletone.FightBAR[jj].activeSelf && Singletone.FightBAR_slide_TARG[jj] >= 50f)
									{
										Singletone.FightBAR_slide_TARG[jj] -= 103;
									}
									else if (has_L)
									{
										Singletone.FightBAR_slide_TARG[jj] += 103;
									}
									else if (has_R)
									{
										Singletone.FightBAR_slide_TARG[jj] -= 103;
									}
								}
							}
						}
					}
					// Horizontal ease toward the slide target that was set when bars were added or
					// removed.
					if (FightBAR_slide_CURR[kk] != FightBAR_slide_TARG[kk])
					{
						slideChanged = true;
						H_math.Fade(ref FightBAR_slide_CURR[kk], FightBAR_slide_TARG[kk], 4f, false);
						H_math.Flow(ref FightBAR_slide_CURR[kk], FightBAR_slide_TARG[kk], 1, 2, false);
					}
					// The rect is written only on frames where one of the two offsets moved.
					if (slideChanged)
					{
						FightBAR_rect[kk].anchoredPosition = new Vector2(FightBAR_slide_CURR[kk], FightBAR_appearCURR[kk]);
					}
				}
			}
		}
		else
		{
			// LockFightInOpenWorld decays only while both the fight UI and the boarding result are
			// closed, and fights stay blocked off the map until it falls below 0.1.
			if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && !NewControlling.singletone.BoardingResult.activeSelf)
			{
				H_math.Fade(ref LockFightInOpenWorld, 0f, 1f, false);
			}

			// Fight bars belong to the global map, so all of them are deactivated as soon as the
			// map is hidden.
			if (FightBAR[0].activeSelf || FightBAR[1].activeSelf || FightBAR[2].activeSelf)
			{
				for (int kk = 0; kk < FightBAR.Length; kk++)
				{
					FightBAR[kk].SetActive(false);
				}
			}

			if (mtsfStarted)
			{
				mtsfChecker();
			}
		}

		// The overlay fades out when no bar is counted, when the map is hidden, or when all three
		// bars sit below 40 (still rising or leaving). The && terms bind before the || terms.
		if (FightBAR_cnt == 0 || !NewGlobalMap.MapShowed || FightBAR_appearCURR[0] < 40 && FightBAR_appearCURR[1] < 40 && FightBAR_appearCURR[2] < 40)
		{
			if (FightBAR_shadow.gameObject.activeSelf)
			{
				H_math.Fade(ref FightBAR_shadowAlpha, 0f, 0.6f, false);
				FightBAR_shadow.color = Color.black * FightBAR_shadowAlpha;
				if (FightBAR_shadowAlpha == 0f)
				{
					FightBAR_shadow.gameObject.SetActive(false);
				}
			}
		}

		// Slow sky and star rotation at half a degree per second, only in main gameplay off the
		// map.
		if (!NewGlobalMap.MapShowed && H_Core.Main_Gameplay == true)
		{
			SkyBoxTranform.Rotate(0f, 0f, -Time.deltaTime * 0.5f);
			SkyBoxTranform.GetChild(0).Rotate(0f, Time.deltaTime * 0.5f, 0f);
			StarsTransfor.Rotate(0f, 0f, Time.deltaTime * 0.5f);

			if (T_Core.MyShip.DEFEATED) RequestEscape = 0;

			//Отсчет времени для поиска комбата
			Freq_halfsec += Time.deltaTime;
			if (Freq_halfsec > 0.5) Freq_halfsec = 0;


			if (Freq_halfsec == 0 && !NewGlobalMap.MapTargetShowed)
			{
				//Экстренная проверка ближних врагов найдет сердитых ребят если они появятся неожиданно
				T_Core.MyShip.FindNearesShip(true, 400f, false, true);
				NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;

				// A spawned fight (state 1) becomes tracked once an enemy is in aggro range; state
				// 2 is resolved below when no enemy remains in range.
				if (RequestEscape == 1 && NewControlling.EnemyInAGR != null)
				{
					RequestEscape = 2;
				}
				else if (RequestEscape == 2 && NewControlling.EnemyInAGR == null)
				{
					//проверка убегаем мы или нет
					bool not_escaped = false;
					// If any hostile AI ship of fraction 100 or above is still afloat and has not
					// surrendered, the player counts as having escaped and the escape statistic
					// rises.
					if (!T_Core.MyShip.DEFEATED)
					{
						for (int kj = 0; kj < Ship.ShipsArray.Length; kj++)
						{
							Ship temp = Ship.ShipsArray[kj];
							if (!temp.is_Me && !temp.IsTower && temp.is_AI && temp.FracIndex >= 100 && !temp.DEFEATED &&
								!temp.ESC_SURREND)
							{
								SavesManager.Statictics.timesEscaped++;
								not_escaped = true;
								UnityEngine.Debug.Log("------------++++ ESCAPE");
								break;
							}
						}
					}
					// An end without escape or defeat may show the rate dialog, if it was not
					// rated yet and its time threshold has been reached.
					if (!not_escaped && !T_Core.MyShip.DEFEATED && !NEW_UI_aditional.singletne.UI_RateMeDialog.WasRate
						&& H_Core.MainGameplayTime >= NEW_UI_aditional.singletne.UI_RateMeDialog.TimeToShow)
					{
						NEW_UI_aditional.singletne.UI_RateMeDialog.Show();
					}

					//хак с колоссом
					if (ColossusAttack.AttackCount == 0)
					{
						if (FightBarEventCurrent != null)
						{
							//переход на завершающий блок текущего эвента
							FightBarEventCurrent.Answer_FORVARD = true;
							NEW_DisablingEnablingEventsPoint(FightBarEventCurrent);

							FightBarEventCurrent = null;
						}
						else
						{
							NEW_DisablingEnablingEventsPoint(null, false);
						}
					}

					// During a colossus attack, the link to the event is dropped only when nothing
					// is in aggro or vision range.
					if (FightBarEventCurrent != null && NewControlling.EnemyInAGR == null &&
						NewControlling.EnemyInVISION == null)
					{
						FightBarEventCurrent = null;
					}

					Journal.singletone.Recalc_Reputation();
					RequestEscape = 0;
				}

				// Zoom, an enemy in aggro range, a colossus attack or a town stay each cap the
				// user slow-motion factor at 1.
				var timeIsNotSlow = !NewControlling.zoom && NewControlling.EnemyInAGR == null &&
									ColossusAttack.AttackCount == 0 && !InTown;
				if (!timeIsNotSlow)
				{
					//slow time in noticing time
					if (H_Core.UserSlowMo > 1.0f)
					{
						H_Core.SetSlowMo(1.0f);
					}
				}
			}

			// The pickup button appears only when there is loot around, no zoom, no aggro enemy,
			// the victory speed-up UI is shown and no explore or boarding mode is active.
			NEW_UI_aditional.singletne.UI_fight_pickup.SetActive(NewControlling.AnyLootAround &&
																 !NewControlling.zoom &&
																 NewControlling.EnemyInAGR == null &&
																 NEW_UI_aditional.singletne.UI_fight_victory_speedUP
																	 .activeSelf && !Explore.ExploreMode &&
																 !Explore.AbordageMode);
		}
	}

	/// <summary>
	/// Updates sea, fog, sky and light for the current map time. With hourpass set, it also rerolls
	/// rain, wind, the fog target and the weather combat modifiers. Every call eases the power
	/// values toward their targets, so repeated calls animate each change.
	/// </summary>
	public static void SetWeather(bool hourpass = false)
	{
		// While a high-water switch is pending, the water preset is set to the target state first.
		// The waves are then lowered to 0.05 before HighWATER flips and the sea is told.
		if (HighWATER != TargHightWATER)
		{
			if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3 &&
				!Explore.AbordageMode && !Explore.ExploreMode)
			{
				if (TargHightWATER == true && WaterUltra.WatTo != 3)
				{
					WaterUltra.singletone.SetWaterTo(3, false);
				}
				else if (TargHightWATER == false && WaterUltra.WatTo != 1)
				{
					WaterUltra.singletone.SetWaterTo(1, false);
				}
			}

			H_math.Fade(ref WaterChanger, 0.05f, 0.05f, false);
			if (WaterChanger == 0.05f)
			{
				HighWATER = TargHightWATER;
				T_Core.MySelf.Sea.SetHighWater(HighWATER);
			}
		}
		else if (T_Core.MyShip != null && T_Core.MyShip.UnderAbordage != null)
		{
			H_math.Fade(ref WaterChanger, 0.5f, 0.2f, false);

			if (!Explore.AbordageMode && !Explore.ExploreMode &&
				SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3 &&
				WaterUltra.WatTo != 2)
			{
				WaterUltra.singletone.SetWaterTo(2, false);
			}
		}
		else if (Events.InTown || SavesManager.Profile.map.currentMapNumber == 3)
		{
			H_math.Fade(ref WaterChanger, 0.33f, 0.25f, false);
			if (!Explore.AbordageMode && !Explore.ExploreMode &&
				SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3 &&
				WaterUltra.WatTo != 0)
			{
				WaterUltra.singletone.SetWaterTo(0);
			}
		}
		else
		{
			H_math.Fade(ref WaterChanger, 1f, 0.05f, false);
			if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3 &&
				WaterUltra.WatTo != 1)
			{
				WaterUltra.singletone.SetWaterTo(1);
			}
		}


		float wasHour = SavesManager.Profile.map.time;

		// Hourly reroll; the previous rain and wind are kept so that changes can be detected.
		if (hourpass == true)
		{
			//время на карте изменилось
			//проверяем переход волн

			bool was_WIND = WIND;
			bool was_RAIN = RAIN;

			// Target high water is read from the map grid cell under the ship, using the map
			// coordinate (world + OFFSET) / SCALE_COORD. Towns and map 3 never use high water.
			TargHightWATER = NewGlobalMap.waterIndex[
				NewGlobalMap.WrldToGridX((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) / NewGlobalMap.SCALE_COORD),
				NewGlobalMap.WrldToGridY((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) / NewGlobalMap.SCALE_COORD)];

			if (InTown || SavesManager.Profile.map.currentMapNumber == 3)
			{
				TargHightWATER = false;
			}

			//проверим предсказания погоды и сделаем прогноз на следующий час
			//в мультаплеере будут свои прогнозы (погода одинакова для всех)
			if (!NewGlobalMap.MapShowed)
			{
				RAIN = GetWeatherByDay(RainHourPassNetChance);
				H_Network.SendRain();
			}
			else
			{
				RAIN = GetWeatherByDay(RainHourPassChance);
			}

			//одинаковый ветер в режиме переходной волны
			WIND = GetWeatherByDay(WindHourPassChance) || HighWATER;

			//форт торнадо, колоссы, сирена
			if (H_Network.singletone.torn1.showed || H_Network.singletone.torn2.showed)
			{
				RAIN = true;
				WIND = true;
			}
			else
			{
				for (int k = 0; k < Ship.ShipsArray.Length; k++)
				{
					Ship curr = Ship.ShipsArray[k];
					if (curr.FracIndex == 3 &&
						curr.ArtefactOnBoard[0] == 6 &&
						curr.ArtefactOnBoard[1] == 6)
					{
						RAIN = true;
						break;
					}
				}
			}

			// When rain has just started, skybox 0 to 3 is picked, and SwitchSkyProc handles the
			// fade.
			if (was_RAIN == false && RAIN == true)
			{
				TargetSkyBox = UnityEngine.Random.Range(0, 4);
			}

			//обновим спецэффекты на основе старых и новых переменных 
			if (was_WIND != WIND || was_RAIN != RAIN)
			{
				if (WIND != false)
				{
					if (!NewGlobalMap.MapShowed)
					{
						T_Core.MySelf.Sea.MyWind.Play();
					}
				}
				else
				{
					T_Core.MySelf.Sea.MyWind.Pause();
				}

				if (H_camera.CurCamera.transform.childCount != 0)
				{
					if (H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>() != null)
					{
						H_camera.CurCamera.transform.GetChild(0).GetComponent<ParticleSystem>().enableEmission = RAIN;
						H_camera.CurCamera.transform.GetChild(1).GetComponent<ParticleSystem>().enableEmission = WIND;
					}
				}

			}

			//обновим туман на основе предсказаний
			FogPowerTarg = UnityEngine.Random.Range(0.025f, 0.035f);
			if (WIND) FogPowerTarg += 0.006f;
			if (RAIN) FogPowerTarg += 0.009f;
			if (wasHour >= 5 && wasHour <= 7)
			{
				FogPowerTarg += 0.03f;
				if (UnityEngine.Random.Range(0, 100) < 50) FogPowerTarg += 0.03f;
				if (wasHour >= 5.5f && wasHour <= 6.5f && UnityEngine.Random.Range(0, 100) < 30) FogPowerTarg += 0.04f;
			}

			//перезарядку и точность можно установить здесь
			WeatherController.WEA_FireTime = 6;
			WeatherController.WEA_PrecissinOffset = 1;
			if (WIND) WeatherController.WEA_PrecissinOffset -= 0.05f;
			if (RAIN) WeatherController.WEA_PrecissinOffset -= 0.15f;
			if (RAIN) WeatherController.WEA_FireTime = 3;
		}

		//Обновление погодных состояний
		if (RAIN)
		{
			H_math.Fade(ref RainPower, 1, 0.1f, false);
		}
		else
		{
			H_math.Fade(ref RainPower, 0, 0.1f, false);
		}

		if (WIND)
		{
			H_math.Fade(ref WindPower, 1, 0.1f, false);
		}
		else
		{
			H_math.Fade(ref WindPower, 0, 0.1f, false);
		}

		//Обновление тумана с учетом влияния погодных состояний
		if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
		{
			H_math.Fade(ref FogPower, FogPowerTarg * 0.7f, 0.007f, false);
		}
		else
		{
			H_math.Fade(ref FogPower, FogPowerTarg, 0.007f, false);
		}
		RenderSettings.fogDensity = FogPower;

		// Wave speed grows with wind and rain, is scaled by WaterChanger, and gains an extra 0.8
		// in high water. For example, wind 1, rain 0, changer 1 and no high water give 0.8 + 0.4 =
		// 1.2, and ofs2Speed then becomes -0.12.
		if (HighWATER)
		{
			SeaWaterAnim.waterSpeed = 0.8f + (WindPower * 0.4f + RainPower * 0.2f + 0.8f) * WaterChanger;
		}
		else
		{
			SeaWaterAnim.waterSpeed = 0.8f + (WindPower * 0.4f + RainPower * 0.2f) * WaterChanger;
		}

		SeaWaterAnim.ofs2Speed = -SeaWaterAnim.waterSpeed * 0.1f;
		// Sea mesh height (y scale) is (11 + wind × 3.5 + rain × 2.6) × WaterChanger, cut to 70
		// percent in high water. Wind 1 and rain 0 at changer 1 give 14.5.
		if (HighWATER)
		{
			T_Core.MySelf.Sea.transform.localScale = new Vector3(10f, (11 + WindPower * 3.5f + RainPower * 2.6f) * WaterChanger * 0.7f, 10f);
		}
		else
		{
			T_Core.MySelf.Sea.transform.localScale = new Vector3(10f, (11 + WindPower * 3.5f + RainPower * 2.6f) * WaterChanger, 10f);
		}


		//Обновление часового цикла

		float a = -(wasHour - 1.5f) / 12f * H_math.PI;
		float asin = -Mathf.Sin(a + H_math.PI05) * 0.3f + 0.05f;

		// On the global map the angle is pinned to -1.375 PI, which is the value the formula gives
		// for hour 18; this matches the fixed colour hours chosen below.
		if (NewGlobalMap.MapShowed)
		{
			a = -1.375f * H_math.PI;
			asin = -Mathf.Sin(a + H_math.PI05) * 0.3f + 0.15f;
			WeatherController.SetLightPos(a, asin);
		}


		// Hours strictly between 4 and 23 show the sun and use the sun position. Other hours show
		// a moon, and the light angle gets H_math.PI added.
		if (wasHour > 4f && wasHour < 23f)
		{
			if (!NewGlobalMap.MapShowed)
			{
				WeatherController.SetLightPos(a, asin);
			}

			Singletone.Sun.gameObject.SetActive(true);
			Singletone.MoonHalf.gameObject.SetActive(false);
			Singletone.Moon.gameObject.SetActive(false);
		}
		else
		{

			asin = Mathf.Sin(a + H_math.PI) * 0.3f + 0.05f;

			Singletone.Sun.gameObject.SetActive(false);

			if (!NewGlobalMap.MapShowed)
			{
				WeatherController.SetLightPosMoon(a + H_math.PI, asin);
			}

			// Days 12 to 18 of the month show the full Moon sprite; all other days show MoonHalf.
			int day = (int)SavesManager.Profile.map.day;
			if (day >= 19 || day <= 11)
			{
				Singletone.MoonHalf.gameObject.SetActive(true);
				Singletone.Moon.gameObject.SetActive(false);
			}
			else
			{
				Singletone.MoonHalf.gameObject.SetActive(false);
				Singletone.Moon.gameObject.SetActive(true);
			}
		}


		// hh is the current whole hour and hh_was the previous one, wrapping within 0 to 23;
		// portin is the fraction of the hour. For example, time 14.25 gives 0.75 of entry 13 plus
		// 0.25 of entry 14.
		int hh = (int)wasHour;
		if (hh > 23) hh -= 24;
		int hh_was = hh - 1;
		if (hh_was == -1) hh_was = 23;
		float portin = Mathf.Repeat(wasHour, 1);

		// The map uses entry 17 with full weight for a fixed evening look.
		if (NewGlobalMap.MapShowed)
		{
			hh_was = 17;
			hh = 18;
			portin = 0;
		}

		Color LightColor = Singletone.HoursColor_Light[hh_was] * (1 - portin) + Singletone.HoursColor_Light[hh] * portin;
		Color HAZEColor = Singletone.HoursColor_HAZE[hh_was] * (1 - portin) + Singletone.HoursColor_HAZE[hh] * portin;
		Color FogColor = Singletone.HoursColor_Fog[hh_was] * (1 - portin) + Singletone.HoursColor_Fog[hh] * portin;
		Color ShadowColor = Singletone.HoursColor_Shadow[hh_was] * (1 - portin) + Singletone.HoursColor_Shadow[hh] * portin;


		float wasAlpha = HAZEColor.a;

		//в грозе все цвета изменяются в сторону серого и ночного 
		if (RainPower > 0)
		{
			LightColor = LightColor * (1 - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3f);
			HAZEColor = HAZEColor * (1 - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3f);
			FogColor = FogColor * (1 - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3f);
			ShadowColor = ShadowColor * (1 - RainPower * 0.6f) + (Color.grey + Color.black) * (RainPower * 0.3f);
		}

		// Haze keeps its alpha from before the rain blend, and that alpha also drives the sun and
		// moon alpha.
		HAZEColor.a = wasAlpha;
		// Star alpha is -asin × 5 minus 0.6 × rain power, so stars show only while asin is below
		// zero.
		Singletone.StarsMtrl.SetColor("_Tint", new Color(0, 0, 0, -asin * 5f - RainPower * 0.6f));

		Singletone.Moon.color = Singletone.MoonHalf.color = new Color(0.6f, 0.6f, 0.6f, HAZEColor.a);
		Singletone.Sun.color = HAZEColor;
		// The haze sprite uses 80 percent of the sun's alpha.
		HAZEColor.a *= 0.8f;
		Singletone.Haze1.color = HAZEColor;

		WeatherController.dirmain.color = LightColor;
		RenderSettings.fogColor = FogColor;

		//Решение проблемы мигания и замены бокса 

		if (TargetSkyBox != CurrentSkyBox)
		{
			H_math.Fade(ref SwitchSkyProc, 1f, 0.07f);

			if (SwitchSkyProc == 1f)
			{
				CurrentSkyBox = TargetSkyBox;
				WeatherController.Singletoon.CurrentSkyBoxMaterial = WeatherController.Singletoon.SkyBoxMaterialTextures[TargetSkyBox];
				SkyBoxAlign.MyRneder.material = WeatherController.Singletoon.CurrentSkyBoxMaterial;
			}
		}
		else
		{
			H_math.Fade(ref SwitchSkyProc, 0f, 0.07f);			
		}

		FogColor.a = SwitchSkyProc;
		WeatherController.Singletoon.CurrentSkyBoxMaterial.SetColor("_Tint", FogColor);



		RenderSettings.ambientLight = ShadowColor;

		WeatherController.Was_LightGamma = LightColor;
		WeatherController.Was_FogGamma = FogColor;
		WeatherController.Was_ShadowsGamma = ShadowColor;

		// Lightning flashes every 2 to 4 seconds of calls while it rains.
		if (RAIN == true)
		{
			Flash -= Time.deltaTime;
			if (Flash < 0)
			{
				WeatherController.FlashLight(0.3f, 1.2f);
				Flash = UnityEngine.Random.Range(2, 5);
			}
		}

		WeatherController.Was_LightGamma = LightColor;
		WeatherController.Was_FogGamma = FogColor;
		WeatherController.Was_ShadowsGamma = ShadowColor;
	}


	/// <summary>
	/// Rolls one weather flag. The day factor applies only when the save manager and profile exist
	/// and the map time lies within 9 to 18. A roll from 1 to 100 at or under the chance sets the
	/// flag.
	/// </summary>
	private static bool GetWeatherByDay(float weatherNormalChance)
	{
		bool isCurrentDay = SingletonMonoBehaviour<SavesManager>.Instance != null &&
							SavesManager.Profile != null &&
							SavesManager.Profile.map.IsTimeInRange(9f, 18f);

		float chance = isCurrentDay ? weatherNormalChance * WeatherChancesDayCoef : weatherNormalChance;
		return RandomExtra.Range1To100Float() <= chance;
	}

	/// <summary>
	/// Returns the result of Copy with precision, speed, shot count and both HP values scaled by
	/// 0.7 and rounded down. For example, Base_MaxHP_Case 245 becomes 171 and Base_Speed 10 becomes
	/// 7.
	/// </summary>
	ShipParams DecreaseShipParams(ShipParams original)
	{
		ShipParams res = original.Copy();
		res._PrecissionOnUs = Mathf.FloorToInt(res._PrecissionOnUs * 0.7f);
		res.Base_Speed = Mathf.FloorToInt(res.Base_Speed * 0.7f);
		res.Base_Shoot_count = Mathf.FloorToInt(res.Base_Shoot_count * 0.7f);
		res.Base_Precission = Mathf.FloorToInt(res.Base_Precission * 0.7f);
		res.Base_MaxHP_Case = Mathf.FloorToInt(res.Base_MaxHP_Case * 0.7f);
		res.Base_MaxHP_Team = Mathf.FloorToInt(res.Base_MaxHP_Team * 0.7f);
		return res;
	}

	/// <summary>
	/// Hides the current step's visual for each enabled event. Events whose cursor is past the last
	/// step, and steps without a visual, are skipped.
	/// </summary>
	public void HideCurrentExeVisual()
	{
		for (int i = 0; i < NewEventsList.Count; i++)
		{
			if (NewEventsList[i].ENABLE.Get() == 1)
			{
				int exe = NewEventsList[i].EXE.Get();
				if (exe < NewEventsList[i].SCR.Count)
				{
					if (NewEventsList[i].SCR[exe].visualComponent)
					{
						NewEventsList[i].SCR[exe].visualComponent.SetActive(false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Releases the loaded event asset when the application quits.
	/// </summary>
	private void OnApplicationQuit()
	{
		Resources.UnloadAsset(eventsScrObj);
	}

	/// <summary>
	/// Choice buttons map to param_str slots 1, 3 and 5, which hold the quest to enable for each
	/// answer; slots 0, 2, 4 and 6 hold the texts shown.
	/// </summary>
	private void OnMultiChoiceFirstChoiceBtn()
	{
		OnMultiChoiceBtn(1);
	}

	private void OnMultiChoiceSecondChioceBtn()
	{
		OnMultiChoiceBtn(3);
	}

	private void OnMultiChoiceThirdChioceBtn()
	{
		OnMultiChoiceBtn(5);
	}

	/// <summary>
	/// Handles an answer on the ShowText_Event step. It enables the answer's quest when one is
	/// named and moves the event one step on unless it is already at its last step, rerunning the
	/// events pass. Fights in that pass need no aggro enemy, a closed reward window, and either no
	/// micro event or the map shown. Finally the panel closes and the text owner is cleared.
	/// </summary>
	private void OnMultiChoiceBtn(int nextQuestParamIndex)
	{
		if (ShowText_Event.SCR[ShowText_EXE].param_str[nextQuestParamIndex] != string.Empty)
		{
			EnableQuest(ShowText_Event.SCR[ShowText_EXE].param_str[nextQuestParamIndex]);
		}

		if (ShowText_Event.EXE.Get() < ShowText_Event.SCR.Count - 1)
		{
			ShowText_Event.EXE += 1;
			ShowText_Event.debug_EXE++;
			Singletone.NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null &&
				!NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf &&
				(!MicroEvent.ANY_MICRO_EVENT || NewGlobalMap.MapShowed));
		}

		ConfigPanel.Singleton.Call_BACK();
		ShowText_Event = null;
		ShowText_EXE = 0;
	}

	/// <summary>
	/// Turns on the first event with this ID from step 0 with no block days, hides its step visuals
	/// and runs it at once through NEW_DisablingEnablingEventsPoint. An unknown ID changes nothing.
	/// </summary>
	public void EnableQuest(string nextQuest)
	{
		foreach (NewEvent eve in Singletone.NewEventsList)
		{
			if (eve.ID == nextQuest)
			{
				eve.ENABLE.Set(1);
				eve.EXE.Set(0);
				eve.debug_EXE = 0;
				eve.DaysTo_Block.Set(0);

				for (int jj = 0; jj < eve.SCR.Count; jj++)
				{
					if (eve.SCR[jj].visualComponent != null)
					{
						eve.SCR[jj].visualComponent.SetActive(false);
					}
				}

				Singletone.NEW_DisablingEnablingEventsPoint(eve, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf);

				// For events without a SaveIndex, saved step counters are zeroed unless they hold
				// -1, and the visit flags of command 37 steps are cleared. This happens after the
				// pass above has already run.
				for (int ix = 0; ix < eve.SCR.Count; ix++)
				{
					if (eve.SaveIndex == -1)
					{
						if ((int)eve.SCR[ix].param_int_save != -1)
						{
							eve.SCR[ix].param_int_save.Set(0);
						}
						if (eve.SCR[ix].cmd == 37)
						{
							for (int ii = 0; ii < eve.SCR[ix].param_bool.Count; ii++)
							{
								eve.SCR[ix].param_bool[ii] = false;
							}
						}
					}
				}

				// A quest started this way loses its new-journal mark, and the journal buttons are
				// rechecked.
				if (eve.NewQwestInJournal)
				{
					eve.NewQwestInJournal = false;
					Singletone.CheckNewJournalMessage();
				}
				break;
			}
		}
	}

	/// <summary>
	/// Reloads the event asset, replacing any asset already loaded, and rebuilds the ID index.
	/// Dictionary.Add throws on a repeated key, so IDs in the asset must be unique. The loader then
	/// processes the fresh list.
	/// </summary>
	public void ResetEvents()
	{
		if (eventsScrObj != null)
		{
			Resources.UnloadAsset(eventsScrObj);
		}

		eventsScrObj = Resources.Load<EventsScriptableObject>("StarterSave/EventsScriptableObject");

		int index = 0;
		eventIndexes.Clear();
		foreach (NewEvent eve in NewEventsList)
		{
			eventIndexes.Add(eve.ID, index);
			index++;
		}

		New_Event_Loader.Singleton.ProcessEvents();
	}

	/// <summary>
	/// Acts on WAIT step ex of eve with command itcmd. Map-marker commands show or hide the step's
	/// visual, text commands open windows and record ShowText_Event, explore commands raise
	/// signals, and fight commands set up ships or a fight bar. The event moves on only after
	/// Answer_FORVARD or Answer_BACK is set.
	/// </summary>
	public void CheckWait(NewEvent eve, int ex, int itcmd, bool CanExecuteFight, bool Allowdecline, string OverrideTextAccept = "", string OverrideTextTitle = "")
	{
		switch (itcmd)
		{
			// Marker for map param_int[0]. On the current map every earlier step visual is hidden
			// and this one follows ShowOnMap; on any other map this visual is hidden.
			case 78:
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						for (int j = ex - 1; j >= 0; j--)
						{
							if (eve.SCR[j].visualComponent != null)
							{
								eve.SCR[j].visualComponent.SetActive(false);
							}
						}

						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
					}
				}
				else
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(false);
					}
				}
				break;
			// Same marker handling as command 78, plus a refresh of this event's small icons.
			case 34:
				//отображаем карту
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						for (int j = ex - 1; j >= 0; j--)
						{
							if (eve.SCR[j].visualComponent != null)
							{
								eve.SCR[j].visualComponent.SetActive(false);
							}
						}

						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
						Refresh_small_icons(eve);
					}
				}
				else
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(false);
					}
				}
				break;
			// Opens the text window only when no result window or text owner is active and neither
			// tutorial nor tournament is on. In town with the map hidden, the window is offset by
			// -164 and the NPC camera is shown. Unless free exploring, sea content is cleared.
			case 9:
				//в режиме таверны мы не даем запуск текста для флага до момента выхода из таверны
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && !TUT.TUT_enabled && !H_Network.TournamentMode)
				{
					ShowText_Event = eve;
					ShowText_EXE = ex;
					float ddx = 0;
					if (InTown && !NewGlobalMap.MapShowed)
					{
						ddx = -164;
					}
					M_Event_ResultWin.singletone.SHOW_TEXT_WIN(ddx, Allowdecline, OverrideTextAccept, OverrideTextTitle, true);

					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (InTown && !NewGlobalMap.MapShowed)
						{
							if (PirateAnimation.singletone != null)
							{
								PirateAnimation.singletone.gameObject.SetActive(true);
								H_camera.ChangeCamera("CameraNPC");
							} 
							
						}

						Explore.DestroySeaContent();
					}
				}
				break;

			// On the map, or while the player is leaving a location, the step answers back.
			// Otherwise, outside explore and tournament mode, the event is handed to Explore
			// through ExploreAnsver and ExploreSignal. The leave flag is consumed here.
			case 13:
				//блокируем запуск слоя исследования в режиме добивания игрока и выхода из локации					

				if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
				{
					eve.Answer_BACK = true;
				}

				if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.ExploreAnsver = eve;
					Explore.ExploreSignal = true;
				}

				if (Explore.PlayerExitFromLocation)
				{
					Explore.PlayerExitFromLocation = false;
				}
				break;

			// Same marker handling as command 34.
			case 321:
				//отображаем карту
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						for (int j = ex - 1; j >= 0; j--)
						{
							if (eve.SCR[j].visualComponent != null)
							{
								eve.SCR[j].visualComponent.SetActive(false);
							}
						}

						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
						Refresh_small_icons(eve);
					}
				}
				else
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(false);
					}
				}
				break;

			// Fight point, ignored while the ship is in a map town. After the marker update, the
			// point counts as reached when the step has no visual, or off the map on the same map
			// when the ship is within 0.21 map units of (param_flo[0], param_flo[1]) on both axes.
			case 77:
				if (!T_Core.MyShip.InMapTown)
				{
					//отображаем карту
					if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
					{
						if (eve.SCR[ex].visualComponent != null)
						{
							for (int j = ex - 1; j >= 0; j--)
							{
								if (eve.SCR[j].visualComponent != null)
								{
									eve.SCR[j].visualComponent.SetActive(false);
								}
							}

							eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
							Refresh_small_icons(eve);
						}
					}
					else
					{
						if (eve.SCR[ex].visualComponent != null)
						{
							eve.SCR[ex].visualComponent.SetActive(false);
						}
					}


					if (eve.SCR[ex].visualComponent == null || !NewGlobalMap.MapShowed &&
						eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber &&
						Math.Abs((((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) /
						NewGlobalMap.SCALE_COORD) -
						eve.SCR[ex].param_flo[0])) <
						0.21f &&
						Math.Abs((((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) /
						NewGlobalMap.SCALE_COORD) -
						 eve.SCR[ex].param_flo[1])) <
						0.21f)
					{
						// The && terms bind first: a fight proceeds when fights are allowed, none
						// was set up in this pass and the map matches, or whenever the event is
						// hidden from the map.
						if (CanExecuteFight && !DoneOneFightPerCheck && eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber || !eve.ShowOnMap)
						{

							//Фиксим повторный запуск после свертывания приложения
							bool noNeedCreateNew = false;
							// Hidden events only lose an existing bar they own. A new fight is set
							// up only for an event shown on the map that does not already own a
							// shown bar.
							for (int ui = 0; ui < 3; ui++)
							{
								if (FightBAR[ui].activeSelf && FightBar_event[ui] == eve)
								{
									noNeedCreateNew = true;
									if (!eve.ShowOnMap)
									{
										FightBAR[ui].SetActive(false);
									}
									break;
								}
							}

							if (!noNeedCreateNew && eve.ShowOnMap)
							{

								DoneOneFightPerCheck = true;
								//ACTIVATE

								NewEvent localEVE = eve;
								int localEx = ex;
								bool MapOpenedPass = NewGlobalMap.MapShowed;

								// Auto-resolve: the step is fought without spawning anything. This
								// closure pays loot, spends cannonballs, changes reputation,
								// advances quest counters and damages the player ship, then marks
								// the event answered and saves.
								H_Core.H_delegate childDelegAuto = delegate ()
								{
									int koeff = 0;
									// Enemy strength budget from the player hull: (current × 3 +
									// max) × 0.25. For example, a hull at 800 of 1000 gives 850.
									float bonusXP = (T_Core.MyShip.case_HP.Get() * 3 + T_Core.MyShip.Max_HP_case.Get()) * 0.25f;

									int fraction_can = -1;
									int fraction_parus = -1;

									// The first side is the base fraction plus 100 and the second
									// the base plus 200, or -1 when there is no second side. With
									// two sides, a side whose value minus 100 or 200 equals the
									// player's FracIndex becomes that FracIndex.
									fraction_can = localEVE.SCR[localEx].param_int[3] + 100;
									if (localEVE.SCR[localEx].param_int[4] != -1)
										fraction_parus = localEVE.SCR[localEx].param_int[4] + 200;

									if (fraction_parus != -1)
									{
										if (fraction_can - 100 == T_Core.MyShip.FracIndex || fraction_can - 200 == T_Core.MyShip.FracIndex)
											fraction_can = T_Core.MyShip.FracIndex;
										if (fraction_parus - 100 == T_Core.MyShip.FracIndex || fraction_parus - 200 == T_Core.MyShip.FracIndex)
											fraction_parus = T_Core.MyShip.FracIndex;
									}

									// Difficulty factor: param_int[2] percent, ×1.35 with two
									// sides, ×0.3 to 0.4 at random, and × the difficulty setting
									// outside the tutorial. For example, 100 with one side, a roll
									// of 0.34 and difficulty 1 give 0.34.
									float hard = localEVE.SCR[localEx].param_int[2] * 0.01f;
									if (fraction_parus != -1)
										hard *= 1.35f;

									hard *= UnityEngine.Random.Range(0.3f, 0.4f);

									if (!TUT.TUT_enabled)
									{
										hard *= SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
									}


									// Camera shake and the hit sounds play once for the whole
									// resolved battle.
									H_camera.ShakeOnce(30f);
									H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[0], Vector3.zero, UnityEngine.Random.Range(0.1f, 0.5f), 20.2f, 20f);
									H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[1], Vector3.zero, UnityEngine.Random.Range(0.1f, 0.5f), 20.2f, 30f);
									H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[UnityEngine.Random.Range(2, 3)], Vector3.zero, UnityEngine.Random.Range(0.1f, 0.5f), 20.2f, 40f);

									//парусники
									if (localEVE.SCR[localEx].param_int_extra1.Count > 0)
									{
										for (int jk = 0; jk < localEVE.SCR[localEx].param_int_extra1.Count; jk++)
										{
											if (localEVE.SCR[localEx].param_int_extra1[jk] >= 1)
											{
												//лут
												int pirSalvo = localEVE.SCR[localEx].param_ship[jk].Base_MaxHP_Case / 7;
												int MySalvo = 0;
												for (int kj = 0; kj < SavesManager.Profile.itemCount.Length; kj++)
												{
													if (SavesManager.Profile.itemWhere[kj] == 0 && SavesManager.Profile.itemProduct[kj] >= 0)
													{
														int curr = SavesManager.Profile.itemCount[kj];
														if (curr > 0)
														{
															Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[kj]];
															if (curr_tov._damage_case > 3 && curr_tov._Type == AWE_global.SlotType.Canonballs)
															{
																MySalvo += curr;
															}
														}
													}
												}

												// Holding enough cannonballs wins the ship with
												// loot; otherwise the player only takes heavier
												// damage.
												if (MySalvo >= pirSalvo)
												{
													//основной лут
													if (localEVE.SCR[localEx].param_loot[jk] != null)
													{
														for (int pp = 0; pp < localEVE.SCR[localEx].param_loot[jk].TowarIndex.Length; pp++)
														{
															// Each loot line drops with 60 percent of its
															// chance. Index -2 is gold, or 13 piastres per unit
															// times the booster when gold is off; -1 is piastres
															// times the booster; other indexes are goods.
															if (UnityEngine.Random.Range(0, 100) < localEVE.SCR[localEx].param_loot[jk].TowarChance[pp] * 0.6f)
															{
																int val = Mathf.RoundToInt(UnityEngine.Random.Range(localEVE.SCR[localEx].param_loot[jk].TowarMin[pp], localEVE.SCR[localEx].param_loot[jk].TowarMax[pp]));
																if (localEVE.SCR[localEx].param_loot[jk].TowarIndex[pp] == -2)
																{
																	if (H_Core.ENABLED_GOLD)
																	{
																		SavesManager.Profile.ChangeGold(val);
																		H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5f, false, "+" + val.ToString() + " ");
																	}
																	else
																	{
																		val *= Purchaser.BoosterMult;
																		SavesManager.Profile.ChangePiastres(val * 13, true);
																	}
																}
																else if (localEVE.SCR[localEx].param_loot[jk].TowarIndex[pp] == -1)
																{
																	val *= Purchaser.BoosterMult;
																	SavesManager.Profile.ChangePiastres(val, true);
																}
																else
																{
																	Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars[localEVE.SCR[localEx].param_loot[jk].TowarIndex[pp]];
																	SavesManager.Profile.AddTovarUNIVERSAL(localEVE.SCR[localEx].param_loot[jk].TowarIndex[pp], val, 0, false, true);
																	H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "+" + val.ToString() + " ", curr_tov._Type == AWE_global.SlotType.Flag || curr_tov._Type == AWE_global.SlotType.Fraction);


																}
															}
														}
													}

													//расчет выстрелов
													for (int kj = 0; kj < SavesManager.Profile.itemCount.Length; kj++)
													{
														if (SavesManager.Profile.itemWhere[kj] == 0 && SavesManager.Profile.itemProduct[kj] >= 0)
														{
															int curr = SavesManager.Profile.itemCount[kj];
															if (curr > 0)
															{
																Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[kj]];
																if (curr_tov._damage_case > 3 && curr_tov._Type == AWE_global.SlotType.Canonballs)
																{
																	if (curr < pirSalvo)
																	{
																		SavesManager.Profile.DecTowarUNIVERSAL(curr_tov._SysIndex, curr);
																		H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "-" + curr.ToString() + " ", false, true, false);
																		pirSalvo -= curr;
																	}
																	else
																	{
																		SavesManager.Profile.DecTowarUNIVERSAL(curr_tov._SysIndex, pirSalvo);
																		H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "-" + pirSalvo.ToString() + " ", false, true, false);
																		pirSalvo = 0;
																	}

																	if (pirSalvo == 0)
																	{
																		break;
																	}
																}
															}
														}
													}

													//увеличиваем количество побежденных и понижаем уважуху у фракций соотвественно
													SavesManager.Statictics.kills++;
													NewControlling.singletone.ChangeMorale(10, 8, 6);

													if (T_Core.MyShip.FracIndex == localEVE.SCR[localEx].param_ship[jk].Fraction)
													{
														SavesManager.Fractions.ChangeFrac2Player(localEVE.SCR[localEx].param_ship[jk].Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
													}
													else
													{
														SavesManager.Fractions.ChangeFrac2Player(localEVE.SCR[localEx].param_ship[jk].Fraction, -AdvCnfg.frac_points);
														if (localEVE.SCR[localEx].param_ship[jk].Fraction != 1)
															SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
													}



													//смотрим квестовые пороги
													foreach (NewEvent next in Singletone.NewEventsList)
													{
														if (next.ENABLE.Get() == 1)
														{
															int exx = next.EXE.Get();
															for (int kkl = exx; kkl < next.SCR.Count; kkl++)
															{
																if (kkl == exx && !next.SCR[kkl].WAIT || ex != exx)
																{
																	if (next.SCR[kkl].DO || next.SCR[kkl].WAIT)
																	{
																		break;
																	}

																	if (next.SCR[kkl].cmd == 29)
																	{
																		if (next.SCR[kkl].param_int[0] == -1 ||
																			localEVE.SCR[localEx].param_ship[jk].Fraction == next.SCR[kkl].param_int[0])
																		{
																			next.SCR[kkl].param_int_save += 1;
																			break;
																		}
																	}
																}
															}
														}
													}

													//квестовый захват - бонус зеленому
													if (localEVE.ENABLE.Get() == 1)
													{
														int exx = localEVE.EXE.Get();
														for (int kkl = exx; kkl < localEVE.SCR.Count; kkl++)
														{
															if ((kkl == exx && !localEVE.SCR[kkl].WAIT) || kkl != exx)
															{
																if (localEVE.SCR[kkl].DO || localEVE.SCR[kkl].WAIT)
																{
																	break;
																}

																if (localEVE.SCR[kkl].cmd == 7)
																{
																	localEVE.SCR[kkl].param_int_save += 1;
																	break;
																}
																else if (exx + 1 < localEVE.SCR.Count && localEVE.SCR[exx + 1].cmd == 350)
																{
																	foreach (OptionsForTask opt in localEVE.SCR[exx + 1].multiChoice)
																	{
																		foreach (TaskCondition cnd in opt.conditions)
																		{
																			if (cnd.type == TaskTypes.IfDestroyedInPreviousFight)
																			{
																				cnd.counterForTask += 1;
																			}
																		}
																	}
																	break;
																}
															}
														}
													}

													// Experience pool, summed over every sunk ship.
													koeff += localEVE.SCR[localEx].param_ship[jk].XP_and_POP;

													//расчет уменьшения урона нашим
													int plus_case = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.3f);
													int plus_parus = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.22f);


													// Damage is capped so that each HP stays at 12
													// percent of its maximum. For example, with max hull
													// 1000, hull 200 and a loss of 300, 200 - 300 falls
													// under 120, so the loss becomes 80 and the hull
													// ends at 120.
													if (T_Core.MyShip.case_HP.Get() - plus_case <= T_Core.MyShip.Max_HP_case.Get() * 0.12f)
													{
														plus_case = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * 0.12f);
													}
													if (T_Core.MyShip.parus_HP.Get() - plus_parus <= T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
													{
														plus_parus = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * 0.12f);
													}

													T_Core.MyShip.DamageShip(plus_case, plus_parus, plus_case / 2, 0, true, false);
												}
												else
												{
													//невозможен лут

													int plus_case = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.4f);
													int plus_parus = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.3f);

													if (T_Core.MyShip.case_HP.Get() - plus_case <= T_Core.MyShip.Max_HP_case.Get() * 0.12f)
													{
														plus_case = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * 0.12f);
													}
													if (T_Core.MyShip.parus_HP.Get() - plus_parus <= T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
													{
														plus_parus = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * 0.12f);
													}

													T_Core.MyShip.DamageShip(plus_case, plus_parus, plus_case / 2, 0, true, false);

												}
											}
										}
									}
									else
									{
										int forcount = 1;
										if (fraction_parus != -1)
										{
											forcount++;
										}

										for (int iii = 0; iii < forcount; iii++)
										{
											int val = Mathf.RoundToInt(bonusXP * hard);
											if (fraction_parus != -1)
											{
												// When one side holds a value below 100 (converted
												// to the player's), the opposing group gets only
												// half the factor.
												if (fraction_can < 100 && iii == 1)
												{
													val = Mathf.RoundToInt(bonusXP * (hard * 0.5f));
												}
												if (fraction_parus < 100 && iii == 0)
												{
													val = Mathf.RoundToInt(bonusXP * (hard * 0.5f));
												}
											}

											// Ships are picked greedily: the largest hull of the
											// side's fraction that is not above 90 percent of this
											// limit. For example, a budget of 289 gives
											// round(260.1) = 260 and a cap of 234; a 200 hull then
											// leaves 89 for the next pick.
											int pirInital_HP = Mathf.RoundToInt(val * 0.9f);
											int max_HP = 0;
											bool finedShip = true;

											// Ships 1 and 2 are always tried. Ships 3 and 4 are
											// each skipped on a roll of 0 to 70, so each one
											// appears about 29 percent of the time.
											for (int ii = 0; ii < 4; ii++)
											{
												if (ii == 2 || ii == 3)
												{
													if (UnityEngine.Random.Range(0, 100) <= 70)
													{
														continue;
													}
												}

												int fraction = fraction_can;

												if (iii != 0)
												{
													fraction = fraction_parus;
												}

												ShipParams ps = null;
												for (int ik = 0; ik < ShipListLoader.SingletoneEnemy.ShipParams.Count; ik++)
												{
													// A params entry belongs to the side when its
													// Fraction equals the side value, or that value
													// minus 100 or minus 200.
													if (ShipListLoader.SingletoneEnemy.ShipParams[ik].Fraction == fraction ||
														ShipListLoader.SingletoneEnemy.ShipParams[ik].Fraction == fraction - 100 ||
														ShipListLoader.SingletoneEnemy.ShipParams[ik].Fraction == fraction - 200)
													{
														if (ShipListLoader.SingletoneEnemy.ShipParams[ik].Base_MaxHP_Case > max_HP &&
															ShipListLoader.SingletoneEnemy.ShipParams[ik].Base_MaxHP_Case <= pirInital_HP * 0.9f)
														{
															max_HP = ShipListLoader.SingletoneEnemy.ShipParams[ik].Base_MaxHP_Case;
															ps = ShipListLoader.SingletoneEnemy.ShipParams[ik];
															finedShip = false;
														}
													}
												}

												// Only the first pick of a group may fall back to
												// the first ship of the fraction regardless of size.
												// After any pick finedShip is false, so the group
												// ends as soon as nothing fits.
												if (ps == null && finedShip == true)
												{
													for (int ik = 0; ik < ShipListLoader.SingletoneEnemy.ShipParams.Count; ik++)
													{
														if (ShipListLoader.SingletoneEnemy.ShipParams[ik].Fraction == fraction ||
															ShipListLoader.SingletoneEnemy.ShipParams[ik].Fraction == fraction - 100 ||
															ShipListLoader.SingletoneEnemy.ShipParams[ik].Fraction == fraction - 200)
														{
															ps = ShipListLoader.SingletoneEnemy.ShipParams[ik];
															finedShip = false;
															break;
														}
													}
												}

												if (ps == null)
												{
													break;
												}

												// The remaining budget becomes the next limit
												// directly, without the 0.9 factor used at the
												// start.
												val -= ps.Base_MaxHP_Case;
												pirInital_HP = val;
												max_HP = 0;

												if (H_Core.MainGameplayTime < mobileDecreaseParamsTime)
												{
													ps = DecreaseShipParams(ps);
												}

												// Only side values of 100 and above pay loot and
												// cause damage; ships on a side converted to the
												// player's fraction just consume budget.
												if (fraction >= 100)
												{
													//лут
													int pirSalvo = ps.Base_MaxHP_Case / 7;
													int MySalvo = 0;
													for (int kj = 0; kj < SavesManager.Profile.itemCount.Length; kj++)
													{
														if (SavesManager.Profile.itemWhere[kj] == 0 && SavesManager.Profile.itemProduct[kj] >= 0)
														{
															int curr = SavesManager.Profile.itemCount[kj];
															if (curr > 0)
															{
																Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[kj]];
																if (curr_tov._damage_case > 3 && curr_tov._Type == AWE_global.SlotType.Canonballs)
																{
																	MySalvo += curr;
																}
															}
														}
													}

													if (MySalvo >= pirSalvo)
													{
														//основной лут
														if (ps.ShipLoot != null)
														{
															for (int pp = 0; pp < ps.ShipLoot.TowarIndex.Length; pp++)
															{
																if (UnityEngine.Random.Range(0, 100) < ps.ShipLoot.TowarChance[pp] * 0.6f)
																{
																	int lootCount = Mathf.RoundToInt(UnityEngine.Random.Range(ps.ShipLoot.TowarMin[pp], ps.ShipLoot.TowarMax[pp]));
																	if (ps.ShipLoot.TowarIndex[pp] == -2)
																	{
																		if (H_Core.ENABLED_GOLD)
																		{
																			SavesManager.Profile.ChangeGold(lootCount);
																			H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5f, false, "+" + lootCount.ToString() + " ");
																		}
																		else
																		{
																			lootCount *= Purchaser.BoosterMult;
																			SavesManager.Profile.ChangePiastres(lootCount * 13, true);
																		}
																	}
																	else if (ps.ShipLoot.TowarIndex[pp] == -1)
																	{
																		lootCount *= Purchaser.BoosterMult;
																		SavesManager.Profile.ChangePiastres(lootCount, true);
																	}
																	else
																	{
																		Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars[ps.ShipLoot.TowarIndex[pp]];
																		SavesManager.Profile.AddTovarUNIVERSAL(ps.ShipLoot.TowarIndex[pp], lootCount, 0, false, true);
																		H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "+" + lootCount.ToString() + " ", curr_tov._Type == AWE_global.SlotType.Flag || curr_tov._Type == AWE_global.SlotType.Fraction);
																	}
																}
															}
														}

														//расчет выстрелов
														for (int kj = 0; kj < SavesManager.Profile.itemCount.Length; kj++)
														{
															if (SavesManager.Profile.itemWhere[kj] == 0 && SavesManager.Profile.itemProduct[kj] >= 0)
															{
																int curr = SavesManager.Profile.itemCount[kj];
																if (curr > 0)
																{
																	Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[kj]];
																	if (curr_tov._damage_case > 3 && curr_tov._Type == AWE_global.SlotType.Canonballs)
																	{
																		if (curr < pirSalvo)
																		{
																			SavesManager.Profile.DecTowarUNIVERSAL(curr_tov._SysIndex, curr);
																			H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "-" + curr.ToString() + " ", false, true, false);
																			pirSalvo -= curr;
																		}
																		else
																		{
																			SavesManager.Profile.DecTowarUNIVERSAL(curr_tov._SysIndex, pirSalvo);
																			H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "-" + pirSalvo.ToString() + " ", false, true, false);
																			pirSalvo = 0;
																		}

																		if (pirSalvo == 0)
																		{
																			break;
																		}
																	}
																}
															}
														}

														//увеличиваем количество побежденных и понижаем уважуху у фракций соотвественно
														SavesManager.Statictics.kills++;
														NewControlling.singletone.ChangeMorale(10, 8, 6);

														if (T_Core.MyShip.FracIndex == ps.Fraction)
														{
															SavesManager.Fractions.ChangeFrac2Player(ps.Fraction, -(AdvCnfg.frac_points + AdvCnfg.frac_points_allay));
														}
														else
														{
															SavesManager.Fractions.ChangeFrac2Player(ps.Fraction, -AdvCnfg.frac_points);
															if (ps.Fraction != 1)
																SavesManager.Fractions.ChangeFrac2Player(T_Core.MyShip.FracIndex, AdvCnfg.frac_points_allay);
														}

														//смотрим квестовые пороги
														foreach (NewEvent next in Singletone.NewEventsList)
														{
															if (next.ENABLE.Get() == 1)
															{
																int exx = next.EXE.Get();
																for (int kkl = exx; kkl < next.SCR.Count; kkl++)
																{
																	if (kkl == exx && !next.SCR[kkl].WAIT || ex != exx)
																	{
																		if (next.SCR[kkl].DO || next.SCR[kkl].WAIT)
																		{
																			break;
																		}

																		if (next.SCR[kkl].cmd == 29)
																		{
																			if (next.SCR[kkl].param_int[0] == -1 ||
																				ps.Fraction == next.SCR[kkl].param_int[0])
																			{
																				next.SCR[kkl].param_int_save += 1;
																				break;
																			}
																		}
																	}
																}
															}
														}

														// Counters on the step right after this event's
														// cursor: command 7 gets +1, and for command 350
														// every IfDestroyedInPreviousFight condition is
														// raised.
														if (localEVE != null && localEVE.ENABLE.Get() == 1)
														{
															int exx = localEVE.EXE.Get();
															if (exx + 1 < localEVE.SCR.Count && localEVE.SCR[exx + 1].cmd == 7)
															{
																localEVE.SCR[exx + 1].param_int_save += 1;
															}
															if (exx + 1 < localEVE.SCR.Count && localEVE.SCR[exx + 1].cmd == 350)
															{
																foreach (OptionsForTask opt in localEVE.SCR[exx + 1].multiChoice)
																{
																	foreach (TaskCondition cnd in opt.conditions)
																	{
																		if (cnd.type == TaskTypes.IfDestroyedInPreviousFight)
																		{
																			cnd.counterForTask += 1;
																		}
																	}
																}
															}
														}

														//абордаж
														if (UnityEngine.Random.Range(0, 100) < 7)
														{
															if (localEVE != null && localEVE.ENABLE.Get() == 1)
															{
																int exx = localEVE.EXE.Get();
																if (exx + 1 < localEVE.SCR.Count && localEVE.SCR[exx + 1].cmd == 14)
																{
																	localEVE.SCR[exx + 1].param_int_save += 1;
																}
																if (exx + 1 < localEVE.SCR.Count && localEVE.SCR[exx + 1].cmd == 350)
																{
																	foreach (OptionsForTask opt in localEVE.SCR[exx + 1].multiChoice)
																	{
																		foreach (TaskCondition cnd in opt.conditions)
																		{
																			if (cnd.type == TaskTypes.IfBoardedInPreviousFight)
																			{
																				cnd.counterForTask += 1;
																			}
																		}
																	}
																}
															}

															foreach (NewEvent next in Singletone.NewEventsList)
															{
																if (next.ENABLE.Get() == 1)
																{
																	int exx = next.EXE.Get();
																	for (int kkl = exx; kkl < next.SCR.Count; kkl++)
																	{
																		if (kkl == exx && !next.SCR[kkl].WAIT || ex != exx)
																		{
																			if (next.SCR[kkl].DO || next.SCR[kkl].WAIT)
																			{
																				break;
																			}

																			if (next.SCR[kkl].cmd == 27)
																			{
																				if (next.SCR[kkl].param_int[0] == -1 ||
																					ps.Fraction == next.SCR[kkl].param_int[0])
																				{
																					next.SCR[kkl].param_int_save += 1;
																					break;
																				}
																			}
																		}
																	}
																}
															}
														}

														koeff += ps.XP_and_POP;

														//расчет уменьшения урона нашим
														int plus_case = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.1f);
														int plus_parus = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.07f);

														if (T_Core.MyShip.case_HP.Get() - plus_case <= T_Core.MyShip.Max_HP_case.Get() * 0.12f)
														{
															plus_case = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * 0.12f);
														}
														if (T_Core.MyShip.parus_HP.Get() - plus_parus <= T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
														{
															plus_parus = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * 0.12f);
														}

														T_Core.MyShip.DamageShip(plus_case, plus_parus, plus_case / 2, 0, true, false);
													}
													else
													{
														//невозможен лут
														int plus_case = Mathf.RoundToInt(T_Core.MyShip.Max_HP_case.Get() * 0.35f);
														int plus_parus = Mathf.RoundToInt(T_Core.MyShip.Max_HP_parus.Get() * 0.2f);

														if (T_Core.MyShip.case_HP.Get() - plus_case <= T_Core.MyShip.Max_HP_case.Get() * 0.12f)
														{
															plus_case = Mathf.RoundToInt(T_Core.MyShip.case_HP.Get() - T_Core.MyShip.Max_HP_case.Get() * 0.12f);
														}
														if (T_Core.MyShip.parus_HP.Get() - plus_parus <= T_Core.MyShip.Max_HP_parus.Get() * 0.12f)
														{
															plus_parus = Mathf.RoundToInt(T_Core.MyShip.parus_HP.Get() - T_Core.MyShip.Max_HP_parus.Get() * 0.12f);
														}

														T_Core.MyShip.DamageShip(plus_case, plus_parus, plus_case / 2, 0, true, false);
													}
												}
											}
										}
									}

									// Clears the accumulated damage values after the combined
									// hits.
									ConfigPanel.DamageAccumC = 0;
									ConfigPanel.DamageAccumP = 0;

									// Experience is paid only when the roll exceeds 50 (49 of 100
									// values), as half the pool but at least 1. For example, a
									// pool of 7 pays 3 and a pool of 1 pays 1.
									if (koeff > 0 && UnityEngine.Random.Range(0, 100) > 50)
									{
										koeff /= 2;
										if (koeff == 0)
										{
											koeff = 1;
										}
										SavesManager.Profile.ChangeXpPoints(koeff, true);
									}

									// Marks the WAIT step as answered, so the next events pass
									// moves past it, and then saves everything.
									localEVE.Answer_FORVARD = true;
									H_Core.GLOBAL_SAVE(true, true, true, true);
								};

								// Manual fight: the ships spawn at once when the fight is launched
								// from the map, and are queued in init_* when it is launched at
								// sea. Nothing happens in town.
								H_Core.H_delegate childDeleg = delegate ()
								{
									if (InTown)
									{
										return;
									}

									float bonusXP = (T_Core.MyShip.case_HP.Get() * 3 + T_Core.MyShip.Max_HP_case.Get()) * 0.25f;

									int fraction_can = -1;
									int fraction_parus = -1;

									FightBarEventCurrent = localEVE;

									// tempFracCan and tempFracParus keep the offset values even
									// when a side is later converted to the player's fraction;
									// generated ships get them as their spawn flag.
									int tempFracCan = fraction_can = localEVE.SCR[localEx].param_int[3] + 100;
									int tempFracParus = -1;
									if (localEVE.SCR[localEx].param_int[4] != -1)
									{
										tempFracParus = fraction_parus = localEVE.SCR[localEx].param_int[4] + 200;
									}



									// With one side that matches the player, it becomes the
									// player's plain fraction only for fights launched at sea.
									// With two sides, the matching side is converted in either
									// case.
									if (fraction_parus == -1)
									{
										if (fraction_can - 100 == T_Core.MyShip.FracIndex)
										{
											if (!MapOpenedPass)
											{
												fraction_can = fraction_can - 100;
											}
										}
									}
									else if (fraction_can - 100 == T_Core.MyShip.FracIndex)
									{
										fraction_can = fraction_can - 100;
									}
									else if (fraction_parus - 200 == T_Core.MyShip.FracIndex)
									{
										fraction_parus = fraction_parus - 200;
									}


									float hard = localEVE.SCR[localEx].param_int[2] * 0.01f;
									if (fraction_parus != -1)
										hard *= 1.35f;

									hard *= UnityEngine.Random.Range(0.3f, 0.4f);

									if (!TUT.TUT_enabled)
									{
										hard *= SingletonMonoBehaviour<SavesManager>.Instance.Settings.difficulty;
									}


									//Прогрузка скорости
									if (MapOpenedPass)
									{
										if (InTown)
										{
											NewControlling.singletone.Set_spd_Icon(0);
											T_Core.MyShip.Ship_CurrentSpeed = 0;
											T_Core.MyShip.Ship_TargetSpeed = 0;
										}
										else
										{
											NewControlling.singletone.Set_spd_Icon(100);
											T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
											T_Core.MyShip.Ship_TargetSpeed = 1;
										}
									}


									//---Иницилизация
									if (!H_Network.TournamentMode)
									{


										//блокировка нескольких погонь в разных фракциях
										RequestEscape = 1;
										if (localEVE.SCR[localEx].param_int_extra1.Count > 0)
										{
											//парусники
											float posx = T_Core.MyShip.transform.position.x;
											float posz = T_Core.MyShip.transform.position.z;
											// The spawn direction is behind the ship at sea, or
											// taken from the map marker when the fight is launched
											// on the map.
											float rotate = T_Core.MyShip.Ship_RotationCurr360 + 180f;
											if (MapOpenedPass)
											{
												rotate = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90;
											}

											int rit_ = 0;
											int lef_ = 0;

											//DISTANCE - тут появляются парусники - для мобильных уменьшим дистанцию
											float dst = 3f;
											if (!MapOpenedPass)
											{
												dst += 9f;
											}


											// One random spread of 10 to 89 degrees and one facing
											// offset of -30 to 69 are shared by all listed ships.
											float randomBetweenShips = UnityEngine.Random.Range(10, 90);
											float randomSwapp = UnityEngine.Random.Range(-30, 70);
											for (int kk = 0; kk < localEVE.SCR[localEx].param_int_extra1.Count; kk++)
											{
												int currSID = -1;
												// Ships with extra1 0 move the direction down by the
												// spread plus 5 per earlier such ship; others move
												// it up. The direction carries over from ship to
												// ship.
												if (localEVE.SCR[localEx].param_int_extra1[kk] == 0)
												{
													rotate -= randomBetweenShips + rit_ * 5;
													rit_++;
												}
												else
												{
													rotate += randomBetweenShips + lef_ * 5;
													lef_++;
												}

												int tentative = 0;

												//---
												while (true)
												{
													tentative++;
													float a = 8;
													float bb = 20 + dst;

													Vector3 SpounPnt1 = new Vector3(posx + H_math.GRADsin(rotate - a) * (bb), 10f, posz + H_math.GRADcos(rotate - a) * (bb));
													Vector3 SpounPnt2 = new Vector3(posx + H_math.GRADsin(rotate) * (bb), 10f, posz + H_math.GRADcos(rotate) * (bb));
													Vector3 SpounPnt3 = new Vector3(posx + H_math.GRADsin(rotate + a) * (bb), 10f, posz + H_math.GRADcos(rotate + a) * (bb));

													if (Physics.Raycast(SpounPnt2, Vector3.down, 12f) || Physics.Raycast(SpounPnt1, Vector3.down, 12f) || Physics.Raycast(SpounPnt3, Vector3.down, 12f))
													{
														if (localEVE.SCR[localEx].param_int_extra1[kk] == 0)
														{
															rotate -= 7;
														}
														else
														{
															rotate += 7;
														}
													}
													else
													{
														break;
													}

													if (tentative > 20)
													{
														break;
													}
												}

												// From the map the ship spawns at once and becomes
												// the aggro and vision target. initEventThis is
												// cleared, so this fight is not treated as a queued
												// one.
												if (MapOpenedPass)
												{
													initEventThis = null;
													bool has_Q = false;
													if (localEVE != null)
													{
														has_Q = localEVE.HAVE_QWEST || localEVE.IS_LEGEND;
													}

													//Фракция + левый/правый
													int currspducomm = localEVE.SCR[localEx].param_ship[kk].Fraction;
													if (localEVE.SCR[localEx].param_int_extra1[kk] == 1)
													{
														currspducomm += 100;
													}
													if (localEVE.SCR[localEx].param_int_extra1[kk] == 2)
													{
														currspducomm += 200;
													}
													currSID = currspducomm;

													Ship NEW_ENEMY_1 = T_Core.MySelf.InitShipAsPlayer(localEVE.SCR[localEx].param_ship[kk], 0, currspducomm,
														posx + H_math.GRADsin(rotate) * (20 + dst), posz + H_math.GRADcos(rotate) * (20 + dst), rotate + randomSwapp, false, true, 0.7f, has_Q, false, currSID, localEVE.SCR[localEx].param_loot[kk]);

													NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
													NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
													if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
													{
														Journal.singletone.Close_Journal();
													}

													T_Core.LastSpounedShip.InitedFromHere = localEVE;
												}
												else
												{
													initEventThis = localEVE;
													init_count++;

													int currspducomm = localEVE.SCR[localEx].param_ship[kk].Fraction;
													if (localEVE.SCR[localEx].param_int_extra1[kk] == 1)
													{
														currspducomm += 100;
													}
													if (localEVE.SCR[localEx].param_int_extra1[kk] == 2)
													{
														currspducomm += 200;
													}
													currSID = currspducomm;

													// Once init_count reaches the last index of
													// init_as_quest, the increment is undone and this
													// ship is not queued.
													if (init_count >= init_as_quest.Length - 1)
													{
														init_count--;
													}
													else
													{
														if (initEventThis == null)
														{
															init_as_quest[init_count] = false;
														}
														else
														{
															init_as_quest[init_count] = initEventThis.HAVE_QWEST || initEventThis.IS_LEGEND;
														}

														// Listed ships are queued with the change-team flag
														// off.
														init_as_questChangeTeam[init_count] = false;
														init_frac[init_count] = currspducomm;
														init_angle[init_count] = rotate + 20f;
														init_coord[init_count] = new Vector2(posx + H_math.GRADsin(rotate) * (20 + dst), posz + H_math.GRADcos(rotate) * (20 + dst));
														init_param[init_count] = localEVE.SCR[localEx].param_ship[kk];
														init_initial_frac[init_count] = currSID;
														init_loot[init_count] = localEVE.SCR[localEx].param_loot[kk];
													}
												}
											}
										}
										else
										{
											//парные кораблики

											int forcount = 1;
											if (fraction_parus != -1)
											{
												forcount++;
											}

											for (int iii = 0; iii < forcount; iii++)
											{
												// With two sides, the group opposing the player's
												// side gets 0.11 more factor. For example, bonusXP
												// 800 and factor 0.34 give 272, or 360 for the
												// opposing group.
												int val = Mathf.RoundToInt(bonusXP * hard);
												if (fraction_parus != -1)
												{
													if (T_Core.MyShip.FracIndex == fraction_can || T_Core.MyShip.FracIndex == fraction_can - 100)
													{
														if (iii == 1)
														{
															val = Mathf.RoundToInt(bonusXP * (hard + 0.11f));
														}
													}
													if (T_Core.MyShip.FracIndex == fraction_parus || T_Core.MyShip.FracIndex == fraction_parus - 200)
													{
														if (iii == 0)
														{
															val = Mathf.RoundToInt(bonusXP * (hard + 0.11f));
														}
													}
												}

												int pirInital_HP = Mathf.RoundToInt(val * 0.9f);
												int max_HP = 0;
												bool finedShip = true;

												// Each side group gets its own random spread and
												// facing offset.
												float randomDistanceFromSpawn = UnityEngine.Random.Range(10, 90);
												float randomSwapp = UnityEngine.Random.Range(-30, 70);


												for (int ii = 0; ii < 4; ii++)
												{
													if (ii == 2 || ii == 3)
													{
														if (UnityEngine.Random.Range(0, 100) <= 70)
														{
															continue;
														}
													}

													int fraction = fraction_can;
													int Enittyflag = tempFracCan;

													if (iii != 0)
													{
														fraction = fraction_parus;
														Enittyflag = tempFracParus;
													}

													float posx = T_Core.MyShip.transform.position.x;
													float posz = T_Core.MyShip.transform.position.z;
													// Each ship starts again from the base direction,
													// shifted by the group's spread plus 5 degrees per
													// ship index: down for the first side and up for the
													// second.
													float rotate = T_Core.MyShip.Ship_RotationCurr360 + 180f;
													if (MapOpenedPass)
													{
														rotate = -NewGlobalMap.singletone.ShipPoint.localRotation.eulerAngles.z + 90f;
													}

													if (iii == 0)
													{
														rotate -= randomDistanceFromSpawn + ii * 5;
													}
													else
													{
														rotate += randomDistanceFromSpawn + ii * 5;
													}

													ShipParams ps = null;

													// On map 3 the pick uses only the last 12 entries of
													// the enemy list, except on the 15 percent of rolls
													// above 0.85. Everywhere else it uses the entries
													// before the last 13.
													if (SavesManager.Profile.map.currentMapNumber != 3 || UnityEngine.Random.value > 0.85f)
													{
														int countOfMobsInTown = ShipListLoader.SingletoneEnemy.ShipParams.Count - 8 - 5;
														for (int jj = 0; jj < countOfMobsInTown; jj++)
														{
															if (ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction ||
																ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction - 100 ||
																ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction - 200)
															{
																if (ShipListLoader.SingletoneEnemy.ShipParams[jj].Base_MaxHP_Case > max_HP &&
																	ShipListLoader.SingletoneEnemy.ShipParams[jj].Base_MaxHP_Case <= pirInital_HP * 0.9f)
																{
																	max_HP = ShipListLoader.SingletoneEnemy.ShipParams[jj].Base_MaxHP_Case;
																	ps = ShipListLoader.SingletoneEnemy.ShipParams[jj];
																	finedShip = false;
																}
															}
														}

														if (ps == null && finedShip == true)
														{
															for (int jj = 0; jj < countOfMobsInTown; jj++)
															{
																if (ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction ||
																	ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction - 100 ||
																	ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction - 200)
																{
																	ps = ShipListLoader.SingletoneEnemy.ShipParams[jj];
																	finedShip = false;
																	break;
																}
															}
														}
													}
													else
													{
														for (int jj = ShipListLoader.SingletoneEnemy.ShipParams.Count - 7 - 5; jj < ShipListLoader.SingletoneEnemy.ShipParams.Count; jj++)
														{
															if (ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction ||
																ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction - 100 ||
																ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction - 200)
															{
																if (ShipListLoader.SingletoneEnemy.ShipParams[jj].Base_MaxHP_Case > max_HP &&
																	ShipListLoader.SingletoneEnemy.ShipParams[jj].Base_MaxHP_Case <= pirInital_HP * 0.9f)
																{
																	max_HP = ShipListLoader.SingletoneEnemy.ShipParams[jj].Base_MaxHP_Case;
																	ps = ShipListLoader.SingletoneEnemy.ShipParams[jj];
																	finedShip = false;
																}
															}
														}

														if (ps == null && finedShip == true)
														{
															for (int jj = ShipListLoader.SingletoneEnemy.ShipParams.Count - 7 - 5; jj < ShipListLoader.SingletoneEnemy.ShipParams.Count; jj++)
															{
																if (ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction ||
																	ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction - 100 ||
																	ShipListLoader.SingletoneEnemy.ShipParams[jj].Fraction == fraction - 200)
																{
																	ps = ShipListLoader.SingletoneEnemy.ShipParams[jj];
																	finedShip = false;
																	break;
																}
															}
														}
													}

													// The group ends when no ship could be picked.
													if (ps == null)
														break;


													val -= ps.Base_MaxHP_Case;
													pirInital_HP = val;
													max_HP = 0;
													//---

													float sttTargCoeff = 0.7f;

													//DISTANCE
													float dst = 3f;
													if (!MapOpenedPass)
													{
														dst += 9f;
													}


													// Probe points are 13 degrees apart here; a blocked
													// direction moves 7 degrees further out, for up to
													// 21 probes.
													int kk = 0;

													while (true)
													{
														kk++;
														float a = 13;
														float bb = 20 + dst;

														Vector3 SpounPnt1 = new Vector3(posx + H_math.GRADsin(rotate - a) * (bb), 10f, posz + H_math.GRADcos(rotate - a) * (bb));
														Vector3 SpounPnt2 = new Vector3(posx + H_math.GRADsin(rotate) * (bb), 10f, posz + H_math.GRADcos(rotate) * (bb));
														Vector3 SpounPnt3 = new Vector3(posx + H_math.GRADsin(rotate + a) * (bb), 10f, posz + H_math.GRADcos(rotate + a) * (bb));

														if (Physics.Raycast(SpounPnt2, Vector3.down, 12f) || Physics.Raycast(SpounPnt1, Vector3.down, 12f) || Physics.Raycast(SpounPnt3, Vector3.down, 12f))
														{
															if (iii == 0)
															{
																rotate -= 7;
															}
															else
															{
																rotate += 7;
															}
														}
														else
														{
															break;
														}

														if (kk > 20)
														{
															break;
														}
													}

													// From the map the ship spawns at once; early in
													// gameplay its params are reduced first.
													if (MapOpenedPass)
													{
														bool has_Q = false;
														if (localEVE != null)
														{
															has_Q = localEVE.HAVE_QWEST || localEVE.IS_LEGEND;
														}

														if (H_Core.MainGameplayTime < mobileDecreaseParamsTime)
														{
															ps = DecreaseShipParams(ps);
														}

														Ship NEW_ENEMY_1 = T_Core.MySelf.InitShipAsPlayer(ps, 0, fraction,
															posx + H_math.GRADsin(rotate) * (20 + dst), posz + H_math.GRADcos(rotate) * (20 + dst), rotate + randomSwapp, false, true, sttTargCoeff, has_Q, false, Enittyflag);

														NewControlling.EnemyInAGR = T_Core.LastSpounedShip;
														NewControlling.EnemyInVISION = T_Core.LastSpounedShip;
														if (NEW_UI_aditional.singletne.UI_Journal.activeSelf)
														{
															Journal.singletone.Close_Journal();
														}

														T_Core.LastSpounedShip.InitedFromHere = localEVE;
													}
													else
													{
														// At sea the ship is queued with the change-team
														// flag set and its side value as the fraction.
														initEventThis = localEVE;
														init_count++;

														// Here the slot's team flag is written inside the
														// bounds check.

														if (init_count >= init_as_quest.Length)
														{
															init_count--;
														}
														else
														{
															if (initEventThis == null)
															{
																init_as_quest[init_count] = false;
															}
															else
															{
																init_as_quest[init_count] = initEventThis.HAVE_QWEST || initEventThis.IS_LEGEND;
															}

															init_as_questChangeTeam[init_count] = true;
															init_frac[init_count] = fraction;
															init_angle[init_count] = rotate + 20f;
															init_coord[init_count] = new Vector2(posx + H_math.GRADsin(rotate) * (20 + dst), posz + H_math.GRADcos(rotate) * (20 + dst));
															init_param[init_count] = ps;
															init_initial_frac[init_count] = Enittyflag;
														}
													}
												}
											}
										}
									}
								};


								//вызов сражения с корабликом
								if (NewGlobalMap.MapShowed && SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.TUT_market)
								{
									int wasselectFightbar = -1;

									int fightbarcount = 0;
									if (FightBAR[0].activeSelf)
									{
										fightbarcount++;
									}
									if (FightBAR[1].activeSelf)
									{
										fightbarcount++;
									}
									if (FightBAR[2].activeSelf)
									{
										fightbarcount++;
									}

									// A new bar always appears when none is shown. With one bar
									// shown it needs a roll of 91 to 99 (9 percent), and with two
									// or more a roll of 96 to 99 (4 percent).
									if (fightbarcount == 0 || fightbarcount == 1 && UnityEngine.Random.Range(0, 100) > 90 || fightbarcount >= 2 && UnityEngine.Random.Range(0, 100) > 95)
									{
										// Takes the first free slot; nothing happens when all
										// three bars are shown.
										if (!FightBAR[0].activeSelf || !FightBAR[1].activeSelf || !FightBAR[2].activeSelf)
										{
											for (int tt = 0; tt < 3; tt++)
											{
												if (!FightBAR[tt].activeSelf)
												{
													wasselectFightbar = tt;
													break;
												}
											}

											// The manual action passes childDeleg to the map time
											// control, and the auto action calls childDelegAuto
											// directly.
											FightBAR_Delegate[wasselectFightbar] = null;
											FightBAR_DelegateAuto[wasselectFightbar] = null;
											FightBAR_Delegate[wasselectFightbar] = delegate ()
											{
												NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(childDeleg);
											};
											FightBAR_DelegateAuto[wasselectFightbar] = delegate ()
											{
												childDelegAuto();
											};

											int fraction_can = -1;
											int fraction_parus = -1;

											fraction_can = eve.SCR[ex].param_int[3] + 100;
											if (eve.SCR[ex].param_int[4] != -1)
												fraction_parus = eve.SCR[ex].param_int[4] + 200;

											if (fraction_parus != -1)
											{
												if (fraction_can - 100 == T_Core.MyShip.FracIndex || fraction_can - 200 == T_Core.MyShip.FracIndex)
													fraction_can = T_Core.MyShip.FracIndex;
												if (fraction_parus - 100 == T_Core.MyShip.FracIndex || fraction_parus - 200 == T_Core.MyShip.FracIndex)
													fraction_parus = T_Core.MyShip.FracIndex;
											}

											// Strips the side offset to get the base fraction. For
											// example, param_int[3] = 2 gives 102, which becomes
											// 2.
											int findirCheckFraction = fraction_can;
											if (findirCheckFraction >= 100)
											{
												findirCheckFraction -= 100;
											}

											//индификация пира для проверки
											if (findirCheckFraction >= 100)
											{
												findirCheckFraction -= 100;
											}


											// With one side, ally colours are used only when it is
											// the player's fraction, reputation with it is not
											// below -250, and the event is neither quest nor
											// legend. Two sides always use enemy colours.
											if (fraction_parus == -1)
											{
												if (findirCheckFraction != T_Core.MyShip.FracIndex || SavesManager.Fractions.fractionToPlayer[findirCheckFraction].Get() < -250)
												{
													FightBAR_skip1[wasselectFightbar].color = skipEnem1;
													FightBAR_skip2[wasselectFightbar].color = skipEnem3;
													FightBAR_skip3[wasselectFightbar].color = skipEnem2;
												}
												else if (eve.HAVE_QWEST || eve.IS_LEGEND)
												{
													FightBAR_skip1[wasselectFightbar].color = skipEnem1;
													FightBAR_skip2[wasselectFightbar].color = skipEnem3;
													FightBAR_skip3[wasselectFightbar].color = skipEnem2;
												}
												else
												{
													FightBAR_skip1[wasselectFightbar].color = skipAllay1;
													FightBAR_skip2[wasselectFightbar].color = skipAllay3;
													FightBAR_skip3[wasselectFightbar].color = skipAllay2;
												}
											}
											else
											{
												FightBAR_skip1[wasselectFightbar].color = skipEnem1;
												FightBAR_skip2[wasselectFightbar].color = skipEnem3;
												FightBAR_skip3[wasselectFightbar].color = skipEnem2;
											}



											FightBAR_skip1[wasselectFightbar].fillAmount = 1.0f;
											FightBAR_skip2[wasselectFightbar].fillAmount = 1.0f;
											FightBAR_skip3[wasselectFightbar].fillAmount = 1.0f;
											FightBAR_f1[wasselectFightbar].gameObject.SetActive(true);
											// Each flag shows the base fraction of its side, with
											// 0, 100 or 200 removed.
											if (fraction_can < 100)
											{
												FightBAR_f1[wasselectFightbar].sprite = NewGlobalMap.singletone.FractionFlags[fraction_can];
											}
											else if (fraction_can < 200)
											{
												FightBAR_f1[wasselectFightbar].sprite = NewGlobalMap.singletone.FractionFlags[fraction_can - 100];
											}
											else if (fraction_can < 300)
											{
												FightBAR_f1[wasselectFightbar].sprite = NewGlobalMap.singletone.FractionFlags[fraction_can - 200];
											}


											FightBAR_skipValue[wasselectFightbar] = 1.0f;

											FightBar_event[wasselectFightbar] = eve;
											// param_int[1] sets the fill speed as its reciprocal;
											// a value of 0 or less means no speed.
											if (eve.SCR[ex].param_int[1] > 0)
											{
												FightBAR_skipSpeed[wasselectFightbar] = 1.0f / eve.SCR[ex].param_int[1];
											}
											else
											{
												FightBAR_skipSpeed[wasselectFightbar] = 0f;
											}

											// The auto button appears only for ordinary events
											// with a positive speed, so quests and legends have to
											// be fought.
											if (FightBAR_skipSpeed[wasselectFightbar] > 0 && !FightBar_event[wasselectFightbar].IS_LEGEND &&
												!FightBar_event[wasselectFightbar].HAVE_QWEST)
											{
												FightBAR_auto[wasselectFightbar].SetActive(true);
											}
											else
											{
												FightBAR_auto[wasselectFightbar].SetActive(false);
											}

											if (eve.SCR[ex].param_int[4] != -1)
											{
												FightBAR_f2[wasselectFightbar].gameObject.SetActive(true);
												if (fraction_parus < 100)
												{
													FightBAR_f2[wasselectFightbar].sprite = NewGlobalMap.singletone.FractionFlags[fraction_parus];
												}
												else if (fraction_parus < 200)
												{
													FightBAR_f2[wasselectFightbar].sprite = NewGlobalMap.singletone.FractionFlags[fraction_parus - 100];
												}
												else if (fraction_parus < 300)
												{
													FightBAR_f2[wasselectFightbar].sprite = NewGlobalMap.singletone.FractionFlags[fraction_parus - 200];
												}
											}
											else
											{
												FightBAR_f2[wasselectFightbar].gameObject.SetActive(false);
											}



											FightBAR_title[wasselectFightbar].text = H_Localization.GetTextLang(eve.NAME, eve.NAME);
											FightBAR_icon[wasselectFightbar].sprite = EventsIcons[UnityEngine.Random.Range(0, 7)];

											// Icon choice: index 5 when either side has base
											// fraction 4. Otherwise two sides use 6 or 0 by colour
											// set, and one side uses 3 before hour 6 and 4 from
											// then on.
											if (fraction_can == 4 || fraction_parus == 4 || fraction_can == 104 || fraction_parus == 104 || fraction_can == 204 || fraction_parus == 204)
											{
												FightBAR_icon[wasselectFightbar].sprite = EventsIcons[5];
											}
											else if (fraction_parus != -1)
											{
												if (FightBAR_skip1[wasselectFightbar].color == skipAllay1)
													FightBAR_icon[wasselectFightbar].sprite = EventsIcons[6];
												else
													FightBAR_icon[wasselectFightbar].sprite = EventsIcons[0];
											}
											else if (fraction_parus == -1)
											{
												if (SavesManager.Profile.map.time < 6)
												{
													FightBAR_icon[wasselectFightbar].sprite = EventsIcons[3];
												}
												else
												{
													FightBAR_icon[wasselectFightbar].sprite = EventsIcons[4];
												}

											}

											// The count becomes the number of shown bars plus this
											// one.
											int TradeZone_Reserv = 0;
											for (int jk = 0; jk < 3; jk++)
											{
												if (FightBAR[jk].activeSelf)
												{
													TradeZone_Reserv++;
												}
											}

											FightBAR_cnt = TradeZone_Reserv + 1;

											// A new bar starts hidden at -145 and rises to 50.
											// With one bar it sits at 0; with two, shown bars
											// shift left by 103 and the new one sits at 103; with
											// three, they shift again and the new one sits at 206.
											// For example, two bars end at -103 and 103, and three
											// at -206, 0 and 206.
											FightBAR_appearCURR[wasselectFightbar] = -145;
											FightBAR_appearTARG[wasselectFightbar] = 50;
											if (FightBAR_cnt == 1)
											{
												FightBAR_slide_CURR[wasselectFightbar] = 0;
												FightBAR_slide_TARG[wasselectFightbar] = 0;
											}
											else if (FightBAR_cnt == 2)
											{
												for (int jk = 0; jk < 3; jk++)
												{
													if (FightBAR[jk].activeSelf)
													{
														FightBAR_slide_TARG[jk] -= 103;
													}
												}
												FightBAR_slide_CURR[wasselectFightbar] = 103;
												FightBAR_slide_TARG[wasselectFightbar] = 103;
											}
											else if (FightBAR_cnt == 3)
											{
												for (int jk = 0; jk < 3; jk++)
												{
													if (FightBAR[jk].activeSelf)
													{
														FightBAR_slide_TARG[jk] -= 103;
													}
												}
												FightBAR_slide_CURR[wasselectFightbar] = 206;
												FightBAR_slide_TARG[wasselectFightbar] = 206;
											}

											FightBAR_rect[wasselectFightbar].anchoredPosition = new Vector2(FightBAR_slide_CURR[wasselectFightbar], FightBAR_appearCURR[wasselectFightbar]);
											FightBAR[wasselectFightbar].SetActive(true);
											FightBAR_icon[wasselectFightbar].GetComponent<Button>().interactable = true;

											// Shows the battle event tutorial once and saves its
											// flag.
											if (!SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.TUT_battle_event)
											{
												SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.TUT_battle_event = true;
												Sprite[] tutor_images = new Sprite[] { TUT.singletone.TutorImages[15] };
												string[] prepared_phrases = new string[] { "t_mobile_17" };
												M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile(string.Empty, prepared_phrases, tutor_images, "battleevent", true);
												H_Core.GLOBAL_SAVE(true, false, false, false);
											}
										}
									}
								}
								else
								{
									// While the team tutorial is done and the swimming tutorial is
									// not, the fight is not started.
									bool SocialEventIsApper = false;
									if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.TUT_team_main && !SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.TUT_swimming)
									{
										SocialEventIsApper = true;
									}

									if (!SocialEventIsApper)
									{
										childDeleg();
									}
								}
							}
						}
					}
				}
				break;
			// Choice message built from the texts param_str 0, 2, 4 and 6; a button is wired only
			// when its param_bool is set. With param_str[6] empty, only the first two answers are
			// passed.
			case 352:
				//в режиме таверны мы не даем запуск текста для флага до момента выхода из таверны
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && !TUT.TUT_enabled && !H_Network.TournamentMode)
				{
					ShowText_Event = eve;
					ShowText_EXE = ex;
					float ddx = 0;
					if (InTown && !NewGlobalMap.MapShowed)
					{
						ddx = -164;
					}

					H_Core.H_delegate f1 = (eve.SCR[ex].param_bool[0]) ? OnMultiChoiceFirstChoiceBtn : (H_Core.H_delegate)null;
					H_Core.H_delegate f2 = (eve.SCR[ex].param_bool[1]) ? OnMultiChoiceSecondChioceBtn : (H_Core.H_delegate)null;
					H_Core.H_delegate f3 = (eve.SCR[ex].param_bool[2]) ? OnMultiChoiceThirdChioceBtn : (H_Core.H_delegate)null;

					if (eve.SCR[ex].param_str[6] != string.Empty)
					{
						H_Message.ShowMessageChoice(eve.SCR[ex].param_str[0], eve.SCR[ex].param_str[2],
						eve.SCR[ex].param_str[4], eve.SCR[ex].param_str[6], f1, f2, f3);
					}
					else
					{
						H_Message.ShowMessageChoice(eve.SCR[ex].param_str[0], eve.SCR[ex].param_str[2],
						eve.SCR[ex].param_str[4], f1, f2);
					}

					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (InTown && !NewGlobalMap.MapShowed)
						{
							if (PirateAnimation.singletone != null)
							{
								PirateAnimation.singletone.gameObject.SetActive(true);
								H_camera.ChangeCamera("CameraNPC");
							}

						}

						Explore.DestroySeaContent();
					}
				}
				break;

			// Text window whose accept text is each localized param_str line followed by a
			// newline, appended to OverrideTextAccept.
			case 353:
				//в режиме таверны мы не даем запуск текста для флага до момента выхода из таверны
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && !TUT.TUT_enabled && !H_Network.TournamentMode)
				{
					ShowText_Event = eve;
					ShowText_EXE = ex;
					float ddx = 0;
					if (InTown && !NewGlobalMap.MapShowed)
					{
						ddx = -164;
					}
					
					foreach (string t in eve.SCR[ex].param_str)
						OverrideTextAccept += H_Localization.GetTextLang(t, string.Empty) + '\n';

					M_Event_ResultWin.singletone.SHOW_TEXT_WIN(ddx, Allowdecline, OverrideTextAccept, OverrideTextTitle, true);

					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (InTown && !NewGlobalMap.MapShowed)
						{
							if (PirateAnimation.singletone != null)
							{
								PirateAnimation.singletone.gameObject.SetActive(true);
								H_camera.ChangeCamera("CameraNPC");
							}

						}

						Explore.DestroySeaContent();
					}
				}
				break;

			// Conditional text: CheckMultChoice picks the first option whose conditions pass, and
			// with none the step waits. If that option's text is empty, the event moves on and
			// reruns without fights; otherwise that text is shown with the option's param_bool.
			case 354:
				//в режиме таверны мы не даем запуск текста для флага до момента выхода из таверны
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && !TUT.TUT_enabled && !H_Network.TournamentMode)
				{
					int checkCM = CheckMultChoice(eve, ex);

					if (checkCM == -1)
					{
						return;
					}

					if (eve.SCR[ex].param_str[checkCM] == string.Empty)
					{
						eve.EXE++;
						eve.debug_EXE++;
						Singletone.NEW_DisablingEnablingEventsPoint(null, false);
						return;
					}

					ShowText_Event = eve;
					ShowText_EXE = ex;
					float ddx = 0;
					if (InTown && !NewGlobalMap.MapShowed)
					{
						ddx = -164;
					}						
					
					foreach (string t in eve.SCR[ex].param_str)
						OverrideTextAccept += t + '\n';

					M_Event_ResultWin.singletone.SHOW_TEXT_WIN(ddx, Allowdecline, eve.SCR[ex].param_str[checkCM], OverrideTextTitle, eve.SCR[ex].param_bool[checkCM]);

					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (InTown && !NewGlobalMap.MapShowed)
						{
							if (PirateAnimation.singletone != null)
							{
								PirateAnimation.singletone.gameObject.SetActive(true);
								H_camera.ChangeCamera("CameraNPC");
							}

						}
						Explore.DestroySeaContent();
					}
				}
				break;

			// Same flow as command 13, but it raises the quest explore signal.
			case 359:
				//блокируем запуск слоя исследования в режиме добивания игрока и выхода из локации					

				if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
				{
					eve.Answer_BACK = true;
				}

				if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.QuestExploreAnsver = eve;
					Explore.QuestExploreSignal = true;
				}

				if (Explore.PlayerExitFromLocation)
				{
					Explore.PlayerExitFromLocation = false;
				}
				break;

			// Multi-phase fight point with the same marker and proximity check as command 77. Off
			// the map, with no phase running, the phase restarts from step 0 with filled
			// statistics.
			case 360:
				if (!T_Core.MyShip.InMapTown)
				{
					//отображаем карту
					if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber)
					{
						if (eve.SCR[ex].visualComponent != null)
						{
							for (int j = ex - 1; j >= 0; j--)
							{
								if (eve.SCR[j].visualComponent != null)
								{
									eve.SCR[j].visualComponent.SetActive(false);
								}
							}

							eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
							Refresh_small_icons(eve);
						}
					}
					else
					{
						if (eve.SCR[ex].visualComponent != null)
						{
							eve.SCR[ex].visualComponent.SetActive(false);
						}
					}


					if (eve.SCR[ex].visualComponent == null || !NewGlobalMap.MapShowed &&
						eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber &&
						Math.Abs((((T_Core.MyShip.transform.position.x + NewGlobalMap.OFFSET.x) /
						NewGlobalMap.SCALE_COORD) -
						eve.SCR[ex].param_flo[0])) <
						0.21f &&
						Math.Abs((((T_Core.MyShip.transform.position.z + NewGlobalMap.OFFSET.z) /
						NewGlobalMap.SCALE_COORD) -
						 eve.SCR[ex].param_flo[1])) <
						0.21f)
					{

						if (!NewGlobalMap.MapShowed && !mtsfStarted)
						{
							initEventThis = eve;
							initEventThis.SCR[initEventThis.EXE].waterMultiPhase.stepNumber = 0;
							mtsfStarted = true;
							eve.SCR[ex].waterMultiPhase.FillEmptyStatistics();
						}
					}
				}
				break;

			// Two-answer choice in the result window: the text is param_str[0] and the answers are
			// param_str[2] and param_str[4].
			case 364:
				//в режиме таверны мы не даем запуск текста для флага до момента выхода из таверны
				if (!M_Event_ResultWin.singletone.MySelf.activeSelf && ShowText_Event == null && !TUT.TUT_enabled && !H_Network.TournamentMode)
				{
					ShowText_Event = eve;
					ShowText_EXE = ex;
					float ddx = 0;
					if (InTown && !NewGlobalMap.MapShowed)
					{
						ddx = -164;
					}

					H_Core.H_delegate f1 = (eve.SCR[ex].param_bool[0]) ? OnMultiChoiceFirstChoiceBtn : (H_Core.H_delegate)null;
					H_Core.H_delegate f2 = (eve.SCR[ex].param_bool[1]) ? OnMultiChoiceSecondChioceBtn : (H_Core.H_delegate)null;

					M_Event_ResultWin.singletone.SHOW_TEXT_WIN_CHOICE(eve.SCR[ex].param_str[2],
					eve.SCR[ex].param_str[4], ddx, Allowdecline, eve.SCR[ex].param_str[0], OverrideTextTitle, false,
					f1, f2);

					if (!Explore.Singletone.FREE_EXPLORE)
					{
						if (InTown && !NewGlobalMap.MapShowed)
						{
							if (PirateAnimation.singletone != null)
							{
								PirateAnimation.singletone.gameObject.SetActive(true);
								H_camera.ChangeCamera("CameraNPC");
							}

						}

						Explore.DestroySeaContent();
					}
				}
				break;

			// Same flow as command 13, but it raises the arena signal.
			case 365:
				//блокируем запуск слоя исследования в режиме добивания игрока и выхода из локации					

				if (NewGlobalMap.MapShowed || Explore.PlayerExitFromLocation)
				{
					eve.Answer_BACK = true;
				}

				if (!Explore.ExploreMode && !H_Network.TournamentMode && !NewGlobalMap.MapShowed && !Explore.PlayerExitFromLocation)
				{
					Explore.ArenaAnsver = eve;
					Explore.ArenaSignal = true;
				}

				if (Explore.PlayerExitFromLocation)
				{
					Explore.PlayerExitFromLocation = false;
				}
				break;
		}
	}

	/// <summary>
	/// Evaluates IF step ex of eve for command itcmd, stores the result in PassThisIF for the icon
	/// scans, and returns it. Some commands also change counters, visuals or mail buttons on every
	/// call.
	/// </summary>
	public bool PassIF(NewEvent eve, int ex, int itcmd)
	{
		bool answer = true;

		switch (itcmd)
		{
			// Counter commands pass once the saved counter reaches param_int[0]; commands 27, 29
			// and 30 compare against param_int[1] instead.
			case 1:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0]) answer = false;
				break;
			case 7:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0]) answer = false;
				break;
			case 14:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0]) answer = false;
				break;
			// Passes only while the referenced event is not enabled.
			case 20:
				if (eve.SCR[ex].param_event[0].ENABLE.Get() == 1) answer = false;
				break;
			// The rounded hour must lie within [param_int[0], param_int[1]]; for example, 17.6
			// rounds to 18.
			case 3:
				int hour = Mathf.RoundToInt(SavesManager.Profile.map.time);
				if (hour < eve.SCR[ex].param_int[0] || hour > eve.SCR[ex].param_int[1]) answer = false;
				break;
			// The day must be in range and the month must leave a remainder of 1 when divided by
			// 3, as months 1, 4, 7 and 10 do.
			case 21:
				int day = (int)SavesManager.Profile.map.day;
				int month = (int)SavesManager.Profile.map.month;
				if (day < eve.SCR[ex].param_int[0] || day > eve.SCR[ex].param_int[1] || month % 3 != 1) answer = false;
				break;
			case 22:
				int month2 = (int)SavesManager.Profile.map.month;
				if (month2 < eve.SCR[ex].param_int[0] || month2 > eve.SCR[ex].param_int[1]) answer = false;
				break;
			// Reputation with fraction param_int[0] must lie within [param_int[1], param_int[2]].
			case 23:
				int fr = SavesManager.Fractions.fractionToPlayer[eve.SCR[ex].param_int[0]].Get();
				if (fr < eve.SCR[ex].param_int[1] || fr > eve.SCR[ex].param_int[2]) answer = false;
				break;
			// Passes when any equipment slot holds the param_tovar[0] item; empty slots compare as
			// null.
			case 24:
				bool towerCheckResult = false;
				for (int i = 0; i < SavesManager.Profile.allSlotsEqIndx.Length; i++) //Идем по всем слотам
				{
					Tovar towar = null;
					int index = SavesManager.Profile.allSlotsEqIndx[i].Get();
					if (index != -1 && SavesManager.Profile.itemProduct[index] >= 0)
					{
						towar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[index]];
					}


					if (eve.SCR[ex].param_tovar[0] == towar)
					{
						towerCheckResult = true;
						break;
					}
				}
				if (!towerCheckResult) answer = false;
				break;
			// param_int lists statistic IDs and param_int_extra1 the minimum for each, and every
			// minimum must be met; command 26 does the same for skills.
			case 25:
				for (int i = 0; i < eve.SCR[ex].param_int.Count; i++)
				{
					if (SavesManager.Statictics.GetStatisticValue(eve.SCR[ex].param_int[i].ToEnum<StatisticParameters>()) < eve.SCR[ex].param_int_extra1[i])
					{
						answer = false;
						break;
					}
				}
				break;
			case 26:
				for (int i = 0; i < eve.SCR[ex].param_int.Count; i++)
				{
					if (SavesManager.Profile.skills.GetSkillLevel(eve.SCR[ex].param_int[i].ToEnum<SkillTypes>()) < eve.SCR[ex].param_int_extra1[i])
					{
						answer = false;
						break;
					}
				}
				break;
			case 27:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1]) answer = false;
				break;
			case 29:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1]) answer = false;
				break;
			case 30:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1]) answer = false;
				break;
			// Holding check: -2 checks piastres, -1 checks gold, and other values check a goods
			// count.
			case 19:
				int towarIndex = eve.SCR[ex].param_int[0];
				int towarCount = eve.SCR[ex].param_int[1];

				if (towarIndex == -2)
				{
					if (SavesManager.Profile.piastresAmount < towarCount) answer = false;
				}
				else if (towarIndex == -1)
				{
					if (SavesManager.Profile.goldAmount < towarCount) answer = false;
				}
				else if (SavesManager.Profile.GetTowarCountUNIVERSAL(towarIndex) < towarCount) answer = false;
				break;
			// The shell count is checked in the storage of param_event[0]'s SaveIndex.
			case 35:
				int shellType = eve.SCR[ex].param_tovar[0]._SysIndex;
				int shellCount = eve.SCR[ex].param_int[0];
				if (SavesManager.Profile.GetTowarCountUNIVERSAL(shellType, eve.SCR[ex].param_event[0].SaveIndex) < shellCount) answer = false;
				break;
			// Zone arrival on the current map. Each param_vec3 entry is a circle with centre (x,
			// y) and radius z, tested against the map marker. Inside, the counter rises (by 2 when
			// the map is hidden) and the step fails until it reaches param_int[1]; the next call
			// inside resets it and passes. For example, a limit of 3 on the map fails three calls,
			// then passes.
			case 41:
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && !TUT.TUT_enabled && !H_Network.TournamentMode)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
					}

					bool passMe = false;

					for (int kk = 0; kk < eve.SCR[ex].param_vec3.Count; kk++)
					{
						Vector2 v1 = new Vector2(eve.SCR[ex].param_vec3[kk].x, eve.SCR[ex].param_vec3[kk].y);
						float dd = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), v1);
						if (dd <= eve.SCR[ex].param_vec3[kk].z)
						{
							passMe = true;
							break;
						}
					}

					if (passMe)
					{
						if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[1])
						{

							passMe = false;
							eve.SCR[ex].param_int_save += 1;

							if (!NewGlobalMap.MapShowed)
							{
								eve.SCR[ex].param_int_save += 1;
							}
						}
						else
						{
							eve.SCR[ex].param_int_save.Set(0);
						}
					}

					if (!passMe)
						answer = false;
				}
				else
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(false);
					}
					answer = false;
				}
				break;
			// Fails while the marker is inside any circle. Off the current map, or in tutorial or
			// tournament, it passes and hides the visual.
			case 42:
				if (eve.SCR[ex].param_int[0] == SavesManager.Profile.map.currentMapNumber && !TUT.TUT_enabled && !H_Network.TournamentMode)
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(eve.ShowOnMap);
					}

					bool passMe = false;

					Vector2 v1;
					float dd;
					for (int kk = 0; kk < eve.SCR[ex].param_vec3.Count; kk++)
					{
						v1 = new Vector2(eve.SCR[ex].param_vec3[kk].x, eve.SCR[ex].param_vec3[kk].y);
						dd = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), v1);
						if (dd <= eve.SCR[ex].param_vec3[kk].z)
						{
							passMe = true;
							break;
						}
					}

					if (passMe)
						answer = false;
				}
				else
				{
					if (eve.SCR[ex].visualComponent != null)
					{
						eve.SCR[ex].visualComponent.SetActive(false);
					}
				}
				break;
			// While the counter is 0 and the player is in the town of param_event[0], a mail
			// button appears whose action sets the counter to 1 and reruns this event.
			case 36:
				if (eve.SCR[ex].param_int_save.Get() == 0)//мы ещё не видели это действие
				{
					if (!TUT.TUT_enabled && !H_Network.TournamentMode)
					{
						if (InTown && answer && Town_Event == eve.SCR[ex].param_event[0])
						{
							ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);

							NewEvent passitEx = eve;
							int passitExe = ex;
							ConfigPanel.Twn_Btn_MAIL_delegate = delegate ()
							{
								passitEx.SCR[passitExe].param_int_save.Set(1);
								NEW_DisablingEnablingEventsPoint(passitEx, false);
							};
						}
					}
					else if (H_Network.TournamentMode)
					{
						ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(false);
					}
					answer = false;//ПЕРВОЕ показывает визуально, а второй раз всё как надо 
				}
				break;
			// Town visits: param_event lists the towns and param_bool marks those visited. The
			// button for an unvisited town marks it and counts one visit; the final needed visit
			// reruns the event, while earlier ones show a town-visit window.
			case 37:
				if (eve.SCR[ex].param_int_save.Get() < eve.SCR[ex].param_int[0])
				{
					if (InTown && answer && !H_Network.TournamentMode)
					{
						int IndexTardet = -1;
						for (int kk = 0; kk < eve.SCR[ex].param_event.Count; kk++)
						{
							if (Town_Event == eve.SCR[ex].param_event[kk])
							{
								IndexTardet = kk;
								break;
							}
						}

						if (IndexTardet != -1)
						{
							if (!eve.SCR[ex].param_bool[IndexTardet])
							{
								ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(true);

								NewEvent passitEx = eve;
								int passitExe = ex;
								int passitTindex = IndexTardet;
								string Pass_title = eve.NAME;
								string Pass_text = eve.SCR[ex].param_str[IndexTardet];

								if (eve.SCR[ex].param_int_save.Get() == eve.SCR[ex].param_int[0] - 1)
								{
									ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate = delegate ()
									{
										passitEx.SCR[passitExe].param_bool[passitTindex] = true;
										passitEx.SCR[passitExe].param_int_save += 1;
										NEW_DisablingEnablingEventsPoint(passitEx, false);
									};
								}
								else
								{
									ConfigPanel.Twn_Btn_MAIL_TownVisit_delegate = delegate ()
									{
										passitEx.SCR[passitExe].param_bool[passitTindex] = true;
										passitEx.SCR[passitExe].param_int_save += 1;
										M_Event_ResultWin.singletone.SYS_RUN_WIN_as_townVisit(Pass_title, Pass_text, -164f);
									};
								}
							}
						}
					}
					else if (H_Network.TournamentMode)
					{
						ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(false);
					}
					answer = false;
				}
				break;
			// Passes and enables its nextQuest when an option matches; fails when none does.
			case 350:
				int checkMC = CheckMultChoice(eve, ex);
				if (checkMC != -1)
				{
					if (eve.SCR[ex].multiChoice[checkMC].nextQuest != string.Empty)
					{
						EnableQuest(eve.SCR[ex].multiChoice[checkMC].nextQuest);
					}
				}
				else
				{
					answer = false | checkMC != -1;
				}
				break;
			// Mail by town ID. lastTownShown keeps the button from being set up again in the same
			// town and is cleared outside town; pressing the button sets the counter to 1 and
			// reruns the event.
			case 355:
				if (eve.SCR[ex].param_int_save.Get() <= 0)//мы ещё не видели это действие
				{
					if (InTown && answer && !H_Network.TournamentMode && eve.SCR[ex].lastTownShown != Town_Event.ID)
					{
						eve.SCR[ex].lastTownShown = Town_Event.ID;

						int IndexTardet = -1;
						for (int kk = 0; kk < eve.SCR[ex].param_event_ids.Count; kk++)
						{
							if (Town_Event.ID == eve.SCR[ex].param_event_ids[kk])
							{
								IndexTardet = kk;
								break;
							}
						}

						if (IndexTardet != -1)
						{
							ConfigPanel.Singleton.Twn_Btn_MAIL.SetActive(true);

							NewEvent passitEx = eve;
							int passitExe = ex;

							ConfigPanel.Twn_Btn_MAIL_delegate = delegate ()
							{
								passitEx.SCR[passitExe].param_int_save.Set(1);

								NEW_DisablingEnablingEventsPoint(passitEx, false);
							};
						}
					}
					else if (H_Network.TournamentMode)
					{
						ConfigPanel.Singleton.Twn_Btn_MAIL_TownVisit.SetActive(false);
					}
					if (!InTown)
						eve.SCR[ex].lastTownShown = string.Empty;
					answer = false;
				}
				break;
			// Passes once the saved counter is above 0.
			case 356:
				if ((int)eve.SCR[ex].param_int_save <= 0) answer = false;
				break;
			// param_int[0] is the total needed, and the later entries are item IDs whose held
			// counts are subtracted from it. For example, needing 10 while holding 4 and 7 leaves
			// -1, which passes.
			case 363:
				int itemCount = eve.SCR[ex].param_int[0];
				for (int kk = 1; kk < eve.SCR[ex].param_int.Count; kk++)
				{
					itemCount -= SavesManager.Profile.GetTowarCountUNIVERSAL(eve.SCR[ex].param_int[kk]);
				}
				if (itemCount > 0) answer = false;
				break;
		}

		eve.SCR[ex].PassThisIF = answer;
		return answer;
	}

	/// <summary>
	/// Returns the index of the first option of step index whose conditions all hold, or -1. An
	/// option with no conditions matches immediately.
	/// </summary>
	int CheckMultChoice(NewEvent eve, int index)
	{
		bool answer = true;

		int i = 0;
		for (; i < eve.SCR[index].multiChoice.Count; i++)
		{
			answer = true;
			List<TaskCondition> conditions = eve.SCR[index].multiChoice[i].conditions;
			for (int j = 0; j < conditions.Count; j++)
			{
				switch (conditions[j].type)
				{
					case TaskTypes.IfHasItem:
						if (SavesManager.Profile.GetTowarCountUNIVERSAL(conditions[j].valueName) < conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfHasPiastrs:
						if (SavesManager.Profile.piastresAmount < conditions[j].valueCount)
							answer = false;
						break;
					// Reputation tests are strict, so a value equal to valueCount fails both of
					// them.
					case TaskTypes.IfFactionReputationMoreThan:
						if (SavesManager.Profile.fractions.fractionToPlayer[int.Parse(conditions[j].valueName)].Get() <= conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfFactionReputationLessThan:
						if (SavesManager.Profile.fractions.fractionToPlayer[int.Parse(conditions[j].valueName)].Get() >= conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfItemEquipped:
						bool towerCheckResult = false;
						for (int k = 0; k < SavesManager.Profile.allSlotsEqIndx.Length; k++)
						{
							Tovar towar = null;
							int index2 = SavesManager.Profile.allSlotsEqIndx[k].Get();
							if (index2 != -1 && SavesManager.Profile.itemProduct[index2] >= 0)
							{
								towar = ConfigPanel.Singleton.TowarListLoad.Tovars[SavesManager.Profile.itemProduct[index2]];
							}
							if (towar != null && conditions[j].valueName == towar._ID)
							{
								towerCheckResult = true;
								break;
							}
						}
						if (!towerCheckResult)
							answer = false;
						break;
					case TaskTypes.IfSkillLevelReached:
						if (SavesManager.Profile.skills.GetSkillLevel(int.Parse(conditions[j].valueName).ToEnum<SkillTypes>()) < conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfStatisticsReached:
						if (SavesManager.Statictics.GetStatisticValue(int.Parse(conditions[j].valueName).ToEnum<StatisticParameters>()) < conditions[j].valueCount)
							answer = false;
						break;
					// The rounded hour is compared with valueCount, and an equal hour passes both
					// tests.
					case TaskTypes.IfTimeIsLessThan:
						if (Mathf.RoundToInt(SavesManager.Profile.map.time) > conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfTimeIsMoreThan:
						if (Mathf.RoundToInt(SavesManager.Profile.map.time) < conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfDestroyedInPreviousFight:
						if (conditions[j].counterForTask < conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfBoardedInPreviousFight:
						if (conditions[j].counterForTask < conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfBoardedSpecialShipInPreviousFight:
					case TaskTypes.IfDestroyedSpecialShipInPreviousFight:
						if (conditions[j].counterForTask <= 0)
							answer = false;
						break;
					// Counts TW_1 to TW_5 together.
					case TaskTypes.IfHaveInjuredSailsmens:
						int generalcounter = 0;
						for (int k = 0; k < 5; k++)
						{
							generalcounter += SavesManager.Profile.GetTowarCountUNIVERSAL("TW_" + (k + 1).ToString());
						}
						if (generalcounter < conditions[j].valueCount)
							answer = false;
						break;
					case TaskTypes.IfHaveAmmountOfDifferntItems:
						int count = conditions[j].valueCount;
						foreach (string value in conditions[j].paramsString)
						{
							count -= SavesManager.Profile.GetTowarCountUNIVERSAL(value);
						}
						if (count > 0)
							answer = false;
						break;
				}
				if (!answer) break;
			}
			if (answer) break;
		}

		return answer ? i : -1;
	}

	/// <summary>
	/// Runs DO step ex and returns whether the events pass may advance. Unhandled commands and
	/// failed actions return false, which stops the pass on this step until a later call.
	/// </summary>
	public bool Do_it(NewEvent eve, int ex, int itcmd)
	{
		bool goOn = false;

		switch (itcmd)
		{
			// Writes param_int[0] into the first command 34 step of the target event and toggles
			// marker child 5 (value above 100) and child 6 (value below 100); exactly 100 shows
			// neither.
			case 40:
				for (int kk = 0; kk < eve.SCR[ex].param_event[0].SCR.Count; kk++)
				{
					if (eve.SCR[ex].param_event[0].SCR[kk].cmd == 34)
					{
						eve.SCR[ex].param_event[0].SCR[kk].param_int_save.Set(eve.SCR[ex].param_int[0]);
						int PointPosition = eve.SCR[ex].param_int[0];
						eve.SCR[ex].param_event[0].SCR[kk].visualComponent.transform.GetChild(5).gameObject.SetActive(PointPosition > 100);
						eve.SCR[ex].param_event[0].SCR[kk].visualComponent.transform.GetChild(6).gameObject.SetActive(PointPosition < 100);
						break;
					}
				}
				goOn = true;
				break;
			case 12:
				SavesManager.Fractions.ChangeFrac2Player(eve.SCR[ex].param_int[0], eve.SCR[ex].param_int[1]);
				goOn = true;
				break;

			// Enables another event as EnableQuest does, with optional block days from
			// param_int[0].
			case 31:
				foreach (NewEvent eve2 in Singletone.NewEventsList)
				{
					if (eve2.ID == eve.SCR[ex].param_str[0])
					{
						eve2.ENABLE.Set(1);
						eve2.EXE.Set(0);
						eve2.debug_EXE = 0;
						eve2.DaysTo_Block.Set(0);
						if (eve.SCR[ex].param_int.Count > 0)
						{
							eve2.DaysTo_Block.Set(eve.SCR[ex].param_int[0]);
						}

						//Затем выключаем визуальную часть
						for (int jj = 0; jj < eve2.SCR.Count; jj++)
						{
							if (eve2.SCR[jj].visualComponent != null)
							{
								eve2.SCR[jj].visualComponent.SetActive(false);
							}
						}

						NEW_DisablingEnablingEventsPoint(eve2, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf);

						for (int ix = 0; ix < eve2.SCR.Count; ix++)
						{
							if (eve2.SaveIndex == -1)
							{
								if ((int)eve2.SCR[ix].param_int_save != -1)
								{
									eve2.SCR[ix].param_int_save.Set(0);
								}
								if (eve2.SCR[ix].cmd == 37)
								{
									for (int ii = 0; ii < eve2.SCR[ix].param_bool.Count; ii++)
									{
										eve2.SCR[ix].param_bool[ii] = false;
									}
								}
							}
						}

						if (eve2.NewQwestInJournal)
						{
							eve2.NewQwestInJournal = false;
							Singletone.CheckNewJournalMessage();
						}
						break;
					}
				}
				goOn = true;
				break;


			// Disables the named event, setting legends to 2 and others to 0, hides its visuals
			// and optionally sets DaysTo_Unblock.
			case 32:
				foreach (NewEvent eve3 in Singletone.NewEventsList)
				{
					if (eve3.ID == eve.SCR[ex].param_str[0])
					{
						if (eve3.IS_LEGEND)
						{
							eve3.ENABLE.Set(2);
						}
						else
						{
							eve3.ENABLE.Set(0);
						}

						for (int jj = 0; jj < eve3.SCR.Count; jj++)
						{
							if (eve3.SCR[jj].visualComponent != null)
							{
								eve3.SCR[jj].visualComponent.SetActive(false);
							}
						}

						if (eve.SCR[ex].param_int.Count > 0)
						{
							eve3.DaysTo_Unblock.Set(eve.SCR[ex].param_int[0]);
						}
						break;
					}
				}
				goOn = true;
				break;


			// Map change. Without unlocked maps, and off the map, the shop prompt opens instead;
			// the step counts as done in every case.
			case 33:
				if (!Purchaser.Instance.IsMapsUnlocked() && !NewGlobalMap.MapShowed)
				{
					H_Message.ShowMessage("unlock_map", "yes", "no", ShopDialogNew.ActivateShopAccepted, null);
					Analytics.singletone.EventShopGoTO();
				}
				else
				{
					int passLmapIndex = eve.SCR[ex].param_int[0];
					// Loads map param_int[0] after clearing the track and the open world, saving
					// before and after the load, then restores the map UI, title and respawn data.
					H_Core.H_delegate loadMap = delegate ()
					{
						//очищаем трек
						NewGlobalMap.ClearMapTrack();

						NewGlobalMap.singletone.ClearOpenWorld();

						H_Core.GLOBAL_SAVE(false, false, true, false);
						MapLoader.singletone.LOAD_MAP(passLmapIndex);
						H_Core.GLOBAL_SAVE(true, true, true, true);

						NEW_UI_aditional.singletne.UI_map.SetActive(true);
						NEW_UI_aditional.singletne.UI_journBtn.SetActive(true);
						NEW_UI_aditional.singletne.UI_base_down.SetActive(true);
						NEW_UI_aditional.singletne.UI_base_MENU_HELP.SetActive(true);

						NEW_UI_aditional.singletne.Map_title_text.text = H_Localization.GetTextLang("mapname_" + passLmapIndex, string.Empty);
						NEW_UI_aditional.singletne.Map_title.SetActive(true);
						NEW_UI_aditional.singletne.Map_title_text.color = new Color32(231, 222, 156, 255);
						NEW_UI_aditional.singletne.Map_title_bg.color = new Color32(0, 17, 24, 230);

						NEW_DisablingEnablingEventsPoint(null, false);
						NewGlobalMap.singletone.SaveRespawnParameters();
					};

					// On the map a black screen covers the load; otherwise the map opens first,
					// with the load as its callback.
					if (NewGlobalMap.MapShowed)
					{
						H_blackScreen.CallBlackScreen(loadMap);
					}
					else
					{
						NewGlobalMap.singletone.ShowMap(true, loadMap, true);
					}
				}
				goOn = true;
				break;

			// Marks the quest as new in the journal the first time and reports that it started.
			case 38:
				if (!eve.NewQwestInJournal)
				{
					Analytics.singletone.EventQuestStarted(eve);

					Singletone.NewTask_journ_btn.SetActive(true);
					Singletone.NewTask_main_btn.SetActive(true);
					eve.NewQwestInJournal = true;
				}
				goOn = true;
				break;

			case 301:
				if (eve.NewQwestInJournal)
				{
					eve.NewQwestInJournal = false;
					Singletone.CheckNewJournalMessage();
				}
				goOn = true;
				break;

			// Restart: hides visuals, zeroes counters except on command 34 steps, clears visit
			// flags and sets EXE to -1. The pass then adds one, so the event starts again at step
			// 0.
			case 303:
				//Затем выключаем визуальную часть
				for (int kkl = 0; kkl < eve.SCR.Count; kkl++)
				{
					if (eve.SCR[kkl].visualComponent != null)
					{
						eve.SCR[kkl].visualComponent.SetActive(false);
					}
				}

				for (int ix = 0; ix < eve.SCR.Count; ix++)
				{
					if (eve.SCR[ix].cmd != 34)
					{
						if ((int)eve.SCR[ix].param_int_save != -1)
						{
							eve.SCR[ix].param_int_save.Set(0);
						}
					}
					if (eve.SCR[ix].cmd == 37)
					{
						for (int ii = 0; ii < eve.SCR[ix].param_bool.Count; ii++)
						{
							eve.SCR[ix].param_bool[ii] = false;
						}
					}
				}

				if (eve.NewQwestInJournal)
				{
					eve.NewQwestInJournal = false;
					Singletone.CheckNewJournalMessage();
				}


				eve.EXE.Set(-1);
				eve.debug_EXE = -1;

				goOn = true;
				break;

			// Reward step, skipped while WillReciveGlobal is set. trophyId counts the
			// ChangeItemAmount steps directly before this one. For example, with ex 7, steps 5 and
			// 6 of that kind and step 4 not, it is 2.
			case 11:
				if (!M_Event_ResultWin.WillReciveGlobal)
				{
					int trophyId = 0;
					for (int kk = ex - 1; kk >= 0; kk--)
					{
						if (eve.SCR[kk].CmdAsEnum != CommandTypes.ChangeItemAmount)
						{
							trophyId = (ex - kk) - 1;
							break;
						}
					}

					// When a choice is required, only the chosen trophy is granted.
					if (!M_Event_ResultWin.RequireChoose || trophyId == M_Event_ResultWin.singletone.SelectedTrophy)
					{
						int tower_index = eve.SCR[ex].param_int[0];
						int towar_count = eve.SCR[ex].param_int[1];

						//Выдаем выбранные пиастры
						if (tower_index == -200)
						{
							SavesManager.Profile.ChangePiastres(M_Event_ResultWin.ChooseCOUNT[trophyId], true);
						}
						//выдаем пиастры
						else if (tower_index == -2)
						{
							towar_count *= towar_count > 0 ? Purchaser.BoosterMult : 1;
							SavesManager.Profile.ChangePiastres(towar_count, true);
						}
						//выдаем золото
						else if (tower_index == -1)
						{
							SavesManager.Profile.ChangeGold(towar_count);
							if (towar_count > 0)
							{
								H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5f, false, "+" + towar_count.ToString() + " ");
							}
							else
							{
								H_Notify.AddNotify(H_Notify.singletone.Gold_Icon, 5f, false, towar_count.ToString() + " ", false, true, false);
							}
						}
						else
						{
							Tovar curr_tov = null;
							if (tower_index <= -201)
							{
								curr_tov = M_Event_ResultWin.ChooseTov[trophyId];
								towar_count = M_Event_ResultWin.ChooseCOUNT[trophyId];
							}
							else
							{
								curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars[tower_index];
							}

							if (curr_tov != null)
							{

								// Positive counts are added; other counts are removed by their
								// absolute value.
								if (towar_count > 0)
								{
									bool is_officer = false;
									is_officer = curr_tov.IsOfficer;
									SavesManager.Profile.AddTovarUNIVERSAL(curr_tov._SysIndex, towar_count, 0, is_officer);
									H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "+" + towar_count.ToString() + " ", curr_tov._Type == AWE_global.SlotType.Flag || curr_tov._Type == AWE_global.SlotType.Fraction);
								}
								else
								{
									SavesManager.Profile.DecTowarUNIVERSAL(curr_tov._SysIndex, -towar_count);
									H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, towar_count.ToString() + " ", curr_tov._Type == AWE_global.SlotType.Flag || curr_tov._Type == AWE_global.SlotType.Fraction, true, false);
								}
							}
						}
					}
				}
				goOn = true;
				break;

			// Adds or removes goods in the storage of param_event[0], unless a choice is required.
			case 17:
				if (!M_Event_ResultWin.RequireChoose)
				{
					int tower_index2 = eve.SCR[ex].param_int[0];
					int towar_count2 = eve.SCR[ex].param_int[1];

					Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars[tower_index2];

					int index = eve.SCR[ex].param_event[0].SaveIndex;
					if (towar_count2 > 0)
					{
						SavesManager.Profile.AddTovarUNIVERSAL(tower_index2, towar_count2, index);
					}
					else
					{
						SavesManager.Profile.DecTowarUNIVERSAL(tower_index2, -towar_count2, index);
					}
				}
				goOn = true;
				break;

			// Moves the named event to its last step. goOn stays false, so the pass stops on this
			// step and runs it again on the next pass.
			case 351:
				foreach (NewEvent next in Singletone.NewEventsList)
				{
					if (next.ID == eve.SCR[ex].param_str[0])
					{
						next.EXE = next.SCR.Count - 1;
						next.debug_EXE = next.SCR.Count - 1;
						break;
					}
				}
				break;

			// Removes crew and TW goods. -1 removes every tier. A number is first capped at what
			// is held, then taken from random tiers 1 to 5 in TA, TP, TC order; the cap lets the
			// loop end.
			case 358:
				int clearCountSail = eve.SCR[ex].param_int[0];
				int clearCountFood = eve.SCR[ex].param_int[1];

				if (clearCountSail == -1)
				{
					for (int kk = 0; kk < 5; kk++)
					{
						RemoveAllSailsmans("TA_" + (kk + 1).ToString());
						RemoveAllSailsmans("TP_" + (kk + 1).ToString());
						RemoveAllSailsmans("TC_" + (kk + 1).ToString());
					}
				}
				else
				{
					int haveSail = 0;
					for (int kk = 0; kk < 5; kk++)
					{
						haveSail += SavesManager.Profile.GetTowarCountUNIVERSAL("TA_" + (kk + 1).ToString());
						haveSail += SavesManager.Profile.GetTowarCountUNIVERSAL("TP_" + (kk + 1).ToString());
						haveSail += SavesManager.Profile.GetTowarCountUNIVERSAL("TC_" + (kk + 1).ToString());
					}
					clearCountSail = Mathf.Min(clearCountSail, haveSail);
					while (clearCountSail > 0)
					{
						int rr = UnityEngine.Random.Range(0, 5);

						RemoveSomeSailsmans("TA_" + (rr + 1).ToString(), ref clearCountSail);
						RemoveSomeSailsmans("TP_" + (rr + 1).ToString(), ref clearCountSail);
						RemoveSomeSailsmans("TC_" + (rr + 1).ToString(), ref clearCountSail);
					}
				}

				if (clearCountFood == -1)
				{
					for (int kk = 0; kk < 5; kk++)
					{
						RemoveAllSailsmans("TW_" + (kk + 1).ToString());
					}
				}
				else
				{
					int haveFood = 0;
					for (int kk = 0; kk < 5; kk++)
					{
						haveFood += SavesManager.Profile.GetTowarCountUNIVERSAL("TW_" + (kk + 1).ToString());
					}
					clearCountFood = Mathf.Min(clearCountFood, haveFood);
					while (clearCountFood > 0)
					{
						int rr = UnityEngine.Random.Range(0, 5);

						RemoveSomeSailsmans("TW_" + (rr + 1).ToString(), ref clearCountFood);
					}
				}
				goOn = true;
				break;

			// Updates an achievement only when param_int[0] is a defined Achievement; otherwise an
			// error is logged and the pass stops here.
			case 361:
				if (Enum.IsDefined(typeof(Achievement), eve.SCR[ex].param_int[0]))
				{
					Achievement id = eve.SCR[ex].param_int[0].ToEnum<Achievement>();
					int value = eve.SCR[ex].param_int[1];

					SavesManager.Profile.achievements.UpdateAchievement(id, value);
					goOn = true;
				}
				else
				{
					Debug.LogError("Achievement not defined: " + eve.SCR[ex].param_int[0]);
				}


				break;


			// Morale rises by param_int[0] up to 100, and ChangeMorale(0, 0, 0) then applies the
			// new value.
			case 362:

				if (NewControlling.singletone.Morale.value + eve.SCR[ex].param_int[0] >= 100)
				{
					NewControlling.singletone.Morale.value = 100;
				}
				else
				{
					NewControlling.singletone.Morale.value += eve.SCR[ex].param_int[0];
				}

				NewControlling.singletone.ChangeMorale(0, 0, 0);
				goOn = true;
				break;
		}

		return goOn;
	}

	/// <summary>
	/// Removes up to count of the named goods and lowers count by the amount taken. The item is
	/// found by _ID and has to exist.
	/// </summary>
	private void RemoveSomeSailsmans(string name, ref int count)
	{
		Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == name);

		int durr = Mathf.Min(count, SavesManager.Profile.GetTowarCountUNIVERSAL(curr_tov._SysIndex));

		count = count - durr;
		if (durr != 0)
		{
			SavesManager.Profile.AddTovarUNIVERSAL(curr_tov._SysIndex, -durr);
			H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "-" + durr.ToString() + " ", curr_tov._Type == AWE_global.SlotType.Flag || curr_tov._Type == AWE_global.SlotType.Fraction, true, false);
		}
	}

	/// <summary>
	/// Removes every held unit of the named goods, with a notice when any were held.
	/// </summary>
	private void RemoveAllSailsmans(string name)
	{
		Tovar curr_tov = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == name);

		int durr = SavesManager.Profile.GetTowarCountUNIVERSAL(curr_tov._SysIndex);

		if (durr != 0)
		{
			SavesManager.Profile.AddTovarUNIVERSAL(curr_tov._SysIndex, -durr);
			H_Notify.AddNotify(ConfigPanel.GetIconTovar(curr_tov), 5f, false, "-" + durr.ToString() + " ", curr_tov._Type == AWE_global.SlotType.Flag || curr_tov._Type == AWE_global.SlotType.Fraction, true, false);
		}
	}

	/// <summary>
	/// Updates the marker children of map-point steps: children 5 and 6 show a command 34 point's
	/// side, child 2 marks commands 77 and 360, and children 3 and 4 show the legend and quest
	/// highlights. With concret_check only that event is refreshed; a full refresh also handles
	/// four named island events.
	/// </summary>
	public void Refresh_small_icons(NewEvent concret_check = null)
	{
		foreach (NewEvent main_next in Singletone.NewEventsList)
		{
			NewEvent next = main_next;
			if (concret_check != null)
			{
				next = concret_check;
			}

			if (next.ENABLE.Get() == 1 && next.EXE.Get() < next.SCR.Count)
			{
				if (next.SCR[next.EXE.Get()].cmd == 34 || next.SCR[next.EXE.Get()].cmd == 77 ||
					next.SCR[next.EXE.Get()].cmd == 78 || next.SCR[next.EXE.Get()].cmd == 360)
				{
					bool effectLEG = false;
					bool effectQEV = false;

					int exr = next.EXE.Get();
					bool ShowIt = false;
					if (next.SCR[exr].visualComponent != null)
					{
						if (next.SCR[exr].cmd == 34)
						{
							int PointPosition = next.SCR[exr].param_int_save.Get();
							next.SCR[exr].visualComponent.transform.GetChild(5).gameObject.SetActive(PointPosition > 100);
							next.SCR[exr].visualComponent.transform.GetChild(6).gameObject.SetActive(PointPosition < 100);
						}

						if (next.SCR[exr].cmd == 77 || next.SCR[exr].cmd == 360)
						{
							next.SCR[exr].visualComponent.transform.GetChild(2).gameObject.SetActive(
								next.SCR[exr].cmd == 77 || next.SCR[exr].cmd == 360);
						}
						//Метка
						if (exr + 1 < next.SCR.Count - 1)
						{
							if (next.SCR[exr + 1].cmd == 78)
							{
								if (next.IS_LEGEND)
								{
									effectLEG = true;
								}
								else
								{
									effectQEV = true;
								}
								ShowIt = next.ShowOnMap;
							}
						}

						// Otherwise the point is highlighted by any enabled event whose pending
						// mail step (36, 37 or 355) targets it, when that step is current or the
						// step before it passed. A DO or WAIT step after the current one ends that
						// event's scan.
						if (!effectLEG && !effectQEV)
						{
							foreach (NewEvent next2 in Singletone.NewEventsList)
							{
								if (next2.ENABLE.Get() == 1)
								{
									int exx = next2.EXE.Get();
									for (int nn2 = exx; nn2 < next2.SCR.Count; nn2++)
									{
										int nn2_cmd = next2.SCR[nn2].cmd;
										if (nn2 > exx)
										{
											if (next2.SCR[nn2].WAIT || next2.SCR[nn2].DO)
											{
												break;
											}
										}
										if (nn2_cmd == 36)
										{
											if (next2.SCR[nn2].param_event[0] == next)
											{
												if (nn2 == exx || (nn2 > exx && next2.SCR[nn2 - 1].PassThisIF))
												{
													if (next2.IS_LEGEND)
													{
														effectLEG = true;
													}
													else
													{
														effectQEV = true;
													}
												}
												ShowIt |= next2.ShowOnMap;
											}
										}
										else if (nn2_cmd == 37)
										{
											if (nn2 == exx || (nn2 > exx && next2.SCR[nn2 - 1].PassThisIF))
											{
												for (int kk = 0; kk < next2.SCR[nn2].param_event.Count; kk++)
												{
													if (next2.SCR[nn2].param_event[kk] == next)
													{
														if (!next2.SCR[nn2].param_bool[kk])
														{
															if (next2.IS_LEGEND)
															{
																effectLEG = true;
															}
															else
															{
																effectQEV = true;
															}
															ShowIt |= next2.ShowOnMap;

														}
													}
												}
											}
										}
										else if (nn2_cmd == 355)
										{
											if ((next2.SCR[nn2].param_bool.Count > 0 && !next2.SCR[nn2].param_bool[0]) ||
												next2.SCR[nn2].param_bool.Count <= 0)
											{
												if (nn2 == exx || (nn2 > exx && next2.SCR[nn2 - 1].PassThisIF))
												{
													for (int kk = 0; kk < next2.SCR[nn2].param_event.Count; kk++)
													{
														if (next2.SCR[nn2].param_event[kk] == next)
														{
															if (next2.IS_LEGEND)
															{
																effectLEG = true;
															}
															else
															{
																effectQEV = true;
															}
															ShowIt |= next2.ShowOnMap;
														}
													}
												}
											}
										}
									}
								}
							}
						}

						// Highlights are off in tutorial and tournament.
						if (TUT.TUT_enabled || H_Network.TournamentMode)
						{
							next.SCR[exr].visualComponent.transform.GetChild(3).gameObject.SetActive(false);
							next.SCR[exr].visualComponent.transform.GetChild(4).gameObject.SetActive(false);
						}
						else
						{
							next.SCR[exr].visualComponent.transform.GetChild(3).gameObject.SetActive(effectLEG && ShowIt);
							next.SCR[exr].visualComponent.transform.GetChild(4).gameObject.SetActive(effectQEV && ShowIt);
						}
					}
				}
			}

			// A single-event refresh stops after its first iteration, before the island handling.
			if (concret_check != null)
			{
				break;
			}
			// Island events: two of them are hidden and disabled first. Each is then revealed or
			// highlighted when the LegPrinc event is enabled and waiting at particular command 44
			// steps.
			if (next.ID == "IslOskolok" || next.ID == "IslLost" || next.ID == "Land_Title_1" || next.ID == "IslForgotten")
			{
				if (next.ID == "Land_Title_1" || next.ID == "IslForgotten")
				{
					if (next.SCR[0].visualComponent != null)
					{
						next.SCR[0].visualComponent.SetActive(false);
						next.ENABLE.Set(0);
						next.EXE.Set(0);
					}
				}
				bool legendStepReached = false;
				foreach (NewEvent LP in Singletone.NewEventsList)
				{
					if (LP.ID == "LegPrinc")
					{
						if (LP.ENABLE.Get() == 1)
						{
							if (next.ID == "IslOskolok" && LP.debug_EXE == 18 && LP.SCR[LP.debug_EXE].param_int[0] == 20 && LP.SCR[LP.debug_EXE].cmd == 44 &&
								LP.SCR[LP.debug_EXE].WAIT)
							{
								legendStepReached = true;
							}
							else if (next.ID == "IslLost" || next.ID == "Land_Title_1")
							{
								if (LP.debug_EXE == 21 && LP.SCR[LP.debug_EXE].param_int[0] == 58 && LP.SCR[LP.debug_EXE].cmd == 44 &&
									LP.SCR[LP.debug_EXE].WAIT)
								{
									if (next.ID == "Land_Title_1")
									{
										if (next.SCR[0].visualComponent != null)
										{
											if (next.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
											{
												next.SCR[0].visualComponent.SetActive(true);
												next.ShowOnMap = true;
												next.ENABLE.Set(1);
											}
										}
									}

									legendStepReached = true;
								}
							}

							if (next.ID == "IslOskolok" && LP.debug_EXE == 24 && LP.SCR[LP.debug_EXE].param_int[0] == 20 && LP.SCR[LP.debug_EXE].cmd == 44 &&
								LP.SCR[LP.debug_EXE].WAIT)
							{
								legendStepReached = true;
							}
							else if (next.ID == "IslForgotten" && LP.debug_EXE == 55 && LP.SCR[LP.debug_EXE].param_int[0] == 29 && LP.SCR[LP.debug_EXE].cmd == 44 &&
								LP.SCR[LP.debug_EXE].WAIT)
							{
								next.SCR[0].visualComponent.SetActive(true);
								next.ENABLE.Set(1);
								legendStepReached = true;
							}
						}

						if (legendStepReached)
						{
							next.SCR[0].visualComponent.transform.GetChild(3).gameObject.SetActive(true);

						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Rewinds over the run of IF steps directly before EXE. The earliest of them becomes the
	/// cursor and its visual follows ShowOnMap, and command 1 and 355 counters passed on the way
	/// are zeroed. Returns false when the step before EXE is not an IF. For example, with steps 2
	/// to 4 IF and step 1 not, a cursor at 5 moves to 2.
	/// </summary>
	public bool Back_TO_First_IF(NewEvent eve, int EXE)
	{
		int if_index = -1;
		for (int kk = EXE - 1; kk >= 0; kk--)
		{
			if (eve.SCR[kk].IF)
			{
				if_index = kk;

				if (eve.SCR[kk].cmd == 1 || eve.SCR[kk].cmd == 355)
				{
					eve.SCR[kk].param_int_save.Set(0);
				}
			}
			else
			{
				break;
			}
		}

		if (if_index != -1)
		{
			if (if_index != EXE)
			{
				eve.EXE.Set(if_index);
				eve.debug_EXE = if_index;

				if (eve.SCR[if_index].visualComponent != null)
				{
					eve.SCR[if_index].visualComponent.SetActive(eve.ShowOnMap);
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// One interpreter pass over all enabled events, or over Focus alone when it is given. Each
	/// event runs from its EXE cursor until a step blocks, and the checks below narrow fight
	/// permission. Nothing runs while the player ship is defeated.
	/// </summary>
	public void NEW_DisablingEnablingEventsPoint(NewEvent Focus = null, bool CanExecuteFight = true, bool AllowDecline = false, string OverrideTextAccept = "", string OverrideTextTitle = "")
	{
		if (!T_Core.MyShip.DEFEATED)
		{
			if (H_Message.singletone.MsgWin.activeSelf)
			{
				CanExecuteFight = false;
			}
			if (InTown && !NewGlobalMap.MapShowed && !PointOnMap.ClickedTown)
			{
				CanExecuteFight = false;
			}

			if (LockFightInOpenWorld > 0.1f && !NewGlobalMap.MapShowed)
			{
				CanExecuteFight = false;
			}

			if (TUT.TUT_enabled || H_Network.TournamentMode)
			{
				CanExecuteFight = false;
			}

			if (Explore.ExploreMode || Explore.AbordageMode)
			{
				CanExecuteFight = false;
			}

			// Allows one fight setup per pass.
			DoneOneFightPerCheck = false;

			// Runs while the result window is closed, or when Focus is the same reference as
			// ShowText_Event, which includes both being null.
			if (!M_Event_ResultWin.singletone.MySelf.activeSelf || ShowText_Event == Focus)
			{

				foreach (NewEvent eve in NewEventsList)
				{
					if (Focus == null || eve == Focus)
					{
						if (eve.ENABLE.Get() == 1)
						{
							// In dev mode a pending SET_EXE moves the cursor once.
							if (H_Core.DEV_MODE)
							{
								if (eve.SET_EXE != -1)
								{
									eve.EXE.Set(eve.SET_EXE);
									eve.debug_EXE = eve.SET_EXE;
									eve.SET_EXE = -1;
								}
							}


							// While quests are locked, legends are skipped. Events whose ID
							// contains Ragu_kraken still run, but their WAIT steps never call
							// CheckWait.
							bool temp_FULL = false;
							if (!Purchaser.Instance.IsQuestsUnlocked())
							{
								if (eve.ID.Contains("Ragu_kraken"))
								{
									temp_FULL = true;
								}
								else if (eve.IS_LEGEND)
								{
									continue;
								}
							}


							// Quest and legend children of any pending step inherit this event's
							// map visibility.
							for (int ex = eve.EXE.Get(); ex < eve.SCR.Count; ex++)
							{
								foreach (NewEvent child in eve.SCR[ex].param_event)
								{
									if (child.HAVE_QWEST || child.IS_LEGEND)
									{
										child.ShowOnMap = eve.ShowOnMap;
									}
								}
							}

							int rer = 0;

							while (true)
							{
								int exe = eve.EXE.Get();
								if (exe >= eve.SCR.Count)
								{
									break;
								}

								int itcmd = eve.SCR[exe].cmd;

								// WAIT step: Answer_FORVARD moves on, Answer_BACK rewinds, and
								// otherwise CheckWait acts and the event stops here.
								if (eve.SCR[exe].WAIT)
								{
									// Moving forward hides this visual and every earlier one, then
									// advances, or finishes the event when it is at its last step.
									if (eve.Answer_FORVARD)
									{
										eve.Answer_FORVARD = false;
										eve.Answer_BACK = false;

										//Выключаем визуал ВСЕХ
										if (eve.SCR[exe].visualComponent != null)
										{
											eve.SCR[exe].visualComponent.SetActive(false);
										}

										for (int ex2 = exe - 1; ex2 >= 0; ex2--)
										{
											if (eve.SCR[ex2].visualComponent != null)
											{
												eve.SCR[ex2].visualComponent.SetActive(false);
											}
										}

										if (eve.EXE.Get() < eve.SCR.Count - 1)
										{
											eve.EXE += 1;
											eve.debug_EXE += 1;
										}
										else
										{
											// Finishing: legends become 2 and count as done, while
											// other events become 0, release the text window if
											// they own it, and count as quests. All visuals are
											// hidden, counters not at -1 are zeroed and visit
											// flags are cleared.
											if (eve.IS_LEGEND)
											{
												eve.ENABLE.Set(2);
												SavesManager.Statictics.legendsDone++;
											}
											else
											{
												eve.ENABLE.Set(0);
												if (ShowText_Event != null && eve.ID.Equals(ShowText_Event.ID))
												{
													ShowText_Event = null;
												}

												if (eve.HAVE_QWEST)
												{
													SavesManager.Statictics.questsDone++;

													if (!eve.IS_LEGEND)
													{
														Analytics.singletone.EventQuestEnded(eve.ID);
													}

													if (H_Core.DLC_TOWN)
													{
														OurTownScript.Singleton.CheckQuest(eve.ID);
													}
												}
											}
											for (int ex2 = 0; ex2 < eve.SCR.Count; ex2++)
											{
												if (eve.SCR[ex2].visualComponent != null)
												{
													eve.SCR[ex2].visualComponent.SetActive(false);
												}
											}

											for (int ix = 0; ix < eve.SCR.Count; ix++)
											{
												if ((int)eve.SCR[ix].param_int_save != -1)
												{
													eve.SCR[ix].param_int_save.Set(0);
												}
												if (eve.SCR[ix].cmd == 37)
												{
													for (int ii = 0; ii < eve.SCR[ix].param_bool.Count; ii++)
													{
														eve.SCR[ix].param_bool[ii] = false;
													}
												}
											}

											//выключаем журнал
											if (eve.NewQwestInJournal)
											{
												eve.NewQwestInJournal = false;
												Singletone.CheckNewJournalMessage();
											}
											break;
										}
									}
									else if (eve.Answer_BACK)
									{
										eve.Answer_FORVARD = false;
										eve.Answer_BACK = false;

										//Выключаем визуал ВСЕХ
										if (eve.SCR[exe].visualComponent != null)
										{
											eve.SCR[exe].visualComponent.SetActive(false);
										}

										if (!Back_TO_First_IF(eve, exe))
										{
											eve.EXE -= 1;
											eve.debug_EXE -= 1;
										}

										if (eve.EXE.Get() < 0)
										{
											eve.EXE.Set(0);
											eve.debug_EXE = 0;
										}
									}
									else
									{
										if (!temp_FULL)
										{
											CheckWait(eve, exe, itcmd, CanExecuteFight, AllowDecline, OverrideTextAccept, OverrideTextTitle);
										}

										break;
									}
								}
								else if (eve.SCR[exe].IF || eve.SCR[exe].IF && eve.SCR[exe].WAIT)
								{
									if (PassIF(eve, exe, itcmd))
									{
										if (eve.EXE.Get() < eve.SCR.Count - 1)
										{
											eve.EXE += 1;
											eve.debug_EXE += 1;
										}
										else
										{
											if (eve.IS_LEGEND)
											{
												eve.ENABLE.Set(2);
												SavesManager.Statictics.legendsDone++;
											}
											else
											{
												eve.ENABLE.Set(0);
												if (ShowText_Event != null && eve.ID.Equals(ShowText_Event.ID))
												{
													ShowText_Event = null;
												}
												if (eve.HAVE_QWEST)
												{
													SavesManager.Statictics.questsDone++;

													if (!eve.IS_LEGEND)
													{
														Analytics.singletone.EventQuestEnded(eve.ID);
													}

													if (H_Core.DLC_TOWN)
													{
														OurTownScript.Singleton.CheckQuest(eve.ID);
													}
												}
											}

											for (int ex2 = 0; ex2 < eve.SCR.Count; ex2++)
											{
												if (eve.SCR[ex2].visualComponent != null)
												{
													eve.SCR[ex2].visualComponent.SetActive(false);
												}
											}

											// Finishing after an IF keeps the counters of commands
											// 7, 14, 27, 29 and 30.
											for (int ix = 0; ix < eve.SCR.Count; ix++)
											{
												if ((int)eve.SCR[ix].param_int_save != -1 && eve.SCR[ix].cmd != 7 && eve.SCR[ix].cmd != 14 && eve.SCR[ix].cmd != 27 &&
													eve.SCR[ix].cmd != 29 && eve.SCR[ix].cmd != 30)
												{
													eve.SCR[ix].param_int_save.Set(0);
												}
												if (eve.SCR[ix].cmd == 37)
												{
													for (int ii = 0; ii < eve.SCR[ix].param_bool.Count; ii++)
													{
														eve.SCR[ix].param_bool[ii] = false;
													}
												}
											}

											//выключаем журнал
											if (eve.NewQwestInJournal)
											{
												eve.NewQwestInJournal = false;
												Singletone.CheckNewJournalMessage();
											}
											break;
										}
									}
									else
									{
										if (exe == 0)
										{
											break;
										}

										Back_TO_First_IF(eve, exe);
										break;
									}
								}
								else if (eve.SCR[exe].DO)
								{
									if (Do_it(eve, exe, itcmd))
									{
										if (eve.EXE.Get() < eve.SCR.Count - 1)
										{
											eve.EXE += 1;
											eve.debug_EXE += 1;
										}
										else
										{
											if (eve.IS_LEGEND)
											{
												eve.ENABLE.Set(2);
												SavesManager.Statictics.legendsDone++;
											}
											else
											{
												eve.ENABLE.Set(0);
												if (ShowText_Event != null && eve.ID.Equals(ShowText_Event.ID))
												{
													ShowText_Event = null;
												}
												if (eve.HAVE_QWEST)
												{
													SavesManager.Statictics.questsDone++;

													if (!eve.IS_LEGEND)
													{
														Analytics.singletone.EventQuestEnded(eve.ID);
													}

													if (H_Core.DLC_TOWN)
													{
														OurTownScript.Singleton.CheckQuest(eve.ID);
													}
												}
											}

											for (int ex2 = 0; ex2 < eve.SCR.Count; ex2++)
											{
												if (eve.SCR[ex2].visualComponent != null)
												{
													eve.SCR[ex2].visualComponent.SetActive(false);
												}
											}

											for (int ix = 0; ix < eve.SCR.Count; ix++)
											{
												if ((int)eve.SCR[ix].param_int_save != -1)
												{
													eve.SCR[ix].param_int_save.Set(0);
												}
												if (eve.SCR[ix].cmd == 37)
												{
													for (int ii = 0; ii < eve.SCR[ix].param_bool.Count; ii++)
													{
														eve.SCR[ix].param_bool[ii] = false;
													}
												}
											}

											//выключаем журнал
											if (eve.NewQwestInJournal)
											{
												eve.NewQwestInJournal = false;
												Singletone.CheckNewJournalMessage();
											}
											break;
										}
									}
									else
									{
										break;
									}
								}

								// A step with none of the WAIT, IF or DO flags does not move the
								// cursor, so it repeats until this limit of 1000 iterations stops
								// the event with a message.
								rer++;
								if (rer > 1000)
								{
									H_Message.ShowMessage("INFINITY BREAKED in" + eve.NAME, "OK");
									break;
								}
							}
						}
					}
				}
			}
		}

		//выключаем ивенты не посещая таски если мы в режиме турнира
		if (H_Network.TournamentMode)
		{
			foreach (NewEvent eve in Singletone.NewEventsList)
			{
				if (eve.ENABLE.Get() == 1)
				{
					int ex = eve.EXE.Get() - 1;
					while (true)
					{
						ex++;
						if (ex >= eve.SCR.Count)
						{
							break;
						}

						int itcmd = eve.SCR[ex].cmd;

						int nextCMD = 0;
						if (itcmd == 78 && ex + 2 < eve.SCR.Count)
						{
							nextCMD = eve.SCR[ex + 1].cmd;
						}

						if (eve.SCR[ex].visualComponent != null &&
							nextCMD != 33 &&
							itcmd != 34 && itcmd != 321)
						{
							eve.SCR[ex].visualComponent.SetActive(false);
						}
					}
				}
			}
		}
	}
}
