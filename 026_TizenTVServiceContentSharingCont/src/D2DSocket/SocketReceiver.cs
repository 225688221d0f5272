/*
 * Receives a batch of files over an already-open TLS stream, writes each into an upload folder and
 * reports progress to an ISocketListener. For every file, ReceiveData reads a four-byte big-endian
 * header length, then a JSON header with the file name, size, batch total and key, and then the
 * file body in chunks. Each header's key must match the one held by the SocketItem. The target
 * path must resolve inside the folder returned by GetCurrentUserPath. After the loop or a caught
 * exception, the stream, client socket and listener socket are torn down, and a finish event
 * reports the total and saved counts.
 */
using Newtonsoft.Json;
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Provider;
using System.IO;
using System.Net.Security;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Globalization;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket
{

    /// <summary>
    /// Holds the SocketItem and SslStream passed in. When ReceiveData finishes its loop or catches
    /// an exception, it destroys the stream and both sockets of the item, so an instance serves one
    /// transfer.
    /// </summary>
    public class SocketReceiver
    {
        private SocketItem socketItem = null;
        private SslStream sslStream = null;

        public SocketReceiver(SocketItem item, SslStream stream)
        {
            socketItem = item;
            sslStream = stream;
        }

        /// <summary>
        /// Returns true only when every announced file was written and no exception was caught. It
        /// returns false on a zero header length, a header that deserializes to null, a key
        /// mismatch or any caught exception. The listener may be null, in which case no events are
        /// raised.
        /// </summary>
        internal bool ReceiveData(ISocketListener listener)
        {
            // totalCount comes from the latest parsed header and savedCount from the number of
            // files fully written. Both go into the finish event, so they stay zero if the first
            // header never parses.
            int totalCount = 0;
            int savedCount = 0;
            bool ret = true;
            try
            {
                FSLogger.Info(string.Format("port:{0}(type:{1}) tcpClient Available, Connected : {2}, {3}"
                    , socketItem.port, socketItem.type, socketItem.sClient.Available, socketItem.sClient.Connected));

                //Get Current User path. currentUser's getPw(i.e. /home/user) return null.
                string rootPath = GetCurrentUserPath();
                FSLogger.Info("rootPath:" + rootPath);

                // 헤더를 읽고
                // 헤더 사이즈만큼 헤더를 읽고
                // 파일 사이만큼 파일을 읽는다.

                int loopCount = 1;
                do
                {
                    FSLogger.Info("Get Header Size............");
                    byte[] buffer = new byte[4];
                    int size = 0;
                    int readCount = 0;
                    // A read returning zero bytes counts toward a limit of 100 empty reads, each
                    // followed by a 100 ms pause. After that the transfer is abandoned with an
                    // exception.
                    while (true)
                    {
                        if (readCount >= 100)
                        {
                            throw new Exception("Stream Read failed.");
                        }

                        int byteLength = sslStream.Read(buffer, 0, buffer.Length);
                        string str = Encoding.UTF8.GetString(buffer, 0, byteLength);
                        FSLogger.Error(String.Format("header(byteLentgth:{0}, str Length:{1}):{2}", byteLength, str.Length, str));
                        size += str.Length;

                        if (byteLength == 0)
                        {
                            readCount++;
                            Thread.Sleep(100);
                        }

                        if (size == buffer.Length)
                        {
                            break;
                        }
                    }

                    for (int i = 0; i < 4; i++)
                    {
                        FSLogger.Info(string.Format("buffer:{0}", buffer[i]));
                    }
                    FSLogger.Info(string.Format("BitConverter.IsLittleEndian:{0}", BitConverter.IsLittleEndian));
                    // The length is sent most significant byte first, so on little-endian hosts
                    // the bytes are reversed before conversion; bytes 00 00 01 2C become 300.
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(buffer);
                    int headerSize = BitConverter.ToInt32(buffer, 0);
                    FSLogger.Error( String.Format("headerSize:{0}", headerSize));


                    // A zero header length ends the batch. The finish event goes out with the
                    // counts so far, and the method returns false directly from inside the try,
                    // without reaching the teardown further down.
                    if (headerSize == 0)
                    {
                        SendFinishEvent(listener, totalCount, savedCount);
                        return false;
                    }

                    FSLogger.Error("Get Header Json............");
                    string headerStr = "";
                    byte[] headerBytes = new byte[headerSize];
                    int index = 0;
                    readCount = 0;
                    // Reads into headerBytes at the running index until the full headerSize has
                    // arrived or the text decoded so far ends with a closing brace, which is taken
                    // as the end of the JSON object. Empty reads are limited in the same way as
                    // for the length prefix.
                    while (true)
                    {
                        if (readCount >= 100)
                        {
                            throw new Exception("Stream Read failed.");
                        }

                        int byteLength = sslStream.Read(headerBytes, index, headerSize - index);
                        string str = Encoding.UTF8.GetString(headerBytes, index, byteLength);
                        FSLogger.Error(String.Format("headerStr(length:{0}, str Length:{1}):{2}", byteLength, str.Length, str));
                        index += byteLength;
                        headerStr = Encoding.UTF8.GetString(headerBytes, 0, index);

                        if (headerStr.IndexOf('}', headerStr.Length - 1) == headerStr.Length - 1)
                        {
                            FSLogger.Info(string.Format("the original length is {0}. so break.", headerStr.Length));
                            break;
                        }

                        if (byteLength == 0)
                        {
                            readCount++;
                            Thread.Sleep(100);
                        }
                        
                        if (index == headerSize)
                        {
                            break;
                        }
                    }

                    FSLogger.Info(String.Format("Real...headerStr(length:{0}):{1}", headerStr.Length, headerStr));
                    // A header that deserializes to null, such as the literal JSON null, ends the
                    // batch with a finish event.
                    ProviderSocketData providerSocketData = Newtonsoft.Json.JsonConvert.DeserializeObject<ProviderSocketData>(headerStr);

                    if (providerSocketData == null)
                    {
                        FSLogger.Error("obj is null!");
                        SendFinishEvent(listener, totalCount, savedCount);
                        return false;
                    }

                    FSLogger.Info("filename:" + providerSocketData.FileName);
                    FSLogger.Info("filetype:" + providerSocketData.FileType);
                    FSLogger.Info("secKey:" + providerSocketData.SecKey);
                    FSLogger.Info("num:" + providerSocketData.Num);
                    FSLogger.Info("total:" + providerSocketData.Total);
                    FSLogger.Info("file_length:" + providerSocketData.FileLength);

                    // Total and FileLength arrive as strings and are parsed with the invariant
                    // culture. NumberStyles.Any also accepts whitespace, signs and thousands
                    // separators, and a non-numeric value throws into the catch below.
                    totalCount = Int32.Parse(providerSocketData.Total, NumberStyles.Any, CultureInfo.InvariantCulture);
                    int fileLength = Int32.Parse(providerSocketData.FileLength, NumberStyles.Any, CultureInfo.InvariantCulture);

                    // Every file header must carry the same key as the SocketItem, and a mismatch
                    // stops the batch before any file is created.
                    if (!socketItem.key.Equals(providerSocketData.SecKey))
                    {
                        FSLogger.Info("key not same~ return!");
                        SendFinishEvent(listener, totalCount, savedCount);
                        return false;
                    }

                    FSLogger.Info("Get Files............");
                    // Body bytes are copied in chunks of at most 512 KiB (524288 bytes).
                    int perSize = 512 * 1024;
                    buffer = new byte[perSize];
                    int receiveCount = 0;

                    string filePath = rootPath + "/" + providerSocketData.FileName;
                    FSLogger.Info("filePath:" + filePath);

                    // FileName comes from the remote header, so the joined path is normalized and
                    // must lie strictly inside rootPath before anything is written.
                    if (!IsInsideFolder(rootPath, filePath))
                    {
                        throw new Exception("Invalid file name: " + providerSocketData.FileName);
                    }

                    // FileMode.Create overwrites an existing file of the same name.
                    FileStream writer = new FileStream(filePath, FileMode.Create, FileAccess.Write);
                    try
                    {
                        // Each pass asks for no more than the bytes still owed, so the stream is
                        // never read past this file into the next header. For a 1,200,000-byte
                        // file the reads request 524288, 524288 and then 151424 bytes, the last
                        // through a resized buffer, and a short read just continues the loop. A
                        // zero-length file gets a zero-byte read that matches fileLength at once.
                        while (true)
                        {
                            int remain = fileLength - receiveCount;
                            if( remain < perSize )
                            {
                                buffer = new byte[remain];
                            }

                            int byteLength = sslStream.Read(buffer, 0, buffer.Length);

                            writer.Write(buffer, 0, byteLength);
                            receiveCount += byteLength;

                            if (receiveCount == fileLength)
                            {
                                break;
                            }

                            // This check comes after the completion test, so a zero-byte read
                            // aborts only while bytes are still owed.
                            if (byteLength == 0)
                            {
                                throw new Exception("Stream Read failed.");
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when a read throws, so whatever was received is flushed and
                        // the file handle is released.
                        writer.Flush();
                        writer.Close();
                    }

                    // The per-file event gives the listener the content info, the header's file
                    // name and the full path written.
                    Dictionary<string,string> dic = new Dictionary<string,string>();
                    dic.Add("contentInfo", socketItem.contentInfo);
                    dic.Add("fileID", providerSocketData.FileName);
                    dic.Add("filePath", filePath);

                    // loopCount is the 1-based index of the file just finished, so savedCount
                    // equals the number of files written so far.
                    savedCount = loopCount;

                    if (listener != null)
                        listener.OnCompleteByContents(EventArgsManager.MakeEventArgs(ContentProviderEventType.CPET_IL_COMPLETED_BY_CONTENT, dic));

                    FSLogger.Info(string.Format("currentCount:{0} / totalCount:{1}"
                        , loopCount, totalCount));
                    // With a Total of 3 the loop handles files 1, 2 and 3 and stops once loopCount
                    // reaches 4. totalCount is re-read from every header, so a later header can
                    // change where the loop stops.
                    loopCount++;
                }
                while (loopCount != totalCount+1);

                FSLogger.Info(string.Format("tcpClient Available, Connected : {0}, {1}"
                    , socketItem.sClient.Available, socketItem.sClient.Connected));
                FSLogger.Info("end");
            }
            catch (Exception e)
            {
                // Parse errors, a rejected path and exhausted empty reads all end up here. They
                // are reported through OnError and make the method return false, and the teardown
                // below still runs.
                FSLogger.Error(e.Message);
                SendError(e, listener);

                ret = false;
            }

            FSLogger.Info("sslStream Dispose");
            // The SSL stream is destroyed before the client and listener sockets. Each reference
            // is nulled through ref, so socketItem holds no sockets afterwards.
            SocketUtil.DestroySslStream( ref sslStream, false );

            FSLogger.Info("tcpClient Dispose");
            SocketUtil.DestroySocket(ref socketItem.sClient, false);

            FSLogger.Info("tcpListener Dispose");
            SocketUtil.DestroySocket(ref socketItem.sListener, false);

            // The finish event follows the teardown on both the success path and the exception
            // path.
            SendFinishEvent(listener, totalCount, savedCount);

            return ret;
        }

        /// <summary>
        /// Pairs the content info with the total and saved counts. OnFinished receives them tagged
        /// with the same event type used for each completed file.
        /// </summary>
        private void SendFinishEvent(ISocketListener lisnter, int totalCount, int savedCount)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("contentInfo", socketItem.contentInfo);
            dic.Add("totalCount", totalCount.ToString());
            dic.Add("savedCount", savedCount.ToString());

            if (lisnter == null)
                return;

            lisnter.OnFinished(EventArgsManager.MakeEventArgs(ContentProviderEventType.CPET_IL_COMPLETED_BY_CONTENT, dic));
        }

        /// <summary>
        /// Both paths are normalized with Path.GetFullPath, which resolves .. segments, and the
        /// root gets exactly one trailing separator. With root /data/up, /data/up/a.jpg passes,
        /// while /data/up/../x and /data/upload/x fail. The root itself also fails, because the
        /// result must be longer than the root.
        /// </summary>
        private static bool IsInsideFolder(string rootPath, string filePath)
        {
            string root = Path.GetFullPath(rootPath).TrimEnd('/', Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(filePath);
            return full.Length > root.Length && full.StartsWith(root, StringComparison.Ordinal);
        }

        /// <summary>
        /// Uses Define.UPLOAD_PATH when it is set, otherwise a fixed folder under /run/user. Either
        /// way it tries to create the directory, logs any failure and still returns the path.
        /// </summary>
        private string GetCurrentUserPath()
        {
            FSLogger.Info();
            string rootPath = "";

            // Tizen does not have /home/user directory. so call user data directory / run/user/5001
            if (string.IsNullOrEmpty(Define.UPLOAD_PATH))
            {
                rootPath = "/run/user/5001/CossD2D";
                try
                {
                    DirectoryInfo directoryInfo = new DirectoryInfo(rootPath);
                    directoryInfo.Create();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e, "GetCurrentUserPath");
                }
            }
            else
            {
                rootPath = Define.UPLOAD_PATH;
            }

            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(rootPath);
                directoryInfo.Create();
            }
            catch (Exception e)
            {
                FSLogger.Error(e, "GetCurrentUserPath");
            }

            return rootPath;
        }

        /// <summary>
        /// Anything thrown by the listener's OnError handler is logged and swallowed, so
        /// ReceiveData still reaches its teardown.
        /// </summary>
        private void SendError(Exception e, ISocketListener lisnter)
        {
            FSLogger.Info();
            try
            {
                if (lisnter == null)
                    return;
                lisnter.OnError(EventArgsManager.MakeErrorEventArgs(e));
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }
    }
}
