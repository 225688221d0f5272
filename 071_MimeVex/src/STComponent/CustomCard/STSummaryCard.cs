/*
 * Shows a summary card whose icon, main value, three text lines and provider icon are read from
 * and written to named child elements of the "C_STCard_Summary" preset. A view model is attached
 * through DataContext. BindContext moves the PropertyChanged subscription to the new model and
 * copies all its values at once. After that, DataContextPropertyChanged updates one field per
 * change notification. When the card gains focus it is raised to the top and its text is sent to
 * TtsService for speech.
 */
using System;
using System.ComponentModel;
using MimeVex;
using MimeVex.ExtraService;
using MimeVex.STComponent.CustomCard.Presets;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.ViewModel;

using MimeVex.STComponent.ViewModels.Items;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using ZenlaLix.Common;

namespace MimeVex.STComponent.CustomCard
{
    internal class STSummaryCard : RoundedCard, IDynamicCard
    {
        /// <summary>
        /// The view model currently bound; BindContext keeps PropertyChanged subscribed only on
        /// this instance.
        /// </summary>
        private IDynamicItemViewModel dataContext;

        /// <summary>
        /// Each of these properties looks up a named element. The getter returns an empty string
        /// when the element is missing or of another type, and the setter then does nothing.
        /// </summary>
        public string SummaryIcon
        {
            get
            {
                return (GetElement("Icon") as ImageBox)?.ResourceUrl ?? string.Empty;
            }
            set
            {
                if (GetElement("Icon") is ImageBox icon)
                {
                    icon.ResourceUrl = value;
                }
            }
        }

        public string MainValue
        {
            get
            {
                return (GetElement("MainValue") as TextBox)?.Text ?? string.Empty;
            }
            set
            {
                if (GetElement("MainValue") is TextBox mainValue)
                {
                    mainValue.Text = value;
                }
            }
        }

        public string Text1
        {
            get
            {
                return (GetElement("Text1") as TextBox)?.Text ?? string.Empty;
            }
            set
            {
                if (GetElement("Text1") is TextBox text1)
                {
                    text1.Text = value;
                }
            }
        }

        public string Text2
        {
            get
            {
                return (GetElement("Text2") as TextBox)?.Text ?? string.Empty;
            }
            set
            {
                if (GetElement("Text2") is TextBox text2)
                {
                    text2.Text = value;
                }
            }
        }

        public string Text3
        {
            get
            {
                return (GetElement("Text3") as TextBox)?.Text ?? string.Empty;
            }
            set
            {
                if (GetElement("Text3") is TextBox text3)
                {
                    text3.Text = value;
                }
            }
        }

        public string ProviderIcon
        {
            get
            {
                return (GetElement("ProviderIcon") as ImageBox)?.ResourceUrl ?? string.Empty;
            }
            set
            {
                if (GetElement("ProviderIcon") is ImageBox providerIcon)
                {
                    providerIcon.ResourceUrl = value;
                }
            }
        }

        public IDynamicItemViewModel DataContext
        {
            get { return dataContext; }
            // Assigning always goes through BindContext, so subscription and field copying happen
            // even when the same model is assigned again.
            set { BindContext(value); }
        }

        static STSummaryCard()
        {
            // Registers the preset type under the same key the instance constructor passes to the
            // base, before the first card is created.
            PresetManager.RegisterPreset("C_STCard_Summary", typeof(STSummaryCardPreset));
        }

        public STSummaryCard()
            : base("C_STCard_Summary", 2)
        {
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane230";
            UnitSize = Style.NormalCard.Size;

            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            Focusable = true;
        }

        /// <summary>
        /// Unsubscribing first keeps a previously bound model from updating this card. Any model
        /// that is not a SummaryCardViewModel, including null, leaves every field empty and the
        /// card unfocusable.
        /// </summary>
        private void BindContext(IDynamicItemViewModel newContext)
        {
            Logger.Error("Binding new context");
            if (dataContext != null)
            {
                dataContext.PropertyChanged -= DataContextPropertyChanged;
            }

            dataContext = newContext;

            if (dataContext != null)
            {
                dataContext.PropertyChanged += DataContextPropertyChanged;
            }

            if (dataContext is SummaryCardViewModel viewModel)
            {
                Focusable = viewModel.Focusable;
                SummaryIcon = viewModel.IconUrl;
                MainValue = viewModel.MainValue;
                Text1 = viewModel.Text1;
                Text2 = viewModel.Text2;
                Text3 = viewModel.Text3;
                ProviderIcon = viewModel.ProviderIcon;
            }
            else
            {
                Logger.Error("No supported binding type: " + (newContext?.GetType().Name ?? "null"));
                Focusable = false;
                SummaryIcon = string.Empty;
                MainValue = string.Empty;
                Text1 = string.Empty;
                Text2 = string.Empty;
                Text3 = string.Empty;
                ProviderIcon = string.Empty;
            }
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Start();
            RaiseToTop();
            // The spoken text joins four fields with spaces. For example, "21°", "Living room", ""
            // and "Sensor" give "21° Living room  Sensor".
            TtsService.Instance.Play(MainValue + " " + Text1 + " " + Text2 + " " + Text3);
        }
        private void OnFocusLost(object sender, EventArgs e)
        {
            Logger.Start();
        }

        /// <summary>
        /// Notifications are ignored unless the bound model is a SummaryCardViewModel and the name
        /// is one listed here. "SummaryIcon" reads the model's IconUrl.
        /// </summary>
        private void DataContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (dataContext is SummaryCardViewModel viewModel)
            {
                switch (e.PropertyName)
                {
                    case "Focusable":
                        Focusable = viewModel.Focusable;
                        break;
                    case "SummaryIcon":
                        SummaryIcon = viewModel.IconUrl;
                        break;
                    case "MainValue":
                        MainValue = viewModel.MainValue;
                        break;
                    case "Text1":
                        Text1 = viewModel.Text1;
                        break;
                    case "Text2":
                        Text2 = viewModel.Text2;
                        break;
                    case "Text3":
                        Text3 = viewModel.Text3;
                        break;
                    case "ProviderIcon":
                        ProviderIcon = viewModel.ProviderIcon;
                        break;
                }
            }
        }
    }
}
