namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    /// <summary>
    /// UNKNOWN is pinned to 0 so a default value means no callback type.
    /// </summary>
    public enum CB_TYPE
    {
        UNKNOWN = 0,
        CurCategory,
        CurFSAppId,
        CurDevice,
    }

    /**
     * PC source type
     */
    public enum REMOTEPC_TYPE
    {
        UNKNOWN,
        WINDOW,
        MAC,
    }

    /// <summary>
    /// Values are fixed explicitly, so they must stay as listed: none 0, hub 1, USB-C 2.
    /// </summary>
    public enum FMS_USB_SOURCE_TYPE
    {
        FMS_USB_SOURCE_TYPE_NONE = 0,
        FMS_USB_SOURCE_TYPE_HUB = 1,
        FMS_USB_SOURCE_TYPE_USB_C = 2,
    }

    /// <summary>
    /// Only IS_HOTEL_TV is fixed at 0; the rest follow in order, so inserting a member shifts every
    /// later value.
    /// </summary>
    public enum DeviceFeature
    {
      IS_HOTEL_TV = 0,
      IS_SMART_MONITOR,
      IS_PROJECTOR,
      IS_WALL_TV,
      // The name SystemConfigUtil gives IS_WALL_TV when it reads the wall version.
      IS_THE_WALL = IS_WALL_TV,
      IS_LFD,

      IS_CLOUD_SERVICE_SUPPORT,

      IS_BIZ_TV_NEED_P2P_DISCOVERING,

      IS_BT_SUPPORT,
      IS_BT_HID_SUPPORT,
      IS_USB_HID_SUPPORT,

      IS_PC_SOURCE_SUPPORT,
      IS_BOOKMARK_SUPPORT,
      IS_USB_C_TYPE_SUPPORT,
      IS_WORKMODE_SUPPORT,

      IS_APPS_SUPPORT,
      IS_ODYSSEY_ARK,
      IS_MULTIVIEW_SUPPORT,
      IS_SCREEN,
      IS_219_SUPPORT,
      IS_ACCOUNT_MANDATORY,

      IS_ENFORCE_LOGIN,
    }
}
