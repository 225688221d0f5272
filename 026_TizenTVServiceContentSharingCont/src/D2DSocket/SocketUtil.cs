/*
 * Teardown helpers that release a socket, TCP listener, TCP client or SSL stream passed by
 * reference and set the caller's variable to null. A null argument does nothing. An error from the
 * disconnect, stop or close step is logged and rethrown only when exceptionThrow is true. The
 * finally block still runs after the early return in the catch, so the object is disposed and the
 * reference cleared either way.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using System.Net.Sockets;
using System.Net.Security;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket
{
    internal static class SocketUtil
    {
        /// <summary>
        /// Disconnect(false) leaves the socket not reusable. Close and Dispose then run in finally
        /// whether or not disconnecting threw, for example on a socket that was never connected.
        /// </summary>
        public static void DestroySocket(ref Socket socket, bool exceptionThrow = false)
        {
            if (socket != null)
            {
                try
                {
                    socket.Disconnect(false);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception(sClient): " + e.Message);
                    
                    if (exceptionThrow)
                    {
                        throw e;
                    }
                    return;
                }
                finally
                {
                    socket.Close();
                    socket.Dispose();
                    socket = null;
                }
            }
        }
        

        /// <summary>
        /// Stop is the only release step here, and the reference is cleared in finally even if Stop
        /// throws.
        /// </summary>
        public static void DestroyTcpListener(ref TcpListener tcpListener, bool exceptionThrow = false)
        {
            if( tcpListener != null )
            {
                try
                {
                    tcpListener.Stop();
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception(sClient): " + e.Message);
                    if (exceptionThrow)
                    {
                        throw e;
                    }
                    return;
                }
                finally
                {
                    tcpListener = null;
                }
            }
        }

        public static void DestroyTcpClient(ref TcpClient tcpClient, bool exceptionThrow = false)
        {
            if (tcpClient != null)
            {
                try
                {
                    tcpClient.Close();
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception(sClient): " + e.Message);
                    if (exceptionThrow)
                    {
                        throw e;
                    }
                    return;
                }
                finally
                {
                    tcpClient.Dispose();
                    tcpClient = null;
                }
            }
        }

        /// <summary>
        /// SocketReceiver calls this before destroying its sockets, so the stream is closed ahead
        /// of the sockets underneath it.
        /// </summary>
        public static void DestroySslStream(ref SslStream sslStream, bool exceptionThrow = false)
        {
            if (sslStream != null)
            {
                try
                {
                    sslStream.Close();
                }
                catch (Exception e)
                {
                    FSLogger.Error("Exception(sClient): " + e.Message);
                    if (exceptionThrow)
                    {
                        throw e;
                    }
                    return;
                }
                finally
                {
                    sslStream.Dispose();
                    sslStream = null;
                }
            }
        }
    }
}
