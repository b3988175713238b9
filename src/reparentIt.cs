using UnityEngine;

/// <summary>
/// Marks an object spawned at sea under another object: on start it leaves its parent so it
/// outlives it, and Explore.DestroySeaContent finds and removes it before a landing.
/// </summary>
public class reparentIt : MonoBehaviour
{
    void Start()
    {
        transform.SetParent(null, true);
    }
}
