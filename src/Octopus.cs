using UnityEngine;

/// <summary>
/// The octopus or kraken an artefact puts on a ship. It holds on to AttachTo, which slows that
/// ship while Ship.OctoOnMe is set, for GoAway seconds, then dives away and removes itself.
/// </summary>
public class Octopus : MonoBehaviour
{
    public GameObject AttachTo;
    public float GoAway;

    void Update()
    {
        if (AttachTo != null)
        {
            transform.position = AttachTo.transform.position;
            GoAway -= Time.deltaTime;
        }
        if (AttachTo == null || GoAway <= 0f)
        {
            Destroy(gameObject);
            T_Core.MySelf.PutSinkinFast(transform.position);
        }
    }
}
