/*
 * Holds points in local space with parallel rotations and asset IDs read by index; positions are
 * converted to world space on read, rotations are returned as stored.
 */
using UnityEngine;

public class PointsList : MonoBehaviour {
    [SerializeField] Vector3[] points;
    [SerializeField] Quaternion[] rotations;
    [SerializeField] string[] assetIDs;

    /// <summary>
    /// A point at squared distance 999999 or more is never picked, so with none nearer, or no
    /// points at all, index 0 is returned; ties keep the earlier point.
    /// </summary>
    public int GetClosestPoint (Vector3 position) {
        int minID = 0;
        float minDist = 999999f;
        float newDist;
        for (int i = 0; i < points.Length; i++) {
            newDist = (transform.TransformPoint(points[i]) - position).sqrMagnitude;
            if ((transform.TransformPoint(points[i]) - position).sqrMagnitude < minDist) {
                minID = i;
                minDist = newDist;
            }
        }
        return minID;
    }

    public Vector3 GetPointPosition (int i) {
        return transform.TransformPoint(points[i]);
    }

    public Quaternion GetPointRotation (int i) {
        return rotations[i];
    }

    public string GetPointAssetID (int i) {
        return assetIDs[i];
    }

    public int Count () {
        return points.Length;
    }
}
