// Stand-in for BestHTTP's Socket.IO callback delegates: event handlers and acknowledgement handlers.
namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
}
