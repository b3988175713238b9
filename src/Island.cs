/*
 * Tracks one streamed island: its radii in chunk units, its chunk position, and a three-state life
 * cycle of Unloaded, Loaded (instance exists but hidden) and Shown. MapController feeds it chunk
 * distances, the DLC islands factory calls InstantiateIsland when the load finishes,
 * SetIslandActive then switches visibility, and DestroyIsland drops the references before the
 * factory destroys the copies. A show request made while unloaded is remembered and applied once
 * the load completes.
 */
using UnityEngine;


public class Island : MonoBehaviour {
    [SerializeField] string islandResourceID;
    public float highLoadingRadius;
    public float lowLoadingRadius;
    public float showingRadius;

    public IslandState state;
    public int chunkedHighLoadingRadius;
    public int chunkedLowLoadingRadius;
    public int chunkedshowingRadius;
    public Vector2 chunkedPosition;

    private bool showOnLoad;
    private GameObject island;
    public TerrianIniter terrainIniter;

    /// <summary>
    /// Radii become squared whole-chunk counts so they compare directly with squared chunk
    /// distances; radius 250 with chunkSize 100 gives (int)2.5 = 2, stored as 4.
    /// </summary>
    public void Init (int chunkSize) {
        chunkedHighLoadingRadius = (int)(highLoadingRadius / chunkSize) * (int)(highLoadingRadius / chunkSize);
        chunkedLowLoadingRadius = (int)(lowLoadingRadius / chunkSize) * (int)(lowLoadingRadius / chunkSize);
        chunkedshowingRadius = (int)(showingRadius / chunkSize) * (int)(showingRadius / chunkSize);
        UpdateChunkedPosition (chunkSize);
    }

    public void UpdateChunkedPosition (int chunkSize) {
        chunkedPosition = new Vector2((int)(transform.position.x / chunkSize), (int)(transform.position.z / chunkSize));
    }

    public Vector2 GetChunkedPosition () {
        return chunkedPosition;
    }

    /// <summary>
    /// The arguments match the factory callback signature; the instance itself is looked up by
    /// islandResourceID.
    /// </summary>
    public void InstantiateIsland (string ID, GameObject g) {
        state = IslandState.Loaded;
        island = RecourcesFactoriesManager.GetDLCIslandsFactory().GetAsset(islandResourceID);
        terrainIniter = island.GetComponent<TerrianIniter>();
        if (showOnLoad) {
            showOnLoad = false;
            island.transform.position = MapController.Instance.transform.position;
            island.SetActive(true);
            state = IslandState.Shown;
        } else {
            island.SetActive(false);
        }
    }

    public int GetChunckedLoadingRadius () {
        return chunkedLowLoadingRadius;
    }

    public int GetChunckedShowingRadius () {
        return chunkedshowingRadius;
    }

    public string GetResourceID () {
        return islandResourceID;
    }

    public void SetIslandActive (bool active) {
        if (active && state == IslandState.Loaded) {
            island.transform.position = MapController.Instance.transform.position;
            island.SetActive(true);
            state = IslandState.Shown;
        }

        else if (!active && state == IslandState.Shown) {
            island.SetActive(false);
            state = IslandState.Loaded;
        }

        else if (active && state == IslandState.Unloaded) {
            showOnLoad = true;
        }
    }

    public void DestroyIsland () {
        island = null;
        terrainIniter = null;
        state = IslandState.Unloaded;
    }
}
