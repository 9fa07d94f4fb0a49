/*
 * Listener contracts for nearby connections. Discovery reports found endpoint details and lost
 * endpoint ids. Messaging delivers payload bytes with a reliability flag and reports remote
 * disconnects. Initialization outcomes are also listed.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
    public interface IDiscoveryListener
    {
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        void OnEndpointLost(string lostEndpointId);
    }

    public interface IMessageListener
    {
        void OnMessageReceived(string remoteEndpointId, byte[] data, bool isReliableMessage);

        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

    public enum InitializationStatus
    {
        Success,
        VersionUpdateRequired,
        InternalError
    }
}
