/*
 * Floats an iceberg on the sea each frame. At water quality 3 it follows two spawned track points
 * placed 0.1 ahead of and behind it along world z. Otherwise it samples the sea height grid at
 * four points around it, each driving its own bounce. A sine sway is added to pitch and roll, with
 * speed and phase taken from a counter shared by all icebergs.
 */
using UnityEngine;


public class Iceberg : MonoBehaviour
{
    GameObject Wave1, Wave2;
    float SmoothWave1, SmoothWave2, smoothMID;
    float Waves = 0f;
    float WavesSpeedIndivid = 0f;
    float WavesRotationX = 90f;
    float WavesRotationY = 0f;
    /// <summary>
    /// For each sample point, x is the current height and y its vertical speed.
    /// </summary>
    Vector2[] bounce = new Vector2[4];
    private static int Num = 0;
    private float[] height = new float[4];


    private void Awake()
    {
        // Each new iceberg takes the shared counter in turn: 0, 1, 2, 3, 1, 2, 3 and so on. That
        // gives sway speeds 0.65, 0.8, 0.95 and 1.1, with matching start phases.
        WavesSpeedIndivid = 0.65f + Num * 0.15f;
        Waves = Num;
        Num++;
        if (Num > 3) { Num -= 3; }
    }


    // Use this for initialization
    void Start()
    {
        Wave1 = Instantiate(T_Core.MySelf.HQwaterTrackPoint);
        Wave2 = Instantiate(T_Core.MySelf.HQwaterTrackPoint);
    }
    private void OnDestroy()
    {
        if (Wave1 != null)
        {
            Destroy(Wave1);
            Destroy(Wave2);
        }
    }

    // Update is called once per frame
    void Update()
    {

        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
        {
            float y1 = Wave1.transform.position.y;
            float y2 = Wave2.transform.position.y;
            Vector3 dimM = transform.position + Vector3.forward * 0.1f;
            Vector3 dimS = transform.position - Vector3.forward * 0.1f;
            // Each track point keeps its own height while being moved horizontally with the
            // iceberg.
            dimM.y = y1;
            dimS.y = y2;
            H_math.Flow(ref SmoothWave1, dimM.y, 2, 3);
            H_math.Flow(ref SmoothWave2, dimS.y, 2, 3);
            Wave1.transform.position = dimM;
            Wave2.transform.position = dimS;
        }

        Vector3 x = transform.position;

        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
        {
            float y1 = Wave1.transform.position.y;
            float y2 = Wave2.transform.position.y;
            // The iceberg's height follows the mean of the two track points' heights.
            float dim = (y1 + y2) * 0.5f;
            H_math.Flow(ref smoothMID, dim, 3, 4);
            H_math.Flow(ref smoothMID, dim, 2, 3);
            x.y = smoothMID;
        }
        else
        {
            float PerekosMag = .45f;
            Vector3 dimM = transform.position;

            Vector3 from1 = dimM - transform.forward * .4f * 1f,
                to1 = dimM + transform.forward * .4f * 1f,
                from2 = dimM - transform.right * .4f * 1f,
                to2 = dimM + transform.right * .4f * 1f;

            // Samples sit 0.4 units out along the local forward and right axes, raised by 0.025.
            height[0] = SeaHeightGrid.singletone.GetDepth_Point(from1.x, from1.z) + 0.025f;
            height[1] = SeaHeightGrid.singletone.GetDepth_Point(to1.x, to1.z) + 0.025f;
            height[2] = SeaHeightGrid.singletone.GetDepth_Point(from2.x, from2.z) + 0.025f;
            height[3] = SeaHeightGrid.singletone.GetDepth_Point(to2.x, to2.z) + 0.025f;

            for (int i = 0; i < 4; i++)
            {
                // Below its sample, a point gains upward speed at 0.3 per second squared and keeps
                // 60% of that speed on crossing above. Above its sample, it loses 0.4 per second
                // squared and keeps 30% on crossing back below, so it overshoots and settles. For
                // example, from rest 0.1 below with dt 0.02, speed becomes 0.006 and height rises
                // 0.00012.
                if (bounce[i].x < height[i])
                {
                    bounce[i].y += Time.deltaTime * .3f;
                    bounce[i].x += bounce[i].y * Time.deltaTime;
                    if (bounce[i].x >= height[i]) { bounce[i].y *= .6f; }
                }
                else
                {
                    bounce[i].y -= Time.deltaTime * .4f;
                    bounce[i].x += bounce[i].y * Time.deltaTime;
                    if (bounce[i].x < height[i]) { bounce[i].y *= .3f; }
                }
            }

            float bounceMID = (bounce[0].x + bounce[1].x + bounce[2].x + bounce[3].x) * 0.25f;
            x.y = bounceMID;

        }

        transform.position = x;

        float angl = 0f;
        float Pkos = 0f;
        if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3)
        {
            // Pitch comes from the direction between the two track points, using their smoothed
            // heights, and roll stays zero.
            angl = Quaternion.LookRotation(new Vector3(Wave1.transform.position.x, SmoothWave1, Wave1.transform.position.z) - new Vector3(Wave2.transform.position.x, SmoothWave2, Wave2.transform.position.z), Vector3.up).eulerAngles.x;
            Pkos = 0f;
        }
        else
        {
            // The 0.8 span matches the two samples 0.4 each side, and 57.29578 is degrees per
            // radian.
            angl = H_math.GetAngle2D(0f, bounce[0].x * 0.6f, 0.8f, bounce[1].x * 0.6f) * 57.29578f + 90f;
            Pkos = H_math.GetAngle2D(0f, bounce[2].x * 0.6f, 0.8f, bounce[3].x * 0.6f) * 57.29578f + 90f;
        }
        Waves += WavesSpeedIndivid * Time.deltaTime;
		if (Waves > H_math.PI2) { Waves -= H_math.PI2; }
        // The sway has amplitude 0.3 on pitch and half of that on roll.
        float pod = 0.3f * Mathf.Sin(Waves);
        transform.rotation = Quaternion.Euler(angl + pod,
                                            0, Pkos + pod * 0.5f);

    }
}
