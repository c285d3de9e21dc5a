// Stand-in for the UnityThreading library's Task (the half that 005_Trident/src/UnityThreading lacks):
// an action run once by a dispatcher or a worker; its end is reported through TaskEnded, on the main
// thread's frame when the task ran on a worker.
using System;

namespace UnityThreading
{
    public class Task
    {
        private readonly Action action;
        private volatile bool ended;
        internal DispatcherBase endedDispatcher;

        public event TaskEndedEventHandler TaskEnded;

        protected Task()
        {
        }

        private Task(Action action)
        {
            this.action = action;
        }

        public static Task Create(Action action)
        {
            return new Task(action);
        }

        public bool HasEnded { get { return ended; } }

        protected virtual void Do()
        {
            action();
        }

        internal void DoInternal()
        {
            Do();
            ended = true;
            if (endedDispatcher != null)
                endedDispatcher.Dispatch(RaiseEnded);
            else
                RaiseEnded();
        }

        private void RaiseEnded()
        {
            if (TaskEnded != null) TaskEnded(this);
        }
    }
}
