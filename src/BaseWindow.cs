/*
 * Base for modal windows: showing or hiding toggles a shield behind the window together with the
 * window body. Close also pops the window from GUIWindowsController's stack, while Hide only hides
 * it.
 */
using UnityEngine;

public class BaseWindow : MonoBehaviour
{
    [SerializeField] protected GameObject backScreenShield;
    [SerializeField] protected GameObject windowBody;

    public virtual void Open()
    {
        backScreenShield.SetActive(true);
        windowBody.SetActive(true);
    }
    
    /// <summary>
    /// Subclasses that override this must call base.Close, or the controller's stack keeps the
    /// window and the game stays paused.
    /// </summary>
    public virtual void Close()
    {
        backScreenShield.SetActive(false);
        windowBody.SetActive(false);
        GUIWindowsController.Instance.Pop();
    }

    /// <summary>
    /// Used by GUIWindowsController.Push to cover a window without removing it from the stack, so
    /// Pop can later reopen it.
    /// </summary>
    public virtual void Hide()
    {
        backScreenShield.SetActive(false);
        windowBody.SetActive(false);
    }
    
    /// <summary>
    /// Only the body is checked; the shield's state does not affect the result.
    /// </summary>
    public virtual bool IsOpened()
    {
        return windowBody.activeSelf;
    }
}
