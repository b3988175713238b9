/*
 * Serializable pairing of an enemy rank with its list of prefabs, editable in the Inspector and
 * exposed through plain read-write properties.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EnemiesRankPrefabs {

    [SerializeField]
    private EnemiesRanks rank;

    [SerializeField]
    private List<GameObject> prefabs;

    public EnemiesRanks Rank
    {
        get {  return this.rank; }
        set { this.rank = value; }
    }

    public List<GameObject> Prefabs
    {
        get { return this.prefabs; }
        set { this.prefabs = value; }
    }
}
