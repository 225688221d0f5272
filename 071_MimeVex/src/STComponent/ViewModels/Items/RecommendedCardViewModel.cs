/*
 * Supplies the title, body text and image for a recommendation card chosen by Type. Title and
 * Content look up localized strings, and some of them fill a {0} placeholder with a name obtained
 * from the settings helpers. ImageUrl maps each type to an image file. An unknown type gets empty
 * title and content but still shows the hub-with-Matter image, because that case shares the
 * default branch.
 */
using MimeVex.STComponent.DynamicList.Common;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.Utility;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using System;
using System.ComponentModel;

namespace MimeVex.STComponent.ViewModels.Items
{
    class RecommendedCardViewModel : IDynamicItemViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Type raises no change notification; the text and image getters recompute from it on
        /// every read.
        /// </summary>
        public RecommendedCardType Type { get; set; }
        public string ViewType => "recommended";

        public ItemGridSize GridSize => new ItemGridSize(2, 1);

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title {
            get
            {
                string ret;
                switch (Type)
                {
                    case RecommendedCardType.SmartThingsHubWithMatter:
                        // The ?. operator means a missing localized string gives null instead of
                        // an exception; otherwise {0} is replaced with the text from STHubText.
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCNOV_ST_HUB_WITH_MATTER?.Replace("{0}", Settings.Utility.SettingsUtil.STHubText());
                        break;

                    case RecommendedCardType.MapView:
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCNOV_MAPVIEW;
                        break;

                    case RecommendedCardType.BixbyVoiceControlHint:
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCNOV_BIXBY_VOICE_CONTROL_HINT;
                        break;

                    case RecommendedCardType.IoTSensorFunctionality:
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCNOV_IOT_SENSOR_FUNCTIONALITY;
                        break;

                    case RecommendedCardType.MovieScene:
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_MOVIE_SCENE;
                        break;

                    case RecommendedCardType.GameScene:
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CBDEC_GAME_SCENE;
                        break;

                    // Unknown types yield an empty title rather than null.
                    default:
                        ret = string.Empty;
                        break;
                }
                return ret;
            }
        }

        public string Content
        {
            get
            {
                string ret;
                switch (Type)
                {
                    case RecommendedCardType.SmartThingsHubWithMatter:
                        // The Matter body text fills its placeholder from GetSTNameText, whereas
                        // the title above uses STHubText.
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CCNOV_ST_HUB_SUPPORTS_MATTER_IOT_EXP?.Replace("{0}", Settings.Utility.SettingsUtil.GetSTNameText());
                        break;

                    case RecommendedCardType.MapView:
                        // MapView and IoT content come from GetRepDeviceTextResource, looked up by
                        // a string key, rather than from the generated resource properties.
                        ret = Settings.Utility.SettingsUtil.GetRepDeviceTextResource("SID_ST_CCNOV_CHECK_DEVICE_USEFUL_INFO_SCREEN");
                        break;

                    case RecommendedCardType.BixbyVoiceControlHint:
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCNOV_CONTROL_MONITOR_ST_DEVICES_BIXBY?.Replace("{0}", Settings.Utility.SettingsUtil.GetSTNameText());
                        break;

                    case RecommendedCardType.IoTSensorFunctionality:
                        // Here the placeholder is filled from GetSTHomeText, whereas the Matter
                        // and Bixby texts use GetSTNameText; a null lookup result stays null.
                        ret = Settings.Utility.SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_NOV_CREATE_IOT_HOME_SENSOR_USE")?.Replace("{0}", Settings.Utility.SettingsUtil.GetSTHomeText());
                        break;

                    case RecommendedCardType.MovieScene:
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCNOV_CREATE_ULTIMATE_MOVIE_MSG;
                        break;

                    case RecommendedCardType.GameScene:
                        ret = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCNOV_CHOOSE_FROM_NUM_PRESETS_MSG;
                        break;

                    // Unknown types yield empty content rather than null.
                    default:
                        ret = string.Empty;
                        break;
                }
                return ret;
            }
        }

        public string ImageUrl
        {
            get
            {
                string fileName;
                switch (Type)
                {
                    // Because default shares the Matter image, every type, listed or not, gets an
                    // image path.
                    default:
                    case RecommendedCardType.SmartThingsHubWithMatter:
                        fileName = "st_card_recomm_image_matter.svg";
                        break;

                    case RecommendedCardType.MapView:
                        fileName = "st_card_recomm_image_mapview.svg";
                        break;

                    case RecommendedCardType.BixbyVoiceControlHint:
                        fileName = "st_card_recomm_image_bixby.svg";
                        break;

                    case RecommendedCardType.IoTSensorFunctionality:
                        fileName = "st_card_recomm_image_iotsensor.svg";
                        break;

                    case RecommendedCardType.MovieScene:
                        fileName = "st_card_recomm_image_movie.svg";
                        break;

                    case RecommendedCardType.GameScene:
                        fileName = "st_card_recomm_image_game.svg";
                        break;
                }

                return GlobalImageResourceManager.GetImageResourcePath(fileName);
            }
        }
    }
}
