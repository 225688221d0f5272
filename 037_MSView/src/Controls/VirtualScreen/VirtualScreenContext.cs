/*
 * Keeps the shared runtime bookkeeping for multi-view screens in one singleton. It tracks which
 * app sits in each virtual screen, launch parameters, launch sources, relaunch and reallocation
 * orders, and per-app flag lists. Callers change this state through small Add, Remove, Get and
 * Clear methods, most of which log their action, and most keyed adds overwrite a repeated key
 * instead of throwing. Init runs from the private constructor and from ClearContext: it creates
 * every collection and empties most of them, so the other methods can assume non-null fields.
 * Separate predicates decide multi-view and full-OSD support from fixed app-id lists,
 * configuration flags, app metadata and an on-device whitelist file, and four nested classes carry
 * the per-entry data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.TV.Broadcast.Hybridcast;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.MVLaunchData;
using Tizen.TV.Service.CoBA.Common;

using MSView.Common;
using MSView.Models.Layout;
using MSView.Models.AppInfo;
using MSView.Controls.MVLayout;
using MSView.Controls.Screen;
using Tizen.TV.ScreenOnScreen;

namespace MSView.Controls.VirtualScreen
{
    /// <summary>
    /// All state lives on one shared instance, and no member here takes a lock, so callers on
    /// different threads must coordinate their own access.
    /// </summary>
    public class VirtualScreenContext : Singleton<VirtualScreenContext>
    {

        /// <summary>
        /// Holds the windows recorded per virtual screen. Init pre-creates one empty list for each
        /// of VS1 to VS5 and EdenAndFullOSD, and the initial-res-id methods treat every other key
        /// as unknown.
        /// </summary>
        private Dictionary<EnumVSName, List<VSContextAppInfo>> initialContextAppInfo = null;

        /// <summary>
        /// Keyed by app id. AddMultiLaunchSourceInfo writes it together with
        /// MultiHDMISourceInfoList, which keeps only the SourceType string of the same entry.
        /// </summary>
        private Dictionary<string, LaunchSourceInfo> multiLaunchSourceInfo = null;
        /// <summary>
        /// Maps each virtual screen to the app launched into it. Both add overloads replace an
        /// existing key, so each screen has at most one entry.
        /// </summary>
        private Dictionary<EnumVSName, MultiLaunchAppInfo> multiLaunchList = null;
        /// <summary>
        /// Maps app name to screen position. The only writer replaces an existing name, so each
        /// name appears once.
        /// </summary>
        private Dictionary<string, MVScreenPosition> landScapeOnlyList = null;
        /// <summary>
        /// Holds distinct, non-empty app ids. Entries leave only when Init empties the list.
        /// </summary>
        private List<string> terminateExitMetaAppList = null;

        /// <summary>
        /// Holds distinct, non-empty app ids. Init creates this list when it is null but does not
        /// empty it, so entries survive ClearContext.
        /// </summary>
        private List<string> graphicAppList = null;

        public VSContextAppInfo TVViewerAppInfo { get; set; } = null;
        public VSContextAppInfo LastNotSupportAppInfo { get; set; } = null;

        public LaunchDataInfo PreviewLaunchDataInfo { get; set; } = null;

        /// <summary>
        /// Maps a resource id to the virtual screen it is moving to, one screen per id. The setter
        /// is private, but the getter hands out the live dictionary, so callers can still edit its
        /// contents.
        /// </summary>
        public Dictionary<int, EnumVSName> MoveAppList { get; private set; } = null;
        /// <summary>
        /// Holds launch extra data per virtual screen. AddMultiLaunchParamList never stores an
        /// empty dictionary, and RemoveMultiLaunchList drops a screen's entry together with its
        /// app.
        /// </summary>
        public Dictionary<EnumVSName, Dictionary<string, string>> MultiLaunchParamList { get; private set; } = null;
        /// <summary>
        /// Holds launch extra data keyed by app id. Passing an empty dictionary to
        /// AddLockedAppParam leaves an existing entry in place; the per-screen list removes it
        /// instead.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> LockedAppParamList { get; private set; } = null;
        /// <summary>
        /// Holds replacement app ids staged by SaveWebAppId. UpdateMultiLaunchList applies them and
        /// then empties this map.
        /// </summary>
        public Dictionary<EnumVSName, string> WebAppIdListToUpdateMultiLaunchList { get; private set; } = null;
        /// <summary>
        /// Holds source type strings by app id, mirroring multiLaunchSourceInfo.
        /// ClearMultiHDMISourceInfoList can empty this map on its own, after which the two maps no
        /// longer match.
        /// </summary>
        public Dictionary<string, string> MultiHDMISourceInfoList { get; private set; } = null;
        /// <summary>
        /// May hold several entries with the same ResID; removal by ResID takes only the first.
        /// </summary>
        public List<VSContextAppInfo> MoveToDefaultAppList { get; private set; } = null;
        /// <summary>
        /// Holds screen positions in relaunch order, each at most once; adding a position again
        /// moves it to the end.
        /// </summary>
        public List<MVScreenPosition> RelaunchOrder { get; private set; } = null;
        /// <summary>
        /// Follows the same rule as RelaunchOrder: each position appears once, and adding it again
        /// moves it to the end.
        /// </summary>
        public List<MVScreenPosition> ReAllocScreenPositionList { get; private set; } = null;

        /// <summary>
        /// Among the properties that follow, Init resets only VoiceExitZone, CurrentCastingZone and
        /// IsRemoveScreenByMenu. The rest, including this one, keep their values across
        /// ClearContext.
        /// </summary>
        public string VoiceCategoryMove { get; set; } = null;
        public MVScreenPosition VoiceExitZone { get; set; } = MVScreenPosition.POSITION_NONE;
        public MVScreenPosition CurrentCastingZone { get; set; } = MVScreenPosition.POSITION_NONE;
        public MVScreenPosition AddMobileScreen { get; set; } = MVScreenPosition.POSITION_NONE;
        public MVScreenPosition AddDeviceScreen { get; set; } = MVScreenPosition.POSITION_NONE;
        public bool IsRemoveScreenByMenu { get; set; } = false;
        public MVScreenPosition RemoveScreenPosition { get; set; } = MVScreenPosition.POSITION_NONE;
        public MVScreenPosition IsContentSelectedZone { get; set; } = MVScreenPosition.POSITION_NONE;
        /// <summary>
        /// Readable everywhere, but only code in the same assembly can set it.
        /// </summary>
        public bool SkipReceiveKeyEvent { get; internal set; } = false;
        public bool IsYoutubeLaunchState { get; set; } = false;
        public bool ControlModeByMouse { get; set; } = false;

        public bool IsMirroringRelaunchState { get; set; } = false;

        /// <summary>
        /// Built from the default layout when the instance is constructed. Init does not replace
        /// it, so ClearContext leaves the current state as it is.
        /// </summary>
        public MVState LaunchState { get; set; } = new MVState(MVLayoutFactory.LayoutDataManager.GetMVDefaultLayout());

        /// <summary>
        /// The file is read again on every whitelist check; nothing from it is cached.
        /// </summary>
        private readonly string WHITELISTFILE = "/home/owner/share/mvwhitelist";


        /// <summary>
        /// Runs Init so that every collection exists before any other member is used.
        /// </summary>
        private VirtualScreenContext()
        {
            Init();
        }

        /// <summary>
        /// Shared by the constructor and ClearContext. For each collection it creates the object
        /// only if it is still null and then empties it, so later calls reuse the same instances.
        /// Any reference a caller got from a public getter therefore sees the cleared contents.
        /// </summary>
        private void Init()
        {
            FSLogger.Error("Init", "Init");
            if (initialContextAppInfo == null)
            {
                initialContextAppInfo = new Dictionary<EnumVSName, List<VSContextAppInfo>>();
            }
            // The map is rebuilt from scratch on each call, so exactly these six keys exist
            // afterwards.
            initialContextAppInfo.Clear();
            initialContextAppInfo.Add(EnumVSName.VS1, new List<VSContextAppInfo>());
            initialContextAppInfo.Add(EnumVSName.VS2, new List<VSContextAppInfo>());
            initialContextAppInfo.Add(EnumVSName.VS3, new List<VSContextAppInfo>());
            initialContextAppInfo.Add(EnumVSName.VS4, new List<VSContextAppInfo>());
            initialContextAppInfo.Add(EnumVSName.VS5, new List<VSContextAppInfo>());
            initialContextAppInfo.Add(EnumVSName.EdenAndFullOSD, new List<VSContextAppInfo>());

            if (MoveAppList == null)
            {
                MoveAppList = new Dictionary<int, EnumVSName>();
            }
            MoveAppList.Clear();

            if (multiLaunchList == null)
            {
                multiLaunchList = new Dictionary<EnumVSName, MultiLaunchAppInfo>();
            }
            multiLaunchList.Clear();

            // This list is emptied only when it is first created; later Init calls leave its
            // entries in place.
            if (landScapeOnlyList == null)
            {
                landScapeOnlyList = new Dictionary<string, MVScreenPosition>();
                landScapeOnlyList.Clear();
            }

            if (MultiLaunchParamList == null)
            {
                MultiLaunchParamList = new Dictionary<EnumVSName, Dictionary<string, string>>();
            }
            MultiLaunchParamList.Clear();

            if (LockedAppParamList == null)
            {
                LockedAppParamList = new Dictionary<string, Dictionary<string, string>>();
            }
            LockedAppParamList.Clear();

            if (WebAppIdListToUpdateMultiLaunchList == null)
            {
                WebAppIdListToUpdateMultiLaunchList = new Dictionary<EnumVSName, string>();
            }
            WebAppIdListToUpdateMultiLaunchList.Clear();

            if (MoveToDefaultAppList == null)
            {
                MoveToDefaultAppList = new List<VSContextAppInfo>();
            }
            MoveToDefaultAppList.Clear();

            if (RelaunchOrder == null)
            {
                RelaunchOrder = new List<MVScreenPosition>();
            }
            RelaunchOrder.Clear();

            if (ReAllocScreenPositionList == null)
            {
                ReAllocScreenPositionList = new List<MVScreenPosition>();
            }
            ReAllocScreenPositionList.Clear();

            if (multiLaunchSourceInfo == null)
            {
                multiLaunchSourceInfo = new Dictionary<string, LaunchSourceInfo>();
            }
            multiLaunchSourceInfo.Clear();

            if (MultiHDMISourceInfoList == null)
            {
                MultiHDMISourceInfoList = new Dictionary<string, string>();
            }
            MultiHDMISourceInfoList.Clear();

            if (terminateExitMetaAppList == null)
            {
                terminateExitMetaAppList = new List<string>();
            }
            terminateExitMetaAppList.Clear();

            // Created when null but not emptied, so its entries persist across ClearContext.
            if (graphicAppList == null)
            {
                graphicAppList = new List<string>();
            }

            TVViewerAppInfo = null;
            LastNotSupportAppInfo = null;
            VoiceExitZone = MVScreenPosition.POSITION_NONE;
            CurrentCastingZone = MVScreenPosition.POSITION_NONE;
            // Set to a fresh instance rather than null, so callers can read PreviewLaunchDataInfo
            // after a reset without a null check; its constructor sets LaunchData to an empty
            // string.
            PreviewLaunchDataInfo = new LaunchDataInfo();
            IsRemoveScreenByMenu = false;
        }

        /// <summary>
        /// Reads the whitelist lazily line by line and returns true at the first line that contains
        /// appid as a substring, so the id need not fill the line: appid "a.b" also matches a line
        /// "x a.b.c". Any exception, such as a missing file or a null appid reaching Contains, is
        /// logged and yields false.
        /// </summary>
        private bool CheckMultiViewSupportWhiteList(string appid)
        {
            try
            {
                int cnt = 0;
                foreach (string line in global::System.IO.File.ReadLines(WHITELISTFILE))
                {
                    FSLogger.Error($"{cnt++}: {line}");
                    if (line.Contains(appid))
                    {
                        FSLogger.Error(appid + " is in mvwhitelist, so multiview support is true");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("Fail to read mvwhitelist file log. err : " + ex.Message);
            }

            return false;
        }


        /// <summary>
        /// Public reset entry point that delegates to Init; see Init for the fields it leaves
        /// untouched.
        /// </summary>
        public void ClearContext()
        {
            Init();
        }

        /// <summary>
        /// Appends rather than replaces, so the same res id can appear more than once in one
        /// screen's list. Depth comes from the argument and PID is set to 0.
        /// </summary>
        public void AddInitialResID(EnumVSName vsName, int res, int depth, string appid)
        {
            if (!initialContextAppInfo.ContainsKey(vsName))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"{vsName} is not exist");
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.PF, string.Format("AddInitialResID {0} {1} {2}", vsName, res, depth));
            initialContextAppInfo[vsName].Add(new VSContextAppInfo(appid, res, depth, 0));
        }

        public void RemoveInitialResID(EnumVSName vsName, int res)
        {
            if (!initialContextAppInfo.ContainsKey(vsName))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"{vsName} is not exist");
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.PF, string.Format("RemoveInitialResID {0} {1}", vsName, res));
            // Find returns null when no entry has this ResID, and List.Remove(null) then returns
            // false, so a missing id does nothing. When ids repeat, only the first match is
            // removed.
            initialContextAppInfo[vsName].Remove(initialContextAppInfo[vsName].Find(kvp => kvp.ResID == res));
        }

        public void ClearInitialResID(EnumVSName vsName)
        {
            if (!initialContextAppInfo.ContainsKey(vsName))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"{vsName} is not exist");
                return;
            }

            MVLogger.Error(MVLogger.MVScenario.PF, $"ClearInitialResID {vsName}");
            initialContextAppInfo[vsName].Clear();
        }

        /// <summary>
        /// Returns the stored list itself, so caller edits change the context. An unknown key gets
        /// a new empty list that is not stored.
        /// </summary>
        public List<VSContextAppInfo> GetInitialResIDList(EnumVSName vsName)
        {
            if (!initialContextAppInfo.ContainsKey(vsName))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"{vsName} is not exist");
                return new List<VSContextAppInfo>();
            }

            return initialContextAppInfo[vsName];
        }

        /// <summary>
        /// Unlike its neighbours this has no key check: an EnumVSName outside the six created by
        /// Init throws KeyNotFoundException.
        /// </summary>
        public int GetInitialResIDCount(EnumVSName vsName)
        {
            return initialContextAppInfo[vsName].Count;
        }

        /// <summary>
        /// Get all multiviewescreen launched apps.
        /// </summary>
        /// <returns></returns>
        public Dictionary<EnumVSName, MultiLaunchAppInfo> GetMultiLaunchList()
        {
            FSLogger.Error("GetMultiLaunchList");
            // The dictionary is copied, so callers can add or remove keys without touching the
            // context. The MultiLaunchAppInfo objects are shared, though, so ChangeAppID or
            // SetLaunchOnce on them does change the context.
            Dictionary<EnumVSName, MultiLaunchAppInfo> list = new Dictionary<EnumVSName, MultiLaunchAppInfo>(multiLaunchList);
            return list;
        }

        /// <summary>
        /// get count in multi launch list
        /// </summary>
        /// <returns></returns>
        public int GetMultiLaunchListCount()
        {
            FSLogger.Error($"GetMultiLaunchListCount count:[{multiLaunchList.Count}]");
            return multiLaunchList.Count;
        }

        /// <summary>
        /// Manage multi launch list when launch under state other than three splits state. 
        /// </summary>
        /// <param name="vsName"></param>
        /// <param name="appID"></param>
        public void AddMultiLaunchList(EnumVSName vsName, string appID)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, $"AddMultiLaunchList vsName:[{vsName}] appID:[{appID}]");
            // Ids listed in MVConfig.YoutubeStoreIDList are converted through
            // MVConfig.GetAppIdFromStoreId before storing. Later lookups by app id must therefore
            // use the converted value, not the one passed in.
            if (MVConfig.YoutubeStoreIDList.Contains(appID))
            {
                appID = MVConfig.GetAppIdFromStoreId(appID);
            }

            // Replacing the entry discards the old MultiLaunchAppInfo, including any launch-once
            // flag it carried. MultiLaunchParamList for this screen is left untouched.
            if (multiLaunchList.ContainsKey(vsName))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Key already exists. Remove and add new appID");
                multiLaunchList.Remove(vsName);
            }

            MultiLaunchAppInfo info = new MultiLaunchAppInfo(appID);

            multiLaunchList.Add(vsName, info);
        }

        /// <summary>
        /// Manage multi launch list when launch under state other than three splits state. 
        /// </summary>
        /// <param name="vsName"></param>
        /// <param name="info"></param>
        public void AddMultiLaunchList(EnumVSName vsName, MultiLaunchAppInfo info)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, $"AddMultiLaunchList vsName:[{vsName}] appID:[{info.GetAppID()}]");
            // The indexer overwrites silently, and no store-id conversion happens here. A null
            // info throws in the log line before anything is stored.
            multiLaunchList[vsName] = info;
        }

        /// <summary>
        /// Manage multi launch list when launch under state other than three splits state. 
        /// </summary>
        /// <param name="vsName"></param>
        public void RemoveMultiLaunchList(EnumVSName vsName)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, $"RemoveMultiLaunchList vsName:[{vsName}]");
            if (multiLaunchList.ContainsKey(vsName))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"Remove {vsName}");
                multiLaunchList.Remove(vsName);
            }

            // Drops the screen's launch params as well, so GetLaunchParam returns null for this
            // screen afterwards.
            if (MultiLaunchParamList.ContainsKey(vsName))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"Remove launch params {vsName}");
                MultiLaunchParamList.Remove(vsName);
            }
        }

        /// <summary>
        /// Finds the first screen whose app id equals appID and removes it along with its launch
        /// params. Other screens holding the same app id keep their entries.
        /// </summary>
        public void RemoveMultiLaunchList(string appID)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "RemoveMultiLaunchList appID:[" + appID + "]");
            try
            {
                // Steps through enum values upward from VS1 while the integer value stays within
                // the loop bound, so only keys in that range are examined. Keys with no entry are
                // skipped by TryGetValue.
                for (EnumVSName vsName = EnumVSName.VS1; (int)vsName <= 9; ++vsName)
                {
                    MultiLaunchAppInfo info;
                    if (multiLaunchList.TryGetValue(vsName, out info))
                    {
                        string value = info.GetAppID();
                        // A stored null app id makes Equals throw here. The catch below logs it,
                        // and the loop ends without examining the remaining screens.
                        if (value.Equals(appID))
                        {
                            MVLogger.Error(MVLogger.MVScenario.PF, $"Remove [{vsName}][{value}]");
                            multiLaunchList.Remove(vsName);

                            if (MultiLaunchParamList.ContainsKey(vsName))
                            {
                                MVLogger.Error(MVLogger.MVScenario.PF, $"Remove launch params {vsName}");
                                MultiLaunchParamList.Remove(vsName);
                            }
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Fail to remove app from multiLaunchList. error:[" + e.Message + "]");
            }
        }

        public MultiLaunchAppInfo GetMultiLaunchAppInfoInMultiLaunchList(EnumVSName vsName)
        {
            FSLogger.Error($"GetMultiLaunchAppInfoInMultiLaunchList vsName:[{vsName}]");
            // Returns the shared stored instance, so changes made through it affect the context;
            // returns null when the screen has no entry.
            if (multiLaunchList.ContainsKey(vsName))
            {
                return multiLaunchList[vsName];
            }

            FSLogger.Error("Could not find MultiLaunchAppInfo");
            return null;
        }

        /// <summary>
        /// Searches the entries linearly; if several screens hold the same app id, the one returned
        /// depends on dictionary enumeration order. On a miss, vsName is Invalid and info is a new
        /// instance with an empty app id rather than null.
        /// </summary>
        public bool TryGetMultiLaunchAppInfoInMultiLaunchListByAppID(string appId, out EnumVSName vsName, out MultiLaunchAppInfo info)
        {
            FSLogger.Error("TryGetMultiLaunchAppInfoInMultiLaunchListByAppID appId:[" + appId + "]");
            foreach (var kvp in multiLaunchList)
            {
                if (kvp.Value.GetAppID().Equals(appId))
                {
                    FSLogger.Error("Find MultiLaunch Info.");
                    vsName = kvp.Key;
                    info = kvp.Value;
                    return true;
                }
            }

            vsName = EnumVSName.Invalid;
            info = new MultiLaunchAppInfo(string.Empty);

            FSLogger.Error("Could not find MultiLaunchAppInfo");
            return false;
        }

        /// <summary>
        /// Returns null, not an empty string, when the screen has no entry.
        /// </summary>
        public string GetAppIdInMultiLaunchList(EnumVSName vsName)
        {
            FSLogger.Error($"GetAppIdInMultiLaunchList vsName:[{vsName}]");
            MultiLaunchAppInfo info;
            if (multiLaunchList.TryGetValue(vsName, out info))
            {
                return info.GetAppID();
            }

            FSLogger.Error("Could not find MultiLaunchAppInfo");
            return null;
        }

        /// <summary>
        /// Manage multi launch list when launch under state other than three splits state. 
        /// </summary>
        public void ClearMultiLaunchList()
        {
            FSLogger.Error("ClearMultiLaunchList");
            // Empties only the screen-to-app map; MultiLaunchParamList keeps its per-screen extra
            // data.
            multiLaunchList.Clear();
        }

        /// <summary>
        /// Manage application launch extra data.
        /// </summary>
        /// <param name="vsName"></param>
        /// <param name="extraData"></param>
        public void AddMultiLaunchParamList(EnumVSName vsName, Dictionary<string, string> extraData)
        {
            // A null dictionary is only logged, and an empty one removes any params stored for the
            // screen. Otherwise the caller's dictionary object is stored as is, so later edits by
            // the caller show through GetLaunchParam.
            if (extraData == null)
            {
                FSLogger.Error("ExtraData is null");
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"Add {vsName} launch param count {extraData.Count}.");
                if (extraData.Count > 0)
                {
                    MultiLaunchParamList[vsName] = extraData;
                }
                else if (MultiLaunchParamList.ContainsKey(vsName))
                {
                    MultiLaunchParamList.Remove(vsName);
                }
            }
        }

        public Dictionary<string, MVScreenPosition> GetLandScapeOnlyList()
        {
            FSLogger.Error("GetLandScapeOnlyList");
            // Returns a copy: entries added to or removed from the result do not reach the
            // context.
            var mLandScapeOnlyList = new Dictionary<string, MVScreenPosition>(landScapeOnlyList);
            return mLandScapeOnlyList;
        }

        public int GetLandScapeOnlyListCount()
        {
            FSLogger.Error($"GetLandScapeOnlyListCount count:[{landScapeOnlyList.Count}]");
            return landScapeOnlyList.Count;
        }

        public void AddLandScapeOnlyList(string appName, MVScreenPosition screenPosition)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, $"AddLandScapeOnlyList vsName:[{appName}] appID:[{screenPosition}]");
            // Removing and then adding has the same effect as an overwrite.
            if (landScapeOnlyList.ContainsKey(appName))
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "Key already exists. Remove and add new appID");
                landScapeOnlyList.Remove(appName);
            }

            landScapeOnlyList.Add(appName, screenPosition);
        }

        public void ClearLandScapeOnlyList()
        {
            FSLogger.Error("ClearLandScapeOnlyList");
            landScapeOnlyList.Clear();
        }

        public Dictionary<string, string> GetLaunchParam(EnumVSName vsName)
        {
            FSLogger.Error($"GetLaunchParam vsName:[{vsName}]");
            // An absent key and a stored null or empty dictionary both yield null, so callers get
            // non-empty data or null. The returned dictionary is the stored object, not a copy.
            if (MultiLaunchParamList.ContainsKey(vsName))
            {
                Dictionary<string, string> extraData;
                if (MultiLaunchParamList.TryGetValue(vsName, out extraData) && extraData?.Count > 0)
                {
                    FSLogger.Error($"GetExtraData {vsName}:{MultiLaunchParamList[vsName]}");
                    return MultiLaunchParamList[vsName];
                }
            }
            return null;
        }

        public void AddLockedAppParam(string appid, Dictionary<string, string> extraData)
        {
            if (extraData == null)
            {
                MVLogger.Error(MVLogger.MVScenario.PF, "ExtraData is null");
            }
            else
            {
                MVLogger.Error(MVLogger.MVScenario.PF, $"AddLockedAppParam:[{appid}|{extraData.Count}]");
                // Empty data is ignored and does not remove an entry already stored for appid.
                if (extraData.Count > 0)
                {
                    LockedAppParamList[appid] = extraData;
                }
            }
        }

        public Dictionary<string, string> GetLockedAppParam(string appid)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "GetLockedAppParam:[" + appid + "]");
            // Follows the same rule as GetLaunchParam: null unless a non-empty dictionary is
            // stored, and the stored object itself otherwise.
            if (LockedAppParamList.ContainsKey(appid))
            {
                Dictionary<string, string> extraData;
                if (LockedAppParamList.TryGetValue(appid, out extraData) && extraData?.Count > 0)
                {
                    MVLogger.Debug(MVLogger.MVScenario.PF, $"GetExtraData {appid}:{LockedAppParamList[appid]}");
                    return LockedAppParamList[appid];
                }
            }
            return null;
        }

        public void RemoveLockedAppParam(string appid)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "RemoveLockedAppParam:[" + appid + "]");
            if (LockedAppParamList.ContainsKey(appid))
            {
                MVLogger.Debug(MVLogger.MVScenario.PF, $"Remove launch params " + appid);
                LockedAppParamList.Remove(appid);
            }
        }
        
        /// <summary>
        /// Writes both maps under the same app id so they stay in step. sourceInfo must not be
        /// null, because its SourceType is read in the log call before either write.
        /// </summary>
        public void AddMultiLaunchSourceInfo(string appId, LaunchSourceInfo sourceInfo)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "AddMultiLaunchSourceInfo appId:[" + appId + "] sourceInfo:[" + sourceInfo.SourceType + "]");
            multiLaunchSourceInfo[appId] = sourceInfo;
            MultiHDMISourceInfoList[appId] = sourceInfo.SourceType;
        }
        /// <summary>
        /// Removes the id from both maps; an id missing from either map is skipped for that map.
        /// </summary>
        public void RemovewMultiLaunchSourceInfo(string appId)
        {
            MVLogger.Error(MVLogger.MVScenario.PF, "RemovewMultiLaunchSourceInfo appId:[" + appId + "]");
            if (multiLaunchSourceInfo.ContainsKey(appId))
            {
                multiLaunchSourceInfo.Remove(appId);
            }

            if (MultiHDMISourceInfoList.ContainsKey(appId))
            {
                MultiHDMISourceInfoList.Remove(appId);
            }
        }

        /// <summary>
        /// Returns the stored object, or null when the app id has none.
        /// </summary>
        public LaunchSourceInfo GetMultiLaunchSourceInfo(string appId)
        {
            FSLogger.Error("GetMultiLaunchSourceInfo appId:[" + appId + "]");
            if (multiLaunchSourceInfo.ContainsKey(appId))
            {
                return multiLaunchSourceInfo[appId];
            }
            else
            {
                FSLogger.Error("Can't find source info");
                return null;
            }
        }

        /// <summary>
        /// Empties only the source-type map. multiLaunchSourceInfo keeps its entries, so
        /// GetMultiLaunchSourceInfo still finds the apps cleared here.
        /// </summary>
        public void ClearMultiHDMISourceInfoList()
        {
            FSLogger.ErrorC("ClearMultiHDMISourceInfoList");
            if (MultiHDMISourceInfoList != null)
            {
                MultiHDMISourceInfoList.Clear();
            }
        }

        /// <summary>
        /// Null or empty ids are ignored, and an id already present is not added again.
        /// </summary>
        public void AddTerminateExitMetaApp(string appId)
        {
            if (string.IsNullOrEmpty(appId) == false)
            {
                if (!terminateExitMetaAppList.Contains(appId))
                {
                    FSLogger.Error("AddTerminateExitModeApp appId:[" + appId + "]");
                    terminateExitMetaAppList.Add(appId);
                }
            }

        }

        /// <summary>
        /// A null or empty id returns false without a lookup.
        /// </summary>
        public bool IsTerminateExitMetaApp(string appId)
        {
            if (string.IsNullOrEmpty(appId) == false)
            {
                FSLogger.Error("isTerminateExitModeApp appId:[" + appId + "]");
                return terminateExitMetaAppList.Contains(appId);
            }
            return false;
        }

        public void AddGraphicApp(string appId)
        {
            if (string.IsNullOrEmpty(appId) == false)
            {
                if (!graphicAppList.Contains(appId))
                {
                    FSLogger.Error("AddGraphicApp appId:[" + appId + "]");
                    graphicAppList.Add(appId);
                }
            }

        }

        /// <summary>
        /// Returns the live list, not a copy, so callers can change it directly without
        /// AddGraphicApp's empty and duplicate checks.
        /// </summary>
        public List<string> GetGraphicAppList()
        {
            return graphicAppList;
        }


        public void AddMoveAppList(int resid, EnumVSName vsName)
        {
            FSLogger.Error(string.Format("Add {0} {1}", resid, vsName));
            // Assigns through the indexer, so a repeated resid is moved to the new screen instead
            // of throwing.
            MoveAppList[resid] = vsName;
        }

        public void RemoveMoveAppList(int resid)
        {
            if (MoveAppList.ContainsKey(resid))
            {
                FSLogger.Error(string.Format("Remove {0}", resid));
                MoveAppList.Remove(resid);
            }
        }

        public void ClearMoveAppList()
        {
            FSLogger.Error("Clear MoveApp List");
            MoveAppList.Clear();
        }

        public void AddMoveToDefaultAppList(VSContextAppInfo info)
        {
            FSLogger.Error($"AddMoveToDefaultAppList resId:[{info.ResID}]/appId:[{info.AppID}]");
            // There is no duplicate check, and a null info throws in the log line before the add.
            MoveToDefaultAppList.Add(info);
        }

        public void RemoveMoveAppFromDefaultAppList(int resId)
        {
            FSLogger.Error($"RemoveMoveAppFromDefaultAppList resId:[{resId}]");

            // Only the first entry with this ResID is removed; duplicates added earlier remain.
            var appInfo = MoveToDefaultAppList.Find(info => info.ResID == resId);
            if (appInfo != null)
            {
                FSLogger.Error($"RemoveMoveApp resId:[{appInfo.ResID}] appId:[{appInfo.AppID}]");
                MoveToDefaultAppList.Remove(appInfo);
            }
        }

        public void ClearMoveToDefaultAppList()
        {
            FSLogger.Error("Clear MoveToDefaultAppList");
            MoveToDefaultAppList.Clear();
        }

        public void AddRelaunchOrder(MVScreenPosition pos)
        {
            FSLogger.Error($"AddRelaunchOrder pos:[{pos}]");
            // Adding a position again moves it to the end. With [A, B, C], adding A gives [B, C,
            // A], so the order always reflects the most recent add.
            if (RelaunchOrder.Contains(pos))
            {
                FSLogger.Error($"{pos} already added. Remove the existing one and add a new one.");
                RelaunchOrder.Remove(pos);
            }

            RelaunchOrder.Add(pos);
        }

        public void RemoveRelaunchOrder(MVScreenPosition pos)
        {
            FSLogger.Error($"RemoveRelaunchOrder pos:[{pos}]");
            if (RelaunchOrder.Contains(pos))
            {
                RelaunchOrder.Remove(pos);
            }
        }

        /// <summary>
        /// Returns POSITION_NONE when the index is at or beyond Count; for Count 2, index 1 gives
        /// the second position and index 2 gives POSITION_NONE. The check covers only the upper
        /// bound, so a negative index reaches the list indexer, which throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public MVScreenPosition GetScreenPositionOfRelaunchOrder(int index)
        {
            FSLogger.Error($"GetScreenPositionOfRelaunchOrder index:[{index}]");

            int count = RelaunchOrder.Count;
            if (count > 0 && count > index)
            {
                return RelaunchOrder[index];
            }

            FSLogger.Error("Fail to get ScreenPosition.");
            return MVScreenPosition.POSITION_NONE;
        }

        public void ClearRelaunchOrder()
        {
            FSLogger.Error("Clear RelaunchOrder");
            RelaunchOrder.Clear();
        }

        public void AddReAllocScreenPositionList(MVScreenPosition pos)
        {
            FSLogger.Error($"AddReAllocScreenPositionList pos:[{pos}]");

            // Follows the same move-to-end rule as AddRelaunchOrder.
            if (ReAllocScreenPositionList.Contains(pos))
            {
                FSLogger.Error($"{pos} already added. Remove the existing one and add a new one.");
                ReAllocScreenPositionList.Remove(pos);
            }

            ReAllocScreenPositionList.Add(pos);
        }

        public void RemoveReAllocScreenPositionList(MVScreenPosition pos)
        {
            FSLogger.Error($"RemoveReAllocScreenPositionList pos:[{pos}]");

            if (ReAllocScreenPositionList.Contains(pos))
            {
                ReAllocScreenPositionList.Remove(pos);
            }
        }

        public void ClearReAllocScreenPositionList()
        {
            FSLogger.Error("Clear ReAllocScreenPositionList");
            ReAllocScreenPositionList.Clear();
        }

        /// <summary>
        /// Check whether app support multiscreen using Meta
        /// </summary>
        /// <param name="appId"></param>
        /// <param name="meta"></param>
        /// <returns>true if app support multiscreen</returns>
        public bool IsMultiScreenMetaSupport(string appId, AppMetadata meta)
        {
            // The first rule that applies decides. With CommonConfig.IsAppsSupport off, only
            // CheckNotSupportAppForNikeL decides. Otherwise the checks run in this order: the
            // single id in the first switch is refused when IsSupportAirplayApp is off, then
            // hard-coded ids are accepted or refused, then metadata is checked, then the whitelist
            // file.
            FSLogger.Error($"IsMultiScreenMetaSupport AppId:[" + appId + "]");

            if (!CommonConfig.IsAppsSupport)
            {
                FSLogger.Error("Multiscreen AppsSupport False");
                return CheckNotSupportAppForNikeL(appId);
            }

            FSLogger.Error("Multiscreen AppsSupport True");
            // The id refused here also appears among the accepted ids in the next switch, so this
            // earlier check is what lets IsSupportAirplayApp decide its result.
            if (!CommonConfig.IsSupportAirplayApp)
            {
                FSLogger.Error($"IsSupportAirplayApp:{CommonConfig.IsSupportAirplayApp}");
                switch (appId)
                {
                    case "com.quavilor.tv.airplay-app-2":
                        FSLogger.Error(appId + " [HARD] NOT support multiscreen");
                        return false;
                }
            }

            switch (appId)
            {
                //HARD
                case "org.tizen.tv-viewer":
                case "org.tizen.ScreenMirroring-app-tv":
                case "com.quavilor.tv.airplay-app-2":
                case "org.tizen.pvrrecorder":
                    FSLogger.Error(appId + " [HARD] support multiscreen");
                    return true;

                //HARD
                case "org.tizen.mycontent-video-player-tv":
                case "p2p-asm-UI":
                case "org.tizen.video-player-tv":
                    FSLogger.Error(appId + " [HARD] NOT support multiscreen");
                    return false;

                default:
                    break;
            }

            // A null meta counts as no support here and in the Android branch, leaving the
            // whitelist as the last check. For example, with apps support on, an unlisted app
            // whose meta has MultiViewSupport false and is not an accepted Android app returns
            // true only if a whitelist line contains its id.
            if (meta?.MultiViewSupport ?? false)
            {
                FSLogger.Error(appId + " [META] support multiscreen");
                return true;
            }
            else if (CommonConfig.IsAndroidOnTizenSupport && (meta?.IsAndroidApp ?? false))
            {
                FSLogger.Error(appId + " [META] support multiscreen android app");
                return true;
            }
            else
            {
                if (CheckMultiViewSupportWhiteList(appId))
                {
                    return true;
                }

                FSLogger.Error(appId + " don't support multiscreen");
                return false;
            }
        }

        public bool IsFullOSDApp(string appid, AppMetadata meta, int depth = 0)
        {
            // A null meta returns false before any list is checked, so even ids listed as full OSD
            // need metadata to pass.
            if (meta == null)
            {
                FSLogger.Error("meta is null");
                return false;
            }

            FSLogger.Error("IsFullOSDApp=" + meta.MultiViewFullOSD);
            // The checks run from the explicit MVConfig lists down to the metadata flag. The
            // depth-gated list counts only when depth is exactly 32, so with the default depth of
            // 0 it never applies.
            if (MVConfig.FullOSDSupportList.Contains(appid))
            {
                return true;
            }
            else if (MVConfig.EPFullOSDSupportList.Contains(appid))
            {
                return true;
            }
            else if (depth == 32 && MVConfig.NeedToCheckWindowDepthFirstPartialAppInFullOSDList.Contains(appid))
            {
                return true;
            }
            else if (meta.MultiViewFullOSD)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Two fixed ids are always ignored. The setup app's id is ignored only when isFirstCheck
        /// is true, and every other id is not ignored.
        /// </summary>
        public bool IsIgnored(string appid, bool isFirstCheck = false)
        {
            FSLogger.Error("IsIgnored Check : " + appid);
            switch (appid)
            {
                case "org.tizen.ics":
                case "org.tizen.hbbtv":
                    FSLogger.Error("IsIgnored true");
                    return true;
                case "com.quavilor.tv.multiviewsetupapp":
                    if (isFirstCheck)
                    {
                        FSLogger.Error("Launch by com.quavilor.tv.multiviewsetupapp.");
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Used by IsMultiScreenMetaSupport when apps support is off. Only the two listed ids
        /// return true, and neither metadata nor the whitelist is consulted.
        /// </summary>
        private bool CheckNotSupportAppForNikeL(string appId)
        {
            FSLogger.Error("CheckNotSupportAppForNikeL appId:[" + appId + "]");
            switch (appId)
            {

                //HARD
                case "org.tizen.tv-viewer":
                case "org.tizen.ScreenMirroring-app-tv":
                    FSLogger.Error(appId + " [HARD] support multiscreen");
                    return true;

                default:
                    FSLogger.Error(appId + " [HARD] NOT support multiscreen");
                    return false;
            }
        }

        /// <summary>
        /// Stages a replacement app id for a screen; a later save for the same screen overwrites
        /// the earlier one. multiLaunchList does not change until UpdateMultiLaunchList runs.
        /// </summary>
        internal void SaveWebAppId(EnumVSName value, string webAppId)
        {
            FSLogger.Error($"SaveWebAppId {value}:{webAppId}");
            WebAppIdListToUpdateMultiLaunchList[value] = webAppId;
        }

        /// <summary>
        /// Applies each staged id in place through ChangeAppID, so every entry keeps its
        /// launch-once flag. A screen with no multiLaunchList entry, or a null or empty staged id,
        /// is skipped, and because the staging map is cleared afterwards those ids are dropped, not
        /// retried.
        /// </summary>
        internal void UpdateMultiLaunchList()
        {
            FSLogger.Error($"UpdateMultiLaunchList cnt:{WebAppIdListToUpdateMultiLaunchList.Count}");
            foreach (var kvp in WebAppIdListToUpdateMultiLaunchList)
            {
                FSLogger.Error(kvp.Value ?? "");
                MultiLaunchAppInfo info;
                if (multiLaunchList.TryGetValue(kvp.Key, out info) && !string.IsNullOrEmpty(kvp.Value))
                {
                    info.ChangeAppID(kvp.Value);
                    FSLogger.Error($"MultiLaunchList {kvp.Key}:{info.GetAppID()}");
                }
            }

            WebAppIdListToUpdateMultiLaunchList.Clear();
        }

        /// <summary>
        /// Records one window. Setters are private and only the constructors assign them, so an
        /// instance does not change after construction.
        /// </summary>
        public class VSContextAppInfo
        {
            public string AppID { get; private set; } = string.Empty;
            public int PID { get; private set; } = 0;
            public int ResID { get; private set; } = 0;
            public int Depth { get; private set; } = 0;

            /// <summary>
            /// A call with an app id and two ints, such as (id, res, x), binds to this overload
            /// rather than the depth one, because C# prefers the candidate that needs no default
            /// argument. In that call x becomes PID and Depth stays 0, so pass a fourth argument to
            /// set Depth.
            /// </summary>
            public VSContextAppInfo(string appid, int resid, int pid = 0)
            {
                AppID = appid;
                ResID = resid;
                PID = pid;
            }

            public VSContextAppInfo(string appid, int resid, int depth, int pid = 0)
            {
                AppID = appid;
                ResID = resid;
                Depth = depth;
                PID = pid;
            }

            public override string ToString()
            {
                return "AppID:[" + AppID + "], ResID:[" + ResID + "], Depth:[" + Depth + "]";
            }
        }

        /// <summary>
        /// Read-only from outside; the fields change only through SetLaunchDataInfo or Clear.
        /// </summary>
        public class LaunchDataInfo
        {
            public EnumVSName VSName { get; private set; } = EnumVSName.Invalid;
            public MVLaunchBy LaunchBy { get; private set; } = MVLaunchBy.None;
            public string LaunchData { get; private set; } = null;

            /// <summary>
            /// Clear sets LaunchData to an empty string, replacing the null initializer, so a new
            /// instance exposes null only if SetLaunchDataInfo later stores one.
            /// </summary>
            public LaunchDataInfo()
            {
                Clear();
            }

            /// <summary>
            /// Replaces all three fields together. Leaving out vsName resets VSName to Invalid
            /// rather than keeping the previous value.
            /// </summary>
            public void SetLaunchDataInfo(MVLaunchBy launchby, string launchdata, EnumVSName vsName = EnumVSName.Invalid)
            {
                VSName = vsName;
                LaunchBy = launchby;
                LaunchData = launchdata;
            }
            public void Clear()
            {
                VSName = EnumVSName.Invalid;
                LaunchBy = MVLaunchBy.None;
                LaunchData = string.Empty;
            }
        }

        /// <summary>
        /// Save or update launch source info
        /// </summary>
        public class LaunchSourceInfo
        {
            /// <summary>
            /// Both constructors set IsSet to true, so every constructed instance reports true.
            /// </summary>
            public MVLaunchSourceInfo SourceInfo { get; private set; } = new MVLaunchSourceInfo();
            public string SourceType { get; private set; } = string.Empty;
            public bool IsSet { get; private set; } = false;

            /// <summary>
            /// An explicit sourceType wins. Otherwise change_source is parsed case-sensitively as
            /// the Source enum: a numeric string naming a defined value becomes that member's name,
            /// and a string that fails to parse is kept as is.
            /// </summary>
            public LaunchSourceInfo(MVLaunchSourceInfo sourceInfo, string sourceType = "")
            {
                IsSet = true;
                this.SourceInfo = sourceInfo;

                if (!string.IsNullOrEmpty(sourceType))
                {
                    SourceType = sourceType;
                }
                else
                {
                    Tizen.TV.Broadcast.TVService.Types.Source source;
                    if (Enum.TryParse(SourceInfo.change_source, out source))
                    {
                        SourceType = source.ToString();
                    }
                    else
                    {
                        SourceType = sourceInfo.change_source;
                    }
                }
            }

            /// <summary>
            /// Builds a fresh MVLaunchSourceInfo whose change_source equals sourceType. Unlike the
            /// other constructor, sourceType is stored without enum parsing.
            /// </summary>
            public LaunchSourceInfo(string sourceType, string serviceId = "", string major = "", string minor = "")
            {
                IsSet = true;
                this.SourceType = sourceType;
                this.SourceInfo = new MVLaunchSourceInfo();
                this.SourceInfo.change_source = sourceType;
                this.SourceInfo.change_source_with_svcid = serviceId;
                this.SourceInfo.major = major;
                this.SourceInfo.minor = minor;
            }
        }

        /// <summary>
        /// Mutable entry shared by reference between multiLaunchList and any copy
        /// GetMultiLaunchList returns. The app id can change, but once the launch-once flag is set
        /// nothing here resets it to false.
        /// </summary>
        public class MultiLaunchAppInfo
        {
            private string appID = string.Empty;
            private bool isLaunchOnce = false;

            /// <summary>
            /// Logs through ToString after the assignment, so the log shows the new id.
            /// </summary>
            public MultiLaunchAppInfo(string appID)
            {
                this.appID = appID;
                FSLogger.Error("MultiLaunchAppInfo " + ToString());
            }

            /// <summary>
            /// Leaves isLaunchOnce as it was, so renaming through UpdateMultiLaunchList keeps the
            /// flag.
            /// </summary>
            public void ChangeAppID(string appID)
            {
                FSLogger.Error("ChangeAppID [" + this.appID + "]->[" + appID + "]");
                this.appID = appID;
            }

            public string GetAppID()
            {
                FSLogger.Error("GetAppID appID:[" + appID + "]");
                return appID;
            }

            public void SetLaunchOnce()
            {
                FSLogger.Error("SetLaunchOnce");
                isLaunchOnce = true;
            }

            public bool IsLaunchOnce()
            {
                FSLogger.Error($"IsLaunchOnce:[{isLaunchOnce}]");
                return isLaunchOnce;
            }

            public override string ToString()
            {
                return "AppID:[" + appID + "]";
            }
        }
    }
}
