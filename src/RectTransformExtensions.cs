/*
 * Makes a UI element and its children ignore input by adding a CanvasGroup that is neither
 * interactable nor blocking raycasts. It can also turn off the visual transitions of every active
 * Selectable on the element and below it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class RectTransformExtensions
{
    public static void MakeNonInteractable(this RectTransform rectTransform, bool disableTransitions = false)
    {
        var canvasGroup = rectTransform.gameObject.AddComponent<CanvasGroup>();
        canvasGroup.interactable = canvasGroup.blocksRaycasts = false;

        if (disableTransitions)
        {
            var selectables = new List<Selectable>();
            selectables.AddRange(rectTransform.GetComponents<Selectable>());
            // GetComponentsInChildren also returns the object's own Selectables, so those appear
            // twice, which does no harm here.
            selectables.AddRange(rectTransform.GetComponentsInChildren<Selectable>());

            foreach (var selectable in selectables)
            {
                selectable.transition = Selectable.Transition.None;
            }
        }
    }
}
