/*
 * Town tests built on TownTest. Its helpers put the ship on the world map with every town lesson
 * marked done and set piastres and faction standing. They then place the ship on a town's map
 * point and press the map's sail button, which either enters the town or asks for the port fee.
 * Pick and HoldRow find a goods row in the config panel list or the hold window and tap it; Buy
 * and BuyAndFit build on them for the market and equipment slots. The TownTests cases then assert
 * on profile counts, ConfigPanel statics and shown texts for entering, repairs, crew, trade,
 * storage, equipment, decor, factions, quests, artefacts, the spyglass and the own town.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Town tests start on the world map with the lessons done, and sail to a town's map point.</summary>
public abstract class TownTest : GameTest
{
    protected static SaveDataProfile Profile => SavesManager.Profile;
    protected static int Piastres => Profile.piastresAmount.Get();
    /// <summary>
    /// The default where of 0 is what the tests read as the ship's hold.
    /// </summary>
    protected static int Count(Tovar t, int where = 0) => Profile.GetTowarCountUNIVERSAL(t._SysIndex, where);
    /// <summary>
    /// List.Find gives the type's default when no goods has that id.
    /// </summary>
    protected static Tovar Goods(string id) => ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == id);

    /// <summary>The world map, the town lessons done, then the map left at the town's point: TownDetector asks or lets the ship in.</summary>
    protected void SailTo(string town, int piastres = 10000, int standing = 0, Action onMap = null)
    {
        ToWorldMap();
        var lessons = SavesManager.Instance.Settings.tutorial;
        // Every lesson is marked done so no tutorial step opens over the town's windows.
        lessons.Completed = lessons.TUT_shooting = lessons.TUT_town_go = lessons.TUT_swimming = lessons.TUT_journal = lessons.TUT_team_main
            = lessons.TUT_team_toverna = lessons.TUT_team_upgrade = lessons.TUT_market = lessons.TUT_mail = lessons.TUT_battle_event = true;
        // The callback runs with the lessons already done but before the piastres are set, so its
        // spending does not change the amount the test expects.
        onMap?.Invoke();
        Profile.piastresAmount.Set(piastres);
        var e = Events.Singletone.NewEventsList.Find(n => n.ID == town);
        // The faction whose standing is set comes from the town event's first script, int
        // parameter 1.
        SavesManager.Fractions.fractionToPlayer[e.SCR[0].param_int[1]].Set(standing);
        LeaveMapAt(e);
    }

    /// <summary>The ship on the town's map point, then the map's sail button: the sea around the town.</summary>
    void LeaveMapAt(NewEvent town)
    {
        // The map point is float parameters 0 and 1 of that script, used as x and z on the ground
        // plane.
        NewGlobalMap.singletone.ShipPoint.position = new Vector3(town.SCR[0].param_flo[0], 0, town.SCR[0].param_flo[1]);
        // The 200 frames give the town time to be entered or its fee question to open.
        Run("call NEW_UI_aditional Ship_Map_TimeGoStop_nodelegat", "frames 200");
    }

    /// <summary>Clicks the row of the goods in the list the config panel shows (market, hold or storage).</summary>
    protected static void Pick(Tovar goods)
    {
        // One engine step lets the list rebuild for the category just chosen before it is scanned.
        EngineLoop.Step();
        var list = ConfigPanel.Singleton.ItemsPredlog_LIST;
        for (int i = 0; i < list.childCount; i++)
        {
            var item = list.GetChild(i).GetComponent<PredlogItem>();
            if (item == null || item.MyIndex_Slot < 0) continue;
            // LAST_ListStore decides what the row's slot index means. It is an index into the
            // town's sale list, or else a profile itemProduct slot that holds an index into the
            // goods list.
            var t = ConfigPanel.LAST_ListStore ? Events.InTown_sale_list[item.MyIndex_Slot] : ConfigPanel.Singleton.TowarListLoad.Tovars[Profile.itemProduct[item.MyIndex_Slot]];
            // Matches by reference and taps the first matching row only.
            if (t == goods) { item.ClickOnMe(); return; }
        }
        Assert.Fail("no row for " + goods._ID);
    }

    /// <summary>From a town: the exit to the map, then the map left at the next town's point.</summary>
    protected void SailOn(string town)
    {
        // After the exit the map must be showing. After sailing on, the current town event must be
        // the one named.
        Run("call ConfigPanel Call_Exit", "frames 60");
        Assert.True(NewGlobalMap.MapShowed);
        LeaveMapAt(Events.Singletone.NewEventsList.Find(n => n.ID == town));
        Assert.Equal(town, Events.Town_Event.ID);
    }

    /// <summary>From a town: the exit to the map, then the map left off any point: the open sea.</summary>
    protected void PutToSea()
    {
        Run("call ConfigPanel Call_Exit", "frames 60");
        // The tests treat (0.3, 0.15) as a spot off every town point. The 5 frames settle the map
        // before the sail button is pressed.
        NewGlobalMap.singletone.ShipPoint.position = new Vector3(0.3f, 0, 0.15f);
        Run("frames 5", "call NEW_UI_aditional Ship_Map_TimeGoStop_nodelegat", "frames 60");
        Assert.False(NewGlobalMap.MapShowed || Events.InTown);
    }

    protected void ToTown(string town = "Janetta", int piastres = 10000)
    {
        // Fails at once if the sail ended at the fee question or at another town.
        SailTo(town, piastres);
        Assert.True(Events.InTown);
        Assert.Equal(town, Events.Town_Event.ID);
    }
}

public class TownTests : TownTest
{
    [Fact]
    public void Job19_EnteringIsFreeForAWelcomingFactionAndRecordsTheVisit()
    {
        ToTown("Amelia");
        Assert.Equal(10000, Piastres);
        // An offer of 1.1 within three decimals is what the panel later shows as "+10%".
        Assert.Equal(1.1f, Events.InTown_serv_OFFER, 3);
        Assert.True(Events.InTown_serv_repair && Events.InTown_serv_storage && Events.InTown_serv_market && Events.InTown_serv_tabern);
        Assert.False(Events.InTown_serv_reconfig);
        // Entering leaves one I_was_Here item at location 1102 and records the town as last
        // visited.
        Assert.Equal(1, Count(TowarListLoad.I_was_Here, 1102));
        Assert.Equal("Amelia", Profile.lastVisitedTown);
        Assert.Contains("UI_top_title: Amelia", Run("show UI_top_title"));
        Assert.Contains("OffersOutput_parent active=true\n  OffersOutput: +10%", Run("show OffersOutput_parent"));
    }

    [Fact]
    public void Job19_ATapOnTheTownsPointNearTheShipEntersIt()
    {
        ToTown();
        Run("call ConfigPanel Call_Exit", "frames 60");
        Assert.False(Events.InTown);
        // A tap on the town's own map point, near the ship, must enter it again within 200 frames.
        Run("click Janetta_0", "frames 200");
        Assert.True(Events.InTown);
    }

    [Fact]
    public void Job19_AnUnwelcomingFactionAsksThePortFeeFirst()
    {
        SailTo("Janetta", standing: -50);
        Assert.False(Events.InTown);
        Assert.True(H_Message.singletone.MsgWin.activeSelf);
        // The two first-button answers pay the fee; the piastres then drop by exactly
        // PortEnterPrice.
        Run("call H_Message Act_Btn_1", "call H_Message Act_Btn_1", "frames 5");
        Assert.True(Events.InTown);
        Assert.Equal(10000 - AdvCnfg.PortEnterPrice, Piastres);
    }

    [Fact]
    public void Job22_ARepairRaisesTheHullForItsPrice()
    {
        ToTown();
        var ship = T_Core.MyShip;
        int max = ship.Max_HP_case.Get(), sails = ship.Max_HP_parus.Get();
        // With the hull 40 below max and the sails full, the repair only has hull to fix.
        ship.case_HP.Set(max - 40);
        ship.parus_HP.Set(sails);
        Services_Repair.singletone.RepairVal.value = 50;
        // ProgerssbarChanging runs first so the repair reads the slider at 50. The result is half
        // of the missing 40, so max − 20, for 40 piastres, and it is also written to the profile's
        // hull entry for this case index.
        Run("call Services_Repair ProgerssbarChanging", "call Services_Repair Repair_Act_Btn");
        Assert.Equal(max - 20, ship.case_HP.Get());
        Assert.Equal(10000 - 40, Piastres);
        Assert.Equal(max - 20, Profile.shipCaseHP[ship.CaseIndex - 1].Get());
    }

    [Fact]
    public void Job26_HiringMovingAndPromotingCrew()
    {
        ToTown();
        // Six rank C1 crew are added so there is crew to move and promote.
        Profile.AddTovarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, 6, 0);
        Run("call ConfigPanel Call_TeamWindow", "frames 5", "call teamManageShip TavernButtonClick", "frames 5");
        int crew = ConfigTeamMobile.singleton.TotalCount, price = TowarListLoad.TEAM_rank_C1._Price.Get();
        // One tavern hire must raise the total by 1 and cost the C1 price.
        Run("call teamHirable0 ActionButtonClick");
        Assert.Equal(crew + 1, ConfigTeamMobile.singleton.TotalCount);
        Assert.Equal(10000 - price, Piastres);
        int sails = Count(TowarListLoad.TEAM_rank_P1), aboard = Count(TowarListLoad.TEAM_rank_A1);
        // The move must take one P1 crew member off the sails and add one A1 on board.
        Run("call Team_managment_new Click_MOVE_TEAM 6", "frames 60");
        Assert.Equal(sails - 1, Count(TowarListLoad.TEAM_rank_P1));
        Assert.Equal(aboard + 1, Count(TowarListLoad.TEAM_rank_A1));
        Profile.ChangeXpPoints(5);
        int rank1 = Count(TowarListLoad.TEAM_rank_C1);
        // With 5 XP points given, promoting turns one C1 into the first C2 and leaves 4 points.
        Run("call Team_managment_new GradeIt 8");
        Assert.Equal(rank1 - 1, Count(TowarListLoad.TEAM_rank_C1));
        Assert.Equal(1, Count(TowarListLoad.TEAM_rank_C2));
        Assert.Equal(4, Count(TowarListLoad.XP_pointTowar));
        // A navigator bought in the market is fitted through the sail deck's first officer slot and its officers window.
        var navigator = Goods("Officer_Navigator");
        Buy(navigator);
        Run("call ConfigPanel Call_TeamWindow", "frames 5");
        float sailing = ConfigPanel.Efective_Parus;
        Run("click decksStats0/button#0", "click officerButtonPrefab(Clone)");
        // The navigator must end in the slot at allSlotsEqIndx[45] and raise the effective sail
        // value.
        Assert.Equal(navigator._SysIndex, Profile.itemProduct[Profile.allSlotsEqIndx[45]].Get());
        Assert.True(ConfigPanel.Efective_Parus > sailing);
    }

    [Fact]
    public void Job20_BuyingCostsPriceTimesOfferSellingPaysRoundedSellPriceTimesOfferAndAnOverloadIsAskedFirst()
    {
        ToTown("Amelia");
        var coffee = Goods("Coffee");
        Run("call NEW_UI_aditional onHoldPointUP 1", "frames 2");
        HoldRow(coffee);
        Assert.Contains("ItemName: Coffee", Run("show ItemName"));
        int mass = ConfigPanel.__Mass;
        // In the hold window, amount choice 1 with SellOne buys 10 units. For a price of 50 that
        // costs round(50 × 1.1 × 10) = 550 piastres.
        Run("call UI_Hold SelectAmount 1", "call UI_Hold SellOne");
        Assert.Equal(10000 - Mathf.RoundToInt(coffee._Price.Get() * 1.1f * 10), Piastres);
        Assert.Equal(10, Count(coffee));
        Assert.Equal(mass + 10 * coffee._Mass, ConfigPanel.__Mass);
        // Setting TrumExtension to the current mass / 100 leaves no room. The next buy must only
        // ask, and adds 10 more once confirmed.
        ConfigPanel.__TrumExtension = ConfigPanel.__Mass / 100;
        Run("call UI_Hold SellOne");
        Assert.Equal(10, Count(coffee));
        Run("call H_Message Act_Btn_1");
        Assert.Equal(20, Count(coffee));
        int before = Piastres;
        // The window is reopened in hold mode with point 0 before selling.
        Run("call UI_Hold SetActive false", "call NEW_UI_aditional onHoldPointUP 0", "frames 2");
        // The hold window lists the hold's goods, not the market's gone rows (read as hold slots: the hull, fitted sails, crew).
        Assert.All(HoldRows(), r => Assert.True(r.t_curr._Type < AWE_global.SlotType.Case_color));
        HoldRow(coffee);
        Run("call UI_Hold SellOne");
        // Selling one unit pays round(sell price × 1.1), and the row's amount text must follow the
        // new count of 19.
        Assert.Equal(before + Mathf.RoundToInt(coffee._Price_SELL.Get() * 1.1f), Piastres);
        Assert.Equal(19, Count(coffee));
        Assert.Equal("19", UI_Hold.singletne.seletdedItem.itemAmount.text);
        // Category 6 must list only TOWAR goods, coffee among them.
        Run("call UI_Hold SelectCategory 6", "frames 2");
        Assert.All(HoldRows(), r => Assert.Equal(AWE_global.SlotType.TOWAR, r.t_curr._Type));
        Assert.Contains(coffee, HoldRows().Select(r => r.t_curr));
    }

    [Fact]
    public void Job20_AWoundedSailorOnTheCheatsMarketShowsItsPriceInMedicine()
    {
        ToTown();
        // Cheat 9, market category 19 and a tap on the first row. The buy button must show 1 with
        // the medicine icon.
        Run("call WeatherController RunCheat 9", "call ConfigPanel Call_Trum_Store_Storage", "call ConfigPanel Show_MARKET_TOWAR 19", "call ItemPredlogPrefab(Clone)#0 ClickOnMe");
        Assert.Contains("FF_BuySimple_1_2: 1", Run("show FF_BuySimple"));
        var icon = NEW_UI_aditional.singletne.FF_BuySimple.transform.GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Image>();
        Assert.Same(ConfigPanel.Singleton.TowarsListSprite[Goods("Medicine")._IconID], icon.sprite);
        Assert.False(Application.quitRequested);
    }

    /// <summary>The rows of the hold window's list (its child 0 is the template).</summary>
    static Hold_Item[] HoldRows()
    {
        var list = UI_Hold.singletne.ItemList.transform;
        // Starts at child 1 and takes childCount − 1 rows. Enumerable.Range throws if the list has
        // no children at all.
        return Enumerable.Range(1, list.childCount - 1).Select(i => list.GetChild(i).GetComponent<Hold_Item>()).ToArray();
    }

    /// <summary>Taps the row of the goods in the hold window's list.</summary>
    void HoldRow(Tovar goods)
    {
        var list = UI_Hold.singletne.ItemList.transform;
        for (int i = 1; i < list.childCount; i++)
            if (list.GetChild(i).GetComponent<Hold_Item>().t_curr == goods)
            {
                // Calls ClickOnMe, then SelectItem, on the row found by its name under ItemList.
                Run("call ItemList/" + list.GetChild(i).name + " ClickOnMe", "call ItemList/" + list.GetChild(i).name + " SelectItem");
                return;
            }
        Assert.Fail("no row for " + goods._ID);
    }

    [Fact]
    public void Job21_GoodsMoveBetweenTheHoldAndThisTownsWarehouse()
    {
        ToTown("Amelia");
        var coffee = Goods("Coffee");
        Profile.AddTovarUNIVERSAL(coffee._SysIndex, 10, 0);
        Run("call ConfigPanel Call_Trum_Store_Storage", "call ConfigPanel Show_TRUMED_TOWAR 0");
        Pick(coffee);
        // Seven of the 10 coffee go to the warehouse (3 left in the hold). Moving 2 back later
        // gives 5 and 5.
        Run("call ConfigPanel Click_To_STORAGE 7");
        Assert.Equal(3, Count(coffee));
        Assert.Equal(7, Count(coffee, 1102));
        Run("call ConfigPanel Show_STORED_TOWAR 0");
        Pick(coffee);
        Run("call ConfigPanel Click_To_TRUM 2");
        Assert.Equal(5, Count(coffee));
        Assert.Equal(5, Count(coffee, 1102));
        // The warehouse window lists the coffee once.
        Run("call NEW_UI_aditional onHoldPointUP 2", "frames 2");
        // Assert.Single fails if coffee appears in more than one row.
        Assert.Equal("5", Assert.Single(HoldRows(), r => r.t_curr == coffee).itemAmount.text);
        // Past the cargo quest (the arena opened), hours go by in the town with no arena, and the warehouse is kept at the next start.
        Events.Singletone.NewEventsList.Find(e => e.ID == "Arena").ENABLE.Set(1);
        PassHours(8);
        Run("frames 60", "call ConfigPanel Call_Exit", "frames 60");
        // After the exit the game scene must still be active, and after a restart the warehouse
        // count must still read 5.
        Assert.Equal("Game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Start(DataPath);
        ToWorldMap();
        Assert.Equal(5, Count(coffee, 1102));
    }

    [Fact]
    public void Job23_EquippingACannonChangesTheShipsParameters()
    {
        ToTown();
        var cannon = Goods("Canon_Long");
        Profile.AddTovarUNIVERSAL(cannon._SysIndex, 1, 0);
        // The shot count and range before fitting, so the cannon's own values can be added to them
        // below.
        int shots = ConfigPanel.__CanonsShootCount, range = ConfigPanel.__distance_addon;
        Run("call ConfigPanel CallEquipment", "frames 2", "call AllSlots_New39 ClickME");
        Pick(cannon);
        Run("call ConfigPanel Click_Change_or_Equip");
        Assert.Equal(cannon._SysIndex, Profile.itemProduct[Profile.allSlotsEqIndx[39]].Get());
        Assert.Equal(shots + cannon._CanonsShootCount, ConfigPanel.__CanonsShootCount);
        Assert.Equal(range + cannon._distance, ConfigPanel.__distance_addon);
        // Out of town the slots' unequip taps, wired while the screen was open in town, are gone: the cannon stays.
        PutToSea();
        Run("call ConfigPanel CallEquipment", "frames 2", "call AllSlots_New39 ClickME");
        // Taps the Slots0 button directly through its onClick.
        Scenes.Find("Slots0").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal(cannon._SysIndex, Profile.itemProduct[Profile.allSlotsEqIndx[39]].Get());
    }

    [Fact]
    public void Job28_TheFactionBoardStartsItsQuestEventWhichIsDoneForItsReward()
    {
        ToTown("Amelia");
        Run("call QWEST_window CallWindow");
        // The first title must be the localized text of quest Frac_5_1, and no title or
        // description may still show a raw "Frac_" key.
        Assert.Equal(H_Localization.GetTextLang("Frac_5_1"), QWEST_window.singletone.qwests_titles[0].text);
        Assert.DoesNotContain("Frac_", QWEST_window.singletone.qwests_titles[9].text + QWEST_window.singletone.Frac_describe.text);
        Run("call QWEST_window Run_QWEST 0", "frames 5");
        var quest = Events.Singletone.NewEventsList.Find(e => e.ID == "Frac_5_1");
        // Running the quest enables its event, opens the result window and disables its board
        // button.
        Assert.Equal(1, quest.ENABLE.Get());
        Assert.True(M_Event_ResultWin.singletone.MySelf.activeSelf);
        Assert.False(QWEST_window.singletone.qwests_buttons[0].interactable);
        Run("call M_Event_ResultWin AcceptBtnAct", "frames 5", "call ConfigPanel Call_BACK", "frames 5");
        SailOn("Janetta");
        Run("call ConfigPanel Call_MAIL", "frames 5", "call M_Event_ResultWin AcceptBtnAct", "frames 5");
        // Finishing at Janetta's mail must pay 300 and set faction 5's standing to 30.
        Assert.Equal(10000 + 300, Piastres);
        Assert.Equal(30, SavesManager.Fractions.fractionToPlayer[5].Get());
    }

    /// <summary>The market's category, then the goods' row and one bought.</summary>
    void Buy(Tovar goods)
    {
        // The market category is the goods' type as an int.
        Run("call ConfigPanel Call_Trum_Store_Storage", "call ConfigPanel Show_MARKET_TOWAR " + (int)goods._Type);
        Pick(goods);
        Run("call ConfigPanel BUY_DEFAULT 1");
        Assert.Equal(1, Count(goods));
    }

    /// <summary>The goods bought, then fitted in the equipment slot (the free version's offer that the slot brings up declined).</summary>
    void BuyAndFit(Tovar goods, int slot)
    {
        Buy(goods);
        Run("call ConfigPanel CallEquipment", "frames 2", "call AllSlots_New" + slot + " ClickME");
        Pick(goods);
        // The second button declines the offer the slot brings up.
        Run("call ConfigPanel Click_Change_or_Equip", "call H_Message Act_Btn_2");
    }

    [Fact]
    public void Job24_ABoughtPaintAndFlagRecolourTheHullAndFlyOnTheMast()
    {
        ToTown();
        Tovar paint = Goods("Paint_Black"), flag = Goods("Flag_Skull");
        Buy(paint);
        Buy(flag);
        Assert.Equal(10000 - paint._Price.Get() - flag._Price.Get(), Piastres);
        Run("call ConfigPanel CallDecor", "frames 2", "call AllSlots_New57 ClickME");
        // In the decor screen a pick applies the item without an equip call.
        Pick(paint);
        Run("call AllSlots_New54 ClickME");
        Pick(flag);
        // The ship takes the universal indices, while the slots at 57 and 54 store the system
        // indices.
        Assert.Equal((paint._UnvrsalSysIndex, flag._UnvrsalSysIndex), (T_Core.MyShip.CaseColor, T_Core.MyShip.FlagIndex));
        Assert.Equal((paint._SysIndex, flag._SysIndex), (Profile.itemProduct[Profile.allSlotsEqIndx[57]].Get(), Profile.itemProduct[Profile.allSlotsEqIndx[54]].Get()));
    }

    [Fact]
    public void Job25_ABoughtFactionItemMakesTheShipSailUnderItsFaction()
    {
        ToTown();
        var faction = Goods("Frac_Britain");
        Buy(faction);
        Run("call ConfigPanel CallFactionChange", "frames 2");
        // The faction window must list eight faction items.
        Assert.Equal(8, NEW_UI_aditional.singletne.UI_faction_change_mobile.GetComponentsInChildren<CustomizeItemMobile>().Length);
        // The window is reopened after the tap so the chosen faction is read back.
        Run("click factionItemPrefab(Clone)#0", "call ConfigPanel CallFactionChange", "frames 2");
        Assert.Equal(faction._UnvrsalSysIndex, ConfigPanel.FracIndex);
        Assert.Equal(faction._UnvrsalSysIndex, T_Core.MyShip.FracIndex);
    }

    [Fact]
    public void Job12_ABoughtShieldArtefactIsFittedAndCastAtSea()
    {
        ToTown();
        var shield = Goods("Art_Shield");
        BuyAndFit(shield, 24);
        PutToSea();
        PassHours(2);
        // Two hours at sea refill the artefact to its maximum. Casting slot 0 spends its energy
        // cost and sets a shield of 5.
        Assert.Equal(shield._ArtefMagicMax, Profile.currentArtefactPower);
        Run("call NewControlling DownArtefacet 0");
        Assert.Equal(shield._ArtefMagicMax - shield._ArtefEnergyCost, Profile.currentArtefactPower);
        Assert.Equal(5f, T_Core.MyShip.Artef_Shld);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job10_ASpyglassBoughtInJanettaShowsTheHullOfThePirateTheViewIsTurnedOnto()
    {
        ToTown();
        BuyAndFit(Goods("Spyglass"), 9);
        // The ship-info header and the market's item description show texts, not their keys (Ship_Sloop, _Zoom, _Mass, ...).
        Assert.Equal(("Sloop", "Zoom\nScan time\nWeight\nPrice\nSell price\n"),
            (Scenes.Find("shipNameText").GetComponent<UnityEngine.UI.Text>().text, ConfigPanel.Singleton.DescribeParam_title.text));
        PutToSea();
        Run("call NewControlling Zoom_Btn_Act", "frames 60");
        // A pirate sloop 30° right of the spyglass's view, off its sight mark; a drag across the screen turns the view onto it.
        var cam = H_camera.CurCamera.transform;
        // A point one unit from the camera, along its forward flattened to the ground plane and
        // turned 30° about the y axis.
        var p = cam.position + Quaternion.Euler(0f, 30f, 0f) * new Vector3(cam.forward.x, 0f, cam.forward.z).normalized;
        var enemy = T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == "Pirate_Sloop"), 0, 105, p.x, p.z, 0, false, true, 0f, false, false, 105);
        // The info text must stay hidden until the drag from the screen centre 100 pixels to the
        // right turns the view onto the pirate. It then shows its hull value.
        Assert.Contains("InfoText active=false", Run("frames 60", "show InfoText"));
        string shown = Run("drag 640,360 740,360", "frames 60", "show InfoText");
        Assert.Contains("InfoText active=true", shown);
        Assert.Contains("Hull " + enemy.case_HP.Get(), shown);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job29_PayingAndDoneQuestsRaiseTheOwnTown()
    {
        // Marks the DLC product as paid so the purchase made on the map succeeds.
        UnityEngine.Purchasing.StandInStore.MarkPaidForTest(Purchaser.pBuyDLC3);
        SailTo("OurTown", onMap: () => Purchaser.Instance.BuyProduct(Purchaser.pBuyDLC3));
        Assert.True(H_Core.DLC_TOWN);
        Assert.True(OurTownScript.Singleton.InOurTown());
        Profile.town.QuestsDone[0] = true;
        // With its first quest done, the upgrade confirmed must raise the town to level 1 for 5000
        // piastres, and the town event's strings must contain "5".
        Run("call OurTownScript UpgradeBtnAct", "call H_Message Act_Btn_1", "frames 60");
        Assert.Equal(1, Profile.town.TownLevel);
        Assert.Equal(10000 - 5000, Piastres);
        Assert.Contains("5", Events.Town_Event.SCR[0].param_str);
    }
}
