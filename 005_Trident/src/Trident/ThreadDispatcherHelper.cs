namespace Trident
{
	using UnityThreading;

	/// <summary>
	/// Thread management helper to run main-thread simple actions
	/// </summary>
	public class ThreadDispatcherHelper
	{
		/// <summary>
		/// Reads the UnityThreading dispatcher on every access. Nothing is cached here.
		/// </summary>
		public static IThreadDispatcher Dispatcher { get { return UnityThreadingDispatcher.Dispatcher; } }
	}

}
