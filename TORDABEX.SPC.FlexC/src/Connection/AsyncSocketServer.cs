/*
 * Runs a TCP server that keeps one panel connection at a time. A background task accepts
 * connections; each accept replaces the previous socket and then runs a receive loop for the new
 * one. A second background task writes queued messages. Received chunks are gathered in a
 * StateObject until the length read from the first chunk is reached; then everything after the
 * first 16 bytes is decrypted and DataReceived is raised. The three ManualResetEvents and
 * continueReceiving are the handshakes between these threads, and StopAll cancels the loops and
 * closes both sockets.
 */
namespace TORDABEX.SPC.FlexC.Connection
{
    using TORDABEX.SPC.Common;
    using TORDABEX.SPC.Common.Definitions;
    using TORDABEX.Utils;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using TORDABEX.SPC.Common.Entities;
    using System.Threading.Tasks;

    /// <summary>
    /// 
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public class AsyncSocketServer
    {
        private const string LOCATION = "SocketServer";

        private string _listeningIpAddress;      
        private int _listeningPort;
        private static object sendingBlocker = new object();
        /// <summary>
        /// Send(FlexCMessage) sets this after each enqueue to wake the sending loop. The loop
        /// resets it before draining the queue, so a message enqueued during a drain leaves it set
        /// and the next wait returns at once.
        /// </summary>
        public ManualResetEvent newMessageToSendMRE;
        /// <summary>
        /// SendCallback sets this when an asynchronous send completes or fails. The sending loop
        /// waits on it after each Send, so only one message is in flight at a time.
        /// </summary>
        public ManualResetEvent sendingMRE;
        /// <summary>
        /// The receive loop in AcceptCallback waits on this after each BeginReceive. ReadCallback
        /// sets it when it drops a chunk or a message, a new accept sets it to wake the previous
        /// session's loop, and StopAll sets it too.
        /// </summary>
        public ManualResetEvent receivingMRE;
        /// <summary>
        /// This is static, so one event is shared by every instance; the listening task waits on it
        /// until AcceptCallback signals that the pending accept has completed.
        /// </summary>
        public static ManualResetEvent allDone = new ManualResetEvent( false );
        /// <summary>
        /// Keeps the current session's receive loop running; it is cleared when a new connection
        /// arrives or the peer closes, so the loop exits at its next check.
        /// </summary>
        private bool continueReceiving;
        /// <summary>
        /// Key passed to EncryptionWrapper.DecryptMessage for every received message.
        /// </summary>
        byte[] encryptionKeyBytes; //32 bytes

        /// <summary>
        /// Stops the listening thread from StartListening method.
        /// </summary>
        public bool StopListening { get; set; }
        /// <summary>
        /// Stops the sending thread.
        /// </summary>
        public bool StopSending { get; set; }

        /// <summary>
        /// Bound listening socket created by StartListening; it is kept so StopAll can close it.
        /// </summary>
        Socket listener;
        /// <summary>
        /// Gets the communication socket.
        /// </summary>
        public Socket CommunicationSocket { get; private set; }
        public delegate void NewConnectionEvent( IPEndPoint remoteEP );
        public event NewConnectionEvent NewConnectionReceived;

        public delegate void DataReceivedEvent( IPEndPoint remoteEP, IEnumerable<byte> data );
        public event DataReceivedEvent DataReceived;

        public delegate void ConnectionClosedEvent( IPEndPoint remoteEP );
        public event ConnectionClosedEvent ConnectionClosed;
        /// <summary>
        /// Holds outgoing encrypted messages; Send(FlexCMessage) fills it from any thread, and only
        /// the StartSending task drains it.
        /// </summary>
        public ConcurrentQueue<List<byte>> sharedQueue = new ConcurrentQueue<List<byte>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="AsyncSocketServer"/> class.
        /// </summary>
        /// <param name="ip">The ip address.</param>
        /// <param name="port">The port.</param>
        public AsyncSocketServer( string ip, int port, string encryptionKey )
        {
            this._listeningIpAddress = ip;
            this._listeningPort = port;
            this.newMessageToSendMRE = new ManualResetEvent(false);
            this.sendingMRE = new ManualResetEvent(false);
            this.receivingMRE = new ManualResetEvent(false);
            this.encryptionKeyBytes = Tools.HexStringToByteArray(encryptionKey);
            // A null result from the hex conversion falls back to a copy of the first 32 bytes of
            // EncryptionWrapper.EncryptionKey.
            if (this.encryptionKeyBytes == null)
            {
                this.encryptionKeyBytes = new byte[32];
                System.Buffer.BlockCopy(EncryptionWrapper.EncryptionKey, 0, encryptionKeyBytes, 0, 32);
            }
            
        }

        /// <summary>
        /// Cancelled by StopAll. The listening and sending loops check these at the top of each
        /// pass, and passing the token to StartNew keeps a task from starting at all if it is
        /// already cancelled.
        /// </summary>
        public CancellationTokenSource listeningCts = new CancellationTokenSource();
        public CancellationTokenSource sendingCts = new CancellationTokenSource();
        /// <summary>
        /// Each shutdown stage has its own try, so a failure in one does not skip the others. The
        /// events are set after cancellation so threads blocked in WaitOne wake up, and the sending
        /// loop then sees the cancel.
        /// </summary>
        public void StopAll()
        {
            try
            {
                this.listeningCts.Cancel();
                this.sendingCts.Cancel();
                this.receivingMRE.Set();
                this.newMessageToSendMRE.Set();
                this.sendingMRE.Set();
            }
            catch(Exception)
            {
               
            }

            try
            {    
                if (this.CommunicationSocket != null)
                {
                    // Disconnect(false) means this socket cannot be reused; a later accept creates
                    // a fresh CommunicationSocket.
                    this.CommunicationSocket.Disconnect(false);
                    this.CommunicationSocket.Close();
                }
            }
            catch(Exception)
            {
                
            }
       

            try
            {
                if (this.listener != null)
                {
                    this.listener.Close();
                }
            }
            catch(Exception)
            {

            }           
        }


        /// <summary>
        /// Initializes a socket and starts to listen for connections.
        /// </summary>
        public void StartListening()
        {
            Logger.LogInfo( GetType(), $"[{LOCATION}] Starting the listening socket at {_listeningIpAddress}:{_listeningPort}..." );

            // Tools.GetIPAddressByteArray turns the address string into bytes, and the resulting
            // address family decides whether an IPv4 or IPv6 socket is created.
            IPAddress ipAd = new IPAddress( Tools.GetIPAddressByteArray( this._listeningIpAddress ) );

            IPEndPoint ipLocalEndPoint = new IPEndPoint( ipAd, this._listeningPort );

            this.listener = new Socket( ipAd.AddressFamily, SocketType.Stream, ProtocolType.Tcp );
            Logger.LogInfo( GetType(), $"[{LOCATION}] Socket {_listeningIpAddress}:{_listeningPort} created." );


            try
            {
                this.listener.Bind( ipLocalEndPoint );
                this.listener.Listen( 100 ); //socket.Backlog Propiedad (Gets the maximum length of the pending connections queue.)


                // The accept loop runs on a background task, so StartListening returns once Bind
                // and Listen succeed. Each pass posts exactly one BeginAccept and blocks until
                // AcceptCallback sets allDone, so accepts are handled one at a time.
                Task.Factory.StartNew(() =>
                {
                    while (!listeningCts.IsCancellationRequested)
                    {
                        try
                        {
                            // The reset must come before BeginAccept; resetting afterwards could
                            // erase a signal from a callback that already ran and leave the loop
                            // waiting.
                            allDone.Reset();
                            Console.WriteLine("Waiting for a connection...");
                            this.listener.BeginAccept(new AsyncCallback(AcceptCallback), this.listener);
                            // Wait until a connection is made before continuing. 
                            allDone.WaitOne();
                        }
                        catch (Exception ex)
                        {
                            // An error here is reported as a closed connection, with the current
                            // peer's endpoint when one is known and null otherwise, and then the
                            // loop tries again.
                            Logger.LogException(GetType(), ex, true);
                            if (this.CommunicationSocket != null && this.CommunicationSocket.RemoteEndPoint != null)
                            {
                                this.ConnectionClosed.Invoke((System.Net.IPEndPoint)this.CommunicationSocket.RemoteEndPoint);
                            }
                            else
                            {
                                this.ConnectionClosed.Invoke(null);
                            }

                        }
                    }
                }, listeningCts.Token);
            }
            catch (SocketException se)
            {

                // Bind or Listen failures are logged and rethrown to the caller, so no accept task
                // is started.
                Logger.LogError(this.GetType(), $"[SocketServer] SocketException: Enpoint={ipLocalEndPoint}; ErrorCode={se.ErrorCode}, Native={se.NativeErrorCode}, Message={se.Message}");            
                Logger.LogException(this.GetType(), "[SocketServer]", se, true);
                Console.WriteLine(se.ToString());
                throw se;
            }
            catch (Exception ex)
            {
                Logger.LogException(this.GetType(), "[SocketServer]", ex, true);
                Console.WriteLine(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Starts the task that drains sharedQueue onto CommunicationSocket; it runs until
        /// StopSending is set or sendingCts is cancelled.
        /// </summary>
        public void StartSending()
        {
            Task.Factory.StartNew(() =>
            {
                while (!StopSending && !sendingCts.IsCancellationRequested)
                {
                    try
                    {
                        this.newMessageToSendMRE.Reset();

                        // With no connection yet, messages stay queued and the task waits for the
                        // next signal; they go out on a later pass once a socket exists.
                        if (this.CommunicationSocket != null)
                        {
                            while (!sharedQueue.IsEmpty) //bucle que vacía la queue
                            {
                                List<byte> oneTimeMessages;
                                bool dequeued = sharedQueue.TryDequeue(out oneTimeMessages);
                                if (dequeued)
                                {
                                    // The reset comes before Send so the completion signal from
                                    // SendCallback cannot be lost; the wait then holds the loop
                                    // until that send has ended or failed.
                                    this.sendingMRE.Reset();
                                    this.Send(this.CommunicationSocket, oneTimeMessages.ToArray());
                                    this.sendingMRE.WaitOne();
                                }
                                else
                                {
                                    Logger.LogInfo(GetType(), $"[AsyncSocket]: Can't dequeue. Items in queue: {sharedQueue.Count}");
                                }
                            }
                        }

                        // Blocks until Send(FlexCMessage) or StopAll sets the event; if something
                        // was enqueued during the drain, the event is already set and the loop
                        // goes round again.
                        this.newMessageToSendMRE.WaitOne();

                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(GetType(), ex, true);
                    }
                }
            }, sendingCts.Token);
        }
        /// <summary>
        /// Runs on the accept completion and then stays in the receive loop for the new connection
        /// until it ends, so each connection's loop lives on its own callback thread.
        /// </summary>
        private void AcceptCallback( IAsyncResult ar )
        {
            try
            {
                // Signal the main thread to continue.
                allDone.Set();

                // Setting allDone first lets the listening task post the next BeginAccept at once.
                // Clearing continueReceiving and setting receivingMRE ends the previous
                // connection's receive loop, and the 100 ms sleep gives that loop time to leave
                // before its socket is closed.
                continueReceiving = false;
                receivingMRE.Set();

                Thread.Sleep(100);

                Socket listener = (Socket)ar.AsyncState;
                //Check if the socket was already open
                if (this.CommunicationSocket != null)
                {
                    this.CommunicationSocket.Disconnect(false);
                    this.CommunicationSocket.Close();
                }

                // Re-enabled for the new connection's receive loop.
                continueReceiving = true;


                if (listener != null)
                {
                    // EndAccept returns the socket for this connection, which replaces
                    // CommunicationSocket; from here on the sending task writes to it as well.
                    this.CommunicationSocket = listener.EndAccept(ar); //handler
                }

                ///Start wait for data
                if (this.CommunicationSocket != null)
                {
                    Console.WriteLine($"Connection Established from {this.CommunicationSocket.RemoteEndPoint}.");

                    // Each pass starts a fresh StateObject, so a dropped or finished message never
                    // leaks bytes into the next one. The loop then waits on receivingMRE until it
                    // is released.
                    while (continueReceiving)
                    {
                        receivingMRE.Reset();

                        // Create the state object for receiving
                        StateObject receivingState = new StateObject();
                        receivingState.workSocket = this.CommunicationSocket;

                        // Leaves the loop when the current socket is missing or no longer
                        // connected.
                        if (receivingState.workSocket == null || !receivingState.workSocket.Connected)
                        {
                            break;
                        }

                        this.CommunicationSocket.BeginReceive(receivingState.buffer, 0, StateObject.BufferSize, 0,
                            new AsyncCallback(ReadCallback), receivingState);

                        receivingMRE.WaitOne();
                    }
                }
            }
            catch (ObjectDisposedException ode)
            {
                // A socket disposed while this callback still used it ends up here; it is only
                // logged, and no ConnectionClosed is raised.
                Logger.LogError(this.GetType(), "Object is already disposed (" + ode.ObjectName + ") at AcceptCallback.");
            }
            catch (Exception ex)
            {
                Logger.LogException(this.GetType(), ex, true);

                // Same reporting as in the accept loop: the remote endpoint if the socket is still
                // connected, otherwise null.
                if (this.CommunicationSocket != null && this.CommunicationSocket.Connected && this.CommunicationSocket.RemoteEndPoint != null)
                {
                    this.ConnectionClosed.Invoke((System.Net.IPEndPoint)this.CommunicationSocket.RemoteEndPoint);
                }
                else
                {
                    this.ConnectionClosed.Invoke(null);
                }

            }
        }
        /// <summary>
        /// Handles one receive completion for a StateObject from AcceptCallback's loop. It either
        /// keeps receiving into the same state, finishes the message, or releases the loop through
        /// receivingMRE so a new StateObject is used.
        /// </summary>
        private void ReadCallback( IAsyncResult ar )
        {
            try
            {
                // Retrieve the state object and the handler socket
                // from the asynchronous state object.            
                StateObject stateObj = (StateObject)ar.AsyncState;
                Socket handler = stateObj.workSocket;

                // The flag is read and cleared up front, so only the first chunk of a message is
                // checked for its leading byte and used to compute the length.
                var first = stateObj.first;
                if (first)
                {
                    stateObj.first = false;
                }

                int bytesRead = 0;
                // On a closed or missing socket, EndReceive is skipped and bytesRead stays 0,
                // which is handled like the peer closing.
                if (handler != null && handler.Connected)
                {
                    bytesRead = handler.EndReceive(ar);
                }

                if (bytesRead == 0)
                {
                    // The panel closed the connection: stop receiving on it and tell the owner.
                    // A socket already closed or replaced by a newer connection leaves that session alone.
                    if (handler != this.CommunicationSocket || !handler.Connected)
                        return;
                    continueReceiving = false;
                    receivingMRE.Set();
                    this.ConnectionClosed.Invoke(null);
                    return;
                }

                // A first chunk that does not start with 0x46 is dropped whole, and the loop is
                // released to start again with a fresh state.
                if (first && stateObj.buffer[0] != 0x46)
                {
                    receivingMRE.Set();
                    return;
                }

                if (bytesRead > 0)
                {
                    byte[] data = new byte[bytesRead];
                    Buffer.BlockCopy(stateObj.buffer, 0, data, 0, bytesRead);
                    stateObj.bytes.AddRange(data);

                    if (first)
                    {
                        // The expected total is 64 plus the length Parser.GetDataLength reads from
                        // the first chunk. For example, a value of 100 gives 164, so a first chunk
                        // of 100 bytes leaves 64 still to come.
                        stateObj.declaredLength = 64 + Parser.GetDataLength(data);
                    }

                    // A declared size under 64, or more bytes than declared, discards the message.
                    // For example, chunks of 100 and then 80 give 180, which is over 164. Bytes of
                    // a following message that arrive in the same chunk are lost with it.
                    if (stateObj.declaredLength < 64 || stateObj.bytes.Count > stateObj.declaredLength)
                    {
                        receivingMRE.Set();
                        return;
                    }

                    // Exactly the declared size completes the message; fewer bytes go to the else
                    // branch, which posts another BeginReceive with the same state.
                    if (stateObj.bytes.Count == stateObj.declaredLength)
                    {
                        //we have received all the data.
                        //ReadCallback has been called also other times maybe because of the protocol RFC793.
                        byte[] encBytes = stateObj.bytes.ToArray();
                        Console.WriteLine($"\n  ======= DATA RECEIVED =======");
                        Console.WriteLine("Read {0} bytes from socket {2}. \n Data : {1}",
                                                         stateObj.bytes.Count, Tools.ByteArrayToHexString(stateObj.bytes.ToArray(), false),
                                                         handler.RemoteEndPoint.ToString());
                      
                        // The first 16 bytes are copied as received, and only the rest is
                        // decrypted, with the instance key and EncryptionWrapper.DefaultEncIV,
                        // into decrypted starting at offset 16.
                        byte[] decrypted = new byte[stateObj.declaredLength];
                        System.Buffer.BlockCopy(encBytes, 0, decrypted, 0, 16);
                        int newLength;
                        SpcRet ret = EncryptionWrapper.DecryptMessage(this.encryptionKeyBytes, EncryptionWrapper.DefaultEncIV, 
                            encBytes, 16, encBytes.Length - 16, decrypted, 
                            16, out newLength);
                        // On a decryption error the message is dropped and the receive loop is
                        // released.
                        if (ret != SpcRet.RET_OK)
                        {
                            Console.WriteLine("Error desencriptando: " + ret.ToString());
                            receivingMRE.Set();
                        }
                        else
                        {
                            // Only the part after the first 64 decrypted bytes is shown as ASCII
                            // text in the trace.
                            byte[] message = new byte[decrypted.Length - 64];
                            Buffer.BlockCopy(decrypted, 64, message, 0, message.Length);
                            Console.WriteLine("Desenc: " + Tools.ByteArrayToHexString(decrypted, false) + "\n " + Encoding.ASCII.GetString(message));

                            // The event carries the remote endpoint and the accumulated bytes as
                            // received (stateObj.bytes), not the decrypted buffer.
                            this.DataReceived.Invoke((IPEndPoint)handler.RemoteEndPoint, stateObj.bytes);
                        }

                        
                    }
                    else
                    {
                        //We have not yet received all the data. So we have to call the Beginreceive again.                   
                        handler.BeginReceive(stateObj.buffer, 0, StateObject.BufferSize, SocketFlags.None,
                         new AsyncCallback(this.ReadCallback), stateObj);
                    }


                }
                else
                {
                    receivingMRE.Set();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and reported through ConnectionClosed in the same way as in
                // AcceptCallback.
                Logger.LogException(this.GetType(), ex, true);

                if (this.CommunicationSocket != null && this.CommunicationSocket.Connected && this.CommunicationSocket.RemoteEndPoint != null)
                {
                    this.ConnectionClosed.Invoke((System.Net.IPEndPoint)this.CommunicationSocket.RemoteEndPoint);
                }
                else
                {
                    this.ConnectionClosed.Invoke(null);
                }

            }

        }

        /// <summary>
        /// Queues a message for the sending task: it is converted with ToEncryptedByteArray,
        /// enqueued, and then the sending loop is woken. POLL_ACK and EVENT_ACK messages skip the
        /// console and debug tracing but are still queued.
        /// </summary>
        internal void Send(FlexCMessage message)
        {
            if (message.MessageId != MessageTypes.POLL_ACK
                && message.MessageId != MessageTypes.EVENT_ACK)
            {
                string returnMessage = string.Format("Enqueuing {0} message to be sent. ", message.MessageId);
                Console.WriteLine(message.ToTrace("MESSAGE TO BE SENT:"));
                Logger.LogDebug(this.GetType(), $"[AsyncServer]: {returnMessage}");
                if (!string.IsNullOrEmpty(returnMessage.Trim()))
                {
                    Console.WriteLine(returnMessage);
                }
            }        

            sharedQueue.Enqueue( new List<byte>( message.ToEncryptedByteArray() ) );
            this.newMessageToSendMRE.Set();

        }



        /// <summary>
        /// Starts an asynchronous write of the whole array. SendCallback completes it and sets
        /// sendingMRE, which the sending loop is waiting on.
        /// </summary>
        private void Send( Socket handler, byte[] data )
        {
            handler.BeginSend( data, 0, data.Length, 0,
                new AsyncCallback( SendCallback ), handler );
        }

        /// <summary>
        /// sendingMRE is set both on success and on any exception, so a failed send never leaves
        /// the sending loop blocked.
        /// </summary>
        private void SendCallback( IAsyncResult ar )
        {
            try
            {
                // Retrieve the socket from the state object.
                Socket handler = (Socket)ar.AsyncState; //handler

                // Complete sending the data to the remote device.
                int bytesSent = handler.EndSend( ar );
                Console.WriteLine( "Sent {0} bytes to client {1}.", bytesSent, handler.RemoteEndPoint.ToString() );

                sendingMRE.Set();


            }
            catch ( Exception e )
            {
                Console.WriteLine( e.ToString() );
                sendingMRE.Set();
            }
        }
    }

    #region State
    /// <summary>
    /// Per-message receive state shared between AcceptCallback's loop and successive ReadCallback
    /// calls: buffer is reused for each chunk, bytes collects them, and first marks the chunk the
    /// length is read from.
    /// </summary>
    public class StateObject
    {
        // Client  socket.
        public Socket workSocket = null;
        // Size of receive buffer.
        public const int BufferSize = 4096;
        /// <summary>
        /// Expected total byte count of the message, 64 plus the length read from the first chunk;
        /// it is 0 until that chunk arrives.
        /// </summary>
        public int declaredLength = 0;
        // Receive buffer.
        public byte[] buffer = new byte[BufferSize];
        // Received data string.
        public List<byte> bytes = new List<byte>();
        // Flag to know if it's the first time we receive data
        public bool first = true;
    }
    #endregion
}
