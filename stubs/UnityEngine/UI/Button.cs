// Stands in for the Unity engine: UnityEngine.UI.Button: a click or submit on an active, interactable button raises onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData) { Press(); }

        public virtual void OnSubmit(BaseEventData eventData) { Press(); }

        void Press()
        {
            if (IsActive() && IsInteractable())
                m_OnClick.Invoke();
        }
    }
}
