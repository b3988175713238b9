/*
 * Plays the day ambience when the map time is within 7 to 17.9 and the night ambience otherwise,
 * then removes this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class IslandNature : MonoBehaviour
{
    public AudioSource Day, Night;
	void Start ()
	{
        if (SavesManager.Profile.map.IsTimeInRange(7f, 17.9f))
        {
            Day.Play();
            Night.Stop();
        }
        else
        {
            Night.Play();
            Day.Stop();
        }
        Destroy(this);
	}
}
