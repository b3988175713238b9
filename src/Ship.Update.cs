/*
 * Runs every per-frame behaviour of a ship: the wind on its sails, artefact cooldowns and timed
 * artefact effects, AI steering, artefact use and firing, the local player's aim-and-fire loop,
 * broadside volleys from pooled cannonballs, burning, and network smoothing for remote ships. Most
 * state is a set of timers that count down by Time.deltaTime. Artef_01_period and FireFreq act as
 * roughly 0.1 s tick gates. Each is zero only on the frame it is reset, so later tests for exactly
 * 0 run once per tick. Order matters: FireFreq is reset before the fire-damage test, and SyncTime
 * is faded only at the very end, so this frame's network blend uses the value it arrived with.
 */
using UnityEngine;
using UnityEngine.UI;


public partial class Ship : MonoBehaviour 
{
    /// <summary>
    /// Runs once per frame. Most timers below scale by Time.deltaTime, but the blocks gated by
    /// FireFreq subtract fixed 0.1 steps, so their real duration depends on how often the tick
    /// fires.
    /// </summary>
    void Update()
    {
        // Preview ships return before any timer, so nothing counts down or moves while is_Preview
        // is set.
        if (is_Preview) return;

        // The wind and night-light refresh is skipped while the global map is open, and WindFreq
        // keeps its remaining value until the map closes.
        if (!NewGlobalMap.MapShowed)
        {
            // WindFreq counts down and is reloaded with 3, so the cloth wind vector and the night
            // lights are recomputed once every three seconds rather than every frame.
            WindFreq -= Time.deltaTime;
            if (WindFreq < 0f)
            {
                WindFreq = 3f;
                // Unity's implicit bool test on the object is false when it is missing or
                // destroyed, so ships without a sail cloth skip the wind but still get the
                // night-light update.
                if (ParusesModelCloth)
                {
                    // Collapses the ship's map position into one number by adding the offset x and
                    // z coordinates, so the wind angle drifts as the ship moves. Example:
                    // x+OFFSET.x = 100 and z+OFFSET.z = 50 give 150, and 135 is passed to
                    // GRADsin/GRADcos below.
                    float MapOneDimensiongCoord = transform.position.x + NewGlobalMap.OFFSET.x + (transform.position.z + NewGlobalMap.OFFSET.z);
                    // Default wind vector in the horizontal plane: sine and cosine of the
                    // coordinate minus 15, each scaled by 10, with no vertical part.
                    Vector3 WindForce = new Vector3(H_math.GRADsin(MapOneDimensiongCoord - 15f) * 10f, 0f, H_math.GRADcos(MapOneDimensiongCoord - 15f) * 10f);

                    // Ships with extra junk sails use the angle plus 15 instead of minus 15. That
                    // replaced vector also feeds the main cloth further down.
                    if (ParusJunk.Length > 0)
                    {
                        WindForce = new Vector3(H_math.GRADsin(MapOneDimensiongCoord + 15f) * 10f, 0f, H_math.GRADcos(MapOneDimensiongCoord + 15f) * 10f);
                        // Only the first junk sail is checked for whether its Cloth sits on child
                        // 0 or child 1. The same child index is then used for every entry, so all
                        // entries must share that layout.
                        if (ParusJunk[0].GetChild(0).GetComponent<Cloth>() != null)
                        {
                            for (int i = 0; i < ParusJunk.Length; i++) ParusJunk[i].GetChild(0).GetComponent<Cloth>().externalAcceleration = WindForce;
                        }
                        else
                        {
                            for (int i = 0; i < ParusJunk.Length; i++) ParusJunk[i].GetChild(1).GetComponent<Cloth>().externalAcceleration = WindForce;
                        }
                    }
                    // Set after the junk branch, so the main cloth always gets whichever of the
                    // two vectors was computed last.
                    ParusesModelCloth.GetComponent<Cloth>().externalAcceleration = WindForce;
                }

                // The night state is read at most once per three-second wind tick, so lights
                // switch up to three seconds after the profile's map turns to night.
                bool night = SavesManager.Profile.map.IsNightTime();

                // enableEmission is the legacy ParticleSystem switch. Every ship with the effect
                // shows its night particles.
                if (MyNightLightsPFX != null) MyNightLightsPFX.enableEmission = night;
                // Only the local player's ship toggles its light source; other ships show night
                // only through particles.
                if (is_Me && MyNightLight != null) MyNightLight.enabled = night;                    
            }
        }



        // Artefact slot cooldowns live in the static ConfigPanel.ArtefactACTIVATION array and are
        // drained only by the local player's ship, which also drives the cooldown labels.
        if (is_Me)
        {
            for (int i = 0; i < ArtefactsLimit; i++)
            {
                if (ConfigPanel.ArtefactACTIVATION[i] > 0f)
                {
                    ConfigPanel.ArtefactACTIVATION[i] -= Time.deltaTime;
                    // A positive fifth totem buff adds a quarter more drain. Example: a 10 s
                    // cooldown then drains 1.25 per second and ends after 8 s.
                    if ((int)SavesManager.Profile.totemBuffs[5] > 0) ConfigPanel.ArtefactACTIVATION[i] -= 0.25f * Time.deltaTime;
                    // Above 1 s the label shows whole seconds, below it one decimal. Example: 3.6
                    // shows "4", 0.64 shows "0.6".
                    if (ConfigPanel.ArtefactACTIVATION[i] > 1f) NewControlling.singletone.Artefact_reload_culldown[i].text = ConfigPanel.ArtefactACTIVATION[i].ToString("0");
                    else NewControlling.singletone.Artefact_reload_culldown[i].text = ConfigPanel.ArtefactACTIVATION[i].ToString("0.0");
                    // The value can land slightly below zero; the outer test against 0 keeps the
                    // slot from being processed again. Hiding the label and calling
                    // CheckArtefactEnabing happen once per cooldown.
                    if (ConfigPanel.ArtefactACTIVATION[i] <= 0f)
                    {
                        NewControlling.singletone.Artefact_reload_culldown[i].enabled = false;
                        NewControlling.singletone.CheckArtefactEnabing();
                    }
                }
            }
        }




        //=========================ARTEFACTS
        Artef_01_period += Time.deltaTime;
        // Artef_01_period is a shared 0.1 s tick. It is zero only on the frame it resets, so the
        // healing and flamethrower blocks that test it for 0 run once per tick. At 60 fps the sum
        // passes 0.1 on the seventh frame, giving about 8.6 ticks a second.
        if (Artef_01_period > 0.1f) 
        {
            Artef_01_period = 0f;
        }

        // Shield timer. SetArtefactPFX_OFF(1) runs only on the frame the timer crosses zero,
        // because afterwards the outer test fails.
        if (Artef_Shld > 0f)
        {
            Artef_Shld -= Time.deltaTime;
            if (Artef_Shld <= 0f) SetArtefactPFX_OFF(1);
        }

        if (Artef_Heal > 0f)
        {
            Artef_Heal -= Time.deltaTime;
            // Healing ticks only on the shared 0.1 s tick, only while hull HP is not negative, and
            // never for a defeated ship. The visual fade below still runs every frame of the
            // effect.
            if (case_HP.Get() >= 0 && Artef_01_period == 0f && !DEFEATED)
            {
                // Each tick adds 7 hull, 5 sails and 2 crew. At about 8.6 ticks a second that is
                // roughly 60 hull per second before clamping.
                case_HP += 7;
                parus_HP += 5;
                team_HP += 2;
                // Clamps all three pools to their maxima, so healing never raises a value past its
                // maximum.
                if (case_HP.Get() > Max_HP_case.Get()) case_HP.Set(Max_HP_case.Get());
                if (parus_HP.Get() > Max_HP_parus.Get()) parus_HP.Set(Max_HP_parus.Get());
                if (team_HP.Get() > Max_HP_team.Get()) team_HP.Set(Max_HP_team.Get());

                if (is_Me)
                {
                    // The local player's hull and sails are written back to the profile so they
                    // persist. CaseIndex is used 1-based and must be at least 1.
                    SavesManager.Profile.shipCaseHP[CaseIndex - 1] = case_HP;
                    SavesManager.Profile.shipSailsHP[CaseIndex - 1] = parus_HP;
                }
                
                // Debuff flags are recomputed from the healed values. Hull under 50% sets
                // debuf_C_reload, which later turns a shot's reload reset into -5. Sails under 60%
                // set debuf_P_slow, and under 15% set debuf_P_freez. Example: with 200 max sails,
                // slow applies below 120 and freeze below 30.
                debuf_C_reload = case_HP.Get() < (float)Max_HP_case.Get() * 0.5f;
                debuf_P_slow = parus_HP.Get() < (float)Max_HP_parus.Get() * 0.6f;
                debuf_P_freez = parus_HP.Get() < (float)Max_HP_parus.Get() * 0.15f;
                // Once healing lifts the sails out of the freeze range, both boarding areas are
                // hidden. Towers are excluded from this.
                if (debuf_P_freez == false && !IsTower)
                {
                    BoardingArea1.SetActive(false);
                    BoardingArea2.SetActive(false);
                }
                // Redraws the damage visuals after the pools change.
                RefreshShipDamageView();
            }
            // The healer effect's colour and alpha are eased every frame the artefact is active,
            // not only on heal ticks.
            H_math.Fade(ref MyHealer.GBcolors, 1f, 0.7F);
            H_math.Flow(ref MyHealer.Alpha, 0.8f, 2, 3);
            // Switches the heal effect off once, on the frame the timer runs out.
            if (Artef_Heal <= 0f) SetArtefactPFX_OFF(2);
        }

        //freez delay for abordage
        bool HAND_FREEZ = false;
        // Ships that are neither the local player nor AI get the same under-15%-sails test
        // computed directly here, so they can also expose boarding areas.
        if (!is_Me && !is_AI)
        {
            HAND_FREEZ = parus_HP.Get() < Max_HP_parus.Get() * 0.15f;
        }
        // In the tutorial, boarding areas stay hidden while crew is above half. Example: with 100
        // max crew, 51 crew keeps HFF false.
        bool HFF = true;
        if (TUT.TUT_enabled && (team_HP.Get() > Max_HP_team.Get() / 2)) HFF = false;
        if (debuf_P_freez || HAND_FREEZ)
        {
            // Boarding areas are managed only for non-tower ships that are not already being
            // boarded, are not defeated, and while the player's ship is not defeated.
            if (!IsTower && UnderAbordage == null && HFF && !DEFEATED && !T_Core.MyShip.DEFEATED)
            {
                // 1000 marks "no distance measured". It stays when the player's ship has no
                // nearest enemy, and then the area choice below is skipped.
                float dstArea1 = 1000f;
                float dstArea2 = 1000f;
                // Other ships measure their two boarding areas against the player's ship. The
                // player's ship measures against its own nearest enemy. Squared lengths suffice
                // because they are only compared.
                if (!is_Me)
                {
                    dstArea1 = (BoardingArea1.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                    dstArea2 = (BoardingArea2.transform.position - T_Core.MyShip.transform.position).sqrMagnitude;
                }
                else
                {
                    if (NearestEnemyShip != null)
                    {
                        dstArea1 = (BoardingArea1.transform.position - NearestEnemyShip.transform.position).sqrMagnitude;
                        dstArea2 = (BoardingArea2.transform.position - NearestEnemyShip.transform.position).sqrMagnitude;
                    }
                }

                if (dstArea1 != 1000f)
                {
                    // Only the area nearer the other ship is shown, and only for ships whose
                    // MultiplayerName is at most one character, with crew left and not defeated.
                    // Example: dstArea1 = 25 and dstArea2 = 9 hides area 1 and may show area 2.
                    if (dstArea1 > dstArea2)
                    {
                        BoardingArea1.SetActive(false);
                        BoardingArea2.SetActive(MultiplayerName.Length <= 1 && team_HP.Get() > 0 && !DEFEATED);
                    }
                    else
                    {
                        BoardingArea1.SetActive(MultiplayerName.Length <= 1 && team_HP.Get() > 0 && !DEFEATED);
                        BoardingArea2.SetActive(false);
                    }
                }

                // An open boarding-result panel or an empty crew hides both areas, overriding the
                // choice above.
                if (NewControlling.singletone.BoardingResult.activeSelf || team_HP.Get() == 0)
                {
                    BoardingArea1.SetActive(false);
                    BoardingArea2.SetActive(false);
                }
            }
        }

        // Flamethrower effect. The flame object is turned toward its target every frame, while
        // damage is dealt only on the 0.1 s ticks.
        if (Artef_Flamethrow > 0f)
        {
            Artef_Flamethrow -= Time.deltaTime;
            if (FlameThisShip != null)
            {
                // GetAngle2D's result is converted from radians to degrees for Quaternion.Euler.
                // Example: an angle of PI/2 becomes 90.
                float ROTT = H_math.GetAngle2D(FlameCache.transform.position.x,
                                               FlameCache.transform.position.z,
                                               FlameThisShip.transform.position.x,
                                               FlameThisShip.transform.position.z) / H_math.PI * 180f;
                FlameCache.rotation = Quaternion.Euler(0f, ROTT, 0f);
                // Only the caster's own screen shakes, and only when the caster is the local
                // player.
                if (is_Me) H_camera.ShakeRegular(4f);
            }

            // Each tick damages the target, sets the target's burn timer to 7.7 s and records this
            // ship as its last attacker.
            if (Artef_01_period == 0f && FlameThisShip != null)
            {
                FlameThisShip.DamageShip(4, 10, 10, 0, true, is_Me);
                FlameThisShip.UnfireAuto = 7.7f;
                FlameThisShip.lastHitedBy = this;
            }

            // When the flamethrower ends, the target is set burning. Its remaining UnfireAuto,
            // about 7.7 s minus the time since the last tick, then decides how long it burns,
            // because WEA_FireTime is used only when that timer is already spent.
            if (Artef_Flamethrow <= 0f)
            {
                if (FlameThisShip != null) FlameThisShip.FireOnShip = true;
            }
        }

        // The reload artefact drains at 1.2 per second, so a value of 6 lasts 5 s. It also adds 2
        // per second to both broadside reload counters. With the normal 1 per second added in main
        // gameplay, reload then runs at 3× speed.
        if (Artef_Reload > 0f)
        {
            Artef_Reload -= 1.2f * Time.deltaTime;
            AUTO_reload_left += 2f * Time.deltaTime;
            AUTO_reload_right += 2f * Time.deltaTime;
            H_math.Fade(ref MyReload.GBcolors, 0f, 0.7F);
            H_math.Flow(ref MyReload.Alpha, 0.8f, 2, 3);
            // Effect 3 is switched off once when the timer crosses zero.
            if (Artef_Reload <= 0f) SetArtefactPFX_OFF(3);
        }
        // This and the countdowns that follow are plain duration timers. Each switches its own
        // effect off once, on the frame it crosses zero; the effects themselves are applied
        // elsewhere while the timer is positive.
        if (Artef_Octo > 0f)
        {
            Artef_Octo -= Time.deltaTime;
            if (Artef_Octo <= 0f) SetArtefactPFX_OFF(4);
        }
        if (Artef_OctoKraken > 0f)
        {
            Artef_OctoKraken -= Time.deltaTime;
            if (Artef_OctoKraken <= 0f) SetArtefactPFX_OFF(16);
        }
        if (Artef_Meteor > 0f)
        {
            Artef_Meteor -= Time.deltaTime;
            if (Artef_Meteor <= 0f) SetArtefactPFX_OFF(5);
        }
        if (Artef_Flash > 0f)
        {
            Artef_Flash -= Time.deltaTime;
            if (Artef_Flash <= 0f) SetArtefactPFX_OFF(6);
        }

        // Speed-up timer: counts down and switches effect 7 off once when it expires.
        if (Artef_speedUP > 0f)
        {
            Artef_speedUP -= Time.deltaTime;
            if (Artef_speedUP <= 0f) SetArtefactPFX_OFF(7);
        }

        // Magnet effect. Every frame it scans all objects tagged "cball" and catches those inside
        // a 2.2 × 2.2 horizontal square centred on the ship, ignoring height.
        if (Artef_magnetto > 0f)
        {
            Artef_magnetto -= Time.deltaTime;
            float xx = MyTransform.position.x;
            float yy = MyTransform.position.z;
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("cball"))
            {
                if (go.transform.position.x > xx - 1.1f)
                {
                    if (go.transform.position.x < xx + 1.1f)
                    {
                        if (go.transform.position.z > yy - 1.1f)
                        {
                            if (go.transform.position.z < yy + 1.1f)
                            {
                                // Every tagged object is expected to carry a CanonBall component,
                                // because its Owner is read without a null check.
                                CanonBall c = go.GetComponent<CanonBall>();

                                // The ship's own cannonballs pass through untouched.
                                if (c.Owner != this)
                                {
                                    if (is_Me)
                                    {
                                        // The local player is credited with one unit of the caught
                                        // ball's ammo item in the profile, and the camera shakes.
                                        SavesManager.Profile.AddTovarUNIVERSAL(c.CanonTovar._SysIndex, 1, 0, false, true);
                                        H_camera.ShakeRegular(3f);
                                    }
                                    // Each catch adds a flash of light and five particles at the
                                    // magnet effect, and spawns the catch effect at the ball's
                                    // position.
                                    H_light.PutLight(MagnCache.position, 0.35F, Random.Range(8, 12), H_light.colorCanonFire);
                                    MagnCache.GetChild(1).GetComponent<ParticleSystem>().Emit(5);

                                    T_Core.MySelf.PutCatchCanonball(go.transform.position);
                                    // DestroyImmediate removes the ball at once, so nothing that
                                    // runs later in this frame can still see or use it.
                                    DestroyImmediate(go.gameObject);
                                }
                            }
                        }
                    }
                }
            }
            if (Artef_magnetto <= 0f) SetArtefactPFX_OFF(11);
        }

        // While the rotor is active the propeller speed jumps by 600 per frame, not per second, up
        // to 1000. From 0 it reads 600, then 1000 on the next frame.
        if (Artef_Rotor > 0f)
        {
            Artef_Rotor -= Time.deltaTime;
            PropellerCache.SpeedZ += 600f;
            if (PropellerCache.SpeedZ > 1000f) PropellerCache.SpeedZ = 1000f;
            if (Artef_Rotor <= 0f) SetArtefactPFX_OFF(13);
        }

        // Freeze and poison artefact timers: each switches its effect off once when it expires.
        if (Artef_Freez > 0f)
        {
            Artef_Freez -= Time.deltaTime;
            if (Artef_Freez <= 0f) SetArtefactPFX_OFF(14);
        }

        if (Artef_Poison > 0f)
        {
            Artef_Poison -= Time.deltaTime;
            if (Artef_Poison <= 0f) SetArtefactPFX_OFF(15);
        }

        // FireFreq is a second 0.1 s tick. The blindness, poison, officer-sprite and
        // burning-damage logic use it, the last through the test for exactly 0 further down.
        FireFreq += Time.deltaTime;
        if (FireFreq > 0.1f)
        {
            // AI ships of FracIndex 3 holding artefact 6 in both first slots lose 0.37 s from
            // their artefact timer each tick, about 3.7 s per second. Their use count is pinned at
            // 3, so they keep casting.
            if (FracIndex == 3 && ArtefactOnBoard[0] == 6 && ArtefactOnBoard[1] == 6 && is_AI)
            {
                ArtefUseTimer -= 0.37f;
                ArtefUseCount = 3;
            }
            // Reset here, before the fire block tests FireFreq for 0 later in the same frame, so
            // burning damage lands once per tick.
            FireFreq = 0f;
            // Officer sprites are shown only within 50 of the camera, as measured by
            // FindDistance3D_opt. For the player's ship they also need a crew maximum other than
            // zero.
            if (Officers1 != null && AllowOffixerSprite)
            {
                float dst = H_math.FindDistance3D_opt(MyTransform.position, H_camera.CurCamera.transform.position);
                if (is_Me)
                {
                    Officers1.gameObject.SetActive(dst < 50f && Max_HP_team.Get() != 0);
                }
                else
                {
                    Officers1.gameObject.SetActive(dst < 50f);
                }
            }

            // Blindness drops by a fixed 0.1 per tick rather than by elapsed time. At 60 fps a
            // tick comes about every 0.117 s, so 10 units last about 11.7 s.
            if (BlindTimer > 0f)
            {
                BlindTimer -= 0.1f;
                if (is_Me)
                {
                    // The player's notification is refreshed each tick with the rounded remainder.
                    // Example: 4.6 shows "5" followed by the localized "sec".
                    H_Notify.AddNotify(H_Notify.singletone.Blinded,
                                       BlindTimer,
                                       true,
                                       Mathf.RoundToInt(BlindTimer).ToString() + H_Localization.GetTextLang("sec"),
                                       false,
                                       true,
                                       false);
                }
            }

            // Poison also drains by 0.1 per tick and removes 1 crew per tick.
            if (PoisonTimer > 0f)
            {
                PoisonTimer -= 0.1f;
                if (is_Me)
                {
                    H_Notify.AddNotify(H_Notify.singletone.Poisoned,
                                       PoisonTimer,
                                       true,
                                       Mathf.RoundToInt(PoisonTimer).ToString() + H_Localization.GetTextLang("sec"),
                                       false,
                                       true,
                                       false);
                }
                team_HP -= 1;
                // After the loss, crew is clamped up to 15% of its maximum, rounded. Example: with
                // 200 max crew the floor is 30, so 30 drops to 29 and is set back to 30.
                if (team_HP.Get() < Max_HP_team.Get() * 0.15f) team_HP.Set(Mathf.RoundToInt(Max_HP_team.Get() * 0.15f));
            }

            // Without a blindness effect object the timer is zeroed, so blindness persists only on
            // ships that can show it. Poison is handled the same way.
            if (MyBlindness != null)
                MyBlindness.enableEmission = BlindTimer > 0f;
            else
                BlindTimer = 0f;

            if (MyPoison != null)
                MyPoison.enableEmission = PoisonTimer > 0f;
            else
                PoisonTimer = 0f;
        }


        // AI-only work: artefact casting, then steering or, for towers, aiming and firing.
        if (is_AI)
        {
            //AI artifacts use
            if (ArtefUseCount > 0 && ArtefactsLimit > 0 && SyncTime < 0f && UnderAbordage == null && team_HP.Get() != 0)
            {
                ArtefUseTimer -= Time.deltaTime;
                if (ArtefUseTimer < 0f)
                {
                    // An empty slot (id 0) is skipped. The index moves cyclically to the next slot
                    // after a pause of 2 to 4 s; integer Random.Range excludes its upper bound.
                    if (ArtefactOnBoard[ArtefUse] == 0)
                    {
                        ArtefUse++;
                        if (ArtefUse >= ArtefactsLimit) ArtefUse = 0;
                        ArtefUseTimer += Random.Range(2, 5);
                    }
                    else
                    {
                        if (!DEFEATED)
                        {
                            // Each FindNearesShip call overwrites NearestEnemyShip, so its result
                            // is copied into a local right after every call. The three calls use
                            // different flags and the ranges 210, 210 and 2.7. Afterwards
                            // NearestEnemyShip holds the 2.7-range result, and the steering code
                            // below reuses it.
                            ArtefUseCount--;
                            FindNearesShip(false, 210f, true, true);
                            Ship ma_target = NearestEnemyShip;

                            FindNearesShip(true, 210f, false, true);
                            Ship ma_allys = NearestEnemyShip;

                            FindNearesShip(true, 2.7f, false, true);
                            Ship ma_closest = NearestEnemyShip;

                            // Artefact 12 is not cast while this ship's sails are frozen. The use
                            // count and timer are still spent on that turn.
                            if ((ArtefactOnBoard[ArtefUse] == 12 && !debuf_P_freez) || ArtefactOnBoard[ArtefUse] != 12)
                                if (H_Network.InRoom)
                                {
                                    if (H_Network.IsMasterClient()) RunArtefact(ArtefUse, 100f, ma_target, ma_allys, ma_closest, false, true);
                                }
                                else RunArtefact(ArtefUse, 100f, ma_target, ma_allys, ma_closest, false, false);

                            // The next cast waits 20% of the artefact's cooldown. Example: a 20 s
                            // cooldown gives 4 s.
                            ArtefUseTimer = ArtefactTovar[ArtefUse]._ArtefCulldown * 0.2f;
                            Artef_Wait++;
                            // Artefacts with cooldowns of 30 or less cast six times per slot.
                            // Three extra pauses apply: 7 to 16 s after the third cast, and 3 to 9
                            // s after the sixth, when play also moves to the next slot.
                            if (ArtefactTovar[ArtefUse]._ArtefCulldown * 0.1f <= 3f)
                            {
                                if (Artef_Wait == 3) ArtefUseTimer += Random.Range(7, 17);
                                if (Artef_Wait == 6)
                                {
                                    Artef_Wait = 0;
                                    ArtefUseTimer += Random.Range(3, 10);
                                    ArtefUse++;
                                    if (ArtefUse >= ArtefactsLimit) ArtefUse = 0;
                                }
                            }
                            else
                            {
                                // Longer-cooldown artefacts cast twice per slot. Each cast gets an
                                // extra 2 to 4 s, and the second moves play to the next slot.
                                if (Artef_Wait == 1) ArtefUseTimer += Random.Range(2, 5);
                                if (Artef_Wait == 2)
                                {
                                    Artef_Wait = 0;
                                    ArtefUseTimer += Random.Range(2, 5);
                                    ArtefUse++;
                                    if (ArtefUse >= ArtefactsLimit) ArtefUse = 0;
                                }
                            }
                        }
                    }
                }
            }
            //AI target choise
            if (!DEFEATED && T_Core.MyShip != null)
            {
                if (!IsTower)
                {
                    // FFZ is the offset radius used for positioning: 3.4 for FracIndex under 100,
                    // otherwise 1.4.
                    float FFZ = 1.4f;
                    if (FracIndex < 100)
                    {
                        FFZ = 3.4f;
                    }

                    // Default heading: a point FFZ away from the player's ship in the direction
                    // mypositionAround. This is the heading kept whenever no branch below replaces
                    // it, so each AI ship gathers at its own spot around the player.
                    float NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                        MyTransform.position.z,
                                                        T_Core.MyShip.transform.position.x + H_math.RADsin(mypositionAround) * FFZ,
                                                        T_Core.MyShip.transform.position.z + H_math.RADcos(mypositionAround) * FFZ);

                    // Sail damage scales speed: 80% of the sails fraction plus 0.2. Example: 50 of
                    // 100 sails gives 0.6, and no sails still gives 0.2.
                    float speedMod1 = (float)parus_HP.Get() / (float)Max_HP_parus.Get() * 0.8f + 0.2f;
                    if (speedMod1 > 1f) speedMod1 = 1f;

                    float FINDG = 0f;
                    // A defeated target is dropped. With no target, a search with a very large
                    // range picks a new one.
                    if (NearestEnemyShip != null && NearestEnemyShip.DEFEATED) NearestEnemyShip = null;
                    if (NearestEnemyShip == null) FindNearesShip(true, 1.111111E+06f, false, false);

                    //	NEED ATTACK	dist_sqr
                    FINDG = NearestEnemyShip_dst;
                    bool WEAK = false;
                    if (!ESC_SURREND)
                    {
                        // A surrender threshold of 0 or less disables fleeing. Otherwise the ship
                        // is weak when hull or crew falls below its own threshold.
                        if (AI_surrender_value > 0f)
                        {
                            if (case_HP.Get() < AI_surrender_value || team_HP.Get() < AI_surrender_value_team)
                            {
                                WEAK = true;
                            }
                        }

                        // A weak ship starts escaping once its target is more than 150 away or no
                        // enemy is in range. Nothing in Update clears ESC_SURREND, so escape is
                        // permanent here.
                        if ((WEAK && NearestEnemyShip_dst > 150f) || (WEAK && NewControlling.EnemyInAGR == null))
                        {
                            ESC_SURREND = true;
                            if (MyMarker != null)
                            {
                                //darken enemy markers
                                MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color = (MyMarker.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().color + Color.gray * 2f) * 0.25f;
                                MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color = (MyMarker.transform.GetChild(2).GetChild(0).GetChild(0).GetComponent<Image>().color + Color.gray * 2f) * 0.25f;
                                MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color = (MyMarker.transform.GetChild(3).GetChild(0).GetChild(0).GetComponent<Image>().color + Color.gray * 2f) * 0.25f;
                            }
                            // The escape notification is shown only for ships with FracIndex of
                            // 100 or more.
                            if (FracIndex >= 100) H_Notify.AddNotify(H_Notify.singletone.Escape, 5f, true, "notf_escape", false, false, false);
                        }
                    }
                    if (ESC_SURREND) WEAK = true;

                    // Fleeing, or having no target, means full speed, scaled by sail damage, on a
                    // heading directly away from the player's ship: the angle toward it plus PI.
                    if (WEAK || NearestEnemyShip == null)
                    {
                        Ship_TargetSpeed = 1f * speedMod1;
                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x, MyTransform.position.z, T_Core.MyShip.transform.position.x, T_Core.MyShip.transform.position.z) + H_math.PI;
                    }
                    else //Attack
                    {
                        if (NearestEnemyShip != null)
                        {
                            // UniqueID % 3 gives each ship a fixed approach style from 0 to 2 for
                            // non-negative IDs.
                            int ship_type = UniqueID % 3;

                            // Boarding rush: when the player targets this ship, the player's sails
                            // are frozen, this ship keeps over 80% crew and the player is not
                            // already being boarded, it heads straight at the player.
                            if (T_Core.MyShip.NearestEnemyShip == this && T_Core.MyShip.debuf_P_freez && team_HP.Get() > (float)Max_HP_team.Get() * 0.8f && T_Core.MyShip.UnderAbordage == null)
                            {
                                // Within 20 it slows to half speed. It also zeroes AutoScanTimer
                                // every frame, which keeps the obstacle scan and its 2 s avoidance
                                // turns from steering it off while it closes.
                                if (T_Core.MyShip.NearestEnemyShip_dst < 20f)
                                {
                                    AutoScanTimer = 0f;
                                    Ship_TargetSpeed = 0.5f * speedMod1;
                                }
                                else Ship_TargetSpeed = 1f * speedMod1;
                                NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                              MyTransform.position.z,
                                                              T_Core.MyShip.transform.position.x,
                                                              T_Core.MyShip.transform.position.z);
                            }
                            else if (FINDG < Events.EnemyAgressiveArea_SQR) //find and move around
                            {
                                // Style 0: inside 35 it circles at 0.75 speed, with its heading
                                // turned 1.2 × H_math.PI05 off the direct bearing. Farther out it
                                // runs at full speed to a point FFZ + 0.3 from the target,
                                // opposite the RadialTarget direction.
                                if (ship_type == 0)
                                {
                                    if (FINDG < 35f)
                                    {
                                        Ship_TargetSpeed = 0.75f * speedMod1;
                                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                                      MyTransform.position.z,
                                                                      NearestEnemyShip.transform.position.x,
                                                                      NearestEnemyShip.transform.position.z) - H_math.PI05 * 1.2f;
                                    }
                                    else
                                    {
                                        Ship_TargetSpeed = 1f * speedMod1;
                                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                                      MyTransform.position.z,
                                                                      NearestEnemyShip.transform.position.x - H_math.RADsin(RadialTarget) * (FFZ + 0.3f),
                                                                      NearestEnemyShip.transform.position.z - H_math.RADcos(RadialTarget) * (FFZ + 0.3f));
                                    }
                                }
                                else if (ship_type == 1)
                                {
                                    // Style 1: inside 40 it circles the other way, with 1.2 ×
                                    // H_math.PI05 added, at 0.42 speed. Farther out it heads to a
                                    // point FFZ from the target, opposite RadialTarget.
                                    if (FINDG < 40f)
                                    {
                                        Ship_TargetSpeed = 0.42f * speedMod1;
                                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                                      MyTransform.position.z,
                                                                      NearestEnemyShip.transform.position.x,
                                                                      NearestEnemyShip.transform.position.z) + H_math.PI05 * 1.2f;
                                    }
                                    else
                                    {
                                        Ship_TargetSpeed = 1f * speedMod1;
                                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                                      MyTransform.position.z,
                                                                      NearestEnemyShip.transform.position.x - H_math.RADsin(RadialTarget) * FFZ,
                                                                      NearestEnemyShip.transform.position.z - H_math.RADcos(RadialTarget) * FFZ);
                                    }
                                }
                                else if (ship_type == 2)
                                {
                                    // Style 2: inside 36 it circles like style 0 but at 0.52
                                    // speed. Farther out it aims at a point FFZ − 0.2 from the
                                    // target on the RadialTarget side rather than the opposite
                                    // one.
                                    if (FINDG < 36f)
                                    {
                                        Ship_TargetSpeed = 0.52f * speedMod1;
                                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                                      MyTransform.position.z,
                                                                      NearestEnemyShip.transform.position.x,
                                                                      NearestEnemyShip.transform.position.z) - H_math.PI05 * 1.2F;
                                    }
                                    else
                                    {
                                        Ship_TargetSpeed = 1f * speedMod1;
                                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                                      MyTransform.position.z,
                                                                      NearestEnemyShip.transform.position.x + H_math.RADsin(RadialTarget) * (FFZ - 0.2f),
                                                                      NearestEnemyShip.transform.position.z + H_math.RADcos(RadialTarget) * (FFZ - 0.2f));
                                    }
                                }
                                else if (ship_type == 3)
                                {
                                    if (FINDG < 40f)
                                    {
                                        Ship_TargetSpeed = 0.42f * speedMod1;
                                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                                      MyTransform.position.z,
                                                                      NearestEnemyShip.transform.position.x,
                                                                      NearestEnemyShip.transform.position.z) + H_math.PI05 * 1.2f;
                                    }
                                    else
                                    {
                                        Ship_TargetSpeed = 1f * speedMod1;
                                        NEEDANGLE = H_math.GetAngle2D(MyTransform.position.x,
                                                                      MyTransform.position.z,
                                                                      NearestEnemyShip.transform.position.x - H_math.RADsin(RadialTarget) * (FFZ + 0.3f),
                                                                      NearestEnemyShip.transform.position.z - H_math.RADcos(RadialTarget) * (FFZ + 0.3f));
                                    }
                                }
                            }
                        }
                    }


                    JunkParusRefresh();
                    //==========Rotate
                    float difx = Ship_RotationCurr;
                    float dify = H_math.AngularInterpol_RAD_noTimeFactor(difx, NEEDANGLE, 0.7f);

                    // The obstacle scan runs every 1.5 s. Subtracting rather than zeroing keeps
                    // the leftover time, so the interval does not drift with frame length.
                    AutoScanTimer += Time.deltaTime;
                    if (AutoScanTimer > 1.5f)
                    {
                        AutoScanTimer -= 1.5f;
                        int numL = 0;
                        int numR = 0;
                        Vector3 myPOS = transform.position;
                        // Eight rays fan out from the heading at ±0.07, ±0.27, ±0.7 and ±1.3
                        // radians. Their lengths are 7.4, 6, 4.5 and 2.3, so the wider rays reach
                        // less far.
                        Vector3 R1 = new Vector3(-H_math.RADsin(Ship_RotationCurr + 0.07f), 0f, -H_math.RADcos(Ship_RotationCurr + 0.07f));
                        Vector3 L1 = new Vector3(-H_math.RADsin(Ship_RotationCurr - 0.07f), 0f, -H_math.RADcos(Ship_RotationCurr - 0.07f));

                        Vector3 R2 = new Vector3(-H_math.RADsin(Ship_RotationCurr + 0.27f), 0f, -H_math.RADcos(Ship_RotationCurr + 0.27f));
                        Vector3 L2 = new Vector3(-H_math.RADsin(Ship_RotationCurr - 0.27f), 0f, -H_math.RADcos(Ship_RotationCurr - 0.27f));

                        Vector3 R3 = new Vector3(-H_math.RADsin(Ship_RotationCurr + 0.7f), 0f, -H_math.RADcos(Ship_RotationCurr + 0.7f));
                        Vector3 L3 = new Vector3(-H_math.RADsin(Ship_RotationCurr - 0.7f), 0f, -H_math.RADcos(Ship_RotationCurr - 0.7f));

                        Vector3 R4 = new Vector3(-H_math.RADsin(Ship_RotationCurr + 1.3f), 0f, -H_math.RADcos(Ship_RotationCurr + 1.3f));
                        Vector3 L4 = new Vector3(-H_math.RADsin(Ship_RotationCurr - 1.3f), 0f, -H_math.RADcos(Ship_RotationCurr - 1.3f));


                        // In DEV_MODE the rays are drawn for one frame: red for the plus-offset
                        // set and green for the minus-offset set.
                        if (H_Core.DEV_MODE)
                        {
                            Debug.DrawLine(myPOS, myPOS + R1 * 7.4f, Color.red);
                            Debug.DrawLine(myPOS, myPOS + L1 * 7.4f, Color.green);

                            Debug.DrawLine(myPOS, myPOS + R2 * 6f, Color.red);
                            Debug.DrawLine(myPOS, myPOS + L2 * 6f, Color.green);

                            Debug.DrawLine(myPOS, myPOS + R3 * 4.5f, Color.red);
                            Debug.DrawLine(myPOS, myPOS + L3 * 4.5f, Color.green);

                            Debug.DrawLine(myPOS, myPOS + R4 * 2.3f, Color.red);
                            Debug.DrawLine(myPOS, myPOS + L4 * 2.3f, Color.green);
                        }

                        // Hits on the plus-offset rays are counted in numL, and hits on the
                        // minus-offset rays in numR.
                        if (Physics.Raycast(myPOS, R1, 7.4f)) numL++;
                        if (Physics.Raycast(myPOS, R2, 6f)) numL++;
                        if (Physics.Raycast(myPOS, R3, 4.5f)) numL++;
                        if (Physics.Raycast(myPOS, R4, 2.3f)) numL++;

                        if (Physics.Raycast(myPOS, L1, 7.4f)) numR++;
                        if (Physics.Raycast(myPOS, L2, 6f)) numR++;
                        if (Physics.Raycast(myPOS, L3, 4.5f)) numR++;
                        if (Physics.Raycast(myPOS, L4, 2.3f)) numR++;

                        // The side with more hits arms a 2 s alarm. numL > numR sets the R alarm,
                        // which turns toward −1.
                        if (numL > numR)
                        {
                            AlarmSygnal_R_2sec = 2f;
                            AlarmSygnal_L_2sec = 0f;
                        }
                        else
                        {
                            if (numL < numR)
                            {
                                AlarmSygnal_L_2sec = 2f;
                                AlarmSygnal_R_2sec = 0f;
                            }
                            else
                            {
                                // On a tie with at least one hit, the side that was already active
                                // is kept; when neither alarm leads, R is chosen. Example: 2 hits
                                // each while L is at 0.5 and R at 0 re-arms L for 2 s. With no
                                // hits, the alarms just run down.
                                if (numL + numR > 0)
                                {
                                    if (AlarmSygnal_L_2sec > AlarmSygnal_R_2sec)
                                    {
                                        AlarmSygnal_L_2sec = 2f;
                                        AlarmSygnal_R_2sec = 0f;
                                    }
                                    else
                                    {
                                        AlarmSygnal_L_2sec = 0f;
                                        AlarmSygnal_R_2sec = 2f;
                                    }
                                }
                            }
                        }
                    }

                    // Obstacle alarms take priority over heading turns. The L alarm pushes the
                    // rotation change toward +1, and the R alarm toward −1.
                    if (AlarmSygnal_L_2sec > 0f)
                    {
                        AlarmSygnal_L_2sec -= Time.deltaTime;
                        H_math.Fade(ref Ship_RotationChange, 1f, 0.7f);
                    }
                    else if (AlarmSygnal_R_2sec > 0f)
                    {
                        AlarmSygnal_R_2sec -= Time.deltaTime;
                        H_math.Fade(ref Ship_RotationChange, -1f, 0.7f);
                    }
                    else if (dify < -0.2f)
                    {
                        H_math.Fade(ref Ship_RotationChange, -1f, 0.7f);
                    }
                    else if (dify > 0.2f)
                    {
                        H_math.Fade(ref Ship_RotationChange, 1f, 0.7F);
                    }
                    else
                    {
                        H_math.Fade(ref Ship_RotationChange, 0f, 2f);
                    }
                }
                else
                {
                    // Tower AI. Its left reload grows only here, since the general reload growth
                    // further down skips towers.
                    AUTO_reload_left += Time.deltaTime;
                    float dst = 0f;
                    if (ParamsLink.Amunition_case != null)
                    {
                        // Range is (ammo distance + base range) × DistanceEtalon, then squared for
                        // the search. Example: (3 + 2) × 4 = 20, giving 400.
                        dst = (ParamsLink.Amunition_case._distance + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon;
                    }
                    else
                    {
                        dst = ParamsLink.Base_Range * AdvCnfg.DistanceEtalon;
                    }
                    dst *= dst;
                    FindNearesShip(false, dst, false, false);
                    if (NearestEnemyShip != null)
                    {
                        // The left telegraph's yaw is converted to radians, eased toward the
                        // bearing to the target plus PI at rate 0.4, then converted back to
                        // degrees.
                        float TelegraphAngle = Telegraph_LEFT.transform.rotation.eulerAngles.y / 180f * H_math.PI;
                        float NeededAngle = H_math.GetAngle2D(transform.position.x, transform.position.z, NearestEnemyShip.transform.position.x,
                           NearestEnemyShip.transform.position.z) + H_math.PI;
                        H_math.AngularInterpol_RAD(ref TelegraphAngle, NeededAngle, 0.4f);
                        Telegraph_LEFT.transform.rotation = Quaternion.Euler(0f, TelegraphAngle / H_math.PI * 180f, 0f);
                    }
                    else
                    {
                        // With no target in range, the aiming time eases to 0.
                        H_math.Fade(ref PrecissionTime_LEFT, 0f, 0.7f);
                    }


                    // Firing needs the tower's base reload to have passed and at least two shoot
                    // points.
                    if (AUTO_reload_left > ParamsLink.Base_Reload && MyShootPoints.childCount > 1)
                    {
                        // The telegraph is shown only when the tower targets the player's ship and
                        // the player's nearest enemy is within 180. It is hidden once the tower
                        // targets anything else.
                        if (Telegraph_LEFT.GetVisiblity == false && NearestEnemyShip == T_Core.MyShip && T_Core.MyShip.NearestEnemyShip_dst < 180f)
                        {
                            Telegraph_LEFT.SetVisible(true);
                            Telegraph_LEFT.SetParams_Cone((ParamsLink.Amunition_case._distance + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                        }
                        else if (Telegraph_LEFT.GetVisiblity && NearestEnemyShip != T_Core.MyShip)
                        {
                            Telegraph_LEFT.SetVisible(false);
                        }

                        if (NearestEnemyShip != null)
                        {
                            // Aiming builds up to 2 s. The cone narrows by 40% of base width per
                            // second. Example: a width of 10 is 6 after 1 s and 2 at the full 2 s.
                            PrecissionTime_LEFT += Time.deltaTime;
                            if (PrecissionTime_LEFT > 2f) PrecissionTime_LEFT = 2f;

                            if (Telegraph_LEFT != null && !Telegraph_LEFT.Circle) Telegraph_LEFT.SetParams_Cone((ParamsLink.Amunition_case._distance +
                                                                           ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon,
                                                                           ParamsLink.Base_Width - PrecissionTime_LEFT *
                                                                           ParamsLink.Base_Width * 0.4f);
                            // At full aim CTRL_Shoot is tried. A non-zero result means a shot went
                            // out.
                            if (PrecissionTime_LEFT >= 2f)
                            {
                                int is_shoot = CTRL_Shoot(ParamsLink.Amunition_case, true, false, 1f, false, -1f, -1);
                                if (is_shoot != 0)
                                {
                                    Telegraph_LEFT.SetVisible(false);
                                    // After a shot the reload starts at −5 when the hull debuff is
                                    // on, which adds 5 s of waiting; otherwise it starts at 0.
                                    if (debuf_C_reload)
                                    {
                                        AUTO_reload_left = -5f;
                                    }
                                    else
                                    {
                                        AUTO_reload_left = 0f;
                                    }
                                    PrecissionTime_LEFT = 0f;
                                }
                            }
                        }
                        else
                        {
                            // Without a target during reload-ready time, aiming eases to 0.25.
                            H_math.Fade(ref PrecissionTime_LEFT, 0.25f, 0.7f);
                        }
                    }
                    // The telegraph stays hidden while reloading.
                    if (AUTO_reload_left < ParamsLink.Base_Reload && MyShootPoints.childCount > 1)
                    {
                        Telegraph_LEFT.SetVisible(false);
                    }
                }
            }
        }



        // UnfireAuto is the burn timer. When it runs out, FireOnShip is cleared.
        if (UnfireAuto > 0f)
        {
            UnfireAuto -= Time.deltaTime;
            if (is_Me)
            {
                // The player's fire notification is refreshed only when the rounded seconds
                // change. Example: from 7.7 it shows "8" once, then "7" after the value drops
                // below 7.5.
                if (Mathf.RoundToInt(UnfireAuto) != UnfireInt)
                {
                    UnfireInt = Mathf.RoundToInt(UnfireAuto);

                    H_Notify.AddNotify(H_Notify.singletone.Fire,
                                       UnfireAuto,
                                       true,
                                       Mathf.RoundToInt((float)UnfireInt).ToString() + H_Localization.GetTextLang("sec"),
                                       false,
                                       true,
                                       false);
                }
            }

            if (UnfireAuto <= 0f) FireOnShip = false;
        }

        // The burning start is edge-triggered through IsFireOnShip: emission, sound and the
        // duration are set only on the first frame.
        if (FireOnShip && MyFirePFX != null)
        {
            if (IsFireOnShip == false)
            {
                IsFireOnShip = true;

                MyFirePFX.enableEmission = true;
                MyFireSound.Play();
                MyFireSound.volume = 0.97f;

                // If no burn time is pending, the weather fire time is used. Fire from the
                // flamethrower arrives with its own remaining time.
                if (UnfireAuto <= 0f)
                {
                    UnfireAuto = WeatherController.WEA_FireTime;
                }
            }
            // Burning damage lands only on the FireFreq tick frame. While the global map is open,
            // the timer is set to 0.01 instead, so the fire ends on the next frame.
            if (FireFreq == 0f)
            {
                if (!NewGlobalMap.MapShowed)
                    DamageShip(2, 2, 2, 0, true, false);
                else
                    UnfireAuto = 0.01f;
            }
        }
        else
        {
            // On the first frame without fire, the emission stops. The sound is faded only from
            // the following frames, through the else branch.
            if (IsFireOnShip)
            {
                IsFireOnShip = false;

                if (MyFirePFX != null)
                {
                    MyFirePFX.enableEmission = false;
                }
            }
            else
            {
                if (MyFireSound != null && MyFireSound.isPlaying)
                {
                    // The volume fades toward 0 and is paused once it reaches exactly 0, so sound
                    // stays available to restart later.
                    float WWW = MyFireSound.volume;
                    H_math.Fade(ref WWW, 0f, 0.15f);
                    MyFireSound.volume = WWW;

                    if (WWW == 0f)
                        MyFireSound.Pause();
                }
            }
        }


        // Sail HP is floored at 0 every frame.
        if (parus_HP.Get() < 0) parus_HP.Set(0);

        // While being boarded, the ship is pulled toward the boarding ship with a force of half
        // the offset vector, and its target speed is zeroed. Example: an offset 4 long gives a
        // force of 2.
        if (UnderAbordage != null && H_Core.Pause == false)
        {
            Vector3 XXZZ = UnderAbordage.transform.position - this.transform.position;

            if (this.gameObject.GetComponent<Rigidbody>() != null)
            {
                this.gameObject.GetComponent<Rigidbody>().AddForce(XXZZ * 0.5f, ForceMode.Force);
            }

            Ship_TargetSpeed = 0f;
        }

        // The ship-at-sea branch. Towers, and any ship while the global map is open, take the else
        // branch at the end instead.
        if (IsTower == false && NewGlobalMap.MapShowed == false)
        {
            //timer updates
            if (H_Core.Main_Gameplay)
            {
                // Broadside reloads grow by 1 per second only during main gameplay. Artefacts and
                // the tutorial add more on top.
                AUTO_reload_left += Time.deltaTime;
                AUTO_reload_right += Time.deltaTime;
            }



            if (H_Core.Main_Gameplay && DEFEATED == false && Explore.ExploreMode == false)
            {
                // Reload needed = __ReloadSpeed / (0.1 + 0.9 × Efective_Case). Example: a base of
                // 6 needs 6 s at full hull efficiency, about 10.9 s at 0.5 and 60 s at 0.
                // Telegraphs stay hidden until then.
                if (AUTO_reload_left < ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f))
                {
                    Telegraph_LEFT.SetVisible(false);
                }
                if (AUTO_reload_right < ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f))
                {
                    Telegraph_RIGHT.SetVisible(false);
                }
            }


            // Firing and aiming are skipped for defeated ships and for ships being boarded.
            if (DEFEATED == false && UnderAbordage == null)
            {
                if (is_Me)
                {
                    // The tutorial speeds reload: the new tutorial adds 3× (4× total), the old one
                    // 0.5× (1.5× total). Lock-on is also handled only in the tutorial.
                    if (TUT.TUT_enabled)
                    {
                        if (TUT.newTUT)
                        {
                            AUTO_reload_left += Time.deltaTime * 3f;
                            AUTO_reload_right += Time.deltaTime * 3f;
                        }
                        else
                        {
                            AUTO_reload_left += Time.deltaTime * 0.5f;
                            AUTO_reload_right += Time.deltaTime * 0.5f;
                        }
                        if (lockOnTarget) LockOnTarget();
                    }

                    // Left broadside is ready. Its telegraph shows only with ammo selected and an
                    // enemy in range.
                    if (AUTO_reload_left > ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f))
                    {
                        Telegraph_LEFT.SetVisible(NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null);
                        // Aiming progresses only while SyncTime is negative.
                        if (SyncTime < 0f)
                        {
                            // The zone of the first telegraph target is remembered, so precision
                            // can still fade by zone after the target leaves.
                            if (Telegraph_LEFT.MyTargets[0] != null)
                            {
                                myLastTargetZoneLeft = Telegraph_LEFT.MyTargZone[0];

                                // Aim time grows by GetPrecissionDelta plus a zone rate. Zone 0
                                // gives 2×, zone 2 gives 0.7× and other zones 1×. A positive totem
                                // buff at index 2 multiplies the rate by 1.2. Example: zone 0 with
                                // the buff adds 2.4 per second.
                                PrecissionTime_LEFT += GetPrecissionDelta(myLastTargetZoneLeft);

                                if ((int)SavesManager.Profile.totemBuffs[2] > 0)
                                {
                                    if (Telegraph_LEFT.MyTargZone[0] == 0) PrecissionTime_LEFT += Time.deltaTime * 2f * 1.2f;
                                    else if (Telegraph_LEFT.MyTargZone[0] == 2) PrecissionTime_LEFT += Time.deltaTime * 0.7f * 1.2f;
                                    else PrecissionTime_LEFT += Time.deltaTime * 1.2f;
                                }
                                else
                                {
                                    if (Telegraph_LEFT.MyTargZone[0] == 0) PrecissionTime_LEFT += Time.deltaTime * 2f;
                                    else if (Telegraph_LEFT.MyTargZone[0] == 2) PrecissionTime_LEFT += Time.deltaTime * 0.7f;
                                    else PrecissionTime_LEFT += Time.deltaTime;
                                }

                                // Aim time is clamped at PrecissionShootTime, so it waits there
                                // until a shot succeeds.
                                if (PrecissionTime_LEFT > NewControlling.PrecissionShootTime) PrecissionTime_LEFT = NewControlling.PrecissionShootTime;

                                if (PrecissionTime_LEFT >= NewControlling.PrecissionShootTime)
                                {
                                    // Inside this branch is_Me is true, so an automatic shot
                                    // depends only on the tutorial being off and the autoshoot
                                    // setting.
                                    if (is_Me == false || ((TUT.TUT_enabled == false && SavesManager.Instance.Settings.autoshoot)))
                                    {
                                        int is_shoot = 0;
                                        // Shooting is tried only with a valid selected ammo index
                                        // and a positive profile count. Otherwise is_shoot stays 0
                                        // and aim time stays at full.
                                        if (SavesManager.Profile.selectedAmunition_index >= 0 && (int)SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0)
                                            is_shoot = CTRL_Shoot(NewControlling.SelectedAmunition, true, false, 1f, true, -1f);

                                        if (is_shoot != 0)
                                        {
                                            // A cinematic camera has a
                                            // cinematicCameraDuration-in-100 chance: an integer
                                            // from 0 to 99 is drawn. It also needs the cooldown
                                            // spent and none of the checked input flags set. Left
                                            // shots use camera angles 0 to 3.
                                            if (Random.Range(0, 100) < SavesManager.Instance.Settings.cinematicCameraDuration &&
                                                    NewControlling.cinematic_culldown <= 0 && H_input.Down[0] == false && H_input.Downed[0] == false && H_input.Downed[1] == false)
                                            {
                                                if (Telegraph_LEFT.MyTargets[0].CameraOffsetGO != null)
                                                {
                                                    Auto_camera.SetRakurs(LeftRightDamageCamera[Random.Range(0, 4)], 3f, Telegraph_LEFT.MyTargets[0].CameraOffsetGO.transform);
                                                }
                                                else
                                                {
                                                    Auto_camera.SetRakurs(LeftRightDamageCamera[Random.Range(0, 4)], 3f);
                                                }
                                                NewControlling.cinematic_culldown = 0f;
                                            }
                                            // A successful shot resets aim time, and reload
                                            // restarts at −5 under the hull debuff or at 0
                                            // otherwise. The telegraph is hidden until the next
                                            // reload finishes.
                                            PrecissionTime_LEFT = 0f;
                                            if (debuf_C_reload)
                                            {
                                                AUTO_reload_left = -5f;
                                            }
                                            else
                                            {
                                                AUTO_reload_left = 0f;
                                            }
                                            Telegraph_LEFT.SetVisible(false);
                                        }
                                    }
                                }
                            }
                            else FadePrecissionTime(ref PrecissionTime_LEFT, myLastTargetZoneLeft);

                        }
                    }

                    // The right broadside mirrors the left: it reads the right telegraph and
                    // timers, fires with the side flags swapped, and uses cinematic angles 4 to 7.
                    if (AUTO_reload_right > ConfigPanel.__ReloadSpeed / (0.1f + ConfigPanel.Efective_Case * 0.9f))
                    {
                        Telegraph_RIGHT.SetVisible(NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null);
                        if (SyncTime < 0f)
                        {
                            if (Telegraph_RIGHT.MyTargets[0] != null)
                            {
                                myLastTargetZoneRight = Telegraph_RIGHT.MyTargZone[0];

                                PrecissionTime_RIGHT += GetPrecissionDelta(myLastTargetZoneRight);

                                if ((int)SavesManager.Profile.totemBuffs[2] > 0)
                                {
                                    if (Telegraph_RIGHT.MyTargZone[0] == 0) PrecissionTime_RIGHT += Time.deltaTime * 2f * 1.2f;
                                    else if (Telegraph_RIGHT.MyTargZone[0] == 2) PrecissionTime_RIGHT += Time.deltaTime * 0.7f * 1.2f;
                                    else PrecissionTime_RIGHT += Time.deltaTime * 1.2f;
                                }
                                else
                                {
                                    if (Telegraph_RIGHT.MyTargZone[0] == 0) PrecissionTime_RIGHT += Time.deltaTime * 2f;
                                    else if (Telegraph_RIGHT.MyTargZone[0] == 2) PrecissionTime_RIGHT += Time.deltaTime * 0.7f;
                                    else PrecissionTime_RIGHT += Time.deltaTime;
                                }

                                if (PrecissionTime_RIGHT > NewControlling.PrecissionShootTime) PrecissionTime_RIGHT = NewControlling.PrecissionShootTime;

                                if (PrecissionTime_RIGHT >= NewControlling.PrecissionShootTime)
                                {
                                    if (is_Me == false || ((TUT.TUT_enabled == false && SavesManager.Instance.Settings.autoshoot)))
                                    {
                                        int is_shoot = 0;
                                        if (SavesManager.Profile.selectedAmunition_index >= 0 && (int)SavesManager.Profile.itemCount[SavesManager.Profile.selectedAmunition_index] > 0)
                                            is_shoot = CTRL_Shoot(NewControlling.SelectedAmunition, false, true, 1f, true, -1f);

                                        if (is_shoot != 0)
                                        {
                                            if (Random.Range(0, 100) < SavesManager.Instance.Settings.cinematicCameraDuration &&
                                                    NewControlling.cinematic_culldown <= 0 && H_input.Down[0] == false && H_input.Downed[0] == false && H_input.Downed[1] == false)
                                            {
                                                if (Telegraph_RIGHT.MyTargets[0].CameraOffsetGO != null)
                                                {
                                                    Auto_camera.SetRakurs(LeftRightDamageCamera[Random.Range(4, 8)], 3f, Telegraph_RIGHT.MyTargets[0].CameraOffsetGO.transform);
                                                }
                                                else
                                                {
                                                    Auto_camera.SetRakurs(LeftRightDamageCamera[Random.Range(4, 8)], 3f);
                                                }
                                                NewControlling.cinematic_culldown = 0f;
                                            }
                                            PrecissionTime_RIGHT = 0f;
                                            if (debuf_C_reload)
                                            {
                                                AUTO_reload_right = -5f;
                                            }
                                            else
                                            {
                                                AUTO_reload_right = 0f;
                                            }
                                            Telegraph_RIGHT.SetVisible(false);
                                        }
                                    }
                                    
                                }
                            }
                            else FadePrecissionTime(ref PrecissionTime_RIGHT, myLastTargetZoneRight);
                        }
                    }
                }

                else
                {
                    // Firing for AI and other non-player ships is suppressed while the tutorial
                    // locks enemy fire.
                    if (TUT.Lock_enemy_shoot == false)
                    {
                        // −1 means no ammo chosen yet. A roll from 0 to 99 picks case ammo below
                        // 40, sail ammo from 40 to 79 and crew ammo from 80 to 99, a 40/40/20
                        // split.
                        if (AI_Amunition == -1)
                        {
                            int rnd = Random.Range(0, 100);
                            AI_Amunition = 2;
                            if (rnd < 80) AI_Amunition = 1;
                            if (rnd < 40) AI_Amunition = 0;
                            AI_AmunitionDst = 0;
                            AI_AmunitionDmg = null;

                            // If the chosen ammo is missing from ParamsLink, the damage stays null
                            // and its distance 0, so the cones use base range only.
                            if (ParamsLink != null)
                            {
                                if (AI_Amunition == 0 && ParamsLink.Amunition_case != null)
                                {
                                    AI_AmunitionDmg = ParamsLink.Amunition_case;
                                    AI_AmunitionDst = ParamsLink.Amunition_case._distance;
                                }
                                else if (AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
                                {
                                    AI_AmunitionDmg = ParamsLink.Amunition_paru;
                                    AI_AmunitionDst = ParamsLink.Amunition_paru._distance;
                                }
                                else if (AI_Amunition == 2 && ParamsLink.Amunition_team != null)
                                {
                                    AI_AmunitionDmg = ParamsLink.Amunition_team;
                                    AI_AmunitionDst = ParamsLink.Amunition_team._distance;
                                }

                                // Both cones are sized as (ammo distance + base range) ×
                                // DistanceEtalon at base width.
                                Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                                Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                            }
                        }
                        // Left side is ready once its reload passes the ship's base reload.
                        if (ParamsLink != null && AUTO_reload_left > ParamsLink.Base_Reload)
                        {
                            // The telegraph appears only when this ship is the player's nearest
                            // enemy within 180, and is hidden once it no longer is.
                            if (Telegraph_LEFT.GetVisiblity == false && this == T_Core.MyShip.NearestEnemyShip && T_Core.MyShip.NearestEnemyShip_dst < 180f)
                            {
                                Telegraph_LEFT.SetVisible(true);
                            }
                            else if (Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                            {
                                Telegraph_LEFT.SetVisible(false);
                            }

                            // With something in the left telegraph, aim time grows at 1 per second
                            // and a shot is tried after 1.5 s.
                            if (Telegraph_LEFT.MyTargets[0] != null)
                            {
                                PrecissionTime_LEFT += Time.deltaTime;
                                if (PrecissionTime_LEFT > 1.5f)
                                {
                                    int is_shoot = CTRL_Shoot(AI_AmunitionDmg, true, false, 1f, true, -1f, -1);

                                    if (is_shoot != 0)
                                    {
                                        Telegraph_LEFT.SetVisible(false);

                                        // After each shot a new ammo type is rolled with the same
                                        // 40/40/20 split, and both cones are resized to its range.
                                        int rnd = Random.Range(0, 100);
                                        AI_Amunition = 2;
                                        if (rnd < 80) AI_Amunition = 1;
                                        if (rnd < 40) AI_Amunition = 0;
                                        AI_AmunitionDst = 0;
                                        AI_AmunitionDmg = null;

                                        if (AI_Amunition == 0 && ParamsLink.Amunition_case != null)
                                        {
                                            AI_AmunitionDmg = ParamsLink.Amunition_case;
                                            AI_AmunitionDst = ParamsLink.Amunition_case._distance;
                                        }
                                        else if (AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
                                        {
                                            AI_AmunitionDmg = ParamsLink.Amunition_paru;
                                            AI_AmunitionDst = ParamsLink.Amunition_paru._distance;
                                        }
                                        else if (AI_Amunition == 2 && ParamsLink.Amunition_team != null)
                                        {
                                            AI_AmunitionDmg = ParamsLink.Amunition_team;
                                            AI_AmunitionDst = ParamsLink.Amunition_team._distance;
                                        }

                                        PrecissionTime_LEFT = 0f;
                                        // The left reload restarts at 0 after an AI shot.
                                        AUTO_reload_left = 0f;

                                        Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                                        Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                                    }
                                }
                            }
                            else
                            {
                                // Losing the target resets aim time at once, without any fade.
                                PrecissionTime_LEFT = 0f;
                            }
                        }

                        // The right side mirrors the left. Its reload restarts at −5 under the
                        // hull debuff, otherwise at 0.
                        if (ParamsLink != null && AUTO_reload_right > ParamsLink.Base_Reload)
                        {
                            if (Telegraph_RIGHT.GetVisiblity == false && this == T_Core.MyShip.NearestEnemyShip && T_Core.MyShip.NearestEnemyShip_dst < 180f)
                            {
                                Telegraph_RIGHT.SetVisible(true);
                            }
                            else if (Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                            {
                                Telegraph_RIGHT.SetVisible(false);
                            }

                            if (Telegraph_RIGHT.MyTargets[0] != null)
                            {
                                PrecissionTime_RIGHT += Time.deltaTime;
                                if (PrecissionTime_RIGHT > 1.5f)
                                {
                                    int is_shoot = CTRL_Shoot(AI_AmunitionDmg, false, true, 1f, true, -1f, -1);

                                    if (is_shoot != 0)
                                    {
                                        Telegraph_RIGHT.SetVisible(false);

                                        int rnd = Random.Range(0, 100);
                                        AI_Amunition = 2;
                                        if (rnd < 80) AI_Amunition = 1;
                                        if (rnd < 40) AI_Amunition = 0;
                                        AI_AmunitionDst = 0;
                                        AI_AmunitionDmg = null;

                                        if (AI_Amunition == 0 && ParamsLink.Amunition_case != null)
                                        {
                                            AI_AmunitionDmg = ParamsLink.Amunition_case;
                                            AI_AmunitionDst = ParamsLink.Amunition_case._distance;
                                        }
                                        else if (AI_Amunition == 1 && ParamsLink.Amunition_paru != null)
                                        {
                                            AI_AmunitionDmg = ParamsLink.Amunition_paru;
                                            AI_AmunitionDst = ParamsLink.Amunition_paru._distance;
                                        }
                                        else if (AI_Amunition == 2 && ParamsLink.Amunition_team != null)
                                        {
                                            AI_AmunitionDmg = ParamsLink.Amunition_team;
                                            AI_AmunitionDst = ParamsLink.Amunition_team._distance;
                                        }

                                        PrecissionTime_RIGHT = 0f;

                                        if (debuf_C_reload)
                                        {
                                            AUTO_reload_right = -5f;
                                        }
                                        else
                                        {
                                            AUTO_reload_right = 0f;
                                        }

                                        Telegraph_LEFT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                                        Telegraph_RIGHT.SetParams_Cone((AI_AmunitionDst + ParamsLink.Base_Range) * AdvCnfg.DistanceEtalon, ParamsLink.Base_Width);
                                    }
                                }
                            }
                            else
                            {
                                // Losing the right target resets aim time at once.
                                PrecissionTime_RIGHT = 0f;
                            }
                        }
                    }
                }


                //set target && precission
                if (is_Me)
                {
                    // Aiming UI for the local player, shown only with ammo selected and an enemy
                    // in range.
                    if (NewControlling.SelectedAmunition != null && NewControlling.EnemyInAGR != null)
                    {
                        // The fill fraction is aim time over PrecissionShootTime. Example: 1 of 2
                        // fills half.
                        float PRE_TIME1 = 1f / NewControlling.PrecissionShootTime * PrecissionTime_LEFT;
                        if (Telegraph_LEFT.MyTargets[0] != null && Telegraph_LEFT.MyTargets[0].PrecisionImage != null)
                        {
                            // In the new tutorial, before its shooting step is done, the fill is
                            // doubled so it looks ready sooner.
                            if (TUT.TUT_enabled && TUT.newTUT && SavesManager.Instance.Settings.tutorial.TUT_shooting == false) PRE_TIME1 *= 2f;
                            // The current target's marker is set to aimed while the telegraph
                            // shows and reload is positive. A previous target with a different
                            // UniqueID is un-aimed first.
                            if (Telegraph_LEFT.GetVisiblity && AUTO_reload_left > 0f)
                            {
                                Telegraph_LEFT.MyTargets[0].ChangeMyAimState(true);
                            }
                            if (lastLeftTarget && lastLeftTarget.UniqueID != Telegraph_LEFT.MyTargets[0].UniqueID)
                            {
                                lastLeftTarget.ChangeMyAimState(false);
                            }
                            lastLeftTarget = Telegraph_LEFT.MyTargets[0];
                            lastLeftTarget.PrecisionImage.fillAmount = PRE_TIME1;

                            // Displayed hit chance = ShootPrecission_z × (0.3 + 0.7 × aim
                            // fraction). Example: 60 at half aim gives 39; zone 0 adds 20 for 59;
                            // spotted weak areas add 15 for 74.
                            float precissPercent = ShootPrecission_z * (0.3f + 0.7f / NewControlling.PrecissionShootTime * T_Core.MyShip.PrecissionTime_LEFT);

                            if (Telegraph_LEFT.MyTargZone[0] == 0)
                            {
                                precissPercent += 20f;
                            }
                            else if (Telegraph_LEFT.MyTargZone[0] == 2)
                            {
                                // Zone 2 costs 20 points unless Journal.hawk has reached 100.
                                if (Journal.hawk < 100) precissPercent -= 20f;
                            }
                            if (Telegraph_LEFT.MyTargets[0].Spoted_weak_areas) precissPercent += 15f;

                            if (Telegraph_LEFT.GetVisiblity && AUTO_reload_left > 0f)
                            {
                                // The rounded percentage goes into the TextMesh at child 4,
                                // sub-child 1 of the target's marker.
                                Telegraph_LEFT.MyTargets[0].MyMarker.transform.GetChild(4).GetChild(1).GetComponent<TextMesh>().text =
                                             Mathf.RoundToInt(precissPercent).ToString();
                            }
                        }
                        else
                        {
                            // With no current target, the last target's precision display is
                            // updated through SetPrecisionOnLastTarget.
                            if (lastLeftTarget) SetPrecisionOnLastTarget(ref lastLeftTarget, PRE_TIME1);
                        }





                        // The right side repeats the same fill, aim-state and percentage logic
                        // using the right telegraph and timers.
                        PRE_TIME1 = 1f / NewControlling.PrecissionShootTime * PrecissionTime_RIGHT;
                        if (Telegraph_RIGHT.MyTargets[0] != null && Telegraph_RIGHT.MyTargets[0].MyMarker != null)
                        {
                            if (Telegraph_RIGHT.GetVisiblity && AUTO_reload_right > 0f)
                            {
                                Telegraph_RIGHT.MyTargets[0].ChangeMyAimState(true);
                            }
                            if (lastRightTarget && lastRightTarget.UniqueID != Telegraph_RIGHT.MyTargets[0].UniqueID)
                            {
                                lastRightTarget.ChangeMyAimState(false);
                            }
                            lastRightTarget = Telegraph_RIGHT.MyTargets[0];
                            lastRightTarget.PrecisionImage.fillAmount = PRE_TIME1;

                            //Precission%
                            float precissPercent = ShootPrecission_z * (0.3f + 0.7f / NewControlling.PrecissionShootTime * T_Core.MyShip.PrecissionTime_RIGHT);

                            if (Telegraph_RIGHT.MyTargZone[0] == 0)
                            {
                                precissPercent += 20f;
                            }
                            else if (Telegraph_RIGHT.MyTargZone[0] == 2)
                            {
                                if (Journal.hawk < 100) precissPercent -= 20f;
                            }

                            if (Telegraph_RIGHT.MyTargets[0].Spoted_weak_areas) precissPercent += 15f;
                            if (Telegraph_RIGHT.GetVisiblity && AUTO_reload_right > 0f)
                            {
                                Telegraph_RIGHT.MyTargets[0].MyMarker.transform.GetChild(4).GetChild(1).GetComponent<TextMesh>().text =
                                                    Mathf.RoundToInt(precissPercent).ToString();
                            }

                        }
                        else
                        {
                            if (lastRightTarget) SetPrecisionOnLastTarget(ref lastRightTarget, PRE_TIME1);
                        }
                    }
                    // The camera panel is refreshed every frame for the player.
                    NewControlling.singletone.RefreshCamPanel();
                }
            }
            else
            {
                // Defeated or boarded ships hide both telegraphs.
                Telegraph_LEFT.SetVisible(false);
                Telegraph_RIGHT.SetVisible(false);
            }

            //waves
            H_math.Fade(ref RotationAngular, Ship_RotationChange * 4.9f * Ship_CurrentSpeed, 1.5f);
            // The wave phase advances at each ship's own rate and wraps at 2π, so the sine terms
            // below stay in range.
            Waves += WavesSpeedIndivid * Time.deltaTime;
            if (Waves > H_math.PI2) Waves -= H_math.PI2;

            CheckForDestroing_And_SWIM();

            //sailing forward, backward
            if (is_Me)
            {
                if (Ship_CurrentSpeed != Ship_TargetSpeed)
                {
                    // Speed eases toward the target at (0.02·sin(4.5·Waves) + 0.006·__ParusOpening
                    // + 0.01) × (0.05 + 0.95·Efective_Parus). Example: sin 0 and opening 5 give
                    // 0.04 at full sail efficiency and 0.002 at none.
                    H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, (H_math.RADsin(Waves * 4.5f) * 0.02f +
                                                                        ConfigPanel.__ParusOpening * 0.006f +
                                                                        0.01f) * (0.05f + ConfigPanel.Efective_Parus * 0.95f));
                    JunkParusRefresh();
                }
            }
            else
            {
                // Other ships use their base sail opening in the same formula, without the
                // efficiency factor. A base of 0 uses a fixed 0.042 in its place.
                if (ParamsLink.Base_Parus_Open != 0)
                {
                    if (Ship_CurrentSpeed != Ship_TargetSpeed)
                    {
                        H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, H_math.RADsin(Waves * 4.5f) * 0.02f +
                                                                            ParamsLink.Base_Parus_Open * 0.006f +
                                                                            0.01f );
                        JunkParusRefresh();
                    }
                }
                else if (Ship_CurrentSpeed != Ship_TargetSpeed)
                {
                    H_math.Fade(ref Ship_CurrentSpeed, Ship_TargetSpeed, H_math.RADsin(Waves * 4.5f) * 0.02f +
                                                                        0.042f +
                                                                        0.01f);
                    JunkParusRefresh();
                }
            }
            UpdateSailsView();

            //ALL CANONBALLS AUTO SHOOTING REQUESTS HERE
            //left
            if (ZalpLeft > 0 && TargetLeft != null)
            {
                ReloadBetweenSame_Left -= Time.deltaTime;
                if (ReloadBetweenSame_Left < 0f)
                {
                    // The counter is decremented before use, and canonBallsLeft[ZalpLeft] is the
                    // ball fired. A volley of N shots uses pool indices N−1 down to 0, so the pool
                    // must hold at least N.
                    ZalpLeft--;
                    if (is_Me)
                    {
                        // The player spends one profile ammo item per ball. A negative product
                        // index means nothing is charged.
                        int tov_index = (int)SavesManager.Profile.itemProduct[NewControlling.SelectedAmunition_indexDEC];//tov index in profile
                        Tovar tov = null;
                        if (tov_index >= 0)
                        {
                            tov = ConfigPanel.Singleton.TowarListLoad.Tovars[tov_index];
                        }
                        if (tov != null && SavesManager.Profile.DecTowarUNIVERSAL(tov_index, 1))
                        {
                            // Running out cancels the rest of the volley, notifies with the ammo
                            // icon, clears the selection in both NewControlling and the profile,
                            // and hides both telegraphs. The current ball still fires.
                            if ((int)SavesManager.Profile.itemCount[NewControlling.SelectedAmunition_indexDEC] <= 0)
                            {
                                ZalpLeft = 0;
                                Sprite TOVSPr = ConfigPanel.GetIconTovar(tov);
                                H_Notify.AddNotify(TOVSPr, 7f, true, "notf_empty", false, true, false);

                                NewControlling.SelectedAmunition = null;
                                SavesManager.Profile.selectedAmunition_index = -1;
                                Telegraph_RIGHT.SetVisible(false);
                                Telegraph_LEFT.SetVisible(false);
                            }
                            NewControlling.singletone.UpdatemainPanel();
                        }
                    }
                    ReloadBetweenSame_Left = Random.Range(0.04f, 0.16f);
                    // The left side picks from the first MyShootPointCount children. The right
                    // side adds MyShootPointCount to use the second half.
                    Vector3 XXZZ = MyShootPoints.GetChild(Random.Range(0, MyShootPointCount)).transform.position;

                    bool altcolChed = false;
                    // In first-person view the volley's opening shots come from the visible
                    // cannons, whose recoil is set to −0.54. A 2-cannon ship uses ShootPoint 1 for
                    // the first ball; a 6-cannon ship uses 3, 4 and 5 for the first three.
                    if (is_Me && Auto_camera.FirstPerson)
                    {
                        if (Canons.Length == 2)
                        {
                            if ((ZalpLeftMAX - 1) == ZalpLeft)
                            {
                                XXZZ = ShootPoint[1].transform.position;
                                Otbros[1] = -0.54f;
                                altcolChed = true;
                            }
                        }
                        else if (Canons.Length == 6)
                        {
                            if ((ZalpLeftMAX - 1) == ZalpLeft)
                            {
                                XXZZ = ShootPoint[3].transform.position;
                                Otbros[3] = -0.54f;
                                altcolChed = true;
                            }
                            if ((ZalpLeftMAX - 2) == ZalpLeft)
                            {
                                XXZZ = ShootPoint[4].transform.position;
                                Otbros[4] = -0.54f;
                                altcolChed = true;
                            }
                            if ((ZalpLeftMAX - 3) == ZalpLeft)
                            {
                                XXZZ = ShootPoint[5].transform.position;
                                Otbros[5] = -0.54f;
                                altcolChed = true;
                            }
                        }
                    }

                    // Sound is thinned out. The player hears odd remaining counts and every cannon
                    // shot; other ships sound every third ball. Example: a player volley of 6
                    // leaves counts 5 to 0 and sounds at 5, 3 and 1.
                    if (is_Me && ((ZalpLeft % 2 == 1) || altcolChed) || !is_Me && ZalpLeft % 3 == 1)
                    {
                        H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], XXZZ, 1f, 3f, 24f);
                    }

                    // Muzzle effects also skip some balls, and are rotated 90° from the ship's
                    // heading toward the left side.
                    if (is_Me &&((ZalpLeft % 3 != 1) || altcolChed) || !is_Me && ZalpLeft % 2 == 1)
                    {
                        GameObject.Instantiate(Shoot, XXZZ, Quaternion.Euler(0f, Ship_RotationCurr360 + 90f, 0f));
                    }
                    H_light.PutLight(XXZZ, 0.5f, Random.Range(9, 14), H_light.colorCanonFire);

                    // The pooled ball is moved to the muzzle and its rotation reset before
                    // activation.
                    CanonBall C = canonBallsLeft[ZalpLeft];
                    C.transform.position = XXZZ;
                    C.transform.rotation = H_math.ZeroAngle;
                    // A ball flagged to miss is aimed three quarters of the way from muzzle to
                    // target, jittered up to 0.7 in x and z, at water height. Example: muzzle
                    // (0,1,0) and target (8,0,4) give (6,_,3) before jitter.
                    if (canonBallsLeft[ZalpLeft].ToWater)
                    {
                        Vector3 XXZZ2 = TargetLeft.transform.position;
                        XXZZ2 = (XXZZ2 * 3f + XXZZ) / 4f;
                        XXZZ2.x += Random.Range(-0.7f, 0.7f);
                        XXZZ2.y = -0.07f; //water level
                        XXZZ2.z += Random.Range(-0.7f, 0.7f);
                        C.FlyToMiss = XXZZ2;
                    }
                    C.gameObject.SetActive(true);
                    if (is_Me) H_camera.ShakeRegular(3f);
                }
            }
            //right
            if (ZalpRight > 0 && TargetRight != null)
            {
                ReloadBetweenSame_Right -= Time.deltaTime;
                if (ReloadBetweenSame_Right < 0f)
                {
                    ZalpRight--;
                    if (is_Me)
                    {
                        int tov_index = (int)SavesManager.Profile.itemProduct[NewControlling.SelectedAmunition_indexDEC];//tov index in profile
                        Tovar tov = null;
                        if (tov_index >= 0)
                        {
                            tov = ConfigPanel.Singleton.TowarListLoad.Tovars[tov_index];
                        }
                        if (tov != null && SavesManager.Profile.DecTowarUNIVERSAL(tov_index, 1))
                        {
                            if ((int)SavesManager.Profile.itemCount[NewControlling.SelectedAmunition_indexDEC] <= 0)
                            {
                                ZalpRight = 0;
                                Sprite TOVSPr = ConfigPanel.GetIconTovar(tov);
                                H_Notify.AddNotify(TOVSPr, 7f, true, "notf_empty", false, true, false);
                                NewControlling.SelectedAmunition = null;
                                SavesManager.Profile.selectedAmunition_index = -1;
                                Telegraph_RIGHT.SetVisible(false);
                                Telegraph_LEFT.SetVisible(false);
                            }
                            NewControlling.singletone.UpdatemainPanel();
                        }
                    }
                    ReloadBetweenSame_Right = Random.Range(0.04f, 0.16f);
                    Vector3 XXZZ = MyShootPoints.GetChild(Random.Range(0, MyShootPointCount) + MyShootPointCount).transform.position;

                    bool altcolChed = false;
                    if (is_Me && Auto_camera.FirstPerson)
                    {
                        if (Canons.Length == 2)
                        {
                            if ((ZalpRightMAX - 1) == ZalpRight)
                            {
                                XXZZ = ShootPoint[0].transform.position;
                                Otbros[0] = -0.54f;
                                altcolChed = true;
                            }
                        }
                        else if (Canons.Length == 6)
                        {
                            if ((ZalpRightMAX - 1) == ZalpRight)
                            {
                                XXZZ = ShootPoint[0].transform.position;
                                Otbros[0] = -0.54f;
                                altcolChed = true;
                            }
                            if ((ZalpRightMAX - 2) == ZalpRight)
                            {
                                XXZZ = ShootPoint[1].transform.position;
                                Otbros[1] = -0.54f;
                                altcolChed = true;
                            }
                            if ((ZalpRightMAX - 3) == ZalpRight)
                            {
                                XXZZ = ShootPoint[2].transform.position;
                                Otbros[2] = -0.54f;
                                altcolChed = true;
                            }
                        }
                    }

                    if (is_Me && ((ZalpRight% 2 == 1) || altcolChed) || !is_Me && ZalpRight % 3 == 1)
                    {
                        H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], XXZZ, 1f, 3f, 24f);
                    }
                    if ((is_Me && (ZalpRight % 3 != 1)) || altcolChed || !is_Me && ZalpRight % 2 == 1)
                    {
                        GameObject.Instantiate(Shoot, XXZZ, Quaternion.Euler(0f, Ship_RotationCurr360 - 90f, 0f));
                    }

                    H_light.PutLight(XXZZ, 0.5f, Random.Range(9, 14), H_light.colorCanonFire);

                    CanonBall C = canonBallsRight[ZalpRight];
                    C.transform.position = XXZZ;
                    C.transform.rotation = H_math.ZeroAngle;
                    if (canonBallsRight[ZalpRight].ToWater)
                    {
                        Vector3 XXZZ2 = TargetRight.transform.position;
                        XXZZ2 = (XXZZ2 * 3f + XXZZ) / 4f;
                        XXZZ2.x += Random.Range(-0.7F, 0.7F);
                        XXZZ2.y = -0.07f; //water level
                        XXZZ2.z += Random.Range(-0.7F, 0.7F);
                        C.FlyToMiss = XXZZ2;
                    }
                    C.gameObject.SetActive(true);
                    if (is_Me) H_camera.ShakeRegular(3f);
                }
            }
        }
        else //IsTower or global map shown
        {
            // Towers, and ships while the map is open, run only destruction checks and this
            // simplified volley.
            CheckForDestroing_TOWER();
            //AUTO SHOOTING TOWER
            if (ZalpLeft > 0 && TargetLeft != null)
            {
                ReloadBetweenSame_Left -= Time.deltaTime;
                if (ReloadBetweenSame_Left < 0f)
                {
                    ZalpLeft--;
                    ReloadBetweenSame_Left = Random.Range(0.04f, 0.12f);
                    // The shoot point is chosen from all 2 × MyShootPointCount children, and balls
                    // are spaced 0.04 to 0.12 s apart.
                    Vector3 XXZZ = MyShootPoints.GetChild(Random.Range(0, MyShootPointCount + MyShootPointCount)).transform.position;

                    // A ball fires only from a point nearer the target than the ship centre's
                    // distance adjusted by 0.6: plus for towers, minus for ships. Example: a tower
                    // 10 away allows points under 10.6. A point at 10.8 is skipped, but its count
                    // is still spent.
                    float dst2 = H_math.FindDistance3D(XXZZ, TargetLeft.transform.position);
                    float dst3 = H_math.FindDistance3D(MyTransform.position, TargetLeft.transform.position);
                    // Muzzle rotation, in degrees, comes from the bearing from the target back to
                    // the tower.
                    float RoundTower = H_math.GetAngle2D(TargetLeft.transform.position.x,
                                                         TargetLeft.transform.position.z,
                                                         MyTransform.position.x,
                                                         MyTransform.position.z) / H_math.PI * 180f;
                    if (IsTower) dst3 = dst3 + 0.6f;
                    else dst3 = dst3 - 0.6f;
                    if (dst3 > dst2)
                    {
                        if (ZalpLeft % 2 == 1)
                            H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], XXZZ, 1f, 3f, 24f);
                        GameObject.Instantiate(Shoot, XXZZ, Quaternion.Euler(0f, RoundTower, 0f));
                        // Tower shots use a stronger light than ship broadsides.
                        H_light.PutLight(XXZZ, 1.5f, Random.Range(12, 25), H_light.colorCanonFire);
                        CanonBall C = canonBallsLeft[ZalpLeft];
                        C.transform.position = XXZZ;
                        C.transform.rotation = H_math.ZeroAngle;
                        if (canonBallsLeft[ZalpLeft].ToWater)
                        {
                            Vector3 XXZZ2 = TargetLeft.transform.position;
                            XXZZ2 = (XXZZ2 * 3f + XXZZ) / 4f;
                            XXZZ2.x += Random.Range(-0.7F, 0.7F);
                            XXZZ2.y = -0.07f; //water level
                            XXZZ2.z += Random.Range(-0.7F, 0.7F);
                            C.FlyToMiss = XXZZ2;
                        }
                        C.gameObject.SetActive(true);
                    }
                }
            }
        }
        // Health bars on other ships' markers. Towers show only hull in the middle slider; ships
        // show sails, crew and hull in children 1 to 3.
        if (is_Me == false && MyMarker != null)
        {
            if (IsTower)
            {
                MyMarker.transform.GetChild(1).GetComponent<Slider>().value = 0f;
                MyMarker.transform.GetChild(2).GetComponent<Slider>().value = (float)case_HP.Get() / (float)Max_HP_case.Get();
                MyMarker.transform.GetChild(3).GetComponent<Slider>().value = 0f;
            }
            else
            {
                MyMarker.transform.GetChild(1).GetComponent<Slider>().value = (float)parus_HP.Get() / (float)Max_HP_parus.Get();
                MyMarker.transform.GetChild(2).GetComponent<Slider>().value = (float)team_HP.Get() / (float)Max_HP_team.Get();
                MyMarker.transform.GetChild(3).GetComponent<Slider>().value = (float)case_HP.Get() / (float)Max_HP_case.Get();
            }
        }
        //multiplayer sync calculations
        if (SyncTime == 0.5f)
        {
            // An exact SyncTime of 0.5 is seen only on the frame it was just set, since it is
            // faded at the end of Update. The current yaw then becomes the start angle of the
            // rotation blend.
            if (!NewGlobalMap.MapShowed)
            {
                PrevMustBeRotation = transform.rotation.eulerAngles.y;
            }
        }

        // AI control is handed off by boarding: an AI ship whose UnderAbordage is a non-player
        // ship stops being AI, and a non-AI ship whose UnderAbordage is the player's ship becomes
        // AI.
        if (is_AI && !is_Me && UnderAbordage != null && !UnderAbordage.is_Me)
        {
            is_AI = false;
        }
        if (!is_AI && !is_Me && UnderAbordage == T_Core.MyShip)
        {
            is_AI = true;
        }

        // Network smoothing runs while SyncTime is at least 0, and not while the map is open.
        if (SyncTime >= 0f && !NewGlobalMap.MapShowed)
        {
            telegrCulldownL -= Time.deltaTime;
            telegrCulldownR -= Time.deltaTime;
            if (DEFEATED == false && telegrCulldownL <= 0f)
            {
                // The left telegraph follows the same nearest-enemy-within-180 rule. Even during
                // its cooldown it is still hidden when this ship stops being the target.
                if (Telegraph_LEFT != null && Telegraph_LEFT.GetVisiblity == false && this == T_Core.MyShip.NearestEnemyShip && T_Core.MyShip.NearestEnemyShip_dst < 180f)
                {
                    Telegraph_LEFT.SetVisible(true);

                }

                if (Telegraph_LEFT != null && Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                {
                    Telegraph_LEFT.SetVisible(false);
                }
            }
            else
            {
                if (Telegraph_LEFT != null && Telegraph_LEFT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                {
                    Telegraph_LEFT.SetVisible(false);
                }
            }

            if (IsTower == false)
            {
                // A synced ship's local aim and reload timers are held at reset values every
                // frame, so the local firing logic does not fire for it.
                PrecissionTime_LEFT = -1f;
                PrecissionTime_RIGHT = -1f;
                AUTO_reload_left = 0f;
                AUTO_reload_right = 0f;

                if (PrevMustBeRotation != MustBeRotation)
                {
                    // The blend factor is 1 − 2 × SyncTime: 0 at 0.5, 0.5 at 0.25 and 1 at 0.
                    // LerpAngle takes the short way round, so 350 to 10 passes through 0.
                    float ROTT = Mathf.LerpAngle(PrevMustBeRotation, MustBeRotation, 1f - SyncTime * 2f);
                    transform.rotation = Quaternion.Euler(0f, ROTT, 0f);
                }

                //=========Right Telegraph Damage sync
                if (DEFEATED == false && telegrCulldownR <= 0f)
                {
                    if (Telegraph_RIGHT.GetVisiblity == false && this == T_Core.MyShip.NearestEnemyShip && T_Core.MyShip.NearestEnemyShip_dst < 180f)
                    {
                        Telegraph_RIGHT.SetVisible(true);
                    }
                    else if (Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                    {
                        Telegraph_RIGHT.SetVisible(false);
                    }
                }
                else
                {
                    if (Telegraph_RIGHT.GetVisiblity && this != T_Core.MyShip.NearestEnemyShip)
                    {
                        Telegraph_RIGHT.SetVisible(false);
                    }
                }

                if (MustBeHere != PrevMustBeHere)
                {

                    Rigidbody Rdb = this.gameObject.GetComponent<Rigidbody>();
                    if (Rdb != null)
                    {
                        Vector3 PREPOS = Rdb.position;
                        // A jump of more than 4 makes the start equal the target, so the ship
                        // snaps instead of sliding across the gap.
                        if ((PrevMustBeHere - MustBeHere).magnitude > 4f)
                        {
                            PrevMustBeHere = MustBeHere;
                        }
                        // SyncTime is clamped at 0 so the blend factor never exceeds 1 and the
                        // position does not overshoot the target.
                        float SyncTimeVal = SyncTime;
                        if (SyncTimeVal < 0f)
                        {
                            SyncTimeVal = 0f;
                        }
                        Vector3 ASD = PrevMustBeHere + (MustBeHere - PrevMustBeHere) * (1f - SyncTimeVal * 2f);

                        // If the smoothed position lags the blended one by more than 2, it snaps
                        // before the Flow easing.
                        if ((ASD - NetworkCoordSmooth).magnitude > 2f)
                        {
                            NetworkCoordSmooth = ASD;
                        }
                        H_math.Flow(ref NetworkCoordSmooth, ASD, 1, 2);
                        ASD.y = NetworkCoordSmooth.y = PREPOS.y;//special for map Y detail
                        // The position is written only when the ship is neither being boarded nor
                        // defeated.
                        if (UnderAbordage == null && DEFEATED == false) transform.position = NetworkCoordSmooth;
                    }
                }
            }
        }

        // SyncTime always eases toward −10. Reaching −9.9 means no fresh sync for a long time.
        H_math.Fade(ref SyncTime, -10f, 1f);
        // A remote ship that has gone stale is taken over as AI. In tournament mode it is
        // destroyed instead.
        if (SyncTime <= -9.9f && !is_AI && !is_Me && !NewGlobalMap.MapShowed)
        {
            is_AI = true;
            if (H_Network.TournamentMode)
            {
                Destroy(this.gameObject);
            }
        }

        //Multiplayer correct sync check
        if (H_Network.TournamentMode && !is_Me && !is_AI && this.MultiplayerName.Length < 2)
        {
            Destroy(this.gameObject);
        }

    }
}
