// Stand-in for the Photon client library (ExitGames.Client.Photon): an event sent by the server.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }
}
