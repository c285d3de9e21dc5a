// Stands in for the Unity engine: UnityEngine.TextGenerator: with no font metrics it breaks lines only at newlines.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class TextGenerator
    {
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();

        public IList<UILineInfo> lines { get { return m_Lines; } }
        public int lineCount { get { return m_Lines.Count; } }

        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Lines.Clear();
            m_Lines.Add(new UILineInfo { startCharIdx = 0 });
            for (int i = str.IndexOf('\n'); i >= 0; i = str.IndexOf('\n', i + 1))
                m_Lines.Add(new UILineInfo { startCharIdx = i + 1 });
            return true;
        }
    }
}
