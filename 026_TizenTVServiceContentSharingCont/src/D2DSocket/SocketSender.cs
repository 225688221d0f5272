/*
 * Sends a batch of files over an already-authenticated SslStream as one frame per file: a 4-byte
 * big-endian length, a UTF-8 JSON header, then the raw file bytes. Each sent file is reported to
 * socketItem.cb through OnRequestDone. An exception stops the batch and is reported to both cb and
 * the ISocketListener. A final summary follows in every case. After that summary SendData passes
 * the stream and both sockets to SocketUtil's destroy helpers, so each sender serves one batch.
 */
using System;
using System.Net.Sockets;
using System;
using System.IO;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket
{
    public class SocketSender
    {
        private SocketItem socketItem = null;
        private global::System.Net.Security.SslStream sslStream = null;

        /// <summary>
        /// Collects the files that were fully sent, keyed by index string, with a one-element list
        /// holding that file's path. It is handed over whole in SendResult. Skipped files are
        /// absent: if file 1 of three is missing, the keys are "0" and "2".
        /// </summary>
        private global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>
                          sendCompleteItemList = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>();

        public SocketSender(SocketItem item, global::System.Net.Security.SslStream stream)
        {
            socketItem = item;
            sslStream = stream;
        }

        /// <summary>
        /// Send data
        /// </summary>
        /// <param name="lisnter"></param>ISocketListener
        /// <returns></returns>Send data is success.
        internal bool SendData(ISocketListener lisnter)
        {
            // Only an exception sets this to false. Missing files are skipped and leave it true.
            bool result = true;
            int total = 0;
            int sendCount = 0;
            try
            {
                FSLogger.Info("port:" + socketItem.port);

                // fileList must be non-null. A null list throws inside the try block and is
                // reported as a failure at index 0.
                total = socketItem.fileList.Count;
                //SendData
                for (sendCount = 0; sendCount < total; sendCount++)
                {
                    //Create the Headerdata(json)
                    ProviderSocketData socketData;
                    bool isFileExists = SetHeaderData(sendCount, total,
                        socketItem.fileList[sendCount], lisnter, out socketData);

                    // No header is written for a skipped file, so the receiver gets fewer frames
                    // than Total. Each header's Num still carries the file's original index.
                    if (!isFileExists)
                    {
                        continue;
                    }
                    //headerdata parse to json data
                    string headerData = Newtonsoft.Json.JsonConvert.SerializeObject(socketData);

                    // This logs the character count. The length prefix below counts UTF-8 bytes,
                    // so the two differ when the header has non-ASCII text: "é" is one character
                    // but two bytes.
                    FSLogger.Info(string.Format("headerData size :{0}", headerData.Length));

                    byte[] headerByte = StringToByte(headerData);
                    // The prefix covers the header bytes only. The receiver learns how many file
                    // bytes follow from the FileLength field in the header.
                    byte[] headerByteLength = BitConverter.GetBytes(headerByte.Length);

                    // BitConverter uses host byte order. On a little-endian host the reversal
                    // gives big-endian, so a 300-byte header is sent as 00 00 01 2C.
                    Array.Reverse(headerByteLength);
                    sslStream.Write(headerByteLength, 0, headerByteLength.Length);
                    sslStream.Write(headerByte, 0, headerByte.Length);

                    //Create the read file
                    byte[] sendBuffer = new byte[1024 * 512];
                    // A new 512 KiB buffer is allocated for each file.
                    int sendBufferCount = 0;
                    using (
                           FileStream fileStream = new FileStream(socketItem.fileList[sendCount],
                                                                  FileMode.Open,
                                                                  FileAccess.Read))
                    {
                        // Read returns 0 at end of file. Only the count actually read is written,
                        // so the last chunk is not padded.
                        while ((sendBufferCount = fileStream.Read(sendBuffer, 0, sendBuffer.Length)) > 0)
                        {
                            sslStream.Write(sendBuffer, 0, sendBufferCount);
                        }
                    }
                    // result is always true at this point, because any exception leaves the loop
                    // through the catch.
                    SendCompletedItems(sendCount, total, result);
                }
            }
            catch (Exception e)
            {
                // The first exception stops the remaining files. sendCount is then the index of
                // the file that failed. That file is reported to cb as failed and the error also
                // goes to the listener.
                FSLogger.Error(e);
                result = false;
                SendFailItems(sendCount, total, result, e);
                SendError(e, lisnter);
            }

            // Send Result;
            SendResult(result);
            // SendResult has already sent the summary, success or failure. The teardown below runs
            // on both paths.
            FSLogger.Info("sslStream Dispose");
            SocketUtil.DestroySslStream(ref sslStream, false);
            FSLogger.Info("sClient Dispose");
            SocketUtil.DestroySocket(ref socketItem.sClient, false);
            FSLogger.Info("sListener Dispose");
            SocketUtil.DestroySocket(ref socketItem.sListener, false);
            return result;
        }

        /// <summary>
        /// Send error to listener
        /// </summary>
        /// <param name="e"></param>Exception
        private void SendError(Exception e, ISocketListener lisnter)
        {
            // A null listener is ignored, and exceptions thrown by the listener are logged. An
            // error report therefore never ends the send loop by itself.
            FSLogger.Info("");
            try
            {
                if (lisnter == null)
                {
                    return;
                }
                
                lisnter.OnError(EventArgsManager.MakeErrorEventArgs(e));
            }
            catch (Exception ea)
            {
                FSLogger.Exception(ea);
            }
        }

        /// <summary>
        /// Header data
        /// </summary>
        /// <param name="index"></param>subrequest index
        /// <param name="total"></param>subrequest total
        /// <param name="fullFilePath"></param>file full path
        /// <param name="lisnter"></param>provider listener
        /// <param name="data"></param>out socket provider data
        /// <returns></returns>file status.
        private bool SetHeaderData(int index, int total, string fullFilePath,
            ISocketListener lisnter, out ProviderSocketData data)
        {
            // Returns false without any notification when the file does not exist. data is always
            // assigned because it is an out parameter, but a false return means the caller
            // discards it.
            FSLogger.Info("");
            data = new ProviderSocketData();
            FileInfo fileInfo = new FileInfo(fullFilePath);
            FSLogger.Info(string.Format("Exists {0}", fileInfo.Exists));
            FSLogger.Info(string.Format("IsReadOnly {0}", fileInfo.IsReadOnly));
            if (!fileInfo.Exists)
            {
                return false;
            }

            try
            {
                //File name setting
                string timeStamp = DateTimeOffset.Now.ToUnixTimeMilliseconds().ToString();
                global::System.Text.StringBuilder SN = new global::System.Text.StringBuilder();
                global::System.Text.StringBuilder deviceID = new global::System.Text.StringBuilder();
                // Fills both StringBuilders. Only deviceID is used in the name below.
                Network.Curl.CurlManager.GetDUIDValue(out SN, out deviceID);
                string restrictFileName = Path.GetFileNameWithoutExtension(fullFilePath);
                string fileExtension = Path.GetExtension(fullFilePath);
                // For example, "/media/photo.jpg" at index 2 becomes the millisecond timestamp,
                // the device ID, then "_photo_2.jpg", and FileType becomes "jpg". A file with no
                // extension makes Substring throw. The catch reports that error and the file is
                // skipped.
                string fileName = timeStamp + deviceID + "_" + restrictFileName + "_" + index + fileExtension;
                string fileType = fileExtension.Substring(1, fileExtension.Length - 1);
                string fileId = "";
                // FileId is taken from the list that parallels fileList by index. If that list is
                // null or too short, it stays empty.
                if (socketItem.fileIdList != null &&
                    socketItem.fileIdList.Count > 0 &&
                    socketItem.fileIdList.Count > index)
                {
                    fileId = socketItem.fileIdList[index];
                }

                //ProviderSocket Data
                data.ConnectionID = socketItem.connectionID;
                data.FileName = fileName;
                data.FileID = fileId;
                data.Version = "0.0.1";
                // Every header carries the key received in ConnectData.
                data.SecKey = socketItem.key;
                data.Num = index.ToString();
                data.Total = total.ToString();
                data.FileType = fileType;
                data.FileLength = fileInfo.Length.ToString();

                FSLogger.Info("=====SEND FILE INFO=====");
                FSLogger.Info("connection_id: " + data.ConnectionID);
                FSLogger.Info("version: " + data.Version);
                FSLogger.Info("fileID: " + data.FileID);
                FSLogger.Info("fileName: " + data.FileName);
                FSLogger.Info("fileType: " + data.FileType);
                FSLogger.Info("num/total: " + data.Num + "/" + data.Total);
                FSLogger.Info("fileLength: " + data.FileLength);
                FSLogger.Info("========================");

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                SendError(e, lisnter);
            }
            return false;
        }

        /// <summary>
        /// Sned result
        /// </summary>
        /// <param name="result"></param>
        private void SendResult(bool result)
        {
            // This summary has no SubRequestID. ContentInfoList is the accumulated dictionary of
            // fully sent files. Nothing is reported when cb is null.
            FSLogger.Info(string.Format("result:{0}", result));
            Resolver.RequestDoneEventArgs eventArgs = new Resolver.RequestDoneEventArgs()
            {
                Result = result,
                RequestID = socketItem.requestID,
                EventType = RequestType.SEND,
                ContentInfoKeyList = socketItem.fileList,
                ContentInfoList = sendCompleteItemList,
            };

            socketItem.cb?.OnRequestDone(
                eventArgs,
                socketItem.userData);
        }

        /// <summary>
        /// String transfer to byte[]
        /// </summary>
        /// <param name="str"></param>String
        /// <returns></returns>byte[]
        private byte[] StringToByte(string str)
        {
            // UTF-8 is used, so the length prefix counts encoded bytes.
            byte[] strByte = global::System.Text.Encoding.UTF8.GetBytes(str);
            return strByte;
        }

        /// <summary>
        /// Sned data of completed file path and result to listener.
        /// </summary>
        /// <param name="index"></param>subrequest index
        /// <param name="total"></param>subrequest total
        /// <param name="result"></param>subrequest result
        private void SendCompletedItems(int index, int total, bool result)
        {
            // The same one-element list goes into both the per-file dictionary under "CID" and the
            // cumulative dictionary under the index. Despite the key name, it holds the file path
            // from fileList. Each index is added once, so the cumulative Add cannot meet a
            // duplicate key.
            FSLogger.Info(string.Format("index:{0}, total:{1}, result:{2}", index, total, result));

            global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>
                              ContentInfoList = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.List<string>>();
            global::System.Collections.Generic.List<string> value = new global::System.Collections.Generic.List<string>();
            value.Add(socketItem.fileList[index]);
            ContentInfoList.Add("CID", value);
            sendCompleteItemList.Add(index.ToString(), value);

            Resolver.RequestDoneEventArgs eventArgs = new Resolver.RequestDoneEventArgs()
            {
                SubRequestID = index,
                TotalSubRequests = total,
                Result = result,
                RequestID = socketItem.requestID,
                EventType = RequestType.SEND,
                ContentInfoKeyList = socketItem.fileList,
                ContentInfoList = ContentInfoList
            };

            socketItem.cb?.OnRequestDone(
                eventArgs,
                socketItem.userData);
        }

        /// <summary>
        /// Sned data of failed file path and result to listener.
        /// </summary>
        /// <param name="index"></param>subrequest index
        /// <param name="total"></param>subrequest total
        /// <param name="result"></param>subrequest result
        /// <param name="e"></param>Exception
        private void SendFailItems(int index, int total, bool result, Exception e)
        {
            // The failure event carries only the exception text in ResponseInfo, with no content
            // lists. Exceptions from cb are logged so the catch in SendData can continue to
            // SendError and SendResult.
            FSLogger.Info(string.Format("index:{0}, total:{1}, result:{2}", index, total, result));

            try
            {
                Resolver.RequestDoneEventArgs eventArgs = new Resolver.RequestDoneEventArgs()
                {
                    SubRequestID = index,
                    TotalSubRequests = total,
                    Result = result,
                    RequestID = socketItem.requestID,
                    EventType = RequestType.SEND,
                    ResponseInfo = new ResponseInfo()
                    {
                        RequestID = socketItem.requestID,
                        ErrorType = ErrorType.EXCEPTION_OCCURED,
                        ErrorMessage = e.ToString(),
                    }
                };

                socketItem.cb?.OnRequestDone(
                    eventArgs,
                    socketItem.userData);
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.Message);
            }
        }

    }
}
