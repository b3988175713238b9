/*
 * Stops the Shine animation twelve seconds of scaled time after Start; StopPlay stops it at once.
 */
using UnityEngine;
using System.Collections;

public class FlareEffect: MonoBehaviour
{

    [SerializeField]
    Animation Shine;


    // Use this for initialization
    void Start()
    {
        StartCoroutine(WaitStop());
    }

    public IEnumerator WaitStop()
    {
        yield return new WaitForSeconds(12);

        Shine.Stop();
    }

    public void StopPlay()
    {
        Shine.Stop();
    }
}
