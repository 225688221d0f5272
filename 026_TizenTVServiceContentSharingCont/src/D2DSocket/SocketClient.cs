/*
 * Opens an outbound TLS connection to the peer named in ConnectData, announces it to the
 * content-provider listeners, and later hands the live stream to a SocketSender that sends the
 * files. D2DReadyToUse stores the caller's listener list and runs ListenTask synchronously.
 * ListenTask fills the shared socketItem, connects, wraps the socket in an SslStream and
 * authenticates. It then raises either a CONTENT_PROVIDER_INFO event or an error event.
 * SendToDevice depends on that earlier phase and returns without sending unless the socket is
 * connected and the stream exists. Sender callbacks come back through the ISocketListener methods
 * and are rebroadcast to every live listener.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;


using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket
{
    public class SocketClient : D2DStrategy, ISocketListener
    {
        /// <summary>
        /// Held through weak references, so a listener that has been collected is skipped rather
        /// than kept alive. D2DReadyToUse replaces this initial list with the caller's own list
        /// instance.
        /// </summary>
        private List<WeakReference<Provider.IContentProviderListener>> listeners =
            new List<WeakReference<Provider.IContentProviderListener>>();
        /// <summary>
        /// One object carries state across both phases: ListenTask writes the endpoint, key and
        /// socket, and SendToDevice adds the request fields before passing it to SocketSender.
        /// </summary>
        private SocketItem socketItem = new SocketItem();
        /// <summary>
        /// Assigned only after Connect succeeds in ListenTask. While it is null, SendToDevice
        /// refuses to send.
        /// </summary>
        private SslStream sslStream = null;
        private X509Certificate2 clientCertificate = null;


        #region "Ready to use"
        /// <summary>
        /// The outcome is not returned. Listeners receive either a CONTENT_PROVIDER_INFO event or
        /// an error event, and the connection is always set up as a SEND socket.
        /// </summary>
        public override void D2DReadyToUse(string id, string contentInfo,
             List<WeakReference<Provider.IContentProviderListener>> listeners, ConnectData connectInfo)
        {
            FSLogger.Info("id :" + id);
            this.listeners = listeners;
            ListenTask(id, contentInfo, SocketType.SEND, connectInfo);
        }
        #endregion "Ready to use"

        #region Send
        //Step2: Command "Send_to_device" receive from Listener.
        public override void SendToDevice(string requestID, List<string> cids, List<string> sources, Provider.IRequestCallback cb, object userData)
        {
            FSLogger.Info("");
            try
            {
                //Save file path list
                socketItem.requestID = requestID;
                // The request fields are stored before any connection check, so they are
                // overwritten even when a guard below returns early. Those early returns only log
                // and report nothing to cb or to the listeners.
                socketItem.cb = cb;
                socketItem.userData = userData;
                socketItem.fileIdList = cids;
                socketItem.fileList = sources;
                socketItem.type = SocketType.SEND;

                if (socketItem.sClient == null)
                {
                    FSLogger.Error("Client set not yet.");
                    return;
                }

                // The three guards correspond to the stages of ListenTask: socket created, Connect
                // completed, and SslStream created.
                FSLogger.Info(string.Format("Connected:{0}", socketItem.sClient.Connected));
                //Step3: Check connected.
                if (false == socketItem.sClient.Connected)
                {
                    FSLogger.Error("Server connect not yet or error");
                    return;
                }

                //Step4: Connectied data transfer:key
                if (sslStream == null)
                {
                    FSLogger.Error("sslStream set not yet.");
                    return;
                }

                FSLogger.Info(string.Format("item.sClient.Blocking : {0}", socketItem.sClient?.Blocking));
                // SendData runs on this thread until every file is written and reported. This
                // instance is passed as the ISocketListener, so sender errors return through
                // OnError.
                SocketSender sender = new SocketSender(socketItem, sslStream);
                //Send data
                bool retValue = sender.SendData(this);
                FSLogger.Info(string.Format("result:{0}", retValue));
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
        #endregion Send

        #region "OnEvent"
        //Step5: Check data send complete and respond
        public void OnCompleteByContents(Resolver.ContentProviderEventArgs args)
        {
            // Both ISocketListener callbacks pass the sender's event args on to the listeners
            // unchanged.
            FSLogger.Info("");
            Send(args);
        }

        public void OnFinished(Resolver.ContentProviderEventArgs args)
        {
            FSLogger.Info("");
            Send(args);
        }

        private void Send(Resolver.ContentProviderEventArgs args)
        {
            // Delivery is synchronous and in list order. Collected targets are skipped but never
            // removed, so the list never shrinks here.
            foreach (WeakReference<Provider.IContentProviderListener> reference in listeners)
            {
                Provider.IContentProviderListener target;
                reference.TryGetTarget(out target);
                if (target == null)
                    continue;
                target.OnContentProviderChanged(args); //content provider changed event
            }
        }
        #endregion "OnEvent"

        #region "Socket"
        private void ListenTask(string connectionID, string contentInfo, SocketType type, ConnectData connectInfo)
        {
            // Dials out as a TCP client rather than accepting connections.
            FSLogger.Info("");
            socketItem.contentInfo = contentInfo;
            socketItem.type = type;
            // SetConnectInfo runs before the try block, so a null connectInfo throws to the caller
            // of D2DReadyToUse instead of becoming an error event.
            SetConnectInfo(connectInfo);
            if (String.IsNullOrEmpty(connectionID))
            {
                // A null or empty connection ID falls back to the port string. For example, port
                // "5000" becomes connection ID "5000".
                connectionID = socketItem.port;
            }
            socketItem.connectionID = connectionID;
            //Step 1: Client connected to server.
            try
            {
                FSLogger.Info("IP : " + socketItem.ip + " , Port : " + socketItem.port);
                // IPv4 only. A malformed ip or port makes IPAddress.Parse or int.Parse throw, and
                // the outer catch turns that into an error event.
                socketItem.sClient = new Socket(AddressFamily.InterNetwork, global::System.Net.Sockets.SocketType.Stream, ProtocolType.Tcp);


                IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(socketItem.ip), int.Parse(socketItem.port, NumberStyles.Any, CultureInfo.InvariantCulture));
                socketItem.sClient.Connect(endPoint);
                FSLogger.Info("Listen............");
                NetworkStream networkStream = new NetworkStream(socketItem.sClient);
                // With leaveInnerStreamOpen set to false, disposing the SslStream also disposes
                // the NetworkStream. The server's certificate is judged by
                // ValidateServerCertificate.
                sslStream = new SslStream(networkStream, false,
                                             new RemoteCertificateValidationCallback(ValidateServerCertificate),
                                             null);
                try
                {
                    // The certificate file is read from Define.BASE_PATH. It is offered to the
                    // server only when its Subject contains the expected organization text;
                    // otherwise an empty collection goes into the handshake.
                    clientCertificate = new X509Certificate2(Define.BASE_PATH + "ContentSharingService_CA.crt");

                    X509CertificateCollection clientCertificates = new X509CertificateCollection();

                    if (clientCertificate.Subject.Contains("Quavilor Electronics"))
                    {
                        clientCertificates.Add(clientCertificate);
                        FSLogger.Error("certificate name : " + clientCertificate.Subject);
                    }

                    // The target host name is checked against the server certificate. A mismatch
                    // is passed to the validation callback as RemoteCertificateNameMismatch.
                    // SslProtocols.None lets the operating system pick the protocol, and false
                    // turns off revocation checking.
                    sslStream.AuthenticateAsClient("Content Sharing Service CA",clientCertificates, SslProtocols.None, false);
                }

                catch (AuthenticationException exception)
                {
                    // A failed handshake returns before SendForReadyToUse, so listeners see only
                    // the error event. Other exceptions, such as an unreadable certificate file,
                    // go to the outer catch and produce the same result.
                    FSLogger.Error(exception);
                    SendError(exception);
                    return;
                }

                // Reached only after Connect and the TLS handshake have both succeeded.
                SendForReadyToUse(socketItem);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                SendError(e);
            }
        }

        public static bool ValidateServerCertificate(
                    object sender,
                    X509Certificate certificate,
                    X509Chain chain,
                    SslPolicyErrors sslPolicyErrors)
        {
            // Returns true when there are no policy errors. If the errors are only a name
            // mismatch, only chain errors, or exactly both, the top of the presented chain must
            // match the pinned thumbprint and the leaf chain must then rebuild. Any other
            // combination, such as RemoteCertificateNotAvailable, stays false.
            bool ret = false;

            if (sslPolicyErrors == SslPolicyErrors.None)
                return true;

            if (sslPolicyErrors == SslPolicyErrors.RemoteCertificateNameMismatch ||
                sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors ||
                sslPolicyErrors == (SslPolicyErrors.RemoteCertificateChainErrors | SslPolicyErrors.RemoteCertificateNameMismatch))
            {
                FSLogger.Error("sslPolicyErrors : " + sslPolicyErrors.ToString());

                // Compared with X509Certificate2.Thumbprint, which is an uppercase hex string, so
                // this constant must stay uppercase for the equality check to pass.
                string rootThumbprint = "9E7FE168511BA6B4A6A9DBA5EB9DDEECC5CC9959";

                // The last element of the chain built for the handshake is treated as the root.
                X509Certificate2 rootCert = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;

                if (rootCert.Thumbprint != rootThumbprint)
                {
                    return false;
                }

                try
                {
                    var verifyChain = new X509Chain
                    {
                        ChainPolicy =
                        {
                            VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority |
                                                     X509VerificationFlags.IgnoreEndRevocationUnknown
                        }
                    };

                    // The rebuild allows an unknown authority and ignores unknown end revocation.
                    // Its result is the verdict. If it throws, the catch leaves ret false.
                    ret = verifyChain.Build(chain.ChainElements[0].Certificate);

                    verifyChain.Reset();
                    verifyChain.Dispose();
                }
                catch(Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            return ret;
        }


        private void SetConnectInfo(ConnectData connectInfo)
        {
            FSLogger.Info("IP : " + connectInfo.ip + " , Port : " + connectInfo.port);
            // Copies the endpoint and key into the shared item, where SendForReadyToUse and
            // SocketSender read them.
            socketItem.ip = connectInfo.ip;
            socketItem.port = connectInfo.port;
            socketItem.key = connectInfo.key;
        }

        private void SendForReadyToUse(SocketItem item)
        {
            FSLogger.Info("gogo!");
            // If the JSON work below throws, the event is still raised with this initial value.
            string contentInfo = "";

            try
            {
                // The contentInfo text is round-tripped through ContentInfoData and stored under
                // "contentInfo" as a JSON string, not a nested object. Fields that ContentInfoData
                // does not map are dropped.
                var msg = JsonConvert.DeserializeObject<ContentInfoData>(socketItem.contentInfo);
                string info = JsonConvert.SerializeObject(msg);
                FSLogger.Info("contentInfo:" + info);
                FSLogger.Info("ip:" + item.ip);
                FSLogger.Info("port:" + item.port);
                var jo = new JObject
                {
                    ["contentInfo"] = info,
                    ["event"] = Define.COMMAND_GET_D2D_CONNECTION,
                    ["ip"] = item.ip,
                    ["port"] = item.port,
                    ["key"] = item.key,
                    ["stat"] = "ok",
                    ["mode"] = "client",
                    ["secured"] = true,
                };

                contentInfo = JsonConvert.SerializeObject(jo);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            Dictionary<string, string> values = new Dictionary<string, string>();
            // Listeners find the serialized connection message under the key "d2d_info".
            values.Add("d2d_info", contentInfo);

            Send(EventArgsManager.MakeEventArgs(ContentProviderEventType.CONTENT_PROVIDER_INFO, values));
        }

        private void SendError(Exception exception = null)
        {
            // Exceptions while building or delivering the error event are logged and not rethrown.
            // This stops a listener failure from escaping into ListenTask's catch and triggering a
            // second error.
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

        public void OnError(Resolver.ContentProviderEventArgs args)
        {
            // Receives the error events that SocketSender raises while sending files.
            FSLogger.Info("");
            Send(args);
        }
        #endregion "Socket"
    }
}
