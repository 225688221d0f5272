using System.Collections.Generic;

namespace Tizen.Tv.App.FirstScreen
{
    /// <summary>
    /// The app-control keys the first screen reads (HotelShowController.CheckShowStatus) and the
    /// values that tell how it was launched: the same names the home's show controller (034's
    /// CsfsShowController) reads, and the apps it checks for.
    /// </summary>
    public static class FSPreference
    {
        public enum AppcontrollerKeyType
        {
            NoRaiseWindow,
            Pause,
            ResetCache,
            EntryPoint,
            KRPCPort,
            IconUpdated,
            DisableComp,
            EnableComp,
            LowerShow,
            DeletePrivateData,
            BGLaunch,
        }

        public enum SystemBootType
        {
            BOOTING,
            ColdBooting,
            WebServiceComm,
            HotelChannel,
        }

        public static readonly IReadOnlyDictionary<AppcontrollerKeyType, string> AppcontrolKey = new Dictionary<AppcontrollerKeyType, string>
        {
            { AppcontrollerKeyType.NoRaiseWindow, "__NO_RAISE_WINDOW" },
            { AppcontrollerKeyType.Pause, "pause" },
            { AppcontrollerKeyType.ResetCache, "reset_cache" },
            { AppcontrollerKeyType.EntryPoint, "entry_point" },
            { AppcontrollerKeyType.KRPCPort, "__K_RPC_PORT" },
            { AppcontrollerKeyType.IconUpdated, "icon_updated" },
            { AppcontrollerKeyType.DisableComp, "disable_comp" },
            { AppcontrollerKeyType.EnableComp, "enable_comp" },
            { AppcontrollerKeyType.LowerShow, "__K_EX_LOWER_SHOW_BELOW" },
            { AppcontrollerKeyType.DeletePrivateData, "delete_private_data" },
            { AppcontrollerKeyType.BGLaunch, "__K_BG_LAUNCH" },
        };

        /// <summary>The entry points of a launch by the boot manager, and the apps whose running changes the show.</summary>
        public static readonly IReadOnlyDictionary<SystemBootType, string> SystemBootTypeValue = new Dictionary<SystemBootType, string>
        {
            { SystemBootType.BOOTING, "booting" },
            { SystemBootType.ColdBooting, "cold_booting" },
            { SystemBootType.WebServiceComm, "org.tizen.webappservice-commui" },
            { SystemBootType.HotelChannel, Hotel.Common.Constants.HOTEL_CHANNEL_PACKAGE },
        };
    }
}
