/*
 * Moves a decorative ship so it floats on the sea. Each frame it sets the ship's height and pitch,
 * then adds a small sine sway to its visual child. At water quality 3, when two wave track objects
 * were spawned in Start, height and pitch come from those two points placed fore and aft.
 * Otherwise nine sea-grid samples are each followed by a springy height value and averaged. A
 * static counter staggers the sway speed and phase between instances.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShipDecorative : MonoBehaviour
{
    private static int Num = 0;
    private GameObject Wave1;
    private GameObject Wave2;
    private float SmoothWave1;
    private float SmoothWave2;
    private float smoothMID;
    public Transform MyVisualTransform;
    public Renderer Parus;
    private float WavesRotationX = 90;
    private float Waves;
    private float WavesSpeedIndivid;
    private float WavesRotationY;
    /// <summary>
    /// Per sample: x is the shown height, y is its vertical velocity.
    /// </summary>
    private Vector2[] bounce = new Vector2[9];//vector.y means speed of visual position from x to y.
    private float[] height = new float[9];

    private void OnDestroy()
    {
        // Wave1 and Wave2 are created together in Start, so checking one covers both.
        if (Wave1 != null)
        {
            Destroy(Wave1);
            Destroy(Wave2);
        }
    }
    private void Start()
    {
        // -0.85 is the offset that Ship's sail scroll uses for a fully furled sail.
        Parus.material.SetTextureOffset("_MainTex", new Vector2(0f,-0.85f));
        Parus.material.SetTextureOffset("_BumpMap", new Vector2(0f, -0.85f));

        if (T_Core.MySelf != null)
        {
            Wave1 = Instantiate(T_Core.MySelf.HQwaterTrackPoint);
            Wave2 = Instantiate(T_Core.MySelf.HQwaterTrackPoint);
        }
    }
    private void Awake()
    {
        // Requires a grandchild at index 0,0; the visual model rotates there while the root only
        // moves.
        MyVisualTransform = transform.GetChild(0).GetChild(0);
        WavesSpeedIndivid = 0.65f + Num * 0.15f;
        // Num runs 0,1,2,3,1,2,3,… across instances, giving sway speeds 0.65, 0.8, 0.95, 1.1 and
        // matching start phases.
        Waves = Num;

        Num++;
        if (Num > 3)
        {
            Num -= 3;
        }
    }

    void Update()
    {
        // Highest water quality uses the two spawned wave track points; other levels sample the
        // sea grid, as does any level without them. Wave1 and Wave2 exist only if T_Core.MySelf was set in Start.
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3 && Wave1 != null)
        {
            // Each point keeps its current y and moves only in x and z, half a unit ahead of and
            // behind the ship along its visual up axis. The y values are fed through H_math.Flow
            // into SmoothWave1/2 for the pitch below.
            float drop = Wave1.transform.position.y;
            float rod = Wave2.transform.position.y;
            Vector3 PositionFoldDrop = transform.position + MyVisualTransform.up * 0.5f;
            Vector3 PositionFoldRod = transform.position - MyVisualTransform.up * 0.5f;
            PositionFoldDrop.y = drop;
            PositionFoldRod.y = rod;
            H_math.Flow(ref SmoothWave1, PositionFoldDrop.y, 2, 3);
            H_math.Flow(ref SmoothWave2, PositionFoldRod.y, 2, 3);
            Wave1.transform.position = PositionFoldDrop;
            Wave2.transform.position = PositionFoldRod;
        }

        Vector3 pos = transform.position;
        float mid = 0;
        float fullength = 0.55f;

        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3 && Wave1 != null)
        {
            // Height is the mean of the two points, passed through H_math.Flow twice into
            // smoothMID.
            mid = (Wave1.transform.position.y + Wave2.transform.position.y) * 0.5f;
            H_math.Flow(ref smoothMID, mid, 3, 4);
            H_math.Flow(ref smoothMID, mid, 2, 3);
            pos.y = smoothMID;
        }
        else
        {
            Vector3 mid_pos = transform.position;
            // Sample layout: the stern is 0.65 back and the bow 0.55 forward, the sides are 0.11
            // out, and each has a half-distance twin. Every depth is raised by 0.025.
            Vector3 base_pos_side = mid_pos- transform.forward* (fullength+0.1f);
            Vector3 firepos_side = mid_pos + transform.forward * fullength;
            Vector3 base_pos_left = mid_pos - transform.right * 0.1f * 1.1f;
            Vector3 firepos_left = mid_pos + transform.right * 0.1f * 1.1f;
            Vector3 base_pos_side_half = mid_pos - transform.forward * (fullength + 0.1f)*0.5f;
            Vector3 firepos_side_half = mid_pos + transform.forward * fullength*0.5f;
            Vector3 base_pos_left_half = mid_pos - transform.right * 0.1f * 0.5f;
            Vector3 firepos_left_half = mid_pos + transform.right * 0.1f * 0.5f;




            height[0] = SeaHeightGrid.singletone.GetDepth_Point(mid_pos.x, mid_pos.z) + 0.025f;
            height[1] = SeaHeightGrid.singletone.GetDepth_Point(base_pos_side.x, base_pos_side.z) + 0.025f;
            height[2] = SeaHeightGrid.singletone.GetDepth_Point(firepos_side.x, firepos_side.z) + 0.025f;
            height[3] = SeaHeightGrid.singletone.GetDepth_Point(base_pos_left.x, base_pos_left.z) + 0.025f;
            height[4] = SeaHeightGrid.singletone.GetDepth_Point(firepos_left.x, firepos_left.z) + 0.025f;
            height[5] = SeaHeightGrid.singletone.GetDepth_Point(base_pos_side_half.x, base_pos_side_half.z) + 0.025f;
            height[6] = SeaHeightGrid.singletone.GetDepth_Point(firepos_side_half.x, firepos_side_half.z) + 0.025f;
            height[7] = SeaHeightGrid.singletone.GetDepth_Point(base_pos_left_half.x, base_pos_left_half.z) + 0.025f;
            height[8] = SeaHeightGrid.singletone.GetDepth_Point(firepos_left_half.x, firepos_left_half.z) + 0.025f;

            for (int i = 0; i < 9; i++)
            {
                // A damped spring. Below its target the sample accelerates up by 0.3·dt and keeps
                // 60% of its speed on crossing. Above it, it accelerates down by 0.4·dt and keeps
                // 30% on crossing, so it settles into a fading bob.
                if (bounce[i].x < height[i])
                {
                    bounce[i].y += Time.deltaTime * 0.3f;
                    bounce[i].x += bounce[i].y * Time.deltaTime;
                    if (bounce[i].x >= height[i])
                    {
                        bounce[i].y *= 0.6f;
                    }
                }
                else
                {
                    bounce[i].y -= Time.deltaTime * 0.4f;
                    bounce[i].x += bounce[i].y * Time.deltaTime;
                    if (bounce[i].x < height[i])
                    {
                        bounce[i].y *= 0.3f;
                    }
                }
            }

            // Averages samples 1–8, leaving out the centre sample 0.
            mid = (bounce[1].x + bounce[2].x + bounce[3].x + bounce[4].x +
                    bounce[5].x + bounce[6].x + bounce[7].x + bounce[8].x) * 0.125f;
            pos.y = mid;
        }
        transform.position = pos;


        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3 && Wave1 != null)
        {
            // Pitch follows the line from the aft point to the fore point, using the smoothed
            // heights; +90 matches the default WavesRotationX of 90.
            WavesRotationX = Quaternion.LookRotation(
                 new Vector3(Wave1.transform.position.x, SmoothWave1, Wave1.transform.position.z) - new Vector3(Wave2.transform.position.x, SmoothWave2, Wave2.transform.position.z)
             , Vector3.up).eulerAngles.x + 90;
        }
        else
        {
            // Bow/stern pairs are 1.2 apart (full) and 0.6 apart (half). Heights are scaled by
            // 0.6, and the angle is converted to degrees by 57.29578 before the two are averaged.
            float BowAngl = H_math.GetAngle2D(fullength*2 + 0.1f, bounce[2].x * 0.6f, 0f, bounce[1].x * 0.6f) * 57.29578f;
            float SternAngle = H_math.GetAngle2D(fullength + 0.05f, bounce[6].x * 0.6f, 0f, bounce[5].x * 0.6f) * 57.29578f;
            WavesRotationX = (  BowAngl + SternAngle) * 0.5f;
        }

        Waves += WavesSpeedIndivid * Time.deltaTime;

        if (Waves > H_math.PI2)
        {
            Waves -= H_math.PI2;
        }

        // The sway adds up to 0.3° of pitch and 0.15° of roll.
        float PI1ofset = Mathf.Sin(Waves) * 0.3f;
        MyVisualTransform.localRotation = Quaternion.Euler(
            WavesRotationX + PI1ofset,
            0,
            PI1ofset*0.5f);
    }
}
