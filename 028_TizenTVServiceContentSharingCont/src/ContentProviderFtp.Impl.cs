/*
 * Implements the FTP provider's connection, listing and download machinery. Connection details
 * parsed from the user configuration drive a connect call. Its OnConnected and OnLogin callbacks
 * set two flags that WaitForConnectionComplete polls before any query runs. Listing results from
 * OnFileList are keyed by content IDs built from hashed remote paths. GenerateCID remembers each
 * ID's path in FtpContents so that a later download query can map IDs back to paths. Downloads run
 * one at a time: QueryForDownload blocks on a semaphore that OnDownloaded releases, reports
 * per-item results when there are several items, and ends with one summary callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Tizen.TV.Service.ContentSharing.ContentProvider.FTP;
using Tizen.TV.Service.ContentSharing.Provider;
using Tizen.TV.Service.ContentSharing.Resolver;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public sealed partial class ContentProviderFtp:IContentProvider
    {

        #region Properties
        //
        // Information of this provier
        //
        public UserConfigurationInfo UserConfigurationInfo { get; private set; } = null;

        //
        // For Cache! only once created
        //
        public string DataPath { get; private set; } = null;
        //
        // For Sharable & 
        //
        public string ShareDataPath { get; private set; } = null;

        //
        // Internal
        //
        private DateTimeOffset createTime = DateTimeOffset.UtcNow.ToLocalTime();
        /// <summary>
        /// Maps each generated content ID to the full remote path it was hashed from. GenerateCID
        /// fills it and QueryForDownload reads it, so a download query only resolves IDs this
        /// instance produced earlier.
        /// </summary>
        private Dictionary<string, string> FtpContents { get; set; } = null;

        private ProviderHelper Helper { get; set; } = null;
        private FTP.Ftp ftp = null;


        // Information for connection
        private string Host { get; set; } = null;
        /// <summary>
        /// Default FTP control port, replaced by the configured value once ParseConnectionInfo
        /// succeeds.
        /// </summary>
        private int Port { get; set; } = 21;
        private string UserName { get; set; } = null;
        private string Password { get; set; } = null;
        /// <summary>
        /// Set by OnConnected and OnLogin from the FTP client's callbacks.
        /// WaitForConnectionComplete treats the link as usable only when both are true, and clears
        /// loggedIn when it has to reconnect.
        /// </summary>
        private bool connected = false;
        private bool loggedIn = false;

        //
        // Listeners
        //
        private List<WeakReference<IContentProviderListener>> listeners = new List<WeakReference<IContentProviderListener>>();
        #endregion


        #region internal
        /// <summary>
        /// Copies host, port, username and password into the connection fields only when all four
        /// are present and non-empty; otherwise nothing changes and false is returned.
        /// Convert.ToInt32 throws FormatException if the port text is not a number.
        /// </summary>
        private bool ParseConnectionInfo(UserConfigurationInfo userConfigurationInfo)
        {
            userConfigurationInfo.HostInfo.TryGetValue("host", out string host);
            userConfigurationInfo.HostInfo.TryGetValue("port", out string port);
            userConfigurationInfo.UserCredentials.TryGetValue("username", out string username);
            userConfigurationInfo.UserCredentials.TryGetValue("password", out string password);

            if (!String.IsNullOrEmpty(host) &&
                !String.IsNullOrEmpty(port) &&
                !String.IsNullOrEmpty(username) &&
                !String.IsNullOrEmpty(password))
            {
                Host = host;
                Port = Convert.ToInt32(port);
                UserName = username;
                Password = password;
                return true;
            }

            return false;
        }

        private bool TryToConnect()
        {
            // Connect only starts the attempt: true means the request was accepted. The outcome
            // arrives later through OnConnected and OnLogin.
            if (ftp.Connect(Host, Port, UserName, Password, OnConnected, OnLogin))
            {
                FSLogger.Info($"Waiting for connection to [{UserName}@{Host}:{Port}]");
                return true;
            }
            else
            {
                FSLogger.Info($"Fail to connect to [{UserName}@{Host}:{Port}]");
                return false;
            }
        }

        /// <summary>
        /// Accepts a URI whose host is the provider ID, meaning the stored configuration applies.
        /// It also accepts one whose host, port, user name and password all equal the parsed
        /// configuration. Anything else returns false, and Query then throws.
        /// </summary>
        private bool ValidateUri(SqlUri uri)
        {
            if (uri.Host == CONTENT_PROVIDER_ID)
            {
                FSLogger.Info("use UserConfigurationInfo");
                return true;
            }

            if (uri.Host != CONTENT_PROVIDER_ID && uri.Host == Host && uri.Port == Port && uri.UserName == UserName && uri.Password == Password)
            {
                FSLogger.Info("same with UserConfigurationInfo");
                return true;
            }

            FSLogger.Info($"Invalid URI : {uri}");

            return false;
        }

        /// <summary>
        /// Blocks the caller until both flags are true, polling once per second, and first starts a
        /// new attempt if there is no connection. The loop gives up once more than MAX_TIMEOUT
        /// milliseconds have passed, or if the clock moves backwards. With 10000 ms that is about
        /// ten polls before TimeoutException is thrown.
        /// </summary>
        private void WaitForConnectionComplete()
        {
            FSLogger.Info($"Connected:[{connected}] LogIn:[{loggedIn}]");
            if (!connected)
            {
                loggedIn = false;

                if( !TryToConnect())
                {
                    throw new InvalidOperationException($"Fail to connect to [{UserName}@{Host}:{Port}]");
                }
            }

            FSLogger.Info();
            long start = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            while (!connected || !loggedIn)
            {
                global::System.Threading.Thread.Sleep(1000);
                long diff = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - start;
                if (diff > MAX_TIMEOUT || diff < 0)
                {
                    break;
                }

                FSLogger.Info(".");
            }

            FSLogger.Info();
            if (connected && loggedIn)
            {
                FSLogger.Info("Connection Complete!");
            }
            else
            {
                FSLogger.Info();
                throw new global::System.TimeoutException($"Cannot connect to [{UserName}@{Host}:{Port}]");
            }
        }

        /// <summary>
        /// Creates the parent directory of the download target so the FTP client has somewhere to
        /// write the file. Failures are only logged, and the download itself is left to fail.
        /// </summary>
        private void CreateTargetDirectory(string targetPath)
        {
            string dirPath = global::System.IO.Path.GetDirectoryName(targetPath);

            try
            {
                global::System.IO.DirectoryInfo info = new DirectoryInfo(dirPath);

                if (!info.Exists)
                {
                    info.Create();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Returns the SHA-256 of the UTF-8 bytes as 64 lowercase hex characters, two per byte.
        /// </summary>
        private string SHA256Hash(string value)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                return string.Concat(sha256
                  .ComputeHash(Encoding.UTF8.GetBytes(value))
                  .Select(item => item.ToString("x2")));
            }
        }

        /// <summary>
        /// Builds an ID of the form FTP-CID- followed by the path hash, so the same path always
        /// gives the same ID, and records the path under that ID. Repeating a path just rewrites
        /// the same entry.
        /// </summary>
        private string GenerateCID(string data)
        {
            string cid = FTP_CONTENT_ID_PREFIX + "-" + SHA256Hash(data);
            this.FtpContents[cid] = data;

            return cid;
        }

        /// <summary>
        /// Notifies listeners on a background task so the FTP client's callback thread is not held
        /// up. The event is Connect only when the earlier connect also succeeded.
        /// </summary>
        private void OnLogin(bool success)
        {
            FSLogger.Info($"Logged In [{UserName}]: {success}");

            loggedIn = success;

            global::System.Threading.Tasks.Task.Run(() =>
            {
                foreach (var item in listeners)
                {
                    // A listener that has been garbage-collected leaves listener null and is
                    // skipped by the null-conditional call below.
                    item.TryGetTarget(out var listener);

                    var args = new ContentProviderEventArgs
                    {
                        ID = CONTENT_PROVIDER_ID,
                        EventType = (connected && loggedIn) ? ContentProviderEventType.Connect : ContentProviderEventType.Disconnect,
                    };

                    listener?.OnContentProviderChanged(args);
                }
            });
        }

        /// <summary>
        /// A successful connect is not announced here; listeners hear Connect only after OnLogin
        /// succeeds. A failed connect is reported as Disconnect at once.
        /// </summary>
        private void OnConnected(bool success)
        {
            FSLogger.Info($"Connected to [{Host}:{Port}]: {success}");

            connected = success;

            if(!connected)
            {
                global::System.Threading.Tasks.Task.Run(() =>
                {
                    foreach (var item in listeners)
                    {
                        item.TryGetTarget(out var listener);

                        var args = new ContentProviderEventArgs
                        {
                            ID = CONTENT_PROVIDER_ID,
                            EventType = ContentProviderEventType.Disconnect,
                        };

                        listener?.OnContentProviderChanged(args);
                    }
                });
            }
        }

        /// <summary>
        /// Completes a folder-list query. Each entry becomes a row keyed by the content ID of its
        /// full path, with values in the same order as the four keys. For path /pub and file a.txt,
        /// the row holds type, size, a.txt and /pub/a.txt. On failure, Result stays false and an
        /// Aborted response is attached.
        /// </summary>
        private void OnFileList(bool success, List<FtpBase.FileItem> list, FTP.ClientData clientData)
        {
            string reqID = Helper.Request.RequestID(clientData.UserData);

            FSLogger.Info("RequestID: "+ reqID);

            ResponseInfo response = null;
            var doneEventArg = new RequestDoneEventArgs() { EventType = RequestType.Query };

            if (success)
            {
                FSLogger.Info($"FileList Complete: Count:[{list.Count}]");

                var contentInfoKeyLIst = new List<string>() { "FileType", "Length", "Filename", "FullPath" };
                var contentInfoList = new Dictionary<string, List<string>>();

                foreach (var item in list)
                {
                    FSLogger.Info("   =>  " + item.ToString());
                    contentInfoList.Add(GenerateCID(Path.GetFullPath(item.path + "/" + item.filename)), new List<string>() { item.type.ToString(), item.size.ToString(), item.filename, Path.GetFullPath(item.path + "/" + item.filename) });
                }

                doneEventArg.Result = true;
                doneEventArg.ContentInfoKeyList = contentInfoKeyLIst;
                doneEventArg.ContentInfoList = contentInfoList;
            }
            else
            {
                response = new ResponseInfo() { RequestID = reqID, ErrorType = ErrorType.Aborted };
            }

            doneEventArg.RequestID = reqID;
            doneEventArg.ResponseInfo = response;


            clientData.Callback.OnRequestDone(doneEventArg, clientData.UserData);
        }

        /// <summary>
        /// Handles one finished download. A file counts only if it exists and is non-empty, and an
        /// empty file is deleted. A good result is cached as LocalFullPath under the content ID, so
        /// a later download query for that ID skips the transfer.
        /// </summary>
        private void OnDownloaded(bool success, string sourcePath, string localFile, FTP.ClientData clientData)
        {
            string reqID = Helper.Request.RequestID(clientData.UserData);
            FSLogger.Info("RequestID: " + reqID);

            FSLogger.Info($"Download Complete : [{success}|{sourcePath}|{localFile}]");

            string content_id = GenerateCID(sourcePath);

            string local = "";
            bool result = false;
            if (success)
            {
                FileInfo info = new FileInfo(localFile);
                if (info.Exists)
                {
                    if (info.Length > 0)
                    {
                        result = true;
                        local = localFile;

                        Helper.Cache.Set(CONTENT_PROVIDER_ID, content_id, "LocalFullPath", local);
                    }
                    else
                    {
                        FSLogger.Error("Downloaded, but " + localFile + " has invalid size! ==> Delete");
                        info.Delete();
                    }
                }
                else
                {
                    FSLogger.Error("Downloaded, but " + localFile + " doest not exist!");
                }
            }

            if (result)
            {
                clientData.DownloadInfo.DownloadList.Add(content_id, local);
            }

            SendDownloadSubRequestResult(result, content_id, local, clientData);

            // Releasing the semaphore lets QueryForDownload move on to the next ID; without it,
            // that loop would wait forever.
            clientData.Sync?.Release();
        }

        private string DownloadBasePath()
        {
            Helper.Basic.GetLocalCacheInfo(CONTENT_PROVIDER_ID, this.UserConfigurationInfo, out var local_path, out var cache_size, null);
            // The cache subfolder name depends on what is set. User u and host h give ftp_u@h,
            // host alone gives ftp_h, and no host gives just ftp.
            string cache_folder = string.IsNullOrEmpty(Host)?"" : string.IsNullOrEmpty(UserName)? "_"+ Host :  "_" + UserName + "@" + Host;

            return Path.GetFullPath(local_path + "/" + CACHE_FOLDER_PREFIX + cache_folder);
        }

        /// <summary>
        /// The URI query lists the content IDs to fetch. Cached IDs are reported right away. The
        /// rest download strictly one after another, with the calling thread waiting on a fresh
        /// semaphore until OnDownloaded releases it. The summary is sent on a background task and
        /// succeeds when at least one file is available locally.
        /// </summary>
        private void QueryForDownload(SqlQuery sql, IRequestCallback cb, object userData)
        {
            FSLogger.Info();
            sql.Uri.QueryToList(out var values);

            if(values == null || values.Count == 0)
            {
                throw new global::System.ArgumentException("Invalid Query List");
            }

            FTP.ClientData clientData = new FTP.ClientData
            {
                Callback = cb,
                UserData = userData,
                Sql = sql,
                DownloadInfo = new FTP.DownloadInfo
                {
                    Total = values.Count,
                    DownloadList = new Dictionary<string, string>(),
                },
            };

            int index = 0;
            foreach(var content_id in values)
            {
                index++;

                if ( Helper.Cache.Get(CONTENT_PROVIDER_ID, content_id, "LocalFullPath", out string localFullPath))
                {
                    FSLogger.Info($"Found Cached Data: [{content_id}|{localFullPath}]");

                    clientData.DownloadInfo.DownloadList.Add(content_id, localFullPath);
                    clientData.DownloadInfo.Current = index;

                    SendDownloadSubRequestResult(true, content_id, localFullPath, clientData);

                    continue;
                }

                // Indexing throws KeyNotFoundException for an ID this instance never generated,
                // since only GenerateCID fills FtpContents.
                string URL = FtpContents[content_id];
                // The remote path is appended to the cache base: /pub/a.txt under base
                // /data/ftp_u@h becomes /data/ftp_u@h/pub/a.txt.
                string localPath = DownloadBasePath() + URL;

                CreateTargetDirectory(localPath);

                FSLogger.Info("request download : [" + URL + "|" + localPath + "]");

                clientData.Sync = new Semaphore(0, 1);
                clientData.DownloadInfo.Current = index;

                ftp.RequestDownload(URL, localPath, OnDownloaded, clientData);

                FSLogger.Info("**SEM***BEFORE*****");
                clientData.Sync.WaitOne();
                FSLogger.Info("**SEM***AFTER*****");
            }

            global::System.Threading.Tasks.Task.Run(() =>
            {
                bool result = (clientData.DownloadInfo.DownloadList.Count > 0);
                string requestID = Helper.Request.RequestID(clientData.UserData);

                Dictionary<string, List<string>> contentInfoList = null; 

                if (result)
                {
                    contentInfoList = new Dictionary<string, List<string>>();

                    foreach (var value in clientData.DownloadInfo.DownloadList)
                    {
                        contentInfoList.Add(value.Key, new List<string>() { value.Value });
                    }
                }
                
                var args = new RequestDoneEventArgs()
                {
                    Result = result,
                    EventType = RequestType.Query,
                    ContentInfoKeyList = new List<string>() { "LocalFullPath" },
                    ContentInfoList = contentInfoList,
                    RequestID = requestID,
                    ResponseInfo = result ? null : new ResponseInfo { RequestID = requestID, ErrorType = ErrorType.Aborted },
                };

                cb.OnRequestDone(args, userData);
            });
        }

        /// <summary>
        /// Sends one progress callback per item, numbered by DownloadInfo.Current out of Total.
        /// Single-item requests skip it because the summary from QueryForDownload already carries
        /// the one result.
        /// </summary>
        private void SendDownloadSubRequestResult(bool result, string contentID, string localFullPath, FTP.ClientData clientData)
        {
            if (clientData.DownloadInfo.Total <= 1)
            {
                FSLogger.Info("Total SubRequests is <= 1. ==> Do NOT Send!!!");
                return;
            }

            global::System.Threading.Tasks.Task.Run(() =>
            {
                string requestID = Helper.Request.RequestID(clientData.UserData);
                var args = new RequestDoneEventArgs()
                {
                    SubRequestID = clientData.DownloadInfo.Current,
                    TotalSubRequests = clientData.DownloadInfo.Total,
                    Result = result,
                    EventType = RequestType.Query,

                    ContentInfoKeyList = new List<string>() { "LocalFullPath" },
                    ContentInfoList = new Dictionary<string, List<string>>() { { contentID, new List<string>() { localFullPath } } },

                    RequestID = requestID,
                    ResponseInfo = result ? null : new ResponseInfo { RequestID = requestID, ErrorType = ErrorType.Aborted },
                };

                clientData.Callback.OnRequestDone(args, clientData.UserData);
            });
        }
        #endregion
    }
}
