// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Game time per frame.</summary>
        public static float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> s_Operations = new List<AsyncOperation>();
        static readonly List<(Object obj, double due)> s_DestroyQueue = new List<(Object, double)>();
        internal static int s_DeferDepth;
        static readonly List<GameObject> s_Deferred = new List<GameObject>();
        internal static int s_Frame;
        static readonly Dictionary<(Type, string, Type), MethodInfo> s_Methods = new Dictionary<(Type, string, Type), MethodInfo>();

        /// <summary>One frame: time, Start, FixedUpdate, Update, coroutines, Destroy (delayed until after the Update loop, as Unity's),
        /// LateUpdate, end-of-frame coroutines, Destroy again (before rendering), then pending scene loads and other async operations.</summary>
        public static void Step()
        {
            s_Frame++;
            Input.NextFrame();
            Time.Advance(FrameTime);
            Flush();
            RunStarts();
            while (Time.fixedDeltaTime > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try { Broadcast("FixedUpdate"); Physics.Step(Time.fixedDeltaTime); }
                finally { Time.s_InFixedStep = false; }
            }
            SendMouseEvents();
            Broadcast("Update");
            RunCoroutines(false);
            ProcessDestroys();
            Broadcast("LateUpdate");
            RunCoroutines(true);
            ProcessDestroys();
            ProcessOperations();
            s_Objects.RemoveAll(o => o.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>Destroys every object and clears scenes, time, input, queues and caches.</summary>
        public static void Reset()
        {
            foreach (var go in s_Objects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Operations.Clear();
            s_DestroyQueue.Clear();
            s_Deferred.Clear();
            s_DeferDepth = 0;
            s_Frame = 0;
            s_MouseDown = null;
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
            Resources.ClearCache();
            Application.Reset();
        }

        /// <summary>Turns a GameObject into a prefab asset: out of every scene, its scripts never run, Instantiate clones it.</summary>
        public static void MakePrefab(GameObject go)
        {
            go.m_IsAsset = true;
            go.m_Scene = 0;
            Sync(go);
        }

        // ---- lifecycle ----

        internal static void EndDefer()
        {
            if (--s_DeferDepth == 0) Flush();
        }

        static void Flush()
        {
            if (s_DeferDepth > 0 || s_Deferred.Count == 0) return;
            var list = s_Deferred.ToArray();
            s_Deferred.Clear();
            var seen = new HashSet<GameObject>();
            foreach (var go in list) SyncTree(go.transform, seen);
        }

        /// <summary>Brings every script of the subtree in line with its activity: Awake, OnEnable or OnDisable.</summary>
        internal static void Sync(GameObject go)
        {
            if (s_DeferDepth > 0) { s_Deferred.Add(go); return; }
            SyncTree(go.transform, null);
        }

        internal static void SyncOne(MonoBehaviour b)
        {
            if (s_DeferDepth > 0) { s_Deferred.Add(b.gameObject); return; }
            SyncState(b);
        }

        static void SyncTree(Transform t, HashSet<GameObject> seen)
        {
            var go = t.m_GameObject;
            if (go.m_Destroyed || (seen != null && !seen.Add(go))) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour b) SyncState(b);
            foreach (var child in t.m_Children.ToArray()) SyncTree(child, seen);
        }

        static void SyncState(MonoBehaviour b)
        {
            if (b.m_Destroyed || b.m_Dying || b.m_GameObject == null) return;
            var go = b.m_GameObject;
            if (go.activeInHierarchy && !b.m_Awoken)
            {
                b.m_Awoken = true;
                SendLifecycle(b, "Awake");
                if (b.m_Destroyed) return;
            }
            bool want = go.activeInHierarchy && b.m_Enabled && !go.m_Destroyed;
            if (want && !b.m_EnabledCalled)
            {
                b.m_EnabledCalled = true;
                SendLifecycle(b, "OnEnable");
            }
            else if (!want && b.m_EnabledCalled)
            {
                b.m_EnabledCalled = false;
                SendLifecycle(b, "OnDisable");
            }
            if (!go.activeInHierarchy) b.StopAllCoroutines();
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var b in s_Behaviours.ToArray())
                {
                    if (b.m_Destroyed || b.m_Started || !b.m_EnabledCalled) continue;
                    b.m_Started = true;
                    any = true;
                    if (SendLifecycle(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                }
                if (!any) break;
            }
        }

        static void Broadcast(string message)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_Started && b.m_EnabledCalled) SendLifecycle(b, message);
        }

        static GameObject s_MouseDown;

        /// <summary>OnMouseDown, OnMouseDrag, OnMouseUp and OnMouseUpAsButton (released over the same object) to the scripts of
        /// the collider under the pointer with the first button, as the engine sends them before Update: the nearest hit of
        /// the rays of the enabled cameras.</summary>
        static void SendMouseEvents()
        {
            // This stub sends only the press, drag and release messages and casts only 3D rays
            // masked by each camera's cullingMask. Unity also sends OnMouseEnter, OnMouseOver and
            // OnMouseExit, also hits 2D colliders, masks by Camera.eventMask too, and skips
            // cameras whose pixel rect does not hold the pointer.
            bool down = Input.GetMouseButtonDown(0), held = Input.GetKey(KeyCode.Mouse0);
            if (!down && !held && s_MouseDown == null) return;
            // A held button drags what it pressed: only a press or a release asks what is under the pointer.
            if (held && !down) { Mouse(s_MouseDown, "OnMouseDrag"); return; }
            GameObject hit = null;
            float nearest = float.PositiveInfinity;
            foreach (var cam in Object.FindObjectsOfType<Camera>())
            {
                var ray = cam.ScreenPointToRay(Input.mousePosition);
                if (cam.enabled && Physics.Raycast(ray.origin, ray.direction, out var h, float.PositiveInfinity, cam.cullingMask) && h.distance < nearest)
                {
                    nearest = h.distance;
                    hit = h.collider.gameObject;
                }
            }
            var pressed = s_MouseDown;
            if (down) Mouse(s_MouseDown = hit, "OnMouseDown");
            else
            {
                s_MouseDown = null;
                Mouse(pressed, "OnMouseUp");
                if (hit == pressed) Mouse(pressed, "OnMouseUpAsButton");
            }
        }

        static void Mouse(GameObject go, string message)
        {
            if (go == null || go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour b && !b.m_Destroyed && b.m_EnabledCalled) SendLifecycle(b, message);
        }

        /// <summary>Sends OnApplicationPause(paused) to every active script.</summary>
        public static void ApplicationPause(bool paused) => BroadcastArg("OnApplicationPause", paused);
        static void BroadcastArg(string message, bool value)
        {
            foreach (var b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_EnabledCalled) Invoke(b, FindMethod(b.GetType(), message, typeof(bool)), new object[] { value });
        }

        internal static MethodInfo FindMethod(Type type, string name, Type arg = null)
        {
            var key = (type, name, arg);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out var m)) return m;
                var args = arg == null ? Type.EmptyTypes : new[] { arg };
                for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
                s_Methods[key] = m;
                return m;
            }
        }

        /// <summary>Calls a parameterless message (Awake, Update, ...) if the object has it; exceptions are logged, as Unity.</summary>
        internal static object SendLifecycle(Object target, string message) => Invoke(target, FindMethod(target.GetType(), message), null);

        static object Invoke(Object target, MethodInfo m, object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        internal static bool SendMessageTo(MonoBehaviour b, string methodName, object value)
        {
            for (var t = b.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != methodName) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) { Invoke(b, m, null); return true; }
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        Invoke(b, m, new[] { value });
                        return true;
                    }
                }
            return false;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.m_Done = true; Debug.LogException(e); return; }
                if (co.m_Done) return;
                if (!more) { co.m_Stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.m_Wait = y;
                co.m_Frame = s_Frame;
                if (y is WaitForSeconds w) co.m_Until = Time.s_Time + w.m_Seconds;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                bool eof = co.m_Wait is WaitForEndOfFrame;
                if (endOfFrame != eof) continue;
                if (!eof && !Ready(co)) continue;
                Advance(co);
            }
        }

        static bool Ready(Coroutine co)
        {
            if (co.m_Frame >= s_Frame) return false;
            switch (co.m_Wait)
            {
                case WaitForSeconds _: return Time.s_Time >= co.m_Until;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            s_DestroyQueue.Add((obj, t > 0f ? Time.s_Time + t : -1));
        }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var ready = s_DestroyQueue.FindAll(d => d.due < 0 || Time.s_Time >= d.due);
                if (ready.Count == 0) return;
                s_DestroyQueue.RemoveAll(d => d.due < 0 || Time.s_Time >= d.due);
                foreach (var d in ready) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed || obj.m_Dying) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t: Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead. (" + t.name + ")"); break;
                case Component c: DestroyComponent(c); break;
                case ScriptableObject so:
                    so.m_Dying = true;
                    SendLifecycle(so, "OnDisable");
                    SendLifecycle(so, "OnDestroy");
                    so.m_Destroyed = true;
                    break;
                default: obj.m_Destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Collect(go.transform, all);
            foreach (var g in all) g.m_Dying = true;
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour b && b.m_EnabledCalled)
                    {
                        b.m_EnabledCalled = false;
                        SendLifecycle(b, "OnDisable");
                    }
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                {
                    if (c is MonoBehaviour b)
                    {
                        b.StopAllCoroutines();
                        if (b.m_Awoken) SendLifecycle(b, "OnDestroy");
                    }
                    c.m_Destroyed = true;
                }
            foreach (var g in all) g.m_Destroyed = true;
            var parent = go.transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.transform);
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            if (t.m_GameObject.m_Destroyed || t.m_GameObject.m_Dying) return;
            all.Add(t.m_GameObject);
            foreach (var child in t.m_Children) Collect(child, all);
        }

        static void DestroyComponent(Component c)
        {
            c.m_Dying = true;
            if (c is MonoBehaviour b)
            {
                if (b.m_EnabledCalled)
                {
                    b.m_EnabledCalled = false;
                    SendLifecycle(b, "OnDisable");
                }
                b.StopAllCoroutines();
                if (b.m_Awoken) SendLifecycle(b, "OnDestroy");
            }
            c.m_Destroyed = true;
            c.m_GameObject?.m_Components.Remove(c);
        }

        // ---- async operations ----

        static void ProcessOperations()
        {
            foreach (var op in s_Operations.ToArray())
            {
                if (op.m_Frame >= s_Frame) break;
                if (!op.Tick()) break;
                s_Operations.Remove(op);
            }
        }
    }
}
