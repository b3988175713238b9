/*
 * On Awake, chooses this RectTransform's anchored position, then removes the component. The
 * iPhoneX position comes first when both its coordinates are set and H_Core reports such a device.
 * Otherwise the first entry whose key ratio approximately equals the screen's width over height is
 * used, and failing that, the default.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mobile_anchored_position : RectTransformMonoBehaviour
{
    [System.Serializable]
    public class AspectAnchoredPosition : KeyValuePairClass<Vector2, Vector2>
    {
    }

    [SerializeField]
    private Vector2 iPhoneXAnchoredPosition = new Vector2(float.NaN, float.NaN);
    [SerializeField]
    private Vector2 anchoredPosition;
    [SerializeField]
    private AspectAnchoredPosition[] anchoredPositionByAspect;

    protected override void Awake()
    {
        base.Awake();
        if (H_Core.IsIphoneX && !float.IsNaN(iPhoneXAnchoredPosition.x) && !float.IsNaN(iPhoneXAnchoredPosition.y))
        {
            RectTransform.anchoredPosition = iPhoneXAnchoredPosition;
        }
        else
        {
            // Keys hold a ratio as width and height; for example, key (16, 9) matches a 1920 by
            // 1080 screen.
            var aspectAnchoredPosition = System.Array.Find(anchoredPositionByAspect, i => Mathf.Approximately((float)Screen.width / (float)Screen.height, i.Key.x / i.Key.y));
            if (aspectAnchoredPosition != null)
            {
                RectTransform.anchoredPosition = aspectAnchoredPosition.Value;
            }
            else
            {
                RectTransform.anchoredPosition = anchoredPosition;
            }
        }

        Destroy(this);
    }

}
