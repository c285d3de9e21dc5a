// Stand-in for the Photon client library (ExitGames.Client.Photon): the enums TorokkoPhotonPeer uses.
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol
    {
        Udp,
        Tcp,
    }

    public enum PeerStateValue
    {
        Disconnected,
        Connecting,
        Connected,
        Disconnecting,
    }

    public enum DebugLevel
    {
        OFF,
        ERROR,
        WARNING,
        INFO,
        ALL,
    }

    /// <summary>
    /// Values here start at 0, unlike Photon's (Connect is 1024).
    /// </summary>
    public enum StatusCode
    {
        Connect,
        Disconnect,
        Exception,
        ExceptionOnConnect,
        SecurityExceptionOnConnect,
        ExceptionOnReceive,
        TimeoutDisconnect,
        DisconnectByServerTimeout,
        DisconnectByServerUserLimit,
        DisconnectByServerLogic,
    }
}
