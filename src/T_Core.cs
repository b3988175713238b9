using UnityEngine;

/// <summary>
/// The game's core object: the player's ship, the shared prefabs, sounds and materials, the
/// spawning of ships, and the small effects (splashes, booms, loot) put into the sea.
/// </summary>
public class T_Core : MonoBehaviour
{
    public static T_Core MySelf;

    /// <summary>The player's ship.</summary>
    public static Ship MyShip;

    /// <summary>The ship InitShipAsPlayer created last.</summary>
    public static Ship LastSpounedShip;

    /// <summary>Seconds until the alarm bell may ring again.</summary>
    public static int AlarmBellT;

    /// <summary>Main equipment slot item remembered when the map is opened.</summary>
    public static int LAST_VALUE;

    public SeaWaterAnim Sea;
    public TowarLootLoad TowarLootLoad;

    [Header("Prefabs")]
    public GameObject HQwaterTrackPoint;
    public GameObject _Telegraph;
    public GameObject TownArea;
    public GameObject Meteor;
    public GameObject HitFX_Shield;
    public GameObject Octopus;
    public GameObject DelayAttak;
    public GameObject Marker;
    public GameObject FastRepair_Pref;
    public GameObject FastRELOADER_Pref;
    public GameObject IceRain;
    public GameObject ChangeOrEquip_BTN_remote;
    /// <summary>Cannonball prefabs, by the ammunition's _UnvrsalSysIndex.</summary>
    public GameObject[] AllSnarTypeList;
    /// <summary>Artefact models, by artefact id - 1.</summary>
    public GameObject[] Pref_Artefacts;

    [Header("Effects")]
    public GameObject EpicWaterSplash;
    public GameObject SmallWaterSplash;
    public GameObject TeamScreem;
    public GameObject EpicBoom;
    public GameObject ShieldHit;
    public GameObject Sinkin;
    public GameObject SinkinFast;
    public GameObject CatchCanonball;
    public GameObject Collision;
    public GameObject Flash;
    public GameObject Flamethrower;
    public GameObject Mine;
    public GameObject PickUp_Pref;
    /// <summary>Seconds an effect lives before it is removed.</summary>
    public float FxLifeTime = 5f;

    [Header("Sounds")]
    public AudioClip[] Shooting;
    public AudioClip[] Hit;
    public AudioClip[] CustomShooting;
    public AudioClip[] BoardingHit;
    public AudioClip[] BoardingShoot;
    public AudioClip[] DeployingSails;
    public AudioClip AlarmBell;
    public AudioClip Healer;
    public AudioClip IceRainSound;

    [Header("Looks")]
    /// <summary>Flag animation frames.</summary>
    public Mesh[] Anim;
    public Material[] Ship_Cases_Mtrl;
    public Material[] Ship_Deck_Mtrl;
    public Material MapSmall0;
    public Material MapSmall1;
    public Material MapSmall2;

    private float alarmSecond;

    void Awake()
    {
        MySelf = this;
    }

    void Update()
    {
        alarmSecond += Time.deltaTime;
        if (alarmSecond >= 1f)
        {
            alarmSecond -= 1f;
            if (AlarmBellT > 0) AlarmBellT--;
        }
    }

    /// <summary>
    /// Creates the player's ship from the hull prefab shipIndex (the SHIP item's _UnvrsalSysIndex)
    /// and makes it T_Core.MyShip.
    /// </summary>
    public Ship InitShipAsPlayer(int shipIndex, int uniqueId, int flag, int frac, float x, float z, float rot,
                                 bool isMe = true, bool isAI = false, float targetSpeed = 0f, bool isQuest = false)
    {
        Ship ship = SpawnShip(Location_Load.singletone.List.prefabs[shipIndex], x, z, rot);
        // The hull's own class, which the ship's physics read from ParamsLink.
        ship.ParamsLink = new ShipParams { CaseIndex = ship.CaseIndex };
        ship.is_Me = isMe;
        ship.is_AI = isAI;
        ship.IsQwest = isQuest;
        ship.UniqueID = uniqueId;
        ship.Ship_TargetSpeed = targetSpeed;
        SetFlags(ship, flag, frac);
        ship.InitialFracIndex = frac;
        if (isMe) MyShip = ship;
        return ship;
    }

    /// <summary>
    /// Creates a ship from the ship list entry ps: the hull prefab ps.CaseIndex, its looks and
    /// loot. fraction is the side (+100/+200 for hostile bands), changeTeam makes an allied
    /// fraction hostile, initialFrac is the band ChangeRelationships keeps, and targetSpeed the
    /// share of sail it starts with.
    /// </summary>
    public Ship InitShipAsPlayer(ShipParams ps, int uniqueId, int fraction, float x, float z, float rot,
                                 bool isMe, bool isAI, float targetSpeed, bool isQuest, bool changeTeam, int initialFrac, Loot loot = null)
    {
        Ship ship = SpawnShip(Location_Load.singletone.List.prefabs[ps.CaseIndex], x, z, rot);
        ship.ParamsLink = ps;
        ship.LootLink = loot != null ? loot : ps.ShipLoot;
        ship.is_Me = isMe;
        ship.is_AI = isAI;
        ship.IsQwest = isQuest;
        ship.UniqueID = uniqueId;
        ship.Ship_TargetSpeed = targetSpeed;
        if (changeTeam && fraction < 100) fraction += 100;
        SetFlags(ship, fraction, fraction);
        ship.InitialFracIndex = initialFrac;
        ship.SetCaseColor(ps.CaseColor);
        ship.SetHerb(ps.Herb);
        if (ps.dcr_nose != -1) ship.SetDecor_Nose(ps.dcr_nose);
        if (ps.dcr_bort != -1) ship.SetDecor_Bort(ps.dcr_bort);
        if (ps.dcr_aura != -1) ship.SetDecor_Aura(ps.dcr_aura);
        if (ps.dcr_watr != -1) ship.SetDecor_Water(ps.dcr_watr);
        if (ps.dcr_ptch != -1) ship.SetDecor_Patch(ps.dcr_ptch);
        if (isMe) MyShip = ship;
        return ship;
    }

    private static Ship SpawnShip(GameObject prefab, float x, float z, float rot)
    {
        GameObject go = (GameObject)Instantiate(prefab, new Vector3(x, 0f, z), Quaternion.Euler(0f, rot, 0f));
        Ship ship = go.GetComponent<Ship>();
        ship.Ship_RotationCurr360 = rot;
        ship.Ship_RotationCurr = rot / 180f * H_math.PI;
        LastSpounedShip = ship;
        return ship;
    }

    /// <summary>SetFlag shows the flags on ships that carry them; the indices are kept on all.</summary>
    private static void SetFlags(Ship ship, int flag, int frac)
    {
        ship.SetFlag(flag, false);
        ship.SetFlag(frac, true);
        ship.FlagIndex = flag;
        ship.FracIndex = frac;
    }

    /// <summary>
    /// The crew's repair of the player's ship, once per game hour: hull and sails gain the ship's
    /// repair rates (+25% per repair-value skill level), but only up to the share of their maximum
    /// that can be reached at sea (50%, +10% per repair-limit level); beyond it a shipyard is
    /// needed. With onlyStore nothing is repaired. The HP is then kept in the profile.
    /// </summary>
    public static void HEAL_SHIP(bool onlyStore)
    {
        if (MyShip == null) return;
        if (!onlyStore)
        {
            // A sunk ship is afloat again (the map heals it after a defeat).
            MyShip.DEFEATED = false;
            MyShip.sinkin = 0f;
            int skillValue = (int)SavesManager.Skills.repairValue;
            int limit = 50 + 10 * (int)SavesManager.Skills.repairLimit;
            RepairPart(MyShip.case_HP, MyShip.Max_HP_case.Get(), ConfigPanel.__RepairCase * (4 + skillValue) / 4, limit);
            RepairPart(MyShip.parus_HP, MyShip.Max_HP_parus.Get(), ConfigPanel.__RepairPars * (4 + skillValue) / 4, limit);
            // The damage debuffs follow the repaired HP, as after a hit (reload under 50% hull, slow under 60% and freeze under 15% sails).
            MyShip.debuf_C_reload = MyShip.case_HP.Get() < MyShip.Max_HP_case.Get() * 0.5f;
            MyShip.debuf_P_slow = MyShip.parus_HP.Get() < MyShip.Max_HP_parus.Get() * 0.6f;
            MyShip.debuf_P_freez = MyShip.parus_HP.Get() < MyShip.Max_HP_parus.Get() * 0.15f;
        }
        SavesManager.Profile.shipCaseHP[MyShip.CaseIndex - 1].Set(MyShip.case_HP.Get());
        SavesManager.Profile.shipSailsHP[MyShip.CaseIndex - 1].Set(MyShip.parus_HP.Get());
    }

    private static void RepairPart(int_z hp, int max, int add, int limitPercent)
    {
        int cap = max * limitPercent / 100;
        if (hp.Get() >= cap) return;
        hp.Set(Mathf.Min(hp.Get() + add, cap));
    }

    /// <summary>
    /// The fraction of a ship list entry: a number, or the name of a FRACTION_ID.
    /// </summary>
    public static int ParseFraction(string s)
    {
        int value;
        if (int.TryParse(s, out value)) return value;
        return (int)(FRACTION_ID)System.Enum.Parse(typeof(FRACTION_ID), s.Trim(), true);
    }

    private GameObject PutFX(GameObject prefab, Vector3 pos)
    {
        GameObject fx = (GameObject)Instantiate(prefab, pos, Quaternion.identity);
        Destroy(fx, FxLifeTime);
        return fx;
    }

    public void PutEpicWaterSplash(Vector3 pos, float scale)
    {
        PutFX(EpicWaterSplash, pos).transform.localScale *= scale;
    }

    /// <summary>A splash where a ball falls short; withSound lets it play its sound.</summary>
    public void PutSmallWaterSplash(Vector3 pos, bool withSound)
    {
        AudioSource sound = PutFX(SmallWaterSplash, pos).GetComponent<AudioSource>();
        if (sound != null) sound.enabled = withSound;
    }

    public void PutTeamScreem(Vector3 pos) { PutFX(TeamScreem, pos); }

    public void PutEpicBoom(Vector3 pos) { PutFX(EpicBoom, pos); }

    public void PutShieldHit(Vector3 pos) { PutFX(ShieldHit, pos); }

    public void PutSinkin(Vector3 pos) { PutFX(Sinkin, pos); }

    public void PutSinkinFast(Vector3 pos) { PutFX(SinkinFast, pos); }

    public void PutCatchCanonball(Vector3 pos) { PutFX(CatchCanonball, pos); }

    public void PutCollision(Vector3 pos) { PutFX(Collision, pos); }

    public void PutFlash(Vector3 pos) { PutFX(Flash, pos); }

    public void PutFlamethrower(Vector3 pos) { PutFX(Flamethrower, pos); }

    /// <summary>A floating mine; it spares its owner for its first seconds.</summary>
    public void PutMine(Vector3 pos, GameObject owner, float power)
    {
        GameObject go = (GameObject)Instantiate(Mine, pos, Quaternion.identity);
        MineOnWaves mine = go.GetComponent<MineOnWaves>();
        mine.MyMine = owner;
        mine.ItPower = power;
    }

    /// <summary>
    /// Floating loot: towarIndex is the goods index (-1 piastres, -2 gold). A hidden pile shows no
    /// model (it is only taken by collect-all); model replaces the default pile prefab.
    /// </summary>
    public void Put_PickUp(Vector3 pos, int towarIndex, int count, bool hidden, GameObject model)
    {
        GameObject go = (GameObject)Instantiate(model != null ? model : PickUp_Pref, pos, Quaternion.identity);
        PickUp pickUp = go.GetComponent<PickUp>();
        pickUp.Type = towarIndex;
        pickUp.Count = count;
        if (hidden) go.GetComponent<MeshRenderer>().enabled = false;
    }
}
