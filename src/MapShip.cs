using UnityEngine;

/// <summary>
/// Marker of another player's ship on the global map (tag "MapShip"). The network sets where the
/// ship must be and whether its owner is sailing the map or is inside a location.
/// </summary>
public class MapShip : MonoBehaviour
{
    public bool OwnerOnMap;
    public Vector3 OSM_MustBeHere;

    void Update()
    {
        Vector3 pos = transform.position;
        H_math.Flow(ref pos, OSM_MustBeHere, 3, 4);
        transform.position = pos;
    }
}
