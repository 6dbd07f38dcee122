/*
 * Declares a socket-server contract: a listening port, start and close operations, and events for
 * new connections, received string data and closed connections, each carrying the remote endpoint.
 */
namespace TORDABEX.SPC.FlexC.Connection
{
    public delegate void NewConnectionEvent(System.Net.IPEndPoint remoteIPEndPoint);
    public delegate void DataReceivedEvent(System.Net.IPEndPoint remoteIPEndPoint, string data);
    public delegate void ConnectionClosedEvent(System.Net.IPEndPoint remoteIPEndPoint);

    interface ISocketServer
    {
        int ListeningPort { get; }

        void StartListening();
        void CloseAll();

        event NewConnectionEvent NewConnection;
        event DataReceivedEvent DataReceived;
        event ConnectionClosedEvent ConnectionClosed;
    }
}
