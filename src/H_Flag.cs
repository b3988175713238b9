/*
 * Shows a fraction flag from an 8-column texture atlas and animates it by swapping meshes from
 * T_Core.MySelf.Anim every 0.04 seconds, starting from a random frame. Its Z rotation comes from
 * its position, with coordinates scaled when the map is shown.
 */
using UnityEngine;

public class H_Flag : MonoBehaviour
{
    public bool AutoSet = true;
    public int FlagIndex;
    int frm;
    float frmcnt;
    UnityEngine.MeshFilter MyMesh;

    public void SetFlag(int index)
    {
        FlagIndex = index;
        // Index 10 gives column 2 and row 1, so the offset is (0.252, -1.753).
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(index % 8 * 0.125f + 0.002f, -1.503f - (index / 8) * 0.25f));
    }
    void Awake()
    {
        MyMesh = GetComponent<UnityEngine.MeshFilter>();

        if (AutoSet)
        {
            if (Events.Singletone != null) FlagIndex = Events.InTownFortFraction; else FlagIndex = 0;
        }
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(FlagIndex % 8 * 0.125f + 0.002f, -1.503f - (FlagIndex / 8) * 0.25f));
        frm = Random.Range(0, 32);

    }
    void Start()
    {
        MyMesh.mesh = T_Core.MySelf.Anim[frm];
    }
    void Update()
    {
        float MyRotY;
        if (NewGlobalMap.MapShowed) MyRotY = transform.position.x * NewGlobalMap.SCALE_COORD + transform.position.z * NewGlobalMap.SCALE_COORD;
        else
            MyRotY = transform.position.x + NewGlobalMap.OFFSET.x + (transform.position.z + NewGlobalMap.OFFSET.z);
        transform.rotation = UnityEngine.Quaternion.Euler(-90, 90, MyRotY);

        frmcnt += Time.deltaTime;
        if (frmcnt > 0.04f)
        {
            frmcnt -= 0.04f;

            if (frmcnt > 0.04f)
            {
                frmcnt -= 0.04f;
            }

            frm++;
            // Frames run from 0 to 37, so Anim must hold at least 38 meshes. The frmcnt steps
            // above subtract at most two intervals per Update.
            if (frm == 38) frm = 0;

            MyMesh.mesh = T_Core.MySelf.Anim[frm];
        }

    }
}
