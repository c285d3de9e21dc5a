// Stands in for the Unity engine: UnityEngine.UI.VertexHelper: a list of UI vertices read and written as a triangle stream.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> m_Stream = new List<UIVertex>();

        public void Clear() { m_Stream.Clear(); }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(m_Stream);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts) { m_Stream.AddRange(verts); }
    }
}
