using ZenlaLix.Common;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using MimeVex.Utility;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    /// <summary>
    /// Popup base class for all the popups in the Homescreen
    /// All the classes that needs to create a popup, please inherit this class in your class
    /// </summary>
    public abstract class SettingsPopupBase : IPopup
    {
        private Layer popupLayer = null;
        private RootLayout popupRootLayout = null;
        /// <summary>The Popup layout </summary>
        protected Layout popupLayout = null;
        /// <summary>The previous focused view </summary>
        protected View previousFocusedView = null;
        /// <summary>To be used in the inherited class for specific components creation for each popup</summary>
        protected abstract void CreatePopupComponent();
        /// <summary>To be used in the inherited class to set the focus to the popup after its creation</summary>
        protected abstract void SetFocus();

        /// <summary>
        /// Public constructor 
        /// </summary>
        /// <param name="currentFocusedView">The view that had the focus before the popup was opened</param>
        public SettingsPopupBase( View currentFocusedView )
        {
            Logger.Start();

            // The focus view is stored first because derived CreatePopupComponent overrides run
            // inside this constructor, before any derived constructor body, and may read
            // previousFocusedView.
            SetReturnFocusView( currentFocusedView );
            // Layer, root layout and base layout must exist in this order: the root layout
            // attaches to popupLayer, and popupLayout is added to the root layout.
            CreatePopupLayer();
            CreateRootLayout();
            CreateBaseLayout();
            // Runs before the derived constructor body, so derived fields set there (and
            // properties set by the caller afterwards) are still at their defaults at this point.
            CreatePopupComponent();

            // A final layout pass after the derived components have been added to popupLayout.
            popupRootLayout.UpdateLayout();
        }

        void SetReturnFocusView( View currentFocusedView )
        {
            previousFocusedView = currentFocusedView;
        }

        /// <summary>
        /// Creates Layer where Popup display.
        /// </summary>
        private void CreatePopupLayer()
        {
            Logger.Start();

            //Create Popup Layer
            popupLayer = new Layer();
            popupLayer.Name = "popupBaseLayout";
        }

        /// <summary>
        /// Creates Root layout
        /// </summary>
        private void CreateRootLayout()
        {
            Logger.Start();

            //Create Popup root layout
            popupRootLayout = new RootLayout( popupLayer, LayoutTypes.Absolute ) { Name = "popupRootLayout" };
        }

        /// <summary>
        /// Creates Popup base layout.
        /// </summary>
        public void CreateBaseLayout()
        {
            Logger.Start();
            // Create a base Layout contain the background color and internal layout of the popup
            popupLayout = new Layout( LayoutTypes.Flex ) { Name = "popupLayout", BackgroundColor = Style.Popup.BackgroundColor, LayoutParam = new FluxLayoutParam() { type = LayoutTypes.Flex, Align = Aligns.Center, ExpandWidthToUIArea = true } };
            // The Back key handler is attached to the base layout so that every derived popup
            // closes on Back without its own handling.
            popupLayout.KeyEvent += OnKeyEvent;
            // Insert base popup layout
            popupRootLayout.Add( popupLayout );
            popupRootLayout.UpdateLayout();
        }

        /// <summary>
        /// To be called to activate the popup
        /// </summary>
        public void Activate()
        {
            Logger.Start();
            // Raise layer to top level
            popupLayer.RaiseToTop();
            // The layer consumes touches while shown, so views underneath do not react to touch
            // input.
            popupLayer.SetTouchConsumed( true );
            // Add layer to window
            Window.Instance.AddLayer( popupLayer );
            // Focus is set only after the layer is in the window, so the focus target is already
            // on screen.
            SetFocus();
        }

        /// <summary>
        /// To be called to deactivate the popup
        /// </summary>
        public virtual void Deactivate()
        {
            Logger.Start();
            // The null check makes a second call a no-op, e.g. Back pressed after a button has
            // already closed the popup.
            if ( popupLayer != null )
            {
                popupLayer.SetTouchConsumed( false );
                Window.Instance.RemoveLayer( popupLayer );
                // Once disposed and nulled, the layer cannot be shown again; Activate on the same
                // instance would use a null layer.
                popupLayer.Dispose();
                popupLayer = null;

                // Focus is not returned to a stored view; the custom algorithm picks the next view
                // downward with no current view or proxy given.
                View nextFocusableView = STCustomFocusAlgorithm.Instance.GetNextFocusableView( null, null, View.FocusDirection.Down );
                FocusManager.Instance.SetCurrentFocusView( nextFocusableView );
            }
        }

        /// <summary>
        /// Event for Key event
        /// </summary>
        /// <param name="source">The source from UI</param>
        /// <param name="e">The event object</param>
        private bool OnKeyEvent( object source, View.KeyEventArgs e )
        {
            Logger.Start();
            // Only key-down is handled, so the matching key-up does not close the popup a second
            // time.
            if ( e.Key.State == Key.StateType.Down )
            {
                Logger.Info( "KEY PRESSED - " + e.Key.KeyPressedName );
                if ( e.Key.KeyPressedName == "XF86Back" )
                {
                    Logger.Info( "Deactive! Close this popup" );
                    Deactivate();
                    // Returning true marks Back as consumed so it is not handled again by views
                    // behind the popup; all other keys return false and pass on.
                    return true;
                }
            }
            return false;
        }
    }
}
