using System;
using Tizen.TV.Broadcast.Pvr;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    using Source = Tizen.TV.Broadcast.TVService.Types.Source;

    /// <summary>
    /// The recent PIG's helpers: whether and how the home shows, the TV's current source and
    /// service, its time, and the features the recent PIG follows.
    /// </summary>
    public static partial class LiveTVUtil
    {
        /// <summary>The first screen's state (FirstScreenState: 0 hidden, 1 the media category shown, 2 another category).</summary>
        public enum FirstScreenShowStatus
        {
            Hide = 0,
            MediaCategoryShow = 1,
            OtherCategoryShow = 2,
        }

        /// <summary>
        /// The home's show status: from state when given (else the FirstScreenState setting). A
        /// category other than the media category ("d/media.category") counts as another category.
        /// </summary>
        public static FirstScreenShowStatus GetCurrentHomeShowStatus(int state = -1, string category = "", bool print = false)
        {
            if (state == -1)
            {
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FirstScreenState, out state);
            }
            var status = Enum.IsDefined(typeof(FirstScreenShowStatus), state) ? (FirstScreenShowStatus)state : FirstScreenShowStatus.Hide;
            if (status == FirstScreenShowStatus.MediaCategoryShow && !string.IsNullOrEmpty(category) && category != "d/media.category")
            {
                status = FirstScreenShowStatus.OtherCategoryShow;
            }
            if (print)
            {
                FSLogger.InfoC("home show status: %s1 (%d1, %s2)", s1: FSLogger.GetEnumName(status), d1: state, s2: category);
            }
            return status;
        }

        public static bool IsHomeShowState()
        {
            return GetCurrentHomeShowStatus() != FirstScreenShowStatus.Hide;
        }

        public static bool IsHomeHideState()
        {
            return GetCurrentHomeShowStatus() == FirstScreenShowStatus.Hide;
        }

        /// <summary>Whether the TV may change the channel while it records (no service id, no recorder: yes).</summary>
        public static bool IsChChangeAvailableOnRecording(string serviceId)
        {
            if (string.IsNullOrEmpty(serviceId) || !ulong.TryParse(serviceId, out ulong id))
            {
                return true;
            }
            bool enable = true;
            ControlAPI.GetInstance()?.IsChChangeAvailableOnRecording(id, ref enable);
            return enable;
        }

        /// <summary>The home plays the PIG itself (the feature eden.pig_autoplay_support).</summary>
        public static bool IsPIGAutoPlaySupport => ReadFeature("com.quavilor/featureconf/eden.pig_autoplay_support", false);

        /// <summary>The TV has a tuner (the feature product.connectivity.rf_tuner_support; unreadable: yes).</summary>
        public static bool IsTunerSupport => ReadFeature("com.quavilor/featureconf/product.connectivity.rf_tuner_support", true);

        private static bool ReadFeature(string key, bool fallback)
        {
            try
            {
                return Tizen.TV.System.Config.system_info.GetCustomBoolean(key);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("%s1: %s2", s1: key, s2: e.Message);
                return fallback;
            }
        }

        /// <summary>Now in seconds since 1970 (UTC, else this machine's local time).</summary>
        public static long GetCurrentTimeStamp(bool utc)
        {
            return utc ? DateTimeOffset.UtcNow.ToUnixTimeSeconds() : DateTimeOffset.Now.ToUnixTimeSeconds() + (long)DateTimeOffset.Now.Offset.TotalSeconds;
        }

        /// <summary>The language service names are read in: none preferred (the service's default name).</summary>
        public static void GetLanguageCode(out LanguageCode langCode)
        {
            langCode = LanguageCode.Undefined;
        }

        /// <summary>The service the TV shows now (an empty one when it shows none).</summary>
        public static ServiceData GetCurrentServiceData()
        {
            return Singleton<TVServiceManager>.GetInstance().GetCurrentServiceData();
        }

        /// <summary>The source the TV (its screen subid) shows now.</summary>
        public static SourceType GetCurrentSource(ushort subid = 0)
        {
            Source source = Source.None;
            using (var sourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, subid))
            {
                int ret = sourceControl.GetCurrentSourceInfo(ref source);
                FSLogger.DebugC("current source (%d1): %s1, ret %d2", d1: subid, s1: FSLogger.GetEnumName(source), d2: ret);
            }
            return GetSourceType(source);
        }

        /// <summary>The TV service's source as CoBA's source type (Undefined for those CoBA has no name for).</summary>
        public static SourceType GetSourceType(Source source)
        {
            switch (source)
            {
                case Source.DtvMain:
                    return SourceType.DTV;
                case Source.ATV:
                    return SourceType.ATV;
                case Source.AV:
                    return SourceType.AV1;
                case Source.Component:
                    return SourceType.COMP1;
                case Source.Port1HDMI:
                    return SourceType.HDMI1;
                case Source.Port2HDMI:
                    return SourceType.HDMI2;
                case Source.Port3HDMI:
                    return SourceType.HDMI3;
                case Source.Port4HDMI:
                    return SourceType.HDMI4;
                case Source.DpMediaTV:
                    return SourceType.MediaTuner;
                default:
                    return SourceType.Undefined;
            }
        }
    }
}
