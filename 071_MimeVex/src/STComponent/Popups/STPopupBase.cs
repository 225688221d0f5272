/*
 * Supplies the shared lifecycle for the app's bottom popups: each popup gets its own NUI layer, a
 * root layout on that layer and a bottom-aligned popupLayout, and subclasses add their content in
 * CreatePopupComponent. The constructor builds all of this but shows nothing. Activate adds the
 * layer to the window and calls SetFocus; Deactivate removes and disposes the layer and moves
 * focus. A static flag shared by every popup makes Activate do nothing while any popup is showing.
 */
using ZenlaLix.Common;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.Popups
{
    public abstract class STPopupBase : IPopup
    {
        Layer popupLayer = null;
        RootLayout popupRootLayout = null;
        static bool isPopupShowing = false;

        protected Layout popupLayout = null;
        protected View previousFocusedView;

        protected abstract void CreatePopupComponent();
        protected abstract void SetFocus();

        /// <summary>
        /// The order matters because popupLayout must exist before CreatePopupComponent adds
        /// content to it. This runs before the body of a derived constructor, so subclass fields
        /// set there are still unassigned when CreatePopupComponent is called.
        /// </summary>
        public STPopupBase(View currentFocusedView)
        {
            Logger.Start();
            SetReturnFocusView(currentFocusedView);
            CreatePopupLayer();
            CreateRootLayout();
            CreateBaseLayout();
            CreatePopupComponent();
            popupRootLayout.UpdateLayout();
        }

        private void SetReturnFocusView(View currentFocusedView)
        {
            previousFocusedView = currentFocusedView;
        }

        private void CreatePopupLayer()
        {
            Logger.Start();
            popupLayer = new Layer { Name = "popupBaseLayout" };
        }

        private void CreateRootLayout()
        {
            Logger.Start();
            popupRootLayout = new RootLayout(popupLayer, LayoutTypes.Vertical) { Name = "popupRootLayout" };
        }

        public void CreateBaseLayout()
        {
            Logger.Start();
            popupLayout = new Layout(LayoutTypes.Liner)
            {
                Name = "popupLayout",
                BackgroundColor = Style.Popup.BackgroundColor,
                LayoutParam = new FluxLayoutParam
                {
                    type = LayoutTypes.Liner,
                    Align = Aligns.Bottom,
                    ExpandWidthToUIArea = true
                }
            };

            // Back-key handling is attached here, so every subclass closes on Back without its own
            // handler.
            popupLayout.KeyEvent += OnKeyEvent;
            popupRootLayout.Add(popupLayout);
            popupRootLayout.UpdateLayout();
        }

        public void Activate()
        {
            Logger.Start($"popupIsShowing : {isPopupShowing}");

            // Because isPopupShowing is static, a popup activated while another is shown is never
            // added to the window; only Deactivate clears the flag.
            if (isPopupShowing == false)
            {
                isPopupShowing = true;
                popupLayer.RaiseToTop();
                //Popup TouchConsumed is invalid during update Thumbs in Scene MAP UX, => do not use touch consumed in Scene MAP.
                if (Scene3DMap.Scene3DFocusAlgorithm.Instance.ParentView == null ||
                    Scene3DMap.Scene3DFocusAlgorithm.Instance.ParentView.IsOnWindow == false)
                {
                    popupLayer.SetTouchConsumed(true);
                }
                Tizen.NUI.Window.Instance.AddLayer(popupLayer);
                SetFocus();
            }
        }

        public virtual void Deactivate()
        {
            Deactivate(true);
        }

        public void Deactivate(bool focusOnNext)
        {
            Logger.Start($"popupIsShowing : {isPopupShowing}");

            // popupLayer is set to null after it is disposed, so any later call to Deactivate on
            // the same popup does nothing, including the focus move.
            if (popupLayer != null)
            {
                isPopupShowing = false;
                popupLayer?.SetTouchConsumed(false);
                Tizen.NUI.Window.Instance.RemoveLayer(popupLayer);
                popupLayer?.Dispose();
                popupLayer = null;

                // Focus goes to the next view found downward by STCustomFocusAlgorithm, not to
                // previousFocusedView.
                if (focusOnNext)
                {
                    FocusManager.Instance.SetCurrentFocusView(MimeVex.Utility.STCustomFocusAlgorithm.Instance.GetNextFocusableView(null, null, View.FocusDirection.Down));
                }
            }
        }

        /// <summary>
        /// Consumes only a key-down of XF86Back by returning true; every other key returns false
        /// and keeps propagating.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();

            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info("KEY PRESSED - " + e.Key.KeyPressedName);

                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Logger.Info("Deactive! Close this popup");
                    Deactivate();
                    return true;
                }
            }

            return false;
        }
    }
}
