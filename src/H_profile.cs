/*
 * Edits the saved player name. OnEnable loads the name into the field and focuses it, Close
 * becomes clickable only once the name has three characters, and confirm writes it to
 * SavesManager.Profile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class H_profile : MonoBehaviour
{
    public static H_profile singletone;
    public InputField PlayerName;
    public Button Close;
    public static string SENDPlayerName = "-";

    public void OnPlayerNameChanged()
    {
        Close.interactable = PlayerName.text.Length >= 3;
    }

    public void OnConfirmClick()
    {
        SavesManager.Profile.playerName = PlayerName.text;
    }

    void Awake()
    { singletone = this;

        // With the tutorial enabled, the first close ever hides the menu and starts the tutorial,
        // then saves a flag so this happens only once.
        if (H_Core.isTutorEnabled)
        {
            Close.onClick.AddListener(() =>
            {
                if (!PlayerPrefsExtra.GetBool("WasAutoRunTutor", false))
                {
                    H_Menu.singletone.gameObject.SetActive(false); H_Menu.singletone.MM_PlayTutorial();
                    PlayerPrefsExtra.SetBool("WasAutoRunTutor", true);
                }
            });
        }
    }

    void OnEnable()
    {
        PlayerName.text = SavesManager.Profile.playerName;
        PlayerName.ActivateInputField();
    }
}
