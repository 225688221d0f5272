namespace SmartThingsPartialApp.STComponent.Popups
{
    // Written for the build: IRControlPopup compares its device state with these values, which no
    // file of the part held. The values follow the callers: the detection notice opens the popup
    // with 0 (a new device: wait for its code set to be added), AppMainPage reads the location and
    // room for 3 (a registered device, shown with its name, place and state), and the popup adds
    // the code set itself when editing.
    internal enum IrControlPopupState
    {
        CreateNew = 0,
        Editing = 1,
        AirConditioner = 3,
    }
}
