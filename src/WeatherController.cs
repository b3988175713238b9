/*
 * Drives the scene's main directional light and a lightning flash effect, and hosts debug cheat
 * actions wired to UI controls. Awake registers the instance, finds the light and places it with
 * SetLightPos. SetLightPos and SetLightPosMoon turn two angles into the static LightPos offset and
 * aim the light back along it, and LateUpdate moves the light each frame to the camera's ground
 * position plus that offset. FlashLight starts a timed flash that LateUpdate plays out by adding a
 * flickering colour to the light, fog, skybox tint and ambient light, then restoring the stored
 * Was_ colours. The cheats change game state directly through other managers' static instances.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeatherController : MonoBehaviour {

    /// <summary>
    /// The GetItem cheat reads the item ID and the amount from these fields.
    /// </summary>
    [SerializeField] private InputField chTovarId;
    [SerializeField] private InputField chTovarAmount;

    public static float WEA_PrecissinOffset = 1f;
    public static float WEA_FireTime = 6f;
    public static float Light_RotZ = 0.5f;
    public static float Light_RotX = 0.05f;

    /// <summary>
    /// Set in Awake, so the last WeatherController to wake replaces any earlier one.
    /// </summary>
    public static WeatherController Singletoon;
    /// <summary>
    /// The static light methods and LateUpdate all use this, so Awake must have filled it before
    /// they run.
    /// </summary>
    public static Light dirmain;

    public Material CurrentSkyBoxMaterial; //Здесь будем записывать текущий скайбокс.
    public Material[] SkyBoxMaterialTextures;

    /// <summary>
    /// LateUpdate writes these back when a flash ends, so they must hold the scene's normal light,
    /// fog and ambient colours before any flash starts.
    /// </summary>
    public static Color Was_LightGamma;
    public static Color Was_FogGamma;
    public static Color Was_ShadowsGamma;
    /// <summary>
    /// Remaining flash time in seconds; LateUpdate counts it down and treats any value above zero
    /// as a flash in progress.
    /// </summary>
    static float Flashlight = 0f;
    /// <summary>
    /// Seconds until the next flicker step; FlashColorAddon and FlashFadingAndRandomizing hold the
    /// colour picked at the last step.
    /// </summary>
    static float FlashMicroTimer = 0f;
    static Color FlashColorAddon;
    static float FlashFadingAndRandomizing;
    public static void FlashLight(float PowerMin, float PowerMax)
    {
        // The flash runs only when the player's lightnings setting is on, and a new call
        // overwrites a flash already running. Zeroing FlashMicroTimer makes the next LateUpdate
        // pick a flicker colour at once.
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.lightnings)
        {
            Flashlight = UnityEngine.Random.Range(PowerMin, PowerMax);
            FlashMicroTimer = 0f;
        }
    }
    /// <summary>
    /// Offset of the light from the camera's ground point, about 70 units out plus 10 up, built by
    /// SetLightPos or SetLightPosMoon.
    /// </summary>
    public static Vector3 LightPos;		// направление света

    static Transform Camerapos;

    [Header("Cheats")]
    [SerializeField] private List<InputField> unitsPoints;
    [SerializeField] private List<InputField> unitsWave;
    [SerializeField] private List<InputField> unitsHP;
    [SerializeField] private List<InputField> unitsBlock;
    [SerializeField] private List<InputField> unitsShots;
    [SerializeField] private GameObject cheatsPanelArena;

    /// <summary>
    /// Reads false and ignores writes when no panel is assigned, so callers need no null check.
    /// </summary>
    public bool ShowCheatsArena
    {
        get
        {
            return cheatsPanelArena && cheatsPanelArena.activeSelf;
        }
        set
        {
            if (cheatsPanelArena)
            {
                cheatsPanelArena.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Turns two angles in radians into a point on a sphere of radius 70 (x = -sin Z·cos X, y = sin
    /// X, z = cos Z·cos X), lifts it 10 units and aims the light from there back toward the origin.
    /// Awake's SetLightPos(0.7, 0.25) gives about (-43.7, 27.3, 51.9), and the bokeh angle becomes
    /// about -40.1 degrees. Each call also switches shadows off on the main light.
    /// </summary>
    public static void SetLightPos(float rotZ_PI, float rotX_PI)
    {
        Light_RotZ = rotZ_PI;
        BokehDirt.Light_RotZ_For_Bokeh = -Light_RotZ * Mathf.Rad2Deg;
        Light_RotX = rotX_PI;
        float coz = Mathf.Cos(rotX_PI);
        float hval = LightPos.y * 0.15f - 0.5f;
        hval = Mathf.Clamp01(hval);
        dirmain.shadows = UnityEngine.LightShadows.None;
        LightPos = new Vector3(-Mathf.Sin(rotZ_PI) * coz, Mathf.Sin(rotX_PI), Mathf.Cos(rotZ_PI) * coz) * 70f;
        LightPos.y += 10f;

        dirmain.transform.rotation = Quaternion.LookRotation(-LightPos);
    }

    /// <summary>
    /// Follows the same steps as SetLightPos, but the position uses five and fifteen times the X
    /// angle, scales the height by 0.2 and leaves out cos X, so the offset does not stay on the
    /// radius-70 sphere.
    /// </summary>
    public static void SetLightPosMoon(float rotZ_PI, float rotX_PI)
    {
        Light_RotZ = rotZ_PI;
        BokehDirt.Light_RotZ_For_Bokeh = -Light_RotZ * Mathf.Rad2Deg;
        Light_RotX = rotX_PI;
        float hval = LightPos.y * 0.15f - 0.5f;
        hval = Mathf.Clamp01(hval);
        dirmain.shadows = UnityEngine.LightShadows.None;
        LightPos = new Vector3(-Mathf.Sin(rotX_PI * 5f), Mathf.Sin(rotX_PI * 15f) * .2f, Mathf.Cos(rotZ_PI)) * 70f;
        LightPos.y += 10f;

        dirmain.transform.rotation = Quaternion.LookRotation(-LightPos);
    }

    void Awake()
    {
        Singletoon = this;

        transform.position = Vector3.zero;

		// This needs an active GameObject named MainDirectionLight with a Light component, because
		// GameObject.Find skips inactive objects. SetLightPos must come after this line, since it
		// writes to dirmain.
		dirmain = GameObject.Find("MainDirectionLight").GetComponent<Light>();

		SetLightPos(0.7f, 0.25f);
    }

    /// <summary>
    /// RunCheat(int) casts UI integers to this enum by declaration order (DamageEveryone is 0,
    /// EnableEndlessLanding is 21), so inserting or reordering members changes which cheat each
    /// button runs.
    /// </summary>
    public enum Cheat
    {
        DamageEveryone, IncreaceFrac, Repair, AddMoney, DamageSelf, HideUI, SlowMo, RunTutorial, ClearRateMe, ShopAllItems, GetItem, GetAchievement, 
        LandTest, PushNotification, TurnOnOffAspid, TurnOnOffGoat, TurnOnOffKills, TurnOnOffMiss, DecreaseFrac, DisableTownUpgradeParams, FastShopPayment, 
        EnableEndlessLanding
    }

    public void RunCheat(int cheatID) {
        RunCheat((Cheat)cheatID);
    }

    private void RunCheat(Cheat cheat) {
        switch (cheat)
        {
            case Cheat.DamageEveryone:
                {
                    // Ships are found by the Ship tag and the player's own ship (is_Me) is
                    // skipped; skeletons are hit only when they are non-null and not allied.
                    GameObject[] shipsAll = GameObject.FindGameObjectsWithTag("Ship");
                    foreach (GameObject ship in shipsAll)
                    {
                        Ship sp = ship.GetComponent<Ship>();
                        if (sp && !sp.is_Me)
                        {
                            sp.DamageShip(100, 250, 140, 0, true, true);
                        }
                    }


                    if (Explore.AllEnemOrAllay != null)
                    {
                        foreach (Skeleton s in Explore.AllEnemOrAllay)
                        {
                            if (s != null)
                            {
                                if (!s.Allay)
                                {
                                    s.DamageIt(300f, false, true, null, true);
                                }
                            }
                        }
                    }
                }
                break;
            case Cheat.IncreaceFrac:
                // Calls ChangeFrac2Player with +200 for each of the eight listed fractions;
                // DecreaseFrac below does the same with -200.
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.PLAYER, 200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.ISLA_DE_MUERTE, 200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.ISLA_DE_MUERTE_SUPPLY, 200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.GREAT_BRITAIN, 200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.PIRATES_HERMITS, 200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.SPAIN, 200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.FRANCE, 200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.NEDERLAND, 200);

                break;
            case Cheat.Repair:
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                T_Core.HEAL_SHIP(false);
                break;
            case Cheat.AddMoney:
                SavesManager.Profile.ChangePiastres(10000, false, false);
                break;
            case Cheat.DamageSelf:
                T_Core.MyShip.DamageShip(150, 350, 450, 0, true, false);
                break;
            case Cheat.HideUI:
                NEW_UI_aditional.ToggleUiDisplay();
                break;
            case Cheat.SlowMo:
                H_Core.ToggleSlowMo();
                break;
            case Cheat.RunTutorial:
                H_Menu.singletone.MM_PlayTutorial();
                Settings_mobile.singletone.Close();
                Settings_mobile.singletone.Close_btn.SetActive(false);
                H_Settings.singletone.CloseSettings();
                break;
            case Cheat.ClearRateMe:
                NEW_UI_aditional.singletne.UI_RateMeDialog.WasRate = false;
                break;
            case Cheat.ShopAllItems:
                // Outside a town this does nothing; inside one, the sale list is replaced by every
                // non-null Tovar from the loaded list.
                if (Events.InTown)
                {
                    List<Tovar> tovars = new List<Tovar>();
                    for (int i = 0; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++)
                    {
                        Tovar t = ConfigPanel.Singleton.TowarListLoad.Tovars[i];
                        if (t != null)
                        {
                            tovars.Add(t);
                        }
                    }

                    Events.InTown_sale_list = tovars.ToArray();
                }
                break;
            case Cheat.GetItem:
                string id = chTovarId.text;
                // Looks the item up by exact _ID match and adds it only when the item exists and
                // the amount parses as an integer; otherwise the cheat does nothing.
                Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID.Equals(id));
                int amount;
                if (tovar != null && int.TryParse(chTovarAmount.text, out amount)) {
                    SavesManager.Profile.AddTovarUNIVERSAL(tovar._SysIndex, amount, 0, false, true);
                }
                break;
            case Cheat.GetAchievement:
                List<Achievement> notUnlockedAchievemts = new List<Achievement>();

                foreach (Achievement ach in Enum.GetValues(typeof(Achievement)))
                {
                    if (!H_Achieves.singletone.IsAchUnlocked(ach))
                    {
                        notUnlockedAchievemts.Add(ach);
                    }
                }

                // Random.Range with int arguments leaves out the upper bound, so each locked
                // achievement is equally likely; when all are unlocked, nothing happens.
                if (notUnlockedAchievemts.Count > 0)
                {
                    int randIndex = UnityEngine.Random.Range(0, notUnlockedAchievemts.Count);
                    H_Achieves.singletone.UnlockAchieve(notUnlockedAchievemts[randIndex], true, false);
                }
                break;
            case Cheat.LandTest:
                Explore.ExploreSignal = true;
                break;
            case Cheat.PushNotification:
                LocalNotification.SendNotification(2, 1000L, "Test", "I like turtles", true, true, true);
                break;
            case Cheat.TurnOnOffAspid:
                // Shots are raised to at least 1, then the poison counter is set to the shot
                // count, or reset to 0 once it has reached 100. With 250 shots, one call sets it
                // to 250 and the next sets it back to 0. Reputation is then recalculated; the next
                // case does the same with kills and RAM_hits.
                if (SavesManager.Statictics.canonballsShoot < 1)
                {
                    SavesManager.Statictics.canonballsShoot = 1;
                }
                if (SavesManager.Statictics.SNAKE_pois_canonb >= 100)
                {
                    SavesManager.Statictics.SNAKE_pois_canonb = 0;
                }
                else
                {
                    SavesManager.Statictics.SNAKE_pois_canonb = SavesManager.Statictics.canonballsShoot;
                }

                Journal.singletone.Recalc_Reputation();
                break;
            case Cheat.TurnOnOffGoat:
                if (SavesManager.Statictics.kills < 1)
                {
                    SavesManager.Statictics.kills = 1;
                }
                if (SavesManager.Statictics.RAM_hits >= 100)
                {
                    SavesManager.Statictics.RAM_hits = 0;
                }
                else
                {
                    SavesManager.Statictics.RAM_hits = SavesManager.Statictics.kills;
                }

                Journal.singletone.Recalc_Reputation();
                break;
            case Cheat.TurnOnOffKills:
                // Flips kills between 101 and 1 around the 100 threshold.
                if (SavesManager.Statictics.kills >= 100)
                {
                    SavesManager.Statictics.kills = 1;
                }
                else
                {
                    SavesManager.Statictics.kills = 101;
                }
                break;
            case Cheat.TurnOnOffMiss:
                // When CalculateStatMiss() returns 100 or more, misses are cleared; otherwise
                // misses are set equal to shots fired.
                if (SavesManager.Statictics.CalculateStatMiss() >= 100)
                {
                    SavesManager.Statictics.canonballsMiss = 0;
                }
                else
                {
                    SavesManager.Statictics.canonballsMiss = SavesManager.Statictics.canonballsShoot;
                }
                break;
            case Cheat.DecreaseFrac:
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.PLAYER, -200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.ISLA_DE_MUERTE, -200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.ISLA_DE_MUERTE_SUPPLY, -200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.GREAT_BRITAIN, -200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.PIRATES_HERMITS, -200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.SPAIN, -200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.FRANCE, -200);
                SavesManager.Fractions.ChangeFrac2Player(FRACTION_ID.NEDERLAND, -200);

                break;
            case Cheat.DisableTownUpgradeParams:
                OurTownScript.Singleton.DisableRequirementsForUpgrade();
                break;
            case Cheat.EnableEndlessLanding:
                // Every event whose ID is CheatLandingIsland gets ENABLE = 1; if there are none,
                // nothing changes.
                foreach (NewEvent evnt in Events.Singletone.NewEventsList)
                {
                    if (evnt.ID == "CheatLandingIsland")
                    {
                        evnt.ENABLE = 1;
                    }
                }
                break;
            case Cheat.FastShopPayment:
                PartInShopManager.Singleton.PayOffHours = 5;
                break;
        }
    }

    Coroutine cheatTimeCoroutine;

    public void CheatShowFPSValueChanged(bool isOn)
    {
        HandleGenericComponent<FPSDisplay>(isOn);
    }

    public void CheatShowShipCoordsValueChanged(bool isOn)
    {
        HandleGenericComponent<ShipCoordinatesDisplay>(isOn);
    }

    /// <summary>
    /// Finds the first active T in the scene. Turning on creates one, on a new GameObject kept
    /// across scene loads, only when none exists; turning off destroys the whole GameObject that
    /// holds it.
    /// </summary>
    void HandleGenericComponent<T>(bool isOn) where T : MonoBehaviour
    {
        T c = FindObjectOfType<T>();

        if (isOn && !c)
        {
            GameObject cgo = new GameObject(typeof(T).GetType().Name);
            cgo.AddComponent<T>();
            DontDestroyOnLoad(cgo);
        }
        else if (!isOn && c)
        {
            Destroy(c.gameObject);
        }
    }

    /// <summary>
    /// Any running time override is stopped first, so at most one coroutine writes the map time;
    /// input that does not parse as a float leaves no override running.
    /// </summary>
    public void CheatTimeOnEndEdit(string value)
    {
        if (cheatTimeCoroutine != null)
        {
            StopCoroutine(cheatTimeCoroutine);
        }

        float time;
        if (float.TryParse(value, out time))
        {
            cheatTimeCoroutine = StartCoroutine(CheatTimeCoroutine(time));
        }
    }

    /// <summary>
    /// Writes the fixed time into the profile's map every frame, pinning it until
    /// CheatTimeOnEndEdit stops it or this object is destroyed or deactivated.
    /// </summary>
    IEnumerator<YieldInstruction> CheatTimeCoroutine(float time)
    {
        while (true)
        {
            SavesManager.Profile.map.time = time;
            yield return null;
        }
    }

    // Update is called once per frame
    void LateUpdate ()
    {
        //Light is follow camera
        Vector3 normalizedCameraPosition = H_camera.CurCamera.transform.position;
        // Dropping the height keeps the light at a fixed offset from the camera's ground point, so
        // camera height does not move it.
        normalizedCameraPosition.y = 0;
		dirmain.transform.position = normalizedCameraPosition + LightPos;
        
        if (Flashlight>0f)
        {
            Flashlight-=Time.deltaTime;
            if (Flashlight<=0f)
            {
                // Once the countdown passes zero, the base colours are restored and the flash
                // stops.
                dirmain.color = Was_LightGamma;
                RenderSettings.fogColor = Was_FogGamma;
                CurrentSkyBoxMaterial.SetColor("_Tint", Was_FogGamma);
                RenderSettings.ambientLight = Was_ShadowsGamma;
            }
            else
            {
                FlashMicroTimer -= Time.deltaTime;
                if (FlashMicroTimer<0f)
                {
                    // Every 0.02–0.07 s a new strength is drawn between 0.2 and 2.5 times the
                    // remaining flash time, and draws above 2 are replaced by a value between 1.7
                    // and 2. With 1 s left, for example, a draw of 2.3 becomes something between
                    // 1.7 and 2. The colour leans slightly toward blue.
                    FlashMicroTimer = UnityEngine.Random.Range(0.02f,0.07f);
                    FlashFadingAndRandomizing = UnityEngine.Random.Range(Flashlight*0.2f,Flashlight*2.5f);
                    if (FlashFadingAndRandomizing>2f)
                        FlashFadingAndRandomizing = UnityEngine.Random.Range(1.7f,2f);
                    FlashColorAddon = new Color(FlashFadingAndRandomizing*0.9f,FlashFadingAndRandomizing*0.95f,FlashFadingAndRandomizing,1);
                }
                // The light gets the full addon, fog and skybox tint a fifth of it, and ambient
                // light two fifths, each added to the stored base colour every frame.
                dirmain.color = Was_LightGamma + FlashColorAddon;
                RenderSettings.fogColor = Was_FogGamma + FlashColorAddon*0.2f;
                CurrentSkyBoxMaterial.SetColor("_Tint", Was_FogGamma + FlashColorAddon*0.2f);
                RenderSettings.ambientLight = Was_ShadowsGamma + FlashColorAddon*0.4f;
            }
        }
    }

    public void ChangeSettingsUnit() {
    }

    public void ShowArenaUnits() {
    }

}
