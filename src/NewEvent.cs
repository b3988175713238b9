using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// An event or quest: a script (SCR) of commands that Events runs from step EXE while ENABLE is 1
/// (0 off, 2 a finished legend). The days counters block (switch off) and unblock it day by day.
/// Events come from the events asset; references to other events, goods, ships and loot are
/// written there by ID and joined by New_Event_Loader.
/// </summary>
[Serializable]
public class NewEvent
{
    public enum FSM
    {
        ENEMY_DESTROYED,
        WATER_FIGHT_START,
    }

    public string ID = string.Empty;
    /// <summary>Localization key of the title; faction quests are named "Frac_f_n".</summary>
    public string NAME = string.Empty;
    [JsonConverter(typeof(IntZConverter))] public int_z EXE = new int_z(0);
    [JsonConverter(typeof(IntZConverter))] public int_z ENABLE = new int_z(0);
    [JsonConverter(typeof(IntZConverter))] public int_z DaysTo_Block = new int_z(0);
    [JsonConverter(typeof(IntZConverter))] public int_z DaysTo_Unblock = new int_z(0);
    public int debug_EXE;
    /// <summary>Developer jump: with DEV_MODE the event moves to this step once; -1 for none.</summary>
    public int SET_EXE = -1;
    /// <summary>The town's storage place in the profile's goods; -1 for events that are no town.</summary>
    public int SaveIndex = -1;
    public bool HAVE_QWEST;
    public bool IS_LEGEND;
    public bool NewQwestInJournal;
    public bool ShowOnMap = true;
    [NonSerialized] public bool Answer_FORVARD;
    [NonSerialized] public bool Answer_BACK;
    [NonSerialized] public GameObject loadedLocation;
    public List<CMD> SCR = new List<CMD>();
}

/// <summary>
/// One command of an event script. cmd is its CommandTypes number; WAIT, IF and DO tell Events how
/// to run it (wait for an answer, test a condition, do an action). The parameter lists mean what
/// each command reads from them. param_int_save is the command's saved counter and
/// param_journ_save its saved journal date (-1 when the command has none).
/// </summary>
[Serializable]
public class CMD
{
    public int cmd;
    public bool WAIT;
    public bool IF;
    public bool DO;
    public List<int> param_int = new List<int>();
    public List<int> param_int_extra1 = new List<int>();
    public List<bool> param_bool = new List<bool>();
    public List<string> param_str = new List<string>();
    public List<float> param_flo = new List<float>();
    public List<Vector3> param_vec3 = new List<Vector3>();
    /// <summary>Written by ID in the data ({"ID": "..."}).</summary>
    public List<NewEvent> param_event = new List<NewEvent>();
    public List<string> param_event_ids = new List<string>();
    /// <summary>Written by goods ID in the data ({"_ID": "..."}).</summary>
    public List<Tovar> param_tovar = new List<Tovar>();
    /// <summary>Written by ship ID in the data ({"ID": "..."}).</summary>
    public List<ShipParams> param_ship = new List<ShipParams>();
    /// <summary>Written by loot ID in the data ({"ID": "..."}).</summary>
    public List<Loot> param_loot = new List<Loot>();
    public List<OptionsForTask> multiChoice = new List<OptionsForTask>();
    /// <summary>Localization key of the location scene a town, fort or land step loads.</summary>
    public string param_strLOC = string.Empty;
    [JsonConverter(typeof(IntZConverter))] public int_z param_int_save = new int_z(NewStageSpecial.ParamSaves.NONE);
    [JsonConverter(typeof(IntZConverter))] public int_z param_journ_save = new int_z(NewStageSpecial.ParamSaves.NONE);
    public LandTasks landTasks = new LandTasks();
    public WaterMultiPhase waterMultiPhase = new WaterMultiPhase();

    [NonSerialized] public bool PassThisIF;
    [NonSerialized] public string lastTownShown = string.Empty;
    /// <summary>The step's marker on the global map, made by New_Event_Loader.</summary>
    [NonSerialized] public GameObject visualComponent;
    [NonSerialized] public GameObject microLocation;

    [JsonIgnore]
    public CommandTypes CmdAsEnum
    {
        get { return (CommandTypes)cmd; }
    }
}

/// <summary>
/// The tasks of a quest landing (cmd 359/365): the land task script, the quest it enables when
/// won, and the landing's level.
/// </summary>
[Serializable]
public class LandTasks
{
    public List<LandTaskCondition> conditions = new List<LandTaskCondition>();
    public string nextQuest = string.Empty;
    public int lvlOfLandGameplay;
}

/// <summary>
/// A sea battle in phases (cmd 360): the tasks run one by one from stepNumber, statistics counts
/// what happened for the branching conditions, and nextQuest is enabled at its end.
/// </summary>
[Serializable]
public class WaterMultiPhase
{
    public int stepNumber;
    public List<WaterFightTasks> tasks = new List<WaterFightTasks>();
    public string nextQuest = string.Empty;
    [NonSerialized] public Dictionary<WaterFightCondiotonType, int> statistics = new Dictionary<WaterFightCondiotonType, int>();

    /// <summary>
    /// Gives every condition type a count of 0, so the counters can be added to.
    /// </summary>
    public void FillEmptyStatistics()
    {
        foreach (WaterFightCondiotonType type in Enum.GetValues(typeof(WaterFightCondiotonType)))
        {
            if (!statistics.ContainsKey(type))
            {
                statistics.Add(type, 0);
            }
        }
    }
}

/// <summary>
/// Names of the command numbers the global map tests.
/// </summary>
public static class CMD_Var
{
    public enum EventType
    {
        Wait_Days = (int)CommandTypes.WaitHours,
        Town = (int)CommandTypes.Town,
        Destination = (int)CommandTypes.IfVisitOneTown,
        Wait_Target = (int)CommandTypes.IfVisitSomeTowns,
        Find_X = (int)CommandTypes.IfVisitArea,
        Destination_Multy = (int)CommandTypes.IfLeaveArea,
        EventPoint = (int)CommandTypes.IfVisitLandLocation,
        MicroEvent = (int)CommandTypes.IfVisitLocationInOpenWorld,
        Fort = (int)CommandTypes.Fort,
        Wait_Target_Variable = (int)CommandTypes.IfVithitAnyTown,
    }
}

/// <summary>
/// Values of a command's saved counters.
/// </summary>
public static class NewStageSpecial
{
    public static class ParamSaves
    {
        /// <summary>The command keeps no such value.</summary>
        public const int NONE = -1;
    }
}
