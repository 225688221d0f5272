/*
 * Selects and starts home-screen preview content. It sets a preview source, launches the viewer
 * app with launch data, and can then send a set-top box channel key or fire an HTTP GET.
 * SelectContent first checks the auto-tune and full-screen state, may switch the TV mode for TV
 * Plus items, and calls ChangeSource. After that it follows up only when the content was not
 * already played and auto-tune is off. PlayContent is a separate path that sets the preview source
 * per action type and pushes channel numbers or HTTP requests. Channel strings go through
 * DecodeChToMajorMinor, and HTTP calls are fire-and-forget.
 */
using System;
using System.Net.Http;
using System.Globalization;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using Tizen.TV.System.Mbr;
using TuneTypes = Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// One shared instance is reached through Singleton&lt;TuneManager&gt;; the only field is a
    /// constant timeout, so calls share no mutable state.
    /// </summary>
    class TuneManager : Singleton<TuneManager>
    {
        /// <summary>
        /// Set preview source and change channel
        /// </summary>
        public void PlayContent(ActionType actionType, TuneTypes.Source sourceType, string actionData)
        {
            // Every exception from parsing or service calls below ends in this catch and is
            // logged, so PlayContent never throws to its caller.
            try
            {
                FSLogger.CheckTimeC("[Before] ActionType: %s1, SourceType: %s2, ActionData: %s3",
                    actionType, sourceType, actionData);

                switch (actionType)
                {
                    // Tuner requests always use DtvMain and ignore sourceType; actionData is
                    // passed as the ID and parsed as a ulong, so non-numeric data throws and lands
                    // in the catch.
                    case ActionType.TunnerRequest:
                        SetPreviewSource(TuneTypes.Source.DtvMain, actionData);
                        break;

                    case ActionType.MbrRequest:
                        // The preview source is set without an ID, and a channel is then sent only
                        // when data exists; for example "7-2" decodes to major 7, minor 2 and is
                        // sent with the source's integer value.
                        SetPreviewSource(sourceType);
                        if (!string.IsNullOrEmpty(actionData))
                        {
                            DecodeChToMajorMinor(actionData, out var major, out var minor);
                            FSLogger.InfoC("SendChannelNumberWithSourceTypeNoChangeSource %s1, %d1-%d2",
                                major, minor, sourceType);
                            Mbr.SendChannelNumberWithSourceTypeNoChangeSource(major, minor, (int) sourceType);
                        }
                        break;

                    case ActionType.HttpRequest:
                        SetPreviewSource(sourceType);
                        if (!string.IsNullOrEmpty(actionData))
                        {
                            // Not awaited, so PlayContent logs "[After]" and returns before any
                            // response arrives.
                            DoHttpRequestAsync(actionData);
                        }
                        break;

                    // Action types not listed in this switch fall through with no source change,
                    // only the two log lines.
                    case ActionType.Unknown:
                        SetPreviewSource(sourceType);
                        break;
                }

                FSLogger.CheckTimeC("[After] ActionType: %s1, SourceType: %s2, ActionData: %s3",
                    actionType, sourceType, actionData);
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// 10000 ms is 10 seconds, well below HttpClient's 100-second default.
        /// </summary>
        private readonly int HTTP_REQUEST_TIMEOUT_MS = 10000; // Default HttpClient timeout is 100sec

        /// <summary>
        /// Select content which action_type and action_data
        /// </summary>
        public bool SelectContent(HomeVideoSourceData data, bool isPlayed, bool autoTune)
        {
            FSLogger.InfoC("ActionType: %s1, Source: %s2/%s3, isTVPlus: %s4",
                data.action_type, data.source, data.mbrIndex, data.isTVPlus ? "T" : "F");
            FSLogger.InfoC("ActionData: %s1, autoTune: %s2, isPlayed: %s3",
                data.action_play_url, autoTune ? "T" : "F", isPlayed ? "T" : "F");

            // This guard runs before SetToDefaultTime, so it sees the previous auto-tune time;
            // when that is still default and Home is not full screen, nothing is launched and
            // false is returned.
            if (Singleton<AutoTuneTimeManager>.GetInstance().IsDefaultAutoTuneTime() && !HomeVideoUtil.IsCurrentFullScreen())
            {
                FSLogger.ErrorC("SKip to select [%s1|%s2]. current full screen app is not Home",
                    data.source, data.action_play_url);
                return false;
            }

            Singleton<AutoTuneTimeManager>.GetInstance().SetToDefaultTime();

            if (data.isTVPlus && data.HasValidActionPlayUrl())
            {
                // The TV mode is switched before ChangeSource, so the viewer launches in a mode
                // that has the channel; the bool result is ignored.
                CheckAndChangeTvModeForTVPlus(data);
            }

            // autoTune is passed as ChangeSource's retry flag, so auto-tuned selections use the
            // retrying, result-checking launch.
            ChangeSource(data, isPlayed, autoTune);

            if (isPlayed)
            {
                // DO NOT send channel key!!!
                FSLogger.ErrorC("Do NOT Send Channel KEY. %s1, %s2/%s3, %s4, autoTune: %s5",
                    data.action_type, data.source, data.mbrIndex, data.action_play_url, autoTune ? "T" : "F");
                // Already-played content still relaunches the viewer above, but returns here
                // without a channel key or HTTP request.
                return true;
            }

            // Follow-up actions need both a valid play URL and a manual (non-auto) selection.
            if (data.HasValidActionPlayUrl() && !autoTune)
            {
                switch (data.action_type)
                {
                    case ActionType.MbrRequest:
                        DecodeChToMajorMinor(data.action_play_url, out var major, out var minor);
                        // Negative minors are clamped, e.g. "5--1" decodes to 5 and -1 and is sent
                        // as 5-0.
                        minor = (minor < 0) ? 0 : minor;
                        Singleton<Tizen.TV.Service.CoBA.Core.Manager.MbrManager>.GetInstance()
                            .SendSTBChannelKey((SourceType)data.source, major, minor);
                        break;
                    case ActionType.HttpRequest:
                        DoHttpRequestAsync(data.action_play_url);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Set preview source
        /// </summary>
        private bool SetPreviewSource(TuneTypes.Source source, string actionID = "")
        {
            // Any source whose integer value is negative is rejected before a source control is
            // created.
            if ((int) source <= -1)
            {
                FSLogger.ErrorC("Invalid source type. Do not SetPreviewSource! [%s1]", source);
                return false;
            }

            // Disposing CheckTime at the end of this block records how long the whole call took.
            using (new CheckTime(string.Format("SetPreviewSource {0},{1}", source, actionID)))
            {
                var ret = -1;

                // A source control is created per call and disposed by the using block, even when
                // SetPreviewSource throws.
                using (ISourceControl sourceControl =
                    TVServiceAPI.Instance().CreateSourceControl(TuneTypes.Profile.TV, 0))
                {
                    if (!string.IsNullOrEmpty(actionID))
                    {
                        // actionID is parsed with NumberStyles.Any and the invariant culture;
                        // non-numeric or oversized text throws here, and this method has no catch.
                        ret = sourceControl.SetPreviewSource(source,
                            ulong.Parse(actionID, NumberStyles.Any, CultureInfo.InvariantCulture),
                            "com.quavilor.tv.csfs");
                    }
                    else
                    {
                        ret = sourceControl.SetPreviewSource(source, "com.quavilor.tv.csfs");
                    }

                    FSLogger.InfoC("SetPreviewSource[%s1|%s2], ret[%d1]", source, actionID, ret);
                }

                // Only a service return of exactly 1 counts as success; the -1 default means
                // failure. Callers in this class ignore the bool.
                return ret == 1;
            }
        }

        /// <summary>
        /// Decode Ch : [d1-d1/d1.s1/s1] -> [major/minor]
        /// </summary>
        private void DecodeChToMajorMinor(string chNumber, out int major, out int minor)
        {
            try
            {
                var posHyphen = chNumber.IndexOf("-", StringComparison.InvariantCulture);
                var posPeriod = chNumber.IndexOf(".", StringComparison.InvariantCulture);

                // The checks are "> 0", so a separator must have at least one character before it;
                // "-5" has its hyphen at 0 and falls through to the plain parse. Hyphen is checked
                // before period.
                if (posHyphen > 0)
                {
                    major = int.Parse(chNumber.Substring(0, posHyphen), NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = int.Parse(chNumber.Substring(posHyphen + 1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else if (posPeriod > 0)
                {
                    // "11.1" decodes to major 11, minor 1, and a plain "9" gives 9 and 0.
                    major = int.Parse(chNumber.Substring(0, posPeriod), NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = int.Parse(chNumber.Substring(posPeriod+1), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                else
                {
                    major = int.Parse(chNumber, NumberStyles.Any, CultureInfo.InvariantCulture);
                    minor = 0;
                }
            }
            catch (Exception e)
            {
                // Any parse failure, including a null string, yields 0/0 instead of throwing,
                // which also assigns both out parameters.
                FSLogger.Error(e);
                major = 0;
                minor = 0;
            }
            
            FSLogger.DebugC("chNumber[%s1] --> major[%d1], minor[%d2]", chNumber, major, minor);
        }

        /// <summary>
        /// async void lets callers fire and forget, but they cannot observe failures, so every
        /// exception must be caught and logged inside.
        /// </summary>
        private async void DoHttpRequestAsync(string url)
        {
            FSLogger.ErrorC("[HTTP RequestAsync] %s1", url);

            try
            {
                // A new client is created and disposed for each request, with the 10-second
                // timeout applied.
                using (var httpClient = new HttpClient {Timeout = TimeSpan.FromMilliseconds(HTTP_REQUEST_TIMEOUT_MS)})
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Get, url))
                    {
                        // Only the status code is logged; the response body is not read.
                        HttpResponseMessage response = await httpClient.SendAsync(request);
                        
                        FSLogger.ErrorC("[HTTP RESPONSE] StatusCode: %s1", response.StatusCode);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// For TV Plus contents
        /// If tvmode(source) is changed, then it does NOT have channel list(channel list is empty)
        /// Therefore, this method used to change only tvmode(source) without channel list change.
        /// </summary>
        private bool CheckAndChangeTvModeForTVPlus(HomeVideoSourceData data)
        {
            // Without the current mode there is nothing to compare, so the method gives up with
            // false.
            if (!Singleton<TVServiceManager>.GetInstance().GetCurrentTvMode(out var currentTvMode))
            {
                FSLogger.ErrorC("Failed to get current tvmode");
                return false;
            }

            TuneTypes.TvMode tvModeHavingChannels = null;
            // Antenna and service modes supplied in the data take precedence; otherwise the
            // service manager is asked for the TV Plus mode, which may leave the value null.
            if (data.TVPlusAntennaMode != TuneTypes.AntennaMode.UNKNOWN &&
                data.TVPlusServiceMode != TuneTypes.ServiceMode.UNKNOWN)
            {
                tvModeHavingChannels = new TuneTypes.TvMode(data.TVPlusAntennaMode, data.TVPlusServiceMode);
            }
            else
            {
                // IP tvmode will not be changed
                Singleton<TVServiceManager>.GetInstance()
                    .GetTvModeForSourceChange(TVSourceType.TVPlus, out tvModeHavingChannels);
            }

            // When no mode was found or it already matches, no switch happens and false is
            // returned, so false means either failure or nothing to do.
            if (tvModeHavingChannels != null && currentTvMode != tvModeHavingChannels)
            {
                FSLogger.ErrorC("TvMode for %s1: %s2/%s3",
                    data.action_play_url, tvModeHavingChannels.antennaMode, tvModeHavingChannels.serviceMode);

                // The lambda writes this captured variable; it stays 0 if the call times out
                // before SetTvMode returns.
                var success = 0;
                // The navigation work runs under a 5000 ms limit; the param argument is null and
                // unused.
                var timeoutRet = FSTimeoutCall.Run<object>(param =>
                {
                    using (IServiceNavigation serviceNavigation =
                        TVServiceAPI.Instance().CreateServiceNavigation(TuneTypes.Profile.TV, 0))
                    {
                        // A numeric play URL is treated as a service ID, so the mode is set and
                        // that service tuned in one call; otherwise only the mode changes.
                        if (ulong.TryParse(data.action_play_url, global::System.Globalization.NumberStyles.Any,
                            global::System.Globalization.CultureInfo.InvariantCulture, out ulong serviceID))
                        {
                            FSLogger.ErrorC("SetTvMode %s1, %s2 and tune to %s3",
                                tvModeHavingChannels.antennaMode, tvModeHavingChannels.serviceMode,
                                serviceID.ToString());

                            success = serviceNavigation.SetTvMode(tvModeHavingChannels, serviceID, DB.PACKAGE_NAME);
                        }
                        else
                        {
                            FSLogger.ErrorC("SetTvMode to %s1, %s2",
                                tvModeHavingChannels.antennaMode, tvModeHavingChannels.serviceMode);

                            success = serviceNavigation.SetTvMode(tvModeHavingChannels, DB.PACKAGE_NAME);
                        }
                    }
                }, null, 5000);

                // Success needs both a return of 1 and completion within the timeout.
                if (success != 1 || !timeoutRet)
                {
                    FSLogger.ErrorC("Fail to SetTvMode. ret: %d1, timeoutRet: %s1", success, timeoutRet ? "T" : "F");
                    return false;
                }

                return true;
            }

            return false;
        }

        private void ChangeSource(HomeVideoSourceData data, bool isPlayed, bool retry = false)
        {
            // An undefined source is skipped only for content not yet played; already-played
            // content still relaunches.
            if (!isPlayed && data.source == TuneTypes.Source.Undefined)
            {
                FSLogger.ErrorC("SourceType is Undefined !!!");
                return;
            }

            FSLogger.ErrorC("Changing Source >>>>> %s1/%s2 (isTVPlus:%s3, action_play_url: %s4)", 
                data.source, data.mbrIndex, data.isTVPlus ? "T" : "F", data.action_play_url);

            var launchData = data.GetLaunchData();

            // This forced-boost flag is added to every launch, retried or not.
            launchData.Add("__K_EX_FORCE_BOOST", "enable");

            if (retry)
            {
                // At most two launch attempts. If the first is rejected while Home stays full
                // screen, the count drops to 1 and one more attempt runs; a second rejection ends
                // the loop without HbbTV.
                int retryCount = 2;
                while (retryCount > 0)
                {
                    if (AppLauncher.LaunchAppWithResult("org.tizen.tv-viewer", launchData, false))
                    {
                        if (CheckTargetSourceIsTVPlus(data))
                        {
                            LaunchHbbTV();
                        }

                        break;
                    }

                    // When Home is no longer full screen, retrying stops because the launch is not
                    // expected to succeed.
                    if (!HomeVideoUtil.IsCurrentFullScreen())
                    {
                        FSLogger.ErrorC("Current full screen is not home!");
                        break;
                    }

                    FSLogger.ErrorC("[%d1] Launch Reject!!!", retryCount);
                    retryCount--;
                }
            }
            else
            {
                // No result is checked on this path, so HbbTV is started for TV Plus targets even
                // if the viewer launch failed.
                AppLauncher.LaunchApp("org.tizen.tv-viewer", launchData, false);
                if (CheckTargetSourceIsTVPlus(data))
                {
                    LaunchHbbTV();
                }
            }
        }

        private static void LaunchHbbTV()
        {
            try
            {
                // The launch request carries one extra-data flag and is sent asynchronously with
                // no reply callback; any exception is only logged by message.
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.hbbtv";
                appControl.ExtraData.Add("TVPLUS_APP_DIRECT_LAUNCH", "enable");
                AppControl.SendLaunchRequestAsync(appControl, null);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Exception: %s1", e.Message);
            }
        }

        private static bool CheckTargetSourceIsTVPlus(HomeVideoSourceData data)
        {
            // The isTVPlus flag decides first; only an undefined source falls back to comparing
            // the stored last-service value with "vc-service".
            if (data.isTVPlus)
            {
                return true;
            }
            else if (data.source == TuneTypes.Source.Undefined)
            {
                var lastService = Vconf.GetString("db/boot/last_service");
                if (lastService.Equals("vc-service"))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
