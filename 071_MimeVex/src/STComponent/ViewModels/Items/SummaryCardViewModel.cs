/*
 * Summary card view model holding an icon, a main value, three text lines and a provider icon,
 * each raising PropertyChanged by name when it changes. It takes a 1 by 1 grid cell.
 * ViewModelConverter fills it, for example from weather data.
 */
using MimeVex.STComponent.DynamicList.ViewModel;
using System.ComponentModel;

namespace MimeVex.STComponent.ViewModels.Items
{
    class SummaryCardViewModel : IDynamicItemViewModel
    {
        SummaryCardType type;
        bool focusable = false;
        string iconUrl;
        string mainValue;
        string text1;
        string text2;
        string text3;
        /// <summary>
        /// The provider icon starts as an empty string, while the other text fields start as null.
        /// </summary>
        string providerIcon = string.Empty;

        public string ViewType => "summary";
        public STComponent.DynamicList.Common.ItemGridSize GridSize => new STComponent.DynamicList.Common.ItemGridSize(1, 1);
        public SummaryCardType Type
        {
            get
            {
                return type;
            }
            set
            {
                if (!object.Equals(type, value))
                {
                    type = value;
                }
            }
        }

        /// <summary>
        /// Starts false; ViewModelConverter also sets it to false for weather cards.
        /// </summary>
        public bool Focusable
        {
            get
            {
                return focusable;
            }
            set
            {
                if (focusable != value)
                {
                    focusable = value;
                    OnPropertyChanged("Focusable");
                }
            }
        }

        /// <summary>
        /// The string setters below compare with object.Equals, which compares string content and
        /// treats two nulls as equal, so setting the same text again raises nothing.
        /// </summary>
        public string IconUrl
        {
            get
            {
                return iconUrl;
            }
            set
            {
                if (!object.Equals(iconUrl, value))
                {
                    iconUrl = value;
                    OnPropertyChanged("IconUrl");
                }
            }
        }

        /// <summary>
        /// Holds the headline value, such as the temperature on the weather card.
        /// </summary>
        public string MainValue
        {
            get
            {
                return mainValue;
            }
            set
            {
                if (!object.Equals(mainValue, value))
                {
                    mainValue = value;
                    OnPropertyChanged("MainValue");
                }
            }
        }

        /// <summary>
        /// Text1 to Text3 are generic lines; on the weather card they carry the location, the cloud
        /// cover phrase and the time the card was last filled.
        /// </summary>
        public string Text1
        {
            get
            {
                return text1;
            }
            set
            {
                if (!object.Equals(text1, value))
                {
                    text1 = value;
                    OnPropertyChanged("Text1");
                }
            }
        }

        public string Text2
        {
            get
            {
                return text2;
            }
            set
            {
                if (!object.Equals(text2, value))
                {
                    text2 = value;
                    OnPropertyChanged("Text2");
                }
            }
        }

        public string Text3
        {
            get
            {
                return text3;
            }
            set
            {
                if (!object.Equals(text3, value))
                {
                    text3 = value;
                    OnPropertyChanged("Text3");
                }
            }
        }

        public string ProviderIcon
        {
            get
            {
                return providerIcon;
            }
            set
            {
                if (!object.Equals(providerIcon, value))
                {
                    providerIcon = value;
                    OnPropertyChanged("ProviderIcon");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Protected so derived cards can raise notices for their own properties.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
