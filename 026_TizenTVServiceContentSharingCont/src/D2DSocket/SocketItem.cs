/*
 * Shared mutable state passed by reference from SocketClient to SocketSender: the endpoint and key
 * strings, the sockets, and the current request's file lists, callback and user data. Fields are
 * public and unsynchronized, and type stays RECEIVE until a caller sets it.
 */
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;
using System.Net.Sockets;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.D2DSocket
{
    public class SocketItem
    {
        public Socket sListener = null;
        public Socket sClient = null;
        public string connectionID = "";
        public string contentInfo = "";
        public string ip = "";
        public string port = "";
        public string key = "";
        public List<string> fileIdList;
        public List<string> fileList;
        public Provider.IRequestCallback cb;
        public object userData;
        public string requestID;
        public SocketType type = SocketType.RECEIVE;
        public bool connected = false;
    }
}
