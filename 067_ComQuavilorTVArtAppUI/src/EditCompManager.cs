/*
 * Builds the edit panel's horizontal lists for one content item: app-defined custom lists, a
 * background list and a shadow-effect list. Each list is added only when the data layer reports
 * support for it. The view info's user data can ask the background or shadow list to open on its
 * how-to or about entry instead of the stored selection. Custom lists come from the content's
 * config settings, and their current selection is read from a JSON file in a directory returned
 * with them. Items and that selection share a "key?name" form so that they can match.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class EditCompManager : SettingComponentManager
    {
        public override bool IsAllowLooping { get; protected set; }

        public override string Title { get; protected set; } = TextResourceHelper.GetText(TextTypes.Edit);

        public EditCompManager(ViewInfo viewInfo) : base(viewInfo)
        { }

        protected override List<SettingComponentLayout> CreateSettingComponents(ViewInfo viewInfo)
        {
            var layouts = new List<SettingComponentLayout>();

            // Both flags stay false unless the user data is a string dictionary that names the
            // how-to item and a component parsing to Background or ShadowEffect; any other
            // component, or a failed parse, keeps the normal focus.
            bool initFocusBgHowTo = false, initFocusShadowHowTo = false;
            if (viewInfo.UserData is Dictionary<string, string> dict)
            {
                // For example, KeyInitFocusItem set to ValueHowTo with KeyInitFocusComponent
                // "ShadowEffect" parses to SettingTypes.ShadowEffect and sets only
                // initFocusShadowHowTo.
                if (dict.TryGetValue(SettingViewDefines.KeyInitFocusItem, out string mode)
                    && mode == SettingViewDefines.ValueHowTo
                    && dict.TryGetValue(SettingViewDefines.KeyInitFocusComponent, out string comp)
                    && Enum.TryParse(comp, out SettingTypes settingType))
                {
                    if (settingType == SettingTypes.Background)
                    {
                        initFocusBgHowTo = true;                        
                    }
                    else if (settingType == SettingTypes.ShadowEffect)
                    {
                        initFocusShadowHowTo = true;
                    }
                }
            }

            // Without a Content, no lists are built and an empty list is returned.
            var content = viewInfo.ContentInfo as Content;

            if (content != null)
            {
                // Get setting data
                DataAPI.GetStyleAndSettingsCase(content, out var settingStyle, out bool isSupportBackground,
                    out bool isSupportMobileContentProperty, out bool isSupportShadow, out bool isSupportExL);

                //Edit
                if (isSupportMobileContentProperty)
                {
                    // Custom lists are added first, so they come before the background and shadow
                    // lists; a null result adds nothing.
                    List<SettingListHLayout> customSettingLayouts
                        = CreateCustomSettingLayouts(content);
                    if (customSettingLayouts != null)
                    {
                        layouts.AddRange(customSettingLayouts);
                    }
                }

                 if (isSupportBackground)
                {
                    layouts.Add(CreateBackgroundsLayout(initFocusBgHowTo));
                }

                if (isSupportShadow)
                {
                    layouts.Add(CreateShadowEffectsLayout(initFocusShadowHowTo));
                }
            }

            return layouts;
        }

        private SettingListHLayout CreateBackgroundsLayout(bool initFocusHowTo)
        {
            var values = new List<SettingListHItem>();

            // Orientation is read once, and the same result dims the how-to item and every user
            // wallpaper.
            bool isPortrait = this.IsPortraitMode();
            // Serves both as the how-to item's value and as the selection when how-to focus is
            // requested.
            var howtoType = ViewTypes.HowToBackground;
            //locked mode
            if (SystemInfoUtil.IsSupportMobilePlugin &&
                 !SystemInfoUtil.IsAmbientLuxoSupport &&
                 SystemInfoUtil.IsMyBgSettingSupport)
            {
                SettingHowToItem howTo = new SettingHowToItem
                {
                    Name = TextResourceHelper.GetText(TextTypes.HowTo),
                    Value = howtoType,
                    FocusedIcon = UIUtil.GetResourcePath("ambient/style/lifestyle_style_howto.webp"),
                    UnfocusedIcon = UIUtil.GetResourcePath("ambient/style/lifestyle_style_howto.webp"),
                    IsDimmed = isPortrait
                };
                values.Add(howTo);
            }
            var wallpapers = DataAPI.GetWallpapers();
            if (wallpapers != null)
            {
                foreach (var wallpaper in wallpapers)
                {
                    SettingListHItem background;
                    // User wallpapers get their own item type and are dimmed in portrait; built-in
                    // wallpapers are never dimmed here.
                    if (wallpaper.Type == WallpaperTypes.User)
                    {
                        background = new SettingUserBgItem();
                        background.IsDimmed = isPortrait;
                    }
                    else
                    {
                        background = new SettingBgItem();
                    }
                    // Names go through GetTranslatedText, unlike the fixed labels, which use
                    // GetText with a TextTypes value.
                    background.Name = TextResourceHelper.GetTranslatedText(wallpaper.Name);
                    background.Value = wallpaper.ID;
                    background.FocusedIcon = wallpaper.FocusedThumbnail;
                    background.UnfocusedIcon = wallpaper.NormalThumbnail;
                    values.Add(background);
                }
            }

            object currentValue = howtoType;
            if (!initFocusHowTo)
            {
                // Otherwise the list opens on the stored wallpaper's ID, which matches the Value
                // set on each wallpaper item above.
                currentValue = DataAPI.GetCurrentWallpaper().ID;
            }
            var layout = new SettingListHLayout(new SettingBgListH(values, currentValue));

            return layout;
        }

        private SettingListHLayout CreateShadowEffectsLayout(bool initFocusHowTo)
        { 
            var values = new List<SettingListHItem>();

            //About 
            SettingHowToItem howToItem = new SettingHowToItem
            {
                Name = TextResourceHelper.GetText(TextTypes.About),
                Value = ViewTypes.HowToShadow,
                FocusedIcon = UIUtil.GetResourcePath("ambient/style/lifestyle_style_about.webp"),
                UnfocusedIcon = UIUtil.GetResourcePath("ambient/style/lifestyle_style_about.webp")
            };
            // The About entry is always first, so the shadow list holds at least one item even
            // when GetShadows returns null.
            values.Add(howToItem);

            //Expand existing list
            var shadowPlates = DataAPI.GetShadows();
            if (shadowPlates != null)
            {
                foreach (var wallpaper in shadowPlates)
                {
                    SettingShadowItem plateItem = new SettingShadowItem
                    {
                        Name = TextResourceHelper.GetTranslatedText(wallpaper.Name),
                        Value = wallpaper.ID,
                        FocusedIcon = wallpaper.FocusedThumbnail,
                        UnfocusedIcon = wallpaper.NormalThumbnail,
                    };
                    values.Add(plateItem);
                }
            }

            // Starts on the About entry's value and is replaced by the stored shadow ID unless
            // about focus was requested.
            var currentValue = howToItem.Value;
            if (!initFocusHowTo)
            {
                currentValue = DataAPI.GetCurrentShadow().ID;
            }
            // The list ID is the enum name "ShadowEffect", the same text that the focus request in
            // CreateSettingComponents parses with Enum.TryParse.
            var layout = new SettingListHLayout(new SettingListH(SettingTypes.ShadowEffect.ToString(),
                TextResourceHelper.GetText(TextTypes.ShadowEffects), values, currentValue));

            return layout;
        }

        private List<SettingListHLayout> CreateCustomSettingLayouts(Content content)
        {
            // Besides the per-setting data, this returns two paths; only the second is used, as
            // the directory that holds the current values.
            var itemDatalist = ContentConfigControl.Instance.GetAllConfigSettingDatas(content.AppID,
                out string trustedargpath, out string trustedargpathTrusted);
            // Null or empty config data returns null, which the caller treats as having no custom
            // lists.
            if (itemDatalist == null || !itemDatalist.Any())
            {
                return null;
            }

            var layouts = new List<SettingListHLayout>();
            foreach (var info in itemDatalist)
            {
                var values = new List<SettingListHItem>();
                // One view type per setting is derived from its shape string and applies to every
                // item in that list and to its column gap.
                var itemViewType = this.GetCustomSettingItemViewType(info.Shape);
                foreach (var data in info.ItemDatas)
                {
                    // Value has the form "key?name"; for example, key "frame" with item "gold"
                    // gives "frame?gold". GetCustomCurrentValue builds the same form so that the
                    // stored selection matches one item.
                    var item = new SettingCustomItem(itemViewType)
                    {
                        Name = data.InfoText,
                        Value = info.Key + "?" + data.Name,
                        FocusedIcon = data.ImagePath,
                        UnfocusedIcon = data.ImagePath
                    };
                    // Only presets that ColorPresetManager can resolve are applied; otherwise the
                    // item keeps its default overlay.
                    if (this.IsValidColorPreset(data.ColorPreset))
                    {
                        item.OverlayColorPreset = data.ColorPreset;
                    }
                    values.Add(item);
                }

                // The list ID is "ContentCustom_" followed by the setting key, so each custom list
                // has its own ID.
                var layout = new SettingListHLayout(new SettingListH(SettingTypes.ContentCustom.ToString()
                    + "_" + info.Key, info.Title, values,
                    this.GetCustomCurrentValue(trustedargpathTrusted, info.Key)))
                {
                    // Conversation tiles use a gap of 1; rectangular and circle tiles use 3.
                    ColumnGap = (itemViewType == SettingListHItemViewTypes.ConversationTile) ? 1 : 3
                };
                layouts.Add(layout);
            }

            return layouts;
        }

        /// <summary>
        /// Appends "configvalue.json" directly to the given directory string, reads that file and
        /// returns "key?value" for one key. It returns an empty string when the directory is null
        /// or empty, or when reading or parsing throws.
        /// </summary>
        private string GetCustomCurrentValue(string sharedTrusted, string customDataKey)
        {
            var currentValue = string.Empty;
            if (!string.IsNullOrEmpty(sharedTrusted))
            {
                try
                {
                    var jsonFileContent = File.ReadAllText(sharedTrusted + "configvalue.json");
                    var obj = JObject.Parse(jsonFileContent.Replace("\\u0000", string.Empty));
                    string customDataValue = obj[customDataKey]?.ToString();
                    // A key missing from the JSON gives "key?", because the null value
                    // concatenates as empty.
                    currentValue = customDataKey + "?" + customDataValue;
                    ArtLog.E("Custom key : " + customDataKey + " , name : " + customDataValue + " ===> current value : " + currentValue);
                }
                catch (Exception ex)
                {
                    ArtLog.E(ex.ToString());
                }
            }
            return currentValue;
        }

        private bool IsPortraitMode()
        {
            // Portrait and inverted portrait both count as portrait; any other orientation returns
            // false.
            var orientation = UIUtil.GetCurrentOrientationByAngle();
            if (orientation == Tizen.NUI.Window.WindowOrientation.Portrait
                || orientation == Tizen.NUI.Window.WindowOrientation.PortraitInverse)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// shape is rectangular box or circular and custorm image's
        /// aspact ratio must be same as above shape.
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private SettingListHItemViewTypes GetCustomSettingItemViewType(string shape)
        {
            // Matching is exact and case-sensitive: "circle" gives CircleTile, but "Circle", null
            // (mapped to empty) or any unknown shape falls back to RectangularTile.
            SettingListHItemViewTypes itemViewType = SettingListHItemViewTypes.RectangularTile;
            shape = shape ?? string.Empty;
            switch (shape)
            {
                case "rect":
                    itemViewType = SettingListHItemViewTypes.RectangularTile;
                    break;
                case "circle":
                    itemViewType = SettingListHItemViewTypes.CircleTile;
                    break;
                case "conversation":
                    itemViewType = SettingListHItemViewTypes.ConversationTile;
                    break;
                default: break;
            }
            ArtLog.I(string.Format("Shape : {0} , Item view type : {1}", shape, itemViewType));
            return itemViewType;
        }

        private bool IsValidColorPreset(string colorPreset)
        {
            var valid = false;
            // A null, empty or whitespace name is invalid without any lookup.
            if(!string.IsNullOrWhiteSpace(colorPreset))
            {
                try
                {
                    // The returned preset is discarded; a name counts as valid only because this
                    // lookup did not throw.
                    var obj = ColorPresetManager.GetColorPreset(colorPreset);
                    valid = true;
                }
                catch(Exception ex)
                {
                    ArtLog.E(ex.Message);
                }
            }
            ArtLog.I(string.Format("ColorPreset : {0} , is valid ? {1}", colorPreset, valid));
            return valid;
        }
    }
}
