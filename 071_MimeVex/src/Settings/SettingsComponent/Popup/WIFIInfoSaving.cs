using Tizen.TV.FLUX.Component;
using System;
using ZenlaLix.Common;
using Tizen.NUI.BaseComponents;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    /// <summary>
    /// This class is used to display a Wi-Fi information saving popup
    /// </summary>
    public class WIFIInfoSaving : SettingsPopupBase
    {
        private PopupBottom popupBottom;
        /// <summary>
        /// WifiSwitch, CalmState and Parent must be set before a Turn Off selection, because
        /// ButtonEvent uses them without null checks.
        /// </summary>
        public Switch WifiSwitch { get; set; }
        public bool CalmState { get; set; }
        public SettingsLayout.CalmTechTabLayout Parent { get; set; }

        /// <summary>
        /// Public constructor
        /// </summary>
        public WIFIInfoSaving( View currentFocusedView ) : base( currentFocusedView )
        {
        }

        protected override void CreatePopupComponent()
        {
            CreatePopup();
            popupLayout.Add( popupBottom );
            popupLayout.UpdateLayout();
        }

        /// <summary>
        /// Creates the popup, event handling is attached
        /// </summary>
        void CreatePopup()
        {
            //Create popup component
            popupBottom = new PopupBottom( "P_PopupBasicBottom_01" )
            {
                Name = "Stop saving Wi-Fi information?", //A unique name for identification purposes.
                TitleText = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_HEADER_STOP_SAVING_WI_FI_INFORMATION_Q,
                MessageText = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_SAVED_WI_FI_NETWORK_INFORMATION_WILL_BE_DELETED_WHEN_YOU_ADD_NEW_DEVICES_TO_PS_YOULL_NEED_TO_MANUALLY_SELECT_A_WI_FI_NETWORK_AND_ENTER_THE_PASSWORD?.Replace( "%s", Utility.SettingsUtil.GetSTNameText() ),
                MessageOverflowOption = 3
            };

            // Button index 0 is Off and 1 is Cancel; ButtonEvent relies on this order.
            popupBottom.ButtonCount = 2;
            popupBottom.SetButtonText( 0, SmartThingsAppResources.TextResources.Resources.COM_SID_OFF );
            popupBottom.SetButtonText( 1, SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6 );
            popupBottom.ButtonEvent += ButtonEvent;
        }

        /// <summary>
        /// Popup Button Event, here the respective code is executed based on the button index
        /// </summary>
        /// <param name="sender"> The object from which event generator is called </param>
        /// <param name="e"> Argument to get the details about the Pressed Button </param>
        private void ButtonEvent( object sender, PopupBase.ButtonEventArgs e )
        {
            if ( e.EventType == PopupBase.EventTypes.Selected )
            {
                Logger.Info( string.Format( "Deactivate popup. Clicked [{0}]", e.ButtonIndex ) );

                // Handlers are removed before closing so a repeated Selected event cannot write
                // the setting twice.
                RemoveEventHandlers();
                Deactivate();

                //Button-0:Turn Off
                if ( e.ButtonIndex == 0 )
                {
                    // The switch ends unchecked only when the write succeeds; if the write fails
                    // it stays checked, so the UI keeps showing saving as on.
                    WifiSwitch.Checked = Utility.CalmTechFileUtils.WriteCalmData( CalmState, false ) ? false : true;
                    // The parent is updated from the resulting switch state, so it also reflects a
                    // failed write.
                    Parent.SetWIFIOption( WifiSwitch.Checked );
                }
            }
        }

        /// <summary>
        /// To be called to set the focus to a particular focusable in the popup
        /// </summary>
        protected override void SetFocus()
        {
            // Initial focus goes to Off (index 0).
            popupBottom.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// To be called to remove the event handlers that were added
        /// </summary>
        private void RemoveEventHandlers()
        {
            popupBottom.ButtonEvent -= ButtonEvent;
        }
    }

}
