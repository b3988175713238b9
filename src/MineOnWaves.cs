/*
 * Makes a mine float on the water, bob and spin. Every 1.2 seconds (the first check after 0.8) it
 * looks for any Ship-tagged object within 0.45 units, damages it by ItPower, splashes, shakes the
 * camera and destroys itself. Without Immortal, it destroys itself after 60 seconds. MyMine is
 * skipped by the check for the first 10 seconds.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class MineOnWaves : MonoBehaviour
{
#pragma warning restore 649
    float ExploionCheck = 10f;

    /// <summary>
    /// When this reaches zero, MyMine is set to null, so from then on that object can set the mine
    /// off too.
    /// </summary>
    float HitMyselfAfter10seconds = 10f;
    float Lifetime = 60f;
    public float ItPower = 1f;
    /// <summary>
    /// Created in Awake from HQwaterTrackPoint and owned by this mine; OnDestroy removes it with
    /// the mine.
    /// </summary>
    private GameObject Wave1;
    private float SmoothWave1;
    private float smoothMID;
    private float Waves;
    private float Rotation;
    public bool Immortal;
    public GameObject MyMine;

    private void Awake()
    {
        Wave1 = (GameObject)Instantiate(T_Core.MySelf.HQwaterTrackPoint);

        // Replaces the field's 10-second start, so the first ship check comes after 0.8 seconds;
        // later checks are 1.2 seconds apart.
        ExploionCheck = 0.8f;

        Waves = Random.Range(0, 3);
        Rotation = Random.Range(0, 360);
        HitMyselfAfter10seconds = 10f;
        // Running Update once here places and orients the mine on the water before its first
        // frame.
        Update();

    }


    private void OnDestroy()
    {
        if (Wave1 != null)
        {
            Destroy(Wave1);
        }
    }

    /// <summary>
    /// At waterQuality 3, the Wave1 point is moved under the mine (same x and z, its own y), and
    /// the mine's height follows that y, smoothed. At other quality levels, the height is smoothed
    /// from its current value toward the SeaHeightGrid depth plus 0.01.
    /// </summary>
    private void Update()
    {
        //--------Dymanic --wave version
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
        {
            float Water = Wave1.transform.position.y;
            Vector3 wave2Pos = transform.position;
            wave2Pos.y = Water;
            H_math.Flow(ref SmoothWave1, wave2Pos.y, 2, 3);
            Wave1.transform.position = wave2Pos;
        }

        Vector3 myPosSmos = transform.position;
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
        {
            H_math.Flow(ref smoothMID, Wave1.transform.position.y, 1, 2);
            myPosSmos.y = smoothMID;
        }
        else
        {
            float SmoothDepth = myPosSmos.y;
            float aaaa = SeaHeightGrid.singletone.GetDepth_Smoots(myPosSmos.x, myPosSmos.z) + 0.01f;
            H_math.Flow(ref SmoothDepth, aaaa, 4, 5);
            myPosSmos.y = SmoothDepth;
        }

        transform.position = myPosSmos;



        // The phase grows by 2.5 per second and is cut back by 200 full turns, which keeps it
        // bounded.
        Waves += (Time.deltaTime * 2.5f);
        if (Waves > H_math.PI2 * 200f)
        {
            Waves -= H_math.PI2 * 200f;
        }
        float Sin = H_math.RADsin(Waves * 0.3f);
        // Tilts up to 4 degrees about x and 5 degrees about z, and turns at 3 × 2.5 = 7.5 degrees
        // per second around its random starting heading.
        transform.rotation = Quaternion.Euler(270f + Sin * 4f, Rotation + Waves * 3f, Sin * 5f);

        if (HitMyselfAfter10seconds > 0f)
        {
            HitMyselfAfter10seconds -= Time.deltaTime;
            if (HitMyselfAfter10seconds < 0f)
            {
                MyMine = null;
            }
        }

        ExploionCheck -= Time.deltaTime;
        if (ExploionCheck < 0f)
        {
            ExploionCheck = 1.2f;
            GameObject[] ShipsInSight = GameObject.FindGameObjectsWithTag("Ship");
            foreach (GameObject ship in ShipsInSight)
            {
                if (ship != MyMine)
                {
                    // myPosSmos is the position just written to the transform, so the 0.45-unit
                    // check uses the floating height.
                    float Dist = H_math.FindDistance3D_opt(ship.transform.position, myPosSmos);
                    if (Dist < 0.45f)
                    {
                        Ship TestedShip = ship.GetComponent<Ship>();

                        T_Core.MySelf.PutEpicWaterSplash(transform.position, 1.2f);

                        // Damage scales with ItPower and is rounded. For example, at 1.5 the three
                        // amounts become 225, 30 and 75.
                        TestedShip.DamageShip(Mathf.RoundToInt(150f * ItPower), Mathf.RoundToInt(20f * ItPower), Mathf.RoundToInt(50f * ItPower), 0, true, false);

                        if (TestedShip.is_Me)
                        {
                            H_camera.ShakeOnce(10f);
                        }
                        else
                        {
                            H_camera.ShakeOnce(3f);
                        }

                        // The loop stops after the first ship hit, so a mine hits at most one
                        // ship.
                        DestroyImmediate(gameObject);
                        break;
                    }
                }
            }
        }

        // Immortal mines skip this countdown and stay until a ship sets them off.
        if (!Immortal)
        {
            Lifetime -= Time.deltaTime;
            if (Lifetime < 0f)
            {
                DestroyImmediate(gameObject);
            }
        }


    }
}
