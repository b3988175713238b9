/*
 * Runs the global sea map and streams the open world around the player's ship. Map space is a 140
 * by 70 cell grid spanning about -2.21..2.21 on x and -1.07..1.07 on z. SCALE_COORD and OFFSET
 * link map space to the open world, where the ship is put back at x,z 0 and OFFSET holds its true
 * position. ShowMap switches views through black-screen callbacks: OnMapShow clears the world and
 * converts the ship into map space, and OnMapClose converts back and calls OpenWorld, which loads
 * tiles, town or fort locations and micro-event locations within three cells of the ship and
 * destroys those further away. While the map object is active, Update turns clicks or gamepad
 * input into a grid path, copies it into the route one point per frame and moves the ship marker
 * along it. That movement advances game time through DayProcAdd, which drives hourly and daily
 * upkeep.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// The component's own GameObject is active only while the map is shown: Awake turns it off,
/// OnMapShow turns it on and OnMapClose turns it off again. Update and all map input therefore run
/// only in that window, while the static members such as DayProcAdd reach instance fields through
/// singletone.
/// </summary>
public class NewGlobalMap : MonoBehaviour
{
    private int LastFraction = -1;
    private float wasAlpha = -0.123f;
    /// <summary>
    /// Map-to-world factor. A map-space position times 320 gives open-world units, and world units
    /// divided by 320 give map space; OnMapShow and OnMapClose use it in both directions.
    /// </summary>
    public static float SCALE_COORD = 320;

    /// <summary>
    /// World position of the open-world origin in unscaled units. OnMapClose sets it to ShipPoint
    /// times SCALE_COORD with y cleared and moves the ship to x,z 0, so a world point p corresponds
    /// to map point (p + OFFSET) / SCALE_COORD, and tiles are placed at their stored offsets minus
    /// OFFSET.
    /// </summary>
    public static Vector3 OFFSET = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// Set when the ship moves on the map (GlobalMapSwimming) or was destroyed (ShowMap).
    /// OnMapClose reads it to choose OpenWorld(true), which runs the landing probe, over
    /// OpenWorld(false, false), then resets it.
    /// </summary>
    public static bool AnyMapMovement = false;
    /// <summary>
    /// Cleared when the map opens and set again by GlobalMapSwimming once the ship moves along a
    /// route.
    /// </summary>
    public static bool AllowSpounLoot = true;
    /// <summary>
    /// True from a route request in MapFindWay until MapCreatePath has copied the last path point;
    /// while set, holding the pointer does not turn on camera panning.
    /// </summary>
    private bool isShipSelected;
    /// <summary>
    /// Set in OnMapShow and cleared near the end of OnMapClose, after OpenWorld has run; it
    /// therefore changes later than MapTargetShowed.
    /// </summary>
    public static bool MapShowed = false;
    /// <summary>
    /// Requested map state, set at once in ShowMap; comparing against it makes a repeated ShowMap
    /// call with the same value do nothing beyond storing its arguments.
    /// </summary>
    public static bool MapTargetShowed = false;

    /// <summary>
    /// When set, CameraFallowShip centres the map camera on the ship or its route; a new pointer
    /// press that is not over the GUI clears it.
    /// </summary>
    public static bool FallowShip = false;
    /// <summary>
    /// One-shot request for CameraFallowShip to pan to PointToShow; it is consumed only while
    /// FallowShip and MapShowed are both set.
    /// </summary>
    public static bool ShowPoint = false;

    /// <summary>
    /// Set while a gamepad cursor drag is in progress and cleared when the drag ends or
    /// MapCreatePath finishes a route; GlobalMapSwimming does not move the ship while it is set.
    /// </summary>
    public static bool DraggingFlag = false;

    /// <summary>
    /// Set when the next route point lies on a blocked cell. It halts swimming until
    /// GlobalMapSwimming resets it, and it guards route indexing right after the route has been
    /// emptied.
    /// </summary>
    private bool wasBreakWhileDrag;

    /// <summary>
    /// Route points in map space, filled from Drag_free one per frame by MapCreatePath and emptied
    /// by ClearMapTrack.
    /// </summary>
    static List<Vector3> MyWay = new List<Vector3>();

    /// <summary>
    /// Index of the last Drag_free point copied into MyWay. It stops at Drag_free.Count - 1 rather
    /// than going past it, so the test SwimTo &lt;= lastPointWrite covers the whole route.
    /// </summary>
    public static int lastPointWrite = 0;

    /// <summary>The route on the map (MyWay). Setting it starts a new, empty route with room for that many points.</summary>
    public static Vector3[] MapTrack { get { return MyWay.ToArray(); } set { MyWay = new List<Vector3>(value.Length); } }
    /// <summary>Where the next route point is written (lastPointWrite).</summary>
    public static int MapTrackIterator { get { return lastPointWrite; } set { lastPointWrite = value; } }
    public static float MapMouseRotAVG;
    public int LastMapLoaded;
    public static bool GainEnding = false;
    /// <summary>
    /// Index in MyWay of the point the ship marker is heading for; it advances only when the marker
    /// lands exactly on that point.
    /// </summary>
    public static int SwimTo = 0;

    /// <summary>
    /// Marks that the daily auto-heal roll has been made. DayProcAdd clears it during hours 0 to 5
    /// and sets it on the first passing hour after 5.
    /// </summary>
    public static bool healToday = false;

    /// <summary>
    /// Passability per map cell, indexed [x, y] with x in 0..139 and y in 0..69. The value 0 is
    /// treated as open sea; 1 and 2 count as land in the water searches, and the swim and rescue
    /// checks treat any non-zero value as blocked.
    /// </summary>
    public static int[,] grid = new int[140, 70];

    /// <summary>
    /// Location key per cell. OpenWorld loads it when the cell has no positive prefIndex and the
    /// key is longer than one character.
    /// </summary>
    public static string[,] prefLocation = new string[140, 70];
    public static GameObject[,] prefGO = new GameObject[140, 70];

    /// <summary>
    /// Tile prefab selector per cell: the values 33, 44, 52, 63, 73 and 95 pick CONT_33 to CONT_95
    /// in OpenWorld, and 0 or less means no tile.
    /// </summary>
    public static int[,] prefIndex = new int[140, 70];

    public static int[,] prefRotate = new int[140, 70];

    public static bool[,] waterIndex = new bool[140, 70];

    /// <summary>
    /// Per-cell placement data for OpenWorld tiles: a multiplier on the prefab's scale and the
    /// unscaled world x and z, from which OFFSET is subtracted.
    /// </summary>
    public static float[,] prefScale = new float[140, 70];
    public static float[,] prefOffsetX = new float[140, 70];
    public static float[,] prefOffsetY = new float[140, 70];
    /// <summary>
    /// When false, OpenWorld removes the Collider from the tile right after creating it.
    /// </summary>
    public static bool[,] prefCollider = new bool[140, 70];

    /// <summary>
    /// Side flags per tile. A false value destroys one child of the created tile: UP child 0, LEFT
    /// child 1, DOWN child 2 and RGHT child 3.
    /// </summary>
    public static bool[,] prefQ_DOWN = new bool[140, 70];
    public static bool[,] prefQ_UP = new bool[140, 70];
    public static bool[,] prefQ_LEFT = new bool[140, 70];
    public static bool[,] prefQ_RGHT = new bool[140, 70];

    public Transform QwestList, QwestListShadow;
    public Vector3 offset1, offset2;
    public Text QwestListText;

    public static int WriteFromOpenWorld = 0;
    public static Vector3 OpenWrldLastCrd;

    public Text DateOutput;
    public Text Timer;

    public GameObject CONT_33;
    public GameObject CONT_44;
    public GameObject CONT_52;
    public GameObject CONT_63;
    public GameObject CONT_73;
    public GameObject CONT_95;

    public HelpContentData HelpData;

    private GameObject[] seaIslands;

    /// <summary>
    /// Navigation mesh that FindPath queries. It is static and not assigned in this class, so it
    /// must be set before the first route request.
    /// </summary>
    public static LctNavMesh mesh;

    /// <summary>
    /// Destroys every streamed tile at once, plus the loaded locations and micro-locations of every
    /// event in NewEventsList. OnMapShow calls it so that nothing of the open world stays while the
    /// map is shown; OpenWorld recreates what lies near the ship on return.
    /// </summary>
    public void ClearOpenWorld()
    {

        // DestroyImmediate removes tiles within this frame, so the prefGO cells read as null right
        // away. The location objects below use Destroy, which takes effect at the end of the
        // frame.
        for (int x = 0; x < 140; x++)
            for (int y = 0; y < 70; y++)
                if (prefGO[x, y] != null) DestroyImmediate(prefGO[x, y]);

        foreach (NewEvent EVN in Events.Singletone.NewEventsList)
        {
            if (EVN.loadedLocation != null)
            {
                Destroy(EVN.loadedLocation);
            }

            for (int s = 0; s < EVN.SCR.Count; s++)
                if (EVN.SCR[s].microLocation != null)
                    Destroy(EVN.SCR[s].microLocation);
        }
    }

    public CanvasGroup MainUIenablCheck;

    public GameObject[] MapSignatures;

    /// <summary>
    /// Streams the open world around the ship. It loads or unloads town and fort locations of
    /// enabled events on the current map, may move the ship to a town spawn point, rebuilds the 7
    /// by 7 block of grid tiles around the ship, does the same for micro events, and can finally
    /// push the ship forward off obstacles. RepositionOfPlayer turns on that last probe, and
    /// allowSpoun or FortIs permits the town spawn.
    /// </summary>
    public void OpenWorld(bool RepositionOfPlayer = false, bool allowSpoun = true)
    {
        // On map number 3 outside explore mode, MapController receives the negated OFFSET before
        // anything is loaded.
        if (SavesManager.Profile.map.currentMapNumber == 3 && !Explore.ExploreMode)
        {
            SingletonMonoBehaviour<MapController>.Instance.UpdateIslands(-OFFSET);
        }

        // This first pass reads ShipPoint, which is already in map space, so no OFFSET or
        // SCALE_COORD conversion is applied; the ship's cell is recomputed from its world position
        // further down.
        int MyX = WrldToGridX(ShipPoint.transform.position.x);
        int MyY = WrldToGridY(ShipPoint.transform.position.z);

        // Both radii are in grid cells. A radius of 3 keeps a 7 by 7 block loaded around the ship,
        // each cell being about 0.032 map units, or about 10 world units.
        int ShowDistance = 3;
        int ShowDistance2 = 3;
        bool FortIs = false;
        bool TownIs = false;
        // Only the first step of each event (SCR[0]) decides where its location sits: its visual's
        // position gives the cell, and param_int[0] must equal the current map number.
        foreach (NewEvent NE in Events.Singletone.NewEventsList)
        {
            if (NE.ENABLE.Get() == 1)
            {
                if (NE.SCR[0].visualComponent != null)
                if (NE.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {
                    int EvX = WrldToGridX(NE.SCR[0].visualComponent.transform.position.x);
                    int EvY = WrldToGridY(NE.SCR[0].visualComponent.transform.position.z);

                    // In range means within ShowDistance cells on both axes. Example: ship cell
                    // (69, 35) keeps event cells with x in 66..72 and y in 32..38.
                    if ((EvX >= MyX - ShowDistance && EvX <= MyX + ShowDistance && EvY >= MyY - ShowDistance && EvY <= MyY + ShowDistance))
                    {
                        
                        if ((Mathf.Abs(EvY) != ShowDistance || Mathf.Abs(EvX) != ShowDistance))
                        {
                            if (!string.IsNullOrEmpty(NE.SCR[0].param_strLOC))
                            {
                                // TownState is whether the town's PointOnMap highlight is shown.
                                // It is passed to the location loader, and TownIs becomes true
                                // once any in-range town is highlighted.
                                bool TownState = false;
                                if (NE.SCR[0].cmd == (int)CMD_Var.EventType.Town)
                                {
                                    TownState = NE.SCR[0].visualComponent.GetComponent<PointOnMap>().ClickHighlight.activeSelf;
                                    if (!TownIs)
                                    {
                                        TownIs = TownState;
                                    }
                                }
                                // A location is loaded once and kept in loadedLocation.
                                // InTownFortFraction is set from param_int[1] just before LOAD,
                                // and param_flo[2] fills the argument slot that tile loading fills
                                // with prefRotate.
                                if (NE.loadedLocation == null)
                                {                                    
                                    Events.InTownFortFraction = NE.SCR[0].param_int[1];
                                    string LOC_Key = NE.SCR[0].param_strLOC;
                                    NE.loadedLocation = Location_Load.singletone.LOAD(LOC_Key, NE.SCR[0].visualComponent.transform.position, NE.SCR[0].param_flo[2], TownState);
                                }
                            }

                            // Town events set FortIs and get a TownDetector with timer 100 once;
                            // the GetComponent check keeps a second OpenWorld call from adding
                            // another.
                            if (NE.SCR[0].cmd == (int)CMD_Var.EventType.Town)
                            {
                                FortIs = true;
                                if (NE.loadedLocation.GetComponent<TownDetector>() == null)
                                {
                                    NE.loadedLocation.AddComponent<TownDetector>();
                                    TownDetector TD = NE.loadedLocation.GetComponent<TownDetector>();
                                    TD.timer = 100;
                                    TD.eventLink = NE;
                                    TD.eventLinkEXE = 0;
                                }
                            }

                            // Fort events get a FortDetector once, with timer 100 and the fraction
                            // taken from param_int[1].
                            if (NE.SCR[0].cmd == (int)CMD_Var.EventType.Fort)
                                if (NE.loadedLocation.GetComponent<FortDetector>() == null)
                                {
                                    NE.loadedLocation.AddComponent<FortDetector>();
                                    FortDetector FD = NE.loadedLocation.GetComponent<FortDetector>();
                                    FD.timer = 100;
                                    FD.Fraction = NE.SCR[0].param_int[1];
                                }

                            // continue skips the Destroy below, so only events outside the block
                            // reach it.
                            continue;
                        }
                    }

                    // Events with a visual on the current map but outside the block are unloaded
                    // here; events with no visual or on another map keep whatever they have
                    // loaded.
                    if (NE.loadedLocation != null)                    
                        Destroy(NE.loadedLocation);
                }
            }
            else
            {
                // Disabled events (ENABLE not 1) lose their loaded location wherever it is.
                if (NE.loadedLocation != null)
                    Destroy(NE.loadedLocation);
            }
        }

        // MapShowed is still true when OnMapClose calls this method, because it is cleared only
        // afterwards, so this spawn step runs when leaving the map next to a highlighted town.
        if (TownIs && MapShowed)
        {
            if (allowSpoun || FortIs)
            {
                Debug.Log("SPOUN_WORK");
                T_Core.MyShip.transform.position = Location_Load.singletone.PlayerSpoun.position;
                T_Core.MyShip.transform.rotation = Quaternion.Euler(0f, Location_Load.singletone.PlayerSpoun.rotation.eulerAngles.y, 0f);

                // The map and follow cameras get the spawn yaw minus 120 degrees for both current
                // and target values, so they do not turn toward an older angle.
                Auto_camera.TargRot = Auto_camera.CurRot = Auto_camera.singletone.Rot_wasZ = H_camera.CurCamera.Rot_Z = H_camera.CurCamera.Targ_Rot_Z = Location_Load.singletone.PlayerSpoun.rotation.eulerAngles.y - 120;

                // With FortIs the ship is stopped and put on layer 11; otherwise it leaves with
                // current speed 0.6, target speed 1 and the speed icon at 100.
                if (FortIs)
                {
                    NewControlling.singletone.Set_spd_Icon(0);
                    T_Core.MyShip.Ship_CurrentSpeed = 0f;
                    T_Core.MyShip.Ship_TargetSpeed = 0f;
                    T_Core.MyShip.gameObject.layer = 11;
                    Debug.Log("LAYER 11 for players ship SETTED!");
                }
                else
                {
                    NewControlling.singletone.Set_spd_Icon(100);
                    T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
                    T_Core.MyShip.Ship_TargetSpeed = 1f;
                }
            }
        }

        // Second pass in world terms: adding OFFSET recovers the true world position, and dividing
        // by SCALE_COORD gives map units. Example: OFFSET x 320 with the ship at x 0 gives map x
        // 1.0, and WrldToGridX(1.0) = round(3.21 / 0.0318) = round(100.9) = 101.
        MyX = WrldToGridX((T_Core.MyShip.transform.position.x + OFFSET.x) / SCALE_COORD);
        MyY = WrldToGridY((T_Core.MyShip.transform.position.z + OFFSET.z) / SCALE_COORD);
        // Tiles outside the ShowDistance2 block are destroyed immediately, so prefGO holds only
        // tiles of the current block.
        for (int x = 0; x < 140; x++)
            for (int y = 0; y < 70; y++)
            {
                if (x < MyX - ShowDistance2 || x > MyX + ShowDistance2 || y < MyY - ShowDistance2 || y > MyY + ShowDistance2)
                    if (prefGO[x, y] != null) DestroyImmediate(prefGO[x, y]);
            }

        // Cells of the block that fall outside 0..139 or 0..69 are skipped, so a ship near the map
        // edge loads a smaller block.
        for (int x = MyX - ShowDistance2; x <= MyX + ShowDistance2; x++)
        {
            if (x >= 0 && x < 140)

                for (int y = MyY - ShowDistance2; y <= MyY + ShowDistance2; y++)
                {
                    if (y >= 0 && y < 70)

                        if (Mathf.Abs(x) != ShowDistance2 || Mathf.Abs(y) != ShowDistance2)
                        {
                            // A positive prefIndex takes priority over a location key. A cell
                            // whose prefGO is already set is left untouched, so repeated calls do
                            // not duplicate tiles.
                            if (prefIndex[x, y] > 0 && prefGO[x, y] == null)
                            {
                                // The six prefabs are chosen by exact prefIndex value and placed
                                // at the stored world offset minus OFFSET, at y 0, turned
                                // prefRotate degrees about the vertical axis.
                                if (prefIndex[x, y] == 33)
                                    prefGO[x, y] = Instantiate(CONT_33, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0f, prefRotate[x, y], 0f));

                                if (prefIndex[x, y] == 44)
                                    prefGO[x, y] = Instantiate(CONT_44, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0f, prefRotate[x, y], 0f));

                                if (prefIndex[x, y] == 52)
                                    prefGO[x, y] = Instantiate(CONT_52, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0f, prefRotate[x, y], 0f));

                                if (prefIndex[x, y] == 63)
                                    prefGO[x, y] = Instantiate(CONT_63, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0f, prefRotate[x, y], 0f));

                                if (prefIndex[x, y] == 73)
                                    prefGO[x, y] = Instantiate(CONT_73, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0f, prefRotate[x, y], 0f));

                                if (prefIndex[x, y] == 95)
                                    prefGO[x, y] = Instantiate(CONT_95, new Vector3(prefOffsetX[x, y] - OFFSET.x, 0f, prefOffsetY[x, y] - OFFSET.z), Quaternion.Euler(0f, prefRotate[x, y], 0f));

                                // Destroy is deferred to the end of the frame, so child indices 3,
                                // 2, 1 and 0 stay valid across these four calls whatever their
                                // order.
                                if (!prefQ_RGHT[x, y]) Destroy(prefGO[x, y].transform.GetChild(3).gameObject);
                                if (!prefQ_DOWN[x, y]) Destroy(prefGO[x, y].transform.GetChild(2).gameObject);
                                if (!prefQ_LEFT[x, y]) Destroy(prefGO[x, y].transform.GetChild(1).gameObject);
                                if (!prefQ_UP[x, y]) Destroy(prefGO[x, y].transform.GetChild(0).gameObject);
                                if (!prefCollider[x, y]) Destroy(prefGO[x, y].GetComponent<Collider>());

                                // The prefab's own localScale is multiplied; for example,
                                // prefScale 1.5 on a scale of 2 gives 3.
                                prefGO[x, y].transform.localScale *= prefScale[x, y];
                            }
                            else if (prefLocation[x, y].Length > 1 && prefGO[x, y] == null)
                            {
                                // Location tiles are loaded at GridToWrldX(x), GridToWrldY(y),
                                // with prefRotate in the rotation slot and false in the slot that
                                // town loading fills from TownState.
                                prefGO[x, y] = Location_Load.singletone.LOAD(prefLocation[x, y], new Vector3(GridToWrldX(x), 0f, GridToWrldY(y)), prefRotate[x, y], false);
                            }
                        }
                }
        }

        // Micro events can sit in any step of any event, enabled or not. Their position comes from
        // param_flo[0] and [1] in world units, divided by SCALE_COORD to map units before the grid
        // lookup.
        foreach (NewEvent NE in Events.Singletone.NewEventsList)
        {
            for (int s = 0; s < NE.SCR.Count; s++)
            {
                if (NE.SCR[s].cmd == (int)CMD_Var.EventType.MicroEvent)
                    if (NE.SCR[s].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                    {
                        int EvX = WrldToGridX(NE.SCR[s].param_flo[0] / SCALE_COORD);
                        int EvY = WrldToGridY(NE.SCR[s].param_flo[1] / SCALE_COORD);

                        if ((EvX >= MyX - ShowDistance && EvX <= MyX + ShowDistance && EvY >= MyY - ShowDistance && EvY <= MyY + ShowDistance))
                        {
                            if (Mathf.Abs(EvY) != ShowDistance || Mathf.Abs(EvX) != ShowDistance)
                            {
                                // A micro location is loaded once at its map-space position with
                                // param_flo[2] and the extra true flag. It then gets a MicroEvent
                                // component pointing back at the event and at this step index.
                                if (NE.SCR[s].microLocation == null)
                                {
                                    string LOC_Key = NE.SCR[s].param_str[0];
                                    Vector3 WrldPos = new Vector3(NE.SCR[s].param_flo[0] / SCALE_COORD, 0, NE.SCR[s].param_flo[1] / SCALE_COORD);
                                    NE.SCR[s].microLocation = Location_Load.singletone.LOAD(LOC_Key, WrldPos, NE.SCR[s].param_flo[2], false, true);

                                    NE.SCR[s].microLocation.AddComponent<MicroEvent>();
                                    MicroEvent ME_Comp = NE.SCR[s].microLocation.GetComponent<MicroEvent>();
                                    ME_Comp.MyEvent = NE;
                                    ME_Comp.MyCMDindex = s;
                                }
                                continue;
                            }
                        }

                        // Micro events on the current map that lie outside the block are unloaded
                        // here.
                        if (NE.SCR[s].microLocation != null)                        
                            Destroy(NE.SCR[s].microLocation);                        
                    }
            }
        }


        // The empty branch skips the landing probe when the ship was just spawned at a highlighted
        // town.
        if (TownIs && MapShowed)
        {
            ;
        }
        else
        {
            // Landing probe, skipped in the tutorial. Starting at the ship, it steps 3 units along
            // the ship's visual forward direction while something lies below a point 5.5 units up,
            // or while a backward ray from 0.02 units up hits within 5 units.
            if (RepositionOfPlayer && !TUT.TUT_enabled)
            {
                // Buffer probes from above, while Buffer2 keeps the ship's own height. Both move
                // together, and Buffer2 becomes the final position.
                Vector3 Buffer = new Vector3(T_Core.MyShip.transform.position.x, 5.5f, T_Core.MyShip.transform.position.z);
                Vector3 Buffer2 = T_Core.MyShip.transform.position;
                // The ship is moved aside by 15 units on each axis during probing and is set to
                // Buffer2 afterwards.
                T_Core.MyShip.transform.position -= new Vector3(15f, 15f, 15f);
                int cunter = 0;
                do
                {
                    cunter++;
                    Vector3 fwd = Buffer;
                    Vector3 fwd2 = Buffer2;
                    fwd2.y = 0.02f;
                    // First test: a 6-unit downward ray from 5.5 units up, reaching y -0.5. If
                    // neither test hits, the spot is clear and the loop ends.
                    if (Physics.Raycast(fwd, Vector3.down, 6))
                    {
                        Buffer2 += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
                        Buffer += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
                    }
                    else
                    if (Physics.Raycast(fwd2, -T_Core.MyShip.MyNewVisualTransform.forward, 5))
                    {
                        Buffer2 += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
                        Buffer += T_Core.MyShip.MyNewVisualTransform.forward * 3f;
                    }
                    else
                    {
                        break;
                    }
                    // At most 21 steps are taken, so the ship moves at most 63 units forward even
                    // if every probe keeps hitting.
                    if (cunter > 20) break;
                }
                while (true);

                T_Core.MyShip.transform.position = Buffer2;
            }
        }
    }

    /// <summary>
    /// Advances game time by a number of hours, running hourly upkeep on crossing a whole hour and
    /// NextDay, outside tournament mode, for each 24 passed. Example: 13.9 + 0.2 = 14.1 runs the
    /// hourly block once. 23.9 + 0.2 = 24.1 runs it and shows 0:00, then the loop below turns 24.1
    /// into 0.1 and calls NextDay. A single call with a large amount still runs the hourly block
    /// only once.
    /// </summary>
    public static void DayProcAdd(float time, bool CheckEvents)
    {
        float WasTime = SavesManager.Profile.map.time;
        int wastime_int = (int)WasTime;
        WasTime += time;
        int NewTime_int = (int)WasTime;
        // Hour 24 is folded to 0 so that a crossing into a new day shows as 0:00; the comparison
        // below uses the folded value.
        if (NewTime_int == 24) NewTime_int = 0;

        // Within the same hour only the weather is refreshed, with false; everything else waits
        // for the hour to change.
        if (wastime_int == NewTime_int)
        {
            Events.SetWeather(false);
        }
        else
        {
            Events.SetWeather(true);

            PartInShopManager.Singleton.HourPass();
            NewControlling.singletone.UpdateViolinUseFiller();
            bool newHourComes = false;
            // Each positive totem buff loses one per passing hour, so buff values count down in
            // hours; buffs already at 0 are left alone.
            for (int buf = 0; buf < SavesManager.Profile.totemBuffs.Length; buf++)
            {
                if (SavesManager.Profile.totemBuffs[buf].Get() > 0)
                {
                    SavesManager.Profile.totemBuffs[buf]--;
                    newHourComes = true;
                }
            }
            // The buff panel is refreshed when some buff changed or the money booster is active.
            if (newHourComes || Purchaser.IsMoneyBoosterActive())ConfigPanel.Singleton.RefreshBufs();
            if(!MapShowed)
                SingletonMonoBehaviour<Compass>.Instance.CheckNearestPoints();

            // A defeated ship is not healed by the hourly step.
            if (!T_Core.MyShip.DEFEATED)
                T_Core.HEAL_SHIP(false);

            //healing
            if (NewTime_int <= 5)
                healToday = false;

            // The daily auto-heal roll happens on the first passing hour of 6 or later, outside a
            // fight UI and a colossus attack; when those block it, the roll is tried again on
            // later hours the same day.
            if (NewTime_int > 5 && !healToday && !NEW_UI_aditional.singletne.UI_fight.activeSelf && ColossusAttack.AttackCount == 0)
            {
                healToday = true;
                // Chance is 20 percent per healAuto level. For level 3 the roll passes when
                // Random.Range(0, 100) returns below 60, which is 60 percent.
                if ((int)SavesManager.Skills.healAuto > 0 && UnityEngine.Random.Range(0, 100) < (int)SavesManager.Skills.healAuto * 20)
                {
                    // Ranks are tried from 1 to 5, and the first rank that has a TEAM_rank_Wund
                    // item is used; the break after the conversion limits each roll to one item.
                    for (int i = 1; i <= 5; i++)
                    {
                        int CNT = 0;
                        int INdexTovar = -1;

                        if (i == 1)
                            INdexTovar = TowarListLoad.TEAM_rank_Wund1._SysIndex;
                        else if (i == 2)
                            INdexTovar = TowarListLoad.TEAM_rank_Wund2._SysIndex;
                        else if (i == 3)
                            INdexTovar = TowarListLoad.TEAM_rank_Wund3._SysIndex;
                        else if (i == 4)
                            INdexTovar = TowarListLoad.TEAM_rank_Wund4._SysIndex;
                        else if (i == 5)
                            INdexTovar = TowarListLoad.TEAM_rank_Wund5._SysIndex;

                        if (INdexTovar != -1)
                            CNT = SavesManager.Profile.GetTowarCountUNIVERSAL(INdexTovar, 0);

                        if (CNT != 0)
                        {
                            Tovar HealTovar = null;

                            bool FROM_ABORD = false;
                            bool FROM_CASE = true;
                            bool FROM_PARU = false;

                            // Chooses where the healed crew member goes. MIN_SHIP_HP takes the
                            // smaller of Efective_Parus and Efective_Case that are at least 0.01,
                            // and becomes 70 when the abordage team count is 1 to 4. Example:
                            // Parus 0.4, Case 0.7 and no abordage crew give 0.4, so the sails
                            // branch is taken. With both values below 0.01 nothing matches,
                            // FROM_CASE keeps its default true, and the case branch is taken.
                            float MIN_SHIP_HP = 1000;

                            int CountOfAbord = SavesManager.Profile.GetTowarCountTypeUNIVERSAL(AWE_global.SlotType.Team_Abordage, 0);

                            if (ConfigPanel.Efective_Parus < MIN_SHIP_HP && ConfigPanel.Efective_Parus >= 0.01f)
                                MIN_SHIP_HP = ConfigPanel.Efective_Parus;

                            if (ConfigPanel.Efective_Case < MIN_SHIP_HP && ConfigPanel.Efective_Case >= 0.01f)
                                MIN_SHIP_HP = ConfigPanel.Efective_Case;

                            if (CountOfAbord < 5 && CountOfAbord >= 1)
                                MIN_SHIP_HP = 70;


                            // The first equal value wins in the order sails, case, abordage, so
                            // equal Parus and Case values choose the sails team.
                            if (ConfigPanel.Efective_Parus == MIN_SHIP_HP)
                            {
                                FROM_PARU = true;
                                FROM_CASE = false;
                                FROM_ABORD = false;
                            }
                            else
                            if (ConfigPanel.Efective_Case == MIN_SHIP_HP)
                            {
                                FROM_PARU = false;
                                FROM_CASE = true;
                                FROM_ABORD = false;
                            }
                            else
                            if (MIN_SHIP_HP == 70)
                            {
                                FROM_PARU = false;
                                FROM_CASE = false;
                                FROM_ABORD = true;
                            }

                            if (FROM_ABORD)
                            {
                                if (i == 1)
                                    HealTovar = TowarListLoad.TEAM_rank_A1;

                                if (i == 2)
                                    HealTovar = TowarListLoad.TEAM_rank_A2;

                                if (i == 3)
                                    HealTovar = TowarListLoad.TEAM_rank_A3;

                                if (i == 4)
                                    HealTovar = TowarListLoad.TEAM_rank_A4;

                                if (i == 5)
                                    HealTovar = TowarListLoad.TEAM_rank_A5;
                            }
                            else
                            if (FROM_PARU)
                            {
                                if (i == 1)
                                    HealTovar = TowarListLoad.TEAM_rank_P1;

                                if (i == 2)
                                    HealTovar = TowarListLoad.TEAM_rank_P2;

                                if (i == 3)
                                    HealTovar = TowarListLoad.TEAM_rank_P3;

                                if (i == 4)
                                    HealTovar = TowarListLoad.TEAM_rank_P4;

                                if (i == 5)
                                    HealTovar = TowarListLoad.TEAM_rank_P5;
                            }
                            else
                            if (FROM_CASE)
                            {
                                if (i == 1)
                                    HealTovar = TowarListLoad.TEAM_rank_C1;

                                if (i == 2)
                                    HealTovar = TowarListLoad.TEAM_rank_C2;

                                if (i == 3)
                                    HealTovar = TowarListLoad.TEAM_rank_C3;

                                if (i == 4)
                                    HealTovar = TowarListLoad.TEAM_rank_C4;

                                if (i == 5)
                                    HealTovar = TowarListLoad.TEAM_rank_C5;
                            }

                            // One TEAM_rank_Wund item of that rank is replaced by one item of the
                            // chosen team rank, with a +1 notification.
                            if (HealTovar != null)
                            {
                                SavesManager.Profile.AddTovarUNIVERSAL(HealTovar._SysIndex, 1, 0, false, false);
                                SavesManager.Profile.DecTowarUNIVERSAL(INdexTovar, 1, 0);
                                H_Notify.AddNotify(ConfigPanel.GetIconTovar(HealTovar), 3, false, "+1", false, false, true, -1, false);

                                break;
                            }
                        }
                    }
                }
            }

            // Artefact power grows by 5 per hour on the map and by 10 per hour in the open world,
            // capped at __ArtefMagicMax.
            if (CheckEvents)
            {
                SavesManager.Profile.currentArtefactPower += 5;
                if (!MapShowed) SavesManager.Profile.currentArtefactPower += 5;

                if (SavesManager.Profile.currentArtefactPower > ConfigPanel.__ArtefMagicMax)
                    SavesManager.Profile.currentArtefactPower = ConfigPanel.__ArtefMagicMax;

                NewControlling.singletone.CheckArtefactEnabing();
            }

            // Fight bars and event timers are skipped in tournament mode.
            if (!H_Network.TournamentMode)
            {
                // Fight bars count down only while the map is shown. Each active bar with a
                // positive skip speed loses that speed from its skip value per hour, and at 0 or
                // below its icon button is disabled.
                if (Events.FightBAR_cnt > 0 && MapShowed)
                {
                    for (int s = 0; s < 3; s++)
                    {
                        if (Events.Singletone.FightBAR[s].activeSelf && Events.Singletone.FightBAR_skipSpeed[s] > 0)
                        {
                            Events.Singletone.FightBAR_skipValue[s] -= Events.Singletone.FightBAR_skipSpeed[s];
                            if (Events.Singletone.FightBAR_skipValue[s] <= 0)
                            {
                                Events.Singletone.FightBAR_icon[s].GetComponent<Button>().interactable = false;

                                // Setting appearTARG to -145 marks the bar as handled, so the
                                // morale penalty and the Answer_BACK reply happen once per bar
                                // even though later hours reach this point again.
                                if (Events.Singletone.FightBAR_appearTARG[s] != -145)
                                {
                                    Events.Singletone.FightBAR_appearTARG[s] = -145;

                                    // Morale drops unless the bar's first skip image still has the
                                    // skipAllay1 colour.
                                    if (Events.Singletone.FightBAR_skip1[s].color != Events.Singletone.skipAllay1)
                                        NewControlling.singletone.ChangeMorale(-1, -2, -2);

                                    if (Events.Singletone.FightBar_event[s] != null)
                                        Events.Singletone.FightBar_event[s].Answer_BACK = true;
                                }
                            }
                        }
                    }
                }

                // Wait_Days steps count hours in param_int_save: one per hour on the map and two
                // in the open world. Once the step is waiting and the count exceeds param_int[0],
                // the event is answered forward.
                foreach (NewEvent NE in Events.Singletone.NewEventsList)
                {
                    if (NE.ENABLE.Get() == 1)
                    {
                        int EXE = NE.EXE.Get();
                        if (EXE < NE.SCR.Count)
                            if (NE.SCR[EXE].cmd == (int)CMD_Var.EventType.Wait_Days)
                            {
                                NE.SCR[EXE].param_int_save++;
                                if (!MapShowed) NE.SCR[EXE].param_int_save++;

                                // This fires only while CheckEvents is set. Clearing it after the
                                // first trigger limits firing to one event per call and skips the
                                // general refresh below; other events keep counting and can fire
                                // on a later call.
                                if (NE.SCR[EXE].WAIT && NE.SCR[EXE].param_int_save.Get() > NE.SCR[EXE].param_int[0])
                                    if (CheckEvents)
                                    {
                                        NE.Answer_FORVARD = true;

                                        // Event points are re-evaluated only with no colossus
                                        // attack and no enemy in NewControlling.EnemyInAGR.
                                        if (ColossusAttack.AttackCount == 0 && NewControlling.EnemyInAGR == null)
                                            Events.Singletone.NEW_DisablingEnablingEventsPoint(NE, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && !MicroEvent.ANY_MICRO_EVENT, false, "");

                                        CheckEvents = false;
                                        Events.Singletone.Refresh_small_icons();
                                    }
                            }
                    }
                }

                // General refresh when no Wait_Days event fired in this call. Here micro events
                // block enabling only while the map is hidden.
                if (CheckEvents && ColossusAttack.AttackCount == 0)
                    Events.Singletone.NEW_DisablingEnablingEventsPoint(null, NewControlling.EnemyInAGR == null && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf && (!MicroEvent.ANY_MICRO_EVENT || MapShowed), false, "");
            }
            // The timer shows whole hours such as 14:00 and relies on Awake having set singletone.
            singletone.Timer.text = NewTime_int.ToString("0") + ":00";
        }

        // The test is strictly greater than 24, so a time of exactly 24.0 is stored as it is. Each
        // whole day subtracted calls NextDay except in tournament mode, where the time still
        // wraps.
        while (WasTime > 24)
        {
            WasTime -= 24f;
            if(!H_Network.TournamentMode)
                singletone.NextDay();
        }

        SavesManager.Profile.map.time = WasTime;
    }

    /// <summary>
    /// Converts map x to a grid column by rounding round((x + 2.21) / 0.0318), clamped to 0..139.
    /// Example: x 0 gives round(69.5) = 69, and x 2.2044 gives round(138.8) = 139. GridToWrldX is
    /// its inverse for whole columns.
    /// </summary>
    public static int WrldToGridX(float wrldX)
    {
        int res = Mathf.RoundToInt((wrldX + 2.21f) / (0.0318f));
        if (res < 0) res = 0;
        else if (res > 139) res = 139;
        return res;
    }
    /// <summary>
    /// Converts map z to a grid row with the same scheme, offset 1.07 and cell size 0.031, clamped
    /// to 0..69. Example: z 0 gives round(34.5) = 35.
    /// </summary>
    public static int WrldToGridY(float wrldY)
    {
        int res = Mathf.RoundToInt((wrldY + 1.07f) / (0.031f));
        if (res < 0) res = 0;
        else if (res > 69) res = 69;
        return res;
    }
    /// <summary>
    /// Truncating variants of WrldToGridX/Y: the quotient is cut toward zero instead of rounded, so
    /// z 0 gives row 34 here but 35 in WrldToGridY. GlobalMapSwimming uses them for its
    /// blocked-cell test.
    /// </summary>
    public static int RealWrldToGridX(float wrldX)
    {
        int res = (int)((wrldX + 2.21f) / (0.0318f));
        if (res < 0) res = 0;
        else if (res > 139) res = 139;
        return res;
    }
    public static int RealWrldToGridY(float wrldY)
    {
        int res = (int)((wrldY + 1.07f) / (0.031f));
        if (res < 0) res = 0;
        else if (res > 69) res = 69;
        return res;
    }

    /// <summary>
    /// Inverse of WrldToGridX: column 69 maps to 69 * 0.0318 - 2.21 = -0.0158. A fractional
    /// argument is accepted, so MapFindWay passes column + 0.5.
    /// </summary>
    public static float GridToWrldX(float grid)
    {
        float res = grid * 0.0318f - 2.21f;
        return res;
    }
    public static float GridToWrldY(float grid)
    {
        float res = grid * 0.031f - 1.07f;
        return res;
    }

    public static NewGlobalMap singletone;
    public static Vector2 PointToShow;

    public AudioClip MapSound;

    public Sprite[] FractionFlags;

    public Transform MySelection;
    void Awake()
    {
        singletone = this;
        // Turning the object off here keeps Update from running until OnMapShow enables it.
        singletone.gameObject.SetActive(false);

        seaIslands = new GameObject[3];

        // The subscription is paired with the removal in OnDestroy, so a destroyed map stops
        // receiving language changes.
        H_Localization.LanguageChanged += OnLanguageChanged;
    }

    private void OnLanguageChanged()
    {
        RefreshDate();
    }

    void OnDestroy()
    {
        H_Localization.LanguageChanged -= OnLanguageChanged;
    }


    /// <summary>
    /// Runs behind the black screen when the map opens. It clears the open world, switches camera
    /// and music, freezes the ship's physics, converts the ship position into map space, rescues
    /// the marker from land and restores its heading, then saves and shows any tutorial that is
    /// due.
    /// </summary>
    void OnMapShow()
    {
        Ship.ClearShips();
        NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);
        ClearOpenWorld();
        NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);

        NewControlling.SetZoom(false);

        H_camera.ChangeCamera("H_Camera_Map");
        MapShowed = true;
        if (NEW_UI_aditional.singletne != null && H_Network.InRoom) H_Network.singletone.SetChatButtonActivityMobile(true);

        // Random.Range(0, 100) returns 0..99, so track 2 plays for values 51..99 (49 percent) and
        // track 11 otherwise.
        if (UnityEngine.Random.Range(0, 100) > 50)
            H_Sound_Music.playTrack(2);
        else
            H_Sound_Music.playTrack(11);

        // The ship's collider and physics are switched off while the map is up and restored in
        // OnMapClose.
        T_Core.MyShip.GetComponent<Collider>().enabled = false;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = true;

        singletone.gameObject.SetActive(true);
        Events.SetWeather(false);
        RefreshDate();
        Explore.DestroySeaContent();
        if (T_Core.MyShip.DEFEATED)
            T_Core.HEAL_SHIP(false);

        if (MapAditionalFunc != null) MapAditionalFunc();

        // Skipped when ShowMap was called with ItsMapChanging. The conversion (world + OFFSET) /
        // SCALE_COORD undoes OnMapClose: with OFFSET (320, 0, 160) and the ship at (32, y, -16),
        // the marker goes to (1.1, y / 320, 0.45). The marker is kept as it is when it already
        // sits on the saved respawn point or the ship has x or z exactly 0.
        if (!ItsMapChanging)
        {
            if ((ShipPoint.position != new Vector3(SavesManager.Profile.respawnPosX, 0, SavesManager.Profile.respawnPosY)) && (T_Core.MyShip.transform.position.x != 0 && T_Core.MyShip.transform.position.z != 0))
                ShipPoint.position = ShipPointVirtual = (T_Core.MyShip.transform.position + OFFSET) / SCALE_COORD;
        }

        Vector3 new_pos_buf = ShipPoint.position;
        int SHIP_X = WrldToGridX(new_pos_buf.x);
        int SHIP_Y = WrldToGridY(ShipPoint.transform.position.z);

        // Land rescue, only for cells at least one away from the border: it counts the cell itself
        // and its eight neighbours that are not 0.
        if (grid[SHIP_X, SHIP_Y] != 0)
            if (SHIP_X >= 1 && SHIP_X <= 138)
                if (SHIP_Y >= 1 && SHIP_Y <= 68)
                {
                    Debug.Log("ONLANDGRID");
                    int count = 1;
                    if (grid[SHIP_X - 1, SHIP_Y - 1] != 0)
                        count++;
                    if (grid[SHIP_X - 1, SHIP_Y + 0] != 0)
                        count++;
                    if (grid[SHIP_X - 1, SHIP_Y + 1] != 0)
                        count++;

                    if (grid[SHIP_X + 1, SHIP_Y - 1] != 0)
                        count++;
                    if (grid[SHIP_X + 1, SHIP_Y + 0] != 0)
                        count++;
                    if (grid[SHIP_X + 1, SHIP_Y + 1] != 0)
                        count++;

                    if (grid[SHIP_X, SHIP_Y - 1] != 0)
                        count++;
                    if (grid[SHIP_X, SHIP_Y + 1] != 0)
                        count++;

                    // With 6 or more of those 9 cells blocked, the marker is moved toward lower
                    // rows, one row at a time, to the first cell with value 0 up to 99 rows away.
                    if (count >= 6)
                    {
                        Debug.Log("NEED RESQUE");
                        for (int x = 1; x < 100; x++)
                        {
                            if (grid[SHIP_X, SHIP_Y - x] == 0)
                            {
                                ShipPoint.position = ShipPointVirtual = new Vector3(GridToWrldX(SHIP_X), 0, GridToWrldY(SHIP_Y - x));
                                break;
                            }
                        }
                    }
                }

        // Map heading from ship heading is z = -rotation - 90. OnMapClose inverts it with y = -z -
        // 90, so a ship heading of 30 degrees becomes z -120 and returns as 30 modulo 360.
        ShipPoint.localRotation = Quaternion.Euler(0f, 0f, -T_Core.MyShip.Ship_RotationCurr360 - 90f);
        FallowShip = true;

        Events.Singletone.NEW_DisablingEnablingEventsPoint(null, false);
        Events.Singletone.Refresh_small_icons();
        Explore.DestroySeaContent();

        ConfigPanel.Singleton.AvailableQwestsCounter.gameObject.SetActive(false);
        ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);

        // The game is saved once the map state is in place.
        H_Core.GLOBAL_SAVE(true, true);
        var _tutor = SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial;

        // With TUT_shooting set and TUT_town_go unset, the town tutorial starts; with TUT_swimming
        // set and TUT_journal unset, the journal tutorial starts. Otherwise the tutorial panel
        // follows TUT_enabled.
        if (_tutor.TUT_shooting && !_tutor.TUT_town_go && MapShowed)
        {
            TUT.TUT_town_enabled = true;
            TUT.proc = 1000;
            _tutor.step = 0;
            H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
        }
        else if (_tutor.TUT_swimming && !_tutor.TUT_journal && MapShowed)
        {
            TUT.TUT_journal_enabled = true;
            TUT.proc = 1000;
            _tutor.step = 0;
            H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
        }
        else
        {
            H_InterfacePresetup.singletone.NewTutorial.SetActive(TUT.TUT_enabled);
        }

        ConfigPanel.Singleton.CurrentHelpDataMobile = HelpData;

        if (SingletonMonoBehaviour<MapController>.Instance != null)
            SingletonMonoBehaviour<MapController>.Instance.HideIslands();

        if (Purchaser.Instance)
        {
            Purchaser.Instance.TryShowMobileDlcOffer();
        }
        ShopDialogNew.TryToShowStartBundle();
    }

    /// <summary>
    /// Runs behind the black screen when the map closes. It places the open-world origin at the
    /// marker's true position, streams the world back in, resets the cameras, ship stats and
    /// physics, hides the map object and saves.
    /// </summary>
    void OnMapClose()
    {
        NewControlling.PointTarget = false;
        NewControlling.singletone.TrackHlight.enableEmission = false;
        NewControlling.singletone.TrackHlight.Clear();

        NEW_UI_aditional.singletne.UI_journBtn.GetComponent<RectTransform>().anchorMin = new Vector2(0, 0);
        NEW_UI_aditional.singletne.UI_journBtn.GetComponent<RectTransform>().anchorMax = new Vector2(0, 0);

        NEW_UI_aditional.singletne.UI_journBtn.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition = new Vector2(36.4f, 132.6f);

        H_Core.SetSlowMo(1f);

        NEW_UI_aditional.singletne.UI_InfoBar.SetActive(true);

        AccumDmgRefresh.Play_Discover_Music();

        T_Core.LAST_VALUE = SavesManager.Profile.allSlotsEqIndx[0].Get();

        H_camera.ChangeCamera("H_Camera_Main");

        // After map movement, OpenWorld(true) lets a highlighted town spawn the ship and runs the
        // landing probe. Without movement, OpenWorld(false, false) spawns at a town only when
        // FortIs is set and skips the probe.
        if (AnyMapMovement)
        {
            // The ship's yaw comes from the marker heading, inverting the conversion in OnMapShow,
            // and OpenWrldLastCrd records the unscaled position.
            OpenWrldLastCrd = ShipPoint.position * SCALE_COORD;
            T_Core.MyShip.transform.rotation = Quaternion.Euler(0, -ShipPoint.localRotation.eulerAngles.z - 90, 0);
            // Floating origin: OFFSET takes the marker position times SCALE_COORD with y 0, and
            // the ship moves to x,z 0, so the ship's true position is its world position plus
            // OFFSET. Example: marker (1.1, 0, 0.45) gives OFFSET (352, 0, 144).
            OFFSET = ShipPoint.position * SCALE_COORD;
            OFFSET.y = 0;
            T_Core.MyShip.transform.position = new Vector3(0, T_Core.MyShip.transform.position.y, 0);
            OpenWorld(true);
        }
        else
        {
            OFFSET = ShipPoint.position * SCALE_COORD;
            OFFSET.y = 0;
            T_Core.MyShip.transform.position = new Vector3(0, T_Core.MyShip.transform.position.y, 0);
            OpenWorld(false, false);
        }
        // Both flags are cleared only after OpenWorld, which needs MapShowed still set for its
        // town spawn test.
        AnyMapMovement = false;
        MapShowed = false;

        if (NEW_UI_aditional.singletne != null && H_Network.InRoom)
            H_Network.singletone.SetChatButtonActivityMobile(true);

        if (MapAditionalFunc != null) MapAditionalFunc();

        Auto_camera.singletone.transform.position = T_Core.MyShip.transform.position;
        Auto_camera.MidPointSmooth = T_Core.MyShip.transform.position;
        H_camera.CurCamera.PaningX = H_camera.CurCamera.PaningX_targ = T_Core.MyShip.transform.position.x;
        H_camera.CurCamera.PaningZ = H_camera.CurCamera.PaningZ_targ = T_Core.MyShip.transform.position.z;

        T_Core.MyShip.ClearPFX_caller();

        ConfigPanel.CalculateShipParametrs(false, true);
        ConfigPanel.Singleton.RefreshAvailableSkillPoint();

        NewControlling.singletone.SetAmunition(SavesManager.Profile.selectedAmunition_index, false);
        // Both broadsides start with 85 percent of __ReloadSpeed.
        T_Core.MyShip.AUTO_reload_left = ConfigPanel.__ReloadSpeed * 0.85f;
        T_Core.MyShip.AUTO_reload_right = ConfigPanel.__ReloadSpeed * 0.85f;
        NewControlling.WIDE = ConfigPanel.__ShootZone_Wide * 0.1f;
        NewControlling.singletone.SetPrecission();

        T_Core.MyShip.sinkin = 0;
        T_Core.MyShip.GetComponent<Collider>().enabled = true;
        T_Core.MyShip.GetComponent<Rigidbody>().isKinematic = false;

        // Deactivating the map object stops Update, and with it all map input, until the next
        // OnMapShow.
        singletone.gameObject.SetActive(false);

        NewControlling.singletone.ArtefactPower.value = (float)SavesManager.Profile.currentArtefactPower / (float)ConfigPanel.__ArtefMagicMax;

        NewControlling.singletone.CheckArtefactEnabing();
        H_Core.GLOBAL_SAVE(true, true);

        if (TUT.TUT_enabled)
            H_InterfacePresetup.singletone.NewTutorial.SetActive(true);

        ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;

        if (Purchaser.Instance)
        {
            Purchaser.Instance.TryShowMobileDlcOffer();
        }
    }

    /// <summary>
    /// Callback stored by ShowMap and run from both OnMapShow and OnMapClose.
    /// </summary>
    H_Core.H_delegate MapAditionalFunc;

    /// <summary>
    /// When set, OnMapShow keeps ShipPoint where it is instead of converting the ship position.
    /// </summary>
    private bool ItsMapChanging;
    /// <summary>
    /// Starts a switch between the map and the open world. The callback and ItsMapChanging are
    /// stored on every call, even when the state does not change. The switch runs only when Show
    /// differs from MapTargetShowed, and the heavy work happens later in OnMapShow or OnMapClose
    /// through the black screen.
    /// </summary>
    public void ShowMap(bool Show, H_Core.H_delegate MapAditionalFunc = null, bool ItsMapChanging = false)
    {
        this.MapAditionalFunc = MapAditionalFunc;

        this.ItsMapChanging = ItsMapChanging;

        if (Show != MapTargetShowed)
        {
            ColossusAttack.AttackCount = 0;
            ConfigPanel.Singleton.OffersOutput.transform.parent.gameObject.SetActive(false);
            T_Core.MyShip.Ship_RotationChange = 0;
            H_Core.DisableTimeScale();
            // MapTargetShowed flips immediately, so a second call with the same value before the
            // black screen finishes does nothing; MapShowed follows in the callback.
            MapTargetShowed = Show;

            if (Show)
            {
                NewControlling.singletone.LinkToIt(-1);
                Explore.PlayerExitFromLocation = false;

                Events.LockFightInOpenWorld = 0;
                PointOnMap.ClickedTown = false;
                // A destroyed ship counts as map movement, so the later close runs the landing
                // probe; the destroyed flag is consumed here.
                if (T_Core.MyShip.WasDestriyed)
                {
                    AnyMapMovement = true;
                    T_Core.MyShip.WasDestriyed = false;
                }
                else AnyMapMovement = false;
                AllowSpounLoot = false;
                NewControlling.singletone.ExitMouseLook();

                Advertising.singleton.LeaveTown();
                Events.InTown = false;
                Events.InTown_serv_repair = false;
                Events.InTown_serv_reconfig = false;
                Events.InTown_serv_storage = false;
                Events.InTown_serv_market = false;
                Events.InTown_serv_OFFER = 1;
                Events.InTown_SAVEINDEX = -1;
                Events.InTown_serv_tabern = false;

                if (H_Core.DLC_TOWN)
                {
                    ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
                    ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
                }

                // Team HP is restored to its maximum on entering the map.
                T_Core.MyShip.team_HP.Set(T_Core.MyShip.Max_HP_team.Get());
                H_Core.SetSlowMo(1f);
                H_Network.singletone.CheckConnection();
                H_Sound_Music.PlayClipAt(MapSound, Vector3.zero, 1, 100, 1000);
                H_Sound_Music.playTrack(-1);
                H_blackScreen.CallBlackScreen(OnMapShow);
            }
            else
            {
                H_Sound_Music.playTrack(-1);

                H_Sound_Music.PlayClipAt(MapSound, Vector3.zero, 1, 100, 1000);

                H_blackScreen.CallBlackScreen(OnMapClose);
            }
        }
    }

    /// <summary>
    /// Day roll-over, called from DayProcAdd for each 24 hours passed outside tournament mode. It
    /// adds crew pay, counts down the event block and unblock timers, advances the date and may
    /// compute deposits.
    /// </summary>
    public void NextDay()
    {
        if (!TUT.TUT_enabled)
        {
            if (Team_managment_new.cnt_summ == 0) Team_managment_new.singletone.Refresh();
            // Daily pay adds half of cnt_summ, another half when morale is below 66 and another
            // when it is below 33, using integer division. Example: cnt_summ 101 adds 50, 100 or
            // 150 for morale 70, 50 or 20. A cnt_summ of 0 triggers Refresh first.
            SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;

            if (NewControlling.singletone.Morale.value < 66)
                SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;

            if (NewControlling.singletone.Morale.value < 33)
                SavesManager.Profile.teamPay += Team_managment_new.cnt_summ / 2;
        }
        NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();

        foreach (NewEvent NE in Events.Singletone.NewEventsList)
        {
            // DaysTo_Block counts down from a positive value. Reaching 0 sets ENABLE to 2 for
            // legend events, or sets it to 0 and hides every step visual for the others.
            if (NE.DaysTo_Block.Get() > 0)
            {
                NE.DaysTo_Block--;
                if (NE.DaysTo_Block.Get() == 0)
                {
                    if (NE.IS_LEGEND) NE.ENABLE.Set(2);
                    else
                    {
                        NE.ENABLE.Set(0);
                        for (int i = 0; i < NE.SCR.Count; i++)
                            if (NE.SCR[i].visualComponent != null)
                                NE.SCR[i].visualComponent.SetActive(false);
                    }
                }
            }

            // Unblocking is handled after blocking, so an event whose two counters reach 0 on the
            // same day ends with ENABLE 1.
            if (NE.DaysTo_Unblock.Get() > 0)
            {
                NE.DaysTo_Unblock--;
                if (NE.DaysTo_Unblock.Get() == 0)
                {
                    NE.ENABLE.Set(1);
                }
            }
        }

        int newTime = SavesManager.Profile.map.IncreaseDate();
        // Deposits are computed when the new date value is 1, 8, 16 or 23.
        if (newTime == 1 || newTime == 8 || newTime == 16 || newTime == 23) SavesManager.Profile.CalculateDeposit();
        RefreshDate();
    }

    public void RefreshDate()
    {
        DateOutput.text = SavesManager.Profile.map.GetDate();
    }

    /// <summary>
    /// Empties the route and hides its markers. MyWay, lastPointWrite, SwimTo and GainEnding are
    /// reset and the target marker's renderer is turned off, while Drag_free is left as it is.
    /// </summary>
    public static void ClearMapTrack()
    {
        // Every WayPoints sprite is hidden, whether or not the route used it.
        for (int i = 0; i < singletone.WayPoints.Length; i++)
        {
            singletone.WayPoints[i].gameObject.SetActive(false);
        }

        MyWay.Clear();
        lastPointWrite = 0;
        SwimTo = 0;
        GainEnding = false;

        singletone.MySelection.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// Cursor hint for pointer input; it does nothing in tournament mode.
    /// </summary>
    public void HintOnMap()
    {
        if (!H_Network.TournamentMode)
            ShowUnderCursorInfo(new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z));
    }

    /// <summary>
    /// Gamepad variant using the Drag_targ cursor; it runs only in tournament mode.
    /// </summary>
    public void HintOnMapGamepad()
    {
        if (H_Network.TournamentMode)
            ShowUnderCursorInfo(new Vector2(Drag_targ.x, Drag_targ.y));
    }

    /// <summary>
    /// Last point a hint was built for. GetCurrentPos rebuilds the hint only when the cursor has
    /// moved more than sqrt(0.02), about 0.14 map units, from it.
    /// </summary>
    Vector3 LastCursorVec3 = new Vector3(0, 100, 0);

    /// <summary>
    /// Builds the tooltip of quest names near a map point. It collects, without duplicates, the
    /// names of enabled, shown events whose current step, or a following micro-event step, has a
    /// marker near the point. It then adds other events whose pending steps point at such an event,
    /// lets a few island events replace the text, and shortens the list to at most three lines.
    /// </summary>
    void ShowUnderCursorInfo(Vector2 cursorPos)
    {
        // The clamp keeps the point on the grid: x 2.2044 still maps to column 139 and -2.2044 to
        // column 0.
        cursorPos.x = Mathf.Clamp(cursorPos.x, -2.2044f, 2.2044f);
        cursorPos.y = Mathf.Clamp(cursorPos.y, -1.066f, 1.066f);

        Vector3 CursorVec3 = new Vector3(cursorPos.x, 0, cursorPos.y);
        LastCursorVec3 = CursorVec3;

        QwestListText.text = "";
        // The list sits 0.12 up and 0.08 forward of the point, and its shadow 0.18 forward.
        QwestList.position = CursorVec3 + new Vector3(0, 0.12f, 0.08f);
        QwestListShadow.position = CursorVec3 + new Vector3(0, 0, 0.18f);
        Vector3 EVCA = new Vector3();

        // Near means a squared distance below 0.02 * 0.7 = 0.014, which is a radius of about 0.118
        // map units, or roughly 3.7 grid columns.
        foreach (NewEvent NE in Events.Singletone.NewEventsList)
        {
            // Events with ID Frac_5_A2 are left out of the name search but still reach the island
            // check below.
            if (NE.ENABLE.Get() == 1 && NE.ShowOnMap)
                if (NE.ID != "Frac_5_A2")
                {
                    // When the step after the current one is a micro event, that step's marker is
                    // tested instead, and the reverse search below is skipped for this event.
                    bool nextIsVirtualCluster = NE.EXE.Get() + 1 < NE.SCR.Count - 1 && NE.SCR[NE.EXE.Get() + 1].cmd == (int)CMD_Var.EventType.MicroEvent;
                    bool needToReplace = NE.IS_LEGEND && nextIsVirtualCluster;

                    string textBuf = "";

                    // An event whose EXE has already run past its last step is skipped.
                    if (NE.SCR.Count - 1 < NE.EXE.Get()) continue;

                    CMD VtrBuf = NE.SCR[NE.EXE.Get()];

                    bool CheckIsEvent_param_bool_array = false;

                    if (nextIsVirtualCluster)
                        VtrBuf = NE.SCR[NE.EXE.Get() + 1];

                    // Only steps marked IF or WAIT can produce a name; the checks below differ by
                    // step type in where the marker comes from.
                    if (VtrBuf.IF || VtrBuf.WAIT)
                    {
                        if (VtrBuf.cmd == (int)CMD_Var.EventType.Destination)
                        {
                            // Destination tests the first-step visual of the target event in
                            // param_event[0], only while that visual is active.
                            if (VtrBuf.param_event[0].SCR[0].visualComponent.activeSelf)
                                if ((VtrBuf.param_event[0].SCR[0].visualComponent.transform.position - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                                    textBuf = H_Localization.GetTextLang(NE.NAME);
                        }
                        else if (VtrBuf.cmd == (int)CMD_Var.EventType.EventPoint)
                        {
                            if (VtrBuf.visualComponent != null)
                                if (VtrBuf.visualComponent.activeSelf)
                                    if ((VtrBuf.visualComponent.transform.position - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                                        textBuf = H_Localization.GetTextLang(NE.NAME);

                        }
                        else if (VtrBuf.cmd == (int)CMD_Var.EventType.MicroEvent)
                        {
                            if (VtrBuf.visualComponent.activeSelf)
                                if ((VtrBuf.visualComponent.transform.position - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                                    textBuf = H_Localization.GetTextLang(NE.NAME);
                        }
                        else if (VtrBuf.cmd == (int)CMD_Var.EventType.Wait_Target)
                        {
                            // Wait_Target tests every target event whose matching param_bool entry
                            // is false.
                            for (int i = 0; i < VtrBuf.param_event.Count; i++)
                            {
                                if (VtrBuf.param_event[i].SCR[0].visualComponent.activeSelf && !VtrBuf.param_bool[i])
                                {
                                    if ((VtrBuf.param_event[i].SCR[0].visualComponent.transform.position - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                                        CheckIsEvent_param_bool_array = true;
                                }
                            }
                            if (CheckIsEvent_param_bool_array)
                                textBuf = H_Localization.GetTextLang(NE.NAME);
                        }
                        else if (VtrBuf.cmd == (int)CMD_Var.EventType.Find_X)
                        {
                            if (VtrBuf.visualComponent != null)
                                if (VtrBuf.visualComponent.activeSelf)
                                {
                                    bool FindPOINT = false;
                                    // Find_X areas are circles in param_vec3, with x and y as the
                                    // centre and z as the radius in map units. Example: circle
                                    // (0.5, 0.2, 0.1) matches a point at (0.55, 0.2), which is
                                    // 0.05 away.
                                    for (int i = 0; i < VtrBuf.param_vec3.Count; i++)
                                    {
                                        Vector2 toCirclePos = new Vector2(VtrBuf.param_vec3[i].x, VtrBuf.param_vec3[i].y);
                                        float wasDist = H_math.FindDistance2D(new Vector2(CursorVec3.x, CursorVec3.z), toCirclePos);

                                        if (wasDist <= VtrBuf.param_vec3[i].z)
                                        {
                                            FindPOINT = true;
                                            break;
                                        }
                                    }

                                    if (FindPOINT)
                                        textBuf = H_Localization.GetTextLang(NE.NAME);
                                }
                        }
                        else if (VtrBuf.cmd == (int)CMD_Var.EventType.Destination_Multy)
                        {
                            if (VtrBuf.visualComponent != null)
                                if (VtrBuf.visualComponent.activeSelf)
                                    if ((VtrBuf.visualComponent.transform.position - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                                        textBuf = H_Localization.GetTextLang(NE.NAME);

                        }

                        // Wait_Target_Variable checks every active target marker, but only while
                        // its first param_bool is false or the list is empty.
                        if(VtrBuf.cmd == (int)CMD_Var.EventType.Wait_Target_Variable)
                        {
                            for (int i = 0; i < VtrBuf.param_event.Count; i++)
                            {
                                if (VtrBuf.param_event[i].SCR[0].visualComponent.activeSelf)
                                {
                                    if((VtrBuf.param_bool.Count > 0 && VtrBuf.param_bool[0] == false || VtrBuf.param_bool.Count == 0))
                                        if ((VtrBuf.param_event[i].SCR[0].visualComponent.transform.position - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                                            CheckIsEvent_param_bool_array = true;
                                }
                            }
                            if (CheckIsEvent_param_bool_array)
                                textBuf = H_Localization.GetTextLang(NE.NAME);
                        }

                        // A name is appended only when the text does not already contain it, which
                        // also drops a name that is part of a longer name already listed.
                        if (!string.IsNullOrEmpty(textBuf) && !QwestListText.text.Contains(textBuf))
                            QwestListText.text += textBuf + '\n';
                    }

                    // Reverse search: names events NE2 whose pending steps refer to NE while NE's
                    // marker is near the point, or whose Find_X area lies under the point.
                    if (!needToReplace && !nextIsVirtualCluster)
                    {
                        foreach (NewEvent NE2 in Events.Singletone.NewEventsList)
                        {
                            if (NE2.ENABLE.Get() == 1 && NE2.ShowOnMap)
                            {
                                textBuf = "";
                                int NE2_EXE = NE2.EXE.Get();
                                // Steps are read from NE2's current step onward. A later step
                                // marked WAIT or DO ends the scan, so only the current step and
                                // the steps after it, up to the next such step, count.
                                for (int NE2EXE = NE2_EXE; NE2EXE < NE2.SCR.Count; NE2EXE++)
                                {
                                    VtrBuf = NE2.SCR[NE2EXE];
                                    CheckIsEvent_param_bool_array = false;

                                    int NE2CMD = NE2.SCR[NE2EXE].cmd;

                                    if (NE2EXE > NE2_EXE)
                                    {
                                        if (NE2.SCR[NE2EXE].WAIT || NE2.SCR[NE2EXE].DO)
                                            break;
                                    }

                                    switch (NE2CMD)
                                    {
                                        case (int)CMD_Var.EventType.Destination:
                                            if (NE2.SCR[NE2EXE].param_event[0] == NE)
                                            {
                                                for (int i = 0; i < VtrBuf.param_event.Count; i++)
                                                {
                                                    if (VtrBuf.param_event[i].SCR[0].visualComponent.activeSelf)
                                                        if ((VtrBuf.param_event[i].SCR[0].visualComponent.transform.position - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                                                            CheckIsEvent_param_bool_array = true;
                                                }
                                                if (CheckIsEvent_param_bool_array)
                                                {
                                                    // A later step counts only when the step before it
                                                    // has PassThisIF set.
                                                    if (NE2EXE == NE2_EXE || NE2EXE > NE2_EXE && NE2.SCR[NE2EXE - 1].PassThisIF)
                                                        textBuf = H_Localization.GetTextLang(NE2.NAME);
                                                }
                                            }
                                            break;
                                        case (int)CMD_Var.EventType.Wait_Target:
                                            if (NE2EXE == NE2_EXE || NE2EXE > NE2_EXE && NE2.SCR[NE2EXE - 1].PassThisIF)
                                            {
                                                for (int i = 0; i < VtrBuf.param_event.Count; i++)
                                                {
                                                    if (VtrBuf.param_event[i].SCR[0].visualComponent.activeSelf && !VtrBuf.param_bool[i])
                                                    {
                                                        if ((VtrBuf.param_event[i].SCR[0].visualComponent.transform.position - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                                                            CheckIsEvent_param_bool_array = true;
                                                    }
                                                }
                                                if (CheckIsEvent_param_bool_array)
                                                {
                                                    // NE2's name is used only if one of its targets with
                                                    // a false param_bool is NE itself.
                                                    for (int i = 0; i < NE2.SCR[NE2EXE].param_event.Count; i++)
                                                        if (NE2.SCR[NE2EXE].param_event[i] == NE && !NE2.SCR[NE2EXE].param_bool[i])
                                                        {
                                                            textBuf = H_Localization.GetTextLang(NE2.NAME);
                                                        }
                                                }
                                            }
                                            break;
                                        case (int)CMD_Var.EventType.Find_X:
                                            bool FindPOINT = false;
                                            for (int i = 0; i < VtrBuf.param_vec3.Count; i++)
                                            {
                                                Vector2 toCirclePos = new Vector2(VtrBuf.param_vec3[i].x, VtrBuf.param_vec3[i].y);

                                                float wasDist = H_math.FindDistance2D(new Vector2(CursorVec3.x, CursorVec3.z), toCirclePos);

                                                if (wasDist <= VtrBuf.param_vec3[i].z)
                                                {
                                                    FindPOINT = true;
                                                    break;
                                                }
                                            }

                                            if (FindPOINT && VtrBuf.visualComponent != null && VtrBuf.visualComponent.activeSelf)
                                            {
                                                textBuf = H_Localization.GetTextLang(NE2.NAME);
                                            }
                                            break;
                                    }
                                }
                                // Each NE2 adds at most one name per NE, taken from the last
                                // matching step.
                                if (!string.IsNullOrEmpty(textBuf) && !QwestListText.text.Contains(textBuf))
                                    QwestListText.text += textBuf + '\n';
                            }
                        }
                    }
                }

            // Island events: near their stored position (param_flo[0] and [1] divided by
            // SCALE_COORD), they replace the whole text with the name of the LegPrinc event when
            // it is enabled and its debug_EXE step matches one of the listed combinations. The
            // search ends at the first LegPrinc event found.
            if (NE.ID == "IslOskolok" || NE.ID == "IslLost" || NE.ID == "Land_Title_1" || NE.ID == "IslForgotten")
            {
                if (NE.SCR[0].param_int[0] == SavesManager.Profile.map.currentMapNumber)
                {

                    EVCA.x = NE.SCR[0].param_flo[0] / NewGlobalMap.SCALE_COORD;
                    EVCA.z = NE.SCR[0].param_flo[1] / NewGlobalMap.SCALE_COORD;

                    float FindDist = (EVCA - CursorVec3).sqrMagnitude;
                    if ((EVCA - CursorVec3).sqrMagnitude < 0.02f * 0.7f)
                    {
                        foreach (NewEvent NE3 in Events.Singletone.NewEventsList)
                        {
                            if (NE3.ID == "LegPrinc" && NE3.ENABLE.Get() == 1)
                            {
                                if ((NE.ID == "IslOskolok" && NE3.debug_EXE == 18 && NE3.SCR[NE3.debug_EXE].param_int[0] == 20 && NE3.SCR[NE3.debug_EXE].cmd == 44 && NE3.SCR[NE3.debug_EXE].WAIT) || ((NE.ID == "IslLost" || NE.ID == "Land_Title_1") && (NE3.debug_EXE == 21 && NE3.SCR[NE3.debug_EXE].param_int[0] == 58 && NE3.SCR[NE3.debug_EXE].cmd == 44 && NE3.SCR[NE3.debug_EXE].WAIT)) || (NE.ID == "IslOskolok" && NE3.debug_EXE == 24 && NE3.SCR[NE3.debug_EXE].param_int[0] == 20 && NE3.SCR[NE3.debug_EXE].cmd == 44 && NE3.SCR[NE3.debug_EXE].WAIT) || (NE.ID == "IslForgotten" && NE3.debug_EXE == 55 && NE3.SCR[NE3.debug_EXE].param_int[0] == 29 && NE3.SCR[NE3.debug_EXE].cmd == 44 && NE3.SCR[NE3.debug_EXE].WAIT))
                                {
                                    QwestListText.text = H_Localization.GetTextLang(NE3.NAME);
                                    break;
                                }
                                break;
                            }
                        }


                    }
                }
            }
        }

        if (!string.IsNullOrEmpty(QwestListText.text))
        {
            // Each line ends in a newline, so the match count is the number of names. With more
            // than three names, the first two are kept and +N... is added with N = count - 2; five
            // names give two lines and +3...
            var mc = System.Text.RegularExpressions.Regex.Matches(QwestListText.text, @".*\n");
            if (mc.Count > 3)
            {
                QwestListText.text = string.Empty;
                for (int i = 0; i < 2; i++)
                {
                    QwestListText.text += mc[i].Value;
                }
                QwestListText.text += "+" + (mc.Count - 3 + 1) + "...";
            }
            // The trailing newline is removed, and the list object is switched off and on so its
            // enable callbacks run again even when it was already visible.
            QwestListText.text = QwestListText.text.TrimEnd('\n');
            QwestList.gameObject.SetActive(false);
            QwestList.gameObject.SetActive(true);
            QwestListShadow.gameObject.SetActive(true);

        }
        else
        {
            QwestList.gameObject.SetActive(false);
            QwestListShadow.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Conversion constants for GridToWorld, using the same offset and cell sizes as GridToWrldX/Y.
    /// </summary>
    public static Vector3 GLOBAL_OFFSET = new Vector3(2.21f, 0f, 1.07f);

    public static Vector3 GLOBAL_SCALE_DOWN = new Vector3(0.0318f, 1f, 0.031f);

    /// <summary>
    /// Reciprocals of GLOBAL_SCALE_DOWN: 1 / 0.0318 = 31.4465 and 1 / 0.031 = 32.258.
    /// </summary>
    public static Vector3 GLOBAL_SCALE_UP = new Vector3(31.446539f, 1f, 32.258064f);

    /// <summary>
    /// Built anew on each read from the direct children that carry a PointOnMap; GlobalMapSwimming
    /// reads it when a route ends.
    /// </summary>
    public List<PointOnMap> PointsOnMap
    {
        get
        {
            List<PointOnMap> points = new List<PointOnMap>();
            for (int i = 0; i < transform.childCount; ++i)
            {
                var point = transform.GetChild(i).GetComponent<PointOnMap>();
                if (point)
                {
                    points.Add(point);
                }
            }
            return points;
        }
    }

    /// <summary>
    /// Asks the navigation mesh for a route between two grid cells and turns it into map-space
    /// points about one cell apart. Both ends are shifted by half a cell, so the query runs between
    /// cell centres. With no path found, or a path of two points, a straight line is used; a
    /// one-point path gives an empty list.
    /// </summary>
    public List<Vector3> FindPath(float startX, float startY, int targetX, int targetY)
    {
        Vector3 scaleGridAsUnitySize = new Vector3(0.5f, 0f, 0.5f);
        Vector3 lastSquare = new Vector3(startX, 0, startY) + scaleGridAsUnitySize;
        Vector3 target = new Vector3(targetX, 0, targetY) + scaleGridAsUnitySize;
        float sub = 90;
        LctPath path = mesh.GetPath(0, lastSquare.x, lastSquare.z, target.x, target.z, 0.49f, sub, false);
        List<Vector3> res = new List<Vector3>();
        if (path.Length == 0)
        {
            InterpolatePath(ref res, lastSquare, target);
            return res;
        }
        if (path.Length == 2)
        {
            InterpolatePath(ref res, lastSquare, path[1]);
            return res;
        }
        // Consecutive pairs are interpolated, and each pair adds its own end but not its start, so
        // the first path point itself is left out.
        for (int i = 0; i < path.Length - 1; i++)
        {
            InterpolatePath(ref res, path[i], path[i + 1]);
        }
        return res;
    }

    /// <summary>
    /// Adds points from start to end in equal steps close to one grid cell, leaving out start and
    /// finishing with end. Example: (10.5, 0, 5.5) to (14.5, 0, 8.5) has length 5 and count 5,
    /// giving points 1, 2, 3 and 4 cells along plus the end. A length of 2.5 gives count 2 with
    /// steps of 1.25; a length under 1 gives count 0 and only the end point.
    /// </summary>
    void InterpolatePath(ref List<Vector3> res, Vector3 start, Vector3 end)
    {
        float distance = 1;
        Vector3 dir = end - start;
        float mag = dir.magnitude;
        dir.Normalize();
        int count = (int)(mag / distance);
        distance = mag / count;
        if (count == 0)
        {
            res.Add(GridToWorld(end));
            return;
        }
        for (int i = 1; i < count; i++)
        {
            res.Add(GridToWorld(start + dir * (distance * i)));
        }
        res.Add(GridToWorld(end));
    }

    /// <summary>
    /// Grid to map space: x * 0.0318 - 2.21 and z * 0.031 - 1.07, with y kept. Example: cell centre
    /// (10.5, 0, 5.5) gives (-1.8761, 0, -0.8995).
    /// </summary>
    private Vector3 GridToWorld(Vector3 point)
    {
        point = Vector3.Scale(point, GLOBAL_SCALE_DOWN) + GLOBAL_OFFSET * -1;
        return point;
    }

    /// <summary>
    /// Route start cell for a map point. Coordinates are rounded like WrldToGridX/Y but not
    /// clamped. When x falls outside 0..139 it is put on that edge column, and the row moves
    /// outward, trying up before down, to the nearest open cell strictly between rows 0 and 69; y
    /// outside 0..69 is handled the same way along the edge row. Example: x 2.3 rounds to 142 and
    /// becomes column 139. Inside the grid the cell is returned unchanged.
    /// </summary>
    private Tuple<int, int> FindOutBorderPoint(float x, float y)
    {
        int ax = Mathf.RoundToInt((x + 2.21f) / (0.0318f));
        int ay = Mathf.RoundToInt((y + 1.07f) / (0.031f));
        if (ax > 139 || ax < 0)
        {
            ax = ax < 0 ? 0 : 139;
            for (int i = 0; ay + i < 69 || ay - i > 0; i++)
            {
                if (ay + i < 69 && ay + i > 0 && grid[ax, ay + i] == 0)
                {
                    ay = ay + i;
                    break;
                }
                else if (ay - i > 0 && ay - i < 69 && grid[ax, ay - i] == 0)
                {
                    ay = ay - i;
                    break;
                }
            }
        }
        else if (ay > 69 || ay < 0)
        {
            ay = ay < 0 ? 0 : 69;
            for (int i = 0; ax + i < 139 || ax - i > 0; i++)
            {
                if (ax + i < 139 && ax + i < 139 && grid[ax + i, ay] == 0)
                {
                    ax = ax + i;
                    break;
                }
                else if (ax - i > 0 && grid[ax - i, ay] == 0)
                {
                    ax = ax - i;
                    break;
                }
            }
        }
        return new Tuple<int, int>(ax, ay);
    }

    /// <summary>
    /// Поиск ближайшего OCEAN-квадрата
    /// </summary>
    /// <param name="x">грид х</param>
    /// <param name="y">грид у</param>
    private void FindClosetGroundPoint(ref int x, ref int y)
    {
        // Only cells marked 1 or 2 are moved; other values return unchanged. delta grows from 1,
        // and the eight cells delta away along the axes and diagonals are checked for value 0. The
        // first ring with a hit ends the search, choosing the hit closest to the ship's cell from
        // Drag_curr, with ties keeping the earlier candidate. Example: cell (50, 30) with open
        // cells (52, 30) and (50, 32) at delta 2 and the ship at (60, 30) picks (52, 30), squared
        // distance 64 against 104.
        if (grid[x, y] == 1 || grid[x, y] == 2)
        {
            bool found = false;
            int delta = 1;
            Vector2 mapPoint = new Vector2(WrldToGridX(Drag_curr.x), WrldToGridY(Drag_curr.y));
            List<Vector2> founds = new List<Vector2>();
            while (!found)
            {
                if (x - delta >= 0 && grid[x - delta, y] == 0)
                {
                    founds.Add(new Vector2(x - delta, y));
                }
                if (x - delta >= 0 && y - delta >= 0 && grid[x - delta, y - delta] == 0)
                {
                    founds.Add(new Vector2(x - delta, y - delta));
                }
                if (x + delta < 140 && grid[x + delta, y] == 0)
                {
                    founds.Add(new Vector2(x + delta, y));
                }
                if (x + delta < 140 && y + delta < 70 && grid[x + delta, y + delta] == 0)
                {
                    founds.Add(new Vector2(x + delta, y + delta));
                }
                if (y - delta >= 0 && grid[x, y - delta] == 0)
                {
                    founds.Add(new Vector2(x, y - delta));
                }
                if (y + delta < 70 && grid[x, y + delta] == 0)
                {
                    founds.Add(new Vector2(x, y + delta));
                }
                if (x + delta < 140 && y - delta >= 0 && grid[x + delta, y - delta] == 0)
                {
                    founds.Add(new Vector2(x + delta, y - delta));
                }
                if (x - delta >= 0 && y + delta < 70 && grid[x - delta, y + delta] == 0)
                {
                    founds.Add(new Vector2(x - delta, y + delta));
                }
                if (founds.Count > 0)
                {
                    float dist = 9999999f;
                    foreach (Vector2 candidate in founds)
                    {
                        var lDist = (candidate - mapPoint).sqrMagnitude;
                        if (lDist < dist)
                        {
                            dist = lDist;
                            x = (int)candidate.x;
                            y = (int)candidate.y;
                        }
                    }
                    found = true;
                }
                else
                {
                    delta++;
                }
            }
        }
    }

    /// <summary>
    /// Runs only while the map object is active: the tutorial map blockers first, then all map
    /// movement.
    /// </summary>
    private void Update()
    {
        BlockTutorMovement();
        ShipMapMovment();
    }

    /// <summary>
    /// Stores the marker's map-space x and z, its y rotation and the current map number; OnMapShow
    /// compares the marker against this x and z.
    /// </summary>
    public void SaveRespawnParameters()
    {
        var prof = SavesManager.Profile;
        prof.respawnPosX = ShipPoint.position.x;
        prof.respawnPosY = ShipPoint.position.z;
        prof.respawnRotation = ShipPoint.rotation.eulerAngles.y;
        prof.respawnMap = prof.map.currentMapNumber;
    }

    /// <summary>
    /// Calls the TUT map blocker for the tutorial stage given by the flags, every frame while the
    /// map is shown.
    /// </summary>
    private void BlockTutorMovement()
    {
        var _tutor = SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial;

        if (MapShowed && _tutor.TUT_journal && !_tutor.TUT_market)
        {
            TUT.singletone.MarketMapBlockerAmelia();
        }

        if (MapShowed && _tutor.TUT_town_go && !_tutor.TUT_swimming)
        {
            TUT.singletone.MarketMapBlockerJanet();
        }
    }

    /// <summary>
    /// Per-frame map handling in this order: camera input, then, when input is allowed, press
    /// handling, gamepad cursor, release hint, route request, route writing and swimming, and last
    /// the follow camera. A route requested in a frame has its first point copied by MapCreatePath
    /// before GlobalMapSwimming runs in that same frame.
    /// </summary>
    private void ShipMapMovment()
    {
        GlobalMapCameraSet();
        if (!TUT.Lock_MapMovement && CanGetTouchOnMap())
        {
            if (H_input.Down[0])
            {
                GetCurrentPos();
                GetPointInSea();
            }

            GamePadMapControl();
            if (H_input.Up[0])
            {
                HintOnMap();
                ShowedQwestListNow = false;
            }
            MapFindWay();
            // While GainEnding is set, no route points are written.
            if (!GainEnding)
                MapCreatePath();
            GlobalMapSwimming();
        }

        CameraFallowShip();
        CheatMovement();
        DrawMapEdges();
    }

    float ZoomAwait;

    bool wasCameraZoom;
    float wasZoom_targ;
    float MoveCameraTime = 0;

    /// <summary>
    /// Pointer handling for the map camera. A press not on the GUI stops following the ship.
    /// Pressing the primary pointer turns on panning unless the tutorial locks the camera, and
    /// holding it does so only while no route is being written; wasCameraZoom records whether the
    /// zoom changed since the press.
    /// </summary>
    void GlobalMapCameraSet()
    {
        if (H_input.Down[0] || H_input.Down[1])
        {
            if (!H_input.OnGui)
            {
                FallowShip = false;
            }
        }

        if (ZoomAwait > 0)
            ZoomAwait -= Time.deltaTime;

        if (H_input.Down[0])
        {
            wasCameraZoom = false;
            ZoomAwait = 0.2f;
            wasZoom_targ = H_camera.CurCamera.Zoom;
            if(!TUT.Lock_CameraOnMap)
                H_camera.CurCamera.Pan_By_LMB_or_Finger = true;
            H_camera.CurCamera.Pan_2D = false;
        }

        if (H_input.Downed[0])
        {
            if (!wasCameraZoom)
                if (wasZoom_targ != H_camera.CurCamera.Zoom)
                {
                    wasCameraZoom = true;
                }
            MoveCameraTime += Time.deltaTime;
            if (!isShipSelected)
            {
                if (!TUT.Lock_CameraOnMap)
                {
                    H_camera.CurCamera.Pan_By_LMB_or_Finger = true;
                    Debug.Log("!!! tempest move camera");
                }
                H_camera.CurCamera.Pan_2D = false;
            }
        }
    }

    bool ShowedQwestListNow = false;

    /// <summary>
    /// Press handler: clamps the pointer's plane hit to the map, rebuilds the hint if it is hidden
    /// or the point moved, and stores the point in Drag_targ as the route target.
    /// </summary>
    void GetCurrentPos()
    {
        Vector2 mousePos = new Vector2(H_input.PlaneIntersect[0].x, H_input.PlaneIntersect[0].z);
        mousePos.x = Mathf.Clamp(mousePos.x, -2.2044f, 2.2044f);
        mousePos.y = Mathf.Clamp(mousePos.y, -1.066f, 1.066f);
        Vector3 CursorVec3 = new Vector3(mousePos.x, 0, mousePos.y);

        // ShowedQwestListNow records that a hint was visible at the press.
        if (!QwestList.gameObject.activeSelf || (LastCursorVec3 - CursorVec3).sqrMagnitude > 0.02f)
        {
            HintOnMap();
            if (QwestList.gameObject.activeSelf) ShowedQwestListNow = true;
        }

        Drag_targ = mousePos;
    }

    /// <summary>
    /// Sets Drag_curr to the ship's unsmoothed map position, which MapFindWay later uses as the
    /// route start. When that position's cell is marked 1 or 2, the loop below checks cells offset
    /// from it by r in eight directions and moves ShipPointVirtual onto the first with value 0,
    /// while index errors are swallowed by the empty catch.
    /// </summary>
    void GetPointInSea()
    {
        Drag_curr = new Vector2(ShipPointVirtual.x, ShipPointVirtual.z);

        int blockX = WrldToGridX(Drag_curr.x);
        int blockY = WrldToGridY(Drag_curr.y);
        if (grid[blockX, blockY] == 1 || grid[blockX, blockY] == 2)
        {
            int scalerX = 0;
            int scalerY = 0;
            for (int r = 0; r < 1; r++)
                for (int i = 0; i < 8; i++)
                {
                    switch (i)
                    {
                        case 0:
                            scalerX = blockX;
                            scalerY = blockY - r;
                            break;
                        case 1:
                            scalerX = blockX + r;
                            scalerY = blockY - r;
                            break;
                        case 2:
                            scalerX = blockX + r;
                            scalerY = blockY;
                            break;
                        case 3:
                            scalerX = blockX + r;
                            scalerY = blockY + r;
                            break;
                        case 4:
                            scalerX = blockX;
                            scalerY = blockY + r;
                            break;
                        case 5:
                            scalerX = blockX - r;
                            scalerY = blockY + r;
                            break;
                        case 6:
                            scalerX = blockX - r;
                            scalerY = blockY;
                            break;
                        case 7:
                            scalerX = blockX - r;
                            scalerY = blockY - r;
                            break;
                        default:
                            continue;
                    }

                    try
                    {
                        if (grid[scalerX, scalerY] == 0)
                        {
                            ShipPointVirtual = new Vector3(GridToWrldX(scalerX), ShipPointVirtual.y, GridToWrldY(scalerY));
                            break;
                        }
                    }
                    catch
                    {
                    }
                }
        }
    }

    /// <summary>
    /// Stick value from the previous frame, used to detect the frames when the gamepad direction
    /// buttons go down and come up.
    /// </summary>
    float WasLStickSumm = 0f;

    /// <summary>
    /// Gamepad cursor: any of the four direction buttons mapped at gamepadMap[16] to [19] counts as
    /// held. On the first held frame the route is cleared and the cursor starts at the marker.
    /// While held, the cursor moves 0.25 map units per second on each held axis, clamped to the
    /// map, and on release the hint is shown and dragging stops.
    /// </summary>
    void GamePadMapControl()
    {
        float LStickSumm = 0;
        if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]] ||
            H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]] ||
            H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[18]] ||
            H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[19]])
        {
            LStickSumm = 0.5f;
        }

        if (LStickSumm > 0 && WasLStickSumm == 0)
        {
            ClearMapTrack();

            DraggingFlag = true;
            Drag_curr = new Vector2(ShipPointVirtual.x, ShipPointVirtual.z);
            Drag_targ = Drag_curr;
            Drag_targ.x = Mathf.Clamp(Drag_targ.x, -2.2044f, 2.2044f);
            Drag_targ.y = Mathf.Clamp(Drag_targ.y, -1.066f, 1.066f);
            MySelection.position = new Vector3(Drag_targ.x, 0f, Drag_targ.y);
            MySelection.GetComponent<Renderer>().enabled = true;


            ShowedQwestListNow = false;
        }

        if (!ShowedQwestListNow && LStickSumm > 0 && WasLStickSumm > 0 && DraggingFlag)
        {
            // Directions: 18 moves left, 19 right, 16 up in z and 17 down; opposite buttons held
            // together cancel out.
            if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[18]])
                Drag_targ.x -= 0.25f * Time.deltaTime;

            if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[19]])
                Drag_targ.x += 0.25f * Time.deltaTime;

            if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[16]])
                Drag_targ.y += 0.25f * Time.deltaTime;

            if (H_input.Gamepad_Downed[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[17]])
                Drag_targ.y -= 0.25f * Time.deltaTime;

            Drag_targ.x = Mathf.Clamp(Drag_targ.x, -2.2044f, 2.2044f);
            Drag_targ.y = Mathf.Clamp(Drag_targ.y, -1.066f, 1.066f);
            MySelection.position = new Vector3(Drag_targ.x, 0f, Drag_targ.y);
        }

        // On release the camera follows the ship again unless GainEnding is set, and
        // ShowedQwestListNow blocks cursor motion until the next first held frame clears it.
        if (LStickSumm == 0 && WasLStickSumm > 0)
        {
            if (DraggingFlag && !GainEnding)
            {
                FallowShip = true;
            }
            DraggingFlag = false;
            HintOnMapGamepad();
            ShowedQwestListNow = true;

        }
        WasLStickSumm = LStickSumm;
    }

    private bool CanGetTouchOnMap()
    {
        return
            NEW_UI_aditional.singletne.UI_map.activeSelf //UI карты открыт (B) 
            && MainUIenablCheck.interactable // главное UI активно (не открыты журнал/меню)
            && !NEW_UI_aditional.singletne.UI_evnt_revard.activeSelf // не появлялся окно награды
            && !H_Core.Pause // не на паузе
            && !H_Settings.singletone.SettingsWindow.activeSelf // не открыты настройки
            && !H_Message.singletone.MsgWin.activeSelf // не открывалось окно подтверждения для закрытия игры
            && !NEW_UI_aditional.singletne.UI_slot_predlog.activeSelf // не открывалось окно улучшений
            && (!H_blackScreen.singletone.gameObject.activeSelf || H_blackScreen.ShowingPeek) // не активен black Screen или он показывается плавно
            && !NEW_UI_aditional.singletne.UI_Journal.activeSelf // журнал закрыт
            && !NEW_UI_aditional.singletne.UI_faction_change_mobile.activeSelf; // не открывается UI смены фракции
    }

    /// <summary>
    /// Route request on a pointer click not over the GUI, or on gamepad button gamepadMap[4]. It
    /// clears the old route, finds start and target cells, moves both onto open water, shows the
    /// target marker and stores the new path in Drag_free for MapCreatePath.
    /// </summary>
    private void MapFindWay()
    {
        if ((H_input.Click[0] && !H_input.OnGui) || (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[4]]))
        {
            isShipSelected = true;
            H_camera.CurCamera.Pan_By_LMB_or_Finger = false;

            if (H_input.Click[0] || (H_input.Gamepad_Down[SingletonMonoBehaviour<SavesManager>.Instance.Settings.gamepadMap[4]]))
            {
                ClearMapTrack();
               

                // Drag_curr holds the marker position from GetPointInSea or from the gamepad drag
                // start; off-grid points are pulled onto the edge first.
                Tuple<int, int> startResult = FindOutBorderPoint(Drag_curr.x, Drag_curr.y);
                int startX = startResult.Item1;
                int startY = startResult.Item2;
                int targetX = WrldToGridX(Drag_targ.x);
                int targetY = WrldToGridY(Drag_targ.y);
                // The target is adjusted first, then the start; both searches measure distance
                // from the ship's cell, not from each other.
                FindClosetGroundPoint(ref targetX, ref targetY);
                FindClosetGroundPoint(ref startX, ref startY);
                // Adding 0.5 gives the same map point as FindPath's half-cell shift of the target,
                // so the marker sits on the last route point.
                MySelection.position = new Vector3(GridToWrldX(targetX + 0.5f), 0, GridToWrldY(targetY + 0.5f));
                MySelection.GetComponent<Renderer>().enabled = true;

                // Drag_free is replaced here, and MapCreatePath copies it into MyWay one point per
                // frame from the next call on.
                Drag_free = FindPath(startX, startY, targetX, targetY);
            }
        }
    }

    /// <summary>
    /// Route produced by FindPath in map space, waiting to be copied into MyWay.
    /// </summary>
    public List<Vector3> Drag_free = new List<Vector3>();

    private bool pathBuilding = false;
    /// <summary>
    /// Map marker of the ship; GlobalMapSwimming moves it toward ShipPointVirtual with smoothing.
    /// </summary>
    public Transform ShipPoint;
    /// <summary>
    /// Unsmoothed ship position on the map: the value swimming advances and route requests start
    /// from.
    /// </summary>
    public Vector3 ShipPointVirtual;
    /// <summary>
    /// Map-space route start and cursor target; Drag_targ is kept within ±2.2044 on x and ±1.066 on
    /// z.
    /// </summary>
    public Vector2 Drag_curr, Drag_targ;
    /// <summary>
    /// Marker sprites indexed like MyWay; the array must hold at least as many entries as the
    /// longest Drag_free.
    /// </summary>
    public SpriteRenderer[] WayPoints = new SpriteRenderer[0];
    public Sprite NewPointWay, PassedPointWay;

    /// <summary>
    /// Copies one Drag_free point per frame into MyWay and shows its marker sprite, using the
    /// point's y as the sprite's z rotation. On the last point it ends the request and turns camera
    /// follow back on, leaving lastPointWrite on the last index.
    /// </summary>
    private void MapCreatePath()
    {
        if (lastPointWrite < Drag_free.Count)
        {
            if (isShipSelected)
            {
                pathBuilding = true;
                MyWay.Add(Drag_free[lastPointWrite]);

                WayPoints[lastPointWrite].transform.position = new Vector3(MyWay[lastPointWrite].x, 0, MyWay[lastPointWrite].z);
                WayPoints[lastPointWrite].transform.localRotation = Quaternion.Euler(0f, 0f, MyWay[lastPointWrite].y);
                WayPoints[lastPointWrite].gameObject.SetActive(true);
                WayPoints[lastPointWrite].sprite = NewPointWay;

                if (lastPointWrite < Drag_free.Count - 1)
                    lastPointWrite += 1;
                else
                {              
                    DraggingFlag = false;
                    isShipSelected = false;
                    pathBuilding = false;
                    FallowShip = true;
                }            
            }
        }
    }

    /// <summary>
    /// Moves the ship marker along MyWay. Each tick advances game time, turns the marker toward the
    /// target point, steps ShipPointVirtual toward it at a speed from the sails and config, checks
    /// that the target cell is passable, smooths ShipPoint toward ShipPointVirtual and moves on to
    /// the next point on arrival.
    /// </summary>
    private void GlobalMapSwimming()
    {
        int more_speed = 1;
        // Tournament mode runs five ticks per frame, so time and movement go five times as fast.
        if ((H_Network.TournamentMode))
            more_speed = 5;


        for (int speed = 0; speed < more_speed; speed++)
        {
            if (MyWay.Count > 0 && (SwimTo <= lastPointWrite) && !DraggingFlag && !wasBreakWhileDrag)
            {
                AllowSpounLoot = true;
                AnyMapMovement = true;

                // MOD scales time and MOD1 scales movement; both grow with mapTimeSpeed + 0.5.
                float MOD = AdvCnfg.MapSpeed_K * (SingletonMonoBehaviour<SavesManager>.Instance.Settings.mapTimeSpeed + 0.5f);
                float MOD1 = 0.35f * (SingletonMonoBehaviour<SavesManager>.Instance.Settings.mapTimeSpeed + 0.5f);

                // Each count in FightBAR_cnt cuts MOD1 by 20 percent and MOD by 13 percent: with 2
                // bars, MOD1 is multiplied by 0.6 and MOD by 0.74.
                MOD1 *= (1 - Events.FightBAR_cnt * 0.2f);
                MOD *= (1 - Events.FightBAR_cnt * 0.13f);

                // Game time advances in hours through DayProcAdd with event checks on, so events
                // can fire while the ship moves.
                DayProcAdd(AdvCnfg.Time_Speed * MOD * 0.8f * Time.deltaTime, true);

                // newDir points from the target back to the ship. The heading formula turns it
                // into degrees with 57.29578, the radians-to-degrees factor, and the position step
                // below uses only its absolute components.
                Vector3 newRot = new Vector3(ShipPointVirtual.x, 0, ShipPointVirtual.z);
                Vector3 newDir = newRot;
                newDir.x -= MyWay[SwimTo].x;
                newDir.z -= MyWay[SwimTo].z;
                newDir.y = 0;
                newDir.Normalize();

                float ANGLE_REFLECT = ShipPoint.localRotation.eulerAngles.z;
                float ANGLE_REFLECT_TARG = -(H_math.GetAngle2D(0, 0, newDir.x, newDir.z) * 57.29578f) + 90f;
                H_math.AngularFlow_GRAD(ref ANGLE_REFLECT, ANGLE_REFLECT_TARG, 2, 3);
                ShipPoint.localRotation = Quaternion.Euler(0f, 0f, ANGLE_REFLECT);

                // On the target point itself, normalizing gives a zero vector, and a random unit
                // direction replaces it.
                if (Mathf.Abs(newDir.x) + Mathf.Abs(newDir.z) < 0.2f)
                {
                    newDir.x = UnityEngine.Random.Range(-0.5f, 0.5f);
                    newDir.z = UnityEngine.Random.Range(-0.5f, 0.5f);
                    newDir.Normalize();
                    Debug.Log("Antibag");
                }

                if (T_Core.MyShip != null)
                {
                    // Step size is the sail HP ratio times 0.012 plus 0.0035, so full sails give
                    // 0.0155 and broken sails 0.0035. It is then multiplied by __Speed, MOD1, the
                    // load multiplier and 0.2 + 0.8 * Efective_Parus.
                    float _K_paru = (float)T_Core.MyShip.parus_HP.Get() / (float)T_Core.MyShip.Max_HP_parus.Get() * 0.012f + 0.0035f;
                    _K_paru *= ConfigPanel.__Speed * MOD1 * ConfigPanel.GRUZOPODJOMmul * (0.2f + ConfigPanel.Efective_Parus * 0.8f);

                    // A load multiplier of 0 or less shows the overload notice on each tick, and
                    // at 0 the step becomes zero.
                    if (ConfigPanel.GRUZOPODJOMmul <= 0)
                        H_Notify.AddNotify(H_Notify.singletone.Overload, 7, true, "notf_overload", false, true, false, -1, false);

                    newDir *= _K_paru;

                    // _K_sail_wind is 0.7 times a factor from 0.6 to 1.1 that compares the heading
                    // with an angle made from the marker's x + z: heading along that angle gives
                    // 0.42, and heading opposite gives 0.77.
                    float _K_sail_wind = 0.7f;
                    float _Yaw = ShipPoint.transform.position.x * SCALE_COORD + ShipPoint.transform.position.z * SCALE_COORD;
                    float difference = 0;
                    float _dif = 1 - Mathf.Abs(Mathf.DeltaAngle(-ShipPoint.localRotation.eulerAngles.z - 90f, _Yaw)) / 180f;
                    difference = 1 - _dif * 0.5f + 0.1f;

                    _K_sail_wind *= difference;

                    // The blocked test uses the truncating grid conversion of the target point.
                    // Cells with value 0 are open, and on map 2 the five listed cells are also
                    // allowed.
                    int new_x = RealWrldToGridX(MyWay[SwimTo].x);
                    int new_y = RealWrldToGridY(MyWay[SwimTo].z);

                    if (grid[new_x, new_y] == 0 || (SavesManager.Profile.map.currentMapNumber == 2 && (new_x == 23 && new_y == 24 || new_x == 47 && new_y == 29 || new_x == 70 && new_y == 29 || new_x == 98 && new_y == 48 || new_x == 121 && new_y == 21)))
                    {
                        H_math.Fade(ref newRot.x, MyWay[SwimTo].x, Mathf.Abs(newDir.x) * _K_sail_wind);
                        H_math.Fade(ref newRot.z, MyWay[SwimTo].z, Mathf.Abs(newDir.z) * _K_sail_wind);
                    }
                    else
                    {
                        // A blocked target empties the route and sets wasBreakWhileDrag. The
                        // arrival check below is guarded by that flag because MyWay is now empty,
                        // and further ticks stop because MyWay.Count is 0.
                        ClearMapTrack();
                        wasBreakWhileDrag = true;
                    }
                }

                newRot.y = 0;
                ShipPointVirtual = newRot;

                // Two smoothing passes of (p * 4 + v) * 0.2 each leave 80 percent of the gap, so
                // ShipPoint covers 1 - 0.64 = 36 percent of the way to ShipPointVirtual per tick.
                Vector3 newPosForSwim = ShipPoint.transform.position;

                newPosForSwim = (newPosForSwim * 4f + ShipPointVirtual) * 0.2f;
                newPosForSwim = (newPosForSwim * 4f + ShipPointVirtual) * 0.2f;

                ShipPoint.transform.position = newPosForSwim;

                // Arrival needs both coordinates to equal the route point exactly.
                if (!wasBreakWhileDrag && lastPointWrite >= SwimTo)
                    if (newRot.x == MyWay[SwimTo].x)
                        if (newRot.z == MyWay[SwimTo].z)
                        {
                            WayPoints[SwimTo].sprite = PassedPointWay;
                            // Markers after the first point and before the last two are turned
                            // along the line from the previous point to the next.
                            if (SwimTo > 0 && SwimTo < lastPointWrite - 1)
                            {
                                float _sub = H_math.GetAngle2D(MyWay[SwimTo - 1].x, MyWay[SwimTo - 1].z, MyWay[SwimTo + 1].x, MyWay[SwimTo + 1].z) * 57.29578f;
                                WayPoints[SwimTo].transform.localRotation = Quaternion.Euler(0f, 0f, -_sub + 90f);
                            }

                            SavesManager.Statictics.distancePassed++;

                            // Passing the last point (SwimTo > lastPointWrite) ends the trip and
                            // enters a highlighted town marker if one exists.
                            SwimTo++;
                            if (SwimTo > lastPointWrite)
                            {
                                PointOnMap point = PointsOnMap.Find(p => p.ClickHighlight.activeSelf && p.IsTown);
                                if (point)
                                    point.Enter();
                            }
                        }
            }
        }

        // After a blocked stop, once dragging has ended and GainEnding is set, the route is
        // cleared again and SwimTo is set one past lastPointWrite, which is 1 after the clear.
        // This keeps the swim test false until ClearMapTrack resets SwimTo.
        if (wasBreakWhileDrag && !DraggingFlag && GainEnding)
        {
            ClearMapTrack();
            wasBreakWhileDrag = false;
            SwimTo = lastPointWrite + 1;
        }
    }

    /// <summary>
    /// While following, the camera aims midway between the ship and the target marker as long as
    /// route points lie ahead; otherwise it snaps to the ship and following ends. ShowPoint takes
    /// precedence and pans to PointToShow, 0.045 lower in z.
    /// </summary>
    void CameraFallowShip()
    {
        if (FallowShip && MapShowed)
        {
            if (SwimTo < lastPointWrite && !DraggingFlag && !wasBreakWhileDrag)
            {
                H_camera.CurCamera.PaningX = (ShipPointVirtual.x + MySelection.transform.position.x)*0.5f;
                H_camera.CurCamera.PaningZ = (ShipPointVirtual.z + MySelection.transform.position.z) * 0.5f;
            }
            else
            {
                H_camera.CurCamera.PaningX_targ = H_camera.CurCamera.PaningX = ShipPointVirtual.x;
                H_camera.CurCamera.PaningZ_targ = H_camera.CurCamera.PaningZ = ShipPointVirtual.z;
                FallowShip = false;
            }

            if (ShowPoint)
            {
                FallowShip = false;
                ShowPoint = false;
                H_camera.CurCamera.PaningX = PointToShow.x;
                H_camera.CurCamera.PaningZ = PointToShow.y - 0.045f;
            }
        }
    }

    void CheatMovement()
    {
    }

    void DrawMapEdges()
    {
    }
}
