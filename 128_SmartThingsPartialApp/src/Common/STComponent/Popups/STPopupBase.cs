/*
 * Base for popups shown on their own window layer. The constructor records the view that had
 * focus, then builds a layer, an absolute root layout on it, a linear child layout that receives
 * the key handler, and finally the subclass's component. The order matters because each step adds
 * to the one before it. Activate places the layer on the window and lets the subclass set focus;
 * Deactivate removes and disposes the layer. The Back and Exit keys close the popup and exit the
 * application.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Application = Tizen.Applications.Application;

namespace SmartThingsPartialApp.Common.STComponent.Popups
{
    public abstract class STPopupBase : IPopup
    {
        private Layer popupLayer;
        private RootLayout popupRootLayout;
        protected Layout popupLayout;
        /// <summary>
        /// Set from the constructor argument; protected so subclasses can read it.
        /// </summary>
        protected View previousFocusedView;

        protected abstract void CreatePopupComponent();
        protected abstract void SetFocus();

        public STPopupBase(View currentFocusedView)
        {
            Logger.Start();
            //Set return focus view
            SetReturnFocusView(currentFocusedView);
            // Layer, root layout, base layout and component must be built in this order, since
            // each one attaches to the previous.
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
            popupLayer = new Layer();
            popupLayer.Name = "popupBaseLayout";
        }

        private void CreateRootLayout()
        {
            Logger.Start();
            popupRootLayout = new RootLayout(popupLayer, LayoutTypes.ABSOLUTE) { Name = "popupRootLayout" };
        }

        /// <summary>
        /// Needs CreateRootLayout to have run, because it adds to popupRootLayout.
        /// </summary>
        public void CreateBaseLayout()
        {
            Logger.Start();
            popupLayout = new Layout(LayoutTypes.LINEAR) { Name = "popupLayout", BackgroundColor = Style.Popup.BackgroundColor, LayoutParam = new FluxLayoutParam { type = LayoutTypes.LINEAR, Align = Aligns.MIDDLE | Aligns.FROM_RIGHT_EDGE, ExpandWidthToUIArea = true } };
            popupLayout.KeyEvent += OnKeyEvent;
            popupRootLayout.Add(popupLayout);
            popupRootLayout.UpdateLayout();
        }

        public void Activate()
        {
            Logger.Start();
            popupLayer.RaiseToTop();
            Window.Instance.AddLayer(popupLayer);
            this.SetFocus();
        }

        /// <summary>
        /// Setting the layer to null makes repeated calls do nothing, and the popup cannot be shown
        /// again afterwards.
        /// </summary>
        public virtual void Deactivate()
        {
            Logger.Start();
            if (this.popupLayer != null)
            {
                Window.Instance.RemoveLayer(this.popupLayer); this.popupLayer.Dispose();
                this.popupLayer = null;
            }
        }

        /// <summary>
        /// Returns true, marking the key as consumed, only for a key-down of Back or Exit. Every
        /// other key, and every key-up, returns false so it passes on.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Start();
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Info($"KEY PRESSED - {e.Key.KeyPressedName}");
                switch (e.Key.KeyPressedName)
                {
                    case "XF86Back":
                    case "XF86Exit":
                        Logger.Info("Deactive! Close this popup");
                        this.Deactivate();
                        Application.Current.Exit();
                        return true;
                }
            }
            return false;
        }
    }
}
