/*
 * Sets the Gizmos color, then draws a solid or wire cube or sphere at the center by GizmoType;
 * other values draw nothing but still change the color.
 */
using UnityEngine;

namespace ExitGames.Client.GUI

{
    using Client.Photon;

    public class GizmoTypeDrawer {


        public static void Draw(Vector3 center, GizmoType type, Color color, float size){

            Gizmos.color = color;

            switch (type){

                case GizmoType.Cube:

                    Gizmos.DrawCube(center, Vector3.one * size);

                    break;

                case GizmoType.Sphere:

                    // Halving makes size a diameter: size 2 gives radius 1, the same span as a
                    // cube of edge 2.
                    Gizmos.DrawSphere(center, (size * 0.5f));

                    break;

                case GizmoType.WireCube:

                    Gizmos.DrawWireCube(center, Vector3.one * size);

                    break;

                case GizmoType.WireSphere:

                    Gizmos.DrawWireSphere(center, (size * 0.5f));

                    break;

            }
        }
    }
}
