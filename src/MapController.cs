/*
 * Singleton that owns the Island children and decides from the player's chunk which islands get
 * loaded and which are shown. Awake sets up each island, UpdateIslands shifts the map and re-runs
 * the check, and UnloadResources releases everything through the factories.
 */
using UnityEngine;

public class MapController : SingletonMonoBehaviour<MapController> {
    [SerializeField] ChunksController chunksController;

    Island[] islands;

    protected override void Awake() {
        base.Awake();
        islands = GetComponentsInChildren<Island>();
        foreach (Island i in islands) {
            i.Init(chunksController.chunkSize);
        }
    }

    /// <summary>
    /// Moving the root changes the islands' world positions, so their chunk positions are
    /// recomputed before distances are checked.
    /// </summary>
    public void UpdateIslands (Vector3 offset) {
        transform.position = offset;
        foreach (Island i in islands) {
            i.UpdateChunkedPosition(chunksController.chunkSize);
        }
        OnPlayerPositionChanged(chunksController.GetPlayerChunkedPosition());
    }

    public void OnPlayerPositionChanged (Vector2 newPosition) {
        Debug.Log("Player chunk changed");
        int i = 0;
        float[] newChunkedDistances = new float[islands.Length];
        // Squared chunk distance: an island at chunk (3,4) with the player at (0,0) gives 25, so a
        // preload is requested if its low loading value is at least 25, and it is shown only if
        // its showing value is too.
        for (i = 0; i < islands.Length; i++) {
            newChunkedDistances[i] = (islands[i].GetChunkedPosition() - newPosition).sqrMagnitude;
        }
        for (i = 0; i < islands.Length; i++) {
            if (newChunkedDistances[i] <= islands[i].GetChunckedLoadingRadius()) {
                RecourcesFactoriesManager.GetDLCIslandsFactory().Preload(islands[i].GetResourceID(), islands[i].InstantiateIsland);
            }
            islands[i].SetIslandActive(newChunkedDistances[i] <= islands[i].GetChunckedShowingRadius());
        }
    }

    public int GetIslandsCount () {
        return islands.Length;
    }

    public Island GetIsland (int i) {
        return islands[i];
    }

    public void SetChunksControllerActive (bool active) {
        chunksController.active = active;
    }

    public void HideIslands () {
        foreach (Island i in islands) {
            i.SetIslandActive(false);
        }
    }

    public void UnloadResources () {
        foreach (Island i in islands) {
            i.DestroyIsland();
        }
        RecourcesFactoriesManager.GetDLCIslandsFactory().DestroyAll();
        RecourcesFactoriesManager.GetDLCResourcesFactory().DestroyAll();
    }
}
