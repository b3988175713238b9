using UnityEngine;

/// <summary>
/// Spins the object around its local z axis at SpeedZ degrees per second. A speed raised from
/// outside (the rotor artefact) eases back to the speed set in the inspector.
/// </summary>
public class H_AnimRotation : MonoBehaviour
{
    public float SpeedZ;

    float RestSpeedZ;

    void Awake()
    {
        RestSpeedZ = SpeedZ;
    }

    void Update()
    {
        transform.Rotate(0f, 0f, SpeedZ * Time.deltaTime, Space.Self);
        H_math.Fade(ref SpeedZ, RestSpeedZ, 300f);
    }
}
