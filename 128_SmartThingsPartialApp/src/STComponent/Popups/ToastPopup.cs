/*
 * Shows a single toast message on a window layer above everything else and speaks it through TTS.
 * A 3-second timer then destroys the toast and exits the app. Showing the same text while it is up
 * only restarts the timer. Different text tears down the old toast and layer and builds new ones,
 * with a multi-line style when the measured text needs more than one line.
 */
using SmartThingsPartialApp.Common;
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace SmartThingsPartialApp.STComponent.Popups
{
    public class ToastPopup : IDisposable
    {
        private Tizen.NUI.Layer layer;
        PopupToast toast;
        Component rect;
        /// <summary>
        /// Lazily created singleton; the private constructor stops other code from making a second
        /// instance.
        /// </summary>
        static ToastPopup instance;
        Tizen.NUI.Timer timer = null;

        public static ToastPopup Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastPopup();
                }
                return instance;
            }
        }

        public void Show(string message)
        {
            Show(message, null);
        }

        public void Show(string message, string optionName)
        {
            // A repeat of the visible message restarts the 3-second countdown instead of
            // rebuilding the popup.
            if (toast != null && toast.MessageText == message)
            {
                Logger.Error("Same Message Show request! " + message);
                timer.Reset();
                timer.Start();
                return;
            }
            // Passing false removes the old toast without exiting the app. Because the layer is
            // set to null here, a new one is always created below.
            this.DestroyPopup(false);

            if (layer == null)
            {
                layer = new Tizen.NUI.Layer();
                Tizen.NUI.Window.Instance.AddLayer(layer);
            }
            layer.RaiseToTop();

            // The line count decides the toast style: more than one line picks P_PopupToast_03,
            // otherwise P_PopupToast_01.
            int lc = GetLineCount(message);
            this.CreatePopup(lc);

            toast.MessageText = message;
            toast.UpdateLayout();

            toast.Show();

            // TTS
            TtsService.Instance.Play(optionName + ", " + message);

            timer.Start();
        }

        private int GetLineCount(string message)
        {
            // A temporary text box using the toast's text settings, used only to measure how many
            // lines the message wraps to.
            TextBox box = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(104, 10),
                MultiLine = true,
                PointSize = Constant.T28,
                HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin,
                Text = message,
                TextWeight = "QuavilorOneUI_500"
            };
            int cnt = box.LineCount;
            box.Dispose();

            return cnt;
        }

        private void CreatePopup(int lineCount, bool center = true)
        {
            if (rect == null)
            {
                // Full-window component on the layer that holds the toast, so center and
                // bottom-center positions are relative to the whole screen.
                rect = new Component
                {
                    UnitPosition = new UnitPosition(0, 0),
                    UnitSize = new UnitSize(TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Width, TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Height)
                };
                layer.Add(rect);
            }

            if (toast == null)
            {
                if (lineCount > 1)
                {
                    toast = new PopupToast("P_PopupToast_03");
                }
                else
                {
                    toast = new PopupToast("P_PopupToast_01");
                }
                toast.Name = "EdenToast";
                toast.UnitSize = new UnitSize(110, 10);
                toast.Focusable = false;
                toast.PositionUsesPivotPoint = true;
                toast.ParentOrigin = center ? Tizen.NUI.ParentOrigin.Center : Tizen.NUI.ParentOrigin.BottomCenter;
                toast.PivotPoint = center ? Tizen.NUI.PivotPoint.Center : Tizen.NUI.PivotPoint.BottomCenter;
                rect.Add(toast);
            }
        }

        /// <summary>
        /// appExit defaults to true. The timer tick and Dispose both keep that default, so the app
        /// exits when the toast expires or is disposed.
        /// </summary>
        private void DestroyPopup(bool appExit = true)
        {
            Logger.Info("destroy");

            DisposeAndErase(ref toast);
            DisposeAndErase(ref rect);
            if (layer != null)
            {
                Tizen.NUI.Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }

            timer?.Stop();
            if (appExit == true)
            {
                Logger.Info("App exit");
                Tizen.Applications.Application.Current.Exit();
            }
        }

        public void Dispose()
        {
            // Dismiss when app exit
            DestroyPopup(true);

            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        private ToastPopup()
        {
            if (timer == null)
            {
                // 3000 ms between ticks.
                timer = new Tizen.NUI.Timer(3000); // 3 sec
                timer.Tick += OnToastPopupTimerTick;
            }
        }

        private bool OnToastPopupTimerTick(object o, Tizen.NUI.Timer.TickEventArgs args)
        {
            // Returning true would keep the timer repeating, but DestroyPopup has already stopped
            // it.
            DestroyPopup(true);
            return true;
        }

        /// <summary>
        /// The ref parameter lets the caller's field be set to null, so later null checks in
        /// CreatePopup build a fresh view.
        /// </summary>
        public static  void DisposeAndErase<T>(ref T view) where T : Tizen.NUI.BaseComponents.View
        {
            if (view != null)
            {
                // Free expensive resource
                view.Hide();
                view.Unparent();
                view.Dispose();
                view = null; // For add and removed from other containers
            }
        }
    }
}
