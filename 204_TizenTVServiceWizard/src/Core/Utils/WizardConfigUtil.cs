/*
 * Reads and writes device settings for the setup wizard. Most methods get or set one string or
 * integer Vconf key and log the value along with the Vconf return code. A few others query
 * system_info feature values. All members are static and share class-level fields, so values such
 * as the default eco sensor level last for the whole process. The page index and power suspend
 * setters refuse the -99 sentinel and keep the last value they accepted.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.Service.Wizard.Text;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    internal class WizardConfigUtil
    {
        /// <summary>
        /// Written as its integer value by SetOOBEEndingStatus, so HaltError is 0, HaltIntended is
        /// 1 and Complete is 2. Reordering the members changes what gets stored.
        /// </summary>
        public enum EndingStatus
        {
            HaltError,
            HaltIntended,
            Complete
        }

        private static readonly string keyOobeEndingStatus = "db/wizard/oobe_ending_status";
        private static readonly string keyPowerSuspend = "memory/boot/power_suspend";
        private static readonly string keyOobStatus = "db/btapp/oob_status";
        private static readonly string keyWizardEndingTime = "db/multiscreen/OOBE_time";
        private static readonly string keyWizardPageIndex = "db/wizard/page_step";
        private static readonly string keyWizardPageName = "db/wizard/wizard_currentpage_name";
        private static readonly string keyWizardModeKey = "memory/wizard/wizard_mode";
        /// <summary>
        /// These hold the last value accepted by SetPowerSuspend and SetPNPLastPageIndex. They
        /// start at the same -99 as notSet.
        /// </summary>
        private static int checkSetPowerSuspend = -99;
        private static int checkSetPNPLastPageIndex = -99;
        private static bool checkSetAutoDetectionStatus = false;
        /// <summary>
        /// Sentinel that the page index and power suspend setters treat as invalid and do not
        /// write.
        /// </summary>
        private const int notSet = -99;
        private const int desktopId = 0;

        /// <summary>
        /// Kept only in memory. GetDefaultEcoSensor returns whatever SetDefaultEcoSensor last
        /// stored, or 0 before any call.
        /// </summary>
        private static int defaultEcoSensor = 0;
        private static string firmCode = null;

        public static void SetPNPDimming()
        {
        }

        public static int GetEcoSensor()
        {
            int ret = 0;
            return ret;
        }


        public static void SetEcoSensor(int val, bool dimset)
        {
        }

        public static int GetDefaultEcoSensor()
        {
            return defaultEcoSensor;
        }

        public static void SetDefaultEcoSensor(int val)
        {
            defaultEcoSensor = val;
        }

        public static bool IsReversed()
        {
            bool ret = false;
            return ret;
        }

        public static string GetFirmCode()
        {
            return firmCode;
        }

        public static string GetModelID()
        {
            // The Vconf.GetString result is logged and returned as is, with no null check, unlike
            // the page name and PnP source getters.
            string ret = Vconf.GetString("db/comss/modelid");

            FSLogger.Error("Get vconf modelId:" + ret);

            return ret;
        }

        public static string GetCurrentLanguage()
        {
            string ret = Vconf.GetString("db/menu_widget/language");

            FSLogger.Error("Get vconf current language:" + ret);

            return ret;
        }

        public static string GetDUID()
        {
            string ret = Vconf.GetString("db/comss/duid");

            FSLogger.Error("vconf duid :" + ret);

            return ret;
        }

        public static string GetCountryCode()
        {
            string ret = Vconf.GetString("db/comss/countrycode");

            FSLogger.Error("Get vconf country code:" + ret);

            return ret;
        }

        public static void InitResolution()
        {
            FSLogger.Info("");
        }

        public static void SetPowerSuspend(int suspend)
        {
            int ret = 0;

            // check proper value
            if (suspend == notSet)
            {
                FSLogger.Error("invalid value");
            }
            else
            {
                // The cached checkSetPowerSuspend is updated after the write attempt whatever the
                // return code ret is.
                ret = Vconf.SetInt(keyPowerSuspend, suspend);

                FSLogger.Error(String.Format("power_suspend={0} set, ret={1}", suspend, ret));

                checkSetPowerSuspend = suspend;
            }
        }

        public static void SetInstantOn()
        {
            bool ret = false;

            // Only queries the instant-on support flag; no setting is written here.
            ret = system_info.GetBoolean(SystemInfoKeye.SUPPORTED_INSTANTON);
            FSLogger.Error("instant on support value [retVal]");
        }

        public static void SetOobStatus(int status)
        {
            int ret = 0;
            // The Vconf return code is logged at debug level and not returned, so callers cannot
            // see a failed write.
            ret = Vconf.SetInt(keyOobStatus, status);

            FSLogger.Debug(String.Format("oob_status={0} set, ret={1}", status, ret));
        }

        public static void SetAutoDetectionStatus()
        {
            int ret = 0;
            int AutoDetectionStatus = 1001;
            // Writes a fixed value to the scan progress key; the return code is only logged.
            ret = Vconf.SetInt("memory/device-detector-service/scan_progress", AutoDetectionStatus);

            FSLogger.Debug(String.Format("Auto_detection_status={0} set, ret={1}", AutoDetectionStatus, ret));
        }

        public static void SetCurrentDateVconf()
        {
        }

        public static void SetPNPLastPageIndex(int index)
        {
            int ret = 0;

            // check proper value
            if (index == notSet)
            {
                FSLogger.Error("invalid value");
            }
            else
            {
                ret = Vconf.SetInt(keyWizardPageIndex, index);

                FSLogger.Debug($"wizard_page={index} set, ret={ret}");

                checkSetPNPLastPageIndex = index;
            }
        }

        public static int GetPNPLastPageIndex()
        {
            int lastPageIndex = 0;
            int ret = 0;

            // Any nonzero Vconf return code counts as failure and yields page 0. Callers therefore
            // cannot tell a failed read from a stored index of 0.
            ret = Vconf.GetInt(keyWizardPageIndex, out lastPageIndex);

            if (ret != 0)
            {
                FSLogger.Error(String.Format("(ret={0}) get wizard page index failed", ret));

                return 0;
            }

            return lastPageIndex;
        }

        public static void SetCurrentPageNameVconf(string name)
        {
            int ret = 0;
            ret = Vconf.SetString(keyWizardPageName, name);

            FSLogger.Debug(String.Format("set wizard_mode={0}, ret={1}", name, ret));
        }

        public static string GetCurrentPageNameVconf()
        {
            string ret = Vconf.GetString(keyWizardPageName);
            
            // A null result is logged but still returned, so callers must handle null.
            if (ret == null)
            {
                FSLogger.Error("get db/wizard/wizard_page fail");
            }

            return ret;
        }

        public static void SetOOBEEndingStatus(EndingStatus status)
        {
            int ret = 0;
            // The enum is stored as its integer, as listed on EndingStatus.
            ret = Vconf.SetInt(keyOobeEndingStatus, (int)status);

            FSLogger.Debug(String.Format("ending status ={0} set, ret={1}", status, ret));
        }

        public static string GetPNPSource()
        {
            string ret = Vconf.GetString("db/wizard/pnp_source");

            if (ret == null)
            {
                FSLogger.Error("get pnp source fail");
            }

            return ret;
        }

        public static void SetWizardTypeVconf(string mode, string curtype = "")
        {
            int ret;

            // Switching to OFF only goes ahead when curtype equals the stored mode. For example,
            // stored "X" with curtype "" logs a mismatch and returns without writing. If the
            // stored mode can't be read, the write still happens.
            if (mode == "OFF")
            {
                string oldmode = Vconf.GetString(keyWizardModeKey);

                if(oldmode == null)
                {
                    FSLogger.Error("get wizard_mode fail");
                }
                else if (curtype != oldmode)
                {
                    FSLogger.Error("different WizardMode: current[" + curtype + "], vconf[" + oldmode + "]");
                    return;
                }
            }

            ret = 0;
            // Any mode other than "OFF" reaches this write without a check.
            ret = Vconf.SetString(keyWizardModeKey, mode);

            FSLogger.Error(String.Format("wizard_mode={0} set, ret={1}", mode, ret));
        }

        public static string GetDeviceName()
        {
            // The result is always this text resource. The SID lookup below only logs when the
            // value is null, empty or NOT_READY, and any exception from it is logged and
            // swallowed.
            string strReturnvalue = Text.TextResource.Resources.REP_DEVICE_TV;
            try
            {
                string SID = system_info.GetCustomString("com.quavilor/featureconf/product.device_sid");
                    if (SID == "NOT_READY" || SID == "" || SID == null)
                    {
                        FSLogger.Error("invalid sid");
                    }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            
            return strReturnvalue;
        }

        /// <summary>
        /// The values match the integer read in GetResolution, which casts it straight to this
        /// enum.
        /// </summary>
        public enum ResolutionTypes
        {
            Default = 0,
            RES_21_9 = 1,
            RES_32_9 = 2
        }

        public static ResolutionTypes GetResolution()
        {
            int value = 0;
            try
            {
                // If this lookup throws, value stays 0 and the result is Default.
                value = system_info.GetCustomInt("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution");
                FSLogger.Error("com.quavilor/featureconf/appfw.aul_extension.pillarbox_resolution is failed");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
            FSLogger.Info(String.Format("resolution = {0}", value));

            // Values above 2 fall back to Default. For example, a feature value of 3 returns
            // Default, while 2 returns RES_32_9.
            if (value > 2) // Check limit of enum
                value = 0;
            return (ResolutionTypes)value;
        }
    }
}
