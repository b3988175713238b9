/*
 * On screens wider than 1.8 to 1, shrinks this object uniformly when the chosen edge of
 * bottomElement sits below the screen. Start reads the aspect ratio from H_Core. It then asks
 * GetElementPosition for that edge in screen pixels, converted through the canvas camera from
 * H_UI_Resizer.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CanvasFitter : MonoBehaviour
{
    private enum FitPart
    {
        Top,
        Bottom,
        Left,
        Right
    }

    [SerializeField]
    private bool fitBottom;
    [SerializeField]
    private RectTransform bottomElement;
    [SerializeField]
    private FitPart bottomFit;

    [SerializeField]
    private float bottomAdditionalOffset;

    private void Start()
    {

        if (H_Core.ScreenAspectRatio > 1.8)
        {
            if (fitBottom)
            {
                float pos = GetElementPosition(bottomElement, bottomFit);
                if (pos < 0)
                {
                    // For example, scale 1, screen height 1000, pos -50 and offset 10 give k =
                    // 1000 / 1060 ≈ 0.94.
                    float k = (transform.localScale.y * Screen.height) / (Screen.height - pos + bottomAdditionalOffset);
                    transform.localScale = new Vector3(k, k, 1f);
                }
            }
        }
    }

    private float GetElementPosition(RectTransform elem, FitPart part)
    {
        Vector3[] corners = new Vector3[4];

        // Corners come as bottom-left, top-left, top-right and bottom-right, which is the order
        // the switch indexes.
        bottomElement.GetWorldCorners(corners);

        Camera worldCamera = H_UI_Resizer.singletone.Canvas.worldCamera;
        if (worldCamera != null)
        {
            switch (part)
            {
                case FitPart.Top:
                    return worldCamera.WorldToScreenPoint(corners[1]).y;
                case FitPart.Bottom:
                    return worldCamera.WorldToScreenPoint(corners[0]).y;
                case FitPart.Left:
                    return worldCamera.WorldToScreenPoint(corners[0]).x;
                case FitPart.Right:
                    return worldCamera.WorldToScreenPoint(corners[3]).x;
            }
        }

        // With no world camera this returns 0, so Start leaves the scale alone.
        return 0f;
    }

	private void Update ()
	{
	}
}
