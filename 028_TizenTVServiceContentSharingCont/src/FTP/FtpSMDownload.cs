/*
 * Handles the control replies of a single-file download. After the CWD sent by
 * Ftp.RequestDownload, a 250 or 213 reply leads to PASV. The 227 reply gives the data port: a new
 * thread connects to it and saves the file to data.info.localpath, while RETR is sent on the
 * control connection. The result reaches data.handler.Downloaded from that thread, or from the
 * reply thread when the server answers 501.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.FTP
{
    public class FtpSMDownload : FtpStateMachine
    {
        public FtpSMDownload(Data data) : base(data)
        {
        }

        ~FtpSMDownload()
        {
            FSLogger.Info("");
        }

        /// <summary>
        /// Only the first token of the message decides the action; every other reply, including the
        /// 150 and 226 around a transfer, is just logged.
        /// </summary>
        public override void OnReceive(string message)
        {
            string[] words = message.Split(' ');
            if(words.Count() > 0)
            {
                FSLogger.Info("RECV >>> " + words[0]);
            }
            switch (words[0])
            {
                case "213":
                    Send("PASV");
                    break;
                case "250":
                    Send("PASV");
                    break;
                case "227":
                    {
                        int port = GetDataport(message);
                        // The data thread is started before RETR is sent, so the client connects
                        // to the passive port while the server receives the command.
                        RecvFile(port, data.info.localpath);
                        Send("RETR " + data.info.path);
                    }
                    break;
                case "501":
                    {
                        data.handler.Downloaded.Invoke(false, data.info.path, null, data.client);
                    }
                    break;
                default:
                    FSLogger.Info("Unknown Code: [" + words[0] + "]");
                    break;
            }
        }
        /// <summary>
        /// FileMode.Create creates or overwrites localpath. The loop ends when Read returns 0,
        /// which happens once the server closes the data connection after sending the file. An
        /// exception whose message contains "already exists" is reported as success with localpath,
        /// and any other exception as failure. Both sockets are closed in finally either way.
        /// </summary>
        void RecvFile(int port, string localpath)
        {
            Thread th = new Thread(() =>
            {
                NetworkStream stream = null;
                TcpClient socket = new TcpClient();
                try
                {
                    socket.Connect(data.info.ip, port);
                    stream = socket.GetStream();
                    int totalBytesReceived = 0;

                    using (FileStream writer = new FileStream(localpath, FileMode.Create, FileAccess.Write))
                    {
                        while (true)
                        {
                            Int32 bytes = socket.ReceiveBufferSize;
                            // Buffer to store the response bytes.
                            Byte[] bytesData = new Byte[bytes];

                            // Read the first batch of the TcpServer response bytes.
                            Int32 bytesReceived = stream.Read(bytesData, 0, bytesData.Length);
                            totalBytesReceived += bytesReceived;
                            if (bytesReceived == 0)
                            {
                                break;
                            }
                            writer.Write(bytesData, 0, bytesReceived);
                        }
                    }
                    FSLogger.Info(string.Format("ReceiveDownload Size : {0}", totalBytesReceived));
                    data.handler.Downloaded.Invoke(true, data.info.path, localpath, data.client);
                }
                catch (Exception e)
                {
                    FSLogger.Error(string.Format("Exception: {0}", e));
                    bool exist = e.Message.Contains("already exists");
                    data.handler.Downloaded.Invoke(exist, data.info.path, localpath, data.client);
                }
                finally
                {
                    stream?.Close();
                    socket?.Close();
                }
            });
            th.Start();
        }
    }
}
