/*
 * Restores preinstalled art content whose thumbnail or original image is missing or fails its MD5
 * check, by copying files into the recovered-content location from a helper app's shared resources
 * or from a USB source. CheckPreinstallContentList picks the content IDs to restore. On the app
 * path, the helper app is installed through the store when it is absent, and the install-success
 * callback runs the check and the copy again. The recovery type and checksum file path are kept
 * both in fields and, as JSON, in the ArtPreinstalledRecovering preference, so IsRecoveryState can
 * reload them later. The state is cleared after a USB copy, or after the helper app is uninstalled
 * once the check finds nothing to remove, and GetChecksumListFile produces the checksum.json that
 * this check reads.
 */
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using static Tizen.TV.DownloadableApplications.AppManager;
using System.Threading.Tasks;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Single shared instance, exposed as Instance. The recoveryType and checksumPath fields are
    /// instance state: SetRecoveryState and IsRecoveryState write them, and
    /// RemoveInvalidChecksumContent and IsSameType read them.
    /// </summary>
    class RecoveryControl
    {
        /// <summary>
        /// Install callback created in InstallApp. It is kept in a field so NotifyInstallStatus can
        /// pass the same handler to MonitorInstall after a network download failure.
        /// </summary>
        private InstallEventHandler installNotify;
        
        /// <summary>
        /// Application ID of the helper app whose shared resources hold the preinstalled content.
        /// InstallApp may reassign it from the app database.
        /// </summary>
        private string appID = "com.quavilor.tv.art-preinstall-content" ;
        /// <summary>
        /// Store ID sent as the "id" extra when installing, and used to build the InstallControl
        /// for uninstalling.
        /// </summary>
        private string storeID = "<store-app-id>";

        private AppDB appDB = new AppDB();
        
        private RecoveryControl()
        {
        }
        public static RecoveryControl Instance { get; } = new RecoveryControl();    // RecoveryControl will be created at class load time.

        private RecoveryType recoveryType = RecoveryType.None;
        /// <summary>
        /// Full path of checksum.json. It stays empty until SetRecoveryState or IsRecoveryState
        /// sets it; while it is empty, RemoveInvalidChecksumContent reloads it from the preference.
        /// </summary>
        private string checksumPath = string.Empty;

        /// <summary>
        /// Returns true when nothing needs recovery, and false with targetContentList filled
        /// otherwise. An ID is listed when neither the built-in nor the recovered thumbnail exists,
        /// or when neither original exists. In recovery state, IDs whose recovered files fail the
        /// checksum are appended too, and that call deletes their files, so one ID can appear more
        /// than once.
        /// </summary>
        public bool CheckPreinstallContentList(out List<string> targetContentList)
        {
            targetContentList = new List<string>();

            List<string> preinstallContentList;
            List<string> invalidChecksumList;

            if (DBControl.Instance.GetPreinstallContentIDList(out preinstallContentList))
            {
                foreach(string contentID in preinstallContentList)

                {
                    string builtinThumb;
                    string builtinOriginal;
                    DataUtil.GetPreinstallBuiltinContentPath(contentID, out builtinThumb, out builtinOriginal);

                    string recoveredThumb;
                    string recoveredOriginal;
                    DataUtil.GetPreinstallRecoveredContentPath(contentID, out recoveredThumb, out recoveredOriginal);

                    // Example: the built-in thumbnail is gone but the recovered thumbnail exists,
                    // and one of the two originals exists, so the ID is not listed.
                    if ((!File.Exists(builtinThumb) && !File.Exists(recoveredThumb))
                        || (!File.Exists(builtinOriginal) && !File.Exists(recoveredOriginal)))
                    {
                        ArtLog.E("Add " + contentID, nameof(CheckPreinstallContentList));
                        targetContentList.Add(contentID);
                    }
                }
            }

            // check checksum
            if (IsRecoveryState() && RemoveInvalidChecksumContent(preinstallContentList, out invalidChecksumList))
            {
                targetContentList.AddRange(invalidChecksumList);
            }
            if (targetContentList.Count != 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies the target content from the helper app's shared resource folder. If reading the
        /// installed app info throws, it starts InstallApp instead and returns; the install-success
        /// callback later calls this method again. After copying, a home data resync is requested.
        /// When the checksum pass removes nothing, the helper app is uninstalled, and its success
        /// callback clears the recovery state.
        /// </summary>
        public void RecoverPreintalledContentFromApp(List<string> targetContentList)
        {
            ArtLog.E("+", nameof(RecoverPreintalledContentFromApp));
            string resourcePath = string.Empty;
            
            try
            {
                using (ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(appID))
                {
                    if(appInfo != null)
                    {
                        ArtLog.I("this app already installed [" + appID + "]", nameof(RecoverPreintalledContentFromApp));
                        // SharedResourcePath is used as a plain prefix, so preinstalled_contents/
                        // is appended directly to it. When appInfo is null, the path stays empty
                        // and the relative folder is checked.
                        resourcePath = appInfo.SharedResourcePath;
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString(), nameof(RecoverPreintalledContentFromApp));
                ArtLog.E("No ApplicationInfo for appid (" + appID + ").", nameof(RecoverPreintalledContentFromApp));
                InstallApp();
                return;
            }
            

            try
            {
                string preinstalledContentPath = resourcePath + "preinstalled_contents/";
                ArtLog.E("resourcePath : " + preinstalledContentPath, nameof(RecoverPreintalledContentFromApp));

                // Returns before SetRecoveryState below, so a missing folder writes no recovery
                // preference.
                if (!Directory.Exists (preinstalledContentPath))
                {
                    ArtLog.E(preinstalledContentPath + " is not exist", nameof(RecoverPreintalledContentFromApp));
                    return;
                }

                // preinstalled content file copy

                SetRecoveryState(preinstalledContentPath, RecoveryType.App);

                // The recovery state is saved before copying, with checksumPath pointing at
                // preinstalled_contents/checksum.json, so IsRecoveryState still finds it if the
                // copy is interrupted. Files are copied only when the recovered copy is absent,
                // because File.Copy without overwrite throws on an existing target. A throw here
                // ends the loop through the outer catch.
                foreach (string contentID in targetContentList)
                {
                    string resourceThumb;
                    string resourceOriginal;
                    DataUtil.GetPreinstallResourceContentPath(contentID, preinstalledContentPath, out resourceThumb, out resourceOriginal);

                    string recoveredThumb;
                    string recoveredOriginal;
                    DataUtil.GetPreinstallRecoveredContentPath(contentID, out recoveredThumb, out recoveredOriginal);

                    if (File.Exists(resourceThumb) && !File.Exists(recoveredThumb))
                    {
                        ArtLog.I("Copy " + resourceThumb + " to " + recoveredThumb, nameof(RecoverPreintalledContentFromApp));
                        File.Copy(resourceThumb, recoveredThumb);
                    }
                    if (File.Exists(resourceOriginal) && !File.Exists(recoveredOriginal))
                    {
                        ArtLog.I("Copy " + resourceOriginal + " to " + recoveredOriginal, nameof(RecoverPreintalledContentFromApp));
                        File.Copy(resourceOriginal, recoveredOriginal);
                    }
                }

                // Asks HomeDataManager to resync frame home data after the copies, before the
                // checksum pass below may delete some of them.
                Singleton<HomeDataManager>.GetInstance().RequestSyncFrameHomeData(null);

                List<string> invalidChecksumList;
                // False means no file was removed, including when checksum.json or the preference
                // is missing. True leaves the helper app installed and the recovery state set.
                if (!RemoveInvalidChecksumContent(targetContentList, out invalidChecksumList))
                {
                    UninstallApp();
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString(), nameof(RecoverPreintalledContentFromApp));
            }
            ArtLog.E("-", nameof(RecoverPreintalledContentFromApp));
        }

        /// <summary>
        /// Runs the same copy and checksum pass as the app path, using src as the resource root.
        /// src must therefore end with a path separator for checksum.json and the content paths to
        /// join. The recovered directory is created first, and the recovery state is cleared at the
        /// end whatever the checksum result. An exception from File.Copy is not caught here and
        /// leaves the state set.
        /// </summary>
        public void RecoverPreintalledContentFromUSB(string src, List<string> targetContentList)
        {
            StorageControl.Instance.CreateDirectory(Config.Path.RecoveredPreinstallDirectory);

            SetRecoveryState(src, RecoveryType.USB);

            ArtLog.E("================================================");
            ArtLog.E("================================================");
            ArtLog.E("         START ART-APP FILE COPY                ");
            ArtLog.E("================================================");
            ArtLog.E("================================================");
            foreach (string contentID in targetContentList)
            {
                string resourceThumb;
                string resourceOriginal;
                DataUtil.GetPreinstallResourceContentPath(contentID, src, out resourceThumb, out resourceOriginal);

                string recoveredThumb;
                string recoveredOriginal;
                DataUtil.GetPreinstallRecoveredContentPath(contentID, out recoveredThumb, out recoveredOriginal);

                if (File.Exists(resourceThumb) && !File.Exists(recoveredThumb))
                {
                    ArtLog.I("Copy " + resourceThumb + " to " + recoveredThumb, nameof(RecoverPreintalledContentFromUSB));
                    File.Copy(resourceThumb, recoveredThumb);
                }
                if (File.Exists(resourceOriginal) && !File.Exists(recoveredOriginal))
                {
                    ArtLog.I("Copy " + resourceOriginal + " to " + recoveredOriginal, nameof(RecoverPreintalledContentFromUSB));
                    File.Copy(resourceOriginal, recoveredOriginal);
                }
            }
            ArtLog.E("================================================");
            ArtLog.E("================================================");
            ArtLog.E("           END ART-APP FILE COPY                ");
            ArtLog.E("================================================");
            ArtLog.E("================================================");


            List<string> invalidChecksumList;
            // The result is ignored. Invalid files are deleted, so a later
            // CheckPreinstallContentList lists those IDs again.
            RemoveInvalidChecksumContent(targetContentList, out invalidChecksumList);

            UnsetRecoveryState();

        }
        
        /// <summary>
        /// Blocks the caller while the outer task polls every 50 ms, with no timeout, for
        /// /run/was_ready, then hands the store lookup and install to FSParallelThread. The install
        /// result arrives later through NotifyInstallStatus. The return value is always true.
        /// </summary>
        private bool InstallApp()
        {
            
            Task.Run(async () =>
            {
                var was_ready = File.Exists("/run/was_ready");
                ArtLog.E($" was ready :{was_ready}", nameof(RecoveryControl.InstallApp));
                while (true != was_ready)
                {
                    Task.Delay(50).Wait();
                    if (File.Exists("/run/was_ready"))
                    {
                        ArtLog.E("WAS ready!",nameof(RecoveryControl.InstallApp));
                        break;
                    }

                }

                FSParallelThread.Task(ob =>
                {
                DownloadableApp product = null;
                try
                {
                    // GetDownloadableApp throws DownLoadableAppException for an unknown app, which
                    // leaves product null.
                    product = appDB.GetDownloadableApp(appID);
                    ArtLog.I($"[{appID}] is existed. this install status is 1 : {product?.InstallState}", nameof(RecoveryControl.InstallApp));

                }
                catch (DownLoadableAppException e)
                {
                    ArtLog.I("[" + appID + "] is not existed in WAS DB. this will be installed.", nameof(RecoveryControl.InstallApp));
                }

                WASDBSyncState syncState;
                appDB.GetDBSyncStatus(out syncState);
                ArtLog.E("InitializeApps : " + syncState.ToString(), nameof(RecoveryControl.InstallApp));
                // Nothing is installed while the app is unknown and the WAS database sync has not
                // finished. State 3, logged as installed, is reported straight to
                // NotifyInstallStatus as InstallSuccess, which starts content recovery. State 2,
                // logged as uninstalling, is only logged; every other case requests an install.
                if (product == null && syncState != WASDBSyncState.SYNC_DONE)
                {
                    ArtLog.I("InitializeApps : " + appID + " , WASDBSyncState.SETUP_DOING", nameof(RecoveryControl.InstallApp));
                }
                else if (product?.InstallState == 3)
                {
                    ArtLog.E("InitializeApps : " + appID + " / Application ID : " + appID + ", APP_INFO_INSTALL_STATE_INSTALLED", nameof(RecoveryControl.InstallApp));

                    if (string.IsNullOrWhiteSpace(appID))
                    {
                        appID = appDB.GetAppId(appID);
                    }

                    ArtLog.E("this app already installed " + appID, nameof(RecoveryControl.InstallApp));
                    NotifyInstallStatus(appID, AppManager.CallBackEventType.InstallSuccess, 100, ErrorCodeEnum.None, appDB);
                }
                else if (product?.InstallState == 2)
                {
                    ArtLog.I("App : " + appID + ", APP_INFO_INSTALL_STATE_UNINSTALLING", nameof(RecoveryControl.InstallApp));
                }
                else
                {
                    ArtLog.I($"App : {appID}, InstallState : {product?.InstallState}", nameof(RecoveryControl.InstallApp));
                    try
                    {
                        AppManager man = new AppManager();
                        AppControl control = new AppControl();
                        control.ExtraData.Add("id", storeID);
                        control.ExtraData.Add("skip_install_noti", "true");
                        // Each store callback forwards to NotifyInstallStatus with this instance's
                        // appDB.
                        installNotify = (storeId, type, progress, errorcode, userData) =>
                        {
                            this.NotifyInstallStatus(storeId, type, progress, errorcode, appDB);
                        };
                        // IntPtr.Zero is the user data that reaches the handler as userData.
                        man.InstallApp(control, installNotify, IntPtr.Zero);

                    }
                    catch (System.Exception e)
                    {
                        ArtLog.E(e.Message, nameof(RecoveryControl.InstallApp));
                    }
                }
                    return null;
                }, null, false, 5000);
            }).Wait();
            return true;
        }

        /// <summary>
        /// Returns false without uninstalling when reading the installed app info throws, and in
        /// that case clears the recovery state if it was set. Otherwise it requests the store
        /// uninstall and returns true once the request is made, not when the uninstall completes. A
        /// later UninstallSuccess event clears the recovery state.
        /// </summary>
        public bool UninstallApp()
        {
            try
            {
                using (ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(appID))
                {
                    if (appInfo != null)
                    {
                        ArtLog.I("Uninstall [appID]", nameof(UninstallApp));
                    }
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString(), nameof(UninstallApp));

                if (IsRecoveryState())
                {
                    ArtLog.E("No ApplicationInfo for appid (" + appID + ").", nameof(UninstallApp));
                    UnsetRecoveryState();
                }
                return false;
            }

            try
            {
                AppManager man = new AppManager();
                InstallControl control = new InstallControl(storeID);
                InstallEventHandler InstallStatusHandler = (storeId, type, progress, errorcode, userData) =>
                {
                    ArtLog.E($"StoreID : {storeId} , CallBackEventType : {type} , ErroCode : {errorcode}", nameof(RecoveryControl.UninstallApp));

                    switch (type)
                    {
                        case AppManager.CallBackEventType.UninstallSuccess:
                            ArtLog.I("Uninstall Success!", nameof(RecoveryControl.UninstallApp));
                            if (IsRecoveryState())
                            {
                                ArtLog.E("Recovering is done", nameof(RecoveryControl.UninstallApp));
                                UnsetRecoveryState();
                            }
                            break;
                        default:
                            break;
                    }
                };
                man.Uninstall(control, InstallStatusHandler);
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles store download and install events. A download failure with NetworkFail cancels
        /// and re-registers install monitoring with the saved installNotify handler. InstallSuccess
        /// reruns CheckPreinstallContentList and, when content is missing or invalid,
        /// RecoverPreintalledContentFromApp. Other events are only logged.
        /// </summary>
        private void NotifyInstallStatus(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, AppDB appDB)
        {
            ArtLog.E($"StoreID : {storeId} , CallBackEventType : {type} , ErroCode : {errorcode}", nameof(RecoveryControl.NotifyInstallStatus));

            switch (type)
            {
                case AppManager.CallBackEventType.DownloadFail :
                    {
                        ArtLog.E($"fail of downlading App : {appID} , error code : {errorcode} , thread id : {System.Threading.Thread.CurrentThread.ManagedThreadId}", nameof(RecoveryControl.NotifyInstallStatus));
                        if (errorcode == ErrorCodeEnum.NetworkFail)
                        {
                            try
                            {
                                InstallControl control = new InstallControl(appID);
                                AppManager man = new AppManager();

                                ArtLog.E("Register Monitor", nameof(RecoveryControl.NotifyInstallStatus));

                                man.CancelMonitorInstall(control);
                                man.MonitorInstall(control, installNotify);
                            }
                            catch (Exception e)
                            {
                                ArtLog.E("Fail to reigster monitor", nameof(RecoveryControl.NotifyInstallStatus));
                            }
                        }

                        break;
                    }
                case AppManager.CallBackEventType.DownloadProgress:
                    {
                        ArtLog.E($"Start WAS_EVENT_DOWNLOAD_PROGRESS : {appID}, thread id : {System.Threading.Thread.CurrentThread.ManagedThreadId}", nameof(RecoveryControl.NotifyInstallStatus));
                        break;
                    }
                case AppManager.CallBackEventType.DownloadSuccess:
                    {
                        ArtLog.E($"Start WAS_EVENT_DOWNLOAD_SUCCESS : {appID}, thread id : {System.Threading.Thread.CurrentThread.ManagedThreadId}", nameof(RecoveryControl.NotifyInstallStatus));
                        break;
                    }
                case AppManager.CallBackEventType.InstallSuccess :
                    {
                        ArtLog.E($"Start WAS_EVENT_INSTALL_SUCCESS : {appID}, thread id : {System.Threading.Thread.CurrentThread.ManagedThreadId}", nameof(RecoveryControl.NotifyInstallStatus));

                        List<string> targetContentList;
                        if (!CheckPreinstallContentList(out targetContentList))
                        {
                            RecoverPreintalledContentFromApp(targetContentList);
                        }
                        break;
                    }
                case AppManager.CallBackEventType.InstallFail :
                    {
                        ArtLog.E($"fail of installing App : {appID} , error code : {errorcode} , thread id : {System.Threading.Thread.CurrentThread.ManagedThreadId}", nameof(RecoveryControl.NotifyInstallStatus));

                        break;
                    }
                default :
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Returns the file's MD5 as uppercase hex with BitConverter's dashes removed: bytes 0x0A
        /// 0xFF give "0A-FF", then "0AFF". A missing file gives an empty string.
        /// </summary>
        private string GetChecksumFromFile(string path)
        {
            if (!File.Exists(path))
            {
                ArtLog.E("No file " + path, nameof(GetChecksumFromFile));
                return string.Empty;
            }

            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                string checksum = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty);
                ArtLog.E("checksum : " + checksum, nameof(GetChecksumFromFile));
                return checksum;
            }
        }
        
        /// <summary>
        /// Compares the recovered files of the given IDs with checksum.json and deletes the
        /// recovered files of every mismatching ID through StorageControl. Returns true when at
        /// least one ID was removed or when any exception is thrown. Returns false when nothing
        /// mismatched, when the preference or the checksum file is missing, or when the list is
        /// empty. IDs absent from checksum.json are skipped, and a missing recovered file does not
        /// count as a mismatch.
        /// </summary>
        private bool RemoveInvalidChecksumContent(List<string> targetContentList, out List<string> invalidContentList)
        {
            invalidContentList = new List<string>();
            
            try
            {
                JObject checksumJsonObj;
                // checksumPath is empty when neither SetRecoveryState nor IsRecoveryState has set
                // it, so the path is read back from the stored JSON.
                if (string.IsNullOrEmpty(checksumPath))
                {
                    string value;
                    PreferenceUtil.GetPreference("ArtPreinstalledRecovering", out value);
                    if (value == null)
                    {
                        ArtLog.E("Recovery infomation is missing", nameof(RemoveInvalidChecksumContent));
                        return false;
                    }
                    JObject jsonObject = JObject.Parse(value);
                    checksumPath = jsonObject["ChecksumPath"]?.ToString();
                }

                if (!File.Exists(checksumPath))
                {
                    ArtLog.E("Checksum file does not exists", nameof(RemoveInvalidChecksumContent));
                    return false;
                }

                // checksum.json is read again on every call, so a rewritten file takes effect on
                // the next check.
                checksumJsonObj = JObject.Parse(File.ReadAllText(checksumPath));
                foreach (string contentID in targetContentList)
                {
                    JToken checksumItem = checksumJsonObj[contentID];
                    if (checksumItem == null)
                    {
                        ArtLog.E("Checksum for " + contentID + " is null", nameof(RemoveInvalidChecksumContent));
                        continue;
                    }

                    string checksumThumb = checksumItem["Original"]?.ToString();
                    string checksumOriginal = checksumItem["Thumbnail"]?.ToString();
                    ArtLog.E("contentID : " + contentID + ", Original : " + checksumThumb + ", Thumbnail : " + checksumOriginal,
                        nameof(RemoveInvalidChecksumContent));

                    string recoveredThumb;
                    string recoveredOriginal;
                    DataUtil.GetPreinstallRecoveredContentPath(contentID, out recoveredThumb, out recoveredOriginal);
                    
                    // An ID whose two files both mismatch is added twice, so the delete loop below
                    // runs twice for it.
                    if (File.Exists(recoveredThumb) && GetChecksumFromFile(recoveredThumb) != checksumThumb)
                    {
                        ArtLog.E("Checksum invalid!", nameof(RemoveInvalidChecksumContent));
                        invalidContentList.Add(contentID);
                    }
                    if (File.Exists(recoveredOriginal) && GetChecksumFromFile(recoveredOriginal) != checksumOriginal)
                    {
                        ArtLog.E("Checksum invalid!", nameof(RemoveInvalidChecksumContent));
                        invalidContentList.Add(contentID);
                    }
                }

                if (invalidContentList.Count != 0)
                {
                    foreach (string contentID in invalidContentList)
                    {
                        StorageControl.Instance.DeleteRecoveredPreinstallContentFile(contentID);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString(), nameof(RemoveInvalidChecksumContent));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports whether the ArtPreinstalledRecovering preference exists and, as a side effect,
        /// loads checksumPath and recoveryType from it. An unparsable RecoveryType leaves
        /// default(RecoveryType). Malformed JSON throws inside the try and gives false.
        /// </summary>
        public bool IsRecoveryState()
        {
            try
            {
                string stringValue;
                if (PreferenceUtil.GetPreference("ArtPreinstalledRecovering", out stringValue))
                {
                    ArtLog.I("Recovery state", nameof(IsRecoveryState));
                    JObject jsonObject = JObject.Parse(stringValue);
                    if (jsonObject == null)
                    {
                        ArtLog.E("Recovery infomation is missing", nameof(IsRecoveryState));
                        return false;
                    }
                    
                    checksumPath = jsonObject["ChecksumPath"]?.ToString();
                    Enum.TryParse(jsonObject["RecoveryType"]?.ToString(), out RecoveryType type);
                    recoveryType = type;
                    return true;
                }
                ArtLog.I("Not recovery state", nameof(IsRecoveryState));
                return false;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Compares with the type last set by SetRecoveryState or loaded by IsRecoveryState; before
        /// either runs, the type is None.
        /// </summary>
        public bool IsSameType(RecoveryType type)
        {
            return (recoveryType == type);
        }

        /// <summary>
        /// resourcePath is concatenated, not combined, so it needs a trailing separator: "/x/"
        /// gives "/x/checksum.json". The stored JSON, for example
        /// {"RecoveryType":"USB","ChecksumPath":"/x/checksum.json"}, is what IsRecoveryState and
        /// RemoveInvalidChecksumContent read back.
        /// </summary>
        public void SetRecoveryState(string resourcePath, RecoveryType type)
        {
            recoveryType = type;
            checksumPath = resourcePath + "checksum.json";
            JObject jsonObject = new JObject();
            jsonObject.Add("RecoveryType", type.ToString());
            jsonObject.Add("ChecksumPath", checksumPath);
            PreferenceUtil.SetPreference("ArtPreinstalledRecovering", jsonObject.ToString());
        }

        /// <summary>
        /// Removes only the preference. The recoveryType and checksumPath fields keep their values
        /// in memory.
        /// </summary>
        public void UnsetRecoveryState()
        {
            PreferenceUtil.RemovePreferenceKey("ArtPreinstalledRecovering");
        }

        /// <summary>
        /// Writes dst + "checksum.json", mapping each content ID to the MD5 of its original and its
        /// thumbnail. IDs come from the file names in src/&lt;resolution&gt;/. The original is
        /// taken as &lt;id&gt;.jpg in that folder and the thumbnail as
        /// src/Thumbnail/small_thumb_&lt;id&gt;.jpg, and IDs lacking either file are left out. src
        /// and dst must end with a separator. Errors are logged, and if one occurs before the
        /// writer opens, no file is written.
        /// </summary>
        public void GetChecksumListFile(string src, string dst, string resolution)
        {
            ArtLog.E("+", nameof(GetChecksumListFile));
            JObject rootJsonObj = new JObject();

            try
            {
                if (!Directory.Exists(src))
                {
                    ArtLog.E(src + " is not exist", nameof(GetChecksumListFile));
                    return;
                }

                System.IO.DirectoryInfo originalDir = new System.IO.DirectoryInfo(src + resolution + "/");
                foreach (var fileInfo in originalDir.GetFiles())
                {
                    // Two files with the same name but different extensions give the same ID. The
                    // second JObject.Add then throws for the duplicate key, and the catch below
                    // ends the method without writing.
                    string contentID = Path.GetFileNameWithoutExtension(fileInfo.FullName);
                    ArtLog.E(contentID, nameof(GetChecksumListFile));

                    string originalFile = src + resolution + "/" + contentID + ".jpg";
                    string thumbnailFile = src + "Thumbnail/small_thumb_" + contentID + ".jpg";

                    ArtLog.E(originalFile, nameof(GetChecksumListFile));
                    ArtLog.E(thumbnailFile, nameof(GetChecksumListFile));
                    if (!File.Exists(originalFile) || !File.Exists(thumbnailFile))
                    {
                        continue;
                    }

                    string originalChecksum = GetChecksumFromFile(originalFile);
                    string thumbnailChecksum = GetChecksumFromFile(thumbnailFile);

                    ArtLog.E("Checksum original : " + originalChecksum + " thumbnail : " + thumbnailChecksum, nameof(GetChecksumListFile));

                    JObject childJsonObj = new JObject();
                    childJsonObj.Add("Original", originalChecksum);
                    childJsonObj.Add("Thumbnail", thumbnailChecksum);

                    rootJsonObj.Add(contentID, childJsonObj);
                }

                if (!Directory.Exists(dst))
                {
                    Directory.CreateDirectory(dst);
                }
                // StreamWriter with a path replaces an existing checksum.json rather than
                // appending to it.
                using (StreamWriter sw = new StreamWriter(dst + "checksum.json"))
                {
                    sw.WriteLine(rootJsonObj.ToString());
                }
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString(), nameof(GetChecksumListFile));
            }            
        }
    }
}
