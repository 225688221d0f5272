/*
 * Decides, for each app control request, whether the window is shown, hidden, left as it is, or
 * shown later, and reports changes through the WindowVisible event. OnAppControlReceived asks
 * CheckShowStatus to classify the request from its extra-data keys, the boot state and config
 * values. It then changes visibility at once, defers a show while in standby, calls
 * Window.Instance.Show directly, or starts a polling NUI timer. OnPowerChange sets the standby
 * flag these paths read. ShowFinished and several hide or none paths start a thread that later
 * writes a marker file under /tmp, and that file's presence makes later requests count as not the
 * first execution.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.System.Manager;
using Timer = Tizen.NUI.Timer;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public class CsfsShowController : Tizen.TV.Service.CoBA.Common.FSPowerManager.IListener
    {
        /// <summary>
        /// Milliseconds the TriggerFirstScreenReady thread sleeps before writing the marker file,
        /// so 5 seconds.
        /// </summary>
        private static readonly int CSFS_DONE_DELAY = 5000;
        /// <summary>
        /// Tick interval in milliseconds of the timer RegisterDelayedShow uses to recheck the show
        /// status.
        /// </summary>
        private static readonly uint TIMER_DELAY = 200;

        /// <summary>
        /// Hide and Show change visibility through WindowVisible, ShowOnly calls
        /// Window.Instance.Show without raising the event, DelayedShow polls until the status
        /// becomes Show, and None leaves the window untouched.
        /// </summary>
        public enum ShowStatus
        {
            Hide,
            Show,
            ShowOnly,
            DelayedShow,
            None
        }

        /// <summary>
        /// Raised by SetWindowVisible with (visible, keepVisible); it is invoked directly, so a
        /// handler must be attached before any path reaches SetWindowVisible.
        /// </summary>
        internal event Action<bool, bool> WindowVisible;

        Timer delayedShowTimer = null;

        /// <summary>
        /// True until the first OnAppControlReceived call ends; together with a missing marker file
        /// it makes CheckShowStatus treat the request as a cold boot.
        /// </summary>
        bool isFirstAppControl = true;

        /// <summary>
        /// Set by OnPowerChange; while true, a Show request goes through the standby handling in
        /// OnAppControlReceived instead of an immediate show.
        /// </summary>
        bool isStanbyMode = false;
        /// <summary>
        /// Keeps at most one deferred standby show queued; ShowAfterInterval clears it after
        /// posting ForceToShow.
        /// </summary>
        bool waitingStandByShow = false;
        /// <summary>
        /// Written by the constructor's thread and read in CheckShowStatus only after that thread
        /// is joined, so the read sees the final value.
        /// </summary>
        AmbientMode ambientMode = default(AmbientMode);
        global::System.Threading.Thread checkAmbientModeThread = null;
        /// <summary>
        /// Lets only the first no-raise smarthub_key request relaunch the app; once cleared, such
        /// requests return Show instead.
        /// </summary>
        bool appControlByHomeKey = true;
        /// <summary>
        /// Used as the sleep in ShowAfterInterval and, plus 4000, as the 5000 ms value handed to
        /// the parallel task.
        /// </summary>
        static readonly int STANDBY_SHOW_DELAY = 1000;///< hide the screen for 1000msec when booting in standby mode

        public CsfsShowController()
        {
            // The ambient mode query runs off the caller's thread; CheckShowStatus joins it before
            // reading ambientMode and then drops the reference so later joins are skipped.
            checkAmbientModeThread = new Thread(CheckAmbientMode);
            checkAmbientModeThread.Start();
        }

        ~CsfsShowController()
        {
            // The timer exists only if RegisterDelayedShow created it, hence the null-conditional
            // stop.
            delayedShowTimer?.Stop();
            delayedShowTimer = null;
        }

        private void CheckAmbientMode()
        {
            ambientMode = Deviced.GetAmbientMode();
        }

        /// <summary>
        /// Standby sets the standby flag; Active clears it and hides the window when the wake
        /// reason is KeyBTAmbient; other states change nothing.
        /// </summary>
        public void OnPowerChange(FSPowerManager.State curState, FSPowerManager.State prevState)
        {
            switch (curState)
            {
                case FSPowerManager.State.Standby:
                    FSLogger.Error("CurState: " + FSLogger.GetEnumName(curState));
                    isStanbyMode = true;
                    break;
                case FSPowerManager.State.Active:
                    isStanbyMode = false;
                    PowerWakeupReason wakeupReason = Deviced.DevicePowerGetWakeupReason();
                    FSLogger.Error("CurState: " + FSLogger.GetEnumName(curState) + " / WakeupReason: " + FSLogger.GetEnumName(wakeupReason));
	                if (wakeupReason == PowerWakeupReason.KeyBTAmbient)
	                {
                        SetWindowVisible(false);
	                }
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Runs on a worker, sleeps for the interval stored in userdata (1000 ms from
        /// OnAppControlReceived), then posts ForceToShow through FSEventManager with the same
        /// object and clears waitingStandByShow so a later standby Show can queue again.
        /// </summary>
        void ShowAfterInterval(object param)
        {
            FSLogger.Error("ShowAfterInterval");
            FSEventManager.Object fsParam = (FSEventManager.Object)param;
            int interval = (int)fsParam.userdata;
            Thread.Sleep(interval);
            FSEventManager.Send<FSEventManager.Object>(ForceToShow, fsParam);
            waitingStandByShow = false;
        }

        void ForceToShow(FSEventManager.Object obj)
        {
            // If standby ended during the wait, the deferred show is dropped so it cannot override
            // the state set on wake.
            if (!isStanbyMode)
            {
                return;
            }

            PowerState pst = Deviced.DevicePowerGetState();
            if (pst == PowerState.Normal)
            {
                FSLogger.Info("Power is already " + FSLogger.GetEnumName(pst) + " -> Skip ForceToShow");
                return;
            }

            // param[0] is visible and param[1] is keepVisible; the standby path passes true for
            // both.
            bool visible = (bool)obj.param[0];
            bool keepVisible = (bool)obj.param[1];
            FSLogger.Error("ForceToShow " + (visible ? "TRUE" : "FALSE") + ", " + (keepVisible ? "TRUE" : "FALSE"));
            SetWindowVisible(visible, keepVisible);
        }

        public void ShowFinished()
        {
            // Checks whether the disclaimer was revised, then schedules the delayed marker file.
            Singleton<Disclaimer>.GetInstance().CheckDisclaimerRevised();
            TriggerFirstScreenReady();
        }

        /// <summary>
        /// Returns at once if the file exists; otherwise sets the shared vconf flag to 1, where a
        /// failure is only logged, and creates the file; any other exception is logged and
        /// swallowed.
        /// </summary>
        public void CreateFirstscreenFile(string filename = "/tmp/firstscreen_done")
        {
            try
            {
                if (File.Exists(filename))
                {
                    FSLogger.Error("File.Exists[" + filename + "]");
                    return;
                }

                try
                {
                    FSLogger.Error("set share_firstscreen_done");
                    Vconf.SetInt("memory/eden/share_firstscreen_done", 1);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e.Message);
                }

                FSLogger.CheckTime(filename);
                // FileMode.Create truncates any file that appeared in between, and disposing the
                // writer closes the stream, leaving a zero-length marker.
                Stream stream = File.Open(filename, FileMode.Create);
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                }
                FSLogger.Info(filename + " is generated");
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// Nothing happens if the marker already exists; otherwise each call starts its own thread,
        /// and the existence check in CreateFirstscreenFile makes a thread that wakes after the
        /// file is written return without rewriting it.
        /// </summary>
        void TriggerFirstScreenReady()
        {
            if (File.Exists("/tmp/firstscreen_done"))
            {
                FSLogger.Error("File.Exists[/tmp/firstscreen_done]");
                return;
            }

            Thread th = new Thread((unused) =>
            {
                FSThread.SetName("TriggerFSDone");
                FSLogger.Info("Wait for CSFS Done " + (CSFS_DONE_DELAY));
                Thread.Sleep(CSFS_DONE_DELAY);

                CreateFirstscreenFile("/tmp/firstscreen_done");
            });
            th.Start();
        }

        /// <summary>
        /// Returns true only when a Show request reaches its end; a standby request rejected for
        /// orientation, and every other status, return false, and isFirstAppControl is cleared in
        /// all paths that reach the end.
        /// </summary>
        public bool OnAppControlReceived(AppControlEventArgs e)
        {
            var showStatus = CheckShowStatus(e);
            bool changed = false;
            switch (showStatus)
            {
                case ShowStatus.Show:
                    if( isStanbyMode )
                    {
                        // Unless the power-off mode is "current", standby shows only when the
                        // rotation fits it: "portrait" needs 0 or 2, "landscape" needs 1 or 3. For
                        // example, "portrait" with rotationState 1 returns false without showing,
                        // and any other mode value passes.
                        string powerOffMode = Vconf.GetString("db/portland/poweroffmode");
                        if (powerOffMode.Equals("current") == false)
                        {
                            int rotationState = 0;
                            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DEVICE_ROTATION, out rotationState);
                            FSLogger.Info("powerOffMode=" + powerOffMode + ", rotationState(0or2:portrait,1or3:landscape)=" + rotationState);
                            if ((powerOffMode.Equals("portrait") && rotationState != 0 && rotationState != 2) ||
                                (powerOffMode.Equals("landscape") && rotationState != 1 && rotationState != 3))
                            {
                                FSLogger.Error("Don't show CSFS by StandbyMode");
                                return changed;
                            }
                        }

                        FSLogger.Error("Show CSFS by StandbyMode");

                        // Requests from this caller id are shown immediately and kept visible; all
                        // others go through the deferred show.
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
                                // Queues ShowAfterInterval with a one-second interval and the
                                // flags {true, true}; the last argument is 1000 + 4000 = 5000 ms.
                                FSParallelThread.Task(delegate (object o)
                                {
                                    ShowAfterInterval(new FSEventManager.Object(STANDBY_SHOW_DELAY, new object[] { true, true }));
                                    return null;
                                }, null, false, STANDBY_SHOW_DELAY + 4000);
                            }
                        }
                    }
                    else
                    {
                        SetWindowVisible(true);
                    }

                    changed = true;
                    break;
                case ShowStatus.ShowOnly:
                    // Window.Instance.Show bypasses WindowVisible, so handlers are not told and
                    // the return value stays false.
                    Window.Instance.Show();
                    break;
                case ShowStatus.Hide:
                    SetWindowVisible(false);
                    break;
                case ShowStatus.DelayedShow:
                    RegisterDelayedShow();
                    break;
                default:
                    break;
            }

            // Cleared after every request, so only the first request can count as a cold boot
            // through the missing-marker rule.
            isFirstAppControl = false;
            FSLogger.Error("CSFS Show Status " + FSLogger.GetEnumName(showStatus)
                    + ", ret " + (changed ? "TRUE" : "FALSE"));
            return changed;
        }

        /// <summary>
        /// Creates the timer once and reuses it; each DelayedShow request stops and restarts it,
        /// which restarts the 200 ms countdown.
        /// </summary>
        void RegisterDelayedShow()
        {
            FSLogger.Info("");
            // Register Timer
            try
            {
                if (delayedShowTimer == null)
                {
                    delayedShowTimer = new Timer(TIMER_DELAY);
                    delayedShowTimer.Tick += (object source, Timer.TickEventArgs args) =>
                    {
                        // Called without an app control, so only the boot and config rules apply;
                        // returning false after a show stops the timer, and true keeps polling
                        // every 200 ms.
                        ShowStatus showStatus = CheckShowStatus();
                        FSLogger.Error("CSFS Show Status " + FSLogger.GetEnumName(showStatus));
                        if (showStatus == ShowStatus.Show)
                        {
                            SetWindowVisible(true);
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    };
                }

                delayedShowTimer.Stop();
                delayedShowTimer.Start();
            }
            catch (Exception e)
            {
                // If the timer cannot be created, the error is logged and no delayed show happens.
                FSLogger.Error("Can't create timer " + e.Message);
            }
        }

        void SetWindowVisible(bool visible, bool keepVisible = false)
        {
            WindowVisible.Invoke(visible, keepVisible);
            FSLogger.Error("SetWindowVisible " + (visible ? "TRUE" : "FALSE") + ", " + (keepVisible ? "TRUE" : "FALSE"));
        }

        /// <summary>
        /// Checks run in order and the first match wins; with a null appControl every extra-data
        /// rule is skipped and only the cold boot, instant-on and auto-start rules decide.
        /// </summary>
        public ShowStatus CheckShowStatus(AppControlEventArgs appControl = null)
        {
            using (new CheckTime("CheckShowStatus"))
            {
                 string entryPoint = null;

                if (appControl != null)
                {
                    // A multiview_key entry point on a device without multiview support is hidden
                    // before any other rule is checked.
                    if (appControl.control?.ContainsKey("entry_point") == true)
                    {
                        entryPoint = appControl.control["entry_point"];
                        if (entryPoint == "multiview_key" && !GUIDef.IsMultiViewSupport)
                        {
                            return ShowStatus.Hide;
                        }
                    }

                    // For no-raise requests: a non-blank pause value hides, livetv_enable keeps
                    // the state, smarthub_key relaunches once and then shows, and anything else
                    // returns ShowOnly; a blank pause value falls through to these later checks.
                    if (appControl.control?.ContainsKey("__NO_RAISE_WINDOW") == true && appControl.control["__NO_RAISE_WINDOW"] == "enable")
                    {
                        FSLogger.Info("[Keep State] __NO_RAISE_WINDOW : " + appControl.control["__NO_RAISE_WINDOW"]);

                        if (appControl.control?.ContainsKey("pause") == true)
                        {
                            FSLogger.Error("[Hide] by " + appControl.control["pause"]);
                            if (!string.IsNullOrWhiteSpace(appControl.control["pause"]))
                            {
                                return ShowStatus.Hide;
                            }
                        }

                        if (appControl.control?.ContainsKey("livetv_enable") == true)
                        {
                            FSLogger.Error("[Keep State] by livetv_enable:" + appControl.control["livetv_enable"]);
                            return ShowStatus.None;
                        }

                        if (appControl.control?.ContainsKey("entry_point") == true && appControl.control["entry_point"] == "smarthub_key")
                        {
                            FSLogger.Debug("appControlByHomeKey: " + (appControlByHomeKey ? "T" : "F"));
                            if (appControlByHomeKey)
                            {
                                appControlByHomeKey = false;
                                using (new CheckTime("Launch for Exit BG State"))
                                {
                                    // Relaunches this package with the same entry point, while
                                    // this request itself only shows the window without raising
                                    // WindowVisible.
                                    Dictionary<string, string> extraData = new Dictionary<string, string>() { { "entry_point", "smarthub_key" } };
                                    AppLauncher.LaunchApp(Globals.PACKAGE_ID, extraData, false);
                                }
                                return ShowStatus.ShowOnly;
                            }
                            return ShowStatus.Show;
                        }

                        return ShowStatus.ShowOnly;
                    }

                    // Any reset_cache request hides the window, whatever its value.
                    if (appControl.control?.ContainsKey("reset_cache") == true)
                    {
                        FSLogger.Debug("reset_cache do not show first screen value: " + appControl.control["reset_cache"]);
                        return ShowStatus.Hide;
                    }

                    // Records the entry point so the boot classification below can test for
                    // "booting" and "cold_booting".
                    if (appControl.control?.ContainsKey("entry_point") == true)
                    {
                        entryPoint = appControl.control["entry_point"];
                        FSLogger.Debug("entry_point : " + entryPoint);
                    }

                    // RPC connection, icon update, comp toggles and no_show=true all return None
                    // and leave the window as it is.
                    if (appControl.control?.ContainsKey("__K_RPC_PORT") == true)
                    {
                        FSLogger.Debug("[Keep State] Connecting requested by : " + appControl.control["__K_RPC_PORT"]);
                        return ShowStatus.None;
                    }

                    if (appControl.control?.ContainsKey("icon_updated") == true && appControl.control["icon_updated"] == "1")
                    {
                        FSLogger.Error("[Keep State] Receive icon_updated from WAS.");
                        return ShowStatus.None;
                    }

                    if (appControl.control?.ContainsKey("disable_comp") == true || appControl.control?.ContainsKey("enable_comp") == true)
                    {
                        FSLogger.Error("[Keep State] Receive disable/enable_comp");
                        return ShowStatus.None;
                    }

                    if (appControl.control?.ContainsKey("no_show") == true)
                    {
                        if (appControl.control["no_show"] == "true")
                        {
                            FSLogger.Error("[Keep State] no_show : true");
                            return ShowStatus.None;
                        }
                    }

                    // Requests with this key show the window without raising the WindowVisible
                    // event.
                    if (appControl.control?.ContainsKey("__K_EX_LOWER_SHOW_BELOW") == true)
                    {
                        FSLogger.Error("[ShowOnly] Lower show below " + appControl.control["__K_EX_LOWER_SHOW_BELOW"]);
                        return ShowStatus.ShowOnly;
                    }

                    // Same pause rule as for no-raise requests: a non-blank value hides, and a
                    // blank one falls through.
                    if (appControl.control?.ContainsKey("pause") == true)
                    {
                        FSLogger.Error("[Hide] by " + appControl.control["pause"]);
                        if (!string.IsNullOrWhiteSpace(appControl.control["pause"]))
                        {
                            return ShowStatus.Hide;
                        }
                    }

                    // A resume request keeps the state when auto start is 0 or its value is blank;
                    // otherwise it falls through to the boot rules.
                    if (appControl.control?.ContainsKey("resume") == true)
                    {
                        FSLogger.Error("[Show] by " + appControl.control["resume"]);
                        int resumeAutoStart = 0;
                        FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AUTO_START, out resumeAutoStart);
                        FSLogger.Error("auto_start = " + resumeAutoStart);
                        if (resumeAutoStart == 0 || string.IsNullOrWhiteSpace(appControl.control["resume"]))
                        {
                            return ShowStatus.None;
                        }
                    }
                }

                bool isFirstExcution = !File.Exists("/tmp/firstscreen_done");
                FSLogger.Debug("entryPoint :  " + entryPoint + ", isFirstExcution : " + (isFirstExcution ? "TRUE" : "FALSE")
                         + ", isFirstAppControl : " + (isFirstAppControl ? "TRUE" : "FALSE"));

                // Example: "booting" sets instant-on only; "cold_booting" always sets cold boot;
                // no entry point with no marker file on the first request also counts as cold
                // boot.
                bool isLaunchByBootManager = (entryPoint == "booting" ? true : false);
                bool isColdboot =   (isFirstExcution && isFirstAppControl) || (entryPoint == "cold_booting" ? true : false);
                bool isInstantOn =  (isLaunchByBootManager);

                if(isColdboot)
                {
                    // On cold boot the window is hidden if a recent app whose id contains this
                    // string is in the foreground; lookup errors are logged, and the loop goes on
                    // to the next app.
                    try
                    {
                        var runningApps = ApplicationManager.GetRecentApplications();
                        if( runningApps != null )
                        {
                            foreach (var app in runningApps)
                            {
                                if( app.ApplicationId.Contains("org.tizen.webappservice-commui"))
                                {
                                    ApplicationRunningContext ctx = null;
                                    try
                                    {
                                        using (ctx = new ApplicationRunningContext(app.ApplicationId))
                                        {
                                            if(ctx.State == ApplicationRunningContext.AppState.Foreground)
                                            {
                                                return ShowStatus.Hide;
                                            }
                                        }
                                    }
                                    catch(Exception e)
                                    {
                                         FSLogger.Error(e);
                                    }
                                    if( ctx == null )
                                    {
                                        FSLogger.Debug("\"==> " + app.ApplicationId + " / ctx is null ");
                                    }
                                    else
                                    {
                                        FSLogger.Debug("\"==> " + app.ApplicationId + " / " + FSLogger.GetEnumName(ctx.State));
                                    }
                                }
                            }
                        }
                    }
                    catch( Exception e)
                    {
                        FSLogger.Error(e);
                    }

                }

                FSLogger.Error("isLaunchByBootManager " + (isLaunchByBootManager ? "T" : "F")
                         + ", isColdboot " + (isColdboot ? "T" : "F")
                         + ", isInstantOn " + (isInstantOn ? "T" : "F"));
                // Cold-boot exclusions in order: a pending wizard hides, the FASE USB test mode
                // returns None, an ambient-key wake hides, and a background launch in ambient mode
                // on a non-projector hides; each of them still schedules the marker file.
                if (isColdboot)
                {
                    int needWizard = 0;

                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NEED_WIZARD, out needWizard);
                    if (needWizard != 0)
                    {
                        FSLogger.Error("Don't show CSFS window because of needWizard");
                        TriggerFirstScreenReady();
                        return ShowStatus.Hide;
                    }

                    int faseUsbBooting = Tizen.TV.System.Config.system_info.GetInt(Tizen.TV.System.Config.SystemInfoKeye.e_SM_CXT1_TESTMODE_FASE_USBBOOTING);
                    if (faseUsbBooting == 1)
                    {
                        FSLogger.Error("Don't show CSFS window because of enabled faseUsbBooting");
                        TriggerFirstScreenReady();
                        return ShowStatus.None;
                    }
                    if (Deviced.DevicePowerGetWakeupReason() == PowerWakeupReason.KeyBTAmbient )
                    {
                        FSLogger.Error("Don't show CSFS window because of WakeupReason(KeyBTAmbient)");
                        TriggerFirstScreenReady();
                        return ShowStatus.Hide;
                    }

                    if (appControl?.control?.ContainsKey("__K_BG_LAUNCH") == true && appControl.control["__K_BG_LAUNCH"] == "enable")
                    {
                        // Waits for the constructor's query before reading ambientMode; the null
                        // assignment makes later calls skip the join.
                        checkAmbientModeThread?.Join();
                        checkAmbientModeThread = null;
                        FSLogger.Error("ambientMode : " + FSLogger.GetEnumName(ambientMode));
                        if (ambientMode == AmbientMode.On && !FSSystemProperty.IsProjector)
                        {
                            TriggerFirstScreenReady();
                            return ShowStatus.Hide;
                        }
                    }
                }

                // When auto start is 0, a cold boot or instant-on request keeps the state but
                // still schedules the marker file.
                if (isColdboot || isInstantOn)
                {
                    int autoStart = 0;
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AUTO_START, out autoStart);

                    FSLogger.Error("auto_start = " + autoStart);

                    if ((isColdboot || isInstantOn) && autoStart == 0)
                    {
                        FSLogger.Error("Don't show CSFS window because of disabled autoStart");
                        TriggerFirstScreenReady();
                        return ShowStatus.None;
                    }
                }

                // Reached when no rule matched, including any warm request that passed every
                // extra-data check.
                return ShowStatus.Show;
            }
        }
    }
}
