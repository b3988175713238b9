using UnityEngine;

/// <summary>
/// The sea colossus that ColossusAttack sends at a ship. It rises at the given point, strikes the
/// ships within HitRadius after HitAfterSec, and sinks again after StayForSec, which tells
/// ColossusAttack that the attack is over.
/// </summary>
public class Colossus : MonoBehaviour
{
    public bool attacking;
    public float HitAfterSec = 2f;
    public float StayForSec = 5f;
    public float HitRadius = 1.5f;
    public int DamageCase = 60, DamageParus = 40, DamageTeam = 30;

    float Timer;
    bool Hit;
    bool AtPlayer;

    /// <summary>atPlayer: the player's own ship is the target, so the camera shakes harder.</summary>
    public void Atack(bool atPlayer, Vector3 coord)
    {
        AtPlayer = atPlayer;
        transform.position = coord;
        gameObject.SetActive(true);
        attacking = true;
        Timer = 0f;
        Hit = false;
        T_Core.MySelf.PutEpicWaterSplash(coord, 1.2f);
    }

    public void Hide()
    {
        attacking = false;
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (!attacking) return;
        Timer += Time.deltaTime;
        if (!Hit && Timer >= HitAfterSec)
        {
            Hit = true;
            foreach (Ship ship in Ship.ShipsArray)
            {
                if (ship == null || ship.IsTower || ship.DEFEATED) continue;
                Vector3 d = ship.transform.position - transform.position;
                d.y = 0f;
                if (d.sqrMagnitude <= HitRadius * HitRadius) ship.DamageShip(DamageCase, DamageParus, DamageTeam);
            }
            H_camera.ShakeOnce(AtPlayer ? 120 : 60);
            T_Core.MySelf.PutEpicWaterSplash(transform.position, 1.2f);
        }
        if (Timer >= StayForSec)
        {
            Hide();
            SingletonMonoBehaviour<ColossusAttack>.Instance.OnAttackFinish();
        }
    }
}
