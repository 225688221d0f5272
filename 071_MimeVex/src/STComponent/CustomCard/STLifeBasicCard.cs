/*
 * Displays a life-service card with a service name, an info text and an image, filled from a
 * LifeItemViewModel. Setting DataContext moves the PropertyChanged subscription from the old view
 * model to the new one and copies its values into the elements. Later change notifications repeat
 * that copy and then relayout. The constructor adds its own image box to the layout element found
 * under "1-2-3", so the preset's elements must already exist once the base constructor has run.
 */
using MimeVex.STComponent.DynamicList.Card;
using MimeVex.STComponent.DynamicList.ViewModel;
using MimeVex.STComponent.ViewModels.Items;
using ZenlaLix.Common;
using System;
using System.ComponentModel;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.Applications;
using Newtonsoft.Json;
using MimeVex.STComponent.CustomCard.Presets;

namespace MimeVex.STComponent.CustomCard
{
    internal class STLifeBasicCard : STRoundedCard, IDynamicCard
    {
        /// <summary>
        /// Registers the preset type under "C_STCard_Life" before any instance is built, so the
        /// base constructor can resolve the default preset name.
        /// </summary>
        static STLifeBasicCard()
        {
            PresetManager.RegisterPreset("C_STCard_Life", typeof(STLifeBasicCardPreset));
        }

        private TizenSynchronizationContext context;
        private IDynamicItemViewModel dataContext;
		public IDynamicItemViewModel DataContext { get => dataContext; set => BindData(value); }
        private Tizen.TV.FLUX.Component.ImageBox basicImg;

        #region UI Components
        /// <summary>
        /// Elements are looked up by id on every access; if the preset has no such id or the
        /// element has another type, the as-cast yields null.
        /// </summary>
        private Tizen.TV.FLUX.Component.Layout ImgLayout => GetElement("1-2-3") as Tizen.TV.FLUX.Component.Layout;
        private Tizen.TV.FLUX.Component.TextBox ServiceName => GetElement("1-2-1") as Tizen.TV.FLUX.Component.TextBox;
        private Tizen.TV.FLUX.Component.TextBox InfoText => GetElement("1-2-2") as Tizen.TV.FLUX.Component.TextBox;
        
        #endregion
        public STLifeBasicCard(TizenSynchronizationContext context, string preset = "C_STCard_Life") : base(preset, 2)
        {
			this.context = context;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_GarvoTix_PlaneCard";
            UnitSize = Style.NormalCard.Size;
            Focusable = true;
            FocusGained += OnFocusGained;

            // CreateImageBox sets only the scale type, so the image stays empty until
            // UpdateComponents copies TutorialImgUrl into ResourceUrl.
            basicImg = CreateImageBox("https://images.example/v3_acc/service_card_normal.png");
            basicImg.UnitSize = new Tizen.TV.FLUX.UnitSize(92, 34);

            ImgLayout.Add(basicImg);

            UpdateLayout();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            var card = sender as STRoundedCard;
            card?.RaiseToTop();

            // The spoken text is the name and the info joined by one space; before any data is
            // bound, it is whatever text the preset elements hold.
            ExtraService.TtsService.Instance.Play(ServiceName.Text + " " + InfoText.Text);
        }

        private void BindData(IDynamicItemViewModel newDataContext)
        {
            Logger.Info("BindData is called.");
            // The old view model is unsubscribed first so that a replaced one no longer pushes
            // updates into this card.
            if (dataContext != null)
            {
                dataContext.PropertyChanged -= OnPropertyChanged;
            }

            dataContext = newDataContext;

            if (dataContext != null)
            {
                dataContext.PropertyChanged += OnPropertyChanged;
            }

            // A null or non-Life view model still replaces the subscription but leaves the
            // displayed values unchanged.
            UpdateComponents(newDataContext);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name in e is not checked, so any change on a LifeItemViewModel
            // refreshes all three elements; other senders are only logged.
            if (!(sender is LifeItemViewModel viewModelType))
            {
                Logger.Info("Unknown binded type [" + sender.GetType().Name + "]");
                return;
            }

            UpdateComponents(viewModelType);
            UpdateLayout();
        }

        private void UpdateComponents(IDynamicItemViewModel newDataContext)
        {
            if (newDataContext is LifeItemViewModel viewModel)
            {
                Logger.Info("New Data : " + viewModel.ToString());
                this.ServiceName.Text = viewModel.ServiceName;
                this.InfoText.Text = viewModel.TutorialInfoText;
                this.basicImg.ResourceUrl = viewModel.TutorialImgUrl;
                UpdateLayout();
            }
        }

        private ImageBox CreateImageBox(string url)
        {
            return new ImageBox()
            {
                ScaleType = ImageBox.ScaleTypes.FitWidth
            };
        }
    }
}
