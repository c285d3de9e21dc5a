// Stand-in for the UnityThreading library's Task<T>: a task whose function gives a result.
using System;

namespace UnityThreading
{
    public class Task<T> : Task
    {
        private readonly Func<T> function;
        private T result;

        public Task(Func<T> function)
        {
            this.function = function;
        }

        public T Result { get { return result; } }

        protected override void Do()
        {
            result = function();
        }
    }
}
