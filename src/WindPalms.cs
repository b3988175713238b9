/*
 * Removes this component as soon as it wakes, leaving its GameObject in place.
 */
using UnityEngine;

public class WindPalms : MonoBehaviour
{
    public float mul = 1.5f;

    void Awake()
    {
        Destroy(this);
    }
}
