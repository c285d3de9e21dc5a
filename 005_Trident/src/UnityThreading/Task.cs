namespace UnityThreading
{
	/// <summary>
	/// Task ended event handler.
	/// </summary>
	public delegate void TaskEndedEventHandler(Task sender);

	/// <summary>
	/// Task sorting system.
	/// </summary>
	public enum TaskSortingSystem
	{
		/// <summary>
		/// Never sort the task list.
		/// </summary>
		NeverReorder = 0,
		/// <summary>
		/// Reorder the task list only when a task is added or removed.
		/// </summary>
		ReorderWhenAdded = 1,
		/// <summary>
		/// Reorder the task list when any task is executed.
		/// </summary>
		ReorderWhenExecuted = 2,
	}
}
