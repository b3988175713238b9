// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, ScriptableObject and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool m_Destroyed, m_Dying;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, other as Object);
        }

        static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed;
        static bool CompareBaseObjects(Object a, Object b)
        {
            bool aNull = !IsAlive(a), bNull = !IsAlive(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator ==(Object x, Object y) => CompareBaseObjects(x, y);
        public static bool operator !=(Object x, Object y) => !CompareBaseObjects(x, y);
        public static implicit operator bool(Object o) => IsAlive(o);

        /// <summary>Clones a GameObject (or a component's GameObject) with its components, children and serialized
        /// fields; the clone's scripts wake up if it is active. Other objects are copied.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, default);
        /// <summary>The clone keeps the original's local position/rotation under the parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, rotation);

        /// <summary>Takes effect at the end of the frame (or t seconds of game time later).</summary>
        public static void Destroy(Object obj, float t = 0f) => EngineLoop.QueueDestroy(obj, t);
        public static void DestroyObject(Object obj, float t = 0f) => Destroy(obj, t);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, while Unity refuses to destroy an asset
        /// unless it is true and logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => EngineLoop.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_Scene = SceneManager.DontDestroyOnLoadHandle;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        /// <summary>Components (or GameObjects) of active objects in loaded scenes; the array has the element type asked for.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineLoop.s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            var result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }

        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (!IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            GameObject clone;
            EngineLoop.s_DeferDepth++;
            try
            {
                clone = CloneHierarchy(go, map);
                foreach (var pair in map)
                    if (pair.Key is Component c && !(c is Transform))
                        ObjectCloner.CopyFields(c, pair.Value, map, 0);
                clone.name = go.name + "(Clone)";
                Transform t = clone.transform, ot = go.transform;
                if (position.HasValue)
                {
                    if (parent != null) t.SetParent(parent, false);
                    t.position = position.Value;
                    t.rotation = rotation;
                }
                else if (parent != null) t.SetParent(parent, false);
                else
                {
                    t.localPosition = ot.position;
                    t.localRotation = ot.rotation;
                }
            }
            finally { EngineLoop.EndDefer(); }
            return original is Component oc ? map[oc] : clone;
        }

        static GameObject CloneHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, src.transform is RectTransform);
            g.m_ActiveSelf = src.m_ActiveSelf;
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            map[src.transform] = g.transform;
            src.transform.CopyLocalTo(g.transform);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = (Component)ObjectCloner.Create(c.GetType());
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                map[c] = n;
                g.Attach(n);
            }
            foreach (var child in src.transform.m_Children)
            {
                var cc = CloneHierarchy(child.gameObject, map);
                cc.transform.m_Parent = g.transform;
                g.transform.m_Children.Add(cc.transform);
            }
            return g;
        }

        static Object CloneAsset(Object original)
        {
            if (original is ScriptableObject so)
            {
                var n = (ScriptableObject)ObjectCloner.Create(so.GetType());
                ObjectCloner.CopyFields(so, n, new Dictionary<Object, Object>(), 0);
                n.name = so.name + "(Clone)";
                EngineLoop.SendLifecycle(n, "Awake");
                EngineLoop.SendLifecycle(n, "OnEnable");
                return n;
            }
            var copy = (Object)original.MemberwiseClone();
            copy.m_Destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>A prefab asset: outside every scene, never runs its scripts; its clones do.</summary>
        internal bool m_IsAsset;
        /// <summary>Scene handle; meaningful for root objects (children follow their root).</summary>
        internal int m_Scene;

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag in this stub, while Unity throws a UnityException when a
        /// tag that is not defined is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is accepted as a layer in this stub, while Unity logs an error for a layer
        /// outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components) AddComponent(type);
        }
        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_Scene = SceneManager.HandleForNewObject;
            EngineLoop.s_Objects.Add(this);
        }

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_Dying) return false;
                for (var t = m_Transform; t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                    if (t.m_Parent == null && t.m_GameObject.m_IsAsset) return false;
                }
                return true;
            }
        }

        /// <summary>Activation runs Awake (first time) and OnEnable in the newly active subtree; deactivation OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            EngineLoop.Sync(this);
        }

        public Scene scene
        {
            get
            {
                var t = m_Transform;
                while (t.m_Parent != null) t = t.m_Parent;
                return new Scene(t.m_GameObject.m_IsAsset ? 0 : t.m_GameObject.m_Scene);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            if (componentType == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) SwapToRectTransform();
                return m_Transform;
            }
            // Only the first type named by each RequireComponent is added in this stub, while
            // Unity's attribute can name up to three types and adds all of them.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { req.m_Type0 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
            if (c is MonoBehaviour b)
            {
                EngineLoop.s_Behaviours.Add(b);
                EngineLoop.SyncOne(b);
            }
        }

        void SwapToRectTransform()
        {
            var old = m_Transform;
            var rt = new RectTransform { m_GameObject = this };
            old.CopyLocalTo(rt);
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            foreach (var child in old.m_Children) { child.m_Parent = rt; rt.m_Children.Add(child); }
            old.m_Children.Clear();
            m_Components[m_Components.IndexOf(old)] = rt;
            m_Transform = rt;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }
        /// <summary>Self first, then children depth first; inactive objects only with includeInactive.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(m_Transform, includeInactive, list);
            return list.ToArray();
        }
        static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
        {
            var go = t.m_GameObject;
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.m_Components) if (c is T x) list.Add(x);
            foreach (var child in t.m_Children) CollectInChildren(child, includeInactive, list);
        }

        /// <summary>Self first, then the parents; only active objects, as Unity.</summary>
        public T GetComponentInParent<T>()
        {
            if (!activeInHierarchy) return default;
            for (var t = m_Transform; t != null; t = t.m_Parent)
                foreach (var c in t.m_GameObject.m_Components) if (c is T x) return x;
            return default;
        }

        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed && EngineLoop.SendMessageTo(b, methodName, value)) received = true;
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>The first active object with this name; "a/b" matches b under a parent named a ("/a/b": a is a root).</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Split('/');
            bool rooted = name.StartsWith("/");
            foreach (var go in EngineLoop.s_Objects)
            {
                if (go.m_Destroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.m_Transform;
                int i = parts.Length - 2;
                for (; i >= (rooted ? 1 : 0); i--)
                {
                    t = t.m_Parent;
                    if (t == null || t.name != parts[i]) break;
                }
                if (i >= (rooted ? 1 : 0)) continue;
                if (rooted && t.m_Parent != null) continue;
                return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (var go in EngineLoop.s_Objects)
                if (!go.m_Destroyed && go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;
        public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }

        internal override string GetName() => m_GameObject != null ? m_GameObject.name : base.GetName();
        internal override void SetName(string value) { if (m_GameObject != null) m_GameObject.name = value; else base.SetName(value); }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        /// <summary>Toggling runs OnEnable/OnDisable on an active object.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour b) EngineLoop.SyncOne(b);
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineLoop.SendLifecycle(so, "Awake");
            EngineLoop.SendLifecycle(so, "OnEnable");
            return so;
        }
    }

    /// <summary>Copies component fields on Instantiate as Unity's serialization does: serialized fields only
    /// (public or [SerializeField]), collections and [Serializable] classes deep, references into the cloned
    /// hierarchy remapped. Fields of the engine stand-ins (UnityEngine.*) are all copied.</summary>
    internal static class ObjectCloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, List<(FieldInfo field, bool standIn)>> s_Fields = new Dictionary<Type, List<(FieldInfo, bool)>>();

        internal static object Create(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool IsStandIn(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (var (f, standIn) in Fields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), standIn, map, depth);
                if (!ReferenceEquals(v, Skip)) f.SetValue(dst, v);
            }
        }

        static List<(FieldInfo, bool)> Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var list)) return list;
                list = new List<(FieldInfo, bool)>();
                for (var c = type; c != null && c != typeof(object); c = c.BaseType)
                {
                    if (c == typeof(Object) || c == typeof(Component) || c == typeof(Behaviour) || c == typeof(MonoBehaviour) || c == typeof(ScriptableObject)) continue;
                    bool standIn = IsStandIn(c);
                    foreach (var f in c.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (standIn) list.Add((f, true));
                        else if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType))
                            list.Add((f, false));
                    }
                }
                s_Fields[type] = list;
                return list;
            }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType()) && !IsCollection(t.GetElementType());
            if (IsList(t)) { var e = t.GetGenericArguments()[0]; return IsSerializable(e) && !IsCollection(e); }
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static bool IsCollection(Type t) => t.IsArray || IsList(t);

        static object CopyValue(object v, bool standIn, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || v is Type) return v;
            if (depth > 8) return standIn ? v : Skip;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                var a = (Array)v;
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    var e = CopyValue(a.GetValue(i), standIn, map, depth + 1);
                    n.SetValue(ReferenceEquals(e, Skip) ? null : e, i);
                }
                return n;
            }
            if (IsList(t))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v)
                {
                    var e = CopyValue(item, standIn, map, depth + 1);
                    n.Add(ReferenceEquals(e, Skip) ? null : e);
                }
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) || IsStandIn(t))
            {
                var n = Create(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return standIn ? v : Skip;
        }
    }
}
