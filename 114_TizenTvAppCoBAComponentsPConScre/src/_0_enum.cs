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
        // The names the workspace components (018, CompPConScreen) give these states: no callback
        // yet, and the category, full-screen app and remote-PC (device app) callbacks.
        INVALID = UNKNOWN,
        WORKSPACE_CATEGORY = CurCategory,
        WORKSPACE_FULLSCREEN = CurFSAppId,
        REMOTEPC_CATEGORY = CurDevice,
    }

    /**
     * PC source type
     */
    public enum REMOTEPC_TYPE
    {
        UNKNOWN,
        WINDOW,
        MAC,
        // The name the workspace's device tiles (018, DeviceData) give UNKNOWN: no PC.
        NONE = UNKNOWN,
        REMOTEPC_TYPE_NONE = UNKNOWN,
        // 018's names of WINDOW (ServiceData/DeviceData, RemotePCController).
        WINDOWS = WINDOW,
        WIN = WINDOW,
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

      // The names the workspace components (018) give the features above.
      FN_SUPPORT_BOOKMARK = IS_BOOKMARK_SUPPORT,
      WORK_MODE_SUPPORT = IS_WORKMODE_SUPPORT,
      PC_SOURCE_SUPPORT = IS_PC_SOURCE_SUPPORT,
      SUPPORT_MULTIVIEW = IS_MULTIVIEW_SUPPORT,
      HOTEL_PROFILE = IS_HOTEL_TV,
      ALL_APPS = IS_APPS_SUPPORT,
      LOGIN_ENFORCEMENT_SUPPORT = IS_ENFORCE_LOGIN,
      DidSupportEnforceLogin = IS_ENFORCE_LOGIN,
      // The names the PC-on-screen plug-in (210) gives the features above; TABLE_PC_AI (a wider
      // banner) is read by no one, so it answers false.
      isBTHidSupport = IS_BT_HID_SUPPORT,
      isHotelTV = IS_HOTEL_TV,
      isSupportLFDVersion = IS_LFD,
      TABLE_PC_AI = 1000,

      // Features 018 asks about that SystemConfigUtil does not read: unsupported (its rule for a
      // feature it has no value for).
      COMMUNICATION = 100,
      SSO,
      VIDEO_CALL,
      GoogleMeet,
      SUPPORT_DOOKI_LAUNCH,
      SUPPORT_SCROLL_UP_PCONSCREEN,
      FN_SUPPORT_COMPANION_SCREEN,
      OPTIONAL_RDM,
      QUAVILOR_DEX,
      QUAVILOR_DEX_SUPPORT = QUAVILOR_DEX,
      MiracastSink,
      DisclaimerGlobalBT,
      // Features the first screen (008) asks about: unsupported likewise.
      TV,
      SupportFFMPEG,
      // Features the PC-on-screen presentation (045) asks about: unsupported likewise.
      Mirroring,
      FpsMirroring,
      SupportsVoiceAssistant,
      SupportsVoiceAssistantService,
    }
}
