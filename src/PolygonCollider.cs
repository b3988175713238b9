using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The walkable outline of a ship's deck for boardings: a polygon in the ship's local space, flat in
/// x and z, plus the box where crews cross to a ship alongside. At a boarding Explore joins both
/// decks and that area into one outline, walls it in with BuildWallCollider and removes the walls
/// with Clean afterwards.
/// </summary>
public class PolygonCollider : MonoBehaviour
{
    [SerializeField] private Vector3[] points = new Vector3[0];
    public BoxCollider boardingArea;

    private GameObject walls;
    private const float WallHeight = 0.2f;
    private const float WallThickness = 0.01f;
    private const float Eps = 1e-5f;

    private struct Segment
    {
        public Vector3 a, b;
    }

    public Vector3[] GetPoints()
    {
        return points;
    }

    public void SetPoints(Vector3[] newPoints)
    {
        points = newPoints;
    }

    /// <summary>
    /// The boarding area's box as its four corners in this collider's space.
    /// </summary>
    public Vector3[] GetBoardingAreaAsPolygon()
    {
        return BoxToPolygon(boardingArea);
    }

    /// <summary>
    /// Of this ship's and the other ship's boarding areas, the one with the smaller surface, in this
    /// collider's space, so the crossing fits both hulls.
    /// </summary>
    public Vector3[] GetSmallestBoardingAreaAsPolygon(PolygonCollider other)
    {
        Vector3[] mine = GetBoardingAreaAsPolygon();
        Vector3[] theirs = BoxToPolygon(other.boardingArea);
        return Mathf.Abs(SignedArea(theirs)) < Mathf.Abs(SignedArea(mine)) ? theirs : mine;
    }

    /// <summary>
    /// This polygon moved from this collider's space into the space of target.
    /// </summary>
    public Vector3[] GetPolygonTransformed(PolygonCollider target)
    {
        Vector3[] result = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            result[i] = target.transform.InverseTransformPoint(transform.TransformPoint(points[i]));
        }
        return result;
    }

    private Vector3[] BoxToPolygon(BoxCollider box)
    {
        Vector3 h = box.size * 0.5f;
        Vector3[] corners = { new Vector3(-h.x, 0, -h.z), new Vector3(h.x, 0, -h.z), new Vector3(h.x, 0, h.z), new Vector3(-h.x, 0, h.z) };
        for (int i = 0; i < corners.Length; i++)
        {
            corners[i] = transform.InverseTransformPoint(box.transform.TransformPoint(box.center + corners[i]));
        }
        return corners;
    }

    /// <summary>
    /// The outer outline of the union of this polygon and other (both in this collider's space), in
    /// x and z: the pieces of each polygon's edges that lie outside the other (an edge shared in the
    /// same direction once), chained into loops, of which the largest is returned counterclockwise.
    /// So holes are dropped, a polygon inside the other gives the other, and polygons that do not
    /// meet give the larger one.
    /// </summary>
    public List<Vector3> FindPolygonUnion(Vector3[] other)
    {
        List<Vector3> a = CounterClockwise(points);
        List<Vector3> b = CounterClockwise(other);
        List<Segment> segments = new List<Segment>();
        AddOuterSegments(a, b, true, segments);
        AddOuterSegments(b, a, false, segments);

        List<Vector3> best = new List<Vector3>();
        float bestArea = -1f;
        bool[] used = new bool[segments.Count];
        for (int s = 0; s < segments.Count; s++)
        {
            if (used[s])
            {
                continue;
            }
            used[s] = true;
            List<Vector3> loop = new List<Vector3> { segments[s].a };
            Vector3 end = segments[s].b;
            bool found = true;
            while (found)
            {
                found = false;
                for (int t = 0; t < segments.Count; t++)
                {
                    if (!used[t] && FlatSqrDistance(segments[t].a, end) < Eps * Eps)
                    {
                        used[t] = true;
                        loop.Add(segments[t].a);
                        end = segments[t].b;
                        found = true;
                        break;
                    }
                }
            }
            float area = Mathf.Abs(SignedArea(loop.ToArray()));
            if (area > bestArea)
            {
                bestArea = area;
                best = loop;
            }
        }
        return WithoutStraightPoints(best);
    }

    /// <summary>
    /// Splits the edges of poly where other's edges cross them or other's corners touch them, and
    /// keeps the pieces outside other; pieces along other's border are kept only from the first
    /// polygon and only when both run the same way (an opposite border is a seam inside the union).
    /// </summary>
    private static void AddOuterSegments(List<Vector3> poly, List<Vector3> other, bool first, List<Segment> segments)
    {
        for (int i = 0; i < poly.Count; i++)
        {
            Vector3 p = poly[i], q = poly[(i + 1) % poly.Count];
            List<float> cuts = new List<float> { 0f, 1f };
            for (int j = 0; j < other.Count; j++)
            {
                Vector3 r = other[j], s = other[(j + 1) % other.Count];
                float denom = Cross(q - p, s - r);
                if (Mathf.Abs(denom) > Eps * Eps)
                {
                    float t = Cross(r - p, s - r) / denom;
                    float u = Cross(r - p, q - p) / denom;
                    if (t > Eps && t < 1f - Eps && u >= -Eps && u <= 1f + Eps)
                    {
                        cuts.Add(t);
                    }
                }
                float tr = OnSegment(r, p, q);
                if (tr > Eps && tr < 1f - Eps)
                {
                    cuts.Add(tr);
                }
            }
            cuts.Sort();
            for (int c = 0; c + 1 < cuts.Count; c++)
            {
                if (cuts[c + 1] - cuts[c] < Eps)
                {
                    continue;
                }
                Segment seg = new Segment { a = Vector3.Lerp(p, q, cuts[c]), b = Vector3.Lerp(p, q, cuts[c + 1]) };
                Vector3 mid = (seg.a + seg.b) * 0.5f;
                int border = BorderEdge(mid, other);
                bool keep;
                if (border >= 0)
                {
                    Vector3 edge = other[(border + 1) % other.Count] - other[border];
                    keep = first && edge.x * (q - p).x + edge.z * (q - p).z > 0;
                }
                else
                {
                    keep = !Inside(mid, other);
                }
                if (keep)
                {
                    segments.Add(seg);
                }
            }
        }
    }

    private static float Cross(Vector3 u, Vector3 v)
    {
        return u.x * v.z - u.z * v.x;
    }

    private static float FlatSqrDistance(Vector3 u, Vector3 v)
    {
        return (u.x - v.x) * (u.x - v.x) + (u.z - v.z) * (u.z - v.z);
    }

    /// <summary>
    /// Where point lies along p..q (0 at p, 1 at q), or -1 when it is not on the segment.
    /// </summary>
    private static float OnSegment(Vector3 point, Vector3 p, Vector3 q)
    {
        Vector3 d = q - p;
        float len = d.x * d.x + d.z * d.z;
        if (len < Eps * Eps)
        {
            return -1f;
        }
        float t = ((point.x - p.x) * d.x + (point.z - p.z) * d.z) / len;
        if (t < -Eps || t > 1f + Eps || FlatSqrDistance(point, Vector3.Lerp(p, q, t)) > Eps * Eps)
        {
            return -1f;
        }
        return t;
    }

    private static int BorderEdge(Vector3 point, List<Vector3> poly)
    {
        for (int j = 0; j < poly.Count; j++)
        {
            if (OnSegment(point, poly[j], poly[(j + 1) % poly.Count]) >= 0)
            {
                return j;
            }
        }
        return -1;
    }

    private static bool Inside(Vector3 point, List<Vector3> poly)
    {
        bool inside = false;
        for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
        {
            if ((poly[i].z > point.z) != (poly[j].z > point.z)
                && point.x < (poly[j].x - poly[i].x) * (point.z - poly[i].z) / (poly[j].z - poly[i].z) + poly[i].x)
            {
                inside = !inside;
            }
        }
        return inside;
    }

    private static float SignedArea(Vector3[] poly)
    {
        float area = 0f;
        for (int i = 0; i < poly.Length; i++)
        {
            area += Cross(poly[i], poly[(i + 1) % poly.Length]);
        }
        return area * 0.5f;
    }

    private static List<Vector3> CounterClockwise(Vector3[] poly)
    {
        List<Vector3> list = new List<Vector3>(poly);
        if (SignedArea(poly) < 0)
        {
            list.Reverse();
        }
        return list;
    }

    /// <summary>
    /// Drops corners where the outline runs straight on, left by the edge splitting.
    /// </summary>
    private static List<Vector3> WithoutStraightPoints(List<Vector3> loop)
    {
        for (int i = loop.Count - 1; i >= 0 && loop.Count > 3; i--)
        {
            Vector3 prev = loop[(i + loop.Count - 1) % loop.Count], next = loop[(i + 1) % loop.Count];
            if (OnSegment(loop[i], prev, next) >= 0)
            {
                loop.RemoveAt(i);
            }
        }
        return loop;
    }

    /// <summary>
    /// Puts a thin box collider along every edge of polygon (in this collider's space), as children,
    /// so nobody walks off the outline. Walls built before are removed first.
    /// </summary>
    public void BuildWallCollider(Vector3[] polygon)
    {
        Clean();
        walls = new GameObject("BoardingWalls");
        walls.transform.SetParent(transform, false);
        for (int i = 0; i < polygon.Length; i++)
        {
            Vector3 p = polygon[i], q = polygon[(i + 1) % polygon.Length];
            Vector3 edge = q - p;
            edge.y = 0;
            if (edge.sqrMagnitude < Eps * Eps)
            {
                continue;
            }
            GameObject wall = new GameObject("Wall");
            wall.transform.SetParent(walls.transform, false);
            wall.transform.localPosition = (p + q) * 0.5f + Vector3.up * WallHeight * 0.5f;
            wall.transform.localRotation = Quaternion.LookRotation(edge);
            wall.AddComponent<BoxCollider>().size = new Vector3(WallThickness, WallHeight, edge.magnitude);
        }
    }

    /// <summary>
    /// Removes the walls of the last boarding.
    /// </summary>
    public void Clean()
    {
        if (walls != null)
        {
            Destroy(walls);
            walls = null;
        }
    }
}
