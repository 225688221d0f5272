/*
 * Shows a two-button confirmation popup asking whether to cancel hub setup. CreatePopupComponent
 * builds the bottom popup and adds it to popupLayout, and SetFocus places the initial focus; both
 * override the base popup. When a button is released, Yes stops onboarding if IsHubOnboarding is
 * set, closes the popup and destroys the Parent page, while No only closes the popup. Both paths
 * unsubscribe the button handler before deactivating.
 */
using MimeVex.Settings.SettingsComponent;
using MimeVex.Settings.SettingsComponent.Popup;
using RendaVan.SettingsViewModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using SMData = ZenlaLix.Common;
using SMRes = SmartThingsAppResources.TextResources.Resources;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    public class HubCancelPopup : SettingsPopupBase
    {
        private PopupBottom popupBottom;
        private View tobepassedView;

        public HubSetupPage Parent { get; set; }
        public bool IsHubOnboarding { get; set; }

        public HubCancelPopup(View currentFocusedView) : base(currentFocusedView) 
        {
            tobepassedView = currentFocusedView;
        }

        protected override void CreatePopupComponent()
        {
            CreatePopup();
            popupLayout.Add(popupBottom);
            popupLayout.UpdateLayout();
        }
        private void CreatePopup()
        {
            popupBottom = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "CancelPopup",
                TitleText = SMRes.COM_SID_CANCEL_ABBR_6,
                MessageText = SMRes.TV_SID_PYMENT_WEBPORTAL_42704_STRING_25,
                MessageOverflowOption = PopupText.OverflowOptions.Wrap,
            };
            // Button index 0 is Yes and index 1 is No, matching the cases in ButtonEvent.
            popupBottom.ButtonCount = 2;
            popupBottom.SetButtonText(0, SMRes.COM_SID_YES);
            popupBottom.SetButtonText(1, SMRes.COM_SID_NO);
            popupBottom.ButtonEvent += ButtonEvent;
        }

        private void ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // Only release events act, so one press runs its branch once rather than on both down
            // and up.
            if (e.EventType == PopupBase.EventTypes.Up)
            {
                SMData.Logger.Info($"Clicked [{e.ButtonIndex}]");
                switch (e.ButtonIndex)
                {
                    case 0:
                        if (IsHubOnboarding)
                        {
                            SettingsViewModel.GetInstance().StopOnboardingAsync();
                        }
                        // Unsubscribing first means a later release on this popup cannot rerun the
                        // cancel path.
                        RemoveEventHandlers();
                        Deactivate();
                        // When Parent was never set, only the popup closes.
                        Parent?.Destroy();
                        break;
                    case 1:
                        SMData.Logger.Info("Deactive! Close this popup");
                        RemoveEventHandlers();
                        Deactivate();
                        break;
                }
            }
        }

        protected override void SetFocus()
        {
            // Focus starts on No, so confirming without moving focus keeps the setup running.
            popupBottom.FocusedButtonIndex = 1;
        }

        private void RemoveEventHandlers()
        {
            popupBottom.ButtonEvent -= ButtonEvent;
        }
    }
}
