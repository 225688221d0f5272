/*
 * Shows a thin, full-width progress bar that drains over a fixed preview period and then closes
 * itself. The constructor builds the bar at its maximum value, creates a 20 ms timer and starts
 * it. Each tick lowers the bar by one until it reaches the minimum; the view then asks to be
 * destroyed and tells MainControl to end the preview. Stopping the timer, on dispose or when the
 * root layout's angle changes, also broadcasts that the preview stopped.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class ProgressBarView : ViewBase
    {
        private ProgressBarWide progressBar;
        private Timer previewAnimTimer;
        private const int PREVIEW_TIME = 30;      ///< [unit : seconds]
        private const int RENDERING_TIME = 20;    ///< [unit : msec]
        /// <summary>
        /// 1500 ticks at the RENDERING_TIME of 20 ms each give a 30 second drain.
        /// </summary>
        private const int PROGRESSBAR_MAX_VALUE = 1500;

        public ProgressBarView(ProgressBarViewInfo info, Tizen.NUI.Window uiWindow) : base(info, uiWindow)
        {
            //progress bar
            progressBar = new ProgressBarWide("C_ProgressBarWide_01");
            progressBar.UnitSize = new UnitSize(GUIDefines.WINDOW_WIDTH, 2);
            progressBar.BackgroundColor = new Color(0, 0, 0, 0.2f);
            progressBar.MinValue = 0;
            progressBar.MaxValue = PROGRESSBAR_MAX_VALUE;
            // The bar starts full so that it empties as the ticks count down.
            progressBar.CurrentValue = PROGRESSBAR_MAX_VALUE;

            rootLayout.Add(progressBar);

            rootLayout.UpdateLayout();
            previewAnimTimer = new Timer(RENDERING_TIME);
            previewAnimTimer.Tick += OnPreviewAnimTimeOut;

            // The timer is started last, after the bar exists and is in the layout, because every
            // tick writes to progressBar.
            StartPreviewTimer();
        }

        public override void Dispose()
        {
            if (Disposed)
            {
                return;
            }

            ArtLog.I("ProgressBarView dispose");
            // The timer is stopped before the bar is disposed, so no later tick can touch a
            // disposed bar.
            StopPreviewTimer();
            UIUtil.DisposeAndErase(ref progressBar);
            base.Dispose();
        }

        public void StartPreviewTimer()
        {
            if (previewAnimTimer == null)
            {
                ArtLog.E("preview timer is null");
                return;
            }
            previewAnimTimer.Start();

            DataAPI.BroadcastPreviewStarted();
        }

        public void StopPreviewTimer()
        {
            if (previewAnimTimer == null)
            {
                ArtLog.E("preview timer is null");
                return;
            }
            // The handler is detached before the timer is disposed, so no further tick reaches
            // OnPreviewAnimTimeOut.
            previewAnimTimer.Tick -= OnPreviewAnimTimeOut;
            UIUtil.DisposeAndEraseTimer(ref previewAnimTimer);

            DataAPI.BroadcastPreviewStopped();
        }

        /////////////////////////ViewBase///////////////////////////
        protected override void CreateRootLayout(Tizen.NUI.Window window)
        {
            rootLayout = new RootLayout(window.GetDefaultLayer(), LayoutTypes.Manual);
            rootLayout.Name = "ArtProgress";
            rootLayout.Focusable = false;
            rootLayout.UnitSize = new UnitSize(GUIDefines.WINDOW_WIDTH, GUIDefines.WINDOW_HEIGHT);
            rootLayout.LayoutParam.Align = Aligns.MiddleCenter;

            // for rotation
            rootLayout.AngleChangeEventHandler += OnAngleChanged;
        }

        protected override void DisposeRootLayout()
        {
            if (rootLayout != null)
            {
                rootLayout.AngleChangeEventHandler -= OnAngleChanged;
            }
            UIUtil.DisposeAndErase(ref rootLayout);
        }
        /////////////////////////ViewBase///////////////////////////

        protected override bool TryGetUIStatusToSetWhenViewAppear(out AppUIStatus appUIStatus)
        {
            appUIStatus = AppUIStatus.Undefined;
            return (false); // no need to set the app UI status when view appears
        }

        /// <summary>
        /// Returning true keeps the NUI timer running. Returning false stops it, which happens once
        /// the value reaches MinValue.
        /// </summary>
        private bool OnPreviewAnimTimeOut(object source, Timer.TickEventArgs e)
        {
            progressBar.CurrentValue--;

            // Logs every 100 steps, for example at 1400, then 1300, and so on down to 0.
            if (progressBar.CurrentValue % 100 == 0)
            {
                ArtLog.E(string.Format("Current value = {0}", progressBar.CurrentValue));
            }

            if (progressBar.CurrentValue <= progressBar.MinValue)
            {
                ArtLog.E("Progress Anim end");
                RequestDestroyView(true);
                UIEventManager.Instance.SendEvent(new SwitchByReturnEventArgs(SwitchByReturnEventArgs.SwitchReason.TerminatePreview, null),
                                                typeof(MainControl), false);
                return (false);
            }

            return true;
        }

        /// <summary>
        /// When the angle changes, the countdown ends and the bar is disposed, but the view does
        /// not request its own destruction.
        /// </summary>
        void OnAngleChanged(object sender, RootLayout.AngleChangeEventArgs args)
        {
            StopPreviewTimer();

            UIUtil.DisposeAndErase(ref progressBar);
        }

    }
}
