/*
 * Sends JSON requests over a Unix domain stream socket to a socket file kept under another app's
 * shared directory, and for focus queries reads back a JSON reply. GetWantToFocusID asks for a
 * candidate component id, while SendOnSelected reports a selection with its uid, component and
 * last remote type. Both paths poll for the socket file, serialize a RequestSocketData to ASCII
 * JSON and pass it to Send. Send opens a fresh socket for each attempt and retries refused
 * connections. In both public entry points, exceptions are logged and turned into a false result
 * rather than thrown.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Tizen.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.Socket;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class SocketClient : Singleton<SocketClient>
    {
        /// <summary>
        /// Only GetWantToFocusID takes this lock, so SendOnSelected calls are not serialized
        /// against each other or against a focus query.
        /// </summary>
        private readonly object wantToFocusLock = new object();

        /// <summary>
        /// Returns true only when the reply carried a non-blank candidateId, which is then placed
        /// in compID. On failure compID is "" if the lookup stopped before sending, and null if
        /// Send ran without a usable reply.
        /// </summary>
        public bool GetWantToFocusID(string bpAppID, out string compID)
        {
            FSLogger.DebugC("Event: %s1 bpAppID: %s2", FSLogger.GetEnumName(SocketEvent.Want), bpAppID);

            lock (wantToFocusLock)
            {
                return SocketWantToFocus(bpAppID, out compID);
            }
        }

        public bool SendOnSelected(string UID, string bpAppID, string componentID)
        {
            FSLogger.DebugC($"SendOnSelected UID: %s1 bpAppID: %s2, componentID : %s3", UID, bpAppID, componentID);

            // UID must contain non-whitespace text, but bpAppID is only checked for null or empty,
            // so a whitespace-only bpAppID passes on to the path lookup.
            if (string.IsNullOrWhiteSpace(UID))
            {
                FSLogger.ErrorC("UID is null or empty.");
                return false;
            }

            if (string.IsNullOrEmpty(bpAppID))
            {
                FSLogger.ErrorC("bpAppID is null or empty.");
                return false;
            }

            try
            {
                // This can block for about 5 seconds (50 polls of 100 ms) when the app's socket
                // file does not exist yet.
                var endPointPath = GetSocketEndPointPath(bpAppID);
                if (string.IsNullOrEmpty(endPointPath))
                {
                    FSLogger.ErrorC("%s1. No endPontPath", bpAppID);
                    return false;
                }

                // remoteType carries the enum's numeric value as a string, not its name.
                var sendData = new RequestSocketData
                {
                    eventType = SocketEvent.SELECT.ToString(),
                    uid = UID,
                    componentId = componentID,
                    remoteType = ((int)KeyChecker.GetInstance().LastInputRemoteType).ToString()
                };

                var serialized = JsonSerializer.Serialize(sendData);
                var messageBuffer = Encoding.ASCII.GetBytes(serialized);

                // CPU inheritance is requested only after at least one byte was written; otherwise
                // control falls through to return false.
                if (Send(SocketEvent.OnSelected, messageBuffer, endPointPath, bpAppID))
                {
                    using (new CheckTime("ResourceSetCpuInheritance: " + bpAppID))
                    {
                        Resource.ResourceSetCpuInheritance(0, bpAppID, 500);
                    }

                    return true;
                }
            }
            catch (PlatformNotSupportedException e)
            {
                FSLogger.ErrorC("%s1 - %s2", bpAppID, e.Message);
            }
            catch (SocketException e)
            {
                FSLogger.ErrorC($"[SocketException] Message:: %s1", e.Message);
                FSLogger.ErrorC($"[SocketException] ErrorCode: %d1, SocketErrorCode: %s1", e.ErrorCode, FSLogger.GetEnumName(e.SocketErrorCode));
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return false;
        }

        private bool SocketWantToFocus(string bpAppID, out string compID)
        {
            var result = false;
            compID = "";

            if (string.IsNullOrEmpty(bpAppID))
            {
                FSLogger.ErrorC("bpAppID is null or empty.");
                return result;
            }

            FSLogger.DebugC($"ResourceSetCpuInheritance: %s1", bpAppID);

            // Unlike SendOnSelected, the inheritance request here happens before the socket lookup
            // and whether or not the send later succeeds.
            Resource.ResourceSetCpuInheritance(0, bpAppID, 500);

            try
            {
                var endPointPath = GetSocketEndPointPath(bpAppID);
                if (string.IsNullOrEmpty(endPointPath))
                {
                    FSLogger.ErrorC($"%s1. No endPontPath", bpAppID);
                    return result;
                }

                var requestData = new RequestSocketData
                {
                    eventType = SocketEvent.Want.ToString()
                };

                var serialized = JsonSerializer.Serialize(requestData);
                var messageBuffer = Encoding.ASCII.GetBytes(serialized);

                // For Want, Send makes a single connection attempt and waits for the reply on the
                // same socket.
                result = Send(SocketEvent.Want, messageBuffer, endPointPath, bpAppID, out compID);
            }
            catch (PlatformNotSupportedException e)
            {
                FSLogger.ErrorC("%s1 - %s2", bpAppID, e.Message);
            }
            catch (SocketException e)
            {
                FSLogger.ErrorC("[SocketException] Message:: %s1", e.Message);
                FSLogger.ErrorC("[SocketException] ErrorCode: %d1, SocketErrorCode: %s1", e.ErrorCode, FSLogger.GetEnumName(e.SocketErrorCode));
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            return result;
        }

        /// <summary>
        /// Same as the full Send, with any reply value discarded, for events that expect no answer.
        /// </summary>
        bool Send(SocketEvent socketEvent, byte[] message, string endPointPath, string bpAppID)
        {
            return Send(socketEvent, message, endPointPath, bpAppID, out var unused);
        }

        /// <summary>
        /// A new socket is made for each retry; the method returns true as soon as any send writes
        /// at least one byte, for OnSelected.
        /// </summary>
        bool Send(SocketEvent socketEvent, byte[] message, string endPointPath, string bpAppID, out string result)
        {
            // result stays null unless a Want reply holds a non-blank candidateId.
            result = null;
            var isSuccess = false;

            using (new CheckTime($"[{socketEvent}] {bpAppID}"))
            {
                Socket socket = null;
                try
                {
                    var index = 0;
                    // Want gets one attempt, while other events get up to 100. With a 100 ms sleep
                    // after each refused or unavailable connect, that is about 10 seconds at most.
                    var loopCount = socketEvent == SocketEvent.Want ? 1 : 100;
                    while (index < loopCount)
                    {
                        // Closes the previous attempt's socket before a new one replaces it, so
                        // only one socket is open at a time.
                        socket?.Close();
                        socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.IP);
                        try
                        {
                            var endPoint = CreateUnixDomainSocketEndPoint(endPointPath);
                            socket.Connect(endPoint);

                            // A socket that reports it is not connected ends the call at once
                            // without retrying; the finally block still closes it.
                            if (!socket.Connected)
                            {
                                FSLogger.ErrorC("%s1 is not connected", endPointPath);
                                return false;
                            }

                            // A partial write counts as success. A write of zero bytes falls
                            // through to index++ and retries without any sleep.
                            if (socket.Send(message, message.Length, SocketFlags.None) > 0)
                            {
                                isSuccess = true;

                                if (socketEvent == SocketEvent.Want)
                                {
                                    // The loop breaks after any successful write. For Want,
                                    // isSuccess is reset to false when the reply cannot be read,
                                    // cannot be parsed, or lacks a candidateId.
                                    if (OnReceivedData(socket, out var receiveData) && receiveData != null && !string.IsNullOrWhiteSpace(receiveData.candidateId))
                                    {
                                        result = receiveData.candidateId;
                                        FSLogger.ErrorC("result(candidateId) : %s1", result);
                                    }
                                    else
                                        isSuccess = false;
                                }
                                break;
                            }
                        }
                        catch (SocketException e)
                        {
                            // Only these two errors, which occur while the listener is absent or
                            // not yet accepting, are retried. Any other socket error closes the
                            // socket and propagates to the caller's SocketException handler.
                            if (e.SocketErrorCode == SocketError.ConnectionRefused || e.SocketErrorCode == SocketError.AddressNotAvailable)
                            {
                                FSLogger.DebugC("[%d1/%d2] Retry. %s1", index, loopCount, FSLogger.GetEnumName(e.SocketErrorCode));
                                Thread.Sleep(100);
                            }
                            else
                            {
                                socket.Close();
                                throw e;
                            }
                        }

                        index++;
                    }

                    socket.Close();
                }
                finally
                {
                    // Runs on every exit path, including the early return false and rethrown
                    // exceptions.
                    socket?.Close();
                }
            }
            return isSuccess;
        }

        private bool OnReceivedData(Socket socket, out ReturnSocketData returnSocketData)
        {
            returnSocketData = null;

            try
            {
                // A single Receive call fills at most 1024 bytes, and only what that call returns
                // is parsed. No receive timeout is set on this socket, so the call waits until
                // data arrives or the peer closes.
                var buffer = new byte[1024];

                socket.Receive(buffer);
                var result = Encoding.ASCII.GetString(buffer);
                // Unused buffer bytes stay zero and are trimmed away. If the peer closes without
                // sending, the text becomes empty, Deserialize throws, and the method returns
                // false.
                result = result.Trim('\0').Trim();

                returnSocketData = JsonSerializer.Deserialize<ReturnSocketData>(result);
            }
            catch (Exception e)
            {
                FSLogger.Error(e.Message);
                return false;
            }

            return true;
        }

        string GetSocketEndPointPath(string bpAppID)
        {
            string endPointPath = "";

            var retryCode = 1;
            var retryMaxCount = 50;
            // The file is checked up to 50 times, 100 ms apart, and "" is returned if it never
            // appears. The sleep also follows the 50th miss before the loop ends.
            while (retryCode <= retryMaxCount)
            {
                endPointPath = CheckSocketEndPointPath(bpAppID);
                if (string.IsNullOrEmpty(endPointPath))
                {
                    FSLogger.DebugC("[%d1/%d2] %s1 No socket endpoint path", retryCode, retryMaxCount, bpAppID);
                    Thread.Sleep(100);

                    retryCode++;
                    continue;
                }

                break;
            }

            return endPointPath;
        }

        string CheckSocketEndPointPath(string bpAppID)
        {
            // The endpoint is the home.sock file inside the given app's shared/trusted directory;
            // an empty return means the file was not found.
            var path = $"/home/owner/apps_rw/{bpAppID}/shared/trusted/home.sock";
            if (!File.Exists(path))
            {
                FSLogger.InfoC($"%s1 has no socket endpoint path", bpAppID);
                return "";
            }

            return path;
        }

        private static EndPoint CreateUnixDomainSocketEndPoint(string endPoint)
        {
            // The endpoint type is resolved by reflection, first from the assembly that defines
            // Socket and then by name from System.Core. When neither assembly has it, the
            // exception below is caught and logged by both public entry points.
            var agile = typeof(Socket).Assembly.GetType("System.Net.Sockets.UnixDomainSocketEndPoint")
                        ?? Type.GetType("System.Net.Sockets.UnixDomainSocketEndPoint, System.Core");

            if (agile == null)
            {
                throw new PlatformNotSupportedException(
                    "Current process is " +
                    "not running a compatible .NET runtime.");
            }

            var constructorInfo = agile.GetConstructor(new[] { typeof(string) });
            // Builds the endpoint through the type's single-string constructor, passing the socket
            // file path.
            return (EndPoint)constructorInfo.Invoke(new object[] { endPoint });
        }
    }
}
