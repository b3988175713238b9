/*
 * Plays one incoming shot aimed at this object's position. At 1.1 seconds it fires a ball from the
 * player's ship or from the fort, and after 1.5 seconds it explodes and destroys itself. Setting
 * shoot to true beforehand skips the firing step. AditionalCanons does this with timer set to 1.2,
 * so its impact comes 0.3 seconds later.
 */
using UnityEngine;
public class LandShoot : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// The timer counts up from whatever value it was given, and both thresholds are checked
    /// against it.
    /// </summary>
    public float timer;
    public bool FromFort;
    public bool shoot;
    #endregion
    #region Start
    void Start() { }
    #endregion
    #region Update
    void Update()
    {
        timer += Time.deltaTime;

        if ((!shoot) && (timer > 1.1f))
        {
            shoot = true;

            // The muzzle is a random one of the player's ship's shoot points, replaced by a random
            // fort point when FromFort is set.
            Vector3 ShootPoint = T_Core.MyShip.MyShootPoints.GetChild(Random.Range(0, T_Core.MyShip.MyShootPointCount)).transform.position;
            if (FromFort) ShootPoint = Explore.FortShootFrom.transform.GetChild(Random.Range(0, Explore.FortShootFrom.transform.childCount)).transform.position;

            H_Sound_Music.PlayClipAt(T_Core.MySelf.Shooting[Random.Range(0, 4)], ShootPoint, 1f, 3f, 15f);

            if (FromFort)
            {
                Instantiate(T_Core.MyShip.Shoot, ShootPoint, Quaternion.Euler(0f, -180f, 0f));
            }
            else
            {
                Instantiate(T_Core.MyShip.Shoot, ShootPoint, Quaternion.Euler(0f, -359f, 0f));
            }


            H_light.PutLight(ShootPoint, 1.5f, Random.Range(9, 14), H_light.colorCanonFire);
            // The ball uses the first ammo type and lands in the water with no effects of its own,
            // since the explosion below stands in for it.
            GameObject CanonBall = (GameObject)Instantiate(T_Core.MySelf.AllSnarTypeList[0], ShootPoint, H_math.ZeroAngle);
            CanonBall Pricel = CanonBall.GetComponent<CanonBall>();


            Vector3 PointForCannon = transform.position;
            Pricel.FlyToMiss = PointForCannon;

            Pricel.FlyTo = Explore.Singletone.Personague;

            Pricel.ToWater = true;
            Pricel.ToWaterNoSoundOrFx = true;
        }

        if (timer > 1.5f)
        {
            // Above this height, outside free explore, the impact lowers LandFortHP by 2 or 3,
            // because the integer maximum is exclusive. Otherwise it deals 60 splash damage within
            // 0.13 and moves a foliage reaction object to the spot.
            if ((transform.position.y > 0.55188f) && (!Explore.Singletone.FREE_EXPLORE))
            {
                Instantiate(Explore.Singletone.ExplosionPrefabHuge, transform.position, H_math.ZeroAngle);
                H_light.PutLight(transform.position + Vector3.up * 0.002f, 0.595f, 5f, H_light.colorGunFire);
                Explore.LandFortHP -= Random.Range(2, 4);
                Destroy(gameObject);
                H_camera.ShakeOnce(3f);
            }
            else
            {
                Instantiate(Explore.Singletone.HitFromShip, transform.position, Quaternion.Euler(90f + 180f, 0f, 0f));
                H_light.PutLight(transform.position + Vector3.up * 0.002f, 0.595f, 5f, H_light.colorGunFire);
                Explore.Singletone.SplashDamage(transform.position, 0.13f, 60f, false);
                Explore.Singletone.FoliageReactOnIt[1].transform.position = transform.position;
                Destroy(gameObject);
                H_camera.ShakeOnce(4f);
            }

            // Destroy takes effect at the end of the frame, so this sound still plays.
            H_Sound_Music.PlayClipAt(Explore.Singletone.Explosions[Random.Range(0, Explore.Singletone.Explosions.Length)], transform.position, 1f, 1.5f, 10f);
        }
    }
    #endregion
}
