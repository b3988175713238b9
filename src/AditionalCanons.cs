/*
 * Adds an extra cannon battery to the Ship on its parent object. It fires a short volley once a
 * target in its telegraph cone has stayed there for over two seconds. Update runs UpdateTelegraph
 * and then UpdateShots each frame. UpdateTelegraph shows the cone, counts down the reload and
 * times the aim; when the aim completes, it arms a volley by setting shoots, SeconsShoot and
 * TargetLinkSeconShoot. UpdateShots then spends that volley one ball at a time. While the ship is
 * defeated or the fight UI is hidden, Reload is held at zero.
 */
using UnityEngine;
public class AditionalCanons : MonoBehaviour
{
    public Transform MyShootPoints;
    public bool FrontCanons = true;
    #region Var
    /// <summary>
    /// Reload is the seconds left before another volley can be armed: 10 after each volley, and
    /// held at 2 during the tutorial. PrecisProc is the continuous time a qualifying target has
    /// been in the cone. shoots is the number of balls left in the current volley, and SeconsShoot
    /// is the wait before the next ball.
    /// </summary>
    Telegraph MyTeleg;
    Ship MyShip;
    float Reload;
    float PrecisProc;
    int shoots = 0;
    float SeconsShoot;

    /// <summary>
    /// Holds the target chosen when a volley is armed; it is cleared after the last ball of that
    /// volley.
    /// </summary>
    Ship TargetLinkSeconShoot;
    #endregion

    #region Start
    void Start()
    {
        MyShootPoints.gameObject.SetActive(false);
        MyTeleg = GetComponent<Telegraph>();
        // The ship is read from the parent, so this component must sit on a direct child of a
        // Ship.
        MyShip = transform.parent.GetComponent<Ship>();
        MyTeleg.SetVisible(false);
        MyTeleg.SetParams_Cone(7.5f, 7f);
    }
    #endregion
    #region Update
    void Update()
    {
        // UpdateShots is skipped here too, so an armed volley pauses until the ship is no longer
        // defeated.
        if (MyShip.DEFEATED)
        {
            MyTeleg.SetVisible(false);
            Reload = 0f;
            return;
        }


        UpdateTelegraph();
        UpdateShots();
    }

    void UpdateTelegraph()
    {
        if (!NEW_UI_aditional.singletne.UI_fight.activeSelf)
        {
            MyTeleg.SetVisible(false);
            Reload = 0;
            return;
        }

        // The cone is shown only for the player's ship, or for the ship nearest to it, and only
        // when ready outside the tutorial.
        if (MyShip.is_Me || (T_Core.MyShip.NearestEnemyShip == MyShip))
            MyTeleg.SetVisible(!TUT.TUT_enabled && (Reload <= 0f));
        else MyTeleg.SetVisible(false);


        if (TUT.TUT_enabled) Reload = 2f; //во время тутора прикраиватели не работают
        else if (Reload > 0) Reload -= Time.deltaTime;

        // Aim time grows only while ready and while a target's FracIndex differs from this ship's
        // by 50 or more. Any frame that fails this resets PrecisProc to zero, so the two seconds
        // must be unbroken.
        if ((Reload <= 0f) && ((MyTeleg.MyTargets[0] != null) || (MyTeleg.MyTargets[1] != null)))
        {
            if ((Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) >= 50)
                || ((MyTeleg.MyTargets[1] != null) && (Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[1].FracIndex) >= 50)))
            {
                PrecisProc += Time.deltaTime;
            }
            else PrecisProc = 0f;
        }
        else PrecisProc = 0f;

        if (PrecisProc > 2f)
            if ((MyTeleg.MyTargets[0] != null) || (MyTeleg.MyTargets[1] != null))
            {
                if ((Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) >= 50)
                       || ((MyTeleg.MyTargets[1] != null) && (Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[1].FracIndex) >= 50)))
                {
                    // Target 0 is preferred. Example: with own FracIndex 10, target 0 at 30 (a
                    // difference of 20) and target 1 at 80 (a difference of 70), target 1 is
                    // chosen.
                    TargetLinkSeconShoot = MyTeleg.MyTargets[0];
                    if ((Mathf.Abs(MyShip.FracIndex - MyTeleg.MyTargets[0].FracIndex) < 50)
                        && (MyTeleg.MyTargets[1] != null)) TargetLinkSeconShoot = MyTeleg.MyTargets[1];

                    Reload = 10f;

                    // The player's ship fires four balls and other ships three.
                    if (MyShip.is_Me) shoots = 4;
                    else shoots = 3;

                    // A zero wait lets UpdateShots fire the first ball in this same frame.
                    SeconsShoot = 0;
                    PrecisProc = 0;
                    MyTeleg.SetVisible(false);
                }

            }
    }

    void UpdateShots()
    {
        if (shoots <= 0) return;

        SeconsShoot -= Time.deltaTime;
        if (SeconsShoot > 0) return;



        // The muzzle point is a random child of MyShootPoints.
        Vector3 ShootPoint = MyShootPoints.transform.GetChild(UnityEngine.Random.Range(0, MyShootPoints.childCount - 1)).transform.position;

        H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], ShootPoint, 1f, 1.5f, 15f);

        // FrontCanons picks the muzzle effect's yaw: the ship's heading plus 180 degrees, or the
        // heading itself.
        if (FrontCanons)
        {
            Instantiate(MyShip.Shoot, ShootPoint, Quaternion.Euler(0f, MyShip.Ship_RotationCurr360 + 180f, 0f));
        }
        else
        {
            Instantiate(MyShip.Shoot, ShootPoint, Quaternion.Euler(0f, MyShip.Ship_RotationCurr360, 0f));
        }

        {
            H_light.PutLight(ShootPoint, 0.5f, Random.Range(9, 14), H_light.colorCanonFire);
            // The ball is taken from the second ammo type and carries the owning ship and knippel
            // ammo.
            GameObject CanonBall = (GameObject)Instantiate(T_Core.MySelf.AllSnarTypeList[1], ShootPoint, H_math.ZeroAngle);
            CanonBall Pricel = CanonBall.GetComponent<CanonBall>();
            Pricel.Owner = MyShip;
            Pricel.CanonTovar = TowarListLoad.FreeAmmoKnippel;

            {
                // The last ball of every volley is a deliberate miss into the water near the
                // target.
                if (shoots == 1)
                {                                        
                    Vector3 PointForCannon = TargetLinkSeconShoot.transform.position;

                    // This weights the miss point 3:1 toward the target. For example, a target at
                    // (4,0,0) and a muzzle at (0,0,0) give (3,0,0), before a ±0.7 jitter on x and
                    // z; y is then fixed at -0.07.
                    PointForCannon = (PointForCannon * 3 + ShootPoint) / 4;


                    PointForCannon.x += UnityEngine.Random.Range(-0.7f, 0.7f);
                    PointForCannon.y = -0.07f;
                    PointForCannon.z += UnityEngine.Random.Range(-0.7f, 0.7f);
                    Pricel.FlyToMiss = PointForCannon;

                    Pricel.FlyTo = TargetLinkSeconShoot.transform;

                    Pricel.ToWater = true;
                }
                else
                {
                    // Hits aim at a random child of the target's shoot targets, or of its crew
                    // spawn points while it is being boarded in AbordageMode.
                    Transform ShootTarg = TargetLinkSeconShoot.MyShootTargets;
                    if ((TargetLinkSeconShoot.UnderAbordage != null) && (Explore.AbordageMode)) ShootTarg = TargetLinkSeconShoot.CrewSpounPoints;
                    
                    Pricel.FlyTo = ShootTarg.transform.GetChild(UnityEngine.Random.Range(0, ShootTarg.childCount)).transform;

                    if ((TargetLinkSeconShoot.UnderAbordage != null) && (Explore.AbordageMode))
                    {
                        // During boarding, a marker is spawned just above the hit point and the
                        // ball's hit effects are cleared.
                        GameObject Bl = Instantiate(Explore.Singletone.HitFromShipTelegraph, Pricel.FlyTo.position + Vector3.up * 0.005f,H_math.ZeroAngle);
                        Bl.GetComponent<LandShoot>().shoot = true; //чтоб не стрельнуло случайно
                        Bl.GetComponent<LandShoot>().timer = 1.2f; //время, Через какое попадёт
                        Pricel.HitFX_layer1 = null;
                        Pricel.HitFX_layer2 = null;
                        Pricel.HitFX_layer3 = null;
                    }

                    Vector3 PointForCannon = Pricel.FlyTo.position;
                    // For a hit, the miss point is the same as the hit point.
                    Pricel.FlyToMiss = PointForCannon;

                    Pricel.target = TargetLinkSeconShoot.gameObject;
                    Pricel.targetAsShip = TargetLinkSeconShoot;

                    Pricel.ToWater = false;
                }
            }
        }

        if (MyShip.is_Me)
        {
            H_camera.ShakeRegular(2f);
        }


        // The balls are spaced a quarter second apart, so a four-ball volley spans 0.75 seconds.
        SeconsShoot = 0.25f;
        shoots--;

        if (shoots == 0) TargetLinkSeconShoot = null;
    }

    #endregion
}
