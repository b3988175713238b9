// The start: does the Unity player's part. Loads scene 0 and runs the player's commands from standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        Scenes.Install();
        if (Environment.GetEnvironmentVariable("HOST_TRACE") != null)
            Application.logMessageReceived += (c, stack, type) => { if (type == LogType.Exception) Console.WriteLine(stack); };
        Console.Write(Run(() => SceneManager.LoadScene(0)));
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Console.Write(Execute(line));
        Console.Write(Execute("quit"));
    }

    /// <summary>Runs one command line (frames N, key K [N], click PATH, drag FROM TO, call PATH METHOD [ARG], show PATH, quit) and returns what it prints.</summary>
    public static string Execute(string commandLine)
    {
        var p = commandLine.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        if (p.Length == 0) return "";
        return Run(() =>
        {
            bool onObject = p.Length > 1 && p[0] != "frames" && p[0] != "key" && p[0] != "drag";
            GameObject go = onObject ? Scenes.Find(p[1]) : null;
            if (go == null && onObject) { Console.WriteLine("no object " + p[1]); return; }
            switch (p[0])
            {
                case "frames":
                    for (int i = int.Parse(p[1]); i > 0 && !Application.quitRequested; i--) EngineLoop.Step();
                    break;
                case "key":
                    var key = Enum.Parse<KeyCode>(p[1], true);
                    Input.SetKey(key, true);
                    for (int i = p.Length > 2 ? int.Parse(p[2]) : 1; i > 0 && !Application.quitRequested; i--) EngineLoop.Step();
                    Input.SetKey(key, false);
                    break;
                case "click":
                    // A tap on a control's part (a button's label) reaches the nearest control up the parents, as in the event system.
                    var control = Handler<Selectable>(go)?.GetComponent<Selectable>();
                    if (control is Button button) button.Press();
                    else if (control is Toggle toggle) toggle.Press();
                    else Tap(go);
                    break;
                case "drag":
                    Drag(p[1], p[2]);
                    break;
                case "call":
                    Call(go, p[2], p.Length > 3 ? p[3] : null);
                    break;
                case "quit":
                    // The player leaves the app (quit, or the end of input): the Android player sends OnApplicationPause(true).
                    EngineLoop.ApplicationPause(true);
                    break;
                case "show":
                    Console.WriteLine(p[1] + " active=" + go.activeInHierarchy.ToString().ToLowerInvariant());
                    // A world object (one with a renderer, a collider or a camera; UI has none) tells where it is and its yaw in degrees.
                    var at = go.transform.position;
                    if (go.GetComponent<Renderer>() != null || go.GetComponent<Collider>() != null || go.GetComponent<Camera>() != null)
                        Console.WriteLine(FormattableString.Invariant($"  position {at.x:0.00},{at.y:0.00},{at.z:0.00} heading {go.transform.eulerAngles.y:0}"));
                    // A slider (a bar: health, forces, morale) tells its value.
                    if (go.GetComponent<Slider>() is Slider bar) Console.WriteLine(FormattableString.Invariant($"  value {bar.value:0.###}"));
                    foreach (var text in go.GetComponentsInChildren<Text>(true))
                        if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text);
                    break;
                default:
                    Console.WriteLine("unknown command " + p[0]);
                    break;
            }
        });
    }

    /// <summary>Calls the method on the object's scripts, or else on the object itself (SetActive), as an inspector-wired event does,
    /// the argument converted to its parameter.</summary>
    static void Call(GameObject go, string method, string arg)
    {
        foreach (var script in go.GetComponents<MonoBehaviour>().Append<object>(go))
            for (var t = script.GetType(); t != typeof(MonoBehaviour) && t != typeof(UnityEngine.Object); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var ps = m.GetParameters();
                    int given = arg == null ? 0 : 1;
                    if (m.Name != method || ps.Length < given || (ps.Length > given && !ps[given].IsOptional)) continue;
                    var args = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++) args[i] = i < given ? Arg(arg, ps[i].ParameterType) : ps[i].DefaultValue;
                    try { m.Invoke(script, args); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                    return;
                }
        Debug.LogError("call " + method + " has no receiver on " + go.name);
    }

    /// <summary>A tap on a world object: the pointer is put on it as the current camera sees it, pressed for a frame and released.</summary>
    static void Tap(GameObject go)
    {
        var cam = H_camera.CurCamera != null ? H_camera.CurCamera.GetComponent<Camera>() : Camera.main;
        Input.mousePosition = cam.WorldToScreenPoint(go.transform.position);
        Input.SetKey(KeyCode.Mouse0, true);
        EngineLoop.Step();
        Input.SetKey(KeyCode.Mouse0, false);
        EngineLoop.Step();
    }

    /// <summary>A pointer drag from one object (or screen point "x,y") onto another, as the engine's input and event system see it:
    /// the pointer pressed and held, begin-drag and drag to the object's handlers as it moves across the screen, released, drop to
    /// the target's handlers, end-drag; each sent to the nearest object up the parents that handles it.</summary>
    static void Drag(string fromPath, string toPath)
    {
        GameObject from = Scenes.Find(fromPath), to = Scenes.Find(toPath);
        Vector3 start = Point(fromPath, from), end = Point(toPath, to);
        var data = new PointerEventData(EventSystem.current) { pointerDrag = from != null ? Handler<IDragHandler>(from) : null };
        Input.mousePosition = start;
        Input.SetKey(KeyCode.Mouse0, true);
        Send<IPointerDownHandler>(from, h => h.OnPointerDown(data));
        for (int i = 0; i < 30; i++) EngineLoop.Step();
        Send<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
        for (int i = 1; i <= 10; i++)
        {
            Input.mousePosition = Vector3.Lerp(start, end, i / 10f);
            EngineLoop.Step();
            Send<IDragHandler>(from, h => h.OnDrag(data));
        }
        Input.SetKey(KeyCode.Mouse0, false);
        Send<IPointerUpHandler>(from, h => h.OnPointerUp(data));
        Send<IDropHandler>(to, h => h.OnDrop(data));
        Send<IEndDragHandler>(from, h => h.OnEndDrag(data));
        EngineLoop.Step();
    }

    /// <summary>The screen point "x,y", or where an object is (a UI object's position is its screen point).</summary>
    static Vector3 Point(string path, GameObject go)
    {
        var xy = path.Split(',');
        if (go == null && xy.Length != 2) throw new ArgumentException("no object " + path);
        return go != null ? go.transform.position : new Vector3(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
    }

    static GameObject Handler<T>(GameObject go)
    {
        for (var t = go.transform; t != null; t = t.parent)
            if (t.GetComponents<T>().Length > 0) return t.gameObject;
        return null;
    }

    static void Send<T>(GameObject go, Action<T> handle)
    {
        var handler = go != null ? Handler<T>(go) : null;
        if (handler != null) foreach (var h in handler.GetComponents<T>()) handle(h);
    }

    static object Arg(string s, Type t) => t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

    /// <summary>Runs an action and returns what it wrote to the console, which is also printed.</summary>
    static string Run(Action action)
    {
        var outer = Console.Out;
        var captured = new StringWriter();
        Console.SetOut(captured);
        try { action(); }
        catch (Exception e) { Console.WriteLine("error: " + (Environment.GetEnvironmentVariable("HOST_TRACE") != null ? e.ToString() : e.Message)); }
        finally { Console.SetOut(outer); }
        return captured.ToString();
    }
}
