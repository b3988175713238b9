using UnityEngine;

/// <summary>Cheat overlay: frames per second, averaged over half a second, in the top left corner.</summary>
public class FPSDisplay : MonoBehaviour
{
    float frames;
    float elapsed;
    float fps;

    void Update()
    {
        frames++;
        elapsed += Time.unscaledDeltaTime;
        if (elapsed >= 0.5f)
        {
            fps = frames / elapsed;
            frames = 0f;
            elapsed = 0f;
        }
    }

    void OnGUI()
    {
        GUI.Label(new Rect(10f, 10f, 200f, 25f), "FPS: " + fps.ToString("0"));
    }
}
