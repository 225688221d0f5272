/*
 * Builds the ordered list of sound output entries that this setting cycles through, along with the
 * Element array that mirrors it. GenerateElements holds autoLock, clears the dictionary and calls
 * one generator per output kind. Each generator appends entries keyed by the dictionary's current
 * Count, so the keys stay 0..Count-1 in insertion order. That order is both the cycling order used
 * on select and the index into Elements. A connected headphone cuts the build short, leaving only
 * an AuraCast entry (when present) and the headphone. The vconf value read at the start decides
 * which dual-speaker entry, if any, is added.
 */
using Tizen.TV.Accessory.Usbsound;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Hdmicec;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public partial class CompSettingSoundOutput : CompSettingAcceleratorBase
    {
        private void GenerateElements()
        {
            lock (autoLock)
            {
                // The value read here is passed to every dual-speaker generator and compared with
                // each DualType's integer value. A failed read is only logged, and generation
                // continues with whatever the out parameter holds.
                int ret = Vconf.GetInt("memory/ssc/is_3dcollobation_supported", out int i3dSupported);
                if (ret != 0)
                {
                    FSLogger.ErrorC("Get Vconf memory/ssc/is_3dcollobation_supported failed");
                }

                // currentIndex is reset because the old index may lie past the end of the new
                // list. UpdateCurrentElement later moves it to the active output.
                currentIndex = 0;
                soundOutputData.Clear();
                // AuraCast is generated first, so when present it sits at key 0, including in the
                // headphone-only list.
                GenerateAuraCastData();
                // When a headphone is connected, GenerateHeadPhoneData fills Elements itself and
                // the rest of the list is never built.
                if (GenerateHeadPhoneData())
                {
                    return;
                }

                GenerateTvSpeakerData();
                GenerateReceiverData();

                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    GenerateCenterSpeakerData(i3dSupported);
                }

                // The three GenerateDualSpeakerData calls share one vconf value, so at most one of
                // HDMI, SoundFrame and Optical appends an entry. Its position in this sequence
                // fixes where that entry falls in the cycling order.
                GenerateDualSpeakerData(i3dSupported, SoundOutputElementCommon.DualType.HDMI);
                GenerateBtDeviceData();
                GenerateUsbDeviceData();
                // The Wi-Fi dual entry has no direct call here; GenerateMultiRoomData places it
                // among the network speakers.
                GenerateMultiRoomData(i3dSupported);
                GenerateDualSpeakerData(i3dSupported, SoundOutputElementCommon.DualType.SoundFrame);
                GenerateExternalSpeakerData();
                GenerateDualSpeakerData(i3dSupported, SoundOutputElementCommon.DualType.Optical);
                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    GenerateCenterModeExternalSpeakerData();
                }
                GenerateLineOutSpeakerData();

                // Elements is rebuilt from scratch so that its indexes match the dictionary keys
                // one for one. Elements from a previous build are dropped.
                Elements = new Element[soundOutputData.Count];
                for (int index = 0; index < soundOutputData.Count; index++)
                {
                    Elements[index] = soundOutputData[index].element;
                }
            }
        }

        /// <summary>
        /// Returns true only when a headphone is connected and its entry has been appended. The
        /// caller stops generating on true, so only entries added before this call are kept.
        /// </summary>
        private bool GenerateHeadPhoneData()
        {
            if (!SoundOutputCommon.IsHeadPhoneConnected())
            {
                return false;
            }

            SoundOutputData data = new SoundOutputData();
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.HeadPhone;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);

            // Elements is given the size of the whole list and every index is filled. With an
            // AuraCast entry in the list, slot 0 holds that entry and slot 1 holds the headphone.
            Elements = new Element[soundOutputData.Count];
            for (int index = 0; index < soundOutputData.Count; index++)
            {
                Elements[index] = soundOutputData[index].element;
            }

            return true;
        }

        /// <summary>
        /// Adds nothing unless the device supports line out and the earjack vconf key reads exactly
        /// 1. In that case it appends LineOut followed by HeadPhone, which become consecutive stops
        /// in the cycle.
        /// </summary>
        private void GenerateLineOutSpeakerData()
        {
            if (!SoundOutputCommon.FlagSupportLineOut)
            {
                FSLogger.InfoC("FlagSupportLineOut false");
                return;
            }

            Vconf.GetInt(EARJACK_VCONF, out int isEarJackConnected);
            // Any value other than 1 leaves the list without line-out and headphone entries from
            // this method.
            if (isEarJackConnected != 1) //EARJACK_CONNECTED
            {
                return;
            }

            SoundOutputData data = new SoundOutputData();
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.LineOut;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);

            SoundOutputData headSpeakerData = new SoundOutputData();
            headSpeakerData.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.HeadPhone;
            headSpeakerData.element = new SoundOutputElement(this, headSpeakerData.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, headSpeakerData);
        }

        /// <summary>
        /// Appends the internal TV speaker only when the device reports one. When it is added, it
        /// follows the AuraCast entry in the cycling order.
        /// </summary>
        private void GenerateTvSpeakerData()
        {
            if (!SoundOutputCommon.FlagSupportInternalSpeaker)
            {
                return;
            }

            SoundOutputData data = new SoundOutputData();
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvSpeaker;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Adds an entry only when currentDualType equals the integer value of generalDualType, so
        /// each call acts as a filter on the one vconf value. For example, with the vconf value
        /// equal to (int)DualType.Optical, the HDMI and SoundFrame calls return at once and only
        /// the Optical call appends TvDualExternal.
        /// </summary>
        private void GenerateDualSpeakerData(int currentDualType, SoundOutputElementCommon.DualType generalDualType)
        {
            FSLogger.DebugC("is_3dcollobation_supported: %d1, generalDualType: %s1", currentDualType, generalDualType);
            if ((int)generalDualType != currentDualType)
            {
                return;
            }

            SoundOutputData data = new SoundOutputData();
            switch (generalDualType)
            {
                case SoundOutputElementCommon.DualType.HDMI:
                    // The HDMI dual entry starts as a copy of the receiver data, and its type is
                    // then overridden. If the receiver data cannot be read, nothing is appended.
                    if (!SoundOutputCommon.GetReceiverData(ref data.soundOutputData))
                    {
                    FSLogger.ErrorC("GetReceiverData failed");
                    break;
                    }

                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvDualReceiver;
                    data.element = new SoundOutputElement(this, data.soundOutputData);
                    soundOutputData.Add(soundOutputData.Count, data);
                    break;

                case SoundOutputElementCommon.DualType.Wifi:
                    // Only the count is used here. With no network speakers listed, the Wi-Fi dual
                    // entry is skipped even when the caller asked for it.
                    AcmApi.GetNetSpkListInfo(out int count);
                    FSLogger.DebugC("CompSettingSoundOutput Network Count: %d1", count);
                    if (count < 1)
                    {
                        break;
                    }

                    data.soundOutputData.deviceName = Vconf.GetString("db/acm/ext_last_symphony_name");
                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvDualMultiRoom;
                    FSLogger.DebugC("ext_last_symphony_name: %s1", data.soundOutputData.deviceName);
                    // An empty stored name falls back to a fixed label, so the entry is never
                    // shown without a name.
                    if (string.IsNullOrEmpty(data.soundOutputData.deviceName))
                    {
                        FSLogger.ErrorC("string.IsNullOrEmpty(data.soundOutputData.deviceName)");
                        data.soundOutputData.deviceName = "Multiroom Link(Wi-Fi)";
                    }
                    data.element = new SoundOutputElement(this, data.soundOutputData);
                    soundOutputData.Add(soundOutputData.Count, data);
                    break;

                case SoundOutputElementCommon.DualType.Optical:
                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvDualExternal;
                    data.element = new SoundOutputElement(this, data.soundOutputData);
                    soundOutputData.Add(soundOutputData.Count, data);
                    break;

                case SoundOutputElementCommon.DualType.SoundFrame:
                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TVDualSoundFrame;
                    data.element = new SoundOutputElement(this, data.soundOutputData);
                    // The SoundFrame entry reads its name from the same vconf key as the Wi-Fi
                    // entry, but with no fallback when that key is empty.
                    data.soundOutputData.deviceName = Vconf.GetString("db/acm/ext_last_symphony_name");
                    FSLogger.DebugC(data.soundOutputData.deviceName);
                    soundOutputData.Add(soundOutputData.Count, data);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Appends the receiver entry exactly as SoundOutputCommon fills it, type included. When
        /// the helper returns false, nothing is appended and the positions of later entries shift
        /// down by one.
        /// </summary>
        private void GenerateReceiverData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetReceiverData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Same pattern as the receiver: the Bluetooth entry is added only when GetBtDeviceData
        /// succeeds, between the dual HDMI slot and the USB entry.
        /// </summary>
        private void GenerateBtDeviceData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetBtDeviceData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        private void GenerateUsbDeviceData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetUsbDeviceData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Adds one entry per network speaker, in the order AcmApi returns them, and adds nothing
        /// when network speakers are disabled or none are listed. When the vconf value selects
        /// Wi-Fi, the Wi-Fi dual entry goes directly after the speaker whose m_nID equals the last
        /// connected index. If no speaker matches, that entry is appended after all of them
        /// instead, so it is not left out.
        /// </summary>
        private void GenerateMultiRoomData(int currentDualType)
        {
            if (!AcmApi.FlagEnableNetworkSpeaker())
            {
                FSLogger.DebugC("NetworkSpeaker Disable");
                return;
            }

            AcmApi.NetSpkListInfo[] networkSpeakers = AcmApi.GetNetSpkListInfo(out int count);
            FSLogger.DebugC("CompSettingSoundOutput Network Count: %d1", count);
            if (count < 1)
            {
                return;
            }

            int lastIndex = AcmApi.GetLastConnectSatIdx();
            FSLogger.ErrorC("lastIndex: %d1", lastIndex);
            bool hasWifiSymphony = false;
            foreach (var speaker in networkSpeakers)
            {
                SoundOutputData data = new SoundOutputData();
                SoundOutputCommon.GetMultiRoomSpeakerData(speaker, ref data.soundOutputData);
                data.element = new SoundOutputElement(this, data.soundOutputData);
                soundOutputData.Add(soundOutputData.Count, data);

                FSLogger.ErrorC("is_3dcollobation_supported: %d1, speakerInfo.m_nID: %d2", currentDualType, speaker.m_nID);
                if (currentDualType == (int)SoundOutputElementCommon.DualType.Wifi && speaker.m_nID == lastIndex)
                {
                    // Passing Wifi for both arguments makes the equality check inside
                    // GenerateDualSpeakerData pass unconditionally.
                    GenerateDualSpeakerData((int)SoundOutputElementCommon.DualType.Wifi, SoundOutputElementCommon.DualType.Wifi);
                    hasWifiSymphony = true;
                }
            }

            if (!hasWifiSymphony && currentDualType == (int)SoundOutputElementCommon.DualType.Wifi)
            {
                FSLogger.ErrorC("addWifiSymphony is false but should be added");
                GenerateDualSpeakerData((int)SoundOutputElementCommon.DualType.Wifi, SoundOutputElementCommon.DualType.Wifi);
            }
        }

        private void GenerateExternalSpeakerData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetExternalSpeakerData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// While needCheckCM is still false, the center entry is added only if the current output
        /// is already WallCenterModeReceiver or Receiver. Otherwise needCheckCM is set and this
        /// build skips the entry, so later builds add it without this check.
        /// </summary>
        private void GenerateCenterSpeakerData(int dualType)
        {
            if (!needCheckCM)
            {
                SoundOutputElementCommon.SoundOutput outputSpk = SoundOutputCommon.SoundOutput();
                if (outputSpk != SoundOutputElementCommon.SoundOutput.WallCenterModeReceiver && outputSpk != SoundOutputElementCommon.SoundOutput.Receiver)
                {
                    FSLogger.InfoC("needCheckCM: %s1, currentSpk:%s2 ", needCheckCM ? "T" : "F", outputSpk);
                    needCheckCM = true;
                    return;
                }
            }

            // When HDMI is the dual type and CEC reports a receiver (the call returns 1), no
            // center-mode entry is added.
            if (dualType == (int)SoundOutputElementCommon.DualType.HDMI && HdmiCec.CecIsReceiverAvailable() == 1)
            {
                FSLogger.InfoC("dualType: %d1 Support sympony, not add center mode", dualType);
            }
            else
            {
                SoundOutputData data = new SoundOutputData();
                if (!SoundOutputCommon.GetReceiverData(ref data.soundOutputData))
                {
                    FSLogger.ErrorC("GetReceiverData failed");
                    return;
                }

                // Like the HDMI dual entry, this reuses the receiver data and only replaces the
                // type.
                data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.WallCenterModeReceiver;
                data.element = new SoundOutputElement(this, data.soundOutputData);
                soundOutputData.Add(soundOutputData.Count, data);
            }
        }

        private void GenerateCenterModeExternalSpeakerData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetCenterModeExternalSpeakerData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Fills the entry from the broadcasting data. UpdateCurrentElement treats AuraCast as the
        /// current output whenever broadcasting is active and no headphone is connected.
        /// </summary>
        private void GenerateAuraCastData()
        {
            SoundOutputData data = new SoundOutputData();
            if (!SoundOutputCommon.GetBroadcastingData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }
    }
}
