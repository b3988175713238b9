using Xunit;

public class TutorialTests : GameTest
{
    /// <summary>A new player plays the lessons as they come: the shooting lesson (the training sloop shot at and sunk, then a fort
    /// sinks the player's ship), then on the map the town lesson (Janetta tapped: the first tap puts the finger there, the second
    /// sets the course) sails the ship to Janetta, where the crew lesson runs (a sailor dragged to another deck).</summary>
    [Fact]
    public void Job18_TheTutorialCanBePlayedToItsEnd()
    {
        ToMenu();
        string log = Run("frames 900", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 120",
            "call NewControlling Manual_Shoot", "frames 300", "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call NewControlling Manual_Shoot", "frames 300",
            "call M_Event_ResultWin AcceptBtnAct", "frames 300", "call NewControlling Manual_Shoot", "frames 300", "call M_Event_ResultWin AcceptBtnAct", "frames 3000",
            "call M_Event_ResultWin AcceptBtnAct", "frames 120", "click Janetta_0", "frames 10", "click Janetta_0", "frames 2100",
            "call M_Event_ResultWin AcceptBtnAct", "frames 120", "call ConfigPanel Call_TeamWindow", "frames 120",
            "drag teamParu0 teamAboardDeck", "frames 120", "call M_Event_ResultWin AcceptBtnAct", "frames 120");
        var lessons = SavesManager.Instance.Settings.tutorial;
        Assert.True(lessons.TUT_shooting && lessons.TUT_town_go && lessons.TUT_team_main);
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
