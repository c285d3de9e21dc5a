// Stand-in for the UnityThreading library's Channel<T>, the base of 005's Channel; nothing in the game
// sends through a channel, so it holds nothing more.
namespace UnityThreading
{
    public class Channel<T>
    {
        public Channel()
        {
        }
    }
}
