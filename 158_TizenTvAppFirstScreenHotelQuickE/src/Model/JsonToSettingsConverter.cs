/*
 * Turns a JSON array of setting identifiers into the tile list shown by the quick settings editor.
 * GenerateDataList deserializes the array and maps each known identifier to normal and focused
 * image paths from GUIResourceManager and a localized title from the resource helpers. Each
 * identifier becomes a QuickSettingItemData with IsMenuPresent true and ClassId set to that
 * identifier. An "add item" entry with IsMenuPresent false and an empty ClassId is always appended
 * last, even when the JSON yields no array. Unknown identifiers still produce a tile, with empty
 * image paths and the raw identifier as the title.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common;
using Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Resource;
using Tizen.Tv.App.FirstScreen.HotelQuickSetting.Text;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Model
{
    /// <summary>
    /// Stateless mapper with a single entry point; its only inputs are its argument and the
    /// resource lookups.
    /// </summary>
    internal static class JsonToSettingsConverter
    {
        /// <summary>
        /// One added item is created in here (They are not coming from JSON file always) to handle add item.
        /// </summary>
        internal static List<QuickSettingItemData> GenerateDataList(string strJsonData)
        {
            // Items are appended in input order, so the returned list follows the identifier order
            // from the JSON and ends with the add entry.
            List<QuickSettingItemData> dataList = new List<QuickSettingItemData>();
            // Expects a JSON array of strings. Malformed JSON or a non-array value makes the
            // deserializer throw, and nothing here catches it, so the exception reaches the
            // caller. The JSON literal null yields a null array.
            string[] comps = JsonConvert.DeserializeObject<string[]>(strJsonData);

            // With no array the result is a one-element list holding only the add entry, built the
            // same way as the trailing entry below.
            if (comps == null)
            {
                Logger.Error($"components is null");
                dataList.Add(new QuickSettingItemData
                {
                    FocusedImage = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Add),
                    NormalImage = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Add),
                    Title = Resources.TV_SID_ADD_ITEM,
                    IsMenuPresent = false,
                    ClassId = string.Empty,
                });

                return dataList;
            }

            // Every switch branch, including default, assigns all three before they are read in
            // the Add call, as the compiler's definite-assignment check requires; a new case that
            // skips one will not compile.
            string normalImg, focusedImg, title;
            // Duplicates are not filtered, so each occurrence yields its own tile. A null element
            // matches only the default branch and gives a tile with a null title.
            foreach (string comp in comps)
            {
                Logger.Info("comp: " + comp);
                // Matching is exact and case-sensitive. Most cases use one icon for both states.
                // The hotel.setting entries take their titles from ResourceHotelHelper, most
                // others from ResourceSettingHelper, and a few from fixed Resources properties.
                switch (comp)
                {
                    case "s/hotel.setting.layer.alarm":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Alarm);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Alarm);
                        title = ResourceHotelHelper.Text("TV_SID_ALARM");
                        break;

                    case "s/hotel.setting.layer.language":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Language);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Language);
                        title = ResourceHotelHelper.Text("SID_LANGUAGE");
                        break;

                    case "s/setting.layer.picturemode":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.PictureMode);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.PictureMode);
                        title = ResourceSettingHelper.Text("SID_PICTURE_MODE");
                        break;

                    case "s/setting.layer.picturesize":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.PictureSize);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.PictureSize);
                        title = ResourceSettingHelper.Text("COM_SID_PICTURE_SIZE");
                        break;

                    case "s/setting.layer.soundmode":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.SoundMode);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.SoundMode);
                        title = ResourceSettingHelper.Text("SID_SOUND_MODE");
                        break;

                    // The only case whose focused icon differs from its normal icon.
                    case "s/setting.layer.soundoutput":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.SoundOutput);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.SoundOutputFocused);
                        title = ResourceSettingHelper.Text("COM_BDP_SID_SOUND_MODE_TEXT");
                        break;

                    case "s/setting.layer.subtitle":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.SubTitle);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.SubTitle);
                        title = ResourceSettingHelper.Text("COM_SID_SUBTITLE");
                        break;

                    case "s/setting.layer.audiolang":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.AudioLanguage);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.AudioLanguage);
                        title = ResourceSettingHelper.Text("COM_SID_AUDIO_LANGUAGE");
                        break;

                    case "s/setting.layer.caption":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Caption);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Caption);
                        title = ResourceSettingHelper.Text("SID_CAPTION");
                        break;

                    case "s/setting.layer.pip":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Pip);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Pip);
                        title = ResourceSettingHelper.Text("COM_SID_PIP");
                        break;

                    case "s/setting.layer.sleeptimer":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.SleepTimer);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.SleepTimer);
                        title = ResourceSettingHelper.Text("SID_SLEEP_TIMER");
                        break;

                    case "s/setting.layer.gamemode":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.GameMode);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.GameMode);
                        title = ResourceSettingHelper.Text("COM_SID_GAME_MODE_KR_MONITOR_ABBR_10");
                        break;

                    case "s/setting.layer.colortone":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.ColorTone);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.ColorTone);
                        title = ResourceSettingHelper.Text("SID_COLOR_TONE_KR_KR");
                        break;

                    case "s/setting.layer.automotion":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Automotion);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Automotion);
                        title = ResourceSettingHelper.Text("TV_SID_PICTURE_PICTUER_CLARITY");
                        break;

                    case "s/setting.layer.audioformat":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.AudioFormat);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.AudioFormat);
                        title = ResourceSettingHelper.Text("TV_SID_SOUND_DIGITAL_OUTPUT_AUDIO_FORMAT");
                        break;

                    // The title comes from a fixed Resources property rather than a keyed lookup;
                    // multiview below does the same.
                    case "s/setting.layer.aitech":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.AITech);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.AITech);
                        title = Resources.TV_SID_SETTINGS_INTELLIGNET_MODE;
                        break;

                    case "s/setting.layer.colorspace":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.ColorSpace);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.ColorSpace);
                        title = ResourceSettingHelper.Text("SID_COLOR_SPACE");
                        break;

                    case "s/setting.layer.contrastenhancer":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.ContrastEnhancer);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.ContrastEnhancer);
                        title = ResourceSettingHelper.Text("TV_SID_CONTRAST_ENHANCER");
                        break;

                    case "s/setting.layer.more":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.AllSettings);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.AllSettings);
                        title = ResourceSettingHelper.Text("TV_SID_QUICK_ALL_SETTINGS");
                        break;

                    case "s/setting.layer.picture_setup":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.PictureSetup);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.PictureSetup);
                        title = ResourceSettingHelper.Text("TV_SID_PICTURE_SETUP");
                        break;

                    // The speaker-list text is used as a format string with the Bluetooth name
                    // filled into its placeholder. If the localized text has no {0}, the extra
                    // argument is ignored. A malformed brace in it makes string.Format throw.
                    case "s/setting.layer.bt_speaker":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.BTSpeakerList);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.BTSpeakerList);
                        title = string.Format(ResourceSettingHelper.Text("TV_SID_SPEAKER_MIX_SPEAKER_LIST"), ResourceSettingHelper.Text("COM_SID_BLUETOOTH_KR_BLUE"));
                        break;

                    case "s/setting.layer.input_device":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.InputDevice);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.InputDevice);
                        title = ResourceSettingHelper.Text("COM_TV_SID_MENU_INPUT_DEVICE_MANAGER");
                        break;

                    case "s/setting.layer.multiview":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.MultiView);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.MultiView);
                        title = title = Resources.TV_SID_MULTI_VIEW_NAME_KR_REMOTE;
                        break;

                    case "s/setting.layer.bt_devices":
                        normalImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.BTDeviceList);
                        focusedImg = GUIResourceManager.GetImagePath(GUIResourceManager.Images.BTDeviceList);
                        title = ResourceSettingHelper.Text("TV_SID_MENU_BLUETOOTH_DEVICE_LIST");
                        break;

                    // Unknown identifiers are kept rather than dropped, and they are still marked
                    // as present menus. For example, ["s/setting.layer.pip", "x"] yields the Pip
                    // tile, then a tile titled "x" with no icons, then the add entry.
                    default:
                        Logger.Error("Default case of GenerateDataList(), comp: " + comp);
                        normalImg = string.Empty;
                        focusedImg = string.Empty;
                        title = comp;
                        break;
                }

                // IsMenuPresent true and a ClassId holding the identifier mark this as a real
                // setting tile, as opposed to the add entry.
                dataList.Add(new QuickSettingItemData
                {
                    FocusedImage = focusedImg,
                    NormalImage = normalImg,
                    Title = title,
                    IsMenuPresent = true,
                    ClassId = comp,
                });
            }

            // Always last, and the only item with IsMenuPresent false and an empty ClassId, which
            // lets consumers tell it apart from setting tiles.
            dataList.Add(new QuickSettingItemData
            {
                FocusedImage = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Add),
                NormalImage = GUIResourceManager.GetImagePath(GUIResourceManager.Images.Add),
                Title = Resources.TV_SID_ADD_ITEM,
                IsMenuPresent = false,
                ClassId = string.Empty,
            });

            return dataList;
        }
    }

    /// <summary>
    /// Mutable data holder for one quick-settings tile. The properties have no validation, and the
    /// strings stay null until set.
    /// </summary>
    internal class QuickSettingItemData
    {
        /// <summary>
        /// Image path for the unfocused state; an empty string for unrecognized identifiers.
        /// </summary>
        public string NormalImage
        {
            get;
            set;
        }

        public string FocusedImage
        {
            get;
            set;
        }

        public string Title
        {
            get;
            set;
        }

        /// <summary>
        /// False only for the add entry produced by GenerateDataList.
        /// </summary>
        public bool IsMenuPresent
        {
            get;
            set;
        }

        /// <summary>
        /// The setting identifier from the JSON, or an empty string for the add entry.
        /// </summary>
        public String ClassId
        {
            get;
            set;
        }
    }
}
