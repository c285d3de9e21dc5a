/*
 * Extension methods that turn an Action or Func<T> into a Task. RunAsync dispatches it to a
 * TaskDistributor, by default UnityThreadHelper.TaskDistributor. AsTask only wraps it, via
 * Task.Create or new Task<T>, without dispatching.
 */
using System;

namespace UnityThreading
{
  public static class ActionExtension
  {
    public static Task RunAsync(this Action that)
    {
      return RunAsync(that, UnityThreadHelper.TaskDistributor);
    }

    public static Task RunAsync(this Action that, TaskDistributor target)
    {
      return target.Dispatch(that);
    }

    public static Task AsTask(this Action that)
    {
      return Task.Create(that);
    }

    public static Task<T> RunAsync<T>(this Func<T> that)
    {
      return RunAsync<T>(that, UnityThreadHelper.TaskDistributor);
    }

    public static Task<T> RunAsync<T>(this Func<T> that, TaskDistributor target)
    {
      return target.Dispatch<T>(that);
    }

    public static Task<T> AsTask<T>(this Func<T> that)
    {
      return new Task<T>(that);
    }
  }
}
