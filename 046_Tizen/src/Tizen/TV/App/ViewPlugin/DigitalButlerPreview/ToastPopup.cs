/*
 * Shows one toast message at a time through a lazily created singleton. Show measures the
 * message's line count with a throwaway text box to pick a one-line or multi-line toast preset. It
 * then tears down any previous toast, builds a fresh top layer, a full-window holder and the
 * toast, and starts a 3000 ms timer whose tick destroys them. Repeating the message already on
 * screen only restarts the timer. Dispose removes the popup, then unhooks and frees the timer.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.Tv.App.ViewPlugin.DigitalButlerPreview{
    public class ToastPopup : IDisposable
    {
        private Timer timer;
        private Layer layer;        
        private PopupToast toast;
        private Component rect;
        private static ToastPopup instance = null;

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
            // Same text while a toast exists: the toast is kept and the countdown restarts, so it
            // stays a full period from now.
            if (toast != null && toast.MessageText == message)
            {
                PreviewLogger.Error("Same Message Show request! " + message);

                if (timer.IsRunning())
                {
                    timer.Stop();
                }

                timer.Start();
                return;
            }

            // DestroyPopup nulls toast, rect and layer, so each new message gets a fresh layer,
            // holder and toast from the null checks below.
            DestroyPopup();

            if (layer == null)
            {
                layer = new Layer();
                Tizen.NUI.Window.Instance.AddLayer(layer);
            }

            // Raised so the toast appears above the window's other layers.
            layer.RaiseToTop();

            int lineCount = GetLineCount(message);

            CreatePopup(lineCount);
            toast.MessageText = message;
            toast.UpdateLayout();
            toast.Show();

            timer.Start();
        }
        private int GetLineCount(string message)
        {
            TextBox texBox = new TextBox("C_TextBoxMultiLine_01");
            // Measured at 104 by 10 units and T28 with multi-line wrapping; a message that wraps
            // onto two lines returns 2 and selects the multi-line preset.
            texBox.UnitSize = new UnitSize(104, 10);
            texBox.MultiLine = true;
            texBox.PointSize = Constant.T28;
            texBox.HorizontalAlign = HorizontalAlignment.Begin;
            texBox.Text = message;
            texBox.TextWeight = "QuavilorOneUI_500";
            int lineCount = texBox.LineCount;
            // The measuring box is disposed right away; only its line count is kept.
            texBox.Dispose();

            return lineCount;
        }

        private void CreatePopup(int lineCount, bool center = true)
        {
            if (rect == null)
            {
                // Holder sized to the whole window, so the toast's parent origin and pivot
                // position it relative to the full screen.
                rect = new Component
                {
                    UnitPosition = new UnitPosition(0, 0),
                    UnitSize = new UnitSize(TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Width, TVWindow.GetWindowUnitSize(Tizen.NUI.Window.Instance).Height),
                };
                layer.Add(rect);
            }

            if (toast == null)
            {
                // More than one line selects P_PopupToast_03; one line or fewer selects
                // P_PopupToast_01.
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
                // With the default center of true the toast is centred in the window; false
                // anchors it at the bottom centre.
                toast.ParentOrigin = center ? ParentOrigin.Center : ParentOrigin.BottomCenter;
                toast.PivotPoint = center ? PivotPoint.Center : PivotPoint.BottomCenter;
                rect.Add(toast);
            }
        }

        private void DestroyPopup()
        {
            PreviewLogger.Info("destroy");

            DisposeAndErase(ref toast);
            DisposeAndErase(ref rect);

            if (layer != null)
            {
                Tizen.NUI.Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }         
            // Stopping here leaves no countdown pending until Show starts the timer again.
            timer?.Stop();

        }

        public void Dispose()
        {
            DestroyPopup();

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
                timer = new Timer(3000);
                timer.Tick += OnToastPopupTimerTick;
            }
        }

        /// <summary>
        /// Each tick removes the toast, its holder and its layer.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            DestroyPopup();
            return true;
        }

        /// <summary>
        /// Same teardown as CustomTile's helper but detaches with Unparent; a null view is skipped
        /// and the caller's reference is nulled.
        /// </summary>
        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Hide();
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }
    }
}
