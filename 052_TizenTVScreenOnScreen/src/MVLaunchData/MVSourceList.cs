/*
 * Keeps a static cache of input sources for multi-view and picks the source and viewer app for a
 * requested id. UpdateSourceList rebuilds the cache from the platform source list. GetSource must
 * run after it, since both of its lookups end in First(), which throws on an empty cache.
 * IsSupportTVPlus reads the TVPLUS channel count once and caches the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ScreenOnScreen.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    internal class MVSourceListData
    {
        internal string Title { get; set; } = string.Empty;
        internal string IconUrl { get; set; } = string.Empty;
        internal string AppID { get; set; } = string.Empty;
        internal string SourceType { get; set; } = string.Empty;
        internal DeviceType DeviceType { get; set; } = DeviceType.INVALID;
    }

    internal static class MVSourceList
    {
        /// <summary>
        /// This list is shared by all calls: UpdateSourceList replaces its contents, and the
        /// lookups read it without locking.
        /// </summary>
        private static List<MVSourceListData> sourceDataList = new List<MVSourceListData>();

        internal static void UpdateSourceList()
        {
            // Cleared first, so if the source list call throws or returns null, the cache is left
            // empty.
            sourceDataList.Clear();

            List<SourceItem> fullList;

            // The platform call runs inside a CheckDeadlock scope that is disposed as soon as the
            // call returns.
            using (new CheckDeadlock("SourceList.GetSourceList"))
                SourceList.GetSourceList(out fullList);

            if (fullList == null)
                throw new InvalidOperationException("GetSourceList returns NULL");

            foreach (var item in fullList)
            {
                MVSourceListData data = new MVSourceListData();
                FSLogger.Error($"   ***");
                FSLogger.Error($"   detectedName {item.detectedName}");
                FSLogger.Error($"   editName {item.editName}");
                FSLogger.Error($"   iconPath {item.iconPath}");

                FSLogger.Error($"   sourceType : {item.sourceType} [{(SourceType)item.sourceType}]");
                int deviceType = (int)DeviceType.INVALID;
                // The device type is looked up from the source type together with
                // mbrActivityIndex, then stored as a DeviceType value.
                SourceList.GetSourceDeviceType(item.sourceType, out deviceType, item.mbrActivityIndex);
                FSLogger.Error($"   deviceType : {deviceType} [{(DeviceType)deviceType}]");

                data.DeviceType = (DeviceType)deviceType;
                data.SourceType = ((Source)item.sourceType).ToString();
                data.Title = GetVisibleName(item, data.SourceType);
                data.IconUrl = item.iconPath;
                // With HDMI separation, every non-TV source opens in the sub1 viewer. The TV
                // source, and every source when separation is off, uses the main viewer.
                if (SOSConfig.IsTvHdmiSeparationSupport && data.SourceType != Source.TV.ToString())
                {
                    data.AppID = MVLaunchConfig.TV_VIEWER_SUB1_APPID;
                }
                else
                {
                    data.AppID = MVLaunchConfig.TV_VIEWER_APPID;
                }
                FSLogger.Error("launch appId: " + data.AppID);
                sourceDataList.Add(data);

                // This check sits inside the loop, so when TVPLUS is supported a TVPLUS entry is
                // added after each source entry, using the sub1 viewer and an INVALID device type.
                if (IsSupportTVPlus())
                {
                    MVSourceListData tvplusInfo = new MVSourceListData();
                    tvplusInfo.Title = "TVPLUS";
                    tvplusInfo.SourceType = "TVPLUS";
                    tvplusInfo.DeviceType = DeviceType.INVALID;
                    tvplusInfo.AppID = MVLaunchConfig.TV_VIEWER_SUB1_APPID;
                    sourceDataList.Add(tvplusInfo);
                }
            }
        }

        /// <summary>
        /// Null until the first call. After that the cached answer is returned, and later changes
        /// to the vconf value are not read.
        /// </summary>
        private static bool? IsTVPlusSupport = null;
        internal static bool IsSupportTVPlus()
        {
            if(IsTVPlusSupport == null)
            {
                int tvplusChCount = 0;
                Vconf.GetInt(MVLaunchConfig.VCONF_TVPLUS_CHANNEL_COUNT, out tvplusChCount);
                FSLogger.Error(string.Format("TVPLUS_CH_COUNT {0}", tvplusChCount));
                if (tvplusChCount > 0)
                    IsTVPlusSupport = true;
                else
                    IsTVPlusSupport = false;
            }
            FSLogger.Error(string.Format("IsSupportTVPlus {0}", IsTVPlusSupport.Value));
            return IsTVPlusSupport.Value;
        }

        /// <summary>
        /// Prefers editName, then detectedName, then the source type name; for example, an empty
        /// editName with detectedName "Console" gives "Console".
        /// </summary>
        internal static string GetVisibleName(SourceItem item, string sourceType)
            => !string.IsNullOrEmpty(item.editName) ? item.editName :
                !string.IsNullOrEmpty(item.detectedName) ? item.detectedName :
                sourceType;

        /// <summary>
        /// The id "TV" goes to the priority search. Any other id is compared with each entry's
        /// DeviceType name, not its SourceType.
        /// </summary>
        internal static MVSourceListData GetSource(string id)
        {
            // Multi view need to launch Tv appid if user press TV source
            if (id == Source.TV.ToString())
                return GetHighPriorityTVSourceItem();
            else
                return GetSourceByDeviceType(id);
        }

        /// <summary>
        /// Makes three passes over the cache: first for an ATSC device, then a TV source, then a
        /// TVPLUS entry. If none is found, the first cached entry is returned, and an empty cache
        /// throws.
        /// </summary>
        static MVSourceListData GetHighPriorityTVSourceItem()
        {
            FSLogger.Error("GetHighPriorityTVSourceItem");

            // priority : ATSC > TV source > TVPLUS
            foreach (var source in sourceDataList)
            {
                if (source.DeviceType == DeviceType.ATSC)
                    return source;
            }
            foreach (var source in sourceDataList)
            {
                if (source.SourceType == Source.TV.ToString())
                    return source;
            }
            foreach (var source in sourceDataList)
            {
                if (source.SourceType == "TVPLUS")
                    return source;
            }
            FSLogger.Error("No available Source. Return first of source list");
            return sourceDataList.First();
        }

        static MVSourceListData GetSourceByDeviceType(string type)
        {
            FSLogger.Error("GetSourceByDeviceType " + type);

            foreach (var source in sourceDataList)
            {
                FSLogger.Error($"source({source.SourceType}) : {source.DeviceType}");
                // The first match in cache order wins. With no match, the first cached entry is
                // returned rather than null.
                if (source.DeviceType.ToString() == type)
                {
                    return source;
                }
            }
            FSLogger.Error("No available Source. Return first of source list");
            return sourceDataList.First();
        }
    }
}
