/*
 * Runs the player's arrival at and departure from a town from a per-town MonoBehaviour.
 * FixedUpdate checks the own ship's distance about once per second. When the ship comes close, it
 * either enters the town or shows a dialog that offers paid entry. When the ship moves away, it
 * clears the shared town state in Events. Enter_TOWN handles the arrival side effects: a crew-pay
 * prompt, tutorial steps, music and a global save. It hands the shared setup to the static
 * SysEnterTown, which fills the Events statics (services, price factor, sale list, fraction) that
 * other UI such as TownPanel reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;

public class TownDetector
  : MonoBehaviour
{
  /// <summary>
  /// Static, so one counter is shared by every detector; Enter_TOWN raises it by one on each entry.
  /// </summary>
  public static int EnterCount = 0;
  /// <summary>
  /// These two select the town's script entry as eventLink.SCR[eventLinkEXE]. That entry supplies
  /// the fraction index (param_int[1]), service codes, goods and price factor. Nothing in this
  /// class assigns them.
  /// </summary>
  public NewEvent eventLink { get; set; }
  public int eventLinkEXE;
  /// <summary>
  /// Instance of T_Core.MySelf.TownArea parented to this object. It is created lazily, either on
  /// entry or on any distance check where it is still null.
  /// </summary>
  public GameObject TownAreaMy;
  /// <summary>
  /// Accumulates fixed time so that the distance test below runs roughly once per second rather
  /// than every physics step.
  /// </summary>
  public float timer;
  /// <summary>
  /// AllowEnter records that entry is permitted. AskOnce stops the entry dialog or auto-entry from
  /// repeating while the ship stays close. Moving away or panning the map resets them.
  /// </summary>
  public bool AllowEnter, AskOnce;

  /// <summary>
  /// Static, so it depends only on the given event and script index. Enter_TOWN calls it after its
  /// own checks, and it leaves Events describing the current town.
  /// </summary>
  public static void SysEnterTown(NewEvent link, int exer)
  {
    //////FRACTION SHOW HIDE
    foreach (Ship ship in Ship.ShipsArray)
    {
      // Every ship that is neither the player's nor a tower gets FracIndex 10 and refreshes its
      // ally/enemy look.
      if (!ship.is_Me && !ship.IsTower)
      {
        ship.FracIndex = 10;
        ship.SetAllayOrEnemyView();
      }

      // The player's ship is halted, its lock-on and camera follow are turned off, and the control
      // link is reset to -1.
      if (ship.is_Me)
      {
        NewControlling.singletone.SetParusSpeed(0f);
        NewControlling.singletone.Set_spd_Icon(0);
        ship.lockOnTarget = false;
        ship.Ship_CurrentSpeed = 0;
        ship.Ship_TargetSpeed = 0;
        H_camera.CurCamera.Rot_As_Fallow_Active = false;
        NewControlling.LinkIt = -1;
      }
    }

    // Town_Event and Town_EXE must be set first, because every later line reads the script entry
    // through them.
    Events.Town_Event = link;
    Events.Town_EXE = exer;
    Events.InTown = true;

    // All service flags are cleared before the scan below, so services from a previously visited
    // town cannot carry over.
    Events.InTown_serv_repair = false;
    Events.InTown_serv_reconfig = false;
    Events.InTown_serv_storage = false;
    Events.InTown_serv_market = false;
    Events.InTown_serv_tabern = false;
    // The stored integer is a percent. For example, 120 becomes 1.2, which TownPanel shows as
    // "+20%". A value of 100 gives 1.0 and no badge.
    Events.InTown_serv_OFFER = (Events.Town_Event.SCR[Events.Town_EXE].param_int_save.Get()) * 0.01f;

    Events.InTown_SAVEINDEX = Events.Town_Event.SaveIndex;

    Events.InFortBatllt = false;
    // The same param_int[1] slot that FixedUpdate uses for the entry access check.
    Events.InTownFortFraction = Events.Town_Event.SCR[Events.Town_EXE].param_int[1];

    // A copy is taken so the removals and additions below do not change the event's own goods
    // list.
    var towarListFiltered = new System.Collections.Generic.List<Tovar>(Events.Town_Event.SCR[Events.Town_EXE].param_tovar);

    if (!H_Core.DLC_LANDING)
    {
      // Goods with this _ID are dropped from the copy when DLC_LANDING is off.
      towarListFiltered.RemoveAll(t => t._ID == "ShipGaleoDLC");
    }

    // ADD HALOWEEN (15.10.2021)
    if (UnityRemoteSettings.halloweenIsActive || UnityRemoteSettings.halloweenSellHerbs)
    {
      // When either remote flag is set, every loaded good whose _ID starts with the prefix is
      // appended.
      towarListFiltered.AddRange(ConfigPanel.Singleton.TowarListLoad.Tovars.FindAll(t => t._ID.StartsWith("HalloweenHerb")));
    }

    Events.InTown_sale_list = towarListFiltered.ToArray();

    // Each param_str entry is a service code: "1" repair, "2" reconfig, "4" storage, "5" market,
    // "6" tavern. Other codes are ignored, repeats are harmless, and an empty list leaves every
    // service off.
    for (int cnt = 0; cnt < Events.Town_Event.SCR[Events.Town_EXE].param_str.Count; cnt++)
    {
      if (Events.Town_Event.SCR[Events.Town_EXE].param_str[cnt] == "1")
      {
        Events.InTown_serv_repair = true;
        continue;
      }


      if (Events.Town_Event.SCR[Events.Town_EXE].param_str[cnt] == "2")
      {
        Events.InTown_serv_reconfig = true;
        continue;
      }


      if (Events.Town_Event.SCR[Events.Town_EXE].param_str[cnt] == "4")
      {
        Events.InTown_serv_storage = true;
        continue;
      }

      if (Events.Town_Event.SCR[Events.Town_EXE].param_str[cnt] == "5")
      {
        Events.InTown_serv_market = true;
        continue;
      }

      if (Events.Town_Event.SCR[Events.Town_EXE].param_str[cnt] == "6")
      {
        Events.InTown_serv_tabern = true;
      }
    }


    // Visit marker kept per town save index. It is only added while its count is 0, so the first
    // visit stores 1 and later visits leave it unchanged.
    int index = TowarListLoad.I_was_Here._SysIndex;
    int data = SavesManager.Profile.GetTowarCountUNIVERSAL(index, Events.InTown_SAVEINDEX);
    if (data == 0)
    {
      if (SavesManager.Profile.AddTovarUNIVERSAL(index, 1, Events.InTown_SAVEINDEX))
        Debug.Log("ADDED VISIT TOWN!");
      else
        Debug.Log("FAILED TO ADD VISIT TOWN!");
    }
    // With DLC_TOWN on, the buy button appears only outside the player's own town, and only if the
    // shop manager allows it. The two upgrade buttons appear only inside the own town below level
    // 3: level 2 shows them, level 3 hides them.
    if (H_Core.DLC_TOWN)
    {
      ConfigPanel.Singleton.BuyShopPartButton.SetActive(!OurTownScript.Singleton.InOurTown() && PartInShopManager.Singleton.ShowBuyButton());
      ConfigPanel.Singleton.TownUpgradeBtn.SetActive(OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel < 3);
      ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(OurTownScript.Singleton.InOurTown() && SavesManager.Profile.town.TownLevel < 3);
    }
    else
    {
      ConfigPanel.Singleton.BuyShopPartButton.SetActive(false);
      ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
      ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
    }
  }

  /// <summary>
  /// Called directly by FixedUpdate when entry is allowed, or from the paid-entry dialog. It
  /// finishes with SysEnterTown and a global save.
  /// </summary>
  public void Enter_TOWN()
  {
    // Creates the town area if no earlier distance check has done so.
    if (TownAreaMy == null)
    {
      TownAreaMy = Instantiate(T_Core.MySelf.TownArea, transform.position, H_math.ZeroAngle);
      TownAreaMy.transform.parent = transform;
    }

    Events.InTown = true;

    // The crew-pay prompt needs unpaid pay above 150, no active tutorial, and at least one crew
    // member at stake.
    if (SavesManager.Profile.teamPay > 150 && !TUT.TUT_enabled)
    {
      // Integer division: cnt_summ 10 gives 2, while 3 gives 0, which skips the prompt.
      int nine_ded = Team_managment_new.cnt_summ / 4;
      if (nine_ded >= 1)
      {
        string text = string.Empty;

        text = H_Localization.GetTextLang("Morale_esc", String.Empty);
        text = text.Replace("777", SavesManager.Profile.teamPay.ToString());

        // Penalty for ignoring the prompt. It lowers morale and fraction 4 standing, halves the
        // debt, and removes up to nine_ded crew members.
        H_Core.H_delegate OnNoClicked = delegate ()
        {
          NewControlling.singletone.ChangeMorale(-3, -4, -5);
          SavesManager.Fractions.ChangeFrac2Player(4, -100);

          SaveDataProfile profileLink = SavesManager.Profile;

          // Integer halving: 301 becomes 150.
          profileLink.teamPay /= 2;
          NewControlling.singletone.TeamPayment.text = profileLink.teamPay.ToString();

          // Running totals per kind, used only for the notifications at the end. The trailing
          // notes list which ranks feed each total.
          int c_recoil = 0;       //A1C1P1
          int c_ricochet = 0;     //A4P4Wund4
          int c_agroInc = 0;      //A3P3
          int c_agroDec = 0;      //A5P5
          int c_dmgOther = 0;     //A2C2P2Wund2

          // The counts are read when the delegate runs, after the player clicks, not when the
          // dialog is built.
          int id_A1 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex);

          int id_C1 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex);
          int id_P1 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex);

          int id_A2 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex);

          int id_A3 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex);

          int id_A4 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex);

          int id_A5 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex);


          int id_C2 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex);

          int id_C3 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex);

          int id_C4 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex);

          int id_C5 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex);


          int id_P2 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex);

          int id_P3 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex);

          int id_P4 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex);

          int id_P5 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex);


          int id_W1 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex);

          int id_W2 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex);

          int id_W3 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex);

          int id_W4 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex);

          int id_W5 = profileLink.GetTowarCountUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex);

          // Crew are removed in a fixed rank order, each step taking min(count, remaining).
          // Example: with nine_ded 2, C4 count 1 and P3 count 3, C4 loses 1, P3 loses 1, and every
          // later rank is skipped because the remainder is 0.
          if (id_C4 != 0 && nine_ded != 0)
          {
            if (id_C4 > nine_ded)
            {
              id_C4 = nine_ded;
            }

            c_ricochet += id_C4;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C4._SysIndex, id_C4);
            nine_ded -= id_C4;
          }

          if (id_P3 != 0 && nine_ded != 0)
          {
            if (id_P3 > nine_ded)
            {
              id_P3 = nine_ded;
            }

            c_agroInc += id_P3;
            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P3._SysIndex, id_P3);
            nine_ded -= id_P3;
          }

          if (id_A2 != 0 && nine_ded != 0)
          {
            if (id_A2 > nine_ded)
            {
              id_A2 = nine_ded;
            }

            c_dmgOther += id_A2;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A2._SysIndex, id_A2);
            nine_ded -= id_A2;
          }

          if (id_W4 != 0 && nine_ded != 0)
          {
            if (id_W4 > nine_ded)
            {
              id_W4 = nine_ded;
            }

            c_ricochet += id_W4;
            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund4._SysIndex, id_W4);
            nine_ded -= id_W4;
          }

          if (id_C2 != 0 && nine_ded != 0)
          {
            if (id_C2 > nine_ded)
            {
              id_C2 = nine_ded;
            }

            c_dmgOther += id_C2;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C2._SysIndex, id_C2);
            nine_ded -= id_C2;
          }

          if (id_P2 != 0 && nine_ded != 0)
          {
            if (id_P2 > nine_ded)
            {
              id_P2 = nine_ded;
            }

            c_dmgOther += id_P2;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P2._SysIndex, id_P2);
            nine_ded -= id_P2;
          }

          if (id_W2 != 0 && nine_ded != 0)
          {
            if (id_W2 > nine_ded)
            {
              id_W2 = nine_ded;
            }

            c_dmgOther += id_W2;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund2._SysIndex, id_W2);
            nine_ded -= id_W2;
          }

          if (id_A1 != 0 && nine_ded != 0)
          {
            if (id_A1 > nine_ded)
            {
              id_A1 = nine_ded;
            }

            c_recoil += id_A1;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A1._SysIndex, id_A1);
            nine_ded -= id_A1;
          }

          if (id_A3 != 0 && nine_ded != 0)
          {
            if (id_A3 > nine_ded)
            {
              id_A3 = nine_ded;
            }

            c_agroInc += id_A3;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A3._SysIndex, id_A3);
            nine_ded -= id_A3;
          }

          if (id_A5 != 0 && nine_ded != 0)
          {
            if (id_A5 > nine_ded)
            {
              id_A5 = nine_ded;
            }

            c_agroDec += id_A5;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A5._SysIndex, id_A5);
            nine_ded -= id_A5;
          }

          if (id_P5 != 0 && nine_ded != 0)
          {
            if (id_P5 > nine_ded)
            {
              id_P5 = nine_ded;
            }

            c_agroDec += id_P5;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P5._SysIndex, id_P5);
            nine_ded -= id_P5;
          }


          if (id_C5 != 0 && nine_ded != 0)
          {
            if (id_C5 > nine_ded)
            {
              id_C5 = nine_ded;
            }

            c_agroDec += id_C5;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C5._SysIndex, id_C5);
            nine_ded -= id_C5;
          }


          if (id_W3 != 0 && nine_ded != 0)
          {
            if (id_W3 > nine_ded)
            {
              id_W3 = nine_ded;
            }

            c_agroInc += id_W3;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund3._SysIndex, id_W3);
            nine_ded -= id_W3;
          }

          if (id_C1 != 0 && nine_ded != 0)
          {
            if (id_C1 > nine_ded)
            {
              id_C1 = nine_ded;
            }

            c_recoil += id_C1;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C1._SysIndex, id_C1);
            nine_ded -= id_C1;
          }

          if (id_W5 != 0 && nine_ded != 0)
          {
            if (id_W5 > nine_ded)
            {
              id_W5 = nine_ded;
            }

            c_agroDec += id_W5;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund5._SysIndex, id_W5);
            nine_ded -= id_W5;
          }


          if (id_C3 != 0 && nine_ded != 0)
          {
            if (id_C3 > nine_ded)
            {
              id_C3 = nine_ded;
            }

            c_agroInc += id_C3;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_C3._SysIndex, id_C3);
            nine_ded -= id_C3;
          }

          if (id_P1 != 0 && nine_ded != 0)
          {
            if (id_P1 > nine_ded)
            {
              id_P1 = nine_ded;
            }

            c_recoil += id_P1;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P1._SysIndex, id_P1);
            nine_ded -= id_P1;
          }

          if (id_A4 != 0 && nine_ded != 0)
          {
            if (id_A4 > nine_ded)
            {
              id_A4 = nine_ded;
            }

            c_ricochet += id_A4;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_A4._SysIndex, id_A4);
            nine_ded -= id_A4;
          }

          if (id_P4 != 0 && nine_ded != 0)
          {
            if (id_P4 > nine_ded)
            {
              id_P4 = nine_ded;
            }

            c_ricochet += id_P4;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_P4._SysIndex, id_P4);
            nine_ded -= id_P4;
          }

          if (id_W1 != 0 && nine_ded != 0)
          {
            if (id_W1 > nine_ded)
            {
              id_W1 = nine_ded;
            }

            c_recoil += id_W1;

            profileLink.DecTowarUNIVERSAL(TowarListLoad.TEAM_rank_Wund1._SysIndex, id_W1);
            nine_ded -= id_W1;
          }


          // One notification per total, shown only when that total is nonzero. Each uses the icon
          // of the matching A-rank good.
          if (c_recoil > 0)
          {
            H_Notify.AddNotify(TowarListLoad.TEAM_rank_A1.spriteIcon, 3.7f, false, "-" + c_recoil);
          }

          if (c_dmgOther > 0)
          {
            H_Notify.AddNotify(TowarListLoad.TEAM_rank_A2.spriteIcon, 3.7f, false, "-" + c_dmgOther);
          }

          if (c_agroInc > 0)
          {
            H_Notify.AddNotify(TowarListLoad.TEAM_rank_A3.spriteIcon, 3.7f, false, "-" + c_agroInc);
          }


          if (c_ricochet > 0)
          {
            H_Notify.AddNotify(TowarListLoad.TEAM_rank_A4.spriteIcon, 3.7f, false, "-" + c_ricochet);
          }

          if (c_agroDec > 0)
          {
            H_Notify.AddNotify(TowarListLoad.TEAM_rank_A5.spriteIcon, 3.7f, false, "-" + c_agroDec);
          }
        };


        // Paying clears the whole debt and raises morale. It does nothing else to the crew.
        H_Core.H_delegate OnPayClick = delegate ()
        {
          if (SavesManager.Profile.IsEnoughPiastres(SavesManager.Profile.teamPay))
          {
            SavesManager.Profile.ChangePiastres(-SavesManager.Profile.teamPay);
            SavesManager.Profile.teamPay = 0;

            NewControlling.singletone.TeamPayment.text = SavesManager.Profile.teamPay.ToString();

            NewControlling.singletone.ChangeMorale(14, 11, 8);
          }
          else
          {
            // Without enough piastres, a notice is shown and the ignore penalty runs anyway.
            H_Message.ShowMessage("Morale_nomoney", "ok");
            OnNoClicked();
          }
        };

        // Both delegates close over nine_ded and the text. The dialog shows the localized message
        // with the pay amount substituted for "777".
        H_Message.ShowMessage(text, "pay", "ignore", OnPayClick, OnNoClicked);
      }
    }

    // Clears any map target and its track highlight, so no route stays active inside the town.
    NewControlling.PointTarget = false;
    NewControlling.singletone.TrackHlight.enableEmission = false;
    NewControlling.singletone.TrackHlight.Clear();

    Debug.Log("Enter town WoRK");
    PointOnMap.ClickedTown = false;

    // The ship is only stopped here when no enemy ships exist. SysEnterTown later halts the
    // player's ship in either case.
    if (!System.Array.Exists(Ship.ShipsArray, ship => ship.IsEnemy))
    {
      NewControlling.singletone.Set_spd_Icon(0);
      T_Core.MyShip.Ship_TargetSpeed = 0;
    }

    // Uses this detector's own script entry for the shared town setup.
    SysEnterTown(eventLink, eventLinkEXE);

    // The small positive value presumably triggers the quest refresh in ConfigPanel soon after.
    ConfigPanel.Singleton.InTownRefreshQwests = 0.01f;

    var tutorialSettings = SavesManager.Instance.Settings.tutorial;

    // Tutorials start only with no aggressive enemy and no colossus attack. At most one branch
    // runs: team tutorial first, then swimming, then market, following the saved flags.
    if (NewControlling.EnemyInAGR == null && ColossusAttack.AttackCount <= 0)
    {
      if (!tutorialSettings.TUT_team_main)
      {
        tutorialSettings.TUT_shooting = true;
        TUT.TUT_team_enabled = true;
        H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
        TUT.proc = 1000;
      }
      else if (tutorialSettings.TUT_team_main && !tutorialSettings.TUT_swimming)
      {
        TUT.TUT_swimming_enabled = true;
        TUT.proc = 1000;
        tutorialSettings.step = 0;
        H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
      }
      else if (tutorialSettings.TUT_team_main && !tutorialSettings.TUT_market)
      {
        TUT.TUT_market_enabled = true;
        H_InterfacePresetup.singletone.NewTutorial.SetActive(true);
        TUT.proc = 1000;
        tutorialSettings.step = 0;
      }
    }

    EnterCount++;
    ///music to town
    if (SavesManager.Profile.map.currentMapNumber == 3)
    {
      // Map 3 always uses track 19.
      H_Sound_Music.playTrack(19);
    }
    else
    {
      // Random.Range with int arguments excludes the maximum, giving 0 to 59. That makes six bands
      // of ten, so each of tracks 3, 6, 7, 8, 9 and 10 has a 1 in 6 chance. For example, 37 plays
      // track 8.
      int idxMusic = UnityEngine.Random.Range(0, (10 + 50));
      if (idxMusic < 10)
      {
        H_Sound_Music.playTrack(3);
      }
      else if (idxMusic < 20)
      {
        H_Sound_Music.playTrack(6);
      }
      else if (idxMusic < 30)
      {
        H_Sound_Music.playTrack(7);
      }
      else if (idxMusic < 40)
      {
        H_Sound_Music.playTrack(8);
      }
      else if (idxMusic < 50)
      {
        H_Sound_Music.playTrack(9);
      }
      else if (idxMusic < (10 + 50))
      {
        H_Sound_Music.playTrack(10);
      }
    }


    // Towns with a tavern store the respawn parameters.
    if (Events.InTown_serv_tabern)
    {
      NewGlobalMap.singletone.SaveRespawnParameters();
    }

    // The last visited town is recorded before the save, so the save includes it.
    SavesManager.Profile.lastVisitedTown = Events.Town_Event.ID;

    ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.TownButtonsHelpData;

    H_Core.GLOBAL_SAVE(true, true, true, true);
  }

  /// <summary>
  /// Proximity logic. It is paused for tournament spectators, while the global map is open, and
  /// while the black screen is fully shown.
  /// </summary>
  void FixedUpdate()
  {
    if (NewGlobalMap.MapShowed)
    {
      // Panning the map resets both flags. A still map resets only AskOnce, so the prompt can
      // reappear once the map closes.
      if (NewGlobalMap.AnyMapMovement)
      {
        AllowEnter = false;
        AskOnce = false;
      }
      else
      {
        AskOnce = false;
      }
    }

    if (!H_Network.TournamentSpectator &&
      !NewGlobalMap.MapShowed
    )
    {
      if (!H_blackScreen.singletone.gameObject.activeSelf || H_blackScreen.ShowingPeek)
      {
        timer += Time.fixedDeltaTime;

        if (timer > 1f)
        {
          timer = 0;

          // Squared distance. The 35 threshold equals a real distance of about 5.9 units.
          float dst = (T_Core.MyShip.transform.position - transform.position).sqrMagnitude;

          // Far away: permission and prompt state reset, so the next approach is evaluated fresh.
          if (dst >= 35f)
          {
            AllowEnter = false;
            AskOnce = false;

            if (TownAreaMy == null)
            {
              TownAreaMy = Instantiate(T_Core.MySelf.TownArea, transform.position, H_math.ZeroAngle);
              TownAreaMy.transform.parent = transform;
            }

            // Leaving the town closes any open back-stack screen, reports to Advertising, and
            // resets the Events town state. OFFER returns to 1, which is neutral, and the save
            // index returns to -1.
            if (Events.InTown)
            {
              if (ConfigPanel.Singleton.BackBtn.activeSelf)
              {
                ConfigPanel.Singleton.Call_BACK();
              }

              Advertising.singleton.LeaveTown();

              Events.Town_Event = null;
              Events.Town_EXE = -1;
              Events.InTown = false;
              Events.InTown_serv_repair = false;
              Events.InTown_serv_reconfig = false;
              Events.InTown_serv_storage = false;
              Events.InTown_serv_market = false;
              Events.InTown_serv_OFFER = 1;

              Events.InTown_SAVEINDEX = -1;
              Events.InTown_serv_tabern = false;

              if (H_Core.DLC_TOWN)
              {
                ConfigPanel.Singleton.TownUpgradeBtnBack.SetActive(false);
                ConfigPanel.Singleton.TownUpgradeBtn.SetActive(false);
              }

              AccumDmgRefresh.Play_Discover_Music();

              ConfigPanel.Singleton.CurrentHelpDataMobile = ConfigPanel.Singleton.ShipControllingHelpData;

              H_Core.GLOBAL_SAVE(true, true, true, true);
            }
          }

          // An open message window blocks a new prompt, so the pay dialog is not stacked on top of
          // another dialog.
          if (dst < 35f && !Events.InTown && !H_Message.singletone.MsgWin.activeSelf)
          {
            int fraction_name_int = eventLink.SCR[eventLinkEXE].param_int[1];

            // Entry is free when the fraction is negative or 1, or when player standing with that
            // fraction reaches the configured threshold. A low standing never clears an earlier
            // grant here.
            if (fraction_name_int < 0 || fraction_name_int == 1 ||
              SavesManager.Fractions.fractionToPlayer[fraction_name_int].Get() >= AdvCnfg.Frac_town_acces.Get())
            {
              AllowEnter = true;
            }

            // The prompt or auto-entry happens once per approach. AskOnce is set in both branches.
            if (AskOnce == false)
            {
              NewControlling.PointTarget = false;
              NewControlling.singletone.TrackHlight.enableEmission = false;
              NewControlling.singletone.TrackHlight.Clear();

              if (!AllowEnter)
              {
                // Two-stage dialog: "ok" on the refusal opens a second dialog asking the port
                // price. Paying sets AllowEnter and enters immediately.
                H_Core.H_delegate XXX = delegate ()
                {
                  H_Core.H_delegate FAR_EAR_DO = delegate ()
                  {
                    if (SavesManager.Profile.IsEnoughPiastres(AdvCnfg.PortEnterPrice, true))
                    {
                      SavesManager.Profile.ChangePiastres(-AdvCnfg.PortEnterPrice);

                      AllowEnter = true;

                      Enter_TOWN();
                    }
                  };

                  string txt = H_Localization.GetTextLang("pay_to_enter", string.Empty);
                  txt = txt.Replace("777", AdvCnfg.PortEnterPrice.ToString());

                  H_Message.ShowMessage(txt, "pay", "cancel", FAR_EAR_DO);
                };

                H_Message.ShowMessage("cant_enter_town", "ok", (H_Core.H_delegate)XXX);

                AskOnce = true;
              }
              else
              {
                Enter_TOWN();
                AskOnce = true;
              }
            }
          }

          // Makes sure the area exists whenever the ship is near, even if entry was refused.
          if (dst < 35f && TownAreaMy == null)
          {
            TownAreaMy = Instantiate(T_Core.MySelf.TownArea, transform.position, H_math.ZeroAngle);
            TownAreaMy.transform.parent = transform;
          }

        }
      }
    }
  }
}
