/*
 * Keeps a stack of open BaseWindow modals and routes the Escape key. Pushing the first window
 * pauses the game and makes the main UI non-interactive. Popping the last one resumes the game and
 * restores the main UI. A window's Close calls Pop, and Pop reopens the window underneath, so
 * windows must be added through Push for their close to balance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GUIWindowsController : MonoBehaviour {

    private static GUIWindowsController instance;
    /// <summary>
    /// Falls back to a scene search if Start has not yet assigned the instance.
    /// </summary>
    public static GUIWindowsController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<GUIWindowsController>();
            }

            return instance;
        }
    }

    [SerializeField] private UnityEvent onBackKeyPressed;
    
    private Stack<BaseWindow> windows;

    private void Start()
    {
        // The stack only exists after Start, so Push, Pop and CloseAndPop depend on this having
        // run.
        windows = new Stack<BaseWindow>();
        instance = this;
    }

    /// <summary>
    /// When hidePrevious is false, the covered window stays visible beneath the new one. The caller
    /// still has to call Open on the new window itself.
    /// </summary>
    public void Push(BaseWindow window, bool hidePrevious = true)
    {
        if (windows.Count > 0)
        {
            if (hidePrevious)
            {
                windows.Peek().Hide();
            }
        }
        else
        {
            H_Menu.singletone.MM_ResumeOrPause(true);
            H_Menu.singletone.UserMainUI.GetComponent<CanvasGroup>().interactable = false;
        }

        windows.Push(window);
    }

    /// <summary>
    /// Does nothing on an empty stack, so an extra Close cannot unpause twice.
    /// </summary>
    public void Pop()
    {
        if (windows.Count > 0)
        {
            windows.Pop();

            if (windows.Count > 0)
            {
                windows.Peek().Open();
            }
            else
            {
                H_Menu.singletone.MM_ResumeOrPause(false);
                H_Menu.singletone.UserMainUI.GetComponent<CanvasGroup>().interactable = true;
            }
        }
    }

    /// <summary>
    /// With no window open, the back action goes first to ConfigPanel, which reports through
    /// isActive whether it handled it. Only when it did not is onBackKeyPressed invoked. Otherwise
    /// the top window is closed, which pops it through BaseWindow.Close.
    /// </summary>
    public void CloseAndPop()
    {
        bool isActive = false;
        if (windows.Count == 0)
        {
            ConfigPanel.Singleton.Call_BACK(ref isActive);
            if (!isActive)
            {
                if (onBackKeyPressed != null)
                    onBackKeyPressed.Invoke();
            }
        }
        else
        {
            windows.Peek().Close();   
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is ignored while the tutorial object is active, and also when there is no
            // tutorial object at all.
            if (H_InterfacePresetup.singletone.NewTutorial != null &&
                !H_InterfacePresetup.singletone.NewTutorial.activeSelf)
                CloseAndPop();
        }
    }
}
