using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Root of an island's details scene, loaded when the player lands on the island. Nearest is the
/// details the player is on; Town tells that the island has a town, whose piers Explore lets the
/// player walk on. Its forest fills PalmLandList; its chunks controller is stopped when the player
/// leaves.
/// </summary>
public class TerrianIniterDet : MonoBehaviour
{
    public static TerrianIniterDet Nearest;
    public bool Town;
    [HideInInspector] public Tiler[] PalmLandList;
    [SerializeField] private ChunksController chunksController;

    public ChunksController GetChunksController
    {
        get { return chunksController; }
    }

    void Awake()
    {
        Nearest = this;
    }

    void OnDestroy()
    {
        if (Nearest == this)
        {
            Nearest = null;
        }
    }

    /// <summary>
    /// Unloads the details scene with everything placed in it.
    /// </summary>
    public void UnloadAllLocations()
    {
        if (gameObject.scene.isLoaded)
        {
            SceneManager.UnloadSceneAsync(gameObject.scene);
        }
    }
}
