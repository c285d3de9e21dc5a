// Stand-in for the UnityThreading library's DispatcherBase: a queue of tasks run by the thread that owns
// the dispatcher when it calls ProcessTasks.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityThreading
{
    public class DispatcherBase
    {
        private readonly Queue<Task> tasks = new Queue<Task>();
        private readonly int ownerThreadId;

        public DispatcherBase()
        {
            ownerThreadId = Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>Only the owning thread may run the queued tasks.</summary>
        protected virtual void CheckAccessLimitation()
        {
            if (Thread.CurrentThread.ManagedThreadId != ownerThreadId)
            {
                throw new InvalidOperationException("Tasks can only be processed by the thread that created the dispatcher.");
            }
        }

        internal virtual void AddTask(Task task)
        {
            lock (tasks)
            {
                tasks.Enqueue(task);
            }
        }

        public Task Dispatch(Action action)
        {
            Task task = Task.Create(action);
            AddTask(task);
            return task;
        }

        /// <summary>Runs the tasks queued so far; tasks they queue wait for the next call.</summary>
        public void ProcessTasks()
        {
            CheckAccessLimitation();
            int count;
            lock (tasks)
            {
                count = tasks.Count;
            }
            for (int i = 0; i < count; i++)
            {
                Task task;
                lock (tasks)
                {
                    task = tasks.Dequeue();
                }
                task.DoInternal();
            }
        }
    }
}
