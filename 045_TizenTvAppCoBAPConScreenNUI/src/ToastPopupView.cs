/*
 * Shows a short-lived toast message that is also spoken aloud and then removed when a timer fires.
 * Show measures the message's line count to pick a one-line or multi-line toast style, builds the
 * layer and toast if they are missing, adds the layer to the window and starts the timer. The
 * timer's tick destroys the toast and layer. Dispose tears them down as well and releases the
 * timer.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.PConScreen.NUI
{
    class ToastPopupView : IDisposable
    {
        private Timer timer = null;
        private Layer layer = null;
        private PopupToast toast = null;
        private static ToastPopupView instance;

        /// <summary>
        /// The timer is created once here with a 3000 ms interval and reused by every Show.
        /// </summary>
        private ToastPopupView()
        {
            if (timer == null)
            {
                timer = new Timer(3000);
                timer.Tick += OnToastPopupTimerTick;
            }
        }

        public static ToastPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastPopupView();
                }
                return instance;
            }
        }
        /// <summary>
        /// Speech position depends on MessageBoxView's waiting flag: Ignore while it is set,
        /// otherwise Middle. The layer is raised to the top so the toast appears above other
        /// layers.
        /// </summary>
        public void Show(ToastPopup toastPopup)
        {
            int lineCount = GetLineCount(toastPopup.Message());
            CreatePopup(lineCount);
            Window.Instance.AddLayer(layer);

            toast.MessageText = toastPopup.Message();
            toast.UpdateLayout();

            toast.Show();
            layer.RaiseToTop();

            FSLogger.Debug(string.Format("IsWait = {0}, message={1}", MessageBoxView.Instance.IsWaitToastPopup, toastPopup.Message()));
            TtsPlayer.Play(toastPopup.Message(), MessageBoxView.Instance.IsWaitToastPopup ? TtsPlayer.ContentPosition.Ignore : TtsPlayer.ContentPosition.Middle);
            timer.Start();
        }

        /// <summary>
        /// Measures wrapping with a temporary multi-line text box at the toast's width, font size
        /// and weight, then disposes it; a message that wraps onto two lines returns 2.
        /// </summary>
        private int GetLineCount(string message)
        {
            TextBox textbox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(104, 10),
                MultiLine = true,
                PointSize = Constant.T28,
                HorizontalAlign = HorizontalAlignment.Begin,
                Text = message,
                TextWeight = "QuavilorOneUI_500",
            };

            int lineCount = textbox.LineCount;
            textbox.Dispose();
            return lineCount;
        }
        /// <summary>
        /// The style is chosen only when a new toast is built: more than one line selects the
        /// multi-line style, otherwise the single-line one. A toast still present from an earlier
        /// Show keeps its style.
        /// </summary>
        private void CreatePopup(int lineCount)
        {
            if (layer == null)
            {
                layer = new Layer();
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
                toast.ParentOrigin = ParentOrigin.Center;
                toast.PivotPoint = PivotPoint.Center;
                layer.Add(toast);
                toast.UpdateLayout();
            }
        }

        /// <summary>
        /// Removes the toast from its layer before disposing it, then removes the layer from the
        /// window. The null checks let both the timer tick and Dispose call it.
        /// </summary>
        private void DestroyPupup()
        {
            if (toast != null)
            {
                layer?.Remove(toast);
                toast.Dispose();
                toast = null;
            }

            if (layer != null)
            {
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }
        }

        public void Dispose()
        {
            DestroyPupup();
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= OnToastPopupTimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Runs once the timer interval has passed after Show and closes the toast.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            DestroyPupup();
            return true;
        }
    }
}
