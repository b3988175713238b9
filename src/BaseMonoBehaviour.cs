/*
 * Base component that hides the inherited transform with a version that is fetched once and reused
 * on later reads.
 */
using UnityEngine;

public class BaseMonoBehaviour : MonoBehaviour
{
    public Transform transform
    {
        get
        {
            if (!cachedTransform)
            {
                cachedTransform = base.transform;
            }

            return cachedTransform;
        }
    }

    private Transform cachedTransform;
}
