using UnityEngine;

/// <summary>
/// Gates of a location. Setting Opened opens them once: their animation plays and their colliders
/// stop blocking the way.
/// </summary>
public class Gates : MonoBehaviour
{
    public bool Opened;
    private bool wasOpened;

    void Update()
    {
        if (Opened && !wasOpened)
        {
            wasOpened = true;
            Animation anim = GetComponent<Animation>();
            if (anim != null)
            {
                anim.Play();
            }
            foreach (Collider col in GetComponentsInChildren<Collider>())
            {
                col.enabled = false;
            }
        }
    }
}
