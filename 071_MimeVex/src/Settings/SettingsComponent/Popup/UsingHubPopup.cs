using Tizen.TV.FLUX.Component;
using System;
using ZenlaLix.Common;
using Tizen.NUI.BaseComponents;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    /// <summary>
    /// This class is used to display a popup
    /// </summary>
    public class UsingHubPopup : SettingsPopupBase
    {
        private PopupBottom popupBottom;
        private View tobepassedtoUsingHubSetup;
        public string LoginID { get; set; }

        /// <summary>
        /// Public constructor
        /// </summary>
        public UsingHubPopup( View currentFocusedView ) : base( currentFocusedView )
        {
            // This runs after the base constructor, so CreatePopup cannot use this field; it is
            // only read later when Setup is selected.
            tobepassedtoUsingHubSetup = currentFocusedView;
        }

        /// <summary>
        /// To Update description based on Account sign-in.
        /// </summary>
        public void UpdateDescription()
        {
            // Guards against a call before CreatePopup has created the bottom popup.
            if ( popupBottom != null )
            {
                // Same text as built in CreatePopup, rebuilt here because LoginID is still unset
                // while the base constructor builds the popup; call this after setting LoginID.
                popupBottom.MessageText = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_WANT_TO_SETUP?.Replace( "{0}", Utility.SettingsUtil.STHubText() )  + "\n" + SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_ACCOUNT?.Replace( "{0}", LoginID );
            }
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
                Name = "UsingHubPopup", //A unique name for identification purposes.
                TitleText = SmartThingsAppResources.TextResources.Resources.TV_SID_DIGITALBUTLER_MIX_CADEC_USING?.Replace( "{0}", Utility.SettingsUtil.STHubText() ),
                MessageText = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_WANT_TO_SETUP?.Replace( "{0}", Utility.SettingsUtil.STHubText() ) + "\n" + SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_ACCOUNT?.Replace( "{0}", LoginID ),
                MessageOverflowOption = 3
            };

            // Button index 0 is Setup and 1 is Cancel; ButtonEvent relies on this order.
            popupBottom.ButtonCount = 2;
            popupBottom.SetButtonText( 0, SmartThingsAppResources.TextResources.Resources.COM_STR_SETUP );
            popupBottom.SetButtonText( 1, SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6 );
            popupBottom.ButtonEvent += ButtonEvent;

            // Create a base Layout contain the background color and internal layout of the popup
            var layout = new Layout( LayoutTypes.Flex );
            // Padding values and the custom height below are FLUX units, not pixels.
            layout.LayoutParam.Align = Aligns.TopCenter;
            layout.LayoutParam.Padding = new Padding() { Left = 3, Right = 3, Bottom = 0, Top = 2 };
            layout.ThemeBackgroundColorChip = "CC_BG210";

            layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            layout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

            TextBox textBox = new TextBox( "C_TextBoxMultiLine_01" )
            {
                PointSize = Constant.T20,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 3,
                UnitSize = new Tizen.TV.FLUX.UnitSize( 103, 34 ),
                Text = GetDescription()
            };
            textBox.ThemeColor[ "TextColor" ].ColorChip = "CC_Basic170";
            layout.Add( textBox );

            // A fixed custom area height of 36 units holds the description text box, whose unit
            // size is 103 by 34.
            popupBottom.CustomHeight = 36;
            popupBottom.AddToCustom( layout );
        }

        /// <summary>
        /// Gets Special Description for using hub popup.
        /// </summary>
        /// <returns>Full description</returns>
        private string GetDescription()
        {
            // The description is three bullet lines, each starting with "*" and separated by "\n":
            // power use, model-specific removal note, disconnection on turn-off.
            string description = "*" + Utility.SettingsUtil.GetRepDeviceTextResource( "SID_ST_CCMAY_USING_HUB_POWER_CONSUMPTION_INCREASE" ) + "\n*";

            // Models with built-in ZigBee show the turn-off and re-register note; other models
            // show the dongle removal note with three placeholders.
            if ( Utility.SettingsUtil.IsInbuiltZigBeeModel() )
            {
                // The ?. chain yields null if the resource is missing, and concatenating null adds
                // nothing, so the middle bullet is then just "*".
                description = description + SmartThingsAppResources.TextResources.Resources.TV_SID_MIX_ST_CDAPR_TURN_OFF_FUNCTION_DISCONNECTED_RE_REG?.Replace( "{0}", Utility.SettingsUtil.STHubText() )?.Replace( "{1}", Utility.SettingsUtil.GetSTNameText() );
            }
            else
            {
                description = description + Utility.SettingsUtil.GetRepDeviceTextResource( "SID_ST_MIX_CCAPR_REMOVE_DONGLE_DEVICE_HUB_APP" )?.Replace( "{0}", Utility.SettingsUtil.GetSTDongleText() )?.Replace( "{1}", Utility.SettingsUtil.STHubText() )?.Replace( "{2}", Utility.SettingsUtil.GetSTNameText() );
            }

            description = description + "\n*" + Utility.SettingsUtil.GetRepDeviceTextResource( "SID_ST_CCMAY_TURNED_OFF_HUB_CONNECTION_DISCONNECTED" );

            return description;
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
                Logger.Info( string.Format( "Clicked [{0}]", e.ButtonIndex ) );

                Logger.Info( "Deactive! Close this popup" );

                // Handlers are removed before closing so a repeated Selected event cannot run this
                // again or open a second setup page.
                RemoveEventHandlers();
                Deactivate();

                //Setup
                if ( e.ButtonIndex == 0 )
                {
                    // The setup page receives the view focused before this popup, not the popup
                    // itself, which is closed by now.
                    IPopup setupPage = new HubSetupPage( tobepassedtoUsingHubSetup );
                    setupPage.Activate();
                }
            }
        }

        /// <summary>
        /// To be called to set the focus to a particular focusable in the popup
        /// </summary>
        protected override void SetFocus()
        {
            // Initial focus goes to Setup (index 0).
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
