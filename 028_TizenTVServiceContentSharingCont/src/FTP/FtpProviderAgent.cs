/*
 * Plain holders for request context. ClientData is passed into each FTP request and returned
 * unchanged in that request's callback, and DownloadInfo carries a total, a current count and a
 * list of download entries.
 */
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.FTP
{
    public class DownloadInfo
    {
        public int Total { get; set; } = 0;
        public int Current { get; set; } = 0;
        public Dictionary<string, string> DownloadList { get; set; } = null;
    }
    public class ClientData
    {
        public Provider.IRequestCallback Callback { get; set; } = null;
        public object UserData { get; set; } = null;
        public SqlBase Sql { get; set; } = null;
        public DownloadInfo DownloadInfo { get; set; } = null;
        public Semaphore Sync { get; set; } = null;
    }
}
