using SmartThingsPartialApp.STComponent.Popups;

namespace SmartThingsPartialApp.STPage
{
    // Written for the build: the app's main passes these popup kinds to
    // AppMainPage.ShowIRControlPopup, which no file of the part held.
    internal static class MainPageManager
    {
        /// <summary>The IR popup a launch asks for, as the device state the popup takes.</summary>
        internal static class STPopupKind
        {
            /// <summary>Register the device the caller sends: its code set is added and tested.</summary>
            public const int IRRegistration = (int)IrControlPopupState.Editing;

            /// <summary>Control a registered device (with its location and room).</summary>
            public const int IRControl = (int)IrControlPopupState.AirConditioner;
        }
    }
}
