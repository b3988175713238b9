/// <summary>
/// Types of commands for quests.
/// </summary>
public enum CommandTypes
{
    // Waiting.
    [DisplayNameUniversal("Wait some hours")]
    WaitHours = 1,

    // if conditions.
    [DisplayNameUniversal("If an hour in an interval")]
    IfHourInInterval = 3,
    /// <summary>
    /// Numbers are set explicitly and leave gaps, such as 4 to 6 before this entry, so each command
    /// keeps its value regardless of declaration order. A new command must take a number no member
    /// already uses.
    /// </summary>
    [DisplayNameUniversal("If an enemy destroyed in the previous fight")]
    IfEnemyDestroyedInPreviousFight = 7,

    // Information windows.
    [DisplayNameUniversal("Show an information window")]
    ShowWindow = 9,

    // Changing amount of a certain item.
    [DisplayNameUniversal("Change amount of the item")]
    ChangeItemAmount = 11,

    // Changing reputation of a certain faction.
    [DisplayNameUniversal("Change the reputation of a faction")]
    ChangeFactionReputation = 12,

    // Treasure lands gameplay.
    [DisplayNameUniversal("Run a treasure lands gameplay")]
    TreasureLandGameplay = 13,

    // if conditions.
    [DisplayNameUniversal("If an enemy boarded in the previous fight")]
    IfBoardedInPreviousFight = 14,

    // Changing amount of a certain item in a certain warehouse.
    [DisplayNameUniversal("Change amount of the item in a warehouse of a town")]
    ChangeItemAmountForWarehouse = 17,

    // if conditions.
    [DisplayNameUniversal("If the player has an item")]
    IfHasItem = 19,

    // if conditions.
    [DisplayNameUniversal("If an event is disabled")]
    IfEventDisabled = 20,

    // more if conditions.
    [DisplayNameUniversal("If a day in an interval")]
    IfDayInInterval = 21,
    /// <summary>
    /// The interval checks for day, month and faction reputation take the consecutive values 21 to
    /// 23; the hour check uses 3.
    /// </summary>
    [DisplayNameUniversal("If a month in an interval")]
    IfMonthInInterval = 22,
    [DisplayNameUniversal("If the reputation of a faction in an interval")]
    IfFactionReputationInInterval = 23,
    [DisplayNameUniversal("If an item is equipped")]
    IfItemEquipped = 24,
    [DisplayNameUniversal("If a statistic parameter reached some value")]
    IfStatisticsReached = 25,
    [DisplayNameUniversal("If a captain's skill reached some level")]
    IfSkillLevelReached = 26,
    [DisplayNameUniversal("If done some boardings")]
    IfDoneBoardings = 27,
    /// <summary>
    /// Value 28 is unused between IfDoneBoardings and this entry.
    /// </summary>
    [DisplayNameUniversal("If done some destruction of enemies")]
    IfDoneEnemyDestructions = 29,
    [DisplayNameUniversal("If done some destruction of forts")]
    IfDestroyedForts = 30,

    // Enabling and disabling an event.
    [DisplayNameUniversal("Enable an event")]
    EnableEvent = 31,
    [DisplayNameUniversal("Disable an event")]
    DisableEvent = 32,

    // Loading a map.
    [DisplayNameUniversal("Load a map")]
    LoadMap = 33,

    // A visual setting of a town.
    [DisplayNameUniversal("Town settings")]
    Town = 34,

    // if conditions.
    [DisplayNameUniversal("If a warehouse of a town has an item")]
    IfTownWarehouseHasItems = 35,
    /// <summary>
    /// Town visit checks: one town is 36, several towns 37, any of a listed set 355.
    /// </summary>
    [DisplayNameUniversal("If one town is visited")]
    IfVisitOneTown = 36,
    [DisplayNameUniversal("If some towns are visited")]
    IfVisitSomeTowns = 37,

    // Journal related things.
    [DisplayNameUniversal("Make a note in the journal")]
    MakeNoteInJournal = 38,

    // Price related things.
    [DisplayNameUniversal("Set a price in a town")]
    SetPriceInTown = 40,

    // more if conditions.
    [DisplayNameUniversal("If an area is visited")]
    IfVisitArea = 41,
    /// <summary>
    /// IfVisitArea and IfLeaveArea are 41 and 42; 43 is not used.
    /// </summary>
    [DisplayNameUniversal("If an area is left")]
    IfLeaveArea = 42,
    [DisplayNameUniversal("If a land location is visited")]
    IfVisitLandLocation = 44,

    // A fight.
    [DisplayNameUniversal("Fight settings")]
    Fight = 77,

    // if conditions.
    [DisplayNameUniversal("If location in the open world is visited")]
    IfVisitLocationInOpenWorld = 78,

    // Journal related things.
    [DisplayNameUniversal("Remove any note about this event from the journal")]
    RemoveAnyNoteFromJournal = 301,
    /// <summary>
    /// Values jump from 78 to 301; 302 is left free between this entry and
    /// RemoveAnyNoteFromJournal.
    /// </summary>
    [DisplayNameUniversal("Go to the beginning of this event")]
    GoToBeginning = 303,

    // Fort related things.
    [DisplayNameUniversal("Fort settings")]
    Fort = 321,

    // Multi choice.
    [DisplayNameUniversal("Multi choice")]
    MultiChice = 350,

    // End the quest.
    [DisplayNameUniversal("End quest")]
    EndQuest = 351,

    // Information windows and settings.
    [DisplayNameUniversal("Show choice window")]
    ShowChoiceWindow = 352,
    /// <summary>
    /// From 350 to 365 every value is used, so the next command after GoLandingArena would take
    /// 366.
    /// </summary>
    [DisplayNameUniversal("Show window with multiple strings")]
    ShowWindowWithMultipleStrings = 353,
    [DisplayNameUniversal("Show window that depends from differnt options")]
    ShowMultiOptionalWindow = 354,

    // More if conditions.
    [DisplayNameUniversal("Visit any of listed towns")]
    IfVithitAnyTown = 355,
    [DisplayNameUniversal("If special ship has been boarded")]
    IfSpecialShipBoarded = 356,
    [DisplayNameUniversal("If special ship has been destroyed")]
    IfSpecialShipDestroyed = 357,

    // Removing sailsmans
    [DisplayNameUniversal("Remove sailsmans")]
    RemoveSailsmans = 358,

    // Go to landing
    [DisplayNameUniversal("GO Landing for quest")]
    GoQuestLanding = 359,

    // Multi phase sea battle.
    [DisplayNameUniversal("Multi phase sea battle")]
    MultiPhaseSeaBattle = 360,

    // Achievements related.
    [DisplayNameUniversal("Get achievement")]
    GetAchievement = 361,

    // Changing moral faction
    [DisplayNameUniversal("Change moral")]
    ChangeMoral = 362,
    [DisplayNameUniversal("Check ammount of differen goods ")]
    CheckAllInAllAmmount = 363,
    [DisplayNameUniversal("Show choice win message")]
    ShowChoiceWinMessage = 364,

    // Go landing
    [DisplayNameUniversal("Go landing Arena")]
    GoLandingArena = 365,
};
