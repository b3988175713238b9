/*
 * Base component that caches this object's RectTransform in Awake. Subclasses that override Awake
 * call base.Awake before using it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class RectTransformMonoBehaviour : BaseMonoBehaviour {

    public RectTransform RectTransform { get; private set; }

    protected virtual void Awake()
    {
        RectTransform = transform as RectTransform;
    }

}
