using UnityEngine;

/// <summary>
/// A fighter on land or on deck: crew of the player's side (Allay) or an enemy (skeleton, human,
/// crab). It goes for the nearest foe of the other side (for enemies also the player) within
/// Explore.AgrRadius, or anyone once the player has hurt it; it strikes in sword reach, shoots from
/// further away while it has shots, and stays down at HP 0.
/// </summary>
public class Skeleton : MonoBehaviour
{
    /// <summary>Sword reach, the radius Explore turns the player's attack to an enemy in.</summary>
    private const float SwordReach = 0.06f;
    private const float PlayerSwordDamage = 25f;
    private const float Damage = 10f;
    private const float ShotDamage = 15f;
    private const float AttackTime = 1.6f;
    private const float ReloadTime = 4f;

    public float HP = 100f;
    public bool Allay;
    /// <summary>The marker under the fighter; Explore tints it by side, child 0 is its fire.</summary>
    public SpriteRenderer UnityHighlight;
    public bool HumanMode;
    public bool IsCrabe;
    /// <summary>Chance in percent to block a sword hit.</summary>
    public int BlockChance;
    /// <summary>Pistol shots before a reload; 0 fights with the sword only.</summary>
    public int Shoots;
    public bool FastReload;
    /// <summary>Multiplies the damage dealt; the arena raises it wave by wave.</summary>
    public float DmgBuff = 1f;
    /// <summary>Set to 1 by Explore once the other side is gone: the fighter stops.</summary>
    public int Victory;

    private float attackTimer;
    private float reloadTimer;
    private int shotsFired;
    private bool hitThisSwing;
    private bool provoked;

    /// <summary>
    /// True once per swing of the player's sword for a point within reach in front of the player.
    /// </summary>
    public static bool PlayerSwordHits(Vector3 position, ref bool hitThisSwing)
    {
        Explore explore = Explore.Singletone;
        if (!explore.MySwordDamageGroup.activeSelf)
        {
            hitThisSwing = false;
            return false;
        }
        Vector3 toTarget = position - explore.Personague.position;
        if (hitThisSwing || toTarget.sqrMagnitude > SwordReach * SwordReach || Vector3.Dot(explore.Personague.forward, toTarget) < 0)
        {
            return false;
        }
        hitThisSwing = true;
        return true;
    }

    void Update()
    {
        Explore explore = Explore.Singletone;
        // Nobody fights while the player still picks a pistol.
        if (HP <= 0 || Victory != 0 || !Explore.ExploreMode || explore.UI_PistolsPanel.gameObject.activeSelf)
        {
            return;
        }
        if (!Allay && PlayerSwordHits(transform.position, ref hitThisSwing))
        {
            DamageIt(PlayerSwordDamage, true, false, explore.Personague, false);
            if (HP <= 0)
            {
                return;
            }
        }

        attackTimer -= Time.deltaTime;
        if (shotsFired >= Shoots && Shoots > 0)
        {
            reloadTimer -= Time.deltaTime;
            if (reloadTimer <= 0)
            {
                shotsFired = 0;
            }
        }

        // The nearest foe: the living player for enemies, and the living fighters of the other side.
        Skeleton foe = null;
        Transform foeTransform = null;
        float best = provoked ? float.MaxValue : Explore.AgrRadius * Explore.AgrRadius;
        if (!Allay && !explore.PlayerDied && explore.Personague.gameObject.activeSelf)
        {
            float d = (explore.Personague.position - transform.position).sqrMagnitude;
            if (d < best)
            {
                best = d;
                foeTransform = explore.Personague;
            }
        }
        if (Explore.AllEnemOrAllay != null)
        {
            foreach (Skeleton other in Explore.AllEnemOrAllay)
            {
                if (other != null && other.Allay != Allay && other.HP > 0 && other.gameObject.activeSelf)
                {
                    float d = (other.transform.position - transform.position).sqrMagnitude;
                    if (d < best)
                    {
                        best = d;
                        foe = other;
                        foeTransform = other.transform;
                    }
                }
            }
        }
        if (foeTransform == null || Explore.AgrRadius <= 0)
        {
            return;
        }

        Vector3 toFoe = foeTransform.position - transform.position;
        toFoe.y = 0;
        if (toFoe.sqrMagnitude > 0)
        {
            transform.rotation = Quaternion.LookRotation(toFoe);
        }

        if (best <= SwordReach * SwordReach)
        {
            if (attackTimer <= 0)
            {
                attackTimer = AttackTime;
                Strike(foe, Damage * DmgBuff, false);
            }
        }
        else if (shotsFired < Shoots)
        {
            if (attackTimer <= 0)
            {
                attackTimer = AttackTime;
                shotsFired++;
                if (shotsFired >= Shoots)
                {
                    reloadTimer = FastReload ? ReloadTime / 2f : ReloadTime;
                }
                Strike(foe, ShotDamage * DmgBuff, true);
            }
        }
        else
        {
            // Walks at the player's walking speed and keeps to the ground.
            transform.position += toFoe.normalized * 0.63f * 0.9f * Explore.Scaler * Time.deltaTime;
            explore.SetZcoord(transform);
        }
    }

    private void Strike(Skeleton foe, float dmg, bool shot)
    {
        if (foe == null)
        {
            Explore.Singletone.DamagePlayer(dmg, shot);
        }
        else
        {
            foe.DamageIt(dmg, false, false, transform, shot);
        }
    }

    /// <summary>
    /// Takes a hit. byPlayer makes the fighter chase the player from any distance; a sword hit may
    /// be blocked by BlockChance unless unblockable, shots never are. At HP 0 the fighter falls: a
    /// fallen crewman spoils the boarding without losses. The boarding forces bar is refreshed.
    /// </summary>
    public void DamageIt(float dmg, bool byPlayer, bool unblockable, Transform from, bool isShot)
    {
        if (HP <= 0)
        {
            return;
        }
        if (byPlayer)
        {
            provoked = true;
        }
        if (from != null && from != transform)
        {
            Vector3 toFrom = from.position - transform.position;
            toFrom.y = 0;
            if (toFrom.sqrMagnitude > 0)
            {
                transform.rotation = Quaternion.LookRotation(toFrom);
            }
        }
        if (!unblockable && !isShot && Random.Range(0, 100) < BlockChance)
        {
            return;
        }
        HP -= dmg;
        if (HP <= 0)
        {
            HP = 0;
            Explore explore = Explore.Singletone;
            if (Allay)
            {
                explore.NoDeaths = false;
            }
            if (UnityHighlight != null)
            {
                UnityHighlight.gameObject.SetActive(false);
            }
            if (!HumanMode)
            {
                H_Sound_Music.PlayClipAt(explore.SkelDestroy[Random.Range(0, explore.SkelDestroy.Length)], transform.position, 1f, 0.2f, 1f);
            }
        }
        Explore.Singletone.RefreshForcesBar();
    }
}
