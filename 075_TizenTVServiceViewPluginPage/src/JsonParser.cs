/*
 * Turns an element's UI JSON into the display properties of a tile and resolves its image
 * references to existing local files. Parse deserializes the JSON into the private UIData shape
 * and copies its scalar fields onto the tile. It then sends each icon, and three keys of the
 * extension object, through GetFullLocalPath. Remote http/https references go through whichever
 * handler was registered with SetPathHandler. A reference that doesn't resolve to an existing file
 * becomes an empty string, and its raw value is collected into the tile's UnloadedUrls list. The
 * handlers are static shared state, so one must be set before Parse for remote images to resolve.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal static class JsonParser
    {
        /// <summary>
        /// Maps a remote URL to a local file path; only this handler kind receives the isLarge
        /// flag.
        /// </summary>
        internal delegate string PathHandler(string url, bool requestNotify, bool isLarge);

        private static PathHandler pathHandler;
        private static GetPathHandler bpiPathHandler;

        internal static void SetPathHandler(PathHandler handler)
        {
            pathHandler = handler;
        }

        /// <summary>
        /// Stores the second handler kind separately; it is consulted only while no PathHandler is
        /// set.
        /// </summary>
        internal static void SetPathHandler(GetPathHandler handler)
        {
            bpiPathHandler = handler;
        }

        /// <summary>
        /// Prefers pathHandler and falls back to bpiPathHandler, which gets no isLarge flag. With
        /// neither set it returns an empty string, which GetFullLocalPath treats as an image not
        /// yet loaded.
        /// </summary>
        private static string InvokePathHandler(string url, bool requestNotify, bool isLarge = false)
        {
            if (pathHandler != null)
            {
                return pathHandler(url, requestNotify, isLarge);
            }
            else if (bpiPathHandler != null)
            {
                return bpiPathHandler(url, requestNotify);
            }
            else
                return "";
        }

        /// <summary>
        /// Returns false, leaving the tile untouched, when the element is null, UIJson is blank,
        /// the JSON fails to parse or deserialization yields null. Otherwise it fills the tile and
        /// returns true; tile itself is dereferenced without a check.
        /// </summary>
        public static bool Parse(Element element, TileElement tile)
        {
            using CheckTime timer = new CheckTime("JsonParser.Parse");

            if(null == element || string.IsNullOrWhiteSpace(element?.UIJson))
            {
                FSLogger.Error($"Null uijson for {element?.ElementID}");
                return false;
            }
            FSLogger.Debug($"element.ID = {element.ElementID}");
            UIData uiData = null;
            JToken extension = null;
            JToken contentDetail = null;
            try
            {
                JObject uiJson = JObject.Parse(element.UIJson);
                // JSON keys bind to UIData's snake_case properties, and absent keys keep UIData's
                // initializer defaults.
                uiData = uiJson.ToObject<UIData>();
                extension = uiData?.extension;
                contentDetail = uiData?.content_detail;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }

            if (null == uiData)
            {
               FSLogger.Debug($"NULL Json Object");
                return false;
            }

            // Missing text fields become empty strings rather than null.
            tile.Title = uiData.title ?? string.Empty;
            tile.Subtitle = uiData.subtitle ?? string.Empty;
            tile.Subtitle2 = uiData.subtitle2 ?? string.Empty;
            tile.Description = uiData.description ?? string.Empty;
            tile.Type = uiData.type;
            // Verification is passed tile.Type, so Type must be assigned first.
            tile.SupportVP = Singleton<ViewPluginManager>.GetInstance().Verification(tile.Type);

            tile.ItemSeparator = uiData.item_separator;
            tile.GroupGap = uiData.group_gap;
            tile.KeepView = uiData.keep_view;
            tile.FixedPosition = uiData.fixed_position;
            tile.TileFocusable = uiData.focusable;
            tile.DefaultFocus = uiData.default_focus;
            tile.BgColor = uiData.bg_color;
            tile.ExpireTime = uiData.expire_time;
            tile.HidesExpiredItem = uiData.hides_expired_item;
            // A tile is playable if the JSON says so or its type is in GetPlayable's fixed list.
            tile.Playable = uiData.playable || GetPlayable(tile.Type);
            FSLogger.Debug($"UIJson type for {tile.Title}: {tile.Type}");
            timer.Check();

            // Every raw path that fails to resolve is appended here through the Add callback.
            List<string> unLoadedUrls = new List<string>();
            string unfocusedIcon = GetFullLocalPath(uiData.unfocused_icon, unLoadedUrls.Add);
            string focusedIcon = GetFullLocalPath(uiData.focused_icon, unLoadedUrls.Add);
            string unfocusedBackground = GetFullLocalPath(uiData.unfocused_bg_icon, unLoadedUrls.Add);
            string layerStyle = extension?.Value<string>("layer_style");
            // The large flag is set only when layer_style starts with "dynamiclist"; a missing
            // extension or layer_style gives false.
            string focusedBackground = GetFullLocalPath(uiData.focused_bg_icon, unLoadedUrls.Add, layerStyle?.StartsWith("dynamiclist") ?? false);
            timer.Check();

            tile.TitleIcon = GetFullLocalPath(uiData.title_icon, unLoadedUrls.Add);
            tile.UnfocusedIcon = unfocusedIcon;
            tile.FocusedIcon = focusedIcon;
            tile.UnfocusedBackground = unfocusedBackground;
            tile.FocusedBackground = focusedBackground;
            // Rewrites the extension object in place, so the UiExtension stored below already
            // holds the resolved local paths.
            ProcessExtensionPaths(extension as JObject, unLoadedUrls.Add);
            tile.UnloadedUrls = unLoadedUrls;
            tile.UiExtension = extension as JObject;
            tile.ContentDetail = contentDetail as JObject;
            tile.Priority = uiData.priority;
            tile.OnSelectLoadingTime = uiData.select_loading_time;
            // Only the exact string "invisible" hides the loading indicator; null or any other
            // value leaves it visible.
            tile.OnSelectLoadingVisible = uiData.select_loading_mode == "invisible" ? false : true;

            uiData = null;
            extension = null;
            contentDetail = null;
            return true;
        }

        private static bool GetPlayable(string type)
        {
            switch (type)
            {
                case "AdsLauncher":
                case "HomeVideoPreview":
                case "VirtualScreenView":
                case "AdGameHomePreview":
                case "AdTopBannerView":
                case "VPContentVideoView":
                case "VPLifestyleFrameDynamicTumbsCommonCard":
                    return true;
                default:
                    return false;
            }
        }
       
        /// <summary>
        /// Keys that are absent or null are left as they are. A present key is overwritten with its
        /// resolved path, or with an empty string if resolution failed.
        /// </summary>
        private static void ProcessExtensionPaths(JObject extension, Action<string> pathErrorHandler)
        {
            if (null == extension)
            {
                return;
            }

            string[] paths = new string[]{
                "source_icon_url",
                "action_icon",
                "place_icon"};
            foreach (string key in paths)
            {
                string val = extension.Value<string>(key);
                if (null != val)
                {
                    extension[key] = GetFullLocalPath(val, pathErrorHandler);
                }
            }
        }

        private static string GetFullLocalPath(string rawPath, Action<string> pathErrorHandler, bool isLarge = false)
        {
            if (string.IsNullOrEmpty(rawPath))
            {
                FSLogger.Debug("Path is empty");
                return string.Empty;
            }

            string path = rawPath;
            if ( rawPath.StartsWith("http:", StringComparison.InvariantCulture) ||
                   rawPath.StartsWith("https:", StringComparison.InvariantCulture))
            {
                FSLogger.Debug("Resolve Remote URL to Local Path");
                string localPath = InvokePathHandler(rawPath, /*requestNotify=*/true, isLarge);
                if (string.IsNullOrWhiteSpace(localPath))
                {
                    pathErrorHandler?.Invoke(rawPath);
                    FSLogger.Debug($"Image from {rawPath} not yet loaded");
                    path = string.Empty;
                }
                else
                {
                    path = localPath;
                    // Even a path returned by the handler is rejected if the file is not on disk
                    // yet.
                    if (!File.Exists(path))
                    {
                        pathErrorHandler?.Invoke(rawPath);
                        FSLogger.Error($"Path {path} does not exist (originally provided {rawPath})");
                        path = string.Empty;
                    }
                }
            }
            else if (!File.Exists(path))
            {
                pathErrorHandler?.Invoke(rawPath);
                FSLogger.Error($"Path {path} does not exist.");
                path = string.Empty;
            }

            return path;
        }

        #region Private Class
        /// <summary>
        /// Its property names must match the JSON keys exactly, because ToObject binds by name.
        /// </summary>
        private class UIData
        {
            public UIData()
            {
            }

            public string title { get; set; }
            public string subtitle { get; set; }
            public string subtitle2 { get; set; }
            public string description { get; set; }
            public string title_icon { get; set; }
            public string focused_icon { get; set; }
            public string unfocused_icon { get; set; }
            public string focused_bg_icon { get; set; }
            public string unfocused_bg_icon { get; set; }
            public string type { get; set; }
            public bool item_separator { get; set; }
            public string select_loading_mode { get; set; }
            public string expire_time { get; set; }
            public bool fixed_position { get; set; }
            public bool default_focus { get; set; }
            public string bg_color { get; set; }
            public bool keep_view { get; set; } = false;
            /// <summary>
            /// A group_gap of -1 appears when the key is absent, and focusable defaults to true.
            /// </summary>
            public int group_gap { get; set; } = -1;
            public int priority { get; set; } = 0;
            public int select_loading_time { get; set; } = 0;
            public bool hides_expired_item { get; set; } = false;
            public bool focusable { get; set; } = true;
            public bool playable { get; set; } = false;
            public JObject extension { get; set; }
            public JObject content_detail { get; set; }
        }
        #endregion Private Class
    }
}
