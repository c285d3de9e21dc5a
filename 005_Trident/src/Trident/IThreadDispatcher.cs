using System;

namespace Trident
{
	/// <summary>
	/// Dispatches tasks to the execution thread.
	/// </summary>
	public interface IThreadDispatcher
	{
		/// <summary>
		/// Dispatches the specified action to the execution thread for handling.
		/// </summary>
		/// <param name="action">The action.</param>
		void Dispatch(Action action);
	}
}
