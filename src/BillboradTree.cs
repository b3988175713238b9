/*
 * Serializable tree record holding a position, offset, loop size, two byte ids and an enabled
 * flag.
 */
using System;

[Serializable]
public struct BillboradTree {
    public UnityEngine.Vector3 position;
    public UnityEngine.Vector2 offset;
    public float loopSize;
    public byte ID;
    public byte meshID;
    public bool enabled;
}
