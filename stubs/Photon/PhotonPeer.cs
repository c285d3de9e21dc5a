// Stand-in for the Photon client library (ExitGames.Client.Photon): a peer that opens a TCP connection
// to the address given and reports connect, disconnect and failure to its listener through StatusCode.
// Operations go out and responses and events come in as the stand-in's own Frame (Frame.cs). Callbacks are
// queued by the connection threads and delivered in order on the caller's thread by Service(), as the
// game's BattleManager expects.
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
        private readonly Queue<object> pending = new Queue<object>();   // StatusCode, OperationResponse, EventData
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
            try
            {
                NetworkStream stream = tcp.GetStream();
                for (Frame frame; (frame = Frame.Read(stream)) != null; )
                {
                    object received = null;
                    if (frame.Kind == Frame.Response)
                        received = new OperationResponse { OperationCode = frame.Code, ReturnCode = frame.ReturnCode, Parameters = frame.Parameters };
                    else if (frame.Kind == Frame.Event)
                        received = new EventData { Code = frame.Code, Parameters = frame.Parameters };
                    lock (pending)
                    {
                        if (client != tcp) return;
                        if (received != null) pending.Enqueue(received);
                    }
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

        /// <summary>Delivers the status changes, responses and events queued since the last call, on the calling thread.</summary>
        public void Service()
        {
            while (true)
            {
                object next;
                lock (pending)
                {
                    if (pending.Count == 0) return;
                    next = pending.Dequeue();
                }
                if (Listener == null) continue;
                if (next is StatusCode) Listener.OnStatusChanged((StatusCode)next);
                else if (next is OperationResponse) Listener.OnOperationResponse((OperationResponse)next);
                else Listener.OnEvent((EventData)next);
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
        /// Sends an operation while connected (TCP: every operation is reliable). False when not connected or
        /// the write fails; a lost connection is reported by the receiving side through Service().
        /// </summary>
        public bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            TcpClient tcp;
            lock (pending)
            {
                tcp = client;
                if (state != PeerStateValue.Connected) return false;
            }
            try
            {
                lock (tcp) new Frame { Kind = Frame.Operation, Code = customOpCode, Parameters = customOpParameters }.Write(tcp.GetStream());
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
