using UnityEngine;

/// <summary>
/// Tiling values of a placed tree or foliage piece, set by ForestIniter from its TreeData.
/// LoopSize2X is twice LoopSize.
/// </summary>
public class Tiler : MonoBehaviour
{
    public float LoopSize;
    public float LoopSize2X;
    public int MyID;
    public bool IsLargeFoliage;
}
