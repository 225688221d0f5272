/*
 * Holds the types shared across the FTP code: FileItem, one parsed listing entry, and the
 * delegates the state machines call to report login, connection, listing and download results.
 * Other FTP classes derive from it so they can use these nested names unqualified.
 */
using System.Collections.Generic;
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider.FTP
{
    public class FtpBase
    {
        public class FileItem
        {
            public enum Type
            {
                Directory,
                File
            }
            public Type type;
            public string filename;
            public string path;
            public ulong size;
            public string date;
            public string permission;
            public string group;
            public string user;

            /// <summary>
            /// For example, permission "-rw-r--r--", type File, size 10, path "/m" and filename
            /// "a.txt" give "[-rw-r--r--][File] [10] [/m/a.txt]".
            /// </summary>
            public override string ToString()
            {
                return string.Format("[{0}][{1}] [{2}] [{3}/{4}]", permission, type.ToString(), size, path, filename);
            }
        }
        public delegate void OnLogin(bool success);
        public delegate void OnConnected(bool success);
        public delegate void OnFileList(bool success, List<FileItem> list, ClientData clientData);
        public delegate void OnDownloaded(bool success, string sourcePath, string localFile, ClientData clientData);
    }
}
