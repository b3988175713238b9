using UnityEngine;

/// <summary>
/// The camera director. Its transform is the point the main camera pans around: it follows the
/// player's ship smoothly (MidPointSmooth) and turns the main camera onto the enemy it is linked to.
/// SetRakurs cuts to a cinematic side camera of the ship for a few seconds, following a target;
/// OffRakurs cuts back to the main camera.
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
        // Linked to an enemy (its icon at sea, NewControlling.LinkToIt), the main camera's yaw turns onto that ship the
        // shorter way; unlinked, the director keeps the camera's yaw to turn from.
        Ship link = NewControlling.LinkIt >= 0 ? NewControlling.singletone.CamShipLink[NewControlling.LinkIt] : null;
        if (link == null)
            TargRot = CurRot = MainCamera.Rot_Z;
        else
        {
            Vector3 to = link.transform.position - MidPointSmooth;
            TargRot = CurRot + Mathf.DeltaAngle(CurRot, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg);
        }
        H_math.Flow(ref CurRot, TargRot, 3, 4);
        if (link != null)
            MainCamera.Rot_Z = CurRot;
        transform.position = MidPointSmooth;
    }
}
