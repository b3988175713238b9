using UnityEngine;

/// <summary>
/// A 3D interface image; its renderer starts shown or hidden by StartVisiblity, and H_UI_label
/// children take the same start visibility.
/// </summary>
public class H_UI_image : MonoBehaviour
{
    public bool StartVisiblity = true;

    void Awake()
    {
        Renderer r = GetComponent<Renderer>();
        if (r != null)
            r.enabled = StartVisiblity;
    }
}
