/*
 * A dispatcher that runs each added task at once, on the calling thread, through DoInternal, and
 * whose access check does nothing.
 */
namespace UnityThreading
{
  public class NullDispatcher : DispatcherBase
  {
    public static NullDispatcher Null = new NullDispatcher();

    public NullDispatcher()
      : base()
    {
    }

    protected override void CheckAccessLimitation()
    {
    }

    internal override void AddTask(Task task)
    {
      task.DoInternal();
    }
  }
}
