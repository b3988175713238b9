using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places locations (towns, forts, map tiles, quest spots) by key. A key is the name of a
/// location prefab of the scene (Locations); other keys are read from Resources, and those are
/// kept loaded between LoadResources and UnloadResources (a landing unloads them to free memory).
/// Ship hulls come from List.
/// </summary>
public class Location_Load : MonoBehaviour
{
    public static Location_Load singletone;

    /// <summary>A ShipParams id that the next ship to wake takes as its configuration (then it is cleared).</summary>
    public static string ReconfigCreatures = string.Empty;

    public PrefabList List;
    public GameObject[] Locations;
    /// <summary>Resources keys loaded by LoadResources.</summary>
    public string[] ResourceLocations;
    /// <summary>Where the player's ship appears at the last town loaded with the spawn flag.</summary>
    public Transform PlayerSpoun;
    /// <summary>Name of the child of a location that marks the player's spawn point.</summary>
    public string SpawnPointName = "PlayerSpoun";

    private readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

    void Awake()
    {
        singletone = this;
    }

    /// <summary>
    /// Places a copy of the location key at the map position pos (on the sea: pos scaled by
    /// NewGlobalMap.SCALE_COORD, less the sea's OFFSET) turned rot degrees. With setPlayerSpoun its spawn
    /// child becomes PlayerSpoun. microEvent marks the spot of a micro event (placed the same way).
    /// </summary>
    public GameObject LOAD(string key, Vector3 pos, float rot, bool setPlayerSpoun, bool microEvent = false)
    {
        pos = pos * NewGlobalMap.SCALE_COORD - NewGlobalMap.OFFSET;
        GameObject prefab = Find(key);
        GameObject location;
        if (prefab != null)
        {
            location = Instantiate(prefab, pos, Quaternion.Euler(0f, rot, 0f));
        }
        else
        {
            Debug.LogWarning("Location_Load: no location " + key);
            location = new GameObject();
            location.transform.position = pos;
            location.transform.rotation = Quaternion.Euler(0f, rot, 0f);
        }
        location.name = key;
        location.SetActive(true);

        if (setPlayerSpoun)
        {
            Transform spawn = location.transform.Find(SpawnPointName);
            PlayerSpoun = spawn != null ? spawn : location.transform;
        }
        return location;
    }

    GameObject Find(string key)
    {
        foreach (GameObject location in Locations)
            if (location != null && location.name == key)
                return location;

        GameObject prefab;
        if (!loaded.TryGetValue(key, out prefab) || prefab == null)
        {
            prefab = Resources.Load<GameObject>(key);
            loaded[key] = prefab;
        }
        return prefab;
    }

    public void LoadResources()
    {
        foreach (string key in ResourceLocations)
            Find(key);
    }

    public void UnloadResources()
    {
        loaded.Clear();
    }
}
