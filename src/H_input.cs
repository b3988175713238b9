using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The pointer and gamepad state of the current frame, filled from UnityEngine.Input by the
/// component in the scene before the other scripts read it. Pointer 0 is the left mouse button or
/// the first finger, pointer 1 the right mouse button or the second finger. Positions are screen
/// fractions (0..1 on both axes).
/// </summary>
public class H_input : MonoBehaviour
{
    public static H_input singletone;

    /// <summary>Pressed this frame.</summary>
    public static bool[] Down = new bool[2];
    /// <summary>Held.</summary>
    public static bool[] Downed = new bool[2];
    /// <summary>Released this frame.</summary>
    public static bool[] Up = new bool[2];
    /// <summary>Released this frame without having moved further than ClickMaxMove.</summary>
    public static bool[] Click = new bool[2];
    /// <summary>Held and moved this frame.</summary>
    public static bool[] Moving = new bool[2];

    public static Vector2[] start = new Vector2[2];
    public static Vector2[] coord = new Vector2[2];
    /// <summary>coord - start of the current press.</summary>
    public static Vector2[] delta = new Vector2[2];
    /// <summary>Movement of this frame.</summary>
    public static Vector2[] Frame_delta = new Vector2[2];
    /// <summary>Where the ray of the pointer meets the sea plane y = 0.</summary>
    public static Vector3[] PlaneIntersect = new Vector3[2];

    /// <summary>The pointer is over the UI now.</summary>
    public static bool OnGui;
    /// <summary>The press of pointer 0 began over the UI.</summary>
    public static bool OverGui;
    /// <summary>Mouse look: the current camera turns with the mouse without a button held.</summary>
    public static bool MouseMoveCam_ON;
    /// <summary>Set by a double click and left set until a reader consumes it.</summary>
    public static bool DoubleClick_catch;
    /// <summary>A double click or double tap in this frame.</summary>
    public static bool DoubleClickTap;
    /// <summary>Android running in a desktop mode with a mouse.</summary>
    public static bool IsDex;
    /// <summary>Turns mouse axis movement into screen fractions.</summary>
    public static float DivMultiplayer = 1f / 1280f;

    /// <summary>
    /// Gamepad inputs by code: 0..19 are joystick buttons; 20 + a is axis a pushed positive and
    /// 34 + a the same axis pushed negative (axes 0..13, read as "Joy Axis 1".."Joy Axis 14").
    /// </summary>
    public const int GamepadButtons = 20;
    public const int GamepadAxes = 14;
    public static bool[] Gamepad_Down = new bool[GamepadButtons + GamepadAxes * 2];
    public static bool[] Gamepad_Downed = new bool[GamepadButtons + GamepadAxes * 2];

    public Transform[] LinkCentralPanel;
    /// <summary>Labels showing the gamepad input bound to each action of settings.gamepadMap.</summary>
    public Text[] GamepadTitles;
    public Texture2D CursorTex;
    public Texture2D CursorTexScaled;

    public float ClickMaxMove = 0.02f;
    public float DoubleClickTime = 0.3f;
    public float AxisThreshold = 0.5f;

    static readonly bool[] pressOverGui = new bool[2];
    static readonly bool[] movedFar = new bool[2];
    float lastClickTime = -10f;

    void Awake()
    {
        singletone = this;
        IsDex = Application.platform == RuntimePlatform.Android && Input.mousePresent;
    }

    public static void Show_Cursor()
    {
        Cursor.visible = true;
    }

    public static void Hide_Cursor()
    {
        Cursor.visible = false;
    }

    /// <summary>The current press of this pointer began over the UI.</summary>
    public static bool OverGuiByIndex(int index)
    {
        return pressOverGui[index];
    }

    public void UpdateGamepadTitles(int[] gamepadMap)
    {
        for (int i = 0; i < GamepadTitles.Length && i < gamepadMap.Length; i++)
        {
            GamepadTitles[i].text = GamepadInputName(gamepadMap[i]);
        }
    }

    static string GamepadInputName(int code)
    {
        if (code < GamepadButtons)
            return "B" + code;
        int axis = (code - GamepadButtons) % GamepadAxes;
        return "A" + (axis + 1) + (code < GamepadButtons + GamepadAxes ? "+" : "-");
    }

    void Update()
    {
        DivMultiplayer = 1f / Screen.width;
        EventSystem eventSystem = EventSystem.current;
        DoubleClickTap = false;

        bool touch = Input.touchCount > 0;
        for (int i = 0; i < 2; i++)
        {
            bool held;
            Vector2 pos;
            if (touch)
            {
                held = Input.touchCount > i;
                pos = held ? Input.touches[i].position : new Vector2(coord[i].x * Screen.width, coord[i].y * Screen.height);
            }
            else
            {
                held = Input.GetKey(KeyCode.Mouse0 + i);
                pos = Input.mousePosition;
            }
            // A released pointer stays where it was let go.
            Vector2 now = held || !Downed[i] ? new Vector2(pos.x / Screen.width, pos.y / Screen.height) : coord[i];

            bool wasHeld = Downed[i];
            Down[i] = held && !wasHeld;
            Up[i] = !held && wasHeld;
            Frame_delta[i] = wasHeld && held ? now - coord[i] : Vector2.zero;
            coord[i] = now;
            if (Down[i])
            {
                start[i] = now;
                movedFar[i] = false;
                pressOverGui[i] = eventSystem != null && (touch ? eventSystem.IsPointerOverGameObjectCP(i) : eventSystem.IsPointerOverGameObject());
            }
            Downed[i] = held;
            delta[i] = held || Up[i] ? now - start[i] : Vector2.zero;
            if (delta[i].magnitude > ClickMaxMove)
                movedFar[i] = true;
            Moving[i] = held && Frame_delta[i] != Vector2.zero;
            Click[i] = Up[i] && !movedFar[i];
            PlaneIntersect[i] = SeaPoint(new Vector2(now.x * Screen.width, now.y * Screen.height), PlaneIntersect[i]);
        }

        OnGui = eventSystem != null && (touch ? eventSystem.IsPointerOverGameObjectCP() : eventSystem.IsPointerOverGameObject());
        OverGui = pressOverGui[0];

        if (Click[0])
        {
            if (Time.realtimeSinceStartup - lastClickTime < DoubleClickTime)
            {
                DoubleClickTap = true;
                DoubleClick_catch = true;
                lastClickTime = -10f;
            }
            else
                lastClickTime = Time.realtimeSinceStartup;
        }

        MouseLook();
        ReadGamepad();
    }

    /// <summary>
    /// While the current camera is set to turn with the mouse (its Rot_By_MouseMove), mouse
    /// movement counts as pointer 1 dragging, which is what turns the camera.
    /// </summary>
    void MouseLook()
    {
        if (!MouseMoveCam_ON && H_camera.CurCamera != null && H_camera.CurCamera.Rot_By_MouseMove)
        {
            MouseMoveCam_ON = true;
            Hide_Cursor();
        }
        if (!MouseMoveCam_ON || Downed[1])
            return;
        Vector2 move = new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y")) * DivMultiplayer * 20f;
        Frame_delta[1] = move;
        Moving[1] = move != Vector2.zero;
    }

    void ReadGamepad()
    {
        for (int code = 0; code < Gamepad_Downed.Length; code++)
        {
            bool held;
            if (code < GamepadButtons)
            {
                held = Input.GetKey(KeyCode.JoystickButton0 + code);
            }
            else
            {
                int axis = (code - GamepadButtons) % GamepadAxes;
                float value = Input.GetAxis("Joy Axis " + (axis + 1));
                held = code < GamepadButtons + GamepadAxes ? value > AxisThreshold : value < -AxisThreshold;
            }
            Gamepad_Down[code] = held && !Gamepad_Downed[code];
            Gamepad_Downed[code] = held;
        }
    }

    static Vector3 SeaPoint(Vector2 screenPos, Vector3 last)
    {
        Camera cam = H_camera.CurCamera != null ? H_camera.CurCamera.GetComponent<Camera>() : Camera.main;
        if (cam == null)
            return last;
        Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
        if (Mathf.Abs(ray.direction.y) < 1e-6f)
            return last;
        float t = -ray.origin.y / ray.direction.y;
        return t < 0f ? last : ray.origin + ray.direction * t;
    }
}
