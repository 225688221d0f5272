/*
 * Shows a placeholder card with an image, an info text and an action button, and runs the action
 * that matches the bound NoItemCardViewModel's Type when the card is pressed or long-pressed.
 * Binding stores that type, subscribes to PropertyChanged and copies the image URL, texts and
 * executable flag into the preset elements; the flag also shows or hides element "1-2-3" and sets
 * whether the card can take focus. A press passes gates in order: the view model must be
 * executable, the network, disclaimer and sign-in checks must pass, and the PN agreement must not
 * have been skipped. Only then is the Favorite, Device, Life or Automation handler called.
 */
namespace MimeVex.STComponent.CustomCard
{
    using STComponent.DynamicList.Card;
    using STComponent.DynamicList.ViewModel;
    using STComponent.ViewModels.Generals;
    using STComponent.ViewModels.Items;
    using System;
    using System.ComponentModel;
    using ZenlaLix.AppCoreData;
    using RendaVan.Common;
    using Tizen.Applications;
    using Tizen.NUI;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using MimeVex.ExtraService;
    using MimeVex.STComponent.AddScene;
    using MimeVex.STComponent.Popups;
    using MimeVex.STPage;
    using RendaVan.Config;
    using RendaVan.STViewModel;
    using ZenlaLix.Common;
    using ZenlaLix.Enum;
    using IDynamicCardPressEventSendable = DynamicList.Card.IDynamicCardPressEventSendable;
    using MimeVex.STComponent.CustomCard.Presets;

    /// <summary>
    /// Empty Card class.
    /// </summary>
    internal class STNoItemCard : STRoundedCard, IDynamicCard
    {
        static STNoItemCard()
        {
            PresetManager.RegisterPreset("C_STCard_NoItem", typeof(STNoItemCardPreset));
        }

        private TizenSynchronizationContext context;
        private IDynamicItemViewModel dataContext;
        private NoCardType noCardType;

        #region Binded UI Components
        private ImageBox TopImage => GetElement("TopImage") as ImageBox;
        private TextBox InfoText => GetElement("InfoText") as TextBox;
        private TextBox ActionButton => GetElement("ActionButton") as TextBox;
        #endregion

        public IDynamicItemViewModel DataContext { get => dataContext; set => BindContext(value); }
        /// <summary>
        /// True only when a NoItemCardViewModel is bound and its IsControllable is false; with no
        /// view model or another type, the lifted comparison null == false gives false.
        /// </summary>
        private bool IsLimitedPermission
        {
            get
            {
                return (dataContext as NoItemCardViewModel)?.IsControllable == false;
            }
        }

        public STNoItemCard(TizenSynchronizationContext context, string preset = "C_STCard_NoItem") : base(preset, 2)
        {
            this.context = context;
            ThemeColor["PlaneColorInternal"].ColorPreset = "CP_GarvoTix_PlaneCard";
            UnitSize = Style.NormalCard.Size;
            Focusable = true;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            // Short and long presses share one handler, so both run the same gates and action.
            ReturnPress += OnCardKeyEventAsync;
            LongReturnPress += OnCardKeyEventAsync;

            UpdateLayout();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            Logger.Start();
            RaiseComponentLayoutToTop();

            // A null info text is replaced by an empty string so speech always gets a string.
            ExtraService.TtsService.Instance.Play(InfoText.Text ?? "");
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            Logger.Start();
            // This reads the view that holds focus now, so it logs the type of the card that
            // received focus when that is an STNoItemCard, not the type of this card.
            if (FocusManager.Instance.GetCurrentFocusView() is STNoItemCard lostFocusView)
            {
                Logger.Info(string.Format("Card : {0}", lostFocusView.noCardType));
            }
        }

        private async void OnCardKeyEventAsync(object source, IDynamicCardPressEventSendable.PressEventArgs e)
        {
            Logger.Info(string.Format("Card type : {0}", noCardType));

            // Gates return at the first failure. For example, with the network down and the
            // disclaimer not agreed, only the network popup appears, and the disclaimer is not
            // checked.
            if (!IsActionExecutable())
            {
                Logger.Info("Action is not executable");
                return;
            }

            if (IsErrorOccurred())
            {
                Logger.Error("Some error occurred.");
                return;
            }

            // This check comes after the error checks, so a user who is online and signed in but
            // skipped the PN agreement gets the PN popup instead of the card's action.
            if (PPConfig.Instance.Data.PNSkipped)
            {
                Logger.Info("Try to get PN agreements from user.");
                PPGuideHelper.GetInstance(context).ShowPNPopup();
                return;
            }

            // A type with no case falls to default and the press does nothing more.
            switch (noCardType)
            {
                case NoCardType.Favorite:
                    FavoriteCardClicked();
                    return;
                case NoCardType.Device:
                    DeviceCardClicked();
                    return;
                case NoCardType.Life:
                    LifeCardClicked();
                    return;
                case NoCardType.Automation:
                    AutomationCardClicked();
                    return;
                default:
                    break;
            }
        }

        /// <summary>
        /// Each failed check shows its own popup, anchored on the currently focused view, before
        /// returning true; checks after the first failure are not run.
        /// </summary>
        private bool IsErrorOccurred()
        {
            // is network available?
            if (!CommonUtility.IsNetworkAvailable())
            {
                ErrorPopup errorPopup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.NetworkFail);
                errorPopup.Activate();
                Logger.Error("Network is not available.");
                return true;
            }

            // disclaimer is agreed?
            if (!CommonUtility.IsDisclaimerAgree())
            {
                Logger.Error("Disclaimer not agreed.");

                // When enhanced accounts are supported, a missing disclaimer launches the nudge
                // system popup instead of the terms-and-conditions error popup.
                if (CommonUtility.IsEnhancedAccountSupported())
                {
                    Logger.Info("Enhanced account usage over 2003-1006");
                    CommonUtility.LaunchNudgeSyspopup();
                }
                else
                {
                    ErrorPopup errorPopup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.TermsAndCondition);
                    errorPopup.Activate();
                }
                return true;
            }

            // account is signed in?
            if (!CommonUtility.IsSSOLogin())
            {
                ErrorPopup errorPopup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.SignIn);
                errorPopup.Activate();
                Logger.Error("SSO is not logged in");
                return true;
            }

            return false;
        }

        private void FavoriteCardClicked()
        {
            Logger.Start();
            // The settings view is opened on the Favorite tab, with the currently focused view
            // passed to it.
            new MimeVex.Settings.SettingsPage.SettingsView(SettingsTabTitle.Favorite, FocusManager.Instance.GetCurrentFocusView(), this.context);
        }

        private void DeviceCardClicked()
        {
            Logger.Start();

            // Adding a device is refused with a control-only popup when the bound view model is
            // not controllable.
            if (IsLimitedPermission)
            {
                ErrorPopup errorPopup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.ControlOnlyPermission);
                errorPopup.Activate();
                return;
            }

            AddDevicePopup popup = new AddDevicePopup(FocusManager.Instance.GetCurrentFocusView());
        }

        private void LifeCardClicked()
        {
            Logger.Start();
        }

        private void AutomationCardClicked()
        {
            Logger.Start();

            if (IsLimitedPermission)
            {
                ErrorPopup errorPopup = new ErrorPopup(FocusManager.Instance.GetCurrentFocusView(), ErrorPopupType.ControlOnlyPermission);
                errorPopup.Activate();
                return;
            }

            // Try to create scene
            if (!ThingRegistrationViewModel.IsTVRegisteredAsThing())
            {
                QRPopup qrpopup = new QRPopup(this);
                qrpopup.Activate();
                return;
            }

            // Scene recommendations are built for the location currently selected in the
            // SmartThings view model.
            Location location = SmartThingsViewModel.GetInstance(false).CurrentSelectedLocation;
            SceneRecommendationView sceneRecommendView = new SceneRecommendationView(context, location);
            sceneRecommendView.Activate();
        }

        /// <summary>
        /// The old subscription is dropped before the field changes so that notifications from a
        /// replaced view model stop reaching this card.
        /// </summary>
        private void BindContext(IDynamicItemViewModel newDataContext)
        {
            // Remove old event first.
            if (dataContext != null)
            {
                dataContext.PropertyChanged -= OnPropertyChanged;
            }

            dataContext = newDataContext;

            if (dataContext != null)
            {
                dataContext.PropertyChanged += OnPropertyChanged;
            }

            // Update new data as GUI.
            if (dataContext is NoItemCardViewModel noItemViewModel)
            {
                noCardType = noItemViewModel.Type;
                UpdateComponents(noItemViewModel);
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This checks the bound dataContext, not the sender, and Type is not re-read here, so
            // a later change to Type does not change which action runs.
            if (dataContext is NoItemCardViewModel noItemViewModel)
            {
                UpdateComponents(noItemViewModel);
            }
            else
            {
                // When the bound context is not a NoItemCardViewModel, the card is blanked and
                // made unfocusable.
                TopImage.ResourceUrl = string.Empty;
                InfoText.Text = string.Empty;
                ActionButton.Text = string.Empty;
                Focusable = false;
                UpdateLayout();
            }
        }

        private void UpdateComponents(NoItemCardViewModel noItemViewModel)
        {
            // A non-executable view model hides element "1-2-3" and removes focusability, so the
            // card cannot take focus and be pressed.
            if (noItemViewModel.IsExecutable)
            {
                GetElement("1-2-3").Show();
                Focusable = true;
            }
            else
            {
                GetElement("1-2-3").Hide();
                Focusable = false;
            }

            TopImage.ResourceUrl = noItemViewModel.TopImageUrl;
            InfoText.Text = noItemViewModel.InfoText;
            ActionButton.Text = noItemViewModel.ButtonText;
            UpdateLayout();
        }

        /// <summary>
        /// Returns false when nothing or another view model type is bound, so a press is ignored
        /// before any popup is shown.
        /// </summary>
        private bool IsActionExecutable()
        {
            if (!(dataContext is NoItemCardViewModel noItemViewModel))
            {
                return false;
            }

            return noItemViewModel.IsExecutable;
        }
    }
}
