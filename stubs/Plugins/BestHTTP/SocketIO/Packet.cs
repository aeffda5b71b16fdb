// Stand-in for BestHTTP's Socket.IO Packet: what a callback was raised for (event name and the payload as JSON text).
namespace BestHTTP.SocketIO
{
    public sealed class Packet
    {
        internal Packet(string eventName, string payload)
        {
            EventName = eventName;
            Payload = payload;
        }

        internal string EventName { get; private set; }
        internal string Payload { get; private set; }
    }
}
