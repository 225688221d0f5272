/*
 * Describes the placeholder card shown when a section has no items, choosing its image, message
 * and button label from Type. Every getter maps Favorite and any unlisted type to the favorites
 * content, so a type without its own case shows that content. The view type embeds the type, which
 * lets each placeholder kind be told apart. Two boolean flags, both true at first, raise change
 * notifications when their values change.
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
    class NoItemCardViewModel : IDynamicItemViewModel, INotifyPropertyChanged
    {
        private bool isExecutable = true;
        private bool isControllable = true;

        public NoCardType Type { get; set; }
        /// <summary>
        /// The image is computed from Type on every read, so changing Type changes the image, but
        /// Type raises no notification of its own.
        /// </summary>
        public string TopImageUrl
        {
            get
            {
                string fileName;
                switch (Type)
                {
                    case NoCardType.Favorite:
                    // Sharing this branch with default means any unlisted type falls back to the
                    // favorites image.
                    default:
                        fileName = "st_card_noitem_fav.png";
                        break;

                    case NoCardType.Device:
                        fileName = "st_card_noitem_device.png";
                        break;

                    case NoCardType.Life:
                        fileName = "st_card_noitem_life.png";
                        break;

                    case NoCardType.Automation:
                        fileName = "st_card_noitem_automation.png";
                        break;
                }
                // The shared image resource manager turns the bare file name into a full resource
                // path.
                return GlobalImageResourceManager.GetImageResourcePath(fileName);
            }
        }
        public string InfoText
        {
            get
            {
                string ret;
                switch (Type)
                {
                    case NoCardType.Favorite:
                    default:
                        ret = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_GATHER_THE_DEVICES_SCENES_AND_SERVICES_THAT_YOU_USE_MOST_OFTEN_HERE;
                        break;

                    case NoCardType.Device:
                        ret = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_START_BUILDING_YOUR_SMART_HOME_AND_ADD_YOUR_FIRST_DEVICE;
                        break;

                    case NoCardType.Life:
                        // The Life message joins two localized strings with a CRLF line break, so
                        // they show as two lines.
                        ret = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_DO_MORE_WITH_YOUR_DEVICES_AND_MAKE_YOUR_LIFE_SMARTER + "\r\n"
                            + SmartThingsAppResources.TextResources.Resources.TV_SID_ST_CCAUG_ADD_SERVICES_PHONE_TABLET_ACCOUNT;
                        break;

                    case NoCardType.Automation:
                        ret = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BODY_LINK_SEVERAL_DEVICES_TOGETHER_AND_CONTROL_THEM_ALL_WITH_A_SINGLE_TAP_OR_VOICE_COMMAND;
                        break;
                }
                return ret;
            }
        }
        public string ButtonText
        {
            get
            {
                string ret;
                switch (Type)
                {
                    case NoCardType.Favorite:
                    default:
                        ret = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BUTTON_CHOOSE_FAVORITES_20;
                        break;

                    case NoCardType.Device:
                        ret = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BUTTON_ADD_DEVICE_26;
                        break;

                    case NoCardType.Life:
                        ret = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_HEADER_ADD_SERVICE;
                        break;

                    case NoCardType.Automation:
                        ret = SmartThingsAppResources.TextResources.Resources.DREAM_SAC_BUTTON_ADD_SCENE_20;
                        break;
                }
                return ret;
            }
        }

        public bool IsExecutable
        {
            get
            {
                return isExecutable;
            }
            set
            {
                // The notification fires only when the value actually changes; the same rule
                // applies to IsControllable below.
                if (this.isExecutable != value)
                {
                    this.isExecutable = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsExecutable"));
                }
            }
        }

        public bool IsControllable
        {
            get
            {
                return isControllable;
            }
            set
            {
                if (this.isControllable != value)
                {
                    this.isControllable = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsControllable"));
                }
            }
        }

        /// <summary>
        /// Default enum formatting yields the member name, so a Type of Device gives
        /// "noitem:Device".
        /// </summary>
        public string ViewType => $"noitem:{Type}";
        public ItemGridSize GridSize => new ItemGridSize(2, 1);

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
