/*
 * Decides whether the first-screen window should be shown, shown without raising, hidden, left
 * alone or shown later, and applies the choice through the BPI window call or the NUI window. Each
 * incoming app control goes to OnAppControlReceived, which asks CheckShowStatus for a ShowStatus
 * and acts on it. A DelayedShow result starts a timer whose OnTimer calls CheckShowStatus again
 * until it returns Show. Power callbacks keep a standby flag that sends Show requests down a
 * delayed background path. The boot-finished BPI event writes ready and done marker files under
 * /tmp, and CheckShowStatus reads the ready file to spot a first run; config listeners add a
 * launcher tile for one package and hide the window when hotel factory mode turns on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA2.BPI;
using Tizen.NUI;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Manager;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Tizen.Tv.App.FirstScreen
{
    /// <summary>
    /// The constructor registers this object with BPI events, two config keys and the power
    /// manager, and those callbacks lead to SetWindowVisible.
    /// </summary>
    public class HotelShowController : Singleton<HotelShowController>, ITimer, FSPowerManager.IListener, IConfigStrListener, IConfigBoolListener, OnBPIListener
    {
        /// <summary>
        /// Milliseconds the background thread waits between writing the ready marker and the done
        /// marker.
        /// </summary>
        private static readonly int CSFS_DONE_DELAY = 4000;
        /// <summary>
        /// Period in milliseconds of the delayed-show timer; OnTimer calls CheckShowStatus again at
        /// this rate until it returns Show.
        /// </summary>
        private static readonly uint TIMER_DELAY = 200;
        /// <summary>
        /// Milliseconds ShowAfterInterval sleeps before it applies a show request made in standby.
        /// </summary>
        private static readonly int STANDBY_SHOW_DELAY = 1000;

        private BPIBase2 bpi;
        /// <summary>
        /// Created on the first RegisterDelayedShow and reused after that; null until then.
        /// </summary>
        private CSTimer timer = null;

        /// <summary>
        /// Result of CheckShowStatus. Show goes through BPI with standby handling, ShowOnly calls
        /// Window.Instance.Show directly, DelayedShow starts timer polling, Hide hides through BPI
        /// and None leaves the window as it is.
        /// </summary>
        public enum ShowStatus
        {
            Hide = 0,
            Show,
            ShowOnly,
            DelayedShow,
            None
        }

        /// <summary>
        /// Private so that instances come only through the Singleton base. It subscribes to BPI
        /// events, the FirstscreenPackage string key, the HotelFactoryMode bool key and power state
        /// changes.
        /// </summary>
        private HotelShowController()
        {
            bpi = BPIFactory2.GetInstance();
            bpi.RegisterEvent(this);
            FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.FirstscreenPackage, this);
            FSConfigAdapter.GetInstance().RegisterConfigBoolChanged(FSConfigAdapter.BoolKey.HotelFactoryMode, this);
            powerManager = new FSPowerManager();
            powerManager.SetListener(this);
        }

        /// <summary>
        /// Removes each of the four registrations made by the constructor and drops the references.
        /// </summary>
        ~HotelShowController()
        {
            powerManager.RemoveListener(this);
            powerManager = null;
            FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.FirstscreenPackage, this);
            FSConfigAdapter.GetInstance().UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey.HotelFactoryMode, this);
            timer = null;
            bpi.UnregisterEvent(this);
            bpi = null;
        }

        /// <summary>
        /// Looks the package up in AppDB. For one specific run title it stores webapp preview
        /// metadata and makes sure a launcher tile exists. Exceptions inside the case are logged,
        /// not rethrown.
        /// </summary>
        public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.StrKey.FirstscreenPackage:
                    FSLogger.Debug(string.Format("Key: {0} Changed Value: {1}", key, changedValue));
                    try
                    {
                        AppDB appDB = new AppDB();
                        DownloadableApp downloadableApp = appDB.GetDownloadableApp(changedValue);
                        // A package that AppDB does not know is ignored.
                        if (null == downloadableApp)
                            return;

                        FSLogger.Debug("StoreId: " + downloadableApp.StoreId + " AppId: " + downloadableApp.AppId + " Runtitle:" + downloadableApp.Runtitle);
                        // Only this one run title gets the home-screen handling; any other
                        // downloadable app is only logged.
                        if (downloadableApp.Runtitle.Equals("Netflix"))
                        {
                            string storedId = changedValue;
                            string title;
                            string focused_icon;
                            string unfocused_icon;
                            string webappId;

                            // AddToHome fills the title, icons and webapp id through out
                            // parameters. The preview entries are written only when it succeeds,
                            // but the tile handling below runs in either case.
                            if (FSWebApp.AddToHome(changedValue, out title, out focused_icon, out unfocused_icon, out webappId))
                            {
                                PreviewManager previewManager = PreviewManager.GetInstance();
                                previewManager.Set(changedValue, "focused_icon", focused_icon);
                                previewManager.Set(changedValue, "unfocused_icon", unfocused_icon);
                                // stored_id is the same package string that arrived in
                                // changedValue.
                                previewManager.Set(changedValue, "stored_id", storedId);
                                previewManager.Set(changedValue, "title", title);
                                previewManager.Set(changedValue, "type", "WebAppLauncher");
                            }
                            else
                            {
                                FSLogger.Debug("Unanble to get NETFLIX webapp's WAS related details");
                            }

                            string componentId = "d/webapp@" + changedValue;
                            AppListManager appListManager = new AppListManager(null);
                            // An existing component with this id is left as it is, so repeated
                            // config changes do not add duplicate tiles.
                            if (appListManager.CheckComponent(componentId))
                            {
                                FSLogger.Debug("NETFLIX already there in AppListManager");
                            }
                            else
                            {
                                var component = appListManager.Components();
                                // With fewer than 4 components the new id is appended. Otherwise
                                // the third entry (index 2) is passed as the reference for
                                // InsertComponent; with [a,b,c,d] that call is InsertComponent(c,
                                // id).
                                if (component.Count < 4)
                                {
                                    FSLogger.Debug("Less than 4 tile, Add netflix at end");
                                    appListManager.AddComponent(componentId);
                                }
                                else
                                {
                                    FSLogger.Debug("Add netflix...more than 4 " + component[2]);
                                    appListManager.InsertComponent(component[2], componentId);
                                }
                            }

                        }
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }
                    break;
                default:
                    // Any other key throws, and the throw is outside the try, so it reaches the
                    // caller.
                    throw new Exception(string.Format("Unknown key:{0}", key));
            }
        }
        /// <summary>
        /// Only HotelFactoryMode is handled; any other key throws to the caller.
        /// </summary>
        public void OnChange(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            switch (key)
            {
                case FSConfigAdapter.BoolKey.HotelFactoryMode:
                    OnHotelFactoryModeChanged(key, changedValue);
                    break;

                default:
                    throw new Exception(string.Format("Unknown key:{0}", key));

            }
        }

        /// <summary>
        /// Created and given this object as listener in the constructor.
        /// </summary>
        FSPowerManager powerManager = null;
        /// <summary>
        /// STANDBY sets isStanbyMode, so later Show requests take the standby path in
        /// OnAppControlReceived. ON clears the flag and hides the window when the wakeup reason is
        /// KEY_BTAMBIENT. Other states change nothing.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State curState, FSPowerManager.State prevState)
        {
            switch (curState)
            {
                case FSPowerManager.State.STANDBY:
                    {
                        FSLogger.Error(string.Format("CurState : {0}", curState));
                        isStanbyMode = true;
                    }
                    break;
                case FSPowerManager.State.ON:
                    {
                        isStanbyMode = false;
                        PowerWakeupReason powerWakeupReason = Deviced.DevicePowerGetWakeupReason();
                        FSLogger.Error(string.Format("CurState : {0} / WakeupReason : {1}", curState, powerWakeupReason));
                        if (powerWakeupReason == PowerWakeupReason.KEY_BTAMBIENT)
                        {
                            SetWindowVisible(false);
                        }
                    }
                    break;

            }
        }

        /// <summary>
        /// Cleared after the first OnAppControlReceived. CheckShowStatus treats "no ready file and
        /// first app control" as a cold boot.
        /// </summary>
        bool isFirstAppControl = true;
        bool isStanbyMode = false;
        /// <summary>
        /// Stops more than one standby show from being queued at once. It is set before the task
        /// starts and cleared by ShowAfterInterval after the show is dispatched.
        /// </summary>
        bool waitingStandByShow = false;
        /// <summary>
        /// Runs on the parallel task. userdata holds the delay in milliseconds and param holds the
        /// visible and keepVisible flags. After the sleep it posts ForceToShow through
        /// FSEventManager.Send.
        /// </summary>
        private void ShowAfterInterval(object param)
        {
            FSLogger.Error("ShowAfterInterval");
            FSEventManager.Object userData = param as FSEventManager.Object;
            int interval = (int)userData.userdata;
            Thread.Sleep(interval);
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(ForceToShow), userData);
            // Cleared only after the send, so a Show that arrives during the sleep cannot queue a
            // second task.
            waitingStandByShow = false;
        }

        /// <summary>
        /// Applies the queued show only if the device is still in standby; if power came ON during
        /// the delay, the request is dropped. With param {true, true} it calls
        /// SetWindowVisible(true, true).
        /// </summary>
        private void ForceToShow(FSEventManager.Object obj)
        {
            if (!isStanbyMode)
                return;

            bool visible = (bool)obj.param[0];
            bool keepVisible = (bool)obj.param[1];
            FSLogger.Error(string.Format("ForceToShow {0}, {1}", visible, keepVisible));
            SetWindowVisible(visible, keepVisible);
        }

        /// <summary>
        /// Only FINISH_ALL_BOOTING_PROCESS is acted on: the disclaimer revision check runs first,
        /// then the marker files are written.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug(string.Format("[Event Received] {0}", e));
            switch (e)
            {
                case BPIEvent.FINISH_ALL_BOOTING_PROCESS:
                    Singleton<Disclaimer>.GetInstance().CheckDisclaimerRevised();
                    TriggerFirstScreenReady();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates an empty marker file. An existing file is left alone, so repeated calls change
        /// nothing. IO errors are logged, not thrown.
        /// </summary>
        public void CreateFirstscreenFile(string filename)
        {
            try
            {
                if (File.Exists(filename))
                    return;
                FSLogger.CheckTime(filename);
                // The streams are only opened and closed; nothing is written, so the file has zero
                // length.
                using (Stream stream = File.Open(filename, FileMode.Create))
                using (BinaryWriter writer = new BinaryWriter(stream)) { }
                FSLogger.Info(filename + " is generated");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Writes the ready marker at once and the done marker CSFS_DONE_DELAY later. It is called
        /// from the boot event and from the cold-boot branches of CheckShowStatus that hide or skip
        /// the window.
        /// </summary>
        private void TriggerFirstScreenReady()
        {
            const string READY_FILE = "/tmp/firstscreen_ready";
            this.CreateFirstscreenFile(READY_FILE);

            const string DONE_FILE = "/tmp/firstscreen_done";
            // Once the done marker exists, no further thread is started.
            if (File.Exists(DONE_FILE))
                return;

            // The 4000 ms wait runs on its own thread, so the BPI callback or CheckShowStatus that
            // called this is not blocked.
            Thread newThread = new Thread(delegate (object unused)
            {
                FSThread.SetName("TriggerFSDone");
                FSLogger.Info(string.Format("Wait for CSFS Done {0}", CSFS_DONE_DELAY));
                Thread.Sleep(CSFS_DONE_DELAY);
                this.CreateFirstscreenFile(DONE_FILE);
            });
            newThread.Start();
        }

        /// <summary>
        /// Returns true only for Show, and only when the request is applied or queued. It returns
        /// false for every other status and when standby orientation blocks the show.
        /// </summary>
        public bool OnAppControlReceived(AppControlEventArgs e)
        {
            ShowStatus showType = CheckShowStatus(e);
            bool ret = false;
            switch (showType)
            {
                case ShowStatus.Show:
                    if (isStanbyMode)
                    {
                        string strr = "";
                        // A poweroffmode of "current" skips the orientation check. "portrait"
                        // needs rotationState 0 or 2 and "landscape" needs 1 or 3; for example,
                        // portrait with rotationState 1 returns false without showing. Any other
                        // mode string also passes.
                        strr = Vconf.GetString("db/portland/poweroffmode");
                        if (!strr.Equals("current"))
                        {
                            int rotationState = 0;
                            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.RotationState, out rotationState);
                            FSLogger.Info(string.Format("powerOffMode={0}, rotationState(0or2:portrait,1or3:landscape)={1}", strr, rotationState));
                            if ((strr.Equals("portrait") && !(rotationState == 0 || rotationState == 2)) ||
                                (strr.Equals("landscape") && !(rotationState == 1 || rotationState == 3)))
                            {
                                FSLogger.Error("Don't show CSFS by StandbyMode");
                                return ret;
                            }
                        }

                        FSLogger.Error("Show CSFS by StandbyMode");

                        // This one caller gets an immediate show with keepVisible; every other
                        // caller goes through the delayed path.
                        if (e.CallerAppId == "com.quavilor.tv.aov-service")
                        {
                            FSLogger.Error("aov launch");
                            SetWindowVisible(true, true);
                        }
                        else
                        {
                            if (!waitingStandByShow)
                            {
                                waitingStandByShow = true;
                                // Queues ShowAfterInterval with STANDBY_SHOW_DELAY and flags
                                // {true, true}. If a show is already waiting, this request is
                                // absorbed but the method still returns true.
                                FSParallelThread.Task(o =>
                                {
                                    this.ShowAfterInterval(new FSEventManager.Object(STANDBY_SHOW_DELAY, new object[] { true, true }));
                                    return null;
                                }, null, false, 5000);
                            }
                        }
                    }
                    else
                    {
                        SetWindowVisible(true);
                    }
                    ret = true;
                    break;
                case ShowStatus.ShowOnly:
                    // ShowOnly skips BPI and shows the NUI window directly; ret stays false.
                    Window.Instance.Show();
                    break;
                case ShowStatus.Hide:
                    SetWindowVisible(false);
                    break;
                case ShowStatus.DelayedShow:
                    // The timer makes the later decision, so this call returns false.
                    RegisterDelayedShow();
                    break;
                default:
                    break;
            }
            // Cleared after every call whatever the status, so only the very first app control can
            // infer a cold boot from the missing ready file.
            isFirstAppControl = false;
            FSLogger.Error(string.Format("CSFS Show Status {0}, ret {1}", showType, ret));
            return ret;
        }


        /// <summary>
        /// Keeps one timer. The first call creates it and binds this object as handler; later calls
        /// stop and restart it, so repeated DelayedShow results restart the poll instead of adding
        /// timers. If creation fails, the error is logged and no poll runs.
        /// </summary>
        public void RegisterDelayedShow()
        {
            FSLogger.Info(string.Format("Register timer: interval [{0} ms]", TIMER_DELAY));
            try
            {
                if (timer == null)
                {
                    timer = BPIFactory2.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    timer.SetHandler(this);
                }
                else
                    timer.Stop(true);

                timer.Start("RegisterDelayedShow");
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't create timer " + e.Message);
            }
        }

        /// <summary>
        /// Called with no app control, so only the state checks after the app-control block apply.
        /// Show displays the window and returns false, which stops polling; any other status
        /// returns true. For example, while the hotel channel app runs, DelayedShow comes back and
        /// polling goes on.
        /// </summary>
        public bool OnTimer()
        {
            var dt = CheckShowStatus();
            FSLogger.Error(string.Format("CSFS Show Status {0}", dt));
            switch (dt)
            {
                case ShowStatus.Show:
                    SetWindowVisible(true);
                    return false;
                case ShowStatus.Hide:
                case ShowStatus.ShowOnly:
                case ShowStatus.DelayedShow:
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Every visibility change in this class goes through here, so each one is logged;
        /// keepVisible defaults to false.
        /// </summary>
        private void SetWindowVisible(bool visible, bool keepVisible = false)
        {
            bpi.SetWindowVisible(visible, keepVisible);
            FSLogger.Error(string.Format("SetWindowVisible {0}, {1}", visible, keepVisible));
        }

        /// <summary>
        /// Applies rules in order and the first match wins. App-control keys are checked first,
        /// then boot kind, wizard, factory mode, alarm wakeup, MyChannel, auto start and the hotel
        /// channel app. A null appControl skips the key checks; a missing control dictionary makes
        /// each "?? false" count the key as absent.
        /// </summary>
        public ShowStatus CheckShowStatus(AppControlEventArgs appControl = null)
        {
            using (new CheckTime("CheckShowStatus"))
            {
                string entryPoint = null;

                if (appControl != null)
                {
                    // With no-raise set to enable, a Pause key with a non-blank value gives Hide;
                    // otherwise the result is ShowOnly.
                    if ((appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.NoRaiseWindow]) ?? false) &&
                         appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.NoRaiseWindow]] == "enable")
                    {
                        FSLogger.Info("[Keep State] " + FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.NoRaiseWindow] + " : " + appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.NoRaiseWindow]]);
                        if ((appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.Pause]) ?? false))
                        {
                            FSLogger.Error("[Hide] by " + appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.Pause]]);
                            if (!string.IsNullOrWhiteSpace(appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.Pause]]))
                                return ShowStatus.Hide;
                        }
                        return ShowStatus.ShowOnly;
                    }

                    // A ResetCache key hides the window whatever its value.
                    if (appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.ResetCache]) ?? false)
                    {
                        FSLogger.Debug("reset_cache do not show first screen value: " + appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.ResetCache]]);
                        return ShowStatus.Hide;
                    }

                    // The entry point is only recorded for the boot classification below; no
                    // result is chosen here.
                    if (appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.EntryPoint]) ?? false)
                    {
                        entryPoint = appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.EntryPoint]];
                        FSLogger.Debug(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.EntryPoint] + " : " + entryPoint);
                    }

                    // The KRPC port, an IconUpdated value of "1" and enable/disable comp each
                    // return None, which leaves the window untouched.
                    if (appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.KRPCPort]) ?? false)
                    {
                        FSLogger.Debug("[Keep State] Connecting requested by :" + appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.KRPCPort]]);
                        return ShowStatus.None;
                    }

                    if ((appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.IconUpdated]) ?? false) && appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.IconUpdated]] == "1")
                    {
                        FSLogger.Error("[Keep State] Receive " + FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.IconUpdated] + " from WAS.");
                        return ShowStatus.None;
                    }

                    if ((appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.DisableComp]) ?? false)
                        || (appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.EnableComp]) ?? false))
                    {
                        FSLogger.Error("[Keep State] Receive disable/enable_comp");
                        return ShowStatus.None;
                    }

                    if (appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.LowerShow]) ?? false)
                    {
                        FSLogger.Error("[ShowOnly] Lower show below " + appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.LowerShow]]);
                        return ShowStatus.ShowOnly;
                    }

                    // The result follows the stored FirstScreenState: 1 gives Show, any other
                    // value gives Hide.
                    if (appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.DeletePrivateData]) ?? false)
                    {
                        int firstScreenState;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.FirstScreenState, out firstScreenState);
                        FSLogger.Error(string.Format("Show/Hide CSFS window by current status because of {0} and FirstScreenState {1}",
                            FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.DeletePrivateData], firstScreenState));
                        if (firstScreenState == 1)
                            return ShowStatus.Show;
                        else
                            return ShowStatus.Hide;
                    }

                    // A Pause key with a blank value does not hide; it falls through to the state
                    // checks.
                    if (appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.Pause]) ?? false)
                    {
                        FSLogger.Error("[Hide] by " + appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.Pause]]);
                        if (!string.IsNullOrWhiteSpace(appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.Pause]]))
                            return ShowStatus.Hide;
                    }
                }

                // The ready file comes from TriggerFirstScreenReady; while it is absent, the boot
                // has not yet reached first-screen ready.
                bool isFirstExcution = !File.Exists("/tmp/firstscreen_ready");
                FSLogger.Debug(string.Format("entryPoint : {0}, isFirstExcution : {1}, isFirstAppControl : {2}", entryPoint, isFirstExcution, isFirstAppControl));
                var isLaunchByBootManager = entryPoint == FSPreference.SystemBootTypeValue[FSPreference.SystemBootType.BOOTING];
                // Cold boot means either the first app control with no ready file, or an entry
                // point equal to the ColdBooting value; instant-on means the BOOTING entry point.
                // A later app control with no entry point after the ready file exists is neither.
                var isColdboot = (isFirstExcution && isFirstAppControl) || entryPoint != null && entryPoint == FSPreference.SystemBootTypeValue[FSPreference.SystemBootType.ColdBooting];
                var isInstantOn = isLaunchByBootManager;

                /***************************************************
                 *
                 * Check process running
                 * 
                 ****************************************************/
                if (isColdboot)
                {
                    // versions before tizen 5 have issues to receive entry_point of appcontrol, use manully check
                    try
                    {
                        // Hides if any recent app whose id contains the WebServiceComm value is in
                        // the foreground. An error for one app is logged and the scan moves on.
                        IEnumerable<RecentApplicationInfo> recentApps = ApplicationManager.GetRecentApplications();
                        if (recentApps != null)
                        {
                            foreach (RecentApplicationInfo app in recentApps)
                            {
                                if (app.ApplicationId.Contains(FSPreference.SystemBootTypeValue[FSPreference.SystemBootType.WebServiceComm]))
                                {
                                    ApplicationRunningContext context = null;
                                    try
                                    {
                                        using (context = new ApplicationRunningContext(app.ApplicationId))
                                        {
                                            if (context.State == ApplicationRunningContext.AppState.Foreground)
                                            {
                                                return ShowStatus.Hide;
                                            }
                                        }
                                    }catch(Exception e)
                                    {
                                        FSLogger.Error(e);
                                    }
                                    // context stays null when its constructor threw, so the logged
                                    // state is empty.
                                    FSLogger.Debug(string.Format("==> {0} / {1}", app.ApplicationId, context?.State.ToString()));
                                }
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        FSLogger.Error(e);
                    }
                }
                FSLogger.Error(string.Format("isLaunchByBootManager {0}, isColdboot {1}, isInstantOn {2}", isLaunchByBootManager, isColdboot, isInstantOn));
                if (isColdboot)
                {
                    int needWizard;
                    // A nonzero wizard flag hides the window but still writes the markers, so the
                    // done file sequence goes ahead.
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IsNeedShowWizardStart, out needWizard);
                    if (needWizard != 0)
                    {
                        FSLogger.Error("Don't show CSFS window because of needWizard");
                        TriggerFirstScreenReady();
                        return ShowStatus.Hide;
                    }

                    // Fast USB boot returns None rather than Hide and also writes the markers.
                    int faseUsbBooting = system_info.GetInt(SystemInfoKeye.EnabledFasetBoot);
                    if (faseUsbBooting == 1)
                    {
                        FSLogger.Error("Don't show CSFS window because of enabled faseUsbBooting");
                        TriggerFirstScreenReady();
                        return ShowStatus.None;
                    }
                    if (Deviced.DevicePowerGetWakeupReason() == PowerWakeupReason.KEY_BTAMBIENT)
                    {
                        FSLogger.Error("Don't show CSFS window because of WakeupReason(KeyBTAmbient)");
                        TriggerFirstScreenReady();
                        return ShowStatus.Hide;
                    }
                    // A background launch hides only when ambient mode is False and the device is
                    // not a projector; otherwise checking goes on.
                    if (appControl != null && (appControl.control?.ContainsKey(FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.BGLaunch]) ?? false)
                        && appControl.control[FSPreference.AppcontrolKey[FSPreference.AppcontrollerKeyType.BGLaunch]] == "enable")
                    {
                        AmbientMode ambientMode = Deviced.GetAmbientMode();
                        AmbientModeType ambientType = Deviced.GetAmbientModeType();
                        FSLogger.Error("ambientMode : " + ambientMode.ToString() + " ambientType : " + ambientType.ToString());
                        if (ambientMode == AmbientMode.False && !FSSystemProperty.IsProjector)
                        {
                            FSLogger.Error("Don't show CSFS window because of DeviceType(__K_BG_LAUNCH)");
                            return ShowStatus.Hide;
                        }
                    }
                }

                if (!isColdboot)
                {
                    string status;
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.OOBEGuideFlag, out status);
                    // Outside cold boot, any OOBE guide value other than exactly "OFF" hides the
                    // window.
                    if (status != "OFF")
                    {
                        FSLogger.Error("Don't show CSFS window during wizard");
                        return ShowStatus.Hide;
                    }

                    // Don't show first screen during hotel factory is running.
                    bool bHotelFactoryMode;
                    // Hides only when the read succeeds and the mode is true.
                    if (FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.HotelFactoryMode, out bHotelFactoryMode) && bHotelFactoryMode)
                    {
                        FSLogger.Error("Don't show CSFS window because Hotel factory is running");
                        return ShowStatus.Hide;
                    }
                }

                var wakeupReason = Deviced.DevicePowerGetWakeupReason();
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.ClockTimerRunning, out bool isClockTimerType);
                FSLogger.Error(string.Format("Wakeupreason {0}, isClockTimerType {1}, isLaunchByBootManager {2}", wakeupReason, isClockTimerType, isLaunchByBootManager));
                // An RTC alarm wakeup without the clock timer hides the window when launched by
                // the boot manager or while the hotel alarm app runs.
                if (wakeupReason.Equals(PowerWakeupReason.AlarmRtc) && isClockTimerType == false)
                {
                    if (isLaunchByBootManager)
                    {
                        FSLogger.Error("Don't show CSFS window because AlarmMode is set.");
                        return ShowStatus.Hide;
                    }
                    if (CommonApp.IsRunning("org.tizen.ep-hotel-alarm"))
                    {
                        FSLogger.Error("Alarm app  is running.");
                        return ShowStatus.Hide;
                    }
                }

                // Both operands are plain locals, so the non-short-circuit | gives the same result
                // as ||.
                if (isColdboot | isInstantOn)
                {
                    // don't show first screen during mychannel is running.
                    bool bMyChannelMode;
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.MyChannelMode, out bMyChannelMode);
                    if (bMyChannelMode == true)
                    {
                        FSLogger.Error("Don't show CSFS window because MyChannel is ON.");
                        return ShowStatus.Hide;
                    }

                    int auto_start;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.CSFSAutoStart, out auto_start);
                    FSLogger.Error(string.Format("auto_start = {0}", auto_start));
                    // An auto-start value of 0 returns None and writes the markers without showing
                    // anything.
                    if ((isColdboot | isInstantOn) && auto_start == 0)
                    {
                        FSLogger.Error("Don't show CSFS window because of disabled autoStart");
                        TriggerFirstScreenReady();
                        return ShowStatus.None;
                    }
                }

                // While the hotel channel app runs, DelayedShow makes OnAppControlReceived poll
                // through the timer until the app is gone.
                if (CommonApp.IsRunning(FSPreference.SystemBootTypeValue[FSPreference.SystemBootType.HotelChannel]))
                {
                    FSLogger.Error(FSPreference.SystemBootTypeValue[FSPreference.SystemBootType.HotelChannel] + " is running.");
                    return ShowStatus.DelayedShow;
                }

                // No rule matched, so the window is shown.
                return ShowStatus.Show;
            }
        }

        /// <summary>
        /// Turning the mode on hides the window at once. Turning it off does not show it again;
        /// later non-cold-boot checks read the value afresh.
        /// </summary>
        private void OnHotelFactoryModeChanged(FSConfigAdapter.BoolKey key, bool changedValue)
        {
            FSLogger.Debug("value = " + changedValue.ToString());
            // Don't show CSFS when HotelFactoryMode value is changed on CSFS displaying.
            if (changedValue)
            {
                FSLogger.Error("Don't show CSFS window because Hotel factory is running");
                this.SetWindowVisible(false);
            }
        }
    }
}
