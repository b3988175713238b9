/*
 * Each frame, ties a ScrollRect's horizontal and vertical scrolling to whether the matching
 * scrollbar object is active, so an inactive scrollbar turns off scrolling on its axis.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(ScrollRect))]
public class AutoDisableScrolling : MonoBehaviour
{
    private ScrollRect scrollRect;

    private void Awake()
    {
        this.scrollRect = base.GetComponent<ScrollRect>();
    }

    private void Update()
    {
        // An axis with no assigned scrollbar keeps its configured setting.
        if (this.scrollRect.horizontalScrollbar)
        {
            this.scrollRect.horizontal = this.scrollRect.horizontalScrollbar.gameObject.activeSelf;
        }
        if (this.scrollRect.verticalScrollbar)
        {
            this.scrollRect.vertical = this.scrollRect.verticalScrollbar.gameObject.activeSelf;
        }
    }
}
