using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The home's constants (ids of the sidebar's entities and of the processes that write the
    /// view databases, sizes in window units, model flags read from the TV's features) and the
    /// hooks the app sets at start (AutoHide, SelfHide: the window hider's).
    /// The ids are those the category programs (139-143) write into their databases.
    /// </summary>
    public static class GUIDef
    {
        /// <summary>The sidebar's process (142): its database holds the root and the categories.</summary>
        public const string SIDEBAR_PROCESS = "com.quavilor.tv.home.sidebar";
        /// <summary>The root entity of the sidebar's database (the first screen).</summary>
        public const string ROOT_ID = "s/firstscreen";
        public const string MEDIA_TILE_ID = "d/media.category";
        public const string SYSTEM_TILE_ID = "s/system.layer";
        public const string SETTING_TILE_ID = "s/setting";
        public const string MULTIVIEW_LAUNCHER_ID = "d/multiscreenlauncher";
        public const string VIRTUAL_REMOTE_APPID = "com.quavilor.tv.virtual-remote";
        public const string NEXTHOME_APP_ID = "com.quavilor.tv.csfs";
        /// <summary>The first-time-experience of the art category has been shown.</summary>
        public const string FTE_KEY = "db/eden/art_fte_done";

        public const int DEFAULT_SYNC_RANGE = 2;
        /// <summary>Milliseconds a database read waits before it is tried again.</summary>
        public const int RETRY_SLEEP_TIME = 100;
        /// <summary>Ticks (100 ms) a category's launch is waited for.</summary>
        public const int LAUNCH_TIMEOUT_TICK = 30;

        public const int SIDEBAR_FOLDED_WIDTH = 12;
        public const int SIDEBAR_SPREAD_WIDTH = 24;
        public const int SIDEBAR_EXTENDED_WIDTH = SIDEBAR_FOLDED_WIDTH + SIDEBAR_SPREAD_WIDTH;

        public static int WINDOW_UNIT_WIDTH => TVWindow.GetWindowUnitSize(Window.Instance).Width;
        public static int WINDOW_UNIT_HEIGHT => TVWindow.GetWindowUnitSize(Window.Instance).Height;
        public static int WINDOW_HEIGHT => WINDOW_UNIT_HEIGHT;

        /// <summary>A page's view: the window beside the folded sidebar (a new instance a call).</summary>
        public static UnitSize DEFAULT_CONTENT_VIEW_UNITSIZE => new UnitSize(WINDOW_UNIT_WIDTH - SIDEBAR_FOLDED_WIDTH, WINDOW_UNIT_HEIGHT);
        /// <summary>The partial UI's (menu's) size: the whole window.</summary>
        public static UnitSize MENU_UNIT_SIZE => new UnitSize(WINDOW_UNIT_WIDTH, WINDOW_UNIT_HEIGHT);

        public static AlphaFunction ALPHAFUNCTION_FLUX_BASIC => new AlphaFunction(new Vector2(0.17f, 0.17f), new Vector2(0.2f, 1f));

        public static bool ANDROID_TV_FLAG => FSSystemProperty.IsAndroidTV;
        public static bool HOTEL_TV_FLAG
        {
            get
            {
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IsHotelMode, out bool hotel);
                return hotel;
            }
        }
        public static bool SERO_TV_FLAG => Feature("com.quavilor/featureconf/sensor.rotation_support");
        public static bool IsMLEDModel => FSSystemProperty.IsMLED;
        public static bool IsMultiViewSupport => Feature("com.quavilor/featureconf/multiview.support");
        public static bool LOW_PERF_MODEL => Feature("com.quavilor/featureconf/low_performance_model");
        public static bool MID_PERF_MODEL => Feature("com.quavilor/featureconf/mid_performance_model");

        /// <summary>A dummy view holds the focus while the pages are built (Android TV start).</summary>
        public static bool DUMMY_FOCUS { get; set; }

        /// <summary>Turns the window hider's 1-minute auto hide on or off (set at start).</summary>
        public static Action<bool> AutoHide { get; set; }

        /// <summary>Hides the home (true: by itself; set at start).</summary>
        public static Action<bool> SelfHide { get; set; }

        public static void SetAutoHide(bool enable)
        {
            AutoHide?.Invoke(enable);
        }

        /// <summary>Tells the presentation's listeners (the CoBA core in this process) a BPI event.</summary>
        public static void SendBpiEvent(BPIEvent e)
        {
            (BPIFactory.GetInstance() as ImplNUI)?.InvokeBPIEvent(e);
        }

        private static bool Feature(string key)
        {
            try
            {
                return Tizen.TV.System.Config.system_info.GetCustomBoolean(key);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
