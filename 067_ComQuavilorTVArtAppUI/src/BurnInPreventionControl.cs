/*
 * Runs a burn-in prevention cycle for the screen. A 4-hour check timer runs while no view, or a
 * timeless view, is on top. When it fires, the desk zoom is enlarged by 1.5%, the graphic zoom key
 * is grabbed, the burn-protection shortcut is disabled and a 10-minute zoom timer starts. When
 * that timer fires, all of this is undone and the check timer restarts. View status changes
 * re-evaluate the timers on the main thread, and a vconf flag written on each successful zoom
 * change lets construction undo a zoom that is still recorded as on.
 */
using System;
using System.Threading;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Timer = Tizen.NUI.Timer;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// Controls burn-in prevention.
    /// </summary>
    /// <remarks>
    /// This controls making a myart screen (desktop or ambient mode) burn-in prevented.<br/>
    /// ex. Zoom + sized desktop zoom util
    /// </remarks>
    internal sealed class BurnInPreventionControl
    {

        /// <summary>
        /// Records which kind of top view was showing when the zoom started; the main-thread status
        /// update uses it to decide whether a running zoom must end early.
        /// </summary>
        private enum TimerTypes
        {
            BurnInCheck,
            ZoomTimelessView,
            ZoomFullContent
        }

        /// <summary>
        /// An NUI Timer tagged with its TimerTypes value, so the tick handlers and the status
        /// update can tell the timers apart.
        /// </summary>
        private class BurnInTimer : Timer
        {
            public TimerTypes TimerType { get; }

            public BurnInTimer(TimerTypes type, uint interval) : base(interval)
            {
                TimerType = type;
            }
        }

        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static BurnInPreventionControl Instance { get; } = new BurnInPreventionControl();

        /// <summary>
        /// Time to check burn-in prevention control
        /// </summary>
        private const uint burnInCheckInterval = 4 * 3600 * 1000;//14400000(4hour)

        /// <summary>
        /// Zoom time.
        /// </summary>
        private const uint zoomTimeoutInterval = 10 * 60 * 1000;//600000(10min)

        /// <summary>
        /// The burn in check timer
        /// </summary>
        private BurnInTimer burnInCheckTimer;

        /// <summary>
        /// The zoom timeout timer.
        /// </summary>
        private BurnInTimer zoomTimeoutTimer;

        /// <summary>
        /// Object for lock
        /// </summary>
        private readonly object lockObj = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Com.Quavilor.TV.ArtApp.UI.BurnInPreventionControl"/> class.
        /// </summary>
        private BurnInPreventionControl()
        {
            // Every view status change later re-runs the timer evaluation through
            // ViewStatusChangedHandler.
            ViewControl.Instance.RegisterViewStatusChangedHandler(ViewStatusChangedHandler);
            // If the vconf flag still says zoomed, the desk zoom is shrunk back once, before any
            // timer exists.
            CheckRestorationOfZoom();
        }

        /// <summary>
        /// Update the status of burn in check timer
        /// </summary>
        public void UpdateBurnInCheckTimerStatus()
        {
            // Runs inline on the main thread; from any other thread the work is posted to the main
            // context, so the timers and view queries are only touched there.
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                UpdateBurnInCheckTimerStatusInMainThread();
                return;
            }

            MainThreadUtil.MainContext.Post(_ =>
            {
                UpdateBurnInCheckTimerStatusInMainThread();
            }, null);
        }

        /// <summary>
        /// Stops burn in prevention.
        /// </summary>
        public void StopBurnInPrevention()
        {
            if (Thread.CurrentThread.ManagedThreadId == MainThreadUtil.MainThreadId)
            {
                StopBurnInPreventionInMainThread();
                return;
            }

            MainThreadUtil.MainContext.Post(_ =>
            {
                StopBurnInPreventionInMainThread();
            }, null);
        }

        /// <summary>
        /// Updates the status of burn burn in check timer (Main thread)
        /// </summary>
        private void UpdateBurnInCheckTimerStatusInMainThread()
        {
            var visibleView = ViewControl.Instance.GetTopVisibleViewBase();
            // With no visible view the type is logged as Home; the decisions below test
            // visibleView itself, not this value.
            ViewTypes topViewType = visibleView != null ? visibleView.GetViewType() : ViewTypes.Home;
            ArtLog.I($"Top visible view : [{topViewType}] , Is zoomTimeoutTimer running? [{zoomTimeoutTimer?.IsRunning()}] , is burnInCheckTimer running ? [{burnInCheckTimer?.IsRunning()}]");

            // While zoomed, the zoom ends early only if no view is on top and the zoom began over
            // a timeless view, or if a timeless view is on top now. Then the screen is unzoomed
            // and the 4-hour count starts again from zero.
            if (zoomTimeoutTimer?.IsRunning() == true)
            {
                if ((visibleView == null && zoomTimeoutTimer.TimerType == TimerTypes.ZoomTimelessView)
                    || (visibleView != null && visibleView.GetViewInfo().IsTimelessView))
                {
                    StopBurnInPreventionInMainThread();
                    StartBurnInCheckTimer();
                }
            }
            else
            {
                // While not zoomed, the check timer is started only when it is not already
                // running, so repeated view changes do not reset its 4-hour count.
                if (visibleView == null || visibleView.GetViewInfo().IsTimelessView)
                {
                    if(burnInCheckTimer?.IsRunning() != true){
                        StartBurnInCheckTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Stop burn in protection (Main thread)
        /// </summary>
        private void StopBurnInPreventionInMainThread()
        {
            ArtLog.E($"StopBurnInPrevention, Is zoomTimeoutTimer running? {zoomTimeoutTimer?.IsRunning()}");

            // The desk zoom is divided only while the zoom timer runs, so each shrink matches an
            // earlier enlargement.
            if (zoomTimeoutTimer?.IsRunning() == true)
            {
                SetZoomStatus(false);
            }
            StopBurnInCheckTimer();
            StopZoomTimeoutTimer();
        }

        /// <summary>
        /// Stops the timer for burn-in check.
        /// </summary>
        private void StopBurnInCheckTimer()
        {
            // Stopping, unsubscribing, disposing and nulling happen under the lock as one step, so
            // a concurrent Start never sees a half-released timer.
            lock (lockObj)
            {
                if (burnInCheckTimer == null)
                {
                    ArtLog.D("burn-in check timer is already null");
                    return;
                }

                ArtLog.E("Stop burn-in check timer");
                burnInCheckTimer.Stop();
                burnInCheckTimer.Tick -= OnBurnInCheckTimerTick;
                burnInCheckTimer.Dispose();
                burnInCheckTimer = null;
            }
        }

        private void StartBurnInCheckTimer()
        {
            lock (lockObj)
            {
                ArtLog.E("Start burn-in check timer");

                if (burnInCheckTimer == null)
                {
                    // The timer is created lazily and subscribed only once; an existing instance
                    // is reused.
                    burnInCheckTimer = new BurnInTimer(TimerTypes.BurnInCheck, burnInCheckInterval);
                    burnInCheckTimer.Tick += OnBurnInCheckTimerTick;
                }
                // Stop followed by Start restarts the full interval even when the timer was
                // already running.
                burnInCheckTimer.Stop();
                burnInCheckTimer.Start();
            }
        }

        private bool OnBurnInCheckTimerTick(object source, Timer.TickEventArgs e)
        {
            ArtLog.E("burn-in check timer tick !!!");

            // Order matters: zoom first, then release the check timer, then arm the 10-minute
            // timeout, so exactly one of the two timers exists afterwards.
            SetZoomStatus(true);
            StopBurnInCheckTimer();
            StartZoomTimeoutTimer();

            // Returning false stops the NUI timer from repeating; the next cycle starts only
            // through an explicit Start call.
            return false;
        }

        /// <summary>
        /// Stops the timer for zoom.
        /// </summary>
        private void StopZoomTimeoutTimer()
        {
            lock (lockObj)
            {
                if (zoomTimeoutTimer == null)
                {
                    ArtLog.D("zoomTimeoutTimer is already null");
                    return;
                }

                ArtLog.E("Stop zoomTimeoutTimer");
                zoomTimeoutTimer.Stop();
                zoomTimeoutTimer.Tick -= OnZoomTimeoutTimerTick;
                zoomTimeoutTimer.Dispose();
                zoomTimeoutTimer = null;
            }
        }
        
        /// <summary>
        /// Starts the timer for zoom.
        /// </summary>
        private void StartZoomTimeoutTimer()
        {
            lock (lockObj)
            {
                // C# locks are re-entrant on the same thread, so this nested call, which takes
                // lockObj again, does not deadlock; it throws away any earlier timeout timer.
                StopZoomTimeoutTimer();

                TimerTypes type = TimerTypes.ZoomFullContent;

                var visibleView = ViewControl.Instance.GetTopVisibleViewBase();
                // The type is ZoomTimelessView only when the top view reports IsTimelessView; with
                // no view or a non-timeless view it stays ZoomFullContent.
                if (visibleView != null && visibleView?.GetViewInfo()?.IsTimelessView == true)
                    type = TimerTypes.ZoomTimelessView;

                ArtLog.E($"Start zoomTimeoutTimer({type})");

                zoomTimeoutTimer = new BurnInTimer(type, zoomTimeoutInterval);
                zoomTimeoutTimer.Tick += OnZoomTimeoutTimerTick;
                zoomTimeoutTimer.Start();
            }
        }

        /// <summary>
        /// Handles the zoomtimeout timer timeout.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <param name="e">E.</param>
        private bool OnZoomTimeoutTimerTick(object source, Timer.TickEventArgs e)
        {
            ArtLog.E("zoomTimeoutTimer tick !!!");

            // The zoom is reversed before the timers are swapped, mirroring the order used in
            // OnBurnInCheckTimerTick.
            SetZoomStatus(false);
            StopZoomTimeoutTimer();
            StartBurnInCheckTimer();

            return false;
        }

        /// <summary>
        /// Set the device's desk zoom status
        /// </summary>
        /// <param name="zooStatus">Zoom status.</param>
        private void SetZoomStatus(bool zooStatus)
        {
            ArtLog.E($"Set zoom status to [{zooStatus}]");

            SetDeskZoom(zooStatus);
            // The graphic zoom key is grabbed while zoomed and released on unzoom, following the
            // same flag as the desk zoom.
            KeyUtil.GrabGraphicZoomKey(zooStatus);

            // The burn-protection shortcut item is disabled while zoomed and enabled again on
            // unzoom.
            if (zooStatus)
                UIUtil.DisableBurnProtectionShortcutItem();
            else
                UIUtil.EnableBurnProtectionShortcutItem();
        }

        private void SetDeskZoom(bool isEnableZoom)
        {
            double zoomX = 0.0;
            double zoomY = 0.0;
            int offsetX = 0;
            int offsetY = 0;

            // The current zoom and offsets are read first, because the change is relative; if the
            // read fails, nothing is applied and the vconf flag keeps its old value.
            if(WindowUtilVd.Instance.GetDeskZoom(ref zoomX, ref zoomY, ref offsetX, ref offsetY) == false)
            {
                ArtLog.E("##### Fail to get desk zoom. return !!!");
                return;
            }
            ArtLog.E($"##### Current desk zoom : zx[{zoomX}] zy[{zoomY}] ox[{offsetX}] oy[{offsetY}] ---> {(isEnableZoom ? "zoom" : "unzoom")}");

            if (isEnableZoom)
            {
                // Example: a zoom of 1.0 becomes 1.015, and unzooming divides it back to 1.0.
                // Offsets are passed through unchanged.
                zoomX = zoomX * 1.015;
                zoomY = zoomY * 1.015;
            }
            else
            {
                zoomX = zoomX / 1.015;
                zoomY = zoomY / 1.015;
            }


            if (WindowUtilVd.Instance.SetDeskZoom(zoomX, zoomY, offsetX, offsetY))
            {
                ArtLog.E("Set Desk Zoom Success!!");
                // The flag is written only after a successful set: 1 when zoomed, 0 when not.
                // CheckRestorationOfZoom reads it.
                VconfKeyUtil.SetVconfInt("memory/ambientscreen/burnin_prevention_status" , (isEnableZoom ? 1 : 0));
            }
        }

        private void ViewStatusChangedHandler(object sender, EventArgs e)
        {
            ArtLog.D("View status changed.");

            //Update burn-in prevention check timer status
            UpdateBurnInCheckTimerStatus();
        }

        private void CheckRestorationOfZoom()
        {
            // If the key cannot be read or its value is 0, the zoom is left as it is.
            if(VconfKeyUtil.GetVconfInt("memory/ambientscreen/burnin_prevention_status" , out int value))
            {
                //zoom in status
                if(value != 0)
                {
                    ArtLog.E("Restore zoom status");
                    SetDeskZoom(false);
                }
            }
        }
    }
}
