/*
 * Shows a recommendation card with a title, content and image copied from a
 * RecommendedCardViewModel, and speaks the title and content when the card gains focus. Each
 * property reads and writes its preset element by id on every access. It returns an empty string
 * when the element is missing or has another type, and a write is ignored in that case. No
 * PropertyChanged subscription is kept, so values are copied only when DataContext is set.
 */
using MimeVex.STComponent.CustomCard.Presets;
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Items;
using ZenlaLix.Enum;
using System;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace MimeVex.STComponent.CustomCard
{
    internal class STRecommendedCard : STRoundedCard, IDynamicCard
    {
        static STRecommendedCard()
        {
            // Registers the preset type before the first instance is built, so the base
            // constructor can resolve "C_STCard_Recommended".
            PresetManager.RegisterPreset("C_STCard_Recommended", typeof(STRecommendedCardPreset));
        }

        public STRecommendedCard() : base("C_STCard_Recommended", 2)
        {
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_GarvoTix_PlaneCard";
            UnitSize = Style.NormalCard.Size;
            Focusable = true;
            FocusGained += OnFocusGained;
            UpdateLayout();
        }

        private IDynamicItemViewModel dataContext;

        #region Binded UI Components
        public string TitleText
        {
            // Yields an empty string when the element is missing, is not a TextBox, or holds null
            // text.
            get => (GetElement("Title") as TextBox)?.Text ?? string.Empty;
            set
            {
                if (GetElement("Title") is TextBox titleTextBox)
                {
                    titleTextBox.Text = value;
                }
            }
        }

        public string ContentText
        {
            get => (GetElement("Content") as TextBox)?.Text ?? string.Empty;
            set
            {
                if (GetElement("Content") is TextBox contentTextBox)
                {
                    contentTextBox.Text = value;
                }
            }
        }

        public string ImageUrl
        {
            get => (GetElement("Image") as ImageBox)?.ResourceUrl ?? string.Empty;
            set
            {
                if (GetElement("Image") is ImageBox imageBox)
                {
                    imageBox.ResourceUrl = value;
                }
            }
        }
        #endregion

        public IDynamicItemViewModel DataContext { get => dataContext; set => BindContext(value); }

        /// <summary>
        /// Binding a view model of another type keeps the previously shown values but still
        /// relayouts the card.
        /// </summary>
        private void BindContext(IDynamicItemViewModel viewModel)
        {
            dataContext = viewModel;

            if (dataContext is RecommendedCardViewModel recomViewModel)
            {
                UpdateComponents(recomViewModel);
            }

            UpdateLayout();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            RaiseComponentLayoutToTop();

            // Title and content are joined with a comma and a space, for example "Title, Content";
            // missing elements contribute empty strings.
            ExtraService.TtsService.Instance.Play(TitleText + ", " + ContentText);
        }

        private void UpdateComponents(RecommendedCardViewModel viewModel)
        {
            TitleText = viewModel.Title;
            ContentText = viewModel.Content;
            ImageUrl = viewModel.ImageUrl;
        }
    }
}
