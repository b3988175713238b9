// Stand-in for the Unity engine (UnityEngine): cameras, lights, renderers, meshes, materials, textures and sprites. Nothing is drawn; state is kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps camera, renderer, mesh and material state in memory and draws nothing. Cameras map
    /// points and rays through their field of view or orthographic size, and renderers hand out
    /// their own material copies. A few of the results differ from Unity, as noted at those lines.
    /// </summary>
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    public enum TransparencySortMode { Default, Perspective, Orthographic, CustomAxis }
    public enum LightShadows { None, Hard, Soft }
    public enum Space { World, Self }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public TransparencySortMode transparencySortMode;
        /// <summary>Viewport rectangle in normalized screen coordinates.</summary>
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        float? m_Aspect;
        /// <summary>Width over height of the viewport, unless set.</summary>
        public float aspect
        {
            get { if (m_Aspect.HasValue) return m_Aspect.Value; var p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
            set => m_Aspect = value;
        }
        public void ResetAspect() { m_Aspect = null; }

        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);

        public static Camera current { get; private set; }
        public static void SetupCurrent(Camera cur) { current = cur; }

        /// <summary>The first enabled camera tagged MainCamera, or else the first enabled camera.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in Object.FindObjectsOfType<Camera>())
                {
                    if (!c.enabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    // Falling back to the first enabled untagged camera is not what Unity does:
                    // its Camera.main gives null when no enabled camera is tagged MainCamera.
                    if (first == null) first = c;
                }
                return first;
            }
        }

        /// <summary>Half extents of the view at distance 1 (perspective) or in world units (orthographic).</summary>
        Vector2 HalfView() => orthographic
            ? new Vector2(orthographicSize * aspect, orthographicSize)
            : new Vector2((float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * aspect, (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f));

        /// <summary>Viewport (0..1, z = distance along the view axis) of a world point.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 h = HalfView();
            float d = orthographic ? 1f : p.z;
            return new Vector3(p.x / (d * h.x) * 0.5f + 0.5f, p.y / (d * h.y) * 0.5f + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector2 h = HalfView();
            float d = orthographic ? 1f : position.z;
            var local = new Vector3((position.x * 2f - 1f) * h.x * d, (position.y * 2f - 1f) * h.y * d, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            Rect p = pixelRect;
            return new Vector3(p.x + v.x * p.width, p.y + v.y * p.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewport(position));

        Vector3 ScreenToViewport(Vector3 s)
        {
            Rect p = pixelRect;
            return new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z);
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic)
            {
                Vector3 o = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
                return new Ray(o, transform.rotation * Vector3.forward);
            }
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
            // The ray starts at the camera's position, while in Unity a perspective ray starts on
            // the near clip plane. Hit distances here therefore also include the stretch between
            // the camera and that plane.
            return new Ray(transform.position, far - transform.position);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewport(position));
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f, range = 10f;
        public LightShadows shadows;
        public float shadowBias = 0.05f;
    }

    public class ReflectionProbe : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        Material m_Shared, m_Instance;

        public Material sharedMaterial { get => m_Shared; set { m_Shared = value; m_Instance = null; } }

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (m_Instance == null || m_Instance.m_Owner != this)
                {
                    m_Instance = m_Shared != null ? new Material(m_Shared) { name = m_Shared.name + " (Instance)" } : new Material();
                    m_Instance.m_Owner = this;
                    m_Shared = m_Instance;
                }
                return m_Instance;
            }
            set { m_Shared = m_Instance = value; }
        }

        MaterialPropertyBlock m_Block;
        public void SetPropertyBlock(MaterialPropertyBlock properties) { m_Block = properties; }

        /// <summary>World bounds: the mesh's bounds if there is a MeshFilter, else a box of the transform's scale.</summary>
        public virtual Bounds bounds
        {
            get
            {
                var filter = GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                    return Physics.TransformBounds(transform.localToWorldMatrix, filter.sharedMesh.bounds);
                return new Bounds(transform.position, transform.lossyScale);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>The mesh of this filter (no copy is made in the stand-in).</summary>
        public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
    }

    public class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;

        /// <summary>
        /// Setting the vertices recalculates the bounds here, while Unity recalculates them when
        /// triangles are assigned.
        /// </summary>
        public Vector3[] vertices { get => (Vector3[])m_Vertices.Clone(); set { m_Vertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
        /// <summary>
        /// No index is checked against the vertex count, whereas Unity refuses triangles that point
        /// at vertices that do not exist.
        /// </summary>
        public int[] triangles { get => (int[])m_Triangles.Clone(); set => m_Triangles = (int[])value.Clone(); }
        /// <summary>
        /// There is always one submesh, and GetIndices ignores its argument. In Unity, subMeshCount
        /// can be set and each submesh keeps its own indices.
        /// </summary>
        public int subMeshCount => 1;
        public int[] GetIndices(int submesh) => triangles;

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (var v in m_Vertices) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Area-weighted vertex normals from the triangles.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            normals = n;
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        public Shader shader;
        public int renderQueue = -1;
        internal Renderer m_Owner;

        public Material() : this((Shader)null) { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; renderQueue = source.renderQueue;
            foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value;
        }

        T Get<T>(string key, T dflt) => m_Props.TryGetValue(key, out var v) && v is T t ? t : dflt;

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public void SetColor(string name, Color value) { m_Props["c:" + name] = value; }
        public Color GetColor(string name) => Get("c:" + name, Color.white);
        public void SetTexture(string name, Texture value) { m_Props["t:" + name] = value; }
        public Texture GetTexture(string name) => Get<Texture>("t:" + name, null);
        public void SetTextureOffset(string name, Vector2 value) { m_Props["o:" + name] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Props["s:" + name] = value; }
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        /// <summary>A sprite over the given pixel rectangle of the texture; pivot is normalized (0..1).</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }
}

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI: there is no renderer, so labels draw nothing.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text) { }
    }
}
