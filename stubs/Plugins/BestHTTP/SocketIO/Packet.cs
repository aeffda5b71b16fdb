// Stand-in for BestHTTP's Socket.IO Packet: the packet a callback was raised for; the game reads nothing of it.
namespace BestHTTP.SocketIO
{
    public sealed class Packet
    {
    }
}
