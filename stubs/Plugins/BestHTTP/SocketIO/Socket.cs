// Stand-in for BestHTTP's Socket.IO Socket: one namespace of a SocketManager's connection, carried by a SocketIOClient connection.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;

namespace BestHTTP.SocketIO
{
    public sealed class Socket
    {
        private readonly Dictionary<string, List<SocketIOCallback>> callbacks = new Dictionary<string, List<SocketIOCallback>>();
        private SocketIOClient.SocketIO client;
        private bool isOpen;

        internal Socket(string nsp, SocketManager manager)
        {
            Namespace = nsp;
            Manager = manager;
        }

        internal string Namespace { get; private set; }
        internal SocketManager Manager { get; private set; }

        /// <summary>Adds a handler for a server event. A handler already set for the event is not added twice.</summary>
        public void On(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> list;
            if (!callbacks.TryGetValue(eventName, out list))
            {
                list = new List<SocketIOCallback>();
                callbacks.Add(eventName, list);
            }
            if (!list.Contains(callback))
            {
                list.Add(callback);
            }
        }

        public void On(SocketIOEventTypes type, SocketIOCallback callback)
        {
            On(EventName(type), callback);
        }

        public Socket Emit(string eventName, params object[] args)
        {
            SocketIOClient.SocketIO c = client;
            if (c == null || !isOpen)
            {
                RaiseError(eventName + ": not connected");
                return this;
            }
            Watch(c, c.EmitAsync(eventName, args));
            return this;
        }

        /// <summary>The server's acknowledgement reaches the callback on the main thread.</summary>
        public Socket Emit(string eventName, SocketIOAckCallback callback, params object[] args)
        {
            SocketIOClient.SocketIO c = client;
            if (c == null || !isOpen)
            {
                RaiseError(eventName + ": not connected");
                return this;
            }
            Watch(c, c.EmitAsync(eventName, args, message =>
            {
                string raw = message.RawText;
                Manager.Post(() =>
                {
                    if (client == c)
                    {
                        Invoke(eventName, () => callback(this, new Packet(), Decode(raw, false)));
                    }
                });
                return Task.CompletedTask;
            }));
            return this;
        }

        /// <summary>Starts connecting this namespace unless it is connecting or connected.</summary>
        internal void Open()
        {
            if (client != null)
            {
                return;
            }
            SocketIOClient.SocketIO c = Manager.CreateClient(Namespace);
            client = c;
            c.OnAny((name, context) =>
            {
                string raw = context.RawText;
                Manager.Post(() =>
                {
                    if (client == c)
                    {
                        Raise(name, raw, Decode(raw, true));
                    }
                });
                return Task.CompletedTask;
            });
            c.OnDisconnected += (sender, reason) => Manager.Post(() =>
            {
                if (client == c)
                {
                    Manager.OnDisconnected(this, reason);
                }
            });
            c.OnError += (sender, error) => Manager.Post(() =>
            {
                if (client == c)
                {
                    Manager.OnError(this, error);
                }
            });
            c.ConnectAsync().ContinueWith(task => Manager.Post(() =>
            {
                if (client != c)
                {
                    return;
                }
                if (task.Exception != null || task.IsCanceled)
                {
                    string error = task.Exception != null ? task.Exception.GetBaseException().Message : "canceled";
                    Manager.OnConnectFailed(this, error);
                }
                else
                {
                    isOpen = true;
                    Manager.OnConnected(this);
                }
            }));
        }

        /// <summary>Drops the connection; a socket that was connected reports its disconnect.</summary>
        internal void Close()
        {
            SocketIOClient.SocketIO c = client;
            bool wasOpen = isOpen;
            client = null;
            isOpen = false;
            if (c != null)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await c.DisconnectAsync();
                    }
                    catch (Exception)
                    {
                    }
                    c.Dispose();
                });
            }
            if (wasOpen)
            {
                Raise(EventName(SocketIOEventTypes.Disconnect), null, new object[0]);
            }
        }

        internal void Raise(string eventName, string payload, object[] args)
        {
            List<SocketIOCallback> list;
            if (!callbacks.TryGetValue(eventName, out list))
            {
                return;
            }
            Packet packet = new Packet();
            foreach (SocketIOCallback callback in list.ToArray())
            {
                Invoke(eventName, () => callback(this, packet, args));
            }
        }

        internal void RaiseError(string error)
        {
            Raise(EventName(SocketIOEventTypes.Error), null, new object[] { error });
        }

        private static void Invoke(string eventName, Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        private void Watch(SocketIOClient.SocketIO c, Task task)
        {
            task.ContinueWith(t =>
            {
                if (t.Exception != null)
                {
                    string error = t.Exception.GetBaseException().Message;
                    Manager.Post(() =>
                    {
                        if (client == c)
                        {
                            RaiseError(error);
                        }
                    });
                }
            });
        }

        private static string EventName(SocketIOEventTypes type)
        {
            switch (type)
            {
                case SocketIOEventTypes.Connect:
                    return "connect";
                case SocketIOEventTypes.Disconnect:
                    return "disconnect";
                default:
                    return "error";
            }
        }

        /// <summary>
        /// Turns a packet's JSON array into the callback's arguments as the plug-in decodes them: objects become
        /// Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, numbers double. An event's array starts with its name.
        /// </summary>
        private static object[] Decode(string raw, bool skipEventName)
        {
            if (string.IsNullOrEmpty(raw))
            {
                return new object[0];
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(raw))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Array)
                    {
                        return new object[] { ToObject(document.RootElement) };
                    }
                    List<object> args = new List<object>();
                    foreach (JsonElement element in document.RootElement.EnumerateArray())
                    {
                        args.Add(ToObject(element));
                    }
                    if (skipEventName && args.Count > 0)
                    {
                        args.RemoveAt(0);
                    }
                    return args.ToArray();
                }
            }
            catch (JsonException)
            {
                return new object[] { raw };
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> map = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        map[property.Name] = ToObject(property.Value);
                    }
                    return map;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToObject(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
