/*
 * Keeps the skybox mesh on the current camera, slightly below it, each frame.
 */
using UnityEngine;

public class SkyBoxAlign : MonoBehaviour {

    public static MeshRenderer MyRneder;

    void Awake() {
        MyRneder = GetComponent<MeshRenderer>();
    }
    void LateUpdate() {
        transform.position = H_camera.CurCamera.transform.position - Vector3.up*0.07f;
    }
}
