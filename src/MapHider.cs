using UnityEngine;

/// <summary>A patch of fog of war on the global map, hiding what lies under it.</summary>
public class MapHider : MonoBehaviour
{
}
