// Stand-in for the UnityThreading library's TaskDistributor: runs tasks on worker threads; each task's
// end is handed back to the main thread's dispatcher.
using System;
using System.Threading;

namespace UnityThreading
{
    public class TaskDistributor
    {
        private readonly DispatcherBase mainDispatcher;

        public TaskDistributor(DispatcherBase mainDispatcher)
        {
            this.mainDispatcher = mainDispatcher;
        }

        private T Start<T>(T task) where T : Task
        {
            task.endedDispatcher = mainDispatcher;
            ThreadPool.QueueUserWorkItem(_ => task.DoInternal());
            return task;
        }

        public Task Dispatch(Action action)
        {
            return Start(Task.Create(action));
        }

        public Task<T> Dispatch<T>(Func<T> function)
        {
            return Start(new Task<T>(function));
        }
    }
}
