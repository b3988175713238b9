using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>A new player plays the lessons as they come: the shooting lesson (the training sloop shot at and sunk, then a fort
    /// sinks the player's ship), then on the map the town lesson (Janetta tapped: the first tap puts the finger there, the second
    /// sets the course) sails the ship to Janetta, where the crew lesson runs (a sailor dragged to another deck), and then the
    /// sailing lesson (the camera turned, the ship steered and sailed out of port).</summary>
    [Fact]
    public void Job18_TheTutorialCanBePlayedToItsEnd()
    {
        ToMenu();
        string log = Run("frames 600", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 120",
            "call NewControlling Manual_Shoot", "frames 300", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call NewControlling Manual_Shoot", "frames 300",
            "call M_Event_ResultWin AcceptBtnAct", "frames 300", "call NewControlling Manual_Shoot", "frames 300", "call M_Event_ResultWin AcceptBtnAct", "frames 3000",
            "call M_Event_ResultWin AcceptBtnAct", "frames 120", "click Janetta_0", "frames 10", "click Janetta_0", "frames 2100",
            "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call ConfigPanel Call_TeamWindow", "frames 120",
            "drag teamParu0 teamAboardDeck", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 600",
            // The ship, still sunk from the fort's fire, goes down in port: the loss is accepted and it is back in Janetta.
            "call H_Message Act_Btn_1", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 60", "drag 600,360 700,360", "frames 60",
            "call M_Event_ResultWin AcceptBtnAct", "frames 60", "call NewControlling setLeft_touch true", "frames 480", "call NewControlling setLeft_touch false", "frames 60",
            "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call NewControlling Toggle_Speed", "frames 3600", "call M_Event_ResultWin AcceptBtnAct", "frames 120");
        var lessons = SavesManager.Instance.Settings.tutorial;
        Assert.True(lessons.TUT_shooting && lessons.TUT_town_go && lessons.TUT_team_main && lessons.TUT_swimming);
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
