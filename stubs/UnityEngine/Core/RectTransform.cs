// Stands in for the Unity engine: UnityEngine.RectTransform (anchors, pivot, size; rect computed from the parent's).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchoredPosition, m_SizeDelta = new Vector2(100f, 100f), m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform() { }

        internal override void TakeOver(Transform old)
        {
            base.TakeOver(old);
            var p = old.m_LocalPosition;
            m_AnchoredPosition = new Vector2(p.x, p.y) - AnchorReference();
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (!(src is RectTransform r)) return;
            m_AnchorMin = r.m_AnchorMin; m_AnchorMax = r.m_AnchorMax; m_AnchoredPosition = r.m_AnchoredPosition;
            m_SizeDelta = r.m_SizeDelta; m_Pivot = r.m_Pivot;
        }

        // The point in the parent's space that anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            var pr = parent as RectTransform;
            if (pr == null) return Vector2.zero;
            var r = pr.rect;
            var a = new Vector2(Mathf.LerpUnclamped(m_AnchorMin.x, m_AnchorMax.x, m_Pivot.x), Mathf.LerpUnclamped(m_AnchorMin.y, m_AnchorMax.y, m_Pivot.y));
            return new Vector2(r.x + r.width * a.x, r.y + r.height * a.y);
        }

        internal override Vector3 GetLocalPosition()
        {
            var p = m_AnchoredPosition + AnchorReference();
            return new Vector3(p.x, p.y, m_LocalPosition.z);
        }
        internal override void SetLocalPosition(Vector3 v)
        {
            m_LocalPosition.z = v.z;
            m_AnchoredPosition = new Vector2(v.x, v.y) - AnchorReference();
        }

        public Vector2 anchorMin { get => m_AnchorMin; set => Resize(() => m_AnchorMin = value); }
        public Vector2 anchorMax { get => m_AnchorMax; set => Resize(() => m_AnchorMax = value); }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => Resize(() => m_SizeDelta = value); }
        public Vector2 anchoredPosition { get => m_AnchoredPosition; set => m_AnchoredPosition = value; }
        public Vector3 anchoredPosition3D
        {
            get => new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z);
            set { m_AnchoredPosition = new Vector2(value.x, value.y); m_LocalPosition.z = value.z; }
        }
        public Vector2 offsetMin
        {
            get => m_AnchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                var d = value - offsetMin;
                Resize(() => m_SizeDelta -= d);
                m_AnchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }
        public Vector2 offsetMax
        {
            get => m_AnchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                var d = value - offsetMax;
                Resize(() => m_SizeDelta += d);
                m_AnchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        // Makes a change and, where the size of the rect changed, sends OnRectTransformDimensionsChange
        // to this object and to the children stretched over it.
        void Resize(System.Action change)
        {
            var before = rect.size;
            change();
            if (rect.size != before) DimensionsChanged();
        }

        void DimensionsChanged()
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            foreach (var c in gameObject.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed && mb.m_Awoken) Lifecycle.CallByName(mb, "OnRectTransformDimensionsChange", null);
            foreach (var child in m_Children.ToArray())
                if (child is RectTransform rt && (rt.m_AnchorMin.x != rt.m_AnchorMax.x || rt.m_AnchorMin.y != rt.m_AnchorMax.y)) rt.DimensionsChanged();
        }

        public Rect rect
        {
            get
            {
                var pr = parent as RectTransform;
                var ps = pr == null ? Vector2.zero : pr.rect.size;
                var size = new Vector2(ps.x * (m_AnchorMax.x - m_AnchorMin.x), ps.y * (m_AnchorMax.y - m_AnchorMin.y)) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }
}
