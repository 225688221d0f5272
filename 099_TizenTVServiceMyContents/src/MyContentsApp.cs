/*
 * Runs a TV media-content browser as a NUI application: Main creates and runs the single
 * MyContentsApp, and OnCreate builds a hidden root layout and subscribes to the exit and
 * device-change events. OnAppControlReceived reads the launch extras and chooses one of three
 * outcomes: preloading, where the window stays hidden; a content browser for USB, PTP or DLNA
 * sources; or a music, AV-control or DMR player. The content browser compares the requested device
 * with the one stored from the previous launch. A different device, or an art launch, stores the
 * new parameters and goes through deviceChange and onEnterMyContentReset, which rebuild the path
 * and media-id stacks and navigate to a content view. That navigation is deferred by a timer while
 * the app is paused. For DLNA sources the reset waits for DlnaConnectCB, which first sets the
 * DLNA-ready flag.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.Multimedia.Remoting;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.System;
using LitJson;
namespace Tizen.TV.Service.MyContents
{
    /// <summary>
    /// Application class that forwards each lifecycle callback to MCAppControl after the base
    /// handler, and keeps itself in a static field so the static event handlers can reach it.
    /// </summary>
    class MyContentsApp : SAFUIApplication
    {
        /// <summary>
        /// Single instance, created at type initialization. Main recreates it only if it is null,
        /// onExitApp calls Exit on it, and Main nulls it after Run returns.
        /// </summary>
        public static MyContentsApp mycontentApp = new MyContentsApp();

        /// <summary>
        /// Version string used only in log lines.
        /// </summary>
        private const string mcVersionNO = "1.23.0614";

        /// <summary>
        /// Static because the static reset path owns it. A non-null value means a deferred reset is
        /// pending, and onEnterMyContentReset then starts no second timer.
        /// </summary>
        private static Tizen.NUI.Timer timerForContinueResetProcess;
        /// <summary>
        /// Set to false after the first PTP launch clears the thumbnail cache, so later PTP
        /// launches in the same process keep their cache.
        /// </summary>
        private bool firstEnterPtp = true;  // just for PTP mode
        /// <summary>
        /// Starts as Down, so an Up event with no recorded press still passes the check in
        /// Instance_TouchEvent and shows the popup.
        /// </summary>
        private PointStateType mouseState = PointStateType.Down;
        /// <summary>
        /// Focused view captured on a touch press and passed to the popup on release.
        /// </summary>
        private FluxView mouseLastFocusWgt = null;
        /// <summary>
        /// Passes the app id and transparent window mode to the base class; all real setup happens
        /// in OnCreate.
        /// </summary>
        public MyContentsApp() : base("com.quavilor.tv.mycontents", WindowMode.Transparent)
        {
            MCLogger.E("constructor");
        }

        /// <summary>
        /// Run blocks until the main loop ends, and every lifecycle override runs inside it. After
        /// Run returns, the instance is disposed and cleared. An exception is only logged, and then
        /// the end mark of the start-performance trace is not written.
        /// </summary>
        private static void Main(string[] args)
        {
            // Init comes before any Start or End mark that the lifecycle methods write.
            StreamLineLog.Init();
            StreamLineLog.Start((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_START_PERFORMANCE, Interop.Streamline.AnnotateColor.Red, "Mycontents.Main");
            MCLogger.Log("Start with version : [" + mcVersionNO + "]");

            Tracer.TraceValue(0, "MYCONTENTS:MAIN");
            try
            {
                // The field initializer already created the instance, so this only acts if the
                // field was cleared before Main runs.
                if (mycontentApp == null)
                {
                    mycontentApp = new MyContentsApp();
                }

                mycontentApp.Run(args);
                if (null != mycontentApp)
                {
                    mycontentApp.Dispose();
                    mycontentApp = null;
                }

                StreamLineLog.End((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_START_PERFORMANCE);
            }
            catch (Exception err)
            {
                MCLogger.E("main exception:  " + err.Message);
            }
        }

        /// <summary>
        /// The order matters: component setup comes before base.OnCreate, and AppInstant is
        /// assigned before MCAppControl.OnCreate runs. The root layout is built while the window is
        /// hidden, so nothing is visible until an app-control branch calls Show.
        /// </summary>
        protected override void OnCreate()
        {
            StreamLineLog.Start((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_CREATE, Interop.Streamline.AnnotateColor.Red, "Mycontents.OnCreate");
            MCLogger.E("Start, MyContents Version = [" + mcVersionNO + "]");

            ComponentEntry.Initialize();
            base.OnCreate();

            MCAppControl.AppInstant = mycontentApp;

            // Only the launch-type branches of OnAppControlReceived show the window; the
            // preloading returns leave it hidden.
            Tizen.NUI.Window.Instance.Hide();
            //Init UI-view
            MCLayoutControl.CreateRootLayout();

            MCAppControl.OnCreate();

            // OnTerminate removes both handlers with the same method groups.
            EventMediator.On("ExitMycontentsProcess", onExitApp);
            EventMediator.On("DeviceChange", deviceChange);
            MCLogger.E("End");

            StreamLineLog.End((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_CREATE);
        }

        /// <summary>
        /// Native callback passed to InitDlnaService for DLNA launches and to CloseDlnaService at
        /// terminate; state and user_data are not read. The empty task and its continuation on the
        /// UI task scheduler move the follow-up work onto the UI thread.
        /// </summary>
        private static void DlnaConnectCB(Tizen.TV.Multimedia.ContentService.AsfServiceConnectorState state, IntPtr user_data)
        {
            MCLogger.E("start!");
            Task.Factory.StartNew(() => {
                MCLogger.E("Send event to main thread.");
            }).ContinueWith((task) => {
                MCLogger.E("get devicelist and register event!");
                // Must be set before deviceChange runs. While it is false, a DLNA device only gets
                // mainView.Update instead of the full reset.
                MCGlobal.GetInstance().DlnaInitDone = true;

                // Runs the reset only if the current device is still DLNA. enterContentBrowser
                // skipped the reset for DLNA while init was pending.
                if (MCGlobal.GetInstance().DLNADeviceFlag())
                {
                    MCLogger.Log("do deviceChange");
                    deviceChange(0);
                    MCUtility.GetInstance().SetMycontentsSystermStatus("on");
                }
            }, Tizen.TV.Service.Flux.SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
            // Logged before the continuation runs, because the continuation is asynchronous.
            MCLogger.E("end!");
        }

        /// <summary>
        /// Decides what a launch means from the caller and extras. It stops early for missing
        /// extras, AV-control commands or preloading; otherwise it registers device events, shows
        /// the window, enters the browser or a player by ParamLaunchType, and finally hooks the
        /// mouse for the remote-PC caller.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            StreamLineLog.Start((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_APP_CONTROL, Interop.Streamline.AnnotateColor.Red, "Mycontents.OnAppControlReceived");

            MCLogger.E("Start");
            base.OnAppControlReceived(e);
            // The caller may be null; it is stored either way so that initMouse can check it
            // later.
            string caller = e.ReceivedAppControl?.CallerApplicationId;
            MCLogger.E("OnAppControlReceived caller = [" + caller + "]");
            MCUtility.GetInstance().SetCalledAppName(caller);

            if (!String.IsNullOrEmpty(caller))
            {
                initBixby(caller);
            }

            // With no extras the method returns here, before any launch type is applied, and the
            // window keeps its current visibility.
            AppControl.ExtraDataCollection dataCollection = e.ReceivedAppControl?.ExtraData;
            if (null == dataCollection)
            {
                MCLogger.Log("datacollection is null.");
                return;
            }
            
            IEnumerable<string> keys = dataCollection.GetKeys();
            if (null == keys)
            {
                MCLogger.Log("null keys, return");
                return;
            }

            MCLogger.Log(string.Format("key.num = [{0}]", dataCollection.Count()));
            // Sets the launch type from the extras before any later branch reads ParamLaunchType.
            MCLaunchParamters.GetInstance().SetLaunchType(dataCollection);

            // The loop below only logs each key and value, skipping null keys; it changes no
            // state.
            int parameterCount = dataCollection.Count();
            if (parameterCount > 0)
            {
                foreach (string key in keys)
                {
                    if (key == null)
                    {
                        continue;
                    }

                    string value;
                    dataCollection.TryGet(key, out value);
                    MCLogger.Log("key = " + key + ",value = " + value);
                }
            }

            // For the AV-control caller, fewer than three extras while its player is already open
            // forces the AVCONTROL launch type. Any non-empty player_control_command then ends the
            // method; only picture_off and stop raise an event, and any other command returns
            // silently.
            if (!string.IsNullOrEmpty(caller) && caller.Equals("org.tizen.AVControl"))
            {
                // to control Music play/pause command, only mount path.
                if (MCAppStatus.GetInstance().IsAVControlAppExist && parameterCount < 3)
                {
                    MCLaunchParamters.GetInstance().ParamLaunchType = MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL;
                    MCLogger.E(String.Format("AvControl exist, launch type = [{0}]", MCLaunchParamters.GetInstance().ParamLaunchType));
                }

                string playerControlCmd = "";
                // IsNullOrEmpty below covers both a missing key and an empty value.
                dataCollection.TryGet("player_control_command", out playerControlCmd);
                MCLogger.E("playerControlCmd = [" + playerControlCmd + "]");
                if(!string.IsNullOrEmpty(playerControlCmd))
                {
                    if(playerControlCmd.Equals("picture_off"))
                    {
                        MCLogger.E("picture off cmd from AVControl");
                        EventMediator.Trigger("avcontrolCommand", "picture_off");
                    }
                    else if(playerControlCmd.Equals("stop"))
                    {
                        MCLogger.E("stop command from AVControl ");
                        EventMediator.Trigger("avcontrolCommand", "stop");
                    }

                    MCLogger.E("return from AVControl command");
                    return;
                }
            }

            //music folderplay will not have this info, set true
            bool CheckValidLaunchType = true;
            // Only MYCONTENT launches must carry a device type; every other launch type leaves the
            // flag true.
            if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT)
            {
                if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString))
                {
                    CheckValidLaunchType = false;
                }
            }

            // Example: a MYCONTENT launch with five extras but no device type, no AV-control
            // player and any caller other than the search app goes to preloading. So does a
            // two-extra launch under the same conditions. An open AV-control player or the search
            // caller always skips this branch.
            if ((parameterCount < 3 || !CheckValidLaunchType) && !MCAppStatus.GetInstance().IsAVControlAppExist && caller != "com.quavilor.tv.searchall")
            {
                //preloading
                MCLogger.E("paramter Count < 3, or no deviceType");
                MCGlobal.GetInstance().Preloading = true;
                MCAppControl.WritePreloading(1);
                // The mouse hook is installed even while preloading.
                initMouse();
                MCLogger.E("End");
                StreamLineLog.End((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_APP_CONTROL);
                return;
            }

            string preloading = "";
            dataCollection.TryGet("preloading", out preloading);
            MCLogger.E("get preloading: [" + preloading + "]");

            // Only the exact string true counts. The main view is hidden and the launch goes no
            // further than marking preloading.
            if (!String.IsNullOrEmpty(preloading) && preloading == "true")
            {
                MCLogger.E("preloading is true");
                EventMediator.Trigger("HideMain");
                MCAppControl.WritePreloading(1);
                MCGlobal.GetInstance().Preloading = true;
                return;
            }

            // From here on the launch is shown to the user, so the preloading flag is cleared.
            // deviceChange checks this flag and returns early while it is set.
            MCGlobal.GetInstance().Preloading = false; 
            MCAppControl.pageStartTime = DateTime.Now.ToLocalTime();
            MCLogger.E(" current launchType = " + MCLaunchParamters.GetInstance().ParamLaunchType.ToString());
            MCDeviceProvider.GetInstance().RegisterDeviceEvent();
            // Browser launches show the window and root layout, clear the PTP cache once, and
            // create the thumbnail directory before enterContentBrowser uses it.
            if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MYCONTENT
                    || MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
            {
                MCLogger.E(" launch type : Mycontent or art");
                Tizen.NUI.Window.Instance.Show();
                MCLayoutControl.GetRootParent()?.Show();

                ClearCacheIfFirstEnterPTP();
                MCThumbStorageUtil.CreateThumbnailBaseDir();    // need create dirent first, when Mycontent start from first
                string deviceType = "";
                dataCollection.TryGet("device_type", out deviceType);
                // DLNA service init completes asynchronously through DlnaConnectCB. Meanwhile
                // enterContentBrowser shows only the device title if DlnaInitDone is still false.
                if (deviceType == "DLNA")
                {
                    MCLogger.E("when type is dlna InitDlnaService");
                    Tizen.TV.Multimedia.ContentService.StorageMgr.InitDlnaService(DlnaConnectCB, IntPtr.Zero);
                }
                enterContentBrowser(dataCollection);
            }
            else if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_MUSICPLAYER
                     || MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_SEARCH)
            {
                MCLogger.E(" launch type : musicplayer or search");
                // The root layout is hidden before the window is shown and shown again after it,
                // the same order used in the AV-control and DMR branches.
                MCLayoutControl.GetRootParent()?.Hide();
                Tizen.NUI.Window.Instance.Show();
                MCLayoutControl.GetRootParent()?.Show();
                MCThumbStorageUtil.CreateThumbnailBaseDir();
                MPMusicController.enterMusicPlayer(dataCollection);

                // Focus is read after the music player is entered, so the remembered view is the
                // one the player left focused.
                MCAppControl.LastfocusedView = SAFFocusMgr.GetInstance().GetFocus();
                MCLogger.E("Remember LastfocusedView name = [" + MCAppControl.LastfocusedView?.Name + "]");
            }
            else if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_AVCONTROL)
            {
                MCLogger.E(" launch type : AvControl");
                MCLayoutControl.GetRootParent()?.Hide();
                Tizen.NUI.Window.Instance.Show();
                MCLayoutControl.GetRootParent()?.Show();
                // Only a new AV-control player closes popups and records focus. When one is
                // already open, the LastfocusedView stored earlier is kept.
                if (!MCAppStatus.GetInstance().IsAVControlAppExist)
                {
                    EventMediator.Trigger("HidePopup");
                    MCAppControl.LastfocusedView = SAFFocusMgr.GetInstance().GetFocus();
                }
                MCLogger.E("...... LastfocusedView name = [" + MCAppControl.LastfocusedView?.Name + "] ");
                MCThumbStorageUtil.CreateThumbnailBaseDir();
                MPMusicController.enterMusicPlayer(dataCollection);
            }
            else if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_DMR)
            {
                MCLogger.E(" launch type : DMR");
                MCLayoutControl.GetRootParent()?.Hide();
                Tizen.NUI.Window.Instance.Show();
                MCLayoutControl.GetRootParent()?.Show();
                // The pause type is set to Dmr before the DMR player is entered.
                MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.Dmr;
                MCLogger.E(" set DMR pausetype = Dmr");
                MPMusicController.enterDmrMusicPlayer(dataCollection);
            }

            MCLogger.End("OnAppControlReceived end");

            initMouse();
            MCLogger.E("End");

            StreamLineLog.End((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_APP_CONTROL);
        }//OnAppControlReceived

        /// <summary>
        /// Acts only when the stored caller is the remote-PC app: it turns off the TV cursor and
        /// routes window touches to Instance_TouchEvent. Each qualifying call adds the handler
        /// again.
        /// </summary>
        private void initMouse()
        {
            if (MCUtility.GetInstance().GetCalledAppName() == "org.tizen.remotepc")
            {
                MCLogger.E("Mouse is clicked!");
                TVWindow.GetCursor(Tizen.NUI.Window.Instance).Enable(false);
                Tizen.NUI.Window.Instance.TouchEvent += Instance_TouchEvent;
            }
        }//initMouse

        /// <summary>
        /// A press closes popups and records the focused view. A release that follows a press shows
        /// a log message box tied to that view. A release after another release is ignored, and
        /// other touch states do nothing.
        /// </summary>
        private void Instance_TouchEvent(object sender, global::Tizen.NUI.Window.TouchEventArgs e)
        {
            // Only the first touch point is read.
            PointStateType touchState = e.Touch.GetState(0);

            MCLogger.E(string.Format("Mouse Touch state: [{0}]", touchState));

            if (PointStateType.Down == touchState)
            {
                mouseState = touchState;

                EventMediator.Trigger("HidePopup");

                mouseLastFocusWgt = SAFFocusMgr.GetInstance().GetFocus();
                MCLogger.E(string.Format("Mouse Button Pressed, mouseLastFocusWgt = [{0}]", mouseLastFocusWgt));
            }
            else if (PointStateType.Up == touchState)
            {
                if (PointStateType.Down != mouseState)
                {
                    return;
                }

                mouseState = touchState;
                MCLogger.E("Mouse Button Released Show Popup");

                // The popup receives a JSON object with a single msgBoxType entry.
                JsonData arrs = new JsonData();
                arrs["msgBoxType"] = (int)MCCommonDefine.MessageBoxType.LOG_MSG;
                PopupController.ShowPopup(MCCommonDefine.PopupType.MessageBox, mouseLastFocusWgt, arrs);
            }
        }//Instance_TouchEvent

        /// <summary>
        /// Registers the assistant events and then initializes its manager, but only when the
        /// caller equals the current default assistant app id; any other caller does nothing.
        /// </summary>
        private void initBixby(string caller)
        {
            if (caller == MCUtility.GetInstance().GetCurrentDefaultAssistantAppID())
            {
                MCLogger.E("Register bixby event");
                MCAppControl.registBixbyEvent();

                MCLogger.E("initialize bixby");
                MCBixbyMgr.Initialize();
            }
        }


        // first enter Ptp mode, we need busnum, addresss num to generate %ws path
        private void ClearCacheIfFirstEnterPTP()        // just for PTP mode
        {
            // Acts only for the device type string PTP, and only the first time in the process.
            if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceTypeString)
            && MCLaunchParamters.GetInstance().DeviceTypeString.Equals("PTP"))
            {
                MCLogger.E(" launch type : PTP mode ");
                if (firstEnterPtp)
                {
                    MCLogger.E(" first enter PTP mode, clear PTP cache first");
                    MCThumbStorageUtil.RemoveThumbNoneCacheFolder();    // here must do in main thread for this annoying thing
                    firstEnterPtp = false;
                }
            }
        }

        /// <summary>
        /// Closes any open music or DMR player, updates the header title and leaves edit mode. It
        /// then either resets to the new device through deviceChange, or for the same device only
        /// preloads the players. isSameDevice must run before SetLaunchParamters, because it
        /// compares the extras with the values stored by the previous launch.
        /// </summary>
        private void enterContentBrowser(AppControl.ExtraDataCollection extraDataCollection)
        {
            MCLogger.E("Start");
            // The browser-launch status is set before any player is closed.
            MCStatusMachine.ChangeStatus(StatusMachine_Action.LAUNCH_BROWSER);

            // Any kind of open music player is closed, with ReturnKeyFromSource cleared first.
            if ((MCAppStatus.GetInstance().IsContentMusicPlayerExist
                || MCAppStatus.GetInstance().IsMusicPlayerAppExist
                || MCAppStatus.GetInstance().IsAVControlAppExist)
                || MCAppStatus.GetInstance().IsSearchMusicPlayerExist)
            {
                MCGlobal.GetInstance().ReturnKeyFromSource = false;
                MCLogger.E(" focusin again from source, to exit musicPlayer");
                MPMusicController.exitMusicPlayer();
            }

            if (MCAppStatus.GetInstance().IsDMRMusicPlayerExist)
            {
                MPMusicController.exitDmrView();
            }

            // Header work runs in a try block, so a failure is logged and the rest of the method
            // still runs. The title changes only for a new non-empty name: with DeviceName "A",
            // the name "A" is skipped, while "B" stores B and sets the header.
            try
            {
                MCLogger.E("update root layout first");
                MCLayoutControl.GetRootParent()?.UpdateLayout();

                if (MCAppControl.mainView != null)
                {
                    MCLogger.E("show main view");
                    string titleName = "";
                    if (extraDataCollection != null)
                    {
                        extraDataCollection.TryGet("device_name", out titleName);
                        MCLogger.E("DeviceName = [" + MCLaunchParamters.GetInstance().DeviceName + "]");
                        if (!String.IsNullOrEmpty(titleName))
                        {
                            MCLogger.E("to show title first, value = [" + titleName + "]");
                            //next update header title repeat or empty need NOT response.
                            if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().DeviceName) || !MCLaunchParamters.GetInstance().DeviceName.Equals(titleName))
                            {
                                MCLaunchParamters.GetInstance().DeviceName = titleName;
                                MCAppControl.mainView.GetHeadView()?.SetHeaderTitle(MCLaunchParamters.GetInstance().DeviceName);
                            }
                        }
                    }
                }

                MCLogger.E("UI-171 update header finish!");
            }
            catch (Exception error)
            {
                MCLogger.E("show main view error: " + error.Message);
            }
            // Marked as existing even if the header update failed.
            MCAppStatus.GetInstance().IsContentBrowserExist = true;

            MCLogger.E("... exit edit status");
            EventMediator.Trigger("ExitEdit");

            /* No need perform to get all data if last launch type is same with current device type.
             * But hard to determine clean which data when switch between different launch types.
             * So clean all cache every time, not good but safe to Demo. (DMR, HR-DLNA, ART, HomeHub).
             * Customer need wait a little time when switch between different launch types.
            */
            if (!isSameDevice(extraDataCollection) || (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART))
            {
                MCLogger.E("To clear db/player/shareinfo");
                // Clears shared player info and the pause type, then stores the new extras as the
                // launch parameters that the next isSameDevice call compares against.
                Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, ""); // clean player share info for the new device
                MCGlobal.GetInstance().PauseType = MCCommonDefine.PauseType.None;

                MCLaunchParamters.GetInstance().SetLaunchParamters(extraDataCollection);

                MCLogger.E("... to get all device ");
                MCDeviceProvider.GetInstance().GetAllDevice();
                // The folder path bar is reset only for devices that are not smart-view devices.
                if (!MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
                {
                    MCLogger.E("reset all folder path");
                    MCAppControl.mainView?.GetFolderPathView()?.ResetAllPath();
                }

                // if DLNA init is not finish, just show device icon and device name. Need wait DLNA init's callback to GetAllContent
                if (!MCGlobal.GetInstance().DlnaInitDone && MCGlobal.GetInstance().DLNADeviceFlag())          // DLNA device
                {
                    MCLogger.E("Dlna init is not done, just show device title, wait dlna ready");
                    if (MCAppControl.mainView != null)
                    {
                        MCAppControl.mainView.showLoading(false);
                    }
                }
                else
                {
                    MCLogger.E("to device change");
                    // The argument is not read by deviceChange. This branch runs when DLNA is
                    // ready or the device is not DLNA.
                    deviceChange(0);
                    EventMediator.Trigger("SetEdenSource");
                    MCUtility.GetInstance().SetMycontentsSystermStatus("on");
                }
            }
            else
            {
                // same device, just switch screen mirror 2 eden
                MCLogger.E("Same device , need terminate player, then preloading again");

                // edit play experience change, here deal the old play controller objects  
                if (MCGlobal.GetInstance().PauseType == MCCommonDefine.PauseType.Player)
                {
                    // black screen issue, last focus view ==  top view
                    MCAppControl.LastfocusedView = null;
                }
                // Same device: the current view is kept and only the photo and video players are
                // preloaded again.
                MCPhotoController.PreloadingPhotoPlayer();
                MCVideoController.PreloadingVideoPlayer();
                EventMediator.Trigger("SetEdenSource");
            }
        }

        // Check if the selected device is same with the one to be played in the last time
        private bool isSameDevice(AppControl.ExtraDataCollection dataCollection)
        {
            bool result = false;

            string contentID = "";
            string type = "";
            MCLogger.E("check if the Same Device");
            try
            {
                // When Get fails, the error is caught and type stays empty, so the result is
                // false.
                type = dataCollection.Get("device_type").ToString();
            }
            catch (Exception e)
            {
                MCLogger.E(" key device_type not exist, error: " + e.Message);
            }

            if (!string.IsNullOrEmpty(type) && type.Equals("DLNA"))
            {
                if (dataCollection.TryGet("device_id", out contentID))
                {
                    result = (MCLaunchParamters.GetInstance().DLNAId == contentID);
                }
                else if (dataCollection.TryGet("root_path", out contentID))
                {
                    result = (MCLaunchParamters.GetInstance().DLNAId == contentID);
                }
            }
            else if (type.Equals("USB"))
            {
                if (dataCollection.TryGet("device_path", out contentID))
                {
                    result = (MCLaunchParamters.GetInstance().MountPath == contentID);
                }
                else if (dataCollection.TryGet("root_path", out contentID))
                {
                    result = (MCLaunchParamters.GetInstance().MountPath == contentID);
                }
            }
            else if (type.Equals("PTP"))
            {
                string ptpParam = "";
                int currentPtpBus = -1;
                int currentPtpAddress = -1;
                //pathName = "%ws" + "_" + busnum + "_" + addressnum + "_" + ro.build.model
                dataCollection.TryGet("device_busnumber", out ptpParam);
                // Bus and address are parsed with the invariant culture, and the comparison is
                // done on the parsed numbers.
                currentPtpBus = int.Parse(ptpParam, global::System.Globalization.CultureInfo.InvariantCulture);
                MCLogger.E("currentBus: " + currentPtpBus);

                dataCollection.TryGet("device_addressnumber", out ptpParam);
                currentPtpAddress = int.Parse(ptpParam, global::System.Globalization.CultureInfo.InvariantCulture);
                MCLogger.E("currentPtpAddress: " + currentPtpAddress);

                result = (MCLaunchParamters.GetInstance().PtpBus == currentPtpBus && MCLaunchParamters.GetInstance().PtpAddress == currentPtpAddress);
            }

            MCLogger.E(String.Format(" is same or not ? answer : [{0}] ", result));
            return result;
        }

        /// <summary>
        /// Static handler for the DeviceChange event, also called directly. It does nothing while
        /// preloading. Otherwise it shows loading and refreshes the filter and sort text. It then
        /// only updates the main view if DLNA is pending for a DLNA device, or runs the full reset,
        /// and in both cases it clears the remembered focus.
        /// </summary>
        private static void deviceChange(object o)
        {
            MCLogger.E("Access different device");

            if (MCGlobal.GetInstance().Preloading)
            {
                MCLogger.E("deviceChange preloading is ture, return");
                return;
            }

            EventMediator.Trigger("OnDeviceChange");

            if (MCAppControl.mainView != null)
            {
                MCLogger.E("Not first launch, to show loading");
                MCAppControl.mainView.showLoading(false);
            }
            else
            {
                MCLogger.E("null mainview");
            }

            MCAppControl.setFilterandSortText();
            if (!MCGlobal.GetInstance().DlnaInitDone && MCGlobal.GetInstance().DLNADeviceFlag())          // Not first launch, and current device is DLNA, but init not ready
            {
                MCLogger.E("to do first launch");
                if (MCAppControl.mainView != null)
                {
                    MCAppControl.mainView.Update();
                }
            }
            else
            {
                MCLogger.E("deviceChange enter mycontents reset");
                onEnterMyContentReset();
            }
            MCAppControl.LastfocusedView = null;
        }

        /// <summary>
        /// Rebuilds navigation state for the current launch parameters: player picture mode, shared
        /// info and header, then path and media-id stacks, then the view stack popped back to its
        /// root. The final navigation runs now, or after a timer if the app is paused.
        /// </summary>
        private static void onEnterMyContentReset()
        {
            MCLogger.E(" Start");

            if (MCCommonFunction.IsMusicExist())
            {
                MCLogger.E("musicplayer exist, to set picture normal first");
                // Picture Mode Reset Operation when closing music Play
                MCSealStaticApi.SetPictureNormal();
            }
            // Shared player info is cleared here too, because this path is also reached from
            // DlnaConnectCB and the DeviceChange event.
            Vconf.SetString(MCCommonDefine.DB_PLAYER_SHAREINFO, "");
            if (MCAppControl.mainView != null)
            {
                MCLogger.E(" To update mainview head device memory infor and foot infor!");
                MCAppControl.mainView.Update();
                // The header text is refreshed only when it is empty.
                if (null != MCAppControl.mainView.GetHeadView() && MCAppControl.mainView.GetHeadView().headerView != null)
                {
                    if (string.IsNullOrEmpty(MCAppControl.mainView.GetHeadView().headerView.Text))
                    {
                        MCLogger.E("...... To update mainview head text infor!");
                        MCAppControl.mainView.UpdateHeadText();
                    }
                }
            }

            MCLogger.E("  to clear stack");
            // Both stacks are emptied before the special path and folder list push new entries.
            MCGlobal.GetInstance().ClearMediaIdStack();
            MCGlobal.GetInstance().ClearPathStack();

            AddSpecialPathAfterReturnFromMMPlayer();

            if (!string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FolderPathList))
            {
                // FolderPathList is JSON with folder_id_count, folder_id_list, folder_name_count
                // and folder_name_list; each list is itself a JSON array string.
                JsonData folderPathList = JsonMapper.ToObject(MCLaunchParamters.GetInstance().FolderPathList);
                if (null != folderPathList)
                {
                    MCLogger.E(" folderPathList:  " + folderPathList.ToString());
                    int folderPathListCount = int.Parse(folderPathList["folder_id_count"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture);
                    MCLogger.E("folderPathListCount: " + folderPathListCount);
                    string folderIdList = folderPathList["folder_id_list"].ToString();
                    JsonData folderIdListArray = JsonMapper.ToObject(folderIdList);
                    // add media ID first
                    MCLogger.E(" folderPathList add folder media id to stack ");
                    if (null != folderIdListArray)
                    {
                        // Pushes from the last index down to 0. With a count of 3, the order is
                        // [2], [1], [0], so element 0 is pushed last.
                        for (int i = folderPathListCount - 1; i >= 0; i--)
                        {
                            MCLogger.E("folderPathList media id: " + folderIdListArray[i]?.ToString());
                            MCGlobal.GetInstance().PushMediaId(folderIdListArray[i].ToString());
                        }
                    }

                    // Folder names are pushed only when no special path exists, since
                    // AddSpecialPathAfterReturnFromMMPlayer has already filled the path stack in
                    // that case.
                    if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().SpecialPath))
                    {
                        int folderNameListCount = int.Parse(folderPathList["folder_name_count"].ToString(), global::System.Globalization.CultureInfo.InvariantCulture); ;
                        MCLogger.E(" folderNameListCount: " + folderNameListCount);

                        string folderNameList = folderPathList["folder_name_list"].ToString();
                        JsonData folderNameListArray = JsonMapper.ToObject(folderNameList);
                        // add media path
                        MCLogger.E(" add folder name to stack ");
                        if (null != folderNameListArray)
                        {
                            // Same reverse order as the ids; each name also raises
                            // EventTypeAddFolderPath for the path bar.
                            for (int i = folderNameListCount - 1; i >= 0; i--)
                            {
                                MCLogger.E("folderPathList media id: " + folderNameListArray[i]?.ToString());
                                MCGlobal.GetInstance().PushPath(folderNameListArray[i].ToString());
                                EventMediator.Trigger("EventTypeAddFolderPath",folderNameListArray[i].ToString());
                            }
                        }
                    }
                }
            }

            if (MCAppControl.mainView != null)
            {
                MCAppControl.mainView.ShowView(null);
            }

            // Calls Back until one view is left: a depth of 4 gives 3 calls, and 0 or 1 gives
            // none.
            int viewCount = MCRouter.GetInstance().GetViewStackDep();
            MCLogger.E(string.Format(" viewCount: [{0}]", viewCount));
            for (var i = 0; i < viewCount - 1; i++)
            {
                MCLogger.E(" remvoe view  ");
                MCRouter.GetInstance().Back();
            }
            MCGlobal.GetInstance().NoContentFlag = false;
            EventMediator.Trigger("ClearInfor");

            MCLogger.E(string.Format("Show New device Contents. current status = [{0}]", MCAppControl.currentState));
            // While paused, the rest runs from a 10 ms NUI timer; otherwise it runs at once. If a
            // timer is already pending, no second one starts, and its tick does the work.
            if (MCAppControl.currentState == MCAppControl.AppState.Stat_Pause)
            {
                if (null == timerForContinueResetProcess)
                {
                    MCLogger.E("ContinueResetProcess timer start");
                    timerForContinueResetProcess = new global::Tizen.NUI.Timer(10);
                    timerForContinueResetProcess.Tick += ContinueResetProcess;
                    timerForContinueResetProcess.Start();
                }
            }
            else
            {
                ContinueResetProcess(null, null);
            }
        }

        /// <summary>
        /// Runs once per reset. The timer is stopped, unhooked, disposed and cleared first, so the
        /// true return value does not cause a repeat tick. Smart-view devices get no navigation.
        /// PTP devices re-register device events. Other devices pick a view from FilterByType and
        /// the art launch type.
        /// </summary>
        private static bool ContinueResetProcess(object source, EventArgs e)
        {
            MCLogger.E("ContinueResetProcess");
            if (null != timerForContinueResetProcess)
            {
                timerForContinueResetProcess.Stop();
                timerForContinueResetProcess.Tick -= ContinueResetProcess;
                timerForContinueResetProcess.Dispose();
                timerForContinueResetProcess = null;
            }

            if (!MCCommonFunction.IsSmartViewDevice(MCLaunchParamters.GetInstance().DeviceType))
            {
                // Shared navigation options: the previous view is destroyed and history is not
                // replaced. The art edit paths reuse the same object.
                ViewInfo viewInfo = new ViewInfo();
                viewInfo.navigateViewInfo.IsDestroyView = true;
                viewInfo.navigateViewInfo.IsReplaceHistory = false;

                MCLogger.E("Show New device Contents.DeviceType: " + MCLaunchParamters.GetInstance().DeviceType.ToString());
                //Change the device type, mycontents need re-regisger device. avoid manager client process killed in fs.
                if (MCLaunchParamters.GetInstance().DeviceType == MCCommonDefine.DeviceType.DEVICE_TYPE_PTP)
                {
                    try
                    {
                        MCLogger.E("register device ");
                        MCDeviceProvider.GetInstance().RegisterDeviceEvent();
                    }
                    catch (Exception e1)
                    {
                        MCLogger.E("onEnterMyContentReset error:   " + e1.Message);
                    }
                    //check gear360 device
                    if (MCDeviceProvider.GetInstance().IsGear360(
                                            MCLaunchParamters.GetInstance().PtpAddress,
                                            MCLaunchParamters.GetInstance().PtpBus))
                    {
                        MCLogger.I(" IsGear360 true");

                        if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FilterByType))
                        {
                            MCLogger.E("onEnterMyContentReset call viewtype is null");
                            MCRouter.GetInstance().Navigate("MCAllContentView", viewInfo);
                        }
                        else//the filter type is NOT NULL
                        {
                            string viewType = MCUtility.GetInstance().GetViewType(MCLaunchParamters.GetInstance().FilterByType);
                            MCLogger.E("onEnterMyContentReset call viewtype is not null");
                            MCRouter.GetInstance().Navigate(viewType, viewInfo);
                        }
                    }
                    else     //not gear360, only photo content
                    {
                        MCLogger.I(" Not Gear360, request photo content view");
                        if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FilterByType))
                        {
                            MCLogger.E("...... call viewtype is null, request all content type");

                            MCRouter.GetInstance().Navigate("MCAllContentView", viewInfo);
                        }
                        else//the filter type is NOT NULL
                        {
                            string viewType = MCUtility.GetInstance().GetViewType(MCLaunchParamters.GetInstance().FilterByType);
                            MCLogger.E("call viewtype is not null");
                            MCRouter.GetInstance().Navigate(viewType, viewInfo);
                        }
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(MCLaunchParamters.GetInstance().FilterByType))
                    {
                        MCLogger.E(" USB scenario, enter AllContent view");
                        // below: 'View' launch type relative logic shows
                        if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
                        {
                            MCLogger.E(" ..... to enter photo view in art mode");

                            MCRouter.GetInstance().Navigate("MCPhotoContentView", viewInfo);
                            MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                            MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();
                            MCGlobal.GetInstance().PrevoiusFilter = ""; //ignored when enter sort
                            MCGlobal.GetInstance().CurrentFilter = TextResources.TextResources.Resources.COM_SID_PHOTOS;

                            //enter edit view
                            MCLogger.E("...... after enter photo view, enter edit view");
                            viewInfo.navigateViewInfo.IsReplaceHistory = false;
                            viewInfo.currentViewInfo.focusWidgetID = "Options";
                            viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
                            viewInfo.navigateViewInfo.Parameter = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                            viewInfo.navigateViewInfo.ViewType = ViewType.VIEW_TYPE_CONTENT;
                            MCRouter.GetInstance().Navigate("MCEditModeView", viewInfo);
                        }
                        else
                            MCRouter.GetInstance().Navigate("MCAllContentView", viewInfo);
                    }
                    else
                    {
                        string viewType = MCUtility.GetInstance().GetViewType(MCLaunchParamters.GetInstance().FilterByType);
                        MCLogger.E(" USB scenario, viewType = [" + viewType + "]");
                        //below is special logic for category button to enter edit
                        if (MCLaunchParamters.GetInstance().ParamLaunchType == MCCommonDefine.LaunchType.LAUNCH_TYPE_ART)
                        {
                            //first check if the filter is not photos
                            if (!string.IsNullOrEmpty(viewType) && !viewType.Equals("MCPhotoContentView"))
                            {
                                MCLogger.E("...... change to art photo view");
                                MCRouter.GetInstance().Navigate("MCPhotoContentView", viewInfo);
                                MCGlobal.GetInstance().MainViewInstance.GetFootView()?.RemoveView();
                                MCGlobal.GetInstance().MainViewInstance.GetFolderPathView()?.RemoveView();
                                MCGlobal.GetInstance().PrevoiusFilter = MCGlobal.GetInstance().CurrentFilter;
                                MCGlobal.GetInstance().CurrentFilter = TextResources.TextResources.Resources.COM_SID_PHOTOS;

                                //enter edit view
                                MCLogger.E("... enter edit view");
                                viewInfo.navigateViewInfo.IsReplaceHistory = false;
                                viewInfo.currentViewInfo.focusWidgetID = "Options";
                                viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
                                viewInfo.navigateViewInfo.Parameter = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                                viewInfo.navigateViewInfo.ViewType = ViewType.VIEW_TYPE_CONTENT;
                                MCRouter.GetInstance().Navigate("MCEditModeView", viewInfo);
                            }
                            else if (!string.IsNullOrEmpty(viewType) && viewType.Equals("MCPhotoContentView"))
                            {
                                MCLogger.E("...... filter is photo, hide loading");
                                MCAppControl.mainView?.hideLoading();
                                //enter edit view
                                viewInfo.navigateViewInfo.IsReplaceHistory = false;
                                viewInfo.currentViewInfo.focusWidgetID = "Options";
                                viewInfo.currentViewInfo.FocusWidget = SAFFocusMgr.GetInstance().GetFocus();
                                viewInfo.navigateViewInfo.Parameter = TextResources.TextResources.Resources.TV_SID_MYCONTENT_CBSEP_SEND_TO_ART_MODE;
                                viewInfo.navigateViewInfo.ViewType = ViewType.VIEW_TYPE_CONTENT;
                                MCRouter.GetInstance().Navigate("MCEditModeView", viewInfo);
                            }
                        }
                        else
                        {
                            MCLogger.E("enter relatedd view");
                            MCRouter.GetInstance().Navigate(viewType, viewInfo);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Splits SpecialPath on slashes, pushing each segment and raising EventTypeAddFolderPath.
        /// A/B/C pushes A and B in the loop and C after it. A leading slash first pushes an empty
        /// segment. CurrentPath then becomes the old value plus / plus the whole special path.
        /// </summary>
        private static void AddSpecialPathAfterReturnFromMMPlayer()
        {
            MCLogger.E(" onEnterMyContentReset SpecialPath : [" + MCLaunchParamters.GetInstance().SpecialPath + "]");
            if (!String.IsNullOrEmpty(MCLaunchParamters.GetInstance().SpecialPath))
            {
                String subSpecialPath = MCLaunchParamters.GetInstance().SpecialPath;
                int subSpecialPathLeft = -1;
                String subSpecialPathItem;
                subSpecialPathLeft = subSpecialPath.IndexOf('/');
                while (subSpecialPathLeft >= 0)
                {
                    subSpecialPathItem = subSpecialPath.Substring(0, subSpecialPathLeft);
                    MCGlobal.GetInstance().PushPath(subSpecialPathItem);
                    EventMediator.Trigger("EventTypeAddFolderPath", subSpecialPathItem);
                    subSpecialPath = subSpecialPath.Substring(subSpecialPathLeft + 1);
                    subSpecialPathLeft = subSpecialPath.IndexOf('/');
                }
                MCGlobal.GetInstance().PushPath(subSpecialPath);
                EventMediator.Trigger("EventTypeAddFolderPath", subSpecialPath);
                MCGlobal.GetInstance().CurrentPath = MCGlobal.GetInstance().CurrentPath + "/" + MCLaunchParamters.GetInstance().SpecialPath;
                MCLogger.E(" onEnterMyContentReset current path = [" + MCGlobal.GetInstance().CurrentPath + "]");
            }
        }

        /// <summary>
        /// The base pause runs before MCAppControl.OnPause.
        /// </summary>
        protected override void OnPause()
        {
            MCLogger.E("Start, MyContents Version = [" + mcVersionNO + "]");
            base.OnPause();
            MCLogger.E("base.OnPause end");
            MCAppControl.OnPause();
        }

        /// <summary>
        /// The base resume runs before MCAppControl.OnResume, inside the resume trace marks.
        /// </summary>
        protected override void OnResume()
        {
            MCLogger.E("Start, MyContents Version = [" + mcVersionNO + "]");
            StreamLineLog.Start((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_RESUME, Interop.Streamline.AnnotateColor.Red, "OnResume");
            base.OnResume();
            MCAppControl.OnResume();

            MCLogger.E("End");
            StreamLineLog.End((uint)StreamLineLog.StreamLineTag.STREAM_LINE_TAG_RESUME);
        }

        /// <summary>
        /// Every step is inside one try block, so a failure logs and skips the later steps,
        /// base.OnTerminate included. The DLNA close passes the same callback used at init.
        /// </summary>
        protected override void OnTerminate()
        {
            MCLogger.E("Start, MyContents Version = [" + mcVersionNO + "]");
            try
            {
                ComponentEntry.CleanUp();
                MCAppControl.OnTerminate();

                EventMediator.Remove("ExitMycontentsProcess", onExitApp);
                EventMediator.Remove("DeviceChange", deviceChange);
                Tizen.TV.Multimedia.ContentService.StorageMgr.CloseDlnaService(DlnaConnectCB, IntPtr.Zero);
                base.OnTerminate();
            }
            catch (Exception e)
            {
                MCLogger.E("Terminate  error: [" + e.Message + "]");
            }

            MCLogger.E("End");
        }

        /// <summary>
        /// Static handler for ExitMycontentsProcess: lets MCAppControl clean up, then calls Exit,
        /// which ends the main loop so that Run in Main returns and disposes the instance.
        /// </summary>
        private static void onExitApp(object o)
        {
            MCLogger.E("onExitApp  MyCotnents");
            try
            {
                MCAppControl.OnExitApp();

                mycontentApp?.Exit();
            }
            catch (Exception e)
            {
                MCLogger.E("onExitApp  error: [" + e.Message + "]");
            }

            MCLogger.E("onExitApp end");
        }

        /// <summary>
        /// The base handler runs before MCAppControl gets the event.
        /// </summary>
        protected override void OnLowMemory(LowMemoryEventArgs e)
        {
            base.OnLowMemory(e);
            MCAppControl.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            MCLogger.E("OnLocaleChanged, MyContents Version = [" + mcVersionNO + "]");
            // A null or empty locale ignores the whole event, base handler included. Otherwise the
            // text-resource culture is set first, so later handlers read strings in the new
            // language.
            if (!String.IsNullOrEmpty(e?.Locale))
            {
                TextResources.TextResources.Resources.Culture = new global::System.Globalization.CultureInfo(MCCommonFunction.ToLocalLang(e.Locale));
                base.OnLocaleChanged(e);
                MCAppControl.OnLocaleChanged(e);
            }
        }//OnLocaleChanged

        /// <summary>
        /// Window focus in and out map to MCAppControl.OnActive and OnDeactive, without calling the
        /// base methods.
        /// </summary>
        public override void OnWindowFocusIn()
        {
            MCLogger.Log("Start");
            MCAppControl.OnActive();
            MCLogger.Log("End");
        }//OnWindowFocusIn

        public override void OnWindowFocusOut()
        {
            MCLogger.Log("Start");
            MCAppControl.OnDeactive();
            MCLogger.Log("End");
        }//OnWindowFocusOut
    }
}
