// Stand-in for the Photon client library (ExitGames.Client.Photon): what a peer reports to its listener.
namespace ExitGames.Client.Photon
{
    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);

        void OnOperationResponse(OperationResponse operationResponse);

        void OnStatusChanged(StatusCode statusCode);

        void OnEvent(EventData photonEvent);
    }
}
