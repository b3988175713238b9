using UnityEngine;

/// <summary>
/// A chest on a landing. When the unarmed player stands at OpenArea it opens: Explore.LockForChest
/// holds the player in the chest animation for OpenTime seconds, then Take1 marks it opened.
/// </summary>
public class ChestOpening : MonoBehaviour
{
    public bool Take1;
    public Transform OpenArea;
    private const float OpenTime = 2f;
    private float opening = -1f;

    void Update()
    {
        if (Take1 || !Explore.ExploreMode)
        {
            return;
        }
        Explore explore = Explore.Singletone;
        if (opening < 0f)
        {
            // The reach is the one Explore uses to put the weapon away near a chest (sqrt(0.02) ≈ 0.14).
            if (!Explore.LockForChest && !explore.Weapon && !explore.PlayerDied
                && (OpenArea.position - explore.Personague.position).sqrMagnitude < 0.02f)
            {
                opening = 0f;
                Explore.LockForChest = true;
            }
        }
        else
        {
            opening += Time.deltaTime;
            if (opening >= OpenTime)
            {
                opening = -1f;
                Take1 = true;
                Explore.LockForChest = false;
                Animation anim = GetComponent<Animation>();
                if (anim != null)
                {
                    anim.Play();
                }
            }
        }
    }
}
