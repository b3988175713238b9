using UnityEngine;

/// <summary>
/// The camera director. Its transform is the point the main camera pans around: it follows the
/// player's ship smoothly (MidPointSmooth). SetRakurs cuts to a cinematic side camera of the ship
/// for a few seconds, following a target; OffRakurs cuts back to the main camera.
/// </summary>
public class Auto_camera : MonoBehaviour
{
    public static Auto_camera singletone;

    /// <summary>The main camera is in the first person view from the ship's deck.</summary>
    public static bool FirstPerson;
    /// <summary>The director's yaw and the yaw it turns to.</summary>
    public static float TargRot;
    public static float CurRot;
    /// <summary>The smoothed point the director stands on.</summary>
    public static Vector3 MidPointSmooth;

    public H_camera MainCamera;
    /// <summary>The main camera's yaw to come back to after a cinematic.</summary>
    public float Rot_wasZ;

    void Awake()
    {
        singletone = this;
    }

    /// <summary>
    /// Shows the cinematic camera cam for seconds (NewControlling counts them down and calls
    /// OffRakurs), turning it toward follow when one is given.
    /// </summary>
    public static void SetRakurs(Camera cam, float seconds, Transform follow = null)
    {
        if (H_camera.CurCamera == singletone.MainCamera)
            singletone.Rot_wasZ = singletone.MainCamera.Rot_Z;
        NewControlling.cinematic = seconds;
        H_camera.ChangeCamera(cam);
        H_camera.CurCamera.Rot_As_Fallow_object = follow;
    }

    public static void OffRakurs()
    {
        NewControlling.cinematic = 0f;
        H_camera.ChangeCamera(singletone.MainCamera.GetComponent<Camera>());
        singletone.MainCamera.Rot_Z = singletone.MainCamera.Targ_Rot_Z = singletone.Rot_wasZ;
    }

    void LateUpdate()
    {
        if (T_Core.MyShip == null)
            return;
        H_math.Flow(ref MidPointSmooth, T_Core.MyShip.transform.position, 3, 4);
        H_math.Flow(ref CurRot, TargRot, 3, 4);
        transform.position = MidPointSmooth;
    }
}
