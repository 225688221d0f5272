/*
 * Menu entry that opens the network speaker app through SoundOutputCommon when selected, or shows
 * the offline error message if the entry was disabled at construction. SoundOutputElement adds it
 * next to the disable-surround entry for the models it lists.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class EditSurroundMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public EditSurroundMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "EditSurround";

            // A failed config read leaves Enable untouched. Only a successful read that reports no
            // Wi-Fi connection disables the entry.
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
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.EDIT_SURROUND);
        }

        public override string VoiceMenuCommandSid()
        {
            return "TV_SID_EDIT_SURROUDN";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // The selection is reported before the Enable check, so selections of a disabled entry
            // are reported as well.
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
