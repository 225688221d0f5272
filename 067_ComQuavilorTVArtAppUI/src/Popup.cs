/*
 * Describes a popup as plain data: title, contents, buttons, which button gets focus, and an
 * optional custom area, style and type. Exit and cancel helpers turn button selections into app
 * actions. Exit sends an ExitEventArgs addressed to MainControl through UIEventManager. Cancel
 * destroys the popup view and then moves focus to the top view. PopupButton pairs a label with a
 * handler and user data, and CustomArea carries the inputs that the custom-area classes read.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    using static Com.Quavilor.TV.ArtApp.UI.Popup;

    public class Popup
    {
        public bool UseBackground { get; set; } = false;
        public string Title { get; set; } = null;
        public string Contents { get; set; } = null;

        public List<PopupButton> ListButtons { get; set; } = new List<PopupButton>();

        public int FocusButtonIndex { get; set; } = 0;

        public CustomArea CustomAreaData { get; set; } = null;

        public PopupStyle PopupStyle { get; set; } = default;

        /// <summary>
        /// Set by RegisterHidePopupHandler; a later registration replaces the earlier one.
        /// </summary>
        private System.Action OnHidePopupHandler = null;

        public EventHandler ExitHandler { get; set; } = null;

        public PopupType PopupType { get; set; } = PopupType.CustomBasic;
        /// <summary>
        /// The caller's list object is stored by reference, and passing null replaces the empty
        /// default list.
        /// </summary>
        public Popup( string title, string contents, List<PopupButton> listButtons, int focusButtonIndex = 0, PopupType type= PopupType.CustomBasic )
        {
            this.Title = title;
            this.Contents = contents;
            this.ListButtons = listButtons;
            this.FocusButtonIndex = focusButtonIndex;
            this.PopupType = type;
        }
        public Popup() { }
        public void RegisterHidePopupHandler( System.Action hidePopupHandler )
        {
            OnHidePopupHandler = hidePopupHandler;
        }

        protected void OnExitHandler( object sender, EventArgs e )
        {
            ArtLog.I( "ExitHandler is called !!!" );
            // Reports the exit as a user-initiated termination with ExitType.LastFocus, sent to
            // MainControl's type.
            UIEventManager.Instance.SendEvent( new ExitEventArgs(
                ScreenManagerAmbientappTerminateReason.AmbientappTerminateReasonUser, ExitType.LastFocus )
                , typeof( MainControl ) );
        }
        /// <summary>
        /// The signature matches PopupButtonSelectHandler so it can serve as a button handler; the
        /// user data is ignored.
        /// </summary>
        protected void OnExitButtonSelected( string userdata )
        {
            ArtLog.I( "OnExitButtonSelected" );
            OnExitHandler( this, EventArgs.Empty );
        }
        protected void OnPopupCancelButtonPressed( string userdata )
        {
            ArtLog.E( "OnPopupCancelButtonPressed" );
            // Destroying the view first means SetFocusToTopView runs after the popup view is gone.
            HidePopup();
            FocusControl.Instance.SetFocusToTopView();
        }

        protected void HidePopup()
        {
            ViewControl.Instance.DestroyViewByViewType( ViewTypes.Popup );
        }

        /// <summary>
        /// Virtual so derived popups can add cleanup; here it only logs.
        /// </summary>
        public virtual void Dispose()
        {
            ArtLog.I( "Dispose Popup" );
        }

        public class PopupButton
        {
            public delegate void PopupButtonSelectHandler( string userdata = null );

            public string Text { get; set; } = null;

            public string Userdata { get; set; } = null;

            public PopupButtonSelectHandler Handler { get; set; } = null;

            public PopupButton( string text, PopupButtonSelectHandler handler = null, string userdata = null )
            {
                Text = text;
                // Wraps the given delegate in a new instance of the same type. A null handler or
                // null user data leaves that property null.
                if ( handler != null ) Handler = new PopupButtonSelectHandler( handler );
                if ( userdata != null ) Userdata = userdata;
            }
        }

        public class CustomArea
        {
            public string ImageURL { get; set; }
            /// <summary>
            /// 100 by 32 units unless the caller sets a size.
            /// </summary>
            public Tizen.TV.FLUX.UnitSize CustomSize { get; set; } = new Tizen.TV.FLUX.UnitSize( 100, 32 );
            public int CurrentProgress { get; set; } = 0;
            public List<object> ItemList { get; set; }
            public string LongScript { get; set; }
        }


    }
}
