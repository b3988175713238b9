/*
 * Runs one step of a scripted event. The step is live only while MyEvent.EXE equals MyCMDindex and
 * MyEvent.ENABLE is 1. Start sorts the children into a visit circle, gates and particles, and
 * ships that must be destroyed. Update repeats its polling every 1.1 seconds while no map is
 * shown: it turns targets on when the step becomes live, spawns ships from ShipSpoun children,
 * tracks kills and the player's arrival at the circle, and aims a ring of 16 stars at the target.
 * When the tracked goals clear, it sets MyEvent.Answer_FORVARD. The static ANY_MICRO_EVENT flag is
 * shared by every instance.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class MicroEvent : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Start runs, because Start reads ENABLE, EXE and SCR from it at once.
    /// </summary>
    public NewEvent MyEvent
    {
        get; set;
    }

    /// <summary>
    /// True while the player still has to reach the circle; it is cleared when the player's ship
    /// comes within 2 units on the x/z plane.
    /// </summary>
    private bool CHECK_VISIT;
    /// <summary>
    /// Compared with MyEvent.EXE.Get() on every poll; equal means this step is the current one.
    /// </summary>
    public int MyCMDindex = -1;
    /// <summary>
    /// True while ReqToKill holds at least one ship that is not null and not DEFEATED.
    /// </summary>
    private bool CHECK_KILL;
    /// <summary>
    /// Grows by one slot per ship through Array.Resize. It is filled from child ships in Start and
    /// from hostile spawned ships in Update.
    /// </summary>
    [HideInInspector]
    public Ship[] ReqToKill = new Ship[0];

    /// <summary>
    /// The child named StarsTarget(Clone); it stays null if no such child exists, which is why most
    /// uses check it first.
    /// </summary>
    GameObject MyCircle;
    /// <summary>
    /// Holds passedQwest as it was at the previous poll, so a change between polls can be detected.
    /// </summary>
    private bool wasPassedQwest;
    /// <summary>
    /// True whenever EXE differs from MyCMDindex, both for steps already done and for steps not yet
    /// reached.
    /// </summary>
    private bool passedQwest;
    private bool EnabledQuest;


    /// <summary>
    /// A single flag shared by all instances. Any instance's OnDestroy clears it, and every
    /// tracking instance sets it again on its next poll.
    /// </summary>
    public static bool ANY_MICRO_EVENT = false;
    void OnDestroy() { ANY_MICRO_EVENT = false; }

    private void Start()
    {
        EnabledQuest = MyEvent.ENABLE.Get() == 1;
        passedQwest = MyCMDindex != MyEvent.EXE.Get();
        // Set to the opposite of passedQwest, so the first poll sees a change whenever the state
        // holds, and the activation branch runs then if the step is live.
        wasPassedQwest = !passedQwest;
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "StarsTarget(Clone)")
            {
                MyCircle = transform.GetChild(i).gameObject;

                // The circle is hidden unless this step is the current one and the event is
                // enabled.
                if (passedQwest || !EnabledQuest)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }
                else
                {
                    CHECK_VISIT = true;
                }
            }

            // Only for steps already behind the current index (MyCMDindex < EXE) are gates opened
            // and particles started; children of later steps are left as they are.
            if (passedQwest && MyCMDindex < MyEvent.EXE.Get())
            {
                if (transform.GetChild(i).GetComponent<Gates>() != null)
                {
                    transform.GetChild(i).GetComponent<Gates>().Opened = true;
                }
                if (transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                {
                    transform.GetChild(i).GetComponent<ParticleSystem>().enableEmission = true;
                }
            }

            // A Ship directly on the child is tracked; in the UNICORN branch below, the tracked
            // Ship sits on the clone's fourth child (index 3).
            if (transform.GetChild(i).GetComponent<Ship>() != null)
            {
                int length = ReqToKill.Length;
                Array.Resize(ref ReqToKill, length + 1);
                ReqToKill[length] = transform.GetChild(i).GetComponent<Ship>();
                if ((passedQwest || !EnabledQuest))
                {
                    // When the step is not live, ships with at most one child under MyShootPoints
                    // are hidden; the rest stay active but are not marked as quest targets.
                    if (ReqToKill[length].MyShootPoints.childCount <= 1)
                    {
                        transform.GetChild(i).gameObject.SetActive(false);
                    }
                    if (ReqToKill[length].IsTower)
                    {
                        // For towers, child 7 of the marker is switched off here and on in the
                        // live branch.
                        ReqToKill[length].MyMarker.transform.GetChild(7).gameObject.SetActive(false);
                    }
                }
                else
                {
                    CHECK_KILL = true;
                    ReqToKill[length].IsQwest = true;
                    if (ReqToKill[length].IsTower)
                    {
                        ReqToKill[length].MyMarker.transform.GetChild(7).gameObject.SetActive(true);
                    }
                    ReqToKill[length].MyMarker.gameObject.SetActive(true);
                    // Takes param_int[1] of the current script command, clears that flag and sets
                    // the flag 100 higher. For example, 5 turns flag 5 off and flag 105 on.
                    ReqToKill[length].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1], false);
                    ReqToKill[length].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, true);
                }
            }
            else if (transform.GetChild(i).name == "UNICORN(Clone)")
            {
                // This branch repeats the Ship branch, but reads the Ship from child index 3 of
                // the clone.
                int length = ReqToKill.Length;

                Array.Resize(ref ReqToKill, length + 1);
                ReqToKill[length] = transform.GetChild(i).GetChild(3).GetComponent<Ship>();
                if ((passedQwest || !EnabledQuest))
                {
                    if (ReqToKill[length].MyShootPoints.childCount <= 1)
                    {
                        transform.GetChild(i).gameObject.SetActive(false);
                    }
                    if (ReqToKill[length].IsTower)
                    {
                        ReqToKill[length].MyMarker.transform.GetChild(7).gameObject.SetActive(false);
                    }
                }
                else
                {
                    CHECK_KILL = true;
                    ReqToKill[length].IsQwest = true;
                    if (ReqToKill[length].IsTower)
                    {
                        ReqToKill[length].MyMarker.transform.GetChild(7).gameObject.SetActive(true);
                    }
                    ReqToKill[length].MyMarker.gameObject.SetActive(true);
                    ReqToKill[length].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1], false);
                    ReqToKill[length].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, true);
                }
            }
        }

        // The nearest-enemy searches are redone with the new targets marked; the results are
        // stored as NewControlling's vision target (1800 range) and aggro target (400 range).
        if (CHECK_KILL)
        {
            T_Core.MyShip.FindNearesShip(false, 1800f, false, true);
            NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;
            T_Core.MyShip.FindNearesShip(true, 400f, false, true);
            NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
        }

        // The shared flag is raised only when this step is live and has something to visit or
        // kill.
        if (!passedQwest && EnabledQuest)
        {
            if (CHECK_VISIT || CHECK_KILL)
            {
                ANY_MICRO_EVENT = true;
            }
        }
    }

    /// <summary>
    /// Starts above 1.1, so the first Update runs the poll at once instead of waiting.
    /// </summary>
    float UpdateStars = 3f;
    /// <summary>
    /// Slot i drives child i + 1 of Events.Singletone.StarsTransfor; StarsAlpha holds the shown
    /// value, and StarsTargetAlpha holds the value it fades toward.
    /// </summary>
    private float[] StarsAlpha = new float[16];
    private float[] StarsTargetAlpha = new float[16];
    private void Update()
    {
        // Nothing runs while either map view is open, not even the star fading.
        if (!NewGlobalMap.MapShowed && !NewGlobalMap.MapTargetShowed)
        {
            // For event IDs containing "Ragu_kraken", the circle is hidden during main gameplay
            // until quests are unlocked, and the rest of Update is skipped. Once they are
            // unlocked, the circle is shown and the visit is requested again every frame.
            if ((!Purchaser.Instance.IsQuestsUnlocked()) && MyEvent.ID.Contains("Ragu_kraken"))
            {
                if (!NewGlobalMap.MapShowed && H_Core.Main_Gameplay)
                {
                    if (MyCircle != null)
                    {
                        MyCircle.SetActive(false);
                    }
                }
                return;
            }
            else if (!NewGlobalMap.MapShowed && H_Core.Main_Gameplay && !(MyCircle == null) && MyEvent.ID.Contains("Ragu_kraken"))
            {
                MyCircle.SetActive(true);
                CHECK_VISIT = true;
            }

            UpdateStars += Time.deltaTime;
            bool spounedKRAKEN = false;

            // The heavier checks below run at most once every 1.1 seconds; the timer is reset at
            // the end of the block.
            if (UpdateStars >= 1.1f)
            {
                passedQwest = MyCMDindex != MyEvent.EXE.Get();
                EnabledQuest = MyEvent.ENABLE.Get() == 1;
                // Runs only when the step's state changed since the last poll. Only a switch to
                // live, enabled turns the circle and the kill targets back on.
                if (passedQwest != wasPassedQwest)
                {
                    if (!passedQwest && EnabledQuest)
                    {
                        if (MyCircle != null)
                        {
                            MyCircle.SetActive(true);
                            CHECK_VISIT = true;
                        }
                        if (ReqToKill.Length > 0)
                        {
                            CHECK_KILL = true;

                            for (int i = 0; i < ReqToKill.Length; i++)
                            {
                                // A unicorn ship sits under its own parent object, so both the
                                // ship and the parent must be activated for it to show.
                                if (ReqToKill[i].ParamsLink.ID == "SYS_unicorn")
                                {
                                    ReqToKill[i].gameObject.SetActive(true);
                                    ReqToKill[i].transform.parent.gameObject.SetActive(true);
                                }
                                else
                                {
                                    ReqToKill[i].gameObject.SetActive(true);
                                }

                                ReqToKill[i].IsQwest = true;
                                if (ReqToKill[i].IsTower)
                                {
                                    ReqToKill[i].MyMarker.transform.GetChild(7).gameObject.SetActive(true);
                                }
                                if (ReqToKill[i].MyMarker != null)
                                {
                                    ReqToKill[i].MyMarker.gameObject.SetActive(true);
                                }
                                // On this path only towers receive the flag pair.
                                if (ReqToKill[i].IsTower)
                                {
                                    ReqToKill[i].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1], false);
                                    ReqToKill[i].SetFlag(MyEvent.SCR[MyEvent.EXE.Get()].param_int[1] + 100, true);
                                }
                            }

                            // The ship list is rebuilt before the searches, then both
                            // nearest-enemy slots are refreshed.
                            Ship.RecalcShipList();
                            T_Core.MyShip.FindNearesShip(false, 1800f, false, true);
                            NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;
                            T_Core.MyShip.FindNearesShip(true, 400f, false, true);
                            NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
                        }
                    }
                }

                if (!passedQwest && EnabledQuest)
                {
                    // Ships are never spawned from spawn points in tournament mode.
                    if (!H_Network.TournamentMode)
                    {
                        for (int i = 0; i < transform.childCount; i++)
                        {
                            ShipSpoun MySpoun = transform.GetChild(i).GetComponent<ShipSpoun>();
                            if (MySpoun != null)
                            {
                                // AlreadySpouned is set after a successful spawn, so each spawn
                                // point produces at most one ship.
                                if (!MySpoun.AlreadySpouned)
                                {
                                    // The distance is measured on the x/z plane, ignoring height;
                                    // the spawn point fires once the player is within 1500 units.
                                    float Dist = H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.GetChild(i).position.x, transform.GetChild(i).position.z));
                                    if (Dist < 1500f)
                                    {
                                        ShipParams MyShip = null;
                                        // A linear search of the enemy ship list by ID. With no
                                        // match, nothing spawns and the point is tried again on
                                        // the next poll.
                                        for (int u = 0; u < ShipListLoader.SingletoneEnemy.ShipParams.Count; u++)
                                        {
                                            if (ShipListLoader.SingletoneEnemy.ShipParams[u].ID == MySpoun.ShipID)
                                            {
                                                MyShip = ShipListLoader.SingletoneEnemy.ShipParams[u];
                                                break;
                                            }
                                        }

                                        if (MyShip != null)
                                        {
                                            // Hostile spawns pass KOF 0.6 and true for the two
                                            // flags derived from Allay; allied spawns pass 0 and
                                            // false.
                                            float KOF = 0f;
                                            if (!MySpoun.Allay)
                                            {
                                                KOF = 0.6f;
                                            }
                                            T_Core.MySelf.InitShipAsPlayer(MyShip, 0, MyShip.Fraction, transform.GetChild(i).position.x, transform.GetChild(i).position.z, transform.GetChild(i).rotation.eulerAngles.y, false, true, KOF, !MySpoun.Allay, !MySpoun.Allay, MyShip.Fraction);
                                            // Only hostile spawns join ReqToKill.
                                            // T_Core.LastSpounedShip is read right after
                                            // InitShipAsPlayer to get the ship just made.
                                            if (!MySpoun.Allay)
                                            {
                                                int length = ReqToKill.Length;
                                                Array.Resize(ref ReqToKill, length + 1);
                                                ReqToKill[length] = T_Core.LastSpounedShip;
                                            }
                                            // Set for any spawn, allied or hostile; it triggers
                                            // the list refresh below.
                                            spounedKRAKEN = true;
                                            MySpoun.AlreadySpouned = true;
                                        }
                                    }

                                }
                            }
                        }
                    }

                    if (spounedKRAKEN)
                    {
                        Ship.RecalcShipList();
                        T_Core.MyShip.FindNearesShip(false, 1800f, false, true);
                        NewControlling.EnemyInVISION = T_Core.MyShip.NearestEnemyShip;
                        T_Core.MyShip.FindNearesShip(true, 400f, false, true);
                        NewControlling.EnemyInAGR = T_Core.MyShip.NearestEnemyShip;
                    }
                }
                wasPassedQwest = passedQwest;
                UpdateStars = 0f;

                // Taken before this poll's kill and visit checks change. Completion is therefore
                // seen as a shift from tracking something to tracking nothing. It stays false
                // while ColossusAttack.AttackCount is above 0.
                bool WAS_KILL_OR_VISIT = (CHECK_KILL || CHECK_VISIT) && ColossusAttack.AttackCount <= 0;

                if (CHECK_KILL)
                {
                    ANY_MICRO_EVENT = true;
                    // Despite its name, this becomes true if any listed ship is not null and not
                    // DEFEATED. CHECK_KILL clears only when none qualify, so null entries count as
                    // done.
                    bool All_Killed = false;
                    for (int i = 0; i < ReqToKill.Length; i++)
                    {
                        if (ReqToKill[i] != null && !ReqToKill[i].DEFEATED)
                        {
                            All_Killed = true;
                        }
                    }
                    if (!All_Killed)
                    {
                        CHECK_KILL = false;
                    }
                }
                // Without unlocked maps and with no fight under way, coming within 2 to 5 units
                // shows the circle and starts the visit. Going under 2 hides it and clears the
                // visit. At exactly 2, neither branch runs.
                if (!Purchaser.Instance.IsMapsUnlocked() && !CHECK_KILL && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0)
                {
                    float Dist = H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.position.x, transform.position.z));
                    if (Dist < 5f && Dist > 2f && MyCircle != null)
                    {
                        if (!CHECK_VISIT)
                        {
                            if (!MyCircle.activeSelf)
                            {
                                MyCircle.SetActive(true);
                            }
                            CHECK_VISIT = true;
                        }
                    }
                    if (Dist < 2f)
                    {
                        if (CHECK_VISIT && MyCircle != null)
                        {
                            if (MyCircle.activeSelf)
                            {
                                MyCircle.SetActive(false);
                            }
                            CHECK_VISIT = false;
                        }
                    }
                }
                if (CHECK_VISIT)
                {
                    ANY_MICRO_EVENT = true;

                    // All targets are zeroed on each poll; only the star facing the target and its
                    // two neighbours get a value below.
                    for (int i = 0; i < 16; i++)
                    {
                        StarsTargetAlpha[i] = 0f;
                    }
                    if (!CHECK_KILL && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0)
                    {
                        float Dist = H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.position.x, transform.position.z));

                        // On arrival, the circle is destroyed and the stars are zeroed and hidden
                        // at once instead of fading out. Then the gates open and particles start
                        // on every child.
                        if (Dist < 2f)
                        {
                            Destroy(MyCircle);

                            for (int i = 0; i < 16; i++)
                            {
                                StarsAlpha[i] = StarsTargetAlpha[i] = 0f;
                                Events.Singletone.StarsTransfor.GetChild(i + 1).gameObject.SetActive(StarsAlpha[i] > 0f);
                                Events.Singletone.StarsTransfor.GetChild(i + 1).gameObject.GetComponent<Renderer>().material.SetColor("_Tint", new Color(0, 0, 0, StarsAlpha[i]));
                            }

                            CHECK_VISIT = false;
                            for (int i = 0; i < transform.childCount; i++)
                            {
                                if (transform.GetChild(i).GetComponent<Gates>() != null)
                                {
                                    transform.GetChild(i).GetComponent<Gates>().Opened = true;
                                }
                                if (transform.GetChild(i).GetComponent<ParticleSystem>() != null)
                                {
                                    transform.GetChild(i).GetComponent<ParticleSystem>().enableEmission = true;
                                }

                            }

                        }
                    }

                    // The angle from the player to this object is shifted by PI and divided by 2PI
                    // to give a fraction of a turn, with negative values wrapped by adding 1. It
                    // is then mapped to one of 16 stars. For example, 0.97 × 16 = 15.52, which
                    // rounds to 16 and wraps to star 0.
                    float Angle = (H_math.GetAngle2D(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z, transform.position.x, transform.position.z) + H_math.PI) / H_math.PI2;
                    if (Angle < 0f) Angle += 1f;

                    if (Angle < 0) Angle += 1f;
                    int CurrentStar = Mathf.RoundToInt(Angle * 16);
                    if (CurrentStar >= 16) CurrentStar = 0;

                    // The facing star aims for 1.4, and each neighbour for 0.22 unless it already
                    // aims at 1 or more. The ends wrap, so star 0's neighbours are 15 and 1.
                    StarsTargetAlpha[CurrentStar] = 1.4f;
                    if ((CurrentStar - 1) == -1)
                    {
                        if (StarsTargetAlpha[15] < 1f)
                        {
                            StarsTargetAlpha[15] = 0.22f;
                        }
                    }
                    else
                    {
                        if (StarsTargetAlpha[CurrentStar - 1] < 1f)
                        {
                            StarsTargetAlpha[CurrentStar - 1] = 0.22f;
                        }
                    }
                    if ((CurrentStar + 1) == 16)
                    {
                        if (StarsTargetAlpha[0] < 1f)
                        {
                            StarsTargetAlpha[0] = 0.22f;
                        }
                    }
                    else
                    {
                        if (StarsTargetAlpha[CurrentStar + 1] < 1f)
                        {
                            StarsTargetAlpha[CurrentStar + 1] = 0.22f;
                        }
                    }
                }
                // If the step was tracking neither a kill nor a visit before this poll, a spawn
                // alone moves the event forward.
                if (!WAS_KILL_OR_VISIT)
                {
                    if (spounedKRAKEN)
                    {
                        MyEvent.Answer_FORVARD = true;
                    }
                }
                // Both checks cleared during this poll. The event is advanced, and if the fight UI
                // is hidden and no Colossus attack is running, the player's ship is slowed to a
                // stop and this event point is disabled.
                if (WAS_KILL_OR_VISIT)
                {
                    if (!CHECK_KILL && !CHECK_VISIT)
                    {
                        ANY_MICRO_EVENT = false;
                        MyEvent.Answer_FORVARD = true;
                        if (!NEW_UI_aditional.singletne.UI_fight.activeSelf && ColossusAttack.AttackCount == 0)
                        {
                            NewControlling.singletone.Set_spd_Icon(0);
                            T_Core.MyShip.Ship_CurrentSpeed = 0.6f;
                            T_Core.MyShip.Ship_TargetSpeed = 0f;
                            Events.Singletone.NEW_DisablingEnablingEventsPoint(MyEvent, false, false, string.Empty, string.Empty);
                        }
                    }
                }
            }
            // Runs every frame, not just on polls, so the stars fade smoothly toward their
            // targets; stars whose alpha is 0 are switched off.
            if (CHECK_VISIT)
            {
                for (int i = 0; i < 16; i++)
                {
                    H_math.Fade(ref StarsAlpha[i], StarsTargetAlpha[i], 0.5f);
                    Events.Singletone.StarsTransfor.GetChild(i + 1).gameObject.SetActive(StarsAlpha[i] > 0f);
                    Events.Singletone.StarsTransfor.GetChild(i + 1).gameObject.GetComponent<Renderer>().material.SetColor("_Tint", new Color(0, 0, 0, StarsAlpha[i]));
                }
            }
        }
    }

    /// <summary>
    /// Uses MyCircle without a null check, so it expects Start to have found a StarsTarget child.
    /// When no fight is on and the player is within 12 units, it shows the circle and starts the
    /// visit.
    /// </summary>
    public void EnableStartGates()
    {
        if (!CHECK_KILL && NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0)
        {
            float Dist = H_math.FindDistance2D_opt(new Vector2(T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z), new Vector2(transform.position.x, transform.position.z));
            if (Dist < 12f)
            {
                MyCircle.SetActive(true);
                CHECK_VISIT = true;
            }
        }
    }
}
