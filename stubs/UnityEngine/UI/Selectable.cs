// Stands in for the Unity engine: UnityEngine.UI.Selectable: tracks interactable and the pointer's press/hover state; its transitions draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Derives Normal, Highlighted, Pressed or Disabled from the flag and pointer events; unlike
    /// Unity, no transition changes a graphic.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = new ColorBlock { fadeDuration = 0.1f };
        [SerializeField] Graphic m_TargetGraphic;
        bool m_PointerDown;
        bool m_PointerInside;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                DoStateTransition(currentSelectionState, false);
            }
        }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (m_PointerDown) return SelectionState.Pressed;
                return m_PointerInside ? SelectionState.Highlighted : SelectionState.Normal;
            }
        }

        /// <summary>
        /// Unity also returns false when a parent CanvasGroup blocks interaction, but here only the
        /// flag counts.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        protected override void OnEnable() { DoStateTransition(currentSelectionState, true); }

        protected override void OnDisable() { InstantClearState(); }

        protected virtual void InstantClearState()
        {
            m_PointerDown = false;
            m_PointerInside = false;
        }

        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        /// <summary>
        /// Unity reacts only to the left button and selects the object, but here any press counts.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { m_PointerDown = true; DoStateTransition(currentSelectionState, false); }
        public virtual void OnPointerUp(PointerEventData eventData) { m_PointerDown = false; DoStateTransition(currentSelectionState, false); }
        public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; DoStateTransition(currentSelectionState, false); }
        public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; DoStateTransition(currentSelectionState, false); }
    }
}
