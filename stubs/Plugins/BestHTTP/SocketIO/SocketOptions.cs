// Stand-in for BestHTTP's SocketOptions: connection settings read by SocketManager.
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
    public sealed class SocketOptions
    {
        public SocketOptions()
        {
            AutoConnect = true;
            Reconnection = true;
            ReconnectionAttempts = int.MaxValue;
        }

        /// <summary>The manager opens the connection as soon as it is made.</summary>
        public bool AutoConnect { get; set; }

        /// <summary>Sent as query parameters with the connection request.</summary>
        public Dictionary<string, string> AdditionalQueryParams { get; set; }

        /// <summary>A lost or failed connection is tried again, at most ReconnectionAttempts times in a row.</summary>
        public bool Reconnection { get; set; }

        public int ReconnectionAttempts { get; set; }
    }
}
