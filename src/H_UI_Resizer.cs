using UnityEngine;

/// <summary>
/// Root of the interface cameras. It places the UI camera at the distance set by the UI size
/// setting (a negative z; further away shows the interface smaller) and gives the canvas its
/// camera. H_camera moves and scales this root for the stereo view.
/// </summary>
public class H_UI_Resizer : MonoBehaviour
{
    public static H_UI_Resizer singletone;

    public Camera CameraUI;
    public Camera CameraUI_3D;
    public Canvas Canvas;

    void Awake()
    {
        singletone = this;
    }

    /// <summary>Applies the layout at once instead of at the next physics step.</summary>
    public void CallFixedUpdate()
    {
        FixedUpdate();
    }

    void FixedUpdate()
    {
        SavesManager saves = SavesManager.Instance;
        if (saves == null || saves.Settings == null)
            return;

        float distance = saves.Settings.UISize;
        Place(CameraUI, distance);
        Place(CameraUI_3D, distance);
        if (Canvas != null)
            Canvas.worldCamera = CameraUI;
    }

    static void Place(Camera cam, float z)
    {
        if (cam == null)
            return;
        if (cam.transform.localPosition.z != z)
            cam.transform.SetLocalPositionZ(z);
    }
}
