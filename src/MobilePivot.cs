/*
 * On Awake, sets this RectTransform's pivot to the serialized value, then removes the component.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobilePivot : RectTransformMonoBehaviour
{
    [SerializeField]
    private Vector2 pivot;

    protected override void Awake()
    {
        base.Awake();

        RectTransform.pivot = pivot;

        Destroy(this);
    }
}
