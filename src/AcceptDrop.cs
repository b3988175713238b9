/*
 * Receives drop events on this UI object and passes the dragged object's Drag component to a
 * serialized event. Drops of objects without a Drag are ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class AcceptDrop : BaseMonoBehaviour, IDropHandler
{
    [System.Serializable]
    public class OnDropEvent : UnityEvent<Drag> { }

    [SerializeField]
    private OnDropEvent onDropEvent;

	public void OnDrop(PointerEventData eventData)
    {
        var drag = eventData.pointerDrag.GetComponent<Drag>();

        if (drag)
            onDropEvent.Invoke(drag);
    }
}
