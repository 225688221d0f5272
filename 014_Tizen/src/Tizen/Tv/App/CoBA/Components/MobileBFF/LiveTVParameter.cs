/*
 * Holds the parameters of a live TV request and converts between their string forms and enums.
 * ParseParameter expects the source token first. ResolveSourceValue sets Source, HdmiPort and
 * MbrIndex from that token, then ResolveExtraData scans every token, the first included, for type,
 * num, action, section and tile entries. MakeExtraDataString writes action, type and num back as
 * dot-prefixed key:value pieces. Function and default channel type names map case-insensitively,
 * with Unknown for anything unrecognised.
 */
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Manager.Channel;

namespace Tizen.Tv.App.CoBA.Components.MobileBFF
{
    public class LiveTVParameter
    {
        public const string ExtraDataSeparator = ":";

        public ParamSource Source = ParamSource.Unknown;
        public int HdmiPort = 0;
        /// <summary>
        /// -1 means no MBR index; ParseMbrActivityIndex returns it for sources that cannot carry
        /// one or tokens without "/".
        /// </summary>
        public int MbrIndex = -1;

        public string MVPDName = null;
        public string SectionID = null;
        public ParamFunction Function = ParamFunction.Unknown;

        public ParamDefChType DefaultChType = ParamDefChType.Unknown;

        public string ChannelNumber = null;
        public string ServiceID = null;
        public string TileID = null;

        public string ActionData = null;
        public string Action = null;
        public string Type = null;
        /// <summary>
        /// -1 means absent, and MakeExtraDataString then leaves num out.
        /// </summary>
        public int Num = -1;

        /// <summary>
        /// TVPlus is not listed, so it maps to SourceType.Unknown just like an unknown source.
        /// </summary>
        public SourceType SourceType
        {
            get
            {
                switch (Source)
                {
                    case ParamSource.RF:
                        return SourceType.TV;
                    case ParamSource.AV:
                        return SourceType.AV1;
                    case ParamSource.COMP:
                        return SourceType.Component1;
                    case ParamSource.HDMI:
                        return SourceTypeConverter.GetHdmiSourceType(HdmiPort);
                    case ParamSource.RVU:
                        return SourceType.SmartView;
                    default:
                        return SourceType.Unknown;
                }
            }
        }

        /// <summary>
        /// Matching is case-sensitive, unlike the source and function parsers, so only the exact
        /// lower-case "multiview" is recognised.
        /// </summary>
        public ActionType GetExtraActionType()
        {
            switch (Action)
            {
                case "multiview":
                    return ActionType.MultiviewRequest;
                default:
                    return ActionType.Unknown;
            }
        }

        /// <summary>
        /// values[0] must be the source token; the whole array, including that token, is then
        /// scanned for extras.
        /// </summary>
        public static void ParseParameter(string[] values, ref LiveTVParameter param)
        {
            ResolveSourceValue(values[0], ref param);
            ResolveExtraData(values, ref param);
        }

        public static void ResolveSourceValue(string value, ref LiveTVParameter param)
        {
            FSLogger.Info("value : " + value);
            param.Source = ParseSource(value);
            // The HDMI port is the single character after the four letters, so "HDMI2" gives port
            // 2. ParseSource's length check of at least five ensures that character exists.
            param.HdmiPort = (param.Source == ParamSource.HDMI) ? Int32.Parse(value.Substring(4, 1), NumberStyles.Any, CultureInfo.InvariantCulture) : 0;
            // Must run after Source is set, because ParseMbrActivityIndex reads param.Source.
            param.MbrIndex = ParseMbrActivityIndex(value, param);
        }

        /// <summary>
        /// Keys are tested by substring in the order type, num, action, section@, tile@, so a token
        /// containing several keys takes only the first match. The value is everything after the
        /// first ":"; for example "num:3" sets Num to 3. A token without ":" gives IndexOf -1, so
        /// the whole token is used.
        /// </summary>
        public static void ResolveExtraData(string[] values, ref LiveTVParameter param)
        {
            foreach (string item in values)
            {
                FSLogger.Debug("item:" + item);
                if (item.Contains("type"))
                {
                    param.Type = item.Substring(item.IndexOf(ExtraDataSeparator) + 1);
                }
                else if (item.Contains("num"))
                {
                    param.Num = Int32.Parse(item.Substring(item.IndexOf(ExtraDataSeparator) + 1), CultureInfo.InvariantCulture);
                }
                else if (item.Contains("action"))
                {
                    param.Action = item.Substring(item.IndexOf(ExtraDataSeparator) + 1);
                }
                else if (item.Contains("section@"))
                {
                    // Section and tile tokens are stored whole, prefix included.
                    param.SectionID = item;
                }
                else if (item.Contains("tile@"))
                {
                    param.TileID = item;
                }
            }
        }

        /// <summary>
        /// Example: Action "multiview", Type null and Num 2 give ".action:multiview.num:2". An
        /// empty string means there are no extras.
        /// </summary>
        public static string MakeExtraDataString(LiveTVParameter param)
        {
            string extraData = "";

            if (!String.IsNullOrEmpty(param.Action))
            {
                extraData += ("." + "action" + ExtraDataSeparator + param.Action);
            }
            if (!String.IsNullOrEmpty(param.Type))
            {
                extraData += ("." + "type" + ExtraDataSeparator + param.Type);
            }
            if (!(param.Num == -1))
            {
                extraData += ("." + "num" + ExtraDataSeparator + param.Num);
            }
            return extraData;
        }

        /// <summary>
        /// The prefix checks are case-insensitive and run before the exact-name switch. AV needs at
        /// least three characters and COMP or HDMI at least five, so a bare "AV" or "HDMI" gives
        /// Unknown. Example: "hdmi3/1" is HDMI and "tvplus" is TVPlus.
        /// </summary>
        private static ParamSource ParseSource(string value)
        {
            if (value.Length >= 3 && value.Substring(0, 2).ToUpperInvariant() == ("AV"))
            {
                return ParamSource.AV;
            }
            else if (value.Length >= 5 && value.Substring(0, 4).ToUpperInvariant() == ("COMP"))
            {
                return ParamSource.COMP;
            }
            else if (value.Length >= 5 && value.Substring(0, 4).ToUpperInvariant() == ("HDMI"))
            {
                return ParamSource.HDMI;
            }
            else
            {
                switch (value.ToUpperInvariant())
                {
                    case "RF":
                        return ParamSource.RF;
                    case "TVPLUS":
                        return ParamSource.TVPlus;
                    case "RVU":
                        return ParamSource.RVU;
                    default:
                        return ParamSource.Unknown;
                }
            }
        }

        /// <summary>
        /// The index is the number after the last "/", read only for HDMI, AV and COMP. Example:
        /// "HDMI1/2" gives 2, while "RF/2" gives -1.
        /// </summary>
        private static int ParseMbrActivityIndex(string value, LiveTVParameter param)
        {
            if (CanHaveMbrActivityIndex(param) && value.Contains("/"))
            {
                return Int32.Parse(value.Substring(value.LastIndexOf("/", StringComparison.InvariantCulture) + 1), NumberStyles.Number, CultureInfo.InvariantCulture);
            }

            return -1;
        }

        private static bool CanHaveMbrActivityIndex(LiveTVParameter param)
        {
            switch (param.Source)
            {
                case ParamSource.HDMI:
                case ParamSource.AV:
                case ParamSource.COMP:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Case-insensitive; any unlisted name gives ParamFunction.Unknown.
        /// </summary>
        public static ParamFunction ResolveFunctionValue(string value)
        {
            switch (value.ToUpperInvariant())
            {
                case "EPG":
                    return ParamFunction.EPG;
                case "CHANNELLIST":
                    return ParamFunction.ChannelList;
                case "SCHEDMANAGER":
                    return ParamFunction.SchedManager;
                case "RECORDING":
                    return ParamFunction.Recording;
                case "HOME":
                    return ParamFunction.Home;
                case "DATASERVICELIST":
                    return ParamFunction.DataServiceList;
                case "POWER":
                    return ParamFunction.Power;
                case "STOP":
                    return ParamFunction.Stop;
                case "RECORD":
                    return ParamFunction.Record;
                case "INFO":
                    return ParamFunction.Info;
                case "PREVIOUSCHANNEL":
                    return ParamFunction.PreviousChannel;
                case "TELETEXT":
                    return ParamFunction.Teletext;
                case "OPTION":
                    return ParamFunction.Option;
                case "ANTENNATYPE":
                    return ParamFunction.AntennaType;
                default:
                    return ParamFunction.Unknown;
            }
        }

        /// <summary>
        /// Case-insensitive; any name other than the three listed gives ParamDefChType.Unknown.
        /// </summary>
        public static ParamDefChType ResolveDefChTypeValue(string value)
        {
            switch (value.ToUpperInvariant())
            {
                case "MOSTWATCHED":
                    return ParamDefChType.MostWatched;
                case "RECENT":
                    return ParamDefChType.Recent;
                case "DEFAULT":
                    return ParamDefChType.Default;
                default:
                    return ParamDefChType.Unknown;
            }
        }
    }
}
