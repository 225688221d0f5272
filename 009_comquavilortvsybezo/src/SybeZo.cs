using System.Threading;
using Tizen.TV.System;
using Tizen.TV.Service.Settings;

namespace com.quavilor.tv.sybezo
{
    /// <summary>
    /// @brief Enumeration for device features.
    /// </summary>
    public enum DeviceFeature
    {
        // @brief Hotel TV
        IS_HOTEL_TV,
        // @brief Smart Monitor
        IS_SMART_MONITOR,
        // @brief Odyssey Ark
        IS_ODYSSEY_ARK,
        // @brief Projector
        IS_PROJECTOR,
        // @brief Wall TV
        IS_WALL_TV,
        // @brief LFD(Large format display)
        IS_LFD,
        // @brief BIZ TV that needs P2P discovering
        IS_BIZ_TV_NEED_P2P_DISCOVERING,
        // @brief Work mode support
        IS_WORKMODE_SUPPORT,
        // @brief USB-C DP Alt mode support
        IS_USB_C_DP_ALT_SUPPORT,
        // @brief Screen
        IS_SCREEN,
    }

    /// <summary>
    /// @brief Enumeration for RaMirroring State.
    /// </summary>
    public enum RaMirroringState
    {
        // @brief RaMirroring Stop
        RA_MIRRORING_STOP,
        // @brief RaMirroring Start
        RA_MIRRORING_START,
    }
}
