using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SeaTests : GameTest
{
    static SaveDataProfile Profile => SavesManager.Profile;
    static Ship Me => T_Core.MyShip;
    static Tovar Item(string id) => ConfigPanel.Singleton.TowarListLoad.Tovars.Find(t => t._ID == id);
    static int Count(string id) => Profile.GetTowarCountUNIVERSAL(Item(id)._SysIndex);

    /// <summary>Gives the profile an item in the hold and, for slot >= 0, equips it there.</summary>
    static void Give(string id, int count, int slot = -1)
    {
        Profile.AddTovarUNIVERSAL(Item(id)._SysIndex, count);
        if (slot >= 0) Profile.allSlotsEqIndx[slot].Set(Enumerable.Range(0, Profile.itemProduct.Length).First(i => Profile.itemProduct[i].Get() == Item(id)._SysIndex));
    }

    /// <summary>A game saved with a fitted sloop (crew and shot in the hold) and the game scene loaded again from it,
    /// then the world map closed: the 3D sea.</summary>
    void ToSea()
    {
        ToWorldMap();
        Give("Ship_Sloop", 1, 59); Give("TC_5", 10); Give("TP_5", 10); Give("Ball_Iron", 100);
        Profile.shipCaseHP[0].Set(SaveDataProfile.FULL_HP);
        H_Core.GLOBAL_SAVE();
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        Run("frames 120", "call NEW_UI_aditional Ship_Map_TimeGoStop_nodelegat", "frames 60");
        Assert.False(NewGlobalMap.MapShowed);
        Assert.False(Me.DEFEATED);
    }

    /// <summary>A pirate sloop from the ship list, spawned as the event code does, at share of the left broadside's reach,
    /// its bow across the player's broadside.</summary>
    static Ship Enemy(float share)
    {
        var arc = Me.Telegraph_LEFT.transform;
        var p = arc.position + arc.forward * share * Me.Telegraph_LEFT.Radius;
        return T_Core.MySelf.InitShipAsPlayer(ShipListLoader.SingletoneEnemy.ShipParams.Find(s => s.ID == "Pirate_Sloop"), 0, 105, p.x, p.z, Me.Ship_RotationCurr360 + 90f, false, true, 0f, false, false, 105);
    }

    static float ReloadTime => ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f);

    /// <summary>Frames until the left side is reloaded and, with aim, aimed in full.</summary>
    void Ready(bool aim = true)
    {
        for (int i = 0; i < 100 && (Me.AUTO_reload_left <= ReloadTime || aim && Me.PrecissionTime_LEFT < NewControlling.PrecissionShootTime); i++) Run("frames 10");
    }

    [Fact]
    public void Job10_SailsAndHelmDriveAndTurnTheShipAndAnEnemysIconTheCamera()
    {
        ToSea();
        var start = Me.transform.position;
        float heading = Me.Ship_RotationCurr360;
        Run("call NewControlling Toggle_Speed", "frames 180");
        Assert.Equal(1f, Me.Ship_TargetSpeed);
        Assert.True((Me.transform.position - start).magnitude > 0.1f);
        Run("call NewControlling setRight_touch true", "frames 60", "call NewControlling setRight_touch false");
        Assert.True(Mathf.DeltaAngle(heading, Me.Ship_RotationCurr360) > 3f);
        // A pirate near: its icon, the first, is selected and the sea camera turns onto it; a drag turns the camera by hand, and a
        // tap on the icon turns it back onto the pirate.
        var pirate = Enemy(0.5f);
        var camera = Auto_camera.singletone.MainCamera.transform;
        float Off() => Mathf.Abs(Mathf.DeltaAngle(Yaw(camera.forward), Yaw(pirate.transform.position - camera.position)));
        Run("frames 120");
        Assert.True(Off() < 3f);
        Run("drag 400,360 800,360", "frames 30");
        Assert.True(Off() > 20f);
        Run("click CamAlign0", "frames 120");
        Assert.True(Off() < 3f);
        Assert.False(Application.quitRequested);
    }

    static float Yaw(Vector3 v) => Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg;

    /// <summary>The objects that the player shows at sea (README): his sloop, the pirate sloop met, the first loot pile.</summary>
    const string MyShip = "Ship1(Clone)", PirateShip = "Ship1(Clone)#1", Loot = "PickUp_Pref(Clone)";

    /// <summary>Where the start's `show PATH` says a world object is and its heading; null when it shows none.</summary>
    (Vector3 at, float heading)? Shown(string path)
    {
        var m = Regex.Match(Run("show " + path), @"position (\S+),(\S+),(\S+) heading (\S+)");
        float F(int i) => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture);
        return m.Success ? (new Vector3(F(1), F(2), F(3)), F(4)) : null;
    }

    /// <summary>The bearing of a shown object off the shown ship's bow (it sails along its local -Z: heading + 180), or off its
    /// left (+90) or right (-90) side's arc.</summary>
    float Bearing(string path, float side = 180f)
    {
        var (me, heading) = Shown(MyShip).Value;
        return Mathf.DeltaAngle(heading + side, Yaw(Shown(path).Value.at - me));
    }

    /// <summary>The bearing of the pirate off the arc of the player's side nearer to it.</summary>
    float Abeam()
    {
        float left = Bearing(PirateShip, 90f), right = Bearing(PirateShip, -90f);
        return Mathf.Abs(left) < Mathf.Abs(right) ? left : right;
    }

    /// <summary>The helm held toward a bearing (right when it is positive) for ten frames.</summary>
    void Helm(float bearing) => Run("call NewControlling setLeft_touch " + (bearing < -5f), "call NewControlling setRight_touch " + (bearing > 5f), "frames 10");

    static Ship Pirate => Ship.ShipsArray.Where(s => s != null && s.is_AI && !s.DEFEATED).OrderBy(s => (s.transform.position - Me.transform.position).sqrMagnitude).FirstOrDefault();

    /// <summary>A new player past the tutorial (skipped, and its last lesson, the market's, which opens the map's encounters, done)
    /// sails between the towns until the encounter bar comes, and takes the fight at full sail.</summary>
    void FightFromMap()
    {
        ToMenu();
        SkipTutorial();
        SavesManager.Instance.Settings.tutorial.TUT_market = true;
        SailUntilEncounter(12);
        Run("call Events FightBarAct 0", "frames 120");
        if (Me.Ship_TargetSpeed < 1f) Run("call NewControlling Toggle_Speed");
        Assert.Same(Pirate.gameObject, Scenes.Find(PirateShip));
    }

    [Fact]
    public void Job11_AimedBroadsidesSinkAPirateMetFromTheMapAndItsLootIsPickedUp()
    {
        FightFromMap();
        var pirate = Pirate;
        // The pirate is kept abeam of the nearer side, which fires once it is aimed in full.
        for (int i = 0; i < 600 && !pirate.DEFEATED; i++)
        {
            Helm(Abeam());
            if (Me.Telegraph_LEFT.MyTargets[0] != null && Me.PrecissionTime_LEFT >= NewControlling.PrecissionShootTime
                || Me.Telegraph_RIGHT.MyTargets[0] != null && Me.PrecissionTime_RIGHT >= NewControlling.PrecissionShootTime)
                Run("call NewControlling Manual_Shoot");
        }
        Assert.True(pirate.DEFEATED);
        Assert.False(Me.DEFEATED);
        Assert.Equal(pirate.ParamsLink.XP_and_POP, Count(Skills.SkillCurrency._ID));
        int shot = Count("Ball_Iron");
        for (int i = 0; i < 400 && Shown(Loot) != null; i++) Helm(Bearing(Loot));
        Assert.Empty(Object.FindObjectsOfType<PickUp>());
        Assert.True(Profile.piastresAmount.Get() > 0);
        Assert.True(Count("Ball_Iron") > shot);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job27_SunkPiratesGiveTheXPThatLearnsASkill()
    {
        ToSea();
        NewControlling.singletone.SetAmunition(0, true);
        int shots = 0;
        for (int i = 0; i < 2; i++)
        {
            var enemy = Enemy(0.1f);
            Run("frames 5");
            enemy.case_HP.Set(40);
            Ready();
            Run("call NewControlling Manual_Shoot");
            Assert.True(Me.ZalpLeft > 0);
            shots += Me.ZalpLeft;
            Assert.Equal(shots, SavesManager.Statictics.canonballsShoot.Get());
            Run("frames 120");
            Assert.True(enemy.DEFEATED);
        }
        Assert.Equal(Skills.SkillPrice, Count(Skills.SkillCurrency._ID));
        Run("call ConfigPanel CallHeroXP", "call Skills SelectSkill 0", "call Skills Learn");
        Assert.Equal(0, Count(Skills.SkillCurrency._ID));
        Assert.Equal(1, (int)Profile.skills.repairValue);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job13_MineDamagesTheShipItDriftsInto()
    {
        ToSea();
        var enemy = Enemy(0.5f);
        Run("frames 5");
        int hp = enemy.case_HP.Get();
        T_Core.MySelf.PutMine(enemy.transform.position, Me.gameObject, 1f);
        Run("frames 90");
        Assert.True(enemy.case_HP.Get() < hp);
        Assert.Empty(Object.FindObjectsOfType<MineOnWaves>());
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job13_FarOutAtSeaAColossusRisesAndStrikesTheShip()
    {
        ToSea();
        NewGlobalMap.OFFSET = new Vector3(800f, 0f, 0f);
        int hp = Me.case_HP.Get();
        Run("frames 300");
        Assert.True(Me.case_HP.Get() < hp);
        Assert.False(Application.quitRequested);
    }

    /// <summary>Steering into a pirate under full sail does not board it; once chain shot has brought its sails below 15 % it
    /// does, and on deck the player's boarders and the pirates fight, the hero striking, until the result opens and a prize is taken.</summary>
    [Fact]
    public void Job14_APirateWhoseSailsAreShotDownIsBoardedAndWonOnDeck()
    {
        FightFromMap();
        var pirate = Pirate;
        Give("Ball_Knippel", 40); Give("TA_1", 5);
        Run("call NewControlling OpenList", "call NewControlling SelectAmunitionSlot 0");
        Assert.Equal("Ball_Knippel", NewControlling.SelectedAmunition._ID);
        float Distance() => (pirate.transform.position - Me.transform.position).magnitude;
        for (int i = 0; i < 600 && Distance() > 0.3f; i++) Helm(Bearing(PirateShip));
        Assert.True(Distance() <= 0.3f);
        Assert.False(Explore.AbordageMode);
        // Broadsides from close by, then the bow into it once its boarding zone shows.
        for (int i = 0; i < 1500 && !Explore.AbordageMode; i++)
        {
            bool open = pirate.BoardingArea1.activeSelf || pirate.BoardingArea2.activeSelf;
            Helm(open || Distance() > 1.3f ? Bearing(PirateShip) : Abeam());
            if (!open) Run("call NewControlling Manual_Shoot");
        }
        Assert.True(pirate.debuf_P_freez);
        Assert.Equal(pirate, Me.UnderAbordage);
        Assert.Equal(5, Explore.AllEnemOrAllay.Count(s => !s.Allay));
        Assert.Equal(5, Explore.AllEnemOrAllay.Count(s => s.Allay));
        float forces = Explore.Singletone.ForcesSlider.value;
        Assert.InRange(forces, 0.1f, 0.9f);
        for (int i = 0; i < 300 && !NewControlling.singletone.BoardingResult.activeSelf; i++)
            StrikeThenBlock();
        Assert.True(NewControlling.singletone.BoardingResult.activeSelf);
        Assert.Equal(1f, Explore.Singletone.ForcesSlider.value);
        int shot = Count("Ball_Iron");
        Run("call NewControlling EndBoardingWithDestroy", "frames 10");
        Assert.InRange(Profile.piastresAmount.Get(), 100, 299);
        Assert.InRange(Count("Ball_Iron") - shot, 30, 39);
        Assert.Equal(0, pirate.case_HP.Get());
        Assert.Equal(1, SavesManager.Statictics.abordagesTotal.Get());
        Assert.Equal(1, SavesManager.Statictics.kills.Get());
        // The way back: the hero walks (keys along his heading) to the exit area, where he came on deck, and is back at sea.
        var hero = Explore.Singletone.Personague;
        var exit = Explore.Singletone.ExitAreaInited.transform.position;
        Assert.Contains("position", Run("show ExitAreaPref(Clone)"));
        for (int i = 0; i < 100 && Explore.AbordageMode; i++)
        {
            var to = hero.InverseTransformDirection(exit - hero.position);
            Run(Mathf.Abs(to.z) > Mathf.Abs(to.x) ? (to.z > 0 ? "key W 5" : "key S 5") : (to.x > 0 ? "key D 5" : "key A 5"));
        }
        Assert.False(Explore.AbordageMode || NewGlobalMap.MapShowed);
        Assert.Contains("ForcesBar active=false", Run("show ForcesBar"));
        Assert.Contains("Personague active=false", Run("show Personague"));
        Run("call ConfigPanel Call_Exit", "frames 60");
        Assert.True(NewGlobalMap.MapShowed);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job15_RumPartyTakesBottlesAndRaisesMorale()
    {
        ToWorldMap();
        Give("Rum", 10); Give("TC_5", 12);
        Team_managment_new.singletone.Refresh();
        NewControlling.singletone.ChangeMorale(-80, -80, -80);
        float morale = NewControlling.singletone.Morale.value;
        int need = 1 + Team_managment_new.cnt_summ / 6;
        // Out of a fight, with no violin to play, the rum button shows.
        Run("frames 2");
        Assert.True(NewControlling.singletone.MoraleDrink.activeSelf);
        Run("call NewControlling DringRum", "call H_Message Act_Btn_1");
        Assert.Equal(10 - need, Count("Rum"));
        Assert.Equal(morale + 45, NewControlling.singletone.Morale.value);
        Assert.False(Application.quitRequested);
    }

    [Fact]
    public void Job18_HourlyWeatherRollsHalveByDayAndSetTheAimPenalty()
    {
        ToWorldMap();
        int Rains(float hour)
        {
            Profile.map.time = hour;
            int rains = 0;
            for (int i = 0; i < 400; i++)
            {
                Events.SetWeather(true);
                if (Events.RAIN) rains++;
                Assert.Equal(1f - (Events.WIND ? 0.05f : 0f) - (Events.RAIN ? 0.15f : 0f), WeatherController.WEA_PrecissinOffset, 3);
            }
            return rains;
        }
        int night = Rains(2f), day = Rains(12f);
        Assert.InRange(night, 160, 240);
        Assert.InRange(day, 70, 130);
    }

    [Fact]
    public void Job11Rule_HitChanceGrowsFromThirtyPercentWithAimTime()
    {
        ToSea();
        Enemy(0.5f);
        Run("frames 5");
        NewControlling.singletone.SetAmunition(0, true);
        Ready(false);
        NewControlling.singletone.SetPrecission();
        Run("call NewControlling Manual_Shoot");
        float snap = Me.ZalpLeft_Precission;
        Ready();
        Run("call NewControlling Manual_Shoot");
        Assert.Equal(0.3f, snap / Me.ZalpLeft_Precission, 2);
    }

    [Fact]
    public void Job11Rule_AReloadingSideDoesNotFire()
    {
        ToSea();
        Enemy(0.5f);
        Run("frames 5");
        NewControlling.singletone.SetAmunition(0, true);
        Ready();
        Run("call NewControlling Manual_Shoot");
        Assert.True(Me.ZalpLeft > 0);
        Run("frames 60");
        Assert.True(Me.AUTO_reload_left < ReloadTime && Me.Telegraph_LEFT.MyTargets[0] != null);
        Run("call NewControlling Manual_Shoot");
        Assert.Equal(0, Me.ZalpLeft);
    }

    [Fact]
    public void Job15Rule_DailyPayGrowsAsMoraleFalls()
    {
        ToWorldMap();
        Give("TC_5", 10);
        Team_managment_new.singletone.Refresh();
        foreach (var (morale, halves) in new[] { (80, 1), (50, 2), (20, 3) })
        {
            NewControlling.singletone.Morale.value = morale;
            int pay = Profile.teamPay;
            NewGlobalMap.singletone.NextDay();
            Assert.Equal(pay + halves * (Team_managment_new.cnt_summ / 2), Profile.teamPay);
        }
    }

    [Fact]
    public void Job15Rule_RumNeedsABottlePerSixCrewPlusOne()
    {
        ToWorldMap();
        Give("TC_5", 12);
        Team_managment_new.singletone.Refresh();
        NewControlling.singletone.ChangeMorale(-80, -80, -80);
        int need = 1 + Team_managment_new.cnt_summ / 6;
        Give("Rum", need - 1);
        NewControlling.singletone.ChangeMorale(0, 0, 0);
        Assert.False(NewControlling.AllowDrinkRum);
        Give("Rum", 1);
        NewControlling.singletone.ChangeMorale(0, 0, 0);
        Assert.True(NewControlling.AllowDrinkRum);
    }

    /// <summary>Holds the key bound to the game's action (0 forward, 1 back) for some frames.</summary>
    void Hold(int action, int frames)
    {
        var key = (KeyCode)SavesManager.Instance.Settings.keys[action];
        Input.SetKey(key, true);
        Run("frames " + frames);
        Input.SetKey(key, false);
    }

    static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    [Fact]
    public void Job16_TreasureLandIsWonByOpeningTheChestAndBeatingTheSkeletonsThenLeftByTheGate()
    {
        ToSea();
        UnityEngine.Purchasing.StandInStore.MarkPaidForTest(Purchaser.pBuyDLC1);
        Purchaser.Instance.BuyProduct(Purchaser.pBuyDLC1);
        PassHours(1);
        Run("frames 120");
        var hero = Explore.Singletone;
        Assert.True(Explore.ExploreMode);
        Assert.Equal("LOCATION_LAND_1", Scene);
        Hold(0, 60);
        Run("frames 150");
        Assert.True(Explore.AllChests.Single().Take1);
        Hold(1, 240);
        for (int i = 0; i < 20 && Explore.AllEnemOrAllay.Any(s => s.HP > 0); i++) Run("call Explore SetUISignal 0", "frames 30");
        Assert.True(hero.UI_HP.value > 0);
        Assert.True(hero.Winner && hero.MainGate.Opened);
        hero.Personague.position = hero.ExitAreaInited.transform.position;
        Run("frames 60");
        Assert.False(Explore.ExploreMode);
        Assert.Equal("Game", Scene);
        Assert.Equal(0, Events.Singletone.NewEventsList.Find(e => e.ID == "DLC_Land_1").ENABLE.Get());
        Assert.False(Application.quitRequested);
    }
}
