// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem, input module, event data and the pointer/drag handler interfaces.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public BaseInputModule currentInputModule => GetComponent<BaseInputModule>();
        private void OnEnable() { if (current == null) current = this; }
        private void OnDisable() { if (current == this) current = null; }
    }

    public class BaseInput : UIBehaviour
    {
        public virtual Vector2 mousePosition => Input.mousePosition;
    }

    public abstract class BaseInputModule : UIBehaviour
    {
        private BaseInput m_Input;
        /// <summary>
        /// On first use this always adds a new BaseInput, even when the object already has one;
        /// Unity first uses a BaseInput component already on the object and adds one only when
        /// there is none.
        /// </summary>
        public BaseInput input => m_Input != null ? m_Input : (m_Input = gameObject.AddComponent<BaseInput>());
    }

    public class StandaloneInputModule : BaseInputModule { }

    public class BaseEventData
    {
        protected readonly EventSystem m_EventSystem;
        public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
        public BaseInputModule currentInputModule => m_EventSystem.currentInputModule;
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
