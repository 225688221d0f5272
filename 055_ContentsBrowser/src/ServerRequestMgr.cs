/*
 * Decides whether home content must be fetched from the server again or can be rebuilt from the
 * local cache, and issues the server requests. CheckFetchDataSRM is the entry point: it refetches
 * when the cached polling time or category list is missing, and otherwise waits until the network
 * set-time vconf key reads 1 (through a key-change callback and a timer) before
 * CompareFetchDataSRM runs. That comparison refetches once the stored next-polling time has
 * passed, and otherwise reloads the dedicated list from cache and schedules the next full update
 * for the time left. FetchDataSRM and FetchHomeDataSRM both pass the disclaimer check and
 * IsPossibleToRequestServer before any request.
 */
using ContentsBrowser.Common;
using System;
using System.Globalization;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;

namespace ContentsBrowser
{
    public class ServerRequestMgr
    {
        /// <summary>
        /// Each instance owns its own ServerAPI, but the cache-driven refetches below call
        /// Instance.FetchDataSRM, so they go through the static instance's ServerAPI rather than
        /// this one.
        /// </summary>
        ServerAPI serverAPI = new ServerAPI();

        public static ServerRequestMgr Instance = new ServerRequestMgr();

        public ServerRequestMgr()
        {

        }

        /// <summary>
        /// Does nothing in sidebar mode. Otherwise an invalid cache leads straight to a full fetch;
        /// a valid cache leads to the polling-time comparison, either now or once the network
        /// set-time key or the timer fires.
        /// </summary>
        public void CheckFetchDataSRM()
        {
            FSLogger.Info("[CBHome] [%s1]", "3.23.05121");
            try
            {
                if (Utility.Instance.IsSidebarMode())
                {
                    FSLogger.Error("[CBHome] IsSidebarMode");
                    return;
                }

                if (!CheckCacheDataValid())
                {
                    FSLogger.Info("[CBHome] cache data invalid, re-fetch data");
                    Instance.FetchDataSRM();
                    return;
                }

                DateTime currentTime = DateTime.Now;
                FSLogger.Info("[CBHome] currentTime = %s1", currentTime.ToString());

                int network_Setting = 0;
                Tizen.TV.System.Vconf.GetInt(CommonDefines.VCONF_DB_NETWORK_SETTING_TIME, out network_Setting);
                FSLogger.Info("[CBHome] memory/menu/network/set_time = %d1", network_Setting);
                // While the key reads 0 the comparison is deferred; both the key-change callback
                // and the timer are armed, and either one leads to CompareFetchDataSRM.
                if (network_Setting == 0)
                {
                    Tizen.TV.System.Vconf.NotifyKeyChanged(CommonDefines.VCONF_DB_NETWORK_SETTING_TIME, OnNetworkSettingTimeCB, IntPtr.Zero);
                    TimerMgr.Instance.StartTimer(TimerMgr.TIMER_TYPE.NETWORK_SETTING_TIME, CommonDefines.TIMER_NETWORK_SETTING_TIME, OnNetworkSettingTimerTick);
                    return;
                }

                CompareFetchDataSRM();
            }
            catch (Exception e)
            {
                FSLogger.Error("[CBHome] exception : %s1", e.Message);
            }
            return;

        }


        /// <summary>
        /// Reacts only when the key has turned to 1. It then unregisters itself and stops the timer
        /// before comparing, so the timer tick does not start a second comparison.
        /// </summary>
        public void OnNetworkSettingTimeCB(IntPtr node, IntPtr userData)
        {
            try
            {
                int network_Setting = 0;
                Tizen.TV.System.Vconf.GetInt(CommonDefines.VCONF_DB_NETWORK_SETTING_TIME, out network_Setting);
                FSLogger.Info("[CBHome] memory/menu/network/set_time = %d1", network_Setting);
                if (network_Setting == 1)
                {
                    Tizen.TV.System.Vconf.IgnoreKeyChanged(CommonDefines.VCONF_DB_NETWORK_SETTING_TIME, OnNetworkSettingTimeCB);
                    TimerMgr.Instance.StopTimer(TimerMgr.TIMER_TYPE.NETWORK_SETTING_TIME);
                    CompareFetchDataSRM();
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("[CBHome] exception: %s1", e.Message);
            }
        }


        /// <summary>
        /// Timer path for when the key never changes: it removes the key-change callback so a later
        /// change no longer triggers another comparison, then compares anyway.
        /// </summary>
        private void OnNetworkSettingTimerTick(object source, EventArgs e)
        {
            try
            {
                FSLogger.Info("[CBHome]");
                Tizen.TV.System.Vconf.IgnoreKeyChanged(CommonDefines.VCONF_DB_NETWORK_SETTING_TIME, OnNetworkSettingTimeCB);
                CompareFetchDataSRM();
            }
            catch (Exception exception)
            {
                FSLogger.Error("[CBHome] exception: %s1", exception.Message);
            }
        }

        /// <summary>
        /// If the stored next-polling value is null or cannot be parsed with the invariant culture,
        /// the exception lands in the catch block, which falls back to a full fetch.
        /// </summary>
        private void CompareFetchDataSRM()
        {
            try
            {
                DateTime currentTime = DateTime.Now;
                DateTime nextPollingTime = DateTime.Parse(CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_NEXT_POLLING).ToString(CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                FSLogger.Info("[CBHome]currentTime = %s1 nextPollingTime = %s2", currentTime.ToString(), nextPollingTime.ToString());
                // A result of 0 or more means the polling time is now or already past; only a
                // strictly future polling time keeps the cached data.
                if (DateTime.Compare(currentTime, nextPollingTime) >= 0)
                {
                    FSLogger.Error("[CBHome] exceed next polling time, re-fetch data");
                    Instance.FetchDataSRM();
                    return;
                }

                // The mere presence of this debug file forces a refetch even though the cache is
                // still current.
                if (DebugStorageManager.Instance.CheckFileExist(CommonDefines.PERFORRMANCE_CHECK_FILE_PATH))
                {
                    FSLogger.Error("[CBHome] force fetch data to check performance. this scenario is affected to performance check.");
                    Instance.FetchDataSRM();
                    return;
                }

                //get dedicated list from cache
                GetDedicatedCacheList();

                // This point is only reached when nextPollingTime is later than currentTime, so
                // the span is positive and the uint cast keeps its value. For example, next
                // polling at 10:30 and now at 10:00 gives 1,800,000 ms.
                TimeSpan timeSpan = nextPollingTime - currentTime;
                uint remaindTime = (uint)timeSpan.TotalMilliseconds;
                FSLogger.Info("[CBHome] remaind time = %d1", remaindTime);
                ViewModel.Instance.RestartUpdateAllDataTimer(remaindTime);
                ContinueWatchingMgr.Instance.GetCPList();
            }
            catch (Exception e)
            {
                FSLogger.Error("[CBHome] Exception: %s1", e.Message);
                Instance.FetchDataSRM();
            }
        }


        /// <summary>
        /// A null or empty cache entry leaves DedicatedList as it was; it is cleared only when
        /// there is a new list to put in its place.
        /// </summary>
        private void GetDedicatedCacheList()
        {
            try
            {
                string dedicatedIds = CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_DEDICATED_LIST);
                if(String.IsNullOrEmpty(dedicatedIds) == false)
                {
                    ViewModel.DedicatedList.Clear();
                    // StringSplitOptions.None keeps empty entries, so "a||b" yields three ids:
                    // "a", "" and "b", and all three are added.
                    var dedicated_row_info = new System.Collections.Generic.List<string>(dedicatedIds.Split("|", StringSplitOptions.None));

                    for (int i = 0; i < dedicated_row_info.Count; i++)
                    {
                        FSLogger.Info("[CBHome] dedicated id = %s1", dedicated_row_info[i]);
                        ViewModel.DedicatedList.Add(dedicated_row_info[i]);
                    }
                    FSLogger.Info("[CBHome] cache DedicatedList count = %d1", ViewModel.DedicatedList.Count);
                }

            }
            catch (Exception e)
            {
                FSLogger.Error("[CBHome] Exception is: " + e.Message);
            }
        }


        /// <summary>
        /// Returns silently when the disclaimer is not agreed or the server may not be contacted;
        /// directFetch is passed on to FetchDataSA unchanged.
        /// </summary>
        public void FetchDataSRM(bool directFetch = false)
        {
            if (false == CommonFunctions.Instance.CheckDisclaimer())
            {
                FSLogger.Error("[CBHome] CheckDisclaimer false");
                return;
            }

            if (false == IsPossibleToRequestServer())
            {
                FSLogger.Error("[CBHome] IsPossibleToRequestServer false");
                return;
            }
            FSLogger.Info("[CBHome] direct call fetchdata");
            serverAPI.FetchDataSA(null, directFetch);
        }

        public void FetchHomeDataSRM()
        {
            FSLogger.Info("[CBHome]");
            if (false == CommonFunctions.Instance.CheckDisclaimer())
            {
                FSLogger.Error("[CBHome] CheckDisclaimer false");
                return;
            }

            if (false == IsPossibleToRequestServer())
            {
                FSLogger.Error("[CBHome] Not login to Quavilor Account");
                return;
            }

            // Rather than calling the server directly, the home request is queued in FetchDataMgr
            // as a HOME entry stamped with the current UTC time, with FetchHomeDataSA as the work
            // to run.
            FetchDataMgr.Instance.Add(FetchDataMgr.RECIEVE_TYPE.HOME, null, DateTime.UtcNow,  serverAPI.FetchHomeDataSA,false,"FetchHomeDataSRM");
        }

        /// <summary>
        /// Models after 22 are blocked only when every one of these holds: EnforceLogin is 1,
        /// AccountSigninMandatory is true, the default disclaimer is not 1, the setup wizard is
        /// needed or the wizard mode is "SMARTHUB_SETUP", and SsoLoginStatus is 0. Models up to 22
        /// always return true.
        /// </summary>
        bool IsPossibleToRequestServer()
        {
            if (DeviceInfo.Instance.ProductYear > 22)
            {
                FSLogger.Info("[CBHome] ProductYeear : %d1, NeedSetupWizard : %d2, WizardMode : %s1, SSOLoginStatus : %d3, AccountDefaultDisclaimeragree : %d4",
                    DeviceInfo.Instance.ProductYear, DeviceInfo.Instance.NeedSetupWizard, DeviceInfo.Instance.WizardMode, DeviceInfo.Instance.SsoLoginStatus, DeviceInfo.Instance.AccountDefaultDisclaimeragree);
                FSLogger.Info("[CBHome] AccountSigninMandatory : %s1, EnforceLogin : %d1", DeviceInfo.Instance.AccountSigninMandatory.ToString(), DeviceInfo.Instance.EnforceLogin);
                if (DeviceInfo.Instance.EnforceLogin != 1)
                {
                    return true;
                }
                //강제 로그인 기능을 수행하기 위해서 AccountSigninMandatory 값이 true인 경우,
                if (DeviceInfo.Instance.AccountSigninMandatory == false)
                {
                    return true;
                }
                //Default Agreement 값이 agree이면 로그인하지 않아도 서버와 통신이 가능함
                if (DeviceInfo.Instance.AccountDefaultDisclaimeragree == 1)
                {
                    return true;
                }
                // 마법사 기동 혹은 마법사에서 로그인 유도 화면 진입일 때...
                if (DeviceInfo.Instance.NeedSetupWizard == 1 || DeviceInfo.Instance.WizardMode == "SMARTHUB_SETUP")
                {
                    // 계정이 로그인 되어 있지 않으면, 컨텐츠와 관련된 서버 통신을 시도하지 않는다.
                    if (DeviceInfo.Instance.SsoLoginStatus == 0)
                    {
                        FSLogger.Info("[CBHome] Not login to Quavilor Account");
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// The server call runs inside a delegate handed to the worker-thread manager. The delegate
        /// ignores its argument and returns null, and unlike the fetches above it skips the
        /// disclaimer and login checks.
        /// </summary>
        public void FetchPreferDataSRM()
        {
            CBThreadMgr.Instance.SendTaskToWorkerThread((o) =>
            {
                serverAPI.FetchPreferCPDataSA(null, false);
                return null;
            });
            FSLogger.Info("[CBHome] FetchPreferData End");
        }
        public void SendPreferDataSRM()
        {
            CBThreadMgr.Instance.SendTaskToWorkerThread((o) =>
            {

                serverAPI.SendPreferCPDataSA(null, false);
                return null;
            });
            FSLogger.Info("[CBHome] SendPreferData End");
        }

        /// <summary>
        /// Both the next-polling time and the category id list must be non-empty; either one
        /// missing makes the caller refetch everything.
        /// </summary>
        bool CheckCacheDataValid()
        {
            if (string.IsNullOrEmpty(CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_NEXT_POLLING)))
            {
                FSLogger.Error("[CBHome] nextPolling invalid!!!");
                return false;
            }

            if (string.IsNullOrEmpty(CBLocalStorage.Instance.GetItem(CommonDefines.CACHE_CATEGORY_ID_LIST)))
            {
                FSLogger.Error("[CBHome] homeData invalid!!!");
                return false;
            }

            return true;
        }
    }
}
