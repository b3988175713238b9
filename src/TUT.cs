/*
 * Runs the game's tutorials from one MonoBehaviour whose LateUpdate works only while
 * H_Core.Main_Gameplay is set. The main tutorial is a step machine on the static proc: most
 * branches show a task, an explanation or a story window, move a highlight frame onto a control,
 * and set static Lock_ and Allow_ flags that gate input. Each such branch advances proc once it
 * sees the player's action in other singletons. After it, the team, town, swimming, journal and
 * market guides step through data.step from the saved tutorial flags. ExitTutorial undoes the
 * locks, and language changes rebuild the visible texts from the stored keys.
 */
using UnityEngine; 
using UnityEngine.UI;

/// <summary>
/// Awake stores the instance in the static singletone. Most run state here (proc, timerANY, the
/// lock flags, TempObject) is static, so it is shared by every instance and outlives any one of
/// them.
/// </summary>
public class TUT : MonoBehaviour
{
	public const string WasAutoRunPrefsKey = "WasAutoRunTutor";
	/// <summary>
	/// Raised only in the proc 155 branch when the main tutorial finishes; nothing in this class
	/// lowers it again.
	/// </summary>
	public static bool signalpass;
	/// <summary>
	/// Step of the main tutorial, read by LateUpdate. A value with no branch there (1, 3, 7, 28,
	/// 114, 156 and similar) leaves the machine waiting until proc is changed by other code. The
	/// three- and four-digit values such as 480, 801, 804, 904, 1130, 1230, 1260, 1261 and 1310 are
	/// extra steps slotted between the two-digit ones.
	/// </summary>
	public static int proc;
	/// <summary>
	/// Cleared by ExitTutorial and by the proc 155 finish. The team guide raises it while its
	/// opening window runs and clears it once that guide's main part is saved.
	/// </summary>
	public static bool TUT_enabled;
	/// <summary>
	/// Each switch runs its own guide block near the end of LateUpdate, independent of proc. The
	/// town, journal and team-upgrade blocks clear their switch when done. The swimming and market
	/// blocks end on a step that has no branch and leave theirs set.
	/// </summary>
	public static bool TUT_team_enabled;
	public static bool TUT_town_enabled;
	public static bool TUT_swimming_enabled;
	public static bool TUT_journal_enabled;
	public static bool TUT_market_enabled;
	// The running state of each guide under the names of the saved tutorial flags; the mail guide is part of the team guide.
	public static bool TUT_mail { get { return TUT_team_enabled; } }
	public static bool TUT_swimming { get { return TUT_swimming_enabled; } }
	public static bool TUT_journal { get { return TUT_journal_enabled; } }
	public static bool TUT_market { get { return TUT_market_enabled; } }
	public GameObject[] TutorDatas = new GameObject[0];
	public static bool TUT_controls_enable;
	public GameObject TutorData;
	/// <summary>
	/// Sprites handed to the mobile tutorial windows by index. Indices up to 14 are used, so the
	/// inspector array needs at least 15 entries.
	/// </summary>
	public Sprite[] TutorImages;
	/// <summary>
	/// Hand pointer for the team guide, shown at its step 3 and hidden at step 5 or in OnDisable.
	/// </summary>
	public RectTransform TUT_hand_position;
    /// <summary>
    /// Camera-drag hint for the swimming guide, visible at step 1 until camera Rot_Z lands between
    /// 0 and 45.
    /// </summary>
    public GameObject TUT_hand_CameraMove;
    /// <summary>
    /// Overlay parent used by the guides. While a guide step points at a control, a copy of that
    /// control is instantiated under it and ButtonHighlight is reparented to it. When the step
    /// ends, each guide hides the overlay, returns the highlight to this object and destroys the
    /// copy.
    /// </summary>
    public GameObject TutorImportant;
    /// <summary>
    /// The single overlay copy. Every creation site first checks it for null, and every cleanup
    /// nulls it after Destroy, so at most one copy is tracked. Because it is static, a copy left by
    /// one guide also stops another guide from creating its own until it is cleared.
    /// </summary>
    public static GameObject TempObject;
    /// <summary>
    /// Second copy, used only by the tavern part of the team guide for Coord_Crewman_ActionBTN_1.
    /// It is destroyed together with TempObject.
    /// </summary>
    GameObject TempObject2;
    public GameObject BackBTN;
    public static bool TutPause;
    /// <summary>
    /// Floating hint for the non-visual2 shooting lesson. It is a clone of TaskWindow made at proc
    /// 113 and moved next to each control it describes. It is destroyed at that lesson's step 5 or
    /// in ExitTutorial.
    /// </summary>
    GameObject TutText;
    /// <summary>
    /// Camera-align button, the first control the shooting lesson points at. It is made
    /// non-interactable at setup unless newTUT_visual2 is set.
    /// </summary>
    public GameObject CamAlignBtn;
    public Text MenuTutorBtnTitle;
    public Text MenuTutorBtnTitleShadow;
    /// <summary>
    /// TaskWindow and TaskText show the current instruction, and ExplWindow and ExplText show a
    /// secondary explanation. SetCurrentTask and SetExplanation fill them; their SetNo counterparts
    /// only hide them.
    /// </summary>
    public GameObject TaskWindow;
    public Text TaskText;
    public GameObject ExplWindow;
    public Text ExplText;
    /// <summary>
    /// Shown only at proc 128 while the ammo-change prompt is up; hidden when that step ends or by
    /// ExitTutorial.
    /// </summary>
    public GameObject ShrapnelAddon;
    public GameObject TeamAddon;
    /// <summary>
    /// Map pan animation, played from proc 39 until child 7 of Louisa island's visual turns on at
    /// proc 43.
    /// </summary>
    public GameObject MapAnimationPaning;
    /// <summary>
    /// Slide hints turned on at proc 58 (team) and proc 76 (hold). They are turned off when those
    /// steps finish, or by ExitTutorial.
    /// </summary>
    public GameObject TeamSlide;
    public GameObject TrumSlide;
    

    [SerializeField] private GameObject pcTutorialButtonHighlight;
    [SerializeField] private GameObject mobileTutorialButtonHighlight;

    /// <summary>
    /// Returns the mobile highlight object, the frame that the steps move, show and resize.
    /// </summary>
    public GameObject ButtonHighlight
    {
        get
        {
            return mobileTutorialButtonHighlight;
        }
    }
    /// <summary>
    /// Transform the highlight tracks: at the end of LateUpdate the highlight is moved onto it
    /// whenever the highlight is active and this is set. Setting it to null (proc 115) or to the
    /// highlight's own transform (proc 113 setup) keeps a position placed by hand.
    /// </summary>
    public Transform ButtonHighlightFallow;
    /// <summary>
    /// Second highlight frame, used where two controls are marked at once: the turning pads, the
    /// two tavern action buttons and marker child 9. It is resized through Highlight_Size(2, ...).
    /// </summary>
    public GameObject ButtonHighlight2;
    public GameObject QuestDescription;
    /// <summary>
    /// Anchors for the highlight and for overlay copies, set in the inspector. Only
    /// Coord_Crewman_Upgrade is also written at run time, by the team-upgrade guide.
    /// </summary>
    public Transform Coord_skillWrite;
    public Transform Coord_SwitchMap;
    public Transform Coord_SwitchMap_fromWrld;
    public Transform Coord_FracBtn;
    public Transform Coord_TeamBtn;
    public Transform Coord_TavernaBtn;
    public Transform Coord_Crewman_ActionBTN_0;
    public Transform Coord_Crewman_ActionBTN_1;
    public Transform Coord_Crewman_Upgrade;
    public Transform Coord_Skill;
    public Transform Coord_Artef;
    /// <summary>
    /// Effects switched on together with Coord_Artef at proc 104.
    /// </summary>
    public GameObject[] Coord_ArtefFX;
    public Transform Coord_Equipment;
    public Transform Coord_StoreBtn;
    public Transform Coord_MoveAll;
    public Transform Coord_LootBtn;
    public Transform Coord_AmunChange;
    public Transform Coord_ShowOnMapToggle;
    public Transform Coord_MARKET;
    public Transform Coord_FirstQuest;
    public Transform Coord_Mail;
    /// <summary>
    /// Map events for Louisa island and Quiet Harbour, found by SetCities in Start. The map steps
    /// switch on child 4 of their visual and advance when child 7 is active.
    /// </summary>
    NewEvent LouisaIsland;
    NewEvent QuietHarbour;
    /// <summary>
    /// Static flags set per step here and cleared, most of them, by ExitTutorial. Some are also
    /// pushed onto their UI every frame at the top and bottom of LateUpdate, since setting a flag
    /// does not by itself change a button.
    /// </summary>
    public static bool Lock_MapMovement;
	public static bool Lock_JournalCall;
	public static bool Lock_Artefacts;
	public static bool Lock_AmunitionChange;
	public static bool Lock_RMB_rot;
	public static bool Lock_zoom;
	public static bool Lock_firstPerson;
	public static bool Lock_Podzorka_zoom;
	/// <summary>
	/// Opposite sense to the Lock_ flags: true permits the action. Steps raise it only while that
	/// action is wanted, and ExitTutorial resets it to false.
	/// </summary>
	public static bool Allow_PointSwim;
	public static bool Lock_RotationShip;
	public static bool Lock_shoot;
    public static bool Lock_enemy_shoot;
    public static bool Lock_canonRot;
	public static bool Lock_fracChange;
	public static bool Lock_ControllParus;
	public static bool Lock_Back;
	public static bool Lock_MapExit;
	public static bool Lock_SpeedUp;
	public static bool Lock_hireSalag;
	public static bool Lock_SellBtn;
	public static bool Lock_ThrowBtn;
	public static bool Lock_StorageBtn;
    public static bool Lock_CameraOnMap;
    /// <summary>
    /// Scene objects tied to the locks. The three item buttons are deactivated at the end of each
    /// LateUpdate while Lock_StorageBtn, Lock_SellBtn or Lock_ThrowBtn is set. The others are
    /// toggled directly by steps.
    /// </summary>
    public GameObject Lock_ToStorageBUTTON;
	public GameObject Lock_SellBUTTON;
	public GameObject Lock_ThrowBUTTON;
	public GameObject Lock_MoveAllLeft;
	public GameObject Lock_MoveAllRight;
	public GameObject Lock_ShipConfig;
	public GameObject Lock_FracFlagSelect2;
	public GameObject Lock_Journ;
	public GameObject Lock_FracChange_WRLD;
    /// <summary>
    /// Each Location_tutorN is a prefab, and the matching _inited field holds its spawned instance.
    /// That instance is destroyed by the step that finishes with it, or by ExitTutorial.
    /// </summary>
    public GameObject Location_tutor1;
    GameObject Location_tutor1_inited;
	public GameObject Location_tutor2;
	GameObject Location_tutor2_inited;
	public GameObject Location_tutor3; 
	GameObject Location_tutor3_inited;
	public GameObject Location_tutor4;
	GameObject Location_tutor4_inited;
	/// <summary>
	/// Ships spawned for the two fights, taken from T_Core.LastSpounedShip after InitShipAsPlayer.
	/// ExitTutorial destroys both.
	/// </summary>
	public Ship EnemyTrain;
	public Ship EnemyOldGuy;
	/// <summary>
	/// Keys last passed to SetCurrentTask and SetExplanation. Hiding a window does not clear them,
	/// so UpdateTextToNewLanguage re-shows the last task window after a language change even if it
	/// had been hidden.
	/// </summary>
	string curTask;
	string curExplonation;
	/// <summary>
	/// One timer shared by all steps and guides. Some steps count it up from zero; others set it
	/// and count it down. Steps reset it before use; one that does not starts from the value left
	/// behind.
	/// </summary>
	public static float timerANY;
	/// <summary>
	/// Snapshot for detecting a change. Despite its name it holds piastres at proc 56, XP points at
	/// proc 64, a count of NONE-type goods at proc 77 and the count of good 18 at proc 904.
	/// </summary>
	int wasPiastres;
    /// <summary>
    /// Static map visuals of the two towns, set in SetCities. The town, journal and market-map
    /// checks use them to measure the ship point's distance.
    /// </summary>
    public static GameObject JanettaTown;
    public static GameObject AmeliaTown;
    public GameObject Location_tutor_Amelia;
    public GameObject Location_tutor_Janetta;
    /// <summary>
    /// Saved tutorial flags plus data.step, the step counter all guides share. Awake makes a blank
    /// instance so the field is never null. OnSettingsLoaded replaces it with the loaded one, so
    /// Awake's own check reads the blank instance.
    /// </summary>
    SaveDataMobile data;
    /// <summary>
    /// Hint texts for the non-visual2 shooting lesson, picked by (int)data.step, so they cover
    /// steps 0 to 4.
    /// </summary>
    string[] newtexts = new string[] { "Нажмите на подсвеченную кнопку, чтобы зафиксировать камеру на врага.", "Поверните корабль так, чтоб навести поймать противника в прицел.", "Вы можете выстрелить, когда корабль находится в зоне прицеливания.", "Перезарядка отображается на кнопке выстрела.", "Дождитесь, пока иконка прицеливания не заполнится целиком. Тогда выстрел будет гораздо точнее." };
    /// <summary>
    /// Key-binding indices of the current task, kept so a language change can redo the key
    /// substitution.
    /// </summary>
    int[] curKeys = new int[4];

    /// <summary>
    /// Sets up slot 0 of the Events fight bar as one flag icon and sets Events.FightBAR_cnt to 1.
    /// Both slot-0 delegates are cleared first, so callers that want a click action assign
    /// FightBAR_Delegate[0] after calling this, as the proc 111 and 1230 branches do. An earlier
    /// assignment would be wiped.
    /// </summary>
    public void GenFightIcon(bool allay, string title, float skiptime)
	{ 
		
		Events.Singletone.FightBAR_Delegate[0] = null;
		Events.Singletone.FightBAR_DelegateAuto[0] = null;
		// Fixed at 0, so the icon shows the first faction flag whatever allay is.
		int flagIndex = 0;
		// allay picks the ally or enemy palette. The second strip gets the palette's third color
		// and the third strip its second.
		if (allay)
		{
			Events.Singletone.FightBAR_skip1[0].color = Events.Singletone.skipAllay1;
			Events.Singletone.FightBAR_skip2[0].color = Events.Singletone.skipAllay3;
			Events.Singletone.FightBAR_skip3[0].color = Events.Singletone.skipAllay2;
		}
		else
		{
			Events.Singletone.FightBAR_skip1[0].color = Events.Singletone.skipEnem1;
			Events.Singletone.FightBAR_skip2[0].color = Events.Singletone.skipEnem3;
			Events.Singletone.FightBAR_skip3[0].color = Events.Singletone.skipEnem2;
		}
		// All three strips start full and skipValue starts at 1. skiptime becomes the slot's
		// speed; the calls here pass 0.35 for the pirates icon and 0 for the others.
		Events.Singletone.FightBAR_skip1[0].fillAmount = 1f;
		Events.Singletone.FightBAR_skip2[0].fillAmount = 1f;
		Events.Singletone.FightBAR_skip3[0].fillAmount = 1f; 
		Events.Singletone.FightBAR_f1[0].gameObject.SetActive(true);
		Events.Singletone.FightBAR_f1[0].sprite = NewGlobalMap.singletone.FractionFlags[flagIndex];
		Events.Singletone.FightBAR_skipValue[0] = 1;
		Events.Singletone.FightBAR_skipSpeed[0] = skiptime;
		// Hiding the auto toggle and the second flag leaves a bar with a single flag.
		Events.Singletone.FightBAR_auto[0].SetActive(false); 
		Events.Singletone.FightBAR_f2[0].gameObject.SetActive(false);
		// The title string is both the localization key and its fallback text.
		Events.Singletone.FightBAR_title[0].text = H_Localization.GetTextLang(title, title);
		Events.Singletone.FightBAR_icon[0].sprite = Events.Singletone.EventsIcons[4];
		Events.FightBAR_cnt = 1;
        // The bar starts at y -145 with no horizontal slide, and 50 is stored as its target
        // height. The rect is placed at the start values at once.
        Events.Singletone.FightBAR_appearCURR[0] = -145;
		Events.Singletone.FightBAR_appearTARG[0] = 50;

        Events.Singletone.FightBAR_slide_CURR[0] = 0;
		Events.Singletone.FightBAR_slide_TARG[0] = 0;

		Events.Singletone.FightBAR_rect[0].anchoredPosition = new Vector2(Events.Singletone.FightBAR_slide_CURR[0], Events.Singletone.FightBAR_appearCURR[0]);
        Events.Singletone.FightBAR[0].SetActive(true);
		Events.Singletone.FightBAR_icon[0].GetComponent<Button>().interactable = true;
    }

    /// <summary>
    /// Shows the task window for a localization key. Each key argument other than -1 is an index
    /// into Settings.keys, and every digit 1 to 4 in the text is replaced by the KeyCode name of
    /// its key. If key1 is 22 and Settings.keys[22] holds the value of KeyCode.W, each "1" becomes
    /// "W". Braces then turn into rich-text color tags and "Alpha" is removed, so KeyCode.Alpha3
    /// shows as "3".
    /// </summary>
    public void SetCurrentTask(string task, int key1 = -1, int key2 = -1, int key3 = -1, int key4 = -1)
    {
        // Stored so UpdateTextToNewLanguage can rebuild the same text with the same keys.
        curTask = task;
        curKeys[0] = key1;
        curKeys[1] = key2;
        curKeys[2] = key3;
        curKeys[3] = key4;

        // '#' in localized strings stands for a line break.
        string taskText = H_Localization.GetTextLang(task, string.Empty).Replace('#', '\n');
        if (key1 != -1)
        {
            // Settings.keys holds integers, which are cast to KeyCode only to get the enum name as
            // text.
            taskText = taskText.Replace("1", ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[key1]).ToString());
        }
        if (key2 != -1)
        {
            taskText = taskText.Replace("2", ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[key2]).ToString());
        }
        if (key3 != -1)
        {
            taskText = taskText.Replace("3", ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[key3]).ToString());
        }
        if (key4 != -1)
        {
            taskText = taskText.Replace("4", ((KeyCode)SingletonMonoBehaviour<SavesManager>.Instance.Settings.keys[key4]).ToString());
        }
        // { and } open and close a colored span, so localized strings mark highlighted words with
        // braces.
        taskText = taskText.Replace("{", "<color=#B21200FF>");
        taskText = taskText.Replace("}", "</color>");
        // Done after the key passes, so number-row keys, whose KeyCode names begin with Alpha,
        // show only their digit.
        taskText = taskText.Replace("Alpha", string.Empty);
        TaskText.text = taskText;
        TaskWindow.SetActive(true);
    }

	/// <summary>
	/// Shows the explanation window for a localization key, with the same '#' and brace rules as
	/// SetCurrentTask but no key substitution. Upped places the window at y 98.88 instead of 40.5.
	/// Upped is not stored, so a language change redraws the window at the lower position.
	/// </summary>
	public void SetExplanation(string task, bool Upped = false)
	{
		curExplonation = task;
		string explText = H_Localization.GetTextLang(task, string.Empty).Replace('#', '\n');
		explText = explText.Replace("{", "<color=#B21200FF>");
		explText = explText.Replace("}", "</color>");
		ExplText.text = explText;
		ExplWindow.SetActive(true);
		if (!Upped)
		{
			ExplWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(16.00002f, 40.5f);
		}
		else
		{
			ExplWindow.GetComponent<RectTransform>().anchoredPosition = new Vector2(16.00002f, 98.88f);
		}
	}
	/// <summary>
	/// Hides the window only; curExplonation keeps its key.
	/// </summary>
	public void SetNoExplanation()
	{
		ExplWindow.SetActive(false);
	}
    /// <summary>
    /// Hides the window only; curTask and curKeys keep their values.
    /// </summary>
    public void SetNoCurrentTask()
    {
        TaskWindow.SetActive(false);
    }
    /// <summary>
    /// Set in Awake to the latest instance.
    /// </summary>
    public static TUT singletone;
	
	/// <summary>
	/// Not called within this class. Until it runs and settings load, data stays the blank instance
	/// made in Awake.
	/// </summary>
	public void SubscribeEvents()
	{
		InGameEventManager.Subsribe(InGameEvents.OnSettingsLoaded, new System.Action<object>(OnSettingsLoaded));
	}
	
	/// <summary>
	/// Stores the instance and makes sure data exists. If newTUT is set and TUT_shooting is not set
	/// in data (the blank instance at this point), proc jumps to 111. The main tutorial then begins
	/// at the first-fight map step and skips proc 0 to 110.
	/// </summary>
	void Awake()
	{
		singletone = this;
        if (data == null)
        {
            data = new SaveDataMobile();
        }
        if (newTUT && !data.TUT_shooting)
        {
            proc = 111;
        }
    }
	/// <summary>
	/// Replaces data with the loaded tutorial object, so guide progress and saves from then on use
	/// the settings' copy.
	/// </summary>
	void OnSettingsLoaded(object obj)
	{
        data = SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial;
    }
	/// <summary>
	/// Mirrors SubscribeEvents, passing a new delegate for the same method.
	/// </summary>
	void OnDestroy()
	{
		InGameEventManager.Unsubsribe(InGameEvents.OnSettingsLoaded, new System.Action<object>(OnSettingsLoaded));
	}

	/// <summary>
	/// Runs SetCities once. Events added to Events.NewEventsList later are picked up only when
	/// SetCities runs again, as the market-map blockers make it do.
	/// </summary>
	void Start()
    {
        SetCities();
    }

    /// <summary>
    /// Caches four map events by ID. If an ID repeats, the last match wins. A missing ID leaves its
    /// field as it was: null for the instance fields, the earlier value for the static towns. The
    /// map steps that read LouisaIsland and QuietHarbour need those events present.
    /// </summary>
    public void SetCities()
    {
        foreach (NewEvent newEvent in Events.Singletone.NewEventsList)
        {
            switch (newEvent.ID)
            {
                case "Janetta":
                    JanettaTown = newEvent.SCR[0].visualComponent;
                    break;
                case "Amelia":
                    AmeliaTown = newEvent.SCR[0].visualComponent;
                    break;
                case "Luisa":
                    LouisaIsland = newEvent;
                    break;
                case "Quiet_harbor_trade":
                    QuietHarbour = newEvent;
                    break;
            }
        }
    }
    
    /// <summary>
    /// Ends the tutorial and returns the UI to normal. It clears the locks, re-enables the buttons
    /// earlier steps disabled, restores raycasts on team, hold, market and equipment slots, and
    /// destroys the spawned locations and fight ships. It also resets the menu button title. It
    /// changes neither proc nor data; the proc 155 branch calls it on completion.
    /// </summary>
    public void ExitTutorial()
	{
		MapAnimationPaning.SetActive(false);
		// A negative world x on the task window is flipped to positive; a positive one is left as
		// is.
		Vector3 posb = TaskWindow.transform.position;
		if (posb.x < 0)
		{
			posb.x = -posb.x;
		}
		TaskWindow.transform.position = posb;
		ShrapnelAddon.SetActive(false);
		// Re-enabled here, and Lock_Back is cleared below so the end of LateUpdate does not switch
		// it off again.
		ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
		TUT_enabled = false;
		H_Network.singletone.MAIN_button.SetActive(true);
		H_Network.singletone.MAIN_button_region.SetActive(true);
		Lock_MapMovement = false;
		Lock_JournalCall = false;
		Lock_FracFlagSelect2.SetActive(true);
		ButtonHighlight.SetActive(false);
        Lock_Journ.GetComponent<Button>().interactable = true;
		Lock_zoom = false;
		Lock_firstPerson = false;
		Lock_RMB_rot = false;
		Lock_ControllParus = false;
		NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = true;
        Lock_Podzorka_zoom = false;
		NewControlling.singletone.BTTN_ZOOM.GetComponent<Button>().interactable = true;
		Lock_RotationShip = false;
        // Each spawned object is destroyed only if still present. Unity's null check treats a
        // destroyed object as null, so repeat calls skip it.
        if (Location_tutor1_inited != null)
            Destroy(Location_tutor1_inited);
		if (Location_tutor2_inited != null)
			Destroy(Location_tutor2_inited);
		if (Location_tutor3_inited != null)
			Destroy(Location_tutor3_inited);
		if (Location_tutor4_inited != null)
			Destroy(Location_tutor4_inited);
		if (EnemyTrain != null)
			Destroy(EnemyTrain.gameObject);
		if (EnemyOldGuy != null)
			Destroy(EnemyOldGuy.gameObject);
		timerANY = 0f;
		Allow_PointSwim = false;
		Lock_shoot = false;
		NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = true;
		NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(true);
		NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(true);
		Lock_canonRot = false;
		NewControlling.singletone.CanonRotation_text.transform.parent.gameObject.SetActive(true);
		Lock_MapExit = false;
		NEW_UI_aditional.singletne.UI_SwitchToMap.transform.GetChild(0).GetComponent<Button>().interactable = true;
		NEW_UI_aditional.singletne.UI_SwitchToWorld.transform.GetChild(0).GetComponent<Button>().interactable = true;
		Lock_SpeedUp = false;
		Lock_Back = false;
		Lock_ShipConfig.SetActive(true);
		// Steps hide every child of Lock_ShipConfig and show one button at a time, so all children
		// are switched back on here.
		for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
		{
			Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(true);
		}
		Coord_SwitchMap.gameObject.SetActive(true);
		TeamSlide.SetActive(false);
		TrumSlide.SetActive(false);
		Lock_hireSalag = false;
		// Undoes the hire-button lock of proc 0 and the crew raycast blocking of proc 53.
		Team_managment_new.singletone.team_hire[0].transform.GetChild(0).GetComponent<Button>().interactable = true;
		for (int j = 0; j < Team_managment_new.singletone.team_abor.Length; j++)
		{
			Team_managment_new.singletone.team_abor[j].raycastTarget = true;
			Team_managment_new.singletone.team_case[j].raycastTarget = true;
			Team_managment_new.singletone.team_paru[j].raycastTarget = true;
		}
		// Reverses proc 76 and proc 89, which turn off raycasts on every storage, hold and market
		// category.
		for (int j = 0; j < Trum_managment_new.singletone.Storage_Categories.Length; j++)
		{
			Trum_managment_new.singletone.Storage_Categories[j].GetComponent<Image>().raycastTarget = true;
		}
		for (int j = 0; j < Trum_managment_new.singletone.Trum_Categories.Length; j++)
		{
			Trum_managment_new.singletone.Trum_Categories[j].GetComponent<Image>().raycastTarget = true;
		}
		for (int j = 0; j < Trum_managment_new.singletone.Market_Categories.Length; j++)
		{
			Trum_managment_new.singletone.Market_Categories[j].GetComponent<Image>().raycastTarget = true;
		}
        // Category buttons Storage 8, Trum 8 and Market 9 are the ones proc 0 and proc 113
        // disabled.
        Trum_managment_new.singletone.Storage_Categories[8].GetComponent<Button>().interactable = true;
        Trum_managment_new.singletone.Trum_Categories[8].GetComponent<Button>().interactable = true;
        Trum_managment_new.singletone.Market_Categories[9].GetComponent<Button>().interactable = true;
        Lock_MoveAllLeft.GetComponent<Image>().raycastTarget = true;
		Lock_MoveAllRight.GetComponent<Image>().raycastTarget = true;
		Lock_SellBtn = false;
		Lock_ThrowBtn = false;
		Lock_StorageBtn = false;
		// Reverses proc 98, which leaves only slots 60, 61, 24 and 27 clickable, one at a time.
		for (int j = 0; j < ConfigPanel.Singleton.AllSlots_New.Length; j++)
		{
			ConfigPanel.Singleton.AllSlots_New[j].GetComponent<Image>().raycastTarget = true;
		}
		Lock_Artefacts = false;
		Lock_AmunitionChange = false;
		Coord_AmunChange.GetComponent<Button>().interactable = true;
		// Returns the menu button to the "Tutorial" title at 0.9 scale. This undoes proc 0 and
		// proc 111, which set "Tutorial_exit" at 0.65.
		MenuTutorBtnTitleShadow.text = (MenuTutorBtnTitle.text = H_Localization.GetTextLang("Tutorial", string.Empty));
		MenuTutorBtnTitle.GetComponent<H_locaHolder>().LocaLink = "Tutorial";
		MenuTutorBtnTitleShadow.GetComponent<H_locaHolder>().LocaLink = "Tutorial";
		MenuTutorBtnTitleShadow.transform.localScale = (MenuTutorBtnTitle.transform.localScale = new Vector3(0.9f, 0.9f, 1f));
        // Unity's bool conversion is false for a destroyed or unassigned object, so these guards
        // also cover TutText destroyed at the lesson's step 5.
        if (TutText)
            Destroy(TutText);
        if (ButtonHighlight2)
            ButtonHighlight2.SetActive(false);
        TutPause = false;
        Lock_enemy_shoot = false;

        // With newTUT set, the journal button is anchored to the bottom-left corner at a fixed
        // offset.
        if (newTUT)
        {
            NEW_UI_aditional.singletne.UI_journBtn.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
            NEW_UI_aditional.singletne.UI_journBtn.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);
            NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);
        }
    }

    /// <summary>
    /// Sets highlight 1 or 2 to x by y. Any other number, or a missing or destroyed highlight, does
    /// nothing. Guides shrink a highlight by calling this each frame with its current size minus a
    /// step until a floor is passed, then snap to a final size.
    /// </summary>
    public void Highlight_Size(int number, int x, int y)
    {
        if (number == 1 && ButtonHighlight)
            ButtonHighlight.GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);
        if (number == 2 && ButtonHighlight2)
            ButtonHighlight2.GetComponent<RectTransform>().sizeDelta = new Vector2(x, y);
    }

	/// <summary>
	/// Runs only while H_Core.Main_Gameplay is set. Each frame it reasserts some locks on their UI,
	/// runs one branch of the proc machine, then at most one branch of a second chain starting at
	/// proc 1260. Then it runs each enabled guide. Last, it hides locked item buttons, disables
	/// Back if Lock_Back is set and moves the highlight onto its target. LateUpdate comes after
	/// every Update of the frame, so these writes are the last ones.
	/// </summary>
	void LateUpdate()
	{
		// Nothing in this method sets allPass, so every test written as allPass || condition
		// depends on the condition alone.
		bool allPass = false;


		if (H_Core.Main_Gameplay)
		{
			// These locks are pushed onto their controls each frame, so a control switched back on
			// earlier in the frame ends up off again.
			if (Lock_AmunitionChange)
			{
				Coord_AmunChange.GetComponent<Button>().interactable = false;
			}
			if (Lock_Podzorka_zoom)
			{
				NewControlling.singletone.BTTN_ZOOM.GetComponent<Button>().interactable = false;
			}
			if (Lock_hireSalag)
			{
				Team_managment_new.singletone.hire_salag.SetActive(false);
			}
			if (Lock_SpeedUp)
			{
				NEW_UI_aditional.singletne.UI_fight_victory_speedUP.SetActive(false);
			}
			// Unlike the checks around it, this sets the map-exit button both ways, so clearing
			// Lock_MapExit re-enables the button in the same frame.
			NEW_UI_aditional.singletne.UI_SwitchToMap.transform.GetChild(0).GetComponent<Button>().interactable = !Lock_MapExit;
			if (Lock_shoot)
			{
				NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = false;
				NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(false);
				NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(false);
			}
			if (proc == 0)
			{
                // Start of the main tutorial. It puts the camera in third person at zoom 3,
                // centers both cannon rotations, retitles the menu button for exiting, raises
                // nearly every lock and stops the ship. It then shows story window t0 and stops at
                // proc 1.
                Auto_camera.singletone.MainCamera.Exit_firstPerson();
                Auto_camera.singletone.MainCamera.Zoom = 3f;
                Auto_camera.singletone.MainCamera.Zoom_targ = 3f;
                NewControlling.ShootRotationR = 0;
                NewControlling.ShootRotationL = 0;

                MapAnimationPaning.SetActive(false);
				MenuTutorBtnTitleShadow.text = (MenuTutorBtnTitle.text = H_Localization.GetTextLang("Tutorial_exit", string.Empty));
				MenuTutorBtnTitle.GetComponent<H_locaHolder>().LocaLink = "Tutorial_exit";
				MenuTutorBtnTitleShadow.GetComponent<H_locaHolder>().LocaLink = "Tutorial_exit";
				MenuTutorBtnTitleShadow.transform.localScale = (MenuTutorBtnTitle.transform.localScale = new Vector3(0.65f, 0.65f, 1f));
				proc++;
                SetNoCurrentTask();
                SetNoExplanation();
				ShrapnelAddon.SetActive(false);
				Lock_MapMovement = true;
				H_Network.singletone.MAIN_button.SetActive(false);
				H_Network.singletone.MAIN_button_region.SetActive(false);
				Lock_FracFlagSelect2.SetActive(false);
				Lock_JournalCall = true;
				Lock_Journ.GetComponent<Button>().interactable = false;
				Lock_zoom = true;
				Lock_firstPerson = true;
				Lock_RMB_rot = true;
				Lock_Podzorka_zoom = true;
				Allow_PointSwim = false;
				Lock_RotationShip = true;
				Lock_shoot = true;
				Lock_canonRot = true;
				Lock_MapExit = true;
				Lock_SpeedUp = true;
				Lock_hireSalag = true;
				Team_managment_new.singletone.team_hire[0].transform.GetChild(0).GetComponent<Button>().interactable = false; 
				Lock_SellBtn = true;
				Lock_StorageBtn = false;
				Lock_Artefacts = true;
				Lock_AmunitionChange = true;
				NewControlling.singletone.CanonRotation_text.transform.parent.gameObject.SetActive(false);
				Trum_managment_new.singletone.Storage_Categories[8].GetComponent<Button>().interactable = false;
                Trum_managment_new.singletone.Trum_Categories[8].GetComponent<Button>().interactable = false;
                Trum_managment_new.singletone.Market_Categories[9].GetComponent<Button>().interactable = false;
                Lock_ControllParus = true;
				// Target and current speed are both zeroed, so no leftover target speed moves the
				// ship again.
				T_Core.MyShip.Ship_TargetSpeed = (T_Core.MyShip.Ship_CurrentSpeed = 0f);
				NewControlling.PointTarget = false;
				NewControlling.singletone.TrackHlight.enableEmission = false;
				NewControlling.singletone.TrackHlight.Clear();
				NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = false;
				Lock_FracFlagSelect2.SetActive(false);
				Lock_ShipConfig.SetActive(false);
				Coord_SwitchMap.gameObject.SetActive(true);
				M_Event_ResultWin.singletone.ShowTutorialTextWindow("t0");
			}
			else if (proc == 2)
			{
				// Story window t1, then a wait at 3.
				proc += 1;
				M_Event_ResultWin.singletone.ShowTutorialTextWindow("t1");
			}
			else if (proc == 4)
			{
				// Asks the player to switch view, stops the ship and puts the highlight on
				// Coord_SwitchMap.
				proc += 1;
                SetCurrentTask("task1_mob", -1, -1, -1, -1);
                T_Core.MyShip.Ship_TargetSpeed = (T_Core.MyShip.Ship_CurrentSpeed = 0f);
				ButtonHighlightFallow = Coord_SwitchMap;
				ButtonHighlight.SetActive(true);
			}
			else if (proc == 5)
			{
				// Advances on the first frame the global map is hidden. It then spawns
				// Location_tutor1 moved back by NewGlobalMap.OFFSET, the shift applied to most
				// spawned tutorial locations.
				if (!NewGlobalMap.MapShowed)
				{
					proc += 1;
					T_Core.MyShip.Ship_TargetSpeed = (T_Core.MyShip.Ship_CurrentSpeed = 0f);
					ButtonHighlight.SetActive(false);
					Location_tutor1_inited = Instantiate(Location_tutor1);  
					Location_tutor1_inited.transform.position -= NewGlobalMap.OFFSET;
                    SetNoCurrentTask();
                }
            }
			else if (proc == 6)
			{
				// Story window t2, then a wait at 7.
				proc += 1;
                M_Event_ResultWin.singletone.ShowTutorialTextWindow("t2");
			}
            else if (proc == 8)
            {
                // Arguments 22, 24, 26 and 28 are Settings.keys indices whose key names replace
                // the digits 1 to 4 in task2_mob.
                proc += 1;
                SetCurrentTask("task2_mob", 22, 24, 26, 28);
            }
            else if (proc == 9)
			{
				// Time counts only while camera Rot_X differs from its target by more than 0.01
				// and less than 180, that is, while the camera is turning. Turning time adds up
				// across frames, so two separate one-second turns also pass the 2-second test.
				if (Mathf.Abs(H_camera.CurCamera.Rot_X - H_camera.CurCamera.Targ_Rot_X) > 0.01f && Mathf.Abs(H_camera.CurCamera.Rot_X - H_camera.CurCamera.Targ_Rot_X) < 180f)
				{
					timerANY += Time.deltaTime;
				}
                if (allPass || timerANY > 2)
                {
                    timerANY = 0;
                    SetNoCurrentTask();
                    proc += 1;
                }
			}
			else if (proc == 10)
			{
				// A 2-second pause. Then proc jumps by 3 to 13 and right-button rotation is
				// unlocked.
				timerANY += Time.deltaTime;
                if (allPass || timerANY > 2)
				{
					proc += 3;
					timerANY = 0f;
					Lock_RMB_rot = false;
				}
			}
			else if (proc == 11)
			{
                // The count starts only once H_input.MouseMoveCam_ON is seen: timerANY jumps to 1
                // and runs to 4, so the step ends about 3 seconds after the first drag.
                if (H_input.MouseMoveCam_ON && timerANY <= 0.5f)
				{
					timerANY = 1f;
				}
				if (timerANY >= 0.5f && timerANY < 5f)
				{
					timerANY += Time.deltaTime;
					if (allPass || timerANY >= 4f)
					{
						timerANY = 0f;
                        SetNoCurrentTask();
						proc += 1;
					}
				}
            }
            else if (proc == 12)
			{
				// Waits 1.5 seconds, continuing from the 0 that proc 11 leaves.
				timerANY += Time.deltaTime;
				if (allPass || timerANY > 1.5f)
				{
					proc += 1;
				}
			}
			else if (proc == 13)
			{
				// Asks for a zoom and unlocks camera zoom, with the timer reset for the next step.
				proc += 1;
                SetCurrentTask("task4_mob", -1, -1, -1, -1);
                timerANY = 0f;
				Lock_zoom = false;
			}
			else if (proc == 14)
			{
                // Time counts while zoom is more than 0.1 from its target, that is, while a zoom
                // is in progress. One second of zooming in total passes.
                if (Mathf.Abs(H_camera.CurCamera.Zoom - H_camera.CurCamera.Zoom_targ) > 0.1f)
                {
                    timerANY += Time.deltaTime;
                }
                if (allPass || timerANY > 1f)
                {
                    proc += 1;
                    SetNoCurrentTask();
				    timerANY = 0f;
				}
			}
			else if (proc == 15)
			{

				// Two seconds after the zoom lesson, this unlocks the spyglass zoom button and
				// points the highlight at it.
				timerANY += Time.deltaTime;
				if (allPass || timerANY > 2f)
				{
                    proc += 1;
                    SetCurrentTask("task5_mob", -1, -1, -1, -1);
                    timerANY = 0f;
					Lock_Podzorka_zoom = false;
					NewControlling.singletone.BTTN_ZOOM.GetComponent<Button>().interactable = true;
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = NewControlling.singletone.BTTN_ZOOM.transform;
				}
			}
			else if (proc == 16)
			{ 
				// Continues once spyglass zoom is on, showing explain1.
				if (allPass || NewControlling.zoom)
				{ 
					ButtonHighlight.SetActive(false);
                    SetExplanation("explain1");
                    proc += 1;
				}
            }
            else if (proc == 17)
			{
				// The highlight is shown only while spyglass zoom is off, so it reappears on the
				// button if the player leaves zoom early.
				if (NewControlling.zoom)
				{
					ButtonHighlight.SetActive(false);
				}
				else
				{
					ButtonHighlight.SetActive(true);
				}
				// Stays true unless a tower without Spoted_weak_areas is found. With no tower
				// ships in Ship.ShipsArray, the step passes on its first frame.
				bool allTowersSpotted = true;
				for (int j = 0; j < Ship.ShipsArray.Length; j++)
				{
					if (Ship.ShipsArray[j].GetComponent<Ship>().IsTower && !Ship.ShipsArray[j].GetComponent<Ship>().Spoted_weak_areas)
					{
						allTowersSpotted = false;
					}
				}
				if (allPass || allTowersSpotted)
				{
					ButtonHighlight.SetActive(false);
					proc += 1;
                    SetCurrentTask("task6_mob", -1, -1, -1, -1);
                    SetNoExplanation();
                }
            }
			else if (proc == 18)
			{
				// Waits for the player to leave spyglass zoom.
				if (allPass || !NewControlling.zoom)
				{
					proc += 1;
					timerANY = 0f;
                    SetNoCurrentTask();
                }
			}
			else if (proc == 19)
			{
				// After 1.5 seconds, this spawns the Location_tutor2 marker, leaves mouse look and
				// sets Allow_PointSwim for the next task.
				timerANY += Time.deltaTime;
				if (allPass || timerANY > 1.5f)
				{
                    SetCurrentTask("task7_mob", -1, -1, -1, -1);
                    timerANY = 0f;
					Location_tutor2_inited = Instantiate(Location_tutor2);
					Location_tutor2_inited.transform.position -= NewGlobalMap.OFFSET;
					NewControlling.singletone.ExitMouseLook();
					Allow_PointSwim = true;
					proc += 1;
				}
			}
			else if (proc == 20)
			{
				// A set NewControlling.PointTarget ends the step: the marker is destroyed and
				// Allow_PointSwim cleared again.
				if (allPass || NewControlling.PointTarget)
				{
					Destroy(Location_tutor2_inited);
					Allow_PointSwim = false;
					SetNoCurrentTask();
                    proc += 1;
				}
			}
			else if (proc == 21)
			{
				// Waits for a zero target speed and a current speed below 0.55, then zeroes the
				// current speed so the ship halts.
				if (allPass || (T_Core.MyShip.Ship_TargetSpeed == 0f && T_Core.MyShip.Ship_CurrentSpeed < 0.55f))
				{ 
					T_Core.MyShip.Ship_CurrentSpeed = 0f;
                    SetCurrentTask("task8_mob", -1, -1, -1, -1);
                    Lock_RotationShip = false;
					proc += 1;
				}
			}
			else if (proc == 22)
			{ 
				// Advances when the first target of either side's telegraph is the ship with
				// UniqueID 13920. A null first target on one side is checked before its ID is
				// read.
				if (allPass || (T_Core.MyShip.Telegraph_LEFT.MyTargets[0] != null && T_Core.MyShip.Telegraph_LEFT.MyTargets[0].UniqueID == 13920) || (T_Core.MyShip.Telegraph_RIGHT.MyTargets[0] != null && T_Core.MyShip.Telegraph_RIGHT.MyTargets[0].UniqueID == 13920))
				{
					SetNoCurrentTask();
					proc += 1;
					Lock_RotationShip = true;
				}
			}
			else if (proc == 23)
			{
				// Passes once precision time on either side reaches
				// NewControlling.PrecissionShootTime, then unlocks and shows the shoot button.
				if (allPass || (double)T_Core.MyShip.PrecissionTime_LEFT >= NewControlling.PrecissionShootTime || (double)T_Core.MyShip.PrecissionTime_RIGHT >= NewControlling.PrecissionShootTime)
				{
					Lock_shoot = false;
					NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = true;
					NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(true);
					NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(true);
                    SetCurrentTask("task9_mob", -1, -1, -1, -1);
                    ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform;
                    SetExplanation("explain2");
                    proc += 1;
				}
			}
			else if (proc == 24)
			{
				// Advances when any tower ship is DEFEATED; unlike proc 26, it does not wait for
				// all towers.
				bool towerDefeated = false;
				for (int i = 0; i < Ship.ShipsArray.Length; i++)
				{
					if (Ship.ShipsArray[i].GetComponent<Ship>().IsTower && Ship.ShipsArray[i].GetComponent<Ship>().DEFEATED)
					{
						towerDefeated = true;
					}
				}
                if (allPass || towerDefeated)
                {
                    ButtonHighlight.SetActive(false);
				    Lock_firstPerson = false;
                    SetNoExplanation();
                    SetCurrentTask("task10_mob", -1, -1, -1, -1);
                    proc += 1;
				}
			}
			else if (proc == 25)
			{
				// Once first-person view is on, zoom is locked again and the cannon rotation
				// control is unlocked, shown and highlighted.
				if (allPass || Auto_camera.FirstPerson)
				{
					Lock_zoom = true;
					proc += 1;
                    SetCurrentTask("task11_mob", -1, -1, -1, -1);
					SetExplanation("explain3", true);
					Lock_canonRot = false;
					NewControlling.singletone.CanonRotation_text.transform.parent.gameObject.SetActive(true);
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = NewControlling.singletone.CanonRotation_text.transform;
				}
			}
			else if (proc == 26)
			{
				// Advances when no undefeated tower remains; with no towers at all, it passes at
				// once.
				bool undefeatedTowerLeft = false;
				for (int i = 0; i < Ship.ShipsArray.Length; i++)
				{
					if (Ship.ShipsArray[i].GetComponent<Ship>().IsTower && !Ship.ShipsArray[i].GetComponent<Ship>().DEFEATED)
					{
						undefeatedTowerLeft = true;
					}
				}
                if (allPass || !undefeatedTowerLeft)
                {
                    SetNoCurrentTask();
                    SetNoExplanation();
                    ButtonHighlight.SetActive(false);
                    proc += 1;
                }
			}
			else if (proc == 27)
			{
				// Story window t3, then a wait at 28.
				proc += 1;
				M_Event_ResultWin.singletone.ShowTutorialTextWindow("t3");
			}
			else if (proc == 29)
			{
				// Opens free sailing: rotation, sails, zoom and point sailing are unlocked, and
				// the speed toggle is highlighted.
				SetCurrentTask("task12_mob", -1, -1, -1, -1);
                SetExplanation("explain4");
                Lock_RotationShip = false;
				Lock_ControllParus = false;
                Lock_zoom = false;
				Allow_PointSwim = true;
				NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = true;
				ButtonHighlight.SetActive(true);
				ButtonHighlightFallow = NewControlling.singletone.SpeedToggle_Icon.transform;
				proc += 1;
			}
			else if (proc == 30)
			{
				// Distance from a fixed start point shifted by NewGlobalMap.OFFSET, like the
				// spawned locations. More than 15 units ends the step: a ship 16 units away
				// passes, one 14 units away waits.
				Vector3 offsetFromStart = T_Core.MyShip.transform.position - (new Vector3(31.41f, 6f, -85.13f) - NewGlobalMap.OFFSET);
				float distanceFromStart = offsetFromStart.magnitude;
				if (allPass || distanceFromStart > 15f)
				{
					proc += 1;
                    SetNoCurrentTask();
                    SetNoExplanation();
					ButtonHighlight.SetActive(false);
					NewControlling.singletone.SetParusSpeed(0f);
					Lock_ControllParus = true;
					NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = false;
					Allow_PointSwim = false;
					Lock_zoom = false;
					Lock_firstPerson = false;
					if (Auto_camera.FirstPerson)
					{
						H_camera.CurCamera.Exit_firstPerson();
					}
				}
            }
            else if (proc == 31)
            {
                // 1.5 seconds after sailing ends, story window t4, then a wait at 32.
                timerANY += Time.deltaTime;

                if (timerANY > 1.5)
                {
                    timerANY = 0;
                    proc++;
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t4");
                }
            }
            else if (proc == 33)
            {
                // Unlocks the faction flag selector and highlights Lock_FracChange_WRLD.
                SetCurrentTask("task13", -1, -1, -1, -1);
                ButtonHighlight.SetActive(true);
                ButtonHighlightFallow = Lock_FracChange_WRLD.transform;
                proc++;
                Lock_FracFlagSelect2.SetActive(true);
            }
            else if (proc == 34)
            {
                // The highlight hides while the offer list is open and returns when it closes. The
                // step passes only when FracIndex is 0 and the list is closed.
                if (ConfigPanel.Singleton.ItemsPredlog_LIST.gameObject.activeInHierarchy)
                {
                    ButtonHighlight.SetActive(false);
                }
                else
                {
                    ButtonHighlight.SetActive(true);
                }
                if (T_Core.MyShip.FracIndex == 0 && !ConfigPanel.Singleton.ItemsPredlog_LIST.gameObject.activeInHierarchy)
                {
                    proc++;
                    SetNoCurrentTask();
                    Lock_FracFlagSelect2.SetActive(false);
                    ButtonHighlight.SetActive(false);
                }
			}
            else if (proc == 35)
            {
                // Story window t5, then a wait at 36.
                M_Event_ResultWin.singletone.ShowTutorialTextWindow("t5");
                proc++;
            }
			else if (proc == 37)
			{
				// Points at the world-to-map button while hiding Coord_SwitchMap, and clears
				// Lock_MapExit so the switch is allowed.
				SetCurrentTask("task14_mob", -1, -1, -1, -1);
				ButtonHighlightFallow = Coord_SwitchMap_fromWrld;
				ButtonHighlight.SetActive(true);
				Coord_SwitchMap.gameObject.SetActive(false);
				Lock_MapExit = false;
				proc += 1;
            }
			else if (proc == 38)
			{
				// Once the map is shown, the first tutorial location is destroyed.
				if (NewGlobalMap.MapShowed)
				{ 
                    if (Location_tutor1_inited != null)
                        Destroy(Location_tutor1_inited);
                    proc += 1;
					ButtonHighlight.SetActive(false);
				}
			}
			else if (proc == 39)
			{
                // Starts the map pan animation, unlocks map dragging and shows child 4 of Louisa
                // island's map visual.
                SetCurrentTask("task15", -1, -1, -1, -1);
                SetExplanation("explain5");
                MapAnimationPaning.SetActive(true);
                Lock_MapMovement = false;
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                proc++;
            }
            else if (proc == 40)
            {
                // Child 4 is switched on again each frame at this and the following Louisa steps.
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                // This is a squared distance, so 0.006 means about 0.077 map units. Whenever the
                // player is not dragging and the selection lies farther from the island, the route
                // is cleared. Once it lies within, the step advances.
                float selectionSqrDistance = (NewGlobalMap.singletone.MySelection.transform.position - LouisaIsland.SCR[0].visualComponent.transform.position).sqrMagnitude;
				if (!NewGlobalMap.DraggingFlag)
				{
					if (selectionSqrDistance > 0.006f)
					{
						NewGlobalMap.ClearMapTrack();
					}
					else
					{
                        SetNoExplanation();
                        timerANY = 0;
                        proc++;
                    }
				}
            }
            else if (proc == 41)
            {
                // Same guard as proc 40. After 2 seconds it shows story window t6 and an ally
                // fight icon titled pirates with speed 0.35, then waits at 42.
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                float selectionSqrDistance = (NewGlobalMap.singletone.MySelection.transform.position - LouisaIsland.SCR[0].visualComponent.transform.position).sqrMagnitude;
                if (!NewGlobalMap.DraggingFlag && selectionSqrDistance > 0.006f)
                {
                    NewGlobalMap.ClearMapTrack();
                }
                timerANY += Time.deltaTime;
                if (timerANY > 2)
                {
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t6");
                    GenFightIcon(true, "pirates", 0.35f);
                    proc++;
                }
			}
            else if (proc == 42)
            {
                // Keeps Louisa's child 4 visible and clears any route to elsewhere while waiting
                // for proc to move on.
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                float selectionSqrDistance = (NewGlobalMap.singletone.MySelection.transform.position - LouisaIsland.SCR[0].visualComponent.transform.position).sqrMagnitude;
                if (!NewGlobalMap.DraggingFlag && selectionSqrDistance > 0.006f)
                {
                    NewGlobalMap.ClearMapTrack();
                }
            }
            else if (proc == 43)
            {
                // The tolerance loosens to 0.007 (about 0.084 units).
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
                LouisaIsland.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                float selectionSqrDistance = (NewGlobalMap.singletone.MySelection.transform.position - LouisaIsland.SCR[0].visualComponent.transform.position).sqrMagnitude;
                if (!NewGlobalMap.DraggingFlag && selectionSqrDistance > 0.007f)
                {
                    NewGlobalMap.ClearMapTrack();
                }

                // Child 7 of Louisa's visual turning active ends the step: the pan animation
                // stops, the route is cleared and map movement is locked again.
                if (LouisaIsland.SCR[0].visualComponent.transform.GetChild(7).gameObject.activeSelf)
                {
                    MapAnimationPaning.SetActive(false);
                    NewGlobalMap.ClearMapTrack();
                    Lock_MapMovement = true;
                    proc++;
                }
            }
            else if (proc == 44)
            {
                // Shows and highlights Coord_SwitchMap again so the player can leave the map.
                SetCurrentTask("task16_mob", -1, -1, -1, -1);
                ButtonHighlightFallow = Coord_SwitchMap;
                ButtonHighlight.SetActive(true);
                Coord_SwitchMap.gameObject.SetActive(true);
                proc++;
            }
            else if (proc == 45)
			{
				// On leaving the map, this blocks map exit, sails and rotation, then shows story
				// window t7 and waits at 46.
				if (!NewGlobalMap.MapShowed)
				{ 
					proc += 1;
					ButtonHighlight.SetActive(false);
					Lock_MapExit = true;
					Allow_PointSwim = false;
					Lock_ControllParus = true;
                    NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = false;
					Lock_RotationShip = true;
					SetNoCurrentTask();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t7");
				}
			}
			else if (proc == 47)
			{ 
				// Opens ship configuration with every child of Lock_ShipConfig hidden except the
				// faction button, which it highlights.
				SetCurrentTask("task17", -1, -1, -1, -1);
                SetNoExplanation();
				Lock_ShipConfig.SetActive(true);
                for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
                {
                    Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
                }
                Coord_FracBtn.gameObject.SetActive(true);
                ButtonHighlightFallow = Coord_FracBtn;
				ButtonHighlight.SetActive(true);
                proc += 1;
			}
			else if (proc == 48)
			{
				// When the quest window opens, its six quest buttons are disabled and Back is
				// locked, and the highlight moves to faction special button 0. The explanation set
				// here is hidden again at once, but curExplonation keeps explain6.
				if (QWEST_window.singletone.gameObject.activeSelf)
				{
					QWEST_window.singletone.qwests_buttons[0].interactable = false;
					QWEST_window.singletone.qwests_buttons[1].interactable = false;
                    QWEST_window.singletone.qwests_buttons[2].interactable = false;
                    QWEST_window.singletone.qwests_buttons[3].interactable = false;
                    QWEST_window.singletone.qwests_buttons[4].interactable = false;
                    QWEST_window.singletone.qwests_buttons[5].interactable = false;
                    Lock_Back = true;
					SetCurrentTask("task18", -1, -1, -1, -1);
					SetExplanation("explain6");
					ButtonHighlightFallow = QWEST_window.singletone.Fraction_spec_button[0].transform;
					ButtonHighlight.SetActive(true);
					SetNoExplanation();
                    proc = 480;
				}
			}
			else if (proc == 480)
			{
				// Waits until the count of the Free_ammo_pirates good exceeds 100, then points at
				// the piastre repair button.
				if (SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Free_ammo_pirates._SysIndex, 0) > 100)
				{
					SetCurrentTask("task18a", -1, -1, -1, -1);
					ButtonHighlightFallow = ConfigPanel.Singleton.Repair_PIASTRES.transform;
					proc = 49; 
				}
			}
			else if (proc == 49)
			{			
				// Waits for full hull HP. Lock_Back is cleared before Back is enabled and
				// Call_BACK runs, because the end of LateUpdate disables that button while
				// Lock_Back is set.
				if (T_Core.MyShip.case_HP.Get() == T_Core.MyShip.Max_HP_case.Get())
				{	
					for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
					{
						Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
					}
					Lock_Back = false;
					ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
					ConfigPanel.Singleton.BackBtn.SetActive(true);
					ConfigPanel.Singleton.Call_BACK();
					SetNoCurrentTask();
					ButtonHighlight.SetActive(false);
					timerANY = 0;
					proc++;
				}
			}
			else if (proc == 50)
			{
                // A 0.2-second pause after leaving configuration, then story window t8 and a wait
                // at 51.
                timerANY += Time.deltaTime;
                if (timerANY > 0.2f)
                {
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t8"); 
                    proc ++;
                }
            }
			else if (proc == 52)
			{
				// Calls Call_BACK, then leaves the team button as the only visible configuration
				// child.
				ConfigPanel.Singleton.Call_BACK();
				SetCurrentTask("task19", -1, -1, -1, -1);
                SetNoExplanation();
                ButtonHighlightFallow = Coord_TeamBtn;
				ButtonHighlight.SetActive(true);
				for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
				{
					Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
				}
				Coord_TeamBtn.gameObject.SetActive(true);
				proc += 1;
			}
			else if (proc == 53)
			{ 
				// When the team panel opens, crew entries stop taking raycasts and move buttons
				// are hidden, and the highlight goes to the heal button.
				if (Team_managment_new.singletone.gameObject.activeSelf)
				{
					for (int i = 0; i < Team_managment_new.singletone.team_abor.Length; i++)
					{
						Team_managment_new.singletone.team_abor[i].raycastTarget = false;
						Team_managment_new.singletone.team_case[i].raycastTarget = false;
						Team_managment_new.singletone.team_paru[i].raycastTarget = false;
					}
					for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
					{
						Team_managment_new.singletone.MoveBtns[i].SetActive(false);
					}
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = Team_managment_new.singletone.HealButton.transform;
					SetCurrentTask("task20", -1, -1, -1, -1);
                    SetNoExplanation();
                    Lock_hireSalag = true;
					Lock_Back = true;
					proc += 1;
				}
			}
			else if (proc == 54)
			{
				// Move buttons are hidden again each frame throughout the team steps.
				for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
				{
					Team_managment_new.singletone.MoveBtns[i].SetActive(false);
				}
				// Reads the count of the first price good of TEAM_rank_Wund1; the step ends when
				// it equals the fixed value 54.
				int towarCountUNIVERSAL = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 0);
				if (towarCountUNIVERSAL == 54)
				{
                    ButtonHighlight.SetActive(false);
                    SetNoCurrentTask();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t9");
					proc += 1;
				}
			}
			else if (proc == 56)
			{
				// Records piastres before the hiring step and shows t10; proc 59 compares against
				// this.
				M_Event_ResultWin.singletone.ShowTutorialTextWindow("t10");
				wasPiastres = (int)SavesManager.Profile.piastresAmount;
				proc += 1;
			}
			else if (proc == 58)
			{
				// Opens hiring: hire button 0 is made clickable and highlighted, and the team
				// slide hint is shown.
				for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
				{
					Team_managment_new.singletone.MoveBtns[i].SetActive(false);
				}
                SetCurrentTask("task21", -1, -1, -1, -1);
                Team_managment_new.singletone.team_hire[0].transform.GetChild(0).GetComponent<Button>().interactable = true;
				ButtonHighlightFallow = Team_managment_new.singletone.team_hire[0].transform.GetChild(0).transform;
				// The highlight is shown only while Team_managment_new.OffsetX is below 20.
				ButtonHighlight.SetActive(Team_managment_new.OffsetX < 20f);
				TeamSlide.SetActive(true);
				proc += 1;
			}
			else if (proc == 59)
			{
				ButtonHighlight.SetActive(Team_managment_new.OffsetX < 20f);
				for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
				{
					Team_managment_new.singletone.MoveBtns[i].SetActive(false);
				}
				// Requires piastres to drop by exactly three times the TEAM_rank_A2 price. With
				// 1000 recorded and a price of 40, the step passes at 880; any other spending in
				// between breaks the equality.
				if ((int)SavesManager.Profile.piastresAmount == wasPiastres - TowarListLoad.TEAM_rank_A2._Price.Get() * 3)
                {
                    Team_managment_new.singletone.team_hire[0].transform.GetChild(0).GetComponent<Button>().interactable = false;
                    ButtonHighlight.SetActive(false);
                    SetNoCurrentTask();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t11");
					proc += 1;
					TeamSlide.SetActive(false);
				}
			}
			else if (proc == 61)
			{
                // Unlocks, shows and highlights hire_salag.
                SetCurrentTask("task22", -1, -1, -1, -1);
                Lock_hireSalag = false;
                ButtonHighlightFallow = Team_managment_new.singletone.hire_salag.transform;
                ButtonHighlight.SetActive(true);
				Team_managment_new.singletone.hire_salag.SetActive(true);
				proc += 1;
			}
			else if (proc == 62)
			{
				for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
				{
					Team_managment_new.singletone.MoveBtns[i].SetActive(false);
				}
				Team_managment_new.singletone.GradeButtons[0].SetActive(false);
				// Grade button 0 stays hidden until Team_managment_new.cnt_summ is exactly 32.
				if (Team_managment_new.cnt_summ == 32)
				{
                    ButtonHighlight.SetActive(false);
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t12");
					proc += 1;
				}
			}
			else if (proc == 64)
			{
				// Re-shows grade button 0 and records the XP point count, again kept in
				// wasPiastres.
				Team_managment_new.singletone.GradeButtons[0].SetActive(true);
                SetCurrentTask("task23", -1, -1, -1, -1);
                wasPiastres = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0);
				proc += 1;
				ButtonHighlightFallow = Team_managment_new.singletone.GradeButtons[0].transform;
				ButtonHighlight.SetActive(true);
			}
			else if (proc == 65)
			{
				for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
				{
					Team_managment_new.singletone.MoveBtns[i].SetActive(false);
				}
                // Exactly 3 XP points must have been spent; for example, 10 recorded passes at 7.
                if (wasPiastres - 3 == SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.XP_pointTowar._SysIndex, 0))
				{
                    ButtonHighlight.SetActive(false);
                    proc += 1;
                    SetNoCurrentTask();
                    Lock_Back = false;
					ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
					ConfigPanel.Singleton.BackBtn.SetActive(true);
					ConfigPanel.Singleton.Call_BACK();
					for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
					{
						Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
					}
					timerANY = 0f;
				}
			}
			else if (proc == 66)
			{
				// After 0.1 second, this frees Back, calls Call_BACK and shows t13.
				for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
				{
					Team_managment_new.singletone.MoveBtns[i].SetActive(false);
				}
				timerANY += Time.deltaTime;
                if (timerANY > 0.1f)
                {
                    proc += 1;
                    Lock_Back = false;
                    ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
                    ConfigPanel.Singleton.BackBtn.SetActive(true);
                    ConfigPanel.Singleton.Call_BACK();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t13");
                }
            }
			else if (proc == 68)
			{
                // Back to the map switch, restoring the crew raycasts that proc 53 turned off.
                ConfigPanel.Singleton.Call_BACK();
				SetCurrentTask("task14_mob", -1, -1, -1, -1);
				ButtonHighlightFallow = Coord_SwitchMap_fromWrld;
				ButtonHighlight.SetActive(true);
				Coord_SwitchMap.gameObject.SetActive(false);
				for (int i = 0; i < Team_managment_new.singletone.team_abor.Length; i++)
				{
					Team_managment_new.singletone.team_abor[i].raycastTarget = true;
					Team_managment_new.singletone.team_case[i].raycastTarget = true;
					Team_managment_new.singletone.team_paru[i].raycastTarget = true;
				}
				Lock_MapExit = false;
				proc += 1;
			}
			else if (proc == 69)
			{
				// Shows Quiet Harbour's child 4 each frame. Once the map is open, map dragging is
				// unlocked.
				QuietHarbour.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
				QuietHarbour.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                if (NewGlobalMap.MapShowed)
				{
                    proc++;
                    Lock_MapMovement = false;
					ButtonHighlight.SetActive(false);
                    SetNoCurrentTask();
                    timerANY = 0;
				}
			}
            else if (proc == 70)
			{
                // Half a second on the map, then task24.
                QuietHarbour.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
                QuietHarbour.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                timerANY += Time.deltaTime;

                if (timerANY > 0.5)
                {
                    SetCurrentTask("task24", -1, -1, -1, -1);
                    proc++;
                }
            }
            else if (proc == 71)
			{
                QuietHarbour.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
                QuietHarbour.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                // Compares the ship's map point, not the selection, with the harbour. Below 0.067
                // squared (about 0.26 units), the explanation and next task appear and the route
                // is cleared.
                float shipSqrDistance = (NewGlobalMap.singletone.ShipPoint.transform.position - QuietHarbour.SCR[0].visualComponent.transform.position).sqrMagnitude;
				if (shipSqrDistance < 0.067f)
				{
                    SetExplanation("explain7");
                    SetCurrentTask("task25", -1, -1, -1, -1);
					proc += 1;
					NewGlobalMap.ClearMapTrack();
				}
			}
			else if (proc == 72)
			{
                // Same route guard as at Louisa, with tolerance 0.007. When the harbour's child 7
                // activates, the player is sent back to world view.
                QuietHarbour.SCR[0].visualComponent.transform.GetChild(4).gameObject.SetActive(true);
                QuietHarbour.SCR[0].visualComponent.transform.GetChild(4).GetComponent<SpriteRenderer>().enabled = true;
                float selectionSqrDistance = (NewGlobalMap.singletone.MySelection.transform.position - QuietHarbour.SCR[0].visualComponent.transform.position).sqrMagnitude;
				if (!NewGlobalMap.DraggingFlag && selectionSqrDistance > 0.007f)
				{
					NewGlobalMap.ClearMapTrack();
				}
				if (QuietHarbour.SCR[0].visualComponent.transform.GetChild(7).gameObject.activeSelf)
				{
                    SetCurrentTask("task16_mob", -1, -1, -1, -1);
                    NewGlobalMap.ClearMapTrack();
					Lock_MapMovement = true;
                    ButtonHighlightFallow = Coord_SwitchMap;
                    ButtonHighlight.SetActive(true);
                    Coord_SwitchMap.gameObject.SetActive(true);
                    proc += 1;
                }
			}
			else if (proc == 73)
			{
				// On leaving the map, this clears the texts, locks map exit, sails and point
				// sailing, and shows t14.
				if (!NewGlobalMap.MapShowed)
				{ 
                    SetNoExplanation();
                    SetNoCurrentTask();
                    ButtonHighlight.SetActive(false);
					Lock_MapExit = true;
					Allow_PointSwim = false;
					Lock_ControllParus = true;
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t14");
                    proc += 1;
				}
			}
			else if (proc == 75)
			{ 
                // The store button is the only configuration child shown.
                SetCurrentTask("task25a", -1, -1, -1, -1);
                ButtonHighlight.SetActive(true);
				ButtonHighlightFallow = Coord_StoreBtn;
                for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
                {
                    Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
                }
                Coord_StoreBtn.gameObject.SetActive(true);
				proc += 1;
			}
			else if (proc == 76)
			{
				// When the hold panel opens, every category stops taking raycasts except storage
				// category 0, which is highlighted. Both move-all buttons are blocked too.
				if (Trum_managment_new.singletone.gameObject.activeSelf)
				{
                    Lock_Back = true;
                    SetCurrentTask("task26", -1, -1, -1, -1);
					TrumSlide.SetActive(true);
					for (int i = 0; i < Trum_managment_new.singletone.Storage_Categories.Length; i++)
					{
						Trum_managment_new.singletone.Storage_Categories[i].GetComponent<Image>().raycastTarget = false;
					}
					for (int i = 0; i < Trum_managment_new.singletone.Trum_Categories.Length; i++)
					{
						Trum_managment_new.singletone.Trum_Categories[i].GetComponent<Image>().raycastTarget = false;
					}
					for (int i = 0; i < Trum_managment_new.singletone.Market_Categories.Length; i++)
					{
						Trum_managment_new.singletone.Market_Categories[i].GetComponent<Image>().raycastTarget = false;
					}
                    Trum_managment_new.singletone.Storage_Categories[0].GetComponent<Image>().raycastTarget = true;
                    Lock_MoveAllLeft.GetComponent<Image>().raycastTarget = false;
                    Lock_MoveAllRight.GetComponent<Image>().raycastTarget = false;
                    ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = Trum_managment_new.singletone.Storage_Categories[0].transform;
					proc += 1;
				}
			}
			else if (proc == 77)
			{
				// Once ConfigPanel.LAST_ListStorage is set, this records the NONE-type goods count
				// at index 0 in wasPiastres.
				if (ConfigPanel.LAST_ListStorage)
				{
                    wasPiastres = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.NONE, 0);
                    SetCurrentTask("task27", -1, -1, -1, -1);
					TrumSlide.SetActive(false);
                    ButtonHighlight.SetActive(false);
                    proc += 1;
				}
			}
			else if (proc == 78)
			{
				// A larger count means goods were moved. Then the right move-all button is
				// unblocked and highlighted, and slot details and the premium offer are hidden.
				if (SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.NONE, 0) > wasPiastres)
				{ 
					SetCurrentTask("task28", -1, -1, -1, -1);
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = Coord_MoveAll;
					NEW_UI_aditional.singletne.UI_slot_details.SetActive(false);
					NEW_UI_aditional.singletne.UI_slot_details_BG.SetActive(false);
					NEW_UI_aditional.singletne.FF_BuyPremium.transform.parent.gameObject.SetActive(false);
                    Lock_MoveAllRight.GetComponent<Image>().raycastTarget = true;
                    proc += 1;
				}
			}
			else if (proc == 79)
			{ 
				// The highlight hides while slot details are open.
				ButtonHighlight.SetActive(!NEW_UI_aditional.singletne.UI_slot_details.activeSelf);
				// Passes when Quiet Harbour's storage, addressed by its SaveIndex, holds no
				// NONE-type and no artefact goods.
				if (SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.NONE, QuietHarbour.SaveIndex) == 0 && SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Artefact, QuietHarbour.SaveIndex) == 0)
                {
                    SetNoCurrentTask();
                    ButtonHighlight.SetActive(false);
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t15");
					ConfigPanel.Singleton.HideEquipmentDialog();
					proc += 1;
				}
			}
			else if (proc == 81)
			{
                // Sell is unlocked, storage locked, the right move-all blocked and only hold
                // category 0 clickable. The offer list container is closed so proc 801 can detect
                // it opening.
                SetCurrentTask("task29", -1, -1, -1, -1);
                ButtonHighlight.SetActive(true);
				ButtonHighlightFallow = Trum_managment_new.singletone.Trum_Categories[0].transform;
				Lock_SellBtn = false;
				Lock_StorageBtn = true;
                Lock_MoveAllRight.GetComponent<Image>().raycastTarget = false;
				Trum_managment_new.singletone.Trum_Categories[0].GetComponent<Image>().raycastTarget = true;
				ConfigPanel.Singleton.ItemsPredlog_LIST.transform.parent.parent.gameObject.SetActive(false);
				proc = 801;
			}
			else if (proc == 801)
			{
				// When the offer list container opens, the highlight moves to
				// ___info_Tov_Gruzopod.
				if (ConfigPanel.Singleton.ItemsPredlog_LIST.transform.parent.parent.gameObject.activeSelf)
				{ 
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = ConfigPanel.Singleton.___info_Tov_Gruzopod.transform;
					proc = 82;
				}
			}
			else if (proc == 82)
			{
				// Recalculates mass each frame and ends once ConfigPanel.GRUZOPODJOMmul is
				// non-zero.
				ConfigPanel.RecalcMass();
				if (ConfigPanel.GRUZOPODJOMmul != 0f)
				{
					Lock_Back = false;
                    SetNoCurrentTask();
					ButtonHighlight.SetActive(false);
					ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
					ConfigPanel.Singleton.BackBtn.SetActive(true);
					ConfigPanel.Singleton.Call_BACK();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t16");
					Coord_StoreBtn.gameObject.SetActive(false);
					ConfigPanel.Singleton.HideEquipmentDialog();
					proc += 1;
				}
			}
			else if (proc == 84)
			{
                // Back is freed before Call_BACK for the same reason as at proc 49.
                Lock_Back = false;
                ConfigPanel.Singleton.BackBtn.SetActive(true);
                ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
                ConfigPanel.Singleton.Call_BACK();
				SetCurrentTask("task14_mob", -1, -1, -1, -1);
				ButtonHighlightFallow = Coord_SwitchMap_fromWrld;
				ButtonHighlight.SetActive(true);
				Coord_SwitchMap.gameObject.SetActive(true);
				Lock_MapExit = false;
				// Both the shown position and ShipPointVirtual are set, so the map point and its
				// stored value agree.
				NewGlobalMap.singletone.ShipPoint.position = (NewGlobalMap.singletone.ShipPointVirtual = new Vector3(-0.23f, 0f, 0.54f));
				proc = 804;
			}
			else if (proc == 804)
			{ 
				// Re-pins the ship point once the map is actually open, then locks map movement.
				if (NewGlobalMap.MapShowed)
				{
					NewGlobalMap.singletone.ShipPoint.position = (NewGlobalMap.singletone.ShipPointVirtual = new Vector3(-0.23f, 0f, 0.54f));
					Lock_MapMovement = true;
                    SetNoCurrentTask();
                    ButtonHighlight.SetActive(false);
                    timerANY = 0;
                    proc = 85;
				}
			}
            else if (proc == 85)
            {
                // Half a second, then t17 and a wait at 86.
                timerANY += Time.deltaTime;
                if (timerANY > 0.5)
                {
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t17");
                    proc++;
                }
            }
            else if (proc == 87)
            {
                // Highlights Coord_SwitchMap. Lock_MapExit set here makes the UI_SwitchToMap
                // button non-interactable through the per-frame check above.
                SetCurrentTask("task1_mob", -1, -1, -1, -1);
                ButtonHighlightFallow = Coord_SwitchMap;
                ButtonHighlight.SetActive(true);
                Coord_SwitchMap.gameObject.SetActive(true);
                Lock_MapExit = true;
                proc += 1;
            }
            else if (proc == 88)
			{
                // Back in world view, the player may sail freely, speed-up included.
                if (!NewGlobalMap.MapShowed)
				{ 
					proc += 1;
					ButtonHighlight.SetActive(false);
					SetCurrentTask("task31", -1, -1, -1, -1);
					SetExplanation("explain8");
					Lock_ControllParus = false;
					Lock_RotationShip = false;
					Allow_PointSwim = true;
					Lock_SpeedUp = false;
					NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = true;
				}
			}
			else if (proc == 89)
			{
                // Waits until Events reports being in the town with save index 1105. It then stops
                // the ship, clears the route and opens the hold step with only hold category 0
                // clickable.
                if (Events.InTown && Events.InTown_SAVEINDEX == 1105)
                {
                    proc++;
                    Lock_ControllParus = true;
                    Lock_RotationShip = true;
                    T_Core.MyShip.Ship_TargetSpeed = 0;
                    NewControlling.singletone.Set_spd_Icon(0);
                    NewControlling.PointTarget = false;
                    NewControlling.singletone.TrackHlight.enableEmission = false;
                    NewControlling.singletone.TrackHlight.Clear();
                    T_Core.MyShip.Ship_RotationChange = 0;
                    NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = false;
                    Allow_PointSwim = false;
                    SetCurrentTask("task32", -1, -1, -1, -1);
                    SetNoExplanation();
                    ButtonHighlight.SetActive(true);
                    ButtonHighlightFallow = Coord_StoreBtn;
                    for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
                    {
                        Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    Coord_StoreBtn.gameObject.SetActive(true);
                    Lock_Back = true;
                    Lock_SellBtn = false;
                    Lock_StorageBtn = true;
                    for (int i = 0; i < Trum_managment_new.singletone.Storage_Categories.Length; i++)
                    {
                        Trum_managment_new.singletone.Storage_Categories[i].GetComponent<Image>().raycastTarget = false;
                    }
                    for (int i = 0; i < Trum_managment_new.singletone.Trum_Categories.Length; i++)
                    {
                        Trum_managment_new.singletone.Trum_Categories[i].GetComponent<Image>().raycastTarget = false;
                    }
                    for (int i = 0; i < Trum_managment_new.singletone.Market_Categories.Length; i++)
                    {
                        Trum_managment_new.singletone.Market_Categories[i].GetComponent<Image>().raycastTarget = false;
                    }
                    Trum_managment_new.singletone.Trum_Categories[0].GetComponent<Image>().raycastTarget = true;
                }
            }
            else if (proc == 90)
			{
				// Hold category 5 is kept unclickable each frame. The step waits until category 0
				// is active in the hierarchy.
				Trum_managment_new.singletone.Trum_Categories[5].GetComponent<Image>().raycastTarget = false;
				if (Trum_managment_new.singletone.Trum_Categories[0].activeInHierarchy)
				{
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = Trum_managment_new.singletone.Trum_Categories[0].transform;
					proc += 1;
				}
			}
			else if (proc == 91)
			{
				// Waits for the offer list container to open.
				if (ConfigPanel.Singleton.ItemsPredlog_LIST.transform.parent.parent.gameObject.activeSelf)
				{
					ButtonHighlight.SetActive(false);
					proc += 1;
				}
			}
			else if (proc == 92)
			{
				// Ends when the NONE-type goods count at index 0 is no more than the count of the
				// TEAM_rank_Wund1 price good.
				int towarCountUNIVERSAL = SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._Price_TOW[0]._SysIndex, 0);
				if (SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.NONE, 0) <= towarCountUNIVERSAL)
				{
                    SetNoCurrentTask();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t18");
					ConfigPanel.Singleton.HideEquipmentDialog();
					proc += 1;
				}
			}
			else if (proc == 94)
			{
				// Switches from hold to market: only market category 6 stays clickable, and it is
				// highlighted.
				for (int i = 0; i < Trum_managment_new.singletone.Trum_Categories.Length; i++)
				{
					Trum_managment_new.singletone.Trum_Categories[i].GetComponent<Image>().raycastTarget = false;
				}
				SetCurrentTask("task33", -1, -1, -1, -1);
				Trum_managment_new.singletone.Trum_Categories[0].GetComponent<Image>().raycastTarget = false;
				Trum_managment_new.singletone.Market_Categories[6].GetComponent<Image>().raycastTarget = true;
				ConfigPanel.Singleton.HideEquipmentDialog();
				ButtonHighlight.SetActive(true);
				ButtonHighlightFallow = Trum_managment_new.singletone.Market_Categories[6].transform;
				proc = 904;
			}
			else if (proc == 904)
			{ 
                // When the offer list opens, this records the count of good 18.
                if (ConfigPanel.Singleton.ItemsPredlog_LIST.gameObject.activeInHierarchy)
				{
					ButtonHighlight.SetActive(false);
					wasPiastres = SavesManager.Profile.GetTowarCountUNIVERSAL(18, 0);
					proc = 95;
				}
			}
			else if (proc == 95)
			{
				// Exactly one more of good 18 must be held; the list is then refreshed for
				// ConfigPanel.LAST_InList.
				if (SavesManager.Profile.GetTowarCountUNIVERSAL(18, 0) == wasPiastres + 1)
				{
                    proc++;
                    SetNoCurrentTask();
                    ConfigPanel.Singleton.Refresh_Predlog_List(ConfigPanel.LAST_InList);
                    timerANY = 0;
				}
			}
			else if (proc == 96)
			{
                // Waits just over 0.01 second, so task34 appears on a later frame than the
                // refresh.
                timerANY += Time.deltaTime;
                if (timerANY > 0.01f)
                {
                    SetCurrentTask("task34", -1, -1, -1, -1);
                    proc++;
                }
            }
            else if (proc == 97)
			{
				// Holding exactly one of good 254 ends the shop step. Then the equipment button is
				// the only configuration child shown.
				if (SavesManager.Profile.GetTowarCountUNIVERSAL(254, 0) == 1)
				{
					proc += 1;
					SetCurrentTask("task34a", -1, -1, -1, -1);
					timerANY = 0f;
					Lock_Back = false;
					ConfigPanel.Singleton.BackBtn.SetActive(true);
					ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
					ConfigPanel.Singleton.Call_BACK();
					Lock_ShipConfig.SetActive(true);
					for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
					{
						Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
					}
					ConfigPanel.Singleton.HideEquipmentDialog();
                    Coord_Equipment.gameObject.SetActive(true);
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = Coord_Equipment;
				}
			}
			else if (proc == 98)
			{
				// In the equipment view, the item buttons and Back are locked, and only slot 60
				// keeps raycasts.
				if (NEW_UI_aditional.singletne.UI_conf_equip.activeSelf)
                {
                    SetCurrentTask("task34b", -1, -1, -1, -1);
                    Lock_StorageBtn = true;
					Lock_SellBtn = true;
					Lock_ThrowBtn = true;
					Lock_Back = true;
					for (int i = 0; i < ConfigPanel.Singleton.AllSlots_New.Length; i++)
					{
                        ConfigPanel.Singleton.AllSlots_New[i].GetComponent<Image>().raycastTarget = false;
                    }
					ConfigPanel.Singleton.AllSlots_New[60].GetComponent<Image>().raycastTarget = true;
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = ConfigPanel.Singleton.AllSlots_New[60].transform;
					proc += 1;
				}
			}
			else if (proc == 99)
			{
				// The highlight hides while the offer list is open.
				if (ConfigPanel.Singleton.ItemsPredlog_LIST.gameObject.activeInHierarchy)
				{
					ButtonHighlight.SetActive(false);
				}
				else
				{
					ButtonHighlight.SetActive(true);
				}
				// A slot counts as filled when its equipped index is not -1.
				if (SavesManager.Profile.allSlotsEqIndx[60].Get() != -1)
				{
					ConfigPanel.Singleton.HideEquipmentDialog();
                    SetCurrentTask("task35", -1, -1, -1, -1);
                    ConfigPanel.Singleton.AllSlots_New[60].GetComponent<Image>().raycastTarget = false;
					ConfigPanel.Singleton.AllSlots_New[61].GetComponent<Image>().raycastTarget = true;
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = ConfigPanel.Singleton.AllSlots_New[61].transform;
					proc += 1;
				}
			}
			else if (proc == 100)
			{
				// Waits for slot 61 to be bought, then blocks its raycast for a short pause.
				if (ConfigPanel.Singleton.AllSlots_New[61].BuyedPerkSlot)
                {
                    ConfigPanel.Singleton.AllSlots_New[61].GetComponent<Image>().raycastTarget = false;
                    SetNoCurrentTask();
                    timerANY = 0f;
					proc += 1;
				}
			}
			else if (proc == 101)
			{
                // After that pause, slot 61 is clickable again for fitting.
                timerANY += Time.deltaTime;
                if (timerANY > 0.01f)
                {
                    SetCurrentTask("task36", -1, -1, -1, -1);
                    ConfigPanel.Singleton.AllSlots_New[61].GetComponent<Image>().raycastTarget = true;
                    proc++;
                }
            }
            else if (proc == 102)
			{
				// Slot 61 filled: Back is freed before closing, and t19 is shown.
				if (SavesManager.Profile.allSlotsEqIndx[61].Get() != -1)
				{
                    Lock_Back = false;
                    ConfigPanel.Singleton.BackBtn.SetActive(true);
                    ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
                    ConfigPanel.Singleton.Call_BACK();
                    SetNoCurrentTask();
                    ConfigPanel.Singleton.HideEquipmentDialog();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t19");
                    ButtonHighlight.SetActive(false);
					proc += 1;
				}
			}
			else if (proc == 104)
			{
				// The artefact button and its effects are shown, and Lock_Back is raised so the
				// panel cannot be left.
				ConfigPanel.Singleton.Call_BACK();
				for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
				{
					Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
				}
				Coord_Artef.gameObject.SetActive(true);
                for (int i = 0; i < Coord_ArtefFX.Length; i++)
                {
                    Coord_ArtefFX[i].SetActive(true);
                }
                SetCurrentTask("task37", -1, -1, -1, -1);
                ButtonHighlight.SetActive(true);
				ButtonHighlightFallow = Coord_Artef;
                proc += 1;
				Lock_Back = true;
			}
			else if (proc == 105)
			{
				// Once the artefact view opens, slot 24 is made clickable and highlighted.
				if (NEW_UI_aditional.singletne.UI_conf_artef.activeSelf)
				{
					SetCurrentTask("task38", -1, -1, -1, -1);
					ButtonHighlight.SetActive(true);
					ButtonHighlightFallow = ConfigPanel.Singleton.AllSlots_New[24].gameObject.transform;
					ConfigPanel.Singleton.AllSlots_New[24].GetComponent<Image>().raycastTarget = true;
					proc += 1;
				}
			}
			else if (proc == 106)
			{
				// Slot 24 filled moves the task on to slot 27.
				if (ConfigPanel.Singleton.ItemsPredlog_LIST.gameObject.activeInHierarchy)
				{
					ButtonHighlight.SetActive(false);
				}
				else
				{
					ButtonHighlight.SetActive(true);
				}
				if (SavesManager.Profile.allSlotsEqIndx[24].Get() != -1)
				{
                    SetCurrentTask("task38a", -1, -1, -1, -1);
                    ButtonHighlightFallow = ConfigPanel.Singleton.AllSlots_New[27].gameObject.transform;
					ConfigPanel.Singleton.AllSlots_New[24].GetComponent<Image>().raycastTarget = false;
					ConfigPanel.Singleton.AllSlots_New[27].GetComponent<Image>().raycastTarget = true;
					proc += 1;
				}
			}
			else if (proc == 107)
			{
				// Slot 27 filled ends the artefact step and closes the panel with Back freed
				// first.
				if (ConfigPanel.Singleton.ItemsPredlog_LIST.gameObject.activeInHierarchy)
				{
					ButtonHighlight.SetActive(false);
				}
				else
				{
					ButtonHighlight.SetActive(true);
				}
				if (SavesManager.Profile.allSlotsEqIndx[27].Get() != -1)
				{
                    ConfigPanel.Singleton.HideEquipmentDialog();
                    ConfigPanel.Singleton.AllSlots_New[27].GetComponent<Image>().raycastTarget = false;
                    Lock_Back = false;
                    ConfigPanel.Singleton.BackBtn.SetActive(true);
                    ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
                    ConfigPanel.Singleton.Call_BACK();
                    SetNoCurrentTask();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t20");
                    ButtonHighlight.SetActive(false);
					proc += 1;
				}
			}
			else if (proc == 109)
			{
				// Back to the map switch, as at proc 37 and 68.
				ConfigPanel.Singleton.Call_BACK();
				SetCurrentTask("task14_mob", -1, -1, -1, -1);
				ButtonHighlightFallow = Coord_SwitchMap_fromWrld;
				ButtonHighlight.SetActive(true);
				Coord_SwitchMap.gameObject.SetActive(false);
				Lock_MapExit = false;
				proc += 1;
			}
			else if (proc == 110)
			{
                // On the map, this spawns Location_tutor3 without the OFFSET shift used for the
                // other locations and unlocks map dragging.
                if (NewGlobalMap.MapShowed)
                {
                    SetCurrentTask("task39", -1, -1, -1, -1);
                    Location_tutor3_inited = Instantiate(Location_tutor3);
                    proc += 1;
                    Coord_SwitchMap.gameObject.SetActive(false);
                    Lock_MapMovement = false;
					ButtonHighlight.SetActive(false);
				}
            }
            else if (proc == 111)
            {
                // With newTUT, the menu button is retitled for exiting and the task window gets a
                // 32-point font with its second child hidden. This also covers arriving here
                // straight from Awake.
                if (newTUT)
                {
                    MenuTutorBtnTitleShadow.text = (MenuTutorBtnTitle.text = H_Localization.GetTextLang("Tutorial_exit", string.Empty));
                    MenuTutorBtnTitle.GetComponent<H_locaHolder>().LocaLink = "Tutorial_exit";
                    MenuTutorBtnTitleShadow.GetComponent<H_locaHolder>().LocaLink = "Tutorial_exit";
                    MenuTutorBtnTitleShadow.transform.localScale = (MenuTutorBtnTitle.transform.localScale = new Vector3(.65f, .65f, 1f));
                    TaskWindow.transform.GetChild(0).GetComponent<Text>().fontSize = 32;
                    TaskWindow.transform.GetChild(1).gameObject.SetActive(false);
                }

                // With newTUT the distance is not read, so the step runs at once even though, on
                // the Awake path, Location_tutor3_inited was never spawned. Otherwise the ship
                // point must be within about 0.22 units (0.05 squared).
                float dist = 0;
                if (!newTUT)
                    dist = (NewGlobalMap.singletone.ShipPoint.transform.position - Location_tutor3_inited.transform.position).sqrMagnitude;
                if (dist < 0.05f || newTUT)
                {
                    proc += 1;

                    Destroy(Location_tutor3_inited);
                    // In visual2, the bar action is set and triggered through FightBarAct(0) at
                    // once. Otherwise a bandits fight icon is shown and the action set after it,
                    // since GenFightIcon clears the delegate. Either way, the action calls
                    // Ship_Map_TimeGoStop with an empty callback.
                    if (newTUT_visual2)
                    {
                        Events.Singletone.FightBAR_Delegate[0] = delegate
                        {
                            H_Core.H_delegate H_delegate1 = delegate
                            {
                            };
                            NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(H_delegate1);
                        };
                        Events.Singletone.FightBarAct(0);
                    }
                    else
                    {
                        GenFightIcon(false, "bandits", 0f);
                        Lock_MapMovement = true;
                        NewGlobalMap.ClearMapTrack();
                        SetCurrentTask("task40", -1, -1, -1, -1);
 
                        Events.Singletone.FightBAR_Delegate[0] = delegate
                        {
                            H_Core.H_delegate H_delegate1 = delegate
                            {
                            };
                            NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(H_delegate1);
                        };
                    }
                }
            }
            else if (proc == 112)
            {
                // On the first frame out of the map, this spawns the training enemy.
                if (!NewGlobalMap.MapShowed)
                {
                    if (newTUT)
                    {
                        TaskWindow.SetActive(false);
                    }
                    else
                    {
                        SetCurrentTask("task41", -1, -1, -1, -1);
                    }
                    Allow_PointSwim = true;
                    // With newTUT the point is 3 units behind and 2 to the left of the player's
                    // ship; otherwise it is 6 behind and 4 to the left. Its x and y go to
                    // InitShipAsPlayer.
                    Vector3 position = T_Core.MyShip.transform.position - T_Core.MyShip.transform.forward * (newTUT ? 3 : 6) - T_Core.MyShip.transform.right * (newTUT ? 2 : 4);
                    // The enemy parameters are looked up by ID. If none matches, EnemyTrain keeps
                    // its earlier value.
                    for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
                    {
                        if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_3")
                        {
                            T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams[i], -1, 0, position.x, position.y, 45, false, true, 0.5f, true, true, 0); 
                            EnemyTrain = T_Core.LastSpounedShip;
                            break;
                        }
                    }
                    Lock_RotationShip = false;
                    Lock_ControllParus = false;
                    NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = true;
                    proc += 1;
                    timerANY = 0;
                }
            }
			else if (proc == 113)
			{
                // Holds the enemy in place every frame for just over half a second. Without
                // visual2 it sits at the computed point: 6 behind and 4 left with newTUT, 3 and 2
                // without.
                timerANY += Time.deltaTime;
                Vector3 position = T_Core.MyShip.transform.position - T_Core.MyShip.transform.forward * (newTUT ? 6 : 3) - T_Core.MyShip.transform.right * (newTUT ? 4 : 2);
                // In visual2 the enemy sits 9 units along -x and 1 along -z from the player, at
                // its own height.
                if (newTUT_visual2)
                {
                    EnemyTrain.transform.position = new Vector3(T_Core.MyShip.transform.position.x - 9, EnemyTrain.transform.position.y, T_Core.MyShip.transform.position.z - 1); 
                }
                else
                {
                    EnemyTrain.transform.position = position;
                }
				// After 0.5 second, proc becomes 1130. With newTUT, the whole control set is
				// locked again, enemy fire included, and the shooting lesson is staged.
				if (allPass || timerANY > 0.5)
				{
                    if (newTUT)
                        timerANY = 2; 
                    proc = 1130;
                    if (newTUT)
                    {
                        ConfigPanel.Singleton.CurrentHelpDataMobile = null;
                        TUT_controls_enable = false;
                        EnemyTrain.Ship_CurrentSpeed = 0;
                        EnemyTrain.Ship_TargetSpeed = 0;

                        Lock_MapMovement = true;
                        H_Network.singletone.MAIN_button.SetActive(false);
                        H_Network.singletone.MAIN_button_region.SetActive(false);
                        Lock_FracFlagSelect2.SetActive(false);
                        Lock_JournalCall = true;
                        Lock_Journ.GetComponent<Button>().interactable = false;
                        Lock_zoom = true;
                        Lock_firstPerson = true;
                        Lock_RMB_rot = true;
                        Lock_Podzorka_zoom = true;
                        Allow_PointSwim = false;
                        Lock_RotationShip = true;
                        Lock_shoot = true;
                        Lock_enemy_shoot = true;
                        Lock_canonRot = true;
                        Lock_MapExit = true;
                        Lock_SpeedUp = true;
                        Lock_hireSalag = true;
                        Team_managment_new.singletone.team_hire[0].transform.GetChild(0).GetComponent<Button>().interactable = false;
                        Lock_SellBtn = true;
                        Lock_StorageBtn = false;
                        Lock_Artefacts = true;
                        Lock_AmunitionChange = true;
                        NewControlling.singletone.CanonRotation_text.transform.parent.gameObject.SetActive(false);
                        Trum_managment_new.singletone.Storage_Categories[8].GetComponent<Button>().interactable = false;
                        Trum_managment_new.singletone.Trum_Categories[8].GetComponent<Button>().interactable = false;
                        Trum_managment_new.singletone.Market_Categories[9].GetComponent<Button>().interactable = false;
                        Lock_ControllParus = true;
                        T_Core.MyShip.Ship_TargetSpeed = (T_Core.MyShip.Ship_CurrentSpeed = 0f);
                        // visual2 starts both ships moving (player 1, enemy 0.5), sets camera
                        // Rot_X and Rot_Z to 360, blocks camera rotation input and gives a
                        // 4-second countdown for the opening swing.
                        if (newTUT_visual2)
                        {
                            T_Core.MyShip.Ship_TargetSpeed = (T_Core.MyShip.Ship_CurrentSpeed = 1f);
                            EnemyTrain.Ship_TargetSpeed = (EnemyTrain.Ship_CurrentSpeed = 0.5f);
                            H_camera.CurCamera.Rot_X = 360;
                            H_camera.CurCamera.Rot_Z = 360;
                            timerANY = 4;
                            H_camera.CurCamera.Rot_By_LMB_or_Finger = false;
                            H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = false;
                        }
                        NewControlling.PointTarget = false;
                        NewControlling.singletone.TrackHlight.enableEmission = false;
                        NewControlling.singletone.TrackHlight.Clear();
                        Lock_FracFlagSelect2.SetActive(false);
                        Lock_ShipConfig.SetActive(false);
                        Coord_SwitchMap.gameObject.SetActive(true);
                        // The highlight is placed on the align button and told to follow itself,
                        // so the follow step at the end of the frame leaves it there.
                        ButtonHighlight.transform.position = CamAlignBtn.transform.position;
                        ButtonHighlightFallow = ButtonHighlight.transform;
                        if (!newTUT_visual2)
                            CamAlignBtn.GetComponent<Button>().interactable = false;
                        // TutText copies TaskWindow, enlarged 1.3 times in width and 1.2 in
                        // height, so a 400 by 100 window becomes 520 by 120.
                        TutText = Instantiate(TaskWindow);
                        TutText.transform.parent = gameObject.transform;
                        TutText.GetComponent<RectTransform>().sizeDelta = new Vector2(TutText.GetComponent<RectTransform>().sizeDelta.x * 1.3f, TutText.GetComponent<RectTransform>().sizeDelta.y * 1.2f);
                        TutText.transform.GetChild(0).GetComponent<Text>().fontSize = 32;
                        TutText.transform.GetChild(1).gameObject.SetActive(false);
                    } 
                }
            }
            else if (proc == 1130 && newTUT)
            {
                if (newTUT)
                {
                    if (newTUT_visual2)
                    {
                        // Visual2 lesson driven by data.step: a camera swing, a frozen moment to
                        // shoot, explanation windows, a shot through Manual_Shoot and a final
                        // kill, ending at proc 149.
                        T_Core.MyShip.lockOnTarget = true;
                        if (!ButtonHighlight.activeSelf)
                            Highlight_Size(1, 750, 750);
                        // Once the 4-second countdown has run out, the opening window is shown a
                        // single time, taking step 0 to 1.
                        if (timerANY <= 0 && data.step == 0f)
                        {
                            M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_start");
                            data.step = 1;
                        }
                        else if (timerANY <= 2 && H_camera.CurCamera.Rot_Z > 220 && newTUT_visual2 && data.step < 2)
                        {
                            // While the countdown is at or below 2 and step is below 2, the camera
                            // swings: Rot_Z falls 50 per second, Rot_X rises 7.5 and field of view
                            // 5. From 360, Rot_Z takes 2.8 seconds to reach 220, with Rot_X up 21
                            // and field of view up 14.
                            H_camera.CurCamera.Rot_Z -= 50 * Time.deltaTime;
                            H_camera.CurCamera.Rot_X += 7.5f * Time.deltaTime;
                            H_camera.CurCamera.CameraComponent.fieldOfView += 5 * Time.deltaTime;
                        }
                        if (data.step == 1)
                        {
                            // At step 1 the enemy is held at yaw -45.
                            EnemyTrain.transform.rotation = Quaternion.Euler(0, -45, 0);
                        }
                        // The countdown stops at zero or just below; it is not decremented
                        // further.
                        if (timerANY > 0 && newTUT_visual2)
                            timerANY -= Time.deltaTime;
                        // At step 1, when child 4 of the enemy marker appears, slow motion goes to
                        // 0, camera rotation is restored and the shoot button shown. The highlight
                        // then shrinks toward that button each frame.
                        if (EnemyTrain.case_HP.Get() > 0 && EnemyTrain.MyMarker.transform.GetChild(4).gameObject.activeSelf && newTUT_visual2 && data.step == 1)
                        {
                            H_Core.SetSlowMo(0f);
                            H_camera.CurCamera.Rot_By_LMB_or_Finger = true;
                            H_camera.CurCamera.Rot_By_RMB_or_TwoFingers = true;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = true;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(true);
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(true);
                            ButtonHighlight.SetActive(true);
                            ButtonHighlightFallow = NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform;
                            // Uses unscaled time, so the shrink does not depend on Time.timeScale.
                            // From 750 to 100 at 750 per second takes about 0.87 second, after
                            // which shooting unlocks and step becomes 2.
                            float speed = 750 * Time.unscaledDeltaTime;
                            if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                                Highlight_Size(1, (int)(ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - speed), (int)(ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - speed));
                            else
                            {
                                Highlight_Size(1, 100, 100);
                                Lock_shoot = false;
                                data.step = 2;
                            }
                        }
                        // Once no tutorial window is open, this shows t_mobile_1_0 and moves to
                        // 2.1.
                        if (data.step == 2 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                        {
                            M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_1_0" }, new[] { TutorImages[1] });
                            data.step = 2.1f;
                        }
                        // At 2.1, time stays frozen while marker child 4 is active. This method
                        // has no exit from 2.1; the next action here needs data.step to read 2.2.
                        if (EnemyTrain.case_HP.Get() > 0 && EnemyTrain.MyMarker.transform.GetChild(4).gameObject.activeSelf && newTUT_visual2 && data.step == 2.1f)
                        {
                            H_Core.SetSlowMo(0f);
                        }
                        // 2.2 restores normal speed, drops the enemy's parus_HP to zero and starts
                        // a 2-second countdown.
                        if (data.step == 2.2f)
                        {
                            H_Core.SetSlowMo(1f);
                            EnemyTrain.parus_HP -= EnemyTrain.parus_HP;
                            data.step = 2.3f;
                            timerANY = 2;
                        }
                        // Two seconds later the two-page window t_mobile_1 appears and step 3
                        // begins.
                        if (data.step == 2.3f && timerANY <= 0)
                        {
                            M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_1", new[] { "t_mobile_1_1", "t_mobile_1_2" }, new[] { TutorImages[0], TutorImages[1] }, string.Empty, false);
                            data.step = 3f;
                        }
                        if (EnemyTrain.case_HP.Get() > 0)
                        {
                            // While the enemy lives, step 3 with any fill in marker child 4
                            // freezes time. Otherwise a full fill at step 3 or 5 advances the
                            // step, empties the fill and fires through Manual_Shoot.
                            if (data.step == 3 && EnemyTrain.MyMarker.transform.GetChild(4).GetComponent<Image>().fillAmount > 0)
                            {
                                H_Core.SetSlowMo(0f);
                            }
                            else if (EnemyTrain.MyMarker.transform.GetChild(4).gameObject.activeSelf && EnemyTrain.MyMarker.transform.GetChild(4).GetComponent<Image>().fillAmount == 1 && newTUT_visual2)
                            {
                                if (data.step == 3 || data.step == 5)
                                {
                                    data.step++;
                                    EnemyTrain.MyMarker.transform.GetChild(4).GetComponent<Image>().fillAmount = 0;
                                    NewControlling.singletone.Manual_Shoot();
                                }
                            }
                        }
                        // At step 4 with a non-zero fill, the shoot controls are hidden, marker
                        // child 9 is enlarged to 750 and the two-page window t_mobile_2 opens as
                        // step 41.
                        if (data.step == 4 && EnemyTrain.MyMarker.transform.GetChild(4).GetComponent<Image>().fillAmount > 0)
                        {
                            ButtonHighlight.SetActive(false);
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = false;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(false);
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(false);
                            EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 750);
                            data.step = 41;
                            M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_2_1", "t_mobile_2_2" }, new[] { TutorImages[2], TutorImages[3] });
                        }
                        if (data.step == 41 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                        {
                            EnemyTrain.MyMarker.transform.GetChild(9).gameObject.SetActive(true);
                            // After the window closes, child 9 and highlight 2 shrink 750 per
                            // second of scaled time until child 9 reaches 300, about 0.6 second
                            // from 750. Then the enemy hull is set to 200 and step 5 begins.
                            if (EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.x > 300)
                            {
                                float speed = 750 * Time.deltaTime;
                                Highlight_Size(2, (int)(ButtonHighlight2.GetComponent<RectTransform>().sizeDelta.x - speed), (int)(ButtonHighlight2.GetComponent<RectTransform>().sizeDelta.y - speed));
                                EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta = new Vector2(EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.x - speed, EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.y - speed);
                            }
                            else
                            {
                                Highlight_Size(2, 300, 300);
                                data.step = 5;
                                EnemyTrain.case_HP.Set(200);
                            }
                        }
                        // Step 6, reached by the shot at step 5, empties the enemy hull, unlocks
                        // rotation and shooting and starts a 3-second wait.
                        if (data.step == 6)
                        {
                            EnemyTrain.MyMarker.transform.GetChild(9).gameObject.SetActive(false);
                            EnemyTrain.case_HP -= EnemyTrain.case_HP;
                            Lock_RotationShip = false;
                            Lock_shoot = false;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = true;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(true);
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(true);
                            timerANY = 3;
                            Highlight_Size(1, 0, 0);
                            data.step++;
                        }
                        // After those 3 seconds, loot is picked up, the lock-on released and proc
                        // set to 149.
                        if (data.step == 7 && timerANY <= 0)
                        {
                            SetNoCurrentTask();
                            Lock_Artefacts = false;
                            NewControlling.singletone.SetParusSpeed(0f);
                            NewControlling.singletone.PickUP();
                            T_Core.MyShip.lockOnTarget = false;
                            // proc 149 belongs to the second chain, so its branch also runs later
                            // in this same frame.
                            proc = 149;
                            data.step++;
                        }
                    }
                    // Non-visual2 lesson: floating hints from newtexts guide the player through
                    // align, turning, shooting and a full-aim shot, ending at proc 153. Highlights
                    // shrink 25 px per frame, so the pace depends on frame rate.
                    if (data.step < 6 && !newTUT_visual2)
                    {
                        // The 2-second countdown from proc 113 keeps the hint and highlights
                        // hidden and arms nextStep for the first animation.
                        if (timerANY > 0)
                        {
                            timerANY -= Time.deltaTime;
                            if (TutText != null) 
                            {
                                TutText.SetActive(false);
                                ButtonHighlight.SetActive(false);
                                ButtonHighlight2.SetActive(false);
                                nextStep = true;
                            }
                        }
                        // Hidden highlights are reset to 750 so each appearance starts large.
                        if (!ButtonHighlight.activeSelf)
                            Highlight_Size(1, 750, 750);
                        if (!ButtonHighlight2.activeSelf)
                            Highlight_Size(2, 750, 750);
                        // Step 0 puts the highlight on the align button with newtexts[0] 150 px up
                        // and right. From 750 it shrinks 25 per frame and reaches 100 after 26
                        // frames; the next frame snaps it to 110 and clears nextStep.
                        if (data.step == 0 && CamAlignBtn && timerANY <= 0 && nextStep)
                        {
                            ButtonHighlight.SetActive(true);
                            CamAlignBtn.GetComponent<Button>().interactable = true;
                            if (TutText != null)
                            {
                                TutText.transform.position = new Vector3(ButtonHighlight.transform.position.x + 150, ButtonHighlight.transform.position.y + 150, TaskWindow.transform.position.z);
                                TutText.transform.GetChild(0).GetComponent<Text>().text = newtexts[(int)data.step];
                                TutText.SetActive(true);
                            }
                            if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                                Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                            else
                            {
                                Highlight_Size(1, 110, 110);
                                nextStep = false;
                            }
                        }
                        // Step 1 marks the left and right turning pads and unlocks ship rotation.
                        // Shrinking stops at 250 after 20 frames, and then only highlight 1 is
                        // snapped to 260.
                        if (data.step == 1 && timerANY <= 0 && nextStep)
                        {
                            ButtonHighlight.transform.position = NewControlling.singletone.LeftBg.transform.position;
                            ButtonHighlight.SetActive(true);
                            ButtonHighlight2.transform.position = NewControlling.singletone.RightBg.transform.position;
                            TutText.transform.position = new Vector3(ButtonHighlight.transform.position.x + 300, ButtonHighlight.transform.position.y + 150, TaskWindow.transform.position.z);
                            Lock_RotationShip = false;
                            if (TutText != null)
                            {
                                TutText.transform.GetChild(0).GetComponent<Text>().text = newtexts[(int)data.step];
                                TutText.SetActive(true);
                            }
                            if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 250)
                            {
                                Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                                Highlight_Size(2, (int)ButtonHighlight2.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight2.GetComponent<RectTransform>().sizeDelta.y - 25);
                            }
                            else
                            {
                                Highlight_Size(1, 260, 260);
                                nextStep = false;
                            }
                        }
                        // When marker child 4 becomes active, the lesson moves to shooting: step
                        // 2, rotation locked, shoot unlocked and the highlight reset to 750 on the
                        // shoot button.
                        if (EnemyTrain.MyMarker.transform.GetChild(4).gameObject.activeSelf && data.step == 1) //Обводка первого шага
                        {
                            ButtonHighlight.SetActive(true);
                            ButtonHighlightFallow = NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform;
                            TutText.transform.position = new Vector3(NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.position.x + 150, NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.position.y + 150, TaskWindow.transform.position.z);
                            ButtonHighlight2.SetActive(false);
                            data.step = 2;
                            Lock_shoot = false;
                            Lock_RotationShip = true;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = true;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(true);
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(true);
                            Highlight_Size(1, 750, 750);
                            if (TutText != null)
                            {
                                TutText.transform.GetChild(0).GetComponent<Text>().text = newtexts[(int)data.step];
                                TutText.SetActive(true);
                            }
                        }
                        // While the marker stays active, the shoot highlight shrinks, then sets
                        // nextStep for step 3.
                        if (EnemyTrain.MyMarker.transform.GetChild(4).gameObject.activeSelf && data.step == 2 && !nextStep)
                        {
                            if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                                Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                            else
                            {
                                nextStep = true;
                                Highlight_Size(1, 110, 110);
                            }
                        }
                        // Step 3 shows its hint and runs the shrink animation while nextStep is
                        // set.
                        if (data.step == 3 && nextStep) //Третий шаг с пошаговым уменьшением
                        {
                            ButtonHighlight.SetActive(true);
                            if (TutText != null)
                            {
                                TutText.transform.GetChild(0).GetComponent<Text>().text = newtexts[(int)data.step];
                                TutText.SetActive(true);
                            }
                            if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                                Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                            else
                            {
                                nextStep = false;
                                Highlight_Size(1, 110, 110);
                            }
                        }
                        // When the marker is active at step 3, shooting is locked, the highlights
                        // hidden and marker child 9 enlarged to 750, starting step 4.
                        if (EnemyTrain.MyMarker.transform.GetChild(4).gameObject.activeSelf && data.step == 3) //Четвёртый шаг
                        {
                            data.step = 4;
                            Lock_shoot = true;
                            ButtonHighlight.SetActive(false);
                            ButtonHighlight2.SetActive(false);
                            EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta = new Vector2(750, 750);
                            Highlight_Size(1, 750, 750);
                            if (TutText != null)
                            {
                                TutText.transform.GetChild(0).GetComponent<Text>().text = newtexts[(int)data.step];
                                TutText.SetActive(true);
                            }
                        }
                        // Child 9 and highlight 2 shrink 25 per frame until child 9 is no larger
                        // than 300, that is, 18 frames from 750.
                        if (EnemyTrain.MyMarker.transform.GetChild(4).gameObject.activeSelf && data.step == 4)
                        {
                            EnemyTrain.MyMarker.transform.GetChild(9).gameObject.SetActive(true);
                            if (EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.x > 300)
                            {
                                Highlight_Size(2, (int)ButtonHighlight2.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight2.GetComponent<RectTransform>().sizeDelta.y - 25);
                                EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta = new Vector2(EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.x - 25, EnemyTrain.MyMarker.transform.GetChild(9).GetComponent<RectTransform>().sizeDelta.y - 25);
                            }
                        }
                        // A full aim fill at step 4 unlocks the shoot button and shrinks the
                        // highlight onto it.
                        if (EnemyTrain.MyMarker.transform.GetChild(4).gameObject.activeSelf && data.step == 4 && EnemyTrain.MyMarker.transform.GetChild(4).GetComponent<Image>().fillAmount == 1 && !nextStep)
                        {
                            ButtonHighlight.SetActive(true);
                            Lock_shoot = false;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = true;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(true);
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(true);
                            if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                                Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                            else
                            {
                                nextStep = true;
                                Highlight_Size(1, 110, 110);
                            }
                        }
                        // Step 5 empties the enemy hull, locks shooting again, zeroes both
                        // highlights, destroys TutText and sets a 1-second mark for the wait
                        // below.
                        if (data.step == 5) //Тушим обводки на 5 шаге и ждём секунду
                        {
                            EnemyTrain.case_HP -= EnemyTrain.case_HP;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = false;
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(false);
                            NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(false);
                            Lock_shoot = true;
                            timerANY = 1;
                            SetNoCurrentTask();
                            Highlight_Size(1, 0, 0);
                            Highlight_Size(2, 0, 0);
                            EnemyTrain.MyMarker.transform.GetChild(9).gameObject.SetActive(false);
                            Destroy(TutText);
                            data.step += 1;
                        }
                    }
                    else if (!newTUT_visual2)
                    {
                        // From step 6 on, timerANY climbs from the 1 left by step 5. Past 3, about
                        // 2 seconds later, loot is picked up and proc jumps to 153.
                        if (timerANY >= 1)
                        {
                            timerANY += Time.deltaTime;
                        }
                        if (timerANY > 3)
                        {
                            SetNoCurrentTask();
                            Lock_Artefacts = false;
                            NewControlling.singletone.SetParusSpeed(0f);
                            NewControlling.singletone.PickUP();
                            // 153 is in the second chain, so the save and the jump to 155 happen
                            // in this same frame.
                            proc = 153;
                        }
                    }
                }
            }
            else if (proc == 1130 && !newTUT)
            {
                // Older lesson: once the enemy has lost more than 100 hull HP while the timer is
                // under 0.8, the shoot button is hidden and a 1-second mark set. With a maximum of
                // 500, a hull below 400 triggers it.
                if (timerANY < 0.8f && EnemyTrain.case_HP.Get() < (EnemyTrain.Max_HP_case.Get() - 100)) //Стоп огня
                {
                    NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = false;
                    NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(false);
                    NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(false);
                    Lock_shoot = true;
                    timerANY = 1;
                    SetNoCurrentTask();
                }
                if (timerANY >= 1)
                {
                    timerANY += Time.deltaTime;
                }
                // About two seconds after that mark (the timer going from 1 past 3), story window
                // t21 appears and proc waits at 114.
                if (timerANY > 3)
                {
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t21");
                    SetNoCurrentTask();
                    Lock_Artefacts = false;
                    NewControlling.singletone.SetParusSpeed(0f);
                    proc = 114;
                }
            }
            else if (proc == 115)
            {
                // The highlight is placed by hand midway between the two artefact icons, with no
                // follow target, so it stays there.
                SetCurrentTask("task42_mob", -1, -1, -1, -1);
                ButtonHighlightFallow = null;
                ButtonHighlight.transform.position = (NewControlling.singletone.Artefact_ICON[0].transform.position + NewControlling.singletone.Artefact_ICON[1].transform.position) * 0.5f;
                ButtonHighlight.SetActive(true);
                proc++;
            }
            else if (proc == 116)
            {
                // Ends when the enemy hull is at or below zero.
                if (EnemyTrain.case_HP.Get() <= 0)
                {
                    ButtonHighlight.SetActive(false);
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t22");
                    SetNoCurrentTask();
                    NewControlling.singletone.SetParusSpeed(0f);
                    proc += 1;
                }
            }
            else if (proc == 118)
            {
                // Points at the loot button.
                SetCurrentTask("task42a", -1, -1, -1, -1);
                ButtonHighlight.SetActive(true);
                ButtonHighlightFallow = Coord_LootBtn;
                proc++;
            }
            else if (proc == 119)
            {
                // Waits for the loot button to go inactive, then offers the map switch.
                if (!Coord_LootBtn.gameObject.activeSelf)
                {
                    SetCurrentTask("task14_mob", -1, -1, -1, -1);
                    ButtonHighlightFallow = Coord_SwitchMap_fromWrld;
                    ButtonHighlight.SetActive(true);
                    Coord_SwitchMap.gameObject.SetActive(false);
                    Lock_MapExit = false;
                    proc += 1;
                }
            }
            else if (proc == 120)
            {
                // On the map, point sailing is disallowed and t23 shown.
                if (NewGlobalMap.MapShowed)
                {
                    proc++;
                    Allow_PointSwim = false;
                    ButtonHighlight.SetActive(false);
                    SetNoCurrentTask();
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t23");
                }
            }
            else if (proc == 122)
            {
                // Pins the ship's map point to a fixed spot before offering the switch.
                NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = new Vector3(0.03f,0,-0.04f);
                SetCurrentTask("task1_mob", -1, -1, -1, -1);
                ButtonHighlightFallow = Coord_SwitchMap_fromWrld;
                ButtonHighlight.SetActive(true);
                Coord_SwitchMap.gameObject.SetActive(false);
                Lock_MapExit = false;
                proc++;
            }
            else if (proc == 123)
            {
                // Once the map shows, this re-pins the point and hides every configuration child.
                if (NewGlobalMap.MapShowed)
                {
                    ButtonHighlight.SetActive(false);
                    NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = new Vector3(0.03f, 0, -0.04f);
                    Coord_SwitchMap.gameObject.SetActive(false);
                    for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
                    {
                        Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
                    }
                    SetCurrentTask("task44", -1, -1, -1, -1);
                    proc = 1230;
                }
            }
            else if (proc == 1230)
            {
                // Shows the oldpir fight icon and then sets its action, after GenFightIcon has
                // cleared the delegate.
                Lock_MapMovement = true;
                GenFightIcon(false, "oldpir", 0);
                Events.Singletone.FightBAR_Delegate[0] = delegate
                {
                    H_Core.H_delegate H_delegate1 = delegate
                    {
                    };
                    NEW_UI_aditional.singletne.Ship_Map_TimeGoStop(H_delegate1);
                };
                proc = 124;
            }
            else if (proc == 124)
            {
                // Back in world view, this unlocks spyglass zoom and spawns the second enemy 21
                // units behind and 6 to the left of the player. Map exit, sails and rotation are
                // locked.
                if (!NewGlobalMap.MapShowed)
                {
                    Lock_Podzorka_zoom = false;
                    NewControlling.singletone.BTTN_ZOOM.GetComponent<Button>().interactable = true;
                    SetCurrentTask("task45", -1, -1, -1, -1);
                    Vector3 position = T_Core.MyShip.transform.position - T_Core.MyShip.transform.forward * 21 - T_Core.MyShip.transform.right * 6;
                    for (int i = 0; i < ShipListLoader.SingletoneEnemy.ShipParams.Count; i++)
                    {
                        if (ShipListLoader.SingletoneEnemy.ShipParams[i].ID == "Пират_5")
                        {
                            T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams[i], -1, 0, position.x, position.y, 15, false, true, 0f, true, true, 0);
                            EnemyOldGuy = T_Core.LastSpounedShip;
                            break;
                        }
                    }
                    Lock_MapExit = true;
                    EnemyOldGuy.transform.position = position;
                    Lock_ControllParus = true;
                    NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = false;
                    Lock_RotationShip = true;
                    proc += 1;
                    timerANY = 0;
                }
            }
            else if (proc == 125)
            {
                // Each frame the enemy is pinned to the same offset and both ships stopped, with
                // its defences fixed at 15 hull, 0 sails and 0 crew.
                Vector3 position = T_Core.MyShip.transform.position - T_Core.MyShip.transform.forward * 21 - T_Core.MyShip.transform.right * 6;
                EnemyOldGuy.transform.position = position;
                EnemyOldGuy.DefenceCase = 15;
                EnemyOldGuy.DefenceParus = 0;
                EnemyOldGuy.DefenceTeam = 0;
                EnemyOldGuy.Ship_TargetSpeed = 0f;
                EnemyOldGuy.Ship_CurrentSpeed = 0f;
                T_Core.MyShip.Ship_TargetSpeed = 0f;
                T_Core.MyShip.Ship_CurrentSpeed = 0f;
                // Once weak areas on T_Core.LastSpounedShip are spotted, the team button is
                // highlighted and the crew counts replaced.
                if (T_Core.LastSpounedShip.Spoted_weak_areas)
                {
                    proc++;
                    SetCurrentTask("task46", -1, -1, -1, -1);
                    Coord_TeamBtn.gameObject.SetActive(true);
                    ButtonHighlightFallow = Coord_TeamBtn;
                    ButtonHighlight.SetActive(true);
                    Lock_RotationShip = false;
                    // Each Dec call removes the whole current count of one rank. The Add calls
                    // then set fixed amounts whatever the player had before: P2 3, P3 6, P5 2, C2
                    // 5, C3 3, C5 7, A2 4.
                    SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 0), 0);
                    SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 0), 0);
                    SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 0), 0);
                    SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 0), 0);
                    SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 0), 0);
                    SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 0), 0);
                    SavesManager.Profile.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 0), 0);
                    SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, 3, 0, false, true);
                    SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, 6, 0, false, true);
                    SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, 2, 0, false, true);
                    SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, 5, 0, false, true);
                    SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, 3, 0, false, true);
                    SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, 7, 0, false, true);
                    SavesManager.Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, 4, 0, false, true);
                }
            }
			else if (proc == 126)
			{
                // Keeps both ships stopped while waiting for the team panel.
                EnemyOldGuy.Ship_TargetSpeed = 0f;
                EnemyOldGuy.Ship_CurrentSpeed = 0f;
                T_Core.MyShip.Ship_TargetSpeed = 0f;
                T_Core.MyShip.Ship_CurrentSpeed = 0f;
                if (Team_managment_new.singletone.gameObject.activeSelf)
                {
                    ButtonHighlight.SetActive(false);
                    SetNoCurrentTask();
                    SetExplanation("task47");
                    Lock_Back = true;
                    for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
                    {
                        Team_managment_new.singletone.MoveBtns[i].SetActive(false);
                    }
                    Team_managment_new.singletone.MoveBtns[7].SetActive(true);
                    ButtonHighlightFallow = Team_managment_new.singletone.MoveBtns[7].transform;
                    ButtonHighlight.SetActive(true);
                    // Setting 1260 here lets the separate chain that follows run its branch in the
                    // same frame.
                    proc = 1260;
                }
            }
            // Starts a second if-chain, so a branch here can run in the same frame as one above.
            // Only move button 7 is shown until the A3 rank count is exactly 2.
            if (proc == 1260)
            {
                // The highlight hides while slot details are open.
                ButtonHighlight.SetActive(!NEW_UI_aditional.singletne.UI_slot_details.activeSelf);
                EnemyOldGuy.Ship_TargetSpeed = 0f;
                EnemyOldGuy.Ship_CurrentSpeed = 0f;
                for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
                {
                    Team_managment_new.singletone.MoveBtns[i].SetActive(false);
                }
                Team_managment_new.singletone.MoveBtns[7].SetActive(true);
                if (SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, 0) == 2)
                {
                    Team_managment_new.singletone.MoveBtns[7].SetActive(false);
                    ButtonHighlightFallow = Team_managment_new.singletone.MoveBtns[14].transform;
                    ButtonHighlight.SetActive(true);
                    proc = 1261;
                }
            }
            else if (proc == 1261)
            {
                // Only move button 14 is shown until the A5 rank count is exactly 5.
                ButtonHighlight.SetActive(!NEW_UI_aditional.singletne.UI_slot_details.activeSelf);
                EnemyOldGuy.Ship_TargetSpeed = 0f;
                EnemyOldGuy.Ship_CurrentSpeed = 0f;
                for (int i = 0; i < Team_managment_new.singletone.MoveBtns.Length; i++)
                {
                    Team_managment_new.singletone.MoveBtns[i].SetActive(false);
                }
                Team_managment_new.singletone.MoveBtns[14].SetActive(true);
                // Then the panel closes, the enemy is set sailing at the player's ship, and
                // shooting and ammo change are unlocked.
                if (SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, 0) == 5)
                {
                    Team_managment_new.singletone.MoveBtns[14].SetActive(false);
                    ButtonHighlight.SetActive(false);
                    Lock_Back = false;
                    ConfigPanel.Singleton.BackBtn.SetActive(true);
                    ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
                    ConfigPanel.Singleton.Call_BACK();
                    EnemyOldGuy.Ship_TargetSpeed = 1f;
                    EnemyOldGuy.NearestEnemyShip = T_Core.MyShip;
                    Coord_TeamBtn.gameObject.SetActive(false);
                    Lock_ControllParus = false;
                    NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = true;
                    Lock_shoot = false;
                    NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetComponent<Button>().interactable = true;
                    NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(1).gameObject.SetActive(true);
                    NewControlling.singletone.CANON_SHOOT_BUTTON_ICON.transform.parent.GetChild(2).gameObject.SetActive(true);
                    Lock_AmunitionChange = false;
                    Coord_AmunChange.GetComponent<Button>().interactable = true;
                    SetNoCurrentTask();
                    SetNoExplanation();
                    ButtonHighlight.SetActive(false);
                    proc = 128;
                }
            }
            else if (proc == 128)
			{
				// When the fight UI shows and the highlight is off, this points at ammo change and
				// shows the shrapnel hint.
				if (NEW_UI_aditional.singletne.UI_fight.activeSelf && !ButtonHighlight.activeSelf)
                {
                    Allow_PointSwim = true;
                    ButtonHighlight.SetActive(true);
                    ButtonHighlightFallow = Coord_AmunChange;
					SetCurrentTask("task48_mob", -1, -1, -1, -1);
                    SetExplanation("explain10");
					ShrapnelAddon.SetActive(true);
				}
				// Either boarding area of the enemy turning active ends the step with t25.
				if (EnemyOldGuy.BoardingArea1.activeSelf || EnemyOldGuy.BoardingArea2.activeSelf)
				{
					SetNoCurrentTask();
                    SetNoExplanation();
					ShrapnelAddon.SetActive(false);
					M_Event_ResultWin.singletone.ShowTutorialTextWindow("t25");
					proc++;
				}
			}
			else if (proc == 130)
			{
				// Boarding task, with no highlight.
				SetCurrentTask("task52", -1, -1, -1, -1);
				ButtonHighlight.SetActive(false);
				proc++;
			}
			else if (proc == 131)
			{
				// Waits until UnderAbordage is set on the player's ship, then 3 seconds at proc
				// 1310.
				if (T_Core.MyShip.UnderAbordage != null)
				{
					SetNoCurrentTask();
					proc = 1310;
					timerANY = 0;
				}
			}
			else if (proc == 1310)
			{
				timerANY += Time.deltaTime;
				if (timerANY > 3)
				{
					proc = 132;
				}
			}
			else if (proc == 132)
			{
				// Key index 20 replaces the digit 1 in task54.
				SetCurrentTask("task54", 20, -1, -1, -1);
				proc = 133;
			}
            else if (proc == 133)
            {
                // The boarding result opening, then closing, then Explore.AbordageMode turning off
                // are separate stages at proc 133, 134 and 135.
                if (NewControlling.singletone.BoardingResult.activeSelf)
                {
                    SetNoCurrentTask();
                    proc = 134;
                }
            }
            else if (proc == 134)
            {
                if (!NewControlling.singletone.BoardingResult.activeSelf)
                {
                    SetCurrentTask("task54a", -1, -1, -1, -1); 
                    proc = 135;
                }
            }
            else if (proc == 135)
            {
                if (!Explore.AbordageMode)
                {
                    SetNoCurrentTask();
                    proc = 136;
                }
            }
            else if (proc == 136)
            {
                // Grants 50 XP, calls ChangeFrac2Player(0, -100) and shows t26.
                SetNoCurrentTask(); 
                M_Event_ResultWin.singletone.ShowTutorialTextWindow("t26");
                SavesManager.Profile.ChangeXpPoints(50);
                SavesManager.Fractions.ChangeFrac2Player(0, -100);
                proc++;
            }
            else if (proc == 138)
            {
                // The team button is the only configuration child shown.
                SetCurrentTask("task58", -1, -1, -1, -1);
                ButtonHighlightFallow = Coord_TeamBtn;
                ButtonHighlight.SetActive(true);
                for (int i = 0; i < Lock_ShipConfig.transform.childCount; i++)
                {
                    Lock_ShipConfig.transform.GetChild(i).gameObject.SetActive(false);
                }
                Coord_TeamBtn.gameObject.SetActive(true);
                proc++;
            }
            else if (proc == 139)
            {
                // Opening the team panel shows t27.
                if (Team_managment_new.singletone.gameObject.activeSelf)
                {
                    SetNoCurrentTask();
                    ButtonHighlight.SetActive(false);
                    M_Event_ResultWin.singletone.ShowTutorialTextWindow("t27");
                    proc++;
                }
            }
            else if (proc == 141)
            {
                // The back button is shown but not clickable while Coord_skillWrite is
                // highlighted.
                SetCurrentTask("task59", -1, -1, -1, -1);
                ButtonHighlight.SetActive(true);
                ButtonHighlightFallow = Coord_skillWrite;
                ConfigPanel.Singleton.BackBtn.SetActive(true);
                ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = false;
                proc++;
            }
            else if (proc == 142)
            {
                // A skill point arriving locks Back, closes the team config view and shows task60
                // as the explanation.
                if (SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Skill_pointTowar._SysIndex, 0) > 0)
                {
                    Lock_Back = true;
                    ConfigPanel.Singleton.BackBtn.SetActive(true);
                    ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
                    SetNoCurrentTask();
                    NEW_UI_aditional.singletne.UI_conf_team.SetActive(false);
                    SetExplanation("task60");
                    ButtonHighlight.SetActive(false);
                    proc++;
                }
            }
            else if (proc == 143)
            {
                // Waits for skill points to be spent down to 0.
                if (SavesManager.Profile.GetTowarCountUNIVERSAL(TowarListLoad.Skill_pointTowar._SysIndex, 0) == 0)
                {
                    proc++;
                }
            }
            else if (proc == 144)
            {
                // Frees and presses Back, then shows t28.
                SetNoCurrentTask();
                Lock_Back = false;
                ConfigPanel.Singleton.BackBtn.SetActive(true);
                ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = true;
                ConfigPanel.Singleton.Call_BACK();
                SetNoCurrentTask();
                SetNoExplanation();
                M_Event_ResultWin.singletone.ShowTutorialTextWindow("t28");
                proc++;
            }
            else if (proc == 146)
            {
                // Opens the map from code and pins the ship point.
                Lock_MapExit = false;
                NewGlobalMap.singletone.ShowMap(true);
                NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = new Vector3(0.41146f, 0, 0.42f);
                proc++;
            }
            else if (proc == 147)
			{
                // Once the map is shown, this re-pins the point at z -0.42, the opposite sign of
                // proc 146, locks the map and points at Coord_SwitchMap.
                if (NewGlobalMap.MapShowed)
                {
                    Coord_SwitchMap.gameObject.SetActive(true);
                    Lock_MapExit = true;
                    Lock_MapMovement = true;
                    Allow_PointSwim = false;
                    NewGlobalMap.singletone.ShipPoint.position = NewGlobalMap.singletone.ShipPointVirtual = new Vector3(0.41146f, 0, -0.42f);
                    SetCurrentTask("task1_mob", -1, -1, -1, -1);
                    ButtonHighlightFallow = Coord_SwitchMap;
                    ButtonHighlight.SetActive(true);
                    Coord_SwitchMap.gameObject.SetActive(true);
                    Lock_MapMovement = true;
                    proc += 1;
                }
            }
            else if (proc == 148)
			{
				// In world view, sails are locked, the route cleared and the ship's target speed
				// zeroed.
				if (!NewGlobalMap.MapShowed)
				{
					ButtonHighlight.SetActive(false);
                    SetCurrentTask("task61", -1, -1, -1, -1);
                    Lock_ControllParus = true;
					NewControlling.PointTarget = false;
					NewControlling.singletone.TrackHlight.enableEmission = false;
					NewControlling.singletone.TrackHlight.Clear();
                    T_Core.MyShip.Ship_TargetSpeed = 0f;
					NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = false;
					proc++;
					timerANY = 0;
				}
            }
			else if (proc == 149)
			{
                // After 1 second the timer is held at 1.5, so the inner check repeats each frame
                // until the fight UI is closed, or at once in visual2.
                timerANY += Time.deltaTime;
                if (timerANY > 1)
                {
                    // Then spyglass zoom is locked and left, and t29_2 (newTUT with visual2) or
                    // t29_1 is shown.
                    timerANY = 1.5f;
                    if (!NEW_UI_aditional.singletne.UI_fight.activeSelf || newTUT_visual2)
                    {
                        Lock_Podzorka_zoom = true;
                        NewControlling.singletone.BTTN_ZOOM.GetComponent<Button>().interactable = false;
                        if (NewControlling.zoom)
                        {
                            NewControlling.SetZoom(false);
                        }
                        SetNoCurrentTask();
                        proc++;
                        if (newTUT && newTUT_visual2)
                            M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t29_2");
                        else
                            M_Event_ResultWin.singletone.ShowTutorialTextWindow("t29_1");
                    }
                }
            }
            else if (proc == 151)
            {
                // Spawns Location_tutor4. In visual2 it is placed 2 units along +x and -z from the
                // player with yaw -45; otherwise it is shifted back by OFFSET.
                if (!newTUT_visual2)
                    SetCurrentTask("task64", -1, -1, -1, -1);
                Location_tutor4_inited = Instantiate(Location_tutor4);
                if (newTUT_visual2)
                {
                    Location_tutor4_inited.transform.position = new Vector3(T_Core.MyShip.transform.position.x + 2, T_Core.MyShip.transform.position.y, T_Core.MyShip.transform.position.z - 2);
                    Location_tutor4_inited.transform.localRotation = Quaternion.Euler(0, -45, 0);
                }
                else
                {
                    Location_tutor4_inited.transform.position -= NewGlobalMap.OFFSET;
                }
                timerANY = 0;
                proc++;
            }
            else if (proc == 152)
            {
                // The location carries a Ship component. Each frame both telegraph renderers and
                // its marker child 4 are hidden.
                T_Core.MyShip.Telegraph_LEFT.GetComponent<Renderer>().enabled = false;
                T_Core.MyShip.Telegraph_RIGHT.GetComponent<Renderer>().enabled = false;
                Location_tutor4_inited.GetComponent<Ship>().MyMarker.transform.GetChild(4).gameObject.SetActive(false);
                // Only frames with the player's ship DEFEATED count. After 4 such seconds proc
                // moves on, with the skip button hidden.
                if (T_Core.MyShip.DEFEATED)
                {
                    if (NEW_UI_aditional.singletne.skipTutBtn != null)
                    {
                        NEW_UI_aditional.singletne.skipTutBtn.SetActive(false);
                    }
                    SetNoCurrentTask();
                    timerANY += Time.deltaTime;
                    if (timerANY > 4)
                        proc++;
                }
            }
			else if (proc == 153)
			{
				// Marks the shooting lesson done and saves; proc then skips 154 straight to 155.
				data.TUT_shooting = true;
				H_Core.GLOBAL_SAVE(true, false, false, false);
                proc++;
                proc++;
            }
            else if (proc == 155)
            {
                // visual2 resets the field of view to 38 and data.step to 0 for the guides, and
                // sets H_Core.decreaseXPonStart.
                if (newTUT_visual2)
                {
                    H_camera.CurCamera.GetComponent<Camera>().fieldOfView = 38;
                    data.step = 0;
                    H_Core.decreaseXPonStart = true;
                }
                // signalpass is raised, the tutorial exited and STRICT_LOAD called. proc ends on
                // 156, which has no branch.
                signalpass = true;
                TUT_enabled = false;
                ExitTutorial();
                H_Core.STRICT_LOAD(false, false, true);
                proc++;
            }
        if (TUT_team_enabled)
        {
            // Team guide: mail first, then the team button, crew upgrade and tavern, each gated by
            // its own saved flag in data and stepped by data.step. Hidden highlights are reset to
            // 750 so each shrink starts large.
            if (!ButtonHighlight.activeSelf)
                Highlight_Size(1, 750, 750);
            if (!ButtonHighlight2.activeSelf)
                Highlight_Size(2, 750, 750);
            // This block counts timerANY down only when newTUT_visual2 is set.
            if (timerANY > 0 && newTUT_visual2)
                timerANY -= Time.deltaTime;
            // A copy of Coord_Mail sits in the overlay until the real Coord_Mail goes inactive.
            // Then TUT_mail is set and the copy removed.
            if (!data.TUT_mail)
            {
                TutorImportant.SetActive(true);
                if (TempObject == null)
                {
                    TempObject = Instantiate(Coord_Mail.gameObject, Coord_Mail.position, Coord_Mail.rotation, TutorImportant.transform);
                }
                if (!Coord_Mail.gameObject.activeSelf)
                {
                    data.TUT_mail = true;
                    if (TempObject != null)
                    {
                        TutorImportant.SetActive(false);
                        Destroy(TempObject);
                        TempObject = null;
                    }
                }
            }
            else if (!data.TUT_team_main)
            {
                // Step 0 shows the intro window once no other window is open, and raises
                // TUT_enabled.
                if (data.step == 0 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                {
                    TUT_enabled = true;
                    M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_4" }, new[] { TutorImages[4] });
                    data.step = 1;
                }
                // Step 1 moves the highlight into the overlay over a 1.15-scaled copy of the team
                // button. The copy's raycasts stay off until the highlight has shrunk to 100, then
                // step 2. This block has no branch for step 2; the next action needs step 3.
                if (data.step == 1 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                {
                    ButtonHighlight.SetActive(true);
                    ButtonHighlightFallow = Coord_TeamBtn;
                    TutorImportant.SetActive(true);
                    ButtonHighlight.transform.parent = TutorImportant.transform;
                    if (TempObject == null)
                    {
                        TempObject = Instantiate(Coord_TeamBtn.gameObject, Coord_TeamBtn.position, Coord_TeamBtn.rotation, TutorImportant.transform);
                        TempObject.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
                        TempObject.GetComponent<Image>().raycastTarget = false;
                    }
                    if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                        Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                    else
                    {
                        TempObject.GetComponent<Image>().raycastTarget = true;
                        data.step = 2;
                    }
                }
                // Step 3 removes the copy, locks Back and the tavern button, shows the hand and
                // sets step 4 with a half-second timer.
                if (data.step == 3)
                {
                    if (TempObject != null)
                    {
                        TutorImportant.SetActive(false);
                        ButtonHighlight.transform.parent = gameObject.transform;
                        Destroy(TempObject);
                        TempObject = null;
                    }
                    BackBTN.GetComponent<Button>().interactable = false;
                    Coord_TavernaBtn.GetComponent<Button>().interactable = false;
                    ButtonHighlight.SetActive(false);
                    TUT_hand_position.gameObject.SetActive(true);
                    data.step = 4;
                    timerANY = 0.5f;
                }
                // Step 5 hides the hand and starts another half-second wait. Step 6 needs timerANY
                // below zero, which this block's countdown produces only with newTUT_visual2 set.
                if (data.step == 5)
                {
                    TUT_hand_position.gameObject.SetActive(false);
                    data.step = 6;
                    timerANY = 0.5f;
                }
                if (data.step == 6 && timerANY < 0)
                {
                    M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_5_1", "t_mobile_5_2", "t_mobile_5_3" }, new Sprite[] { null, TutorImages[5], null }, "teampos");
                    data.step = 7;
                }
                // After the three-page window closes, TUT_team_main is saved and the buttons
                // released. The highlight is sized 10 px larger than BackBTN to mark it.
                if (data.step == 7 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                {
                    data.step = 0;
                    Coord_TavernaBtn.GetComponent<Button>().interactable = true;
                    BackBTN.GetComponent<Button>().interactable = true;
                    data.TUT_team_main = true;
                    TUT_enabled = false;
                    ButtonHighlight.SetActive(true);
                    ButtonHighlightFallow = BackBTN.transform;
                    Highlight_Size(1, (int)BackBTN.GetComponent<RectTransform>().sizeDelta.x + 10, (int)BackBTN.GetComponent<RectTransform>().sizeDelta.y + 10);
                    H_Core.GLOBAL_SAVE(true, false, false, false);
                }
            }
            else if (!data.TUT_team_upgrade && ConfigTeamMobile.singleton != null && ConfigTeamMobile.singleton.teamManageShip.gameObject.activeSelf && ConfigTeamMobile.singleton.XpPoints >= 2)
            {
                // Upgrade part, entered only with the team ship view open and at least 2 XP
                // points. It locks Back and the tavern, then shows its window.
                if (data.step == 0)
                {
                    Coord_TavernaBtn.GetComponent<Button>().interactable = false;
                    BackBTN.GetComponent<Button>().interactable = false;
                    M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_7" }, new[] { TutorImages[7] }, "upgrade");
                    data.step = 1;
                }
                if (data.step == 1 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                {
                    // Looks for an upgradable crewman in teamParu, then teamAboard, then
                    // teamCanon; within each array, the last match wins. Coord_Crewman_Upgrade is
                    // a field, so a value already there counts as found and skips the later
                    // arrays.
                    for (int i = 0; i < ConfigTeamMobile.singleton.teamManageShip.teamParu.Length; i++)
                    {
                        if (ConfigTeamMobile.singleton.teamManageShip.teamParu[i].gameObject.activeSelf && ConfigTeamMobile.singleton.teamManageShip.teamParu[i].CanUpgrade)
                        {
                            Coord_Crewman_Upgrade = ConfigTeamMobile.singleton.teamManageShip.teamParu[i].ActionButton;
                        }
                    }
                    if (Coord_Crewman_Upgrade == null)
                    {
                        for (int i = 0; i < ConfigTeamMobile.singleton.teamManageShip.teamAboard.Length; i++)
                        {
                            if (ConfigTeamMobile.singleton.teamManageShip.teamAboard[i].gameObject.activeSelf && ConfigTeamMobile.singleton.teamManageShip.teamAboard[i].CanUpgrade)
                            {
                                Coord_Crewman_Upgrade = ConfigTeamMobile.singleton.teamManageShip.teamAboard[i].ActionButton;
                            }
                        }
                    }
                    if (Coord_Crewman_Upgrade == null)
                    {
                        for (int i = 0; i < ConfigTeamMobile.singleton.teamManageShip.teamCanon.Length; i++)
                        {
                            if (ConfigTeamMobile.singleton.teamManageShip.teamCanon[i].gameObject.activeSelf && ConfigTeamMobile.singleton.teamManageShip.teamCanon[i].CanUpgrade)
                            {
                                Coord_Crewman_Upgrade = ConfigTeamMobile.singleton.teamManageShip.teamCanon[i].ActionButton;
                            }
                        }
                    }
                    // If found, a copy goes into the overlay and the highlight shrinks to it; if
                    // not, step 4 ends the part.
                    if (Coord_Crewman_Upgrade != null)
                    {
                        TutorImportant.SetActive(true);
                        ButtonHighlight.transform.parent = TutorImportant.transform;
                        if (TempObject == null)
                        {
                            TempObject = Instantiate(Coord_Crewman_Upgrade.gameObject, Coord_Crewman_Upgrade.position, Coord_Crewman_Upgrade.rotation, TutorImportant.transform);
                            TempObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        }
                        data.step = 2;
                    }
                    else
                    {
                        data.step = 4;
                    }
                }
                // Step 2 shrinks the highlight onto the copy, then waits at step 3, which has no
                // branch here.
                if (data.step == 2)
                {
                    ButtonHighlight.SetActive(true);
                    ButtonHighlightFallow = Coord_Crewman_Upgrade;
                    if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                        Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                    else
                    {
                        data.step = 3;
                    }
                }   
                // Step 4 removes the copy, saves TUT_team_upgrade and turns the whole team guide
                // off.
                if (data.step == 4)
                {
                    if (TempObject != null)
                    {
                        TutorImportant.SetActive(false);
                        ButtonHighlight.transform.parent = gameObject.transform;
                        Destroy(TempObject);
                        TempObject = null;
                    }
                    ButtonHighlight.SetActive(false);
                    data.step = 0;
                    BackBTN.GetComponent<Button>().interactable = true;
                    Coord_TavernaBtn.GetComponent<Button>().interactable = true;
                    data.TUT_team_upgrade = true;
                    H_Core.GLOBAL_SAVE(true, false, false, false);
                    TUT_team_enabled = false;
                    H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
                }
            }
            else if (!data.TUT_team_toverna && ConfigTeamMobile.singleton != null && Events.InTown)
            {
                // Tavern part, in town with the team panel open. Its first steps run only when the
                // crew is below ConfigPanel.__TeamMAX or has wounded members.
                if (ConfigTeamMobile.singleton.gameObject.activeSelf)
                {
                    if (ConfigTeamMobile.singleton.TotalCount < ConfigPanel.__TeamMAX || ConfigTeamMobile.singleton.WoundedCount > 0)
                    {
                        if (data.step == 0)
                        {
                            BackBTN.GetComponent<Button>().interactable = false;
                            Coord_TavernaBtn.GetComponent<Button>().interactable = false;
                            M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_6" }, new[] { TutorImages[6] });
                            data.step = 1;
                        }
                        if (data.step == 1)
                        {
                            ButtonHighlight.SetActive(true);
                            ButtonHighlightFallow = Coord_TavernaBtn;
                            // The highlight shrinks to 125 before the tavern button is made
                            // clickable again.
                            if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 125)
                                Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                            else
                            {
                                Coord_TavernaBtn.GetComponent<Button>().interactable = true;
                                data.step = 2;
                            }
                        }
                        // Then a copy of the tavern button sits in the overlay until step 3.
                        if (data.step == 2 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                        {
                            TutorImportant.SetActive(true);
                            ButtonHighlight.transform.parent = TutorImportant.transform;
                            if (TempObject == null)
                            {
                                TempObject = Instantiate(Coord_TavernaBtn.gameObject, Coord_TavernaBtn.position, Coord_TavernaBtn.rotation, TutorImportant.transform);
                                TempObject.transform.localScale = new Vector3(1f, 1f, 1f);
                            }
                        }
                        // Step 3 removes the copy and resets the highlight to 750 for the tavern
                        // panel.
                        if (data.step == 3)
                        {
                            if (TempObject != null)
                            {
                                TutorImportant.SetActive(false);
                                ButtonHighlight.transform.parent = gameObject.transform;
                                Destroy(TempObject);
                                TempObject = null;
                            }
                            ButtonHighlight.SetActive(false);
                            Highlight_Size(1, 750, 750);
                            data.step = 4;
                        }
                    }
                }
                // Checked apart from the crew condition, so once the tavern panel is open these
                // steps run even with a full, healthy crew.
                if (ConfigTeamMobile.singleton.teamManageTavern.gameObject.activeSelf)
                {
                    if (data.step == 4)
                    {
                        ButtonHighlight.SetActive(true);
                        ButtonHighlightFallow = Coord_Crewman_ActionBTN_0;
                        // Highlight 1 follows the first action button and highlight 2 sits on the
                        // second.
                        ButtonHighlight2.transform.position = Coord_Crewman_ActionBTN_1.position;
                        if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                        {
                            Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                            // Both sizes come from highlight 1, so the two shrink together until
                            // it reaches 100.
                            Highlight_Size(2, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                        }
                        else
                        {
                            data.step = 5;
                        }
                    }
                    // Copies both action buttons into the overlay, the second only when its parent
                    // is active.
                    if (data.step == 5)
                    {
                        TutorImportant.SetActive(true);
                        ButtonHighlight.transform.parent = TutorImportant.transform;
                        if (TempObject == null)
                        {
                            TempObject = Instantiate(Coord_Crewman_ActionBTN_0.gameObject, Coord_Crewman_ActionBTN_0.position, Coord_Crewman_ActionBTN_0.rotation, TutorImportant.transform);
                            TempObject.transform.localScale = new Vector3(1f, 1f, 1f);
                            if (Coord_Crewman_ActionBTN_1.parent.gameObject.activeSelf)
                            {
                                TempObject2 = Instantiate(Coord_Crewman_ActionBTN_1.gameObject, Coord_Crewman_ActionBTN_1.position, Coord_Crewman_ActionBTN_1.rotation, TutorImportant.transform);
                                TempObject2.transform.localScale = new Vector3(1f, 1f, 1f);
                            }
                        }
                    }
                    // Step 6 clears both copies, releases Back and saves TUT_team_toverna.
                    if (data.step == 6)
                    {
                        if (TempObject != null)
                        {
                            TutorImportant.SetActive(false);
                            ButtonHighlight.transform.parent = gameObject.transform;
                            Destroy(TempObject);
                            TempObject = null;
                            Destroy(TempObject2);
                            TempObject2 = null;
                        }
                        BackBTN.GetComponent<Button>().interactable = true;
                        ButtonHighlight.SetActive(false);
                        ButtonHighlight2.SetActive(false);
                        data.step = 0;
                        data.TUT_team_toverna = true;
                        H_Core.GLOBAL_SAVE(true, false, false, false);
                    }
                }
			}
        }
        if (TUT_town_enabled)
        {
            // Town guide: leads the player on the map to Janetta and saves TUT_town_go on arrival.
            if (!ButtonHighlight.activeSelf)
                Highlight_Size(1, 750, 750);
            if (!ButtonHighlight2.activeSelf)
                Highlight_Size(2, 750, 750);
            if (timerANY > 0 && newTUT_visual2)
                timerANY -= Time.deltaTime;
            if (!data.TUT_town_go)
            {
                // Step 0 shows the Janetta marker, locks map movement, the map switch and the
                // journal, and clears all ships.
                if (data.step == 0 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                {
                    Location_tutor_Janetta.SetActive(true);
                    Lock_MapMovement = true;
                    Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = false;
                    Lock_JournalCall = true;
                    Lock_Journ.GetComponent<Button>().interactable = false;
                    data.step = 1;
                    Ship.ClearShips();
                }
                // t_mobile_8 once no window is open.
                if (data.step == 1 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
                {
                    M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_8");
                    data.step = 2;
                }
                if (data.step == 2)
                {
                    // The pointer's plane hit is taken as an x and z pair.
                    Vector2 position = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);
                    // Map movement is allowed only when the pointer is over GUI, or when the
                    // pair's text equals one of four listed strings; anywhere else it stays
                    // locked. The test compares ToString output, so it depends on how Vector2
                    // formats itself.
                    Lock_MapMovement = (!H_input.OnGui && !position.ToString().Equals("(-0.5, -0.1)") && !position.ToString().Equals("(-0.5, 0.0)") && !position.ToString().Equals("(-0.4, -0.1)") && !position.ToString().Equals("(-0.4, 0.0)"));
                    float distanceToTown = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), JanettaTown.GetComponent<PointOnMap>().mypos);
                    // Within 0.1 of the town by H_math.FindDistance2D, the guide ends: locks
                    // released, Ship_Map_TimeGoStop_nodelegat called, marker hidden and the flag
                    // saved.
                    if (distanceToTown < 0.1f)
                    {
                        Lock_MapMovement = false;
                        Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = true;
                        Lock_JournalCall = false;
                        Lock_Journ.GetComponent<Button>().interactable = true;
                        data.step = 0;

                        NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();
                        TUT_town_enabled = false;
                        data.TUT_town_go = true;
                        Location_tutor_Janetta.SetActive(false);
                        H_Core.GLOBAL_SAVE(true, false, false, false);
                        H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
                    }
                }
            }
        }
        if (TUT_swimming_enabled)
        {
            // Swimming guide: camera drag, turning, sailing and leaving town for the map. It ends
            // at step 9, which has no branch, and leaves TUT_swimming_enabled set.
            if (!ButtonHighlight.activeSelf)
                Highlight_Size(1, 750, 750);
            if (data.step == 0 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Step 0 locks journal, sails, rotation and map exit, and disables every entry of
                // buttonsCONFIG that has a Button; OnDisable re-enables them.
                Lock_JournalCall = true;
                Lock_Journ.GetComponent<Button>().interactable = false;
                Lock_ControllParus = true;
                NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = false;
                Lock_RotationShip = true;
                Lock_MapExit = true;
                for (int i = 0; i < ConfigPanel.Singleton.buttonsCONFIG.Length; i++)
                {
                    if (ConfigPanel.Singleton.buttonsCONFIG[i].GetComponent<Button>() != null)
                        ConfigPanel.Singleton.buttonsCONFIG[i].GetComponent<Button>().interactable = false;
                }
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_9");
                timerANY = 0;
                data.step = 1;
            }
            if (data.step == 1 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                TUT_hand_CameraMove.SetActive(true);
                // The hand hint stays until camera Rot_Z lies strictly between 0 and 45.
                if (H_camera.CurCamera.Rot_Z > 0 && H_camera.CurCamera.Rot_Z < 45)
                {
                    TUT_hand_CameraMove.SetActive(false);
                    timerANY = 0;
                    data.step = 2;
                }
            }
            if (data.step == 2 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_10" }, new[] { TutorImages[8] });
                timerANY = 0;
                Lock_RotationShip = false;
                data.step = 3;
            }
            if (data.step == 3 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Step 3 highlights the left turning pad, shrinking to 250.
                ButtonHighlight.SetActive(true);
                ButtonHighlightFallow = NewControlling.singletone.LeftBg.transform;
                Lock_RotationShip = false;
                if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 250)
                    Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                // Turning time adds up only while a pad is pressed, and 7 seconds in total pass:
                // seven separate one-second presses count the same as one long press.
                if (NewControlling.Pressed_Left || NewControlling.Pressed_Right)
                {
                    timerANY += Time.deltaTime;
                }
                if (timerANY > 7)
                {
                    timerANY = 0;
                    ButtonHighlight.SetActive(false);
                    data.step = 4;
                }
            }
            if (data.step == 4 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Unlocks sails and the speed toggle.
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_11" }, new[] { TutorImages[9] });
                Lock_ControllParus = false;
                NewControlling.singletone.SpeedToggle_Icon.transform.parent.GetComponent<Button>().interactable = true;
                data.step = 5;
            }
            if (data.step == 5 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // The highlight shrinks onto the speed toggle, then step 6.
                ButtonHighlight.SetActive(true);
                ButtonHighlightFallow = NewControlling.singletone.SpeedToggle_Icon.transform;
                if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                    Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                else
                {
                    data.step = 6;
                }
            }
            if (data.step == 6 && T_Core.MyShip.Ship_TargetSpeed > 0)
            {
                // Hidden once a non-zero target speed is set.
                ButtonHighlight.SetActive(false);
            }
            if (data.step == 6 && !Events.InTown)
            {
                // Leaving town shows t_mobile_12.
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_12" }, new[] { TutorImages[10] });
                data.step = 7;
            }
            if (data.step == 7 && !Events.InTown && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Out of town: H_Core.SetSlowMo(0) and an overlay copy of the world-to-map button,
                // unclickable until the highlight shrinks to 125.
                H_Core.SetSlowMo(0f);
                ButtonHighlight.SetActive(true);
                ButtonHighlightFallow = Coord_SwitchMap_fromWrld;
                TutorImportant.SetActive(true);
                ButtonHighlight.transform.parent = TutorImportant.transform;
                if (TempObject == null)
                {
                    TempObject = Instantiate(Coord_SwitchMap_fromWrld.gameObject, Coord_SwitchMap_fromWrld.position, Coord_SwitchMap_fromWrld.rotation, TutorImportant.transform);
                    TempObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    TempObject.GetComponent<Button>().interactable = false;
                }
                if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 125)
                    Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                else
                {
                    TempObject.GetComponent<Button>().interactable = true;
                    data.step = 8;
                }
            }
            if (data.step == 8)
            {
                // Unlocks map exit and saves TUT_swimming; step 9 stops the block.
                data.step = 9;
                Lock_MapExit = false;
                data.TUT_swimming = true;
                H_Core.GLOBAL_SAVE(true, false, false, false);
            }
        }
        if (TUT_journal_enabled)
        {
            // Journal guide: opening the journal, picking the first quest, its show-on-map toggle
            // and sailing to Amelia.
            if (!ButtonHighlight.activeSelf)
                Highlight_Size(1, 750, 750);
            if (data.step == 0 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Step 0 unlocks the journal, blocks the map switch and shows t_mobile_13.
                ButtonHighlight.SetActive(false);
                Lock_JournalCall = false;
                Lock_Journ.GetComponent<Button>().interactable = true;
                Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = false;
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_13");
                data.step = 1;
            }
            if (data.step == 1 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // The highlight moves into the overlay and shrinks onto the journal button.
                ButtonHighlight.SetActive(true);
                TutorImportant.SetActive(true);
                ButtonHighlight.transform.parent = TutorImportant.transform;
                ButtonHighlightFallow = NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).transform;
                if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                    Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                else
                {
                    data.step = 2;
                }
            }
            if (data.step == 2 && !M_Event_ResultWin.singletone.MySelf.activeSelf && TempObject == null)
            {
                // Instantiated without a parent and then reparented. Assigning Transform.parent
                // keeps world position, so the copy stays over the button.
                TempObject = Instantiate(NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).gameObject);
                TempObject.transform.position = NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).transform.position;
                TempObject.transform.parent = TutorImportant.transform;
            }
            if (data.step == 2 && NEW_UI_aditional.singletne.UI_Journal.activeSelf)
            {
                // When the journal opens, the copy is removed and t_mobile_14 is shown.
                if (TempObject != null)
                {
                    singletone.TutorImportant.SetActive(false);
                    ButtonHighlight.transform.parent = gameObject.transform;
                    Destroy(TempObject);
                    TempObject = null;
                }
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_14");
                ButtonHighlight.SetActive(false);
                data.step = 3;
            }
            if (data.step == 3 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Copy of the first quest entry, with white text, in the overlay.
                TutorImportant.SetActive(true);
                if (TempObject == null)
                {
                    TempObject = Instantiate(Coord_FirstQuest.gameObject, Coord_FirstQuest.position, Coord_FirstQuest.rotation, TutorImportant.transform);
                    TempObject.GetComponent<Text>().color = Color.white;
                }
            }
            if (data.step == 3 && QuestDescription.activeSelf)
            {
                // When the quest description appears, the highlight is set to 75 on the
                // show-on-map toggle.
                if (TempObject != null)
                {
                    singletone.TutorImportant.SetActive(false);
                    Destroy(TempObject);
                    TempObject = null;
                }
                ButtonHighlight.SetActive(true);
                ButtonHighlightFallow = Coord_ShowOnMapToggle;
                Highlight_Size(1, 75, 75);
                data.step = 4;
            }
            if (data.step == 4)
            {
                // Step 4 shows t_mobile_15 and moves to 5 in the same frame.
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("t_mobile_15");
                data.step = 5;
            }
            if (data.step == 5 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                ButtonHighlight.SetActive(false);
            }
            if (data.step == 5 && !NEW_UI_aditional.singletne.UI_Journal.activeSelf)
            {
                // Closing the journal starts the Amelia part: marker on, map locked and a window
                // with image 14.
                Location_tutor_Amelia.SetActive(true);
                Lock_MapMovement = true;
                Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = false;
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_16" }, new[] { TutorImages[14] }, "qmarker");
                data.step = 6;
            }
            if (data.step == 6 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Same pointer and distance rules as the town guide, with Amelia and its own four
                // strings. Arrival saves TUT_journal and clears ships.
                Vector2 position = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);
                Lock_MapMovement = (!H_input.OnGui && !position.ToString().Equals("(0.2, -0.4)") && !position.ToString().Equals("(0.3, -0.4)") && !position.ToString().Equals("(0.3, -0.3)") && !position.ToString().Equals("(0.2, -0.3)"));
                float distanceToTown = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), AmeliaTown.GetComponent<PointOnMap>().mypos);
                if (distanceToTown < 0.1f)
                {
                    Lock_MapMovement = false;
                    Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = true;
                    data.step = 0;
                    NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();
                    TUT_journal_enabled = false;
                    data.TUT_journal = true;
                    Location_tutor_Amelia.SetActive(false);
                    H_Core.GLOBAL_SAVE(true, false, false, false);
                    H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
                    Ship.ClearShips();
                }
            }
        }
        if (TUT_market_enabled)
        {
            // Market guide: store button, configuration closing, a copy of Coord_MARKET and the
            // hold view.
            if (!ButtonHighlight.activeSelf)
                Highlight_Size(1, 750, 750);
            if (!ButtonHighlight2.activeSelf)
                Highlight_Size(2, 750, 750);
            if (timerANY > 0 && newTUT_visual2)
                timerANY -= Time.deltaTime;
            if (data.step == 0)
            {
                // Step 0 shows its window without waiting for another window to close.
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_18" }, new Sprite[] { TutorImages[12] });
                data.step = 1;
            }
            if (data.step == 1 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Store button copy in the overlay at scale 1.15, unclickable until the highlight
                // shrinks to 100.
                ButtonHighlight.SetActive(true);
                ButtonHighlightFallow = Coord_StoreBtn;
                TutorImportant.SetActive(true);
                ButtonHighlight.transform.parent = TutorImportant.transform;
                if (TempObject == null)
                {
                    TempObject = Instantiate(Coord_StoreBtn.gameObject, Coord_StoreBtn.position, Coord_StoreBtn.rotation, TutorImportant.transform);
                    TempObject.transform.localScale = new Vector3(1.15f, 1.15f, 1.15f);
                    TempObject.GetComponent<Button>().interactable = false;
                }
                if (ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x > 100)
                    Highlight_Size(1, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.x - 25, (int)ButtonHighlight.GetComponent<RectTransform>().sizeDelta.y - 25);
                else
                {
                    data.step = 2;
                    if (TempObject != null)
                        TempObject.GetComponent<Button>().interactable = true;
                }
            }
            if (data.step == 2 && !M_Event_ResultWin.singletone.MySelf.activeSelf && !NEW_UI_aditional.singletne.UI_conf.activeSelf)
            {
                // Runs once both the window and UI_conf are closed, removing the copy.
                if (TempObject != null)
                {
                    TutorImportant.SetActive(false);
                    ButtonHighlight.transform.parent = gameObject.transform;
                    Destroy(TempObject);
                    TempObject = null;
                }
                ButtonHighlight.SetActive(false);
                data.step = 3;
            }
            if (data.step == 3 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                M_Event_ResultWin.singletone.ShowTutorialTextWindowMobile("", new[] { "t_mobile_19" }, new[] { TutorImages[13] }, "market");
                data.step = 4;
            }
            if (data.step == 4 && !M_Event_ResultWin.singletone.MySelf.activeSelf)
            {
                // Step 5 is reached only when this branch creates the Coord_MARKET copy.
                TutorImportant.SetActive(true);
                if (TempObject == null)
                {
                    TempObject = Instantiate(Coord_MARKET.gameObject, Coord_MARKET.position, Coord_MARKET.rotation, TutorImportant.transform);
                    data.step = 5;
                }
            }
            if (data.step == 5 && UI_Hold.singletne != null && UI_Hold.singletne.gameObject.activeSelf)
            {
                // Once UI_Hold is active, the copy is removed and the guide rests at step 6, which
                // has no branch.
                if (TempObject != null)
                {
                    TutorImportant.SetActive(false);
                    ButtonHighlight.transform.parent = gameObject.transform;
                    Destroy(TempObject);
                    TempObject = null;
                }
                data.step = 6;
            }
        }

        // Locked item buttons are hidden again at the end of every frame.
        if (Lock_ThrowBtn)
            Lock_ThrowBUTTON.SetActive(false);
        if (Lock_SellBtn)
            Lock_SellBUTTON.SetActive(false);
        if (Lock_StorageBtn)
            Lock_ToStorageBUTTON.SetActive(false);
        // Applied last in the frame, which is why steps clear Lock_Back before enabling Back and
        // calling Call_BACK.
        if(Lock_Back)
            ConfigPanel.Singleton.BackBtn.transform.GetChild(0).GetComponent<Button>().interactable = false;
        // The highlight is moved onto its target after all steps, so a follow target chosen this
        // frame takes effect at once.
        if (ButtonHighlight.activeSelf && ButtonHighlightFallow != null)
            ButtonHighlight.transform.position = ButtonHighlightFallow.position;
		}
    }

    /// <summary>
    /// Redraws the task and explanation from the stored keys and key indices when H_Localization
    /// raises LanguageChanged. SetExplanation gets no Upped argument here.
    /// </summary>
    void UpdateTextToNewLanguage()
    {
        if (curTask != null)
        {
            SetCurrentTask(curTask, curKeys[0], curKeys[1], curKeys[2], curKeys[3]);
        }
        if (curExplonation != null)
        {
            SetExplanation(curExplonation);
        }
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable.
        H_Localization.LanguageChanged += UpdateTextToNewLanguage;
    }

    private void OnDisable()
    {
        // Hides the guide visuals, re-enables the config buttons the swimming guide disabled,
        // removes the overlay copy and unsubscribes.
        ButtonHighlight.SetActive(false);
        Location_tutor_Janetta.SetActive(false);
        Location_tutor_Amelia.SetActive(false);
        TUT_hand_position.gameObject.SetActive(false);
        TUT_hand_CameraMove.gameObject.SetActive(false);
        for (int i = 0; i < ConfigPanel.Singleton.buttonsCONFIG.Length; i++)
        {
            if (ConfigPanel.Singleton.buttonsCONFIG[i].GetComponent<Button>() != null)
                ConfigPanel.Singleton.buttonsCONFIG[i].GetComponent<Button>().interactable = true;
        }
        if (TempObject != null)
        {
            singletone.TutorImportant.SetActive(false);
            Destroy(TempObject);
            TempObject = null;
        }
        H_Localization.LanguageChanged -= UpdateTextToNewLanguage;
    }

    /// <summary>
    /// First-call flag shared by both market-map blockers. The first call of either sets it false,
    /// so the other blocker goes straight to its checking branch without showing its marker.
    /// </summary>
    bool tutMarketMap = true;

    public void MarketMapBlockerAmelia()
    {
        // The first call shows the Amelia marker, locks map movement and the map switch, and
        // refreshes SetCities. Later calls apply the journal guide's pointer and distance rules
        // and release everything on arrival within 0.1.
        if (tutMarketMap)
        {
            Location_tutor_Amelia.SetActive(true);
            Lock_MapMovement = true;
            SetCities();
            Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = false;
            tutMarketMap = false;

        }
        else
        {
            Vector2 position = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);
            Lock_MapMovement = (!H_input.OnGui && !position.ToString().Equals("(0.2, -0.4)") && !position.ToString().Equals("(0.3, -0.4)") && !position.ToString().Equals("(0.3, -0.3)") && !position.ToString().Equals("(0.2, -0.3)"));
            float distanceToTown = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), AmeliaTown.GetComponent<PointOnMap>().mypos);
            if (distanceToTown < 0.1f)
            {
                Lock_MapMovement = false;
                Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = true;

                NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();
                Location_tutor_Amelia.SetActive(false);
                H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
                Ship.ClearShips();
            }
        }
    }

    public void MarketMapBlockerJanet()
    {
        // Janetta counterpart, using the town guide's four strings.
        if (tutMarketMap)
        {
            Location_tutor_Janetta.SetActive(true);
            Lock_MapMovement = true;
            SetCities();
            Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = false;
            tutMarketMap = false;
        }
        else
        {
            Vector2 position = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);
            Lock_MapMovement = (!H_input.OnGui && !position.ToString().Equals("(-0.5, -0.1)") && !position.ToString().Equals("(-0.5, 0.0)") && !position.ToString().Equals("(-0.4, -0.1)") && !position.ToString().Equals("(-0.4, 0.0)"));
            float distanceToTown = H_math.FindDistance2D(new Vector2(NewGlobalMap.singletone.ShipPoint.position.x, NewGlobalMap.singletone.ShipPoint.position.z), JanettaTown.GetComponent<PointOnMap>().mypos);
            if (distanceToTown < 0.1f)
            {
                Lock_MapMovement = false;
                Coord_SwitchMap.GetChild(0).GetComponent<Button>().interactable = true;
                NEW_UI_aditional.singletne.Ship_Map_TimeGoStop_nodelegat();
                Location_tutor_Janetta.SetActive(false);
                H_InterfacePresetup.singletone.NewTutorial.SetActive(false);
                Ship.ClearShips();
            }
        }
    }

    /// <summary>
    /// newTUT selects the mobile flow: Awake's jump to proc 111, the shortened setup at proc 111 to
    /// 113 and the lesson at proc 1130.
    /// </summary>
    public static bool newTUT = true;
    /// <summary>
    /// Selects the data.step-driven visual lesson at proc 1130 and the timer countdowns in the
    /// guides.
    /// </summary>
    public static bool newTUT_visual2 = true;
    /// <summary>
    /// Gate for the next shrink animation in the non-visual2 lesson. The opening countdown and some
    /// finished animations set it; others clear it when they snap.
    /// </summary>
    public static bool nextStep = true;
}
