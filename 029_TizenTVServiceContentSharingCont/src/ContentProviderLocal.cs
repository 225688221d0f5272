/*
 * Exposes files under a fixed set of local base directories to the content sharing service: it
 * answers path and CID queries, copies files into a target directory and deletes files. Each
 * operation checks paths with ValidatePath, builds rows through LocalContentInfo and keys each row
 * by a CID from GenerateCID. The result goes to the caller's callback on the thread pool, so
 * Query, Delete and CopyTo return without waiting for it. LocalContents maps every CID handed out
 * back to its path, which is how later CID queries and deletes find their files. USB mount changes
 * arrive through NotifyEvent, are diffed against the list seeded by SetUserConfigurationInfo, and
 * are reported to weakly held listeners.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime;
using System.Security.Cryptography;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Resolver;
using Tizen.TV.Service.ContentSharing.Provider;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public sealed partial class ContentProviderLocal : IContentProvider, IDisposable
    {
        public static readonly string CONTENT_PROVIDER_ID = "local-provider";
        public static readonly string CONTENT_PROVIDER_NAME = "Local Content Provider";
        public static readonly string CONTENT_PROVIDER_DESCRIPTION = $@"{CONTENT_PROVIDER_NAME} Doxygen
This is to provider and share contents which are stored in a local filesystem on TV.
[Supported Features]
Insert:
  Copy a source to a target (Target can be same source or another Content Provider)
Query:
  Retrieve Directories & Files
[N/A]
  HostInfo and UserCredendials
  Columns, Range
Allowed Directories:
  /run/user/5001
  /home/owner/apps_rw
  /home/owner/content
  /home/owner/data
  /home/owner/share
  /opt/usr/home/owner/apps_rw
  /opt/usr/home/owner/content
  /opt/usr/home/owner/data
  /opt/usr/home/owner/share
  /media
  /opt/media";
        /// <summary>
        /// Entries must stay absolute with no trailing separator, because IsWithinBasePath appends
        /// one itself before its prefix test.
        /// </summary>
        public static readonly List<string> CONTENT_PROVIDER_BASEPATH = new List<string>() { "/run/user/5001", "/home/owner/apps_rw", "/home/owner/content", "/home/owner/data", "/home/owner/share", "/opt/usr/home/owner/apps_rw", "/opt/usr/home/owner/content", "/opt/usr/home/owner/data", "/opt/usr/home/owner/share", "/media", "/opt/media" };
        public static readonly string EVENT_SOURCE_LIST_CHANGED = "source_list_changed";
        /// <summary>
        /// The advertised key list matches DefaultContentInfoKeyList, while a query that sends no
        /// keys gets only the first four keys from LocalContentInfoKeyList.
        /// </summary>
        public static readonly ContentProviderInfo CONTENT_PROVIDER_INFO = new ContentProviderInfo
        {
            ID = CONTENT_PROVIDER_ID,
            Name = CONTENT_PROVIDER_NAME,
            Description = CONTENT_PROVIDER_DESCRIPTION,
            BasePath = CONTENT_PROVIDER_BASEPATH,
            ContentInfoKeyList = new List<string>() {
                nameof(ContentInfoKey.FileType),
                nameof(ContentInfoKey.Length),
                nameof(ContentInfoKey.Filename),
                nameof(ContentInfoKey.FullPath),
                nameof(ContentInfoKey.LocalFullPath)
            },
        };
        public UserConfigurationInfo UserConfigurationInfo { get; private set; } = null;
        public string DataPath { get; private set; } = null;

        /// <summary>
        /// Weak references let a listener be collected without being removed from this list.
        /// </summary>
        private List<WeakReference<IContentProviderListener>> listeners = new List<WeakReference<IContentProviderListener>>();
        /// <summary>
        /// Mount paths from the last USB scan, guarded by autoLock. It starts empty, so a change
        /// event before SetUserConfigurationInfo reports every mounted USB as added.
        /// </summary>
        private List<string> previousUsbList = null;

        private ProviderHelper Helper { get; set; } = null;
        private object autoLock = new object();

        /// <summary>
        /// Maps each CID handed out by GenerateCID to the path it was built from; CID queries and
        /// deletes can only resolve CIDs found here.
        /// </summary>
        private Dictionary<string, string> LocalContents { get; set; } = null;

        public ContentProviderLocal(ProviderHelper helper)
        {
            FSLogger.Info();
            previousUsbList = new List<string>();
            Helper = helper;

            string dataPath;
            // DataPath stays null when the helper reports no data path.
            if (Helper.Basic.GetDataPath(CONTENT_PROVIDER_ID, out dataPath))
            { 
               DataPath = dataPath;
            }
           
            // Registration makes NotifyEvent receive source list changes; Dispose undoes it.
            Helper.Event.Register(EVENT_SOURCE_LIST_CHANGED, this);

            LocalContents = new Dictionary<string, string>();
        }

        ~ContentProviderLocal()
        {
            FSLogger.Info();
            // Dispose(false) still unregisters the event, because Dispose(bool) does not look at
            // its flag.
            Dispose(false);
        }

        public static IContentProvider Alloc(ProviderHelper helper)
        {
            FSLogger.Info();
            return new ContentProviderLocal(helper);
        }

        public void SetListener(IContentProviderListener listener)
        {
            FSLogger.Info();
            if (listener == null)
            {
                throw new ArgumentNullException("listener is null");
            }
            // Only a weak reference is kept, so the caller must hold the listener to keep
            // receiving events.
            this.listeners.Add(new WeakReference<IContentProviderListener>(listener));

            // Only the new listener gets this initial Changed event, and it runs on the thread
            // pool, so it may arrive after SetListener returns.
            Task.Run(() =>
            {
                ContentProviderEventArgs args = new ContentProviderEventArgs()
                {
                    ID = CONTENT_PROVIDER_ID,
                    EventType = ContentProviderEventType.Changed
                };
                listener.OnContentProviderChanged(args);
            });
        }

        public void SetUserConfigurationInfo(UserConfigurationInfo configurationInfo)
        {
            FSLogger.Info();
            this.UserConfigurationInfo = configurationInfo ?? throw new ArgumentNullException("UserConfigurationInfo is null");

            // Seeds previousUsbList so the first change event reports only USBs mounted since this
            // point; the list is appended to, not replaced.
            InitializeUsbList();
        }

        public void Insert(SqlInsert sql, IRequestCallback cb, Object userData)
        {
            FSLogger.Info();
            throw new NotImplementedException("Not Supported Feature - Insert");
        }

        public void Query(SqlQuery sql, IRequestCallback cb, Object userData)
        {
            // userData is logged here only when it is a Request; any other object is passed
            // through unchanged.
            var req = userData as Request;
            if(req != null)
            {
                FSLogger.Info("RequestID: " + req.ID);
            }
            else
            {
                FSLogger.Info();
            }

            // A URI without a query string names a path; otherwise the query is parsed into CIDs
            // from earlier results.
            if (String.IsNullOrEmpty(sql.Uri.Query))
            {
                QueryWithUriPath(sql, cb, userData);
            }
            else
            {
                QueryWithCIDList(sql, cb, userData);
            }
        }

        public void Update(SqlUpdate sql, IRequestCallback cb, object userData)
        {
            FSLogger.Info();
            throw new NotImplementedException("Not Supported Feater - Update");
        }

        public void Delete(SqlDelete sql, IRequestCallback cb, Object userData)
        {
            var req = userData as Request;
            if (req != null)
            {
                FSLogger.Info("RequestID: " + req.ID);
            }
            else
            {
                FSLogger.Info();
            }

            // Result and ResponseInfo are filled in by the delete helper before SendResult. For a
            // URI path, validation errors are thrown to this method's caller instead of reaching
            // the callback.
            var param = new ResultParam
            {
                RequestID = GetRequestID(userData),
                Result = false,
                ResponseInfo = null,
                Callback = cb,
                UserData = userData,
                KeyList = null,
                FileList = null
            };

            if (String.IsNullOrEmpty(sql.Uri.Query))
            {
                DeleteWithUriPath(sql, param);
            }
            else
            {
                DeleteWithCIDList(sql, param);
            }
        }

        public void Refresh(SqlRefresh sql, IRequestCallback cb, Object userData)
        {
            // Returns without calling cb, so a Refresh request gets no completion callback.
            FSLogger.Info("Not Supported Feature - Refresh");
        }

        public void CopyTo(SqlCopyTo sql, IRequestCallback cb, Object userData)
        {
            var req = userData as Request;
            if (req != null)
            {
                FSLogger.Info("RequestID: " + req.ID);
            }
            else
            {
                FSLogger.Info();
            }

            // Problems with the request as a whole are thrown synchronously; per-source failures
            // are reported through cb instead.
            if (sql.Sources == null || !(sql.Sources.Count > 0))
            {
                throw new ArgumentNullException("SqlCopyTo.Sources cannot be NULL!");
            }

            string targetPath = sql.TargetUri.Path;
            // The target must lie inside a base path; an ancestor such as /home/owner is rejected.
            if (ValidatePath(targetPath) != PathType.All)
            {
                throw new ArgumentException("Not supported Target path - [" + targetPath + "]");
            }

            // The target's parent is created if missing, and the target itself must then exist as
            // a directory or GetAttributes throws.
            CreateTargetPath(targetPath);

            var targetAttr = File.GetAttributes(targetPath);
            if (!targetAttr.HasFlag(FileAttributes.Directory))
            {
                throw new ArgumentException("TargetUri.Path should be a directory - [" + targetPath + "]");
            }

            // subRequestID numbers sources from 1. result, keyList and responseInfo are
            // overwritten in each iteration, so after the loop they describe only the last source.
            int totalCount = sql.Sources.Count;
            int subRequestID = 0;
            bool result = false;
            
            // Keys for a copied file. After a failure this is replaced by a LocalFullPath-only
            // list, which stays in effect until a later source succeeds.
            var keyList = new List<string>()
            {
                nameof(ContentInfoKey.FileType),
                nameof(ContentInfoKey.Length),
                nameof(ContentInfoKey.Filename),
                nameof(ContentInfoKey.FullPath),
            };

            // Collects every source's row under its own CID, whether the copy succeeded or failed.
            Dictionary<string, List<string>> fileList = new Dictionary<string, List<string>>();
            ResponseInfo responseInfo = null;
            string requestID = GetRequestID(userData);

            foreach (var source in sql.Sources)
            {
                subRequestID = subRequestID + 1;
                // Reset so that a success after a failure does not carry the earlier error into
                // its notifications.
                responseInfo = null;

                try
                {
                    /******************************
                     * SOURCE
                     *****************************/
                    if (ValidatePath(source) != PathType.All)
                    {
                        throw new ArgumentException("Not supported base path - [" + source + "]");
                    }

                    // Directory DOES NOT support [CopyTo]
                    // Sources should be a FILE
                    var attr = File.GetAttributes(source);
                    // A missing source makes GetAttributes throw, which is caught like any other
                    // per-source failure; a directory is rejected here.
                    if (attr.HasFlag(FileAttributes.Directory))
                    {
                        throw new ArgumentException("Source Uri.Path is not a file - [" + source + "]");
                    }

                    /******************************
                     * Destination
                     *****************************/
                    // TargetPath:[/home/owner/apps_rw/someone/file.name]
                    var target = targetPath + "/" + Path.GetFileName(source);

                    /******************************
                     * Process[Copy] : Source -> Destination
                     *****************************/
                    FSLogger.Info("CopyTo [" + source + "] ==> [" + target + "]");
                    // CopyFile does nothing when source and target resolve to the same path, so
                    // copying a file into its own directory succeeds without I/O.
                    CopyFile(source, target);

                    var fi = new FileInfo(target);
                    // A success row holds four values matching the four keys set below: type,
                    // length, name and target path, keyed by the copy's CID. Dictionary.Add throws
                    // if that CID is already present, for example when two sources share a file
                    // name, and that source then goes to the catch.
                    fileList.Add(GenerateCID(target), new List<string>()
                    {
                        "File",
                        fi.Length.ToString(),
                        fi.Name,
                        target
                    });

                    keyList = new List<string>()
                    {
                        nameof(ContentInfoKey.FileType),
                        nameof(ContentInfoKey.Length),
                        nameof(ContentInfoKey.Filename),
                        nameof(ContentInfoKey.FullPath),
                    };

                    result = true;
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e}");

                    // A failure is recorded rather than thrown, so later sources are still copied.
                    responseInfo = new ResponseInfo()
                    {
                        RequestID = requestID,
                        ErrorType = ErrorType.InternalError,
                        ErrorMessage = e.ToString()
                    };

                    keyList = new List<string>()
                    {
                        nameof(ContentInfoKey.LocalFullPath)
                    };

                    // A failed row is keyed by the source's CID and holds one value matching the
                    // LocalFullPath-only key list, so its shape differs from success rows in the
                    // same dictionary.
                    fileList.Add(GenerateCID(source), new List<string>()
                    {
                        source
                    });

                    result = false;
                }

                /*****************************
                 * MULTI ONLY
                 *  - NOTIFY PROGRESS
                 ****************************/
                if (totalCount > 1)
                {
                    // Copies are taken so each task sees this iteration's values, including a
                    // snapshot of fileList.
                    var currentSubRequestID = subRequestID;
                    var currentResult = result;
                    var currentKeyList = keyList;
                    var currentResponseInfo = responseInfo;
                    var currentFileList = new Dictionary<string, List<string>>(fileList);
                    // Example with three sources where the second fails: progress events carry
                    // SubRequestIDs 1, 2 and 3 of 3 with results true, false and true, and each
                    // event holds the rows collected so far.
                    Task.Run(() =>
                    {
                        var retArgs = new RequestDoneEventArgs()
                        {
                            SubRequestID = currentSubRequestID,
                            TotalSubRequests = totalCount,
                            Result = currentResult,
                            EventType = RequestType.CopyTo,
                            ContentInfoKeyList = currentKeyList,
                            ContentInfoList = currentFileList,
                            RequestID = requestID,
                            ResponseInfo = currentResponseInfo
                        };
                        // Each event is a separate thread-pool task, so nothing here orders these
                        // callbacks among themselves or against the final one.
                        cb.OnRequestDone(retArgs, userData);
                    });
                }
            } // End of Foreach

            /*****************************
             * NOTIFY FINAL
             ****************************/

            Task.Run(() =>
            {
                // SubRequestID is left unset here, and the event reports the last source's result,
                // keys and error alongside every row. In the three-source example it carries
                // Result true with no ResponseInfo, while ContentInfoList still holds the failed
                // second row.
                var retArgs = new RequestDoneEventArgs()
                {
                    
                    Result = result,
                    EventType = RequestType.CopyTo,
                    ContentInfoKeyList = keyList,
                    ContentInfoList = fileList,
                    RequestID = requestID,
                    ResponseInfo = responseInfo
                };
                cb.OnRequestDone(retArgs, userData);
            });
        }

        public void NotifyEvent(string eventType, params Object[] param)
        {
            // Only source list changes are handled. The USB scan runs outside the lock; only the
            // diff and the swap of the list happen under it.
            if (eventType == EVENT_SOURCE_LIST_CHANGED)
            {
                var latestUsbList = new List<string>();

                foreach (var item in USBInfo.GetUSBs())
                {
                    latestUsbList.Add(item.MountPath);
                    FSLogger.Info("USB MountPath : " + item.MountPath);
                }

                List<string> added = null;
                List<string> removed = null;

                lock (autoLock)
                {
                    // Example: previous {A, B} and latest {B, C} give removed A and added C;
                    // Except also drops duplicate mount paths.
                    removed = previousUsbList.Except(latestUsbList).ToList();
                    added = latestUsbList.Except(previousUsbList).ToList();

                    previousUsbList = latestUsbList;
                }

                // Removals are sent before additions, one event per mount path, each through Send
                // on its own thread-pool task.
                foreach (var item in removed)
                {
                    var retArgs = new ContentProviderEventArgs()
                    {
                        ID = CONTENT_PROVIDER_ID,
                        EventType = ContentProviderEventType.Removed,
                        Params = new Dictionary<string, string> { { nameof(ContentInfoKey.UsbMountPath), item } }
                    };
                    Send(retArgs);
                }

                foreach (var item in added)
                {
                    var retArgs = new ContentProviderEventArgs()
                    {
                        ID = CONTENT_PROVIDER_ID,
                        EventType = ContentProviderEventType.Added,
                        Params = new Dictionary<string, string> { { nameof(ContentInfoKey.UsbMountPath), item } }
                    };
                    Send(retArgs);
                }
            }
        }

        #region private & internal methods
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// The disposing flag is not consulted: Dispose and the finalizer both only unregister from
        /// the event helper, and only once.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                Helper.Event.Unregister(EVENT_SOURCE_LIST_CHANGED, this);

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private string SHA256Hash(string value)
        {
            using (SHA256 hash = SHA256.Create())
            {
                // Lowercase hex of the SHA-256 of the UTF-8 bytes, always 64 characters.
                return String.Concat(hash
                .ComputeHash(Encoding.UTF8.GetBytes(value))
                .Select(item => item.ToString("x2")));
            }
        }

        private string GenerateCID(string data)
        {
            // The CID is deterministic, so the same path always gives L-CID- plus the same 64 hex
            // digits. Rows for one file therefore share a CID across queries, and its mapping is
            // overwritten rather than duplicated.
            var hash = LOCAL_CONTENT_ID_PREFIX + "-" + SHA256Hash(data);
            LocalContents[hash] = data;
            return hash;
        }

        /// <summary>
        /// Ranks how far ValidatePath lets a path be used. DirectoryOnly is an ancestor of a base
        /// path, where only the directories leading toward base paths are listed. All is a base
        /// path or anything under it.
        /// </summary>
        private enum PathType
        {
            NotSupported = 0,
            DirectoryOnly = 1,
            All = 2
        }

        private void Send(ContentProviderEventArgs args)
        {
            Task.Run(() =>
            {
                foreach (var listenerWeakRef in listeners)
                {
                    IContentProviderListener contentProviderListener;
                    listenerWeakRef.TryGetTarget(out contentProviderListener);

                    // A collected listener is skipped, but its entry stays in the list.
                    if (contentProviderListener == null)
                    {
                        continue;
                    }
                    contentProviderListener.OnContentProviderChanged(args);
                }
            });
        }

        private void InitializeUsbList()
        {
            FSLogger.Info();
            // Appends without clearing, under the same lock that NotifyEvent uses for its diff.
            lock (autoLock)
            {
                foreach (var item in USBInfo.GetUSBs())
                {
                    previousUsbList.Add(item.MountPath);
                    FSLogger.Info("USB MountPath : " + item.MountPath);
                }
            }
        }

        private void QueryWithUriPath(SqlQuery sql, IRequestCallback cb, Object userData)
        {
            bool result = false;
            // An empty path is treated as the root, which ValidatePath classes as DirectoryOnly
            // because every base path starts with it.
            string path = String.IsNullOrEmpty(sql.Uri.Path) ? PATH_SEPARATOR.ToString() : sql.Uri.Path;
            ResponseInfo responseInfo = null;
            var keyList = LocalContentInfoKeyList(sql.ContentInfoKeyList);
            Dictionary<string, List<string>> fileList = new Dictionary<string, List<string>>();

            using (new CheckTime("Query - [" + path + "]"))
            {
                try
                {
                    // GetAttributes throws for a path that does not exist, and the catch turns
                    // that into an error response instead of a throw.
                    FileAttributes attr = File.GetAttributes(path);
                    if (attr.HasFlag(FileAttributes.Directory))
                    {
                        // NotSupported fails. DirectoryOnly lists only the next-level directories
                        // toward the base paths and no files. All lists real subdirectories and
                        // files.
                        PathType type = ValidatePath(path);
                        if (type == PathType.NotSupported)
                        {
                            throw new ArgumentException("Not supported base path - [" + path + "]");
                        }

                        DirectoryInfo currentDir = new DirectoryInfo(path);

                        if (type != PathType.NotSupported)
                        {
                            FSLogger.Info("Directories under [" + path + "]");
                            foreach (DirectoryInfo dir in GetDirectories(type, path))
                            {
                                FSLogger.Debug("  - DI:[" + dir.Name + "|" + dir.FullName + "]");
                                // Each row is keyed by the CID of its full path, which is also
                                // recorded in LocalContents for later CID requests.
                                fileList.Add(GenerateCID(dir.FullName), LocalContentInfo(FileType.Directory, keyList, dir));
                            }
                        }

                        if (type == PathType.All)
                        {
                            FSLogger.Info("Files under [" + path + "]");
                            foreach (FileInfo file in currentDir.GetFiles())
                            {
                                FSLogger.Debug($"  - FI:[{file.Name}|{file.Length}|{file.FullName}]");
                                fileList.Add(GenerateCID(file.FullName), LocalContentInfo(FileType.File, keyList, file));
                            }
                        }

                        result = true;
                    }
                    else
                    {
                        if (ValidatePath(path) != PathType.All)
                        {
                            throw new ArgumentException("Not supported base path - [" + path + "]");
                        }
                        FileInfo file = new FileInfo(path);
                        fileList.Add(GenerateCID(file.FullName), LocalContentInfo(FileType.File, keyList, file));
                        result = true;
                    }
                }
                catch (Exception e)
                {
                    // On failure result stays false, but rows added before the exception stay in
                    // fileList and are still sent.
                    responseInfo = BuildExceptionResponseInfo(GetRequestID(userData), e);
                }
            }

            var param = new ResultParam
            {
                RequestID = GetRequestID(userData),
                Result = result,
                KeyList = keyList,
                FileList = fileList,
                ResponseInfo = responseInfo,
                Callback = cb,
                UserData = userData
            };

            SendResult(param);
        }

        private void QueryWithCIDList(SqlQuery sql, IRequestCallback cb, Object userData)
        {
            bool result = false;
            ResponseInfo responseInfo = null;
            var keyList = LocalContentInfoKeyList(sql.ContentInfoKeyList);
            Dictionary<string, List<string>> files = new Dictionary<string, List<string>>();

            try
            {
                // CIDs missing from LocalContents are logged and skipped rather than failing the
                // request, so a query of only unknown CIDs succeeds with no rows.
                var list = GetListFromSql(sql).Where(item => ExistsContent(item));
                foreach (var cid in list)
                {
                    var path = LocalContents[cid];
                    using (new CheckTime("Query - [" + cid + "|" + path + "]"))
                    {
                        FileInfo file = new FileInfo(path);
                        // The row is re-keyed by the CID of the file's full path, which equals the
                        // requested CID when the stored path was already full.
                        files.Add(GenerateCID(file.FullName), LocalContentInfo(FileType.File, keyList, file));
                    }
                }
                result = true;
            }
            catch (Exception e)
            {
                responseInfo = BuildExceptionResponseInfo(GetRequestID(userData), e);
            }

            var param = new ResultParam
            {
                RequestID = GetRequestID(userData),
                Result = result,
                KeyList = keyList,
                FileList = files,
                ResponseInfo = responseInfo,
                Callback = cb,
                UserData = userData
            };

            SendResult(param);
        }

        private List<string> LocalContentInfoKeyList(List<string> contentInfoKeyList)
        {
            List<string> ret = null;
            // With no requested keys the default is the first four keys, which leaves out
            // LocalFullPath; a given list is copied into a new one.
            if (contentInfoKeyList == null)
            {
                ret = new List<string>()
                {
                    nameof(ContentInfoKey.FileType),
                    nameof(ContentInfoKey.Length),
                    nameof(ContentInfoKey.Filename),
                    nameof(ContentInfoKey.FullPath)
                };
            }
            else
            {
                ret = new List<string>();
                foreach (var value in contentInfoKeyList)
                {
                    ret.Add(value);
                }
            }
            return ret;
        }

        /// <summary>
        /// Builds a five-value row in DefaultContentInfoKeyList order, then projects it onto the
        /// requested keys. Example: keys Filename and Length for a 1024-byte a.mp4 give a.mp4 and
        /// 1024.
        /// </summary>
        private List<string> LocalContentInfo(FileType type, List<string> contentInfoKeyList, FileSystemInfo fsInfo)
        {
            List<string> ret = new List<string>();
            List<string> info = null;

            try
            {
                switch (type)
                {
                    case FileType.Directory:
                        DirectoryInfo di = fsInfo as DirectoryInfo;
                        if (di != null)
                        {
                            // Directories have an empty Length, and for both kinds FullPath and
                            // LocalFullPath hold the same value.
                            info = new List<string>()
                            {
                                "Directory",
                                "",
                                di.Name,
                                di.FullName,
                                di.FullName
                            };
                        }
                        break;
                    case FileType.File:
                        FileInfo fi = fsInfo as FileInfo;
                        if (fi != null)
                        {
                            info = new List<string>()
                                {
                                    "File",
                                    fi.Length.ToString(),
                                    fi.Name,
                                    fi.FullName,
                                    fi.FullName
                                };
                        }
                        break;
                }

                // info stays null when fsInfo is not the kind named by type, which gives an empty
                // row.
                if (info != null)
                {
                    foreach (var key in contentInfoKeyList)
                    {
                        // A key missing from DefaultContentInfoKeyList gives index -1, so the
                        // indexer throws and the catch returns an empty row rather than a partial
                        // one.
                        ret.Add(info[DefaultContentInfoKeyList.IndexOf(key)]);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
                ret.Clear();
            }

            return ret;
        }

        private void CopyFile(string source, string target)
        {
            using (new CheckTime($"CopyFile {source} to {target} Buffer:[{4096 / 1024}]KB"))
            {
                // Full paths are compared so that the method returns before opening either stream
                // when both names resolve to the same file.
                if (Path.GetFullPath(source) == Path.GetFullPath(target))
                {
                    return;
                }
                using (FileStream sourceStream = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (FileStream targetStream = new FileStream(target, FileMode.Create))
                    {
                        targetStream.SetLength(sourceStream.Length);
                        int length = -1;
                        byte[] buffer = new byte[4096];
                        // Read returns 0 at end of stream; each chunk of up to 4096 bytes is
                        // written using the count actually read.
                        while ((length = sourceStream.Read(buffer, 0, 4096)) > 0)
                        {
                            targetStream.Write(buffer, 0, length);
                        }
                    }
                }
            }
        }

        private void DeleteWithUriPath(SqlDelete sql, ResultParam param)
        {
            FSLogger.Info();

            string path = sql.Uri.Path;
            // These checks throw to Delete's caller before any callback; only a failure of
            // File.Delete itself is reported through the callback.
            if (ValidatePath(path) != PathType.All)
            {
                throw new ArgumentException("Not supported base path - [" + path + "]");
            }

            var attr = File.GetAttributes(path);
            // Directories are never deleted, only files inside a base path.
            if (attr.HasFlag(FileAttributes.Directory))
            {
                throw new ArgumentException("Uri.Path is not a file - [" + path + "]");
            }

            bool result = false;

            try
            {
                File.Delete(path);
                FSLogger.Info("deleted file - [" + path + "]");
                result = true;
            }
            catch (Exception e)
            {
                param.ResponseInfo = BuildExceptionResponseInfo(param.RequestID, e);
            }

            param.Result = result;

            SendResult(param);
        }

        private void DeleteWithCIDList(SqlDelete sql, ResultParam param)
        {
            FSLogger.Info();
            bool result = false;

            try
            {
                // Unknown CIDs are skipped. The first failing CID stops the loop, files already
                // deleted stay deleted, and the whole request reports false.
                var list = GetListFromSql(sql).Where(item => ExistsContent(item));
                foreach (var cid in list)
                {
                    var path = LocalContents[cid];

                    // The path behind a CID is checked the same way as a URI path before anything
                    // is deleted.
                    if (ValidatePath(path) != PathType.All)
                    {
                        throw new ArgumentException("Not supported base path - [" + path + "]");
                    }

                    var attr = File.GetAttributes(path);
                    if (attr.HasFlag(FileAttributes.Directory))
                    {
                        throw new ArgumentException("Uri.Path is not a file - [" + path + "]");
                    }
                    File.Delete(path);
                    FSLogger.Info("deleted file - [" + path + "]");
                }
                result = true;
            }
            catch (Exception e)
            {
                param.ResponseInfo = BuildExceptionResponseInfo(param.RequestID, e);
            }

            param.Result = result;

            SendResult(param);
        }

        private ResponseInfo BuildExceptionResponseInfo(string requestID, Exception ex)
        {
            // Logs with the request ID and returns an InternalError carrying the full exception
            // text, stack trace included.
            FSLogger.Error($"Exception: [{requestID}] - {ex}");
            return new ResponseInfo()
            {
                RequestID = requestID,
                ErrorType = ErrorType.InternalError,
                ErrorMessage = ex.ToString()
            };
        }

        /// <summary>
        /// Bundles a result with the callback and user data for SendResult. Delete creates it
        /// first, and its helpers fill in Result and ResponseInfo.
        /// </summary>
        private class ResultParam
        {
            public string RequestID { get; set; }
            public bool Result { get; set; }
            public ResponseInfo ResponseInfo { get; set; }
            public List<string> KeyList { get; set; } = null;
            public Dictionary<string, List<string>> FileList { get; set; } = null;
            public IRequestCallback Callback { get; set; }
            public Object UserData { get; set; }
        }

        private void SendResult(ResultParam param)
        {
            // The callback runs on the thread pool, so the calling method returns without waiting
            // for it.
            Task.Run(() =>
            {
                RequestDoneEventArgs args = new RequestDoneEventArgs();

                args.Result = param.Result;
                // The event type is QueryDone for both query and delete results.
                args.EventType = RequestType.QueryDone;

                args.ContentInfoKeyList = param.KeyList;
                args.ContentInfoList = param.FileList;

                args.RequestID = param.RequestID;
                args.ResponseInfo = param.ResponseInfo;

                param.Callback.OnRequestDone(args, param.UserData);
            });
        }

        private string GetRequestID(Object userData)
        {
            return Helper.Request.RequestID(userData);
        }

        private List<string> GetListFromSql(SqlBase sql)
        {
            List<string> retList;
            sql.Uri.QueryToList(out retList);

            return retList;
        }

        private bool ExistsContent(string cid)
        {
            // GenerateCID is what adds entries, so a CID is known only after an earlier result
            // from this instance produced it.
            if (!LocalContents.ContainsKey(cid))
            {
                FSLogger.Error("Cannot find CID:[" + cid + "]");
                return false;
            }

            return true;
        }
        #endregion
    }
}
