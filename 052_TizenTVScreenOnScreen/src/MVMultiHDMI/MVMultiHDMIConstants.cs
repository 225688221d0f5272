/*
 * Holds the shared enums, lookup tables and device-configuration values used by the multi-HDMI
 * picture-by-picture code. The start port, port count, layout mask and simultaneous-HDMI total are
 * read from system configuration on first access and kept in static nullable fields, so later
 * reads skip the lookup. For the three direct config reads, a failed read returns a fallback
 * without caching it, so the next access tries again. Reading TotalNumOfSimultaneousSupportedHDMI
 * may also fill the start-port and port-count caches, since it depends on them. SubInstanceInfo
 * records which source and screen position one sub instance holds.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.ScreenOnScreen.Common;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.System;
using TVSource = Tizen.TV.Broadcast.TVService.Types.Source;
using Config = Tizen.TV.System.Config;

namespace Tizen.TV.ScreenOnScreen.MVMultiHDMI
{
    public class MVMultiHDMIConstants
    {
        /// <summary>
        /// Bit flags where Both is 0x01 | 0x02 = 0x03, so test support with a mask such as (value
        /// &amp; TwoOnly) != 0 rather than equality, which lets Both count as supporting either
        /// layout.
        /// </summary>
        internal enum PBPLayoutSupport
        {
            None    = 0x00,
            TwoOnly = 0x01,
            FourOnly = 0x02,
            Both = TwoOnly | FourOnly,
        };
        /// <summary>
        /// One sub instance's slot. IsUsed, SourceType and Position change only together, through
        /// SetInfo and ClearInfo. An unused slot holds source (TVSource)(-1) and
        /// MVScreenPosition.Invalid, which callers can compare against.
        /// </summary>
        internal class SubInstanceInfo
        {
            public bool IsUsed { get; private set; } = false;
            public TVSource SourceType { get; private set; } = (TVSource)(-1);
            public MVScreenPosition Position { get; private set; } = MVScreenPosition.Invalid;
            public void SetInfo(TVSource sourceType, MVScreenPosition pos)
            {
                SourceType = sourceType;
                Position = pos;
                IsUsed = true;
                FSLogger.ErrorC("SetInfo:[%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ToString());
            }
            public void ClearInfo()
            {
                // Restores the same sentinel values as the property initialisers, so a cleared
                // slot looks exactly like a new one.
                SourceType = (TVSource)(-1);
                Position = MVScreenPosition.Invalid;
                IsUsed = false;
            }

            public override string ToString()
            {
                return string.Format("IsUsed:{0} Source:{1} Position:{2}", IsUsed, SourceType, Position);
            }
        };
        internal static readonly string VCONF_MULTISCREEN_TOP_APP_LIST = "memory/multiscreen/topapplist";
        public enum PBPStatus
        {
            None = 0,
            NonPBP = 1, //1STB or 4STB
            OnePBP = 2, //PBP ON
            MultiPBP = 3,  //MultiPBP
            // The names the multi-view component (080) uses, and the changes under way.
            OFF = NonPBP,
            ON = OnePBP,
            ON_PENDING = 4,
            OFF_PENDING = 5,
            // The names the multi-view plug-in (037) uses. (the multi-HDMI states and the sub viewer apps, each its own)
            NotSupported = 10,
            DualMultiHDMI = 11,
            TriMultiHDMI = 12,
            ExistPBPModeApp = 13,
            ExistOnePBPApp = 14,
            NoneTVViewerSubApp = 15,
            ExistTVViewerSubApp = 16,
        };
        /// <summary>
        /// Numbering starts at 1, so (int)SubType equals the sub number, from Sub1 = 1 to Sub4 = 4.
        /// </summary>
        internal enum SubType
        {
            Sub1 = 1,
            Sub2,
            Sub3,
            Sub4
        };
        /// <summary>
        /// This is lower case, while the PBPSourceMap keys are upper case. That dictionary uses the
        /// default case-sensitive comparer, so this string finds no entry there as written.
        /// </summary>
        internal const string HDMI1 = "hdmi1";
        /// <summary>
        /// TV Viewer source restricted by flit
        /// </summary>
        internal static readonly List<TVSource> MultiHDMISupportSourceList = new List<TVSource>() {
                TVSource.Hdmi1, TVSource.Hdmi2, TVSource.Hdmi3, TVSource.Hdmi4,
                TVSource.Dvi1, TVSource.Dvi2, TVSource.Variable, TVSource.Whitescreen,
                TVSource.AV3, TVSource.Component1
            };
        /// <summary>
        /// PBP sub apps
        /// </summary>
        internal static readonly List<string> TvViewerSubAppList = new List<string>() {
          MVLaunchConfig.TV_VIEWER_SUB1_APPID,
          MVLaunchConfig.TV_VIEWER_SUB2_APPID,
          MVLaunchConfig.TV_VIEWER_SUB3_APPID,
          MVLaunchConfig.TV_VIEWER_SUB4_APPID
        };
        /// <summary>
        /// Keys of the system_info custom integers that the lazy properties below read.
        /// </summary>
        private static readonly string VDFMS_PBP_HDMI_START_PORT = "com.quavilor/featureconf/pbp_hdmi.start_port";
        private static readonly string VDFMS_PBP_HDMI_NUM_OF_PORT = "com.quavilor/featureconf/pbp_hdmi.num_of_port";
        private static readonly string VDFMS_PBP_HDMI_LAYOUT_SUPPORT = "com.quavilor/featureconf/pbp_hdmi.layout_support";
        /// <summary>
        /// Null until the first successful read. After that, the getter returns this value without
        /// querying config.
        /// </summary>
        private static int? startPort = null;
        internal static int PBPStartPort
        {
            get
            {
                if (startPort != null)
                {
                    return startPort.Value;
                }

                try
                {
                    startPort = Config.system_info.GetCustomInt(VDFMS_PBP_HDMI_START_PORT);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Fail to get '" + VDFMS_PBP_HDMI_START_PORT + "'. error " + e.Message);
                    // The failure path returns 0 but leaves startPort null, so the next access
                    // queries config again.
                    return 0;
                }
                FSLogger.Error(String.Format("'{0}' is {1}", VDFMS_PBP_HDMI_START_PORT, startPort));
                return startPort.Value;
            }
        }

        private static int? numOfPort = null;
        internal static int PBPNumOfPort
        {
            get
            {
                if (numOfPort != null)
                {
                    return numOfPort.Value;
                }

                try
                {
                    numOfPort = Config.system_info.GetCustomInt(VDFMS_PBP_HDMI_NUM_OF_PORT);
                }
                catch (Exception e)
                {
                    FSLogger.Error("Fail to get '" + VDFMS_PBP_HDMI_NUM_OF_PORT + "'. error " + e.Message);
                    // As with the start port, 0 is returned uncached and the read is retried on
                    // the next access.
                    return 0;
                }
                FSLogger.Error(String.Format("'{0}' is {1}", VDFMS_PBP_HDMI_NUM_OF_PORT, numOfPort));
                return numOfPort.Value;
            }
        }

        private static int? totalNumOfSimultaneousSupportedHDMI = null;
        internal static int TotalNumOfSimultaneousSupportedHDMI
        {
            get
            {
                if (totalNumOfSimultaneousSupportedHDMI != null)
                {
                    return totalNumOfSimultaneousSupportedHDMI.Value;
                }

                try
                {
                    // Without TV/HDMI separation support, the total is fixed at 0 and cached.
                    if (!SOSConfig.IsTvHdmiSeparationSupport)
                    {
                        totalNumOfSimultaneousSupportedHDMI = 0;
                        FSLogger.ErrorC("TotalNumOfSimultaneousSupportedHDMI is %d1", totalNumOfSimultaneousSupportedHDMI.Value);
                        return totalNumOfSimultaneousSupportedHDMI.Value;
                    }

                    // default value to execute HDMI SOS
                    totalNumOfSimultaneousSupportedHDMI = 1;

                    // if HDMI only SOS is supported then return its number of simultaneous HDMI
                    if (SOSConfig.NumOfSimultaneousSupportedHDMI >= 2)
                    {
                        // A value of 2 or more takes precedence over the PBP port range. A value
                        // of 0 or 1 falls through to the range check.
                        totalNumOfSimultaneousSupportedHDMI = SOSConfig.NumOfSimultaneousSupportedHDMI;
                        FSLogger.ErrorC("TotalNumOfSimultaneousSupportedHDMI is %d1", totalNumOfSimultaneousSupportedHDMI.Value);
                        return totalNumOfSimultaneousSupportedHDMI.Value;
                    }

                    // if HDMI/Tv SOS is supported then return pbp_hdmi.start_port + pbp_hdmi.num_of_port - 1
                    if (PBPStartPort != 0 && PBPNumOfPort != 0)
                    {
                        // Example: a start port of 2 and 3 ports give 2 + 3 - 1 = 4, the highest
                        // port number in the range. If either property is 0, because it is unset
                        // or its read failed, this branch is skipped and the cached default of 1
                        // stays.
                        totalNumOfSimultaneousSupportedHDMI = PBPStartPort + PBPNumOfPort - 1;
                        FSLogger.ErrorC("TotalNumOfSimultaneousSupportedHDMI is %d1", totalNumOfSimultaneousSupportedHDMI.Value);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Fail to get totalNumOfSimultaneousSupportedHDMI. error " + e.Message);
                    return 0;
                }
                // Reached in the default and PBP-range cases, where the total has already been
                // cached.
                FSLogger.ErrorC("TotalNumOfSimultaneousSupportedHDMI is %d1", totalNumOfSimultaneousSupportedHDMI.Value);
                return totalNumOfSimultaneousSupportedHDMI.Value;
            }
        }

        // bit mask of PBPLayoutSupport
        private static PBPLayoutSupport? pbpLayoutSupportType = null;
        /// <summary>
        /// Casts the config integer straight to the flag enum, so any int is accepted, including
        /// bits that match no named member.
        /// </summary>
        internal static PBPLayoutSupport PBPLayoutSupportType
        {
            get
            {
                if (pbpLayoutSupportType != null)
                {
                    return pbpLayoutSupportType.Value;
                }

                try
                {
                    pbpLayoutSupportType = (PBPLayoutSupport)Config.system_info.GetCustomInt(VDFMS_PBP_HDMI_LAYOUT_SUPPORT);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Fail to get '" + VDFMS_PBP_HDMI_LAYOUT_SUPPORT + "'. error " + e.Message);
                    // None is returned without being cached, so the next access retries the read.
                    return PBPLayoutSupport.None;
                }
                FSLogger.Error(String.Format("'{0}' is {1}", VDFMS_PBP_HDMI_LAYOUT_SUPPORT, pbpLayoutSupportType));
                return pbpLayoutSupportType.Value;
            }
        }
        /// <summary>
        /// Maps the upper-case names HDMI1 to HDMI8 to the port numbers 1 to 8. The field isn't
        /// readonly, so other code can replace it or change its entries.
        /// </summary>
        internal static Dictionary<string, int> PBPSourceMap = new Dictionary<string, int>
            {
                { "HDMI1", 1 },
                { "HDMI2", 2 },
                { "HDMI3", 3 },
                { "HDMI4", 4 },
                { "HDMI5", 5 },
                { "HDMI6", 6 },
                { "HDMI7", 7 },
                { "HDMI8", 8 }
            };
        /// <summary>
        /// Same order as TvViewerSubAppList, so SubType n maps to the list entry at index n - 1.
        /// </summary>
        internal static readonly Dictionary<SubType, string> SubAppIDMap = new Dictionary<SubType, string>
            {
                { SubType.Sub1, MVLaunchConfig.TV_VIEWER_SUB1_APPID },
                { SubType.Sub2, MVLaunchConfig.TV_VIEWER_SUB2_APPID },
                { SubType.Sub3, MVLaunchConfig.TV_VIEWER_SUB3_APPID },
                { SubType.Sub4, MVLaunchConfig.TV_VIEWER_SUB4_APPID },
            };
    }
}
