using UnityEngine;

/// <summary>
/// A glow effect (repair, fast reload) that follows attachto. Its tint is (1, GBcolors, GBcolors)
/// at Alpha; the ship's artefact drives both each frame, and once it stops the glow fades out by
/// itself and is removed.
/// </summary>
public class FxTexTrans : MonoBehaviour
{
    public GameObject attachto;
    public float GBcolors;
    public float Alpha;

    Material MyMtrl;

    void Awake()
    {
        Renderer rend = GetComponent<Renderer>();
        if (rend != null) MyMtrl = rend.material;
    }

    void LateUpdate()
    {
        H_math.Fade(ref Alpha, 0f, 0.5f);
        if (attachto == null || Alpha <= 0f)
        {
            Destroy(gameObject);
            return;
        }
        transform.position = attachto.transform.position;
        if (MyMtrl != null) MyMtrl.color = new Color(1f, GBcolors, GBcolors, Alpha);
    }
}
