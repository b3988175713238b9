using System;
using UnityEngine;

/// <summary>
/// One tree or foliage piece that ForestIniter places: prefab index, offset from the forest's
/// zero point, rotation and the tiling values it hands to the piece's Tiler.
/// </summary>
[Serializable]
public struct TreeData
{
    public int prefabID;
    public Vector3 position;
    public Quaternion rotation;
    public float loopSize;
    public int ID;
    public bool isLarge;
}
