/*
 * Maps a sound output description to the icon type and subtitle text of its settings element.
 * GenerateUiType tries three lookups in turn: output type, then device name, then model code,
 * ending on WirelessMultiRoom with an error log when none match. GenerateSubtile gives fixed texts
 * for a few output types and otherwise shows the device name. For external speakers both read the
 * external Bluetooth speaker name from vconf and the HDMI ARC and audio-out flags, but combine the
 * flags differently.
 */
using ResourceEdenSetting;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.UI;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundOutputElementCommon
    {
        /// <summary>
        /// AuraCast is -1 and TvSpeaker 0, the next five count up to 5, then TvDualReceiver
        /// restarts at 8, so no member has 6 or 7 and TVDualSoundFrame ends at 16.
        /// </summary>
        public enum SoundOutput
        {
            AuraCast = -1,
            TvSpeaker = 0,
            ExternalSpeaker,
            Receiver,
            SoundShare,
            MultiroomLink,
            BluetoothHeadSet,
            TvDualReceiver = 8,
            TvDualExternal,
            TvDualMultiRoom,
            WallCenterModeExternalSpeaker,
            WallCenterModeReceiver,
            HeadPhone,
            LineOut,
            UsbHeadSet,
            TVDualSoundFrame,
            // The name the sound-output component (013) uses.
            WallCenterModeExternal = WallCenterModeExternalSpeaker,
        };

        public enum DualType
        {
            None = 0,
            HDMI,
            Wifi,
            Optical,
            SoundFrame
        };

        /// <summary>
        /// Input to GenerateUiType and GenerateSubtile, which read only soundOutputType, deviceName
        /// and modelName; a null name matches no case in its switch and falls through to the next
        /// step.
        /// </summary>
        public class SoundOutputElementData
        {
            public SoundOutput soundOutputType;
            public string deviceName;
            public string modelName;
            public SpeakerInfo btInfo;
            public bool multiRoomSelected = false;
            public int multiRoomId = 0;
            public bool flagSelect = false;
        };

        public static ResourceSoundOutput.UIType GenerateUiType(SoundOutputElementData soundOutputElementData)
        {
            // Receiver, SoundShare, MultiroomLink, BluetoothHeadSet and UsbHeadSet have no case
            // here and go on to the name lookups below.
            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutput.TvSpeaker:
                    return ResourceSoundOutput.UIType.Speaker;
                case SoundOutput.TvDualReceiver:
                    return ResourceSoundOutput.UIType.ReceiverDual;
                case SoundOutput.TvDualMultiRoom:
                    return ResourceSoundOutput.UIType.MultiRoomDual;
                case SoundOutput.ExternalSpeaker:
                case SoundOutput.TvDualExternal:
                    // Only ExternalSpeaker checks the vconf name, where a nonempty external
                    // speaker name yields Soundbar; TvDualExternal goes straight to the ARC test.
                    if(soundOutputElementData.soundOutputType == SoundOutput.ExternalSpeaker)
                    {
                        string strOpticalOutDeviceName = Vconf.GetString("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name");
                        FSLogger.InfoC("opticalName: %s1", s1: strOpticalOutDeviceName);
                        if (!string.IsNullOrEmpty(strOpticalOutDeviceName))
                        {
                            return ResourceSoundOutput.UIType.Soundbar;
                        }
                    }

                    bool supportHdmiArc;
                    FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.FACT_SYSTEM_ARC_0, out supportHdmiArc);
                    // Optical wins when audio out is supported or ARC is absent, and only ARC
                    // without audio out gives HDMI. Example: ExternalSpeaker, empty vconf name,
                    // ARC true, audio out false gives Hdmi; with audio out true it gives Optical.
                    if (SoundOutputCommon.IsAudioOutSupport() || !supportHdmiArc)
                    {
                        return soundOutputElementData.soundOutputType == SoundOutput.ExternalSpeaker ? ResourceSoundOutput.UIType.Optical : ResourceSoundOutput.UIType.OpticalDual;
                    }
                    else
                    {
                        return soundOutputElementData.soundOutputType == SoundOutput.ExternalSpeaker ? ResourceSoundOutput.UIType.Hdmi : ResourceSoundOutput.UIType.HdmiDual;
                    }

                case SoundOutput.WallCenterModeExternalSpeaker:
                    return ResourceSoundOutput.UIType.WallCenterModeExternalSpeaker;
                case SoundOutput.WallCenterModeReceiver:
                    return ResourceSoundOutput.UIType.WallCenterModeReceiver;
                case SoundOutput.LineOut:
                    return ResourceSoundOutput.UIType.LineOut;
                case SoundOutput.HeadPhone:
                    return ResourceSoundOutput.UIType.Headphone;
                case SoundOutput.TVDualSoundFrame:
                    return ResourceSoundOutput.UIType.SoundFrame;
                case SoundOutput.AuraCast:
                    return ResourceSoundOutput.UIType.Aura;
            }
            FSLogger.DebugC("soundOutputElementData.deviceName: %s1", s1: soundOutputElementData.deviceName);
            switch (soundOutputElementData.deviceName)
            {
                case "BT Audio Devices":
                    return ResourceSoundOutput.UIType.BluetoothDevice;
                case "BT Headphone":
                    return ResourceSoundOutput.UIType.BluetoothHeadphone;
                case "Receiver":
                    return ResourceSoundOutput.UIType.Receiver;
                case "Ambient360":
                    return ResourceSoundOutput.UIType.Ambient360;
                case "Multiroom":
                    return ResourceSoundOutput.UIType.MultiRoom;
                case "Soundbar":
                    return ResourceSoundOutput.UIType.Soundbar;
            }
			FSLogger.DebugC("soundOutputElementData.modelName: %s1", s1: soundOutputElementData.modelName);
            // Several codes share one icon: M2 through M5 all give MultiRoom, SD and SA give
            // Soundbar, and MD and MM give the same WirelessMultiRoom as the fallback but without
            // the error log.
            switch (soundOutputElementData.modelName)
            {
                case "BT Single":
                case "BA":
                    return ResourceSoundOutput.UIType.BluetoothSingle;
                case "BT Dual":
                    return ResourceSoundOutput.UIType.BluetoothDual;
                case "BT Buds":
                    return ResourceSoundOutput.UIType.BluetoothBudsSingle;
                case "BT Buds Dual":
                    return ResourceSoundOutput.UIType.BluetoothBudsDual;
                case "USB Single":
                    return ResourceSoundOutput.UIType.DualUsbSpeaker;
                case "USB Dual":
                    return ResourceSoundOutput.UIType.DualUsbHeadphone;
                case "SD":
                case "SA":
                    return ResourceSoundOutput.UIType.Soundbar;
                case "MA":
                    return ResourceSoundOutput.UIType.Ambient360;
                case "MR":
                    return ResourceSoundOutput.UIType.MultiRoomReceiver;
                case "MD":
                case "MM":
                    return ResourceSoundOutput.UIType.WirelessMultiRoom;
                case "M2":
                case "M3":
                case "M4":
                case "M5":
                    return ResourceSoundOutput.UIType.MultiRoom;
                case "S2":
                    return ResourceSoundOutput.UIType.SpeakerFront;
                case "VL":
                    return ResourceSoundOutput.UIType.SpeakerCenter;
                case "SF":
                    return ResourceSoundOutput.UIType.SpeakerFloor;
                case "F2":
                    return ResourceSoundOutput.UIType.Headphones;
                default:
                    FSLogger.ErrorC("Cannot Set UI Type");
                    break;
            }
            // Reached for any unknown or null model code, for example deviceName Kitchen with
            // modelName X1.
            return ResourceSoundOutput.UIType.WirelessMultiRoom;
        }

        public static string GenerateSubtile(SoundOutputElementData soundOutputElementData)
        {
            // Types not listed here, including TvDualExternal and the receiver and multiroom
            // types, take their subtitle from deviceName.
            switch (soundOutputElementData.soundOutputType)
            {
                case SoundOutput.TvSpeaker:
                    return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.TvSpeaker);
                case SoundOutput.ExternalSpeaker:
                    return ExternalSpeakerTitle();
                case SoundOutput.WallCenterModeExternalSpeaker:
                    return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.GeneralSpeaker);
                case SoundOutput.LineOut:
                    return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.LineOut);
                case SoundOutput.HeadPhone:
                    return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Headphone);
                case SoundOutput.AuraCast:
                    return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.AuraCast);
            }
            // Only the generic Bluetooth group name becomes localized text; any other name, null
            // included, is returned unchanged.
            if (soundOutputElementData.deviceName == "BT Audio Devices")
                return ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Bluetooth);
            else
                return soundOutputElementData.deviceName;
        }

        private static string ExternalSpeakerTitle()
        {
            // Same vconf key GenerateUiType reads; when it holds a name the title embeds it and
            // the ARC and audio-out flags are not consulted.
            string opticalOutDeviceName = Vconf.GetString("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name");
            FSLogger.InfoC("opticalName: %s1", s1: opticalOutDeviceName);
            if (!string.IsNullOrEmpty(opticalOutDeviceName))
            {
                string opticalmix;
                opticalmix = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SoundFrame2);
                // Without a SoundFrame2 template the bare device name is returned; otherwise the
                // name fills the template's first placeholder via string.Format.
                if (string.IsNullOrEmpty(opticalmix))
                {
                    FSLogger.ErrorC("OpticalMixWithDeviceName is null");
                    return opticalOutDeviceName;
                }
                else
                {
                    return string.Format(opticalmix, opticalOutDeviceName);
                }
            }
            // MultiRoom remains when ARC and optical are both supported or both absent; ARC alone
            // gives Hdmi and optical alone gives Optical.
            ResourceSoundOutput.TextType textType = ResourceSoundOutput.TextType.MultiRoom;
            bool supportHdmiArc;
            FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.FACT_SYSTEM_ARC_0, out supportHdmiArc);
            bool supportOptical = SoundOutputCommon.IsAudioOutSupport();
            if (supportHdmiArc)
            {
                if (!supportOptical)
                {
                    textType = ResourceSoundOutput.TextType.Hdmi;
                }
            }
            else
            {
                // With neither ARC nor audio out, GenerateUiType shows the Optical icon while this
                // title stays MultiRoom.
                if (supportOptical)
                {
                    textType = ResourceSoundOutput.TextType.Optical;
                }
            }
            FSLogger.DebugC("supportOptical: %s1, textType: %s2", s1: supportHdmiArc ? "T" : "F", s2: FSLogger.GetEnumName(textType));
            return ResourceSoundOutput.Text(textType);
        }

    }
}
