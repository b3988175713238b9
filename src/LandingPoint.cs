/*
 * Marks a landing spot and holds a ShipPoint transform reference for it.
 */
using UnityEngine;

public class LandingPoint : MonoBehaviour {
    public Transform ShipPoint;
}
