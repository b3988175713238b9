using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Switches the global map: LOAD_MAP(n) makes map n current (the events and locations of map n
/// are the ones then streamed and shown), shows its picture and puts the ship where it was left
/// on that map (or at the map's start) with that map's fog. The map picture can be unloaded
/// during a landing to free memory.
/// </summary>
public class MapLoader : MonoBehaviour
{
    public static MapLoader singletone;

    /// <summary>The plane of the global map.</summary>
    public Renderer MapRenderer;
    /// <summary>Resources path of the maps' pictures; map n is MapTexturePath + n.</summary>
    public string MapTexturePath = "Maps/Map";

    void Awake()
    {
        singletone = this;
    }

    public void LOAD_MAP(int mapNumber)
    {
        SavesManager.Profile.map.currentMapNumber = mapNumber;

        ResetLayout();
        BuildNavMesh();
        LoadMapTexture();

        float x = 0f;
        float z = 0f;
        SaveLoadUtils.LoadMap(ref x, ref z);
        SaveLoadUtils.AfterLoadSetup(false, false, false, true, x, z);
    }

    /// <summary>
    /// Clears the streamed map cells: open sea everywhere (grid 0), no tiles and no locations.
    /// The sources hold no map layout data to fill them from.
    /// </summary>
    static void ResetLayout()
    {
        for (int x = 0; x < NewGlobalMap.grid.GetLength(0); x++)
            for (int y = 0; y < NewGlobalMap.grid.GetLength(1); y++)
            {
                if (NewGlobalMap.prefGO[x, y] != null)
                    Destroy(NewGlobalMap.prefGO[x, y]);
                NewGlobalMap.prefGO[x, y] = null;
                NewGlobalMap.grid[x, y] = 0;
                NewGlobalMap.prefLocation[x, y] = string.Empty;
                NewGlobalMap.prefIndex[x, y] = 0;
                NewGlobalMap.prefRotate[x, y] = 0;
                NewGlobalMap.prefScale[x, y] = 1f;
                NewGlobalMap.prefOffsetX[x, y] = 0f;
                NewGlobalMap.prefOffsetY[x, y] = 0f;
                NewGlobalMap.prefCollider[x, y] = false;
                NewGlobalMap.prefQ_UP[x, y] = false;
                NewGlobalMap.prefQ_DOWN[x, y] = false;
                NewGlobalMap.prefQ_LEFT[x, y] = false;
                NewGlobalMap.prefQ_RGHT[x, y] = false;
                NewGlobalMap.waterIndex[x, y] = false;
            }
    }

    /// <summary>
    /// Builds the nav mesh that FindPath queries, in grid units: one outline per run of land cells
    /// (grid 1 or 2) in a row.
    /// </summary>
    static void BuildNavMesh()
    {
        List<List<Vector3>> contours = new List<List<Vector3>>();
        for (int y = 0; y < NewGlobalMap.grid.GetLength(1); y++)
            for (int x = 0; x < NewGlobalMap.grid.GetLength(0); x++)
            {
                if (NewGlobalMap.grid[x, y] != 1 && NewGlobalMap.grid[x, y] != 2) continue;
                int start = x;
                while (x + 1 < NewGlobalMap.grid.GetLength(0) && (NewGlobalMap.grid[x + 1, y] == 1 || NewGlobalMap.grid[x + 1, y] == 2)) x++;
                contours.Add(new List<Vector3> { new Vector3(start, 0, y), new Vector3(start, 0, y + 1), new Vector3(x + 1, 0, y + 1), new Vector3(x + 1, 0, y) });
            }
        NewGlobalMap.mesh = new LctNavMesh();
        NewGlobalMap.mesh.CleanUp();
        NewGlobalMap.mesh.CreateMesh(contours);
    }

    public void LoadMapTexture()
    {
        if (MapRenderer != null)
            MapRenderer.material.mainTexture = Resources.Load<Texture2D>(MapTexturePath + SavesManager.Profile.map.currentMapNumber);
    }

    public void UnloadMapTexture()
    {
        if (MapRenderer != null)
            MapRenderer.material.mainTexture = null;
    }
}
