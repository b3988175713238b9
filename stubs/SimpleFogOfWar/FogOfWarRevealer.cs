// Stand-in for the Simple Fog of War asset's revealer: the object it is on opens the fog around it as it moves (no rendering).
using UnityEngine;

namespace SimpleFogOfWar
{
    public class FogOfWarRevealer : MonoBehaviour
    {
        /// <summary>Opens the fog system's cells within its reveal radius of this object's position (map coordinates) each frame.</summary>
        private void Update()
        {
            if (FogOfWarSystem.Instance != null) FogOfWarSystem.Instance.ExternalUpdate(transform.position);
        }
    }
}
