namespace Tizen.TV.Service.Magicinfo.EpEventManagerInterface
{
    /// <summary>
    ///  Describes the types Storage for events
    /// </summary>
    public enum man_ep_storage_event_e {

         /// <summary>
        /// Unknown event
        /// </summary>
        EP_STORAGE_UNKNOWN_EVENT = 0,

         /// <summary>
        /// USB disconnection events
        /// </summary>
        EP_STORAGE_USB_DISCONNECTED,

         /// <summary>
        /// USB connection event
        /// </summary>
        EP_STORAGE_USB_CONNECTED,

        /// <summary>
        /// Selected USB Changed event
        /// </summary>
        EP_STORAGE_SELECTED_USB_CHANGED,

        /// <summary>
        /// Values are implicit and sequential (0 to 4). Inserting a member would shift the numbers
        /// the native library reports.
        /// </summary>
        EP_STORAGE_DISPLAY_NAME_CHANGED
    } 
}
