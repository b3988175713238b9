/*
 * Places the trees listed in spawnData under this object and stores each tree's Tiler in the
 * caller's PalmLandList at the same index as its spawnData record.
 */
using UnityEngine;

public class ForestIniter : MonoBehaviour {
    public TreeData[] spawnData;
    public GameObject[] trees;

    public ForestIniter () {
    }

    public void Init (TerrianIniterDet initer, Vector3 zero) {
        // PalmLandList is replaced with a fresh array sized to spawnData, so entry i always
        // belongs to spawnData[i].
        initer.PalmLandList=new Tiler[spawnData.Length];
        GameObject g;
        Tiler til;
        for (int i=0; i<spawnData.Length; i++) {
            Vector3 pos=zero+spawnData[i].position;
            pos=Explore.Singletone.SetZcoordTerra (pos, Explore.Singletone.ConnectedToTerrian, 0.0015f, false);
            g=(GameObject)Instantiate (trees[spawnData[i].prefabID], pos, spawnData[i].rotation, transform);
            til=g.GetComponent<Tiler> ();
            // Every prefab in trees needs a Tiler: a missing one logs an error, and the assignment
            // below then throws.
            if (til==null) {
                Debug.LogError ("fuck");
            }
            til.LoopSize=spawnData[i].loopSize;
            til.LoopSize2X=spawnData[i].loopSize*2;
            til.MyID=spawnData[i].ID;
            til.IsLargeFoliage=spawnData[i].isLarge;
            initer.PalmLandList[i]=til;
        }

    }
}
