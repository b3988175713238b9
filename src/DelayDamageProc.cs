using UnityEngine;

/// <summary>
/// A delayed artefact hit: when Timer runs out, the damage lands on TargetShip, on its middle or on
/// one of its hull target points, and this object removes itself.
/// </summary>
public class DelayDamageProc : MonoBehaviour
{
    public Ship TargetShip;
    public Ship OwnerShip;
    public bool MiddleHit;
    public int DAMAGE_case, DAMAGE_parus, DAMAGE_team;
    public float Timer;

    void Update()
    {
        Timer -= Time.deltaTime;
        if (Timer > 0f) return;
        Destroy(gameObject);
        if (TargetShip == null) return;
        Vector3 hit = TargetShip.transform.position;
        Transform points = TargetShip.MyShootTargets;
        if (!MiddleHit && points != null && points.childCount > 0)
            hit = points.GetChild(Random.Range(0, points.childCount)).position;
        TargetShip.DamageShip(DAMAGE_case, DAMAGE_parus, DAMAGE_team, 0, true, OwnerShip != null && OwnerShip.is_Me);
        if (OwnerShip != null) TargetShip.lastHitedBy = OwnerShip;
        T_Core.MySelf.PutEpicBoom(hit);
    }
}
