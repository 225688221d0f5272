/*
 * Builds the network card shown in the setting component. It owns a two-entry menu of status and
 * settings items and turns its UI type, dim flag and the cached Wi-Fi name into UIJson. When Wi-Fi
 * on is not supported, selecting it asks the parent CompSettingNetwork to refresh. For the
 * no-signal, internal-failure, no-access type it instead shows a popup whose connect button opens
 * network settings.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.Network.Connection;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// NetworkElement
    /// </summary>
    internal class NetworkElement : Element
    {
        /// <summary>
        /// Element UIType
        /// </summary>
        public ResourceNetwork.UIType uiType { get; }

        /// <summary>
        /// Element Dimmed
        /// </summary>
        public bool flagDim { get; }

        /// <summary>
        /// NetworkElement constructor
        /// </summary>
        /// <param name="parent">Parent component</param>
        /// <param name="type">UIType</param>
        /// <param name="enable">enable</param>
        public NetworkElement(Component parent, ResourceNetwork.UIType type, bool enable)
            : base(parent)
        {
            // Both menu items get this element as their parent for KPI reporting, and both share
            // its enable flag.
            Menu = new List<MenuItem>
            {
                new NetworkStatusMenuItem(this, enable),
                new NetworkSettingsMenuItem(this, enable)
            };

            uiType = type;
            // Dimmed is the inverse of enable, so a disabled element is drawn dimmed.
            flagDim = (!enable);
            FSLogger.Debug("[CobaNS]EUIType: " + uiType.ToString());
        }

        /// <summary>
        /// Update {uijson}
        /// </summary>
        public override void Update()
        {
            // The access point name comes from the cache that NSNetworkUtil.CurrentNetworkStatus
            // fills. It reflects the most recent status query, not a fresh lookup.
            UIJson = ResourceNetwork.Data(uiType, flagDim, NSNetworkUtil.GetConnectedAPName());
        }

        /// <summary>
        /// Network on select
        /// </summary>
        public virtual void OnSelected()
        {
            if(!NetworkCommon.IsWiFiONSupported())
            {
                FSLogger.Error("[CobaNS] WiFiOFF/ON not supported");
                // The cast assumes the element was created with a CompSettingNetwork parent. Any
                // other Parent throws InvalidCastException.
                CompSettingNetwork componentNetwork = (CompSettingNetwork)Parent;
                componentNetwork.UpdateCurrentItemInformation();
            }
            else if (uiType == ResourceNetwork.UIType.WiFiStatus_NoSignal_InternalFailure_NoAccess)
            {
                ShowNoNetworkConnectionPopup();
            }
        }

        private void NoNetworkPopupConnectPressed()
        {
            FSLogger.Debug("[CobaNS]No Network Connect button pressed, Launch Network Settings");
            NetworkCommon.LaunchNetworkSettingSpecificPage();
        }
        private void NoNetworkPopupCancelPressed()
        {
            FSLogger.Debug("[CobaNS] No Network Cancel button pressed, Ignore Cancel button");
        }


        private void ShowNoNetworkConnectionPopup()
        {
            // Button order matters here: the MessageBox below gets focus index 0, so the connect
            // button is focused first.
            List<Button> listButtons = new List<Button>()
            {
                new Button(ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_CHECKCABLE)
                    , NoNetworkPopupConnectPressed),
                new Button(ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_CANCEL)
                    , NoNetworkPopupCancelPressed)
            };

            NetworkCommon.SendKPIDataToNWDaemon("no_network_connect_popup_shown_kpi");
            string title = ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_COM_TV_CONNECT_TO_EXTERNAL_DEVICES);
            string contents = ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_CHECKCABLE_POPUP);

            FSEventManager.Send(obj =>
            {
                var popup = new MessageBox(title, contents, listButtons
                , 0, DimType.DIM_TYPE_SPLIT);

                popup.Show();
            });
        }


    }

}
