/*
 * Groups helpers for the home UI: color presets that map widget states to color token names, a
 * routine that switches picture-in-picture off, a voice handler, window key grabbing, toggling of
 * system settings items, and a resolver that decides how the last-used app is offered on the home
 * screen. KeyRegistrant, RecentAppManager and FSVoiceInteraction are lazily created singletons
 * with no locking. KeyRegistrant must get Start(window) before any grab or ungrab, since every
 * grab call uses the stored window. RecentAppManager keeps the chosen app id in the vconf key
 * "memory/eden/recent_app_id", which it also reads back for a small set of apps.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Settings;
using Tizen.TV.Application;
using Tizen.TV.Service.VoiceInteraction;
using Tizen.TV.System;
using RecentAppSupportType = Tizen.TV.Service.ViewPlugin.Page.CurrentState.RecentAppSupportType;
namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Every state that is selected or focused gets CC_Basic2100; Normal and Disabled, checked or
    /// not, get CC_Basic1100.
    /// </summary>
    public class FSIconOverlayColor : ColorPreset
    {
        public FSIconOverlayColor()
        {
            this.ColorPresetSet[StateUtility.Normal] = "CC_Basic1100";
            this.ColorPresetSet[StateUtility.Selected] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.Disabled] = "CC_Basic1100";
            this.ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.NormalChecked] = "CC_Basic1100";
            this.ColorPresetSet[StateUtility.SelectedChecked] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledChecked] = "CC_Basic1100";
            this.ColorPresetSet[StateUtility.NormalFocusedChecked] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.SelectedFocusedChecked] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledFocusedChecked] = "CC_Basic2100";
        }
    }

    public class FSColorPresetSystemIcon : ColorPreset
    {
        /// <summary>
        /// A null or empty argument leaves that state's entry as the base preset holds it; the
        /// three focused states are always set, with DisabledFocused using CC_Basic230 rather than
        /// CC_Basic2100.
        /// </summary>
        public FSColorPresetSystemIcon(string normal, string selected, string disabled)
        {
            if (!string.IsNullOrEmpty(normal))
            {
                this.ColorPresetSet[StateUtility.Normal] = normal;
            }
            if (!string.IsNullOrEmpty(selected))
            {
                this.ColorPresetSet[StateUtility.Selected] = selected;
            }
            if (!string.IsNullOrEmpty(disabled))
            {
                this.ColorPresetSet[StateUtility.Disabled] = disabled;
            }
            this.ColorPresetSet[StateUtility.NormalFocused] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.SelectedFocused] = "CC_Basic2100";
            this.ColorPresetSet[StateUtility.DisabledFocused] = "CC_Basic230";
        }
    }

    internal static class FSVconfSetting
    {
        internal static void TurnOffPIP()
        {
            // While the view is shown as "partial_menu" the PIP setting is not touched at all.
            if (Tizen.TV.Service.ViewPlugin.Page.CurrentState.CurrentShowState == "partial_menu")
            {
                return;
            }
            int pipValue;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.StIntKey38_PipOnOff, out pipValue);
            FSLogger.DebugC($"PipOnOff {pipValue}");
            // Only a read value of 1 is written back as 0; any other value is left as it is.
            if (pipValue == 1)
            {
                // turn off pip
                FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.StIntKey38_PipOnOff, 0);
            }
        }
    }

    public class FSVoiceInteraction : VoiceInteractionHandler
    {
        static FSVoiceInteraction instance = null;

        public FSVoiceInteraction()
        {
        }

        ~FSVoiceInteraction()
        {

        }

        /// <summary>
        /// Reports Running no matter what the application is actually doing.
        /// </summary>
        protected override VoiceApplicationState AppState()
        {
            return VoiceApplicationState.Running;
        }

        /// <summary>
        /// If the constructor throws, the error is logged and null is returned, and the next call
        /// tries to create the instance again.
        /// </summary>
        public static FSVoiceInteraction Instance()
        {
            if (instance == null)
            {
                try
                {
                    instance = new FSVoiceInteraction();
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
            return instance;
        }
    }

    public class KeyRegistrant
    {
        /// <summary>
        /// Navigation and list keys that RegisterKey always grabs exclusively, ahead of the
        /// device-specific keys.
        /// </summary>
        private readonly List<KeyValuePair<string, TVKeyGrabModes>> commonKeys = new List<KeyValuePair<string, TVKeyGrabModes>>
        {
            new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Back", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("XF86Display", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("XF86AndroidMenu", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ListHome", TVKeyGrabModes.ExclusiveGrab),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ListEnd", TVKeyGrabModes.ExclusiveGrab)
        };
        /// <summary>
        /// Filled by GeneratorKeyList from device data; each call appends and never clears, so the
        /// list grows if it runs more than once.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> supportKeys = new List<KeyValuePair<string, TVKeyGrabModes>>();
        private RegisterKeyList regKeyList = null;
        /// <summary>
        /// IsRegisteredKey treats any key listed here as not registered.
        /// </summary>
        private List<string> sharedKeyList = null;
        /// <summary>
        /// These two flags make the Exit and Home grab and ungrab calls run at most once per state
        /// change.
        /// </summary>
        private bool registExitKey = false;
        private bool grabHomeKey = false;

        /// <summary>
        /// Target shape for deserializing the "register_keylist" JSON; only the key_list array is
        /// read.
        /// </summary>
        private class RegisterKeyList
        {
            public List<string> key_list { get; set; }
        }

        private static KeyRegistrant instance;
        private Window window;

        internal static KeyRegistrant GetInstance()
        {
            if (instance == null)
            {
                instance = new KeyRegistrant();
            }
            return instance;
        }

        /// <summary>
        /// The window must be stored before RegisterKey, because both grab calls pass it to
        /// TVWindow.
        /// </summary>
        public void Start(Window window)
        {
            this.window = window;
            GeneratorKeyList();
            RegisterKey();
        }

        /// <summary>
        /// Example: data {"key_list":["XF86Red","XF86Green"]} adds two exclusive grabs to
        /// supportKeys. When no data exists, regKeyList stays null and IsRegisteredKey then always
        /// returns false.
        /// </summary>
        internal void GeneratorKeyList()
        {
            var keyList = Singleton<Vdb>.GetInstance().DataCustomKey("register_keylist");
            if (keyList != null)
            {
                FSLogger.DebugC(keyList.ToString());
                var json = Newtonsoft.Json.Linq.JObject.Parse(keyList.ToString());
                regKeyList = json.ToObject<RegisterKeyList>();
                sharedKeyList = new List<string>();
                // A missing key_list array gives an empty loop instead of a null reference.
                foreach (var item in regKeyList?.key_list ?? new List<string>())
                {
                    supportKeys.Add(new KeyValuePair<string, TVKeyGrabModes>(item, TVKeyGrabModes.ExclusiveGrab));
                }
            }
        }

        internal bool IsRegisteredKey(string key)
        {
            if (regKeyList != null)
            {
                foreach (var item in regKeyList.key_list)
                {
                    // The conditional access yields a nullable bool, so comparing with true makes
                    // a null sharedKeyList count as not matching and the key is reported as not
                    // registered.
                    if (key == item && !sharedKeyList?.Contains(item) == true)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        internal void RegisterKey()
        {
            // ToList passes copies, so later changes to the fields do not alter what was handed to
            // the grab call.
            TVWindow.GrabKeyList(window, commonKeys.ToList());
            TVWindow.GrabKeyList(window, supportKeys.ToList());
        }

        internal void UnregisterKey()
        {
            TVWindow.UnGrabKeyList(window, commonKeys.ToList());
            TVWindow.UnGrabKeyList(window, supportKeys.ToList());
            // The Exit key is released here as well; the Home key grab is not.
            UnregisterExitKey();
        }

        internal void TryRegisterHomeKey()
        {
            // The current main app is queried on a worker task, and the grab decision is handed to
            // FSEventManager.Send so the grab state changes inside that callback.
            FSParallelThread.Task(o =>
            {
                using (new CheckTime("For Home Key Grab"))
                {
                    string mainAppId = AppOperation.GetCurrentApp("http://tizen.org/appcontrol/operation/main");
                    FSEventManager.Send<FSEventManager.Object>(obj =>
                    {
                        FSLogger.DebugC($"mainAppId = {mainAppId}");
                        // Home is grabbed only when no main app is reported or the main app is
                        // com.quavilor.tv.csfs; any other main app causes the grab to be released.
                        if (string.IsNullOrEmpty(mainAppId) || mainAppId == "com.quavilor.tv.csfs")
                        {
                            if (!grabHomeKey)
                            {
                                TVWindow.GrabKey(window, "XF86Home", TVKeyGrabModes.ExclusiveGrab);
                                FSLogger.InfoC("Done - grab XF86Home");
                                grabHomeKey = true;
                            }
                        }
                        else
                        {
                            if (grabHomeKey)
                            {
                                TVWindow.UnGrabKey(window, "XF86Home", TVKeyGrabModes.ExclusiveGrab);
                                FSLogger.InfoC("Done - ungrab XF86Home");
                                grabHomeKey = false;
                            }
                        }
                    });
                }
                return null;
            },
            null, false, 5000);
        }

        internal void RegisterExitKey()
        {
            if (!registExitKey)
            {
                TVWindow.GrabKey(window, "XF86Exit", TVKeyGrabModes.ExclusiveGrab);
                registExitKey = true;
                FSLogger.InfoC("Done - grab XF86Exit");
            }
        }

        internal void UnregisterExitKey()
        {
            if (registExitKey)
            {
                TVWindow.UnGrabKey(window, "XF86Exit", TVKeyGrabModes.ExclusiveGrab);
                registExitKey = false;
                FSLogger.InfoC("Done - ungrab XF86Exit");
            }
        }

    }

    internal static class ManageSettings
    {
        /// <summary>
        /// Holds 0 after EnableItems and 1 after DisableItems.
        /// </summary>
        static readonly string VCONF_HOME_SETTING_CHANGED = "memory/eden/home_setting_changed";
        internal static void EnableItems()
        {
            // The three Settings calls run on a worker task, while the vconf flag below is written
            // at once on the caller's thread, so the flag can change before the items do.
            FSParallelThread.Task(o =>
            {
                FSLogger.InfoC("Enable Settings");
                Settings.EnableItem("picturesize", Globals.PACKAGE_ID);
                Settings.EnableItem("sm-zoom-to-fill", Globals.PACKAGE_ID);
                Settings.EnableItem("expert-settings", Globals.PACKAGE_ID);
                return null;
            },
            null, false, 5000);
            Vconf.SetInt(VCONF_HOME_SETTING_CHANGED, 0);
        }

        internal static void DisableItems()
        {
            FSParallelThread.Task(o =>
            {
                FSLogger.InfoC("Disable Settings");
                Settings.DisableItem("picturesize", Globals.PACKAGE_ID);
                Settings.DisableItem("sm-zoom-to-fill", Globals.PACKAGE_ID);
                Settings.DisableItem("expert-settings", Globals.PACKAGE_ID);
                return null;
            },
            null, false, 5000);
            Vconf.SetInt(VCONF_HOME_SETTING_CHANGED, 1);
        }
    }

    public class RecentAppManager
    {
        /// <summary>
        /// Values match the integer read in GetPolicy and are cast directly, so a configured number
        /// outside 0 to 2 becomes an unnamed Policy value.
        /// </summary>
        public enum Policy
        {
            Allow = 0,
            Deny = 1,
            Na = 2,
            // The names NUIApp and HomeController test for the allowed policy.
            Default = Allow,
            ACCEPT = Allow,
        }

        /// <summary>
        /// SetRecentAppID stores an empty string instead of any id in this list.
        /// </summary>
        private List<string> blockedAppList = new List<string>
        {
            "com.quavilor.tv.TGApp"
        };

        /// <summary>
        /// For these apps GetRecentAppInfo evaluates the previously stored recent app id instead of
        /// the given one.
        /// </summary>
        private List<string> keepRecentAppList = new List<string>
        {
            "com.quavilor.tv.store",
            "com.quavilor.tv.ContentsBrowserDetail"
        };

        /// <summary>
        /// Stays null until a policy read succeeds; after that the cached value is returned without
        /// reading again.
        /// </summary>
        private Policy? recentAppPolicy = null;

        private static RecentAppManager instance;

        internal static RecentAppManager GetInstance()
        {
            if (instance == null)
            {
                instance = new RecentAppManager();
            }
            return instance;
        }

        /// <summary>
        /// Checks run in this order: policy Na, a substitute app from GetDeniedApp, the keep-recent
        /// swap, then the app's database record. Example: a visible app with home_recent_policy
        /// "allow" and policy Allow returns Onhome, but with is_lock "1" and isReturnOrExitKey true
        /// it returns OtpAllowed. Each path that returns None clears the stored id, except the
        /// hidden-app path.
        /// </summary>
        public RecentAppSupportType GetRecentAppInfo(string appId, bool isReturnOrExitKey = false)
        {
            Policy policy = GetPolicy();
            if (policy == Policy.Na)
            {
                SetRecentAppID("");
                return RecentAppSupportType.None;
            }

            string deniedAppId = GetDeniedApp(appId);
            if (!string.IsNullOrEmpty(deniedAppId))
            {
                // A substitute app counts only when installed; otherwise the stored id is cleared
                // and None is returned.
                bool isInstalled = CommonApp.IsInstalled(deniedAppId);
                SetRecentAppID(isInstalled ? deniedAppId : "");
                return isInstalled ? RecentAppSupportType.OtpAllowed : RecentAppSupportType.None;
            }

            if (IsKeepRecentApp(appId))
            {
                string recentAppId = Vconf.GetString("memory/eden/recent_app_id");
                // If nothing was stored yet, the original appId is looked up.
                if (!string.IsNullOrEmpty(recentAppId))
                {
                    appId = recentAppId;
                }
            }

            try
            {
                Tizen.TV.DownloadableApplications.AppDB appDB = new Tizen.TV.DownloadableApplications.AppDB();
                string appJsonStr = appDB.GetDownloadableAppJson(appId);
                if (!string.IsNullOrEmpty(appJsonStr))
                {
                    var json = Newtonsoft.Json.Linq.JObject.Parse(appJsonStr);
                    FSLogger.DebugC(json?.ToString());
                    if (json?["app_info"] != null)
                    {
                        // The app_info value is parsed again as an array and only its first
                        // element is read.
                        var jArray = Newtonsoft.Json.Linq.JArray.Parse(json["app_info"].ToString());
                        string isHidden = jArray[0]["is_hidden"]?.ToString();
                        string isLock = jArray[0]["is_lock"]?.ToString();

                        // The id is stored before the visibility and policy checks, so a hidden
                        // app stays stored even though None is returned.
                        SetRecentAppID(appId);

                        if (isHidden == "0")
                        {
                            // A missing home_recent_policy field becomes "na" and falls to the
                            // None branch.
                            string recentAppPolicy = jArray[0]["home_recent_policy"]?.ToString() ?? "na";
                            if (recentAppPolicy == "allow")
                            {
                                // With "allow", Onhome is given only under the Allow device policy
                                // and when a locked app was not left by Return or Exit; every
                                // other case is OtpAllowed.
                                if (policy == Policy.Allow && !(isLock == "1" && isReturnOrExitKey))
                                {
                                    return RecentAppSupportType.Onhome;
                                }
                                else
                                {
                                    return RecentAppSupportType.OtpAllowed;
                                }
                            }
                            else if (recentAppPolicy == "deny")
                            {
                                return RecentAppSupportType.OtpAllowed;
                            }
                            else
                            {
                                FSLogger.ErrorC($"{appId} is not allowed. home_recent_policy: {jArray[0]["home_recent_policy"]?.ToString() ?? "null"}");
                                SetRecentAppID("");
                                return RecentAppSupportType.None;
                            }
                        }
                        else
                        {
                            FSLogger.ErrorC($"{appId} is hidden. is_hidden: {isHidden ?? "null"}");
                            return RecentAppSupportType.None;
                        }
                    }
                    else
                    {
                        FSLogger.ErrorC("There is no app info");
                    }
                }
                else
                {
                    FSLogger.ErrorC("GetDownloadableAppJson is error");
                }
            }
            catch (Tizen.TV.DownloadableApplications.DownLoadableAppException e)
            {
                FSLogger.ErrorC(e.Message);
            }
            SetRecentAppID("");
            return RecentAppSupportType.None;
        }

        public Policy GetPolicy()
        {
            if (recentAppPolicy == null)
            {
                // On failure nothing is cached, so each later call retries the read and returns
                // Allow until one succeeds.
                try
                {
                    int policy = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/eden.recent_app_default_policy");
                    recentAppPolicy = (Policy)policy;
                    FSLogger.InfoC($"Policy: {policy}");
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC($"Exception: {e.Message}");
                    return Policy.Allow;
                }
            }

            return (Policy)recentAppPolicy;
        }

        public bool IsHotelHome()
        {
            string defaultHome = "";
            // True only on hotel builds whose configured home app is not com.quavilor.tv.csfs.
            if (GUIDef.HOTEL_TV_FLAG)
            {
                defaultHome = Vconf.GetString("db/appfw/home_appid");
                if (defaultHome.Equals("com.quavilor.tv.csfs") == false)
                {
                    FSLogger.InfoC("Default Home : " + defaultHome);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An empty id passes through and clears the stored value.
        /// </summary>
        public void SetRecentAppID(string id)
        {
            if (IsBlockedApp(id))
            {
                Vconf.SetString("memory/eden/recent_app_id", "");
            }
            else
                Vconf.SetString("memory/eden/recent_app_id", id);
        }

        public bool IsBlockedApp(string appId)
        {
            return blockedAppList.Contains(appId);
        }

        public bool IsAutoRunLastAppOn()
        {
            // True only when the product feature flag is set and the auto-run config value is
            // exactly 1.
            var smartHubSupport = Tizen.TV.System.Config.system_info.GetCustomBoolean("com.quavilor/featureconf/product.app_booting_support");
            int lastAppSetting;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.StIntKey40_AutoRun, out lastAppSetting);
            var isOn = smartHubSupport && (lastAppSetting == 1);
            FSLogger.InfoC($"AutoRunLastApp On: {(isOn ? "T" : "F")}");
            return isOn;
        }

        public bool IsSmartHubAutoStart()
        {
            int autoStart;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.StIntKey35_AutoStart, out autoStart);
            FSLogger.DebugC($"SmartHubAutoStart On: {autoStart}");
            // Any config value other than 1 counts as off.
            return (autoStart == 1);
        }

        /// <summary>
        /// Returns the app to offer in place of a denied one: an id ending in ".emanual" maps to
        /// itself, com.quavilor.tv.mybixby maps to com.quavilor.tv.bixby-promotion, and an empty
        /// string means no substitute.
        /// </summary>
        string GetDeniedApp(string appId)
        {
            if (appId.EndsWith(".emanual"))
            {
                return appId;
            }
            else if (appId == "com.quavilor.tv.mybixby")
            {
                return "com.quavilor.tv.bixby-promotion";
            }
            else
                return "";
        }

        bool IsKeepRecentApp(string appId)
        {
            return keepRecentAppList.Contains(appId);
        }
    }
}
