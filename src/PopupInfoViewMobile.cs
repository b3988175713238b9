using UnityEngine;
using UnityEngine.UI;

/// <summary>The popup of PopupInfoMobile: a text shown just above the pressed element.</summary>
public class PopupInfoViewMobile : RectTransformMonoBehaviour
{
    [SerializeField]
    private Text text;

    /// <summary>Gap between the element's top edge and the popup, in world units of the canvas.</summary>
    public float Gap = 10f;

    public void Show(string message, RectTransform anchor)
    {
        text.text = message;
        if (anchor != null)
        {
            Vector3[] corners = new Vector3[4];
            anchor.GetWorldCorners(corners);
            // Corner 1 is top left and corner 2 top right.
            transform.position = (corners[1] + corners[2]) * 0.5f + Vector3.up * Gap;
        }
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
