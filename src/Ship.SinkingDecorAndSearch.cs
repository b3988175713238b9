/*
 * Runs the per-frame life of a Ship: it detects defeat, then either sinks a defeated hull or
 * floats, tilts and propels a live one, and also holds the artefact, flag, paint and decor setters
 * and the ship searches over Ship.ShipsArray. In CheckForDestroing_And_SWIM the defeat block runs
 * only while DEFEATED is still false on entry. A ship defeated there skips both the sinking and
 * floating blocks for that frame, because the sinking block is the else of the same check and the
 * floating block checks DEFEATED again. The fields sinkin, bounce, height, smoothMID and
 * WavesRotationX/Y carry state from frame to frame, so the method must be called once per frame.
 */
using UnityEngine;

public partial class Ship : MonoBehaviour {

	/// <summary>
	/// Called every frame. The shipBody found here is used by both movement blocks below.
	/// </summary>
	public void CheckForDestroing_And_SWIM() {
		Rigidbody shipBody = (Rigidbody)base.gameObject.GetComponent(typeof(Rigidbody));
		// Speed is the body's velocity magnitude, or 0 when there is no Rigidbody.
		Speed = ((shipBody == null) ? 0f : shipBody.velocity.magnitude);


		if (!this.DEFEATED) {
			if (H_Core.Main_Gameplay) {				

				if (this.case_HP.Get() <= 0) {
					this.DEFEATED = true;
				}


				// Team HP defeats the ship only when the team pool has a positive maximum and the
				// fight UI is showing.
				if (this.team_HP.Get() <= 0 && this.Max_HP_team.Get() > 0 && NEW_UI_aditional.singletne.UI_fight.activeSelf) {
					this.DEFEATED = true;
				}


				// Credits the multiplayer achievement when a non-player, non-AI ship falls to the
				// player's last hit. The enclosing block runs only while DEFEATED was false on
				// entry, so this is counted at most once per ship.
				if (DEFEATED && !this.is_Me && this.lastHitedBy == T_Core.MyShip && !this.is_AI) {
					SavesManager.Profile.achievements.UpdateAchievement(Achievement.Multiplayer, 1);
				}


				if (this.DEFEATED) {
					this.BoardingArea1.SetActive(false);
					this.BoardingArea2.SetActive(false);
					this.RefreshShipDamageView();
					// When the player's own ship is defeated, the markers of every ship are
					// hidden.
					if (this.is_Me) {
						Ship[] ships = Ship.ShipsArray;
						for (int i = 0; i < ships.Length; i++) {
							Ship ship = ships[i];

							if (ship.MyMarker != null) {
								ship.MyMarker.SetActive(false);
							}
						}
					}



					// A defeat by team HP starts no sinking and spawns no effects. A hull defeat
					// advances sinkin by 0.02 per second and spawns the sinking and explosion
					// effects, the explosion raised 0.1.
					if(this.team_HP.Get() <= 0 && this.Max_HP_team.Get() > 0){
					}else{
						this.sinkin += 0.02f * Time.deltaTime;
						T_Core.MySelf.PutSinkin(this.MyTransform.position);
						T_Core.MySelf.PutEpicBoom(this.MyTransform.position + new Vector3(0f, 0.1f, 0f));
					}



					if (!this.is_Me) {
						COuntItQuest(true, true, false);	

						// AlreadyLooted is set before anything spawns, so each ship drops its loot
						// only once.
						if (this.LootLink!=null && !this.AlreadyLooted ) {
							if (this.is_Me || !this.AlreadyLooted) {
								this.AlreadyLooted = true;
								// The cap on piles depends on hull class. Unity's integer
								// Random.Range excludes its upper bound, so CaseIndex 0–1 gives
								// 1–2, 2–3 gives 2–3, 4–5 gives 3–4, 6–8 gives 4–5, and anything
								// above 8 keeps 1.
								int max = 1;
								if (this.ParamsLink.CaseIndex <= 1) {
									max = UnityEngine.Random.Range(1, 3);
								} else if (this.ParamsLink.CaseIndex <= 3) {
									max = UnityEngine.Random.Range(2, 4);
								} else if (this.ParamsLink.CaseIndex <= 5) {
									max = UnityEngine.Random.Range(3, 5);
								} else if (this.ParamsLink.CaseIndex <= 8) {
									max = UnityEngine.Random.Range(4, 6);
								}
								int pileCount = 0;
								// LootSolver[j] chooses which goods entries drop, so it must be at
								// least as long as TowarIndex.
								for (int j = 0; j < this.LootLink.TowarIndex.Length; j++) {
									if (this.LootSolver[j]) {
										int lootAmount = Mathf.RoundToInt((float)UnityEngine.Random.Range(this.LootLink.TowarMin[j], this.LootLink.TowarMax[j]));
										// Goods with a chance of 100 or more get a percent bonus:
										// an amount of 10 with __LootSearching 20 becomes 10 +
										// round(10 / 100 * 20) = 12.
										if (this.LootLink.TowarChance[j] >= 100) {
											lootAmount += Mathf.RoundToInt((float)lootAmount / 100f * ConfigPanel.__LootSearching);
										}
										pileCount++;
										// The offset of ±0.25 is scaled by max, so piles spread
										// wider on bigger hulls. The flag is true for every pile
										// past the cap: with max 2, the third and later piles pass
										// true.
										T_Core.MySelf.Put_PickUp(this.MyTransform.position + new Vector3(UnityEngine.Random.Range(-0.25f, 0.25f), 0f, UnityEngine.Random.Range(-0.25f, 0.25f)) * (float)max, this.LootLink.TowarIndex[j], lootAmount, pileCount > max, null);
									}
								}
							}
						}
					} else {

						PlayerRespoun();
					}
				}
			}
		} else {
			




			// Sinking continues for hull-defeated ships and for the player. An ship defeated only
			// by team HP keeps its sinkin.
			if (this.case_HP.Get() <= 0 || this.is_Me) {
				this.sinkin += 0.02f * Time.deltaTime;

			}


			Vector3 bodyPosition = shipBody.position;
			// Half the hull length grows 0.025 per hull class: CaseIndex 4 gives 0.55, so the
			// stern sample sits 0.65 behind the centre and the bow sample 0.55 ahead.
			float halfLength = 0.45f + (float)this.ParamsLink.CaseIndex * 0.025f;
			float hullHeight = 0f;
			int waterQuality = SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality;
			// Water quality 3 follows the Wave1/Wave2 objects. Other settings sample SeaHeightGrid
			// at five points and run a spring for each.
			if (waterQuality == 3) {
				hullHeight =(this.Wave1.transform.position.y + this.Wave2.transform.position.y) * 0.5f - this.sinkin;
				// The player's hull is lifted 0.035 while the skill UI is open or during boarding
				// before the result panel shows, and a further 0.03 in first person.
				if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf || (this.UnderAbordage != null && !NewControlling.singletone.BoardingResult.activeSelf)) {

					if (this.is_Me)
						hullHeight += 0.035f;
				}
				if (Auto_camera.FirstPerson && this.is_Me) {
					hullHeight += 0.03f;
				}
				// smoothMID goes through two H_math.Flow passes with different parameters and then
				// becomes the body height.
				H_math.Flow(ref this.smoothMID, hullHeight, 3, 4, false);
				H_math.Flow(ref this.smoothMID, hullHeight, 2, 3, false);
				bodyPosition.y = this.smoothMID;
			} else {
				Vector3 centrePoint = base.transform.position;
				Vector3 backPoint = centrePoint - base.transform.forward * (halfLength + 0.1f);
				Vector3 frontPoint = centrePoint + base.transform.forward * halfLength;
				Vector3 leftPoint = centrePoint - base.transform.right * 0.22f;
				Vector3 rightPoint = centrePoint + base.transform.right * 0.22f;
				// Each target is the sea height plus 0.025, minus sinkin, so sinking lowers every
				// sample point together.
				this.height[0] = SeaHeightGrid.singletone.GetDepth_Point(centrePoint.x, centrePoint.z) + 0.025f - this.sinkin;
				this.height[1] = SeaHeightGrid.singletone.GetDepth_Point(backPoint.x, backPoint.z) + 0.025f - this.sinkin;
				this.height[2] = SeaHeightGrid.singletone.GetDepth_Point(frontPoint.x, frontPoint.z) + 0.025f - this.sinkin;
				this.height[3] = SeaHeightGrid.singletone.GetDepth_Point(leftPoint.x, leftPoint.z) + 0.025f - this.sinkin;
				this.height[4] = SeaHeightGrid.singletone.GetDepth_Point(rightPoint.x, rightPoint.z) + 0.025f - this.sinkin;
				// bounce[k].x is a height and bounce[k].y its velocity. Below the target it
				// accelerates up at 0.3 per second², and on crossing its velocity drops to 60%.
				// Above the target it accelerates down at 0.4 per second², and on crossing it
				// keeps 30%. This makes the hull bob.
				for (int k = 0; k < 5; k++) {
					if (this.bounce[k].x < this.height[k]) {
						this.bounce[k].y += Time.deltaTime * 0.3f;
						this.bounce[k].x += this.bounce[k].y * Time.deltaTime;
						if (this.bounce[k].x >= this.height[k]) {
							this.bounce[k].y *= 0.6f;
						}
					} else {
						this.bounce[k].y -= Time.deltaTime * 0.4f;
						this.bounce[k].x += this.bounce[k].y * Time.deltaTime;
						if (this.bounce[k].x < this.height[k]) {
							this.bounce[k].y *= 0.3f;
						}
					}
				}
				// The hull height is the plain mean of the five spring heights.
				hullHeight = (this.bounce[0].x + this.bounce[1].x + this.bounce[2].x + this.bounce[3].x + this.bounce[4].x) * 0.2f;
				bodyPosition.y = hullHeight;
			}
			// Only y differs from the body's current position, so sinking never moves the wreck
			// sideways.
			shipBody.MovePosition(bodyPosition);

			int tiltWaterQuality = SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality;
			if (tiltWaterQuality == 3) {
				// Pitch comes from the direction between the two smoothed wave points, offset by
				// 90 degrees.
				this.WavesRotationX = Quaternion.LookRotation(new Vector3(this.Wave1.transform.position.x, this.SmoothWave1, this.Wave1.transform.position.z) - new Vector3(this.Wave2.transform.position.x, this.SmoothWave2, this.Wave2.transform.position.z), Vector3.up).eulerAngles.x + 90f;
			} else {
				// Pitch comes from the bow-to-stern slope over a baseline of 2 * halfLength + 0.1,
				// matching the stern offset of halfLength + 0.1. Multiplying by 57.29578 converts
				// radians to degrees.
				float pitchAngle = H_math.GetAngle2D(halfLength * 2f + 0.1f, this.bounce[2].x * 0.6f, 0f, this.bounce[1].x * 0.6f) * 57.29578f;
				H_math.Flow(ref this.WavesRotationX, pitchAngle, 5f, false);
				// Roll uses the starboard and port springs over a width of 0.44, twice the 0.22
				// side offset.
				float rollAngle = H_math.GetAngle2D(this.bounce[4].x * 0.3f, 0.44f, this.bounce[3].x * 0.3f, 0f) * 57.29578f;
				H_math.Flow(ref this.WavesRotationY, rollAngle, 1, 2, false);

			}


			// Hull class 8 is kept upright with a fixed pitch of 90 and no roll.
			if (this.ParamsLink.CaseIndex == 8) {
				this.WavesRotationX = 90f;
				this.WavesRotationY = 0f;
			}

			// Sway follows sin(Waves) with an amplitude of current speed plus 0.3.
			float waveSway = Mathf.Sin(this.Waves) * (this.Ship_CurrentSpeed + 0.3f);
			this.MyVisualTransform.localRotation = Quaternion.Euler(this.WavesRotationX + waveSway, 0f, 0f);
			// List grows with sinkin: sinkin 0.5 with SinkinFront 1 tilts 0.5 * 1 * 20 = 10
			// degrees.
			this.MyNewVisualTransform.localRotation = Quaternion.Euler(this.sinkin * this.SinkinFront * 20f, -this.sinkin * this.SinkinLeft * 20f, -this.RotationAngular + this.WavesRotationY);
			// At 0.02 per second, the player's ship reaches 0.3 after about 15 seconds, other
			// ships reach 0.85 after about 42.5, and hull class 8 reaches 2.85 after about 142.5.
			if (this.ParamsLink.CaseIndex == 8) {
				if (this.sinkin > 2.85f) {
					if (this.MyMarker != null) {
						UnityEngine.Object.Destroy(this.MyMarker);
					}
					UnityEngine.Object.Destroy(base.gameObject);
				}
			} else if ((this.is_Me && this.sinkin > 0.3f) || (!this.is_Me && this.sinkin > 0.85f)) {
				if (this.is_Me) {
					// During the tutorial the player's sinkin is pulled back to 0.3 each time, so
					// the loss screen is never reached.
					if (TUT.TUT_enabled) {
						this.sinkin = 0.3f;
					} else {
						// The delegate handed to ShowMap clears the open world, shows the loss
						// message and saves.
						H_Core.H_delegate NewDel = delegate () {
							NewGlobalMap.singletone.ClearOpenWorld();
							H_Message.ShowMessage("loser_text", "ok");
							H_Core.GLOBAL_SAVE(true, true, true, true);
						};
						NewGlobalMap.singletone.ShowMap(true, NewDel, false);
					}
				} else {
					if (this.MyMarker != null) {
						UnityEngine.Object.Destroy(this.MyMarker);
					}
					UnityEngine.Object.Destroy(base.gameObject);
				}
			}
		}


		// Floating path for a live ship. sinkin is reset so that any sink offset from earlier is
		// dropped.
		if (!this.DEFEATED) {
			this.sinkin = 0f;
			Vector3 bodyPosition = shipBody.position;
			float hullHeight = 0f;
			float halfLength = 0.45f + (float)this.ParamsLink.CaseIndex * 0.025f;
			// Hull class 11 uses a half length of 0.5 instead of the 0.725 the formula would give.
			if (this.ParamsLink.CaseIndex == 11) {
				halfLength = 0.5f;
			}
			int waterQuality = SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality;
			if (waterQuality == 3) {
				
					hullHeight =(this.Wave1.transform.position.y + this.Wave2.transform.position.y) * 0.5f;
				if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf || (this.UnderAbordage != null && !NewControlling.singletone.BoardingResult.activeSelf)) {

					if (this.is_Me)
					hullHeight += 0.035f;
				}
				if (Auto_camera.FirstPerson && this.is_Me) {
					hullHeight += 0.03f;
				}
			} else {
				Vector3 centrePoint = base.transform.position;
				Vector3 backPoint = centrePoint - base.transform.forward * (halfLength + 0.1f);
				Vector3 frontPoint = centrePoint + base.transform.forward * halfLength;
				Vector3 leftPoint = centrePoint - base.transform.right * 0.22f;
				Vector3 rightPoint = centrePoint + base.transform.right * 0.22f;
				// Four more samples at half distance give nine springs. height and bounce need at
				// least nine entries.
				Vector3 midBackPoint = centrePoint - base.transform.forward * (halfLength + 0.1f) * 0.5f;
				Vector3 midFrontPoint = centrePoint + base.transform.forward * halfLength * 0.5f;
				Vector3 midLeftPoint = centrePoint - base.transform.right * 0.11f;
				Vector3 midRightPoint = centrePoint + base.transform.right * 0.11f;
				this.height[0] = SeaHeightGrid.singletone.GetDepth_Point(centrePoint.x, centrePoint.z) + 0.025f;
				this.height[1] = SeaHeightGrid.singletone.GetDepth_Point(backPoint.x, backPoint.z) + 0.025f;
				this.height[2] = SeaHeightGrid.singletone.GetDepth_Point(frontPoint.x, frontPoint.z) + 0.025f;
				this.height[3] = SeaHeightGrid.singletone.GetDepth_Point(leftPoint.x, leftPoint.z) + 0.025f;
				this.height[4] = SeaHeightGrid.singletone.GetDepth_Point(rightPoint.x, rightPoint.z) + 0.025f;
				this.height[5] = SeaHeightGrid.singletone.GetDepth_Point(midBackPoint.x, midBackPoint.z) + 0.025f;
				this.height[6] = SeaHeightGrid.singletone.GetDepth_Point(midFrontPoint.x, midFrontPoint.z) + 0.025f;
				this.height[7] = SeaHeightGrid.singletone.GetDepth_Point(midLeftPoint.x, midLeftPoint.z) + 0.025f;
				this.height[8] = SeaHeightGrid.singletone.GetDepth_Point(midRightPoint.x, midRightPoint.z) + 0.025f;
				for (int i = 0; i < 9; i++) {
					if (this.bounce[i].x < this.height[i]) {
						this.bounce[i].y += Time.deltaTime * 0.3f;
						this.bounce[i].x += this.bounce[i].y * Time.deltaTime;
						if (this.bounce[i].x >= this.height[i]) {
							this.bounce[i].y *= 0.6f;
						}
					} else {
						this.bounce[i].y -= Time.deltaTime * 0.4f;
						this.bounce[i].x += this.bounce[i].y * Time.deltaTime;
						if (this.bounce[i].x < this.height[i]) {
							this.bounce[i].y *= 0.3f;
						}
					}
				}
				// The mean uses eight springs, 1 to 8, times 0.125. The centre spring bounce[0] is
				// updated but left out.
				hullHeight = (this.bounce[1].x + this.bounce[2].x + this.bounce[3].x + this.bounce[4].x + this.bounce[5].x + this.bounce[6].x + this.bounce[7].x + this.bounce[8].x) * 0.125f;
				if (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf || Auto_camera.FirstPerson || (this.UnderAbordage != null && !NewControlling.singletone.BoardingResult.activeSelf)) {
					if (is_Me)
					hullHeight += 0.035f;
				}
			}
			// The first smoothing pass runs only at water quality 3; the second always runs.
			if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3) {
				H_math.Flow(ref this.smoothMID, hullHeight, 3, 4, false);
			}
			H_math.Flow(ref this.smoothMID, hullHeight, 2, 3, false);
			bodyPosition.y = this.smoothMID;
			shipBody.MovePosition(bodyPosition);

			if (SingletonMonoBehaviour<SavesManager>.Instance.Settings.waterQuality == 3) {
				this.WavesRotationX = Quaternion.LookRotation(new Vector3(this.Wave1.transform.position.x, this.SmoothWave1, this.Wave1.transform.position.z) - new Vector3(this.Wave2.transform.position.x, this.SmoothWave2, this.Wave2.transform.position.z), Vector3.up).eulerAngles.x + 90f;
			} else {
				// Pitch is measured over the full bow-to-stern baseline and over the half-distance
				// pair, whose baseline is halfLength + 0.05.
				float outerPitch = H_math.GetAngle2D(halfLength * 2f, this.bounce[2].x * 0.6f, 0f, this.bounce[1].x * 0.6f) * 57.29578f;
				float midPitch = H_math.GetAngle2D(halfLength + 0.05f, this.bounce[6].x * 0.6f, 0f, this.bounce[5].x * 0.6f) * 57.29578f;
				// While the player's ship is in the skill UI or boarding, or this ship is being
				// boarded by the player, pitch uses (outer + mid + 180) / 4 and roll the plain
				// average. Otherwise pitch is averaged and roll is damped to a tenth of the sum.
				if ((is_Me && (NEW_UI_aditional.singletne.UI_conf_skill.activeSelf || (this.UnderAbordage != null && !NewControlling.singletone.BoardingResult.activeSelf ))) || (this.UnderAbordage != null && this.UnderAbordage.is_Me && !NewControlling.singletone.BoardingResult.activeSelf)) {
					H_math.Flow(ref this.WavesRotationX, (outerPitch + midPitch + 180f) * 0.25f, 5f, false);
					float outerRoll = H_math.GetAngle2D(this.bounce[4].x * 0.3f, 0.44f, this.bounce[3].x * 0.3f, 0f) * 57.29578f;
					float midRoll = H_math.GetAngle2D(this.bounce[8].x * 0.3f, 0.22f, this.bounce[7].x * 0.3f, 0f) * 57.29578f;
					H_math.Flow(ref this.WavesRotationY, (outerRoll + midRoll) * 0.5f, 1, 2, false);

				} else {
					H_math.Flow(ref this.WavesRotationX, (outerPitch + midPitch) * 0.5f, 5f, false);
					float outerRoll = H_math.GetAngle2D(this.bounce[4].x * 0.3f, 0.44f, this.bounce[3].x * 0.3f, 0f) * 57.29578f;
					float midRoll = H_math.GetAngle2D(this.bounce[8].x * 0.3f, 0.22f, this.bounce[7].x * 0.3f, 0f) * 57.29578f;
					H_math.Flow(ref this.WavesRotationY, (outerRoll + midRoll) * 0.1f, 1, 2, false);
				}
			}

			if (this.ParamsLink.CaseIndex == 8) {
				this.WavesRotationX = 90f;
				this.WavesRotationY = 0f;
			}

			// Thrust scales current speed. For the player it is (__Speed, +3 once rabbit reaches
			// 100) × (0.7 + 0.3 × Efective_Parus) × 0.07 × the cargo multiplier, and 0.2 stands in
			// for a zero multiplier in fight. For example, __Speed 10, Parus 1 and multiplier 0.5
			// give 0.35.
			float thrust = this.Ship_CurrentSpeed;
			if (this.is_Me) {
				if (ConfigPanel.GRUZOPODJOMmul == 0f && NEW_UI_aditional.singletne.UI_fight.activeSelf) {
					if (Journal.rabbit >= 100) {
						thrust *= (ConfigPanel.__Speed + 3f) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * 0.2f;
					} else {
						thrust *= ConfigPanel.__Speed * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * 0.2f;
					}
				} else {
					if (Journal.rabbit >= 100) {
						thrust *= (ConfigPanel.__Speed + 3f) * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * ConfigPanel.GRUZOPODJOMmul;
					} else {
						thrust *= ConfigPanel.__Speed * (0.7f + ConfigPanel.Efective_Parus * 0.3f) * 0.07f * ConfigPanel.GRUZOPODJOMmul;
					}
				}

			} else {
				thrust *= this.ParamsLink.Base_Speed * 0.07f;
			}



			// The debuffs multiply: both together leave 0.1 × 0.6 = 6% of thrust.
			if (this.debuf_P_freez) {
				thrust *= 0.1f;
			}
			if (this.debuf_P_slow) {
				thrust *= 0.6f;
			}


			// windHeading is the sum of world x and z plus the map offset. Alignment is 1 when the
			// heading matches and 0 when opposite, so windFactor runs from 0.6 to 1.1; at 90
			// degrees off it is 1.1 − 0.25 = 0.85.
			float windHeading = base.transform.position.x + NewGlobalMap.OFFSET.x + (base.transform.position.z + NewGlobalMap.OFFSET.z);
			float windFactor = 0f;
			float angleToWind = Mathf.DeltaAngle(this.Ship_RotationCurr360, windHeading);
			float windAlignment = 1f - Mathf.Abs(angleToWind) / 180f;
			windFactor = 1f - windAlignment * 0.5f + 0.1f;
			if (this.is_Me) {
				// For the player, the factor is published to NewControlling and the indicator is
				// turned to the relative angle.
				NewControlling.Player_Wind_Affect_keeper = windFactor;
				this.windDirection.transform.localRotation = Quaternion.Euler(0f, angleToWind - 180f, 0f);
			}
			// There are three propulsion modes, each with turn torque RotationChange × (0.7 ×
			// speed + 0.3). Forward force acts along negative local z, and torque is skipped while
			// UnderAbordage is set.
			if (this.OctoOnMe != null) {
				float turnTorque = this.Ship_RotationChange * (this.Ship_CurrentSpeed * 0.7f + 0.3f);
				if (this.is_Me) {
					turnTorque *= ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
				} else {
					turnTorque *= this.ParamsLink.Base_Maneur * 0.1f;
				}
				turnTorque *= 0.8f;
				// With OctoOnMe set, force uses ×5 against the normal ×25, and torque is cut to
				// 0.8.
				shipBody.AddRelativeForce(0f, 0f, -thrust * Time.deltaTime * 5f * windFactor, ForceMode.VelocityChange);
				if (this.UnderAbordage == null) {
					shipBody.AddRelativeTorque(0f, turnTorque * Time.deltaTime, 0f, ForceMode.VelocityChange);
				}
			} else if (this.Artef_speedUP > 0f) {
				float turnTorque = this.Ship_RotationChange * (this.Ship_CurrentSpeed * 0.7f + 0.3f);
				if (this.is_Me) {
					turnTorque *= ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
				} else {
					turnTorque *= this.ParamsLink.Base_Maneur * 0.1f;
				}
				turnTorque *= 10f;

				if (!this.is_Me && this.debuf_P_freez) {
					turnTorque *= 0.3f;
				}

				float thrustStep = Time.deltaTime;
				// In this tutorial state with normal time scale, the first push uses a fixed step
				// of 0.04 instead of the frame time.
				if (TUT.TUT_enabled && TUT.newTUT_visual2 && !SingletonMonoBehaviour<SavesManager>.Instance.Settings.tutorial.TUT_shooting && H_Core.UserSlowMo == 1f) {
					thrustStep = 0.04f;
				}
				// The speed-up artefact applies two pushes each frame, ×25 and ×64, and its ×10
				// torque is also applied twice.
				shipBody.AddRelativeForce(0f, 0f, -thrust * thrustStep * 25f * windFactor, ForceMode.VelocityChange);
				if (this.UnderAbordage == null) {
					shipBody.AddRelativeTorque(0f, turnTorque * thrustStep, 0f, ForceMode.VelocityChange);
				}
				shipBody.AddRelativeForce(0f, 0f, -thrust * Time.deltaTime * 64f * windFactor, ForceMode.VelocityChange);
				if (this.UnderAbordage == null) {
					shipBody.AddRelativeTorque(0f, turnTorque * Time.deltaTime, 0f, ForceMode.VelocityChange);
				}
			} else {
				float turnTorque = this.Ship_RotationChange * (this.Ship_CurrentSpeed * 0.7f + 0.3f);
				if (this.is_Me) {
					if (Journal.rabbit >= 100) {
						turnTorque *= (ConfigPanel.__Maneur + 2) * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
					} else {
						turnTorque *= ConfigPanel.__Maneur * (0.5f + ConfigPanel.Efective_Parus * 0.5f) * 0.1f;
					}
				} else {
					turnTorque *= this.ParamsLink.Base_Maneur * 0.1f;
				}
				// Normal movement uses a torque factor of 7.25 and a force of ×25, with +2
				// manoeuvre once rabbit reaches 100.
				turnTorque *= 7.25f;


				if (!this.is_Me && this.debuf_P_freez) {
					turnTorque *= 0.3f;
				}
				shipBody.AddRelativeForce(0f, 0f, -thrust * Time.deltaTime * 25f * windFactor, ForceMode.VelocityChange);
				if (this.UnderAbordage == null) {
					shipBody.AddRelativeTorque(0f, turnTorque * Time.deltaTime, 0f, ForceMode.VelocityChange);
				}
			}

			// The rotor artefact adds a constant yaw change of 24 per second.
			if (this.Artef_Rotor > 0f && this.UnderAbordage == null) {
				shipBody.AddRelativeTorque(0f, 24f * Time.deltaTime, 0f, ForceMode.VelocityChange);
			}
			this.Ship_RotationCurr360 = this.MyTransform.rotation.eulerAngles.y;
			// Yaw in degrees [0, 360) becomes radians wrapped into (0, 2π], so a yaw of 0 is
			// stored as 2π.
			this.Ship_RotationCurr = this.Ship_RotationCurr360 / 180f * H_math.PI;
			if (this.Ship_RotationCurr > H_math.PI2) {
				this.Ship_RotationCurr -= H_math.PI2;
			}
			if (this.Ship_RotationCurr <= 0f) {
				this.Ship_RotationCurr += H_math.PI2;
			}
			if (this.Ship_RotationCurr > H_math.PI2) {
				this.Ship_RotationCurr -= H_math.PI2;
			}
			if (this.Ship_RotationCurr <= 0f) {
				this.Ship_RotationCurr += H_math.PI2;
			}
			float waveSway = Mathf.Sin(this.Waves) * (this.Ship_CurrentSpeed + 0.3f);
			// A live hull also rolls with the sway, unlike a sinking one.
			this.MyVisualTransform.localRotation = Quaternion.Euler(this.WavesRotationX + waveSway, 0f, waveSway);
			this.MyNewVisualTransform.localRotation = Quaternion.Euler(0f, 0f, -this.RotationAngular + this.WavesRotationY);

		}


		// Runs on the defeat frame and every frame after it, so a marker assigned later is removed
		// too.
		if (this.DEFEATED) {
			if (this.MyMarker != null) {
				UnityEngine.Object.Destroy(this.MyMarker);
			}
		}
	}

	/// <summary>
	/// Rebuilds only the slots whose artefact id differs from the last applied one. It finds the
	/// first Artefact-type goods with that universal index, destroys the old model at once, then
	/// spawns the new one at the matching placement child under the visual transform.
	/// </summary>
	public void ResetMyArtefacts() {
		int slotIndex = 0;
		while (slotIndex < this.ArtefactsLimit) {
			if (this.WasArtefactOnBoard[slotIndex] != this.ArtefactOnBoard[slotIndex]) {
				if (this.ArtefactOnBoard[slotIndex] != 0) {
					for (int i = 0; i < ConfigPanel.Singleton.TowarListLoad.Tovars.Count; i++) {
						Tovar tovar = ConfigPanel.Singleton.TowarListLoad.Tovars[i];
						if (tovar._Type == AWE_global.SlotType.Artefact && tovar._UnvrsalSysIndex == this.ArtefactOnBoard[slotIndex]) {
							this.ArtefactTovar[slotIndex] = tovar;
							break;
						}
					}
				}
				if (this.ArtefactGO[slotIndex] != null) {
					UnityEngine.Object.DestroyImmediate(this.ArtefactGO[slotIndex]);
					this.ArtefactGO[slotIndex] = null;
				}
				this.WasArtefactOnBoard[slotIndex] = this.ArtefactOnBoard[slotIndex];
				if (this.ArtefactOnBoard[slotIndex] != 0 && this.ArtefactPlacingGO != null) {
					// Artefact id 0 means an empty slot, so prefabs are indexed from id - 1. Child
					// slotIndex of ArtefactPlacingGO must exist for each slot.
					this.ArtefactGO[slotIndex] = (UnityEngine.Object.Instantiate(T_Core.MySelf.Pref_Artefacts[this.ArtefactOnBoard[slotIndex] - 1], this.ArtefactPlacingGO.GetChild(slotIndex).position, this.MyTransform.rotation) as GameObject);
					this.ArtefactGO[slotIndex].transform.parent = this.MyVisualTransform;
				}
			}
			slotIndex++;
		}
		// Artefact availability is checked once, after every slot is updated.
		NewControlling.singletone.CheckArtefactEnabing();
	}

	/// <summary>
	/// Only ships with more than one shoot point show flags. A negative index is ignored, and a
	/// value equal to the stored one does nothing.
	/// </summary>
	public void SetFlag(int index, bool frac) {
		if (this.MyShootPoints.childCount > 1) {
			// Up to 300 is stripped from the index for display, so 250 shows as 50 while the full
			// value is stored.
			int displayIndex = index;
			if (displayIndex >= 100) {
				displayIndex -= 100;
			}
			if (displayIndex >= 100) {
				displayIndex -= 100;
			}
			if (displayIndex >= 100) {
				displayIndex -= 100;
			}
			if ((frac && (this.FracIndex != index)) || ((!frac) && (this.FlagIndex != index))) {
				if (index >= 0) {
					if (frac) {
						this.FracIndex = index;
					}
					if ((frac) && this.is_Me) {
						NewGlobalMap.singletone.ShipPoint.GetChild(0).GetChild(3).GetComponent<H_Flag>().SetFlag(index);
						NewGlobalMap.singletone.ShipPoint.GetChild(0).GetChild(4).GetComponent<H_Flag>().SetFlag(index);
					}
					if (!frac) {
						this.FlagIndex = index;
					}
					// Flag slot 1 shows the faction flag and the other slots show the personal
					// flag. The faction flag is also shown on the global map's ship point for the
					// player.
					for (int i = 0; i < this.FlagsArray.Length; i++) {
						H_Flag hflag = this.FlagsArray[i];
						if ((i == 1) && frac) {
							hflag.SetFlag(displayIndex);
						} else if (((!frac) && (i != 1))) {
							hflag.SetFlag(displayIndex);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies the emblem texture to the sails when the index changes and is not negative.
	/// </summary>
	public void SetHerb(int index) {
		if (this.HerbIndex != index && index >= 0) {
			this.HerbIndex = index;
			this.SetSailsTextureAndMaterial(ConfigPanel.Singleton.HerbListIconsAsTextures[this.HerbIndex], null);
		}
	}

	/// <summary>
	/// Paint and deck materials come from the shared arrays at the same index, so each array needs
	/// an entry for it.
	/// </summary>
	public void SetCaseColor(int index) {
		if (this.CaseColor != index && index >= 0) {
			this.CaseColor = index;
			for (int i = 0; i < this.PaintParts.Length; i++) {
				if (this.PaintParts[i] != null) {
					this.PaintParts[i].material = T_Core.MySelf.Ship_Cases_Mtrl[this.CaseColor];
				}
			}
			if (this.Deck != null) {
				this.Deck.material = T_Core.MySelf.Ship_Deck_Mtrl[this.CaseColor];
			}
		}
	}

	/// <summary>
	/// Activates only the chosen aura. On non-player AI ships the rest are destroyed. An index
	/// outside the array, such as −1, hides all of them.
	/// </summary>
	public void SetDecor_Aura(int index) {
		if (this.DecoInx_Aura != index) {
			for (int i = 0; i < this.Decor_AURA.Length; i++) {
				this.Decor_AURA[i].SetActive(index == i);
				if ((!this.is_Me) && (index != i) && (this.is_AI)) {
					UnityEngine.Object.Destroy(this.Decor_AURA[i]);
				}
			}
			this.DecoInx_Aura = index;
		}
	}

	/// <summary>
	/// Works like SetDecor_Aura for the water decor.
	/// </summary>
	public void SetDecor_Water(int index) {
		if (this.DecoInx_Watr != index) {
			for (int i = 0; i < this.Decor_WATR.Length; i++) {
				this.Decor_WATR[i].SetActive(index == i);
				if ((!this.is_Me) && (index != i) && (this.is_AI)) {
					UnityEngine.Object.Destroy(this.Decor_WATR[i]);
				}
			}
			this.DecoInx_Watr = index;
		}
	}

	/// <summary>
	/// Works like SetDecor_Aura for the patch decor.
	/// </summary>
	public void SetDecor_Patch(int index) {
		if (this.DecoInx_Path != index) {
			for (int i = 0; i < this.Decor_PTCH.Length; i++) {
				this.Decor_PTCH[i].SetActive(index == i);
				if ((!this.is_Me) && (index != i) && (this.is_AI)) {
					UnityEngine.Object.Destroy(this.Decor_PTCH[i]);
				}
			}
			this.DecoInx_Path = index;
		}
	}

	/// <summary>
	/// Works like SetDecor_Aura for the side decor.
	/// </summary>
	public void SetDecor_Bort(int index) {
		if (this.DecoInx_Bort != index) {
			for (int i = 0; i < this.Decor_BORT.Length; i++) {
				this.Decor_BORT[i].SetActive(index == i);
				if ((!this.is_Me) && (index != i) && (this.is_AI)) {
					UnityEngine.Object.Destroy(this.Decor_BORT[i]);
				}
			}
			this.DecoInx_Bort = index;
		}
	}

	/// <summary>
	/// Works like SetDecor_Aura for the bow decor.
	/// </summary>
	public void SetDecor_Nose(int index) {
		if (this.DecoInx_Nose != index) {
			for (int i = 0; i < this.Decor_NOSE.Length; i++) {
				this.Decor_NOSE[i].SetActive(index == i);
				if ((!this.is_Me) && (index != i) && (this.is_AI)) {
					UnityEngine.Object.Destroy(this.Decor_NOSE[i]);
				}
			}
			this.DecoInx_Nose = index;
		}
	}

	/// <summary>
	/// Finds the closest active, undefeated enemy whose faction index differs by more than 50.
	/// minDst is a strict upper bound that shrinks as better ships are found. If no ship qualifies,
	/// NearestEnemyShip is null and NearestEnemyShip_dst keeps its old value.
	/// </summary>
	public void FindNearesShip(bool AlsoSearchTowersAndForts, float minDst = 110f, bool IgnoreOctopused = false, bool SearchEscaped = false) {
		this.NearestEnemyShip = null;
		int shipCount = Ship.ShipsArray.Length;
		for (int i = 0; i < shipCount; i++) {
			Ship ship = Ship.ShipsArray[i];
			if (!(ship.gameObject == base.gameObject) && ship.gameObject.activeInHierarchy && (SearchEscaped || !ship.ESC_SURREND) && !ship.DEFEATED && Mathf.Abs(this.FracIndex - ship.FracIndex) > 50 && (!ship.IsTower || AlsoSearchTowersAndForts) && (!IgnoreOctopused || ship.OctoOnMe == null)) {
				float distance = H_math.FindDistance2D_opt(new Vector2(this.MyTransform.position.x, this.MyTransform.position.z), new Vector2(ship.transform.position.x, ship.transform.position.z));
				if (distance < minDst) {
					minDst = distance;
					this.NearestEnemyShip = ship;
					this.NearestEnemyShip_dst = minDst;
				
				}
			}
		}
	}

	/// <summary>
	/// Returns the first non-tower ship in array order that is at least minDst away, not the
	/// farthest one, or null.
	/// </summary>
	public GameObject FindFarShip(float minDst = 110f) {
		int shipCount = Ship.ShipsArray.Length;
		for (int i = 0; i < shipCount; i++) {
			Ship ship = Ship.ShipsArray[i];
			if (!(ship.gameObject == base.gameObject) && ship.gameObject.activeInHierarchy && !ship.GetComponent<Ship>().IsTower && H_math.FindDistance2D_opt(new Vector2(this.MyTransform.position.x, this.MyTransform.position.z), new Vector2(ship.transform.position.x, ship.transform.position.z)) >= minDst) {
				return ship.gameObject;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first player-controlled ally in array order within minDst, not the closest one.
	/// It needs a faction difference under 50, so a difference of exactly 50 is neither ally nor
	/// enemy.
	/// </summary>
	public Ship FindNearesAllay(float minDst = 110f) {
		int shipCount = Ship.ShipsArray.Length;
		for (int i = 0; i < shipCount; i++) {
			Ship ship = Ship.ShipsArray[i];
			if (!(ship.gameObject == base.gameObject) && ship.gameObject.activeSelf && Mathf.Abs(this.FracIndex - ship.FracIndex) < 50 && !ship.is_AI && !ship.DEFEATED && !ship.ESC_SURREND && H_math.FindDistance2D_opt(new Vector2(this.MyTransform.position.x, this.MyTransform.position.z), new Vector2(ship.transform.position.x, ship.transform.position.z)) < minDst) {
				return ship;
			}
		}
		return null;
	}
}
