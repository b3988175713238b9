using UnityEngine;

/// <summary>
/// Foliage the player can cut: each sword hit takes 1 of HP, and at 0 the plant is gone.
/// </summary>
public class FoliageDestr : MonoBehaviour
{
    public int HP = 3;
    private bool hitThisSwing;

    void Update()
    {
        if (HP > 0 && Explore.ExploreMode && Skeleton.PlayerSwordHits(transform.position, ref hitThisSwing))
        {
            Explore explore = Explore.Singletone;
            H_Sound_Music.PlayClipAt(explore.Leaves[Random.Range(0, explore.Leaves.Length)], transform.position, 0.8f, 0.1f, 0.5f);
            HP--;
            if (HP <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
