using UnityEngine;

/// <summary>
/// Something that can catch fire on a landing; Explore.SplashDamage lights it with BurnIt, and
/// Trail tells that it burns already.
/// </summary>
public class FireTrail : MonoBehaviour
{
    public bool Trail;

    public void BurnIt()
    {
        Trail = true;
        foreach (ParticleSystem fire in GetComponentsInChildren<ParticleSystem>(true))
        {
            fire.gameObject.SetActive(true);
            fire.Play();
        }
    }
}
