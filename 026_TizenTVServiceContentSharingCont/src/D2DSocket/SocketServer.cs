/*
 * Runs the TLS socket server side of a device-to-device content transfer. D2DReadyToUse stores the
 * listeners and calls ListenTask, which loads the server certificate, binds a TCP listener,
 * announces its address and key, then waits up to 60 seconds for one peer. BeginAcceptHandler
 * wraps the accepted peer in an SslStream and runs a SocketReceiver or SocketSender that reports
 * back through this object. SendToDevice reuses that client socket and SslStream, so it only sends
 * once a peer has connected. State is shared through socketItem and sslStream.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.ContentSharing.Resolver;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.ContentProvider;
using Tizen.TV.Security.SecureStorage;
using Tizen.TV.Security.SDP;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket
{
    public class SocketServer : D2DStrategy, ISocketListener
    {
	    /// <summary>
	    /// Weak references keep this server from holding listeners alive; D2DReadyToUse replaces
	    /// this empty list with the caller's own list object, not a copy.
	    /// </summary>
	    private List<WeakReference<IContentProviderListener>> listeners = new List<WeakReference<IContentProviderListener>>();
        /// <summary>
        /// Supplies the ip, port and key that ListenTask writes into socketItem.
        /// </summary>
        private ConnectionInformation connectionInfo = new ConnectionInformation();
        /// <summary>
        /// How long ListenTask blocks waiting for a peer before it reports a connection failure.
        /// </summary>
        private static readonly int CONNECTION_MILLISECONDS_TIMEOUT = 60000; // 60 seconds
        /// <summary>
        /// Used as the send and receive timeout on both the accepted socket and the SslStream.
        /// </summary>
        private static readonly int TRANSFER_MILLISECONDS_TIMEOUT = 30000; // 30 seconds
        /// <summary>
        /// Error code of the SocketException reported to listeners when no peer connects within the
        /// connection timeout.
        /// </summary>
        private static readonly int SOCKET_CONNECTION_FAIL_ERROR_CODE = 10060;

        /// <summary>
        /// Shared transfer state: ListenTask and SendToDevice write it, and BeginAcceptHandler and
        /// the sender or receiver it creates read and update it.
        /// </summary>
        private SocketItem socketItem = new SocketItem();
        /// <summary>
        /// Set once a peer finishes the TLS handshake; SendToDevice refuses to send while it is
        /// null.
        /// </summary>
        private SslStream sslStream = null;
        /// <summary>
        /// Loaded in ListenTask before listening and presented during the handshake in
        /// BeginAcceptHandler.
        /// </summary>
        private X509Certificate2 serverCertificate = null;

        /// <summary>
        /// Starts a receive session; connectInfo is not used. The caller is blocked inside
        /// ListenTask until a peer is accepted or the 60 second wait runs out.
        /// </summary>
        public override void D2DReadyToUse(
            string id, string contentInfo, List<WeakReference<IContentProviderListener>> listeners, ConnectData connectInfo
        ) {
            FSLogger.Info("id :" + id);
            this.listeners = listeners;
            ListenTask(id, contentInfo, SocketType.RECEIVE);
        }

        /// <summary>
        /// Sends synchronously on the caller's thread over the connection BeginAcceptHandler
        /// opened. The request fields are written into socketItem before the checks, so they stay
        /// set even when it returns early, and those early returns raise no error event.
        /// </summary>
        public override void SendToDevice(string requestID, List<string> cids, List<string> sources, IRequestCallback cb, object userData)
        {
            FSLogger.Info("");
            try
            {
                socketItem.requestID = requestID;
                socketItem.cb = cb;
                socketItem.userData = userData;
                socketItem.fileIdList = cids;
                socketItem.fileList = sources;
                // Switching type to SEND here means that if a receive is still running,
                // BeginAcceptHandler's finally sees a changed type and leaves the sockets open.
                socketItem.type = SocketType.SEND;
                if (socketItem.sClient == null)
                {
                    FSLogger.Error("Client set not yet.");
                    return;
                }

                FSLogger.Info($"Connected:{socketItem.sClient.Connected}");
                if (!socketItem.sClient.Connected)
                {
                    FSLogger.Error("Server connect not yet or error");
                    return;
                }

                if (sslStream == null)
                {
                    FSLogger.Error("sslStream set not yet.");
                    return;
                }

                FSLogger.Info($"item.sClient.Blocking : {socketItem.sClient?.Blocking}");
                SocketSender socketSender = new SocketSender(socketItem, sslStream);
                bool result = socketSender.SendData(this); // Synchronized
                FSLogger.Info($"result:{result}");
            }
            catch (Exception exception)
            {
                FSLogger.Exception(exception);
            }
        }

        /// <summary>
        /// Relays the event unchanged to every live listener.
        /// </summary>
        public void OnCompleteByContents(ContentProviderEventArgs args)
        {
            FSLogger.Info("");
            Send(args);
        }

        public void OnFinished(ContentProviderEventArgs args)
        {
            FSLogger.Info("");
            Send(args);
        }

        /// <summary>
        /// Listeners that were already collected are skipped but not removed, and an exception from
        /// one listener stops delivery to the rest.
        /// </summary>
        private void Send(ContentProviderEventArgs args)
        {
            foreach(WeakReference<IContentProviderListener> weak in listeners) {
                IContentProviderListener listener;
                weak.TryGetTarget(out listener);
                if(listener == null) {
                    continue;
                }
                listener.OnContentProviderChanged(args);
            }
        }

        /// <summary>
        /// Every failure before the accept is caught and reported through SendError rather than
        /// thrown to the caller.
        /// </summary>
        private void ListenTask(string connectionID, string contentInfo, SocketType type)
        {
            FSLogger.Info("");
            {
                socketItem.contentInfo = contentInfo;
                socketItem.type = type;
                // The port string doubles as the connection ID when none is given, e.g. port
                // "5000" yields connection ID "5000".
                connectionInfo.SetPortAndKey(out socketItem.ip, out socketItem.port, out socketItem.key);
                if(string.IsNullOrEmpty(connectionID)) {
                    connectionID = socketItem.port;
                }
                socketItem.connectionID = connectionID;

                try
                {
                    Credentials credentials = new Credentials();
                    byte[] byteValue = new byte[0];

                    int ret = SDP.API.InstallFromFile("/usr/share/sdp/coss-provider-d2d-key/00000069.bin");
                    // A return of 0 or 2 lets credential setup go on; any other value leaves ret
                    // non-zero, so the read below is skipped and the method throws.
                    if(ret == 0 || ret == 2) {
                        ret = Security.SecureStorage.API.InitCredentials(ref credentials, 4278039518, 13648646720091151879, 15607714731546712831, 1, 0);
                    } else {
                        FSLogger.Info("InstallFromFile failed");
                    }
                    if(ret == 0)
                    {
                        string cfgkey = "CertKeyPass";
                        ret = Security.SecureStorage.API.Read(ref byteValue, cfgkey, credentials);
                    }
                    else
                    {
                        FSLogger.Info("InitCredentials failed");
                    }

                    // Any non-zero result ends here as an exception, which the outer catch turns
                    // into an error event, so no listener is opened without the certificate
                    // password.
                    if (ret == 0)
                    {
                        FSLogger.Info($"SecureStorage read success! {byteValue}");
                    }
                    else
                    {
                        throw new Exception("SecureStorage read failed!");
                    }
                    string serverPassword = global::System.Text.Encoding.Default.GetString(byteValue);
                    // The value read from secure storage is the password for the PKCS#12 file
                    // holding the server certificate and key.
                    serverCertificate = new X509Certificate2(Define.BASE_PATH + "ContentSharingService.p12", serverPassword);

                    socketItem.sListener = new Socket(AddressFamily.InterNetwork, global::System.Net.Sockets.SocketType.Stream, ProtocolType.Tcp);
                    // Binds to every local IPv4 address; the port is parsed culture-invariantly,
                    // and a non-numeric value throws into the catch.
                    IPEndPoint ep = new IPEndPoint(IPAddress.Any, int.Parse(socketItem.port, global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture));
                    socketItem.sListener.Bind(ep);
                    socketItem.sListener.Listen(10);
                    FSLogger.Info("Listen............");

                    // Announced before accepting, so listeners can pass ip, port and key to the
                    // peer that will connect.
                    SendForReadyToUse(socketItem);

                    // The accept completes on a callback thread in BeginAcceptHandler; this thread
                    // only waits on the handle.
                    IAsyncResult result = socketItem.sListener.BeginAccept(new AsyncCallback(BeginAcceptHandler), null);
                    bool isConnected = result.AsyncWaitHandle.WaitOne(CONNECTION_MILLISECONDS_TIMEOUT);
                    FSLogger.Info($"isConnected : {isConnected}");
                    if(!isConnected) {
                        FSLogger.Error("Connection Fail");
                        SendError(new SocketException(SOCKET_CONNECTION_FAIL_ERROR_CODE));
                        if (socketItem.sListener != null)
                        {
                            FSLogger.Info("sListener Dispose");
                            // The listener is closed first so the pending accept ends at once and
                            // EndAccept does not wait for a peer.
                            Socket listener = socketItem.sListener;
                            SocketUtil.DestroySocket(ref socketItem.sListener, true);
                            try
                            {
                                // Both exceptions are expected once the listener is closed and are
                                // ignored.
                                listener.EndAccept(result);
                            }
                            catch (ObjectDisposedException)
                            {
                            }
                            catch (SocketException)
                            {
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    FSLogger.Error(exception);
                    SendError(exception);
                }
            }
        }

        /// <summary>
        /// Performs the TLS handshake as server, without asking for a client certificate and with
        /// revocation checking on, then runs one transfer synchronously on this thread.
        /// </summary>
        private void BeginAcceptHandler(IAsyncResult ar)
        {
            FSLogger.Info($"BeginAccept!!! {ar.IsCompleted}");
            // Stays NONE until the peer's type is captured, so the finally can tell whether the
            // transfer changed socketItem.type.
            SocketType currentType = SocketType.NONE;
            try
            {
                if (socketItem.sListener == null)
                {
                    FSLogger.Error("The object is null due to a timeout of socket.");
                    return;
                }
                Socket sClient = socketItem.sListener.EndAccept(ar);
                socketItem.sClient = sClient;
                socketItem.sClient.ReceiveTimeout = TRANSFER_MILLISECONDS_TIMEOUT;
                socketItem.sClient.SendTimeout = TRANSFER_MILLISECONDS_TIMEOUT;

                IPEndPoint ep = (IPEndPoint)socketItem.sClient.RemoteEndPoint;

                FSLogger.Info($"client IP Address : {ep.Address}");
                FSLogger.Info($"type:{socketItem.type}");
                currentType = socketItem.type;

                NetworkStream networkStream = new NetworkStream(socketItem.sClient);

                // None lets the platform choose the TLS version.
                SslProtocols protocols = SslProtocols.None;

                // With leaveInnerStreamOpen false, disposing the SslStream also disposes the
                // NetworkStream; the socket itself is destroyed separately in the finally.
                sslStream = new SslStream(networkStream, false);
                sslStream.AuthenticateAsServer(serverCertificate, false, protocols, true);
                sslStream.ReadTimeout = TRANSFER_MILLISECONDS_TIMEOUT;
                sslStream.WriteTimeout = TRANSFER_MILLISECONDS_TIMEOUT;
                bool result = false;
                if (socketItem.type == SocketType.RECEIVE)
                {
                    SocketReceiver socketReceiver = new SocketReceiver(socketItem, sslStream);
                    result = socketReceiver.ReceiveData(this);
                }
                else if (socketItem.type == SocketType.SEND)
                {
                    SocketSender socketSender = new SocketSender(socketItem, sslStream);
                    result = socketSender.SendData(this);
                }
                FSLogger.Info($"result:{result}");
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
                SendError(exception);
            }
            finally
            {
                if (currentType != socketItem.type)
                {
                    /// Receive is one of two types at creation time, but converts to Send when receiving message.
                    /// Receive does not clean up sockets because Send does that.
                    FSLogger.Info("SocketSender will dispose sockets!");
                }
                else
                {
                    // An unchanged type means this handler owns cleanup, so the stream, client and
                    // listener are all destroyed here.
                    FSLogger.Info("sslStream Dispose");
                    SocketUtil.DestroySslStream(ref sslStream, false);

                    FSLogger.Info("sClient Dispose");
                    SocketUtil.DestroySocket(ref socketItem.sClient, false);

                    FSLogger.Info("sListener Dispose");
                    SocketUtil.DestroySocket(ref socketItem.sListener, false);
                }                
            }            
        }

        /// <summary>
        /// Builds the D2D_READY_TO_USE event. The stored content JSON is re-serialized with
        /// ConnectionID blanked and nested as a string, so d2d_info is JSON whose contentInfo field
        /// is itself a JSON string, next to ip, port, key, stat "ok", mode "socket" and secured
        /// true.
        /// </summary>
        private void SendForReadyToUse(SocketItem item)
        {
            FSLogger.Info("gogo!");
            string content = "";
            try
            {
                // Reads socketItem rather than item; ListenTask passes socketItem, so both are the
                // same object.
                ContentInfoData contentInfo = JsonConvert.DeserializeObject<ContentInfoData>(socketItem.contentInfo);
                if (contentInfo != null)
                {
                    contentInfo.ConnectionID = "";
                }

                string contentInfoJsonString = JsonConvert.SerializeObject(contentInfo);
                FSLogger.Info("contentInfo:" + contentInfoJsonString);
                FSLogger.Info("ip:" + item.ip);
                FSLogger.Info("port:" + item.port);

                JObject jsonObject = new JObject();
                jsonObject["contentInfo"] = contentInfoJsonString;
                jsonObject["event"] = Define.COMMAND_GET_D2D_CONNECTION;
                jsonObject["ip"] = item.ip;
                jsonObject["port"] = item.port;
                jsonObject["key"] = item.key;
                jsonObject["stat"] = "ok";
                jsonObject["mode"] = "socket";
                jsonObject["secured"] = true;
                content = JsonConvert.SerializeObject(jsonObject);
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }

            // If parsing or serializing failed, the failure was only logged and the event still
            // goes out with an empty d2d_info.
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("d2d_info", content);
            Send(EventArgsManager.MakeEventArgs(ContentProviderEventType.D2D_READY_TO_USE, data));
        }

        /// <summary>
        /// Exceptions from building or delivering the error event are logged and swallowed, so
        /// callers inside catch blocks never get a second exception from here.
        /// </summary>
        private void SendError(Exception exception = null)
        {
            FSLogger.Info("");
            try
            {
                Send(EventArgsManager.MakeErrorEventArgs(exception));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        /// <summary>
        /// Relays a worker's error event as is; errors raised by this class itself go through
        /// SendError.
        /// </summary>
        public void OnError(ContentProviderEventArgs args)
        {
            FSLogger.Info("");
            Send(args);
        }
    }
}
