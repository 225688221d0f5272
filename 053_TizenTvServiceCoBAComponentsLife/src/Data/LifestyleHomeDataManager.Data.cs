/*
 * Loads the home screen JSON from a file in the art app's shared trusted folder, or from a local
 * backup cache when that file is missing. It parses the JSON into a flat ID-keyed map of
 * ContentNode objects that forms a root→row→section→tile tree, and answers lookups from that map
 * under autoLock. At construction, text that is already readable is built at once; otherwise a
 * background thread retries the read. A vconf key callback reacts to change notices: home data
 * changes restart a 100 ms timer, and its OnTimer queues a job that re-reads, validates, rebuilds
 * and invokes a service command chosen by update type. Build fills a new map off-lock and swaps it
 * in under the lock, so readers see either the old tree or the new one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Type;
using Tizen.TV.Service.LifestyleHome.State;
using Tizen.TV.Service.LifestyleHome.Util;
using Tizen.TV.System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Components.LifeStyle.State;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.Data
{
    /// <summary>
    /// Singleton that is also the handler for its own delay timer, so the timer calls OnTimer on
    /// this instance.
    /// </summary>
    internal class LifestyleHomeDataManager : Singleton<LifestyleHomeDataManager>, ITimer
    {
        /// <summary>
        /// Delay in milliseconds given to the timer; ReloadHomeDataJson stops and restarts it on
        /// every call.
        /// </summary>
        private const int DELAYEVENTTIMER = 100;
        /// <summary>
        /// Used both to find the installed art app's shared trusted folder and as the ID of the
        /// root node in itemMap.
        /// </summary>
        private const string ArtPackageName = "org.tizen.art-app";
        /// <summary>
        /// Created lazily by the first ReloadHomeDataJson call and reused after that.
        /// </summary>
        private CSTimer _dbEventtimer;
        /// <summary>
        /// Row count from the last Build that got past parsing; OnTimer compares it before and
        /// after a rebuild to force a full update.
        /// </summary>
        private int currentRowCount;
        /// <summary>
        /// Last raw text read; OnTimer skips any new text that is identical to it.
        /// </summary>
        private string precacheStr = "";
        /// <summary>
        /// Resolved file path; while it stays empty, the property getter tries to resolve it again.
        /// </summary>
        private string homeDataRawDataPath = string.Empty;
        /// <summary>
        /// Guards every read of itemMap and the swap in Build; C# locks are reentrant, so nested
        /// Data calls inside a locked block do not deadlock.
        /// </summary>
        private object autoLock = new object();
        /// <summary>
        /// Flat map holding the root, row, section and tile nodes by ID; Build replaces it as a
        /// whole instead of editing it.
        /// </summary>
        private Dictionary<string, ContentNode> itemMap = new Dictionary<string, ContentNode>();

        /// <summary>
        /// DataType values that NotifyArtAppUpdatedCallback compares against; any other value is
        /// ignored.
        /// </summary>
        internal static class UpdateReason
        {
            public static string HomeDataUpdate = "HomeDataUpdated";
            public static string MembershipStatusUpdate = "MemStatusUpdate";
            public static string FTELaunched = "FTELaunched";
        }

        #region Cons&Dest
        /// <summary>
        /// Private, so the Singleton base controls creation.
        /// </summary>
        private LifestyleHomeDataManager()
        {
            try
            {
                // Show cached data at first, then update
                precacheStr = GetHomeDataRawData();

                // Empty text means the file and the backup cache both gave nothing, or the read
                // failed, so the retries move to a thread and the constructor does not block.
                if (String.IsNullOrEmpty(precacheStr))
                {
                    //GetHomeDataRawData is null retry after wait some time to useful at boot timing wait to completecompleteting LifeStyle Home Data
                    Thread th1 = new Thread(
                        (unused) =>
                        {
                            InitHomeData();
                        }
                    );
                    th1.Start();
                }
                else
                {
                    // The Build result is not checked here, and no update command is sent for this
                    // first build.
                    Build(precacheStr);
                }

                // The callback fires on each change of this key and sorts the change by its
                // DataType.
                Vconf.NotifyKeyChanged(CommonVconfKeys.LIFESTYLE_HOME_DATA_UPDATE, NotifyArtAppUpdatedCallback, IntPtr.Zero);

                // Membership state is set up and its event registered only on FRAME products.
                if (ProductUtil.GetInstance().TVLifestyleType == LifeStyleTypes.FRAME)
                {
                    MemberShipStateManager.GetInstance().InitMembeshipState();
                    MemberShipStateManager.GetInstance().RigsterMemberShipStateEvent();
                }
            }
            catch (Exception e)
            {
                // The instance still exists after an exception, with whatever state was reached
                // before it.
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Runs on the thread started by the constructor and keeps reading until Build succeeds or
        /// the attempts run out.
        /// </summary>
        private void InitHomeData()
        {
            FSThread.SetName("LifeStyleInitHomeData_THREAD");
            int retryCnt = 0;
            int retryDelay = 1000; //1sec
            try
            {
                int retryMaxAttempts = 5;
                retryCnt = 0; // 5 * 1000 = 5sec
                if (ProductUtil.GetInstance().IsANDROIDTV)
                {
                    retryMaxAttempts = 10;
                    retryDelay = 1500; // delay 1.5 sec for max 10 attempts == 15 secs
                }
                // The loop breaks only when retryCnt exceeds the maximum, so there is one more
                // read than the maximum: with 5 it reads at counts 0 to 5, six reads with a 1 s
                // sleep after each failure (about 6 s); on Android TV it makes 11 reads with 1.5 s
                // sleeps (about 16.5 s).
                while (true)
                {
                    FSLogger.ErrorC("......RETRY.....[%d1]..[%d2]", retryMaxAttempts, retryCnt);
                    if (retryCnt > retryMaxAttempts) break;

                    precacheStr = GetHomeDataRawData();
                    FSLogger.ErrorC("......Build Original Data From HomeDataRawData.......[Data length : %d1]", precacheStr.Length);
                    // Build saves the text to the backup cache before parsing it, so text that
                    // fails this check is still cached.
                    if (!String.IsNullOrEmpty(precacheStr) && Build(precacheStr) != HomeDataUpdateType.Exception)
                    {
                        // The full update goes out through FSEventManager rather than being
                        // invoked directly on this thread.
                        FSEventManager.Send<FSEventManager.Object>(o => SendUpdateAllDataCommand(), null);
                        break;
                    }
                    retryCnt++;
                    Thread.Sleep(retryDelay);
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        /// <summary>
        /// Asks the UI side for a full refresh; InitHomeData and the fallback at the end of OnTimer
        /// both use it.
        /// </summary>
        private void SendUpdateAllDataCommand()
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info.Add("DataUpdateEvent", "DefaultDataUpdate");
            ServiceManager.GetInstance().InvokeService("LifestyleHomeUpdateCommand", info);
        }

        /// <summary>
        /// The node pointer is marshalled into a VconfKeyNode, and its string value must be JSON
        /// with a DataType field; a parse failure lands in the catch and is only logged.
        /// </summary>
        private void NotifyArtAppUpdatedCallback(IntPtr node, IntPtr userData)
        {
            try
            {
                VconfKeyNode keyNode = (VconfKeyNode)Marshal.PtrToStructure(node, typeof(VconfKeyNode));
                JObject dataJson = JObject.Parse(Vconf.KeynodeGetStr(ref keyNode));
                string dataType = (string)dataJson["DataType"];
                if (dataType == UpdateReason.HomeDataUpdate)
                {
                    FSLogger.ErrorC("######### HomeData updated");
                    // Only restarts the delay timer; the actual reading and rebuilding happen
                    // later in OnTimer.
                    ReloadHomeDataJson();
                }
                else if (dataType == UpdateReason.MembershipStatusUpdate)
                {
                    FSLogger.ErrorC("######### MembershipStatus updated");
                    // Reads the raw file again instead of the map; if deserialization gives null,
                    // null is passed on as the trial status.
                    HomeUIData jsonData = JsonConvert.DeserializeObject<HomeUIData>(GetHomeDataRawData());
                    LifestyleHomeArtExternalDataManager.GetInstance().SetAutoFreeTrailInfo(jsonData?.AutoFreeTrialStatus);
                    // The command is invoked only when the service reports ready; otherwise this
                    // notice has no further effect.
                    if (ServiceManager.GetInstance().IsServiceReady("LifestyleMemStatusUpdateCommand"))
                    {
                        ServiceManager.GetInstance().InvokeService("LifestyleMemStatusUpdateCommand");
                    }
                }
                else if (dataType == UpdateReason.FTELaunched)
                {
                    FSLogger.ErrorC("######### FTELaunched");
                    // Same readiness rule: if LifestyleHomeUpdateCommand is not ready, the FTE
                    // notice is dropped.
                    if (ServiceManager.GetInstance().IsServiceReady("LifestyleHomeUpdateCommand"))
                    {
                        Dictionary<string, string> info = new Dictionary<string, string>();
                        info.Add("DataUpdateEvent", "FTELaunched");
                        ServiceManager.GetInstance().InvokeService("LifestyleHomeUpdateCommand", info);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }
        
        // handle exception case, when query row/tile data from rawdata
        private bool IsHomeDataJsonException(string contentJson)
        {
            try
            {
                var jsonData = JsonConvert.DeserializeObject<HomeUIData>(contentJson);
                if(jsonData == null || jsonData.rows == null)
                {
                    FSLogger.ErrorC("**************Lifestyle critical exception was happened!********************");
                    return true;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return true;
            }
            return false;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Resolved once and cached: a missing app returns empty, and other exceptions also leave
        /// it empty so the next access retries; InvalidOperationException sets a fixed path
        /// instead.
        /// </summary>
        private string HomeDataRawDataPath
        {
            get
            {
                if (!String.IsNullOrEmpty(homeDataRawDataPath))
                {
                    return homeDataRawDataPath;
                }
                try
                {
                    FSLogger.ErrorC("+");
                    using (ApplicationInfo info = ApplicationManager.GetInstalledApplication(ArtPackageName))
                    {
                        if (info == null)
                        {
                            FSLogger.ErrorC("ApplicationInfo(%s1) is null.", ArtPackageName);
                            return homeDataRawDataPath;
                        }
                        // The file name is appended to SharedTrustedPath with no separator added
                        // between them.
                        homeDataRawDataPath = info.SharedTrustedPath + "homeDataDB.txt";
                    }
                }
                catch (InvalidOperationException e)
                {
                    FSLogger.ErrorC(e.ToString());
                    // For testing
                    homeDataRawDataPath = "/opt/usr/home/owner/apps_rw/org.tizen.art-app/shared/trusted/homeDataDB.txt";
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC(e.ToString());
                }
                return homeDataRawDataPath;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns the whole file; a missing file gives the backup cache text and a DeepLinkControl
        /// wake-up of the art app, and any other error gives an empty string.
        /// </summary>
        private string GetHomeDataRawData()
        {
            string jsonString = String.Empty;
            try
            {
                FSLogger.ErrorC("+");
                using (FSStreamReader sr = new FSStreamReader(HomeDataRawDataPath))
                {
                    jsonString = sr.ReadToEnd();
                }
            }
            catch (FileNotFoundException e)
            {
                FSLogger.ErrorC("FileNotFoundException ---- Use backupcache to generate Lifestyle Home!  %s1", e.Message);
                jsonString = CoBALifestyleLocalCache.GetInstance().GetLifestyleBackupCache();
                DeepLinkControl.GetInstance().WakeUpArtApp("languageChanged", "true");
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.ToString());
            }
            return jsonString;
        }

        /// <summary>
        /// Only queues the work on FSLazyThread and returns false at once, so reading and building
        /// run off the timer callback.
        /// </summary>
        public bool OnTimer()
        {
            FSLogger.ErrorC("- HomeDataUpdateEvent Received >>> Insert Update-EVENT TASK!");
            //DelayJob --> WorkTreadJob
            FSLazyThread.RegisterJob((oo) =>
            {
                string newData = GetHomeDataRawData();

                // Invalid data leaves the current itemMap untouched, so the home screen keeps its
                // last good tree.
                if (IsHomeDataJsonException(newData))
                {
                    FSLogger.ErrorC("HomeData RawData side have exception case, so do not update contentMap to avoid nothing showing at lifestyle home!");
                    return;
                }

                // precacheStr is updated before Build runs, so text whose build later fails still
                // counts as seen, and the same text arriving again is skipped.
                if (precacheStr == newData)
                {
                    FSLogger.ErrorC("Same data from HomeData RawData, ignore it!");
                    return;
                }
                else
                {
                    precacheStr = newData;
                }
                // A change in row count overrides the reported type: going from 4 rows to 5 with
                // data_update_type FavouriteUpdate becomes All and triggers a full refresh.
                int preRowCount = currentRowCount;
                HomeDataUpdateType reason = Build(newData);
                if (preRowCount != currentRowCount)
                {
                    reason = HomeDataUpdateType.All;
                }
                FSLogger.ErrorC("BuildLifeStyleData   DataUpdateType : %s1  DataLength : %d1", precacheStr.Length, FSLogger.GetEnumName(reason));
                // All invokes the home update command directly, without the readiness check used
                // by the narrower commands.
                if (reason == HomeDataUpdateType.All)
                {
                    Dictionary<string, string> info = new Dictionary<string, string>();
                    info.Add("DataUpdateEvent", "DefaultDataUpdate");
                    ServiceManager.GetInstance().InvokeService("LifestyleHomeUpdateCommand", info);
                    return;
                }
                else
                {
                    // Each narrow command is sent only when its service is ready; otherwise
                    // control falls through to the full update below.
                    if (reason == HomeDataUpdateType.ServerSync)
                    {
                        if (ServiceManager.GetInstance().IsServiceReady("LifestyleHomeUpdateCommand"))
                        {
                            FSLogger.ErrorC("ServiceManager   LFHOMEUPDATE ServerSync");
                            Dictionary<string, string> info = new Dictionary<string, string>();
                            info.Add("DataUpdateEvent", "ServerSyncUpdate");
                            ServiceManager.GetInstance().InvokeService("LifestyleHomeUpdateCommand", info);
                            return;
                        }
                    }
                    else if (reason == HomeDataUpdateType.FavouriteUpdate)
                    {
                        if (ServiceManager.GetInstance().IsServiceReady("LifestyleFavoriteUpdateCommand"))
                        {
                            FSLogger.ErrorC("ServiceManager   LFFAVORITEUPDATE");
                            ServiceManager.GetInstance().InvokeService("LifestyleFavoriteUpdateCommand");
                            return;
                        }
                    }
                    else if (reason == HomeDataUpdateType.RoutineUpdate)
                    {
                        if (ServiceManager.GetInstance().IsServiceReady("LifestyleRoutineUpdateCommand"))
                        {
                            FSLogger.ErrorC("ServiceManager   LFROUTINEUPDATE");
                            ServiceManager.GetInstance().InvokeService("LifestyleRoutineUpdateCommand");
                            return;
                        }
                    }
                    else if(ProductUtil.GetInstance().TVLifestyleType == LifeStyleTypes.FRAME)
                    {
                        if(reason == HomeDataUpdateType.FrameRecentRowUpdate)
                        {
                            if (ServiceManager.GetInstance().IsServiceReady("LifestyleFrameRecentRowUpdateCommand"))
                            {
                                FSLogger.ErrorC("ServiceManager FRAME  LFFRAMERECENTROWUPDATE");
                                ServiceManager.GetInstance().InvokeService("LifestyleFrameRecentRowUpdateCommand");
                                return;
                            }
                        }
                    }
                    // Fallback for any other reason, including Exception from a failed Build, and
                    // for narrow updates whose service was not ready.
                    FSLogger.ErrorC("ServiceManager   LFHOMEUPDATE");
                    SendUpdateAllDataCommand();
                }
            }, null);
            //DelayJob --> WorkTreadJob
            return false;
        }

        /// <summary>
        /// Returns null for an unknown ID; callers such as IsResetPhotoEnable rely on ?. for that
        /// case.
        /// </summary>
        public ContentNode Data(string id)
        {
            lock (autoLock)
            {
                if (itemMap.ContainsKey(id))
                {
                    return itemMap[id];
                }
                FSLogger.ErrorC("%s1 is not in the map", id);
                return null;
            }
        }

        /// <summary>
        /// Returns an empty string for an unknown ID.
        /// </summary>
        public string ParentID(string id)
        {
            lock (autoLock)
            {
                if (itemMap.ContainsKey(id))
                {
                    return itemMap[id].ParentID;
                }
                FSLogger.ErrorC("%s1 is not in the map", id);
                return string.Empty;
            }
        }

        /// <summary>
        /// Keeps the stored order but drops IDs that have no node in the map and IDs that appear
        /// twice, for example a row_id added to the root twice.
        /// </summary>
        public string[] Childs(string id)
        {
            lock (autoLock)
            {
                if (itemMap.ContainsKey(id))
                {
                    List<string> availableChilds = new List<string>();
                    foreach (string child in itemMap[id].Childs)
                    {
                        if (itemMap.ContainsKey(child)) //only get available childs in itemMap
                        {
                            if(!availableChilds.Contains(child))
                                availableChilds.Add(child);
                        }
                    }
                    return availableChilds.ToArray();
                }
                FSLogger.ErrorC("No child in %s1", id);
                return new string[] { };
            }
        }

        /// <summary>
        /// Stops and then starts the timer on every call, so each notice restarts the 100 ms
        /// countdown before OnTimer runs.
        /// </summary>
        public void ReloadHomeDataJson()
        {
            FSLogger.ErrorC("+");
            if (_dbEventtimer == null)
            {
                _dbEventtimer = BPIFactory.GetInstance()?.GetLibrary()?.GetTimer(DELAYEVENTTIMER);
                _dbEventtimer.SetHandler(this);
            }
            _dbEventtimer.Stop(true);
            _dbEventtimer.Start();
        }

        //check reset photo condition
        //from type check we can know have my photo tile was created in rawdata
        public bool IsResetPhotoEnable()
        {
            try
            {
                lock (autoLock)
                {
                    foreach (string row in Data(ArtPackageName)?.Childs)
                    {
                        foreach (string section in Data(row)?.Childs)
                        {
                            if (Util.IsMyAblumCategory(section))
                            {
                                foreach (string tile in Data(section)?.Childs)
                                {
                                    HomeUITile tileObj = (Data(tile)?.Data) as HomeUITile;
                                    FSLogger.ErrorC("IsResetPhotoEnable Type : %s1", tileObj?.frame_tile_info?.tile_category_type);
                                    if (!"C_MYPHOTOS".Equals(tileObj?.frame_tile_info?.tile_category_type))
                                    {
                                        return true;
                                    }
                                }
                                return false;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Later nodes replace earlier ones with the same ID: two rows sharing a row_id leave only
        /// the second in the map, while the root's Childs lists the ID twice.
        /// </summary>
        private void AddToMap(Dictionary<string, ContentNode> map, ContentNode node)
        {
            if (map.ContainsKey(node.ID))
            {
                map[node.ID] = node;
            }
            else
            {
                map.Add(node.ID, node);
            }
        }

        /// <summary>
        /// An image_url starting with http is used as the icon; otherwise the local image_path is
        /// used.
        /// </summary>
        private void BuildTile(HomeUITile tile, ContentNode tileNode)
        {
            //Important!! -- sync data
            tileNode.Data = tile;

            string type = tile.tile_type;
            string imageUrl = tile.image_url;
            string imagePath = tile.image_path; //BackupPath

            if (CommonFunction.StringStartWithHttp(imageUrl))
            {
                tileNode.focused_icon = imageUrl;
            }
            else
            {
                tileNode.focused_icon = imagePath;
            }
        }

        private void BuildRow(HomeUIRow row, ContentNode rowNode)
        {
            rowNode.Data = row;
        }

        /// <summary>
        /// Builds into a local map and swaps it in only at the end, so any exception or missing
        /// rows return Exception and leave itemMap unchanged; otherwise it returns data_update_type
        /// cast to HomeDataUpdateType.
        /// </summary>
        private HomeDataUpdateType Build(string json)
        {
            try
            {
                // always save data locally first
                CoBALifestyleLocalCache.GetInstance().UpdateLifestyleBackupCache(json);
                HomeDataUpdateType reason = HomeDataUpdateType.All; // always natural default update
                FSLogger.ErrorC("BuildLifeStyleData === START");
                List<HomeUITile> routineList = new List<HomeUITile>();
                List<SortNode> sortList = new List<SortNode>();
                Dictionary<string, ContentNode> map = new Dictionary<string, ContentNode>();
                var root = JsonConvert.DeserializeObject<HomeUIData>(json);
                if (root == null || root.rows == null)
                {
                    FSLogger.ErrorC("rows is NULL");
                    return HomeDataUpdateType.Exception;
                }
                // Replaces the default All with the numeric type sent in the data.
                reason = (HomeDataUpdateType)root.data_update_type;
                // FRAME models push mediator, free-trial and thumbnail data to other managers;
                // other models only register third-party apps, and only when the list is not
                // empty.
                if (ProductUtil.GetInstance().LifeStyleType == LifeStyleTypes.FRAME)
                {
                    LifestyleHomeArtExternalDataManager.GetInstance().SetMediatorInfo(root.MediatorInfo);
                    LifestyleHomeArtExternalDataManager.GetInstance().SetAutoFreeTrailInfo(root.AutoFreeTrialStatus);
                    LifestyleHomeArtExternalDataManager.GetInstance().SetAutoFreeTrailMessage(root.AutoFreeTrialMessage);

                    LifestyleHomeDynamicThumbManager.GetInstance().SetDynamicThumb(root.DynamicThumbnail);
                }
                else
                {
                    if (root.third_party_apps?.Count > 0)
                    {
                        CommonUtil.RegisterThirdPartyApp(root.third_party_apps);
                    }
                }
                //First node is ART-app, mock up a package name 
                ContentNode artAppNode = new ContentNode(ArtPackageName);
                //Important!! -- sync data
                artAppNode.Data = root;
                //Rows
                foreach (var row in root.rows)
                {
                    //protect
                    if (row != null)
                    {
                        // Null rows are skipped, but they still count in currentRowCount.
                        ContentNode rowNode = new ContentNode(row.row_id);
                        BuildRow(row, rowNode);
                        //Sections
                        if (row.sections != null)
                        {
                            foreach (var section in row.sections)
                            {
                                // Sections are not null-checked: a null section throws, and the
                                // whole Build returns Exception.
                                ContentNode sectionNode = new ContentNode(section.section_id);
                                //Important!! -- sync data
                                sectionNode.Data = section;
                                FSLogger.ErrorC("BuildLifeStyleData >> Row: %s1  Section: %s2 Tile Number : %d1", row.row_id, section.section_id, section.tiles?.Count ?? 0);
                                if (section.tiles?.Count > 0)
                                {
                                    //Tiles
                                    foreach (var tile in section.tiles)
                                    {
                                        // The section ID prefix keeps tile IDs apart between
                                        // sections: section "routine" with tile_id "7" gives
                                        // "routinetile_7"; a repeat inside the same section is
                                        // skipped.
                                        string tileUniqueId = section.section_id + "tile_" + tile.tile_id;
                                        if (sectionNode.Childs.Contains(tileUniqueId))
                                        {
                                            FSLogger.ErrorC("BuildLifeStyleData >> Tile: %s1  Already exsit at PRE generated list, exception data!", tileUniqueId);
                                            continue;
                                        }
                                        ContentNode tileNode = new ContentNode(tileUniqueId);
                                        tileNode.ParentID = sectionNode.ID;
                                        tileNode.RowID = rowNode.ID;
                                        BuildTile(tile, tileNode);

                                        // Tiles in the "routine" section are queued for
                                        // registration; LauncherTile tiles elsewhere are collected
                                        // for sorting by position.
                                        if ("routine".Equals(section.section_id))
                                        {
                                            routineList.Add(tile);
                                        }
                                        else if (tile.tile_type == "LauncherTile")
                                        {
                                            sortList.Add(new SortNode(tile.position, tile.tile_id));
                                        }

                                        sectionNode.Childs.Add(tileNode.ID);
                                        AddToMap(map, tileNode);
                                    }
                                }
                                // Sections from different rows that share an ID collide in the
                                // map, and the last one wins.
                                sectionNode.ParentID = rowNode.ID;
                                rowNode.Childs.Add(sectionNode.ID);
                                AddToMap(map, sectionNode);
                            }
                        }
                        rowNode.ParentID = artAppNode.ID;
                        artAppNode.Childs.Add(rowNode.ID);
                        AddToMap(map, rowNode);
                    }
                }
                // Counts null rows too: rows [r1, null, r2] give 3.
                currentRowCount = root.rows.Count;
                // The root is added last, after all its descendants are in the map.
                AddToMap(map, artAppNode);
                //Register Routine
                if (routineList.Count > 0)
                {
                    // Every successful build registers each routine tile again through
                    // RegisterRoutine, which catches its own errors.
                    foreach (var routine in routineList)
                    {
                        RegisterRoutine(routine);
                    }
                }
                //Sort application paths
                sortList.Sort(SortNode.Ascending);
                List<string> pathList = sortList.ConvertAll<string>(x => x.Value as string);
                LifestyleThirdPartyAppManager.GetInstance().UpdateAppLauncher(pathList);
                //Lock it
                lock (autoLock)
                {
                    // Swapped under the lock, so a reader holding the lock finishes with the old
                    // map before it is cleared.
                    itemMap.Clear(); //clear it for memory leakage!
                    itemMap = null;
                    itemMap = map;
                }
                FSLogger.ErrorC("BuildLifeStyleData === END");
                return reason;
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
                return HomeDataUpdateType.Exception;
            }
        }

        /// <summary>
        /// Times are read as "H:M" text: "07:30" parses to 7 and 30. A part that is not a number
        /// leaves 0, and a time with no colon throws at index 1, so that routine is not registered.
        /// </summary>
        private void RegisterRoutine(HomeUITile routine)
        {
            try
            {
                string id = routine.extra_app_id;
                string name = routine.title;
                string icon = routine.routine_info.icon_off_path;
                string startTime = routine.routine_info.start_time;
                Int32.TryParse(startTime.Split(':')[0]?.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out int startHour);
                Int32.TryParse(startTime.Split(':')[1]?.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out int startMin);
                string endTime = routine.routine_info.end_time;
                Int32.TryParse(endTime.Split(':')[0]?.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out int endHour);
                Int32.TryParse(endTime.Split(':')[1]?.Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out int endMin);
                string description = routine.preview_description;
                string descriptionInfo = routine.description;
                // An empty icon path falls back to ResourceRoutine.GetMySwitchIcon(false).
                if (String.IsNullOrEmpty(icon))
                {
                    icon = ResourceRoutine.GetMySwitchIcon(false);
                }

                #region [Routine - Related Content Data]
                List<RoutineRelatedContent> relatedContentsList = new List<RoutineRelatedContent>();
                // A null related_contents list throws here and skips the whole routine.
                foreach (var itm in routine.routine_info.related_contents)
                {
                    LifestyleHome.Util.RoutineRelatedContent relatedContents = new RoutineRelatedContent(itm.content_id, itm.content_icon_path);
                    relatedContentsList.Add(relatedContents);
                }
                #endregion [Routine - Related Content Data]

                // Every routine built here is of type Timer and gets false for the fourth
                // constructor argument.
                Routine routineHome = new Routine(id, name, RoutineType.Timer, false, startHour, startMin, endHour, endMin, routine.routine_info.interval, icon, description, descriptionInfo, relatedContentsList);
                LifestyleRoutineManager.GetInstance().AddRoutine(routineHome);
            }
            catch (Exception e)
            {
                FSLogger.ErrorC(e.Message);
            }
        }

        #endregion
    }
}
