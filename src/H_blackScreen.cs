using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The black overlay of scene changes. CallBlackScreen fades it in, calls back once the screen is
/// covered and fades out again; ShowBlackScreen stays covered after the callback until
/// HideBlackScreen. The object is active only while the overlay is shown. An enabled overlay left
/// black with nothing to do fades out by itself, so a scene that starts black is revealed.
/// </summary>
[RequireComponent(typeof(Image))]
public class H_blackScreen : MonoBehaviour
{
    public static H_blackScreen singletone;

    /// <summary>True while the overlay fades out after its callback, so the game under it is shown again.</summary>
    public static bool ShowingPeek;

    public float FadeSeconds = 0.3f;

    enum State { Idle, Covering, Covered, Uncovering }

    State state;
    bool hold;
    H_Core.H_delegate callback;
    Image image;

    void Awake()
    {
        singletone = this;
        image = GetComponent<Image>();
    }

    public static void CallBlackScreen(H_Core.H_delegate onCovered)
    {
        singletone.Begin(onCovered, false);
    }

    public static void ShowBlackScreen(H_Core.H_delegate onCovered)
    {
        singletone.Begin(onCovered, true);
    }

    public static void HideBlackScreen()
    {
        singletone.gameObject.SetActive(true);
        singletone.enabled = true;
        singletone.state = State.Uncovering;
        ShowingPeek = true;
    }

    void Begin(H_Core.H_delegate onCovered, bool stayCovered)
    {
        callback = onCovered;
        hold = stayCovered;
        state = State.Covering;
        ShowingPeek = false;
        gameObject.SetActive(true);
        enabled = true;
    }

    void Update()
    {
        if (image == null)
            image = GetComponent<Image>();
        float alpha = image.color.a;
        float step = FadeSeconds > 0f ? Time.unscaledDeltaTime / FadeSeconds : 1f;

        switch (state)
        {
            case State.Idle:
                if (alpha > 0f)
                {
                    state = State.Uncovering;
                    ShowingPeek = true;
                }
                else
                    gameObject.SetActive(false);
                break;
            case State.Covering:
                alpha = Mathf.Min(1f, alpha + step);
                if (alpha >= 1f)
                {
                    state = hold ? State.Covered : State.Uncovering;
                    ShowingPeek = !hold;
                    H_Core.H_delegate onCovered = callback;
                    callback = null;
                    image.SetAlpha(alpha);
                    if (onCovered != null)
                        onCovered();
                    return;
                }
                break;
            case State.Uncovering:
                alpha = Mathf.Max(0f, alpha - step);
                if (alpha <= 0f)
                {
                    state = State.Idle;
                    ShowingPeek = false;
                    image.SetAlpha(0f);
                    gameObject.SetActive(false);
                    return;
                }
                break;
        }
        image.SetAlpha(alpha);
    }
}
