/*
 * Lets Return, keypad Enter or the gamepad button mapped at gamepadMap[1] press this object's
 * Button, but only if the button is interactable and none of the CheckItOver objects is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enter_key : MonoBehaviour {
    public GameObject[] CheckItOver;

    Button it;
    void Awake () {
        it = GetComponent<Button>();
    }
	
    void Update () {
        if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || H_input.Gamepad_Down[SavesManager.Instance.Settings.gamepadMap[1]])
        {
            // An empty CheckItOver array skips the loop, so the click goes through.
            bool nice = true;
            if (CheckItOver.Length > 0)
            {
                for (int i = 0; i < CheckItOver.Length;i++)
                {
                    if (CheckItOver[i].activeSelf)
                    {
                        nice = false;
                        break;
                    }
                }
            }
            if (nice && it.interactable)
            {
                it.onClick.Invoke();
            }
        }
    }
}
