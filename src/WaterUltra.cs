/*
 * Crossfades a water surface between serialized profiles. SetWaterTo chooses a target index and
 * stamps a start time. Update then weights the previous and target profiles each frame until the
 * weight reaches 1, and it always advances the water's time. Awake stores the latest instance in
 * the static singletone, and SetWaterTo moves that instance's transform. The static WatFrom and
 * WatTo indices are shared across instances.
 */
using UnityEngine;
using BelroRa.Water; // из утилит


/*
 * В Edit - Scene Settings : GrandCascade_Profile
 */

public class WaterUltra : MonoBehaviour // на карте
{
    [SerializeField]
    public Water water;
    [SerializeField]
    WaterProfile[] WatProfls; // 0 hell ; 1 land ; 2 sea
    public static int WatFrom = 1;
    public static int WatTo = 1;
    public static WaterUltra singletone;
    private float changeCoolDoun;
    private float changeTime;
    [SerializeField]
    private float changeSpeed;
    public Water.WeightedProfile Next;
    /// <summary>
    /// A request is ignored while the cooldown runs unless fast is set. An index of -1 selects
    /// profile 0 and lowers the surface to y -0.05; any other index sits at y -0.01.
    /// </summary>
    public void SetWaterTo(int setW, bool fast = false)
    {
        if ((changeCoolDoun <= 0f) || (fast))
        {
            if (setW == -1) // Выкл.
            {
                setW = 0;
                singletone.transform.position = new Vector3(0f, -0.05f, 0f);
            }
            else
            {
                singletone.transform.position = new Vector3(0f, -0.01f, 0f);
            }

            if (setW != WatTo)
            {
                // The cooldown is computed from the previous blend's speed before changeSpeed is
                // replaced. After a slow 0.03 blend it is 10 / 0.03, about 333 s; after a fast
                // blend it is 10 s.
                changeCoolDoun = 10f / changeSpeed;
                WatFrom = WatTo;
                WatTo = setW;
                changeTime = Time.time;
                if (fast)
                    changeSpeed = 1f;
                else
                    changeSpeed = 0.03f;
            }
        }
    }
    void Awake()
    {
        singletone = this;
    }
    void Start()
    {
        T_Core.MySelf.Sea.SetWaterVisiblity(false);
    }
    void Update()
    {
        if (changeCoolDoun > 0f)
        {
            changeCoolDoun -= Time.deltaTime;
        }

        if (!float.IsNaN(changeTime))
        {
            // The weight rises at changeSpeed per second, so a slow blend takes about 33 s and a
            // fast one 1 s. Clamp01 makes the final weight exactly 1.
            float normalizedTime = Mathf.Clamp01((Time.time - changeTime) * changeSpeed);
            water.ProfilesManager.SetProfiles(new Water.WeightedProfile(WatProfls[WatFrom], 1f - normalizedTime), new Water.WeightedProfile(WatProfls[WatTo], normalizedTime));

            // NaN stops blending until the next SetWaterTo stamps a new start time.
            if (normalizedTime == 1f)
                changeTime = float.NaN;
        }
        water.Time += 0.35f * Time.deltaTime;
    }
}
