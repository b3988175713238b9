/*
 * Plays background music from a set of AudioSources. After a start delay counted down in Update,
 * only the source at PlayIt fades up toward the saved music volume while all others fade out and
 * stop. playTrack selects the index, and PlayClipAt spawns a short-lived positional source for
 * one-shot sounds.
 */
using UnityEngine;

public class H_Sound_Music : MonoBehaviour {

	public static H_Sound_Music singletone;

	public AudioSource[] AllTracks;

	public bool AllowSlowMotionOnMusic;

	public float StartMusicAfterSeconds = 3f;

	public int PlayIt = -1;

	/// <summary>
	/// Each call creates a temporary object that is destroyed after the clip's length. A
	/// spatialBlend of 0.9 makes the sound mostly 3D.
	/// </summary>
	public static void PlayClipAt(AudioClip clip, Vector3 pos = default(Vector3), float _Volume = 1f, float minDst = 3f, float maxDst = 25f)
	{
		GameObject soundObject = new GameObject("s");
		soundObject.transform.position = pos;
		AudioSource audioSource = soundObject.AddComponent<AudioSource>();
		audioSource.clip = clip;
		audioSource.volume = _Volume;
		audioSource.spatialBlend = 0.9f;
		audioSource.minDistance = minDst;
		audioSource.maxDistance = maxDst;
		audioSource.Play();
		Object.Destroy(soundObject, clip.length);
	}

	public static void playTrack(int Index)
	{
		singletone.PlayIt = Index;
	}

	private void Awake()
	{
		singletone = this;
		// With no tracks, the component disables itself so Update never runs.
		if (AllTracks.Length > 0)
		{
			if (AllowSlowMotionOnMusic)
			{
				base.transform.position = new Vector3(0f, 0f, 0.4f);
			}
			else
			{
				base.transform.position = new Vector3(0f, 0f, 0f);
			}
		}
		else
		{
			base.enabled = false;
		}
	}

	private void Update()
	{
		// Once the delay reaches 0 it is held at 0, and crossfading starts on the next frame.
		if (StartMusicAfterSeconds != 0f)
		{
			StartMusicAfterSeconds -= Time.deltaTime;
			if (StartMusicAfterSeconds <= 0f)
			{
				StartMusicAfterSeconds = 0f;
			}
			return;
		}
		for (int i = 0; i < AllTracks.Length; i++)
		{
			if (i == PlayIt)
			{
				// A stopped selected track starts at volume 0, and only when music volume is
				// non-zero. It ignores the listener volume, so the sound slider does not scale it.
				if (!AllTracks[i].isPlaying && SingletonMonoBehaviour<SavesManager>.Instance.Settings.musicVolume != 0f)
				{
					AllTracks[i].volume = 0f;
					AllTracks[i].Play();
					AllTracks[i].ignoreListenerVolume = true;
				}
				float volume = AllTracks[i].volume;
				if (volume != SingletonMonoBehaviour<SavesManager>.Instance.Settings.musicVolume)
				{
					H_math.Fade(ref volume, SingletonMonoBehaviour<SavesManager>.Instance.Settings.musicVolume, 0.15f);
					AllTracks[i].volume = volume;
				}
			}
			else if (AllTracks[i].isPlaying)
			{
				float volume = AllTracks[i].volume;
				H_math.Fade(ref volume, 0f, 0.15f);
				AllTracks[i].volume = volume;
				// A track stops only when its fade reaches exactly 0.
				if (volume == 0f)
				{
					AllTracks[i].Stop();
				}
			}
		}
	}
}
