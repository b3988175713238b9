using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>A new player plays the lessons as they come in Janetta: the crew (a sailor dragged to another deck, one upgraded),
    /// then the sailing lesson (the camera turned, the ship steered and sailed out of port), and leaves for the map; back in port
    /// the market lesson (the store, the market's hold screen, the cannonballs: ten bought), then Janetta's mail gives the cargo
    /// quest, the crew screen opened again gives the tavern lesson (a sailor hired), and on the map the journal lesson shows the
    /// quest (journal, the quest, its description) and sends the ship to Amelia.</summary>
    [Fact]
    public void Job18_TheTutorialCanBePlayedToItsEnd()
    {
        ToMenu();
        string log = Run("frames 300", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call ConfigPanel Call_TeamWindow", "frames 120",
            "drag teamParu0 teamAboardDeck", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 120",
            "call teamParu0 ActionButtonClick", "frames 120", "call upgradeWindow UpgradeButtonClick", "frames 120",
            "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "frames 60", "call M_Event_ResultWin AcceptBtnAct", "frames 60",
            "drag 600,360 700,360", "frames 60", "call M_Event_ResultWin AcceptBtnAct", "frames 60",
            "call NewControlling setLeft_touch true", "frames 480", "call NewControlling setLeft_touch false", "frames 60", "call M_Event_ResultWin AcceptBtnAct", "frames 120",
            "call NewControlling Toggle_Speed", "frames 3600", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call ConfigPanel Call_Exit", "frames 120",
            "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call ConfigPanel Call_Trum_Store_Storage", "frames 60", "call M_Event_ResultWin AcceptBtnAct", "frames 60",
            "call NEW_UI_aditional onHoldPointUP 1", "frames 60", "call Item2 SelectItem", "frames 60", "call UI_Hold SelectAmount 1", "frames 60", "call UI_Hold SellOne", "frames 60",
            "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "frames 60", "call ConfigPanel Call_MAIL", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 120",
            "call ConfigPanel Call_TeamWindow", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call teamManageShip TavernButtonClick", "frames 120",
            "call teamHirable0 ActionButtonClick", "frames 120", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "frames 60",
            "call ConfigPanel Call_Exit", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call NEW_UI_aditional Call_Journal", "frames 60",
            "call M_Event_ResultWin AcceptBtnAct", "frames 60", "call Journal Task_List_Click 0", "frames 60", "call M_Event_ResultWin AcceptBtnAct", "frames 60",
            "call Journal Close_Journal", "frames 60", "call M_Event_ResultWin AcceptBtnAct", "frames 60");
        var lessons = SavesManager.Instance.Settings.tutorial;
        Assert.True(lessons.TUT_shooting && lessons.TUT_mail && lessons.TUT_team_main && lessons.TUT_team_upgrade && lessons.TUT_swimming && lessons.TUT_town_go && lessons.TUT_market && lessons.TUT_team_toverna);
        // The journal lesson's last step: the ship sails to Amelia (TUT.TUT_journal ends it there).
        Assert.True(TUT.TUT_journal_enabled && lessons.step == 6 && Journal.singletone.Task_show_on_map.isOn);
        Assert.DoesNotContain("Exception", log);
        Assert.False(UnityEngine.Application.quitRequested);
    }

    /// <summary>A skipped tutorial leaves a game that goes on: the ship sails to Janetta and enters it, and leaving the crew screen
    /// there unlocks the tutorial's achievement.</summary>
    [Fact]
    public void Job18_AfterASkippedTutorialTheShipEntersJanettaAndTheAchievementUnlocks()
    {
        ToMenu();
        SkipTutorial();
        Run("click Janetta_0", "frames 2400");
        Assert.True(Events.InTown);
        Run("call ConfigPanel Call_TeamWindow", "frames 60", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "frames 60");
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.Tutor));
        Assert.False(UnityEngine.Application.quitRequested);
    }
}
