// Stand-in for BestHTTP's Socket.IO SocketManager: the connection to one Socket.IO server (Engine.IO 3 over WebSocket, via SocketIOClient),
// with the plug-in's states and reconnection. Network events are queued and raised on the main thread by HTTPUpdateDelegator.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BestHTTP.SocketIO
{
    public sealed class SocketManager
    {
        public enum States
        {
            Initial,
            Closed,
            Opening,
            Open,
            Reconnecting
        }

        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        private static readonly TimeSpan ReconnectionDelay = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan ReconnectionDelayMax = TimeSpan.FromSeconds(5);

        private readonly Dictionary<string, Socket> sockets = new Dictionary<string, Socket>();
        private readonly Queue<Action> pending = new Queue<Action>();
        private int reconnectAttempts;
        private DateTime reconnectAt = DateTime.MaxValue;

        /// <summary>Told the name of each manager event: "connect_error", "error", "reconnect_error", "reconnect", "reconnect_failed".</summary>
        public Action<string> eventEmitCallback;

        public SocketManager(Uri uri, SocketOptions options)
        {
            Uri = uri;
            Options = options ?? new SocketOptions();
            State = States.Initial;
            if (Options.AutoConnect)
            {
                Open();
            }
        }

        public States State { get; private set; }

        public SocketOptions Options { get; private set; }

        internal Uri Uri { get; private set; }

        /// <summary>The socket of a namespace, made on first use; made while the manager is open, it connects at once.</summary>
        public Socket GetSocket(string nsp)
        {
            Socket socket;
            if (!sockets.TryGetValue(nsp, out socket))
            {
                socket = new Socket(nsp, this);
                sockets.Add(nsp, socket);
                if (State == States.Opening || State == States.Open)
                {
                    socket.Open();
                }
            }
            return socket;
        }

        public void Open()
        {
            if (State != States.Initial && State != States.Closed)
            {
                return;
            }
            State = States.Opening;
            reconnectAttempts = 0;
            HTTPUpdateDelegator.Subscribe(this);
            if (sockets.Count == 0)
            {
                GetSocket("/");
            }
            foreach (Socket socket in new List<Socket>(sockets.Values))
            {
                socket.Open();
            }
        }

        /// <summary>Ends the connection; the sockets keep their handlers, and Open connects them again.</summary>
        public void Close()
        {
            if (State == States.Closed)
            {
                return;
            }
            State = States.Closed;
            reconnectAttempts = 0;
            reconnectAt = DateTime.MaxValue;
            lock (pending)
            {
                pending.Clear();
            }
            CloseSockets();
        }

        internal SocketIOClient.SocketIO CreateClient(string nsp)
        {
            SocketIOClient.SocketIOOptions options = new SocketIOClient.SocketIOOptions();
            options.EIO = SocketIOClient.Common.EngineIO.V3;
            options.Transport = SocketIOClient.Common.TransportProtocol.WebSocket;
            options.Reconnection = false;
            options.ConnectionTimeout = Timeout;
            string path = Uri.AbsolutePath.TrimEnd('/');
            if (path.Length > 0)
            {
                options.Path = path;
            }
            if (Options.AdditionalQueryParams != null)
            {
                NameValueCollection query = new NameValueCollection();
                foreach (KeyValuePair<string, string> pair in Options.AdditionalQueryParams)
                {
                    query.Add(pair.Key, pair.Value ?? string.Empty);
                }
                options.Query = query;
            }
            Uri address = new UriBuilder(Uri.Scheme, Uri.Host, Uri.Port, nsp == "/" ? string.Empty : nsp).Uri;
            return new SocketIOClient.SocketIO(address, options, null);
        }

        /// <summary>Queues work from the network threads for the main thread.</summary>
        internal void Post(Action action)
        {
            lock (pending)
            {
                pending.Enqueue(action);
            }
        }

        /// <summary>Runs on the main thread every frame; false once the manager is closed and has nothing left to do.</summary>
        internal bool Update()
        {
            while (true)
            {
                Action action;
                lock (pending)
                {
                    if (pending.Count == 0)
                    {
                        break;
                    }
                    action = pending.Dequeue();
                }
                action();
            }
            if (State == States.Reconnecting && DateTime.UtcNow >= reconnectAt)
            {
                reconnectAt = DateTime.MaxValue;
                foreach (Socket socket in new List<Socket>(sockets.Values))
                {
                    socket.Open();
                }
            }
            return State != States.Closed;
        }

        internal void OnConnected(Socket socket)
        {
            bool reconnected = State == States.Reconnecting;
            State = States.Open;
            reconnectAttempts = 0;
            socket.Raise("connect", null, new object[0]);
            if (reconnected)
            {
                EmitEvent("reconnect");
            }
        }

        internal void OnConnectFailed(Socket socket, string error)
        {
            EmitEvent(State == States.Reconnecting ? "reconnect_error" : "connect_error");
            socket.RaiseError(error);
            TryToReconnect();
        }

        /// <summary>The server ending a namespace closes that socket alone; a lost connection is tried again.</summary>
        internal void OnDisconnected(Socket socket, string reason)
        {
            if (reason == SocketIOClient.DisconnectReason.IOServerDisconnect)
            {
                socket.Close();
                return;
            }
            TryToReconnect();
        }

        internal void OnError(Socket socket, string error)
        {
            EmitEvent("error");
            socket.RaiseError(error);
        }

        /// <summary>
        /// As the plug-in does: the sockets report their disconnect while the manager is Closed, then the manager waits
        /// in Reconnecting and opens them again; past ReconnectionAttempts it gives up with "reconnect_failed".
        /// </summary>
        private void TryToReconnect()
        {
            if (State == States.Closed)
            {
                return;
            }
            if (!Options.Reconnection)
            {
                Close();
                return;
            }
            reconnectAttempts++;
            if (reconnectAttempts > Options.ReconnectionAttempts)
            {
                EmitEvent("reconnect_failed");
                Close();
                return;
            }
            int attempts = reconnectAttempts;
            State = States.Closed;
            CloseSockets();
            if (State != States.Closed)
            {
                return;
            }
            State = States.Reconnecting;
            reconnectAttempts = attempts;
            long delay = Math.Min(ReconnectionDelay.Ticks * attempts, ReconnectionDelayMax.Ticks);
            reconnectAt = DateTime.UtcNow + TimeSpan.FromTicks(delay);
        }

        private void CloseSockets()
        {
            foreach (Socket socket in new List<Socket>(sockets.Values))
            {
                socket.Close();
            }
        }

        private void EmitEvent(string eventName)
        {
            if (eventEmitCallback == null)
            {
                return;
            }
            try
            {
                eventEmitCallback(eventName);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }
    }
}
