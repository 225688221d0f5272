/*
 * Public face of MbrManager: queries over the cached MBR activities, direct MBR lookups and
 * set-top-box key sending. Cache queries look up entries by SourceType and activity index. Direct
 * lookups such as last-STB info, activity index and power sync call Mbr inside FSTimeoutCall.Run
 * with a 5000 ms bound and return Undefined, Invalid or null on timeout or error. Key sends first
 * confirm the target is the current source through CheckCurrentSource. If it is not, the request
 * is stored as the single deferredJob, which the config-change handler replays.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;
using Tizen.TV.System.Mbr;
using TVService = Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public sealed partial class MbrManager : Singleton<MbrManager>, IConfigStrListener
    {
        /// <summary>
        /// Upper bound in milliseconds for each MBR call made through FSTimeoutCall.Run, including
        /// any IR delay slept inside it.
        /// </summary>
        private const int MBR_TIMEOUT = 5000;
        /// <summary>
        /// Upper bound in milliseconds for querying the TV service's current source in
        /// CheckCurrentSource.
        /// </summary>
        private const int SOURCE_CHANGE_TIMEOUT = 5000;

        private static int? cxCoreIRDelay;
        /// <summary>
        /// Read once from system_info and cached in cxCoreIRDelay. If the read throws, 75 is
        /// returned without caching, so the next access tries the read again.
        /// </summary>
        private static int CXCoreIRDelay
        {
            get
            {
                if (cxCoreIRDelay == null)
                {
                    try
                    {
                        cxCoreIRDelay = system_info.GetCustomInt("com.quavilor/featureconf/cx_core.ir.stb_ott_delay");
                        FSLogger.DebugC("[cx_core.ir.stb_ott_delay|{0}]", cxCoreIRDelay);
                    }
                    catch (Exception ex)
                    {
                        FSLogger.ErrorC("Exception:[cxCoreIRDelay] - {0}", ex.Message);
                        return 75; // Default value
                    }
                }
                return (int)cxCoreIRDelay;
            }
        }

        /// <summary>
        /// Duplicates are not checked. Registering the same handler twice gives two entries and two
        /// notifications per event.
        /// </summary>
        public void RegisterEventHandler(IMbrStateChangedListener handler)
        {
            lock (listMbrStateChangedNotify)
            {
                listMbrStateChangedNotify.Add(new WeakReference<IMbrStateChangedListener>(handler));
                FSLogger.Debug("RegisterEventHandler {0} Total : {1}", handler, listMbrStateChangedNotify.Count);
            }
        }

        public void UnregisterEventHandler(IMbrStateChangedListener handler)
        {
            lock (listMbrStateChangedNotify)
            {
                // Removes every entry whose target is the handler, then every entry whose target
                // has been collected. This is the only place dead weak references are pruned.
                listMbrStateChangedNotify.RemoveAll((WeakReference<IMbrStateChangedListener> item) => item.Get() == handler);
                listMbrStateChangedNotify.RemoveAll((WeakReference<IMbrStateChangedListener> item) => item.Get() == null);

                FSLogger.Debug("UnregisterEventHandler {0} Total : {1}", handler, listMbrStateChangedNotify.Count);
            }
        }

        /// <summary>
        /// A source counts as available when the cache holds an entry list for it, even an empty
        /// one.
        /// </summary>
        public bool IsAvailable(SourceType source)
        {
            if (cache.Get(source) != null)
            {
                FSLogger.Debug("[IsAvailable] {0} is available !!!!", FSLogger.GetEnumName(source));
                return true;
            }
            else
            {
                FSLogger.Debug("[IsAvailable] {0} is NOT available !!!!", FSLogger.GetEnumName(source));
                return false;
            }
        }

        public bool IsAvailable(int hdmiPort)
        {
            return IsAvailable(SourceTypeConverter.GetHdmiSourceType(hdmiPort));
        }

        public string GetActivityName(SourceType source)
        {
            return null;
        }

        /// <summary>
        /// Scans the source's cached entries and returns the name of the first one with a matching
        /// activity index. Returns null if the source is not cached or no index matches.
        /// </summary>
        public string GetActivityName(SourceType source, int mbrActivityIndex)
        {
            List<MbrCacheEntry> entryList = cache.Get(source);
            if (entryList != null)
            {
                foreach (MbrCacheEntry eachEntry in entryList)
                {
                    if (eachEntry.ActivityIndex == mbrActivityIndex)
                    {
                        return eachEntry.ActivityName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same lookup as GetActivityName, but returns the matching entry's supported-key map, or
        /// null.
        /// </summary>
        public bool[] GetSupportedKeyMap(SourceType source, int mbrActivityIndex)
        {
            List<MbrCacheEntry> entryList = cache.Get(source);
            if (entryList != null)
            {
                foreach (MbrCacheEntry eachEntry in entryList)
                {
                    if (eachEntry.ActivityIndex == mbrActivityIndex)
                    {
                        return eachEntry.SupportedKeyMap;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The first cached OtherOCP entry's activity name serves as the optical source's brand
        /// name. Returns null when the list is absent or empty.
        /// </summary>
        public string GetOpticalSourceName()
        {
            List<MbrCacheEntry> opticalList = cache.Get(SourceType.OtherOCP);

            if (opticalList != null && opticalList.Count > 0)
            {
                FSLogger.Debug("Brand Name: {0}", opticalList[0].ActivityName);
                return opticalList[0].ActivityName;
            }
            else
            {
                FSLogger.Debug("There is no optical source");
                return null;
            }
        }

        /// <summary>
        /// Returns SourceType.Undefined on timeout, on a null activity info or on any exception.
        /// Otherwise the activity's video source is cast to SourceType.
        /// </summary>
        public SourceType GetLastConfiguredSTB()
        {
            ActivityInfoUnit activityInfoUnit = null;

            bool isTimeout = false;

            try
            {
                isTimeout = FSTimeoutCall.Run<object>(
                    o =>
                    {
                        Mbr.GetActivityInfoForLastStb(out activityInfoUnit);
                    },
                    null,
                    MBR_TIMEOUT);

                if (!isTimeout)
                {
                    FSLogger.Error("Timeout MBR GetActivityInfoForLastStb");

                    return SourceType.Undefined;
                }

                if (activityInfoUnit == null)
                {
                    FSLogger.Debug("infoUnit is null");
                    return SourceType.Undefined;
                }
            }
            catch (Exception)
            {
                FSLogger.Debug("FAILED to get MBR Activity Info => source : Last STB");
                return SourceType.Undefined;
            }

            return (SourceType)activityInfoUnit.videoSource;
        }

        /// <summary>
        /// Both out parameters are assigned on every path. Timeout or exception yields Undefined
        /// and Invalid, and the locals are copied out only when the call finished in time.
        /// </summary>
        public void GetLastConfiguredSTBInfo(out SourceType sourceType, out SourceMbrActivityIndex activityIndex)
        {
            try
            {
                SourceType type = SourceType.Undefined;
                SourceMbrActivityIndex index = SourceMbrActivityIndex.Invalid;

                bool isTimeout = FSTimeoutCall.Run<object>(
                    o =>
                    {
                        Mbr.GetActivityInfoForLastStb(out ActivityInfoUnit infoUnit);
                        type = (SourceType)infoUnit.videoSource;
                        index = (SourceMbrActivityIndex)infoUnit.activityIndex;
                    },
                    null,
                    MBR_TIMEOUT);

                if (!isTimeout)
                {
                    FSLogger.Error("Timeout MBR GetActivityInfoForLastStb");

                    sourceType = SourceType.Undefined;
                    activityIndex = SourceMbrActivityIndex.Invalid;
                }
                else
                {
                    sourceType = type;
                    activityIndex = index;
                }
            }
            catch (Exception)
            {
                FSLogger.Debug("FAILED to get MBR Activity Info => source : Last STB");

                sourceType = SourceType.Undefined;
                activityIndex = SourceMbrActivityIndex.Invalid;
            }
        }

        /// <summary>
        /// Returns 0 when the last STB is not a valid HDMI source, including Undefined.
        /// </summary>
        public int GetLastConfiguredSTBPort()
        {
            SourceType source = GetLastConfiguredSTB();
            if (SourceManager.GetInstance().IsValidHdmiSource(source))
            {
                return SourceTypeConverter.GetHdmiPortIndex(source);
            }

            return 0;
        }

        private enum SendKeyType
        {
            StbFunction,
            StbChannel,
            None
        };

        /// <summary>
        /// A key request waiting for a source switch. Param[0] holds the MbrKeyIndex or channel
        /// major, and Param[1] the channel minor.
        /// </summary>
        private class DeferredSendKey
        {
            public SourceType SourceType;
            public SendKeyType Type = SendKeyType.None;
            public object[] Param = new object[2];
        };

        private MbrCache cache = null;

        /// <summary>
        /// Holds at most one pending key request; each new deferral replaces the previous one.
        /// Cleared when a key is sent directly or after a replay.
        /// </summary>
        DeferredSendKey deferredJob = null;

        /// <summary>
        /// If the source is not current yet, the key is only stored and sent later from the
        /// config-change handler. If it is current, any older deferred key is discarded first, so
        /// it cannot be sent after this one.
        /// </summary>
        public void SendSTBFunctionKey(SourceType source, MbrKeyIndex keyIndex)
        {
            if (!CheckCurrentSource(source))
            {
                FSLogger.Error("Source is changing. Set deferred job to wait for source changed.");

                // Deferred Job
                deferredJob = new DeferredSendKey();
                deferredJob.Type = SendKeyType.StbFunction;
                deferredJob.SourceType = source;
                deferredJob.Param[0] = keyIndex;
            }
            else
            {
                deferredJob = null;
                SendFunctionKey(source, keyIndex);
            }
        }

        /// <summary>
        /// Follows the same defer-or-send rule as SendSTBFunctionKey; a plain channel number
        /// defaults minor to 0.
        /// </summary>
        public void SendSTBChannelKey(SourceType source, int channelMajor, int channelMinor = 0)
        {
            if (!CheckCurrentSource(source))
            {
                FSLogger.Error("Source is changing. set deferred job.");

                // Deferred Job
                deferredJob = new DeferredSendKey();
                deferredJob.Type = SendKeyType.StbChannel;
                deferredJob.SourceType = source;
                deferredJob.Param[0] = channelMajor;
                deferredJob.Param[1] = channelMinor;
            }
            else
            {
                deferredJob = null;
                SendChannelKeyWithSourceType(source, channelMajor, channelMinor);
            }
        }

        /// <summary>
        /// Works out the current source and compares it with source; any failure leaves it
        /// Undefined. The config value comes in two formats. A JSON object with source_type
        /// "TV-SERVICE" and a uuid is parsed directly. A plain string, or JSON without both fields,
        /// falls back to asking the TV service.
        /// </summary>
        public bool CheckCurrentSource(SourceType source)
        {
            SourceType currentSource = SourceType.Undefined;
            try
            {
                // Get current source information. 
                //  new version : {"source_type":"TV-SERVICE","uuid":"SOURCE_TYPE_DTV1"} or {source_type:"SlideShow"}
                //  old version : SOURCE_TYPE_DTV1 or SlideShow
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CurrentSource, out string value);

                FSLogger.Debug("Check Source {0}, currentSource {1}", FSLogger.GetEnumName(source), value);

                string currentUuid = null;
                string currentSourceType = null;
                if (string.IsNullOrEmpty(value) == false)
                {
                    if (value.StartsWith("{"))
                    {
                        // value is like this '{"source_type":"TV-SERVICE","uuid":"SOURCE_TYPE_DTV2"}'
                        JObject entity = JObject.Parse(value);
                        currentUuid = entity["uuid"]?.ToString();
                        // source_type is upper-cased so the comparison with "TV-SERVICE" ignores
                        // case. The plain-string form sets only currentSourceType, so it always
                        // takes the TV-service path below.
                        currentSourceType = entity["source_type"]?.ToString().ToUpperInvariant();
                    }
                    else
                    {
                        currentSourceType = value.ToUpperInvariant();
                    }
                }

                // Either field empty means the config value cannot name the source, so the
                // foreground source is queried from the TV service instead.
                if (string.IsNullOrEmpty(currentSourceType) || string.IsNullOrEmpty(currentUuid))
                {
                    // Get fg source from TV-SERVICE
                    TVService.Types.Source tvsSource = unchecked((TVService.Types.Source)(-1));
                    int result = 0;

                    FSTimeoutCall.Run<object>(
                        o =>
                        {
                            using (var sourceControl = TVService.TVServiceAPI.Instance().CreateSourceControl(
                                TVService.Types.Profile.Single,
                                0))
                            {
                                result = sourceControl.GetCurrentSourceInfo(ref tvsSource);
                            }
                        },
                        null,
                        SOURCE_CHANGE_TIMEOUT);

                    if (result != TVService.Types.Result.Success)
                    {
                        FSLogger.Error("[checking source: {0}] GetCurrentSourceInfo failed."
                            + "  result : {1}", FSLogger.GetEnumName(source), result);
                    }
                    else
                    {
                        // The queried source is mapped to SourceType; one with no entry stays
                        // Undefined.
                        currentSource = SourceManager.SourceTypeMapTvService.TryGetValue(tvsSource, out SourceType mapped) ? mapped : SourceType.Undefined;
                    }
                }
                else if (currentSourceType == "TV-SERVICE")
                {
                    // Example: uuid "SOURCE_TYPE_DTV2" becomes "DTV2" and is parsed
                    // case-insensitively into SourceType. An unknown name throws, is caught and
                    // leaves Undefined. A source_type other than TV-SERVICE also leaves Undefined.
                    currentSource = (SourceType)Enum.Parse(typeof(SourceType), currentUuid.Replace("SOURCE_TYPE_", ""), true);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }

            if (currentSource == source)
            {
                FSLogger.Info("{0} is current source", FSLogger.GetEnumName(currentSource));
            }
            else
            {
                FSLogger.Info("Need to change source. current source: {0} vs check source: {1}", FSLogger.GetEnumName(currentSource), FSLogger.GetEnumName(source));
            }

            return currentSource == source;
        }

        /// <summary>
        /// Returns null on timeout or exception, or when MBR supplies no info. Callers such as
        /// SendFunctionKey must check for null.
        /// </summary>
        public static ActivityInfoUnit GetMbrActivityInfoBySourceForStb(SourceType source)
        {
            ActivityInfoUnit infoUnit = null;
            bool isTimeout = false;

            try
            {
                isTimeout = FSTimeoutCall.Run<object>(
                    o =>
                    {
                        Mbr.GetActivityInfoBySourceForStb((int)source, out infoUnit);
                    },
                    null,
                    MBR_TIMEOUT);

                if (!isTimeout)
                {
                    FSLogger.Error("Timeout MBR GetActivityInfoBySourceForStb => source: {0}", FSLogger.GetEnumName(source));
                    infoUnit = null;
                }
            }
            catch (Exception)
            {
                FSLogger.Debug("FAILED to get MBR Activity Info => source :{0}", FSLogger.GetEnumName(source));
            }

            return infoUnit;
        }

        /// <summary>
        /// Any failure, whether a timeout, a null info or an exception, collapses to
        /// SourceMbrActivityIndex.Invalid.
        /// </summary>
        public static SourceMbrActivityIndex GetActivityIndexBySource(SourceType source)
        {
            try
            {
                ActivityInfoUnit activityInfoUnit = null;

                bool isTimeout = FSTimeoutCall.Run<object>(
                    o =>
                    {
                        Mbr.GetActivityInfoBySource((int)source, out activityInfoUnit);
                    },
                    null,
                    MBR_TIMEOUT);

                if (!isTimeout)
                {
                    FSLogger.Error("Timeout MBR GetActivityInfoBySource => source: {0}", FSLogger.GetEnumName(source));
                    return SourceMbrActivityIndex.Invalid;
                }

                if (activityInfoUnit == null)
                {
                    FSLogger.Error("activityInfoUnit is null");
                    return SourceMbrActivityIndex.Invalid;
                }

                return (SourceMbrActivityIndex)activityInfoUnit.activityIndex;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return SourceMbrActivityIndex.Invalid;
            }
        }

        /// <summary>
        /// Failures and timeouts are only logged; the caller gets no result.
        /// </summary>
        public static void Powersync(int sourceType)
        {
            try
            {
                bool isTimeout = FSTimeoutCall.Run<object>(
                    o =>
                    {
                        Mbr.Powersync(sourceType);
                    },
                    null,
                    MBR_TIMEOUT);

                if (!isTimeout)
                {
                    FSLogger.Error("Timeout MBR Powersync => source: {0}", sourceType);
                }
            }
            catch (Exception)
            {
                FSLogger.Error("FAILED to Powersync => source :{0}", sourceType);
            }
        }
    }
}
