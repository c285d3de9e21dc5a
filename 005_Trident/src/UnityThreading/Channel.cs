/*
 * Non-generic Channel, a Channel<object> built with the base constructor.
 */
namespace UnityThreading
{
  public class Channel : Channel<object>
  {
    public Channel() : base()
    { }
  }
}
