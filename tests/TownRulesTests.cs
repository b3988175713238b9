/*
 * Rule tests for towns. Each enters a town through the TownTest helpers, tries an action a limit
 * should block, and asserts the profile is unchanged or capped. The limits covered are too few
 * piastres, an unpaid port fee, hold weight, the crew cap, the skill reset refund and the bank's
 * limits.
 */
using Xunit;

public class TownRulesTests : TownTest
{
    [Fact]
    public void WithoutEnoughPiastresBuyingHiringAndRepairingChangeNothing()
    {
        ToTown("Amelia", piastres: 30);
        var coffee = Goods("Coffee");
        Run("call ConfigPanel Call_Trum_Store_Storage", "call ConfigPanel Show_MARKET_TOWAR 0");
        Pick(coffee);
        Run("call ConfigPanel BUY_DEFAULT 1");
        Assert.Equal(0, Count(coffee));
        Run("call Team_managment_new Refresh");
        int crew = Team_managment_new.cnt_summ;
        Run("call ConfigPanel Click_HIRE_BTN 4");
        Assert.Equal(crew, Team_managment_new.cnt_summ);
        var ship = T_Core.MyShip;
        // The hull is left 100 below its maximum with the repair slider at 100, so only the
        // missing money stops the repair.
        ship.case_HP.Set(ship.Max_HP_case.Get() - 100);
        Services_Repair.singletone.RepairVal.value = 100;
        Run("call Services_Repair Repair_Act_Btn");
        Assert.Equal(ship.Max_HP_case.Get() - 100, ship.case_HP.Get());
        Assert.Equal(30, Piastres);
    }

    [Fact]
    public void ThePortFeeUnpaidKeepsTheShipOut()
    {
        // One piastre short of the fee, at standing -50. After both prompts are answered, the ship
        // must stay outside and keep its money.
        SailTo("Janetta", piastres: AdvCnfg.PortEnterPrice - 1, standing: -50);
        Run("call H_Message Act_Btn_1", "call H_Message Act_Btn_1", "frames 5");
        Assert.False(Events.InTown);
        Assert.Equal(AdvCnfg.PortEnterPrice - 1, Piastres);
    }

    [Fact]
    public void AnOverloadedHoldStopsTheShip()
    {
        ToTown("Janetta", piastres: 1000000);
        var sugar = Goods("Sugar");
        Run("call ConfigPanel Call_Trum_Store_Storage", "call ConfigPanel Show_MARKET_TOWAR 0");
        Pick(sugar);
        // Units that fit: free capacity (TrumExtension × 100 minus the current mass) divided by
        // one unit's mass. For example (5 × 100 − 120) / 10 = 38. Buying exactly that keeps the
        // multiplier above 0; two more units stop the ship.
        int room = (ConfigPanel.__TrumExtension * 100 - ConfigPanel.__Mass) / sugar._Mass;
        Run("call ConfigPanel BUY_DEFAULT " + room);
        Assert.True(ConfigPanel.GRUZOPODJOMmul > 0);
        Run("call ConfigPanel BUY_DEFAULT 2");
        Assert.Equal(0, ConfigPanel.GRUZOPODJOMmul);
    }

    [Fact]
    public void TheTavernHiresNobodyPastTheCrewCap()
    {
        ToTown();
        // Adds a full cap of rank C1 crew directly to the hold. The tavern must then refuse the
        // hire, keep the default 10000 piastres and show a message.
        Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, ConfigPanel.__TeamMAX, 0);
        Run("call Team_managment_new Refresh");
        int crew = Team_managment_new.cnt_summ;
        Assert.True(crew >= ConfigPanel.__TeamMAX);
        Run("call ConfigPanel Click_HIRE_BTN 1");
        Assert.Equal(crew, Team_managment_new.cnt_summ);
        Assert.Equal(10000, Piastres);
        Assert.True(H_Message.singletone.MsgWin.activeSelf);
    }

    [Fact]
    public void ResettingSkillsRefundsAllButTwoLevels()
    {
        ToTown();
        Profile.AddTovarUNIVERSAL(Skills.SkillCurrency._SysIndex, 200, 0);
        // Learns skill 0 once and skill 2 twice. The 50 left of 200 means the three levels cost
        // 150 in all.
        Run("call ConfigPanel CallHeroXP", "call Skills SelectSkill 0", "call Skills Learn", "call Skills SelectSkill 2", "call Skills Learn", "call Skills Learn");
        Assert.Equal(50, Count(Skills.SkillCurrency));
        Run("call Skills ResetAct", "call H_Message Act_Btn_1");
        // The reset refunds all but two levels: 50 + (3 − 2) × 50 = 100, with no skill levels
        // left.
        Assert.Equal(50 + (3 - 2) * 50, Count(Skills.SkillCurrency));
        Assert.Equal(0, Profile.skills.Summ);
    }

    [Fact]
    public void TheBankMovesAtMost1000AndHoldsAtMost15000()
    {
        ToTown(piastres: 5000);
        // 14500 held and 5000 on hand. CALL_SPEC 5 deposits only the 500 that reach the 15000 cap.
        // CALL_SPEC 55 withdraws 1000 (14000 / 5500). With 300 held it withdraws just 300 (0 /
        // 5800).
        Profile.depositAmount.Set(14500);
        Run("call QWEST_window CallWindow", "call QWEST_window CALL_SPEC 5");
        Assert.Equal(15000, Profile.depositAmount.Get());
        Assert.Equal(4500, Piastres);
        Run("call QWEST_window CALL_SPEC 55");
        Assert.Equal(14000, Profile.depositAmount.Get());
        Assert.Equal(5500, Piastres);
        Profile.depositAmount.Set(300);
        Run("call QWEST_window CALL_SPEC 55");
        Assert.Equal(0, Profile.depositAmount.Get());
        Assert.Equal(5800, Piastres);
    }
}
