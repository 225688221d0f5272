/*
 * Drives an FTP client session over one control connection, with one state machine per operation.
 * Connect opens the TCP socket and starts GetMessage on its own thread. Each reply read there
 * passes through OnReceive to whichever FtpStateMachine is current, and that machine answers by
 * sending further commands. Connect, RequestFolderList and RequestDownload each exit the previous
 * machine and store their inputs and callbacks in the shared Data object; the two request methods
 * also send the first command themselves. Disconnect stops the reader, sends QUIT and reports
 * false to both connection callbacks.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.FTP
{
    internal class Ftp : FtpBase
    {
        /// <summary>
        /// Number of empty reads tolerated; the sixth empty read since Connect triggers Disconnect.
        /// </summary>
        private readonly static int MAX_WRONG_MSG_COUNT = 5;
        /// <summary>
        /// Connection context shared with every state machine created here; replies, paths and
        /// callbacks reach the machines through it.
        /// </summary>
        Data data = new Data();

        /// <summary>
        /// Only one machine handles replies at a time, and each public request method replaces it.
        /// </summary>
        FtpStateMachine statemachine = null;
        private string DataPath { get; set; } = null;
        private string ShareDataPath { get; set; } = null;
        Thread th = null;
        int wrongMessageCount = 0;
        /// <summary>
        /// Cleared by Disconnect to end the GetMessage loop.
        /// </summary>
        bool working = false;

        public Ftp(string dataPath)
        {
            DataPath = dataPath;
        }
        public Ftp(string dataPath, string shareDataPath)
        {
            DataPath = dataPath;
            ShareDataPath = shareDataPath;
        }
        public void Create()
        {
        }

        public void Destroy()
        {
            data = null;
        }

        /// <summary>
        /// Returns false and calls hConnected(false) only when the TCP connect fails. The login is
        /// not done here: FtpSMLogin answers the server greeting on the reader thread and later
        /// reports through hLogIn.
        /// </summary>
        public bool Connect(string ip, int port, string user, string passwd, OnConnected hConnected, OnLogin hLogIn)
        {
            if (null != statemachine)
            {
                statemachine.Exit();
            }
            statemachine = new FtpSMLogin(data);
            data.info = new Information(ip, port, user, passwd);
            data.socket?.Close();
            // Nulling the stream also ends any earlier reader thread, whose loop exits once
            // data.stream no longer matches the stream it captured.
            data.stream = null;
            data.socket = new TcpClient();
            data.handler.LogIn = hLogIn;
            data.handler.Connected = hConnected;
            try
            {
                data.socket.Connect(ip, port);
                data.stream = data.socket.GetStream();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                hConnected?.Invoke(false);
                return false;
            }
            // The reader must be running before replies arrive, because the login machine sends
            // USER only when it receives the 220 greeting.
            th = new Thread(GetMessage);
            working = true;
            th.Start();
            hConnected?.Invoke(true);
            wrongMessageCount = 0;
            return true;
        }

        /// <summary>
        /// Needs a completed Connect, because the machine's Send writes to data.stream. The 250
        /// reply to CWD makes FtpSMGetFolderList request PASV and then the listing, and the result
        /// comes back through handler together with clientData.
        /// </summary>
        public void RequestFolderList(string path, OnFileList handler, ClientData clientData)
        {
            if (null != statemachine)
            {
                statemachine.Exit();
            }

            statemachine = new FtpSMGetFolderList(data);
            data.client = clientData;
            data.info.path = path;
            data.handler.FileList = handler;
            statemachine.Send("CWD " + path);
        }

        /// <summary>
        /// Changes to the file's parent folder first; for example, path "/m/a.mp4" sends "CWD /m".
        /// The 250 reply then leads to PASV and RETR of the full path, and the file is written to
        /// localpath.
        /// </summary>
        public void RequestDownload(string path, string localpath, OnDownloaded handler, ClientData clientData)
        {
            if (null != statemachine)
            {
                statemachine.Exit();
            }

            statemachine = new FtpSMDownload(data);

            FSLogger.Info("RequestDownload --------------------------");

            data.client = clientData;
            data.info.path = path;
            data.info.localpath = localpath;
            data.handler.Downloaded = handler;
            statemachine.Send("CWD " + global::System.IO.Path.GetDirectoryName(path));
        }

        /// <summary>
        /// Runs on the reader thread. Empty text, which a closed connection yields on every read,
        /// is counted instead of dispatched. The count is reset only by Connect, so empty reads add
        /// up across the whole session.
        /// </summary>
        void OnReceive(string message)
        {
            FSLogger.Info("RAW Message: [" + message + "]");
            if (string.IsNullOrEmpty(message))
            {
                if (++wrongMessageCount > MAX_WRONG_MSG_COUNT)
                {
                    FSLogger.Error(String.Format("Empty Message Count: {0}/{1} ==> Force to Disconnect!", wrongMessageCount, MAX_WRONG_MSG_COUNT));
                    Disconnect();
                }
            }
            else
            {
                statemachine.OnReceive(message);
            }
        }
        /// <summary>
        /// Captures the socket and stream at start, so a later Connect that replaces data.stream
        /// makes this loop stop. Each Read is decoded as ASCII and handed to OnReceive as one
        /// message, so a reply split across reads, or several replies in one read, reach the state
        /// machine exactly as read. An exception, such as the one raised when Disconnect closes the
        /// stream, ends the thread.
        /// </summary>
        void GetMessage()
        {
            TcpClient socket = data.socket;
            NetworkStream stream = data.stream;
            try
            {
                while (working && stream == data.stream)
                {
                    Int32 bytes = socket.ReceiveBufferSize;
                    // Buffer to store the response bytes.
                    Byte[] bytesData = new Byte[bytes];

                    // Read the first batch of the TcpServer response bytes.
                    Int32 bytesReceived = stream.Read(bytesData, 0, bytesData.Length);
                    // Re-checked after the blocking Read so that bytes from a replaced connection
                    // are not passed to the new state machine.
                    if (stream != data.stream)
                    {
                        break;
                    }
                    // Convert byte array to string message.
                    string responseMessage = Encoding.ASCII.GetString(bytesData, 0, bytesReceived);
                    FSLogger.Info("" + responseMessage);
                    OnReceive(responseMessage);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("Exception: {0}", e));
            }
        }
        /// <summary>
        /// QUIT is sent while the stream is still open, before the stream and socket are closed.
        /// Both callbacks are then called with false, and errors from either step are only logged.
        /// </summary>
        public void Disconnect()
        {
            working = false;
            statemachine?.Send("QUIT");
            try
            {
                data.stream?.Close();
                data.socket?.Close();
                th.Interrupt();
                th = null;
            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("Exception: {0}", e));
            }
            try
            {
                data.handler.LogIn?.Invoke(false);
                data.handler.Connected?.Invoke(false);
            }
            catch (Exception e)
            {
                FSLogger.Error(String.Format("Exception: {0}", e));
            }
        }

        public bool PutFile(object userdata, string localpath, string path)
        {
            return false;
        }
    }
}
