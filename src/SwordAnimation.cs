/*
 * Plays a timed reveal of ten decoration pieces, each turning from a start angle towards a final
 * angle around Z. OnEnable hides every piece, resets its angle, zeroes the timer and plays the
 * sound, so enabling the object restarts the sequence. Decor, Rot_Start and Rot_Fin each need at
 * least ten entries.
 */
using UnityEngine;

public class SwordAnimation : MonoBehaviour {

    public Transform[] Decor;
    public float[] Rot_Start;
    public float[] Rot_Fin;
    public AudioClip OldAchiveSound;

    private float[] Rot_Curr = new float[10];

    private float Period;

    void OnEnable() {
        for (int i = 0; i < 10; i++) {
            Decor[i].gameObject.SetActive(false);
            Decor[i].localRotation = Quaternion.Euler(0, 0, Rot_Start[i]);
            Rot_Curr[i] = Rot_Start[i];
        }

	    Period = 0f;

	    H_Sound_Music.PlayClipAt(OldAchiveSound, Vector3.zero, 1f, 3f, 25f);
    }

    void Update() {
	    Period += Time.deltaTime;

        for (int i = 0; i < 10; i++) {
            // Pieces appear in stages: 0 at once, 1 after 0.25 s, 4 and 7 after 0.6 s, 3 and 6
            // after 0.7 s, 2 and 5 after 0.8 s, 8 and 9 after 1.1 s.
            if (i == 0 || (i == 1 && Period > 0.25f) || ((i == 2 || i == 5) && Period > 0.8f) || ((i == 3 || i == 6) && Period > 0.7f) || ((i == 4 || i == 7) && Period > 0.6f) || (i >= 8 && Period > 1.1f))
            {
                Decor[i].gameObject.SetActive(true);
                H_math.Flow (ref Rot_Curr [i], Rot_Fin [i], 1, 2, false);
                H_math.Flow (ref Rot_Curr [i], Rot_Fin [i], 2, 3, false);
                H_math.Fade (ref Rot_Curr [i], Rot_Fin [i], 3, false);
                Decor [i].localRotation = Quaternion.Euler (0, 0, Rot_Curr [i]);
            }
        }
    }
}
