/*
 * Moves an image from its start position toward To over half a second while fading it out, or
 * fading it in when InvertAlpha is set, then destroys its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class flyAnim : MonoBehaviour
{
    Vector3 From;
    public Vector3 To;
    float Proc;
    public bool InvertAlpha;
    public Image Myself;
    // Use this for initialization
    void Start()
    {
        From = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        Proc += Time.deltaTime * 2f;
        // Proc is not clamped, so on the last frame the image can overshoot To slightly just
        // before it is destroyed.
        transform.position = From + (To - From) * Proc;
        if (InvertAlpha)
        {
            Myself.color = new Color(1, 1, 1, Proc);
        }
        else
        {
            Myself.color = new Color(1, 1, 1, 1f - Proc);
        }
        if (Proc >= 1f)
        {
            Destroy(this.gameObject);
        }
    }
}
