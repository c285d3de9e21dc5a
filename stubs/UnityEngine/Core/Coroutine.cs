// Stands in for the Unity engine: UnityEngine.Coroutine and the scheduler that resumes coroutines each frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Seconds, EndOfFrame, Routine, Operation }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        Wait m_Wait;
        int m_Frame;
        float m_Until;
        Coroutine m_WaitRoutine;
        AsyncOperation m_WaitOp;

        Coroutine() { }

        // Runs the routine to its first wait; one that ran to its end there gives null, as in the engine.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            c.m_Stack.Push(routine);
            s_Running.Add(c);
            c.Step();
            return c.m_Done ? null : c;
        }

        internal void Stop()
        {
            m_Done = true;
            s_Running.Remove(this);
        }

        // A coroutine that waits on one that ran to its end goes on in the same frame, as in the engine.
        void Finish()
        {
            Stop();
            foreach (var c in s_Running.ToArray())
                if (!c.m_Done && c.m_Wait == Wait.Routine && c.m_WaitRoutine == this) { c.m_Wait = Wait.Frame; c.m_WaitRoutine = null; c.Step(); }
        }

        internal static void StopWhere(Predicate<Coroutine> match)
        {
            foreach (var c in s_Running.ToArray())
                if (match(c)) c.Stop();
        }

        void Step()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Finish(); return; }
                    continue;
                }
                m_Frame = Time.frameCount;
                switch (top.Current)
                {
                    case null: m_Wait = Wait.Frame; return;
                    case WaitForSeconds w: m_Wait = Wait.Seconds; m_Until = Time.time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: m_Wait = Wait.EndOfFrame; return;
                    case Coroutine c: if (c.m_Done) continue; m_Wait = Wait.Routine; m_WaitRoutine = c; return;
                    case AsyncOperation op: m_Wait = Wait.Operation; m_WaitOp = op; return;
                    case IEnumerator e: m_Stack.Push(e); continue;
                    // Any other yielded object waits one frame here; Unity gives
                    // WaitForFixedUpdate its own timing.
                    default: m_Wait = Wait.Frame; return;
                }
            }
        }

        bool Ready()
        {
            switch (m_Wait)
            {
                case Wait.Frame: return Time.frameCount > m_Frame;
                case Wait.Seconds: return Time.frameCount > m_Frame && Time.time >= m_Until;
                case Wait.Routine: return m_WaitRoutine.m_Done;
                case Wait.Operation: return m_WaitOp.isDone;
                default: return false;
            }
        }

        // Resumes the coroutines whose wait is over (after Update), or those waiting for the end of the frame.
        internal static void Resume(bool endOfFrame)
        {
            foreach (var c in s_Running.ToArray())
            {
                if (c.m_Done) continue;
                if (endOfFrame ? c.m_Wait == Wait.EndOfFrame : c.Ready()) c.Step();
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
}
