// Stand-in for Unity's UI controls: Selectable, Button, Toggle, ToggleGroup, InputField, ScrollRect, driven by the pointer handlers and their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        // As in Unity, a parent CanvasGroup with interactable off disables the control.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            // Unlike Unity, which stops at a CanvasGroup with ignoreParentGroups set, this walk
            // checks every parent.
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Unity's Button ignores clicks other than the left button; this stub ignores
            // eventData and clicks on any.
            if (IsActive() && IsInteractable()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] private bool m_IsOn;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                if (!value && group != null && IsActive() && !group.allowSwitchOff && !group.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && group != null && IsActive()) group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        private void OnEnable() { if (group != null && !group.toggles.Contains(this)) group.toggles.Add(this); }
        private void OnDisable() { if (group != null) group.toggles.Remove(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal List<Toggle> toggles = new List<Toggle>();

        internal bool AnyOtherOn(Toggle toggle) => toggles.Exists(t => t != toggle && t.isOn);
        internal void NotifyToggleOn(Toggle toggle) { foreach (var t in toggles.ToArray()) if (t != toggle) t.isOn = false; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public string text = "";
        public SubmitEvent onEndEdit = new SubmitEvent();
        /// <summary>
        /// Empty here; in Unity this selects the field and starts editing.
        /// </summary>
        public void ActivateInputField() { }
    }

    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public float decelerationRate = 0.135f;
        /// <summary>
        /// Plain fields here, so setting them moves no content, unlike Unity's properties, which
        /// place the content.
        /// </summary>
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        private float m_PrevH, m_PrevV;

        // Unity reports a moved content from LateUpdate.
        private void LateUpdate()
        {
            if (m_PrevH == horizontalNormalizedPosition && m_PrevV == verticalNormalizedPosition) return;
            m_PrevH = horizontalNormalizedPosition;
            m_PrevV = verticalNormalizedPosition;
            onValueChanged.Invoke(new Vector2(m_PrevH, m_PrevV));
        }
    }
}
