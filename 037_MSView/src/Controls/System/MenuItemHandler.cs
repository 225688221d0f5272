/*
 * Disables and re-enables Settings menu items for this app's package. A product-type-specific list
 * of item keys is built lazily on first use. DisableMenuItems passes that list to
 * Settings.DisableItemsByList, while EnableMenuItems and CheckAbnormalMenuItems both call
 * Settings.RemoveDisabledItemsByAppname with the package name only. Each call queues its work on
 * FSParallelThread and returns at once, so callers do not wait, and exceptions are only logged.
 */
using MSView.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace MSView.Controls.System
{
    static class MenuItemHandler
    {
        static private readonly object lockForInit = new object();
        /// <summary>
        /// Null until the first read of MenuItems, then set once and never rebuilt, so the product
        /// type is read only at that moment.
        /// </summary>
        static private List<string> menuItems = null;

        static List<string> MenuItems
        {
            get
            {
                // This check runs without the lock, so two threads may both reach
                // InitializeMenuItems. The second check inside the lock lets only one of them
                // build the list.
                if (menuItems == null)
                {
                    InitializeMenuItems();
                }
                return menuItems;
            }
        }

        static private void InitializeMenuItems()
        {
            lock (lockForInit)
            {
                // Reached by the thread that lost the race above. It leaves the list built by the
                // other thread in place.
                if (menuItems != null)
                {
                    FSLogger.Error("Already Initialized!!!");
                    return;
                }

                // PRODUCT and COMMERCIAL share one list. HTV and any other product type fall
                // through to the default list.
                switch (CommonConfig.GetProductType)
                {
                    case MVConfig.ProductType.PRODUCT:
                    case MVConfig.ProductType.COMMERCIAL:
                        // Keys for the PRODUCT and COMMERCIAL types, in the order later passed to
                        // DisableItemsByList.
                        menuItems = new List<string>()
                        {
                            "20p-white-balance-mode",
                            "20p-white-balance-interval",
                            "20p-white-balance-red",
                            "20p-white-balance-green",
                            "20p-white-balance-blue",
                            "ep-org-gamma",
                            "ep-org-value-gamma",
                            "rgb-onlymode",
                            "ep-color-space",
                            "hdmi-uhd-color",
                            "ep-motion-lighting",
                            "hdmi-black-level",
                            "picture-clarity-settings",
                            "applypicmode",
                            "display-orientation",
                            "screen-protection",
                            "osd-language",
                            "ep-sound",
                            "enlarge",
                            "ep-setup",
                            "auto-source-switching",
                            "ep-energy-saving",
                            "ep-eco-sensor-sub",
                            "ep-min-backlight",
                            "ep-no-signal-power-off",
                            "ep-auto-power-off",
                            "ep-external-device-manager",
                            "hdmicec",
                            "custom-logo",
                            "game-mode",
                            "ep-dicom-mode",
                            "ep-director-mode",
                            "ep-adaptive-picture-mode",
                            "mobile-connection-lock",
                            "screen-mirroring-standby",
                            "softwareupdate",
                            "privacy",
                            "sm-zoom-to-fill"
                        };
                        break;
                    case MVConfig.ProductType.HTV:
                    default:
                        // Keys for HTV and any unmatched type. A few keys, such as enlarge,
                        // osd-language, softwareupdate, privacy and sm-zoom-to-fill, appear in
                        // both lists.
                        menuItems = new List<string>()
                        {
                            "sound",
                            "htv-sound",
                            "broadcasting",
                            "audio-description",
                            "audio-description-atsc",
                            "audio-description-dvb",
                            "audio-description-entry",
                            "audio-description-volume",
                            "spoken-subtitles-settings",
                            "spoken-subtitles",
                            "window-position",
                            "window-position-accessibility",
                            "subtitle",
                            "sign-language-zoom-settings",
                            "sign-language-zoom",
                            "graphic-zoom",
                            "bt-headphone-multi-output",
                            "enlarge",
                            "aitech",
                            "osd-language",
                            "usemode",
                            "external-device-manager",
                            "airplay-settings",
                            "eco-solution",
                            "self-diagnosis-reset",
                            "softwareupdate",
                            "tdm",
                            "remote-management",
                            "privacy",
                            "tools-picture-demo",
                            "UsbSyncDisplay",
                            "tools-demo-update",
                            "picturesize",
                            "htv-picturesize",
                            "sm-zoom-to-fill"
                        };
                        break;
                }
            }
        }

        public static void EnableMenuItems()
        {
            // The delegate receives the null passed after it, and its null return is the task's
            // result.
            FSParallelThread.Task((o) => {
                // The CheckTime object is disposed when the block ends, whether or not the
                // Settings call throws.
                using (new CheckTime("EnableMenuItes", "EnableMenuItems"))
                {
                    try
                    {
                        Settings.RemoveDisabledItemsByAppname(DB.PACKAGE_NAME);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception: {e.Message}");
                    }
                }
                return null;
            }, null);
        }

        public static void DisableMenuItems()
        {
            FSParallelThread.Task((o) => {
                using (new CheckTime("DisableMenuItems", "DisableMenuItems"))
                {
                    try
                    {
                        // MenuItems is first read here on the worker thread, so the list may be
                        // built here. ToArray copies the list, and Count gives the same length.
                        Settings.DisableItemsByList(MenuItems.ToArray(), MenuItems.Count, DB.PACKAGE_NAME);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception: {e.Message}");
                    }
                }
                return null;
            }, null);
        }

        public static void CheckAbnormalMenuItems()
        {
            FSParallelThread.Task((o) => {
                using (new CheckTime("CheckAbnormalMenuItems", "CheckAbnormalMenuItems"))
                {
                    try
                    {
                        // Makes the same Settings call as EnableMenuItems; only the CheckTime
                        // labels differ.
                        Settings.RemoveDisabledItemsByAppname(DB.PACKAGE_NAME);
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Exception: {e.Message}");
                    }
                }
                return null;
            }, null);
        }
    }
}
