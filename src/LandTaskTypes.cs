/// <summary>
/// What a task of a quest landing's script does (LandTaskCondition.type). Victory ends the script
/// won: nothing runs on it, and leaving the landing then completes the quest step.
/// </summary>
public enum LandTaskTypes
{
    ShowMessage,
    AgroEnemies,
    VisitPoint,
    DefeatEnemies,
    BranchingToDifOptions,
    AddItem,
    SpounEnemy,
    HealPlayer,
    WaitTime,
    ArenaWave,
    ShowMultiChoiceWindow,
    KillEnemies,
    EndWave,
    Victory,
}
