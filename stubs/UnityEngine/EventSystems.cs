// Stand-in for the Unity engine (UnityEngine.EventSystems): event system, pointer data and handler interfaces.
namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI components.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return enabled && gameObject != null && gameObject.activeInHierarchy; }
    }

    public class EventSystem : UIBehaviour
    {
        /// <summary>The last enabled event system.</summary>
        public static EventSystem current { get; set; }

        /// <summary>There is no raycaster: the host sets this to say the pointer is over UI.</summary>
        public static bool PointerOverUI;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }

        public bool IsPointerOverGameObject() { return PointerOverUI; }
        public bool IsPointerOverGameObject(int pointerId) { return PointerOverUI; }

        private void OnEnable() { current = this; }

        private void OnDisable()
        {
            if (current == this)
                current = null;
        }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }

        /// <summary>The object being dragged (the one that got OnBeginDrag/OnDrag).</summary>
        public GameObject pointerDrag { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}
