/*
 * Wraps a native pathfinding library called through P/Invoke, turning Unity world points into 2D
 * points by taking x and z, and turning native results back into world points with y set to 0.
 * Contours are fed point by point, each closed with EndPoligon, before createMesh builds a mesh
 * whose handle is kept in a list; the mesh's edge points are then copied into the public mesh
 * array. GetPath asks the library for a route and reads it back point by point into an LctPath,
 * and DrawEdges draws point pairs as debug lines. The native calls share library-side state, so
 * building, querying and reading back must happen in that order.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;

public class LctNavMesh
{
    public Vector3[] mesh;

    [DllImport("pathfinder")]
    private static extern void AppendPoint(float x, float y);

    [DllImport("pathfinder")]
    private static extern void EndPoligon();

    [DllImport("pathfinder")]
    private static extern int createMesh();

    [DllImport("pathfinder")]
    private static extern bool getPath(int mesh, float x1, float y1, float x2, float y2, float radius, float angles, float extClear, bool bezier);

    [DllImport("pathfinder")]
    private static extern float getPathPointX(int i);

    [DllImport("pathfinder")]
    private static extern float getPathPointY(int i);

    [DllImport("pathfinder")]
    private static extern tmpPPoint getPathPoint(int i);

    [DllImport("pathfinder")]
    private static extern int getPathLength();

    [DllImport("pathfinder")]
    private static extern void cleanUp();

    [DllImport("pathfinder")]
    private static extern int getMeshLength();

    [DllImport("pathfinder")]
    private static extern float getMeshPointX(int i);

    [DllImport("pathfinder")]
    private static extern float getMeshPointY(int i);

    [DllImport("pathfinder")]
    private static extern void getMeshEdges(int mesh);

    [DllImport("pathfinder")]
    private static extern bool inPoligon(int mesh, float start_x, float start_y, float x, float y);

    private List<int> meshes;

    private bool inited;

    private Vector3 startPoint;

    public LctNavMesh()
    {
        this.meshes = new List<int>();
        this.inited = false;
        this.startPoint = Vector3.zero;
    }

    /// <summary>
    /// Appends the corners (x,y), (x,y+h), (x+w,y+h), (x+w,y) and closes them as one polygon; it
    /// does not call createMesh itself.
    /// </summary>
    public void createDomain(Rect domain)
    {
        AppendPoint(domain.position.x, domain.position.y);
        AppendPoint(domain.position.x, domain.position.y + domain.height);
        AppendPoint(domain.position.x + domain.width, domain.position.y + domain.height);
        AppendPoint(domain.position.x + domain.width, domain.position.y);
        EndPoligon();
    }

    public int CreateMesh(List<List<Vector3>> contours)
    {
        foreach (List<Vector3> contour in contours)
        {
            foreach (Vector3 v in contour) AppendPoint(v.x, v.z);
            EndPoligon();
        }
        // Stores the native handle; the method returns its position in this list (the first mesh
        // gives 0), not the handle itself.
        meshes.Add(createMesh());

        getMeshEdges(0);
        List<Vector3> tempMesh = new List<Vector3>();
        int len = getMeshLength();
        Debug.Log(len);
        for (int i = 0; i < len; i++)
        {
            Vector3 p = new Vector3(getMeshPointX(i), 0, getMeshPointY(i));
            tempMesh.Add(p);
        }
        mesh = tempMesh.ToArray();
        tempMesh = null;
        inited = true;
        return meshes.Count - 1;
    }

    public void CleanUp()
    {
        cleanUp();
    }

    public LctPath GetPath(int mesh, float x1, float y1, float x2, float y2, float radius, float angles, bool bezier)
    {
        // On success the native path is read point by point; each native point's x,y becomes world
        // x,z with y 0, and its bezier flag is copied.
        bool result = getPath(mesh, x1, y1, x2, y2, radius, angles, 0.5f, false);
        if (result)
        {
            int len = getPathLength();
            LctPath pLct = new LctPath(len);
            for (int i = 0; i < len; i++)
            {
                tmpPPoint pathPoint = getPathPoint(i);
                pLct[i] = new Vector3(pathPoint.x,0, pathPoint.y);
                pLct.Bezier(i, pathPoint.bezier);
            }
            return pLct;
        }
        else
        {
            // A failed search yields an empty path with Length 0 rather than null.
            LctPath pLct = new LctPath(0);
            return pLct;
        }
        
    }

    public bool isInPoligon(int meshID,Vector3 begin, Vector3 end)
    {
        return inPoligon(meshID, begin.x, begin.z, end.x, end.z);
    }

    /// <summary>
    /// Tests from the point set by SetAlwaysReachablePoint, which is Vector3.zero until set.
    /// </summary>
    public bool isInPoligon(int meshID, Vector3 end)
    {
        return inPoligon(meshID, startPoint.x, startPoint.z, end.x, end.z);
    }

    public Vector3 GetStartPoint()
    {
        return startPoint;
    }

    public void SetAlwaysReachablePoint(Vector3 point)
    {
        startPoint = point;
    }

    /// <summary>
    /// Reads points in pairs, each pair one line, scaled per axis then shifted; for example
    /// (100,0,100) becomes (0.97,0,2.03).
    /// </summary>
    public static void DrawEdges(ICollection<Vector3> points)
    {
        Color c = Color.white;
        Vector3 p1 = Vector3.zero;
        Vector3 p2 = Vector3.zero;
        Vector3 fac = new Vector3(0.0318f, 0, 0.031f);
        Vector3 shift = new Vector3(-2.21f, 0, -1.07f);
        IEnumerator<Vector3> i = points.GetEnumerator();
        while (i.MoveNext())
        {
            p1 = Vector3.Scale(i.Current, fac) + shift;
            i.MoveNext();
            p2 = Vector3.Scale(i.Current, fac) + shift;
            Debug.DrawLine(p1, p2, c);
        }
    }
}

/// <summary>
/// One path point with an integer Bezier flag copied from the native result.
/// </summary>
public struct PPoint
{
    public Vector3 p;
    public int isBezier;
    public PPoint(Vector3 p,int b)
    {
        this.p = p;
        isBezier = b;
    }
}

public class LctPath
{
    public Vector3 this[int i]
    {
        get { return path[i].p; }
        set { path[i].p = value; }
    }

    /// <summary>
    /// Unlike the indexer, returns null instead of throwing when i is out of range.
    /// </summary>
    public PPoint? get(int i)
    {
        if (i < path.Length && i >= 0)
            return path[i];
        else
            return null;
    }

    public int Length { get { if (path != null) return path.Length; else return 0; } }

    public int isBezier(int i)
    {
        return path[i].isBezier;
    }

    public void Bezier(int i, int b)
    {
        path[i].isBezier = b;
    }

    /// <summary>
    /// Copies point and flag by index, so dest must be at least as long as this path.
    /// </summary>
    public void CopyTo(LctPath dest)
    {
        int i = 0;
        foreach (var item in path)
        {
            dest[i] = item.p;
            dest.Bezier(i, item.isBezier);
            i++;
        }
    }

    private PPoint[] path;

    public LctPath(int size)
    {
        this.path = new PPoint[size];
    }

}
