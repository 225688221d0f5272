/*
 * Picks the remote-controller image and animation files to match the detected remote type, and
 * builds their paths under the app's shared `Json/` folder. `UpdateResByControllerType` stores six
 * file names in static fields, and the `Get...Resource` getters only join the folder with the
 * stored name. Until the update has run, the stored names are null, and concatenating null yields
 * just the folder path. Each lookup falls back from the type's own key, to the config's `default`
 * entry, to a fixed file name.
 */
using Newtonsoft.Json;
using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;

namespace com.quavilor.tv.remoteguide
{
    public class ImageResources
    {
        /// <summary>
        /// Static initializers run once, on first use of the class. The folder is the app's shared
        /// resource path followed by `Json/`.
        /// </summary>
        private static ApplicationInfo appInfo = new ApplicationInfo(Common.APP_ID_SELF);
        private static string imageFolder = appInfo.SharedResourcePath + "Json/";

        private static string DEFAULT_KEY = "default";
        public const string RES_ARROW_INDICATOR = "i_icon_arrow_m.json";

        private static string preEmptiveRes = null;
        private static string controllerRes = null;
        private static string effectRes = null;
        private static string screenRes = null;
        private static string solarRes = null;
        private static string usbcRes = null;

        public static string GetLocalResource(string name)
        {
            return imageFolder + name;
        }

        public static string GetCommonResource(string name)
        {
            // Resolves through the UI framework's common resources at the high-contrast size,
            // independent of the local folder.
            return ResourceUtility.GetCommonResourcePath(name, ResourceUtility.ResourceSizes.HighContrast);
        }

        public static string GetLocalPath()
        {
            return imageFolder;
        }

        public static void UpdateResByControllerType(ImageResourcePaths resConfig)
        {
            // The numeric remote type becomes the dictionary key as text; for example, type 3
            // looks up key "3".
            int resKey = Utils.GetSmartControlType();
            string resKeyStr = resKey.ToString();

            // A non-empty `ForceResKey` in the config replaces the detected key. The log line
            // prints the detected key before it is replaced.
            if (!string.IsNullOrEmpty(resConfig.ForceResKey))
            {
                Logger.Error("Forcing res key " + resKeyStr);
                resKeyStr = resConfig.ForceResKey;
            }

            // If the key is missing, the `default` entry is tried next. A failed `TryGetValue`
            // sets its out field to null, and the conditional then supplies the fixed file name.
            // The same three-step fallback repeats for all six resources.
            if (!resConfig.PrePair.TryGetValue(resKeyStr, out preEmptiveRes))
            {
                Logger.Error("Get PreemptiveRes Failed.");
                preEmptiveRes = resConfig.PrePair.TryGetValue(DEFAULT_KEY, out preEmptiveRes) ? preEmptiveRes
                    : "remoteguide_btpairing_connected_2023_black.svg";
            }

            if (!resConfig.Controller.TryGetValue(resKeyStr, out controllerRes))
            {
                Logger.Error("Get ControllerRes Failed.");
                controllerRes = resConfig.Controller.TryGetValue(DEFAULT_KEY, out controllerRes) ? controllerRes
                    : "remoteguide_2023_black.json";
            }

            if (!resConfig.Effect.TryGetValue(resKeyStr, out effectRes))
            {
                Logger.Error("Get EffectRes Failed.");
                effectRes = resConfig.Effect.TryGetValue(DEFAULT_KEY, out effectRes) ? effectRes
                    : "remoteguide_effect_2023_black_white.json";
            }

            if (!resConfig.Screen.TryGetValue(resKeyStr, out screenRes))
            {
                Logger.Error("Get ScreenRes Failed.");
                screenRes = resConfig.Screen.TryGetValue(DEFAULT_KEY, out screenRes) ? screenRes
                    : "remoteguide_screen.json";
            }

            if (!resConfig.Solar.TryGetValue(resKeyStr, out solarRes))
            {
                Logger.Error("Get SolarRes Failed.");
                solarRes = resConfig.Solar.TryGetValue(DEFAULT_KEY, out solarRes) ? solarRes
                    : "remoteguide_solar_2023_black.json";
            }

            if (!resConfig.USBC.TryGetValue(resKeyStr, out usbcRes))
            {
                Logger.Error("Get USBCRes Failed.");
                usbcRes = resConfig.USBC.TryGetValue(DEFAULT_KEY, out usbcRes) ? usbcRes
                    : "remoteguide_usbcharging_2023_black.json";
            }

            // Logs the six chosen names together on one line.
            Logger.Error("[PrePair] " + preEmptiveRes
                + ", [controller] " + controllerRes
                + ", [effect] " + effectRes
                + ", [screen] " + screenRes
                + ", [solar] " + solarRes
                + ", [usb-c] " + usbcRes);
        }

        /// <summary>
        /// The getters do no lookup; they return whatever the last `UpdateResByControllerType` call
        /// stored.
        /// </summary>
        public static string GetRemoteControllerResource()
        {
            return GetLocalResource(controllerRes);
        }

        public static string GetSolarResource()
        {
            return GetLocalResource(solarRes);
        }

        public static string GetUSBCResource()
        {
            return GetLocalResource(usbcRes);
        }

        public static string GetPreEmptiveResource()
        {
            return GetLocalResource(preEmptiveRes);
        }

        public static string GetRemoteEffectResource()
        {
            return GetLocalResource(effectRes);
        }

        public static string GetRemoteScreenResource()
        {
            return GetLocalResource(screenRes);
        }
    }
}
