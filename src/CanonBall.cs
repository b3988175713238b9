/*
 * Flies a cannonball from its start position toward a target transform, or toward a miss point,
 * along a straight line with a sine arc added. Each frame, FlyProc advances by 9.5 units per
 * second until it reaches dst, the distance to FlyTo's current position, which is recomputed every
 * frame. A shot into the water makes a splash and is removed. A shot that reaches a target's
 * active shield spawns a shield effect and applies no damage. Any other hit applies CanonTovar
 * damage according to who fired it, plus light, effects, camera shake and sound.
 */
using UnityEngine;

public class CanonBall : MonoBehaviour
{
    /// <summary>
    /// DamageCase returns 0 when targetAsShip is unset, and Update reads CanonTovar only when it is
    /// non-null.
    /// </summary>
    public Tovar CanonTovar;
	public Vector3 FlyFrom;
	public Transform FlyTo;
	public Vector3 FlyToMiss;
	/// <summary>
	/// When set, the path ends at FlyToMiss, but dst is still measured to FlyTo.position, so the
	/// ball lands at FlyToMiss exactly when FlyProc reaches dst.
	/// </summary>
	public bool ToWater=false;
    public bool ToWaterNoSoundOrFx = false;
	public GameObject target=null;
	/// <summary>
	/// Must be set whenever target is set, because the shield tests read Artef_Shld from it.
	/// </summary>
	public Ship targetAsShip;
	public GameObject HitFX_layer1;
	public GameObject HitFX_layer2;
	public GameObject HitFX_layer3;

	float dst;
	float FlyProc;
	void Start()
	{
		FlyFrom = transform.position;
		FlyProc=0;
	}

	public Ship Owner;

	/// <summary>
	/// A tower takes the largest of the three damage values, for example case 10, parus 25, team 5
	/// gives 25; any other ship takes the case value.
	/// </summary>
	public int DamageCase
	{
		get
		{
			if (targetAsShip)
			{
				return targetAsShip.IsTower ? Mathf.Max(CanonTovar._damage_case, CanonTovar._damage_parus, CanonTovar._damage_team) : CanonTovar._damage_case;
			}
			return 0;
		}
	}

	void Update()
	{
        // If the target transform is destroyed mid-flight, the ball removes itself instead of
        // reading a missing position.
        if (FlyTo == null)
        {
            Destroy(gameObject);
            return;
        }
		dst=H_math.FindDistance3D(FlyFrom,FlyTo.position);
		if (FlyProc < dst)
		{

			// At 9.5 units per second, a dst of 19 takes about two seconds of flight.
			FlyProc+=9.5f*Time.deltaTime;

			if (FlyProc>=dst)
			{
				if (ToWater)
				{
                    if (!ToWaterNoSoundOrFx)
                    {
                        // Random.Range with ints excludes the upper bound, so 7, 8 or 9 out of 0
                        // to 9 gives true 30% of the time.
                        T_Core.MySelf.PutSmallWaterSplash(FlyToMiss + new Vector3(0, 0.05f, 0), Random.Range(0, 10) > 6 ? true : false);
                    }
					Destroy(gameObject);
				} else
				{
					if (target!=null)
					{
						// This is the arrival point on the straight line; the arc offset is zero
						// here because its sine is at the end of its half cycle.
						Vector3 currentPosition=FlyFrom + (FlyTo.position - FlyFrom) / dst * FlyProc;
						Vector3 shieldCenter=target.transform.position;
						// The cheap per-axis 0.8 test runs before the 0.7 distance test.
						if ((targetAsShip.Artef_Shld > 0f) && (Mathf.Abs(shieldCenter.x-currentPosition.x)<0.8f) && (Mathf.Abs(shieldCenter.z-currentPosition.z)<0.8f) && (H_math.FindDistance3D_opt(shieldCenter, currentPosition)<0.7f))
						{
							Vector3 forHit=(shieldCenter-currentPosition);
							// The hit point sits 0.77 from the shield centre toward the ball, with
							// x scaled by 0.7, and its yaw is converted from radians to degrees.
							forHit=forHit.normalized*0.77f;
							forHit.x*=0.7f;
							Vector3 HitPos=target.transform.position-forHit;
							Instantiate(T_Core.MySelf.HitFX_Shield, HitPos, Quaternion.Euler(0f, H_math.GetAngle2D(HitPos.x,HitPos.z,shieldCenter.x,shieldCenter.z)/H_math.PI*180f, 0f));
							T_Core.MySelf.PutShieldHit(HitPos);
							Destroy(gameObject);
						}  else
						{
							H_light.PutLight(FlyTo.position, 0.5f, Random.Range(9,12), H_light.colorMeteorFire);
							int partHealthHp = targetAsShip.case_HP.Get();
							if (CanonTovar != null)
							{
								if (Owner.is_Me)
								{
                                    // при попадании в Ай-мишень - ущерб равен максимальному урону от этого типа оружия
                                    if (targetAsShip.IsTower)
                                    {
                                        // Same maximum as DamageCase, and it is applied as hull
                                        // damage only.
                                        int _damage = CanonTovar._damage_case;

                                        if (CanonTovar._damage_parus > _damage)
                                        {
                                            _damage = CanonTovar._damage_parus;
                                        }
                                        if (CanonTovar._damage_team > _damage)
                                        {
                                            _damage = CanonTovar._damage_team;
                                        }

                                        targetAsShip.DamageShip
                                        (
                                            _damage, 0, 0,
                                            CanonTovar._damage_TYPE,
                                            true,
                                            true
                                        );

                                    }
                                    else if (Journal.spider > 100)
                                    {
                                        // Sail damage is doubled once Journal.spider exceeds 100.
                                        targetAsShip.DamageShip
                                        (
                                            CanonTovar._damage_case,
                                            CanonTovar._damage_parus * 2,
                                            CanonTovar._damage_team,
                                            CanonTovar._damage_TYPE,
                                            true,
                                            true

                                        );
                                    }
									 else
									{
										targetAsShip.DamageShip
										(
											CanonTovar._damage_case,
											CanonTovar._damage_parus,
											CanonTovar._damage_team,
											CanonTovar._damage_TYPE,
											true,
											true
											
										);
									}


								} else
								{
									// Shots not fired by the local player damage only a non-tower
									// with a MultiplayerName of two characters or fewer, or a
									// tower when the shooter is AI; the last argument is false
									// here.
									if ((targetAsShip.MultiplayerName.Length<=2 && !targetAsShip.IsTower) ||
                                        (targetAsShip.IsTower && Owner.is_AI))
									{
										targetAsShip.DamageShip(CanonTovar._damage_case, CanonTovar._damage_parus, CanonTovar._damage_team, CanonTovar._damage_TYPE, true, false);
									}
								}

							}
							if (HitFX_layer1 != null)
							{
								Instantiate(HitFX_layer1, FlyTo.position, H_math.ZeroAngle);
							}

							if (HitFX_layer2 != null)
							{
								// Only 18 or 19 pass, so this effect appears 10% of the time;
								// layer 3 and the hit sound below each pass 40% of the time, on 6
								// to 9.
								if (Random.Range(0, 20)>17)
								{
								Instantiate(HitFX_layer2, FlyTo.position, H_math.ZeroAngle);
								}
							}

							if (HitFX_layer3 != null)
							{
								if (Random.Range(0, 10)>5)
								{
									Instantiate(HitFX_layer3, FlyTo.position, H_math.ZeroAngle);
								}
							}
							//final hit to - target ship:
							//-----------------------------

							targetAsShip.lastHitedBy=this.Owner;
							if (targetAsShip.is_Me)
							{
								H_camera.ShakeOnce(2f);
							}
							if (Random.Range(0, 10) > 5)
							{
								// Picks one of the first five Hit clips.
								H_Sound_Music.PlayClipAt(T_Core.MySelf.Hit[Random.Range(0, 5)], FlyTo.position, 1f, 2.2f, 15f);
							}
						}
					}
					if (gameObject != null)
                    {
                        DestroyImmediate(gameObject);
                    }

				}
			} else
			{
				Vector3 newPos=new Vector3(0f,0f,0f);
				if (ToWater)
				{
					newPos=FlyFrom + (FlyToMiss - FlyFrom) / dst * FlyProc;
					// sin(PI*FlyProc/dst) is zero at both ends and peaks at midflight, so a dst of
					// 10 lifts the ball 0.2 up and shifts it 0.2 in negative z at the midpoint.
					newPos.z-=H_math.RADsin(H_math.PI/dst*FlyProc)*dst*0.02f;
					newPos.y+=H_math.RADsin(H_math.PI/dst*FlyProc)*dst*0.02f;
				} else
				{
					newPos=FlyFrom +( FlyTo.position - FlyFrom) / dst * FlyProc;
					newPos.z-=H_math.RADsin(H_math.PI/dst*FlyProc)*dst*0.02f;
					newPos.y+=H_math.RADsin(H_math.PI/dst*FlyProc)*dst*0.02f;
				}
				transform.position=newPos;

				// Same shield test as on arrival, applied to the actual arced position so a
				// shielded target can stop the ball mid-flight.
				if (target != null)
				{
					if (!ToWater)
					{
						Vector3 currentPosition=transform.position;
						Vector3 shieldCenter=target.transform.position;
						if ((targetAsShip.Artef_Shld > 0f) && (Mathf.Abs(shieldCenter.x-currentPosition.x)<0.8f) && (Mathf.Abs(shieldCenter.z-currentPosition.z)<0.8f))
						{
							float curr_dst=H_math.FindDistance3D_opt(shieldCenter, currentPosition);
							if (curr_dst<0.7f)
							{
								Vector3 forHit=(shieldCenter-currentPosition);
								forHit=forHit.normalized*0.77f;
								forHit.x*=0.7f;

								Vector3 HitPos=target.transform.position-forHit;
								Instantiate(T_Core.MySelf.HitFX_Shield, HitPos, Quaternion.Euler(0f, H_math.GetAngle2D(HitPos.x,HitPos.z,shieldCenter.x,shieldCenter.z)/H_math.PI*180f, 0f));
								T_Core.MySelf.PutShieldHit(HitPos);
                                DestroyImmediate(gameObject);
							}
						}


					}
				}

			}
		}

	}
}
