/*
 * Destroys its own game object on Awake, so it never stays in the scene.
 */
using UnityEngine;

public class IOS_only : MonoBehaviour
{
    private void Awake()
    {
        Destroy(gameObject);
    }
}
