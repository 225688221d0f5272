/*
 * Gives the string ids and tile JSON of the apps components. Data(UIType, int) fills a new
 * ResourcePreview with a title and type for the launcher, the all-apps layer or the all-apps
 * preview, then serializes it with Json.NET. Data(UIType, ResourcePreview) serializes a preview
 * the caller already filled, and accepts only FS_THEATER_TOP_PREVIEW_TEXT. Prepare only sets a
 * flag, and Data writes that flag to the log.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// The screen data (UIJson) and texts of the apps components. Texts are the string ids the home
    /// UI translates.
    /// </summary>
    public static class ResourceApps
    {
        public enum TextType
        {
            LaunchNotAvailableBtn,
            LaunchNotAvailableTitle,
            LaunchNotAvailableDesc,
        }

        public enum UIType
        {
            AppsLauncher,
            AppsAllAppsLayer,
            AppsAllApps,
            FS_THEATER_TOP_PREVIEW_TEXT,
        }

        /// <summary>
        /// Every TextType value has an entry. An integer cast to TextType that is not one of the
        /// three would make Text throw KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<TextType, string> texts = new Dictionary<TextType, string>
        {
            { TextType.LaunchNotAvailableBtn, "COM_SID_OK" },
            { TextType.LaunchNotAvailableTitle, "TV_SID_NON_APPS_PANEL" },
            { TextType.LaunchNotAvailableDesc, "COM_SID_NOT_AVAILABLE" },
        };

        /// <summary>
        /// Read only for the debug log in Data, so Data gives the same JSON whether or not Prepare
        /// has run.
        /// </summary>
        static bool prepared = false;

        /// <summary>Called by the factory once the resource libraries are loaded.</summary>
        public static void Prepare()
        {
            prepared = true;
            FSLogger.DebugC("ResourceApps prepared");
        }

        public static string GetAppsTitle()
        {
            return "TV_SID_NON_APPS_PANEL";
        }

        public static string Text(TextType type)
        {
            return texts[type];
        }

        /// <summary>The UIJson of a UI type (index: its entry, 0 the first).</summary>
        public static string Data(UIType type, int index)
        {
            // The index only appears in the exception text, so every index gives the same JSON for
            // a type.
            var data = new ResourcePreview();
            switch (type)
            {
                case UIType.AppsLauncher:
                    // The launcher and the layer share the panel title and differ only in their
                    // type string.
                    data.title = GetAppsTitle();
                    data.type = "AppsLauncher";
                    break;
                case UIType.AppsAllAppsLayer:
                    data.title = GetAppsTitle();
                    data.type = "Layer";
                    break;
                case UIType.AppsAllApps:
                    data.title = "TV_SID_EDEN_ALL_APPS";
                    data.type = "ImagePreview";
                    break;
                // FS_THEATER_TOP_PREVIEW_TEXT also ends up here, because only the overload that
                // takes a ResourcePreview serves it.
                default:
                    throw new ArgumentException("no data of " + type + " at " + index);
            }
            FSLogger.DebugC("Data %s1 prepared:%s2", type.ToString(), prepared ? "T" : "F");
            // Public fields left null, such as both icons here, are written as JSON null. The
            // extension is written as an object whose is_lock is false.
            return JsonConvert.SerializeObject(data);
        }

        /// <summary>The UIJson of a preview tile filled by its caller.</summary>
        public static string Data(UIType type, ResourcePreview preview)
        {
            // Any other UI type throws, so this overload never builds a tile by itself.
            if (type != UIType.FS_THEATER_TOP_PREVIEW_TEXT)
            {
                throw new ArgumentException("no preview data of " + type);
            }
            return JsonConvert.SerializeObject(preview);
        }
    }

    /// <summary>UIJson of an apps tile.</summary>
    public sealed class ResourcePreview
    {
        public string title = null;
        public string focused_icon = null;
        public string unfocused_icon = null;
        public string type = null;
        /// <summary>
        /// Made non-null at construction, so every serialized tile carries an extension object
        /// unless a caller sets it to null.
        /// </summary>
        public PreviewExtension extension = new PreviewExtension();

        public sealed class PreviewExtension
        {
            public bool is_lock = false;
        }
    }
}
