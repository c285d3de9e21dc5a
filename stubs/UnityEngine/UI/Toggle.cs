// Stands in for the Unity engine: UnityEngine.UI.Toggle: isOn raises onValueChanged on a change and, in a group, turns the others off.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.m_Toggles.Remove(this);
                m_Group = value;
                if (m_Group != null) m_Group.m_Toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                if (!value && m_Group != null && !m_Group.allowSwitchOff && !m_Group.AnyOtherOn(this)) return;
                m_IsOn = value;
                if (value && m_Group != null) m_Group.TurnOthersOff(this);
                onValueChanged.Invoke(value);
            }
        }

        protected override void Awake() { if (m_Group != null && !m_Group.m_Toggles.Contains(this)) m_Group.m_Toggles.Add(this); }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button toggles in this stub, whereas Unity's Toggle reacts only to the
            // left button.
            if (IsActive() && IsInteractable())
                isOn = !isOn;
        }
    }
}
