/*
 * Cross-fades a full mesh and a camera-facing billboard using the squared distance to the camera.
 * It writes separate _ICutoff values into property blocks and toggles each part's visibility.
 * CallUpdate runs once from Start and is public for later refreshes.
 */
using UnityEngine;

public class MyLOD : MonoBehaviour
{
    public float LOD_jump;
    public GameObject NotLOLDED;
    public Renderer BBoard;
    public MeshRenderer GetFadeInMtrl;
    Material FadeIn;
    Material FadeOut;
    MaterialPropertyBlock fadeInProps;
    MaterialPropertyBlock fadeOutProps;
    float cutoff;
    public float oldCutoffMesh = .5f;
    public float oldCutoffBillboard = .5f;


    void Start()
    {
        fadeInProps = new MaterialPropertyBlock();
        fadeOutProps = new MaterialPropertyBlock();


        CallUpdate();
    }

    public void CallUpdate()
    {
        float Dist;
        Dist = (BBoard.transform.position - H_camera.CurCamera.transform.position).sqrMagnitude;
        // Example: with LOD_jump at 4 and a squared distance of 4.5, distvalue is 0.9. The mesh
        // cutoff becomes 0.95 and the billboard cutoff 0.55, and each cutoff is clamped below at
        // 0.5.
        float distvalue = Dist - LOD_jump; 
        distvalue *= 1.8f;
        cutoff = 0.5f + distvalue * 0.5f;

        if (cutoff < .5f)
        {
            cutoff = .5f;
        }

        // Work is done only when the cutoff changed since the last call. The mesh is hidden once
        // distvalue reaches 1.
        if (cutoff != oldCutoffMesh)
        {
            oldCutoffMesh = cutoff;

            if (GetFadeInMtrl != null && cutoff >= .5f && cutoff <= 1.0f)
            {
                fadeInProps.SetFloat("_ICutoff", cutoff);
                GetFadeInMtrl.SetPropertyBlock(fadeInProps);
            }

            if (cutoff < 1.0f && NotLOLDED.activeSelf == false)
                NotLOLDED.SetActive(true);

            if (cutoff >= 1.0f && NotLOLDED.activeSelf == true)
                NotLOLDED.SetActive(false);
        }



        cutoff = 1.0f - (distvalue * 0.5f);

        if (cutoff < .5)
        {
            cutoff = .5f;
        }

        // The billboard is disabled whenever distvalue is zero or less, that is, when the squared
        // distance is at or below LOD_jump.
        if (cutoff != oldCutoffBillboard)
        {
            oldCutoffBillboard = cutoff;

            if (cutoff >= .5 && cutoff <= 1.0f)
            {
                fadeOutProps.SetFloat("_ICutoff", cutoff);
                BBoard.SetPropertyBlock(fadeOutProps);
            }

            if (cutoff < 1.0f && BBoard.enabled == false)
                BBoard.enabled = true;

            if (cutoff >= 1.0f && BBoard.enabled == true)
                BBoard.enabled = false;
        }

        // The billboard turns only about the vertical axis, to match the camera's yaw.
        if (BBoard.enabled)
            BBoard.transform.rotation = Quaternion.Euler(0f, H_camera.CurCamera.transform.rotation.eulerAngles.y, 0f);


    }
}
