// Stand-in for the Photon client library (ExitGames.Client.Photon): a peer that opens a TCP connection
// to the address given and reports connect, disconnect and failure to its listener through StatusCode.
// Callbacks are queued by the connection threads and delivered on the caller's thread by Service(), as
// the game's BattleManager expects. What crosses the connection (operations, events) is not spoken here.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        public IPhotonPeerListener Listener { get; set; }

        /// <summary>Milliseconds a connection attempt may take.</summary>
        public int DisconnectTimeout { get; set; }

        public PeerStateValue PeerState { get { return state; } }

        private volatile PeerStateValue state = PeerStateValue.Disconnected;
        private readonly Queue<StatusCode> pending = new Queue<StatusCode>();
        private TcpClient client;

        /// <summary>Every protocol is spoken over TCP here.</summary>
        public PhotonPeer(ConnectionProtocol protocolType)
        {
            DisconnectTimeout = 10000;
        }

        /// <summary>
        /// Starts connecting to "host:port". False when the address can't be read or a connection is
        /// already open; otherwise the outcome comes later through Service(). Status reports of an
        /// earlier connection not yet delivered are dropped.
        /// </summary>
        public bool Connect(string serverAddress, string applicationName)
        {
            int colon = serverAddress == null ? -1 : serverAddress.LastIndexOf(':');
            int port;
            if (colon <= 0 || !int.TryParse(serverAddress.Substring(colon + 1), out port) || port <= 0 || port > 65535)
            {
                return false;
            }
            if (state != PeerStateValue.Disconnected)
            {
                return false;
            }
            string host = serverAddress.Substring(0, colon);
            TcpClient tcp = new TcpClient();
            lock (pending)
            {
                // Reports left from an earlier connection concern one the caller has already left.
                pending.Clear();
                client = tcp;
                state = PeerStateValue.Connecting;
            }
            Task.Run(() => Run(tcp, host, port));
            return true;
        }

        private void Run(TcpClient tcp, string host, int port)
        {
            try
            {
                if (!tcp.ConnectAsync(host, port).Wait(DisconnectTimeout))
                {
                    Fail(tcp, StatusCode.TimeoutDisconnect);
                    return;
                }
            }
            catch (Exception)
            {
                Fail(tcp, StatusCode.ExceptionOnConnect);
                return;
            }
            lock (pending)
            {
                if (client != tcp) { tcp.Close(); return; }
                state = PeerStateValue.Connected;
                pending.Enqueue(StatusCode.Connect);
            }
            byte[] buffer = new byte[4096];
            try
            {
                NetworkStream stream = tcp.GetStream();
                while (stream.Read(buffer, 0, buffer.Length) > 0)
                {
                }
                Fail(tcp, StatusCode.DisconnectByServerLogic);
            }
            catch (Exception)
            {
                Fail(tcp, StatusCode.ExceptionOnReceive);
            }
        }

        // Reported only while this connection is still the current one (not after Disconnect()).
        private void Fail(TcpClient tcp, StatusCode code)
        {
            lock (pending)
            {
                if (client != tcp) return;
                client = null;
                state = PeerStateValue.Disconnected;
                pending.Enqueue(code);
            }
            tcp.Close();
        }

        /// <summary>Delivers the status changes queued since the last call, on the calling thread.</summary>
        public void Service()
        {
            while (true)
            {
                StatusCode code;
                lock (pending)
                {
                    if (pending.Count == 0) return;
                    code = pending.Dequeue();
                }
                if (Listener != null)
                {
                    Listener.OnStatusChanged(code);
                }
            }
        }

        public void Disconnect()
        {
            TcpClient tcp;
            lock (pending)
            {
                tcp = client;
                client = null;
                if (tcp == null) return;
                state = PeerStateValue.Disconnected;
                pending.Enqueue(StatusCode.Disconnect);
            }
            tcp.Close();
        }

        /// <summary>
        /// Accepts an operation for sending while connected. The operation's wire format is not spoken
        /// by this stand-in, so nothing is written and no response follows.
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            return state == PeerStateValue.Connected;
        }
    }
}
