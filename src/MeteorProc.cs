/*
 * Moves the object down along all three axes at 3 units per second; the first time its height
 * reaches 0, it stops emitting, splashes, and sometimes adds a blast.
 */
using UnityEngine;

public class MeteorProc : MonoBehaviour
{
#pragma warning restore 649
    bool Fallen;

    private void Update()
    {
        transform.position -= new Vector3(3f, 3f, 3f) * Time.deltaTime;

        if (transform.position.y <= 0f && !Fallen)
        {
            Fallen = true;
            GetComponent<ParticleSystem>().enableEmission = false;

            // Range(0, 100) returns the integers 0 to 99, so only 81 to 99 pass: 19 chances in
            // 100.
            if (Random.Range(0, 100) > 80)
            {
                T_Core.MySelf.PutEpicBoom(transform.position);
            }
            T_Core.MySelf.PutEpicWaterSplash(transform.position, 1.2f);
        }
    }
}
