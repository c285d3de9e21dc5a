// Stands in for the Unity engine: UnityEngine.Animation: holds its clips as states; nothing animates, so a clip ends as soon as it is played.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] AnimationClip[] m_Clips = new AnimationClip[0];
        List<AnimationState> m_States;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public AnimationCullingType cullingType { get; set; }
        /// <summary>
        /// isPlaying and IsPlaying below are always false in this stub, while Unity reports true as
        /// long as a clip is playing.
        /// </summary>
        public bool isPlaying { get { return false; } }

        public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new List<AnimationState>();
                    foreach (var c in m_Clips)
                        if (c != null) m_States.Add(new AnimationState(c, c.name));
                }
                return m_States;
            }
        }

        public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }
        public bool IsPlaying(string name) { return false; }
        public bool Play() { return m_Clip != null; }
        public bool Play(string animation) { return this[animation] != null; }
        public void Stop() { }
        public IEnumerator GetEnumerator() { return States.GetEnumerator(); }
    }
}
