/*
 * Per-connection state passed between Ftp and its state machines. Information keeps the server
 * address, the credentials, and the remote and local paths of the current request; Data bundles it
 * with the control socket and stream, the caller's ClientData and the result callbacks.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.FTP
{
    public class Information : FtpBase
    {
        public string ip;
        public int port;
        public string user;
        public string passwd;
        /// <summary>
        /// Remote path of the current request; set by each request method in Ftp and read by the
        /// state machines.
        /// </summary>
        public string path;
        public string localpath;

        public Information(string ip, int port, string user, string passwd)
        {
            this.ip = ip;
            this.port = port;
            this.user = user;
            this.passwd = passwd;
        }
    }
    public class Data
    {
        public Semaphore sem = new Semaphore(0, 10);
        public NetworkStream stream = null;
        public TcpClient socket = null;
        public Information info = null;
        public ClientData client = null;

        public class Delegate
        {
            public FtpBase.OnLogin LogIn = null;
            public FtpBase.OnConnected Connected = null;
            public FtpBase.OnFileList FileList = null;
            public FtpBase.OnDownloaded Downloaded = null;
        }
        /// <summary>
        /// Filled by Ftp.Connect and the request methods; the state machines invoke these callbacks
        /// on completion.
        /// </summary>
        public Delegate handler = new Delegate();
    }
}
