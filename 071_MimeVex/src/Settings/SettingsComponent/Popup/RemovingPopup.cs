/*
 * Asks for confirmation before the hub is reset, in a two-button popup whose title and message
 * have their {0} filled with SettingsUtil.STHubText. CreatePopupComponent builds the popup and
 * adds it to popupLayout. OK calls ResetHubAsync, and any selection then detaches the handler and
 * deactivates.
 */
using RendaVan.Common;
using RendaVan.SettingsViewModel;
using ZenlaLix.Common;
using System;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using MimeVex.Settings.Utility;
using MimeVex.ExtraService;

namespace MimeVex.Settings.SettingsComponent.Popup
{
    public class RemovingPopup : SettingsPopupBase
    {
        private PopupBottom popupBottom;

        private SettingsViewModel settingsVM;

        public RemovingPopup(View currentFocusedView) : base(currentFocusedView)
        {
            settingsVM = SettingsViewModel.GetInstance();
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
                Name = "SignInPopup",
                TitleText = SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_REMOVING?.Replace("{0}", SettingsUtil.STHubText()),
                MessageText = GetDescription(),
                MessageOverflowOption = 3,
            };

            popupBottom.ButtonCount = 2;
            popupBottom.SetButtonText(0, SmartThingsAppResources.TextResources.Resources.COM_SID_OK);
            popupBottom.SetButtonText(1, SmartThingsAppResources.TextResources.Resources.COM_SID_CANCEL_ABBR_6);
            popupBottom.ButtonEvent += ButtonEvent;
        }

        private string GetDescription()
        {
            string description = string.Empty;

            // When the TV is not registered to the same account as the hub, a line about the
            // differing account and a newline are prepended before the all-devices-removed
            // warning.
            if (!SettingsUtil.IsTVRegisteredSameAccount())
            {
                description += SettingsUtil.GetRepDeviceTextResource("SID_ST_MIX_CCAUG_ACCOUNT_REG_HUB_DEVICE_DIFF")?.Replace("{0}", SettingsUtil.STHubText());
                description += "\n";
            }

            description += SmartThingsAppResources.TextResources.Resources.TV_SID_ST_MIX_CBAUG_REMOVED_ALL_DEVICES_REGISTERED_INITIALIZED_CONTINUE?.Replace("{0}", SettingsUtil.STHubText());

            return description;
        }

        private void ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            if (e.EventType == PopupBase.EventTypes.Selected)
            {
                Logger.Info($"Clicked [{e.ButtonIndex}]");
                // Only button 0 (OK) resets the hub; button 1 just closes.
                if (0 == e.ButtonIndex)
                {
                    settingsVM.ResetHubAsync();
                }

                Logger.Info("Deactive! Close this popup");

                RemoveEventHandlers();
                Deactivate();
            }
        }
        protected override void SetFocus()
        {
            // Initial focus is on button 0, the OK that starts the reset.
            popupBottom.FocusedButtonIndex = 0;
        }

        private void RemoveEventHandlers()
        {
            popupBottom.ButtonEvent -= ButtonEvent;
        }
    }
}
