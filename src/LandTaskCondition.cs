using System;
using System.Collections.Generic;

/// <summary>
/// One task of a quest landing's script (LandTasks.conditions); the script's position is the
/// step's param_int_save. nextTask is the index the task moves on to when done. What the parameter
/// lists hold depends on the type (see ExploreLandingQuest); options are the branches of
/// BranchingToDifOptions.
/// </summary>
[Serializable]
public class LandTaskCondition
{
    public LandTaskTypes type;
    public int nextTask;
    public List<int> intParams = new List<int>();
    public List<float> floatParams = new List<float>();
    public List<string> stringParams = new List<string>();
    public EnemiesRanks enemyRank;
    public List<LandTaskOption> options = new List<LandTaskOption>();
}

/// <summary>
/// A branch of BranchingToDifOptions: it is taken when its test holds and moves the script to
/// nextTask. DefeatEnemies holds once no enemy is left, VisitPoint when the player is at the point
/// of floatParams (x, y, z, radius); any other type always holds.
/// </summary>
[Serializable]
public class LandTaskOption
{
    public LandTaskTypes type;
    public List<float> floatParams = new List<float>();
    public int nextTask;
}
