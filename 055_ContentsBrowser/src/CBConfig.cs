/*
 * Decides which home-screen layout class applies to this TV and builds the ordered list of
 * component IDs for that layout. UpdateUGSupportType classifies the device from a business-TV
 * flag, the country code and, when the country is blank, the panel type. It stores the result in
 * the static supportType field, which UGSupportType fills lazily. GetComponentIDAll reads that
 * field directly, so the classification must run first; until it does, the value is still NONE and
 * the generic layout is returned. Each layout mixes fixed component IDs, IDs converted from group
 * IDs in a JSON items array, and dedicated rows taken from the launcher's Media list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ContentsBrowser;
using ContentsBrowser.Common;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace ContentsBrowser
{
    public class CBConfig
    {
        /// <summary>
        /// Layout classes. UMD_SUPPORT and CW_SUPPORT each pick their own layout in
        /// GetComponentIDAll, and every other value falls to the generic layout. MAX is never
        /// assigned in this class.
        /// </summary>
        public enum UG_SUPPORT_TYPE
        {
            NONE = -1,
            UNKNOWN = 0,
            UMD_SUPPORT = 1,
            CW_SUPPORT = 2,
            UNSUPPORT = 3,
            MAX = 4,
        }

        /// <summary>
        /// Matched with List.Contains, which is exact and case-sensitive, so "us" does not match
        /// "US" and is classed as UNSUPPORT.
        /// </summary>
        static readonly List<string> UMDSupportCountries = new List<string> {
            "US", "KR", "IN",
            "FR", "DE", "GB", "IT", "ES",
            "XO", "XR", "XF"
        };

        /// <summary>
        /// Checked only after the UMD list misses, so a code placed in both lists would get
        /// UMD_SUPPORT.
        /// </summary>
        static readonly List<string> CWSupportCountries = new List<string> {
            "AU", "CH", "AT"
        };

        /// <summary>
        /// Cached classification. NONE means it has not been computed yet. UpdateUGSupportType
        /// never writes NONE back, so after one run the getter stops recomputing.
        /// </summary>
        static UG_SUPPORT_TYPE supportType = UG_SUPPORT_TYPE.NONE;
        /// <summary>
        /// Guards the one-time system_info query in IsBizTV, because false is also a valid cached
        /// answer.
        /// </summary>
        static bool isBizTVCalled = false;
        static bool isBizTV = false;

        /// <summary>
        /// Recomputes supportType each time it is called. For example, "AU" gives CW_SUPPORT, "KR"
        /// gives UMD_SUPPORT, "JP" gives UNSUPPORT, and a blank code gives UNKNOWN unless the panel
        /// type is CHI_DTV.
        /// </summary>
        public static void UpdateUGSupportType(string pCountry=null)
        {
            FSLogger.InfoC("[CBHome] pCountry = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, pCountry);
            string country = "";

            // Runs before the country is read, so on a business TV even an explicit pCountry gives
            // UNSUPPORT.
            if (IsBizTV())
            {
                supportType = UG_SUPPORT_TYPE.UNSUPPORT;
                return;
            }

            // Only null falls back to the stored country code. An explicit empty string skips the
            // lookup and goes straight to the blank-country path.
            if (pCountry == null)
            {
                country = Vconf.GetString(CommonDefines.VCONF_DB_COMSS_COUNTRYCODE);
            }
            else
            {
                country = pCountry;
            }
            FSLogger.InfoC("[CBHome] countrycode = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, country);

            // A blank country counts as not yet known (UNKNOWN), not as unsupported. The only
            // exception is a panel type equal to CHI_DTV, compared ignoring case.
            if (string.IsNullOrEmpty(country))
            {
                string ptnType = system_info.GetString(SystemInfoKeye.SYSTEM_INFO_KEY_PTN_TYPE);
                if (!string.IsNullOrEmpty(ptnType) && ptnType.Equals("CHI_DTV", StringComparison.OrdinalIgnoreCase))
                {
                    supportType = UG_SUPPORT_TYPE.UNSUPPORT;
                    FSLogger.InfoC("[CBHome] CHI_DTV, unsupported!");
                }
                else
                {
                    supportType = UG_SUPPORT_TYPE.UNKNOWN;
                }
            }
            else if (UMDSupportCountries.Contains(country))
            {
                supportType = UG_SUPPORT_TYPE.UMD_SUPPORT;
            }
            else if (CWSupportCountries.Contains(country))
            {
                supportType = UG_SUPPORT_TYPE.CW_SUPPORT;
            }
            else
            {
                supportType = UG_SUPPORT_TYPE.UNSUPPORT;
            }
        }

        /// <summary>
        /// Computes lazily on first read only. Call UpdateUGSupportType directly to refresh after
        /// the country changes.
        /// </summary>
        public static UG_SUPPORT_TYPE UGSupportType
        {
            get
            {
                if (supportType == UG_SUPPORT_TYPE.NONE)
                {
                    UpdateUGSupportType();
                }
                return supportType;
            }
        }

        /// <summary>
        /// The flag is read once and kept in static fields for the rest of the process, so later
        /// changes to the setting are not seen.
        /// </summary>
        private static bool IsBizTV()
        {
            if (!isBizTVCalled)
            {
                isBizTV = system_info.GetCustomBoolean("com.quavilor/featureconf/biz_tv");
                isBizTVCalled = true;
            }
            return isBizTV;
        }

        /// <summary>
        /// Maps one group ID from the items array to a component ID. A value containing
        /// GROUP_ID_DEDICATED becomes a dedicated component for the text after the prefix length.
        /// GROUP_ID_AD becomes the sponsored row. Any other value becomes a "d/dhcategory"
        /// component whose PM_ID is PM_CATEGORY plus "_" plus the value.
        /// </summary>
        private static string ConvertGroupIdToDH(string value)
        {
            string pmid = "";
            string targetId = "";
            if (value != null && value.Contains(CommonDefines.GROUP_ID_DEDICATED))
            {
                FSLogger.InfoC("[CBHome] Contain Dedicated !!!");
                // Drops as many leading characters as the prefix is long. For example,
                // GROUP_ID_DEDICATED followed by "abc" gives pmid "abc".
                pmid = value.Substring(CommonDefines.GROUP_ID_DEDICATED.Length);
                FSLogger.InfoC("[CBHome] Dedicated PM_ID = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, pmid);
                targetId = Component.ComponentID(CommonDefines.COMPONENT_ID_DEDICATED, pmid);
            }
            else if (value != null && value.Equals(CommonDefines.GROUP_ID_AD))
            {
                targetId = CommonDefines.COMPONENT_ID_SPONSORED;
                FSLogger.InfoC("[CBHome] Sponsored Row !! targetId = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, targetId);
            }
            else
            {
                // For example, value "12" gives pmid PM_CATEGORY + "_12", which is then wrapped
                // with the "d/dhcategory" category.
                pmid = CommonDefines.PM_CATEGORY + "_" + value;
                targetId = Component.ComponentID("d/dhcategory", pmid);
                FSLogger.InfoC("[CBHome] DHCATEGORY PM_ID = %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, pmid);
            }
            return targetId;
        }

        /// <summary>
        /// Converts each non-null entry of data["items"] in order, so the output keeps the server's
        /// order and null entries are skipped without leaving a gap.
        /// </summary>
        private static List<string> GetComponentID(SafeJsonElement data)
        {
            FSLogger.InfoC("[CBHome]");
            List<string> ids = new List<string>();

            for (int i = 0; i < data["items"].Count; i++)
            {
                string componentId = "";
                if (data["items"][i] != null)
                {
                    componentId = ConvertGroupIdToDH(data["items"][i]?.ToString());
                    ids.Add(componentId);
                }
            }
            return ids;
        }

        /// <summary>
        /// Returns the full ordered component list for the home screen. The JSON data is used only
        /// in the UMD layout after the terms have been agreed. Every other path builds a fixed
        /// frame and adds "d/webapp" dedicated rows from the launcher's Media list.
        /// </summary>
        public static List<string> GetComponentIDAll(SafeJsonElement data = null)
        {
            List<string> list = new List<string>();
            if(CommonFunctions.Instance.CheckDisclaimer())
            {
                FSLogger.InfoC("[CBHome] T&C agreed");
                if (supportType == UG_SUPPORT_TYPE.UMD_SUPPORT)
                {
                    FSLogger.ErrorC("[CBHome] UMD_SUPPORT country");
                    // Missing or empty items leave the list empty, so the result is just the fixed
                    // rows around it.
                    if (data != null && data["items"] != null && data["items"].Count > 0)
                    {
                        list = GetComponentID(data);
                    }
                    // These inserts run after the conversion and push the converted rows down. For
                    // items ["A","B"] with TV Plus enabled, the result is TOP_BANNER, LAUNCHER,
                    // ONNOW, converted A, converted B, BOTTOM.
                    list.Insert(0, CommonDefines.COMPONENT_ID_TOP_BANNER); //NUX
                    list.Insert(1, CommonDefines.COMPONENT_ID_LAUNCHER);

                    // If ONNOW already came from the data, its position is kept and no live-TV row
                    // is inserted at index 2.
                    if (!list.Contains(CommonDefines.COMPONENT_ID_ONNOW))
                    {
                        if(CheckTVPlusEnable())
                        {
                            list.Insert(2, CommonDefines.COMPONENT_ID_ONNOW);
                        }
                        else
                        {
                            list.Insert(2, CommonDefines.COMPONENT_ID_LIVETV_SETUP);
                        }
                    }

                    list.Add(CommonDefines.COMPONENT_ID_BOTTOM); //NUX
                }
                else if (supportType == UG_SUPPORT_TYPE.CW_SUPPORT)
                {
                    FSLogger.InfoC("[CBHome] CW_SUPPORT country");
                    list.Add(CommonDefines.COMPONENT_ID_TOP_BANNER); //NUX
                    list.Add(CommonDefines.COMPONENT_ID_LAUNCHER);
                    list.Add(CommonDefines.COMPONENT_ID_DEFAULT_ONNOW);
                    list.Add(CommonDefines.COMPONENT_ID_CW);

                    // Only launcher entries whose category is exactly "d/webapp" become dedicated
                    // rows, written as COMPONENT_ID_DEDICATED + "@" + pmid in launcher order.
                    List<string> dedicatedList = (Singleton<LauncherListManager>.GetInstance().GetCurrentList("Media"));
                    foreach (var item in dedicatedList)
                    {
                        string category, pmid;
                        Component.SeperateComponentID(item, out category, out pmid);
                        if (string.Equals(category, "d/webapp"))
                        {
                            list.Add(CommonDefines.COMPONENT_ID_DEDICATED + "@" + pmid);
                        }
                    }

                    list.Add(CommonDefines.COMPONENT_ID_OPTIONS);
                    list.Add(CommonDefines.COMPONENT_ID_BOTTOM); //NUX
                }
                else
                {
                    FSLogger.ErrorC("[CBHome] UNSUPPORT or UNKNOWN country");
                    list.Add(CommonDefines.COMPONENT_ID_TOP_BANNER); //NUX
                    list.Add(CommonDefines.COMPONENT_ID_LAUNCHER);
                    list.Add(CommonDefines.COMPONENT_ID_DEFAULT_ONNOW);

                    List<string> dedicatedList = (Singleton<LauncherListManager>.GetInstance().GetCurrentList("Media"));
                    foreach (var item in dedicatedList)
                    {
                        string category, pmid;
                        Component.SeperateComponentID(item, out category, out pmid);
                        if (string.Equals(category, "d/webapp"))
                        {
                            list.Add(CommonDefines.COMPONENT_ID_DEDICATED + "@" + pmid);
                        }
                    }
                    list.Add(CommonDefines.COMPONENT_ID_BOTTOM); //NUX
                }
            }
            else
            {
                // Without terms agreement the country class is not consulted at all. The layout
                // matches the generic branch above.
                FSLogger.ErrorC("[CBHome] T&C not agreed && UNKNOWN country");
                list.Add(CommonDefines.COMPONENT_ID_TOP_BANNER); //NUX
                list.Add(CommonDefines.COMPONENT_ID_LAUNCHER);
                list.Add(CommonDefines.COMPONENT_ID_DEFAULT_ONNOW);

                List<string> dedicatedList = (Singleton<LauncherListManager>.GetInstance().GetCurrentList("Media"));
                foreach (var item in dedicatedList)
                {
                    string category, pmid;
                    Component.SeperateComponentID(item, out category, out pmid);
                    if (string.Equals(category, "d/webapp"))
                    {
                        list.Add(CommonDefines.COMPONENT_ID_DEDICATED + "@" + pmid);
                    }
                }
                list.Add(CommonDefines.COMPONENT_ID_BOTTOM);
            }
            return list;
        }

        /// <summary>
        /// Reports whether TV Plus is on by comparing the stored virtual-service count with
        /// VALUE_TVPLUS_DISABLED. Any other value, including counts above it, counts as enabled.
        /// </summary>
        private static bool CheckTVPlusEnable()
        {
            int number_of_virtualservices = 0;
            Vconf.GetInt("db/mw/number_of_virtualservices", out number_of_virtualservices);
            if(number_of_virtualservices == CommonDefines.VALUE_TVPLUS_DISABLED)
            {
                // Accesses LiveTVSetupCategory.Instance only for the effect of touching it. The
                // returned value is discarded.
                _ = LiveTVSetupCategory.Instance;
                return false;
            }
            return true;
        }
    }
}
