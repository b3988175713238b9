// The tests' fixture: a fresh engine, game statics, scenes and save folder per test, and the start's commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "gametest_" + Guid.NewGuid().ToString("N"));

    protected GameTest() => Start(DataPath);

    /// <summary>A fresh engine, game statics and scenes on the save folder (a device of its own).</summary>
    protected void Start(string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        Application.persistentDataPath = dataPath;
        EngineLoop.Reset();
        ResetGameStatics();
        Scenes.Install();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }

    /// <summary>The game's statics as the first test found them (the engine's are reset by EngineLoop.Reset).</summary>
    static readonly (FieldInfo field, object value)[] Initial = GameStatics().Where(f => !f.IsInitOnly).Select(f => (f, Fresh(f.GetValue(null)))).ToArray();

    static IEnumerable<FieldInfo> GameStatics()
    {
        var types = typeof(SavesManager).Assembly.GetTypes();
        return types.Concat(types.Select(t => t.BaseType).Where(b => b != null && b.IsConstructedGenericType)).Distinct()
            .Where(t => !(t.Namespace ?? "").StartsWith("UnityEngine") && !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).Where(f => !f.IsLiteral);
    }

    /// <summary>A copy to start from: arrays cloned, empty collections new, other objects shallow-copied.</summary>
    static object Fresh(object v) => v == null || v is string || v is Delegate || v is UnityEngine.Object || v.GetType().IsValueType ? v
        : v is Array a ? a.Clone()
        : v is IEnumerable e ? (e.GetEnumerator().MoveNext() ? v : Activator.CreateInstance(v.GetType()))
        : typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);

    static void ResetGameStatics()
    {
        foreach (var (f, v) in Initial) f.SetValue(null, Fresh(v));
        foreach (var f in GameStatics().Where(f => f.IsInitOnly && !(f.GetValue(null) is Array)))
            f.FieldType.GetMethod("Clear", Type.EmptyTypes)?.Invoke(f.GetValue(null), null);
    }

    /// <summary>Runs the start's commands (Program.Execute) and returns what they printed.</summary>
    protected string Run(params string[] commands) => string.Concat(commands.Select(Program.Execute));

    /// <summary>Scene 0 until the terms show (or for logoFrames), accept them, then scene 1: the sign-in is offered and the game plays on from its result.</summary>
    protected void ToMenu(int logoFrames = 600)
    {
        SceneManager.LoadScene(0);
        Run("frames " + logoFrames, "call Logos OnTermsOfUseAcceptClick", "frames 300");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Application.quitRequested);
    }

    /// <summary>ToMenu for a player past the first-run tutorial (as a skip or a cloud restore leaves it): Play opens the world map.</summary>
    protected void ToWorldMap()
    {
        H_Core.isTutorEnabled = false;
        ToMenu();
        Assert.NotNull(T_Core.MyShip);
        Assert.True(NewGlobalMap.MapShowed);
        Assert.True(H_Core.Main_Gameplay);
        Assert.False(Application.quitRequested);
    }

    /// <summary>Skips the first-run tutorial from its button, answers yes (the message's first button) and closes its text window.</summary>
    protected void SkipTutorial()
    {
        Run("call NEW_UI_aditional OnSkipTutorBtnClick", "click Btns0_0", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 60");
        Assert.False(TUT.singletone.enabled);
    }

    /// <summary>The game goes on in play: put to sea by the pirates' raid point (0.35, -0.3), the guns reload, the clock runs for an
    /// hour, the raid comes as an encounter, and the map file is written.</summary>
    protected void PlaysOnAtSea()
    {
        NewGlobalMap.singletone.ShipPoint.position = new Vector3(0.4f, 0f, -0.2f);
        Run("frames 5", "call NEW_UI_aditional Ship_Map_TimeGoStop_nodelegat", "frames 60");
        float hour = SavesManager.Profile.map.time, reload = T_Core.MyShip.AUTO_reload_left;
        Run("frames 600");
        Assert.InRange(T_Core.MyShip.AUTO_reload_left - reload, 9f, 11f);
        Run("frames 3000");
        Assert.InRange(SavesManager.Profile.map.time - hour, 1f, 1.3f);
        Assert.Contains(Ship.ShipsArray, s => s.is_AI && s.FracIndex >= 100);
        Assert.True(File.Exists(SaveLoadUtils.GetPersistentFilePath("nw_save10.save")));
        Assert.False(Application.quitRequested);
    }

    /// <summary>Sails between the two towns, for at most the given legs, until the encounter bar comes; returns the log.</summary>
    protected string SailUntilEncounter(int legs)
    {
        string log = "";
        for (int leg = 0; leg < legs && Events.FightBAR_cnt == 0; leg++)
        {
            string town = leg % 2 == 0 ? "Janetta_0" : "Amelia_0";
            if (Events.InTown) log += Run("call ConfigPanel Call_Exit", "frames 120");
            log += Run("click " + town, "frames 10", "click " + town, "frames 1500");
        }
        return log;
    }

    /// <summary>One turn of the hero's sword fight (README): a strike, its blow landing 11 frames on, then the block held for 2
    /// frames, which cuts the swing short, and released.</summary>
    protected void StrikeThenBlock() => Run("call Explore SetUISignal 0", "frames 11", "call Explore SetUISignal 1", "frames 2", "call Explore SetUISignal -1", "frames 2");

    /// <summary>Map hours pass one by one, as sailing passes them (events are checked each hour).</summary>
    protected static void PassHours(int hours)
    {
        for (int i = 0; i < hours; i++) NewGlobalMap.DayProcAdd(1f, true);
    }
}
