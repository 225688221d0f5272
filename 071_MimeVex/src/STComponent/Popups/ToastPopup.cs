/*
 * Shows one short-lived toast over the whole window, shared through the lazily created Instance.
 * Show measures the text's line count to pick a toast style, builds a fresh layer, full-window
 * component and toast, and speaks the message through TtsService. It then starts a 3000 ms timer
 * whose tick tears everything down through DestroyPopup. Asking again for the message already on
 * screen only restarts the timer. The static DisposeAndErase helpers hide, detach, dispose and
 * null a caller's reference in one call.
 */
using System;
using MimeVex.ExtraService;
using ZenlaLix.Common;
using SmartThingsAppResources.TextResources;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace MimeVex.STComponent.Popups
{
    public class ToastPopup : IDisposable
    {
        /// <summary>
        /// Created once in the private constructor and reused for every toast; DestroyPopup stops
        /// it but keeps it.
        /// </summary>
        private Timer timer;
        private Layer layer;
        private Tizen.TV.FLUX.Component.PopupToast toast;
        private Tizen.TV.FLUX.Component.Component rect;

        /// <summary>
        /// Created on first access to Instance.
        /// </summary>
        private static ToastPopup instance;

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
            // A toast with the same text is still up, so instead of rebuilding it the timer is
            // restarted and the toast stays another 3000 ms from now.
            if (toast != null && toast.MessageText == message)
            {
                Logger.Error("Same Message Show request! " + message);
                if (timer.IsRunning())
                {
                    timer.Stop();
                }
                timer.Start();

                return;
            }

            // A different message replaces the current toast; DestroyPopup also removes and nulls
            // the layer, so the branch below builds a new one, which is then raised above other
            // layers.
            DestroyPopup();

            if (layer == null)
            {
                layer = new Layer();
                Window.Instance.AddLayer(layer);
            }
            layer.RaiseToTop();

            // For example, a message that wraps to two lines in the measuring box gives 2 and
            // selects the P_PopupToast_03 style, while one line selects P_PopupToast_01.
            int c = GetLineCount(message);
            CreatePopup(c, true);

            toast.MessageText = message;
            toast.UpdateLayout();
            toast.Show();

            Logger.Info("ToastMessage -> " + message);
            // optionName is put in front of the spoken text only; the visible toast shows just the
            // message.
            TtsService.Instance.Play(optionName + ", " + message);
            timer.Start();
        }

        /// <summary>
        /// Measures wrapping with a throwaway multiline TextBox 104 units wide at T28 size and
        /// QuavilorOneUI_500 weight, disposed right after LineCount is read.
        /// </summary>
        private int GetLineCount(string message)
        {
            Tizen.TV.FLUX.Component.TextBox t = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(104, 10),
                MultiLine = true,
                PointSize = Tizen.TV.FLUX.Component.Constant.T28,
                HorizontalAlign = HorizontalAlignment.Begin,
                Text = message,
                TextWeight = "QuavilorOneUI_500"
            };

            int c = t.LineCount;
            t.Dispose();

            return c;
        }

        /// <summary>
        /// rect covers the window's full unit size and parents the toast, which is placed by
        /// matching ParentOrigin and PivotPoint, centred or bottom-centred. Each is built only when
        /// null, which holds after DestroyPopup.
        /// </summary>
        private void CreatePopup(int lineCount, bool center = true)
        {
            if (rect == null)
            {
                rect = new Tizen.TV.FLUX.Component.Component
                {
                    UnitPosition = new UnitPosition(0, 0),
                    UnitSize = new UnitSize(TVWindow.GetWindowUnitSize(Window.Instance).Width, TVWindow.GetWindowUnitSize(Window.Instance).Height)
                };
                layer.Add(rect);
            }

            if (toast == null)
            {
                if (lineCount > 1)
                {
                    toast = new Tizen.TV.FLUX.Component.PopupToast("P_PopupToast_03");
                }
                else
                {
                    toast = new Tizen.TV.FLUX.Component.PopupToast("P_PopupToast_01");
                }
                toast.Name = "EdenToast";
                toast.UnitSize = new UnitSize(110, 10);
                toast.Focusable = false;
                toast.PositionUsesPivotPoint = true;
                toast.ParentOrigin = center ? ParentOrigin.Center : ParentOrigin.BottomCenter;
                toast.PivotPoint = center ? PivotPoint.Center : PivotPoint.BottomCenter;

                rect.Add(toast);
            }
        }

        private void DestroyPopup()
        {
            Logger.Info("destroy");

            // The toast goes first, then its parent rect, then the layer holding them; each
            // reference is nulled so the next Show rebuilds it.
            DisposeAndErase(ref toast);
            DisposeAndErase(ref rect);

            if (layer != null)
            {
                Window.Instance.RemoveLayer(layer);
                layer.Dispose();
                layer = null;
            }

            timer?.Stop();
        }

        /// <summary>
        /// Besides removing the popup, stops the timer, unhooks its tick handler and releases it.
        /// </summary>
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
        /// DestroyPopup stops the timer, so returning true does not lead to a second tick.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            DestroyPopup();
            return true;
        }

        /// <summary>
        /// The generic overload needs a ref View variable, so the label is copied into one; the
        /// caller's label is nulled here because the generic call clears only that copy.
        /// </summary>
        public static void DisposeAndErase(ref TextLabel label)
        {
            if (label != null)
            {
                View v = label;

                DisposeAndErase(ref v);
                label = null;
            }
        }

        /// <summary>
        /// Hides and unparents before disposing so the view leaves the scene first; nulling the ref
        /// parameter clears the caller's field, which is what the null checks in CreatePopup rely
        /// on.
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

        /// <summary>
        /// Stops and clears the animation before disposing it, then nulls the caller's reference.
        /// </summary>
        public static void DisposeAndEraseAni<T>(ref T animation) where T : Animation
        {
            if (animation != null)
            {
                animation.Stop();
                animation.Clear();
                animation.Dispose();
                animation = null;
            }
        }
    }
}
