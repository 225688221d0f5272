/*
 * Gates startup on an Android-on-Tizen container and conditionally shows a widget, through one
 * shared instance. WaitingWaydroidReady polls once a second for a marker file, up to a given
 * number of tries, and notifies a native watchdog every tenth try so the wait is not treated as a
 * hang. InvokeTVAuthWidget asks the ServiceManager for a named service only when the panel check
 * and the Android-on-Tizen check both pass. Feature flags come from custom system-info booleans,
 * and the flag used by the wait is cached statically after its first read.
 */
using Config = Tizen.TV.System.Config;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CNMedia
{
    public sealed class CNMediaAPI
    {
        /// <summary>
        /// Null means the flag has not been read yet; ANDROID_TV_FLAG fills it on first access and
        /// reuses it afterwards.
        /// </summary>
        private static Nullable<bool> android_TV = null;
        private static readonly string WAYDROID_COMPLETE_PATH = "/opt/waydroid_tmp/";
        private static readonly string WAYDROID_COMPLETE_FILE = "aot_boot_completed";
        internal static readonly CNMediaAPI instance = new CNMediaAPI();

        public static CNMediaAPI Instance()
        {
            return instance;
        }


        /// <summary>
        /// count is the maximum number of one-second polls. With count 30 and the file appearing on
        /// the sixth poll, the loop breaks with count 25 and logs 25; if the file never appears, it
        /// logs 0.
        /// </summary>
        public void WaitingWaydroidReady(int count)
        {
            Logger.Log("CheckWaydroidReady Enter");

            if (ANDROID_TV_FLAG)
            {
                // The watchdog is enabled only for the length of the polling loop and is disabled
                // right after it.
                WatchDog.app_watchdog_enable();
                Logger.Log(string.Format("count = {0}", count));

                for ( ; count > 0;  count--)
                {
                    
                    if (VDcheck())
                    {
                        Logger.Log("wait aot_boot_completed done!!");
                        break;
                    }

                    // The check runs before the sleep, so with a starting count of 30 the notifies
                    // fall at 30, 20 and 10. A file found on the first poll means no notify is
                    // sent.
                    if (count % 10 == 0)
                    {
                        Logger.Log("app_watchdog_notify at every 10 seconds.");
                        WatchDog.app_watchdog_notify();
                    }
                    global::System.Threading.Thread.Sleep(1000);
                }                

                WatchDog.app_watchdog_disable();
                Logger.Log(string.Format("wait aot_boot_completed count is {0}!!", count));
            }
        }

        public void InvokeTVAuthWidget()
        {
            Logger.Log("[CNMedia]");
            if (IsPanelOLED() && IsAoTSupport() ) {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                parameters["data"] = "data";
                parameters["callbackId"] = "mangowidget";

                Singleton<ServiceManager>.GetInstance().InvokeService("CNShowMangoWidget", parameters, null);
            }
        }

        /// <summary>
        /// Unlike IsAoTSupport, there is no try/catch here, so a failing read propagates to the
        /// caller and leaves the cache null, and the next access retries the read.
        /// </summary>
        private static bool ANDROID_TV_FLAG {
            get {
                if (android_TV == null) {
                    android_TV = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");
                }
                return (bool)android_TV;
            }
        }

        /// <summary>
        /// Checks the fixed path built from the two constants and logs every poll, ready or not.
        /// </summary>
        private static bool VDcheck()
        {
            if (!File.Exists(WAYDROID_COMPLETE_PATH + WAYDROID_COMPLETE_FILE))
            {
                Logger.Log("000 Don't start CoBA because of waiting waydroid");
                return false;
            }

            Logger.Log("000 waydroid is ready");
            return true;
        }

        private bool IsSmartMonitorSupport()
        {
            bool isSmartMonitor = false;
            try
            {
                isSmartMonitor = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.smart_monitor_feature_support");
            }
            catch (Exception ex)
            {
                Logger.Log("[CNMedia]exception =" + ex.Message);
            }
            Logger.Log(String.Format("[CNMedia] IsSmartMonitorSupport = {0}", isSmartMonitor));
            return isSmartMonitor;
        }

        /// <summary>
        /// True only when the pixel-shift flag is set and the smart-monitor flag is not. Any
        /// exception gives false, and a failed smart-monitor read also counts as not a smart
        /// monitor.
        /// </summary>
        private bool IsPanelOLED()
        {
            bool isPageOled = false;
            try
            {
                isPageOled = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/setting.menuitem.pixel_shift_support");
                Logger.Log(String.Format("[CNMedia] page oled = {0}", isPageOled));
                if (isPageOled && !IsSmartMonitorSupport())
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("[CNMedia]exception =" + ex.Message);
            }
            return false;

        }

        /// <summary>
        /// Reads the same key as ANDROID_TV_FLAG but fresh on each call, turning a failed read into
        /// false.
        /// </summary>
        private bool IsAoTSupport()
        {
            bool IsAoT = false;
            try
            {
                IsAoT = Config.system_info.GetCustomBoolean("com.quavilor/featureconf/android_on_tizen.support");

            }
            catch (Exception ex)
            {
                Logger.Log("[CNMedia]exception =" + ex.Message);
            }
            Logger.Log(String.Format("[CNMedia] IsAoTSupport = {0}", IsAoT));
            return IsAoT;
        }

    }

    internal class Library
    {
        public const string libapp_watchdog = "/usr/lib/libapp_watchdog.so.0";
    }

    /// <summary>
    /// Native bindings whose int results are ignored by the calls in WaitingWaydroidReady.
    /// </summary>
    public class WatchDog
    {
        [global::System.Runtime.InteropServices.DllImport(Library.libapp_watchdog, EntryPoint = "app_watchdog_enable")]
        public static extern int app_watchdog_enable();

        [global::System.Runtime.InteropServices.DllImport(Library.libapp_watchdog, EntryPoint = "app_watchdog_disable")]
        public static extern int app_watchdog_disable();

        [global::System.Runtime.InteropServices.DllImport(Library.libapp_watchdog, EntryPoint = "app_watchdog_notify")]
        public static extern int app_watchdog_notify();
    }

    internal class Logger {
        private static string TAG = "CNMediaAPI";
        /// <summary>
        /// The compiler fills in the caller file, member and line; every message is written at
        /// error level under one fixed tag.
        /// </summary>
        public static void Log(string text = "", [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            InternalLog.Error(TAG, text, file, member, line);
        }
    }
}
