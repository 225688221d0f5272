/*
 * Lists one remote folder. After the CWD sent by Ftp.RequestFolderList, a 250 reply leads to PASV.
 * The 227 reply gives the data port; RecvMsg starts a thread that connects to it, and "LIST -I"
 * goes out on the control connection. The thread collects the listing until the server closes the
 * data connection, FileList turns each line into a FileItem in list, and the thread then calls
 * data.handler.FileList with the result. A 501 reply reports failure from the reply thread
 * instead, and completion replies on the control connection are only logged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.FTP
{
    public class FtpSMGetFolderList : FtpStateMachine
    {
        /// <summary>
        /// Replaced with a new list by each RecvMsg call and filled by FileList on the data thread.
        /// </summary>
        List<FileItem> list = null;
        public FtpSMGetFolderList(Data data) : base(data)
        {
        }

        ~FtpSMGetFolderList()
        {
            FSLogger.Info("");
        }

        public override void OnReceive(string message)
        {
            if (GetBuffer(message, out string[] words))
            {
                switch (words[0])
                {
                    case "250":
                        Send("PASV");
                        break;
                    case "227":
                        {
                            int port = GetDataport(message);
                            // Started before the command is sent, so the thread connects to the
                            // passive port while the server handles LIST.
                            RecvMsg(port);
                            Send("LIST -I");
                        }
                        break;
                    // A 451 reply produces no callback here.
                    case "451":
                        break;
                    case "150":
                        FSLogger.Info("File status okay; about to open data connection.");
                        break;
                    case "501":
                        // [501] No such file or directory as '/no/such/file'
                        data.handler.FileList.Invoke(false, null, data.client);
                        break;
                    default:
                        FSLogger.Info("Unknown Code: [" + words[0] + "]");
                        break;
                }
            }
        }
        /// <summary>
        /// The callback gets true and the list only when the connect and every read succeed. On any
        /// exception it gets false and null, even if some lines were already parsed. Since list is
        /// a field, a later RecvMsg replaces it.
        /// </summary>
        void RecvMsg(int port)
        {
            list = new List<FileItem>();

            Thread th = new Thread(() =>
            {
                NetworkStream stream = null;
                TcpClient socket = new TcpClient();
                string pending = "";
                bool received = true;
                try
                {
                    socket.Connect(data.info.ip, port);
                    stream = socket.GetStream();

                    // Receive bytes
                    while (true)
                    {
                        Int32 bytes = socket.ReceiveBufferSize;
                        // Buffer to store the response bytes.
                        Byte[] bytesData = new Byte[bytes];

                        // Read the first batch of the TcpServer response bytes.
                        Int32 bytesReceived = stream.Read(bytesData, 0, bytesData.Length);
                        if (bytesReceived == 0)
                        {
                            break;
                        }
                        // Convert byte array to string message.
                        string responseMessage = Encoding.ASCII.GetString(bytesData, 0, bytesReceived);
                        // Only complete lines are parsed; a line split across two reads is kept
                        // until the rest arrives.
                        pending += responseMessage;
                        // Example: reads "a\nb" then "c\n" give FileList("a\n") with pending "b",
                        // then FileList("bc\n") with pending empty.
                        int last = pending.LastIndexOf('\n');
                        if (last >= 0)
                        {
                            FileList(pending.Substring(0, last + 1));
                            pending = pending.Substring(last + 1);
                        }
                    }
                    // Text the server left without a final newline is parsed as one last line.
                    if (pending.Length > 0)
                    {
                        FileList(pending);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(String.Format("Exception: {0}", e));
                    received = false;
                }
                finally
                {
                    stream?.Close();
                    socket?.Close();
                }
                // Runs after finally; a connect or read error reports failure.
                FSLogger.Info(string.Format("Count:[{0}]", list.Count));

                data.handler.FileList.Invoke(received, received ? list : null, data.client);
            });
            th.Start();
        }

        /// <summary>
        /// Parses Unix-style "ls -l" lines. Tokens are split on single spaces, so runs of spaces
        /// give empty tokens; these are skipped for field numbering but still counted in pos. The
        /// first five nonblank tokens give the permission (a leading 'd' means Directory), a
        /// skipped count, group, user and size. The date is the 12 characters after the size, and
        /// the filename is everything after one more character. Lines that throw while parsing are
        /// logged and dropped. Lines with fewer than five fields are also dropped, because they
        /// leave filename empty.
        /// </summary>
        protected void FileList(string message)
        {

            FSLogger.Info(" RMFP: " + message);

            string[] lines = message.Split('\n');
            foreach (string line in lines)
            {
                // A line shorter than 10 characters is skipped, including the empty tail after the
                // final newline.
                if (line.Length < 10)
                {
                    continue;
                }
                FileItem item = new FileItem();
                item.path = data.info.path;
                string[] words = line.Split(' ');
                int no = 0;
                int pos = 0;
                bool success = true;
                foreach (string s in words)
                {
                    // pos is the offset just past this token and the space after it. Example: in
                    // "-rw-r--r-- 1 a b 10 ", pos reaches 20 after "10", the start of the
                    // 12-character date, so the name starts at 33.
                    pos += s.Length + 1;
                    if (string.IsNullOrEmpty(s))
                    {
                        continue;
                    }
                    switch (no)
                    {
                        // drwxr-xr-x
                        case 0:
                            item.permission = s;
                            if (item.permission.Substring(0, 1) == "d")
                            {
                                item.type = FileItem.Type.Directory;
                            }
                            else
                            {
                                item.type = FileItem.Type.File;
                            }
                            break;
                        case 1:
                            // number
                            break;
                        case 2:
                            item.group = s;
                            break;
                        case 3:
                            item.user = s;
                            break;
                        case 4:
                            try
                            {
                                // A non-numeric size, or a line too short for the date and name
                                // substrings, throws into the catch below, which marks the whole
                                // line as unparsed.
                                item.size = ulong.Parse(s, CultureInfo.InvariantCulture);
                                item.date = line.Substring(pos, 12);
                                item.filename = line.Substring(pos + 13, line.Length - pos - 13);
                                item.filename = item.filename.Replace("\n", "");
                                // Removes the carriage return that CRLF listings leave at the end
                                // of each line.
                                item.filename = item.filename.Replace("\r", "");
                            }
                            catch (Exception e)
                            {
                                FSLogger.Error(String.Format("Exception: {0}", e));
                                success = false;
                            }
                            break;
                    }
                    no++;
                }
                if (!success)
                {
                    FSLogger.Error("Cannot Parse! [" + line + "]");
                    continue;
                }
                if (!string.IsNullOrEmpty(item?.filename))
                {
                    list.Add(item);
                }
            }
        }
    }
}
