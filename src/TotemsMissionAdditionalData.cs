using UnityEngine;

/// <summary>
/// Sits on the root of a treasure-land location. CentralBG holds one central backdrop per
/// Explore.LocationBG_Type; the last child of each is the opened gates, shown by Explore.OpenGates.
/// </summary>
public class TotemsMissionAdditionalData : MonoBehaviour
{
    public GameObject[] CentralBG;
}
