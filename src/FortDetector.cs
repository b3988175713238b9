using UnityEngine;

/// <summary>
/// Added by the global map to a loaded fort. Once a second it checks whether the player's ship is
/// inside the fort's aggressive area; while it is, the fort battle is on with the fort's
/// Fraction.
/// </summary>
public class FortDetector : MonoBehaviour
{
    public float timer;
    public int Fraction;

    void FixedUpdate()
    {
        if (NewGlobalMap.MapShowed || T_Core.MyShip == null) return;
        timer += Time.fixedDeltaTime;
        if (timer <= 1f) return;
        timer = 0f;
        bool inside = (T_Core.MyShip.transform.position - transform.position).sqrMagnitude < Events.EnemyAgressiveArea_SQR;
        if (inside)
        {
            Events.InFortBatllt = true;
            Events.InTownFortFraction = Fraction;
        }
        else if (Events.InFortBatllt && Events.InTownFortFraction == Fraction)
        {
            Events.InFortBatllt = false;
        }
    }
}
