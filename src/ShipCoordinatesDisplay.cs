using UnityEngine;

/// <summary>Cheat overlay: the player ship's world position and heading, under the FPS line.</summary>
public class ShipCoordinatesDisplay : MonoBehaviour
{
    void OnGUI()
    {
        Ship ship = T_Core.MyShip;
        if (ship == null)
            return;
        Vector3 p = ship.transform.position;
        GUI.Label(new Rect(10f, 35f, 400f, 25f), "X " + p.x.ToString("0.000") + "  Z " + p.z.ToString("0.000") + "  rot " + ship.transform.eulerAngles.y.ToString("0"));
    }
}
