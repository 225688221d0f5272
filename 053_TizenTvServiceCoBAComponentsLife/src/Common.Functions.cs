/*
 * Static helpers shared by the lifestyle home components. They read vconf keys and the Vdb
 * app-control string to work out which app is in the foreground, how home was entered and what
 * focus priority the first row gets. They also keep a process-wide registry of third-party app IDs
 * and their package and store IDs, work out which row positions changed between two component
 * lists, and cache device facts such as sidebar mode, home enablement, package versions, chipset
 * and Tizen year. IsThirdPartyApp, ForegroundAppIsHostApp and UpdateThirdPartyApp only recognise
 * apps that RegisterThirdPartyApp has already added. Cached values are set on first read, and
 * nothing in this class clears them.
 */
namespace Tizen.TV.Service.CoBA.Components.LifeStyle
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Tizen.TV.DownloadableApplications;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Tizen.Applications;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.LifestyleHome.Util;
    using Tizen.TV.System;
    using Tizen.TV.System.Screen;
    using global::System.Globalization;

    using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
    using global::System.IO;
    using DB = Tizen.TV.Service.CoBA.Common.DB;
    using Tizen.TV.System.Logging;

    internal class CommonUtil
    {
        /// <summary>
        /// Registered third-party app IDs in registration order. RegisterThirdPartyApp filters out
        /// duplicates and empty IDs before adding, and IsThirdPartyApp checks membership here.
        /// </summary>
        private static List<string> ThirdPartyAppList = new List<string>() { };

        //Dictionary of ApplicationID, value tuple of <package id, store id>
        private static Dictionary<string, (string, string)> ThirdPartyAppDictionary = new Dictionary<string, (string, string)>();

        /// <summary>
        /// Tri-state cache for IsSidebarMode: null means the marker file has not been checked yet.
        /// </summary>
        private static bool? sidebarMode = null;

        /// <summary>
        /// Tri-state cache for IsLifestyleHomeEnable: null means it has not been computed yet.
        /// </summary>
        private static bool? lifestyleHomeEnable = null;
        public static bool ForegroundAppIsHostApp
        {
            // Not cached: both vconf keys are read again on every access, so the result follows
            // the current foreground app. One of two fixed app IDs returns true directly.
            // Otherwise a registered third-party app counts only while the home category is the
            // art category.
            get
            {
                string currentFGAPP = Tizen.TV.System.Vconf.GetString(CommonVconfKeys.CURRENT_FGAPP_ID);

                if (currentFGAPP == "org.tizen.art-app" || currentFGAPP == "com.quavilor.tv.ambientfte")
                {
                    FSLogger.ErrorC("FocusPriority >> FGApp was Art-App/FTE App, need to double check entry_point to update default focus at Home!");
                    return true;
                }

                if (Tizen.TV.System.Vconf.GetString(CommonVconfKeys.HOME_CURRENT_CATEGORY) == "d/art.category"
                    && IsThirdPartyApp(currentFGAPP))
                {
                    FSLogger.ErrorC("FocusPriority >> FGApp was third party app [%s1], need to double check entry_point to update default focus at Home!", currentFGAPP);
                    return true;
                }

                FSLogger.ErrorC("FocusPriority >> FGApp was not Art-App Or Art 3rdParty App! FG: %s1", currentFGAPP);
                return false;
            }
        }

        public static bool ArtHomeShowTag()
        {
            // Both conditions must hold: the foreground app equals TVCommonUtil.FirstScreenType
            // and the home category is the art category. Each check reads vconf on every call.
            if (Tizen.TV.System.Vconf.GetString(CommonVconfKeys.CURRENT_FGAPP_ID) != TVCommonUtil.FirstScreenType)
            {
                return false;
            }

            if (Tizen.TV.System.Vconf.GetString(CommonVconfKeys.HOME_CURRENT_CATEGORY) != "d/art.category")
            {
                return false;
            }

            FSLogger.ErrorC("CSFS UI just show Art / Ambient Home right now!");

            return true;
        }

        public static HomeEntranceTypes HomeEntranceType
        {
            // Maps the JSON object stored under ArtAppAppControl to an entrance type using its
            // entry_point value. For example,
            // {"entry_point":"return_key_artapp","mode":"coldbooting"} gives
            // ReturnKeyArtAppColdBoot. The same object without mode, or with any other mode, gives
            // ReturnKeyArtApp. An unknown entry_point gives None. Malformed JSON throws, is caught
            // and also yields None.
            get
            {
                try
                {
                    string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.ArtAppAppControl);
                    FSLogger.DebugC("FocusPriority >> AppControlData: %s1", appControlData);
                    if (string.IsNullOrEmpty(appControlData))
                    {
                        return HomeEntranceTypes.None;
                    }
                    else
                    {
                        // The JSON literal null deserializes to a null dictionary. The key check
                        // below is then skipped, the null-conditional lookup gives a null
                        // entry_point, and the result is None.
                        Dictionary<string, string> appData = JsonConvert.DeserializeObject<Dictionary<string, string>>(appControlData);
                        if (appData != null && !appData.ContainsKey("entry_point"))
                        {
                            return HomeEntranceTypes.None;
                        }

                        string entry_point = appData?["entry_point"];
                        FSLogger.ErrorC("FocusPriority >> entry : %s1", entry_point);
                        if (string.IsNullOrEmpty(entry_point))
                        {
                            return HomeEntranceTypes.None;
                        }

                        if (entry_point == "smarthub_key")
                        {
                            return HomeEntranceTypes.SmartHubKey;
                        }

                        if (entry_point == "power_key")
                        {
                            return HomeEntranceTypes.PowerKey;
                        }

                        if (entry_point == "return_key_artapp")
                        {
                            if (appData != null && !appData.ContainsKey("mode"))
                            {
                                return HomeEntranceTypes.ReturnKeyArtApp;
                            }

                            if (appData?["mode"] == "coldbooting")
                            {
                                return HomeEntranceTypes.ReturnKeyArtAppColdBoot;
                            }

                            return HomeEntranceTypes.ReturnKeyArtApp;
                        }

                        return HomeEntranceTypes.None;
                    }
                }
                catch (Exception ex)
                {
                    FSLogger.DebugC(ex.ToString());
                    return HomeEntranceTypes.None;
                }
            }
        }

        public static FocusPriorityType GetFocusPriorityType()
        {
            // Only Normal or None come from here: Normal when the foreground app counts as the
            // host app, None otherwise.
            if (ForegroundAppIsHostApp)
            {
                return FocusPriorityType.Normal;
            }
            else
            {
                return FocusPriorityType.None;
            }
        }

        public static int GetFocusPriority(bool firstRowTag = false)
        {
            // only the first Row need the rule below as before.
            if (firstRowTag && Singleton<ProductUtil>.GetInstance().TVLifestyleType != Tizen.TV.Service.LifestyleHome.Util.LifeStyleTypes.EmptyCasing)
            {
                switch (GetFocusPriorityType())
                {
                    case FocusPriorityType.Normal:
                        return 101;
                    case FocusPriorityType.ColdBoot:
                        return 301;
                    default:
                        return 10;
                }
            }
            return 0;
        }


        public static bool IsArrayObject(object obj)
        {
            // Uses an exact type comparison, so null or any token that is not a JArray returns
            // false.
            if (obj != null
                && obj.GetType() == typeof(JArray))
            {
                return true;
            }
            return false;
        }

        public static JArray FindJsonArrayInObject(JObject obj, string key)
        {
            // A missing key and a value of another token type both end in null, so callers must
            // null-check the result.
            object arrayObj = obj[key];
            if (IsArrayObject(arrayObj))
            {
                return (JArray)arrayObj;
            }
            return null;
        }

        public static string Bool2String(bool value)
        {
            // Gives a fixed "True"/"False" text for the log format strings in this class.
            return value ? "True" : "False";
        }

        public static void RegisterThirdPartyApp(List<string> appIDs)
        {
            // Null or empty input is a no-op. Exceptions are logged and swallowed, so IDs added to
            // the list before a failure stay registered.
            try
            {
                if (appIDs == null || appIDs.Count == 0)
                {
                    return;
                }
                // Except has set semantics: it drops IDs that are already registered and also
                // collapses duplicates inside appIDs. For example, ["a","a","b"] with "b" already
                // registered becomes ["a"].
                var appIDsToRegister = appIDs.Except(ThirdPartyAppList).ToList();

                foreach (var appID in appIDsToRegister)
                {
                    if (string.IsNullOrEmpty(appID) == false)
                    {
                        FSLogger.ErrorC("[[3rdParty] RegisterThirdPartyApp APPID : %s1", appID);
                        ThirdPartyAppList.Add(appID);
                    }
                }

                // Package and store IDs are only recorded when ambient lite is supported. An app
                // is mapped only when the web app lookup finds it and both IDs are non-empty, so
                // apps that are missing or incomplete stay in the list without a dictionary entry.
                if (Singleton<ProductUtil>.GetInstance().IsAmbientLiteSupport)
                {
                    foreach (var appID in appIDsToRegister)
                    {
                        if (!ThirdPartyAppDictionary.ContainsKey(appID))
                        {
                            var packageId = PackageManager.GetPackageIdByApplicationId(appID);
                            var mobileApp = FSWebApp.GetAppInfoByStoreIdOrAppId(appID);
                            if (mobileApp == null)
                            {
                                FSLogger.ErrorC("[[3rdParty] can not find %s1", appID);
                                continue;
                            }
                            FSLogger.ErrorC("[[3rdParty] NFT AppID : %s1 PAckageID : %s2  StoreID : %s3!", appID, packageId, mobileApp.StoreId);
                            if (!string.IsNullOrEmpty(packageId) && !string.IsNullOrEmpty(mobileApp.StoreId))
                            {
                                ThirdPartyAppDictionary.Add(appID, (packageId, mobileApp.StoreId));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
            }
        }

        // update information of third party app status to true and update list & dictionary with [ApplicationID, (PackageID)]
        public static bool UpdateThirdPartyApp(string packageID)
        {
            // Returns true when the package is already mapped or becomes mapped here. Otherwise
            // the package's main application must already be a registered third-party app and must
            // have a non-empty store ID from FSWebApp before an entry is added. Every other path,
            // including a caught exception, returns false after logging.
            try
            {
                // A package that is already mapped returns true before any package manager or web
                // app lookup.
                if(IsThirdPartyPackage(packageID)){
                    return true;
                }
                var package = PackageManager.GetPackage(packageID);
                if (package != null)
                {
                    var appID = package.MainApplication?.ApplicationId;
                    if (appID != null && IsThirdPartyApp(appID))
                    {
                        DownloadableApp appAware = FSWebApp.GetAppInfoByStoreIdOrAppId(appID);
                        if (!string.IsNullOrEmpty(packageID))
                        {
                            if(!string.IsNullOrEmpty(appAware?.StoreId)){
                                ThirdPartyAppDictionary.Add(appID, (packageID, appAware?.StoreId));
                                FSLogger.ErrorC("[3rdParty] NFT PackageID : %s1", packageID);
                                return true;
                            }
                            else
                            {
                                FSLogger.ErrorC("[3rdParty] No NFT PackageID : %s1", packageID);
                            }
                        }
                    }
                    else
                    {
                        FSLogger.ErrorC("[3rdParty] Not a Third party app : %s1", packageID);
                    }
                }
                else
                {
                    FSLogger.ErrorC("[3rdParty] no package id : %s1", packageID);
                }
                return false;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
                return false;
            }
        }

        public static bool IsThirdPartyApp(string appID)
        {
            try
            {
                // Linear search over the list. RegisterThirdPartyApp never adds empty IDs, so a
                // null or empty appID returns false.
                return ThirdPartyAppList.Contains(appID);
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
                return false;
            }
        }

        public static bool IsThirdPartyPackage(string packageID)
        {
            // Linear scan over all mapped apps, comparing package IDs by ordinal string equality.
            // An empty dictionary returns false.
            foreach (var item in ThirdPartyAppDictionary)
            {
                if (item.Value.Item1 == packageID)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsThirdPartyStoreID(string storeID)
        {
            // Same scan as IsThirdPartyPackage, but matches the store ID part of each entry.
            foreach (var item in ThirdPartyAppDictionary)
            {
                if (item.Value.Item2 == storeID)
                {
                    return true;
                }
            }
            return false;
        }

        public static string GetInstanceId(string componentID)
        {
            // Returns the text after '@' only when the ID contains exactly one '@'. For example,
            // "row@inst1" gives "inst1", while "row" or "a@b@c" give an empty string. A null
            // componentID throws inside the try and also yields an empty string.
            try
            {
                var vals = componentID.Split('@');
                if (vals.Length == 2)
                {
                    return vals[1];
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.Message);
            }
            return string.Empty;
        }
        // compare the old and current data, to get diff rows postion

        public static List<int> DiffRowData(List<string> latestCompStrList, List<string> currentCompStrList)
        {
            // A null result tells the caller to refresh every row. That happens when rows were
            // added and removed at once, or when any added row's instance ID is a top row.
            // Otherwise added rows report their index in latestCompStrList, and removed rows
            // report their index in currentCompStrList plus one. Both lists must be non-null,
            // because String.Join throws here before any check.
            List<int> diffRowsPos = new List<int>();
            CommonFunction.PrintfLongStr("latestCompStrList : " + String.Join(",", latestCompStrList));
            CommonFunction.PrintfLongStr("currentCompStrList : " + String.Join(",", currentCompStrList));
            // Traced: latest [A,B,C] and current [A,C] give rowsAdd [B], so the result is [1].
            // Latest [A,C] and current [A,B,C] give rowsDel [B], so the result is [2]. Identical
            // lists give an empty list, not null.
            List<string> rowsAdd = latestCompStrList.Except(currentCompStrList).ToList();
            List<string> rowsDel = currentCompStrList.Except(latestCompStrList).ToList();

            if (rowsAdd.Count > 0 && rowsDel.Count > 0)
            {
                FSLogger.ErrorC("Row layer have add/delete cases at same time, so refresh all Rows to comfirm no item can not sync its data and UI!");
                return null;
            }
            else if (rowsAdd.Any((string o) => { return Util.IsTopRow(GetInstanceId(o)); }))
            {
                FSLogger.ErrorC("Row layer have add the row that is top row , so refresh all Rows to comfirm no item can not sync its data and UI!");
                return null;
            }

            if (rowsAdd.Count > 0)
            {
                foreach (var rowItem in rowsAdd)
                {
                    int index = latestCompStrList.IndexOf(rowItem);
                    diffRowsPos.Add(index);
                }
                return diffRowsPos;
            }
            else if (rowsDel.Count > 0)
            {
                foreach (var rowItem in rowsDel)
                {
                    int index = currentCompStrList.IndexOf(rowItem);
                    diffRowsPos.Add(index + 1);
                }
                return diffRowsPos;
            }

            return diffRowsPos;
        }

        /// <summary>
        /// To Save current focusing page categoryTag
        /// </summary>
        public static string PreviousPage { get; set; }

        //Is HomeUI Sidebar mode
        public static bool IsSidebarMode
        {
            get
            {
                // Presence of the marker file under DB.PATH_ROOT decides sidebar mode once; the
                // result is reused for the life of the process.
                if (sidebarMode == null)
                {
                    var filePath = DB.PATH_ROOT + "shared/res/SidebarMode";
                    sidebarMode = File.Exists(filePath);
                    FSLogger.ErrorC("SidebarMode : %s1", CommonUtil.Bool2String((bool)sidebarMode));
                }
                return (bool)sidebarMode;
            }
        }

        //Is LifestyleHome Enable
        public static bool IsLifestyleHomeEnable
        {
            get
            {
                // Computed once: enabled unless sidebar mode is on or the hotel TV editable-off
                // flag is set.
                if (lifestyleHomeEnable == null)
                {
                    // Defaults to true first, so only the two checks below can turn it off.
                    lifestyleHomeEnable = true;
                    bool sidebar = CommonUtil.IsSidebarMode;
                    bool hotelTvOff = Singleton<ProductUtil>.GetInstance().IsHotelTVEditableOff;

                    if (sidebar || hotelTvOff)
                    {
                        lifestyleHomeEnable = false;
                    }
                    FSLogger.ErrorC("LifestyleHomeEnable : %s1", CommonUtil.Bool2String((bool)lifestyleHomeEnable));
                }
                return (bool)lifestyleHomeEnable;
            }
        }

        /// <summary>
        /// Lazy defers the package lookup to the first read of LifestyleHostAppVersion and then
        /// reuses that value, fallback included. The default Lazy mode runs the factory once even
        /// under concurrent first reads.
        /// </summary>
        private static Lazy<string> lifestyleHostAppVersion = new Lazy<string>(() =>
        {
            return GetPackageVersion("org.tizen.art-app");
        }
        );

        public static string LifestyleHostAppVersion => lifestyleHostAppVersion.Value;

        /// <summary>
        /// Same one-time lazy lookup as the host app version, for the home module package.
        /// </summary>
        private static Lazy<string> lifestyleHomeModuleVersion = new Lazy<string>(() =>
        {
            return GetPackageVersion("com.quavilor.tv.coba.art");
        }
        );

        public static string LifestyleHomeModuleVersion => lifestyleHomeModuleVersion.Value;

        private static string GetPackageVersion(string packageName)
        {
            // A package the manager returns as null gives a null version. The "1.0.0" fallback
            // applies only when the lookup throws.
            try
            {
                var package = PackageManager.GetPackage(packageName);
                FSLogger.ErrorC("PackageName [%s1] : Version :  %s2", packageName, package?.Version);
                return package?.Version;
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC(ex.ToString());
            }
            return "1.0.0";
        }

        /// <summary>
        /// Null or empty means not loaded yet.
        /// </summary>
        private static string chipset = null;

        public static string Chipset
        {
            get
            {
                try
                {
                    // Unlike the nullable caches, an empty config value is looked up again on
                    // every read until a non-empty one arrives. An exception returns an empty
                    // string without caching it.
                    if (string.IsNullOrEmpty(chipset))
                    {
                        FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CONFIG_STR_TARGET_INFO_PLATFORM, out chipset);
                        FSLogger.ErrorC("Chipset: %s1", chipset);
                    }
                    return chipset;
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                    return "";
                }
            }
        }

        /// <summary>
        /// -1 marks the year as not yet read from config.
        /// </summary>
        private static int tizenYear = -1;

        public static int TizenYear
        {
            get
            {
                try
                {
                    // The out parameter writes straight into the cache. If config reports -1, the
                    // next read asks again. The 22 fallback after an exception is returned without
                    // being stored.
                    if (tizenYear == -1)
                    {
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CONFIG_INT_TARGET_INFO_TIZEN_YEAR_INT, out tizenYear);
                        FSLogger.ErrorC("TizenYear: %d1", tizenYear);
                    }
                    return tizenYear;
                }
                catch (Exception ex)
                {
                    FSLogger.Error(ex);
                    return 22;
                }
            }
        }

        public static bool IsNudgePopupEnable
        {
            // Expects a vconf value with exactly three dash-separated parts. The last four
            // characters of the middle part are the year and the third part is the week. Traced:
            // "X-AB2023-1006" gives year 2023 and week 1006, so true. "X-AB2023-1005" gives false,
            // and "X-AB2024-0001" gives true. The value is read again on every access.
            get
            {
                try
                {
                    string infoLinkVersion = Tizen.TV.System.Vconf.GetString(CommonVconfKeys.INFO_LINK_VERSION);
                    FSLogger.ErrorC("InfoLink Version : %s1", infoLinkVersion);
                    if (string.IsNullOrEmpty(infoLinkVersion))
                    {
                        return false;
                    }
                    string[] ifLinkVersions = infoLinkVersion.Split('-');
                    if(ifLinkVersions.Length != 3)
                    {
                        return false;
                    }
                    int year = -1;
                    int week = -1;
                    // TryParse leaves 0 on failure, so unparsable parts give false. A middle part
                    // shorter than four characters makes Substring throw, which the catch turns
                    // into false.
                    int.TryParse(ifLinkVersions[1].Substring(ifLinkVersions[1].Length - 4), NumberStyles.Any, CultureInfo.InvariantCulture, out year);
                    int.TryParse(ifLinkVersions[2], NumberStyles.Any, CultureInfo.InvariantCulture, out week);

                    if (year > 2023 || (year == 2023 && week >= 1006))
                    {
                        return true;
                    }

                    return false;
                }
                catch (Exception ex)
                {
                    FSLogger.ErrorC(ex.Message);
                    return false;
                }
            }
        }
    }
}
