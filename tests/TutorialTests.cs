using Xunit;

public class TutorialTests : GameTest
{
    const string Accept = "call M_Event_ResultWin AcceptBtnAct";

    /// <summary>A new player plays every lesson as it comes: shooting (the training sloop sunk, then a fort sinks the ship), the town
    /// lesson (Janetta tapped twice), in Janetta the mail (the cargo quest taken), the crew (a sailor dragged to another deck; the
    /// tavern's hire declined for want of piastres) and sailing (the camera turned, the ship steered out of port); on the map the
    /// journal (the quest read, the ship sent to Amelia); in Amelia the market (the hold's cannonballs) and the cargo quest's choice,
    /// which pays. Sailing on, the encounter bar comes: Auto settles one, Fight leads into a sea battle.</summary>
    [Fact]
    public void Job18_TheTutorialCanBePlayedToItsEnd()
    {
        ToMenu(280); // the first Play starts the shooting lesson however long the logos ran
        string log = Run(
            "frames 600", Accept, "frames 120", Accept, "frames 120", "call NewControlling Manual_Shoot", "frames 300", Accept, "frames 120",
            "call NewControlling Manual_Shoot", "frames 300", Accept, "frames 300", "call NewControlling Manual_Shoot", "frames 300", Accept,
            "frames 3000", Accept, "frames 120", "click Janetta_0", "frames 10", "click Janetta_0", "frames 2100", Accept, "frames 120", Accept,
            "frames 60", "call ConfigPanel Call_MAIL", "frames 60", Accept, "frames 120", Accept, "frames 120", "call ConfigPanel Call_TeamWindow",
            "frames 120", "drag teamParu0 teamAboardDeck", "frames 120", Accept, "frames 600", Accept, "frames 120",
            "call teamManageShip TavernButtonClick", "frames 120", "call teamHirable0 ActionButtonClick", "frames 60", "call H_Message Act_Btn_2",
            "frames 60", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "frames 60", Accept, "frames 60",
            "drag 400,360 800,360", "frames 180", Accept, "frames 60", "call NewControlling setLeft_touch true", "frames 480",
            "call NewControlling setLeft_touch false", "frames 60", Accept, "frames 120", "call NewControlling Toggle_Speed", "frames 3600", Accept,
            "frames 120", "call ConfigPanel Call_Exit", "frames 120", Accept, "frames 120", "call NEW_UI_aditional Call_Journal", "frames 60",
            Accept, "frames 60", "call Journal Task_List_Click 0", "frames 60", Accept, "frames 60", "call Journal Close_Journal", "frames 60",
            Accept, "frames 60", "click Amelia_0", "frames 10", "click Amelia_0", "frames 3000", Accept, "frames 60",
            "call ConfigPanel Call_Trum_Store_Storage", "frames 60", Accept, "frames 60", "call NEW_UI_aditional onHoldPointUP 1", "frames 60",
            "call Item2 SelectItem", "frames 60", "call UI_Hold SelectAmount 1", "frames 60", "call UI_Hold SellOne", "frames 60",
            "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "frames 60", "call ConfigPanel Call_MAIL",
            "frames 120", "call H_Message Act_Btn_1", "frames 120");
        var lessons = SavesManager.Instance.Settings.tutorial;
        Assert.True(lessons.TUT_shooting && lessons.TUT_town_go && lessons.TUT_mail && lessons.TUT_team_main && lessons.TUT_swimming
            && lessons.TUT_journal && lessons.TUT_market);
        Assert.Contains("quest_ended Quest_Cargo", log);
        Assert.Equal(500, SavesManager.Profile.piastresAmount.Get());
        log += SailUntilEncounter(8);
        log += Run(Accept, "frames 60", "call Events FightBarActAuto 0", "frames 120", Accept, "frames 60");
        Assert.Equal(0, Events.FightBAR_cnt);
        Assert.True(T_Core.MyShip.case_HP.Get() < T_Core.MyShip.Max_HP_case.Get());
        log += SailUntilEncounter(8);
        log += Run("call Events FightBarAct 0", "frames 300");
        Assert.False(NewGlobalMap.MapShowed);
        Assert.Contains(Ship.ShipsArray, s => s.is_AI && s.FracIndex >= 100);
        Assert.DoesNotContain("Exception", log);
        Assert.False(UnityEngine.Application.quitRequested);
    }

    /// <summary>A skipped tutorial leaves a game that goes on: it plays on at sea, the next start opens the map with no tutorial,
    /// the ship sails to Janetta and enters it, and leaving the crew screen there unlocks the tutorial's achievement.</summary>
    [Fact]
    public void Job18_AfterASkippedTutorialTheShipEntersJanettaAndTheAchievementUnlocks()
    {
        ToMenu();
        SkipTutorial();
        // The map's help button shows its page (closed with a tap on the message's background).
        Assert.Matches("helpButtonMobile active=true(.|\n)*Tap the sea to set a course", Run("show helpButtonMobile", "call ConfigPanel HelpButtonMobileOnClick", "show H_Message", "click MsgWin"));
        Assert.False(H_Message.singletone.MsgWin.activeSelf);
        PlaysOnAtSea();
        Start(DataPath);
        ToMenu();
        Assert.True(NewGlobalMap.MapShowed && H_Core.Main_Gameplay);
        Assert.False(TUT.TUT_enabled);
        Run("click Janetta_0", "frames 3600");
        Assert.True(Events.InTown);
        Run("call ConfigPanel Call_TeamWindow", "frames 60", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "call ConfigPanel Call_BACK", "frames 60");
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.Tutor));
        Assert.False(UnityEngine.Application.quitRequested);
    }
}
