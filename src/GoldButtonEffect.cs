/*
 * Replays the Shine animation on a loop using unscaled time, so it keeps running while the game is
 * paused.
 */
using UnityEngine;

public class GoldButtonEffect : MonoBehaviour
{
	const float ANIM_DURATION = 3.433f;
	const float INTERVAL = 25f;

	[SerializeField]
    Animation Shine;

	float deltaTimePause;
	float deltaTimePlay;


    // Use this for initialization
    void Start()
    {
    }

	void OnEnable()
	{
		Shine.Stop();
		// The first play waits a random 0 to 12.5 seconds; after that, each 3.433 second play is
		// followed by a 25 to 30 second pause.
		deltaTimePause = Random.Range(0f, 12.5f);
	}

    // Update is called once per frame
    void Update()
    {
		if(Shine.isPlaying)
		{
			deltaTimePlay -= Time.unscaledDeltaTime;
			if(deltaTimePlay <= 0)
			{
				deltaTimePause = INTERVAL + Random.Range(0f, 5f);
				Shine.Stop();
			}
		}

		if(!Shine.isPlaying)
		{
			deltaTimePause -= Time.unscaledDeltaTime;
			if(deltaTimePause <= 0)
			{
				deltaTimePlay = ANIM_DURATION;
				Shine.Play();
			}
		}
    }
}
