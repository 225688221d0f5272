/*
 * Starts other apps by app id through AppLauncher, usually passing a string-to-string payload that
 * tells the target app which entry or mode to open. Most methods build a fixed payload.
 * LaunchSysPopup builds its payload from whichever arguments are non-empty. LaunchPillarBox reads
 * the configured screen resolution to decide whether to launch at all and which background type to
 * request. LaunchHomeApp reads the target id from vconf. LaunchLFDHomeApp launches nothing itself;
 * it only writes a vconf key.
 */
using System.Collections.Generic;

using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.Wizard.Core.Utils
{
    internal class WizardLauncherUtil
    {
        public static void LaunchTvViewerApp(string param)
        {
            FSLogger.Debug("launch tvviewer " + param);
            Dictionary<string, string> payload = new Dictionary<string, string>();
            // The caller's param is sent unchanged under the "init" key.
            payload.Add("init", param);
            AppLauncher.LaunchApp("org.tizen.tv-viewer", payload);
        }

        public static void LaunchMenuApp()
        {
            FSLogger.Debug();
            string appID = "org.tizen.menu";
            Dictionary<string, string> payload = new Dictionary<string, string>();
            // Setup is requested through the "menuitem" key; LaunchSSOMenuApp uses the same key on
            // the same app to open a different item.
            payload.Add("menuitem", "setup");
            AppLauncher.LaunchApp(appID, payload);
        }

        public static void LaunchLFDHomeApp()
        {
            FSLogger.Debug();
            // Nothing is launched here: the value 1 is written to this vconf key, and the code
            // does not wait for any effect of the write.
            Vconf.SetInt("db/menu/system/pnp/launch_home", 1);
        }

        public static void LaunchRVUApp()
        {
            FSLogger.Debug();
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("setup", "RVU");
            AppLauncher.LaunchApp("org.tizen.RVUCApp", payload);
        }

        public static void LaunchSSOMenuApp()
        {
            FSLogger.Debug();
            Dictionary<string, string> payload = new Dictionary<string, string> ();
            payload.Add("menuitem", "quaviloraccount");
            AppLauncher.LaunchApp("org.tizen.menu", payload);
        }

        public static void LaunchBDTestApp()
        {
            FSLogger.Debug();
            // key "type", value "09"
            Dictionary<string, string> payload = new Dictionary<string, string> ();
            payload.Add("type", "09");
            AppLauncher.LaunchApp("org.tizen.testmode", payload);
        }

        public static void LaunchIWBS5App()
        {
            FSLogger.Debug("LaunchPenSeeApp");
            AppLauncher.LaunchApp("org.tizen.iwb-s3-app");
        }

        public static void LaunchPenSeeApp()
        {
            FSLogger.Debug("LaunchPenSeeApp");
            AppLauncher.LaunchApp("org.tizen.iwb-pensee-app");
        }

        public static void LaunchHotelFactoryApp()
        {
            FSLogger.Debug("LaunchHotelFactory");
            Dictionary<string, string> payload = new Dictionary<string, string>();
            payload.Add("entryType", "factoryHotelStandalone");
            AppLauncher.LaunchApp("org.tizen.ep-hotel-factory", payload);
        }

        /// <summary>
        /// This launches the same app as LaunchTvViewerApp(string) but sends no payload.
        /// </summary>
        public static void LaunchTVViewerApp()
        {
            FSLogger.Debug("LaunchTVViewerApp");
            AppLauncher.LaunchApp("org.tizen.tv-viewer");
        }

        /// <summary>
        /// An empty string leaves its key out. For example, ("", "Title", "", "OK", "", "") sends
        /// only title and btn1_txt. A null argument is not equal to "", so it is added as a key
        /// with a null value.
        /// </summary>
        public static void LaunchSysPopup(string type, string title, string text, string bt1Text, string bt2Text, string timeout)
        {
            FSLogger.Debug();
            Dictionary<string, string> payload = new Dictionary<string, string>();
            if (type != "")
            {
                payload.Add("type", type);
            }
            if (title != "")
            {
                payload.Add("title", title);
            }
            if (text != "")
            {
                payload.Add("text", text);
            }
            if (bt1Text != "")
            {
                payload.Add("btn1_txt", bt1Text);
            }
            if (bt2Text != "")
            {
                payload.Add("btn2_txt", bt2Text);
            }
            if (timeout != "")
            {
                payload.Add("timeout", timeout);
            }
            AppLauncher.LaunchApp("org.tizen.alert-syspopup", payload);
        }

        public static void LaunchEcoSensorNoti()
        {
        }

        public static void LaunchPillarBox(bool show, bool isPnp)
        {
            FSLogger.Info("LaunchPillarBox");
            // At the default resolution the pillar-box app is not launched at all; the call is
            // only logged.
            if (WizardConfigUtil.GetResolution() == WizardConfigUtil.ResolutionTypes.Default) {
                FSLogger.Error("set has default resolution.");
            } else {
                Dictionary<string, string> payload = new Dictionary<string, string>();
                // This key is present on every launch from this method, with the pillar-box app's
                // own id as its value.
                payload.Add("__NO_RAISE_WINDOW", "com.quavilor.tv.pillarbox");
                // There are three outcomes. show with !isPnp sends BGType "default". !show sends
                // BGType "nodisplay". show with isPnp adds no BGType, whether the resolution is
                // 21:9 or 32:9.
                if (show == true) {
                    if (isPnp == true) {
                        if (WizardConfigUtil.GetResolution() == WizardConfigUtil.ResolutionTypes.RES_21_9) {
                        } else if (WizardConfigUtil.GetResolution() == WizardConfigUtil.ResolutionTypes.RES_32_9) {
                        }
                    } else {
                        payload.Add("BGType","default");
                    }
                } else {
                    FSLogger.Info("t_HidePillarBox");
                    payload.Add("BGType","nodisplay");
                }
                AppLauncher.LaunchApp("com.quavilor.tv.pillarbox", payload);
            }
        }

        public static void LaunchHomeApp()
        {
            // The home app id comes from vconf at each call, and it is logged only after the
            // launch request.
            string appId = Vconf.GetString("db/first_screen/type");
            AppLauncher.LaunchApp(appId);
            FSLogger.Error("home name:" + appId);
        }

        /// <summary>
        /// This passes straight through to AppLauncher; a payload left at its default is forwarded
        /// as null.
        /// </summary>
        public static void LaunchApp(string appID, Dictionary<string, string> payload = null)
        {
            AppLauncher.LaunchApp(appID, payload);
        }
    }
}
