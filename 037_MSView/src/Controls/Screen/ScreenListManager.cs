/*
 * Tracks, for each virtual screen (zone), the stack of app windows reported by virtual-screen
 * count events and a derived top-app record. It keeps a separate window list for the
 * EdenAndFullOSD layer and a per-zone map of locked-app information. UpdateAppList sends each
 * event to ProcessUpdateZone or ProcessUpdateEdenAndFullOSD; these rebuild the list, work out the
 * old and new count and top window, raise OnScreenCountChange or OnEdenAndFullOSDVSChange, and
 * publish a JSON summary to the vconf key memory/multiscreen/topapplist. Query methods turn an
 * MVScreenPosition into an EnumVSName through ScreenManager and read the shared dictionaries.
 * Initialize registers a current-source vconf callback and Terminate removes it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.ScreenOnScreen.VirtualScreen.Events;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using MSView.Common;
using MSView.Controls.AppInfo;
using MSView.Controls.Screen;
using MSView.Controls.StateChange;
using MSView.Controls.VirtualScreen;
using MSView.Models.AppInfo;
using MSView.Models.Layout;
using MSView.Models.Screen;
using MSView.Models.VirtualScreeen.VSInfo;
using MSView.Controls.SourceInfo;
using AppType = MSView.Models.AppInfo.AppType;
using ScreenContentType = MSView.Models.Screen.Screen.ScreenContentType;

namespace MSView.Controls.Screen
{
    /// <summary>
    /// Manager Class of App Info in Each Zone
    /// Observer패턴을 활용하여 관리
    /// </summary>
    internal class ScreenListManager : Singleton<ScreenListManager>
    {
        /// <summary>
        /// Raised by ProcessUpdateZone with the zone's position, its window counts before and after
        /// the event, and the previous and new top-app records.
        /// </summary>
        public delegate void NotifyScreenCountChange(MVScreenPosition pos, int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp);
        /// <summary>
        /// Starts with an empty handler, so the raising code needs no null check when nobody has
        /// subscribed.
        /// </summary>
        public event NotifyScreenCountChange OnScreenCountChange = delegate { };
        /// <summary>
        /// Raised by ProcessUpdateEdenAndFullOSD; each top app is the first entry of the old or new
        /// OSD list, or a new blank object when that list was empty.
        /// </summary>
        public delegate void EdenAndFullOSDVSChange(int preCount, int curCount, VSScreenInfo preTopApp, VSScreenInfo curTopApp);
        public event EdenAndFullOSDVSChange OnEdenAndFullOSDVSChange = delegate { };
        /// <summary>
        /// Raised by CurrentSourceVconfCallback once for each visible position whose top app is in
        /// MVConfig.TvViewerList, carrying that app's refreshed SourceType.
        /// </summary>
        public delegate void CurrentSourceChange(MVState curState,MVScreenPosition curZonePositon, string sourceType);
        public event CurrentSourceChange OnCurrentSourceChange = delegate { };

        /// <summary>
        /// Window stack per zone; index 0 is treated as the topmost window. Keys are fixed by
        /// ClearData (VS1–VS2 or VS1–VS5), so indexer lookups with any other EnumVSName throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<EnumVSName, List<VSScreenInfo>> screenInfoDic = null;
        /// <summary>
        /// Same keys as screenInfoDic. ProcessUpdateZone replaces the counts and top apps in each
        /// record in place, so references handed out by GetTopAppInfo see later updates.
        /// </summary>
        private Dictionary<EnumVSName, VSTopInfo> topInfoDic = null;
        /// <summary>
        /// Holds at most one entry per zone. AddLockedAppInformation keeps the first entry, so a
        /// zone must be removed before it can be set again.
        /// </summary>
        private Dictionary<EnumVSName, AppInformation> lockedAppInfoDic = null;
        /// <summary>
        /// Cleared and refilled on every EdenAndFullOSD event, and replaced with a new list by
        /// ClearData.
        /// </summary>
        private List<VSScreenInfo> edenAndFullOSDList = null;

        /// <summary>
        /// Private so the Singleton base controls creation. Running ClearData here makes every
        /// dictionary non-null before any public method is called.
        /// </summary>
        private ScreenListManager()
        {
            ClearData();
        }

        /// <summary>
        /// Must be paired with Terminate. Until then, every change to the current-source key
        /// triggers a refresh of TV-viewer source details.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info("Initialize");

            Vconf.NotifyKeyChanged("memory/eden/source/current_source", this.CurrentSourceVconfCallback, IntPtr.Zero);
        }

        public void Terminate()
        {
            FSLogger.Info("Terminate");

            Vconf.IgnoreKeyChanged("memory/eden/source/current_source", this.CurrentSourceVconfCallback);
        }

        /// <summary>
        /// Rebuilds all window lists, top records and locked entries, and blanks the vconf key.
        /// Event subscriptions are left in place.
        /// </summary>
        public void ClearAllDatas()
        {
            FSLogger.Error("ClearAllDatas");

            ClearData();
        }

        /// <summary>
        /// Seeds a zone with one window before any count event arrives. A pid other than -1 takes
        /// priority, and the app id is then looked up from the process.
        /// </summary>
        internal void InitTopAppInfo(MVScreenPosition pos, string appid, int pid = -1)
        {
            FSLogger.Error($"InitTopAppInfo pos:{pos} appid:{appid} pid:[{pid}]");

            VSScreenInfo info = new VSScreenInfo();
            EnumVSName vsName = ScreenManager.GetInstance().GetVSName(pos);

            if (pid != -1)
            {
                info.AppID = CommonExtension.GetAppIDByPID(pid);
            }
            else
            {
                info.AppID = appid;
            }

            //hybridcast 예외처리
            if (info.AppID.Equals("org.tizen.hbbtv"))
            {
                info.AppID = "org.tizen.tv-viewer";
            }

            // The entry is appended, and CurTopApp is read back from index 0. It is therefore the
            // new entry only when the list was empty, while CurCount is set to 1 whatever the list
            // length.
            this.screenInfoDic[vsName].Add(info);

            this.topInfoDic[vsName].PreCount = 0;
            this.topInfoDic[vsName].CurCount = 1;
            this.topInfoDic[vsName].CurTopApp = this.screenInfoDic[vsName][0];

            FSLogger.Error("InitTopAppInfo TopAppID : " + topInfoDic[vsName].CurTopApp.AppID);
        }

        /// <summary>
        /// Returns 0 rather than throwing when the position maps to a zone this configuration does
        /// not hold, such as VS3 with two views.
        /// </summary>
        public int GetCurrentCnt(MVScreenPosition pos)
        {
            EnumVSName vsName = ScreenManager.GetInstance().GetVSName(pos);

            List<VSScreenInfo> appList;
            if (!screenInfoDic.TryGetValue(vsName, out appList))
            {
                FSLogger.Error($"Fail to get screen app count. Pos:[{pos}] VSName:[{vsName}]");
                return 0;
            }

            return appList.Count;
        }

        // Update to ScreenInfoDic (appID, PID, resID)
        public void UpdateAppList(AppCntEventArgs e)
        {
            FSLogger.Error($"UpdateAppList vsid:{e.json.clientlist.vsid}");

            EnumVSName type = ScreenManager.GetInstance().GetVSName(e.json.clientlist.vsid);

            if (VirtualScreen.VSUtil.IsValidScreenVS(type))
            {
                ProcessUpdateZone(e, type);
            }
            else if (type == EnumVSName.EdenAndFullOSD)
            {
                ProcessUpdateEdenAndFullOSD(e);
            }
        }

        /// <summary>
        /// Queues SetTopAppListVconf through FSEventManager.Send instead of writing vconf on the
        /// caller's stack.
        /// </summary>
        public void UpdateTopAppListAsync()
        {
            FSEventManager.Send((FSEventManager.Object o) =>
            {
                SetTopAppListVconf();
            });
        }

        // Get App ResID List
        public List<int> GetAppResList(EnumVSName vsName)
        {
            FSLogger.Error("GetAppResList");

            List<int> list = new List<int>();
            List<VSScreenInfo> _appList = screenInfoDic[vsName];

            foreach (var info in _appList)
            {
                FSLogger.Error($"Add[{info.AppID}][{info.ResID}]");
                list.Add(info.ResID);
            }

            return list;
        }

        /// <summary>
        /// Returns the stored VSTopInfo object itself. None gives null, but any other name that has
        /// no entry throws from the indexer.
        /// </summary>
        public VSTopInfo GetTopAppInfo(MVScreenPosition pos)
        {
            EnumVSName zone = ScreenManager.GetInstance().GetVSName(pos);

            //zone이 none인 경우 예외처리
            if(zone != EnumVSName.None)
            {
                FSLogger.Error($"{pos} => {zone}");
                return topInfoDic[zone];
            }
            else
                return null;
        }

        /// <summary>
        /// Finds the zone whose current top app matches the app's NativeId or WebAppId, then checks
        /// whether that zone is visible in the relevant state.
        /// </summary>
        public MVScreenPosition GetTopAppScreenPosition(string appID)
        {
            if (string.IsNullOrEmpty(appID))
            {
                return MVScreenPosition.Invalid;
            }

            AppInformation appInfo = AppInformationDataManager.GetInstance().GetAppInformation(appID);
            // When no zone matches, FirstOrDefault yields a default pair, so the key is the enum's
            // default value and the result depends on how GetZonePosition maps it.
            EnumVSName zone = topInfoDic.FirstOrDefault(kvp => !string.IsNullOrEmpty(kvp.Value.CurTopApp.AppID) && (kvp.Value.CurTopApp.AppID == appInfo.NativeId || kvp.Value.CurTopApp.AppID == appInfo.WebAppId)).Key;

            MVScreenPosition position = ScreenManager.GetInstance().GetZonePosition(zone);
            FSLogger.Info($"-------[{appID}|{position}]");

            if (position != MVScreenPosition.Invalid)
            {
                //If current zone is visible?
                MVState curState = StateMachineControl.GetInstance().GetCurMVState();
                if (curState == null)
                {
                    FSLogger.Error("curState is null");
                    return position;
                }

                // In full-screen mode the visible zone count comes from the next state. A missing
                // next state reports Invalid, whereas a missing current or return state keeps the
                // found position.
                if (curState.IsFullScreenMode())
                {
                    curState = StateMachineControl.GetInstance().GetNextMVState();
                    if (curState == null)
                    {
                        FSLogger.Error("NextMVState is null");
                        return MVScreenPosition.Invalid;
                    }
                }

                // Control-mode states (source list, voice view) overlay another state, so the
                // state they return to decides how many zones are visible.
                if (curState.IsControlMode()) // Source List, voice view
                {
                    curState = StateMachineControl.GetInstance().ReturnStateFromControl;
                    if (curState == null)
                    {
                        FSLogger.Error("curState is null");
                        return position;
                    }
                }

                FSLogger.Error($"curState MaxZone:[{(MVScreenPosition)curState.GetScreenCount()}]");

                // A position is hidden when its numeric value exceeds the state's screen count.
                // For example, a state with two screens makes any position valued 3 or more
                // Invalid.
                if (curState.GetScreenCount() < (int)position)
                {
                    FSLogger.Error("This zone is invisible.");
                    position = MVScreenPosition.Invalid;
                }
            }

            return position;
        }

        /// <summary>
        /// Searches every window in each zone, not just the top one. It returns the first zone
        /// enumerated that holds the app, with the matching window in zoneInfo, or Invalid with
        /// null.
        /// </summary>
        public MVScreenPosition GetAppScreenPosition(string appID,out VSScreenInfo zoneInfo)
        {
            AppInformation appInfo = AppInformationDataManager.GetInstance().GetAppInformation(appID);

            foreach (var obj in screenInfoDic)
            {
                VSScreenInfo info = obj.Value.FirstOrDefault(kvp => !string.IsNullOrEmpty(kvp.AppID) && (kvp.AppID == appInfo.NativeId || kvp.AppID == appInfo.WebAppId));
                if(info != null)
                {
                    FSLogger.Error($"-------[{appID}|{obj.Key}]");
                    zoneInfo = info;
                    return ScreenManager.GetInstance().GetZonePosition(obj.Key);
                }
            }
            zoneInfo = null;
            return MVScreenPosition.Invalid;
        }

        /// <summary>
        /// Returns the live list. Its contents change on the next OSD event, and after ClearData a
        /// caller still holds the old list.
        /// </summary>
        public List<VSScreenInfo> GetEdenAndFullOSDInfoList()
        {
            FSLogger.Error("GetEdenAndFullOSDInfoList");

            return edenAndFullOSDList;
        }


        /// <summary>
        /// Returns the live per-zone list, which ProcessUpdateZone clears and refills, or null when
        /// the position maps to a zone not held.
        /// </summary>
        public List<VSScreenInfo> GetScreenInfoListOnZone(MVScreenPosition screenPos)
        {
            FSLogger.Error($"GetScreenInfoListOnZone screenPos:[{screenPos}]");

            EnumVSName zoneName = ScreenManager.GetInstance().GetVSName(screenPos);
            if (screenInfoDic.ContainsKey(zoneName))
            {
                return screenInfoDic[zoneName];
            }
            else
            {
                FSLogger.Error("This zoneAppInfoList is empty");
                return null;
            }
        }

        /// <summary>
        /// Builds one comma-separated entry per position from L up to the state's screen count. An
        /// explicitly passed state is used as given, with no control-mode substitution.
        /// </summary>
        public string GetCurrentComposition(MVState curState = null)
        {
            FSLogger.Error($"GetCurrentComposition MVState:[{curState}]");
            string curComposition = string.Empty;

            if (curState == null)
            {
                curState = StateMachineControl.GetInstance().GetCurMVState();
                if (curState == null)
                {
                    FSLogger.Error("curState should not be null");
                    return string.Empty;
                }
            }

            // Positions that map to no zone get null from GetTopAppInfo and fall through to "N/A".
            // For example, two screens with an empty first zone and app X on the second give
            // "N/A,X".
            for (MVScreenPosition i = MVScreenPosition.L; i <= (MVScreenPosition)curState.GetScreenCount(); i++)
            {
                string appInfo = string.Empty;
                VSTopInfo _vsTopInfo = ScreenListManager.GetInstance().GetTopAppInfo(i);
    
                if(_vsTopInfo != null && _vsTopInfo.CurTopApp != null)
                {
                    appInfo = _vsTopInfo.CurTopApp.AppID;
                    FSLogger.Error($"[{i}]=>appId:[{appInfo}]");
                    // For TV-viewer apps that have a source type, the source name is shown,
                    // falling back to the source type, instead of the viewer's own app id.
                    if (MVConfig.TvViewerList.Contains(appInfo) && !string.IsNullOrEmpty(_vsTopInfo.CurTopApp.SourceType))
                    {
                        appInfo = (!string.IsNullOrEmpty(_vsTopInfo.CurTopApp.SourceName)) ? _vsTopInfo.CurTopApp.SourceName : _vsTopInfo.CurTopApp.SourceType;
                        FSLogger.Error($"[{i}]=>sourceInfo:[{appInfo.ToString()}]");
                    }
                }
                if (string.IsNullOrEmpty(appInfo))
                {
                    appInfo = "N/A";
                }
                curComposition += appInfo;

                // The separator is added after every entry except the last position, so the string
                // has no trailing comma.
                if (i != (MVScreenPosition)curState.GetScreenCount())
                { 
                    curComposition += ",";
                }
            }
            FSLogger.Error("info : [" + curComposition + "]");
            return curComposition;
        }

        /// <summary>
        /// Returns an empty string when the position has no top record. For TV-viewer apps it
        /// returns the source name or type, which may itself be empty.
        /// </summary>
        public string GetCurrentAppOrSourceId(MVScreenPosition screen)
        {
            VSScreenInfo info = GetTopAppInfo(screen)?.CurTopApp;
            if (info == null)
            {
                return string.Empty;
            }
            if(MVConfig.TvViewerList.Contains(info.AppID))
            {
                return (!string.IsNullOrEmpty(info.SourceName)) ? info.SourceName : info.SourceType;
            }
            return info.AppID;
        }

        /// <summary>
        /// Picks the first zone whose top app IsAndroidApp reports as Android. With no match, the
        /// default key is passed to GetZonePosition, as in GetTopAppScreenPosition.
        /// </summary>
        public MVScreenPosition GetAndroidAppScreenPosition()
        {
            //AppID == ""가 아닌 topAppInfo만 남김
            EnumVSName zone = topInfoDic.FirstOrDefault(kvp => (!string.IsNullOrEmpty(kvp.Value.CurTopApp.AppID) && AppInformationDataManager.GetInstance().IsAndroidApp(kvp.Value.CurTopApp.AppID))).Key;
            return ScreenManager.GetInstance().GetZonePosition(zone);
        }

        /// <summary>
        /// Returns false when the zone is not held or the app id is unknown. Any Android top app
        /// matches any Android appId; otherwise the top id must equal the app's WebAppId or
        /// NativeId.
        /// </summary>
        public bool ExistTopAppOnScreen(MVScreenPosition screenPos, string appId)
        {
            FSLogger.Error("ExistTopAppOnScreen appId:[" + appId +"]");

            EnumVSName zone = ScreenManager.GetInstance().GetVSName(screenPos);
            if (topInfoDic.TryGetValue(zone, out VSTopInfo topInfo))
            {
                FSLogger.Error($"[{screenPos}] TopAppId:[{topInfo.CurTopApp.AppID}]");
                AppInformation appInfo = AppInformationDataManager.GetInstance().GetAppInformation(appId);
                if (appInfo == null)
                {
                    return false;
                }
                if (AppInformationDataManager.GetInstance().IsAndroidApp(topInfo.CurTopApp.AppID) && appInfo.AppType == AppType.Android)
                {
                    return true;
                }
                else if (!string.IsNullOrEmpty(topInfo.CurTopApp.AppID)
                         && (topInfo.CurTopApp.AppID.Equals(appInfo.WebAppId) || topInfo.CurTopApp.AppID.Equals(appInfo.NativeId)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans every position value except Invalid in Enum.GetValues order, including positions
        /// beyond the current screen count. It returns the first one whose top app is either of the
        /// two mirroring app ids.
        /// </summary>
        public MVScreenPosition GetScreenMirroringExist()
        {
            FSLogger.Error("GetScreenMirroringExist");

            foreach (MVScreenPosition _posValue in Enum.GetValues(typeof(MVScreenPosition)))
            {
                if (_posValue == MVScreenPosition.Invalid)
                    continue;

                if (ExistTopAppOnScreen(_posValue, "org.tizen.ScreenMirroring-app-tv") || ExistTopAppOnScreen(_posValue, "com.quavilor.tv.airplay-app-2"))
                {
                    return _posValue;
                }
            }
            return MVScreenPosition.Invalid;
        }

        /// <summary>
        /// Checks every window in the OSD layer, not only the topmost, against three app ids.
        /// </summary>
        public bool IsAppShownOnEdenAndFullOSD()
        {
            foreach (VSScreenInfo info in edenAndFullOSDList)
            {
                if (info.AppID == "org.tizen.menu" || info.AppID == CommonConfig.CSFSAppID || info.AppID == "com.quavilor.tv.notification-app")
                {
                    FSLogger.Error("IsAppShownOnEdenAndFullOSD  appid : " + info.AppID);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same scan over all OSD-layer windows, matching the single id org.tizen.btaudiolist.
        /// </summary>
        public bool IsBTAudioAppShownOnEdenAndFullOSD()
        {
            foreach (VSScreenInfo info in edenAndFullOSDList)
            {
                if (info.AppID == "org.tizen.btaudiolist")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A zone counts as empty when its top record is missing, its app id is empty, or the id
        /// contains the multiscreen app's id as a substring.
        /// </summary>
        public bool IsScreenEmpty(EnumVSName vsName)
        {
            VSScreenInfo info = topInfoDic[vsName]?.CurTopApp;
            if( info == null )
            {
                FSLogger.Error($"zoneInfo {vsName} is null");
                return true;
            }
            FSLogger.Error("zoneInfo.appID" + info.AppID);
            if(string.IsNullOrEmpty(info.AppID) || info.AppID.Contains("com.quavilor.tv.multiscreen"))
            {
                FSLogger.Error($"Zone {info} is Empty");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the EnumVSName overload, this one treats a zone as empty by window count rather
        /// than by an empty app id. The two can disagree when windows exist but the top record is
        /// blank, for example when only the volume window is present.
        /// </summary>
        public bool IsScreenEmpty(MVScreenPosition pos)
        {
            VSScreenInfo info = GetTopAppInfo(pos)?.CurTopApp;
            FSLogger.Error("screenInfo:["+ pos.ToString()+ "]");
            if ( info == null)
            {
                FSLogger.Error("screenInfo " + pos.ToString() + " is null");
                return true;
            }
            FSLogger.Error("screenInfo.appID" + info.AppID);
            if ( this.GetCurrentCnt(pos)  == 0
                || info.AppID.Contains("com.quavilor.tv.multiscreen") )
            {
                FSLogger.Error("Screen:[" + pos.ToString() + "] is Empty");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Control mode is refused for top apps in MVConfig.MobileAppList, for "p2p-asm-UI", and
        /// for graphic apps from VirtualScreenContext; all other top apps allow it.
        /// </summary>
        public bool IsPossibleToChangeControlMode(MVScreenPosition pos)
        {
            VSTopInfo info = GetTopAppInfo(pos);
            string appId = info.CurTopApp.AppID;

            if (MVConfig.MobileAppList.Contains(appId) || "p2p-asm-UI".Equals(appId))
            {
                FSLogger.Error("Not support ControlMode, cur top app : " + info.CurTopApp.AppID);
                return false;
            }

            if (VirtualScreenContext.GetInstance().GetGraphicAppList().Contains(info.CurTopApp.AppID))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks positions L through the given state's screen count. The null-conditional covers
        /// only a missing top record, and an empty id never counts as a graphic app.
        /// </summary>
        public bool CheckGraphicAppLaunched(MVState curState)
        {
            List<string> graphicAppList = VirtualScreenContext.GetInstance().GetGraphicAppList();
            for (MVScreenPosition i = MVScreenPosition.L; i <= (MVScreenPosition)curState.GetScreenCount(); i++)
            {
                string topApp = ScreenListManager.GetInstance().GetTopAppInfo(i)?.CurTopApp.AppID;
                if (!string.IsNullOrEmpty(topApp) && graphicAppList.Contains(topApp))
                {
                    FSLogger.Error("Graphic App Launched");
                    return true;
                }
            }
            FSLogger.Error("No Graphic App");
            return false;
        }

        /// <summary>
        /// Produces one upper-cased source type per visible position, for example "hdmi1" becomes
        /// "HDMI1". It uses the return state while in control mode, and a null CurTopApp adds a
        /// null entry.
        /// </summary>
        public List<string> GetTopAppSourceTypeList()
        {
            List<string> topSourceTypeList = new List<string>();

            MVState curState = StateMachineControl.GetInstance().GetCurMVState();
            if (curState.IsControlMode()) // Source List, voice view
            {
                curState = StateMachineControl.GetInstance().ReturnStateFromControl;
            }

            for (MVScreenPosition i = MVScreenPosition.L; i <= (MVScreenPosition)curState.GetScreenCount(); i++)
            {
                string sourceType = GetTopAppInfo(i).CurTopApp?.SourceType.ToUpperInvariant();
                FSLogger.Error(sourceType ?? "");
                topSourceTypeList.Add(sourceType);
            }

            return topSourceTypeList;
        }

        /// <summary>
        /// TryAdd leaves an existing entry untouched and only logs, so replacing a zone's locked
        /// app requires RemoveLockedAppInformation first.
        /// </summary>
        public void AddLockedAppInformation(EnumVSName vsName, AppInformation appInfo)
        {
            FSLogger.Error($"AddLockedAppInformation VSName:[{vsName}] AppID:[{appInfo.StoreId}]");

            if (!this.lockedAppInfoDic.TryAdd(vsName, appInfo))
            {
                FSLogger.Error("Fail to add locked app info.");
            }
        }

        /// <summary>
        /// A missing entry is only logged; the dictionary is unchanged either way.
        /// </summary>
        public void RemoveLockedAppInformation(EnumVSName vsName)
        {
            FSLogger.Error($"RemoveLockedAppInformation VSName:[{vsName}]");

            if (lockedAppInfoDic.TryGetValue(vsName, out AppInformation appInfo))
            {
                lockedAppInfoDic.Remove(vsName);
            }
            else
            {
                FSLogger.Error("Fail to remove locked app info.");
            }
        }

        /// <summary>
        /// Maps the position to its zone first, then behaves like the EnumVSName overload.
        /// </summary>
        public void RemoveLockedAppInformation(MVScreenPosition pos)
        {
            FSLogger.Error($"RemoveLockedAppInformation MVScreenPosition:[{pos}]");

            EnumVSName vsName = ScreenManager.GetInstance().GetVSName(pos);
            if (lockedAppInfoDic.TryGetValue(vsName, out AppInformation appInfo))
            {
                lockedAppInfoDic.Remove(vsName);
            }
            else
            {
                FSLogger.Error("Fail to remove locked app info.");
            }
        }

        public void ClearLockedAppInformation()
        {
            FSLogger.Error("ClearLockedAppInformation");

            lockedAppInfoDic.Clear();
        }

        /// <summary>
        /// On false, appInfo is the default (null) from TryGetValue.
        /// </summary>
        public bool GetLockedAppInformation(EnumVSName vsName, out AppInformation appInfo)
        {
            if (!lockedAppInfoDic.TryGetValue(vsName, out appInfo))
            {
                FSLogger.Error($"Fail to get locked app info. VSName:[{vsName}]");

                return false;
            }

            return true;
        }

        /// <summary>
        /// Position-based counterpart; the zone is resolved through ScreenManager before the
        /// lookup.
        /// </summary>
        public bool GetLockedAppInformation(MVScreenPosition pos, out AppInformation appInfo)
        {
            EnumVSName vsName = ScreenManager.GetInstance().GetVSName(pos);
            if (!lockedAppInfoDic.TryGetValue(vsName, out appInfo))
            {
                FSLogger.Error($"Fail to get locked app info. MVScreenPosition:[{pos}]");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the focused zone is empty, its content type is AppNotInstalled,
        /// and the zone's entry in VirtualScreenContext's multi-launch list names an app with known
        /// information, whose StoreId is returned.
        /// </summary>
        public bool CheckIfAppNotInstalledCase(MVScreenPosition curFocus, out string storeId)
        {
            if (IsScreenEmpty(curFocus) && ScreenManager.GetInstance().GetContentType(curFocus) == ScreenContentType.AppNotInstalled)
            {
                FSLogger.Error("AppNotInstalled Case");

                string launchedApp = VirtualScreenContext.GetInstance().GetAppIdInMultiLaunchList(ScreenManager.GetInstance().GetVSName(curFocus));
                if (!string.IsNullOrEmpty(launchedApp) && AppInformationDataManager.GetInstance().GetAppInformation(launchedApp) != null)
                {
                    AppInformation appInfo = AppInformationDataManager.GetInstance().GetAppInformation(launchedApp);
                    storeId = appInfo.StoreId;
                    return true;
                }
            }
            storeId = string.Empty;
            return false;
        }

        /// <summary>
        /// Returns true only when the focused zone is empty, is marked LockedApp, and has a locked
        /// entry with a non-empty StoreId. Otherwise storeId is an empty string.
        /// </summary>
        public bool CheckIfAppLockedCase(MVScreenPosition curFocus, out string storeId)
        {
            if (IsScreenEmpty(curFocus) && ScreenManager.GetInstance().GetContentType(curFocus) == ScreenContentType.LockedApp)
            {
                FSLogger.Error("App locked case");

                if (this.GetLockedAppInformation(curFocus, out AppInformation info) && !string.IsNullOrEmpty(info.StoreId))
                {
                    storeId = info.StoreId;
                    return true;
                }
            }
            storeId = string.Empty;
            return false;
        }

        #region Private Method
        private void ClearData()
        {
            FSLogger.Error("ClearData");

            // New objects replace the old ones, so any lists handed out earlier stop tracking this
            // manager.
            this.screenInfoDic = new Dictionary<EnumVSName, List<VSScreenInfo>>();
            this.edenAndFullOSDList = new List<VSScreenInfo>();
            this.topInfoDic = new Dictionary<EnumVSName, VSTopInfo>();
            lockedAppInfoDic = new Dictionary<EnumVSName, AppInformation>();

            /* Initialize */
            switch (CommonConfig.NumOfViews)
            {
                // Both four- and five-view configurations create all five zones, VS1 through VS5.
                case 4:
                case 5:
                    this.screenInfoDic.Add(EnumVSName.VS1, new List<VSScreenInfo>());
                    this.screenInfoDic.Add(EnumVSName.VS2, new List<VSScreenInfo>());
                    this.screenInfoDic.Add(EnumVSName.VS3, new List<VSScreenInfo>());
                    this.screenInfoDic.Add(EnumVSName.VS4, new List<VSScreenInfo>());
                    this.screenInfoDic.Add(EnumVSName.VS5, new List<VSScreenInfo>());

                    this.topInfoDic.Add(EnumVSName.VS1, new VSTopInfo());
                    this.topInfoDic.Add(EnumVSName.VS2, new VSTopInfo());
                    this.topInfoDic.Add(EnumVSName.VS3, new VSTopInfo());
                    this.topInfoDic.Add(EnumVSName.VS4, new VSTopInfo());
                    this.topInfoDic.Add(EnumVSName.VS5, new VSTopInfo());
                    break;

                // Two views, or any unlisted NumOfViews value, creates only VS1 and VS2.
                case 2:
                default:
                    this.screenInfoDic.Add(EnumVSName.VS1, new List<VSScreenInfo>());
                    this.screenInfoDic.Add(EnumVSName.VS2, new List<VSScreenInfo>());

                    this.topInfoDic.Add(EnumVSName.VS1, new VSTopInfo());
                    this.topInfoDic.Add(EnumVSName.VS2, new VSTopInfo());
                    break;
            }

            // Vconf failures are logged and swallowed, so construction and ClearAllDatas still
            // finish.
            try
            {
                FSLogger.Error("SetTopAppListVconf w/ Empty Data");
                Vconf.SetString("memory/multiscreen/topapplist", string.Empty);
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
        }

        // Update Top App Info
        private void ProcessUpdateZone(AppCntEventArgs e, EnumVSName type)
        {
            FSLogger.Error($"ProcessUpdateZone vsName:[{type}]");

            var _infoList = e.json.clientlist.infoList;
            int _preCnt = 0;
            // This empty object is always overwritten by the stored CurTopApp, itself an empty
            // one if the zone was never updated or seeded.
            VSScreenInfo _preApp = new VSScreenInfo();

            _preCnt = screenInfoDic[type].Count;
            _preApp = topInfoDic[type].CurTopApp;

            // 임시
            FSLogger.Error("== OLD =============");
            // The OLD/NEW dumps bracket the rebuild, so the log shows the stack before and after
            // each event.
            DumpList(screenInfoDic[type]);
            FSLogger.Error("====================");
            // ~임시

            screenInfoDic[type].Clear();

            // Windows stay in event order, so index 0 of the rebuilt list is taken as the topmost
            // window.
            foreach (StackInfo data in _infoList)
            {
                VSScreenInfo info = new VSScreenInfo();

                try
                {
                    info.PID = data.pid;

                    // Entries with pid 0 stand for a waiting screen and are dropped before any app
                    // lookup.
                    if (info.PID == 0)
                    {
                        FSLogger.Error("This is wating-screen");
                        continue;
                    }

                    info.AppID = CommonExtension.GetAppIDByPID(data.pid);

                    // AppType is set only for Android windows. For windows hosted by the Android
                    // launcher process, the event's androidAppID replaces the launcher's id.
                    if (data.appType == Tizen.TV.ScreenOnScreen.VirtualScreen.Events.AppType.Android)
                    {
                        if (info.AppID.Equals("com.quavilor.tv.android-launcher"))
                        {
                            info.AppID = data.androidAppID;
                        }
                        info.AppType = data.appType;
                    }

                    AppInformation appInformation = AppInformationDataManager.GetInstance().GetAppInformation(info.AppID);

                    // If GetAppInformation returns null, this member access throws and the catch
                    // below skips the window.
                    if (appInformation.AppType == AppType.Source)
                    {
                        // tv-viewer, src-viewer
                        CurrentSourceInfo curSourceInfo = new CurrentSourceInfo();

                        var sourceInfoHandler = new ExtSourceInfoHandler(info.AppID);

                        //SRC2 예외처리 hyvector/library/libhv-extapplist.so
                        if (!sourceInfoHandler.GetCurrentSourceInfo(out curSourceInfo))
                        {
                            // When the source lookup fails for a listed viewer sub-app, the source
                            // type is formed from the last character of its id, so an id ending in
                            // "3" gives "HDMI3".
                            if (MVConfig.TvViewerSubAppListExceptSub1.Contains(info.AppID))
                            {
                                string Num = info.AppID.Substring(info.AppID.Length - 1);
                                info.SourceType = "HDMI" + Num;
                            }
                        }


                        info.AppName = curSourceInfo?.Name ?? "";
                        info.AppIconPath = curSourceInfo?.IconPath ?? "";
                        info.AppLauncherIconPath = curSourceInfo?.LauncherIconPath ?? "";
                        info.StoreID = "";
                        // A non-empty type from the lookup wins; otherwise the fallback "HDMI"
                        // value set above, or an empty string, is kept.
                        info.SourceType = string.IsNullOrEmpty(curSourceInfo?.Type) ? (info.SourceType ?? "") : curSourceInfo.Type;
                        info.SourceName = curSourceInfo?.Name ?? "";
                    }
                    else
                    {
                        // webapp, nativeapp, dpm,
                        if (string.IsNullOrEmpty(appInformation.Name))
                        {
                            info.AppName = info.AppID;
                        }
                        else
                        {
                            info.AppName = appInformation.Name;
                        }

                        if (string.IsNullOrEmpty(appInformation.StoreId))
                        {
                            info.StoreID = MVConfig.GetStoreIdFromAppId(info.AppID);
                        }
                        else
                        {
                            info.StoreID = appInformation.StoreId;
                        }

                        info.AppIconPath = appInformation.IconPath;
                        info.AppLauncherIconPath = appInformation.IconPath;
                        info.SourceType = "";
                    }

                    // This id is forced to the USB source type after the general branch, so its
                    // SourceType is "USB" whichever branch ran.
                    if (info.AppID == "com.quavilor.tv.UsbCameraApp")
                    {
                        info.SourceType = SourceType.USB.ToString();
                    }

                    if (info.AppID == "org.tizen.ScreenMirroring-app-tv"
                        && CommonConfig.IsPCMirroringConnected)
                    {
                        FSLogger.Error("This is PC Mirroring.");
                        info.IsPCMirroring = true;
                    }

                    // These fields are set only after every lookup above has succeeded; an
                    // exception skips the whole window.
                    info.ResID = data.res_id;
                    info.Depth = data.depth;
                    info.VSName = type;
                    info.Width = data.width;
                    info.Height = data.height;
                }
                catch (Exception ex)
                {
                    FSLogger.Error("Fail to get appId " + ex.Message);
                    continue;
                }

                // Add only valid info
                if (info.AppID == "com.quavilor.tv.multiscreen" ||
                    info.AppID == "org.tizen.hbbtv")
                {
                    // These two ids are never stored. A zone that shows only them therefore ends
                    // with a count of zero.
                    continue;
                }

                screenInfoDic[type].Add(info);
            }

            // 임시
            FSLogger.Error("== NEW =============");
            DumpList(screenInfoDic[type]);
            FSLogger.Error("====================");
            // ~임시

            if (_preCnt == 0 && screenInfoDic[type].Count == 0)
            {
                // When the zone was empty before and after the event, the top record, the event
                // and vconf are all left untouched.
                FSLogger.Error("Not Update topAppInfo. This is no Add or Delete");
            }
            else
            {
                // A new blank object becomes the top app when the rebuilt list is empty, so
                // listeners receive a count of 0 and a blank record.
                int _curCnt = 0;
                VSScreenInfo _curApp = new VSScreenInfo();
                if (screenInfoDic[type].Count != 0)
                {
                    _curCnt = screenInfoDic[type].Count;

                    // A 32-bit-depth volume window on top is passed over, and the window beneath
                    // it becomes the top app. With only the volume window, the top stays the blank
                    // object.
                    if (screenInfoDic[type][0].Depth == 32
                        && screenInfoDic[type][0].AppID.Equals(CommonConfig.VolumeAppID))
                    {
                        FSLogger.Error("This is Volume UI. Update to topAppInfo below volume app's window");

                        if (screenInfoDic[type].Count == 1 && screenInfoDic[type][0].Depth != 32)
                        {
                            _curApp = screenInfoDic[type][0];
                        }

                        if (screenInfoDic[type].Count >= 2)
                        {
                            _curApp = screenInfoDic[type][1];
                        }
                    }
                    else
                    {
                        // SetZoneContentType runs only when the list is non-empty, so an emptied
                        // zone keeps its previous content type.
                        _curApp = screenInfoDic[type][0];
                    }

                    // 컨텐츠 타입 설정
                    ScreenManager.GetInstance().SetZoneContentType(type, _curApp.AppID);
                }

                // When both the old and new top records have an empty app id, the width and height
                // are carried over, so an empty zone keeps its last known size.
                if(_preApp.AppID == "" && _curApp.AppID == "")
                {
                    _curApp.Width = _preApp.Width;
                    _curApp.Height = _preApp.Height;
                }

                FSLogger.Error($"preCnt[{_preCnt}] preTop[{_preApp?.AppID}] width[{_preApp?.Width}] height[{_preApp?.Height}] curCnt[{_curCnt}] curTop[{_curApp?.AppID}] width[{_curApp?.Width}] height[{_curApp?.Height}] ");
                // CurTopApp now refers to an element of the rebuilt list. In-place edits by
                // CurrentSourceVconfCallback therefore also change that list entry.
                topInfoDic[type].PreCount = _preCnt;
                topInfoDic[type].CurCount = _curCnt;
                topInfoDic[type].PreTopApp = _preApp;
                topInfoDic[type].CurTopApp = _curApp;

                // In control mode, a zone with more than one window and a 32-bit window on top has
                // its records updated, but raises no event, makes no locked-app check and writes
                // no vconf.
                if (StateMachineControl.GetInstance().GetCurMVState().IsControlMode() &&
                    screenInfoDic[type].Count > 1 &&
                    screenInfoDic[type][0].Depth == 32)
                {
                    FSLogger.Error("ControlMode does not send CntChangeCallback for 32-bit windows");
                }
                else
                {
                    // The event fires before the locked-app check and the vconf write, so
                    // listeners still see any locked entry that the check then removes.
                    OnScreenCountChange(ScreenManager.GetInstance().GetZonePosition(type), _preCnt, _curCnt, _preApp, _curApp);
                    this.CheckIfChangeSceenCountOnLockedScreen(type, _preCnt, _curCnt);
                    SetTopAppListVconf();
                }
            }
        }

        /// <summary>
        /// Acts only on zones whose content type is LockedApp.
        /// </summary>
        private void CheckIfChangeSceenCountOnLockedScreen(EnumVSName type, int preCnt, int curCnt)
        {
            FSLogger.Error($"CheckIfChangeSceenCountOnLockedScreen EnumVSName:[{type}] preCnt:[{preCnt}] -> curCnt:[{curCnt}]");

            if (ScreenManager.GetInstance().GetContentType(type) != ScreenContentType.LockedApp)
            {
                return;
            }

            // Any increase in window count means an app was launched, so the locked entry is
            // dropped: 0 to 1 removes it, while 1 to 0 keeps it.
            if (preCnt < curCnt) // add case
            {
                if (curCnt < 1)
                {
                    return;
                }

                // remove locked app info for application launch (not for abnormal terminate case)
                this.RemoveLockedAppInformation(type);
            }
        }

        /// <summary>
        /// Runs when the current-source vconf key changes and refreshes the source details of every
        /// visible TV-viewer top app in place.
        /// </summary>
        private void CurrentSourceVconfCallback(IntPtr node, IntPtr userData)
        {
            FSLogger.Error("CurrentSourceVconfCallback");

            MVState curState = StateMachineControl.GetInstance().GetCurMVState();
            if (curState.IsControlMode()) // Source List, voice view
            {
                curState = StateMachineControl.GetInstance().ReturnStateFromControl;
            }

            VSScreenInfo appInfo = null;
            // The loop range comes from the return state when in control mode, but the event below
            // passes the current state.
            for (MVScreenPosition i = MVScreenPosition.L; i <= (MVScreenPosition)curState.GetScreenCount(); i++)
            {
                appInfo = GetTopAppInfo(i).CurTopApp;

                if (MVConfig.TvViewerList.Contains(appInfo.AppID))
                {
                    CurrentSourceInfo curSourceInfo = null;

                    var sourceInfoHandler = new ExtSourceInfoHandler(appInfo.AppID);

                    bool result = sourceInfoHandler.GetCurrentSourceInfo(out curSourceInfo);

                    // These fields come only from curSourceInfo, so when the lookup gives null
                    // they all become empty strings. This path applies no HDMI fallback.
                    appInfo.AppName = curSourceInfo?.Name ?? "";
                    appInfo.AppIconPath = curSourceInfo?.IconPath ?? "";
                    appInfo.AppLauncherIconPath = curSourceInfo?.LauncherIconPath ?? "";
                    appInfo.StoreID = "";
                    appInfo.SourceType = curSourceInfo?.Type ?? "";
                    appInfo.SourceName = curSourceInfo?.Name ?? "";

                    // Set vconf
                    SetTopAppListVconf();
                    //소스정보 변경 noti
                    OnCurrentSourceChange(StateMachineControl.GetInstance().GetCurMVState(), i, appInfo.SourceType);
                }
            }
        }

        private void SetTopAppListVconf()
        {
            try
            {
                // The shape is {"state": ..., "topapplist": [{ScreenPosition, AppId, StoreId,
                // SourceName, SourceType, ZoneContentType, LockedAppID}, ...]}.
                var setJson = new JObject();
                var setList = new JArray();

                MVState curState = StateMachineControl.GetInstance().GetCurMVState();
                // In control mode the state it will return to is published, both as the "state"
                // value and as the range of positions written.
                if (curState.IsControlMode())
                {
                    curState = StateMachineControl.GetInstance().ReturnStateFromControl;
                }

                for (MVScreenPosition i = MVScreenPosition.L; i <= (MVScreenPosition)curState.GetScreenCount(); i++)
                {
                    string storeId = string.Empty;

                    // LockedAppID is filled only when the zone is marked LockedApp and has a
                    // locked entry; in every other case it is an empty string.
                    if (ScreenManager.GetInstance().GetContentType(i) == ScreenContentType.LockedApp &&
                        this.GetLockedAppInformation(i, out AppInformation appInformation))
                    {
                        storeId = appInformation.StoreId;
                    }

                    var jObj = new JObject();
                    jObj.Add("ScreenPosition", i.ToString());
                    jObj.Add("AppId", GetTopAppInfo(i)?.CurTopApp.AppID);
                    jObj.Add("StoreId", GetTopAppInfo(i)?.CurTopApp.StoreID);
                    jObj.Add("SourceName", GetTopAppInfo(i)?.CurTopApp.SourceName);
                    jObj.Add("SourceType", GetTopAppInfo(i)?.CurTopApp.SourceType);
                    jObj.Add("ZoneContentType", ScreenManager.GetInstance().GetContentType(i).ToString());
                    jObj.Add("LockedAppID", storeId);

                    setList.Add(jObj);
                }

                setJson.Add("state", curState.ToString());
                setJson.Add("topapplist", setList);

                FSLogger.Error(string.Format("SetTopAppListVconf : {0}", setJson));

                // A -1 return is only logged, and any exception is swallowed below, so callers
                // never see a failed write.
                int ret = Vconf.SetString("memory/multiscreen/topapplist", JsonConvert.SerializeObject(setJson));
                if (ret == -1)
                {
                    FSLogger.Error($"==== Fail to set vconf Error = {ret}");
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the OSD-layer window list. Unlike ProcessUpdateZone, it keeps pid-0 windows and
        /// every app id, and it always writes vconf and raises its event, even when the layer was
        /// and stays empty.
        /// </summary>
        private void ProcessUpdateEdenAndFullOSD(AppCntEventArgs e)
        {
            FSLogger.Error("ProcessUpdateEdenAndFullOSD");

            // The old top is the previous index 0, kept as an object even though the list is
            // cleared next.
            var _infoList = e.json.clientlist.infoList;

            // 임시
            FSLogger.Error("== OLD =============");
            DumpList(edenAndFullOSDList);
            FSLogger.Error("====================");
            // ~임시

            int _preCnt = edenAndFullOSDList.Count;
            VSScreenInfo _preApp = new VSScreenInfo();
            if (edenAndFullOSDList.Count > 0)
            {
                _preApp = edenAndFullOSDList[0];
            }

            edenAndFullOSDList.Clear();

            foreach (var data in _infoList)
            {
                VSScreenInfo info = new VSScreenInfo();

                try
                {
                    // AppID is resolved before the other fields, so a failed lookup skips the
                    // window entirely instead of storing a partly filled entry.
                    info.AppID = CommonExtension.GetAppIDByPID(data.pid);
                    info.PID = data.pid;
                    info.ResID = data.res_id;
                    info.Depth = data.depth;
                    info.VSName = EnumVSName.EdenAndFullOSD;
                }
                catch (Exception ex)
                {
                    FSLogger.Error("Fail to get appId " + ex.Message);
                    continue;
                }

                edenAndFullOSDList.Add(info);
            }

            // 임시
            FSLogger.Error("== NEW =============");
            DumpList(edenAndFullOSDList);
            FSLogger.Error("====================");
            //  ~임시

            int _curCnt = 0;
            // With no windows left, a count of 0 and a blank top record are reported.
            VSScreenInfo _curApp = new VSScreenInfo();

            if (edenAndFullOSDList.Count > 0)
            {
                _curCnt = edenAndFullOSDList.Count;
                _curApp = edenAndFullOSDList[0];
            }

            // Vconf is written before the event is raised, so listeners can already read the
            // refreshed key.
            SetTopAppListVconf();

            OnEdenAndFullOSDVSChange(_preCnt, _curCnt, _preApp, _curApp);
        }

        /// <summary>
        /// Logs the zone name, app id and resource id of each entry in stack order.
        /// </summary>
        private void DumpList(List<VSScreenInfo> list)
        {
            foreach (var item in list)
            {
                FSLogger.Error($"List : {item.VSName} {item.AppID} res[{item.ResID}]");
            }
        }
        #endregion
    }
}
