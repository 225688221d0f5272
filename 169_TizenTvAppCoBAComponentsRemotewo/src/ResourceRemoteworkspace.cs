/*
 * Builds JSON descriptions of the remote workspace's launcher and preview tiles, and reads feature
 * flags and vconf values for the rest of the component. Each public builder creates a UIJsonData
 * whose "type" comes from componentTypeList, fills the title through ResourceHelper.Text and the
 * icons from the path properties, then serializes it with Json.NET. ResourceHelper.Text reads the
 * current menu language, loads that culture's satellite resource DLL once, and sets the shared
 * cultureInfo that EDEN_ICON_PATH depends on. The resource, base and source icon paths are
 * resolved lazily and cached, while the workspace icon is re-chosen on every read.
 */
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

using System.Collections.Generic;
using System;

namespace Tizen.Tv.App.CoBA.Components.Remoteworkspace {
    public static class ResourceRemoteworkspace
    {
        /// <summary>
        /// Used for the resource path and install path lookups, and as the prefix of most log
        /// lines.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.remoteworkspace";

        private static string resourcePath = null;
        /// <summary>
        /// Resolved on first read and cached in resourcePath. A null result from the lookup is not
        /// cached, so the next read looks it up again.
        /// </summary>
        private static string RESOURCE_PATH
        {
            get
            {
                if (resourcePath == null)
                {
                    resourcePath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetResourcePath(PACKAGE_ID);
                    FSLogger.Debug($"[{ PACKAGE_ID }] Resource Path : [{ resourcePath }]");
                }
                return resourcePath;
            }
        }

        public class SourceCommonData
        {
            public string source = null;
            public string title = null;
            public string subtitle = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
            public bool current_source = false;
            public int power_state = 0;
            public bool from_hotplug = false;
            public bool icon_downscale = false;
        }

        /// <summary>
        /// Serialized as the nested "extension" object. check_icon and power_off_icon are filled by
        /// field initializers, so every extension carries them, and creating one reads
        /// RESOURCE_PATH.
        /// </summary>
        private class SourceCommonExtension
        {
            public bool icon_downscale = false;
            public bool current_source = false;
            public int power_state = 0;
            public string check_icon = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_info_check");
            public string power_off_icon = $"{ RESOURCE_PATH }icon_power_off.svg";
            public string text = null;
        }

        /// <summary>
        /// Json.NET writes these public fields with their exact names as JSON keys, so renaming a
        /// field changes the output. select_loading_time stays 20 because no builder here changes
        /// it.
        /// </summary>
        private class UIJsonData
        {
            public string title = null;
            public string subtitle = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
            public string type = null;
            public bool item_separator = false;
            public int select_loading_time = 20;
            public SourceCommonExtension extension = null;

            /// <summary>
            /// Without withExtension, extension stays null and default serializer settings emit
            /// "extension": null.
            /// </summary>
            public UIJsonData(string uiJsonType, bool withExtension = false) {
                this.type = uiJsonType;
                if (withExtension) {
                    this.extension = new SourceCommonExtension();
                }
            }

            public string ToJson() {
                return JsonConvert.SerializeObject(this);
            }
        }

        private static string basePath = null;
        /// <summary>
        /// Install path of the package plus "/shared/res/", cached after the first read.
        /// ResourceHelper looks for per-culture resource DLLs under this path.
        /// </summary>
        private static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = $"{ PackageManagerAgent.GetInstance().Path(PACKAGE_ID) }/shared/res/";
                    FSLogger.Debug($"[{ PACKAGE_ID }] Base Path : [{ basePath }]");
                }
                return basePath;
            }
        }

        private static string sourceIconPath = null;
        private static string SOURCE_ICON_PATH
        {
            get
            {
                if (sourceIconPath == null)
                {
                    sourceIconPath = $"{ RESOURCE_PATH }pcontv_icon_edenpreview.svg";
                    FSLogger.Debug($"[{ PACKAGE_ID }] source icon Name : [{ sourceIconPath }]");
                }
                return sourceIconPath;
            }
        }

        private static string edenIconPath = null;
        /// <summary>
        /// Not cached: every read calls Text, which refreshes ResourceHelper.cultureInfo from the
        /// current menu language, before checking that culture. Reading cultureInfo.Name before any
        /// Text call would dereference null, so the Text call must come first. For example, ko-KR
        /// selects apptile_workspace_icon_kor.png, and en-US or any other culture selects the
        /// _eng.png image.
        /// </summary>
        private static string EDEN_ICON_PATH
        {
            get
            {
                var titleWorkspace = ResourceHelper.Text("COM_SID_WORKSPACE_CBDEC_WORKSPACE");
                FSLogger.Info($"[{ PACKAGE_ID }] titleWorkspace : { titleWorkspace }, ResourceHelper.cultureInfo.Name : { ResourceHelper.cultureInfo.Name }");
                // The match is exact and case-sensitive, so "ko" alone falls through to the
                // English icon.
                if (ResourceHelper.cultureInfo.Name.Equals("ko-KR"))
                {
                    edenIconPath = $"{ RESOURCE_PATH }apptile_workspace_icon_kor.png";
                }
                else
                {
                    edenIconPath = $"{ RESOURCE_PATH }apptile_workspace_icon_eng.png";
                }
                FSLogger.Info($"[{ PACKAGE_ID }] source icon Name : { edenIconPath }");
                return edenIconPath;
            }
        }

        public enum ComponentType
        {
            SourcePreview,
            SourceLauncher,
            SourceLauncherMovable,
            Content
        }
        /// <summary>
        /// Gives the "type" string written into the JSON. ComponentType.SourceLauncher maps to
        /// "IconTitleLauncher", not to its own name.
        /// </summary>
        private static readonly Dictionary<ComponentType, string> componentTypeList = new Dictionary<ComponentType, string>()
        {
            { ComponentType.SourcePreview, "SourcePreview" },
            { ComponentType.SourceLauncher, "IconTitleLauncher" },
            { ComponentType.SourceLauncherMovable, "SourceLauncherMovable" },
            { ComponentType.Content, "Content" }
        };

        /// <summary>
        /// The only builder with an extension. It always reports power_state 1, and the caller
        /// decides current_source. If an assignment throws, the fields after it keep their defaults
        /// and the partly filled JSON is still returned.
        /// </summary>
        public static string SourcePreview(bool isCurrentSource)
        {
            var uiComponent = new UIJsonData(componentTypeList[ComponentType.SourcePreview], true);
            try {
                uiComponent.title = ResourceHelper.Text("COM_SID_WORKSPACE_CBDEC_WORKSPACE");
                uiComponent.focused_icon = SOURCE_ICON_PATH;
                uiComponent.extension.icon_downscale = false;
                uiComponent.extension.current_source = isCurrentSource;
                uiComponent.extension.power_state = 1;
            } catch (KeyNotFoundException e) {
                FSLogger.Debug("KeyNotFoundException : " + e);
            } catch (Exception e) {
                FSLogger.Exception(e);
            }

            return uiComponent.ToJson();
        }

        /// <summary>
        /// Writes the type string mapped from ComponentType.Content. Both icons get the same
        /// culture-dependent image, and each of the two reads of EDEN_ICON_PATH triggers its own
        /// text lookup.
        /// </summary>
        public static string SourceLauncher()
        {
            var uiComponent = new UIJsonData(componentTypeList[ComponentType.Content], false);
            try {
                uiComponent.title = ResourceHelper.Text("COM_SID_WORKSPACE_CBDEC_WORKSPACE");
                uiComponent.focused_icon = EDEN_ICON_PATH;
                uiComponent.unfocused_icon = EDEN_ICON_PATH;
           } catch (KeyNotFoundException e) {
                FSLogger.Debug("KeyNotFoundException : " + e);
            } catch (Exception e) {
                FSLogger.Exception(e);
            }

            return uiComponent.ToJson();
        }

        /// <summary>
        /// Sets only the title and the focused icon, so the other icon fields and "extension" are
        /// serialized as null.
        /// </summary>
        public static string SourceLauncherMovable()
        {
            var uiComponent = new UIJsonData(componentTypeList[ComponentType.SourceLauncherMovable], false);
            try {
                uiComponent.title = ResourceHelper.Text("COM_SID_WORKSPACE_CBDEC_WORKSPACE");
                uiComponent.focused_icon = SOURCE_ICON_PATH;
            } catch (KeyNotFoundException e) {
                FSLogger.Debug("KeyNotFoundException : " + e);
            } catch (Exception e) {
                FSLogger.Exception(e);
            }

            return uiComponent.ToJson();
        }

        /// <summary>
        /// Returns null if the key is missing or the lookup throws, because Text returns null in
        /// those cases.
        /// </summary>
        public static string GetAddToHomeText() {
            return ResourceHelper.Text("TV_SID_ADD_TO_HOME");
        }

        private static readonly string keyFMSAndroidOnTizen = "com.quavilor/featureconf/android_on_tizen.support";
        private static readonly string keyHotelTvSupport = "com.quavilor/featureconf/product.b2b_option_support";
        private static readonly string keyAccountMandatory = "com.quavilor/featureconf/account.signin_mandatory";

        private static readonly string KeyVConfAddToHome = "db/eden/launcher/list";

        /// <summary>
        /// These public flags cache the lookups. An Inited flag is set to true even when the lookup
        /// fails, so a failed read leaves its value false until the flag is reset.
        /// </summary>
        public static bool isFMSInited = false;
        public static bool isFMSInitedHTV = false;
        public static bool isAndroid = false;
        public static bool isHTV = false;
        public static bool isAccountMandatory = false;

        public static bool IsAndroidOnTizen {
            get {
                if (!isFMSInited) {
                    GetFMSKeyValue(keyFMSAndroidOnTizen, out isAndroid);
                    isFMSInited = true;
                }

                return isAndroid;
            }
        }

        public static bool IsHTV {
            get {
                if (!isFMSInitedHTV) {
                    GetFMSKeyValue(keyHotelTvSupport, out isHTV);
                    isFMSInitedHTV = true;
                }

                return isHTV;
            }
        }

        /// <summary>
        /// Unlike the two properties above, this one reads the configuration on every access and
        /// returns false when the read fails.
        /// </summary>
        public static bool IsAccountMandatory {
            get {
                if (GetFMSKeyValue(keyAccountMandatory, out isAccountMandatory))
                    return isAccountMandatory;
                else
                    return false;
            }
        }

        /// <summary>
        /// Returns true when the read succeeds. If it throws, the error is logged, bValue gets
        /// defaultbValue (false unless given) and the method returns false. Only IsAccountMandatory
        /// uses that return value.
        /// </summary>
        private static bool GetFMSKeyValue(string key, out bool bValue, bool defaultbValue = false) {
            try {
                bValue = Tizen.TV.System.Config.system_info.GetCustomBoolean(key);
            } catch (Exception e) {
                FSLogger.Error("GetFMSKeyBoollean Failed to get key " + key + " : " + e.ToString());
                bValue = defaultbValue;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Always returns true, and value is whatever Vconf.GetString gives for the add-to-home
        /// list key.
        /// </summary>
        public static bool GetVconfAddToHome(out string value) {
            value = Tizen.TV.System.Vconf.GetString(KeyVConfAddToHome);
            FSLogger.Debug($"GetVconfAddToHome : { value } [jdo]");
            return true;
        }

        private static readonly string keyVconfEnforceLogin = "db/comss/enforcelogin";

        /// <summary>
        /// Only an integer of exactly 1 maps to true; 0, 2 or -1 all give false. The method always
        /// returns true.
        /// </summary>
        public static bool GetVconfEnforceLogin(out bool value) {
            int ivalue = 0;
            Tizen.TV.System.Vconf.GetInt(keyVconfEnforceLogin, out ivalue);
            value = ivalue == 1 ? true : false;

            FSLogger.Debug($"keyVconfEnforceLogin : { ivalue } : { value } [mro]");
            return true;
        }

        /// <summary>
        /// The lambda forwards the node pointer and user data unchanged to func for each change to
        /// the given key.
        /// </summary>
        public static void AddVconfChangedCallback(string key, Action<IntPtr, IntPtr> func, IntPtr userData) {
            Vconf.NotifyKeyChanged(key, (node, ud) => { 
                func(node, ud);
            }, userData);
        }

        /// <summary>
        /// Registers for the add-to-home key. The callback always receives IntPtr.Zero as its user
        /// data.
        /// </summary>
        public static void SetAddToHomeVconfCallback(Action<IntPtr, IntPtr> func, IntPtr zero) {
            AddVconfChangedCallback(KeyVConfAddToHome, func, IntPtr.Zero);
        }

        private static class ResourceHelper
        {
            private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceRemoteworkspace.resources.dll";

            /// <summary>
            /// Lists the .NET locale names whose satellite DLL is already in the default load
            /// context. A name is added only after its load succeeds, so a failed load is tried
            /// again on the next Text call.
            /// </summary>
            private static List<string> dllCultures = new List<string>();
            /// <summary>
            /// Overwritten on every non-null Text call. EDEN_ICON_PATH reads its Name.
            /// </summary>
            public static global::System.Globalization.CultureInfo cultureInfo = null;
            public static string Text(string propertyName)
            {
                if (propertyName != null)
                {
                    string menuLanguage = null;
                    // The menu language is read on every lookup, so a language change takes effect
                    // at the next Text call without a restart.
                    FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.FSCONFIG_MENU_LANGUAGE, out menuLanguage);
                    FSLogger.Info($"{menuLanguage} --- this is menu lang inside text var");
                    cultureInfo = Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

                    // The DLL is loaded before GetString so that the ResourceManager can find this
                    // culture's strings.
                    LoadTextResourceByCultureInfo(menuLanguage);
                    
                    string value = null;
                    try
                    {
                        // The lookup uses the culture computed above. An exception is logged and
                        // null is returned, the same result as a key missing from every culture.
                        value = Tizen.Tv.App.CoBA.Text.Remoteworkspace.Resources.ResourceManager.GetString(propertyName, cultureInfo);
                        FSLogger.Info($"{ propertyName } : { value }");
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                    }

                    return value;
                }
                else
                {
                    FSLogger.Debug($"No Property Name ==> return...");
                    return null;
                }
            }

            private static void LoadTextResourceByCultureInfo(string menuLanguage)
            {
                try
                {
                    // This local string holds the .NET locale name and hides the static
                    // CultureInfo field of the same name inside this method.
                    string cultureInfo = Tizen.TV.Application.Utility.LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                    if (dllCultures.Contains(cultureInfo))
                    {
                        FSLogger.Debug($"[{ cultureInfo }] resource already loaded");
                    }
                    else
                    {
                        // Per-culture folder under BASE_PATH.
                        string localDLLPath = $"{ BASE_PATH }/{ cultureInfo }/";
                        FSLogger.Debug($"Load dll path : { localDLLPath }");
                        // A missing or invalid file throws here, the catch logs it, and the
                        // culture is not recorded.
                        global::System.Runtime.Loader.AssemblyLoadContext.Default.LoadFromAssemblyPath(localDLLPath + TEXT_RESOURCE_LOCAL_DLL);
                        dllCultures.Add(cultureInfo);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }
    }
}
