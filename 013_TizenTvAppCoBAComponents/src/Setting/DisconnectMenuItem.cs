/*
 * Menu entry that disconnects Bluetooth speakers after a confirmation dialog and then reports the
 * outcome. OnSelected either shows an offline error or opens the confirm box. The confirm box's
 * Disconnect button calls OnDisConnectButtonSelected, which runs the disconnect and then posts the
 * boolean result through FSEventManager to ShowResultMessageBox. ContentsText picks the success or
 * failure text for that second box. The device name given to the constructor is used only to fill
 * the message templates.
 */
using System;
using System.Collections.Generic;

using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class DisconnectMenuItem : CompSettingMenuBase
    {
        private string deviceName;
        private Element parent;

        public DisconnectMenuItem(Element parent, string deviceName)
        {
            this.parent = parent;
            ID = "Disconnect";
            this.deviceName = deviceName;

            // This uses the same gating as the surround entries: Enable goes false only when the
            // config read succeeds and reports no Wi-Fi connection.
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
            Title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DISCONNECT);
        }

        public override string VoiceMenuCommandSid()
        {
            return "COM_TV_SID_DISCONNECT";
        }

        public override void OnSelected()
        {
            base.OnSelected();
            KPIManager.SendMenuSelect(this, parent);
            if (Enable == false)
            {
                string message = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.OFFLINE_ERROR_MESSAGE);
                SoundOutputCommon.ShowMessageBox(message);
                return;
            }
            else
            {
                ShowConfirmMessageBox();
            }
        }

        private void ShowConfirmMessageBox()
        {
            string positiveText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DISCONNECT);
            string negativeText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.CANCEL);        

            // Only the positive button has a callback. Cancel passes null, so choosing it never
            // triggers a disconnect.
            List<MessageBox.Button> buttonList = new List<MessageBox.Button>() {
                new MessageBox.Button(positiveText, OnDisConnectButtonSelected),
                new MessageBox.Button(negativeText, null),
            };
            string title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DISCONNECT);
            string message = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DISCONNECT_CONTENS);

            // An empty or missing resource string falls back to a fixed English text instead of
            // being formatted. Otherwise the device name fills the template's {0} placeholder: a
            // template such as "Disconnect {0}?" with deviceName "Soundbar" gives "Disconnect
            // Soundbar?".
            if(string.IsNullOrEmpty(message))
            {
                FSLogger.ErrorC($"DisconnectContents does not exist");
                message = "DisconnectContents Does Not Exist";
            }
            else
            {
                message = String.Format(message, deviceName);
            }
            MessageBox messageBox = new MessageBox(title, message, buttonList, 
                1, DimType.TYPE_BACKGROUND);
            messageBox.Show();
        }

        private void OnDisConnectButtonSelected()
        {
            bool result = DisconnectDevice();
            FSLogger.DebugC($"OnDisConnectButtonSelected result: {(result ? "T" : "F")}");

            // The result is boxed into param[0], and ShowResultMessageBox casts it back to bool,
            // so both sides must agree on index and type.
            FSEventManager.Send(ShowResultMessageBox, new FSEventManager.Object(this, new object[] { result }));
        }

        /// <summary>
        /// Returns true only if constructing BluetoothAudio and the disconnect call both finish
        /// without throwing. Any exception is logged and yields false.
        /// </summary>
        private bool DisconnectDevice()
        {
            FSLogger.DebugC("DisconnectDevice");
            bool result = false;

            try
            {
                BluetoothAudio bluetoothAudio = new BluetoothAudio();
                bluetoothAudio.DisconnectLastBluetoothSpeakers();
                result = true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return result;
        }

        private void ShowResultMessageBox(FSEventManager.Object obj)
        {
            bool result = (bool)obj.param[0];

            FSLogger.DebugC($"Result: {(result ? "T" : "F")}");

            string positiveText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.OK);

            List<MessageBox.Button> buttonList = new List<MessageBox.Button>() {
                new MessageBox.Button(positiveText, null),
            };

            string title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DISCONNECT);
            MessageBox messageBox = new MessageBox(title, ContentsText(result), buttonList, 
                0, DimType.TYPE_BACKGROUND);
            messageBox.Show();
        }

        /// <summary>
        /// On success the text is formatted with the device name; the failure text is returned as
        /// it is.
        /// </summary>
        private string ContentsText(bool result)
        {
            if (result)
            {
                string text = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DISCONNECT_COMPLETE);
                return String.Format(text, deviceName);
            }
            else
            {
                return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.DISCONNECT_FAIL);
            }
        }
    }
}
