/*
 * Initializes a Seal websocket connection through a single shared instance, retrying on a timer up
 * to a fixed number of attempts, and runs follow-up work once the init callback arrives. Init
 * queues the connection load on a worker thread and starts a timer whose tick calls Init again.
 * SetSealInitCallback marks success, stops the timer and queues a worker task. That task clears
 * continue-watching items after a device reset, queues a continue-watching update and compares the
 * Freesia version with the cached one. The init counter, flags and the TV+ API handle are shared
 * between the calling thread, timer ticks and worker tasks.
 */
using ContentsBrowser.Common;
using System;
using System.Collections.Generic;
using System.Web;
using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Device.Terms;
using Tizen.TV.Service.CoBA.BPI.Instantonoff;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Seal;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;

namespace ContentsBrowser
{
    public class SealWrapper
    {
        /// <summary>
        /// Created eagerly; the private constructor leaves Instance as the only way to reach it.
        /// </summary>
        private static readonly SealWrapper instance = new SealWrapper();
        public bool IsSealInited { get { return isSealInited; } }
        private bool isSealInited = false;
        /// <summary>
        /// Written by the SetFreesiaVersion worker task: false when the read fails or returns
        /// empty, true when the new value differs from the cache, and left unchanged when both
        /// match.
        /// </summary>
        public static bool getFreesiaverSuccess = false; //EVENT getFreesiaver Success.
        /// <summary>
        /// Counts load attempts, but it is incremented inside the worker task, so it only counts
        /// attempts whose task has already started.
        /// </summary>
        private int nInitTimes = 0;
        private int nInitMaxTimes = 3;
        /// <summary>
        /// Limits the home data refetch in SetFreesiaVersion to a single call for the life of the
        /// instance.
        /// </summary>
        int homeAPICallCount = 0;
        /// <summary>
        /// Created on first use in the SetFreesiaVersion worker task and reused after that.
        /// </summary>
        ITVPlus pTVPlusAPI = null;

        private SealWrapper()
        {
        }

        public static SealWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Returns at once if init has already succeeded or three attempts have been counted.
        /// Otherwise it queues a new load and restarts the retry timer, so each timer tick makes
        /// another attempt until the callback arrives or the limit is reached.
        /// </summary>
        public void Init()
        {
            FSLogger.InfoC("[CBHome] initSeal in, times: %d1", nInitTimes);
            if (isSealInited)
            {
                FSLogger.InfoC("[CBHome] seal already init");
                return;
            }
            if (nInitTimes >= nInitMaxTimes)
            {
                FSLogger.ErrorC("[CBHome] seal init have tried 3 times. Failed init !!!!!!!");
                return;
            }
            Utility.Instance.PerformanceCheck("SealWrapper_SealInit");
            Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler();
            CBThreadMgr.Instance.SendTaskToWorkerThread(o =>
            {
                FSLogger.InfoC("[CBHome] Performance Test : LoadWebsocketSO IN-NSeal");
                nInitTimes += 1;
                WebsocketConnection.LoadWebsocketSO(Vconf.GetString(CommonDefines.VCONF_DB_CSFS_APPID),
                        WebsocketConnection.E_Connect_Type.E_APP2APP);
                FSLogger.InfoC("[CBHome] Performance Test : LoadWebsocketSO OUT");
                WebsocketConnection.SetScheduler(Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler(),
                        Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUIThread());
                // The callback is registered before init is called, so the init reply can reach
                // SetSealInitCallback.
                WebsocketConnection.SetCallback(nameof(SetSealInitCallback), SetSealInitCallback);
                WebsocketConnection.init(1000);
                return null;
            });
            // The tick handler calls Init again; SetSealInitCallback stops this timer when init
            // succeeds.
            TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.SEAL_INIT, CommonDefines.TIMER_SEAL_INIT_INTERVAL, OnSealInitTimerTick);
        }

        private void OnSealInitTimerTick(Object source, EventArgs e)
        {
            FSLogger.InfoC("[CBHome]");
            Init();
        }

        /// <summary>
        /// Returns an empty string to the websocket layer. Raising the counter to the maximum and
        /// setting the flag makes every later Init call, including a pending timer tick, return
        /// early.
        /// </summary>
        private string SetSealInitCallback(LitJson.JsonData InValue)
        {
            FSLogger.ErrorC("[CBHome] SetSealInitCallback received!!");
            using (new CheckDeadlock())
            {
                FSLogger.ErrorC("[CBHome] NsealInit done!");
                nInitTimes = nInitMaxTimes;
                isSealInited = true;
                TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.SEAL_INIT);
                // Runs the follow-up work off the calling thread. The reset check runs before the
                // continue-watching update is queued, so stale items are deleted before the update
                // is requested.
                CBThreadMgr.Instance.SendTaskToWorkerThread(o =>
                {
                    Utility.Instance.PerformanceCheck("SealWrapper_SetSealInitCallback");
                    //Init Seal Done
                    checkDeviceReset();
                    FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.UPDATECW, null, DateTime.UtcNow,
                            ContinueWatchingMgr.Instance.UpdateContinueWatchingData, false, nameof(SetSealInitCallback));
                    SetFreesiaVersion();
                    return null;
                });
                return "";
            }
        }

        /// <summary>
        /// Treats the device as reset when reset_status is not 0 or reset is 0. For example, status
        /// 0 and reset 1 do nothing, while status 2 clears all items. Writing back 0 and 1
        /// afterwards stops the next start from clearing again. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        private void checkDeviceReset()
        {
            try
            {
                int status = 0;
                Vconf.GetInt("db/UB/reset_status", out status);
                int reset = 1;
                Vconf.GetInt("db/UB/reset", out reset);
                if ((status != 0) || (reset == 0))
                {
                    FSLogger.ErrorC("[CBHome] Reset!!!! %d1/%d2", status, reset);
                    RemoveCWDataAll();
                    Vconf.SetInt("db/UB/reset_status", 0);
                    Vconf.SetInt("db/UB/reset", 1);
                    FSLogger.ErrorC("[CBHome] CW Reset - Finish");
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }

        /// <summary>
        /// Collects distinct app_id values, then deletes by app id. For example, items with app ids
        /// A, B and A lead to two deletions, one for A and one for B. Items without app_id add no
        /// id of their own. Errors are logged and not rethrown.
        /// </summary>
        public void RemoveCWDataAll()
        {
            try
            {
                LitJson.JsonData cwData = SealEBHelper.GetEBItems();
                if (cwData != null)
                {
                    List<string> cwAppIdList = new List<string>();
                    for (int i = 0; i < cwData?.Count; i++)
                    {
                        if (cwData[i] != null && cwData[i].ContainsKey("app_id") && cwData[i]["app_id"] != null)
                        {
                            string appId = cwData[i]["app_id"].ToString();
                            FSLogger.InfoC("[CBHome] appID : %s1", appId);
                            if (!cwAppIdList.Contains(appId))
                            {
                                cwAppIdList.Add(appId);
                            }
                        }
                    }
                    FSLogger.InfoC("[CBHome] cwAppIdList.Count: %d1", cwAppIdList.Count);
                    foreach (string appId in cwAppIdList)
                    {
                        SealEBHelper.DeleteEBItemsAll(SealEBHelper.EBFieldType.EB_FIELD_APP_ID, appId);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }

        /// <summary>
        /// Only logs; the callback value is not read.
        /// </summary>
        public static void CWCallback(LitJson.JsonData InValue)
        {
            FSLogger.InfoC("[CBHome]######################################## CWCallback");
        }

        /// <summary>
        /// Only logs; the key and userData are not read.
        /// </summary>
        public static void CWSystemSettingsCallback(Tizen.TV.System.Information.SystemSettingsKey key, IntPtr userData)
        {
            FSLogger.InfoC("[CBHome]######################################## CWSystemSettingsCallback");
        }

        /// <summary>
        /// Returns null before Seal init has succeeded or when there are no items. Otherwise it
        /// logs the full response and returns the raw item list.
        /// </summary>
        public static LitJson.JsonData GetContinueWatchingData()
        {
            FSLogger.InfoC("[CBHome] [%s1]", "3.23.05121");
            if (!SealWrapper.Instance.IsSealInited)
            {
                FSLogger.ErrorC("[CBHome] Seal not init!!!!!!!!!!!");
                return null;
            }
            LitJson.JsonData listJd = SealEBHelper.GetEBItems();
            if (listJd == null)
            {
                FSLogger.InfoC("[CBHome] CW data null");
                return null;
            }
            Utility.PrintWholeReponse(listJd != null?listJd.ToString():null);
            return listJd;
        }

        /// <summary>
        /// Reads only the cached value and never queries Seal. If the storage read throws, it
        /// returns String.Empty.
        /// </summary>
        public string GetFreesiaVersion()
        {
            string freesiaVersion = String.Empty;
            try
            {
                FSLogger.InfoC("[CBHome] GetFreesiaVersion start");
                freesiaVersion = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_FREESIA_VERSION);
                FSLogger.InfoC("[CBHome] GetFreesiaVersion = %s1", freesiaVersion);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
            return freesiaVersion;
        }

        /// <summary>
        /// Reads the cache on the calling thread, then compares it on a worker thread. For example,
        /// cache "1" and Seal "2" store "2", set the flag and refetch home data once. Cache "2" and
        /// Seal "2" change nothing. The try block covers only the cache read and the dispatch, not
        /// errors thrown inside the task.
        /// </summary>
        public void SetFreesiaVersion()
        {
            string cacheFreesiaVersion = String.Empty;
            try
            {
                cacheFreesiaVersion = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_FREESIA_VERSION);
                FSLogger.InfoC("[CBHome] cacheFreesiaVersion = %s1", cacheFreesiaVersion);
                CBThreadMgr.Instance.SendTaskToWorkerThread(o =>
                {
                    FSLogger.InfoC("[CBHome] cacheFreesiaVersion = %s1", cacheFreesiaVersion);
                    if (pTVPlusAPI == null)
                    {
                        pTVPlusAPI = Tizen.TV.Broadcast.Hybridcast.HybridcastAPIFactory.GetTVPlusAPI();
                    }
                    bool result;
                    result = pTVPlusAPI.GetFreesiaVersion(out string sealFreesiaVersion);
                    FSLogger.InfoC("[CBHome] sealFreesiaVersion = %s1", sealFreesiaVersion);
                    // A false result or an empty version counts as a failure, and the cache is
                    // left as it is.
                    if (String.IsNullOrEmpty(sealFreesiaVersion) || result == false)
                    {
                        FSLogger.InfoC("[CBHome] SealOntv.GetFreesiaVersion() return null or empty !!!");
                        getFreesiaverSuccess = false; //return FreesiaVer fail
                        return null;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(cacheFreesiaVersion) || (cacheFreesiaVersion != sealFreesiaVersion))
                        {
                            getFreesiaverSuccess = true; //return FreesiaVer success
                            CBLocalStorage.Instance.SetItem(CommonDefines.CACHE_FREESIA_VERSION, sealFreesiaVersion, true);
                            if (homeAPICallCount == 0)
                            {
                                FSLogger.InfoC("[CBHome] Freesia Version is different !!! Call Home API again !!!");
                                ServerRequestMgr.Instance.FetchDataSRM(false);
                                homeAPICallCount++;
                            }
                        }
                    }
                    return null;
                });
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("[CBHome] %s1", e.Message);
            }
        }
    }
}
