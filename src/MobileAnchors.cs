/*
 * On Awake, sets this RectTransform's anchors to the serialized values, then removes the component
 * so it applies only once.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobileAnchors : RectTransformMonoBehaviour
{
    [SerializeField]
    private Vector2 anchorMin;
    [SerializeField]
    private Vector2 anchorMax;

    protected override void Awake()
    {
        base.Awake();

        RectTransform.anchorMin = anchorMin;
        RectTransform.anchorMax = anchorMax;

        Destroy(this);
    }
}
