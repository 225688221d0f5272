/*
 * Defines the FTP content provider's public face: its fixed descriptor, construction,
 * configuration and request entry points. Only Query and Refresh do work; the other operations
 * throw NotImplementedException. Query waits for the connection, then either lists a remote folder
 * asynchronously or downloads content by ID, depending on whether LocalFullPath is requested.
 * Disposal disconnects and destroys the FTP client once, whether called directly or from the
 * finalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public sealed partial class ContentProviderFtp : IContentProvider, IDisposable
    {
        public static readonly string CACHE_FOLDER_PREFIX = "ftp";
        public static readonly string CONTENT_PROVIDER_ID = "ftp-provider";
        public static readonly string CONTENT_PROVIDER_NAME = "FTP Content Provider";
        public static readonly string CONTENT_PROVIDER_DESCRIPTION =
            $"{CONTENT_PROVIDER_NAME} Doxygen\n" +
            $"This is to provider and share contents which are stored in a remote filesystem via FTP.\n" +
            $"  Keys for HostInfo - host, port\n" +
            $"  Keys for UserCredentials - username, password\n" +
            $"[Supported Features]\n" +
            $"Query:\n" +
            $"  Retrieve Directories & Files\n" +
            $"  Download specific files to local (in this case, Columns = \"LocalFullPath\"\n" +
            $"  N/A ---- range\n" +
            $"Rules:\n" +
            $"  All keys for HostInfo and UserCredentials should be set!\n";
        public static readonly List<string> CONTENT_PROVIDER_BASEPATH = new List<string>() { "" };
        /// <summary>
        /// Sequential is true and Shareable false. ContentInfoKeyList joins the four listing
        /// columns with LocalFullPath, the column that switches Query into download mode.
        /// </summary>
        public static readonly ContentProviderInfo CONTENT_PROVIDER_INFO = new ContentProviderInfo
        {
            ID = CONTENT_PROVIDER_ID,
            Name = CONTENT_PROVIDER_NAME,
            Description = CONTENT_PROVIDER_DESCRIPTION,
            BasePath = CONTENT_PROVIDER_BASEPATH,

            Sequential = true,
            Shareable = false,

            Cache = true,

            InputFieldList = new List<string>() { "host", "port", "username", "password" },
            ContentInfoKeyList = new List<string> { "FileType", "Length", "Filename", "FullPath", "LocalFullPath" },

        };

        private static readonly string FTP_CONTENT_ID_PREFIX = "FTP-CID";
        /// <summary>
        /// Milliseconds that WaitForConnectionComplete keeps polling before it gives up.
        /// </summary>
        private static readonly long MAX_TIMEOUT = 10000;

        /// <summary>
        /// If the helper has no data path for this provider, DataPath stays null and the FTP client
        /// is still created with it. FtpContents starts empty, so content IDs are valid only after
        /// a listing or download by this instance.
        /// </summary>
        public ContentProviderFtp(ProviderHelper helper)
        {
            FSLogger.Info($"CreateTime: [{createTime}]");
            Helper = helper;

            if (Helper.Basic.GetDataPath(CONTENT_PROVIDER_ID, out string data))
            {
                this.DataPath = data;
            }

            ftp = new FTP.Ftp(DataPath);
            ftp.Create();

            FtpContents = new Dictionary<string, string>();
        }

        /// <summary>
        /// Runs the same FTP disconnect and destroy as Dispose when the object was never disposed.
        /// After Dispose, SuppressFinalize keeps this from running.
        /// </summary>
        ~ContentProviderFtp()
        {
            FSLogger.Info($"CreateTime: [{createTime}]");
            Dispose(false);
        }

        public static IContentProvider Alloc(ProviderHelper helper)
        {
            FSLogger.Info();
            return new ContentProviderFtp(helper);
        }

        public void SetListener(IContentProviderListener listener)
        {
            FSLogger.Info();
            if (listener == null)
            {
                throw new ArgumentNullException("listener is null");
            }

            // Stored as a weak reference so that registering does not keep the listener alive;
            // collected listeners are skipped when events are raised.
            listeners.Add(new global::System.WeakReference<IContentProviderListener>(listener));
        }

        public void SetUserConfigurationInfo(UserConfigurationInfo configurationInfo)
        {
            FSLogger.Info();
            UserConfigurationInfo = configurationInfo ?? throw new ArgumentNullException("UserConfigurationInfo is null");

            // A configuration missing any of the four fields is stored but never connected here.
            // The connect result is ignored because WaitForConnectionComplete starts a new attempt
            // when a later call finds no connection.
            if (ParseConnectionInfo(UserConfigurationInfo))
            {
                TryToConnect();
            }
        }

        public void Insert(SqlInsert sql, IRequestCallback cb, object userData)
        {
            throw new NotImplementedException("Currently, Insert is not supported for FTP!");
        }

        public void Query(SqlQuery sql, IRequestCallback cb, object userData)
        {
            if (userData is Request)
            {
                FSLogger.Info("RequestID: " + (userData as Request).ID);
            }
            else
            {
                FSLogger.Info();
            }

            if (cb == null)
            {
                throw new ArgumentNullException("IRequestCallback is null");
            }

            if (!ValidateUri(sql.Uri))
            {
                throw new ArgumentException("Invalid Uri");
            }

            // Blocks until connected and logged in, or throws InvalidOperationException or
            // TimeoutException; in that case nothing is sent to the callback.
            WaitForConnectionComplete();

            FSLogger.Info($"SQL URI : [{sql.Uri}][{sql.Uri.Query}]");

            // Requesting the LocalFullPath column selects download mode, where the URI query holds
            // content IDs; otherwise the URI path is listed.
            bool query_download = sql.ContentInfoKeyList != null && sql.ContentInfoKeyList.Any(key => key == "LocalFullPath");

            if (!query_download)
            {
                string requestPath = sql.Uri.Path;
                FSLogger.Info($"request retrieve : [{requestPath}]");
                // Returns at once; OnFileList later delivers the result through the callback
                // carried in ClientData.
                ftp.RequestFolderList(requestPath, OnFileList,
                        new FTP.ClientData()
                        {
                            Callback = cb,
                            UserData = userData,
                            Sql = sql,
                        }
                    );
            }
            else
            {
                QueryForDownload(sql, cb, userData);
            }
        }

        public void Update(SqlUpdate sql, IRequestCallback cb, object userData)
        {
            throw new NotImplementedException("Currently, Update is not supported for FTP!");
        }


        public void Delete(SqlDelete sql, IRequestCallback cb, object userData)
        {
            throw new NotImplementedException("Currently, Delete is not supported for FTP!");
        }

        public void Refresh(SqlRefresh sql, IRequestCallback cb, object userData)
        {
            var cbData = new { cb, userData };

            // A null statement means wait for the connection, which can throw before any callback
            // is sent. In every other case the callback reports success without touching the FTP
            // client.
            if (sql == null)
            {
                FSLogger.Info($"Connected:[{connected}] LogIn:[{loggedIn}]");
                WaitForConnectionComplete();
            }

            global::System.Threading.Tasks.Task.Run(() =>
            {
                return cbData.cb.OnRequestDone(new Resolver.RequestDoneEventArgs
                {
                    Result = true,
                    EventType = RequestType.Refresh,
                    RequestID = (cbData.userData as Request)?.ID,
                },
                cbData.userData);
            });
        }

        public void CopyTo(SqlCopyTo sql, IRequestCallback cb, object userData)
        {
            throw new NotImplementedException("Currently, CopyTo is not supported for FTP!");
        }

        public void NotifyEvent(string eventType, params object[] param)
        {
            throw new NotImplementedException("Never register any event!");
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// disposedValue makes repeat calls do nothing. The FTP client is disconnected, destroyed
        /// and cleared on the first call, whatever disposing says.
        /// </summary>
        private void Dispose(bool disposing)
        {
            FSLogger.Info($"CreateTime: [{createTime}|{disposing}]");
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                if(ftp != null)
                {
                    ftp.Disconnect();
                    ftp.Destroy();
                    ftp = null;
                }


                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
