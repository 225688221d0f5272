/*
 * Tracks the app sync and app install progress that AppManager reports back, one store id at a
 * time. Sync results and the sync list go through m_UpdateAppSync, which creates or updates the
 * AppSyncData entry in appSyncDic under a lock; the caller then invokes that entry's listeners
 * after the lock is released. Install callbacks record the latest event per store id in
 * appInstallState. IsAvailableToInstallByStoredId reads that state to decide whether a new install
 * may start.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.DownloadableApplications;


namespace Tizen.TV.Service.CoBA.Core
{
    public partial class AppSyncManager : Singleton<AppSyncManager>, IConfigStrListener, ITimer, IConfigIntListener
    {
        void CbSyncResult(Object sender, AppManager.SyncResultEventArgs eventArgs)
        {
            // Every sync result clears the flag first, so GetAppSyncState reports true only after
            // a Success result and false after any other result.
            appSyncState = false;
            switch (eventArgs.Result)
            {
                case AppManager.SyncResult.Running:
                    m_UpdateAppSync(eventArgs.StoreId, true, eventArgs.Progress).InvokeListener();
                    break;
                case AppManager.SyncResult.FailureRetry:
                    m_UpdateAppSync(eventArgs.StoreId, false, eventArgs.Progress).InvokeListener();
                    break;
                // Progress is forced to 0 here instead of taking the reported value, so the
                // entry's image becomes the "00" frame.
                case AppManager.SyncResult.FailureNeedDeleteAll:
                    m_UpdateAppSync(eventArgs.StoreId, false, 0).InvokeListener();
                    break;
                case AppManager.SyncResult.Success:
                    appSyncState = true;
                    // Success notifies through InvokeInstallcomplete rather than InvokeListener,
                    // and the entry is left undimmed.
                    m_UpdateAppSync(eventArgs.StoreId, false, eventArgs.Progress).InvokeInstallcomplete();
                    break;
                default:
                    break;
            }
        }

        void CbSyncList(Object sender, AppManager.MgrListEventArgs eventArgs)
        {
            foreach (var app_info in eventArgs.AppsList)
            {
                FSLogger.Debug("StoreId%s1 / Title:%s2", app_info.StoreId, app_info.Title);
                // Each listed app is marked dimmed with the default progress of 0 until a sync
                // result for it arrives.
                m_UpdateAppSync(app_info.StoreId, true).InvokeListener();
            }
        }

        /// <summary>
        /// Returns the shared entry for storeId, creating it when absent. Listener calls on the
        /// returned entry happen after the lock is released.
        /// </summary>
        AppSyncData m_UpdateAppSync(string storeId, bool dim = false, int progress = 0)
        {
            lock (appSyncDic)
            {
                if (!appSyncDic.ContainsKey(storeId))
                {
                    string progress_img = "";
                    // For example, progress 7 yields the path ending in "_07.png".
                    ProgressImg(progress, out progress_img);
                    appSyncDic.Add(storeId, new AppSyncData(dim, progress, progress_img, appSyncDic));

                }
                else
                {
                    appSyncDic[storeId].dim = dim;
                    appSyncDic[storeId].progress = progress;
                    ProgressImg(progress, out appSyncDic[storeId].progress_img);
                }

                return appSyncDic[storeId];
            }
        }

        bool IsAvailableToInstallByStoredId(string storedId)
        {
            // An app that already exists is never reinstalled.
            if (FSWebApp.CheckExistApp(storedId))
            {
                return false;
            }

            // A store id seen before may be installed again only when its last recorded event is
            // terminal. While a download or install is in progress, it is refused. Store ids never
            // seen are allowed.
            if (appInstallState.ContainsKey(storedId))
            {
                FSLogger.Debug("appInstallState[storedId]:%s1", FSLogger.GetEnumName(appInstallState[storedId]));
                return IsFailStatus(appInstallState[storedId]);
            }

            return true;
        }

        /// <summary>
        /// Returns true for the four end-of-attempt events, including InstallSuccess. Any start or
        /// progress event returns false.
        /// </summary>
        bool IsFailStatus(AppManager.CallBackEventType callBackEventType)
        {
            switch (callBackEventType)
            {
                case AppManager.CallBackEventType.DownloadFailure:
                case AppManager.CallBackEventType.DownloadCancel:
                case AppManager.CallBackEventType.InstallSuccess:
                case AppManager.CallBackEventType.InstallFailure:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Upserts the event, so the dictionary holds only the most recent event per store id.
        /// </summary>
        void SetAppInstallState(string storedID, AppManager.CallBackEventType eventType)
        {
            if (appInstallState.ContainsKey(storedID))
            {
                appInstallState[storedID] = eventType;
            }
            else
            {
                appInstallState.Add(storedID, eventType);
            }
        }

        void InstallNotify(string storeId, AppManager.CallBackEventType type, int progress, AppManager.ErrorCodeEnum errorcode, IntPtr userData)
        {
            string invokingFunctionName = "Install";

            // The state is recorded before logging, so IsAvailableToInstallByStoredId sees the
            // newest event even for types that only reach the default branch.
            SetAppInstallState(storeId, type);

            switch (type)
            {
                case AppManager.CallBackEventType.InstallStart:
                    FSLogger.Debug("Case [%s1]: %s2 install start",invokingFunctionName, storeId);
                    break;
                case AppManager.CallBackEventType.DownloadProgress:
                    FSLogger.Debug("Case [%s1]: %s2 download progress = %d1", invokingFunctionName, storeId, progress);
                    break;
                case AppManager.CallBackEventType.DownloadSuccess:
                    FSLogger.Debug("Case [%s1]: %s2 download success", invokingFunctionName, storeId);
                    break;
                case AppManager.CallBackEventType.DownloadFailure:
                    FSLogger.Debug("Case [%s1]: %s2 download failed, errorcode %s3", invokingFunctionName, storeId, FSLogger.GetEnumName(errorcode));
                    break;
                case AppManager.CallBackEventType.DownloadCancel:
                    FSLogger.Debug("Case [%s1]: %s2 download canceled", invokingFunctionName, storeId);
                    break;
                case AppManager.CallBackEventType.InstallProgress:
                    FSLogger.Debug("Case [%s1]: %s2 install progress = %d1", invokingFunctionName, storeId, progress);
                    break;
                case AppManager.CallBackEventType.InstallSuccess:
                    FSLogger.Debug("Case [%s1]: %s2 install success", invokingFunctionName, storeId);
                    break;
                case AppManager.CallBackEventType.InstallFailure:
                    FSLogger.Debug("Case [%s1]: %s2 install failed, errorcode %s3", invokingFunctionName, storeId, FSLogger.GetEnumName(errorcode));
                    break;
                default:
                    break;
            }
        }
    }
}
