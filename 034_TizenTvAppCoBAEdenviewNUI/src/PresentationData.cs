/*
 * Holds the presentation layer's state and drives its startup and reloads. Startup runs
 * LoadViewPlugin, then PreInitialize, which may preload the sidebar and default-focus category DBs
 * on dbLoadingThread, then Initialize, which joins that thread, registers for IPC, and either
 * builds the view model from the preloaded map or loads the sidebar DB through DBChanged. The
 * remaining category DBs then load on a second background thread. DBLoading is the common path: it
 * points the shared CCDB.PATH at one app's SQLite file, makes sure a business DB object and an
 * entity map exist for it, and creates entities from the matching row. During a reset, UpdateAll,
 * DBChanged and ClearReset work together through isReset, resetProcessList and skipSwitchPage.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using System.IO;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.TV.Service.CoBA.BusinessData;
using Tizen.NUI;
using Tizen.Applications;
using DBBPIType = Tizen.TV.Service.CoBA.Common.DBBPIType;
using Tizen.TV.Service.CoBA.BPI;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public partial class PresentationData : Singleton<PresentationData>, IReceived
    {
        /// <summary>
        /// One business DB object per DB file path. CreateDBControl creates them, and every reader
        /// looks them up through CCDB.PATH.
        /// </summary>
        readonly Dictionary<string, IBusinessData> businessDB = new Dictionary<string, IBusinessData>();
        /// <summary>
        /// Processes that have sent UpdateAll during the current reset; ClearReset empties it.
        /// </summary>
        readonly List<string> resetProcessList = new List<string>();
        /// <summary>
        /// Set by PreInitialize or DefaultFocusDBLoading; null before either has run.
        /// </summary>
        EntityManager entityManager = null;
        /// <summary>
        /// Replaced by the root's default_focus value whenever the sidebar root row is loaded.
        /// </summary>
        string sidebarDefaultFocus = GUIDef.MEDIA_TILE_ID; // just initialize
        /// <summary>
        /// Set only when the sidebar root row is loaded; category loads refuse to proceed while it
        /// is null.
        /// </summary>
        Entity rootEntity = null;
        /// <summary>
        /// Set when a reset's root reload could not switch pages yet, so that the default-focus
        /// app's UpdateAll sends the switch later.
        /// </summary>
        bool skipSwitchPage = false;
        bool isReset = false;
        /// <summary>
        /// True when the startup preload built the sidebar entity map; Initialize then reuses it
        /// instead of calling DBChanged.
        /// </summary>
        bool hasEntityMap = false;
        /// <summary>
        /// True when the default-focus category was already loaded at startup; DBChanged then skips
        /// creating its view model once.
        /// </summary>
        bool skipDefaultCategoryVM = false;
        /// <summary>
        /// The category whose app's child updates sync the view model in UpdateChild.
        /// </summary>
        Entity currentCategoryEntity = null;
        Thread viewpluginLoadThread = null;
        Thread viewpluginPageLoadThread = null;
        /// <summary>
        /// Background DB load. EntityFromUID, DBChanged and Initialize join it before they touch
        /// the entity map or CCDB.PATH.
        /// </summary>
        Thread dbLoadingThread = null;
        bool isColdBootRecent = true; // Recent has a problem displaying the queueList in VM as AppLauncher does not exist in the app process. And therefore, only in the first VM it is set to the second to display the history

        /// <summary>
        /// Starts the tile and page view-plugin initializations on two threads; WaitLoadViewPlugin
        /// joins them later.
        /// </summary>
        internal void LoadViewPlugin()
        {
            FSLogger.ErrorC("LoadViewPlugin", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "LoadViewPlugin", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 37);

            viewpluginLoadThread = new Thread(LoadViewPluginTile);
            viewpluginLoadThread.Start();
            viewpluginPageLoadThread = new Thread(LoadViewPluginPage);
            viewpluginPageLoadThread.Start();
        }

        /// <summary>
        /// Points CCDB.PATH at the sidebar DB. Once the raw data is loaded, it starts the sidebar
        /// and default-focus preload in the background. Otherwise the reset flag and the entity
        /// manager are set here and hasEntityMap stays false, so Initialize loads through
        /// DBChanged. Returns false only when an exception occurs.
        /// </summary>
        internal bool PreInitialize()
        {
            try
            {
                FSLogger.ErrorC("PreInitialize", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PreInitialize", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 48);

                // for sidebar. We have special cares for sidebar DB : network, launcing_type
                CCDB.PATH = GetDBPath(GUIDef.SIDEBAR_PROCESS); // sidebar

                FSLogger.ErrorC("Get CCDB.PATH", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PreInitialize", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 50);

                // Raw Data are loaded at entry function main of MainApplication
                string path = CCDB.PATH;
                FSLogger.ErrorC("End Get CCDB.Path. Init [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, CCDB.RawInitCompleted ? "true" : "false", null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PreInitialize", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 52);
                if (CCDB.RawInitCompleted) {
                    dbLoadingThread = new Thread(DefaultFocusDBLoading);
                    dbLoadingThread.Start();
                }
                else
                {
                    isReset = ResetManager.GetInstance().IsReset();
                    entityManager = EntityManager.GetInstance();
                    hasEntityMap = false;
                }
            }
            catch (Exception ex)
            {
                FSLogger.ErrorC("Exception %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ex?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PreInitialize", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 67);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Must run after PreInitialize. It joins the preload thread before reading hasEntityMap
        /// and isReset, which that thread writes, then registers for IPC, hooks the first-page
        /// event and integrity-checks the sidebar DB before it picks a load path.
        /// </summary>
        internal void Initialize()
        {
            try
            {
                FSLogger.ErrorC("Initialize. hasEntityMap: %s1, isReset: %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, hasEntityMap ? "true" : "false", isReset ? "true" : "false", null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "Initialize", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 77);
                dbLoadingThread?.Join();
                dbLoadingThread = null;
                IPC_Stub.GetInstance().RegisterListener(this);
                CurrentState.pageLoadingCompleted += () => GUIDef.SendBpiEvent(BPIEvent.FIRSTSCREEN_BPI_PAGN_LOADED);

                string path = CheckDBPath(GUIDef.SIDEBAR_PROCESS); // sidebar
                // FinishReset is called as soon as Initialize runs, but isReset stays true until
                // ClearReset, so the reset flow continues through UpdateAll.
                if (isReset)
                {
                    ResetManager.GetInstance().FinishReset();
                }

                // During a reset nothing is loaded until the sidebar has sent UpdateAll; that
                // sidebar call reloads the root itself.
                if (isReset && !resetProcessList.Contains(GUIDef.SIDEBAR_PROCESS))
                {
                    return;
                }

                if (!hasEntityMap)
                {
                    // We need to load DefaultFocus. DB path for sidebar is already checked and fetched the tile, update it.
                    DBChanged(GUIDef.SIDEBAR_PROCESS, GUIDef.ROOT_ID);
                }
                else
                {
                    // Path with a preloaded map: the root view model is built now, and the other
                    // category DBs load in the background on dbLoadingThread.
                    CreateInitViewModel();
                    // Add category DB Loading
                    dbLoadingThread = new Thread(CateogryDBLoading);
                    dbLoadingThread.Start();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e, "Initialize", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 104);
            }
        }

        /// <summary>
        /// Builds the list of other apps for the tile view plugin. One app ID is added only when
        /// GUIDef.HOTEL_TV_FLAG is false; the other is always added.
        /// </summary>
        void LoadViewPluginTile()
        {
            List<string> otherApps = new List<string>();

            if (!GUIDef.HOTEL_TV_FLAG)
            {
                otherApps.Add("com.quavilor.ep.hotelfs");
            }

            otherApps.Add("org.tizen.ambientapp");

            Tizen.TV.Service.ViewPlugin.ViewPlugin.Initialize("com.quavilor.tv.csfs", otherApps, true);
        }

        /// <summary>
        /// Passes the same list of other apps as LoadViewPluginTile to the page view plugin.
        /// </summary>
        void LoadViewPluginPage()
        {
            List<string> otherApps = new List<string>();

            if (!GUIDef.HOTEL_TV_FLAG)
            {
                otherApps.Add("com.quavilor.ep.hotelfs");
            }

            otherApps.Add("org.tizen.ambientapp");
            ViewPluginPage.Initialize("com.quavilor.tv.csfs", otherApps, true);
        }

        /// <summary>
        /// Runs on dbLoadingThread, and a reset skips the preload entirely. Otherwise the sidebar
        /// DB must pass the header check, and DBLoading must produce both a parent and rootEntity
        /// before hasEntityMap becomes true. After that the default-focus category's own DB is
        /// loaded. A failure in this second stage only leaves skipDefaultCategoryVM false and does
        /// not undo hasEntityMap.
        /// </summary>
        void DefaultFocusDBLoading()
        {
            FSLogger.ErrorC("Start", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DefaultFocusDBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 134);
            isReset = ResetManager.GetInstance().IsReset();
            entityManager = EntityManager.GetInstance();
            if (isReset)
            {
                hasEntityMap = false;
            }
            else
            {
                // sidebar loading
                try
                {
                    string dbPath = GetDBPath(GUIDef.SIDEBAR_PROCESS);
                    if (!CheckDBFile(dbPath))
                    {
                        FSLogger.ErrorC("fail to CheckDBFile", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DefaultFocusDBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 147);
                        hasEntityMap = false;
                        return;
                    }
                    Entity parentEntity = DBLoading(GetDBPath(GUIDef.SIDEBAR_PROCESS), GUIDef.ROOT_ID);
                    if (rootEntity == null || parentEntity == null)
                    {
                        FSLogger.ErrorC("parentEntity is null", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DefaultFocusDBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 155);
                        hasEntityMap = false;
                        return;
                    }
                    FSLogger.ErrorC("LoadDB = {%s1}", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, GUIDef.SIDEBAR_PROCESS, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DefaultFocusDBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 159);
                    hasEntityMap = true;
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DefaultFocusDBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 164);
                    hasEntityMap = false;
                    return;
                }
                try
                {
                    List<Entity> children = entityManager.GetChildren(rootEntity);
                    // sidebarDefaultFocus was just refreshed from the root's default_focus during
                    // DBLoading, so this match uses the loaded value.
                    Entity defaultEntity = children?.Find(x => x.ClassID == sidebarDefaultFocus);
                    if (defaultEntity != null)
                    {
                        FSLogger.ErrorC("LoadDB = {%s1}", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, sidebarDefaultFocus, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DefaultFocusDBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 174);
                        string dbPath = GetDBPath(GetAppID(defaultEntity));
                        if (CheckDBFile(dbPath))
                        {
                            Entity parentEntity = DBLoading(dbPath, sidebarDefaultFocus);
                            if (parentEntity == null)
                            {
                                skipDefaultCategoryVM = false;
                            }
                            else
                            {
                                skipDefaultCategoryVM = true;

                                // With AUTO_START 0, the preloaded category becomes
                                // currentCategoryEntity, so child updates from its app sync the
                                // view model.
                                bool result = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AUTO_START, out int auto_start);
                                if (auto_start == 0)
                                {
                                    currentCategoryEntity = parentEntity;
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DefaultFocusDBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 197);
                }
            }
        }

        /// <summary>
        /// Runs on dbLoadingThread after the root view model exists. It loads every other
        /// category's DB and skips the default-focus category, which is already loaded, categories
        /// served by the sidebar process, and apps whose DB fails the header check. An exception
        /// stops the loop for all remaining categories.
        /// </summary>
        void CateogryDBLoading()
        {
            try
            {
                List<Entity> entities = entityManager.GetChildren(rootEntity);
                if (entities != null)
                {
                    for (int i = 0; i < entities.Count; ++i)
                    {
                        if (sidebarDefaultFocus == entities[i].ClassID)
                        {
                            continue;
                        }
                        string appID = GetAppID(entities[i]);
                        if (!string.IsNullOrWhiteSpace(appID) && appID != GUIDef.SIDEBAR_PROCESS)
                        {
                            string dbPath = GetDBPath(appID);
                            if (!CheckDBFile(dbPath))
                            {
                                continue;
                            }
                            DBLoading(dbPath, entities[i].ClassID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("Fail CategoryDBLoading %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CateogryDBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 228);
            }
        }

        /// <summary>
        /// Blocks until both view-plugin threads finish. The fields are cleared after joining, so a
        /// later call returns at once.
        /// </summary>
        public void WaitLoadViewPlugin()
        {
            FSLogger.ErrorC("Start", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "WaitLoadViewPlugin", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 234);
            if (viewpluginLoadThread != null)
            {
                viewpluginLoadThread.Join();
                viewpluginLoadThread = null;
                FSLogger.InfoC("Load Completed - viewplugin", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "WaitLoadViewPlugin", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 239);
            }
            if (viewpluginPageLoadThread != null)
            {
                viewpluginPageLoadThread.Join();
                viewpluginPageLoadThread = null;
                FSLogger.InfoC("Load Completed - viewpluginPage", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "WaitLoadViewPlugin", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 245);
            }
            FSLogger.ErrorC("End", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "WaitLoadViewPlugin", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 247);
        }

        /// <summary>
        /// Builds the root's children view model from the preloaded map and notifies the root.
        /// AUTO_START 1, or an existing first-screen marker file, switches straight to the
        /// default-focus page; otherwise StartVMLoading is called.
        /// </summary>
        void CreateInitViewModel()
        {
            if (rootEntity == null)
            {
                FSLogger.Exception(new Exception("Root is Null"), "CreateInitViewModel", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 254);
            }
            else
            {
                entityManager.SetRoot();

                entityManager.CreateChildrenViewModel(rootEntity, 0, false);
                entityManager.TryNotifyDataChanged(rootEntity);

                bool result = FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AUTO_START, out int auto_start);
                FSLogger.ErrorC("auto_start = %d1", auto_start, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CreateInitViewModel", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 261);
                if (auto_start == 1 || File.Exists("/tmp/firstscreen_done"))
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.BACK_TO_ROOT_PAGE, sidebarDefaultFocus);
                }
                else
                {
                    entityManager.StartVMLoading();
                }
            }
        }

        /// <summary>
        /// Asks each visible root category app with an app ID to start, passing an ICULoadDisable
        /// extra. Each launch gets at most two attempts: a rejected or timed-out request tries once
        /// more, while a successful send or any other exception stops. Trace: retry 2 becomes 1 and
        /// the send is rejected; the loop runs again, retry becomes 0, and a second rejection ends
        /// the loop.
        /// </summary>
        void DoReset()
        {
            List<Entity> children = entityManager.GetChildren(GUIDef.ROOT_ID);
            foreach (var child in children)
            {
                Tile tile = entityManager.GetTile(child);
                if (tile == null || !tile.Visible)
                {
                    FSLogger.ErrorC("%s1, Visible : %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tile?.ID, tile == null ? "-" : tile.Visible ? "T" : "F", null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DoReset", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 281);
                    continue;
                }
                string appID = GetAppID(tile);
                FSLogger.ErrorC("%s1, appID: %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, tile.ID, appID, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DoReset", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 286);
                if (string.IsNullOrEmpty(appID))
                {
                    continue;
                }
                int retry = 2;
                while (retry > 0)
                {
                    --retry;
                    try
                    {
                        FSLogger.DebugC("%d1", retry, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DoReset", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 300);
                        AppControl appControl = new AppControl
                        {
                            ApplicationId = appID,
                        };
                        appControl.ExtraData.Add("ICULoadDisable", "ICULoadDisable");
                        AppControl.SendLaunchRequest(appControl);
                        retry = 0;
                    }
                    catch (Tizen.Applications.Exceptions.LaunchRejectedException)
                    {
                        FSLogger.ErrorC("%s1 is rejected", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, appID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DoReset", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 311);
                    }
                    catch (global::System.TimeoutException e)
                    {
                        FSLogger.InfoC("AppControl TimeoutException: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, e.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DoReset", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 315);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e, "DoReset", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 319);
                        retry = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Creates the SQLite business DB object for a path only once and reuses it afterwards.
        /// CreateEntityMap, however, is called on every load of the path.
        /// </summary>
        void CreateDBControl(string dbPath)
        {
            FSLogger.InfoC("CCDB.PATH: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, dbPath, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CreateDBControl", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 328);
            if (!businessDB.ContainsKey(dbPath))
            {
                businessDB[dbPath] = new SQLiteBusinessDB(false);
            }
            // SqliteControlDB is different for each thread.
            entityManager.CreateEntityMap(dbPath);
            FSLogger.InfoC("End CreateDBControl", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CreateDBControl", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 334);
        }

        public void SyncSystemViewModel()
        {
            FSLogger.InfoC("", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "SyncSystemViewModel", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 339);
            entityManager.SyncHighPriorityViewModel();
        }

        /// <summary>
        /// Re-reads the root tile, UID 1, from the sidebar DB and pushes it into the existing root
        /// entity.
        /// </summary>
        public void UpdateRoot()
        {
            UpdateItem(GUIDef.SIDEBAR_PROCESS, "1");
        }

        // It should be called in non-main thread of CSFS.
        Entity DBLoading(string dbPath, string componentID, int retryCount = 0)
        {
            // Loads one component's subtree from one app DB and returns the parent entity it
            // created or resolved. CCDB.PATH is switched globally first, which is why the
            // background loaders and the IPC handlers join dbLoadingThread before they use it. A
            // null parent or an exception sleeps RETRY_SLEEP_TIME and recurses with the count
            // raised; the call with count 6 returns null, so at most six attempts are made.
            using (new CheckTime("DBLoading = " + componentID + ", " + dbPath, "DBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 351))
            {
                Entity parentEntity = null;
                try
                {
                    if (retryCount > 5)
                    {
                        FSLogger.ErrorC("Fail to Loading", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 358);
                        return null;
                    }
                    CCDB.PATH = dbPath;
                    FSLogger.ErrorC("success. Set DB Path", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 362);
                    CreateDBControl(dbPath);
                    FSLogger.ErrorC("success. Create DB Control", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 364);
                    using (ControlDBHandler handler = new ControlDBHandler())
                    {
                        // Reads the rows that match componentID; RequestCreateDBItems accepts
                        // exactly one.
                        List<TableEntity> entityList = businessDB[CCDB.PATH].GetEntityList(handler, componentID);
                        FSLogger.ErrorC("success. read DB Data", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 368);
                        parentEntity = RequestCreateDBItems(entityList, handler, componentID);
                        FSLogger.ErrorC("success. Create AllEntity %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, parentEntity?.ID ?? "parent is null", null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 370);
                    }
                    if (parentEntity == null && retryCount <= 5)
                    {
                        FSLogger.ErrorC("ErrorDB.RetryCount %d1", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 374);
                        Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                        // IPC Exception retry
                        parentEntity = DBLoading(dbPath, componentID, ++retryCount);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("ErrorDB.RetryCount %d1, %s1", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DBLoading", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 381);
                    Thread.Sleep(GUIDef.RETRY_SLEEP_TIME);
                    parentEntity = DBLoading(dbPath, componentID, ++retryCount);
                }
                return parentEntity;
            }
        }

        /// <summary>
        /// Creates entities from the single row that matches componentID. For the root it builds
        /// the whole sidebar tree and records rootEntity and the default focus. For a category it
        /// reuses the entity the sidebar DB created, maps this DB's UIDs onto shared entities, and
        /// builds the category tree only when the category map accepts it. Returns null for zero or
        /// duplicate rows, a failed conversion or a missing sidebar entity.
        /// </summary>
        Entity RequestCreateDBItems(List<TableEntity> list, ControlDBHandler handler, string componentID)
        {
            if (list == null || list.Count != 1)
            {
                FSLogger.ErrorC("RequestCreateDBItems fail [%s1][%d1]", list?.Count ?? -1, 9999999L, 9999999L, 9999999L, 9999999L, componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestCreateDBItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 617);
                return null;
            }

            PresentationDataBase tileData = GetTileData(handler, list[0]);
            if (tileData == null)
            {
                FSLogger.Exception(new Exception("tileData is null"), "RequestCreateDBItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 624);
                return null;
            }

            Entity parentEntity = null;
            FSLogger.InfoC("[%s1]-[%s2]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, componentID, tileData.componentID, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestCreateDBItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 628);
            if (componentID == GUIDef.ROOT_ID)
            {
                // The root has no parent, hence the null argument. The default focus is read
                // before CreateAll so that later category loads see the new value.
                parentEntity = entityManager.CreateEntity(CCDB.PATH, null, tileData);
                if (parentEntity == null)
                {
                    FSLogger.ErrorC("parentEntity is null", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestCreateDBItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 634);
                    return null;
                }
                UpdateSideBarDefaultFocus(parentEntity);
                rootEntity = parentEntity;
                CreateAll(handler, parentEntity, tileData);
            }
            else
            {
                // Category entities are created from the sidebar DB first.
                parentEntity = entityManager.GetEntity(GetDBPath(GUIDef.SIDEBAR_PROCESS), componentID, GUIDef.ROOT_ID);
                if (parentEntity == null || rootEntity == null)
                {
                    FSLogger.Exception(new Exception("Please Create SideBarItem " + componentID), "RequestCreateDBItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 646);
                    return null;
                }
                if (tileData.componentID == null)
                {
                    return null;
                }
                // UID 1 of this DB is mapped to the shared root, the UID that UpdateAll and
                // UpdateRoot pass. The category row's UID is mapped to the sidebar-created entity,
                // so notifications from this app resolve to the shared entities.
                entityManager.UpdateUIDEntityMap(CCDB.PATH, 1, rootEntity);
                entityManager.UpdateUIDEntityMap(CCDB.PATH, tileData.UID, parentEntity);
                if (entityManager.UpdateCategoryEntityMap(tileData.componentID, parentEntity))
                {
                    CreateAll(handler, parentEntity, tileData);
                }
            }

            if (componentID == GUIDef.ROOT_ID)
            {
                // The system tile and the multiview launcher rows also live in the sidebar DB.
                // Their entities are registered in the category map so that GetCategoryEntity
                // finds them and DBChanged can notify them.
                List<TableEntity> systemEntities = businessDB[CCDB.PATH].GetEntityList(handler, GUIDef.SYSTEM_TILE_ID);
                if (systemEntities?.Count > 0)
                {
                    PresentationDataBase systemData = GetTileData(handler, systemEntities[0]);
                    if (systemData != null)
                    {
                        FSLogger.InfoC("RequestCreateDBItems [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, systemData.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestCreateDBItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 670);
                        Entity systemEntity = entityManager.GetEntity(GetDBPath(GUIDef.SIDEBAR_PROCESS), GUIDef.SYSTEM_TILE_ID, GUIDef.ROOT_ID);
                        entityManager.UpdateCategoryEntityMap(systemData.componentID, systemEntity);
                    }
                }

                List<TableEntity> multiviewEntities = businessDB[CCDB.PATH].GetEntityList(handler, GUIDef.MULTIVIEW_LAUNCHER_ID);
                if (multiviewEntities?.Count > 0)
                {
                    PresentationDataBase multiviewData = GetTileData(handler, multiviewEntities[0]);
                    if (multiviewData != null)
                    {
                        FSLogger.InfoC("RequestCreateDBItems [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, multiviewData.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestCreateDBItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 682);
                        Entity multiviewEntity = entityManager.GetEntity(GetDBPath(GUIDef.SIDEBAR_PROCESS), GUIDef.MULTIVIEW_LAUNCHER_ID, GUIDef.ROOT_ID);
                        entityManager.UpdateCategoryEntityMap(multiviewData.componentID, multiviewEntity);
                    }
                }
            }

            FSLogger.InfoC("Done RequestCreateDBItems [%s1]", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "RequestCreateDBItems", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 688);
            return parentEntity;
        }

        /// <summary>
        /// Reloads one app's DB and rebuilds view models. For the root it recreates the root
        /// children view model, notifies the root, the system tile and the multiview launcher, and
        /// switches to the default-focus page unless a reset is still waiting for that app. For a
        /// category it records currentCategoryEntity and builds its children view model.
        /// </summary>
        public void DBChanged(string appID, string componentID, int retryCount = 0)
        {
            using (new CheckTime("DBChanged = " + appID, "DBChanged", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 391))
            {
                dbLoadingThread?.Join();
                string dbPath = GetDBPath(appID);
                Entity parentEntity = DBLoading(dbPath, componentID);
                if (componentID == GUIDef.ROOT_ID)
                {
                    // For performance, We need to do it, after called DidAppeared, after complete paint. It will be added. RootCategoryFocusEvent?
                    entityManager.SetRoot();
                    entityManager.CreateChildrenViewModel(rootEntity, 0, true);
                    entityManager.TryNotifyDataChanged(rootEntity);
                    var rootChild = entityManager.GetCategoryEntity(GUIDef.SYSTEM_TILE_ID);
                    if (rootChild != null)
                    {
                        entityManager.TryNotifyDataChanged(rootChild);
                    }
                    var multiviewChild = entityManager.GetCategoryEntity(GUIDef.MULTIVIEW_LAUNCHER_ID);
                    if (multiviewChild != null)
                    {
                        entityManager.TryNotifyDataChanged(multiviewChild);
                    }

                    // During a reset the page switch happens only if the default-focus category's
                    // app has already sent UpdateAll. Otherwise skipSwitchPage leaves the switch
                    // to that app's UpdateAll.
                    if (isReset)
                    {
                        Tile tile = entityManager.GetCategoryTile(sidebarDefaultFocus);
                        if (tile != null && resetProcessList.Contains(GetAppID(tile)))
                        {
                            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.BACK_TO_ROOT_PAGE, sidebarDefaultFocus);
                            ClearReset();
                        }
                        else
                        {
                            skipSwitchPage = true;
                            return;
                        }
                    }
                    else
                    {
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.BACK_TO_ROOT_PAGE, sidebarDefaultFocus);
                    }
                }
                else
                {
                    // parentEntity is null when sidebarDefaultFocus is changed or it failed to get data from EntityManager. Retry DBChanged
                    if (parentEntity == null)
                    {
                        // A missing category parent is retried after a fresh CheckDBPath: calls
                        // with counts 0 to 3 retry, and the call with count 4 logs and stops.
                        if (retryCount > 3)
                        {
                            FSLogger.Exception(new Exception(string.Format("Parent is null!!! {0}", retryCount)), "DBChanged", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 435);
                            return;
                        }
                        CheckDBPath(appID);
                        DBChanged(appID, componentID, ++retryCount);
                        return;
                    }
                    // Set before the view model is built, so UpdateChild notifications from this
                    // app sync the view model from now on.
                    currentCategoryEntity = parentEntity;
                    // For performance, We need to do it, after called DidAppeared, after complete paint. It will be added. RootCategoryFocusEvent?
                    if (skipDefaultCategoryVM)
                    {
                        // Created already in Init state with create top level for a category of default focus. 
                        if (currentCategoryEntity.ID != sidebarDefaultFocus)
                        {
                            entityManager.CreateChildrenViewModel(parentEntity, 1, false);
                        }
                        skipDefaultCategoryVM = false;
                    }
                    else
                    {
                        entityManager.CreateChildrenViewModel(parentEntity, 1, false);
                    }
                    // Loading the default-focus category ends any pending reset.
                    if (sidebarDefaultFocus == componentID)
                    {
                        ClearReset();
                    }
                }
            }
        }

        /// <summary>
        /// The current default focus: either the initial media tile ID or the value read from the
        /// root.
        /// </summary>
        public string GetSidebarDefaultFocus()
        {
            return sidebarDefaultFocus;
        }

        /// <summary>
        /// Builds the app's shared SQLite path by string concatenation under a fixed per-app
        /// layout. The app ID is not checked, and a null ID leaves an empty path segment.
        /// </summary>
        public string GetDBPath(string appID)
        {
            return "/home/owner/apps_rw/" + appID + "/shared/trusted/sqlite.db";
        }

        /// <summary>
        /// Path of the app's ready marker, next to its DB file; DeleteDBReadyFile removes it when
        /// the DB fails its integrity check.
        /// </summary>
        public string GetDBReadyPath(string appID)
        {
            return "/home/owner/apps_rw/" + appID + "/shared/trusted/db_ready";
        }

        /// <summary>
        /// Removes the ready marker if it is present, then launches the app with a DBError extra.
        /// </summary>
        void DeleteDBReadyFile(string appId)
        {
            string db_ready_path = GetDBReadyPath(appId);
            FSLogger.ErrorC("Remove DB Ready File: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, db_ready_path, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DeleteDBReadyFile", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 472);
            if (File.Exists(db_ready_path))
            {
                File.Delete(db_ready_path);
            }
            DBErrorAppControl(appId);
        }

        /// <summary>
        /// Sends the launch request and retries at once, without a pause, on any exception. Calls
        /// with counts 0 to 3 retry, and the call with count 4 logs and stops, so at most five
        /// sends are made.
        /// </summary>
        void DBErrorAppControl(string appId, int retryCount = 0)
        {
            try
            {
                FSLogger.ErrorC("Send AppControl Event for DBError: %s1, %d1", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, appId, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "DBErrorAppControl", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 486);
                AppControl appControl = new AppControl();
                appControl.ApplicationId = appId;
                appControl.ExtraData.Add("DBError", "1");
                appControl.ExtraData.Add("ICULoadDisable", "ICULoadDisable");
                AppControl.SendLaunchRequest(appControl);
            }
            catch (Exception e)
            {
                if (retryCount > 3)
                {
                    FSLogger.Exception(new Exception(e.Message), "DBErrorAppControl", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 498);
                    return;
                }
                DBErrorAppControl(appId, ++retryCount);
            }
        }

        /// <summary>
        /// @ return - DBPath for process;
        /// </summary>
        public string CheckDBPath(string appId, int retryCount = 0)
        {
            FSLogger.InfoC("[Start] Check DB: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, appId, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckDBPath", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 507);
            IPCManager.GetInstance().ProxyInit(appId);

            string dbPath = GetDBPath(appId);
            string orgPath = CCDB.PATH;
            CCDB.PATH = dbPath;

            if (!File.Exists(dbPath))
            {
                FSLogger.InfoC("No DB File: Skip Integrity Check(%s1)", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, dbPath, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckDBPath", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 516);
            }
            else
            {

                if (retryCount > 5)
                {
                    FSLogger.Exception(new Exception("Integrity Check Fail: " + dbPath), "CheckDBPath", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 522);

                    // restore.
                    CCDB.PATH = orgPath;
                    return IPCManager.GetInstance().DBPath();
                }
                IPragmaCommand pragmaCmd = new SQLitePragmaCommand();
                try
                {
                    // A failed integrity check removes the ready marker and relaunches the app,
                    // and the method still returns normally afterwards.
                    if (!pragmaCmd.IsIntegrityCheckOK())
                    {
                        DeleteDBReadyFile(appId);
                    }
                }
                catch (SQLite.SQLiteException e)
                {
                    FSLogger.ErrorC("Integrity Check Error %d1, %s1", retryCount, 9999999L, 9999999L, 9999999L, 9999999L, e?.Message, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckDBPath", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 537);
                    return CheckDBPath(appId, ++retryCount);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e, "CheckDBPath", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 542);
                }
            }
            // restore.
            CCDB.PATH = orgPath;
            FSLogger.InfoC("[End] Check DB: %s1", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, appId, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "CheckDBPath", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 548);
            return IPCManager.GetInstance().DBPath();
        }

        /// <summary>
        /// Diagnostic only. It logs the entity manager's children of a category and, for categories
        /// not served by the sidebar, the child component IDs read from that app's DB. CCDB.PATH is
        /// switched to that DB and stays there afterwards. Every failure is swallowed.
        /// </summary>
        public void PrintCategoryChildren(string categoryID)
        {
            try
            {
                Entity parentEntity = entityManager.PrintCategoryChildren(categoryID);
                if (parentEntity == null)
                {
                    return;
                }
                if (GetAppID(parentEntity) == GUIDef.SIDEBAR_PROCESS)
                {
                    return;
                }
                // sync db & entitiesmap for printing child list in GetEntityList.
                CCDB.PATH = GetDBPath(GetAppID(parentEntity));
                using (ControlDBHandler handler = new ControlDBHandler()) //Opens a new connection to DB with the specific control Table
                {
                    List<TableEntity> entityList = businessDB[CCDB.PATH].GetEntityList(handler, parentEntity.ID);
                    if (entityList != null && entityList.Count == 1)
                    {
                        List<TableEntity> children = GetEntityListFromDB(handler, entityList[0].UID);
                        for (int i = 0; i < children?.Count; i++)
                        {
                            FSLogger.InfoC("DB ChildList[%d1] - %s1", i, 9999999L, 9999999L, 9999999L, 9999999L, children[i]?.componentID, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PrintCategoryChildren", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 574);
                        }
                    }
                }
            }
            catch
            {
                FSLogger.ErrorC("Fail PrintchildrenList", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "PrintCategoryChildren", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 581);
            }
        }

        /// <summary>
        /// Ends a reset by clearing isReset, skipSwitchPage and resetProcessList together; it does
        /// nothing when no reset is active.
        /// </summary>
        void ClearReset()
        {
            if (isReset)
            {
                isReset = false;
                FSLogger.DebugC("ClearReset", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, null, null, null, null, null, 9999999.0, 9999999.0, 9999999.0, 9999999.0, 9999999.0, "ClearReset", "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.csfs-2.0.3/Main/DBConverter/PresentationData.cs", 590);
                skipSwitchPage = false;
                resetProcessList.Clear();
            }
        }

        public void DestroyPreCateogryItems(Tile preCategoryParent)
        {
            // This function is called before RemoveItemView and CreateAllVM to clear the previous child VModel (After removing itemView)
            entityManager.DestroyAllChildrenVM(preCategoryParent);
        }
    } // - class PresentationData
}
