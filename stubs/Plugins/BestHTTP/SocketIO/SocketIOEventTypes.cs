// Stand-in for BestHTTP's SocketIOEventTypes: the built-in events a Socket raises.
namespace BestHTTP.SocketIO
{
    public enum SocketIOEventTypes
    {
        Connect,
        Disconnect,
        Error
    }
}
