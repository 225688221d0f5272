/*
 * Menu entry that, when picked, opens the network speaker app at its DisableSurround window, or
 * shows an offline error if the entry is disabled. The constructor reads the hotel authoring Wi-Fi
 * config once, and OnSelected branches on the resulting Enable flag.
 */
using System.Collections.Generic;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class DisableSurroundMenuItem : CompSettingMenuBase
    {
        private Element parent;

        public DisableSurroundMenuItem(Element parent)
        {
            this.parent = parent;
            ID = "DisableSurround";

            // Enable is cleared only when the config read succeeds and reports no Wi-Fi
            // connection. A failed read leaves Enable as the base class set it.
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
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DISABLE_SURROUND);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_SID_DIABLE_SURROUND";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            // The selection is reported even when the item is disabled, because the Enable check
            // comes after this call.
            KPIManager.SendMenuSelect(this, parent);
            if (Enable == false)
            {
                string message = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.OFFLINE_ERROR_MESSAGE);
                SoundOutputCommon.ShowMessageBox(message);
                return;
            }
            else
            {
                // The launch arguments name the target window and pass this process's name under
                // the relocate key.
                var dic = new Dictionary<string, string>()
                {
                    { "window", "DisableSurround" },
                    { "__K_RELOCATE_BELOW", CompSettingCommon.GetProcessName() },
                };

                AppLauncher.LaunchApp("org.tizen.NetworkSpeaker", dic, false);
            }
        }        
    }
}
