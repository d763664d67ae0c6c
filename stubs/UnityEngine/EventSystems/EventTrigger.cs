// Stand-in for Unity's UnityEngine.EventSystems.EventTrigger: entries of (event type, callback) run by the pointer/drag handlers.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Only the pointer and drag types are present; Unity's enum also has Drop, Scroll, Select and
    /// other types, and the explicit values keep BeginDrag and EndDrag at Unity's numbers.
    /// </summary>
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, BeginDrag = 13, EndDrag = 14 }

    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        // Used by the prefab reader for lines such as "EventTrigger PointerDown=Comp.Method".
        internal void AddPersistentEntry(string eventName, Object target, string methodName)
        {
            var e = new Entry { eventID = (EventTriggerType)Enum.Parse(typeof(EventTriggerType), eventName) };
            e.callback.AddPersistentListener(target, methodName);
            triggers.Add(e);
        }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var e in triggers.ToArray())
                if (e.eventID == id && e.callback != null) e.callback.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
    }
}
