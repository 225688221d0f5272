/*
 * Answers the phone client's requests for app, preview, function, source and multiview tiles and
 * for system values by querying the TV's launcher services over three IPC connections. The
 * constructor records the platform build version and which launcher packages are installed.
 * IPCSelector and the branches in the Sync methods use those values to pick the connection for
 * each request. Init opens the connections and retries the main one through IsReady. Each getter
 * first runs a synchronized Sync method that fetches a JSON layer and caches it in a file in the
 * shared directory, or reads that file when nothing was fetched, then rebuilds DTO lists that the
 * getter maps to domain models. Icon paths of returned tiles are recorded so GetResource serves
 * only those files, and GetPreviewTiles reads the sections GetAppTiles last parsed, so it must
 * follow that call.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json.Serialization;
using MobileBFF.External.Eden.Model;
using MobileBFF.External.Multiview.Model;
using Tizen;
using MobileBFF.Domain.Apps;
using MobileBFF.Domain.Apps.Model;
using MobileBFF.Domain.ExtSource;
using MobileBFF.Domain.ExtSource.Model;

using Tizen.TV.System;
using Tizen.Applications;
using Tizen.Applications.RPCPort;
using Tizen.TV.Service.ContentService;
using MobileBFF.Domain.Multiview;
using MobileBFF.Domain.Multiview.Model;
using MobileBFF.Domain.FMS;
using MobileBFF.Domain.FMS.Model;
using Tizen.TV.Service.CoBA.Core.Util;

namespace MobileBFF.External.Eden
{
    /// <summary>
    /// Integer codes used by the connect callbacks, by comparisons with each connection's
    /// _connected value, and by Launch's return value. The code elsewhere also compares _connected
    /// with a literal 0, which it treats as not connected.
    /// </summary>
    class IPCHandlingResult {
        public const int SUCCESS = 1;
        public const int RETRY = 0;
        public const int ERROR = 2;
    }

    /// <summary>
    /// Owns the three IPC connections and the parsed layer caches. Its synchronized methods lock on
    /// the instance, so the Sync methods, Init, IsReady and GetFunctionTiles never run at the same
    /// time on one instance.
    /// </summary>
    public class EdenFacadeService : IAppsService, IDisposable, IExtSourceService, IMultiviewService, IFMSService { 
        private const string Tag = "MobileBFF.External";
        /// <summary>
        /// Package IDs probed once in the constructor. Whether each package is installed later
        /// steers which connection Init opens and which one IPCSelector returns.
        /// </summary>
        private const string PKG_MULTI_SCREEN = "com.quavilor.tv.multiscreenlauncher";
        private const string PKG_HOME_MEDIA = "com.quavilor.tv.home.media";
        private const string PKG_HOME_SIDEBAR = "com.quavilor.tv.home.sidebar";
        private const string PKG_MOBILEBFF = "mobilebff";
        /// <summary>
        /// Main, launcher and multiview connections. Each has its own dispose method, and the
        /// reconnect methods dispose one of them before re-running Init.
        /// </summary>
        private readonly MobileBFFIPC _mobilebffIpc;
        private readonly MobileBFFIPC_Launcher _mobilebffIpcLauncher;
        private readonly MobileBFFIPC_MultiView _mobilebffIpcMultiView;
        /// <summary>
        /// Last parsed JSON for each layer, replaced by the matching Sync method and exposed
        /// read-only by the properties below. _EdenData holds the launcher app layer.
        /// </summary>
        private JObject _EdenData;
        private JObject _SourceData;
        private JObject _RecentAppData;
        private JObject _RecommendedAppData;
        private JObject _MultiviewSavedData;
        private JObject _MultiViewPresetExtraData;
        /// <summary>
        /// Replaced with new empty lists at the start of every Sync call and then filled from the
        /// parsed JSON. A sync that stops early leaves them empty or partly filled, and the getters
        /// map whatever is there.
        /// </summary>
        private List<AppTileDTO> _appTileDTOs;
        private List<AppTileDTO> _recentAppTileDTOs;
        private List<AppTileDTO> _recommendAppTileDTOs;
        private List<ExtSourceTileDTO> _sourceTileDTOs;
        private List<PreviewSectionDTO> _previewSectionDTOs;
        private List<FunctionSectionDTO> _functionSectionDTOs;
        private List<MultiviewDataDTO> _mvSavedDataDTOs;
        private List<MultiviewDataDTO> _mvPresetExtaDataDTOs;
        /// <summary>
        /// Each holds the most recent result object built by GetAmbientNFTData or GetMultiNFTData,
        /// and is replaced on every call.
        /// </summary>
        private AmbientNFTData _ambientDataDTOs;
        private MultiNFTData _multiNTFDTOs;
        /// <summary>
        /// Ready callback stored by Init so that IsReady and the reconnect methods can re-run Init
        /// and report the final connect code.
        /// </summary>
        private System.Action<int> _ipcReady;
        // The icon paths handed to the phone in tiles: the only files GetResource reads.
        private readonly HashSet<string> _tileIconPaths = new HashSet<string>();

        public JObject EdenData {
            get { return _EdenData; }
        }
        public JObject SourceData {
            get { return _SourceData; }
        }
        public JObject RecentAppData {
            get { return _RecentAppData; }
        }
        public JObject RecommendedAppData {
            get { return _RecommendedAppData; }
        }
        
        public JObject MultiviewSavedData {
            get { return _MultiviewSavedData; }
        }
        
        public JObject MultiViewPresetExtraData {
            get { return _MultiViewPresetExtraData;  }
        }

        /// <summary>
        /// Build version read in the constructor. Every comparison except one is with "7.0", so any
        /// other value, including null, takes the non-7.0 paths. Only Init's multiview check tests
        /// for "6.5" itself.
        /// </summary>
        string tzversion=null;

       /// <summary>
       /// Returns the installed package, or null when the lookup gives null or throws, so callers
       /// can treat null as not installed. Both outcomes are logged at Fatal level.
       /// </summary>
       static private Package IsPkgAvailable(string pkgID)
        {
            Package package = null;
            try
            {
                package = PackageManager.GetPackage(pkgID);
                if (package == null)
                {
                    Log.Fatal(Tag, pkgID + " Not Available ");

                }
                else
                {
                    Log.Fatal(Tag, pkgID + " Available ");
                }
            }
            catch (Exception e)
            {
                Log.Fatal(Tag, "exception " + e + " pkgMultiScreen " + pkgID);
                package = null;
            }
            return package;
        }
       
       /// <summary>
       /// _launcherCTimer drives LauncherTimerCallback's connect retries. Each connect success
       /// callback disposes its timer and sets it to null so a later tick cannot reuse it.
       /// </summary>
       private Timer _cTimer = null;
       private Timer _cMultiViewTimer = null;
       private Timer _launcherCTimer = null;

        private Package pkgMultiScreen;
        private Package pkgHomeMedia;
        private Package pkgHomeSideBar;
        private Package pkgMobilebff;
        private string mobilebffVersion;

        /// <summary>
        /// _retryCount counts main-connection attempts against IsReady's limit. _launcherRetry
        /// counts launcher timer ticks, and the multiview reconnect resets it as well.
        /// </summary>
        private int _retryCount = 0;
        private int _launcherRetry = 0;

        /// <summary>
        /// Holds the launch request most recently built by LaunchProjectorSetting; every call
        /// replaces it.
        /// </summary>
        AppControl appControl = null;

        /// <summary>
        /// Stores the three connections and then probes the four packages. These results, together
        /// with tzversion, decide all later routing, so they must be in place before Init or any
        /// getter runs.
        /// </summary>
        public EdenFacadeService (MobileBFFIPC ipc,MobileBFFIPC_Launcher ipc_laucher,
                          MobileBFFIPC_MultiView multiViewIPC)  {

            // Read first, because IPCSelector, Init and every Sync method branch on this value.
            tzversion = Config.system_info.GetString (Config.SystemInfoKeye.BUILD_VERSION);

            Log.Fatal(Tag, "Tizen version :: " + tzversion);
            Log.Info (Tag, $"EdenFacadeService : {GetHashCode ()}");
            _mobilebffIpc = ipc;
            _mobilebffIpcLauncher = ipc_laucher;
            _mobilebffIpcMultiView = multiViewIPC;
            try {
                pkgMultiScreen=IsPkgAvailable(PKG_MULTI_SCREEN);
                pkgHomeMedia=IsPkgAvailable(PKG_HOME_MEDIA);
                pkgHomeSideBar= IsPkgAvailable(PKG_HOME_SIDEBAR);
                pkgMobilebff= IsPkgAvailable(PKG_MOBILEBFF);
                // When the package is missing the version becomes "default". The value appears
                // only in log messages.
                if(pkgMobilebff!=null) {
                    mobilebffVersion = pkgMobilebff.Version;
                } else {
                    Log.Info (Tag, "Mobilebff not present");
                    mobilebffVersion="default";
                }
            }
            catch (Exception e) {
                Log.Fatal(Tag, "exception "+e);
            }
        }

        /// <summary>
        /// Opens each connection that is not yet connected. The main connection reports through its
        /// callback: SUCCESS calls ready only when readyCallNeeded is true, and any other code goes
        /// to IsReady for another attempt. The launcher connection is tried only when the home
        /// media package exists. The multiview connection is tried only when the multiscreen
        /// package exists and the build is not "6.5".
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Init(System.Action<int> ready, bool readyCallNeeded) {
            try {
                if (_mobilebffIpc._connected == 0) {
                    // _ipcReady is updated only here, and only when the main connection still
                    // needs connecting. A later Init call with the main connection already up
                    // keeps the earlier callback.
                    _ipcReady= ready;
                    Log.Info(Tag, "Init MobileBFFIPC.");
                    // Counted before each connect attempt. IsReady stops re-running Init once the
                    // count passes 2.
                    _retryCount++;
                    Log.Error(Tag, $"IPC Connect retryCount: {_retryCount}");
                    _mobilebffIpc.Connect((isReady) => {
                        Log.Info(Tag, "MobileBFF Component " + (isReady == (int)IPCHandlingResult.SUCCESS ? "IPC IS READY" : "IPC IS NOT READY"));
					    if (isReady == (int)IPCHandlingResult.SUCCESS) {
                            _cTimer?.Dispose();
                            _cTimer = null;
                            if(readyCallNeeded)
						        ready((int)IPCHandlingResult.SUCCESS);
                    	} else 
						    IsReady(isReady, readyCallNeeded);
                    });
                }

                if (pkgHomeMedia != null) {
                    if(_mobilebffIpcLauncher._connected==0) {
                        // The retry timer starts before Connect. Its first tick comes after 10
                        // seconds and then one every 10 seconds, until the success callback below
                        // or LauncherTimerCallback disposes it.
                        _launcherCTimer = new Timer(LauncherTimerCallback, readyCallNeeded, 10000, 10000);
                        Log.Info(Tag, "Init MobileBFFIPC_Launcher");
                        _mobilebffIpcLauncher.Connect((isReady) => {
                            Log.Info(Tag, "MobileBFF Component " + (isReady==(int)IPCHandlingResult.SUCCESS ? "IPC_Launcher IS READY":"IPC IS NOT READY"));
					        if (isReady==(int)IPCHandlingResult.SUCCESS) {
                                Log.Info(Tag, "Launcher Timer dispose");
						        _launcherCTimer?.Dispose();
                                _launcherCTimer = null;
                        }
                    });
                    }
                }
                // Skips the multiview connection when the multiscreen package is absent or the
                // build is "6.5". Only the log line runs in that case.
                if(pkgMultiScreen==null || tzversion=="6.5") {
                        Log.Fatal(Tag, "Multiscreen PKG :: com.quavilor.tv.multiscreenlauncher" + "   tizen version "+tzversion);
                } else {
                    if(_mobilebffIpcMultiView._connected==0) {
                        Log.Info(Tag, "Init MobileBFFIPC_Launcher");
                    _mobilebffIpcMultiView.Connect((isReady) => {
                        Log.Info(Tag, "MobileBFF Component " + (isReady==(int)IPCHandlingResult.SUCCESS ? "IPC_Launcher IS READY":"IPC IS NOT READY"));
					    if (isReady==(int)IPCHandlingResult.SUCCESS) {
                            Log.Info(Tag, "Launcher Timer dispose");
						    _cMultiViewTimer?.Dispose();
                                _cMultiViewTimer = null;
                        }
                    });
                    }
                }
            }
            catch(Exception e) {
                // A throw from any connect call counts as a failed attempt and goes to IsReady
                // with readyCallNeeded set to true. After the attempt limit _ipcReady is invoked
                // even if the caller passed false.
                Log.Error(Tag, "Exception : "+e.Message);
                _retryCount++;
                IsReady(0, true);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread at each tick. Ticks 1 to 3 retry the launcher connection if
        /// it is still disconnected, or dispose the timer if it has connected meanwhile. Tick 4 and
        /// later only dispose the timer, so at most three extra attempts follow Init's first one
        /// until reconnectLogicLauncher resets the counter.
        /// </summary>
        private void LauncherTimerCallback(object state) {
            try {
                Log.Info(Tag, "LauncherTimerCallback for IPC Connect.");
                _launcherRetry++;
                if(_launcherRetry<4) {
                     if(_mobilebffIpcLauncher._connected==0) {
                        _mobilebffIpcLauncher.Connect((isReady) => {
                            Log.Info(Tag, "MobileBFF Component " + (isReady == (int)IPCHandlingResult.SUCCESS ? "IPC_Launcher IS READY" : "IPC IS NOT READY"));
					        if (isReady == (int)IPCHandlingResult.SUCCESS)
					        {
                                Log.Info(Tag, "Launcher Timer dispose");
						        _launcherCTimer?.Dispose();
                                _launcherCTimer = null;
                            }
                        });
                    } else {
                        Log.Info(Tag, "Launcher Timer dispose");
						_launcherCTimer?.Dispose();
                        _launcherCTimer = null;
                    }
                } else {
                    _launcherCTimer?.Dispose();
                    _launcherCTimer = null;
                }
            }
            catch(Exception e) {
                Log.Error(Tag, "Exception LauncherTimerCallback : "+e.Message);
            }
        }

		/// <summary>
		/// Retry step for a failed main connection. Example: Init raises _retryCount to 1 and
		/// fails, so IsReady sees 1 and re-runs Init. That raises it to 2 and fails, then to 3 and
		/// fails, and now 3 &gt; 2, so _ipcReady receives the failure code instead of another
		/// retry.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
        private void IsReady(int isReady, bool readyCallNeeded)
        {
            Log.Info(Tag, "[IsReady]");
            try {
                _cTimer?.Dispose();
                _cTimer = null;
                if (_retryCount > 2) {
                     _ipcReady?.Invoke(isReady);
                } else
                     Init(_ipcReady, readyCallNeeded);
            }
            catch(Exception e) {
                Log.Error(Tag, "Exception : "+e.Message);
            }
        }

        /// <summary>
        /// Releases only the main connection. reconnectLogic and Launch call it before re-running
        /// Init.
        /// </summary>
        public void Dispose() {
            Log.Info (Tag, "Dispose.");
            _mobilebffIpc?.Dispose ();
        }
        public void DisposeLauncher() {
            Log.Info (Tag, "Dispose.");
            _mobilebffIpcLauncher?.Dispose();
        }
        public void DisposeMultiViewLauncher() {
            Log.Info (Tag, "Dispose.");
            _mobilebffIpcMultiView?.Dispose();
        }
        /// <summary>
        /// Maps DTOs to domain tiles and records each icon path, so GetResource will later serve
        /// that icon's file.
        /// </summary>
        private List<MobileBFF.Domain.Apps.Model.AppTile> GetAppTiles (List<AppTileDTO> appTile)
        {
            Log.Info (Tag, "GetAppTiles Called.");
            var list = appTile.ConvertAll<MobileBFF.Domain.Apps.Model.AppTile> (source => new MobileBFF.Domain.Apps.Model.AppTile {Id = source.Id, Title = source.Title,IconType=source.IconType ,IconPath = KeepTileIconPath(source.IconPath)});
            return list;
        }

        /// <summary>
        /// Re-syncs on every call. This also rebuilds the preview and function section lists that
        /// GetPreviewTiles reads.
        /// </summary>
        public List<MobileBFF.Domain.Apps.Model.AppTile> GetAppTiles()
        {
            Log.Info (Tag, "Both Sync Together");
            SyncAppTileData();
            return GetAppTiles(_appTileDTOs);
        }

        /// <summary>
        /// Returns the path unchanged so it can wrap a value inside object initializers. The set
        /// only grows, and a null path is stored too, but GetResource turns away null or empty
        /// paths before lookup.
        /// </summary>
        private string KeepTileIconPath(string iconPath) {
            lock (_tileIconPaths) {
                _tileIconPaths.Add(iconPath);
            }
            return iconPath;
        }

        /// <summary>
        /// Takes the same lock as KeepTileIconPath because HashSet does not support a read that
        /// runs during a write, and several of the public getters that add paths are not
        /// synchronized.
        /// </summary>
        private bool IsTileIconPath(string path) {
            lock (_tileIconPaths) {
                return _tileIconPaths.Contains(path);
            }
        }

        /// <summary>
        /// Returns an empty response unless the path was recorded from a tile and the file exists.
        /// Otherwise it reads the whole file and returns it Base64-encoded with the same path; for
        /// example, a 3-byte file gives a 4-character string.
        /// </summary>
        private MobileBFF.Domain.Apps.Model.ResourceResponse DoGetImageData(string url) {
            MobileBFF.Domain.Apps.Model.ResourceResponse resourceResult = new MobileBFF.Domain.Apps.Model.ResourceResponse();
            if (!IsTileIconPath(url) || !File.Exists(url))
            {
                return resourceResult;
            }
            byte[] imageArray = File.ReadAllBytes(url);
            string base64ImageRepresentation = Convert.ToBase64String(imageArray);
            resourceResult.Path = url;
            resourceResult.Base64 = base64ImageRepresentation;
            return resourceResult;
        }
        
        /// <summary>
        /// A null resource or an empty IconPath gives an empty response without touching the file
        /// system.
        /// </summary>
        public MobileBFF.Domain.Apps.Model.ResourceResponse GetResource(MobileBFF.Domain.Apps.Model.Resource resource){
            MobileBFF.Domain.Apps.Model.ResourceResponse resourceResult = new MobileBFF.Domain.Apps.Model.ResourceResponse();      
            if(!String.IsNullOrEmpty(resource?.IconPath)) {
                return DoGetImageData(resource.IconPath);
            }
            return resourceResult;
        }

        /// <summary>
        /// Reads _previewSectionDTOs as the last GetAppTiles call left them, without re-syncing.
        /// List.FindAll returns an empty list rather than null, so a tile with no sections gives an
        /// empty result. Each matching section becomes one PreviewSection whose AppTileId is the
        /// requested Id.
        /// </summary>
        public List<MobileBFF.Domain.Apps.Model.PreviewSection> GetPreviewTiles(MobileBFF.Domain.Apps.Model.AppTile appTile)
        {
           Log.Info (Tag, "id is "+appTile.Id);
           try { 
                var previewSections = _previewSectionDTOs.FindAll(it => it.ParentId == appTile.Id);
                if (previewSections != null)
                {
                    return previewSections.ConvertAll<MobileBFF.Domain.Apps.Model.PreviewSection>(section => new MobileBFF.Domain.Apps.Model.PreviewSection
                    {
                        AppTileId = appTile.Id,
                        SectionId = section.Id,
                        SectionTitle = section.Title,
                        PreviewTiles = section.PreviewTileList.ConvertAll<MobileBFF.Domain.Apps.Model.PreviewTile>(
                            preview => new MobileBFF.Domain.Apps.Model.PreviewTile
                            {
                                Id = preview.Id,
                                Title = preview.Title,
                                SubTitle = preview.SubTitle,
                                IconType = preview.IconType,
                                IconPath = KeepTileIconPath(preview.IconPath)
                            })
                    });
                } 
            }
            catch (ArgumentNullException e)
            {
               Log.Error(Tag, string.Format("NULL exception:: previewSections  {0}", e));    
               return null;
            }
            return null;
        }

        /// <summary>
        /// Fetches the function layer for one input directly over the main connection, with no
        /// cached-file fallback. Every failure path, including an empty Id, a missing reply, bad
        /// JSON or an exception, returns the same empty list. Success returns a list with exactly
        /// one section.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<MobileBFF.Domain.Apps.Model.FunctionSection> GetFunctionTiles(MobileBFF.Domain.Apps.Model.AppTile appTile)
        {
            List<MobileBFF.Domain.Apps.Model.FunctionSection> blankList = new List<MobileBFF.Domain.Apps.Model.FunctionSection>();
            if(appTile.Id.Length==0) return blankList;
            Log.Error(Tag, " Functional Tile Id :   " +appTile.Id);
            try {

                int hdmiIndex=0;
                int mbrIndex= 0;
                // The digit just before the last '/' becomes hdmiIndex and the digit just after
                // becomes mbrIndex, so "...HDMI2/3" gives 2 and 3. Only one digit is read on each
                // side, and a non-digit leaves the index at 0. With no '/', or with '/' as the
                // last character, the index access throws and the catch returns the empty list.
                var indexSlash = appTile.Id.LastIndexOf("/");

                if (char.IsDigit(appTile.Id[indexSlash - 1]))
                {
                    hdmiIndex = appTile.Id[indexSlash - 1] - '0';
                }
                if (char.IsDigit(appTile.Id[indexSlash + 1]))
                {
                    mbrIndex = appTile.Id[indexSlash + 1] - '0';
                }
                var functionData = new JObject
                {
                    { "callID", "__function_layer__" },
                    { "hdmiIndex", hdmiIndex },
                    { "mbrIndex", mbrIndex }
                };
                
                // Sends the request JSON as the query. A null or empty reply means the input has
                // no function tiles.
                var responseData = _mobilebffIpc.GetEdenData(functionData.ToString());
                if(responseData == null) {
                    return blankList;
                }
                if(responseData.Length==0) {
                    return blankList;
                }
                Log.Info (Tag, " Functional Tile Data : [ " + responseData + "  ]");
                // Saves a copy of the raw reply in the shared directory before parsing it.
                File.WriteAllText("/home/owner/share/FunctionLayer", responseData);
                MobileBFF.Domain.Apps.Model.FunctionSection functionSection = new MobileBFF.Domain.Apps.Model.FunctionSection();
                // The reply must be a JSON array. Each element becomes one FunctionTile, and a
                // missing key leaves that field null. Both icon paths are recorded so GetResource
                // can serve them.
                var responseDataArray = JArray.Parse(responseData);
                functionSection.FunctionTiles = new List<MobileBFF.Domain.Apps.Model.FunctionTile>();
                for(int i=0; i<responseDataArray.Count; i++) {
                    MobileBFF.Domain.Apps.Model.FunctionTile functionTile = new MobileBFF.Domain.Apps.Model.FunctionTile();
                    functionTile.Id = (string)responseDataArray[i]["functionId"];
                    Log.Info (Tag, "  ID :  " +functionTile.Id);
                    functionTile.Title = (string)responseDataArray[i]["title"];
                    Log.Info (Tag, "  Title : " +functionTile.Title);
                    functionTile.SubTitle = (string)responseDataArray[i]["subTitle"];
                    functionTile.IconType = (string)responseDataArray[i]["iconType"];
                    functionTile.IconPath = KeepTileIconPath((string)responseDataArray[i]["iconPath"]);
                    functionTile.UnfocusedIconPath = KeepTileIconPath((string)responseDataArray[i]["unfocusedIconPath"]);
                    functionTile.InverseIcon = (string)responseDataArray[i]["inverseIcon"];
                    functionSection.FunctionTiles.Add(functionTile);
                }

                functionSection.AppTileId = appTile.Id;
                // Rebuilds the section Id from the parsed indices; for example, indices 2 and 3
                // give "s/livetv.func_layer.mbr@HDMI2/3".
                functionSection.SectionId = "s/livetv.func_layer.mbr@HDMI"+hdmiIndex.ToString()+"/"+mbrIndex.ToString();
                functionSection.SectionTitle = "";
                blankList.Add(functionSection);
                return blankList;
            }
            catch (Exception e)
            {
                Log.Error(Tag, string.Format(" Exception :   {0}", e));    
                return blankList;
            }
        }

        /// <summary>
        /// Run on its own thread by the Sync methods and Launch. It resets _retryCount so IsReady
        /// allows three attempts again, disposes the main connection and re-runs Init without the
        /// ready call. Because Init is synchronized, it waits until the synchronized method that
        /// started the thread returns.
        /// </summary>
        void reconnectLogic() {
            Log.Error (Tag, "Exception InvalidIOException ");
            _retryCount = 0;
            Dispose ();
            Init (_ipcReady, false);
        }
        /// <summary>
        /// Same reconnect sequence for the launcher connection. It resets the tick counter so
        /// LauncherTimerCallback can retry again.
        /// </summary>
        void reconnectLogicLauncher() {
            Log.Error (Tag, "Exception Launcher InvalidIOException ");
            _launcherRetry = 0;
            DisposeLauncher();
            Init (_ipcReady, false);
        }
        /// <summary>
        /// Disposes only the multiview connection but resets the launcher's tick counter. Init then
        /// reconnects whichever connections report 0.
        /// </summary>
        void reconnectLogicMultiView() {
            Log.Error (Tag, "Exception Launcher InvalidIOException ");
            _launcherRetry = 0;
            DisposeMultiViewLauncher();
            Init (_ipcReady, false);
        }

        /// <summary>
        /// Rebuilds the app tile, preview section and function section lists from the launcher
        /// layer. It fetches over IPC when possible and otherwise falls back to the cached
        /// app_layer file. It then walks the tree: each top-level child is an app tile, each
        /// grandchild is a section, and a section with children also yields a function section.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SyncAppTileData ()
        {
            Log.Debug (Tag, "Sync app tiles data Launcher Update [[ mobilebffVersion " + mobilebffVersion +" ]]");
            string content = null;
            _appTileDTOs = new List<AppTileDTO>();
            _previewSectionDTOs = new List<PreviewSectionDTO>();
            _functionSectionDTOs = new List<FunctionSectionDTO>();
            Log.Debug(Tag, $" _mobilebffIpcLauncher._connected {_mobilebffIpcLauncher._connected} AND _mobilebffIpc._connected {_mobilebffIpc._connected} ");
            Log.Debug(Tag, " tzversion " + tzversion);
            // Fetches only when the connection that the next step will use is up. Examples: with
            // the home media package installed, the launcher connection must report SUCCESS. With
            // build "6.5" and no home media package, the main connection must report SUCCESS.
            if (((pkgHomeMedia!=null && _mobilebffIpcLauncher._connected == (int)IPCHandlingResult.SUCCESS)
                || (_mobilebffIpcLauncher._connected == (int)IPCHandlingResult.SUCCESS && tzversion=="7.0"))
                 || (_mobilebffIpc._connected == (int)IPCHandlingResult.SUCCESS && tzversion!="7.0")) {
                try {
                    // The launcher connection serves build "7.0" or any build with the home media
                    // package; otherwise the main connection is used.
                    if(tzversion=="7.0" || pkgHomeMedia!=null) {
                        Log.Debug (Tag, "Calling to function launcher layer 7.0");
                        content = _mobilebffIpcLauncher.GetEdenData("d/launcher.layer");
                    }
                    else {
                        Log.Debug (Tag, "Calling to function launcher layer 6.5");
                        content = _mobilebffIpc.GetEdenData("d/launcher.layer");
                    }
                }
                catch (InvalidIOException) {
                    // A broken connection drops this fetch, so the cached file is used, and starts
                    // a reconnect on a separate thread: the main connection unless the build is
                    // "7.0", and the launcher connection on "7.0".
                    if(tzversion!="7.0") {
                        content = null;
                        Thread thread = new Thread(reconnectLogic);
                        thread.Start();
                    }
                    else {
                        content = null;
                        Thread thread = new Thread(reconnectLogicLauncher);
                        thread.Start();
                    }
                }
                catch (JsonException e) {
                    Log.Error(Tag, string.Format("JsonException {0}",e));
                }
                catch(System.IO.IOException e) {
                    Log.Error (Tag, string.Format("File I/O Exception :  {0}",e));
                }
                catch (Exception e) {
                    Log.Error(Tag, string.Format("Exception {0}",e));
                }
            } else if (_mobilebffIpc._connected == 0 && tzversion!="7.0") {
                // Nothing was fetched, so the cached file is read while the matching connection
                // reconnects in the background.
                Thread thread = new Thread (reconnectLogic);
                thread.Start ();
            }
            else if (_mobilebffIpcLauncher._connected == 0 && tzversion=="7.0") {
                Thread thread = new Thread (reconnectLogicLauncher);
                thread.Start ();
            }
            try {
                // A fresh fetch overwrites the cache file, and no fetch reads it instead. An empty
                // file ends the sync with empty lists, and a missing file throws an IOException
                // that the catch below only logs.
                if ( null == content ) {
                    content = File.ReadAllText ("/home/owner/share/app_layer");
                    Log.Info (Tag, "----Reading from file");
                    if (content.Length==0) {
                        Log.Fatal (Tag, "app_layer file empty");
                        return;
                    }
                } else {
                    File.WriteAllText ("/home/owner/share/app_layer", content);
                    Log.Info (Tag, "Write to file v2");
                }
                // The layer must be a JSON object with a "child" array. Without that array the
                // loop throws and the general catch logs it, leaving the lists empty.
                _EdenData = JsonConvert.DeserializeObject<JObject>(content);
                if(_EdenData == null) return;
                foreach (var child in _EdenData["child"])
                {
		    // A child that deserializes to null ends the whole sync, keeping only the tiles and
		    // sections added before it. Each child's JSON also overwrites a debug copy in the
		    // shared directory.
		    var appTile = JsonConvert.DeserializeObject<AppTileDTO>(child.ToString ());
		    File.WriteAllText ("/home/owner/share/appTileJsonObj", child.ToString ());
		    if (appTile == null)
			return;

                    // The "s/livetv@RF" tile is skipped entirely: it gets no sections and is not
                    // added to _appTileDTOs.
                    if (appTile.Id.Equals("s/livetv@RF")) {
                    }
                    else {
                        if (child["child"] != null) {

                            foreach (var child2 in child["child"]) {


                                // Each grandchild becomes a preview section tagged with its parent
                                // tile's Id. It starts with an empty tile list so a section
                                // without children still has a non-null list.
                                var previewSection = JsonConvert.DeserializeObject<PreviewSectionDTO> (child2.ToString ());
                                File.WriteAllText ("/home/owner/share/previewSectionJsonObj", child2.ToString ());
                                if (previewSection == null)
                                    return;
                                previewSection.ParentId = appTile.Id;
                                previewSection.PreviewTileList = new List<PreviewTileDTO> ();
                                _previewSectionDTOs.Add (previewSection);

                                // Sections with children are parsed twice from the same JSON: once
                                // as a preview section with PreviewTileDTO children and once as a
                                // function section with FunctionTileDTO children.
                                if (child2["child"] == null) {
                                } else {
                                    /*creating normal preview layer*/

                                    previewSection.PreviewTileList = JsonConvert.DeserializeObject<List<PreviewTileDTO>> (child2["child"].ToString ());

                                    /*creating function layer preview */
                                    var functionSection = JsonConvert.DeserializeObject<FunctionSectionDTO>(child2.ToString());
                                    if (functionSection == null) return;
                                    functionSection.ParentId = appTile.Id;
                                    functionSection.FunctionTileList = new List<FunctionTileDTO>();
                                    Log.Info(Tag, "_functionSectionDTOs " + functionSection.ToString());
                                    _functionSectionDTOs.Add(functionSection);
                                    functionSection.FunctionTileList = JsonConvert.DeserializeObject<List<FunctionTileDTO>>(child2["child"].ToString());
                                    File.WriteAllText("/home/owner/share/previewSectionJsonObj_child", child2.ToString());
                                }
                            }
                        }
                        // The tile is added after its sections, so an early return inside the
                        // section loop leaves that tile's sections in the list without the tile
                        // itself.
                        _appTileDTOs.Add(appTile);

                        Log.Fatal(Tag, appTile.Id ?? "");
                    }
                }
            }
            catch(JsonException e) {
                Log.Error(Tag, string.Format("JsonException {0}",e));
            }
            catch(System.IO.IOException e) {
                Log.Error (Tag, string.Format("File I/O Exception :  {0}",e));
            }
            catch(Exception e) {
                Log.Error (Tag, string.Format("Exception {0}",e));
            }
        }
        /// <summary>
        /// Unlike the other Sync methods this one never fetches over IPC. With the main connection
        /// up it returns with an empty list. Otherwise it starts a reconnect and loads the cached
        /// recent-apps file. There is no try block, so a missing file or bad JSON throws to
        /// GetRecentAppTiles' caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SyncRecentAppTileData ()
        {            
            string content = null;
            _recentAppTileDTOs = new List<AppTileDTO> ();
            if (_mobilebffIpc._connected == (int) IPCHandlingResult.SUCCESS) {
                return;
            } else if (_mobilebffIpc._connected == 0) {
                Thread thread = new Thread (reconnectLogic);
                thread.Start ();
            }
            if ( null == content ) {
                content = File.ReadAllText ("/home/owner/share/apps_recent_layer");
                Log.Info (Tag, "----Reading from file");
                if (content.Length==0) {
                    Log.Fatal (Tag, "apps_recent_layer file empty");
                }
            } else {
                File.WriteAllText ("/home/owner/share/apps_recent_layer", content);
                Log.Info (Tag, "----Write to file");
            }
            _RecentAppData = JsonConvert.DeserializeObject<JObject> (content);
            if (_RecentAppData != null && _RecentAppData["child"] != null) {
                foreach (var child in _RecentAppData["child"]) {
                    var recentAppTile = JsonConvert.DeserializeObject<AppTileDTO> (child.ToString ());
                    _recentAppTileDTOs.Add (recentAppTile);
                }
            }
        }

        /// <summary>
        /// Fetches the source layer over the main connection, falling back to the cached
        /// source_layer file, and keeps every source tile except the three guide and remote
        /// entries.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SyncExSourceData ()
        {
            
            string content = null;
            _sourceTileDTOs = new List<ExtSourceTileDTO> ();
            if (_mobilebffIpc._connected == (int) IPCHandlingResult.SUCCESS) {
                try {
                    // IPC errors leave content null so the cached file is used. A broken
                    // connection also starts a background reconnect of the main connection.
                    content = _mobilebffIpc.GetEdenData ("s/source.layer");
                } catch (InvalidIOException) {
                    content = null;
                    Thread thread = new Thread (reconnectLogic);
                    thread.Start ();
                }
                catch(System.IO.IOException e) {
                    Log.Error (Tag, string.Format("File I/O Exception :  {0}",e));
                }
                catch (JsonException e) {
                    Log.Error(Tag, string.Format("JsonException {0}",e));
                }
                catch (Exception e) {
                    Log.Error(Tag, string.Format("Exception {0}",e));
                }

            } else if (_mobilebffIpc._connected == 0) {
                Thread thread = new Thread (reconnectLogic);
                thread.Start ();
            }
            if ( null == content ) {
                // The file read and write sit outside the try blocks, so a missing cache file
                // throws to GetExtSource's caller. An empty file only logs here, and the parse
                // that follows then gives no tiles.
                content = File.ReadAllText ("/home/owner/share/source_layer");
                Log.Info (Tag, "Reading from file");
                if (content.Length==0) {
                    Log.Fatal (Tag, "source_layer file empty");
                }
            } else {
                File.WriteAllText ("/home/owner/share/source_layer", content);
                Log.Info (Tag, "Write to file");
            }
            try {
                // A null child tile ends the loop, keeping only the tiles added before it. An
                // exception for one child is caught inside the loop, so the remaining children are
                // still processed.
                _SourceData = JsonConvert.DeserializeObject<JObject>(content);
                if(_SourceData == null || _SourceData["child"] == null) return;
                foreach (var child in _SourceData["child"]) {
                    try {
                        var sourceTile = JsonConvert.DeserializeObject<ExtSourceTileDTO>(child.ToString());
                        if(sourceTile == null) {
                            return;
                        }
                        Log.Info(Tag, "[In Loopssssss]");
                        // Excludes the connection guide, universal remote and remote key guide
                        // entries. An Id of null throws here, and the inner catch skips that
                        // child.
                        if(!sourceTile.Id.Equals("s/source.layer.connectionguide")
                            && !sourceTile.Id.Equals("s/source.layer.universalremote")
                            && !sourceTile.Id.Equals("s/source.layer.remotekeyguide")) {
                                try{
                            _sourceTileDTOs.Add(sourceTile);
                            } catch(Exception) { Log.Info(Tag, "[Exception is here]");}
                            continue;
                        }
                    }
                    catch(Exception) {  Log.Info(Tag, "[Exception 2 is here]"); }
                }
            }
            catch(Exception e) {
                Log.Info(Tag, ("[Big exception is here] " + e.ToString()));
            }
            Log.Info(Tag, "[End]");
        }

        /// <summary>
        /// Same pattern as SyncRecentAppTileData: with the main connection up it returns an empty
        /// list, and otherwise it reconnects and loads the cached recommendations file. Read and
        /// parse errors throw to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SyncRecommendAppTileData ()
        {
            
            string content = null;
            _recommendAppTileDTOs = new List<AppTileDTO> ();
            if (_mobilebffIpc._connected == (int) IPCHandlingResult.SUCCESS) {
                return;
            } else if (_mobilebffIpc._connected == 0) {
                Thread thread = new Thread (reconnectLogic);
                thread.Start ();
            }
            if ( null == content ) {
                content = File.ReadAllText ("/home/owner/share/apps_recommend_layer");
                Log.Info (Tag, "Reading from file");
                if (content.Length==0) {
                    Log.Fatal (Tag, "apps_recommend_layer file empty");
                }
            } else {
                File.WriteAllText ("/home/owner/share/apps_recommend_layer", content);
                Log.Info (Tag, "Write to file");
            }
            _RecommendedAppData = JsonConvert.DeserializeObject<JObject> (content);
            if (_RecommendedAppData != null && _RecommendedAppData["child"] != null) {
                foreach (var child in _RecommendedAppData["child"]) {
                    var recommendedAppTile = JsonConvert.DeserializeObject<AppTileDTO> (child.ToString ());
                    _recommendAppTileDTOs.Add (recommendedAppTile);
                }
            }
        }

        /// <summary>
        /// Same pattern for multiview preset data: with the main connection up it returns an empty
        /// list, and otherwise it reconnects and loads the cached preset_layer file. A missing
        /// "child" array leaves the list empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SyncMVPresetExtraData() {
            
            _mvPresetExtaDataDTOs = new List<MultiviewDataDTO>();
            string content = null;
            if (_mobilebffIpc._connected == (int) IPCHandlingResult.SUCCESS) {
                return;
            } else if (_mobilebffIpc._connected == 0) {
                Thread thread = new Thread (reconnectLogic);
                thread.Start ();
            }
            if ( null == content ) {
                content = File.ReadAllText ("/home/owner/share/preset_layer");
                Log.Info (Tag, "Reading from file");
                if (content.Length==0) {
                    Log.Fatal (Tag, "preset extra data file empty");
                }
            } else {
                File.WriteAllText ("/home/owner/share/preset_layer", content);
                Log.Info (Tag, "Write to file");
            }
            _MultiViewPresetExtraData = JsonConvert.DeserializeObject<JObject> (content);
            if (_MultiViewPresetExtraData == null || _MultiViewPresetExtraData["child"]==null) return;
            foreach (var child in _MultiViewPresetExtraData["child"]) {
                var mVData = JsonConvert.DeserializeObject<MultiviewDataDTO> (child.ToString ());
                _mvPresetExtaDataDTOs.Add(mVData);
            }
        }

        /// <summary>
        /// Fetches the saved multiview modes over whichever connection IPCSelector picks for
        /// "multiView", falling back to the cached saved_mode file. Each child becomes one
        /// MultiviewDataDTO.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SyncMVSavedMode() {
            Log.Info(Tag, "[[ mobilebffVersion " + mobilebffVersion + " ]]");
            _mvSavedDataDTOs = new List<MultiviewDataDTO>();
            string content = null;
            // For "multiView" this is the multiview connection when the multiscreen package
            // exists, and the main one otherwise. On builds other than "7.0" without both home
            // packages it is always the main one.
            IPCBase ipcIns = IPCSelector("multiView");
            if (ipcIns._connected == (int) IPCHandlingResult.SUCCESS) {
                try {
                    content = ipcIns.GetEdenData ("d/multiscreen.saved.layer@Saved");
                    Log.Error(Tag, "[mvSavemode ::] " + content);
                } catch (InvalidIOException) {
                    content = null;
                    Thread thread = new Thread (reconnectLogicMultiView);
                    thread.Start ();
                }
                catch(System.IO.IOException e) {
                    Log.Error (Tag, string.Format("File I/O Exception :  {0}",e));
                }
                catch (JsonException e) {
                    Log.Error(Tag, string.Format("JsonException {0}",e));
                }
                catch (Exception e) {
                    Log.Error(Tag, string.Format("Exception {0}",e));
                }
            } else if (ipcIns._connected == 0) {
                // Reconnects in the background. The cached file below supplies this call's data.
                Thread thread = new Thread (reconnectLogicMultiView);
                thread.Start ();
            }
            if ( null == content ) {
                content = File.ReadAllText ("/home/owner/share/saved_mode");
                Log.Info (Tag, "Reading from file [[ mobilebffVersion " + mobilebffVersion +" ]]");
                if (content.Length==0) {
                    Log.Fatal (Tag, "save mode file empty");
                }
            } else {
                File.WriteAllText ("/home/owner/share/saved_mode", content);
                Log.Info (Tag, "Write to file [[ mobilebffVersion " + mobilebffVersion +" ]]");
            }
            _MultiviewSavedData = JsonConvert.DeserializeObject<JObject> (content);
            if (_MultiviewSavedData == null || _MultiviewSavedData["child"]==null) return;
            foreach (var child in _MultiviewSavedData["child"]) {
                var mVData = JsonConvert.DeserializeObject<MultiviewDataDTO> (child.ToString ());
                _mvSavedDataDTOs.Add(mVData);
            }
        }

        /// <summary>
        /// Re-syncs the source layer on each call and maps it to ExtSources, recording both the
        /// normal and the power-off icon paths for GetResource.
        /// </summary>
        public List<ExtSources> GetExtSource ()
        {
            Log.Info(Tag, "[[ mobilebffVersion " + mobilebffVersion +" ]]");
            Log.Info (Tag, "GetExtSource Called.  ");
            SyncExSourceData ();
            var list = _sourceTileDTOs.ConvertAll<ExtSources> (source => new ExtSources {
                Id = source.Id, Title = source.Title,IconType=source.IconType ,IconPath = KeepTileIconPath(source.IconPath), CurrentSource = source.CurrentSource, PowerState = source.PowerState, PowerOffIconPath = KeepTileIconPath(source.PowerOffIconPath)});
            return list;
        }

        /// <summary>
        /// Every branch assigns a connection, so this never returns null. On "7.0": "source" gives
        /// main, "multiView" gives multiview if the multiscreen package exists and main otherwise,
        /// and any other value gives launcher. Other builds use the same table only when both home
        /// packages exist; otherwise every request goes to main.
        /// </summary>
        public IPCBase IPCSelector(string appOrSource) {
            IPCBase socketConn=null;
            Log.Info(Tag, " appOrSource " + appOrSource + "  ");
            Log.Info(Tag, "[[ mobilebffVersion " + mobilebffVersion +" ]]");
            Log.Info(Tag, " IPC Selector " + tzversion + "  ");
            if (tzversion!="7.0") {
                if (pkgHomeMedia!=null && pkgHomeSideBar!=null) {
                    if (appOrSource=="source") {
                        socketConn=_mobilebffIpc;
                    }
                    else if (appOrSource=="multiView") {
                        if(pkgMultiScreen!=null) {
                            socketConn=_mobilebffIpcMultiView;
                             Log.Info(Tag, string.Format(" [A] {0} ",socketConn));
                        } else {
                            socketConn=_mobilebffIpc;
                            Log.Info(Tag, string.Format(" [B]  {0} ",socketConn));
                        }
                    }
                    else {
                        socketConn=_mobilebffIpcLauncher;
                        Log.Info(Tag, string.Format(" [C]  {0} ",socketConn));
                    }
                } else {
                        socketConn=_mobilebffIpc;
                }
            }
            else if(tzversion=="7.0") {
                if (appOrSource=="source") {
                    socketConn=_mobilebffIpc;
                }
                else if (appOrSource=="multiView") {
                    if(pkgMultiScreen!=null) {
                        socketConn=_mobilebffIpcMultiView;
                        Log.Info(Tag, string.Format(" [A] {0} ",socketConn));
                    } else {
                        socketConn=_mobilebffIpc;
                        Log.Info(Tag, string.Format(" [B]  {0}",socketConn));
                    }
                }
                else {
                    socketConn=_mobilebffIpcLauncher;
                    Log.Info(Tag, string.Format(" [C]  {0} ",socketConn));
                }
            }
            return socketConn;
        }

        /// <summary>
        /// Sends the Id as the selected item on the connection chosen for appOrSource. A reply of
        /// "fail" gives RETRY, other exceptions give ERROR, and a _connected value other than 0 or
        /// SUCCESS gives RETRY. Every other path, including a disconnected connection, ends with
        /// SUCCESS.
        /// </summary>
        public int Launch(string Id, string appOrSource) {

            string result = "";
            Log.Info(Tag, "--- Launch  App Request : " + Id);
            IPCBase socketConn=IPCSelector(appOrSource);

            if(socketConn?._connected == (int) IPCHandlingResult.SUCCESS) {
                try {
                    result = socketConn.SetSelectedItem (Id);
                    if(result=="fail") {
                        Log.Info (Tag, " FAIL return  SetSelectedItem");
                        return (int) IPCHandlingResult.RETRY;
                    }
                }
                catch (InvalidIOException e) {
                    // Reconnects the main connection on this thread and retries once if the
                    // selected connection now reports SUCCESS. The retry is inside the catch, so a
                    // second failure throws to the caller.
                    Log.Error (Tag, string.Format("Exception Init again {0}",e));
                    _retryCount = 0;
                    Dispose();
                    Init(_ipcReady, false);
                    if(socketConn._connected == (int) IPCHandlingResult.SUCCESS) {
                        result = socketConn.SetSelectedItem (Id);
                        if(result=="fail") {
                            Log.Info (Tag, " FAIL return  SetSelectedItem");
                            return (int) IPCHandlingResult.RETRY;
                        }
                    }
                }
                catch (Exception e) {
                    Log.Error(Tag, string.Format("Exception {0}",e));
                    return (int) IPCHandlingResult.ERROR;
                }
            } else if (socketConn?._connected == 0) {
                // Only the launcher and main connections get a background reconnect here, and
                // control then reaches the final return with SUCCESS.
                if(socketConn == _mobilebffIpcLauncher) {
                    Thread thread = new Thread (reconnectLogicLauncher);
                    thread.Start ();
                }
                else if(socketConn == _mobilebffIpc) {
                    Thread thread = new Thread (reconnectLogic);
                    thread.Start ();
                }
            } else {
                // Reached when _connected is neither 0 nor SUCCESS. IPCSelector never returns
                // null, so the null-conditional checks do not lead here.
                Log.Error(Tag, " Here mobile sent launch again");
                return (int)IPCHandlingResult.RETRY;
            }
            return (int) IPCHandlingResult.SUCCESS;
        }

        /// <summary>
        /// Preview and app tiles both go over the "app" route, which is the launcher connection
        /// whenever IPCSelector uses its full table.
        /// </summary>
        public int LaunchPreviewTile(string id)
        {
            return Launch(id,"app");
        }
        /// <summary>
        /// Source tiles go over the main connection on every build.
        /// </summary>
        public int LaunchSourceTile(string id)
        {
            return Launch(id,"source");
        }

        /// <summary>
        /// Parses the input indices from the Id the same way GetFunctionTiles does; for example,
        /// "...HDMI1/2" gives 1 and 2. There is no catch here, so an Id without digits around '/'
        /// still works, but one without '/' throws to the caller.
        /// </summary>
        public int LaunchFunctionTile(string id)
        {
            int hdmiIndex=0;
            int mbrIndex= 0;
            var indexSlash = id.LastIndexOf("/");
            Log.Info(Tag, "[[ mobilebffVersion " + mobilebffVersion +" ]]");
            if (char.IsDigit(id[indexSlash - 1]))
            {
                hdmiIndex = id[indexSlash - 1] - '0';
            }
            if (char.IsDigit(id[indexSlash + 1]))
            {
                mbrIndex = id[indexSlash + 1] - '0';
            }
            var functionData = new JObject
                {
                    { "callID", "__function_layer__" },
                    { "hdmiIndex", hdmiIndex },
                    { "mbrIndex", mbrIndex },
                    { "requestId", id }
                };
            // The JSON text itself is sent as the selected item over the source route, carrying
            // the original Id as requestId.
            return Launch(functionData.ToString(),"source");
        }

        public int LaunchAppTile(string id)
        {
            return Launch(id,"app");
        }

        /// <summary>
        /// Re-syncs and maps the recent tiles, whose list is empty whenever the main connection is
        /// up.
        /// </summary>
        public List<MobileBFF.Domain.Apps.Model.AppTile> GetRecentAppTiles()
        {
            SyncRecentAppTileData();
            return GetAppTiles(_recentAppTileDTOs);
        }

        /// <summary>
        /// Re-syncs and maps the recommended tiles, whose list is empty whenever the main
        /// connection is up.
        /// </summary>
        public List<MobileBFF.Domain.Apps.Model.AppTile> GetRecommendedAppTiles()
        {
            SyncRecommendAppTileData();
            return GetAppTiles(_recommendAppTileDTOs);
        }

        /// <summary>
        /// Re-syncs and maps preset entries to MultiviewData, keeping only Id, Title and
        /// Extra_Data.
        /// </summary>
        public List<MultiviewData> GetMultiViewPresetExtraData() {
            SyncMVPresetExtraData();
            var list = _mvPresetExtaDataDTOs.ConvertAll<MultiviewData>(data => new MultiviewData {Id = data.Id, Title = data.Title,Extra_Data=data.Extra_Data});
            return list;
        }

        /// <summary>
        /// Re-syncs the saved modes and maps them the same way as the preset entries.
        /// </summary>
        public List<MultiviewData> GetMultiViewSavedMode() {
            Log.Info (Tag, "GetMultiViewSavedMode Called.  ");
            SyncMVSavedMode();
            var list = _mvSavedDataDTOs.ConvertAll<MultiviewData>(data => new MultiviewData {Id = data.Id, Title = data.Title,Extra_Data=data.Extra_Data});
            return list;
        }

        /// <summary>
        /// Saved modes launch over the "multiView" route, so Launch's InvalidIOException path
        /// disposes and reconnects the main connection, not the multiview one.
        /// </summary>
        public int LaunchSavedMode(String id) {
            return Launch(id, "multiView");
        }

        /// <summary>
        /// Each of these three getters passes the key straight to the matching custom getter in
        /// Config.system_info and returns its value unchanged.
        /// </summary>
        public int GetSystemInfoInt(string key)
        {
            Log.Info(Tag, "GetSystemInfoInt Called.: " + key + "  ");
            return Config.system_info.GetCustomInt(key);
        }

        public bool GetSystemInfoBoolean(string key)
        {
            Log.Info(Tag, "GetSystemInfoBoolean Called.: " + key + "  ");
            return Config.system_info.GetCustomBoolean(key);
        }

        public string GetSystemInfoString(string key)
        {
             Log.Info (Tag, "GetSystemInfoString Called.: " + key + "  ");
            return Config.system_info.GetCustomString (key);
        }
        
        /// <summary>
        /// Builds one entry per requested item, with metadata looked up by targetAppId. The count
        /// argument is not read. An exception stops the loop, and the entries built so far are
        /// returned, so a null keyNames gives an empty list.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public List<MultiNFTData> GetMultiNFTData(string count, List<MultiNFTData> keyNames) {
            List<MultiNFTData> dataList = new List<MultiNFTData>();
            Log.Info (Tag, "[[ mobilebffVersion " + mobilebffVersion +" ]]");
            try {
                    foreach (MultiNFTData item in keyNames) {
                        _multiNTFDTOs = new MultiNFTData();
                        Log.Info (Tag, " NFTs ID :: " + item.targetAppId + " ");
                        _multiNTFDTOs.targetAppId = item.targetAppId;
                        _multiNTFDTOs.data= ContentDBAPI.GetPreviewMetadata(item.targetAppId);
                        Log.Info (Tag, " NFTs Data :: " + _multiNTFDTOs.data + " ");
                        dataList.Add(_multiNTFDTOs);
                    }
            } catch (Exception e) {
                    Log.Error(Tag, string.Format("Exception {0}",e));
            }
            Log.Info (Tag, string.Format(" Request Answered :: {0} ", dataList.Count));
            return dataList;
        }

        /// <summary>
        /// Builds a JSON object that echoes entry_count as given, plus one object per key with a
        /// recognised type. For example, key "x" of type "i" yields {"key":"x","key_value_i":5}
        /// when the lookup returns 5. Keys of any other type are left out, so the array can hold
        /// fewer entries than entry_count.
        /// </summary>
        public string GetSystemInfoValues(int entry_count, List<SystemInfoValues> keyNames)
        {
            JArray keyValues = new JArray();
            JObject item;
            JObject jsonObject = new JObject();
            foreach (SystemInfoValues Itemkey in keyNames)
            {
                Log.Info(Tag, " item " + Itemkey.key + " ::   " + Itemkey.key_type + "  ");
                switch (Itemkey.key_type)
                {
                    case "s":
                        item = new JObject
                        {
                            { "key", Itemkey.key },
                            { "key_value_s", Config.system_info.GetCustomString(Itemkey.key) }
                        };
                        keyValues.Add(item);
                        break;
                    case "i":
                        item = new JObject
                        {
                            { "key", Itemkey.key },
                            { "key_value_i", Config.system_info.GetCustomInt(Itemkey.key) }
                        };
                        keyValues.Add(item);
                        break;
                    case "b":
                        item = new JObject
                        {
                            { "key", Itemkey.key },
                            { "key_value_b", Config.system_info.GetCustomBoolean(Itemkey.key) }
                        };
                        keyValues.Add(item);
                        break;
                }
            }
            jsonObject.Add("entry_count", entry_count);
            jsonObject.Add("key_names", keyValues);
            Log.Info(Tag, "GetSystemInfoString Called.: " + jsonObject.ToString() + "  ");
            return jsonObject.ToString();
        }


        /// <summary>
        /// Writes the value to the illumination Vconf key and then launches the projector settings
        /// application. The launch result is not checked, so true only means neither step threw.
        /// </summary>
        public bool SetLuxInfo(string val)
        {
            try
            {
                Log.Info(Tag, "SetLuxInfo Called.: " + val + "  ");
                Vconf.SetString("memory/sensor/mobile/illumination", val);
                LaunchProjectorSetting();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            
        }

        /// <summary>
        /// Launches the projector settings application with "launchby" set to "mobile-brightness"
        /// and registers AppControlReplyCB for the reply. It returns false if ExtraData is null or
        /// the send throws.
        /// </summary>
        private bool LaunchProjectorSetting()
        {
            Log.Info(Tag, "LaunchProjectorSetting Called.  ");
            try
            {
                appControl = new AppControl();
                if (appControl.ExtraData == null)
                {
                    Log.Info(Tag, "appControl.ExtraData is null, return false");
                    return false;
                }
                appControl.ApplicationId = "com.quavilor.tv.projectorsetting";
                appControl.ExtraData.Add("launchby", "mobile-brightness");
                // The launch is asynchronous: true means the request was sent, and its outcome
                // arrives later in AppControlReplyCB.
                AppControl.SendLaunchRequest(appControl, AppControlReplyCB);
            }
            catch (Exception e)
            {
                Log.Error(Tag, string.Format("Exception {0}", e));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads ReqType and ResResult from the reply and logs whether the launch succeeded.
        /// Nothing is returned to the caller of SetLuxInfo.
        /// </summary>
        private void AppControlReplyCB(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            if (replyRequest != null && replyRequest.ExtraData != null)
            {
                string reqType = replyRequest.ExtraData.Get<string>("ReqType");
                string resResult = replyRequest.ExtraData.Get<string>("ResResult");
                JObject jsonObject = new JObject();
                if (result == AppControlReplyResult.Succeeded)
                {
                    Log.Info(Tag, "LaunchProjectorSetting Success.  ");
                }
                else
                {
                    Log.Info(Tag, "LaunchProjectorSetting fail.  ");
                }
            }
            else
            {
                Log.Info(Tag, "replyRequest and replyRequest.ExtraData is null");
            }
        }

        /// <summary>
        /// Always returns an object with targetAppId set. If the metadata lookup throws, data keeps
        /// its default value and the exception is only logged.
        /// </summary>
        public AmbientNFTData GetAmbientNFTData(MobileBFF.Domain.Apps.Model.AppTile appTile)
        {
            _ambientDataDTOs = new AmbientNFTData();
            Log.Info(Tag, "appTile.Id - " + appTile.Id + " -");
            _ambientDataDTOs.targetAppId = appTile.Id;
            try
            {
               
                    _ambientDataDTOs.data = ContentDBAPI.GetPreviewMetadata(appTile.Id);
                    Log.Info (Tag, " NFT data " + _ambientDataDTOs.data + " ");
            }
            catch (Exception e)
            {
                Log.Error(Tag, string.Format("Exception {0}", e));
            }
            return _ambientDataDTOs;
        }

        /// <summary>
        /// Uses Title as the status: "ok" when the common preview launch returns without throwing,
        /// and "fail" otherwise. Id is set only once the try block has begun.
        /// </summary>
        public MobileBFF.Domain.Apps.Model.AppTile LaunchNFTAppTile(string launchTileID, string actionPlayUrl)
        {
            MobileBFF.Domain.Apps.Model.AppTile nftAppTile = new MobileBFF.Domain.Apps.Model.AppTile();
            nftAppTile.Title = "fail";
            try
            {
                Log.Info(Tag, "launching app tiles " + launchTileID);
                nftAppTile.Id = launchTileID;
                Log.Info(Tag, "actionPlayUrl " + actionPlayUrl);
                Tizen.TV.Service.CoBA.Core.Util.AppLauncher.LaunchCommonPreview(launchTileID, actionPlayUrl);
                nftAppTile.Title = "ok";
            }
            catch (Exception e)
            {
                Log.Error(Tag, string.Format("Exception {0}", e));
                nftAppTile.Title = "fail";
            }
            return nftAppTile;
        }
    }
}
