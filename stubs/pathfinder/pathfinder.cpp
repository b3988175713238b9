// Stand-in for the native "pathfinder" library that LctNavMesh calls: polygon meshes and shortest paths around them.
#include <vector>
#include <queue>
#include <cmath>
#include <algorithm>

struct P { float x, y; };
struct tmpPPoint { float x, y; int bezier; };
typedef std::vector<P> Poly;
typedef std::vector<Poly> Mesh;

static Poly current;
static Mesh pending;
static std::vector<Mesh> meshes;
static std::vector<P> path, edges;

static float cross(P o, P a, P b) { return (a.x - o.x) * (b.y - o.y) - (a.y - o.y) * (b.x - o.x); }

// Even-odd test: strictly inside counts, the boundary goes to one side.
static bool inside(const Poly& p, P q)
{
    bool in = false;
    for (size_t i = 0, j = p.size() - 1; i < p.size(); j = i++)
        if ((p[i].y > q.y) != (p[j].y > q.y) &&
            q.x < (p[j].x - p[i].x) * (q.y - p[i].y) / (p[j].y - p[i].y) + p[i].x)
            in = !in;
    return in;
}

static bool onLand(const Mesh& m, P q)
{
    for (const Poly& p : m) if (inside(p, q)) return true;
    return false;
}

// The segment a-b is free when no stretch of it between its meetings with the outlines lies inside one.
static bool visible(const Mesh& m, P a, P b)
{
    std::vector<float> ts = { 0.f, 1.f };
    P d = { b.x - a.x, b.y - a.y };
    for (const Poly& p : m)
        for (size_t i = 0, j = p.size() - 1; i < p.size(); j = i++)
        {
            P e = { p[i].x - p[j].x, p[i].y - p[j].y };
            float den = d.x * e.y - d.y * e.x;
            if (std::fabs(den) < 1e-9f) continue;
            float t = ((p[j].x - a.x) * e.y - (p[j].y - a.y) * e.x) / den;
            float u = ((p[j].x - a.x) * d.y - (p[j].y - a.y) * d.x) / den;
            if (t > 0.f && t < 1.f && u >= 0.f && u <= 1.f) ts.push_back(t);
        }
    std::sort(ts.begin(), ts.end());
    for (size_t k = 1; k < ts.size(); k++)
    {
        float t = (ts[k - 1] + ts[k]) * 0.5f;
        if (onLand(m, { a.x + d.x * t, a.y + d.y * t })) return false;
    }
    return true;
}

extern "C" {

void AppendPoint(float x, float y) { current.push_back({ x, y }); }

void EndPoligon()
{
    if (current.size() >= 3) pending.push_back(current);
    current.clear();
}

int createMesh()
{
    meshes.push_back(pending);
    pending.clear();
    return (int)meshes.size() - 1;
}

int getPath(int mesh, float x1, float y1, float x2, float y2, float radius, float angles, float extClear, int bezier)
{
    path.clear();
    if (mesh < 0 || mesh >= (int)meshes.size()) return 0;
    const Mesh& m = meshes[mesh];
    P s = { x1, y1 }, g = { x2, y2 };
    if (onLand(m, s) || onLand(m, g)) return 0;
    // Nodes: start, goal and every convex corner pushed out by radius, where that lands in open sea.
    std::vector<P> nodes = { s, g };
    for (const Poly& p : m)
    {
        double area = 0;
        for (size_t i = 0, j = p.size() - 1; i < p.size(); j = i++) area += cross({ 0, 0 }, p[j], p[i]);
        float o = area > 0 ? 1.f : -1.f;
        for (size_t i = 0; i < p.size(); i++)
        {
            P a = p[(i + p.size() - 1) % p.size()], v = p[i], b = p[(i + 1) % p.size()];
            if (cross(a, v, b) * o <= 0) continue;
            float l1 = std::hypot(v.x - a.x, v.y - a.y), l2 = std::hypot(b.x - v.x, b.y - v.y);
            if (l1 <= 0 || l2 <= 0) continue;
            P n1 = { o * (v.y - a.y) / l1, -o * (v.x - a.x) / l1 }, n2 = { o * (b.y - v.y) / l2, -o * (b.x - v.x) / l2 };
            float k = radius / (1.f + n1.x * n2.x + n1.y * n2.y);
            P q = { v.x + (n1.x + n2.x) * k, v.y + (n1.y + n2.y) * k };
            if (!onLand(m, q)) nodes.push_back(q);
        }
    }
    // A* over the visibility graph, edges tested as nodes are expanded.
    size_t n = nodes.size();
    auto h = [&](size_t i) { return std::hypot(nodes[i].x - g.x, nodes[i].y - g.y); };
    std::vector<float> dist(n, INFINITY);
    std::vector<int> prev(n, -1);
    std::vector<bool> done(n, false);
    typedef std::pair<float, size_t> Q;
    std::priority_queue<Q, std::vector<Q>, std::greater<Q>> open;
    dist[0] = 0;
    open.push({ h(0), 0 });
    while (!open.empty())
    {
        size_t i = open.top().second;
        open.pop();
        if (done[i]) continue;
        done[i] = true;
        if (i == 1) break;
        for (size_t j = 1; j < n; j++)
        {
            if (done[j]) continue;
            float d = dist[i] + std::hypot(nodes[j].x - nodes[i].x, nodes[j].y - nodes[i].y);
            if (d < dist[j] && visible(m, nodes[i], nodes[j]))
            {
                dist[j] = d;
                prev[j] = (int)i;
                open.push({ d + h(j), j });
            }
        }
    }
    if (!done[1]) return 0;
    for (int i = 1; i != -1; i = prev[i]) path.push_back(nodes[i]);
    std::reverse(path.begin(), path.end());
    return 1;
}

int getPathLength() { return (int)path.size(); }
float getPathPointX(int i) { return path[i].x; }
float getPathPointY(int i) { return path[i].y; }
tmpPPoint getPathPoint(int i) { return { path[i].x, path[i].y, 0 }; }

void getMeshEdges(int mesh)
{
    edges.clear();
    if (mesh < 0 || mesh >= (int)meshes.size()) return;
    for (const Poly& p : meshes[mesh])
        for (size_t i = 0, j = p.size() - 1; i < p.size(); j = i++)
        {
            edges.push_back(p[j]);
            edges.push_back(p[i]);
        }
}

int getMeshLength() { return (int)edges.size(); }
float getMeshPointX(int i) { return edges[i].x; }
float getMeshPointY(int i) { return edges[i].y; }

// Whether (x, y) can be reached from (start_x, start_y): both lie in open sea.
int inPoligon(int mesh, float start_x, float start_y, float x, float y)
{
    if (mesh < 0 || mesh >= (int)meshes.size()) return 1;
    return !onLand(meshes[mesh], { start_x, start_y }) && !onLand(meshes[mesh], { x, y });
}

void cleanUp()
{
    current.clear();
    pending.clear();
    meshes.clear();
    path.clear();
    edges.clear();
}

}
