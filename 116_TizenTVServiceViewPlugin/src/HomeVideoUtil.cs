/*
 * Static helpers that the view plugin uses to ask the TV service layer about the current picture
 * (source, AV status, resolution, source state), ATSC 3.0 certificate state, CI scrambling, rating
 * and PIN locks and several config flags. Most calls open a short-lived service control from
 * TVServiceAPI for the main profile inside a using block, read one value by ref, log it and return
 * it, or return a fixed fallback when the call fails. Two product feature values are read from
 * system config once and cached in nullable static fields. Two queries run through FSTimeoutCall
 * with a 5000 limit so a stalled service cannot block the caller indefinitely.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVWindowControl;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.System.Config;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;

using NUI = Tizen.NUI;
using TVService = Tizen.TV.Broadcast.TVService;

using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.TV.Service.ViewPlugin
{
    public static class HomeVideoUtil
    {
        // system vconf
        public static readonly string VCONF_CI_STATUS_VALID = "db/commoninterface/ci_status_valid";
        /// <summary>
        /// Config keys read through FSConfigAdapter; CheckCIValid combines the CI and NAGSAM flags
        /// with the AV status, and GetNoSignalWithLoadingFlag reads the no-signal key.
        /// </summary>
        public static readonly string VCONF_NAGSAM_STATUS_VALID = "memory/nagsam_status_valid";
        public static readonly string VCONF_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        public static readonly string VCONF_NOSIGNAL_WITH_LOADING = "db/tv-viewer/replace_nosignal_with_loading";
        public static readonly uint STB_AUTO_PLAY_DELAY_TIME = 2000;
        public static readonly uint NO_SIGNAL_DISPLAY_DELAY_TIME = 1000;

        /// <summary>
        /// Lazy caches for the feature values below; null means not read yet, and they are set only
        /// after a successful read, so a failed read is retried on the next access.
        /// </summary>
        private static int? numOfCI = null;
        private static bool? isInsecureChannelSupport = null;

        /// <summary>
        /// Returns the cached CI count, reading it from system config on first use; an exception
        /// yields 0 without caching, which CheckCIValid treats as having no CI.
        /// </summary>
        public static int GetNumberOfCI
        {
            get
            {
                if (numOfCI == null)
                {
                    try
                    {
                        int count = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/product.num_of_ci");
                        FSLogger.DebugC("[num_of_ci|%d1]", count);
                        numOfCI = count;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[NumberOfHdmi] - %s1", e.Message);
                        return 0;
                    }
                }
                return numOfCI.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Returns the cached feature flag; when reading it throws, the getter reports true for
        /// that call and leaves the cache empty so the next access reads again.
        /// </summary>
        public static bool IsInsecureChannelSupport
        {
            get
            {
                if (isInsecureChannelSupport == null)
                {
                    try
                    {
                        bool tmp = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/tvviewer.insecure_channel_support");
                        FSLogger.DebugC("[insecure_channel_support|%s1]", tmp ? "T" : "F");
                        isInsecureChannelSupport = tmp;
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsInsecureChannelSupport] - %s1", e.Message);
                        return true;
                    }
                }
                return isInsecureChannelSupport.GetValueOrDefault();
            }
        }

        /// <summary>
        /// Opens a source control for the given sub id and returns the current source only when the
        /// call returns 1; any other return value or an exception gives Source.Unknown.
        /// </summary>
        public static Source GetCurrentSource(ushort subid = 0)
        {
            try
            {
                using (new CheckDeadlock("GetCurrentSourceInfo", nameof(GetCurrentSource)))
                using (ISourceControl service = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, subid))
                {
                    Source source = Source.Unknown;
                    int ret = service.GetCurrentSourceInfo(ref source);
                    FSLogger.ErrorC("GetCurrentSourceInfo(Profile Main, subID:%d1) ret: %d2, curSource: %s1", subid, ret, FSLogger.GetEnumName(source));
                    if (ret == 1)
                    {
                        return source;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return Source.Unknown;
        }

        /// <summary>
        /// True only when the insecure-channel feature is on and the current service is ATSC 3.0
        /// with an invalid certificate; the feature check runs first, so the service is not queried
        /// when the feature is off.
        /// </summary>
        public static bool CheckIsATSC3InsecureChannel()
        {
            if (!IsInsecureChannelSupport)
                return false;

            if (IsATSC3CertificateInvalid())
                return true;

            return false;
        }

        /// <summary>
        /// Fetches the ATSC feature flag and certificate validity of the current service in one
        /// GetCurrentServiceInfo call, run under a 5000 timeout.
        /// </summary>
        public static bool IsATSC3CertificateInvalid()
        {
            try
            {
                using (ServiceData sdata = new ServiceData())
                {
                    int ret = 0;
                    // The lambda writes ret and fills sdata through closure capture, so both are
                    // read only after Run reports completion.
                    bool isTimeoutCheck = FSTimeoutCall.Run<object>((obj) =>
                    {
                        using (IServiceNavigation service = TVServiceAPI.Instance().CreateServiceNavigation(Profile.Main, 0))
                        {
                            CriteriaHelper cri = new CriteriaHelper();
                            cri.Fetch((int)ServiceDataTag.FlagATSCFeatures);
                            cri.Fetch((int)ServiceDataTag.ATSC30CertValid);
                            ret = service.GetCurrentServiceInfo(cri, sdata);
                        }
                    }, null, 5000);

                    // Time out..
                    if (!isTimeoutCheck)
                    {
                        FSLogger.ErrorC("GetCurrentServiceData Timeout");
                        return false;
                    }
                    else if (ret != (int)TVService.Types.TvServiceError.EndOfOperation)
                    {
                        FSLogger.ErrorC("Failed GetCurrentServiceInfo. ret[%d1]", ret);
                        return false;
                    }
                    else if (sdata == null)
                    {
                        FSLogger.ErrorC("GetCurrentServiceInfo ServiceData is null");
                        return false;
                    }
                    var flag = sdata.Get(ServiceDataTag.FlagATSCFeatures);
                    var valid = sdata.Get(ServiceDataTag.ATSC30CertValid);
                    if (flag == null || valid == null)
                    {
                        FSLogger.ErrorC("Failed to get data");
                        return false;
                    }
                    FSLogger.DebugC("FlagATSC3_0: %s1, ATSC30CertValid: %s2", flag.ToString(), valid.ToString());
                    // Example: flag 1 with valid 0 gives true; flag 1 with valid 1, or flag 0 with
                    // any valid, gives false.
                    bool isATSC3 = (int)flag == 1;
                    bool isInvalid = (int)valid == 0;
                    return (isATSC3 && isInvalid);
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        /// <summary>
        /// Returns the negation of the watch-invalid-certificate status, so true means the user has
        /// not chosen to watch the service despite its invalid certificate.
        /// </summary>
        public static bool CheckATSC3ServiceCertWatchStatus()
        {
            bool watchInvalidCert = false;
            using (IAVControl avService = TVServiceAPI.Instance().CreateAVControl(Profile.Main))
            {
                int ret = avService.GetATSC3ServiceCertWatchStatus(ref watchInvalidCert);
                // A return below EndOfOperation counts as failure and gives true, the same answer
                // as when no invalid-certificate watching is recorded.
                if (ret < (int)TVService.Types.TvServiceError.EndOfOperation)
                {
                    FSLogger.ErrorC("can't get the status that user watch ATSC 3.0 service with invalid certificates");
                    return true;
                }
                FSLogger.DebugC("watchInvalidCert: %s1", watchInvalidCert ? "T" : "F");
            }
            return !watchInvalidCert;
        }

        /// <summary>
        /// Reports whether scrambling is not blocking the picture because of CI; sets without CI
        /// slots always pass.
        /// </summary>
        public static bool CheckCIValid()
        {
            if (GetNumberOfCI <= 0)
            {
                return true;
            }

            TVService.Types.AVStatus avStatus = HomeVideoUtil.GetAVStatus();
            FSConfigAdapter.GetInstance().GetConfigBool(VCONF_CI_STATUS_VALID, out bool ciValid);
            FSConfigAdapter.GetInstance().GetConfigBool(VCONF_NAGSAM_STATUS_VALID, out bool nagsamValid);
            FSLogger.InfoC("avStatus: %s1, ciValid: %s2, nagsamValid: %s3", FSLogger.GetEnumName(avStatus), ciValid ? "T" : "F", nagsamValid ? "T" : "F");

            // Fails only when the screen is scrambled and at least one of the two validity flags
            // is false; a scrambled screen with both flags true, or any other AV status, passes.
            if (avStatus == TVService.Types.AVStatus.ScreenScrambled && (!ciValid || !nagsamValid))
            {
                FSLogger.DebugC("ci status is false and avStatus is scrambled");
                return false;
            }

            return true;
        }

        public static bool GetNoSignalWithLoadingFlag()
        {
            // Uses a non-short-circuit AND of the read result and the value, so the flag is true
            // only when the read succeeded and the stored value is true.
            return FSConfigAdapter.GetInstance().GetConfigBool(VCONF_NOSIGNAL_WITH_LOADING, out bool loading) & loading;
        }

        public static TVService.Types.SourceState GetSourceState()
        {
            // Starts as -1 cast to SourceState; the return code is only logged, so if the service
            // leaves the value unchanged the caller receives this -1.
            TVService.Types.SourceState res = (TVService.Types.SourceState)(-1);
            using (new CheckTime("GetSourceState", nameof(GetSourceState)))
            using (ISourceControl service = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
            {
                int ret = service.GetSourceState(ref res);
                FSLogger.DebugC("sourceState: %s1, ret: %d1", FSLogger.GetEnumName(res), ret);
            }
            return res;
        }

        public static TVService.Types.Resolution GetResolutionState()
        {
            TVService.Types.Resolution res = TVService.Types.Resolution.Unknown;
            using (new CheckTime("GetResolution", nameof(GetResolutionState)))
            using (IAVControl service = TVServiceAPI.Instance().CreateAVControl(Profile.Main, 0))
            {
                // A new ResolutionInformation is passed only to satisfy the call, and its contents
                // are discarded; the return code is only logged.
                int ret = service.GetResolution(ref res, new ResolutionInformation());
                FSLogger.DebugC("resolution: %s1, ret: %d1", FSLogger.GetEnumName(res), ret);
            }
            return res;
        }

        public static TVService.Types.AVStatus GetAVStatus()
        {
            // Defaults to Unknown; as with the other getters, the return code is logged but not
            // checked.
            TVService.Types.AVStatus res = TVService.Types.AVStatus.Unknown;
            using (new CheckTime("GetAVStatus", nameof(GetAVStatus)))
            using (IAVControl service = TVServiceAPI.Instance().CreateAVControl(Profile.Main, 0))
            {
                int ret = service.GetAVStatus(ref res);
                FSLogger.DebugC("avStatus: %s1, ret: %d1", FSLogger.GetEnumName(res), ret);
            }
            return res;
        }

        public static bool GetCurrentTVRatingLockedState()
        {
            bool isRatingLocked = false;
            try
            {
                using (new CheckTime("GetRatingLockState", nameof(GetCurrentTVRatingLockedState)))
                using (IAVControl avService = TVServiceAPI.Instance().CreateAVControl(Profile.Main))
                {
                    int ret = avService.GetRatingLockState(ref isRatingLocked);
                    FSLogger.InfoC("GetRatingLockState. ret: %d1, ratingLocked: %s1", ret, isRatingLocked ? "T" : "F");
                    // Any result other than EndOfOperation forces unlocked, so a failed query
                    // never reports a lock.
                    if (ret != (int)TVService.Types.TvServiceError.EndOfOperation)
                    {
                        FSLogger.ErrorC("GetRatingLockState failed. ret: %d1", ret);
                        isRatingLocked = false;
                    }
                }
                FSLogger.DebugC("Rating Lock: %s1", isRatingLocked ? "locked" : "unlocked");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return isRatingLocked;
        }

        /// <summary>
        /// Asks the Hybridcast TVPlus API for its rating lock; a missing API or an exception yields
        /// false (unlocked).
        /// </summary>
        public static bool GetCurrentTVPlusRatingLockedState()
        {
            bool isTVPlusRatingLocked = false;
            try
            {
                using (new CheckTime("CheckTVPlusRatingLock", nameof(GetCurrentTVPlusRatingLockedState)))
                {
                    ITVPlus hcApi = HybridcastAPIFactory.GetTVPlusAPI();
                    if (hcApi == null)
                    {
                        FSLogger.ErrorC("Can't get TVPlus API.");
                        return false;
                    }
                    isTVPlusRatingLocked = hcApi.CheckTVPlusRatingLock();
                    FSLogger.DebugC("Rating Lock: %s1", isTVPlusRatingLocked ? "locked" : "unlocked");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            return isTVPlusRatingLocked;
        }

        /// <summary>
        /// Reads the temporary child-lock unblock flag under a 5000 timeout; a timeout returns
        /// false, otherwise the value written by the lambda is returned.
        /// </summary>
        public static bool ChannelIsUnlockedByPIN()
        {
            bool unlocked = false;
            bool result = FSTimeoutCall.Run<object>((obj) =>
            {
                using (IRatingUtil service = TVServiceAPI.Instance().CreateRatingUtil(Profile.Main))
                {
                    int ret = service.FlagTempUnblockedValsalinChildLock(ref unlocked);
                    FSLogger.InfoC("ret: %d1, unlocked: %s1", ret, unlocked ? "O" : "X");
                }
            }, null, 5000);

            if (!result)
            {
                FSLogger.ErrorC("Timeout - FlagTempUnblockedZiggoChildLock");
                return false;
            }

            return unlocked;
        }

        /// <summary>
        /// Chooses the auto-play delay from the auto-play type and the model's performance tier;
        /// example: PRS on a low or mid model gives 500, on a high model 300, and Home, External or
        /// any other type gives 1200 or 1000.
        /// </summary>
        public static uint GetAutoPlayTimerForTV()
        {
            switch (CurrentState.AutoPlayTimeForTV)
            {
                case CurrentState.AutoPlayType.PRS:
                    return (uint)((VPGUIDef.LOW_PERF_MODEL || VPGUIDef.MID_PERF_MODEL) ? 500 : 300); //0.5s(low/mid), 0.3s(high)
                case CurrentState.AutoPlayType.TVView:
                    return (uint)((VPGUIDef.LOW_PERF_MODEL || VPGUIDef.MID_PERF_MODEL) ? 1500 : 1200);//1.5s(low/mid), 1.2s(high)
                case CurrentState.AutoPlayType.Home:
                case CurrentState.AutoPlayType.External:
                default:
                    return (uint)((VPGUIDef.LOW_PERF_MODEL || VPGUIDef.MID_PERF_MODEL) ? 1200 : 1000);//1.2s(low/mid), 1.0s(high)
            }
        }

        /// <summary>
        /// Compares against the thread id stored in CurrentState.MainThreadId, so the answer is
        /// correct only after that id has been recorded.
        /// </summary>
        public static bool IsMainThread()
        {
            return CurrentState.MainThreadId == Thread.CurrentThread.ManagedThreadId;
        }

        public static bool IsChannelLockEnabled()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(BoolKey.TV_INFO_USECHANNELLOCK, out bool locked);
            return locked;
        }

        public static bool IsParentalLockEnabled()
        {
            FSConfigAdapter.GetInstance().GetConfigBool(BoolKey.TV_INFO_USEPARENTALLOCK, out bool locked);
            return locked;
        }

        /// <summary>
        /// True only when the current fullscreen app id is non-empty and equals the configured BPI
        /// id; an empty or null app id gives false even if the BPI id is also empty.
        /// </summary>
        public static bool IsCurrentFullScreen()
        {
            FSConfigAdapter.GetInstance().GetConfigStr(StrKey.HOME_CURRENT_FULLSCREEN_APPID, out string currentApp);
            FSConfigAdapter.GetInstance().GetConfigStr(StrKey.HOME_BPI_ID, out string bpId);
            return (!string.IsNullOrEmpty(currentApp) && string.Equals(currentApp, bpId));
        }

        /// <summary>
        /// Packs the component id, click type and focus time into a SelectKPI event dictionary and
        /// sends it through IPCManager, with bpID as the event's target.
        /// </summary>
        public static void SendSelectKPI(string bpID, string id, string clickType, string focusTime)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>{{"type", "SelectKPI"}, {"compID", id}, {"clickType", clickType}, {"focusTime", focusTime}};
            FSLogger.DebugC("compID: %s1", id);
            FSLogger.DebugC("clickType: %s1", clickType);
            FSLogger.DebugC("focusTime: %s1", focusTime);
            Singleton<IPCManager>.GetInstance().SendCommonEvent(dic, bpID);
        }
    }
}
