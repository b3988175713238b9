/*
 * Plays quest-related flows through the scripted Run command queue (calls, frames, clicks, keys
 * and shows) and checks their effects on the profile, the UI singletons and the active scene. Most
 * tests start from TakeCargoQuest, which reads the cargo quest's letter in Janetta and accepts it.
 * The tests that then SailOn to Amelia read the mail there, and the message window's first button
 * settles the quest. The arena test carries on from that settled quest through the map, five waves
 * and a defeat back to town, so each step needs the one before it. The rest check the journal, the
 * market lesson, an achievement, a store purchase, a reward video and two quest script commands.
 */
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTests : TownTest
{
    /// <summary>In Janetta the cargo quest's letter is read and its offer accepted.</summary>
    void TakeCargoQuest()
    {
        ToTown();
        Assert.True(ConfigPanel.Singleton.Twn_Btn_MAIL.activeSelf);
        Run("call ConfigPanel Call_MAIL", "frames 5");
        Assert.True(M_Event_ResultWin.singletone.MySelf.activeSelf);
        // Accepting in the result window is what takes the quest; the Amelia tests rely on it
        // being in force when they arrive.
        Run("call M_Event_ResultWin AcceptBtnAct", "frames 5");
    }

    [Fact]
    public void Job30_TheChosenOutcomeOfAnAcceptedQuestGivesItsReward()
    {
        TakeCargoQuest();
        SailOn("Amelia");
        // The faction 5 standing is read only after arrival, so the +50 asserted below comes from
        // the chosen outcome alone.
        int standing = SavesManager.Fractions.fractionToPlayer[5].Get();
        Run("call ConfigPanel Call_MAIL", "frames 5");
        Assert.True(H_Message.singletone.MsgWin.activeSelf);
        Run("call H_Message Act_Btn_1", "frames 5");
        // The expected total is written as 10000 plus the outcome's 500 piastres.
        Assert.Equal(10000 + 500, Piastres);
        Assert.Equal(standing + 50, SavesManager.Fractions.fractionToPlayer[5].Get());
    }

    [Fact]
    public void Job17_TheCargoQuestOpensTheArenaOnTheMapWhoseWavesSpendTheirBudgetAndTheMapPlaysOnAfterADefeat()
    {
        TakeCargoQuest();
        SailOn("Amelia");
        // This settles the quest at Amelia as Job30 does, which is what puts the arena on the map.
        Run("call ConfigPanel Call_MAIL", "frames 5", "call H_Message Act_Btn_1", "frames 5");
        // Elsewhere at sea the hours pass with no arena.
        PutToSea();
        PassHours(4);
        Run("frames 60");
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The arena's marker: the ship sails to it and puts to sea there; at the hour's events check the arena loads.
        Run("call ConfigPanel Call_Exit", "frames 60", "click Arena_0", "frames 3000", "call NEW_UI_aditional Ship_Map_TimeGoStop_nodelegat", "frames 60");
        PassHours(1);
        Run("frames 60");
        Assert.Equal("LOCATION_LAND_arena", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        int cost = Explore.Singletone.ArenaEnemyList[0].CostPoints;
        for (int wave = 1; wave <= 5; wave++)
        {
            var alive = Explore.AllEnemOrAllay.Where(s => s.HP > 0).ToArray();
            // The wave budget is wave*4+5 points, which is 9 on wave 1 and 25 on wave 5. Every
            // enemy is taken to cost what the first listed one does, so the live count is budget /
            // cost, rounded down by integer division.
            Assert.Equal((wave * 4 + 5) / cost, alive.Length);
            // Enemy HP rises by one per wave, from 100 on wave 1 to 104 on wave 5, compared to
            // three decimal places.
            Assert.All(alive, s => Assert.Equal(100f + wave - 1, s.HP, 3));
            // Later waves are cleared at once with 1000 damage per enemy, so the next wave can
            // come.
            if (wave > 1) foreach (var s in alive) s.DamageIt(1000f, true, true, null, false);
            else
            {
                // The first wave by play: the hero walks (W held), then strikes with the sword and blocks in turns as the
                // skeletons come; the block cuts each swing short once its blow has landed.
                var hero = Explore.Singletone.Personague;
                var start = hero.position;
                Run("key W 30");
                Assert.True((hero.position - start).magnitude > 0.05f);
                // Up to 100 strike-then-block rounds are played, stopping at the first points
                // scored.
                for (int i = 0; i < 100 && ExploreLandingArena.PointsTotal == 0; i++)
                    StrikeThenBlock();
                // The running total after wave n must equal GetPointsForWave(n), which RulesTests
                // pins at 1000 for wave 1 and 15000 for wave 5.
                Assert.Equal(ExploreLandingArena.GetPointsForWave(1), ExploreLandingArena.PointsTotal);
            }
            Run("frames 30");
        }
        // After five waves the total must be the wave-5 figure, which is the same 15000 the posted
        // score line below must carry.
        Assert.Equal(ExploreLandingArena.GetPointsForWave(5), ExploreLandingArena.PointsTotal);
        // The hero stands idle and falls to the sixth wave: the points are posted, and the map comes back with the defeat's and
        // the sinking's messages; both closed, the clock runs as the ship sails into Janetta.
        Assert.Contains("score 15000 on com.talrinix.game.tempest.arenascores", Run("frames 1500"));
        // The defeat must leave explore mode and bring the map back, not end the game.
        Assert.False(Explore.ExploreMode);
        Assert.True(NewGlobalMap.MapShowed);
        // The clock is read before the messages close, so the sail into Janetta can be shown to
        // have moved it.
        float hour = SavesManager.Profile.map.time;
        Run("click MsgWin", "frames 30", "click MsgWin", "frames 30");
        Assert.False(H_Message.singletone.MsgWin.activeSelf);
        Run("click Janetta_0", "frames 10", "click Janetta_0", "frames 3000");
        Assert.Equal("Janetta", Events.Town_Event.ID);
        Assert.NotEqual(hour, SavesManager.Profile.map.time);
        Assert.True(Events.InTown);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job31_TheJournalListsTheTakenQuest()
    {
        TakeCargoQuest();
        // Task_refresh fills the task list. The first entry is compared with the localized title,
        // so the check holds in any language.
        Run("call NEW_UI_aditional Call_Journal", "call Journal Task_refresh");
        Assert.True(Journal.singletone.Task_List[0].activeSelf);
        Assert.Equal(H_Localization.GetTextLang("Quest_Cargo"), Journal.singletone.Task_List[0].GetComponent<Text>().text);
        // The hold page lists the goods aboard: the second is the shot.
        Assert.Contains("DescName: Cannonballs", Run("call Journal Goods_category 0", "call Journal Goods_Show_Descr 1", "show DescName"));
    }

    [Fact]
    public void Job32_TheMarketLessonStartsInPortAndAdvancesWhenItsTextIsReadAndTheTownsHelpPageShowsItsText()
    {
        // The onMap callback clears TUT_market while the ship is still on the map, before Amelia
        // is reached. Arriving in port after that must find the market lesson enabled at step 1.
        SailTo("Amelia", onMap: () => SavesManager.Instance.Settings.tutorial.TUT_market = false);
        var lesson = SavesManager.Instance.Settings.tutorial;
        Assert.True(TUT.TUT_market_enabled);
        Assert.Equal(1f, lesson.step);
        Assert.True(M_Event_ResultWin.singletone.MySelf.activeSelf);
        // Accepting the lesson's text in the result window must move it from step 1 to step 2.
        Run("call M_Event_ResultWin AcceptBtnAct", "frames 60");
        Assert.Equal(2f, lesson.step);
        // The town's help page shows its text.
        Assert.Contains("the mail offers quests", Run("call ConfigPanel HelpButtonMobileOnClick", "show H_Message"));
    }

    [Fact]
    public void Job33_AnAchievementUnlocksAtItsThreshold()
    {
        ToWorldMap();
        // Two Oscars are added and 400 frames given for the achievement check, which must not
        // unlock yet. One more, three in all, must unlock it.
        Profile.AddTovarUNIVERSAL(TowarListLoad.Oscar._SysIndex, 2, 0);
        Run("frames 400");
        Assert.False(H_Achieves.singletone.IsAchUnlocked(Achievement.Oscars));
        Profile.AddTovarUNIVERSAL(TowarListLoad.Oscar._SysIndex, 1, 0);
        Run("frames 400");
        Assert.True(H_Achieves.singletone.IsAchUnlocked(Achievement.Oscars));
    }

    [Fact]
    public void Job34_AnUnpaidPurchaseGrantsNothingAndAPaidOneIsGranted()
    {
        ToWorldMap();
        Run("call UI_ShopDialogNew OnGoldIconClick", "frames 2");
        // The bundle names are listed in the order GetComponentsInChildren returns them. The
        // free-cash bundle's index in that list is used as the clone number in the call below.
        var bundles = NEW_UI_aditional.singletne.UI_ShopDialogNew.GetComponentsInChildren<BundleWindow>().Select(b => b.BundleName).ToList();
        Assert.Equal(9, bundles.Count);
        string cash = "call bundleWindowPrefab(Clone)#" + bundles.IndexOf(Purchaser.pBuyFreeCash1) + " OnButtonBuyClick";
        // The 200 frames give the unpaid purchase time to finish before the check that no piastres
        // were granted.
        Run(cash, "frames 200");
        Assert.Equal(0, Piastres);
        // Once StandInStore has the product marked paid, the same button press must grant 100000
        // piastres.
        UnityEngine.Purchasing.StandInStore.MarkPaidForTest(Purchaser.pBuyFreeCash1);
        Run(cash, "frames 2");
        Assert.Equal(100000, Piastres);
    }

    [Fact]
    public void Job35_AWatchedVideoHealsAWoundedSailor()
    {
        ToTown();
        // One wounded sailor is added and the healthy count over ranks C1, P1 and A1 is taken.
        // This lets the heal be shown to move exactly one sailor from wounded to healthy.
        Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, 1, 0);
        int healthy = Count(TowarListLoad.TEAM_rank_C1) + Count(TowarListLoad.TEAM_rank_P1) + Count(TowarListLoad.TEAM_rank_A1);
        Run("call ConfigPanel Call_TeamWindow", "frames 2");
        // The reward video is reported as seen directly, without playing one; the message's first
        // button then confirms the heal.
        Advertising.singleton.IfRewardVideoSeen(Advertising.RewardType.Heal, 1);
        Run("call H_Message Act_Btn_1", "frames 60");
        Assert.Equal(0, Count(TowarListLoad.TEAM_rank_Wund1));
        Assert.Equal(healthy + 1, Count(TowarListLoad.TEAM_rank_C1) + Count(TowarListLoad.TEAM_rank_P1) + Count(TowarListLoad.TEAM_rank_A1));
    }

    [Fact]
    public void Job30Rule_AFittedItemIsFoundPastEmptySlotsAndRemovingMoreSailorsThanAboardTakesThemAll()
    {
        ToWorldMap();
        // The starter hull sits in slot 59, past the empty slots 1 to 58.
        var choice = new CMD { cmd = 350 };
        choice.multiChoice.Add(new OptionsForTask { conditions = { new TaskCondition { type = TaskTypes.IfItemEquipped,
            valueName = ConfigPanel.Singleton.TowarListLoad.Tovars[Profile.itemProduct[Profile.allSlotsEqIndx[59]]]._ID } } });
        var quest = new NewEvent();
        quest.SCR.Add(choice);
        // Step 0 of the quest is command 350, with one option whose only condition is that the
        // hull's ID is equipped; PassIF must return true.
        Assert.True(Events.Singletone.PassIF(quest, 0, 350));
        // Sums the TA_, TP_ and TC_ goods over the suffixes 1 to 5, read afresh on each call.
        int Sailors() => Enumerable.Range(1, 5).Sum(k => Profile.GetTowarCountUNIVERSAL("TA_" + k) + Profile.GetTowarCountUNIVERSAL("TP_" + k) + Profile.GetTowarCountUNIVERSAL("TC_" + k));
        var removal = new CMD { cmd = 358 };
        // Command 358 is asked to remove three more sailors than are aboard, with 0 as its second
        // parameter; the count must end at 0, not below.
        removal.param_int.AddRange(new[] { Sailors() + 3, 0 });
        quest.SCR.Add(removal);
        // Do_it runs on a worker thread with 10 seconds to finish. Wait returns false if it has
        // not finished by then, so a hang fails the test instead of stalling it. An exception
        // inside comes back wrapped in an AggregateException.
        Assert.True(Task.Run(() => Events.Singletone.Do_it(quest, 1, 358)).Wait(10000));
        Assert.Equal(0, Sailors());
    }
}
