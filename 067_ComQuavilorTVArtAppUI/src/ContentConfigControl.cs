/*
 * Builds the list of settings sections that an installed app offers, from a JSON layout file in
 * that app's shared folders. GetAllConfigSettingDatas looks up the app's shared resource and
 * trusted paths. GetLayoutFilePath then picks an existing layout file, and GetConfigSettingObject
 * parses it into the nested ConfigSettingObject shape. GetConfigSettingData turns each section
 * into a ConfigSettingData with localized text and full image paths. Translations are matched
 * against the device language setting with its ".utf8" suffix removed. An empty app ID, missing
 * app info, a missing layout file or a missing layout array makes the public method return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using Newtonsoft.Json;

using Com.Quavilor.TV.ArtApp.DataManagement;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class ContentConfigControl
    {
        /// <summary>
        /// The single shared instance; the constructor is private, so no other instance can be
        /// made.
        /// </summary>
        public static ContentConfigControl Instance { get; } = new ContentConfigControl();

        /// <summary>
        /// Both out paths start as null and are filled once the app is found, so callers still get
        /// them when the method later returns null because the layout is missing.
        /// </summary>
        public List<ConfigSettingData> GetAllConfigSettingDatas(string appID, out string sharedResourcePath, out string sharedTrustedPath)
        {
            ArtLog.E("app ID : " + appID);

            sharedResourcePath = null;
            sharedTrustedPath = null;

            if (string.IsNullOrEmpty(appID))
            {
                ArtLog.E("appID is null or empty. return null.");

                return null;
            }

            // The paths are copied out inside the using block, before the ApplicationInfo is
            // disposed.
            using (ApplicationInfo info = ApplicationManager.GetInstalledApplication(appID))
            {
                if (info == null)
                {
                    ArtLog.E("No ApplicationInfo for appid (" + appID + ").");

                    return null;
                }

                sharedResourcePath = info.SharedResourcePath;
                sharedTrustedPath = info.SharedTrustedPath;
            }

            // make layout file path
            string layoutFilePath = GetLayoutFilePath(sharedResourcePath, sharedTrustedPath);
            ConfigSettingObject configSettingObject = GetConfigSettingObject(layoutFilePath);

            // A null object here covers both "no layout file found" and "read or parse failed".
            if (configSettingObject?.layout == null)
            {
                ArtLog.E("layout object is null. return");

                return null;
            }

            Dictionary<string, string> textResources = null;

            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LANGSET, out string langSet);

            // For example, "en_US.utf8" becomes "en_US". If the setting is null, locale is null,
            // and only translations with a null locale can match.
            var locale = langSet?.Replace(".utf8", string.Empty);

            ArtLog.I("Language : " + langSet + " , Locale : " + locale);

            if (configSettingObject.translation != null)
            {
                // The first translation whose locale equals the device locale is used. Others are
                // ignored.
                var translation = configSettingObject.translation.Where(x => x.locale == locale)?.FirstOrDefault();

                if (translation != null)
                {
                    // Maps each sid to its text. Duplicate sid values make ToDictionary throw.
                    textResources = translation.stringItems?.ToDictionary(x => x.sid, x => x.@string);
                }
            }

            List<ConfigSettingData> data = new List<ConfigSettingData>();
            foreach (var l in configSettingObject.layout)
            {
                ArtLog.E("Section type : " + l.tvtype);

                // not supported
                if (l.tvtype == null)
                {
                    ArtLog.E("it is not supported at TV");
                    continue;
                }

                // add config setting data

                ConfigSettingData configSettingData = GetConfigSettingData(l, textResources, sharedResourcePath, sharedTrustedPath);

                data.Add(configSettingData);
            }

            return data;
        }

        ConfigSettingData GetConfigSettingData(ConfigSettingObject.Layout layout, Dictionary<string, string> textResources,
            string sharedResourcePath, string sharedTrustedPath)
        {
            ConfigSettingData configSettingData = new ConfigSettingData();

            string title = layout.title;

            // get title string
            if (!string.IsNullOrEmpty(layout.title))
            {
                // On a missed key, TryGetValue sets title to null. So with textResources
                // {"t1":"Art"}, title "t1" becomes "Art", title "t2" becomes null. With no
                // textResources at all, the raw "t2" is kept.
                textResources?.TryGetValue(layout.title, out title);
            }

            configSettingData.Title = title;
            configSettingData.Shape = layout.shape;
            configSettingData.Key = layout.key;
            configSettingData.ItemDatas = new List<ConfigSettingData.ItemData>();

            if (layout.item != null)
            {
                foreach (var item in layout.item)
                {
                    string itemText = item.text;

                    // get item text string
                    if (!string.IsNullOrEmpty(item.text))
                    {
                        // Same lookup as the title: a missed key leaves itemText null, which later
                        // becomes "".
                        textResources?.TryGetValue(item.text, out itemText);
                    }

                    // "st" selects the trusted folder, and any other value selects the resource
                    // folder. The name is appended directly, so the folder path must already end
                    // with a separator.
                    string imagePath = (item.image_location == "st" ? sharedTrustedPath : sharedResourcePath) + item.image;

                    ArtLog.I("InfoText : " + itemText + " , imagePath : " + imagePath);

                    // An item is kept only if it has an image file name or resolved text. An item
                    // whose text key was missing and that has no image is dropped.
                    if (!string.IsNullOrEmpty(item.image) || !string.IsNullOrEmpty(itemText))
                    {
                        ConfigSettingData.ItemData configSettingItemData = new ConfigSettingData.ItemData
                        {
                            Name = item.value,
                            InfoText = itemText ?? "",
                            ImagePath = imagePath,
                            ColorPreset = item.color_preset,
                        };

                        configSettingData.ItemDatas.Add(configSettingItemData);
                    }
                }
            }
            
            return configSettingData;
        }

        /// <summary>
        /// Returns null for a null path or when reading or deserializing throws. The exception is
        /// logged, not rethrown.
        /// </summary>
        ConfigSettingObject GetConfigSettingObject(string layoutFilePath)
        {
            if (layoutFilePath == null)
            {
                return null;
            }

            ConfigSettingObject configSettingObject = null;

            try
            {
                configSettingObject = JsonConvert.DeserializeObject<ConfigSettingObject>(File.ReadAllText(layoutFilePath));
                
                ArtLog.I("Succeed to get layout object");
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }

            return configSettingObject;
        }

        /// <summary>
        /// The search order is layout_serif.json in the resource folder (only for the Serif life
        /// style), then layout.json in the resource folder, then layout.json in the trusted folder.
        /// The first existing file wins.
        /// </summary>
        string GetLayoutFilePath(string sharedResourcePath, string sharedTrustedPath)
        {
            string configSettingFilePath;

            // check life style if it is serif or not
            if (SystemInfoUtil.LifeStyleType == LifeStyleTypes.Serif)
            {
                // serif life style file
                configSettingFilePath = sharedResourcePath + "layout_serif.json";
                if (File.Exists(configSettingFilePath))
                {
                    ArtLog.E("Serif Layout File : " + configSettingFilePath);

                    return configSettingFilePath;
                }
            }

            // classic life style file
            configSettingFilePath = sharedResourcePath + "layout.json";
            if (File.Exists(configSettingFilePath))
            {
                ArtLog.E("Layout File : " + configSettingFilePath);

                return configSettingFilePath;
            }

            configSettingFilePath = sharedTrustedPath + "layout.json";
            if (File.Exists(configSettingFilePath))
            {
                ArtLog.E("Layout File : " + configSettingFilePath);

                return configSettingFilePath;
            }

            // The logged path is the last one tried, the trusted-folder layout.json.
            ArtLog.E("No File (" + configSettingFilePath + ")");

            return null;
        }

        class ConfigSettingObject
        {
            public class Layout
            {
                public string key;
                public string tvtype;
                public string shape;
                public string title;
                public Item[] item;

                public class Item
                {
                    public string value;
                    public string image;
                    public string image_location;
                    public string color_preset;
                    public string text;

                    public Item()
                    {
                    }
                }

                public Layout()
                {
                }
            }

            public class Translation
            {
                public string locale;
                public StringItem[] stringItems;

                public class StringItem
                {
                    public string sid;
                    public string @string;

                    public StringItem()
                    {
                    }
                }

                public Translation()
                {
                }
            }

            public Layout[] layout;
            public Translation[] translation;

            public ConfigSettingObject()
            {
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to reach this class.
        /// </summary>
        ContentConfigControl()
        {
            ArtLog.E("######## ContentConfigControl Constructor() ");
        }
    }
}
