using UnityEngine;

/// <summary>
/// An island of the streamed DLC map. NearestLanding is its landing point nearest to the player's
/// ship, where Explore puts the player ashore. Landing loads the island's details scene
/// (IslDetailsPrefab) over it; GoLandingAditionalSetup then hides the low plane, plants the forest
/// and picks the details' landing point nearest to the ship as NearestExitLanding (child 1 the
/// spawn point when it has 4 children, child 2 the point to walk to for leaving).
/// </summary>
public class TerrianIniter : MonoBehaviour
{
    public static Transform NearestExitLanding;

    public GameObject PlaneToHide;
    public string IslDetailsPrefab;
    public Terrain terrain;
    [HideInInspector] public Transform NearestLanding;
    [HideInInspector] public GameObject InitedDetail;
    private LandingPoint[] landings;

    /// <summary>
    /// The loaded details, found in the scene when not known yet.
    /// </summary>
    public GameObject GetInitedDetail
    {
        get
        {
            if (InitedDetail == null)
            {
                TerrianIniterDet det = FindObjectOfType<TerrianIniterDet>();
                if (det != null)
                {
                    InitedDetail = det.gameObject;
                }
            }
            return InitedDetail;
        }
    }

    void Awake()
    {
        landings = GetComponentsInChildren<LandingPoint>(true);
    }

    void Update()
    {
        NearestLanding = NearestTo(landings, T_Core.MyShip.transform.position);
    }

    /// <summary>
    /// The landing point closest to pos; removed ones are skipped, null when none is left.
    /// </summary>
    private static Transform NearestTo(LandingPoint[] points, Vector3 pos)
    {
        Transform nearest = null;
        float best = float.MaxValue;
        foreach (LandingPoint point in points)
        {
            if (point != null)
            {
                float d = (point.transform.position - pos).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    nearest = point.transform;
                }
            }
        }
        return nearest;
    }

    public void GoLandingAditionalSetup()
    {
        TerrianIniterDet det = GetInitedDetail.GetComponent<TerrianIniterDet>();
        PlaneToHide.SetActive(false);
        foreach (ForestIniter forest in det.GetComponentsInChildren<ForestIniter>())
        {
            forest.Init(det, forest.transform.position);
        }
        NearestExitLanding = NearestTo(det.GetComponentsInChildren<LandingPoint>(true), T_Core.MyShip.transform.position);
    }

    /// <summary>
    /// Undoes the landing: the low plane shows again and the details are unloaded.
    /// </summary>
    public void ExitLandingAditionalSetup()
    {
        PlaneToHide.SetActive(true);
        if (InitedDetail != null)
        {
            InitedDetail.GetComponent<TerrianIniterDet>().UnloadAllLocations();
        }
        InitedDetail = null;
        NearestExitLanding = null;
    }

    /// <summary>
    /// Sets the trees of the island and its details between model and billboard for the landing
    /// camera.
    /// </summary>
    public void InitBillboardTrees()
    {
        foreach (MyLOD lod in GetComponentsInChildren<MyLOD>())
        {
            lod.CallUpdate();
        }
        foreach (MyLOD lod in InitedDetail.GetComponentsInChildren<MyLOD>())
        {
            lod.CallUpdate();
        }
    }
}
