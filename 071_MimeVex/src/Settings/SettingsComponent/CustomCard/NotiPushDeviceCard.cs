/*
 * Settings list card for one device, with a switch that is checked when the device's id is absent
 * from the view model's blocked device list. OnBindItemData stores the device, fills name and icon
 * through the base card, then creates and syncs the switch. The Return key and Execute both lead
 * to OnCardClick. It checks the network and the global notification option, then UpdateNotiState
 * sends the change. The switch flips and the new state is spoken only after the server reports
 * success. On focus, TTS reads the card text, the checkbox role and the current state.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using RendaVan.SettingsViewModel;
using ZenlaLix;
using ZenlaLix.AppCoreData;
using ZenlaLix.Common;
using MimeVex.ExtraService;
using MimeVex.Settings.SettingsComponent.Popup;
using MimeVex.Settings.Utility;
using RendaVan.Common;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using MimeVex.STComponent.Popups;
using static SmartThingsAppResources.TextResources.Resources;

namespace MimeVex.Settings.SettingsComponent.CustomCard
{
    internal class NotiPushDeviceCard : SettingsListCard
    {
        /// <summary>
        /// Created on first UpdateSwitch, so it stays null until data is bound; OnKeyEvent checks
        /// this before handling Return.
        /// </summary>
        private Switch deviceSwitch = null;
        /// <summary>
        /// The bound item; it is cast to Device for its DeviceId, so any other type yields a null
        /// id.
        /// </summary>
        private object deviceData = null;
        private SettingsViewModel settingsVM = null;

        public NotiPushDeviceCard() : base("C_SettingsListCard_01")
        {
            settingsVM = SettingsViewModel.GetInstance();
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;

            // These three handlers are removed again in Dispose; the base card also hooks KeyEvent
            // for the Back key.
            FocusGained += OnFocusGained;
            Execute += OnExecute;
            KeyEvent += OnKeyEvent;

            UpdateLayout();
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(MainText).Append(COM_TV_SID_CHECKBOX);
            // The checked or unchecked word is added only once the switch exists, so an unbound
            // card speaks just its text and role.
            if (deviceSwitch)
            {
                if (!deviceSwitch.Checked)
                {
                    builder.Append(COM_TV_SID_UNCHECKED);
                }
                else
                {
                    builder.Append(COM_TV_SID_CHECKED);
                }
            }

            TtsService.Instance.Play(builder.ToString());
        }

        private bool OnKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Only key-down is handled, so one press triggers a single toggle instead of one for
            // down and one for up.
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                Logger.Info("KeyPressed Name is " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Return" && deviceSwitch != null)
                {
                    OnCardClick(source);
                    return true;
                }
            }

            // Any key other than Return, or Return before binding, is left unhandled.
            return false;
        }

        private void OnExecute(object sender, ExecuteEventArgs e)
        {
            OnCardClick(sender);
        }

        private async void OnCardClick(object source)
        {
            Logger.Start();

            // Without a network, a toast is shown and the switch is left as it is.
            if (!(CommonUtility.IsNetworkAvailable()))
            {
                ToastPopup.Instance.Show(TV_SID_TVPLUS_CHECK_NETWORK_CONNECTION_TRY);
                return;
            }

            // When notifications are off globally, an info popup opens on the source view instead
            // of changing this device.
            if (!NotificationManager.Instance.Option)
            {
                IPopup popup = new InfoPopup(source as Tizen.NUI.BaseComponents.View, InfoPopupType.SettingsNotiOff, string.Empty, string.Empty);
                popup.Activate();
                return;
            }
            await UpdateNotiState();

            Logger.End();
        }

        private async Task UpdateNotiState()
        {
            Logger.Start();

            // A checked switch means the device is not blocked yet, so this branch turns it off.
            if (deviceSwitch.Checked)
            {
                var result = await settingsVM.SetThirdPartyBlockDeviceListAsync((this.deviceData as Device)?.DeviceId);
                Logger.Error($"result: {result?.IsSuccess}");
                // A null result counts as failure, so the switch and speech change only on a
                // confirmed success.
                if (result?.IsSuccess == true)
                {
                    deviceSwitch.Checked = false;
                    var resString = COM_TV_SID_UNCHECKED;
                    TtsService.Instance.Play(resString);
                }
            }
            else
            {
                var list = settingsVM.BlockedDeviceList;
                // Turning the device back on needs the current blocked list; if it is empty or
                // missing, nothing is sent and the switch stays unchecked.
                if (list == null || list.IsNullOrEmpty())
                {
                    Logger.Error("BlockedDeviceList is null or empty");
                }
                else if (settingsVM.STClient == null)
                {
                    Logger.Error("STClient is null");
                }
                else
                {
                    // Example: list ["a", "b"] with device "a" becomes ["b"], and that whole list
                    // is sent as the new status.
                    list.Remove((this.deviceData as Device)?.DeviceId);
                    var result = await settingsVM.STClient?.Service.Smartthings.SetNotificationStatusAsync(list);
                    Logger.Error($"result: {result?.IsSuccess}");
                    if (result?.IsSuccess == true)
                    {
                        deviceSwitch.Checked = true;
                        var resString = COM_TV_SID_CHECKED;
                        TtsService.Instance.Play(resString);
                    }
                }
            }

            Logger.End();
        }

        private void UpdateSwitch()
        {
            Logger.Start();
            if (deviceSwitch == null)
            {
                deviceSwitch = new Switch("C_Switch_01");
                ComponentArea.Add(deviceSwitch);
            }

            // With no blocked list to check, the switch simply reflects whether the service is
            // available.
            bool isEnabled = settingsVM.STServiceAvailable;

            if (!settingsVM.BlockedDeviceList.IsNullOrEmpty())
            {
                // 3rd party devices should check the list.
                isEnabled = (settingsVM.BlockedDeviceList.FindIndex(item => item == (this.deviceData as Device)?.DeviceId) == -1);
            }
            else
            {
                Logger.Error($"vm.BlockedDeviceList.IsNullOrEmpty()");
            }

            // Checked is written only when it differs, so rebinding with the same state leaves the
            // switch untouched.
            if (deviceSwitch.Checked != isEnabled)
            {
                deviceSwitch.Checked = isEnabled;
            }

            Logger.End();
        }

        public void OnBindItemData(object data)
        {
            Logger.Start();

            // Null data is ignored and the previous binding and display are kept.
            if (data == null)
            {
                Logger.Error("data is null.");
                return;
            }
            // Stored before UpdateSwitch because that method reads the device id from this field.
            this.deviceData = data;

            UpdateNameAndIcon(data);
            UpdateSwitch();

            // Height is fixed at 13 units, the same as the base card's minimum and maximum height.
            UnitSizeHeight = 13;

            UpdateLayout();

            Logger.End();
        }

        protected override void Dispose(bool disposing)
        {
            FocusGained -= OnFocusGained;
            KeyEvent -= OnKeyEvent;
            Execute -= OnExecute;

            base.Dispose(disposing);
        }
    }
}
