using UnityEngine;

/// <summary>
/// Splits the world into square chunks of chunkSize and follows which chunk the player is in.
/// While active, a change of chunk is passed to the MapController it belongs to, which streams the
/// islands around. The player is the player's ship; while the player is ashore or boarding
/// nothing is streamed, as in NewGlobalMap.OpenWorld.
/// </summary>
public class ChunksController : MonoBehaviour
{
    public int chunkSize = 100;
    public bool active = true;

    private MapController map;
    private Vector2 playerChunk;
    private bool chunkKnown;

    void Start()
    {
        map = GetComponentInParent<MapController>();
    }

    /// <summary>
    /// Chunk indices truncate toward zero, like Island.UpdateChunkedPosition, so both compare.
    /// </summary>
    public Vector2 GetPlayerChunkedPosition()
    {
        Vector3 pos = T_Core.MyShip.transform.position;
        return new Vector2((int)(pos.x / chunkSize), (int)(pos.z / chunkSize));
    }

    void Update()
    {
        if (!active || Explore.ExploreMode || T_Core.MyShip == null)
        {
            // After a pause the next active frame reports the chunk again.
            chunkKnown = false;
            return;
        }
        Vector2 chunk = GetPlayerChunkedPosition();
        if (!chunkKnown || chunk != playerChunk)
        {
            chunkKnown = true;
            playerChunk = chunk;
            if (map != null)
            {
                map.OnPlayerPositionChanged(chunk);
            }
        }
    }
}
