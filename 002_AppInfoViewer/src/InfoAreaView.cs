/*
 * Builds the lower information panel of the viewer: title and value labels, two On/Off radio pairs
 * and a DebugInfo button, all placed inside an inner infoView. Values come from system config,
 * Vconf keys and a launch request to an update client, whose reply fills the SES labels. A file
 * watcher and app launch and terminate events track the built-in upgrader. Watcher and Vconf
 * callbacks are posted through the SynchronizationContext captured at construction before they
 * touch labels. Return on DebugInfo opens a diagnostics popup; bPopup records that it is open so
 * focus goes back to it, and Back disposes it.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.DownloadableApplications.ComSS;
using Tizen.TV.System;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.NUI;

using Log = Tizen.Log;

namespace AppInfoViewer
{
    class InfoAreaView : View
    {
        /// <summary>
        /// Size of both radio-item arrays and their loop bounds; CreateButtonItem sets Text and
        /// Name for indices 0 and 1 directly, so the value has to stay 2 for those assignments to
        /// stay in range and cover every item.
        /// </summary>
        private static readonly int NUM_ENABLE_OPTION = 2;
        /// <summary>
        /// Prefixes shown in downloadInfoText and installInfoText, e.g. "Downloading: -" while the
        /// upgrader runs and no id has been read yet.
        /// </summary>
        private static readonly string DOWNLOAD_INFO_PREFIX = "Downloading";
        private static readonly string INSTALL_INFO_PREFIX = "Installing";

        /// <summary>
        /// Cast directly from the integer config value read for the Server Type label, so 0, 1 and
        /// 2 map to these names in order; any other integer prints as its number, because
        /// Enum.ToString falls back to the numeric value for undefined members.
        /// </summary>
        enum InfolinkServerType
        {
            OPERATING,
            DEVELOPMENT,
            DEVELOPING
        }

        /// <summary>
        /// Tracked state of the built-in upgrader package; its name is written verbatim into
        /// inUpgradeText, and UpdatePackageInfo ignores updates unless it is Running.
        /// </summary>
        enum UpgraderType
        {
            Ready,
            Running
        }

        /// <summary>
        /// Set when the debug info popup opens and cleared when Back closes it; ViewFocusGained
        /// reads it to send focus back to the popup instead of leaving it on a radio item.
        /// </summary>
        public bool bPopup = false;

        private View infoView;
        private View helpView;
        public TextLabel serverTypeText;
        public TextLabel infolinkText;
        public TextLabel fwkVersionText;
        public TextLabel sesVersionText;
        public TextLabel sesApiLevelText;
        public TextLabel appSyncStatus;
        public TextLabel inUpgradeText;
        public TextLabel downloadInfoText;
        public TextLabel installInfoText;

        /// <summary>
        /// Index 0 is On and 1 is Off; which one is checked mirrors the server-upgrade Vconf flag
        /// read in SetCurrentState.
        /// </summary>
        private RadioButtonGroup serverEnabledItemGroup;
        private RadioItem[] serverEnabledItems;

        /// <summary>
        /// Target application id for the launch request in GetSESInfo; the reply supplies the SES
        /// version and API level.
        /// </summary>
        private static readonly string SES_APPID = "com.quavilor.tizen.update-client";
        /// <summary>
        /// Index 0 is On and 1 is Off; the checked item follows a marker file in
        /// SetWASAppAutoUpdateCurrentState.
        /// </summary>
        private RadioButtonGroup WASAppAutoUpdateItemGroup;
        private RadioItem[] WASAppAutoUpdateItems;

        /// <summary>
        /// Watches the single file named by ComDef.DOWNLOADING_INFO_NAME; its contents become the
        /// downloading id shown in downloadInfoText.
        /// </summary>
        private FileSystemWatcher fileSystemWatcher;
        /// <summary>
        /// Captured from the constructing thread's context when the view is created; watcher and
        /// Vconf callbacks post through it, so their label updates run on that thread rather than
        /// on the thread that raised the callback.
        /// </summary>
        private readonly SynchronizationContext mainContext = SynchronizationContext.Current;
        /// <summary>
        /// Initialised from ApplicationManager.IsRunning in CreateInfoText, then switched by the
        /// launch and terminate handlers.
        /// </summary>
        private UpgraderType upgraderType;
        /// <summary>
        /// Non-null only while the DebugInfo popup is open; the Back handler disposes it and sets
        /// it to null.
        /// </summary>
        public Popup popupCtr;
        public Popup WASDebugInfoPopupCtr;
        public Tizen.TV.NUI.Button WASDebugInfobutton;

        public InfoAreaView()
        {
            Name = "infoArea View";

            BackgroundColor = Color.Transparent;
            Position2D = new Position2D(0, 0);
            Size2D = new Size2D(ComData.INFOAREA_W, ComData.INFOAREA_H);
            Focusable = true;

            // The inner panel starts just below the title and list areas and is inset 20 pixels on
            // each side, so it is 40 narrower than this view; its height is INFOAREA_H minus 50.
            infoView = new View()
            {
                BackgroundColor = new Color(0.75f, 0.74f, 0.74f, 0.8f),
                Position2D = new Position2D(20, ComData.TITLEAREA_H+ComData.LISTAREA_H),
                Size2D = new Size2D(ComData.INFOAREA_W-40, ComData.INFOAREA_H-20-30),
                Focusable = true,
            };
            Add(infoView);

            // The help strip sits 165 pixels below infoView's top edge, at the same 20-pixel
            // inset, and takes no focus.
            helpView = new HelpView()
            {
                Position2D = new Position2D(20, ComData.TITLEAREA_H+ComData.LISTAREA_H+165),
                Size2D = new Size2D(ComData.INFOAREA_W-40, 40),
                Focusable = false,
            };
            Add(helpView);

            // On focus gain, focus is redirected to a radio item or to the open popup; the Up key
            // moves focus out of this view.
            FocusGained += ViewFocusGained;
            KeyEvent += ViewKeyEvent;

            // infoView must already be added here, since every label is added to it; the labels
            // must exist before GetSESInfo, because the reply writes to sesVersionText and
            // sesApiLevelText.
            CreateInfoText();
            GetSESInfo();

            // Registered last because the launch, terminate and file watcher handlers write to
            // inUpgradeText, downloadInfoText and installInfoText created above.
            RegisterEventHandler();
        }

        ~InfoAreaView()
        {
            // Detaches the upgrader-tracking handlers and disposes the watcher when the object is
            // finalized.
            UnregisterEventHandler();
        }

        private void RegisterEventHandler()
        {
            // Every launch and terminate event arrives here; the handlers filter by package id so
            // that only the upgrader changes the labels.
            TriggerAdapter.Instance.ApplicationLaunchedHandler += ApplicationLaunched;
            TriggerAdapter.Instance.ApplicationTerminatedHandler += ApplicationTerminated;

            fileSystemWatcher = new FileSystemWatcher(ComDef.INFO_FOLDER_PATH);
            // The filter narrows events to the one info file; Changed and Deleted share a handler
            // that tells them apart by ChangeType, and Created and Renamed are not subscribed.
            fileSystemWatcher.Filter = ComDef.DOWNLOADING_INFO_NAME;
            fileSystemWatcher.Changed += OnFileSystemChanged;
            fileSystemWatcher.Deleted += OnFileSystemChanged;
            fileSystemWatcher.EnableRaisingEvents = true;
            fileSystemWatcher.IncludeSubdirectories = false;
        }

        private void UnregisterEventHandler()
        {
            TriggerAdapter.Instance.ApplicationLaunchedHandler -= ApplicationLaunched;
            TriggerAdapter.Instance.ApplicationTerminatedHandler -= ApplicationTerminated;

            // The null-conditional call does nothing when the watcher was never created or was
            // already cleared, and nulling it makes a second call a no-op too.
            fileSystemWatcher?.Dispose();
            fileSystemWatcher = null;
        }

        /// <summary>
        /// Asks the update client for its info by sending a launch request whose extra data carries
        /// the getInfo key; the answer arrives asynchronously in AppLaunched, and a launch failure
        /// is only logged, leaving the SES labels at "-".
        /// </summary>
        private void GetSESInfo() {
            AppControl ac = new AppControl();
            ac.ApplicationId = SES_APPID;
            // If ExtraData is null the Add is skipped and the request goes out without the key.
            ac.ExtraData?.Add("getInfo", "getInfo");
            try {
                AppControl.SendLaunchRequest(ac, AppLaunched);
            }
            catch (Exception e) {
                Log.Info(ComDef.LOG_TAG, e.Message);
            }
        }

        /// <summary>
        /// Runs on mainContext's thread via Post; obj is the boxed WatcherChangeTypes forwarded by
        /// OnFileSystemChanged.
        /// </summary>
        private void OnFileSystemChangedPostCallback(object obj)
        {
            var type = (WatcherChangeTypes)obj;
            Log.Info(ComDef.LOG_TAG, $"type: {type}");
            if (type == WatcherChangeTypes.Changed)
            {
                try
                {
                    // The path is built by plain concatenation, so the folder constant has to end
                    // with a separator to name the watched file; the whole file content, newlines
                    // included, becomes the shown id.
                    string id = File.ReadAllText(ComDef.INFO_FOLDER_PATH+ComDef.DOWNLOADING_INFO_NAME);
                    Log.Info(ComDef.LOG_TAG, $"id: {id}");
                    downloadInfoText.Text = $"{DOWNLOAD_INFO_PREFIX}: {id}";
                }
                catch (IOException e)
                {
                    Log.Info(ComDef.LOG_TAG, e.Message);
                }
            }
            else if (type == WatcherChangeTypes.Deleted) {
                // A deleted file means no current download, so the label shows the prefix with
                // "-".
                downloadInfoText.Text = $"{DOWNLOAD_INFO_PREFIX}: -";
            }
        }

        /// <summary>
        /// Raised on a watcher thread; only the change type is forwarded, and the file is read
        /// later in the posted callback.
        /// </summary>
        private void OnFileSystemChanged(object source, FileSystemEventArgs args)
        {
            mainContext.Post(OnFileSystemChangedPostCallback, args.ChangeType);
        }

        /// <summary>
        /// Reply callback for GetSESInfo. Each key is applied independently, so a reply with only
        /// sesV updates the version and leaves the API level at "-"; a reply without extra data
        /// changes nothing.
        /// </summary>
        private void AppLaunched(AppControl launchReqest, AppControl replyRequest, AppControlReplyResult result)
        {
            if (replyRequest.ExtraData == null) 
                return;

            if (replyRequest.ExtraData.TryGet("sesV", out string sesVersion))
            {
                Log.Info(ComDef.LOG_TAG, "SES version: " + sesVersion);
                sesVersionText.Text = sesVersion;
            }
            if (replyRequest.ExtraData.TryGet("sesApiLevel", out string sesApiLevel))
            {
                Log.Info(ComDef.LOG_TAG, "SES api level: " + sesApiLevel);
                sesApiLevelText.Text = sesApiLevel;
            }
        }

        private void OnAppSyncStatusChangedPostCallback(object obj)
        {
            // Re-reads the boot status and maps it as CreateInfoText does: 8 gives Done, below 3
            // gives Not Start, and anything else (3 to 7, or above 8) gives Running. Each branch
            // also checks the current text, so the label is assigned only when the shown value
            // changes; e.g. status 5 while showing Running leaves it alone.
            int status = 0;
            Vconf.GetInt("memory/was/boot_status", out status);
            if (8 == status && "Done" != appSyncStatus.Text)
            {
                appSyncStatus.Text = "Done";
            }
            else if (3 > status && "Not Start" != appSyncStatus.Text)
            {
                appSyncStatus.Text = "Not Start";
            }
            else if (8 != status && 3 <= status && "Running" != appSyncStatus.Text)
            {
                appSyncStatus.Text = "Running";
            }
        }

        /// <summary>
        /// Vconf key-change callback registered in CreateInfoText; it only posts the refresh to
        /// mainContext, and the posted argument is ignored by the callback.
        /// </summary>
        public void AppSyncStatusChanged(System.IntPtr node, System.IntPtr userData)
        {
            mainContext.Post(OnAppSyncStatusChangedPostCallback, (System.IntPtr)0);
        }

        /// <summary>
        /// Lays out three columns of titles at x 5, 700 and 1300, with rows 35 pixels apart (y 5,
        /// 40, 75, 110); value labels are then placed at hand-tuned x offsets so they sit after
        /// each title's text.
        /// </summary>
        private void CreateInfoText()
        {
            CreateInfoText("- BuiltIn Server Upgrade Enabled: ", new Position2D(5, 5), true);
            CreateInfoText("- Server Type: ", new Position2D(5, 40), true);
            CreateInfoText("- Built-in App Upgrader State: ", new Position2D(5, 75), true);
            CreateInfoText("- WAS App Auto Update: ", new Position2D(5, 110), true);

            CreateInfoText("- Infolink Version: ", new Position2D(700, 5), true);
            CreateInfoText("- C# Framework Version: ", new Position2D(700, 40), true);
            CreateInfoText("- SES Version: ", new Position2D(700, 75), true);
            CreateInfoText("- SES API Level: ", new Position2D(700, 110), true);

            CreateInfoText("- AppSync: ", new Position2D(1300, 5), true);

            // Read once; a later change of the CCC value is not reflected in the label.
            InfolinkServerType serverType = (InfolinkServerType)Config.system_info.GetInt(Config.SystemInfoKeye.CCC);
            serverTypeText = CreateInfoText(serverType.ToString(), new Position2D(165, 40));
            infolinkText = CreateInfoText(ComUtils.GetInfoLink(), new Position2D(900, 5));
            fwkVersionText = CreateInfoText(ComUtils.GetFwVersion(), new Position2D(980, 40));
            // Placeholders until AppLaunched receives the SES reply.
            sesVersionText = CreateInfoText("-", new Position2D(855, 75));
            sesApiLevelText = CreateInfoText("-", new Position2D(880, 110));

            int status = 0;
            // The status is read once for the initial text, and a change notification is
            // registered so AppSyncStatusChanged can refresh the label later.
            Vconf.GetInt("memory/was/boot_status", out status);
            Vconf.NotifyKeyChanged("memory/was/boot_status", AppSyncStatusChanged, System.IntPtr.Zero);
            string strStatus;
            // Same mapping as OnAppSyncStatusChangedPostCallback; e.g. status 3 shows Running and
            // 2 shows Not Start.
            if (8 == status)
                strStatus = "Done";
            else if (3 > status)
                strStatus = "Not Start";
            else
                strStatus = "Running";
            appSyncStatus = CreateInfoText(strStatus, new Position2D(1430, 5));

            // Initial upgrader state; from here on ApplicationLaunched and ApplicationTerminated
            // switch it.
            bool isRunning = ApplicationManager.IsRunning(ComDef.UPGRADER_PACKAGE_ID);
            upgraderType = (isRunning == false) ? UpgraderType.Ready : UpgraderType.Running;
            inUpgradeText = CreateInfoText(upgraderType.ToString(), new Position2D(335, 75));
            // Both start empty; the launch handler, the file watcher and UpdatePackageInfo fill
            // them later.
            downloadInfoText = CreateInfoText("", new Position2D(450, 75));
            installInfoText = CreateInfoText("", new Position2D(450, 115));

            // Radio items are placed on the title rows after the labels exist; e.g. the server
            // On/Off pair sits at x 380 and 480 on the first row.
            CreateButtonItem();
        }

        /// <summary>
        /// Creates a 40-pixel-high, left-aligned label at the given position inside infoView.
        /// Titles are underlined and use the title font style, while values use the info style; the
        /// label is returned so callers can keep value labels and update them later.
        /// </summary>
        private TextLabel CreateInfoText(string text, Position2D position, bool title=false)
        {
            TextLabel newText = new TextLabel() {
                HorizontalAlignment = HorizontalAlignment.Begin,
                VerticalAlignment = VerticalAlignment.Center,
                Text = text,
                PointSize = 40.0f,
                SizeHeight = 40,
                Position2D = position,
            };
            if (title)
            {
                newText.UnderlineEnabled = true;
                Style.SetFontStyle(newText, FontStyle.R_BLACKTEXT_TITLEITEM);
            }
            else
            {
                Style.SetFontStyle(newText, FontStyle.R_BLACKTEXT_INFO);
            }
            infoView.Add(newText);
            return newText;
        }

        /// <summary>
        /// Builds the two On/Off radio pairs and the DebugInfo button, links them into one
        /// left/right focus ring, then sets the checked items and whether the server pair is
        /// usable.
        /// </summary>
        private void CreateButtonItem()
        {
            serverEnabledItemGroup = new RadioButtonGroup();
            serverEnabledItems = new RadioItem[NUM_ENABLE_OPTION];

            // Each item is 90 wide and the next starts 100 further right, leaving a 10-pixel gap:
            // the first pair sits at x 380 and 480 on y 5.
            int nextPosX = 380, nextPosY = 5;
            for (int i = 0; i < NUM_ENABLE_OPTION; i++)
            {
                serverEnabledItems[i] = new RadioItem(RadioItemStyle.GetAttributes())
                {
                    Size = new Tizen.NUI.Size(90, 40, 0),
                    Position = new Position(nextPosX, nextPosY, 0),
                };
                infoView.Add(serverEnabledItems[i]);
                // Grouping makes the two items mutually exclusive, so checking one unchecks the
                // other.
                serverEnabledItemGroup.Add(serverEnabledItems[i]);
                nextPosX += 100;
            }
            serverEnabledItems[0].Text = " On";
            serverEnabledItems[1].Text = " Off";
            serverEnabledItems[0].Name = "serverEnabledItems";
            serverEnabledItems[1].Name = "serverEnabledItems";

            WASAppAutoUpdateItemGroup = new RadioButtonGroup();
            WASAppAutoUpdateItems = new RadioItem[NUM_ENABLE_OPTION];

            // The second pair sits on the WAS App Auto Update row, at x 300 and 400 on y 110.
            nextPosX = 300; nextPosY = 110;
            for (int i = 0; i < NUM_ENABLE_OPTION; i++)
            {
                WASAppAutoUpdateItems[i] = new RadioItem(RadioItemStyle.GetAttributes())
                {
                    Size = new Tizen.NUI.Size(90, 40, 0),
                    Position = new Position(nextPosX, nextPosY, 0),
                };
                infoView.Add(WASAppAutoUpdateItems[i]);
                WASAppAutoUpdateItemGroup.Add(WASAppAutoUpdateItems[i]);
                nextPosX += 100;
            }
            WASAppAutoUpdateItems[0].Text = " On";
            WASAppAutoUpdateItems[1].Text = " Off";
            WASAppAutoUpdateItems[0].Name = "WASAppAutoUpdateItems";
            WASAppAutoUpdateItems[1].Name = "WASAppAutoUpdateItems";

                // The DebugInfo button sits at the right end of the last row; its own key handler
                // moves focus and opens the popup on Return.
                Tizen.TV.NUI.Button debugInfo = new Tizen.TV.NUI.Button("C_ButtonBasic_WhiteText")
                {
                    Size = new Tizen.NUI.Size(170, 40, 0),
                    BackgroundColor = new Color(0.75f, 0.74f, 0.74f, 0.8f),
                    Text = "DebugInfo",
                    Focusable = true,
                    Position = new Tizen.NUI.Position(1500, 110, 0),
                };
                debugInfo.KeyEvent += DebugInfoButtonKeyPressed;
                infoView.Add(debugInfo);

                // The left/right links form a closed ring: server On, server Off, WAS On, WAS Off,
                // DebugInfo, then back to server On; e.g. Right on DebugInfo lands on server On,
                // and Left on server On lands on DebugInfo.
                serverEnabledItems[0].LeftFocusableView = debugInfo;
                serverEnabledItems[0].RightFocusableView = serverEnabledItems[1];
                serverEnabledItems[1].LeftFocusableView = serverEnabledItems[0];
                serverEnabledItems[1].RightFocusableView = WASAppAutoUpdateItems[0];
                WASAppAutoUpdateItems[0].LeftFocusableView = serverEnabledItems[1];
                WASAppAutoUpdateItems[0].RightFocusableView = WASAppAutoUpdateItems[1];
                WASAppAutoUpdateItems[1].LeftFocusableView = WASAppAutoUpdateItems[0];
                WASAppAutoUpdateItems[1].RightFocusableView = debugInfo;
                debugInfo.LeftFocusableView = WASAppAutoUpdateItems[1];
                debugInfo.RightFocusableView = serverEnabledItems[0];

            // Must run after the items exist; SetCurrentState may make the server pair
            // unfocusable, which ViewFocusGained checks.
            SetCurrentState();
            SetWASAppAutoUpdateCurrentState();
        }

        /// <summary>
        /// Adds a WASDebugInfo button into the DebugInfo popup and focuses it, so popupCtr must
        /// already exist; Return on that button opens the WAS popup.
        /// </summary>
        private void AddWASDebugInfo()
        {
            WASDebugInfobutton = new Tizen.TV.NUI.Button("C_ButtonBasic_WhiteText")
            {
                Size = new Tizen.NUI.Size(170, 40, 0),
                BackgroundColor = new Color(0.75f, 0.74f, 0.74f, 0.8f),
                Text = "WASDebugInfo",
                Focusable = true,
                Position = new Tizen.NUI.Position(150, 850, 0),
            };
            Log.Info(ComDef.LOG_TAG, "1");

            WASDebugInfobutton.KeyEvent += WASDebugInfoButtonKeyPressed;
            Log.Info(ComDef.LOG_TAG, "2");

            popupCtr.Add(WASDebugInfobutton);
            Log.Info(ComDef.LOG_TAG, "3");

            FocusManager.Instance.SetCurrentFocusView(WASDebugInfobutton);
            Log.Info(ComDef.LOG_TAG, "4");
        }

        /// <summary>
        /// Opens a second popup added to this view and focuses it; its key handler disposes it on
        /// Back and returns focus to popupCtr.
        /// </summary>
        private void WASDebugInfoPopup()
        {
            Log.Info(ComDef.LOG_TAG, "WASDebugInfoPopup");

            WASDebugInfoPopupCtr = new Popup("C_PopupBasic_WhiteRight");
            Add(WASDebugInfoPopupCtr);

            WASDebugInfoPopupCtr.Size = new Size(1000, 1000, 0);
            WASDebugInfoPopupCtr.TitleText = "WASDebugInfo";
            WASDebugInfoPopupCtr.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;

            string strDebugInfo = "[1] was1 : " +
            "\n" + "[2] was2 : ";

            TextLabel textLabel = new TextLabel
            {
                Text = strDebugInfo,
                TextColor = Color.White,
                PointSize = 20,
                Position = new Position(120, 150, 0),
                MultiLine = true,
            };
            WASDebugInfoPopupCtr.Add(textLabel);

            WASDebugInfoPopupCtr.Focusable = true;
            WASDebugInfoPopupCtr.KeyEvent += WASDebugInfoPopupKeyEvent;
            FocusManager.Instance.SetCurrentFocusView(WASDebugInfoPopupCtr);
        }

        /// <summary>
        /// Collects diagnostic values from Vconf, system config, the app database, WAS config
        /// queries and the ComSS API into three text columns: device and service info, app group
        /// list state, and the server preinstall list. It then focuses the popup and sets bPopup,
        /// so focus comes back to it whenever the view regains focus.
        /// </summary>
        private void DebugInfoPopup()
        {
            popupCtr = new Popup("C_PopupBasic_WhiteRight");
            Add(popupCtr);

            popupCtr.Size = new Size(1800, 1000, 0);
            popupCtr.TitleText = "Information";
            popupCtr.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            popupCtr.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;

            // An empty value shows nothing, "tv_ok" shows Y, and anything else shows N with the
            // raw value in parentheses, e.g. N(abc).
            string blockedSerial = Vconf.GetString("db/tv-viewer/blocked_serial");
            string strNormalTV = "";
            if ("" == blockedSerial) {
                strNormalTV = "";
            } else if ("tv_ok" == blockedSerial) {
                strNormalTV = "Y";
            } else {
                strNormalTV = "N(" + blockedSerial + ")";
            }

            // Shows ON only when the marker file exists.
            string strFastBoot = File.Exists("/tmp/FACTORY_PRODCUTION") ? "ON" : "OFF";

            string strEpopApp = Config.system_info.GetCustomString("com.quavilor/featureconf/epop.webid");
            string strEpopVersion = string.Empty;
            string strEpopInfo = string.Empty;
            // One AppDB instance serves both the epop and emanual version lookups; a failed lookup
            // is logged and leaves the version empty.
            AppDB appDB = new AppDB();
            try
            {
                strEpopVersion = appDB.GetDownloadableApp(strEpopApp).Version;
            }
            catch
            {
                Tizen.Log.Info(ComDef.LOG_TAG, "GetDownloadableApp return fail");
            }

            // When the app id is NONE, the config log is not queried and the fallback text built
            // below is used.
            if ("NONE" != strEpopApp)
            {
                string strWASDBAPILog = string.Empty;
                Interop.WASDBAPI.WASInnerGetConfigInfo("RESERVED_13", out strWASDBAPILog);

                Tizen.Log.Info(ComDef.LOG_TAG, "call WASINNERTEST end");
                Tizen.Log.Info(ComDef.LOG_TAG, strWASDBAPILog);

                // Takes the text after the app id, from the first '@' up to the first '#', or to
                // the end if there is no '#'; e.g. a remainder of "app@A1#other" yields "A1".
                // Without an '@', IndexOf returns -1, so the substring starts at the match itself.
                int index = strWASDBAPILog.IndexOf(strEpopApp);
                if (index != -1)
                {
                    string strEpop = strWASDBAPILog.Substring(index);
                    Tizen.Log.Info(ComDef.LOG_TAG, strEpop);
                    {
                        if (strEpop.IndexOf("#") != -1)
                        {
                            strEpopInfo = strEpop.Substring(strEpop.IndexOf("@") + 1, strEpop.IndexOf("#") - strEpop.IndexOf("@") - 1);
                        }
                        else
                        {
                            strEpopInfo = strEpop.Substring(strEpop.IndexOf("@") + 1);
                        }
                    }
                    Tizen.Log.Info(ComDef.LOG_TAG, strEpop);
                }
            }

            string epopInfo = "";
            // Without extracted info, falls back to the id with the AppDB version, e.g. id X with
            // version 1.0 gives "X(ver:1.0)".
            if (strEpopInfo == "")
            {
                epopInfo = strEpopApp + "(ver:" + strEpopVersion + ")";
            }
            else
            {
                epopInfo = strEpopInfo;
            }
            Tizen.Log.Info(ComDef.LOG_TAG, "epopinfo : " + epopInfo);


            // Same version lookup and log parsing as for epop, using the emanual app id.
            string strEmanualApp = Config.system_info.GetCustomString("com.quavilor/featureconf/emanual.app_id");
            string strEmanualVersion = string.Empty;
            string strEmanualInfo = string.Empty;
            try
            {
                strEmanualVersion = appDB.GetDownloadableApp(strEmanualApp).Version;
            }
            catch
            {
                Tizen.Log.Info(ComDef.LOG_TAG, "GetDownloadableApp return fail");
            }

            if ("NONE" != strEmanualApp)
            {
                string strWASDBAPILog = string.Empty;
                // The config log is queried again here rather than reusing the epop query's
                // result.
                Interop.WASDBAPI.WASInnerGetConfigInfo("RESERVED_13", out strWASDBAPILog);

                int index = strWASDBAPILog.IndexOf(strEmanualApp);
                if (index != -1)
                {
                    string strEmanual = strWASDBAPILog.Substring(index);

                    Tizen.Log.Info(ComDef.LOG_TAG, strEmanual);
                    if (strEmanual.IndexOf("#") != -1)
                    {
                        strEmanualInfo = strEmanual.Substring(strEmanual.IndexOf("@") + 1, strEmanual.IndexOf("#") - strEmanual.IndexOf("@") - 1);
                    }
                    else
                    {
                        strEmanualInfo = strEmanual.Substring(strEmanual.IndexOf("@") + 1);
                    }
                    Tizen.Log.Info(ComDef.LOG_TAG, strEmanual);
                }
            }

            string emanualInfo = "";
            if (strEmanualInfo == "")
            {
                emanualInfo = strEmanualApp + "(ver:" + strEmanualApp + ")";
            }
            else
            {
                emanualInfo = strEmanualInfo;
            }
            Tizen.Log.Info(ComDef.LOG_TAG, "emanual_info : " + emanualInfo);

            // Terminal error code and message from ComSS, shown as items 23 and 24.
            ComSSAPI comSSAPI = new ComSSAPI();
            string comssError = string.Empty;
            comSSAPI.GetTermError(out comssError);

            string comssErrorMsg = string.Empty;
            comSSAPI.GetTermErrorInfo(out comssErrorMsg);

            // Item 25 is logged only when non-empty, but it is always added to the text.
            string uninstalledRecommenedApps = string.Empty;
            Interop.WASDBAPI.WASInnerGetConfigInfo("RESERVED_20", out uninstalledRecommenedApps);
            if (!string.IsNullOrEmpty(uninstalledRecommenedApps))
            {
                Tizen.Log.Info(ComDef.LOG_TAG, "strUninstalledRecommenedApps : " + uninstalledRecommenedApps);
            }

            string strDebugInfo = "";
            // AppManager's debug info is used for items 1 to 18; any exception falls back to
            // rebuilding the same numbered items from Vconf and system config.
            try
            {
                AppManager appManager = new AppManager();
                AppManager.DebugInfo debugInfo = appManager.GetDebugInfo();

                strDebugInfo = "[1] apps_db_status : " + debugInfo.AppsDBStatus +
                "\n" + "[2] category_type : " + debugInfo.CategoryType +
                "\n" + "[3] chip_info : " + debugInfo.ChipInfo +
                "\n" + "[4] country : " + debugInfo.Country +
                "\n" + "[5] duid : " + debugInfo.Duid +
                "\n" + "[6] hwduid : " + Vconf.GetString("db/comss/hwduid") +
                "\n" + "[7] pre_hwduid : " + Vconf.GetString("rtc/db/comss/pre_hwduid") +
                "\n" + "[8] firmware_version : " + debugInfo.FirmwareVer +
                "\n" + "[9] hubsite_status : " + debugInfo.HubsiteStatus +
                "\n" + "[10] lineup_model : " + debugInfo.Lineup +
                "\n" + "[11] local_set : " + debugInfo.LocalSet +
                "\n" + "[12] local_time : " + debugInfo.LocalTime +
                "\n" + "[13] mac_addr : " + debugInfo.Mac +
                "\n" + "[14] model_id : " + debugInfo.ModelId +
                "\n" + "[15] product_type : " + debugInfo.ProductType +
                "\n" + "[16] server_type : " + debugInfo.ServerType +
                "\n" + "[17] sync_status : " + debugInfo.SyncStatus +
                "\n" + "[18] webapp_launchfail : " + debugInfo.WebAppLaunchFail;
            }
            catch
            {
                // Same 0/1/other mapping as InfolinkServerType, in lower case: 0 is operating, 1
                // is development, and any other value is developing.
                int ccc = Config.system_info.GetInt(Config.SystemInfoKeye.CCC);
                string strOperating = "";
                if (ccc == 0) {
                    strOperating = "operating";
                }
                else if (1 == ccc) {
                    strOperating = "development";
                }
                else {
                    strOperating = "developing";
                }
                string preMac = Vconf.GetString("rtc/db/comss/pre_mac");
                // In this fallback apps_db_status and hubsite_status are fixed to NONE and
                // sync_status to NG; mac_addr keeps at most the first 12 characters of pre_mac, so
                // a 17-character value is cut to 12 and shorter values pass unchanged.
                strDebugInfo = "[1] apps_db_status : NONE" +
                                       "\n[2] category_type : " + Config.system_info.GetString(Config.SystemInfoKeye.TVCODE) + 
                                       "\n[3] chip_info : " + Config.system_info.GetCustomString("com.quavilor/featureconf/product.chipset") +
                                       "\n[4] country : " + Vconf.GetString("db/comss/countrycode") +
                                       "\n[5] duid : " + Vconf.GetString("db/comss/duid") +
                                       "\n[6] hwduid : " + Vconf.GetString("db/comss/hwduid") +
                                       "\n[7] pre_hwduid : " + Vconf.GetString("rtc/db/comss/pre_hwduid") +
                                       "\n[8] firmware_version : " + Vconf.GetString("db/comss/infolinkversion") +
                                       "\n[9] hubsite_status : NONE" +
                                       "\n[10] lineup_model : " + Config.system_info.GetString(Config.SystemInfoKeye.PRODUCT) +
                                       "\n[11] local_set : " + Config.system_info.GetString(Config.SystemInfoKeye.LocalSet) + 
                                       "\n[12] local_time : " + DateTime.Now.ToLocalTime().ToString(ComDef.DATE_TIME_FORMAT) +
                                       "\n[13] mac_addr : " + (preMac.Length > 12 ? preMac.Substring(0, 12) : preMac) + // 12 length
                                       "\n[14] model_id : " + Vconf.GetString("db/comss/modelid") +
                                       "\n[15] product_type : " + Config.system_info.GetCustomString("com.quavilor/featureconf/product_type_for_model_binding") +
                                       "\n[16] server_type : " + strOperating +
                                       "\n[17] sync_status : NG" +
                                       "\n[18] webapp_launchfail : " + Vconf.GetString("rtc/memory/WebApp/LaunchFail") + "/" + Vconf.GetString("rtc/litewas/webapp/launch_fail");
            }

            // Items 19 to 25 are appended whichever branch produced items 1 to 18; the emanual
            // line is indented under item 22 without a number of its own.
            strDebugInfo = strDebugInfo + 
                                   "\n[19] sw_version : " + Config.system_info.GetString(Config.SystemInfoKeye.SW_VERSION) +
                                   "\n[20] normal_tv(STC): " + strNormalTV +
                                   "\n[21] fast boot in production: " + strFastBoot +
                                   "\n[22] epop_info : " + epopInfo +
                                   "\n         emanual_info : " + emanualInfo +
                                   "\n[23] comss_error_code : " + comssError +
                                   "\n[24] comss_error_msg : " + comssErrorMsg +
                                   "\n[25] uninstalled_recommended_apps : " + uninstalledRecommenedApps;

            // Second column: items 26 to 28 describe the app group list, with the ready flag
            // printed as its integer.
            int appGroupListReady = 0;
            Vconf.GetInt(ComDef.VCONF_WAS_APP_SYNC_GROUP_LIST_READY_KEY, out appGroupListReady);
            string appGroupListETag = "";
            Interop.WASDBAPI.WASInnerGetConfigInfo("RESERVED_26", out appGroupListETag);
            string appGroupListInfo = "";
            Interop.WASDBAPI.WASInnerGetConfigInfo("RESERVED_27", out appGroupListInfo);
            string appGroupList = "[26] app_group_list_status : " + appGroupListReady.ToString() +
                                           "\n[27] app_group_list_etag : " + appGroupListETag +
                                           "\n[28] app_group_list_info : " + appGroupListInfo;

            // The third column starts with its item-29 label; entries from both preinstall sources
            // are appended to this one string.
            string strPreinstall = "\n[29] server_preinstall_app_list : ";
            string strPreinstallAppInfo = string.Empty;
            Interop.WASDBAPI.WASInnerGetConfigInfo("RESERVED_18", out strPreinstallAppInfo);
            if (!string.IsNullOrWhiteSpace(strPreinstallAppInfo))
            {
                // A null or "fail" response throws at this point and is caught below, so the list
                // is left empty and the labels are still added.
                try
                {
                PreinstallAppDataResponse prData = Newtonsoft.Json.JsonConvert.DeserializeObject<PreinstallAppDataResponse>(strPreinstallAppInfo);
                if (null == prData)
                {
                    throw new Exception("Failed to deserialize server response");
                }

                if (prData.Response.Status.Equals("fail"))
                {
                    throw new FailedResponseException("Response status is 'fail'. code: " + prData.Response.ErrorData.Code + ", message: " + prData.Response.ErrorData.Message);
                }

                // Only entries whose PreInstall string is exactly "true" are listed; each adds id,
                // featured and forced as quoted pairs ending in a comma and newline.
                foreach (PreinstallAppData preinstallapp in prData.Response.AppList)
                {
                    if ("true" == preinstallapp.PreInstall)
                    {
                        strPreinstall += "\"id\":\"" + preinstallapp.Id + "\",";
                        strPreinstall += "\"featured\":\"" + preinstallapp.Featured + "\",";
                        strPreinstall += "\"forced\":\"" + preinstallapp.Forced + "\",\n";
                    }
                }
                }
                catch (Exception ex)
                {
                    Tizen.Log.Info(ComDef.LOG_TAG, "preinstall app info: " + ex.Message);
                }
            }

            // The second source lists every entry with featured fixed to partners; a failure here
            // is logged on its own and keeps any entries already added from the first source.
            string strPreinstallExt = string.Empty;
            Interop.WASDBAPI.WASInnerGetConfigInfo("RESERVED_30", out strPreinstallExt);
            if (!string.IsNullOrWhiteSpace(strPreinstallExt))
            {
                try
                {
                PreinstallAppDataResponse pe = Newtonsoft.Json.JsonConvert.DeserializeObject<PreinstallAppDataResponse>(strPreinstallExt);
                if (null == pe)
                {
                    throw new Exception("Failed to deserialize server response");
                }

                if (pe.Response.Status.Equals("fail"))
                {
                    throw new FailedResponseException("Response status is 'fail'. code: " + pe.Response.ErrorData.Code + ", message: " + pe.Response.ErrorData.Message);
                }

                foreach (PreinstallAppData preinstallapp in pe.Response.AppList)
                {
                    {
                        strPreinstall += "\"id\":\"" + preinstallapp.Id + "\",";
                        strPreinstall += "\"featured\":\"partners\",\n";
                    }
                }
                }
                catch (Exception ex)
                {
                    Tizen.Log.Info(ComDef.LOG_TAG, "preinstall app info: " + ex.Message);
                }
            }

            // strPreinstall always begins with its label, so this check always passes and two
            // characters are trimmed; after at least one entry, those are the trailing comma and
            // newline of the last entry.
            if (!string.IsNullOrEmpty(strPreinstall))
            {
                strPreinstall = strPreinstall.Substring(0, strPreinstall.Length - 2);
            }

            // Three 500-wide auto-scrolling columns at x 120, 650 and 1200 hold items 1 to 25,
            // items 26 to 28, and item 29.
            TextLabel textLabel = new TextLabel
            {
                Text = strDebugInfo,
                TextColor = Color.White,
                PointSize = 15,
                Position = new Position(120, 150, 0),
                MultiLine = true,
                EnableAutoScroll = true,
                Size2D = new Size2D(500, 1000)
            };
            popupCtr.Add(textLabel);

            TextLabel textLabel2 = new TextLabel
            {
                Text = appGroupList,
                TextColor = Color.White,
                PointSize = 15,
                Position = new Position(650, 150, 0),
                MultiLine = true,
                EnableAutoScroll = true,
                Size2D = new Size2D(500, 1000)
            };
            popupCtr.Add(textLabel2);

            TextLabel textLabel3 = new TextLabel
            {
                Text = strPreinstall,
                TextColor = Color.White,
                PointSize = 15,
                Position = new Position(1200, 150, 0),
                MultiLine = true,
                EnableAutoScroll = true,
                Size2D = new Size2D(500, 1000)
            };
            popupCtr.Add(textLabel3);

            Tizen.Log.Info(ComDef.LOG_TAG, "DebugInfoButtonKeyPressed");

            // The popup takes focus and receives keys through DebugInfoPopupKeyEvent; bPopup is
            // set last, so ViewFocusGained redirects to the popup from now on.
            popupCtr.Focusable = true;
            popupCtr.KeyEvent += DebugInfoPopupKeyEvent;
            FocusManager.Instance.SetCurrentFocusView(popupCtr);
            bPopup = true;
        }

        /// <summary>
        /// Returns true for every key while the popup is open, so arrows are marked handled. Back
        /// acts without a key-state check: it hides and disposes the popup, clears popupCtr and
        /// bPopup, and focuses this view, whose FocusGained handler then picks a radio item.
        /// </summary>
        public bool DebugInfoPopupKeyEvent(object source, View.KeyEventArgs e)
        {
            Tizen.Log.Info(ComDef.LOG_TAG, "DebugInfoPopupKeyEvent check ");
            Tizen.Log.Info(ComDef.LOG_TAG, "DebugInfoPopupKeyEvent " + e.Key.KeyPressedName);

            if ( "XF86Back" == e.Key.KeyPressedName )
            {
                popupCtr.Hide();
                popupCtr.Dispose();
                popupCtr = null;
                bPopup = false;
                FocusManager.Instance.SetCurrentFocusView(this);
            }

            return true;
        }

        /// <summary>
        /// Acts on key-down only: Down or Right focus server On, Up or Left focus WAS Off, and
        /// Return opens the popup. It returns true for every key, releases included, marking them
        /// handled.
        /// </summary>
        public bool DebugInfoButtonKeyPressed(object source, View.KeyEventArgs e)
        {
            Tizen.Log.Info(ComDef.LOG_TAG, "DebugInfoButtonKeyPressed");
            if (e.Key.State == Key.StateType.Down)
            {
                if ("Down" == e.Key.KeyPressedName ||
                    "Right" == e.Key.KeyPressedName)
                {
                    FocusManager.Instance.SetCurrentFocusView(serverEnabledItems[0]);
                }
                else if ("Up" == e.Key.KeyPressedName || "Left" == e.Key.KeyPressedName)
                {
                    FocusManager.Instance.SetCurrentFocusView(WASAppAutoUpdateItems[1]);
                }
                else if ("Return" == e.Key.KeyPressedName)
                {
                    DebugInfoPopup();
                }
            }
            return true;
        }

        /// <summary>
        /// Back closes only the WAS popup and gives focus back to popupCtr, the popup beneath it;
        /// returning false leaves keys unmarked here.
        /// </summary>
        public bool WASDebugInfoPopupKeyEvent(object source, View.KeyEventArgs e)
        {
            Log.Info(ComDef.LOG_TAG, "WASDebugInfoPopupKeyEvent " + e.Key.KeyPressedName);

            if ("XF86Back" == e.Key.KeyPressedName)
            {
                WASDebugInfoPopupCtr.Hide();
                WASDebugInfoPopupCtr.Dispose();
                WASDebugInfoPopupCtr = null;
                FocusManager.Instance.SetCurrentFocusView(popupCtr);
            }

            return false;
        }

        /// <summary>
        /// Opens the WAS popup on Return key-down and marks every key handled.
        /// </summary>
        public bool WASDebugInfoButtonKeyPressed(object source, View.KeyEventArgs e)
        {
            Log.Info(ComDef.LOG_TAG, "WASDebugInfoButtonKeyPressed " + e.Key.State.ToString() + " " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                if ("Return" == e.Key.KeyPressedName)
                {
                    WASDebugInfoPopup();
                }
            }
            return true;
        }

        private void CreateServerEnabledItem()
        {

        }

        /// <summary>
        /// Debug mode is on when either marker file exists; outside it, SetCurrentState locks the
        /// server setting.
        /// </summary>
        private bool CheckDebugMode()
        {
            bool debugMode = false;
            if( (File.Exists("/etc/debug") || File.Exists("/etc/perf")) == true )
            {
                debugMode = true;
            }
            return debugMode;
        }

        /// <summary>
        /// Disables serverEnabledItems
        /// </summary>
        private void DisableServerUpgradeSetting() {
            // Both items become disabled and unfocusable; ViewFocusGained detects this through
            // item 0's Focusable and sends focus to the WAS pair instead.
            for (int i = 0; i < NUM_ENABLE_OPTION; i++) {
                serverEnabledItems[i].StateEnable = false;
                serverEnabledItems[i].Focusable = false;
            }
        }

        /// <summary>
        /// Reflects the server-upgrade Vconf flag in the radio pair. A non-zero return means the
        /// read failed, so no item is checked and the pair is disabled. On success the matching
        /// item is checked first, then the pair is disabled outside debug/perf mode, so the value
        /// stays visible but cannot be changed.
        /// </summary>
        private void SetCurrentState()
        {
            int ret;
            bool value;
            ret = Vconf.GetBool(ComDef.VCONF_SERVER_UPGRADE_ENABLED, out value);
            if (ret != 0)
            {
                Log.Info(ComDef.LOG_TAG, "failed to get vconf value " + ret);
                DisableServerUpgradeSetting();
                return;
            }

            if (true == value)
            {
                serverEnabledItems[0].CheckState = true;
            }
            else
            {
                serverEnabledItems[1].CheckState = true;
            }

            if (!CheckDebugMode())
            {
                // only allowed for debug/perf mode
                Log.Info(ComDef.LOG_TAG, "only allowed for debug/perf mode");
                DisableServerUpgradeSetting();
            }
        }

        /// <summary>
        /// When the marker file is present, auto update shows Off; otherwise On is checked.
        /// </summary>
        private void SetWASAppAutoUpdateCurrentState()
        {
            if (File.Exists("/opt/share/webappservice/common/app_update_fail"))
            {
                WASAppAutoUpdateItems[1].CheckState = true;
            }
            else
            {
                WASAppAutoUpdateItems[0].CheckState = true;
            }
        }

        /// <summary>
        /// Sends focus to the first usable radio item; if the popup is open, a second call moves
        /// focus to the popup, overriding the first.
        /// </summary>
        void ViewFocusGained(object sender, System.EventArgs e)
        {
            Log.Info(ComDef.LOG_TAG, "ViewFocusGained");
            if (!serverEnabledItems[0].Focusable)
            {
                FocusManager.Instance.SetCurrentFocusView(WASAppAutoUpdateItems[0]);
            }
            else
            {
                FocusManager.Instance.SetCurrentFocusView(serverEnabledItems[0]);
            }
            if (true == bPopup) {
                Log.Info(ComDef.LOG_TAG, "Popup FocusGained");
                FocusManager.Instance.SetCurrentFocusView(popupCtr);
            }
        }

        /// <summary>
        /// On Up key-down, moves focus to UpFocusableView; returns false so the key keeps
        /// propagating.
        /// </summary>
        private bool ViewKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            Log.Info(ComDef.LOG_TAG, "ViewKeyEvent " + e.Key.KeyPressedName);
            if (e.Key.State == Key.StateType.Down)
            {
                if ("Up" == e.Key.KeyPressedName)
                {
                    FocusManager.Instance.SetCurrentFocusView(UpFocusableView);
                }
            }
            return false;
        }

        /// <summary>
        /// Acts only while the upgrader is Running. NotFound or Uninstalled resets the label to the
        /// bare Installing prefix; any other state shows its enum name, a colon and the package id.
        /// </summary>
        public void UpdatePackageInfo(string packageId, InstallStates state) {

            if (UpgraderType.Running != upgraderType)
                return;

            if (InstallStates.NotFound == state || InstallStates.Uninstalled == state) {
                installInfoText.Text = $"{INSTALL_INFO_PREFIX}:";
                return;
            }
            installInfoText.Text = $"{state}: {packageId}";
        }

        /// <summary>
        /// Follows only the upgrader package: on launch it marks the state Running and resets both
        /// progress labels to their prefixes with "-". A null running context is logged and
        /// ignored.
        /// </summary>
        private void ApplicationLaunched(object sender, ApplicationLaunchedEventArgs arg) {
            if(null == arg.ApplicationRunningContext)
            {
                Log.Info(ComDef.LOG_TAG, "arg.ApplicationRunningContext is NULL");
                return;
            }
            Tizen.Log.Info(ComDef.LOG_TAG, arg.ApplicationRunningContext.PackageId);
            if (arg.ApplicationRunningContext.PackageId.Equals(ComDef.UPGRADER_PACKAGE_ID)) {
                upgraderType = UpgraderType.Running;
                inUpgradeText.Text = upgraderType.ToString();

                downloadInfoText.Text = $"{DOWNLOAD_INFO_PREFIX}: -";
                installInfoText.Text = $"{INSTALL_INFO_PREFIX}: - ";
            }
        }

        /// <summary>
        /// When the upgrader terminates, the state returns to Ready and both progress labels are
        /// blanked; a null running context is logged and ignored.
        /// </summary>
        private void ApplicationTerminated(object sender, ApplicationTerminatedEventArgs arg) {
            if (null == arg.ApplicationRunningContext)
            {
                Log.Info(ComDef.LOG_TAG, "arg.ApplicationRunningContext is NULL");
                return;
            }
            Tizen.Log.Info(ComDef.LOG_TAG, arg.ApplicationRunningContext.PackageId);
            if (arg.ApplicationRunningContext.PackageId.Equals(ComDef.UPGRADER_PACKAGE_ID)) {
                upgraderType = UpgraderType.Ready;
                inUpgradeText.Text = upgraderType.ToString();

                downloadInfoText.Text = "";
                installInfoText.Text = "";
            }
        }

        /// <summary>
        /// Refreshes the framework version label from the Tizen API version Vconf key.
        /// </summary>
        private void ApiVersionChanged(System.IntPtr node, System.IntPtr userData)
        {
            fwkVersionText.Text = Vconf.GetString(ComDef.VCONF_TIZEN_API_VERSION);
        }
    }
}
