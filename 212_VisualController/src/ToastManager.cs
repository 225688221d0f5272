/*
 * Shows one centered toast message at a time on the screen's root layout and takes it away again
 * once a timer runs out. ShowToast first clears any toast and timer still active, builds a new
 * PopupToast, adds it to the root layout, and then starts a timer whose tick runs the same
 * teardown. The timer is held in a static field and the toast in an instance field, and public
 * Dispose lets callers close the toast early.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using TextResourcesVisualController;

namespace VisualController
{
    class ToastManager
    {
        /// <summary>
        /// Built once when the type is first used, so the root layout is read at that moment and
        /// ScreenViewModel must already hold it.
        /// </summary>
        public static ToastManager Instance { get; } = CreateToastManager();
        /// <summary>
        /// Interval for Tizen.NUI.Timer, in milliseconds, so a toast stays for two seconds.
        /// </summary>
        private static readonly uint DEFAULT_DURATION = 2000;

        private static ToastManager toastManager;
        private RootLayout rootLayout;
        private PopupToast toast;
        private static Tizen.NUI.Timer timer;

        private ToastManager()
        {
            rootLayout = ScreenViewModel.Instance.Rootlayout;
        }

        private static ToastManager CreateToastManager()
        {
            if (toastManager == null)
            {
                toastManager = new ToastManager();
            }

            return toastManager;
        }

        public void ShowToast(string message)
        {
            ShowToast(message, DEFAULT_DURATION);
        }

        public void ShowToast(string message, uint duration)
        {
            // Clears the previous toast and its pending timer, so a new call replaces the shown
            // message instead of stacking a second one.
            Dispose();
            toast = new PopupToast("P_PopupToast_01")
            {
                MaximumUnitSize = new UnitSize(100, 10),
                MinimumUnitSize = new UnitSize(20, 10),
                UnitSize = new UnitSize(40, 10),
                MessageText = message,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
            };
            rootLayout.Add(toast);
            toast.UpdateLayout();
            // Also raises the root layout and plays the appear animation before the countdown
            // starts.
            SetToastTimer(duration);
            LOG.I($"toast: {message}, duration: {duration}");
        }

        private void SetToastTimer(uint duration)
        {
            DisposeTimer();
            timer = new Tizen.NUI.Timer(duration);
            timer.Tick += TimerTick;
            if (toast != null)
            {
                rootLayout?.RaiseToTop();
                toast.ShowWithAppearAnimation();
            }

            timer.Start();
        }

        private bool TimerTick(object source, EventArgs e)
        {
            // Removes both toast and timer, so each toast is dismissed once after its duration.
            Dispose();
            return true;
        }

        private void DisposeTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        private void DisposeToast()
        {
            if (toast != null)
            {
                toast.HideWithDisappearAnimation();
                rootLayout.Remove(toast);
                toast.Dispose();
                toast = null;
            }
        }

        public void Dispose()
        {
            DisposeTimer();
            DisposeToast();
        }
    }
}
