using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ship's state and the parts of its prefab that the other parts of Ship use, and the
/// player's respawn, quest counting and language refresh.
/// </summary>
public partial class Ship : MonoBehaviour
{
    // State
    public bool is_Me, is_AI, is_Preview, IsTower, IsQwest, DEFEATED, ESC_SURREND;
    public bool debuf_C_reload, debuf_P_slow, debuf_P_freez;
    public bool FireOnShip, IsFireOnShip, Spoted_weak_areas, InMapTown, lockOnTarget;
    public bool BoardedOnce, AlreadyLooted, AlwaysShowFullSails, WasDestriyed, AllowOffixerSprite;

    // Hit points and armour
    public int_z case_HP = new int_z(), parus_HP = new int_z(), team_HP = new int_z();
    public int_z Max_HP_case = new int_z(), Max_HP_parus = new int_z(), Max_HP_team = new int_z();
    public int DefenceCase, DefenceParus, DefenceTeam;

    // Identity and looks. -1 means none chosen yet, so the first Set* call applies.
    public ShipParams ParamsLink;
    public int FracIndex, InitialFracIndex, CaseIndex, ArtefactsLimit, UniqueID;
    public int FlagIndex = -1, HerbIndex = -1, CaseColor = -1;
    public int DecoInx_Aura = -1, DecoInx_Bort = -1, DecoInx_Nose = -1, DecoInx_Watr = -1, DecoInx_Path = -1;
    public string Sys_config = string.Empty;
    public string MultiplayerName = string.Empty;
    public H_Flag[] FlagsArray = new H_Flag[0];
    public float ZoomInfoRevelation;

    // Movement (headings: Ship_RotationCurr in radians, Ship_RotationCurr360 in degrees)
    public float Ship_TargetSpeed, Ship_CurrentSpeed, Speed;
    public float Ship_RotationCurr, Ship_RotationCurr360, Ship_RotationChange, RotationAngular;
    public float sinkin, SinkinFront, SinkinLeft, SinkinRotation;
    public float RadialTarget, mypositionAround, ShowHide;

    // Network sync
    public float SyncTime = -10f, MustBeRotation, PrevMustBeRotation;
    public Vector3 MustBeHere, PrevMustBeHere, MustBeHereSmooth, NetworkCoordSmooth;

    // Riding the waves (as ShipDecorative)
    public GameObject Wave1, Wave2;
    public float Waves, WavesSpeedIndivid, WavesRotationX = 90f, WavesRotationY;
    public float SmoothWave1, SmoothWave2, smoothMID, WindFreq;
    public Vector2[] bounce = new Vector2[9];
    public float[] height = new float[9];

    // Aiming and firing
    public Telegraph Telegraph_LEFT, Telegraph_RIGHT;
    public Ship NearestEnemyShip;
    public float NearestEnemyShip_dst;
    public Ship UnderAbordage, lastHitedBy, FlameThisShip, lastLeftTarget, lastRightTarget;
    public GameObject TargetLeft, TargetRight;
    public int ZalpLeft, ZalpRight, ZalpLeftMAX, ZalpRightMAX;
    public float ZalpLeft_Precission, ZalpRight_Precission;
    public Tovar ZalpLeft_CANON_TOVAR, ZalpRight_CANON_TOVAR;
    public List<CanonBall> canonBallsLeft = new List<CanonBall>(), canonBallsRight = new List<CanonBall>();
    public float PrecissionTime_LEFT, PrecissionTime_RIGHT, AUTO_reload_left, AUTO_reload_right, ShootPrecission_z;
    public float ReloadBetweenSame_Left, ReloadBetweenSame_Right, telegrCulldownL, telegrCulldownR;
    public float AlarmSygnal_L_2sec, AlarmSygnal_R_2sec;
    public int myLastTargetZoneLeft, myLastTargetZoneRight;
    public GameObject CanonBall_pref, Shoot;
    public int MyShootPointCount;
    /// <summary>Children: MyShootPointCount left points, then as many right ones.</summary>
    public Transform MyShootPoints, MyShootTargets;
    public Transform[] ShootPoint = new Transform[0], Canons = new Transform[0];
    public float[] Otbros = new float[0];

    // AI (AI_Amunition -1: no ammunition picked yet)
    public int AI_Amunition = -1, AI_AmunitionDst;
    public Tovar AI_AmunitionDmg;
    public float AI_surrender_value, AI_surrender_value_team;
    public float BlockRam, UnfireAuto, FireFreq, AutoScanTimer, AntibugTimer, BlindTimer, PoisonTimer;
    public int UnfireInt;

    // Cameras
    public Camera[] LeftRightDamageCamera = new Camera[0];
    public GameObject CameraOffsetGO;

    // Boarding
    public GameObject BoardingArea1, BoardingArea2;
    public Transform CrewSpounPoints, BoardingSizer;
    public PolygonCollider boardingCollider;

    // Artefacts, by slot (at most 4)
    public Tovar[] ArtefactTovar = new Tovar[4];
    public int[] ArtefactOnBoard = new int[4], WasArtefactOnBoard = new int[4];
    public GameObject[] ArtefactGO = new GameObject[4];
    public bool[] Artefact_ON_pfx = new bool[4];
    public Transform ArtefactPlacingGO;
    public int ArtefUse, ArtefUseCount, Artef_Wait;
    public float ArtefUseTimer, Artef_01_period;
    public float Artef_Flamethrow, Artef_Flash, Artef_Freez, Artef_Heal, Artef_Meteor, Artef_Octo, Artef_OctoKraken;
    public float Artef_Poison, Artef_Reload, Artef_Rotor, Artef_Shld, Artef_magnetto, Artef_speedUP;
    public Octopus OctoOnMe;
    public FxTexTrans MyHealer, MyReload;
    public H_AnimRotation PropellerCache;
    public Transform MagnCache, FlameCache;

    // Model and view
    public GameObject CaseDET, CaseDET_Macht, CaseLOD;
    public Vector3 DetailCaseCoord;
    public Quaternion DetailCaseRot;
    public Transform MyTransform, MyVisualTransform, MyNewVisualTransform, FirstPersonCampos, Wheel;
    public GameObject MyMarker;
    public Text MyMarkerLabel;
    public Renderer RelationsRenderer;
    public GameObject MapFP, MapPointFP;
    public PFX_Officers Officers1;
    public GameObject PirateOnShip;
    public GameObject[] WithCollisionsOrRigid = new GameObject[0], LootChests = new GameObject[0];
    public GameObject[] Damages = new GameObject[0], DamagesDeck = new GameObject[0];
    public GameObject[] Decor_AURA = new GameObject[0], Decor_BORT = new GameObject[0], Decor_NOSE = new GameObject[0];
    public GameObject[] Decor_PTCH = new GameObject[0], Decor_WATR = new GameObject[0];
    public ParticleSystem MyFirePFX, MySmokePFX, MyNightLightsPFX, MyPoison, MyBlindness;
    public ParticleSystem DecorativeMagicTowerFX1, DecorativeMagicTowerFX2, DecorativeMagicTowerFX3;
    public Light MyNightLight;
    public AudioSource MyFireSound;
    public Image PrecisionImage;
    public Renderer ParusesRenderer, ParusesModel, ParusesModelCloth, Deck;
    public Renderer[] PaintParts = new Renderer[0];
    public Material[] ParusesDamage = new Material[0];
    public Transform[] ParusJunk = new Transform[0], ParusJunkStartPos = new Transform[0], ParusJunkFinPos = new Transform[0];
    public int NewTexCase, NewTexTeam, NewTexPrs1;
    public int CurTexCase = -1, CurTexTeam = -1, CurTexPrs1 = -1;
    public GameObject DestructibleHolder;
    public Mesh Damaged_Tower;
    public WindDirection windDirection;

    // Loot: LootSolver[i] is whether entry i of LootLink was found on board
    public Loot LootLink;
    public bool[] LootSolver = new bool[0];

    bool QuestCounted;

    /// <summary>A ship still afloat whose side is hostile to the player's ship.</summary>
    public bool IsEnemy
    {
        get { return !DEFEATED && T_Core.MyShip != null && Mathf.Abs(FracIndex - T_Core.MyShip.FracIndex) > 50; }
    }

    /// <summary>World bounds of the model's visible renderers, or null while it has none.</summary>
    public Bounds? ModelBounds
    {
        get
        {
            Transform model = MyNewVisualTransform != null ? MyNewVisualTransform : transform;
            Bounds? bounds = null;
            foreach (Renderer rend in model.GetComponentsInChildren<Renderer>())
            {
                if (!rend.enabled || rend == RelationsRenderer) continue;
                if (bounds.HasValue) { Bounds b = bounds.Value; b.Encapsulate(rend.bounds); bounds = b; }
                else bounds = rend.bounds;
            }
            return bounds;
        }
    }

    /// <summary>
    /// Sends the player's lost ship back to the saved respawn point (the last tavern town): the map
    /// marker moves there, on the respawn map, and the ship is put there when the map closes.
    /// </summary>
    public static void PlayerRespoun()
    {
        SaveDataProfile prof = SavesManager.Profile;
        if (prof.map.currentMapNumber != prof.respawnMap) MapLoader.singletone.LOAD_MAP(prof.respawnMap);
        NewGlobalMap map = NewGlobalMap.singletone;
        Vector3 point = new Vector3(prof.respawnPosX, 0f, prof.respawnPosY);
        map.ShipPoint.position = map.ShipPointVirtual = map.MySelection.position = point;
        map.ShipPoint.rotation = Quaternion.Euler(0f, prof.respawnRotation, 0f);
        NewGlobalMap.ClearMapTrack();
        T_Core.MyShip.WasDestriyed = true;
    }

    /// <summary>
    /// Counts this beaten ship once: EventSteps advances the enabled events that wait for an enemy
    /// of its fraction, FightStats adds it to the kills of the water fight that spawned it, and a
    /// ship taken by boarding (Boarded) or last hit by the player adds to the player's kills and XP.
    /// </summary>
    public void COuntItQuest(bool EventSteps, bool FightStats, bool Boarded)
    {
        if (QuestCounted) return;
        QuestCounted = true;
        int fraction = ParamsLink != null ? ParamsLink.Fraction : FracIndex;
        if (EventSteps)
        {
            foreach (NewEvent cur in Events.Singletone.NewEventsList)
            {
                if (cur.ENABLE.Get() != 1 || cur.EXE.Get() >= cur.SCR.Count) continue;
                // As for towers: scan from the current step to the first step that is done or
                // waiting, and raise the first matching ENEMY_DESTROYED counter.
                for (int f = cur.EXE.Get(); f < cur.SCR.Count; f++)
                {
                    if (f != cur.EXE.Get() || !cur.SCR[f].WAIT)
                    {
                        if (cur.SCR[f].DO || cur.SCR[f].WAIT) break;
                        if (cur.SCR[f].cmd == (int)NewEvent.FSM.ENEMY_DESTROYED && (cur.SCR[f].param_int[0] == -1 || cur.SCR[f].param_int[0] == fraction))
                        {
                            cur.SCR[f].param_int_save++;
                            break;
                        }
                    }
                }
            }
        }
        if (FightStats && InitedFromHere != null && InitedFromHere.ENABLE.Get() == 1)
        {
            CMD step = InitedFromHere.SCR[InitedFromHere.EXE.Get()];
            if (step.cmd == (int)NewEvent.FSM.WATER_FIGHT_START) step.waterMultiPhase.statistics[WaterFightCondiotonType.ShipsDestroid]++;
        }
        if (Boarded || lastHitedBy == T_Core.MyShip)
        {
            SavesManager.Statictics.kills++;
            if (ParamsLink != null && ParamsLink.XP_and_POP > 0)
            {
                SavesManager.Profile.ChangeXpPoints(ParamsLink.XP_and_POP);
                H_Network.GainXP_call(ParamsLink.XP_and_POP);
            }
        }
    }

    /// <summary>
    /// Re-reads the ship's language-dependent texts: the marker label carries a remote captain's
    /// name, or else the ship's localized name.
    /// </summary>
    public void OnLanguageChanged()
    {
        if (MyMarkerLabel == null) return;
        if (!is_Me && !is_AI) MyMarkerLabel.text = MultiplayerName;
        else if (ParamsLink != null) MyMarkerLabel.text = H_Localization.GetTextLang(ParamsLink.NameLang, string.Empty);
    }
}
