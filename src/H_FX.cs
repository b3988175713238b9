/*
 * Runs a particle effect with an optional sound. Awake stops emission and disables the component,
 * and PlayFX starts them again. LateUpdate then counts down a timer, stops emission when it
 * expires and, if asked, destroys the object once no particles remain.
 */
using UnityEngine;

public class H_FX:MonoBehaviour {
    public bool PlayOnAwake;
    public float PlayOnAwake_Sec;
    public int FxPercentWithSound;
    public bool DeleteWhenNoParticles;
    public float seconds;
    AudioSource mySFX;
    bool SndLoop;
    
    public void PlayFX (float Sec = 0f)
    {
        seconds = Sec;
        if ((Sec > 0) || (DeleteWhenNoParticles)) base.enabled = true;
        base.GetComponent<ParticleSystem>().enableEmission = true;
        // Random.Range on ints gives 0 to 99, so a FxPercentWithSound of 30 plays the sound for 31
        // of the 100 values.
        if ((mySFX != null) && (Random.Range(0, 100) <= FxPercentWithSound))
        {
            mySFX.loop = SndLoop;
            mySFX.Play();
        }
    }
    void Awake () {
        if (base.GetComponent<AudioSource> () != null) {
            mySFX = base.GetComponent<AudioSource> ();
            SndLoop = mySFX.loop;
        }
        base.GetComponent<ParticleSystem>().enableEmission = false;
        base.enabled = false;
        if (PlayOnAwake) PlayFX(PlayOnAwake_Sec);
    }

    void LateUpdate () {
        if (seconds > 0) {
            seconds -= Time.deltaTime;
            if (seconds < 0) {
                base.GetComponent<ParticleSystem>().enableEmission = false;
                if (!DeleteWhenNoParticles) base.enabled = false;
                // Turning off loop lets the current clip finish instead of cutting it off.
                if (mySFX != null) mySFX.loop = false;
            }
        }

        if (DeleteWhenNoParticles && base.GetComponent<ParticleSystem>().particleCount == 0 && !base.GetComponent<ParticleSystem>().enableEmission)
            GameObject.Destroy(base.gameObject, 0);

    }
}
