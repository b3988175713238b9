using UnityEngine;

/// <summary>
/// Asks the player to rate the game, after a won fight once TimeToShow seconds of play have
/// passed. Rating opens the store page and is remembered; "later" asks again after
/// RemindAfterSeconds more of play.
/// </summary>
public class RateMeDialog : MonoBehaviour
{
    const string WasRateKey = "RateMeDialog.WasRate";

    /// <summary>Play time (H_Core.MainGameplayTime, seconds) from which the dialog may show.</summary>
    public float TimeToShow = 1800f;
    public float RemindAfterSeconds = 1800f;
    public string StoreUrl = "market://details?id=";

    public bool WasRate
    {
        get { return PlayerPrefsExtra.GetBool(WasRateKey); }
        set { PlayerPrefsExtra.SetBool(WasRateKey, value); }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void OnRateClick()
    {
        WasRate = true;
        Application.OpenURL(StoreUrl + Application.identifier);
        gameObject.SetActive(false);
    }

    public void OnLaterClick()
    {
        TimeToShow = H_Core.MainGameplayTime + RemindAfterSeconds;
        gameObject.SetActive(false);
    }
}
