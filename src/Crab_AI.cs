/*
 * Drives a crab that shares its GameObject with a Ship. Every frame it finds the nearest
 * undefeated, non-tower ship within 160 units on the XZ plane, and whenever its current animation
 * ends it picks the next one, using cmd as its state (0 idle, 1 moving, 2 attacking). A far target
 * makes it start and keep moving, while a target within 4 units makes it stop and attack; after
 * 0.8 seconds the attack splashes water and shakes the camera. While a target exists it turns
 * toward it and walks, reversing direction when a downward probe ray hits something. Once its Ship
 * is defeated it plays its death clip and disables itself.
 */
using UnityEngine;

public class Crab_AI : MonoBehaviour
{
    public AudioSource DeathSound;
    bool DIED;
    public int cmd;
    public Transform SplashHit;
    public float TimeToHit;
    public Telegraph Attack;

    public Ship MyShip;
    public bool Backward;
    public float BackBlock = 4;

    Ship NearestEnemyShip;
    float NearestEnemyShip_dst;

    void Start()
    {
        // Starts the idle clip, pins the height to a fixed y and sets the Ship's FracIndex to 500.
        GetComponent<Animation>().Play("CRAB_noLoop");

        Vector3 vec = transform.position;
        vec.y = -0.01307723f;
        transform.position = vec;

        MyShip = GetComponent<Ship>();
        MyShip.FracIndex = 500;
    }

    // CHECK ALL ENEMY SHIPS ON LEVEL
    public void FindNearesShip(float minDst = 110.0f)
    {
        // minDst shrinks to each closer hit, so the ship stored last is the nearest within the
        // starting limit, and a tie keeps the earlier ship. NearestEnemyShip_dst keeps its old
        // value when nothing is found, but it is read only when a ship was found.
        NearestEnemyShip = null;

        var l = Ship.ShipsArray.Length;
        for (var i = 0; i < l; i++)
        {
            if (Ship.ShipsArray[i].gameObject != gameObject)
            {
                var EN = Ship.ShipsArray[i];

                if (!EN.DEFEATED)
                {
                    if (!EN.IsTower)
                    {
                        float NowDst = H_math.FindDistance2D_opt(new Vector2(transform.position.x, transform.position.z), new Vector2(EN.transform.position.x, EN.transform.position.z));

                        if (NowDst < minDst)
                        {
                            minDst = NowDst;
                            NearestEnemyShip_dst = NowDst;
                            NearestEnemyShip = EN;
                        }
                    }
                }
            }
        }
    }

    void Update()
    {
        // CHECK NEAREST SHIP
        FindNearesShip(160f);

        // DIED latches on the first frame the Ship reports defeat. Comparing it with __last runs
        // the death sequence exactly once, and disabling the component stops any further updates.
        var __last = DIED;

        if (GetComponent<Ship>().DEFEATED)
        {
            DIED = true;
        }

        if (DIED != __last)
        {
            if (DIED)
            {
                DeathSound.Play();
                Attack.SetVisible(false);
                GetComponent<Animation>().Stop();
                GetComponent<Animation>().Play("CRAB_DIE");
                enabled = false;
                return;
            }
        }

        // New orders are chosen only after the current animation has ended, so each clip plays to
        // its end before the state changes.
        if (!GetComponent<Animation>().isPlaying && !DIED)
        {
            if (NearestEnemyShip == null)
            {
                if (cmd == 1)
                {
                    GetComponent<Animation>().Play("CRAB_Fin");
                    cmd = 0;
                }
                else
                {
                    cmd = 0;
                    GetComponent<Animation>().Play("CRAB_noLoop");
                }
            }
            else
            {
                // CHECK CLOSE DISTANCE
                if (NearestEnemyShip_dst > 4.0f)
                {
                    // From idle, or after an attack, it plays the start clip first; once moving,
                    // it repeats the move clip.
                    if (cmd == 0 || cmd == 2)
                    {
                        GetComponent<Animation>().Play("CRAB_Start");
                        cmd = 1;
                    }
                    else
                    {
                        if (cmd == 1)
                        {
                            GetComponent<Animation>().Play("CRAB_MOVE");
                            cmd = 1;
                        }
                    }
                }
                else
                {
                    // Up close, a moving crab first plays the finish clip and then attacks from
                    // idle. Each attack clip is followed by an idle clip, so attacks alternate
                    // with idle clips while the target stays close.
                    if (cmd == 1)
                    {
                        GetComponent<Animation>().Play("CRAB_Fin");
                        cmd = 0;
                    }
                    else
                    {
                        if (cmd == 0)
                        {
                            GetComponent<Animation>().Play("CRAB_Attack");
                            // The telegraph stays visible until the 0.8 second timer below lands
                            // the hit.
                            TimeToHit = 0.8f;
                            Attack.SetVisible(true);
                            cmd = 2;
                        }
                        else
                        {
                            if (cmd == 2)
                            {
                                cmd = 0;
                                GetComponent<Animation>().Play("CRAB_noLoop");
                            }
                        }
                    }
                }
            }
        }

        // HIT WATER
        if (!DIED)
        {
            if (TimeToHit > 0)
            {
                TimeToHit -= Time.deltaTime;
                if (TimeToHit <= 0)
                {
                    Attack.SetVisible(false);
                    // The stronger shake is used when the current nearest ship has is_Me set.
                    if (NearestEnemyShip != null && NearestEnemyShip.is_Me) H_camera.ShakeOnce(120);
                    else H_camera.ShakeOnce(60);
                    T_Core.MySelf.PutEpicWaterSplash(SplashHit.position, 1.2f);
                }
            }

            if (NearestEnemyShip != null)
            {
                // The bearing to the target is offset by H_math.PI05, and the crab turns toward
                // that angle through AngularInterpol_RAD at rate 0.5.
                float VkAngle = H_math.GetAngle2D(transform.position.x, transform.position.z, NearestEnemyShip.transform.position.x, NearestEnemyShip.transform.position.z) + H_math.PI05;

                float MyAngl = transform.rotation.eulerAngles.y * H_math.Deg2Rad;

                H_math.AngularInterpol_RAD(ref MyAngl, VkAngle, 0.5f);

                transform.rotation = Quaternion.Euler(0, MyAngl * H_math.Rad2Deg, 0);

                // While moving, it goes 0.4 units per second along local x and 1 unit per second
                // forward or back along z, depending on Backward.
                if (cmd == 1)
                {
                    H_camera.ShakeRegular(3);
                    // BackBlock acts as a cooldown that grows only while moving and stops rising
                    // near 5. A reversal needs it above 4, so after one reversal the crab must
                    // move for about 4 seconds before it can reverse again.
                    if (BackBlock < 5) BackBlock += Time.deltaTime;

                    if (Backward)
                    {
                        transform.Translate(0.4f * Time.deltaTime, 0, 1.0f * Time.deltaTime, Space.Self);

                        Vector3 Start = transform.position + new Vector3(0, 1.4f, 0);
                        // The probe starts 1.4 above the crab, tilts downward and points 0.6
                        // radians off its heading, and is 3.5 units long. When the cooldown allows
                        // it, a hit reverses Backward, resets BackBlock and returns the crab to
                        // idle through the finish clip.
                        Vector3 dir = new Vector3(-H_math.RADsin(MyAngl + H_math.PI + 0.6f), -0.45f, -H_math.RADcos(MyAngl + H_math.PI + 0.6f));

                        Debug.DrawLine(Start, Start + (dir * 3.5f), Color.green);

                        if (BackBlock > 4)
                        {
                            if (Physics.Raycast(Start, dir, 3.5f))
                            {
                                Backward = false;
                                BackBlock = 0;
                                GetComponent<Animation>().Play("CRAB_Fin");
                                cmd = 0;
                            }
                        }
                    }
                    else
                    {
                        transform.Translate(0.4f * Time.deltaTime, 0, -1.0f * Time.deltaTime, Space.Self);

                        Vector3 Start = transform.position + new Vector3(0, 1.4f, 0);
                        // Same probe for the other walking direction, angled 0.6 radians to the
                        // opposite side of the heading.
                        Vector3 dir = new Vector3(-H_math.RADsin(MyAngl - 0.6f), -0.45f, -H_math.RADcos(MyAngl - 0.6f));

                        Debug.DrawLine(Start, Start + (dir * 3.5f), Color.red);

                        if (BackBlock > 4)
                        {
                            if (Physics.Raycast(Start, dir, 3.5f))
                            {
                                Backward = true;
                                BackBlock = 0;
                                GetComponent<Animation>().Play("CRAB_Fin");
                                cmd = 0;
                            }
                        }
                    }
                }
                else H_camera.ShakeRegular(1);
            }
        }
    }
}
