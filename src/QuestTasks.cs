using System;
using System.Collections.Generic;

/// <summary>
/// What a condition of a multi-choice option (cmd 350) tests.
/// </summary>
public enum TaskTypes
{
    IfDestroyedInPreviousFight,
    IfBoardedInPreviousFight,
    IfHasItem,
    IfHasPiastrs,
    IfFactionReputationMoreThan,
    IfFactionReputationLessThan,
    IfItemEquipped,
    IfSkillLevelReached,
    IfStatisticsReached,
    IfTimeIsLessThan,
    IfTimeIsMoreThan,
    IfBoardedSpecialShipInPreviousFight,
    IfDestroyedSpecialShipInPreviousFight,
    IfHaveInjuredSailsmens,
    IfHaveAmmountOfDifferntItems,
}

/// <summary>
/// One condition: valueName names what is tested (goods ID, fraction, skill or statistic number),
/// valueCount is the amount, counterForTask counts the fights' results, paramsString lists goods
/// IDs.
/// </summary>
[Serializable]
public class TaskCondition
{
    public TaskTypes type;
    public string valueName = string.Empty;
    public int valueCount;
    public int counterForTask;
    public string[] paramsString = new string[0];
}

/// <summary>
/// An option of a multi-choice step: it is taken when all its conditions hold, and enables
/// nextQuest.
/// </summary>
[Serializable]
public class OptionsForTask
{
    public List<TaskCondition> conditions = new List<TaskCondition>();
    public string nextQuest = string.Empty;
}

/// <summary>
/// Outcomes of a quest landing that its land task script can end in.
/// </summary>
public static class QuestConditions
{
    public const LandTaskTypes Victory = LandTaskTypes.Victory;
}
