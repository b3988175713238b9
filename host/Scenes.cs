// The start's scenes: builds the game's two scenes in code, as the scene files hold them, and fills the scripts' inspector fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    /// <summary>Root objects of the scene being built and the scripts they hold, by type.</summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    static readonly Dictionary<Type, Component> singles = new Dictionary<Type, Component>();
    static readonly Dictionary<string, GameObject> placed = new Dictionary<string, GameObject>();
    /// <summary>Script types being filled, so that a script's fields never build that script again.</summary>
    static readonly Stack<Type> path = new Stack<Type>();
    const int ArrayLength = 16, Depth = 8, MapLayer = 8;
    const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>The game scene's objects: named as the code finds them (GameObject.Find), in Awake order.
    /// "Class.field": a window held in that field, which the code opens by activating it; it starts hidden and is named after its script.</summary>
    static readonly (string name, Type[] scripts)[] Scene1 =
    {
        ("H_math", new[] { typeof(H_math) }),
        ("SavesManager", new[] { typeof(SavesManager) }),
        ("TowarListLoad", new[] { typeof(TowarListLoad) }),
        ("ShipListLoader", new[] { typeof(ShipListLoader) }),
        ("Advertising", new[] { typeof(Advertising) }),
        ("InternetChecker", new[] { typeof(InternetChecker) }),
        ("H_Notify", new[] { typeof(H_Notify) }),
        ("H_Message", new[] { typeof(H_Message) }),
        ("H_blackScreen", new[] { typeof(H_blackScreen) }),
        ("H_input", new[] { typeof(H_input) }),
        ("H_UI_Resizer", new[] { typeof(H_UI_Resizer) }),
        ("H_InterfacePresetup", new[] { typeof(H_InterfacePresetup) }),
        ("H_Sound_Music", new[] { typeof(H_Sound_Music) }),
        ("ConfigPanel", new[] { typeof(ConfigPanel) }),
        ("T_Core", new[] { typeof(T_Core) }),
        ("Location_Load", new[] { typeof(Location_Load) }),
        ("Team_managment_new", new[] { typeof(Team_managment_new) }),
        ("Settings_Interface", new[] { typeof(H_Settings) }),
        ("Events", new[] { typeof(Events) }),
        ("H_Core", new[] { typeof(H_Core) }),
        ("Menu_Interface", new[] { typeof(H_Menu) }),
        ("NEW_UI_aditional", new[] { typeof(NEW_UI_aditional) }),
        ("FogOfWarSystem", new[] { typeof(SimpleFogOfWar.FogOfWarSystem) }),
        ("NewGlobalMap", new[] { typeof(NewGlobalMap) }),
        ("MapLoader", new[] { typeof(MapLoader) }),
        ("NewControlling", new[] { typeof(NewControlling) }),
        ("TUT", new[] { typeof(TUT) }),
        ("Journal", new[] { typeof(Journal) }),
        ("Skills", new[] { typeof(Skills) }),
        ("M_Event_ResultWin", new[] { typeof(M_Event_ResultWin) }),
        ("H_Achieves", new[] { typeof(H_Achieves) }),
        ("H_profile", new[] { typeof(H_profile) }),
        ("H_Network", new[] { typeof(H_Network) }),
        ("Auto_camera", new[] { typeof(Auto_camera) }),
        ("GUIWindowsController", new[] { typeof(GUIWindowsController) }),
        ("ButtonSpeedUpDown", new[] { typeof(ButtonSpeedUpDown) }),
        ("Services_Repair", new[] { typeof(Services_Repair) }),
        ("SeaHeightGrid", new[] { typeof(SeaHeightGrid) }),
        ("WaterUltra", new[] { typeof(WaterUltra) }),
        ("WeatherController", new[] { typeof(WeatherController) }),
        ("PirateAnimation", new[] { typeof(PirateAnimation) }),
        ("Explore", new[] { typeof(Explore) }),
        ("InfoBar", new[] { typeof(InfoBar) }),
        ("ColossusAttack", new[] { typeof(ColossusAttack) }),
        ("MapController", new[] { typeof(MapController) }),
        ("RenderSettingsSaver", new[] { typeof(RenderSettingsSaver) }),
        ("RecourcesFactoriesManager", new[] { typeof(RecourcesFactoriesManager) }),
        ("OurTownScript", new[] { typeof(OurTownScript) }),
        ("MainDirectionLight", new[] { typeof(Light) }),
        ("_MainMenuBG", new Type[0]),
        ("H_Camera_Main", Camera()),
        ("H_Camera_Map", Camera()),
        ("H_Camera_Zoom", Camera()),
        ("H_Camera_Killed", Camera()),
        ("CameraNPC", Camera()),
        ("CameraNPCship", Camera()),
        ("CameraEXPLORE", Camera()),
        ("FreeCamera", Camera()),
        ("SkyBox", new[] { typeof(MeshRenderer), typeof(SkyBoxAlign) }),
        ("NEW_UI_aditional.UI_trum_storage_market", new[] { typeof(Trum_managment_new) }),
        ("NEW_UI_aditional.UI_Hold_Window", new[] { typeof(UI_Hold) }),
        ("NEW_UI_aditional.UI_conf_equip", new[] { typeof(UI_Equip) }),
        ("NEW_UI_aditional.UI_conf_team_mobile", new[] { typeof(ConfigTeamMobile) }),
        ("M_Event_ResultWin.callit", new[] { typeof(QWEST_window) }),
        ("Settings_mobile", new[] { typeof(Settings_mobile) }),
    };

    static Type[] Camera() => new[] { typeof(Camera), typeof(H_camera), typeof(AudioListener) };

    /// <summary>Inspector fields that are prefab assets (the code Instantiates them): T_Core's, and names with "pref".</summary>
    static readonly Regex PrefabField = new Regex("pref|^T_Core\\.|^CanonBall\\.HitFX|^NewGlobalMap\\.CONT_|^TUT\\.(TutorData|Location_tutor)|^Explore\\.(HitFromShip|ExitAreaPref|ExplosionPrefab|CrewPrefab)|^NewControlling\\.WindDirectionPrefab", RegexOptions.IgnoreCase);

    /// <summary>What the filler leaves unset (types or "Class.field"): references the game sets as it runs.</summary>
    static readonly HashSet<string> Never = new HashSet<string>
    {
        "Ship", "Hold_Item", "H_camera.FirstEyeCamera", "H_camera.SecondEyeCamera", "Explore.ExitAreaInited", "Explore.MainGate", "H_camera.Rot_As_Fallow_object", "TUT.TutorDatas",
        "TeamManageShipMobile.teamManageTavernMobile", "TeamManageTavernMobile.teamManageShipMobile",
    };

    /// <summary>Fields that name one of several objects of the scene (the cameras), by "Class.field"; "." is the script's own object.</summary>
    static readonly Dictionary<string, string> Links = new Dictionary<string, string>
    {
        ["H_Settings.zoomCam"] = "H_Camera_Zoom", ["H_Settings.cam_zoom"] = "H_Camera_Zoom", ["H_Settings.cam_map"] = "H_Camera_Map",
        ["H_Settings.mainCam"] = "H_Camera_Main", ["H_Settings.cam_main"] = "H_Camera_Main", ["Auto_camera.MainCamera"] = "H_Camera_Main",
        ["Explore.ExplorCamera"] = "CameraEXPLORE", ["PirateAnimation.Camera"] = "CameraNPC", ["PointOnMap.MyCollision"] = ".", ["H_Menu.SettingsMobile"] = "Settings_mobile", ["flyAnim.Myself"] = ".",
        ["CustomizeItemMobile.toggle"] = ".", ["CustomizeItemMobile.canvasGroup"] = ".",
    };

    /// <summary>Fields that mark an object of another script ("Class.field" -> "Class.field[i].field/child"), set once the scene is filled:
    /// the tutorial's highlights and locks on the buttons and panels that its lessons point at.</summary>
    static readonly Dictionary<string, string> Marks = new Dictionary<string, string>
    {
        ["TUT.Coord_Mail"] = "ConfigPanel.Twn_Btn_MAIL", ["TUT.Coord_TeamBtn"] = "ConfigPanel.buttonsCONFIG[4]",
        ["TUT.Coord_Equipment"] = "ConfigPanel.buttonsCONFIG[5]", ["TUT.Coord_Artef"] = "ConfigPanel.buttonsCONFIG[3]",
        ["TUT.Coord_Skill"] = "ConfigPanel.buttonsCONFIG[1]", ["TUT.Coord_StoreBtn"] = "ConfigPanel.buttonsCONFIG[6]",
        ["TUT.Coord_TavernaBtn"] = "TeamManageShipMobile.tavernButton",
        ["TUT.Coord_Crewman_ActionBTN_0"] = "TeamManageTavernMobile.teamHirable[0].actionButton",
        ["TUT.Coord_Crewman_ActionBTN_1"] = "TeamManageTavernMobile.teamHirable[1].actionButton",
        ["TUT.Coord_SwitchMap"] = "NEW_UI_aditional.UI_SwitchToWorld", ["TUT.Coord_SwitchMap_fromWrld"] = "NEW_UI_aditional.UI_SwitchToMap/0",
        ["TUT.Coord_FirstQuest"] = "Journal.Task_List[0]", ["TUT.QuestDescription"] = "Journal.Task_describe",
        ["TUT.Coord_ShowOnMapToggle"] = "Journal.Task_show_on_map", ["TUT.Lock_Journ"] = "NEW_UI_aditional.UI_journBtn/0",
        ["TUT.Coord_MARKET"] = "Trum_managment_new.Market",
    };

    /// <summary>The help page ("Class.field") that a screen shows on its help button: one row, its text's key in Resources/Localization.csv.</summary>
    static readonly Dictionary<string, string> HelpPages = new Dictionary<string, string>
    {
        ["NewGlobalMap.HelpData"] = "help_map", ["ConfigPanel.ShipControllingHelpData"] = "help_sea", ["ConfigPanel.TownButtonsHelpData"] = "help_town",
        ["Trum_managment_new.HelpData"] = "help_trading", ["UI_Hold.ShopHelpData"] = "help_market", ["UI_Equip.HelpData"] = "help_equipment",
        ["TeamManageShipMobile.helpData"] = "help_crew", ["Skills.HelpData"] = "help_skills", ["Journal.HelpData"] = "help_journal",
        ["QWEST_window.HelpData"] = "help_mail",
    };

    /// <summary>Windows held in component fields, which the code opens by activating them: they start hidden.</summary>
    static readonly HashSet<string> Hidden = new HashSet<string> { "NEW_UI_aditional.UI_ShopDialogNew", "ConfigPanel.BackBtnMobile", "TeamManageShipMobile.upgradeWindow", "DeckStatsMobile.officersWindow" };

    /// <summary>Arrays of a set length (values arrays are otherwise empty, object arrays ArrayLength long), by "Class.field".</summary>
    static readonly Dictionary<string, int> Lengths = new Dictionary<string, int>
    {
        ["ConfigPanel.AllSlots_New"] = SaveDataProfile.SLOTS,
        ["Team_managment_new.MoveBtns"] = 23,
        ["Zoom_Info.ArtefOutput"] = 4, ["Zoom_Info.GoodsOutput"] = 5,
        ["H_Achieves.AchievesAsBtn"] = Enum.GetValues(typeof(Achievement)).Length,
        ["H_Notify.Notify"] = 5,
        ["H_Message.Btns"] = 3,
        ["QWEST_window.qwests_*"] = 10,
        ["Journal.Task_List"] = 10,
        ["H_Settings.Resol"] = 9, ["H_Settings.KeyTitle"] = 44 /* the keys that SaveDataSettings binds */,
        ["T_Core.Anim"] = 38,
        ["NewGlobalMap.WayPoints"] = 256,
        ["DeckStatsMobile.extraStatsControls"] = 3, ["DeckStatsMobile.officerSlots"] = 3,
        ["TeamManageShipMobile.team*"] = 5, ["TeamManageTavernMobile.team*"] = 5,
        ["Events.FightBAR*"] = 3, ["Events.init_*"] = 12,
        ["SeaHeightGrid.HEIGHT_NEW"] = 80 * 80, ["SeaHeightGrid.HEIGHT80"] = 80 * 80,
        ["Events.HoursColor_Light"] = 24, ["Events.HoursColor_HAZE"] = 24, ["Events.HoursColor_Fog"] = 24, ["Events.HoursColor_Shadow"] = 24,
        ["ConfigPanel.TowarsListSprite"] = 35 /* the goods table's _IconID values */,
    };

    /// <summary>Parts of the objects made for a field ("Class.field") or for a script ("Type"), before their scripts are filled.
    /// A spec lists children in order: "T" a child holding T ("T|U" several), "-" a blank child, "T(spec)" a child with
    /// its own children; "+T" adds T to the object itself; "^T(spec)" puts the object under a new parent holding T; "~T" is a
    /// child that starts inactive (a template); a leading "*" makes a GameObject field's object start active.</summary>
    static readonly Dictionary<string, string> Parts = new Dictionary<string, string>
    {
        ["NEW_UI_aditional.UI_monetization_bougth"] = "+Monetiz_Bought",
        ["ConfigPanel.BackBtn"] = "Button|Image",
        ["ConfigPanel.buttonsCONFIG"] = "+ConfigButtonParams +Button +Image",
        ["ConfigPanel.townUpgradeBtn"] = "+ConfigButtonParams +Button",
        ["NewGlobalMap.ShipPoint"] = "+FogOfWarRevealer|SpriteRenderer (- - - H_Flag H_Flag)",
        ["EquipSlot_new"] = "+Image Image -",
        ["UI_Equip.Slots"] = "+EquipSlot_new +Button",
        ["UI_Equip.SlotsExtentions"] = "+EquipSlot_new +Button",
        ["H_Flag"] = "+MeshFilter +MeshRenderer",
        ["SeaWaterAnim"] = "+MeshFilter +MeshRenderer",
        ["SeaWaterAnim.Reflector"] = "+MeshFilter +MeshRenderer",
        ["SeaWaterAnim.MyWind"] = "+MeshFilter +MeshRenderer",
        ["PFX_Officers"] = "+ParticleSystem",
        ["AchievementDescriptor"] = "+Image",
        ["Ship.LeftRightDamageCamera"] = "+AudioListener +H_camera",
        ["Ship.MapFP"] = "+MeshRenderer",
        ["Ship.Decor_BORT"] = "+MeshRenderer",
        ["Ship.Decor_AURA"] = "+ParticleSystem",
        ["Ship.Decor_PTCH"] = "+ParticleSystem",
        ["Ship.CaseDET"] = "+MeshRenderer",
        ["Ship.DestructibleHolder"] = "+MeshFilter +MeshRenderer",
        ["Ship.CaseLOD"] = "+MeshRenderer",
        ["Ship.ParusJunk"] = "MeshRenderer|Cloth",
        ["Ship.ParusesModelCloth"] = "+Cloth",
        ["Ship.ArtefactPlacingGO"] = "MeshRenderer MeshRenderer MeshRenderer MeshRenderer",
        ["T_Core.AllSnarTypeList"] = "+CanonBall",
        ["T_Core.PickUp_Pref"] = "+PickUp +MeshRenderer",
        ["T_Core.Mine"] = "+MineOnWaves",
        ["T_Core.Pref_Artefacts"] = "ParticleSystem|H_AnimRotation",
        ["T_Core.FastRepair_Pref"] = "+FxTexTrans",
        ["T_Core.FastRELOADER_Pref"] = "+FxTexTrans",
        ["T_Core._Telegraph"] = "+Telegraph",
        ["Ship.Telegraph_LEFT"] = "+MeshRenderer",
        ["Ship.Telegraph_RIGHT"] = "+MeshRenderer",
        ["T_Core.Meteor"] = "+MeteorProc",
        ["T_Core.DelayAttak"] = "+DelayDamageProc",
        ["T_Core.Octopus"] = "+Octopus",
        ["Explore.CrewPrefab"] = "+Skeleton",
        ["Explore.CrewPrefabSkel"] = "+Skeleton",
        ["Explore.ExitAreaPref"] = "+MeshRenderer",
        ["T_Core.Marker"] = "- Slider((Image)) Slider((Image) - -) Slider((Image)) Image(- TextMesh) - - - Text -",
        ["Team_managment_new.FlyPrefab"] = "+Image +flyAnim",
        ["Team_managment_new.team_abor"] = "+Dragable",
        ["Team_managment_new.team_case"] = "+Dragable",
        ["Team_managment_new.team_paru"] = "+Dragable",
        ["CrewmanShipMobile"] = "+CanvasGroup +Drag",
        ["OfficersWindowMobile.officerButtonPrefab"] = "+Image Text",
        ["UI_Hold.Trum_Categories"] = "+Button|Image Text",
        ["UI_Hold.CapacityTXT"] = "* +Text",
        ["UI_Hold.SellWeightTXT"] = "* +Text", ["UI_Hold.SellCoinstICN"] = "* +Image",
        ["UI_Hold.ItemList"] = "* ~Hold_Item|PredlogItem|Button(- Image)",
        ["UI_Hold.All"] = "* Text", ["UI_Hold.Cannons"] = "* Text", ["UI_Hold.Rigging"] = "* Text", ["UI_Hold.Artefacts"] = "* Text", ["UI_Hold.Equipment"] = "* Text", ["UI_Hold.Goods"] = "* Text",
        ["ConfigPanel.ItemPredlogPrefab"] = "+PredlogItem Image Text",
        ["ConfigPanel.ItemsPredlog_LIST"] = "^- ^- -",
        ["ConfigPanel.OffersOutput"] = "^Image",
        ["NEW_UI_aditional.UI_town"] = "+TownPanel",
        ["NEW_UI_aditional.UI_Zoom"] = "+Zoom_Info",
        ["NEW_UI_aditional.UI_faction_change_mobile"] = "+FactionChangeMobile",
        ["FactionChangeMobile.factionItemPrefab"] = "+Toggle +CanvasGroup",
        ["UI_Equip.ItemList"] = "Equip_Item|PredlogItem(- Image)",
        ["NEW_UI_aditional"] = "+CanvasGroup",
        ["H_Notify.Notify"] = "Image - - - Text",
        ["H_Settings.Resol"] = "- Text",
        ["QWEST_window.Fraction_spec_button"] = "+Image",
        ["QWEST_window.qwests_buttons"] = "- - - -",
        ["NewControlling.Morale"] = "(Image)",
        ["M_Event_ResultWin.Accept"] = "+Image Text",
        ["M_Event_ResultWin.Decline"] = "+Image Text",
        ["M_Event_ResultWin.Choose"] = "+Image Text Image",
        ["M_Event_ResultWin.closeWinText"] = "Text",
        ["PirateAnimation"] = "(- -)",
        ["NEW_UI_aditional.UI_journBtn"] = "Button",
        ["NEW_UI_aditional.ui_InfoBar_Mobile"] = "+InfoBarMobile",
        ["NEW_UI_aditional.UI_Compass"] = "+Compass",
        ["Compass.TownsPoints"] = "+Image",
        ["NEW_UI_aditional.UI_monetization"] = "+Monetiz",
        ["NEW_UI_aditional.UI_SwitchToMap"] = "Button",
        ["NEW_UI_aditional.UI_SwitchToWorld"] = "Button",
        ["NEW_UI_aditional.UI_map"] = "(Button)",
        ["NEW_UI_aditional.FF_BuyPremium"] = "(Text)",
        ["NEW_UI_aditional.FF_BuySimple"] = "- (Image - Text) (Image - Text) (Image - Text) (Text Text)",
        ["NEW_UI_aditional.FF_Sell"] = "- (Text Text)",
        ["Team_managment_new.team_hire"] = "Button",
        ["TUT.TaskWindow"] = "Text -",
        ["TUT.Coord_AmunChange"] = "+Button",
        ["TUT.CamAlignBtn"] = "+Button",
        ["TUT.Lock_MoveAllLeft"] = "+Image",
        ["TUT.Lock_MoveAllRight"] = "+Image",
        ["TUT.TutorImportant"] = "*Image",
        ["NewControlling.BTTN_ZOOM"] = "+Button",
        ["NewControlling.Artefact_ICON"] = "+Image",
        ["Trum_managment_new.Trum_Categories"] = "+Button|Image Text",
        ["Trum_managment_new.Market_Categories"] = "+Button|Image Text",
        ["Trum_managment_new.Storage_Categories"] = "+Button|Image Text",
        ["TUT.mobileTutorialButtonHighlight"] = "+Image Image",
        ["Events.SkyBoxTranform"] = "-",
        ["H_camera"] = "ParticleSystem ParticleSystem ParticleSystem",
        ["TUT.MenuTutorBtnTitle"] = "+H_locaHolder",
        ["TUT.MenuTutorBtnTitleShadow"] = "+H_locaHolder",
        ["TUT.BackBTN"] = "+Button Button",
        ["TUT.TutorData"] = "+LayoutElement Image Text",
        ["QWEST_window.ReputatoionBar"] = "- - - (Image)",
        ["Skills.ResetBtn"] = "+Button Text",
        ["Skills.LearnBtn"] = "+Button Text",
        ["Journal.Status_Progress"] = "- (Image)",
        ["Journal.Goods_Tovars"] = "Text Image",
        ["Journal.Task_List"] = "+Text Image -",
        ["Journal.Legend_List"] = "+Text",
        ["Monetiz_Bought.TowImage"] = "Text Image",
        ["ConfigPanel.MainSlotAll"] = "Image -",
        ["ConfigPanel.PerkSlotsAllToHideOrShow"] = "Image -",
        ["H_Message.Btns"] = "Text",
        ["NewControlling.CamAlign"] = "+Button",
        ["Events.FightBAR_icon"] = "+Button",
        ["NewControlling.SpeedToggle_Icon"] = "^Button",
        ["NewControlling.CANON_SHOOT_BUTTON_ICON"] = "^Button(- -)",
        ["Journal.Legend_Describe"] = "^ScrollRect",
        ["H_Menu.UserMainUI"] = "+CanvasGroup",
        ["NewGlobalMap.MySelection"] = "+MeshRenderer",
        ["Settings_mobile.googlePlayButton"] = "* +GPGSButton",
        ["Settings_mobile.androidAchievesButton"] = "* +AchievementsButton",
        ["Settings_mobile.Resolution"] = "+Dropdown",
        ["Settings_mobile.WaterQ"] = "+Dropdown",
    };

    /// <summary>Prefabs that the game loads from its Resources folder, built as Parts specs.</summary>
    static readonly Dictionary<string, string> Assets = new Dictionary<string, string>
    {
        ["Prefabs/Purchaser"] = "+Purchaser",
        ["Prefabs/Colossus"] = "+Colossus",
        ["Events/MapPoint"] = "+SpriteRenderer +SphereCollider +H_UI_button +PointOnMap - - - - SpriteRenderer - - - -",
    };

    public static void Install()
    {
        Resources.Provider = (path, type) =>
        {
            if (!Assets.TryGetValue(path, out var spec)) return null;
            var asset = Prefab(path.Substring(path.LastIndexOf('/') + 1), spec, path == "Events/MapPoint" ? MapLayer : 0);
            // A map point is tapped on its marker, a small circle of the map (the map is about one unit across).
            if (asset.GetComponent<SphereCollider>() != null) asset.GetComponent<SphereCollider>().radius = 0.02f;
            return asset;
        };
        // The landing locations that the events name follow the two scenes.
        var landings = Regex.Matches(Resources.Load<TextAsset>("StarterSave/EventsScriptableObject").text, "LOCATION_LAND_\\w+");
        SceneManager.BuildScenes = new[] { "Logos", "Game" }.Concat(landings.Select(m => m.Value)).Distinct().ToArray();
        SceneManager.SceneBuilder = scene =>
        {
            if (scene.buildIndex == 0) BuildScene0();
            else if (scene.buildIndex == 1) BuildScene1();
            else BuildLanding(scene.name);
        };
    }

    /// <summary>A landing location, loaded over the game scene: a blank ground whose root holds the central backdrop (its last
    /// child the opened gates), the fire camp where the player starts, a chest on the way ahead, the escape point, the main gate
    /// and, but in the arena whose enemies come in waves, two skeletons of Explore's crew prefab further behind it.</summary>
    public static void BuildLanding(string name)
    {
        var root = new GameObject(name).transform;
        var backdrop = Child(root, "CentralBG", true);
        Child(backdrop.transform, "GatesOpened", false);
        root.gameObject.AddComponent<TotemsMissionAdditionalData>().CentralBG = new[] { backdrop };
        Point(root, "FireCamp", 0f, 0f);
        var chest = Point(root, "Chest", -0.2f, 0.2f).AddComponent<ChestOpening>();
        chest.OpenArea = chest.transform;
        Point(root, "EscapeLand", 0.3f, 0.3f);
        Point(root, "MainGateFnd", 0f, 1f).AddComponent<Gates>();
        for (int i = 0; i < 2 && !name.EndsWith("arena"); i++)
            Object.Instantiate(Explore.Singletone.CrewPrefabSkel, new Vector3(0.6f + 0.05f * i, 0f, -0.65f + 0.05f * i), Quaternion.identity, root).name = "Skeleton" + i;
    }

    static GameObject Point(Transform root, string name, float x, float z)
    {
        var go = Child(root, name, true);
        go.transform.position = new Vector3(x, 0f, z);
        return go;
    }

    /// <summary>Scene 0: the splash logos, terms of use and loading bar of H_logos.</summary>
    public static void BuildScene0()
    {
        Begin();
        var logos = (H_logos)Add("Logos", typeof(H_logos)).GetComponent(typeof(H_logos));
        FillAll();
        logos.Show_Logo_Time = 1f;
        Set(logos, "FadingSpeed_In", 0.5f);
        Set(logos, "FadingSpeed_Out", 0.5f);
        Set(logos, "android_logos", new[] { Child(logos.transform, "logo0", false), Child(logos.transform, "logo1", false) });
        // The fourth emoji animation shows an emoji sprite on its third child.
        var anims = new GameObject[4];
        for (int i = 0; i < 4; i++) anims[i] = Child(logos.transform, "emoji_anim" + i, false);
        for (int i = 0; i < 3; i++) Child(anims[3].transform, "emoji" + i, true).AddComponent<Image>();
        logos.emoji_anims = anims;
        logos.emoji = new[] { Child(logos.transform, "emoji", true).AddComponent<Image>().transform };
        Activate();
    }

    /// <summary>Scene 1: the game, one object for each of its scene scripts.</summary>
    public static void BuildScene1()
    {
        Begin();
        foreach (var (name, scripts) in Scene1)
        {
            var go = Add(name.Contains('.') ? scripts[0].Name : name, scripts);
            if (name.Contains('.')) placed[name] = go;
        }
        FillAll();
        foreach (var mark in Marks) Mark(mark.Key, mark.Value);
        foreach (var page in HelpPages)
        {
            var row = new HelpContentData.HelpContentDataRow();
            Set(row, "textLocId", page.Value);
            Set(Get(Script(page.Key.Split('.')[0]), page.Key.Split('.')[1]), "dataRows", new[] { row });
        }
        // Hull prefabs by CaseIndex - 1 (PrefabList puts towns at 121..123); the unused places share one.
        var hulls = new GameObject[124];
        for (int i = 0; i < hulls.Length; i++) hulls[i] = i < 16 ? ShipPrefab(i + 1) : hulls[0];
        ((Location_Load)singles[typeof(Location_Load)]).List.prefabs = hulls;
        // The shooting lesson's last location: an armed fort (a tower, hostile while the tutorial runs, armed as the list's
        // Spanish frigate) that sinks the player's ship.
        var fort = ShipPrefab(1);
        fort.GetComponent<Ship>().IsTower = true;
        fort.GetComponent<Ship>().Sys_config = "Spain_Frigate";
        ((TUT)singles[typeof(TUT)]).Location_tutor4 = fort;
        ((H_camera)singles[typeof(H_camera)]).InitialCamera = true;
        // The sea camera and the spyglass's turn with a finger (or two) dragged across the screen.
        foreach (var name in new[] { "H_Camera_Main", "H_Camera_Zoom" })
        {
            var turning = roots.Find(r => r.name == name).GetComponent<H_camera>();
            turning.Rot_By_LMB_or_Finger = turning.Rot_By_RMB_or_TwoFingers = true;
        }
        // The map camera looks down on the map from above it.
        var mapCamera = roots.Find(r => r.name == "H_Camera_Map").transform;
        mapCamera.position = new Vector3(0f, 3f, 0f);
        mapCamera.rotation = Quaternion.Euler(90f, 0f, 0f);
        // It sees the map's layer alone, so that a tap reaches the map points and not the sea scene below them.
        mapCamera.GetComponent<Camera>().cullingMask = 1 << MapLayer;
        var quests = (QWEST_window)singles[typeof(QWEST_window)];
        quests.MyWindow = quests.gameObject;
        SlotTable(((ConfigPanel)singles[typeof(ConfigPanel)]).AllSlots_New);
        // The event window is one object that two scripts name.
        var events = (M_Event_ResultWin)singles[typeof(M_Event_ResultWin)];
        ((NEW_UI_aditional)singles[typeof(NEW_UI_aditional)]).UI_evnt_revard = events.MySelf;
        // Floating loot is found by its tag.
        ((T_Core)singles[typeof(T_Core)]).PickUp_Pref.tag = "PickUp";
        // The hold window lists the tiles of the config panel's goods list, found by their tag.
        var config = (ConfigPanel)singles[typeof(ConfigPanel)];
        config.ItemPredlogPrefab.tag = "ItemInventory";
        ((UI_Hold)placed["NEW_UI_aditional.UI_Hold_Window"].GetComponent(typeof(UI_Hold))).ContentList = config.ItemsPredlog_LIST.gameObject;
        // The tutorial overlay that the game shows and hides is the tutorial's own object.
        ((H_InterfacePresetup)singles[typeof(H_InterfacePresetup)]).NewTutorial = singles[typeof(TUT)].gameObject;
        // The message window is the body that H_Message opens.
        var message = (H_Message)singles[typeof(H_Message)];
        Set(message, "windowBody", message.MsgWin);
        // Its three buttons, in the body, run Act_Btn_1..3; a tap on the body (its background) runs LockerMobileOnClick.
        var acts = new UnityEngine.Events.UnityAction[] { message.Act_Btn_1, message.Act_Btn_2, message.Act_Btn_3 };
        for (int i = 0; i < acts.Length; i++)
        {
            message.Btns[i].transform.SetParent(message.MsgWin.transform, false);
            message.Btns[i].onClick.AddListener(acts[i]);
        }
        message.MsgWin.AddComponent<Button>().onClick.AddListener(message.LockerMobileOnClick);
        // The own town: a location per level, then the price and the quests done needed for each upgrade.
        var town = singles[typeof(OurTownScript)];
        Set(town, "townLocations", new List<string> { "OurTown_0", "OurTown_1", "OurTown_2", "OurTown_3" });
        Set(town, "piastrsForUpgrade", new List<int> { 5000, 10000, 20000 });
        Set(town, "questsRequirdForNextLevel", new List<int> { 1, 2, 3 });
        // The repair slider picks a percentage.
        ((Services_Repair)singles[typeof(Services_Repair)]).RepairVal.maxValue = 100f;
        // Morale runs from 0 to 100 (saved as 100 minus it).
        var controls = (NewControlling)singles[typeof(NewControlling)];
        controls.Morale.maxValue = 100f;
        // Each enemy icon at sea links the sea camera to its ship.
        for (int i = 0; i < controls.CamAlign.Length; i++)
        {
            int id = i;
            controls.CamAlign[i].GetComponent<Button>().onClick.AddListener(() => controls.LinkToIt(id));
        }
        // The hero's health bar on deck or ashore runs from 0 to 100 and starts full.
        var explore = (Explore)singles[typeof(Explore)];
        explore.UI_HP.maxValue = explore.UI_HP.value = 100f;
        // The hero ashore is one body: its rigidbody (slowed by the ground) and capsule on it, the turning model under it.
        explore.PersonagueRig = explore.Personague.gameObject.AddComponent<Rigidbody>();
        explore.PersonagueRig.drag = 10f;
        explore.PersonagueCol = explore.Personague.gameObject.AddComponent<CapsuleCollider>();
        explore.PersonagueSubRot.SetParent(explore.Personague, false);
        // Skeletons have a body of the hero's size, which the sword turns to.
        explore.CrewPrefabSkel.AddComponent<CapsuleCollider>().radius = explore.PersonagueCol.radius = 0.02f;
        // The arena buys skeletons of the crew prefab for two wave points each, at its sides 0.4 to 1.3 from the player's start
        // (away from the escape point): they come one by one, after the hero has drawn the sword.
        explore.ArenaEnemyList = new List<EnemySettings> { new EnemySettings { Models = new List<GameObject> { explore.CrewPrefabSkel }, CostPoints = 2 } };
        explore.ArenaSpounPoints = new List<Vector3> { new Vector3(-0.43f, 0.03f, 1.47f), new Vector3(-1.13f, 0.03f, 1.07f), new Vector3(-0.43f, 0.03f, 2.07f), new Vector3(-1.73f, 0.03f, 1.07f) };
        // The faction window equips the ship's faction slot (55 in the slot table).
        var ui = (NEW_UI_aditional)singles[typeof(NEW_UI_aditional)];
        Set(ui.UI_faction_change_mobile.GetComponent<FactionChangeMobile>(), "factionEquipSlot", config.AllSlots_New[55]);
        // The sea monster that ColossusAttack loads.
        Set(singles[typeof(ColossusAttack)], "prefabID", "Prefabs/Colossus");
        // The shop offers each product that Purchaser sells: the free version's bundles, and the DLCs (once the full version is owned).
        var shop = ui.UI_ShopDialogNew;
        shop.androidFreeBundles = Bundles(Purchaser.pBuyFullVer, Purchaser.pBuyMaps, Purchaser.pBuyShips, Purchaser.pBuyLegends, Purchaser.pBuyNoAds,
            Purchaser.pBuyFreeCash1, Purchaser.pBuyFreeCash2, Purchaser.pBuyFreeCash3, Purchaser.pBuyFreeCash4);
        shop.dlcBundles = Bundles(Purchaser.pBuyDLC1, Purchaser.pBuyDLC3);
        // The mobile crew screens: the ship's screen and the tavern's open each other; each crewman card has the state its
        // field names and its rank (slot i holds rank i + 1; the crew kept in the tavern are ranks 2 to 5).
        var crew = (ConfigTeamMobile)singles[typeof(ConfigTeamMobile)];
        Set(crew.teamManageTavern, "teamManageShipMobile", crew.teamManageShip);
        Set(crew.teamManageShip, "teamManageTavernMobile", crew.teamManageTavern);
        foreach (var screen in new Component[] { crew.teamManageShip, crew.teamManageTavern })
            foreach (var f in screen.GetType().GetFields(Fields).Where(f => f.FieldType == typeof(CrewmanShipMobile[])))
            {
                var state = Enum.Parse<CrewmanShipMobile.States>(f.Name.Substring(4));
                var cards = (CrewmanShipMobile[])f.GetValue(screen);
                for (int i = 0; i < cards.Length; i++)
                {
                    Set(cards[i], "rank", i + (state == CrewmanShipMobile.States.InTavern ? 2 : 1));
                    Set(cards[i], "state", state);
                    Set(cards[i].GetComponent<Drag>(), "extraData", cards[i].gameObject);
                    Set(cards[i].GetComponent<Drag>(), "setParent", null);
                }
                // A crewman is dragged onto another deck's panel, which takes the drop (its DeckPanelMobile brings the AcceptDrop).
                if (screen != crew.teamManageShip || state > CrewmanShipMobile.States.Canon) continue;
                var deck = Child(screen.transform, f.Name + "Deck", true).AddComponent<DeckPanelMobile>();
                Set(deck, "teamManageShipMobile", screen);
                Set(deck, "teamState", state);
                var onDrop = new AcceptDrop.OnDropEvent();
                onDrop.AddListener(deck.OnDropped);
                Set(deck.GetComponent<AcceptDrop>(), "onDropEvent", onDrop);
            }
        // Each deck's stats panel (sails, boarding, cannons) has the three officer slots of its kind in the slot table; a tap on
        // one opens the deck's officers window.
        var decksStats = (DeckStatsMobile[])Get(crew.teamManageShip, "decksStats");
        for (int d = 0; d < 3; d++)
        {
            var officerSlots = (DeckStatsMobile.OfficerSlot[])Get(decksStats[d], "officerSlots");
            for (int i = 0; i < officerSlots.Length; i++)
            {
                var (panel, slot) = (decksStats[d], i);
                Set(officerSlots[i], "equipSlot", config.AllSlots_New[new[] { 45, 51, 48 }[d] + i]);
                officerSlots[i].Button.onClick.AddListener(() => panel.OfficerSlotOnClick(slot));
            }
        }
        Activate();
    }

    static List<BundleInfo> Bundles(params string[] ids) => ids.Select(id => new BundleInfo { bundleID = id, bundleDescription = id }).ToList();

    /// <summary>Wakes the built scene as Unity does on load: every root but the hidden windows becomes active.</summary>
    static void Activate()
    {
        foreach (var root in roots)
            if (!placed.ContainsValue(root)) root.SetActive(true);
    }

    /// <summary>The equipment slot table, as the code numbers it (sails 0-8, spyglass 9, hulls 12-20, artefacts 24-35,
    /// shot 36, cannons 39-44 and 60-62, the hull item 59): groups of three, a main slot and its two perk slots,
    /// then single slots.</summary>
    static void SlotTable(EquipSlot_new[] slots)
    {
        string[] groups = { "Parus", "Parus", "Parus", "Zoom", "Case", "Case", "Case", "Guns", "Artefact", "Artefact", "Artefact", "Artefact",
            "Canonballs", "Canon", "Canon", "Officer_Parus", "Officer_Canon", "Officer_Abordage", "Flag", "Fraction", "Herb",
            "Case_color", "decor_aura", "SHIP", "Canon", "Canon", "Canon", "decor_water" };
        for (int i = 0; i < slots.Length; i++)
        {
            bool single = i >= 54 && i < 60 || i == 63;
            int main = single ? i : i - i % 3;
            var slot = slots[i];
            slot.EquipType = Enum.Parse<AWE_global.SlotType>(groups[i < 54 ? i / 3 : i - 36]);
            slot.Auto_InedxNumber = i;
            slot.MyMainLink = main;
            slot.MyPerkLink_1 = single ? -1 : main + 1;
            slot.MyPerkLink_2 = single ? -1 : main + 2;
            slot.MyPerkLink_3 = -1;
        }
    }

    /// <summary>Finds an object by name or path ("a/b"), active or not; "PATH#N" is the N-th (from 0) of the objects it names.</summary>
    public static GameObject Find(string path)
    {
        int hash = path.LastIndexOf('#'), n = hash < 0 ? 0 : int.Parse(path.Substring(hash + 1));
        if (hash >= 0) path = path.Substring(0, hash);
        var found = hash < 0 ? GameObject.Find(path) : null;
        if (found != null) return found;
        var parts = path.Trim('/').Split('/');
        foreach (var root in SceneManager.GetActiveScene().GetRootGameObjects())
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                var p = t;
                int i = parts.Length - 1;
                while (i >= 0 && p != null && p.name == parts[i]) { p = p.parent; i--; }
                if (i < 0 && n-- == 0) return t.gameObject;
            }
        return null;
    }

    static void Begin()
    {
        roots.Clear();
        singles.Clear();
        placed.Clear();
    }

    /// <summary>A root object, inactive until its scene is built.</summary>
    static GameObject Add(string name, params Type[] scripts)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<RectTransform>();
        foreach (var t in scripts)
        {
            var c = AddPart(go, t);
            if (!IsEngine(t)) singles[t] = c;
        }
        roots.Add(go);
        return go;
    }

    static GameObject Child(Transform parent, string name, bool active)
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>A hull prefab: a model under child 0, shoot points and targets with renderers, the rest filled.</summary>
    static GameObject ShipPrefab(int caseIndex)
    {
        var go = Prefab("Ship" + caseIndex);
        Child(Child(go.transform, "Model", true).transform, "Visual", true).AddComponent<MeshRenderer>();
        go.AddComponent<AudioSource>();
        go.AddComponent<CapsuleCollider>();
        // Water resistance: at full sail a ship settles near a unit per second and turns a few degrees per second.
        var body = go.AddComponent<Rigidbody>();
        body.drag = body.angularDrag = 20f;
        go.tag = "Ship";
        var ship = go.AddComponent<Ship>();
        ship.CaseIndex = caseIndex;
        // One group of artefact slots (a main slot and its two perk slots) on every hull.
        ship.ArtefactsLimit = 1;
        ship.MyShootPoints = Child(go.transform, "ShootPoints", true).transform;
        ship.MyShootTargets = Child(go.transform, "ShootTargets", true).transform;
        for (int i = 0; i < 8; i++)
        {
            Child(ship.MyShootPoints, "Point" + i, true).AddComponent<MeshRenderer>();
            Child(ship.MyShootTargets, "Target" + i, true).AddComponent<MeshRenderer>();
        }
        Fill(ship, go.transform, 1);
        for (int i = 0; i < go.transform.childCount; i++) go.transform.GetChild(i).gameObject.SetActive(true);
        // The boarding zones show only while the sails are frozen (Ship.Update); the deck has five spawn points for the boarding
        // crew, on the ship's side of the boarding line (local x above the BoardingSizer's), from bow to stern.
        ship.BoardingArea1.SetActive(false);
        ship.BoardingArea2.SetActive(false);
        for (int i = 0; i < 5; i++) Child(ship.CrewSpounPoints, "CrewPoint" + i, true).transform.localPosition = new Vector3(0.05f, 0f, 0.15f * (i - 2));
        // The first-person point, where the hero comes on deck and the exit area is put after a boarding, stands on the deck
        // (0.2293 high, the sloop's hull at 0.1905) behind the boarders, beyond the lift near the boarding line (local x 0.07).
        ship.FirstPersonCampos.localPosition = new Vector3(0.1f, 0.039f, 0f);
        return go;
    }

    /// <summary>The length set for an array ("Class.prefix*" keys cover several).</summary>
    static int? Length(string key)
    {
        foreach (var pair in Lengths)
            if (pair.Key == key || (pair.Key.EndsWith("*") && key.StartsWith(pair.Key.TrimEnd('*')))) return pair.Value;
        return null;
    }

    /// <summary>Builds the parts that a spec of Parts lists.</summary>
    static void Build(GameObject go, string spec)
    {
        int at = 0;
        BuildList(go, spec, ref at);
    }

    static void BuildList(GameObject go, string spec, ref int at)
    {
        while (at < spec.Length && spec[at] != ')')
        {
            if (spec[at] == ' ' || spec[at] == '*') { at++; continue; }
            bool off = spec[at] == '~';
            if (off) at++;
            char mode = spec[at];
            if (mode == '+' || mode == '^') at++;
            int start = at;
            while (at < spec.Length && " ()".IndexOf(spec[at]) < 0) at++;
            var target = mode == '+' ? go : mode == '^' ? Child(go.transform.parent, go.name + "_parent", true) : Child(go.transform, go.name + "_" + go.transform.childCount, true);
            if (mode == '^') go.transform.SetParent(target.transform, false);
            if (off) target.SetActive(false);
            foreach (var name in spec.Substring(start, at - start).Split('|'))
                if (name != "-" && name != "") AddPart(target, name);
            if (at < spec.Length && spec[at] == '(') { at++; BuildList(target, spec, ref at); at++; }
        }
    }

    static void AddPart(GameObject go, string typeName)
        => AddPart(go, Array.Find(typeof(Ship).Assembly.GetTypes(), t => t.Name == typeName && typeof(Component).IsAssignableFrom(t)));

    /// <summary>Adds a component; UI controls get the parts their inspector links: options and caption, scrollbars and content.</summary>
    static Component AddPart(GameObject go, Type type)
    {
        if (Parts.TryGetValue(type.Name, out var spec)) Build(go, spec);
        var c = go.AddComponent(type);
        if (c is Dropdown d)
        {
            for (int i = 0; i < 5; i++) d.options.Add(new Dropdown.OptionData { text = i.ToString() });
            d.captionText = Child(go.transform, "Label", true).AddComponent<Text>();
        }
        if (c is ScrollRect r)
        {
            r.content = (RectTransform)Child(go.transform, "Content", true).transform;
            r.horizontalScrollbar = Child(go.transform, "Horizontal", true).AddComponent<Scrollbar>();
            r.verticalScrollbar = Child(go.transform, "Vertical", true).AddComponent<Scrollbar>();
        }
        return c;
    }

    /// <summary>A prefab asset with the parts of the spec, its scripts filled.</summary>
    static GameObject Prefab(string name, string spec = "", int layer = 0)
    {
        var go = new GameObject(name) { layer = layer };
        go.AddComponent<RectTransform>();
        EngineLoop.MakePrefab(go);
        Build(go, spec);
        foreach (var script in go.GetComponentsInChildren<MonoBehaviour>(true)) Fill(script, script.transform, 1);
        return go;
    }

    /// <summary>Sets a "Class.field" to the object that a "Class.field[i].field/child" path of the scene's scripts reaches.</summary>
    static void Mark(string key, string path)
    {
        var parts = path.Split('/');
        var names = parts[0].Split('.');
        object o = Script(names[0]);
        foreach (var name in names.Skip(1))
        {
            var m = Regex.Match(name, @"(\w+)(\[(\d+)\])?");
            o = Get(o, m.Groups[1].Value);
            if (m.Groups[3].Success) o = ((Array)o).GetValue(int.Parse(m.Groups[3].Value));
        }
        var t = o is GameObject g ? g.transform : ((Component)o).transform;
        foreach (var child in parts.Skip(1)) t = t.GetChild(int.Parse(child));
        var target = Script(key.Split('.')[0]);
        var type = target.GetType().GetField(key.Split('.')[1], Fields).FieldType;
        Set(target, key.Split('.')[1], type == typeof(GameObject) ? t.gameObject : type == typeof(Transform) ? t : t.GetComponent(type));
    }

    /// <summary>The first script of a type (by name) in the scene, active or not.</summary>
    static Component Script(string typeName)
        => roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).First(c => c.GetType().Name == typeName);

    static object Get(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
            if (t.GetField(field, Fields) is FieldInfo f) return f.GetValue(target);
        throw new MissingFieldException(target.GetType().Name, field);
    }

    static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, Fields);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    static void FillAll()
    {
        foreach (var root in roots.ToArray())
            foreach (var c in root.GetComponents<MonoBehaviour>()) Fill(c, c.transform, 0);
    }

    /// <summary>Fills the unset inspector fields of a script (or [Serializable] object) with blank scene objects.
    /// Objects for GameObject fields start inactive (windows and panels that the code activates); objects for component
    /// fields start active (widgets and scripts that run at load).</summary>
    static void Fill(object target, Transform holder, int depth)
    {
        for (var t = target.GetType(); t != null && !IsEngine(t); t = t.BaseType)
            foreach (var f in t.GetFields(Fields))
            {
                if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                var value = f.GetValue(target);
                if (value is Object o ? o : value != null && !(value is Array a && a.Length == 0)) continue;
                var made = Make(f.FieldType, t.Name + "." + f.Name, f.Name, holder, depth);
                if (made != null) f.SetValue(target, made);
            }
    }

    static bool IsEngine(Type t) => t == typeof(MonoBehaviour) || t == typeof(object) || (t.Namespace ?? "").StartsWith("UnityEngine");

    static object Make(Type type, string key, string name, Transform holder, int depth)
    {
        if (Links.TryGetValue(key, out var linked)) return (linked == "." ? holder.gameObject : roots.Find(r => r.name == linked)).GetComponent(type);
        if (singles.TryGetValue(type, out var single)) return single;
        if (placed.TryGetValue(key, out var window)) return type == typeof(GameObject) ? window : window.GetComponent(type);
        if (Never.Contains(type.Name) || Never.Contains(key) || Marks.ContainsKey(key)) return null;
        bool prefab = PrefabField.IsMatch(key);
        if (type == typeof(GameObject) || (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract))
        {
            if (depth > Depth || (typeof(MonoBehaviour).IsAssignableFrom(type) && path.Contains(type))) return null;
            var go = prefab ? Prefab(name) : Child(holder, name, type != typeof(GameObject) && !Hidden.Contains(key));
            if (Parts.TryGetValue(key, out var spec)) Build(go, spec);
            if (spec != null && spec.StartsWith("*")) go.SetActive(true);
            var c = type == typeof(GameObject) ? null : go.GetComponent(type) ?? AddPart(go, type);
            path.Push(type);
            foreach (var script in go.GetComponentsInChildren<MonoBehaviour>(true)) Fill(script, script.transform, depth + 1);
            path.Pop();
            return (object)c ?? go;
        }
        if (typeof(ScriptableObject).IsAssignableFrom(type)) return type.IsAbstract ? null : ScriptableObject.CreateInstance(type);
        if (typeof(Object).IsAssignableFrom(type))
        {
            if (type.IsAbstract) return null;
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.name = name;
            return blank;
        }
        if (type == typeof(string)) return "";
        if (type.IsArray)
        {
            var e = type.GetElementType();
            bool objects = typeof(Object).IsAssignableFrom(e);
            var array = Array.CreateInstance(e, Length(key) ?? (objects ? ArrayLength : 0));
            for (int i = 0; i < array.Length; i++) array.SetValue(Make(e, key, name + i, holder, depth), i);
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
        if (type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false) && depth <= Depth && type.GetConstructor(Type.EmptyTypes) != null)
        {
            var obj = Activator.CreateInstance(type);
            Fill(obj, holder, depth + 1);
            return obj;
        }
        return null;
    }
}
