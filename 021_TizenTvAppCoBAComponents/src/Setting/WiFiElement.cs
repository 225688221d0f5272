/*
 * Wi-Fi variant of the network element that toggles the radio when selected. For the WiFiOnOff
 * type it turns Wi-Fi on directly, or only after a Yes/No popup when the EU regulation check is
 * enabled. For any other type it clears the parent's connecting state and uses a popup to ask
 * whether to turn Wi-Fi off. Turning Wi-Fi on marks the parent CompSettingNetwork as connecting
 * and refreshes it. The off path refreshes it only after Yes, and its popup display and both
 * answers are reported as KPI data.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class WiFiElement : NetworkElement
    {
        /// <summary>
        /// Adds no state: type and enable pass straight to NetworkElement, which builds the menu
        /// and the dim flag.
        /// </summary>
        public WiFiElement(Component parent, ResourceNetwork.UIType type, bool enable) :base(parent, type, enable)
        {

        }

        /// <summary>
        /// Replaces the base behaviour entirely, so NetworkElement's unsupported-Wi-Fi refresh and
        /// no-network popup do not run for this element.
        /// </summary>
        public override void OnSelected()
        {
            CompSettingNetwork componentNetwork = (CompSettingNetwork)Parent;
            if (uiType == ResourceNetwork.UIType.WiFiOnOff)
            {
                if (!NetworkCommon.IsEURegulationEnabled())
                {
                    EnableWiFi();
                }
                else
                {
                    ShowEnergyRegulationPopup();
                }
            }
            else
            {
                // The connecting flag is cleared before the popup appears, whether or not the user
                // then confirms turning Wi-Fi off.
                componentNetwork.SetConnectingUIState(false);
                ShowWiFiOFFOnPopup();
            }
        }

        /// <summary>
        /// Shared by the direct WiFiOnOff path and the regulation popup's Yes button, so both end
        /// with the same connecting state and refresh.
        /// </summary>
        private void EnableWiFi()
        {
            FSLogger.Debug("[CobaNS] Set WiFi OFF-> ON");
            SetWiFiON(true);

            CompSettingNetwork componentNetwork = (CompSettingNetwork)Parent;
            componentNetwork.SetConnectingUIState(true);
            componentNetwork.UpdateCurrentItemInformation();
        }

        private void OnEURegulationYesButtonPressed()
        {
            FSLogger.Debug("[CobaNS] EU Regulation => Yes button pressed, Set Wi-Fi ON");
            EnableWiFi();
        }

        private void OnEURegulationNoButtonPressed()
        {
            FSLogger.Debug("[CobaNS] EU Regulation => No button pressed, No Action");
        }

        private void ShowEnergyRegulationPopup()
        {
            List<Button> listButtons = new List<Button>()
            {
                new Button(ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_YES)
                    , OnEURegulationYesButtonPressed),
                new Button(ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_NO)
                    , OnEURegulationNoButtonPressed)
            };

            string title = ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_WIRELESS_NETWORK_CONNECTION);
            string contents = ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_ENERGY_REGULATION_ON_WIFI);
            // Index 1 puts the initial focus on No, the second entry in the button list.
            int ifocusbuttonindex = 1;

            FSEventManager.Send(obj =>
            {
                var popup = new MessageBox(title, contents, listButtons
                , ifocusbuttonindex, DimType.DIM_TYPE_SPLIT);

                popup.Show();
            });
            
        }

        private void ShowWiFiOFFOnPopup()
        {
            List<Button> listButtons = new List<Button>()
            {
                new Button(ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_YES)
                    , OnWiFiPopupYesButtonPressed),
                new Button(ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_NO)
                    , OnWiFiPopupNoButtonPressed)
            };

            string title = ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_WIRELESS_NETWORK_CONNECTION);
            string contents = ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_WIRELESS_SETTING_ON);
            // As in the regulation popup, focus starts on No, so accepting the default keeps Wi-Fi
            // on.
            int ifocusbuttonindex = 1;
            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_shown_kpi");
            FSLogger.Error("Test---->");
            FSEventManager.Send(obj =>
            {
                var popup = new MessageBox(title, contents, listButtons
                , ifocusbuttonindex, DimType.DIM_TYPE_SPLIT);

                popup.Show();
            });
        }

        private void OnWiFiPopupYesButtonPressed()
        {
            FSLogger.Debug("[CobaNS] Wi-Fi ON/off popup ,Yes button pressed. Set Wi-Fi OFF");
            // Unlike EnableWiFi, this path does not set the connecting state. It only asks for a
            // refresh after switching off.
            SetWiFiON(false);
            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_yespressed_kpi");
            CompSettingNetwork componentNetwork = (CompSettingNetwork)this.Parent;
            componentNetwork.UpdateCurrentItemInformation();
        }

        private void OnWiFiPopupNoButtonPressed()
        {
            FSLogger.Debug("[CobaNS] Wi-Fi ON/off popup ,no button pressed. No Action required");
            NetworkCommon.SendKPIDataToNWDaemon("wifi_on_off_popup_nopressed_kpi");
        }

        /// <summary>
        /// Passes bOn straight through to NetworkCommon.SetWiFiON.
        /// </summary>
        public void SetWiFiON(bool bOn)
        {
            if (bOn == true)
                NetworkCommon.SetWiFiON(true);
            else
                NetworkCommon.SetWiFiON(false);
        }

    }

}
