// The class, its UIType and ResourceHelper are named by their callers (AddToHomeMenuItem, ResourceManager,
// CompLauncherLayerElement) from the namespace ResourceSmartThingsPreview, UIType and ResourceHelper at its top level.
namespace ResourceSmartThingsPreview
{
    using System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.Resources;
    using global::System.Runtime.Loader;
    using global::System.Text.RegularExpressions;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Application.Utility;
    using Tizen.Tv.App.CoBA.Text.DBPreview;
    using Tizen.Tv.App.CoBA.Components.SmartThingsPreview;

    /// <summary>
    /// AddLayer is the only value, so Data can build JSON for just one UI type.
    /// </summary>
    public enum UIType
    {
        AddLayer,
    }

    public class ResourceSmartThingsPreview
    {
        /// <summary>
        /// Any other value falls through and returns an empty string rather than JSON.
        /// </summary>
        public string Data(UIType type)
        {
            switch (type)
            {
                case UIType.AddLayer:
                    return AddLayerData();
                default:
                    break;
            }

            return "";
        }

        /// <summary>
        /// Only type and title are set. With default Json.NET settings the other properties are
        /// written as null, in declaration order, for example
        /// {"title":"...","subtitle":null,...,"type":"Layer","extension":null}.
        /// </summary>
        private string AddLayerData()
        {
            var uiData = new UIData();
            uiData.type = "Layer";
            uiData.title = ResourceHelper.Text("TV_SID_ST_CCNOV_MOST_USED");
            var tempJsonResult = JsonConvert.SerializeObject(uiData);
            return tempJsonResult;
        }

        private class UIData
        {
            public string title { get; set; }
            public string subtitle { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string focused_bg_icon { get; set; }
            public string unfocused_bg_icon { get; set; }
            public string type { get; set; }
            public JObject extension { get; set; }
        }

        /// <summary>
        /// The new() constraint lets the constructor give every instance a fresh extension object,
        /// so ToJson never writes a null extension unless a caller clears it.
        /// </summary>
        public class UIJson<ExtensionType> where ExtensionType : new()
        {
            public string title;
            public string subtitle;
            public string focused_icon;
            public string unfocused_icon;
            public string focused_bg_icon;
            public string unfocused_bg_icon;
            public string type;
            public ExtensionType extension;

            public UIJson(string uiJsonType = null)
            {
                this.type = uiJsonType;
                this.extension = new ExtensionType();
            }

            public string ToJson()
            {
                return JsonConvert.SerializeObject(this);
            }
        }
    }

    public static class ResourceHelper
    {
        /// <summary>
        /// Satellite assembly file name, loaded from one folder per culture under the SmartThings
        /// resource base path.
        /// </summary>
        private static readonly string TEXT_RESOURCE_LOCAL_DLL  = "TextResourceDBPreview.resources.dll";

        /// <summary>
        /// Cultures whose assembly is already loaded. The list is static, so each culture is loaded
        /// at most once per process.
        /// </summary>
        private static List<string> dllCultures = new List<string>();

        /// <summary>
        /// Three fixed status strings are mapped to localized text. Other text is only reformatted,
        /// and a null text reaches the default branch and throws on Contains.
        /// </summary>
        public static string UpdateStateText(string text)
        {
            PreviewLogger.Entry();

            string converted = string.Empty;
            switch (text)
            {
                case "Connected":
                    converted = ResourceHelper.Text("SID_CONNECTED");
                    PreviewLogger.Info(text + " --> " + converted);
                    break;
                case "Disconnected":
                    converted = ResourceHelper.Text("COM_TV_SID_DISCONNECTED_KR_BLANK");
                    PreviewLogger.Info(text + " --> " + converted);
                    break;
                case "Checking Status":
                    converted = ResourceHelper.Text("TV_SID_SMARTTHINGS_MOBILE_CHECKING_STATUS");
                    PreviewLogger.Info(text + " --> " + converted);
                    break;
                default :
                    if(text.Contains("00000"))
                    {
                        // The dot in the pattern matches any character, and backtracking strips
                        // exactly five trailing zeros. For example, "23.500000" becomes "23.5".
                        // Text that contains "00000" but does not match is returned unchanged.
                        converted = Regex.Replace(text, "([0-9]*.[0-9]+)00000", "$1");
                        PreviewLogger.Info(text + " --> " + converted);
                        break;
                    }
                    if (text.Contains(":00"))
                    {
                        // Drops a seconds field, so "10:30:00" becomes "10:30" and "12:00:00"
                        // becomes "12:00".
                        converted = Regex.Replace(text, "([0-9]{1,2}:[0-9]{1,2}):00", "$1");
                        PreviewLogger.Info(text + " --> " + converted);
                    }
                    else
                    {
                        converted = text;
                        PreviewLogger.Error("There is no contains text for converting. text : " + text);
                    }
                    break;
            }

            return converted;
        }

        /// <summary>
        /// Looks up a localized string for the current menu language. A null key, a failed load, an
        /// exception or a missing key all give an empty string.
        /// </summary>
        public static string Text(string propertyName)
        {
            PreviewLogger.Entry();

            string value = "";
            try
            {
                if (propertyName == null)
                {
                    PreviewLogger.Info("No Property Name ==> return...");
                    return "";
                }

                // The Tizen menu locale is converted twice: to a CultureInfo here for the lookup,
                // and to a .NET locale name inside LoadTextResourceByCultureInfo for the folder
                // name.
                string menuLan = Singleton<MenuLanguageUtil>.GetInstance().MenuLanguage();
                CultureInfo c = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLan);
                if (LoadTextResourceByCultureInfo(menuLan))
                {
                    // The lookup goes through the Resources class of the text resource namespace.
                    // The assembly loaded just before supplies the culture-specific values.
                    value = Resources.ResourceManager.GetString(propertyName, c);
                    PreviewLogger.Info(string.Format(" {0} - {1} : {2}", c, propertyName, value));
                }
            }
            catch (Exception e)
            {
                PreviewLogger.Error(e.Message);
            }
            // This is for fallback.
            if (value == null)
            {
                return "";
            }

            return value;
        }

        /// <summary>
        /// Loads the satellite assembly for the menu language into the default load context. For a
        /// culture name ar-dz, it loads basePath/ar-dz/TextResourceDBPreview.resources.dll.
        /// </summary>
        private static bool LoadTextResourceByCultureInfo(string menuLanguage)
        {
            PreviewLogger.Entry();

            try
            {
                //ex)ar-DZ : ar-dz
                string cultureForDotnetLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);

                if (dllCultures.Contains(cultureForDotnetLocale))
                {
                    PreviewLogger.Error("[" + cultureForDotnetLocale + "] resource already loaded");
                    return true;
                }

                string fileName = Globals.SMARTTHINGS_APP_BASE_PATH + "/" + cultureForDotnetLocale + "/";
                PreviewLogger.Info("Load dll path : " + fileName);
                var assemblyInfo = AssemblyLoadContext.Default
                                    .LoadFromAssemblyPath(fileName + TEXT_RESOURCE_LOCAL_DLL);
                if(assemblyInfo == null)
                {
                    PreviewLogger.Error("Failed LoadFromAssemblyPath");
                    return false;
                }

                PreviewLogger.Info(assemblyInfo.FullName??"");
                // The culture is recorded only after a successful load, so a failed load is
                // retried on the next call.
                dllCultures.Add(cultureForDotnetLocale);
                return true;
            }
            catch (Exception ex)
            {
                PreviewLogger.Error(ex.Message);
            }
            // Reached only after an exception. It still returns true, so Text goes on to attempt
            // the lookup.
            return true;
        }
    }
}
