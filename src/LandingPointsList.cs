/*
 * Adds one Vector3 per point, read by the same index as the inherited points.
 */
using UnityEngine;

public class LandingPointsList : PointsList {
    [SerializeField] Vector3[] additionalData;

    public Vector3 GetClosestPointAdditionalData (int i) {
        return additionalData [i];
    }
}
