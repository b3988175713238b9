/*
 * Holds the player's settings as serialized by SavesManager with Newtonsoft.Json, together with
 * the default key and gamepad tables. CheckValues repairs data read from an older or partial file.
 * It fills null key and gamepad arrays from the defaults, extends a key array shorter than the
 * defaults, and recreates a missing tutorial object. The preset methods overwrite the gamepad map
 * in place and then have H_input refresh its titles.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SaveDataSettings : SaveDataBase
{
    public int version = 1;
    public GameLanguage language;
    /// <summary>
    /// Range attributes only bound the Unity inspector sliders; values set from code or read from a
    /// file are not clamped.
    /// </summary>
    [Range(0.6f, 1.4f)]public float difficulty = 1;
    [Range(0f, 1f)] public float mainCameraSensitivity = 0.6f;
    [Range(0f, 100f)] public float cinematicCameraDuration = 50;
    [Range(0f, 1f)] public float mapTimeSpeed = 0.5f;
    [Range(0f, 1f)] public float musicVolume = 1;
    [Range(0f, 1f)] public float soundVolume = 1;
    public bool cameraFollow = true;
    public bool touchControls = true;    
    public bool lightnings = true;
    public bool shadowsOnLand = true;
    [Range(0.005f, 0.03f)] public float eyeDistance = 0.01f;
    [Range(0f, 0.9f)] public float addDepth = 0.35f;
    [Range(0, 3)] public int waterQuality = 1;
    public bool lockCursorInWindow;
    public bool autoshoot;
    public bool clickToSwim;
    public SaveDataMobile tutorial = new SaveDataMobile();
    public bool invertedX;
    public bool invertedY;
    public bool invertedZoom;
    public bool wheelEnabled;

    /// <summary>
    /// Total play time when last saved: the earlier sessions' time at the next start. A cloud save
    /// counts as newer only when its own time is at least that plus the current session.
    /// </summary>
    public TimeSpan timeInGame = TimeSpan.Zero;
    public bool TV3DRender;
    public int antiAliasing;

    /// <summary>
    /// Key codes stored as ints in the order of defaultKeys. After CheckValues there are at least
    /// defaultKeys.Length entries.
    /// </summary>
    public int[] keys;
    /// <summary>
    /// Filled from the PS preset when missing; unlike keys, it is not extended when shorter.
    /// </summary>
    public int[] gamepadMap;

    [Range(-1300, -150)] public int UISize = -150;

    public bool networkAutofind;
    public bool networkOpenGame;
    public int networkRegion;
    public bool networkAllAlly = true;

    /// <summary>
    /// Picks the starting language from the OS language. Ukrainian maps to Russian, all three
    /// Chinese variants map to Chinese, and any unlisted language maps to English.
    /// </summary>
    public static GameLanguage SelectLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
            case SystemLanguage.Ukrainian:
                return GameLanguage.Russian;
            case SystemLanguage.English:
                return GameLanguage.English;
            case SystemLanguage.French:
                return GameLanguage.French;
            case SystemLanguage.Spanish:
                return GameLanguage.French;
            case SystemLanguage.German:
                return GameLanguage.German;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                return GameLanguage.Chinese;
            default:
                return GameLanguage.English;
        }
    }

    public override void CheckValues()
    {
        base.CheckValues();
        if (keys == null)
        {
            keys = new int[defaultKeys.Length];
            Array.Copy(defaultKeys, keys, defaultKeys.Length);
        }
        if(gamepadMap == null)
        {
            gamepadMap = new int[defaultPSpreset.Length];
            Array.Copy(defaultPSpreset, gamepadMap, defaultPSpreset.Length);
        }
        // Older saves keep their bindings: a 20-entry array keeps entries 0 to 19 and takes 20 to
        // 43 from the 44 defaults.
        if (keys.Length < defaultKeys.Length)
        {
            int[] newKeys = new int[defaultKeys.Length];
            Array.Copy(keys, newKeys, keys.Length);
            for (int i = keys.Length; i < defaultKeys.Length; i++)
            {
                newKeys[i] = defaultKeys[i];
            }
            keys = newKeys;
        }
        if(tutorial == null)
        {
            tutorial = new SaveDataMobile();
        }
    }
    /// <summary>
    /// Exposes the language as its enum number and is left out of the JSON, so only language itself
    /// is stored.
    /// </summary>
    [JsonIgnore]
    public int lang
    {
        get
        {
            return (int)language;
        }
    }

    /// <summary>
    /// Default binding for each action slot, 44 entries. The first 20 are labeled, and the rest
    /// come in pairs of identical keys.
    /// </summary>
    static readonly int[] defaultKeys = new int[]
    {
        //Forward
        (int)KeyCode.W,
        //Back
        (int)KeyCode.S,
        //Left
        (int)KeyCode.A,
        //Right
        (int)KeyCode.D,
        //Up
        (int)KeyCode.Space,
        //Down
        (int)KeyCode.Tab,
        //Engine
        (int)KeyCode.E,
        //PrivateTarget
        (int)KeyCode.Q,
        //Bokovye(StrafeFront)
        (int)KeyCode.J,
        //StrafeRear
        (int)KeyCode.M,
        //ShootPrimary
        (int)KeyCode.Keypad8,
        //ShootSecondary
        (int)KeyCode.Keypad5,
        //DodgeLeft
        (int)KeyCode.Keypad4,
        //DodgeRight
        (int)KeyCode.Keypad6,
        //ChooseTarget
        (int)KeyCode.Return,
        //ChooseAttackedTarget
        (int)KeyCode.Backspace,
        //Catapult
        (int)KeyCode.PageUp,
        //Parachute
        (int)KeyCode.PageDown,
        //MapI
        (int)KeyCode.I,
        //MapL
        (int)KeyCode.L,
        (int)KeyCode.LeftControl,
        (int)KeyCode.RightControl,
        (int)KeyCode.UpArrow,
        (int)KeyCode.UpArrow,
        (int)KeyCode.DownArrow,
        (int)KeyCode.DownArrow,
        (int)KeyCode.LeftArrow,
        (int)KeyCode.LeftArrow,
        (int)KeyCode.RightArrow,
        (int)KeyCode.RightArrow,
        (int)KeyCode.Alpha1,
        (int)KeyCode.Alpha1,
        (int)KeyCode.Alpha2,
        (int)KeyCode.Alpha2,
        (int)KeyCode.Alpha3,
        (int)KeyCode.Alpha3,
        (int)KeyCode.Alpha4,
        (int)KeyCode.Alpha4,
        (int)KeyCode.BackQuote,
        (int)KeyCode.BackQuote,
        (int)KeyCode.B,
        (int)KeyCode.B,
        (int)KeyCode.C,
        (int)KeyCode.C
    };

    /// <summary>
    /// Each preset has 24 entries and is copied entry for entry into gamepadMap.
    /// </summary>
    static readonly int[] defaultXboxPreset = new int[]
    {
        6, 7, 3, 0, 2, 1, 26, 40, 39, 25, 8, 9, 4, 22, 5, 29, 35, 21, 34, 20, 23, 37, 24, 38
    };

    static readonly int[] defaultPSpreset = new int[]
    {
        8, 9, 0, 2, 3, 1, 26, 40, 39, 25, 10, 11, 4, 6, 5, 7, 35, 21, 34, 20, 22, 36, 24, 38
    };
    static readonly int[] defaultPS4preset = new int[]
    {
        8, 9, 3, 1, 0, 2, 27, 41, 40, 26, 10, 11, 4, 6, 5, 7, 35, 21, 34, 20, 22, 36, 25, 39
    };

    /// <summary>
    /// Copies gamepadMap.Length entries, so gamepadMap must already exist (CheckValues creates it)
    /// and be no longer than the 24-entry preset.
    /// </summary>
    public void SetXboxGamepadPreset()
    {
        Array.Copy(defaultXboxPreset, gamepadMap, gamepadMap.Length);
        H_input.singletone.UpdateGamepadTitles(gamepadMap);
    }

    public void SetPSGamepadPreset()
    {
        Array.Copy(defaultPSpreset, gamepadMap, gamepadMap.Length);
        H_input.singletone.UpdateGamepadTitles(gamepadMap);
    }

    public void SetPS4GamepadPreset()
    {
        Array.Copy(defaultPS4preset, gamepadMap, gamepadMap.Length);
        H_input.singletone.UpdateGamepadTitles(gamepadMap);
    }
}
