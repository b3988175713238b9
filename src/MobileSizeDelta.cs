/*
 * At Start, sets this RectTransform's sizeDelta to the serialized value, then removes the
 * component so the value is applied once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileSizeDelta : RectTransformMonoBehaviour {

    [SerializeField]
    private Vector2 sizeDelta;
    [SerializeField]
    private Vector2 iPhoneXSizeDelta = new Vector2(float.NaN, float.NaN);

    private void Start()
    {
        RectTransform.sizeDelta = sizeDelta;

        Destroy(this);
    }

}
