/*
 * Runs an auto-tune callback on a NUI Timer, but only once the device is out of the Platform power
 * state and the home view is focused and fullscreen. StartTimer and StopTimer re-post themselves
 * through FSEventManager when called off the main thread. If StartTimer finds the Platform state,
 * it registers as a power listener, and a qualifying power change later restarts it. If home is
 * not fullscreen at that point, it instead waits for the fullscreen app id config to name this
 * package. CreateTimer must supply the callback before StartTimer, or the start is skipped.
 */
using System;
using System.Globalization;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using FSSystemManager = Tizen.TV.System.Manager;

namespace Tizen.TV.Service.ViewPlugin
{
    public class AutoTuneTimer : FSPowerManager.IListener, IAdditionalConfigStrListener, IDisposable
    {
#pragma warning disable SA1121
        /// <summary>
        /// Example: a TizenYear of "24" gives 2000 + 24 - 1 = 2023; GetLastFocusTime reports 0 for
        /// any focus time dated before that year.
        /// </summary>
        private static readonly int productYear = 2000 + int.Parse(FSSystemProperty.TizenYear, NumberStyles.Any, CultureInfo.InvariantCulture) - 1;
#pragma warning restore SA1121

        private Timer timer = null;
        private DelegateAutoTune autoTuneCallback = null;
        /// <summary>
        /// Set when a valid power change arrives while focused but home is not fullscreen; cleared
        /// on losing focus or when the fullscreen config change starts the timer.
        /// </summary>
        private bool needToStartTimer = false;
        private bool focused = false;
        /// <summary>
        /// Guards against adding or removing the power listener twice.
        /// </summary>
        private bool powerCallbackRegistered = false;
        private DateTime lastFocusTime = DateTime.Now;

        public delegate bool DelegateAutoTune();

        public AutoTuneTimer()
        {
            // The interval is re-read from AutoTuneTimeManager on every start, so this initial
            // value only matters until the first start.
            timer = new Timer(Singleton<AutoTuneTimeManager>.GetInstance().GetAutoTuneTime());
            timer.Tick += OnTimer;
        }

        public void Dispose()
        {
            autoTuneCallback = null;
            timer?.Stop();
            UnregisterPowerChangedListener();
            EraseUtil.DisposeAndEraseTimer(ref timer);
        }

        public void CreateTimer(DelegateAutoTune callback)
        {
            autoTuneCallback = callback;
        }

        public void StartTimer()
        {
            FSLogger.DebugC("StartTimer");
            // Off the main thread the call re-posts itself and returns; all checks below run later
            // on the main thread.
            if (HomeVideoUtil.IsMainThread() == false)
            {
                FSEventManager.Send(
                    (FSEventManager.Object obj) =>
                    {
                        StartTimer();
                    });
                return;
            }

            // A null timer means Dispose has run; a running timer is left alone, so its current
            // interval is not restarted.
            if (timer == null || timer.IsRunning())
            {
                FSLogger.InfoC("timer is %s1 -> skip", timer == null ? "null" : "running");
                return;
            }

            if (autoTuneCallback == null)
            {
                FSLogger.InfoC("autoTuneCallback is null");
                return;
            }

            uint autoTuneTime = Singleton<AutoTuneTimeManager>.GetInstance().GetAutoTuneTime();
            FSPowerManager.State curPowerState = new FSPowerManager().PowerState();
            FSLogger.DebugC("AutoTuneTime: %d1, curPowerState: %s1", (long)autoTuneTime, FSLogger.GetEnumName(curPowerState));
            // In the Platform state the start is deferred; OnPowerChange calls StartTimer again
            // once a valid transition arrives.
            if (curPowerState == FSPowerManager.State.Platform)
            {
                RegisterPowerChangedListener();
            }
            else
            {
                timer.Interval = autoTuneTime;
                timer.Start();
            }
        }

        public void StopTimer()
        {
            FSLogger.DebugC("StopTimer");
            // Mirrors StartTimer: stop directly on the main thread, otherwise post the stop to it.
            if (HomeVideoUtil.IsMainThread() == true)
            {
                timer?.Stop();
                return;
            }

            FSEventManager.Send(
                (FSEventManager.Object obj) =>
                {
                    timer?.Stop();
                });
        }

        public void SetFocus(bool focused)
        {
            this.focused = focused;
            if (this.focused)
            {
                this.lastFocusTime = DateTime.Now;
            }

            // Losing focus cancels a pending wait for fullscreen, so a later config change cannot
            // start the timer.
            if (this.focused == false && needToStartTimer)
            {
                needToStartTimer = false;
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(HomeVideoUtil.VCONF_FULLSCREEN_APPID, this);
            }
        }

        public int GetLastFocusTime()
        {
            double diff;
            // Example: focus set at 10:00:00 and queried at 10:00:42 returns 42; fractional
            // seconds are truncated by the int cast.
            if (lastFocusTime.Year < productYear)
            {
                diff = 0;
            }
            else
            {
                diff = DateTime.Now.Subtract(lastFocusTime).TotalSeconds;
            }

            return (int)diff;
        }

        private bool OnTimer(object source, Timer.TickEventArgs args)
        {
            FSLogger.ErrorC("OnTimer (%s1)", (autoTuneCallback == null) ? "callback null" : "invoke callback");
            // The callback's result is returned to the Timer; a null callback returns false.
            return autoTuneCallback?.Invoke() ?? false;
        }

        public void OnChange(string key, string changedValue)
        {
            // Reacts only when the fullscreen app id becomes this package. The listener is removed
            // even if no start is pending.
            if (key == HomeVideoUtil.VCONF_FULLSCREEN_APPID && changedValue == DB.PACKAGE_NAME)
            {
                FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(HomeVideoUtil.VCONF_FULLSCREEN_APPID, this);
                if (needToStartTimer)
                {
                    needToStartTimer = false;
                    this.lastFocusTime = DateTime.Now;
                    StartTimer();
                }
            }
        }

        public void OnPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            CheckToStartTimer(current, previous);
        }

        private void CheckToStartTimer(FSPowerManager.State current, FSPowerManager.State previous)
        {
            FSLogger.ErrorC("%s1 -> %s2, isFocused: %d1", focused ? 1 : 0, FSLogger.GetEnumName(previous), FSLogger.GetEnumName(current));
            if (IsValidPowerChange(current, previous) == false)
            {
                return;
            }

            // Any valid transition removes the power listener, even when unfocused, so only one
            // transition is handled per registration.
            UnregisterPowerChangedListener();

            if (!focused)
            {
                return;
            }

            // Not fullscreen: start is postponed until the fullscreen app id config changes to
            // this package (see OnChange).
            if (HomeVideoUtil.IsCurrentFullScreen() == false)
            {
                FSLogger.ErrorC("home is not fullscreen");
                needToStartTimer = true;
                FSConfigAdapter.GetInstance().RegisterConfigStrChanged(HomeVideoUtil.VCONF_FULLSCREEN_APPID, this);
                return;
            }

            this.lastFocusTime = DateTime.Now;
            StartTimer();
        }

        private bool IsValidPowerChange(FSPowerManager.State current, FSPowerManager.State previous)
        {
            // Two transitions qualify: Platform to On, or entering Platform with the PANEL_OFF_KYE
            // wakeup reason. Everything else is ignored and the listener stays registered.
            if (previous == FSPowerManager.State.Platform && current == FSPowerManager.State.On)
            {
                return true;
            }

            if (current == FSPowerManager.State.Platform)
            {
                FSSystemManager.PowerWakeupReason wakeupReason = FSSystemManager.Deviced.DevicePowerGetWakeupReason();
                FSLogger.ErrorC("[%s1 -> %s2] wakeupReason: %s3", FSLogger.GetEnumName(previous), FSLogger.GetEnumName(current), FSLogger.GetEnumName(wakeupReason));
                if (wakeupReason == FSSystemManager.PowerWakeupReason.PANEL_OFF_KYE)
                {
                    return true;
                }
            }

            return false;
        }

        private void RegisterPowerChangedListener()
        {
            if (powerCallbackRegistered == false)
            {
                powerCallbackRegistered = true;

                // A new FSPowerManager is created for each register and unregister; the listener
                // is passed as this.
                FSPowerManager powerManager = new FSPowerManager();
                powerManager.SetListener(this);
            }
            else
            {
                FSLogger.DebugC("Already Registered");
            }
        }

        private void UnregisterPowerChangedListener()
        {
            if (powerCallbackRegistered)
            {
                powerCallbackRegistered = false;

                FSPowerManager powerManager = new FSPowerManager();
                powerManager.RemoveListener(this);
            }
        }
    }
}
