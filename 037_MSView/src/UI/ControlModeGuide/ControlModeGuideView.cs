/*
 * Shows a message toast on one multiview screen and removes it when a timer fires. ShowGuide
 * stores the target screen position and detaches this view from that screen view if it is already
 * there. It then rebuilds the toast, attaches itself to the screen view, copies that screen's unit
 * size and starts the timer. When the timer ticks it calls HideGuide, which stops the timer and,
 * if the view is still a child of the stored screen's view, disposes the toast and detaches.
 * Dispose runs HideGuide first, then tears down the timer and the toast.
 */
using MSView.Models.MVLayout;
using MSView.Utils;
using MSView.Views.MVLayout;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.ScreenOnScreen.Common.MVInfo;
using Tizen.TV.Service.CoBA.Common;
using TextRsc = MSView.TextResource.TextResource;
using PopupBase = Tizen.TV.FLUX.Component.PopupBase;

namespace MSView.UI.ControlModeGuide
{
    public class ControlModeGuideView : Layout
    {
        /// <summary>
        /// Set on each ShowGuide call; HideGuide uses it to find the screen view to detach from.
        /// </summary>
        private MVScreenPosition showScreenPosition;

        private PopupToast toast;

        /// <summary>
        /// Created once in the constructor and nulled only by DestoryViewTimer, so HideGuide relies
        /// on it still existing.
        /// </summary>
        private Timer viewTimer = null;

        public ControlModeGuideView() : base(LayoutTypes.VerticalLayout)
        {
            Name = "MVControlModeGuideView";
            Focusable = false;

            // Placeholder size; ShowGuide replaces it with the parent screen's unit size after
            // attaching.
            UnitSize = new UnitSize(0, 0);
            LayoutParam.Align = Aligns.MiddleCenter;
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;

            CreateViewTimer();
            UpdateLayout();
        }

        /// <summary>
        /// Called on every show, so each display gets a new toast; the size limits apply only if
        /// the template has an element named "RootLayout".
        /// </summary>
        public void CreatePopupToast()
        {
            toast = new PopupToast("P_PopupToast_03");
            toast.Name = "PopupToast";

            Layout toastRootView = toast.GetElement("RootLayout") as Layout;
            if (toastRootView != null)
            {
                // The toast box can grow from 54x10 up to 69x30 units around the message.
                toastRootView.MinimumUnitSize.Width = 54;
                toastRootView.MinimumUnitSize.Height = 10;
                toastRootView.MaximumUnitSize.Width = 69;
                toastRootView.MaximumUnitSize.Height = 30;
            }

            toast.MessageAreaAlignment = Aligns.MiddleCenter;
            toast.MessageText = TextRsc.Resources.TV_SID_MULTIVIEW_CAJAN_BROWSE_SELECT_CONTENT;
            this.Add(toast);
        }

        protected override void Dispose(DisposeTypes type)
        {
            FSLogger.Error(string.Format("Dispose {0} {1}", this.Name, type));
            // HideGuide must run before DestoryViewTimer because HideGuide calls viewTimer.Stop().
            HideGuide();

            DestoryViewTimer();

            EraseUtil.DisposeAndErase(ref toast);
            base.Dispose(type);
        }

        private void CreateViewTimer()
        {
            // With the NUI Timer this is 2000 milliseconds, so the guide stays up about two
            // seconds.
            uint Intervals = 2000u;
            viewTimer = new Timer(Intervals);

            viewTimer.Tick += ViewTimer_Tick;
        }

        private void StartViewTimer()
        {
            FSLogger.Error("StartViewTimer");
            viewTimer.Start();
        }

        private void DestoryViewTimer()
        {
            FSLogger.Error("DestoryViewTimer");

            if (viewTimer != null)
            {
                viewTimer.Stop();
                viewTimer.Tick -= ViewTimer_Tick;
                viewTimer.Dispose();
                viewTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the timer from repeating, so each StartViewTimer leads to at most
        /// one automatic hide.
        /// </summary>
        private bool ViewTimer_Tick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Error("ViewTimer_Tick");
            HideGuide();
            return false;
        }

        public void ShowGuide(MVScreenPosition screenPosition)
        {
            FSLogger.Error(string.Format("Show Guide MVScreenPosition : {0}", screenPosition));

            // An unknown position has no screen view to attach to, so the request is ignored and
            // the previous state is kept.
            if (MVScreenPosition.MVPositionUnknown == screenPosition)
                return;

            showScreenPosition = screenPosition;
            MVScreenView targetScreenView = MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)showScreenPosition);
            // Already added.
            if (targetScreenView.FindChildByName(this.Name) != null)
            {
                // Detaching first means the Add below never adds the same view to this screen a
                // second time.
                targetScreenView.Remove(this);
            }
            // The old toast is thrown away so every show starts from a freshly built popup.
            EraseUtil.DisposeAndErase(ref toast);
            CreatePopupToast();
            targetScreenView.Add(this);

            // After the Add, the parent is targetScreenView, so the guide takes on the full size
            // of that screen.
            if (this.GetParent() is MVScreenView mvscreenView)
            {
                UnitSizeWidth = mvscreenView.UnitSizeWidth;
                UnitSizeHeight = mvscreenView.UnitSizeHeight;
            }
            UpdateLayout();
            targetScreenView.UpdateLayout();
            StartViewTimer();
        }

        public void HideGuide()
        {
            FSLogger.Error("Hide");

            // Stopping first means a manual hide leaves no tick pending to hide the guide again
            // later.
            viewTimer.Stop();
            // If the view is no longer attached, for example on a second call, nothing is removed
            // or disposed.
            if (MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)showScreenPosition).FindChildByName(this.Name) != null)
            {
                FSLogger.Error(string.Format("RemoveView ScreenInfo : {0}, View : {1}", showScreenPosition, this.Name));
                EraseUtil.DisposeAndErase(ref toast);
                MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)showScreenPosition).Remove(this);
                MVLayoutUIFactory.ScreenViewDataManager.GetMVScreenView((ScreenInfo)showScreenPosition).UpdateLayout();
            }
        }
    }
}
