using System;
using System.Collections.Generic;

public enum WaterFightTasksType
{
    End,
    ShowMessage,
    WaitTime,
    WaitForDestroingEnemies,
    SpounEnemy,
    Branching,
    ClearField,
}

public enum WaterFightCondiotonType
{
    None,
    WaitForSec,
    ShipsDestroid,
    ShotsMade,
}

/// <summary>
/// One phase of a multi-phase sea battle. nextStep is the index of the phase that follows;
/// SpounEnemy spawns paramInt[0] ships of shipParams (written by ship ID in the data), WaitTime
/// waits paramFloat[0] seconds, ShowMessage shows paramString[0], Branching takes the first
/// option whose conditions hold.
/// </summary>
[Serializable]
public class WaterFightTasks
{
    public WaterFightTasksType type;
    public int nextStep;
    public ShipParams shipParams;
    public List<float> paramFloat = new List<float>();
    public List<int> paramInt = new List<int>();
    public List<bool> paramBool = new List<bool>();
    public List<string> paramString = new List<string>();
    public List<WaterFightOption> options = new List<WaterFightOption>();
}

[Serializable]
public class WaterFightOption
{
    public string nextQuest = string.Empty;
    public int nextStep;
    public List<WaterFightCondition> conditions = new List<WaterFightCondition>();
}

[Serializable]
public class WaterFightCondition
{
    public WaterFightCondiotonType conditionType;
    public int value;
}
