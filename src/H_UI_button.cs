using UnityEngine;

/// <summary>A 3D interface button: a click on its collider calls DelegateAction.</summary>
public class H_UI_button : MonoBehaviour
{
    public H_Core.H_delegate DelegateAction;

    void OnMouseUpAsButton()
    {
        if (DelegateAction != null)
            DelegateAction();
    }
}
