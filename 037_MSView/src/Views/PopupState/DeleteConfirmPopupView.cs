/*
 * Shows a modal delete-confirmation popup on the window's popup layer and reports the user's
 * decision through OnCompleted. The constructor builds a full-screen translucent root layout that
 * holds a bottom popup with Delete and Cancel buttons. Show then makes it visible, focuses the
 * popup and starts listening for keys. Clicking Delete, clicking Cancel or pressing Back hides it
 * through m_Hide, and that fires OnCompleted once per Show. The caller should call Dispose
 * afterwards to detach the handlers and release both views.
 */
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using MSView.Utils;
using MSView.Common;
using MSView.Controls;
using MSView.Controls.StateChange;
using MSView.Controls.Voice;
using MSView.Models;
using MSView.Models.Multiview;
using MSView.Views.PopupState;

namespace MSView.Views.PopupState
{
    internal class DeleteConfirmPopupView
    {
        /// <summary>
        /// The argument is true only when the Delete button was clicked; Cancel and the Back key
        /// both report false.
        /// </summary>
        public delegate void onCompleted( bool delete );
        public event onCompleted OnCompleted = delegate { };

        /// <summary>
        /// Makes sure the child views are released at most once, even if Dispose is called again.
        /// </summary>
        private bool disposedValue = false;

        private RootLayout rootLayout = null;

        private PopupBottom popupBase = null;

        /// <summary>
        /// True between m_Show and m_Hide; it keeps the key handler from being attached twice and
        /// keeps OnCompleted from firing twice for one Show.
        /// </summary>
        private bool isShow = false;
        /// <summary>
        /// Set after the first focus announcement and never cleared, so the full title-and-message
        /// reading happens once per instance.
        /// </summary>
        private bool isPlayedFullTTS = false;

        public DeleteConfirmPopupView()
        {
            FSLogger.Error( $"Create" );
            // The root spans the whole popup layer at the maximum unit size and dims what lies
            // beneath it, while the popup box is centered inside it.
            this.rootLayout = new RootLayout( Singleton<MSWindowLayer>.GetInstance().GetLayer( MSWindowLayer.MSLayerType.Popup ), LayoutTypes.LinearLayout )
            {
            	Name = "PopupRootLayout",
                MaximumUnitSize = new UnitSize( ResolutionConfig.MaximumUnitWidth, ResolutionConfig.MaximumUnitHeight ),
                UnitSize = new UnitSize( ResolutionConfig.MaximumUnitWidth, ResolutionConfig.MaximumUnitHeight ),
                MinimumUnitSize = new UnitSize( 0, ResolutionConfig.MaximumUnitHeight ),
                BackgroundColor = Utility.Hex2Color( 0x131D22u, 0.4f ),
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true,
            };
            this.rootLayout.LayoutParam.ItemGap = 0;
            this.rootLayout.LayoutParam.Priority = 1;
            this.rootLayout.LayoutParam.Align = Aligns.CenterMiddle;

            this.popupBase = new PopupBottom( "P_PopupBasicBottom_01" ) {
                UnitSize = new UnitSize( MVConfig.FLUX_UNITWIDTH_1080_119, MVConfig.FLUX_UNITHEIGHT_1080_50 ),
                UnitPosition = new UnitPosition( 1, 20 ),
                Focusable = true
            };

            this.popupBase.TitleText = TextResource.TextResource.Resources.COM_SID_DELETE;
            this.popupBase.ButtonCount = 2;
            this.popupBase.MessageText = TextResource.TextResource.Resources.COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS;
            this.popupBase.SetButtonText( 0, TextResource.TextResource.Resources.COM_SID_DELETE );
            this.popupBase.SetButtonText( 1, TextResource.TextResource.Resources.COM_SID_CANCEL );
            // The Delete button starts focused; m_Show focuses it again each time the popup is
            // shown.
            this.popupBase.FocusedButtonIndex = 0;
            this.popupBase.ShowWithAppearAnimation();
            // The button handler is attached here, for the object's lifetime; Dispose detaches it.
            this.popupBase.ButtonEvent += OnButtonEvent;

            // The popup is laid out before being added, and the root is laid out afterwards, so
            // the root sizes around a popup whose size is already known.
            this.popupBase.UpdateLayout();

            this.rootLayout.Add(popupBase);

            this.rootLayout.UpdateLayout();
        }

        /// <summary>
        /// The finalizer passes false, so the child views are only detached from events and are not
        /// disposed from the finalizer thread.
        /// </summary>
        ~DeleteConfirmPopupView()
        {
            FSLogger.Error($"DeleteConfirmPopup Destruct");
            Dispose(false);
            this.popupBase = null;
        }

        /// <summary>
        /// Event handlers are removed on every call, even repeated ones, while the child views are
        /// disposed only once and only on the explicit Dispose path.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            FSLogger.Error( $"[{this.rootLayout?.Name}] Dispose PopupView disposedValue : {disposedValue}, disposing : {disposing}" );

            if( this.rootLayout != null )
            {
                this.rootLayout.KeyEvent -= OnKeyEvent;
            }

            if( this.popupBase != null )
            {
                this.popupBase.ButtonEvent -= OnButtonEvent;
            }

            if( !disposedValue )
            {
                if( disposing )
                {
                    EraseUtil.DisposeAndErase( ref this.popupBase );
                    EraseUtil.DisposeAndErase( ref this.rootLayout );
                }

                disposedValue = true;
            }
        }

        public void Show()
        {
            FSLogger.Error( $"[{this.rootLayout?.Name}] Show popup" );

            m_Show();
        }

        /// <summary>
        /// Returns early if the root is gone or the popup is already showing, so repeated calls do
        /// not attach OnKeyEvent more than once.
        /// </summary>
        private void m_Show()
        {
            FSLogger.Error( $"[{this.rootLayout?.Name}] m_Show" );

            if( this.rootLayout == null )
            {
                FSLogger.Error( $"[{this.rootLayout?.Name}] skip show. rootLayout is null." );
                return;
            }

            if( this.isShow == true )
            {
                FSLogger.Error( $"[{this.rootLayout?.Name}] already show." );
                return;
            }

            this.isShow = true;

            this.rootLayout.Show();

            FocusManager.Instance.SetCurrentFocusView( this.popupBase );
            this.popupBase.FocusedButtonIndex = 0;

            // Keys are handled only while the popup is visible; m_Hide removes this same handler.
            this.rootLayout.KeyEvent += OnKeyEvent;
        }

        public void Dispose()
        {
            FSLogger.Error( $"[{this.rootLayout?.Name}] Dispose" );
            Dispose( true );
            GC.SuppressFinalize( this );
        }

        /// <summary>
        /// The exit flag is passed straight to OnCompleted; a second call while hidden returns
        /// early and does not fire the event again.
        /// </summary>
        private void m_Hide( bool exit = false )
        {
            FSLogger.Error( $"[{this.rootLayout?.Name}] m_Hide" );

            if( this.rootLayout == null )
            {
                FSLogger.Error( $"[{this.rootLayout?.Name}] skip hide. rootLayout is null." );
                return;
            }

            if( this.isShow == false )
            {
                FSLogger.Error( $"[{this.rootLayout?.Name}] already hide." );
                return;
            }

            this.isShow = false;

            this.rootLayout.KeyEvent -= OnKeyEvent;
            
            this.rootLayout.Hide();

            OnCompleted?.Invoke( exit );

        }

        /// <summary>
        /// Acts only on key-down; returning true consumes the key, while returning false lets it
        /// reach other handlers.
        /// </summary>
        private bool OnKeyEvent( object source, View.KeyEventArgs e )
        {
            FSLogger.Error( $"[{this.rootLayout?.Name}] OnKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}" );

            if( e.Key.State == Key.StateType.Down )
            {
                switch( e.Key.KeyPressedName )
                {
                    case "XF86Back":
                        m_Hide();
                        return true;
                    case "XF86Exit":
                        // Exit is not consumed here: the app exit is requested, and the method
                        // still returns false.
                        Singleton<Exiter>.GetInstance().RequestExit( MultiViewOffReason.RETURN_KEY, false );
                        break;
                }
            }

            return false;
        }

        private void OnButtonEvent( object sender, PopupBase.ButtonEventArgs e )
        {
            FSLogger.Debug( $"Focused Button Index : {e.ButtonIndex}, e : {e}" );
            
            // The first focus event reads the whole popup, with its title, message and first
            // button; later focus changes read only the newly focused button's text.
            if( e.EventType == PopupBase.EventTypes.Focused )
            {
                if( this.isPlayedFullTTS )
                {
                    Singleton<TTSControl>.GetInstance().NotifyButtonFocusChanged( this.popupBase.GetButtonText( e.ButtonIndex ) );
                    return;
                }
                
                Singleton<TTSControl>.GetInstance().NotifyPopupShow(this.popupBase.TitleText, this.popupBase.MessageText, this.popupBase.GetButtonText( 0 ));
                isPlayedFullTTS=true;
                return;
            }

            if( e.EventType == PopupBase.EventTypes.Click )
            {
                // Index 0 (Delete) hides the popup with true and index 1 (Cancel) with false; any
                // other index is ignored.
                switch ( e.ButtonIndex )
                {
                    case 0:
                        this.m_Hide( true );
                        break;
                    case 1:
                        this.m_Hide();
                        break;
                }
            }
        }
    }
}
