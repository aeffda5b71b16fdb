namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Initialization status. This enum indicates whether initialization
    /// was successful or not.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// Initialization completed successfuly and the client has
        /// effectively connected to the Nearby Connections API.
        /// </summary>
        Success = 0,

        /// <summary>
        /// Initialization failed because Google Play Services is not
        /// up to date and must be updated.
        /// </summary>
        VersionUpdateRequired = 1,

        /// <summary>
        /// Initialization failed due to an internal error in the system.
        /// This should not happen under normal conditions.
        /// </summary>
        InternalError = 2
    }

    /// <summary>
    /// A listener for notifications of other endpoints which have been discovered. 
    /// </summary>
    public interface IDiscoveryListener
    {
        /// <summary>
        /// Callback to invoke when another endpoint has been discovered.
        /// </summary>
        /// <param name="discoveredEndpoint">Details of the discovered endpoint</param>
        void OnEndpointFound(EndpointDetails discoveredEndpoint);

        /// <summary>
        /// Callback to invoke when a previously discovered endpoint is no longer
        /// available.
        /// </summary>
        /// <param name="lostEndpointId">Id of endpoint which is no longer available.</param>
        void OnEndpointLost(string lostEndpointId);
    }

    /// <summary>
    /// An interface for receiving notifications of messages sent by other endpoints.
    /// </summary>
    public interface IMessageListener
    {
        /// <summary>
        /// Callback to invoke when a message has been received on the local device.
        /// </summary>
        /// <param name="remoteEndpointId">The endpoint ID of the remote device
        /// which sent the message.</param>
        /// <param name="data">The data which was sends by the remote endpoint.</param>
        /// <param name="isReliableMessage">Whether the message was sent using the
        /// reliable messaging API (true) or unreliable messaging API (false).</param>
        void OnMessageReceived(string remoteEndpointId, byte[] data,
            bool isReliableMessage);

        /// <summary>
        /// Callback to invoke when another endpoint has disconnected from the 
        /// local device.
        /// </summary>
        /// <param name="remoteEndpointId">The endpoint id of the remote device
        /// which has disconnected.</param>
        void OnRemoteEndpointDisconnected(string remoteEndpointId);
    }

}
