/*
 * Fires a cannon broadside from this ship's left and/or right side at the targets its telegraphs
 * hold, then tears the ship's scene objects down when it is destroyed. CTRL_Shoot checks each side
 * on its own: it picks the salvo size, works out a hit percentage from the target's zone, the
 * relative heading, target settings, weather and multipliers, then records statistics and sends a
 * network RPC. It then calls FillCanonBalls to spawn the balls and roll each one as a hit or a
 * miss. The salvo count, precision, ammo and target are kept in per-side fields (ZalpLeft…,
 * ZalpRight…) and the per-side canonBalls lists, which the destroy code also clears.
 */
using UnityEngine;
using System.Collections.Generic;
using H_CollectionsUtils = System.Linq;

public partial class Ship : MonoBehaviour {

	/// <summary>
	/// Returns 1 if only the left side fired and -1 if the right side fired. It returns 0 if
	/// neither fired, if the ammo index is out of range, or if a side's targets include the ship
	/// this one is boarding. MultiplayerPrecission &gt; 0 and ShootCount != -1 override the
	/// computed precision and salvo size.
	/// </summary>
	public int CTRL_Shoot(Tovar CanonTovar, bool LeftBort = true, bool RightBort = true, float Prec_mul = 1, bool SendMultiplayer = true, float MultiplayerPrecission = -1, int ShootCount = -1)
	{
		if (is_Me)
		{
			// Counts the shot in the running event's water-fight statistics, but only when the
			// event's current script step has command 360.
			if (Events.Singletone.initEventThis != null)
			{
				if (Events.Singletone.initEventThis.SCR[Events.Singletone.initEventThis.EXE].cmd == 360) Events.Singletone.initEventThis.SCR[Events.Singletone.initEventThis.EXE].waterMultiPhase.statistics[WaterFightCondiotonType.ShotsMade] += 1;
			}
		}
		
		
		// The ammo's _UnvrsalSysIndex selects the projectile prefab used by FillCanonBalls; an
		// index outside AllSnarTypeList aborts with 0 before either side is touched.
		if(CanonTovar._UnvrsalSysIndex < T_Core.MySelf.AllSnarTypeList.Length)
		{
			CanonBall_pref = T_Core.MySelf.AllSnarTypeList[CanonTovar._UnvrsalSysIndex];
		}
		else
		{
			return 0;
		}

		int ReturnINFO = 0;

		// The left side fires only if its first target exists, is not DEFEATED, and has a
		// FracIndex more than 50 away from this ship's.
		if (LeftBort && Telegraph_LEFT.MyTargets[0] != null)
			if(!Telegraph_LEFT.MyTargets[0].DEFEATED)
				if(Mathf.Abs(Telegraph_LEFT.MyTargets[0].FracIndex - FracIndex) > 50)
		{
			telegrCulldownL = 7.0f;

			// No broadside may hit the ship currently being boarded; finding it anywhere in the
			// target list aborts the whole call.
			if (UnderAbordage != null) {
				for(int i = 0; i < Telegraph_LEFT.MyTargets.Length; i++)
				{
					if(Telegraph_LEFT.MyTargets[i] == UnderAbordage)
					{
						return 0;
					}
				}
			}

			if(is_Me)
			{
				NewControlling.NoShootsYet = false;
				T_Core.MySelf.PutTeamScreem(transform.position);

				NewControlling.SelectedAmunition_indexDEC = SavesManager.Profile.selectedAmunition_index;
			}
			
			// Salvo size comes first from ShootCount, then from the player's config, then from
			// ParamsLink, and otherwise from MyShootPointCount. The ParamsLink branch sets only
			// ZalpLeft and leaves ZalpLeftMAX unchanged.
			if(ShootCount != -1)
			{
				ZalpLeftMAX = ZalpLeft = ShootCount;
			}
			else if(is_Me)
			{
				ZalpLeftMAX = ZalpLeft = ConfigPanel.__CanonsShootCount;
			}
			else if(ParamsLink != null)
			{
				ZalpLeft = ParamsLink.Base_Shoot_count;
			}
			else
			{
				ZalpLeftMAX = ZalpLeft = MyShootPointCount;
			}
			
			ZalpLeft_CANON_TOVAR = CanonTovar;
	
			// ConvergenceT is a precision penalty based on how this ship's heading lines up with
			// the target's heading. Towers skip it and keep 0.
			int ConvergenceT = 0;
			if(!Telegraph_LEFT.MyTargets[0].IsTower)
			{
				float RotSub = Telegraph_LEFT.MyTargets[0].Ship_RotationCurr;
				float ME_rotA = Ship_RotationCurr;
				float ME_rotB = Ship_RotationCurr - H_math.PI;
				int FRONT = 0;
				int BACK = 0;
				
				// Each call that returns nonzero adds points, 5, 5, 5 and 15, for a maximum of 30.
				// FRONT measures against this ship's heading, and BACK against the heading turned
				// by PI.
				float rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotA, RotSub, 0.2617994f);
				if (rot != 0) FRONT += 5;
				rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotA, RotSub, 0.61086524f);
				if (rot != 0) FRONT += 5;
				rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotA, RotSub, 0.87266463f);
				if (rot != 0) FRONT += 5;
				rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotA, RotSub, 1.9198622f);
				if (rot != 0) FRONT += 15;
				rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotB, RotSub, 0.2617994f);
				if (rot != 0) BACK += 5;
				rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotB, RotSub, 0.61086524f);
				if (rot != 0) BACK += 5;
				rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotB, RotSub, 0.87266463f);
				if (rot != 0) BACK += 5;
				rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotB, RotSub, 1.9198622f);
				if (rot != 0) BACK += 15;
				
				ConvergenceT = 0;
				// BACK is compared with the already divided FRONT value. For example, FRONT 30
				// gives 10; then BACK 15 is greater than 10 and replaces it with 5.
				if (FRONT > ConvergenceT) ConvergenceT = FRONT / 3;
				if (BACK > ConvergenceT) ConvergenceT = BACK / 3;
			}
			
			// Player-only statistics: every ball fired, poison ammo (_damage_TYPE 1), and ammo
			// whose sail damage beats both hull and crew damage.
			if(is_Me)
			{
				SavesManager.Statictics.canonballsShoot += ZalpLeft;
				if (CanonTovar._damage_TYPE == 1) SavesManager.Statictics.SNAKE_pois_canonb += ZalpLeft;
				if (CanonTovar._damage_parus > CanonTovar._damage_case)
					if (CanonTovar._damage_parus > CanonTovar._damage_team)
						SavesManager.Statictics.SPIDER_knipp_canonb += ZalpLeft;

				// Precision is a hit chance in percent. The zone adjusts it: 0 adds 20, 1 adds
				// nothing, 2 subtracts 20. For example, ShootPrecission_z 60 with ConvergenceT 10
				// in zone 0 gives 70.
				if(Telegraph_LEFT.MyTargZone[0] == 0)
				{
					ZalpLeft_Precission = ShootPrecission_z - ConvergenceT + 20; //back
				}
				else if(Telegraph_LEFT.MyTargZone[0] == 1)
				{
					ZalpLeft_Precission = ShootPrecission_z - ConvergenceT; 		//middle
				}
				else
				{
					// For the player, any zone other than 0 or 1 counts toward HAWK_far_shoot and
					// can earn the +20 bonus from Journal.hawk. Only zone 2 sets a new base value.
					if(Telegraph_LEFT.MyTargZone[0] == 2)
						ZalpLeft_Precission = ShootPrecission_z - ConvergenceT - 20; 	//fore	factor
					
					SavesManager.Statictics.HAWK_far_shoot += ZalpLeft;
						
					if (Journal.hawk >= 100)
						ZalpLeft_Precission += 20;
				}
			}
			else
			{
				if(Telegraph_LEFT.MyTargZone[0] == 0)
				{
					ZalpLeft_Precission = ShootPrecission_z - ConvergenceT + 20; //back
				}
				else if(Telegraph_LEFT.MyTargZone[0] == 1)
				{
					ZalpLeft_Precission = ShootPrecission_z - ConvergenceT; 		//middle
				}
				else if(Telegraph_LEFT.MyTargZone[0] == 2)
				{
					ZalpLeft_Precission = ShootPrecission_z - ConvergenceT - 20; 	//fore
				}
			}

			// Target-side scaling treats the settings value as a percentage. Continuing the
			// example, 70 against the player with __PrecissionOnUs 50 gives 35.
			if(Telegraph_LEFT.MyTargets[0].is_Me)
			{
				ZalpLeft_Precission = ZalpLeft_Precission * 0.01f * ConfigPanel.__PrecissionOnUs;
			}
			else if(Telegraph_LEFT.MyTargets[0].ParamsLink != null)
			{
				ZalpLeft_Precission = ZalpLeft_Precission * 0.01f * Telegraph_LEFT.MyTargets[0].ParamsLink._PrecissionOnUs;
			}


			// The caller multiplier and the weather offset are applied after target scaling, so
			// they compound with it.
			ZalpLeft_Precission *= Prec_mul;
			ZalpLeft_Precission *= WeatherController.WEA_PrecissinOffset;

			// A positive value passed in from the network replaces the local result, so a replayed
			// shot uses the sender's precision.
			if(MultiplayerPrecission > 0)
			{
				ZalpLeft_Precission = MultiplayerPrecission;
			}


			if(is_Me)
			{
				// Adds the salvo size times the hit percentage, rounded; for example, 10 balls at
				// 30 adds 3.
				SavesManager.Statictics.canonballsMiss += Mathf.RoundToInt(ZalpLeft * 0.01f * ZalpLeft_Precission);
			}

			TargetLeft = Telegraph_LEFT.MyTargets[0].gameObject;
			// The alarm bell sounds only when the player is the target, and AlarmBellT being set
			// to 7 keeps it from repeating until that timer runs down.
			if(Telegraph_LEFT.MyTargets[0].is_Me)
			if(T_Core.AlarmBellT <= 0)
			{
				T_Core.AlarmBellT = 7;
			
				H_Sound_Music.PlayClipAt(T_Core.MySelf.AlarmBell, Telegraph_LEFT.MyTargets[0].transform.position, Random.Range(0.18f, 0.23f), 3, 20);
			}

			ReturnINFO = 1;		//Left

			// The RPC is sent after the multiplayer override, so it carries the final precision
			// and salvo size.
			if(SendMultiplayer)
			if(Telegraph_LEFT != null)
			{
				H_Network.ShootRPC_call_Left(
							UniqueID,
							Telegraph_LEFT.MyTargets[0].UniqueID,
							CanonTovar._SysIndex,
							Telegraph_LEFT.MyTargZone[0],
							ZalpLeft_Precission,
							ZalpLeft
				);
			}


			int __idamage;
			// Spawns the salvo; for the player, the summed damage of the hits is shown as a popup
			// over the target's marker.
			FillCanonBalls(canonBallsLeft, ZalpLeft, ZalpLeft_Precission, ZalpLeft_CANON_TOVAR, TargetLeft.GetComponent<Ship>(), out __idamage);

			if(is_Me)
				if(__idamage > 0)
				ShowDamageDeal (__idamage,  TargetLeft.GetComponent<Ship>().MyMarker.transform);

		}
		// Mirrors the left side. Unlike the left, it also null-checks Telegraph_RIGHT itself.
		if (RightBort && Telegraph_RIGHT != null && Telegraph_RIGHT.MyTargets[0] != null)
			if(!Telegraph_RIGHT.MyTargets[0].DEFEATED)
			if(Mathf.Abs(Telegraph_RIGHT.MyTargets[0].FracIndex - FracIndex) > 50)
				{
					telegrCulldownR = 7.0f;

					if (UnderAbordage != null) {
						for(int i = 0; i < Telegraph_RIGHT.MyTargets.Length; i++)
						{
							if(Telegraph_RIGHT.MyTargets[i] == UnderAbordage)
							{
								// Returning here gives 0 even when the left side has already fired
								// in this call.
								return 0;
							}
						}
					}

					if(is_Me)
					{
						NewControlling.NoShootsYet = false;
						T_Core.MySelf.PutTeamScreem(transform.position);
						
						NewControlling.SelectedAmunition_indexDEC = SavesManager.Profile.selectedAmunition_index;
					}

					if(ShootCount != -1)
					{
						ZalpRightMAX = ZalpRight = ShootCount;
					}
					else if(is_Me)
					{
						ZalpRightMAX = ZalpRight = ConfigPanel.__CanonsShootCount;
					}
					else if(ParamsLink != null)
					{
						// As on the left side, only ZalpRight is set from ParamsLink.
						ZalpRight = ParamsLink.Base_Shoot_count;
					}
					else
					{
						ZalpRightMAX = ZalpRight = MyShootPointCount;
					}

					ZalpRight_CANON_TOVAR = CanonTovar;
				
					int ConvergenceT = 0;
					if(!Telegraph_RIGHT.MyTargets[0].IsTower)
					{
						float RotSub = Telegraph_RIGHT.MyTargets[0].Ship_RotationCurr;
						float ME_rotA = Ship_RotationCurr;
						float ME_rotB = Ship_RotationCurr - H_math.PI;
						int FRONT = 0;
						int BACK = 0;
						
						float rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotA, RotSub, 0.2617994f);
						if (rot != 0) FRONT += 5;
						rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotA, RotSub, 0.61086524f);
						if (rot != 0) FRONT += 5;
						rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotA, RotSub, 0.87266463f);
						if (rot != 0) FRONT += 5;
						rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotA, RotSub, 1.9198622f);
						if (rot != 0) FRONT += 15;
						rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotB, RotSub, 0.2617994f);
						if (rot != 0) BACK += 5;
						rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotB, RotSub, 0.61086524f);
						if (rot != 0) BACK += 5;
						rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotB, RotSub, 0.87266463f);
						if (rot != 0) BACK += 5;
						rot = H_math.AngularInterpol_RAD_noTimeFactor(ME_rotB, RotSub, 1.9198622f);
						if (rot != 0) BACK += 15;
						
						ConvergenceT = 0;
						if (FRONT > ConvergenceT) ConvergenceT = FRONT / 3;
						if (BACK > ConvergenceT) ConvergenceT = BACK / 3;
					}

			if(is_Me)
			{
						SavesManager.Statictics.canonballsShoot += ZalpRight;
						if (CanonTovar._damage_TYPE == 1) SavesManager.Statictics.SNAKE_pois_canonb += ZalpRight;
						if (CanonTovar._damage_parus > CanonTovar._damage_case)
							if (CanonTovar._damage_parus > CanonTovar._damage_team)
								SavesManager.Statictics.SPIDER_knipp_canonb += ZalpRight;

						if(Telegraph_RIGHT.MyTargZone[0] == 0)
						{
							ZalpRight_Precission = ShootPrecission_z - ConvergenceT + 20;			//back
						}
					else if(Telegraph_RIGHT.MyTargZone[0] == 1)
					{
						ZalpRight_Precission = ShootPrecission_z - ConvergenceT;			//middle
					}
					else if(Telegraph_RIGHT.MyTargZone[0] == 2)
					{
						ZalpRight_Precission = ShootPrecission_z - ConvergenceT - 20;		//fore	factor
						
						SavesManager.Statictics.HAWK_far_shoot += ZalpRight;
						
						if (Journal.hawk >= 100)
							ZalpRight_Precission += 20;
					}
			}
			else
			{
				if(Telegraph_RIGHT.MyTargZone[0] == 0)
				{
					ZalpRight_Precission = ShootPrecission_z - ConvergenceT + 20;			//back
				}
				else if(Telegraph_RIGHT.MyTargZone[0] == 1)
				{
					ZalpRight_Precission = ShootPrecission_z - ConvergenceT;			//middle
				}
				else if(Telegraph_RIGHT.MyTargZone[0] == 2)
				{
					ZalpRight_Precission = ShootPrecission_z - ConvergenceT - 20;		//fore	factor
				}
			}

					if(Telegraph_RIGHT.MyTargets[0].is_Me)
					{
						ZalpRight_Precission = ZalpRight_Precission * 0.01f * ConfigPanel.__PrecissionOnUs;
					}
					else if(Telegraph_RIGHT.MyTargets[0].ParamsLink != null)
					{
						ZalpRight_Precission = ZalpRight_Precission * 0.01f * Telegraph_RIGHT.MyTargets[0].ParamsLink._PrecissionOnUs;
					}

					ZalpRight_Precission *= Prec_mul;
					ZalpRight_Precission *= WeatherController.WEA_PrecissinOffset;



					if(MultiplayerPrecission > 0)
					{
						ZalpRight_Precission = MultiplayerPrecission;
					}

					if(is_Me)
					{
						SavesManager.Statictics.canonballsMiss += Mathf.RoundToInt(ZalpRight * 0.01f * ZalpRight_Precission);
					}

					TargetRight = Telegraph_RIGHT.MyTargets[0].gameObject;
					if(Telegraph_RIGHT.MyTargets[0].is_Me)
					if(T_Core.AlarmBellT <= 0)
					{
						T_Core.AlarmBellT = 7;
					
						H_Sound_Music.PlayClipAt(T_Core.MySelf.AlarmBell, Telegraph_RIGHT.MyTargets[0].transform.position, Random.Range(0.18f, 0.23f), 3, 20);
					}

					// When both sides fire, this overwrites the left result, so the caller sees
					// -1.
					ReturnINFO = -1;		//Right

					if(SendMultiplayer)
					if(Telegraph_RIGHT != null)
					{
						H_Network.ShootRPC_call_Right(
									UniqueID,
									Telegraph_RIGHT.MyTargets[0].UniqueID,
									CanonTovar._SysIndex,
									Telegraph_RIGHT.MyTargZone[0],
									ZalpRight_Precission,
									ZalpRight
						);
					}
					

					int __idamage;
					FillCanonBalls(canonBallsRight, ZalpRight, ZalpRight_Precission, ZalpRight_CANON_TOVAR, TargetRight.GetComponent<Ship>(), out __idamage);
					
					if(is_Me)
						if(__idamage > 0)
						ShowDamageDeal (__idamage,  TargetRight.GetComponent<Ship>().MyMarker.transform);

				}
		return ReturnINFO;
	}

	#region shooting
	/// <summary>
	/// Destroys and clears the previous salvo in the collection, then creates zalpCount inactive
	/// balls from CanonBall_pref. Each ball rolls independently against the precision, and
	/// damageDeal sums the defended hull damage of the hits only.
	/// </summary>
	void FillCanonBalls(List<CanonBall> canonBallsCollection, int zalpCount, float zalpPrecission, Tovar canonTovar, Ship target, out int damageDeal) {
		foreach (var canonBall in canonBallsCollection)
		{
			if (canonBall)
			{
				Destroy(canonBall.gameObject);
			}
		}
		canonBallsCollection.Clear();
		damageDeal = 0;
		for(int i = 0; i < zalpCount; i++) {
			var CanonBall = Instantiate(CanonBall_pref).GetComponent<global::CanonBall>();
			CanonBall.gameObject.SetActive(false);
			CanonBall.Owner = this;
			CanonBall.CanonTovar = canonTovar;
			
			float ZalpPrecission_t = zalpPrecission;
			// The player gets +15 for each ball against a target whose weak areas are spotted; a
			// positive BlindTimer then overrides everything to 3.
			if (is_Me && target.Spoted_weak_areas) ZalpPrecission_t += 15;
			
			if (BlindTimer > 0) ZalpPrecission_t = 3;
			
			// A roll in 0–100 above the precision is a miss: the ball flies toward the target's
			// transform and is marked ToWater.
			if(Random.Range(0f, 100f) > ZalpPrecission_t)
			{
				CanonBall.FlyTo = target.transform;
				CanonBall.ToWater = true;
			} 
			else
			{
				var shootTarget = target.MyShootTargets;
				// During boarding mode with the target under boarding, hits aim at crew spawn
				// points instead of the ship's shoot targets. Each hit also spawns a land-shoot
				// effect and clears the ball's own hit effects.
				if (target.UnderAbordage != null && Explore.AbordageMode) {
					shootTarget = target.CrewSpounPoints;
				}
				// Random.Range with ints excludes the upper bound, so this picks one existing
				// child.
				CanonBall.FlyTo = shootTarget.GetChild(UnityEngine.Random.Range(0, shootTarget.childCount)).transform;
				if (target.UnderAbordage != null && Explore.AbordageMode) {
					var damageEffect = Instantiate(Explore.Singletone.HitFromShipTelegraph, 
					                               CanonBall.FlyTo.position + Vector3.up * 0.005f, H_math.ZeroAngle);
					var landShoot = damageEffect.GetComponent<LandShoot>();
					landShoot.shoot = true;
					landShoot.timer = 1.2f;
					CanonBall.HitFX_layer1 = null;
					CanonBall.HitFX_layer2 = null;
					CanonBall.HitFX_layer3 = null;
				}
				CanonBall.FlyToMiss = CanonBall.FlyTo.position;
				CanonBall.target = target.gameObject;
				CanonBall.targetAsShip = target;
				CanonBall.ToWater = false;
				
				// Only hits add damage, using the target's defence-adjusted value for this ball's
				// DamageCase.
				damageDeal += target.GetDmgCaseWithDefence(CanonBall.DamageCase);
			}
			
			canonBallsCollection.Add(CanonBall);
		}
	}
	/// <summary>
	/// Shows the damage number in red, offset from the given parent transform.
	/// </summary>
	void ShowDamageDeal(int damageDeal, Transform parent)
	{
		H_Message.ShowPopupMessage(damageDeal.ToString(), Color.red, parent, new Vector3(0, 30, -75));
	}
	#endregion

	#region destroy

	/// <summary>
	/// Unity calls this when the ship object is destroyed; all teardown is in DesroyObj.
	/// </summary>
	void OnDestroy() {
		DesroyObj();
	}
	/// <summary>
	/// Destroys objects tied to this ship, including telegraphs, marker, detail case, boarding
	/// areas, pirate, all decor arrays and child objects. It calls RecalcShipList, destroys any
	/// cannonballs still held by either side, and then forces a garbage collection.
	/// </summary>
	private void DesroyObj() {
		if(Wave1 != null) {
			Destroy (Wave1);
			Destroy (Wave2);
		}
		
		if(Telegraph_LEFT != null) {
			Destroy (Telegraph_LEFT.gameObject);
		}
		if(Telegraph_RIGHT != null) {
			Destroy (Telegraph_RIGHT.gameObject);
		}
		
		if(CaseDET != null) {
			Destroy(CaseDET);
		}
		
		if(MyMarker != null) {
			Destroy(MyMarker);
		}
		
		RecalcShipList();
		
		for(int i = 0; i < gameObject.transform.childCount; i++)
		{
			Destroy(gameObject.transform.GetChild(i).gameObject);
		}
		
		if(BoardingArea1 != null)
		{
			Destroy(BoardingArea1.gameObject);
		}
		if(BoardingArea2 != null)
		{
			Destroy(BoardingArea2.gameObject);
		}
		if(PirateOnShip != null)
		{
			Destroy(PirateOnShip.gameObject);
		}
		
		if(Decor_NOSE != null)
		for(int i = 0; i < Decor_NOSE.Length; i++)
		{
			if(Decor_NOSE[i] != null)
			{
				Destroy(Decor_NOSE[i].gameObject);
			}
		}
		if(Decor_BORT != null)
		for(int i = 0; i < Decor_BORT.Length; i++)
		{
			if(Decor_BORT[i] != null)
			{
				Destroy(Decor_BORT[i].gameObject);
			}
		}
		if(Decor_AURA != null)
		for(int i = 0; i < Decor_AURA.Length; i++)
		{
			if(Decor_AURA[i] != null)
			{
				Destroy(Decor_AURA[i].gameObject);
			}
		}
		if(Decor_WATR != null)
		for(int i = 0; i < Decor_WATR.Length; i++)
		{
			if(Decor_WATR[i] != null)
			{
				Destroy(Decor_WATR[i].gameObject);
			}
		}
		if(Decor_PTCH != null)
		for(int i = 0; i < Decor_PTCH.Length; i++)
		{
			if(Decor_PTCH[i] != null)
			{
				Destroy(Decor_PTCH[i].gameObject);
			}
		}
		
		// Union merges both side lists, so each ball is visited once.
		foreach (var canonBall in H_CollectionsUtils.Enumerable.Union(canonBallsLeft, canonBallsRight))
		{
			if (canonBall)
			{
				Destroy(canonBall.gameObject);
			}
		}
		
		System.GC.Collect();
	}
	#endregion
	
	/// <summary>
	/// Recursively sets every descendant of go to layer 1. At every level of the recursion it then
	/// puts the case LOD, detail case, detail mast and sails renderer objects on layer 14, so those
	/// end on 14 even though they are descendants.
	/// </summary>
	private void changeLayer(Transform go)
	{
		for(int i = 0; i < go.childCount; i++)
		{
			go.GetChild(i).gameObject.layer = 1;
			changeLayer(go.GetChild(i).transform);
		}

		if (CaseLOD) CaseLOD.layer = 14;
		if (CaseDET) CaseDET.layer = 14;
		if (CaseDET_Macht) CaseDET_Macht.layer = 14;
		
		if(ParusesRenderer) ParusesRenderer.gameObject.layer = 14;
	}

}
