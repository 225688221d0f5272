using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    /// <summary>
    /// The PIG tiles' helpers (013's LiveTVUtil holds the on-now row's): channels of the tuner's
    /// service list by service id, the source ids of SourceManager, TV Plus modes.
    /// </summary>
    public static partial class LiveTVUtil
    {
        /// <summary>The tuner's service of that id; null when the id is empty or unknown.</summary>
        public static ServiceData GetServiceData(string serviceID)
        {
            if (string.IsNullOrEmpty(serviceID))
            {
                return null;
            }
            try
            {
                return Singleton<TVServiceManager>.GetInstance().GetServiceData(serviceID);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("GetServiceData %s1: %s2", s1: serviceID, s2: e.Message);
                return null;
            }
        }

        public static string GetChannelNumberByServiceID(string serviceID)
        {
            using (var serviceData = GetServiceData(serviceID))
            {
                return serviceData == null ? null : GetChannelNumberByServiceData(serviceData);
            }
        }

        public static string GetChannelNameByServiceID(string serviceID)
        {
            using (var serviceData = GetServiceData(serviceID))
            {
                return serviceData == null ? null : GetChannelNameByServiceData(serviceData);
            }
        }

        /// <summary>TV Plus channels show their major number; others the number of the TV's service mode.</summary>
        public static string GetChannelNumberByServiceData(ServiceData serviceData)
        {
            if (serviceData.GetChannelType() == ChannelType.TvPlus)
            {
                return serviceData.GetMajor().ToString();
            }
            ServiceMode serviceMode = Singleton<TVServiceManager>.GetInstance().GetServiceMode();
            return Singleton<ChannelInfo>.GetInstance().ChannelNumberString(serviceMode, serviceData.GetChannelType(), serviceData.GetMajor(), serviceData.GetMinor());
        }

        /// <summary>The service's name without the NUL characters names may carry.</summary>
        public static string GetChannelNameByServiceData(ServiceData serviceData)
        {
            return (serviceData.GetServiceName() ?? "").Trim('\0').Trim();
        }

        /// <summary>Names of set-top box channels are not known here (as MobileBFF's).</summary>
        public static string GetChannelNameBySLive(SourceType source, int channelNumber)
        {
            return "";
        }

        public static ClassType DeserializeJson<ClassType>(string json)
        {
            if (json != null)
            {
                try
                {
                    return JsonConvert.DeserializeObject<ClassType>(json);
                }
                catch (JsonException e)
                {
                    FSLogger.Error(e.Message ?? "");
                    FSLogger.Error("Failed to deserialize '" + json + "'");
                }
            }
            return default(ClassType);
        }

        /// <summary>The TV mode TV Plus channels are watched in (the mode a change to TV Plus sets).</summary>
        public static AntennaMode GetTVPlusAntennaMode(ServiceData serviceData)
        {
            Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.TVPLUS, out TvMode tvMode);
            return tvMode.antennaMode;
        }

        public static ServiceMode GetTVPlusServiceMode(ServiceData serviceData)
        {
            Singleton<TVServiceManager>.GetInstance().GetTvModeForSourceChange(TVSourceType.TVPLUS, out TvMode tvMode);
            return tvMode.serviceMode;
        }

        /// <summary>The MBR activity index of the connected source of that type; Undefined when none.</summary>
        public static SourceMbrActivityIndex GetMbrActivityIndex(SourceType sourceType)
        {
            SourceManager.GetInstance().GetCurrentSourceInfoList(out Dictionary<string, SourceInfo> list);
            if (list != null)
            {
                foreach (var info in list.Values)
                {
                    if (info.SourceType == sourceType)
                    {
                        return info.MbrActivityIndex;
                    }
                }
            }
            return SourceMbrActivityIndex.Undefined;
        }

        /// <summary>
        /// The id SourceManager knows a source by: "RF" for the tuner, "HDMI2" or "HDMI2/3" (with
        /// the set-top box's MBR index), "AV1/0", "COMP1/0"; other sources by their name.
        /// </summary>
        public static string GetSourceIDForSourceManager(SourceType sourceType, int mbrIndex = -1)
        {
            switch (sourceType)
            {
                case SourceType.TV:
                    return "RF";
                case SourceType.AV1:
                    return "AV1/" + mbrIndex;
                case SourceType.COMP1:
                    return "COMP1/" + mbrIndex;
            }
            string name = sourceType.ToString();
            if (name.StartsWith("HDMI") && mbrIndex >= 0)
            {
                return name + "/" + mbrIndex;
            }
            return name;
        }
    }
}
