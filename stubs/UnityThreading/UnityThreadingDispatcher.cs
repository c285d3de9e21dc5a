// Stand-in for the glue between the Trident SDK and UnityThreading (UnityThreadingDispatcher): the SDK's
// IThreadDispatcher that hands an action to the main thread's frame.
using System;
using Trident;

namespace UnityThreading
{
    public class UnityThreadingDispatcher : IThreadDispatcher
    {
        private static readonly UnityThreadingDispatcher dispatcher = new UnityThreadingDispatcher();

        public static IThreadDispatcher Dispatcher { get { return dispatcher; } }

        public void Dispatch(Action action)
        {
            UnityThreadHelper.Dispatcher.Dispatch(action);
        }
    }
}
