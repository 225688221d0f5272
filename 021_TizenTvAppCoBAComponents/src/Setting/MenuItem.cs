/*
 * Defines two setting-menu entries that follow one pattern. The constructor stores the parent
 * element and fixes the ID, the enabled state and a SelectLoadingTime of 20. Update fills Title
 * from ResourceNetwork text. OnSelected runs the base handling, reports the selection with the
 * parent to KPIManager, then opens the matching network page through NetworkCommon. Each item also
 * exposes a fixed voice-command SID string.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Menu: NetworkSettings
    /// </summary>
    public sealed class NetworkSettingsMenuItem : CommonMenuItem
    {
        /// <summary>
        /// Kept only so OnSelected can pass it to KPIManager as the element that owns this item.
        /// </summary>
        Element parent;

        public NetworkSettingsMenuItem(Element parent, bool enable) : base()
        {
            this.parent = parent;
            ID = "NetworkSetting";
            Enable = enable;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            Title = ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_NETWORK_SETTINGS);
            
        }

        public string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_NETWORK_SETTINGS";
        }

        /// <summary>
        /// NetworkSettings on select
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            NetworkCommon.LaunchNetworkSetting();
        }
    }

    /// <summary>
    /// Menu: NetworkStatus
    /// </summary>
    public sealed class NetworkStatusMenuItem : CommonMenuItem
    {
        Element parent;

        /// <summary>
        /// NetworkStatus constructor
        /// </summary>
        /// <param name="parent">Parent element</param>
        /// <param name="enable">enable or not</param>
        public NetworkStatusMenuItem(Element parent, bool enable) : base ()
        {
            this.parent = parent;
            ID = "NetworkStatus";
            Enable = enable;
            SelectLoadingTime = 20;
        }

        public override void Update()
        {
            Title = ResourceNetwork.Text(ResourceNetwork.TextType.TEXT_NETWORK_STATUS);
        }

        public string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_NETWORK_STATUS";
        }

        /// <summary>
        /// NetworkInformation on select
        /// </summary>
        public override void OnSelected()
        {
            base.OnSelected();
            // Same order as the settings item: base handling first, then the KPI report, then the
            // launch.
            KPIManager.SendMenuSelect(this, parent);
            NetworkCommon.LaunchNetworkStatus();
        }
    }

}
