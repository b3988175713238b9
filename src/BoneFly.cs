/*
 * Throws an object with a random velocity, pulls it down with gravity and spins it while its
 * vertical speed exceeds 0.1. It bounces off the Floor height, and on the second contact the
 * component disables itself, leaving the object where it lies.
 */
using UnityEngine;

public class BoneFly : MonoBehaviour
{
    #region Variables
    public float Floor;

    float RotPow;
    Vector3 Fly;
    int Bounces = 2;
    #endregion
    #region Start
    void Start()
    {
        Fly = new Vector3(Random.Range(-0.05f, 0.07f), Random.Range(-0.03f, 0.27f), Random.Range(-0.07f, 0.05f));
        RotPow = Random.Range(-50, 50f);
    }
    #endregion
    #region Update
    void Update()
    {
        transform.position += Fly * Time.deltaTime;
        // Gravity here is 0.8 units per second squared.
        Fly.y -= 0.8f * Time.deltaTime;
        if (Mathf.Abs(Fly.y) > 0.1f) transform.RotateAround(Vector3.right + Vector3.up, 10 * Time.deltaTime);

        if ((transform.position.y < Floor) && (Fly.y < 0f))
        {
            // Each contact cuts the velocity to a tenth, and the vertical part is reversed.
            Bounces--;
            if (Bounces == 0) enabled = false;
            Fly.y = -Fly.y * 0.1f;
            Fly.x = Fly.x * 0.1f;
            Fly.z = Fly.z * 0.1f;
        }
    }
    #endregion
}
