/*
 * Maps HDMI source types to port numbers 1 to 8 and back. It also reads two device feature
 * settings once and caches them: a flag for whether micro HDMI replaces HDMI, and a bit mask of
 * the replaced ports. CheckReplacedWithMicroHdmi joins these by turning a source's port into a
 * single bit through GetHdmiBitValue and testing that bit against the mask. Both port-mapping
 * methods run FSPrivilegeUtil.PrivilegeChecker first. A failed setting read is not cached, so the
 * next access tries again.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static class SourceTypeConverter
    {
        /// <summary>
        /// Null until the first successful read, and still null after a failed one, so the getter
        /// retries.
        /// </summary>
        private static bool? isReplacedWithMicroHdmi = null;
        private static int? bitSumOfReplacedWithMicroHdmi = null;
        /// <summary>
        /// Caches the bit for each HDMI source; non-HDMI sources are never stored.
        /// </summary>
        private static Dictionary<SourceType, int> mapHdmiBit = new Dictionary<SourceType, int>();

        public static int GetHdmiPortIndex(SourceType sourceType)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // 0 is the result for anything other than HDMI1 to HDMI8, and GetHdmiBitValue reads it
            // as having no port.
            int index = 0;

            switch (sourceType)
            {
                case SourceType.HDMI1:
                    index = 1;
                    break;

                case SourceType.HDMI2:
                    index = 2;
                    break;

                case SourceType.HDMI3:
                    index = 3;
                    break;

                case SourceType.HDMI4:
                    index = 4;
                    break;

                case SourceType.HDMI5:
                    index = 5;
                    break;

                case SourceType.HDMI6:
                    index = 6;
                    break;

                case SourceType.HDMI7:
                    index = 7;
                    break;

                case SourceType.HDMI8:
                    index = 8;
                    break;

                default:
                    FSLogger.DebugC("Invalid HDMI Source Type {0}", FSLogger.GetEnumName(sourceType));
                    break;
            }

            return index;
        }

        public static SourceType GetHdmiSourceType(int portIndex)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            // Inverse of GetHdmiPortIndex; indexes outside 1 to 8 give Undefined.
            SourceType sourceType = SourceType.Undefined;

            switch (portIndex)
            {
                case 1:
                    sourceType = SourceType.HDMI1;
                    break;

                case 2:
                    sourceType = SourceType.HDMI2;
                    break;

                case 3:
                    sourceType = SourceType.HDMI3;
                    break;

                case 4:
                    sourceType = SourceType.HDMI4;
                    break;

                case 5:
                    sourceType = SourceType.HDMI5;
                    break;

                case 6:
                    sourceType = SourceType.HDMI6;
                    break;

                case 7:
                    sourceType = SourceType.HDMI7;
                    break;

                case 8:
                    sourceType = SourceType.HDMI8;
                    break;

                default:
                    FSLogger.DebugC("Invalid HDMI Port Index {0}", portIndex);
                    break;
            }

            return sourceType;
        }

        public static bool IsReplacedWithMicroHdmi
        {
            get
            {
                if (isReplacedWithMicroHdmi == null)
                {
                    try
                    {
                        isReplacedWithMicroHdmi = system_info.GetCustomBoolean("com.quavilor/featureconf/hdmi.replace_with_mirco_hdmi");
                        FSLogger.DebugC("[hdmi.replace_with_mirco_hdmi => {0}]", (bool)isReplacedWithMicroHdmi == true ? "T" : "F");
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[IsReplaedWithMicroHdmi] - {0}", e.Message);
                        // Returns false without caching it, so the next access reads the setting
                        // again.
                        return false;
                    }
                }
                return (bool)isReplacedWithMicroHdmi;
            }
        }

        public static int GetBitSumOfReplacedWithMicroHdmi
        {
            get
            {
                if (bitSumOfReplacedWithMicroHdmi == null)
                {
                    try
                    {
                        bitSumOfReplacedWithMicroHdmi = system_info.GetCustomInt("com.quavilor/featureconf/hdmi.replace_with_micro_hdmi_by_port");
                        FSLogger.DebugC("[hdmi.replace_with_micro_hdmi_by_port => {0}]", (int)bitSumOfReplacedWithMicroHdmi);
                    }
                    catch (Exception e)
                    {
                        FSLogger.ErrorC("Exception:[GetBitSumOfReplacedWithMicroHdmi] - {0}", e.Message);
                        // As in IsReplacedWithMicroHdmi, 0 is returned but not cached, and the
                        // next access retries.
                        return 0;
                    }
                }
                return (int)bitSumOfReplacedWithMicroHdmi;
            }
        }

        /// <summary>
        /// A non-HDMI source gets bit 0, which is never treated as set, so this returns false
        /// for non-HDMI sources.
        /// </summary>
        public static bool CheckReplacedWithMicroHdmi(SourceType sourceType)
        {
            int bit = GetHdmiBitValue(sourceType);
            // Example: mask 5 (binary 101) with HDMI3, bit 4, gives 5 & 4 = 4, so true; with
            // HDMI2, bit 2, it gives 0, so false.
            return bit != 0 && (GetBitSumOfReplacedWithMicroHdmi & bit) == bit;
        }
        private static int GetHdmiBitValue(SourceType sourceType)
        {
            // Non-HDMI sources miss the cache on every call, so each call runs GetHdmiPortIndex
            // again, with its privilege check and log line.
            if (!mapHdmiBit.ContainsKey(sourceType))
            {
                int portIdx = GetHdmiPortIndex(sourceType);
                if (portIdx > 0)
                {
                    // Port n maps to bit 2^(n-1): HDMI1 gives 1, HDMI3 gives 4, HDMI8 gives 128.
                    mapHdmiBit.Add(sourceType, (int)Math.Pow(2, (float)portIdx - 1));
                }
            }

            return mapHdmiBit.ContainsKey(sourceType) ? mapHdmiBit[sourceType] : 0;
        }
    }
}
