/*
 * Menu entry that SoundOutputElement adds for multiroom models outside its explicit model list;
 * when selected, it launches the network speaker app through SoundOutputCommon. If the hotel
 * authoring Wi-Fi config reports no connection, the constructor disables the entry and selection
 * shows the offline error instead.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SetupSurroundMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public SetupSurroundMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "SetupSurround";

            // Only a successful read with a false value disables the entry. A failed read keeps
            // the base class's setting.
            if (FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.HOTEL_AUTHORING_WIFI_CONNECTION, out bool wifiConnected))
            {
                if (wifiConnected == false)
                {
                    Enable = false;
                }
            } 
        }

        public override void Update()
        {
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SETUP_SURROUND);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_SURROUND_SETUP";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // The menu-select report is sent before the Enable check, so disabled selections are
            // reported too.
            KPIManager.SendMenuSelect(this, parent);
            if (Enable == false)
            {
                string message = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.OFFLINE_ERROR_MESSAGE);
                SoundOutputCommon.ShowMessageBox(message);
                return;
            }
            else
            {
                SoundOutputCommon.LaunchNetworkSpeaker();
            }
        }        
    }
}
