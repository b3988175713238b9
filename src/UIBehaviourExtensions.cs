/*
 * Returns a UI behaviour's transform as a RectTransform; the direct cast throws
 * InvalidCastException if it is not one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class UIBehaviourExtensions
{
    public static RectTransform GetRectTransform(this UIBehaviour uiBehaviour)
    {
        return (RectTransform)uiBehaviour.transform;
    }
}
