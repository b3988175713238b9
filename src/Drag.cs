/*
 * Lets a UI element be dragged once the pointer has been held on it for dragDelay seconds.
 * OnPointerDown starts a coroutine that checks whether the pointer is still down. If it is, the
 * coroutine saves the element's parent, sibling index, position and layout values, optionally
 * leaves a copy in its place, tints images and moves the element under the pointer. OnDrag keeps
 * it under the pointer, and OnPointerUp puts the saved values back. While dragging, raycasts pass
 * through the element, so the object beneath it, such as an AcceptDrop, receives the drop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class Drag : RectTransformMonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [SerializeField]
    private UnityEvent onDragStartEvent;
    [SerializeField]
    private UnityEvent onDragEndEvent;
    [SerializeField]
    private bool makeCopy;
    [SerializeField]
    private Transform setParent;
    [SerializeField]
    private Color dragColor = Color.white;
    [SerializeField]
    private Image dragColorImage;
    [SerializeField]
    private GameObject extraData;

    [SerializeField]
    private Vector3 positionOffset = new Vector3(0, 20);

    [SerializeField]
    private float dragDelay = 0.2f;

    [SerializeField]
    private Image[] highlightTargets;

    /// <summary>
    /// Placeholder left in the original slot when makeCopy is set; it is destroyed on release.
    /// </summary>
    private Drag copy;
    private Vector3 startPosition;
    private int startSiblingIndex;
    private Transform startParent;
    private Color startColor;
    private Dictionary<Image, Color> highlightTargetsStartColors;
    /// <summary>
    /// isDown tracks the physical press and isDragging tracks whether the delayed start actually
    /// ran. OnPointerUp clears isDown, so a release within dragDelay cancels the pending start.
    /// </summary>
    private bool isDragging;
    private bool isDown;
    private Vector2 startPivot;
    private Vector2 startAnchorMin;
    private Vector2 startAnchorMax;
    private Vector2 startSizeDelta;
    private Image imageToColor;

    public Image[] HighlightTargets
    {
        get
        {
            return highlightTargets;
        }
    }

    public GameObject ExtraData
    {
        get
        {
            return extraData;
        }
    }

    public Transform SetParent
    {
        get
        {
            return setParent;
        }

        set
        {
            setParent = value;
        }
    }
        

    public void OnPointerDown(PointerEventData eventData)
    {
        StartCoroutine(OnPointerDownCoroutine());
    }

    private IEnumerator OnPointerDownCoroutine()
    {
        isDown = true;

        yield return new WaitForSeconds(dragDelay); 

        // A release during the wait has already cleared isDown, so a short tap never starts a
        // drag.
        if (isDown)
        {
            onDragStartEvent.Invoke();
            isDragging = true;

            startPosition = transform.position;
            startSiblingIndex = transform.GetSiblingIndex();
            startParent = transform.parent;
            startPivot = RectTransform.pivot;
            startAnchorMin = RectTransform.anchorMin;
            startAnchorMax = RectTransform.anchorMax;
            startSizeDelta = RectTransform.sizeDelta;

            if (makeCopy)
            {
                // The copy takes the same parent, position and sibling index, so the layout keeps
                // the slot filled.
                copy = Instantiate(this);
                copy.transform.SetParent(transform.parent, false);
                copy.transform.position = transform.position;
                copy.transform.SetSiblingIndex(startSiblingIndex);
            }

            if (setParent)
            {
                // World position is kept when moving under setParent, so the element does not
                // jump.
                transform.SetParent(setParent, true);
            }

            // White means no tint. dragColorImage is tinted if set, otherwise this object's own
            // Image.
            if (dragColor != Color.white)
            {
                imageToColor = dragColorImage;

                if (!imageToColor)
                {
                    imageToColor = GetComponent<Image>();
                }

                if (imageToColor)
                {
                    startColor = imageToColor.color;
                    imageToColor.color = dragColor;
                }
            }

            if (highlightTargets.Length > 0)
            {
                // Original colors are keyed by Image, so each highlight target must appear only
                // once or Add throws.
                highlightTargetsStartColors = new Dictionary<Image, Color>();
                for (int i = 0; i < highlightTargets.Length; i++)
                {
                    highlightTargetsStartColors.Add(highlightTargets[i], highlightTargets[i].color);
                    highlightTargets[i].color = dragColor;
                }
            }

            // Turns sizeDelta into the real size before the anchors collapse to a point. For
            // example, stretched anchors on a 300-wide parent with sizeDelta -20 give a width of
            // 280; sizeDelta becomes 280, so the width stays 280.
            RectTransform.sizeDelta = new Vector2(RectTransform.rect.width, RectTransform.rect.height);

            // A centered pivot makes SetPosition put the element's middle under the pointer.
            RectTransform.pivot = RectTransform.anchorMin = RectTransform.anchorMax = new Vector2(0.5f, 0.5f);

            SetPosition();
            // Without this, the dragged element would receive raycasts itself and hide the drop
            // targets under it.
            GetComponent<CanvasGroup>().blocksRaycasts = false;
        }
    }

    private void SetPosition()
    {
        // Converts the pointer's screen position to world space through the UI camera, shifts it
        // by positionOffset (20 units up by default) and keeps the z saved at drag start.
        var pos = H_UI_Resizer.singletone.CameraUI.ScreenToWorldPoint(Input.mousePosition);
        pos += positionOffset;

        transform.position = new Vector3(pos.x, pos.y, startPosition.z);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isDragging)
        {
            SetPosition();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;

        if (isDragging)
        {
            onDragEndEvent.Invoke();
            isDragging = false;

            if (setParent)
            {
                // SetParent keeps the world position. Without makeCopy, no saved position is
                // reapplied afterwards.
                transform.SetParent(startParent);
            }

            if (imageToColor)
            {
                imageToColor.color = startColor;
            }

            if (makeCopy)
            {
                // Reapplying the saved position and sibling index returns the element to the slot
                // the copy held.
                Destroy(copy.gameObject);
                transform.position = startPosition;
                transform.SetSiblingIndex(startSiblingIndex);
            }

            if (highlightTargets.Length > 0)
            {
                for (int i = 0; i < highlightTargets.Length; i++)
                {
                    highlightTargets[i].color = highlightTargetsStartColors[highlightTargets[i]];
                }

                highlightTargetsStartColors.Clear();
            }

            // Layout values are restored after the parent, so they apply relative to the original
            // parent.
            RectTransform.pivot = startPivot;
            RectTransform.anchorMin = startAnchorMin;
            RectTransform.anchorMax = startAnchorMax;
            RectTransform.sizeDelta = startSizeDelta;

            GetComponent<CanvasGroup>().blocksRaycasts = true;
        }
    }
}
