/*
 * Makes a light sway and flicker: its rotation wobbles around a fixed pose, and its intensity
 * moves toward random targets between 0.4 and 1.
 */
using UnityEngine;

public class lampada : MonoBehaviour
{
    public Light Lamp;
    public Color BaseColor;
    public float TargLight;
    public float CurrLight;
    public float LightChangeSpeed;
    public bool LocalRot = true;
    float rot1, rot2;
    void Awake()
    {
        Lamp.shadows = LightShadows.None;
    }
    void Update()
    {
        // The two phases advance at 300 and 210 degrees per second and are wrapped back below 360.
        rot1 += 300f * Time.deltaTime; if (rot1 > 360f) rot1 -= 360f;
        rot2 += 300f * Time.deltaTime * 0.7f; if (rot2 > 360f) rot2 -= 360f;
        if(LocalRot)
        {
            // The wobble terms are scaled by 4 and 5 and added to a fixed base rotation; the other
            // branch wobbles around zero, with a constant 17 on the last axis.
            transform.localRotation = Quaternion.Euler(75.323f + H_math.GRADcos(rot1) * 4f, -210.67f + H_math.GRADcos(rot2)*5f, 10.29f);
        }
        else
        {
            transform.localRotation = Quaternion.Euler(H_math.GRADcos(rot1) * 4f, H_math.GRADcos(rot2) * 5f, 17f);
        }
        
        // LightChangeSpeed serves as a timer here rather than a speed.
        LightChangeSpeed += Time.deltaTime;
        if(LightChangeSpeed > 0.3f)
        {
            TargLight = Random.Range(0.4f, 1f);
            // The timer restarts at a random value between -0.1 and 0.1, so the next target is
            // chosen after 0.2 to 0.4 s.
            LightChangeSpeed = Random.Range(-0.1f, 0.1f);
        }
        H_math.Flow(ref CurrLight, TargLight, 1, 2, false);
        // The light's color is BaseColor scaled by the current level.
        Lamp.color =  BaseColor * CurrLight;

    }
}
