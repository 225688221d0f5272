/*
 * Builds the ordered list of selectable sound outputs and stores each entry in the soundOutputData
 * dictionary under keys 0, 1, 2 and so on, with the elements mirrored into Elements.
 * GenerateElements runs under autoLock, reads the dual-output mode from vconf once and passes it
 * to the generators. Each generator probes one kind of output and appends only its own entries. A
 * connected headphone short-circuits the build into a single-entry list. The call order fixes the
 * cycle that a select press steps through, and the dual-mode value decides where, if at all, a
 * combined TV-plus-device entry is inserted.
 */
using System;
using System.Linq;
using System.Text;
using Tizen.TV.System;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.CoBA.BPI;
using static Tizen.TV.Service.CoBA.BPI.MessageBox;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public partial class CompSettingSoundOutput
    {
        /// <summary>
        /// Rebuilds the list from scratch; the constructor and UpdateAllElements call it. Resetting
        /// currentIndex to 0 means UpdateCurrentElement falls back to the first entry when no entry
        /// matches the active output.
        /// </summary>
        private void GenerateElements()
        {
            lock (autoLock)
            {
                // A failed read is only logged; dualType is still handed to the center and dual
                // generators as returned.
                int ret = Vconf.GetInt("memory/ssc/is_3dcollobation_supported", out int dualType);
                if (ret != 0)
                {
                    FSLogger.ErrorC("Get Vconf memory/ssc/is_3dcollobation_supported failed");
                }

                currentIndex = 0;
                soundOutputData.Clear();

                // When a headphone is connected, GenerateHeadPhoneData has already filled Elements
                // with its single entry, so the other generators and the copy loop below are
                // skipped.
                if (GenerateHeadPhoneData()) return;

                GenerateTvSpeakerData();
                GenerateReceiverData();
                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    GenerateCenterSpeakerData(dualType);
                }
                // Each GenerateDualSpeakerData call adds an entry only if its type equals
                // dualType, so at most one of these three calls contributes. The type sets the
                // entry's place in the cycle: HDMI follows the receiver and center entries,
                // SoundFrame follows the multiroom speakers, and Optical follows the external
                // speaker. The Wi-Fi variant is placed from inside GenerateMultiRoomData.
                GenerateDualSpeakerData(dualType, SoundOutputElementCommon.DualType.HDMI);
                GenerateBtDeviceData();
                GenerateUsbDeviceData();
                GenerateMultiRoomData(dualType);
                GenerateDualSpeakerData(dualType, SoundOutputElementCommon.DualType.SoundFrame);
                GenerateExternalSpeakerData();
                GenerateDualSpeakerData(dualType, SoundOutputElementCommon.DualType.Optical);
                if (SoundOutputCommon.FlagCenterSpeaker)
                {
                    GenerateCenterModeExternalSpeakerData();
                }
                GenerateLineOutSpeakerData();

                // Every Add used the current Count as its key, so keys run 0..Count-1 in insertion
                // order, and Elements[i] matches soundOutputData[i].
                Elements = new Element[soundOutputData.Count];
                for (int i = 0; i < soundOutputData.Count; i++)
                {
                    Elements[i] = soundOutputData[i].element;
                }
            }
        }

        /// <summary>
        /// Returns true only when a headphone is connected. In that case it writes Elements itself,
        /// because GenerateElements returns right after this call and never reaches its own copy
        /// loop.
        /// </summary>
        private bool GenerateHeadPhoneData()
        {
            if (!SoundOutputCommon.IsHeadPhoneConnected())
            {
                return false;
            }

            var data = new SoundOutputData();
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.HeadPhone;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
            Elements = new Element[soundOutputData.Count];
            Elements[0] = soundOutputData[0].element;

            return true;
        }

        /// <summary>
        /// Adds nothing unless line-out support is flagged and the earjack key reads 1; the result
        /// code of that read is not checked. When both hold, two entries are appended, LineOut and
        /// then HeadPhone, so a select press can step from one to the other.
        /// </summary>
        private void GenerateLineOutSpeakerData()
        {
            if (!SoundOutputCommon.FlagSupportLineOut)
            {
                FSLogger.InfoC("FlagSupportLineOut false");
                return;
            }

            Vconf.GetInt(EARJACK_VCONF, out int earjackStatus);

            if (earjackStatus != 1) return;

            var data = new SoundOutputData();
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.LineOut;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);

            var dataHeadPhone = new SoundOutputData();
            dataHeadPhone.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.HeadPhone;
            dataHeadPhone.element = new SoundOutputElement(this, dataHeadPhone.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, dataHeadPhone);
        }

        private void GenerateTvSpeakerData()
        {
            if (!SoundOutputCommon.FlagSupportInternalSpeaker)
                return;

            var data = new SoundOutputData();
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvSpeaker;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// currentDualType is the raw vconf value and generalDualType is the slot this call fills;
        /// on a mismatch the method returns without adding anything. Example: with dualType equal
        /// to (int)DualType.Optical, the HDMI and SoundFrame calls return here and only the Optical
        /// call appends a TvDualExternal entry.
        /// </summary>
        private void GenerateDualSpeakerData(int currentDualType, SoundOutputElementCommon.DualType generalDualType)
        {
            FSLogger.DebugC("is_3dcollobation_supported: {0}, generalDualType: {1}", currentDualType, generalDualType);

            if (generalDualType != (SoundOutputElementCommon.DualType)currentDualType)
            {
                return;
            }

            var data = new SoundOutputData();

            switch (generalDualType)
            {
                case SoundOutputElementCommon.DualType.HDMI:
                    // The HDMI combined entry reuses the receiver's data and replaces only its
                    // output type; without receiver data nothing is added.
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
                    // The Wi-Fi combined entry exists only when at least one network speaker is
                    // listed. Its label comes from the last linked group name and falls back to a
                    // fixed label when that name is null or empty.
                    AcmApi.NetSpkListInfo[] speakerInfoList;
                    int speakerCount;
                    speakerInfoList = AcmApi.GetNetSpkListInfo(out speakerCount);
                    FSLogger.DebugC("CompSettingSoundOutput Network Count: {0}", speakerCount);
                    if (speakerCount < 1)
                    {
                        break;
                    }
                    data.soundOutputData.deviceName = Vconf.GetString("db/acm/ext_last_symphony_name");
                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TvDualMultiRoom;
                    FSLogger.DebugC("ext_last_symphony_name: {0}", data.soundOutputData.deviceName);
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
                // The sound-frame entry also takes the last linked group name, but has no fallback
                // label.
                case SoundOutputElementCommon.DualType.SoundFrame:
                    data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.TVDualSoundFrame;
                    data.element = new SoundOutputElement(this, data.soundOutputData);
                    data.soundOutputData.deviceName = Vconf.GetString("db/acm/ext_last_symphony_name");
                    FSLogger.DebugC(data.soundOutputData.deviceName);
                    soundOutputData.Add(soundOutputData.Count, data);
                    break;
            }
        }

        /// <summary>
        /// Adds the receiver entry only when GetReceiverData fills the data and returns true. The
        /// Bluetooth, USB, external and center-mode external generators below follow the same
        /// pattern with their own lookup.
        /// </summary>
        private void GenerateReceiverData()
        {
            var data = new SoundOutputData();

            if (!SoundOutputCommon.GetReceiverData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        private void GenerateBtDeviceData()
        {
            var data = new SoundOutputData();

            if (!SoundOutputCommon.GetBtDeviceData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        private void GenerateUsbDeviceData()
        {
            var data = new SoundOutputData();

            if (!SoundOutputCommon.GetUsbDeviceData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Appends one entry per listed network speaker, but only when network speakers are enabled
        /// and at least one is listed. In Wi-Fi dual mode the combined Wi-Fi entry goes directly
        /// after the speaker whose m_nID equals the last connected index. If no speaker matches, it
        /// is appended after all of them, so that mode does not lose its combined entry. Passing
        /// DualType.Wifi as both arguments makes the type check inside GenerateDualSpeakerData
        /// pass.
        /// </summary>
        private void GenerateMultiRoomData(int currentDualType)
        {
            if (!AcmApi.FlagEnableNetworkSpeaker())
            {
                FSLogger.DebugC("NetworkSpeaker Disable");
                return;
            }

            AcmApi.NetSpkListInfo[] speakerInfoList;
            int speakerCount;
            speakerInfoList = AcmApi.GetNetSpkListInfo(out speakerCount);
            FSLogger.DebugC("CompSettingSoundOutput Network Count: {0}", speakerCount);

            if (speakerCount < 1)
                return;

            // The last connected index is compared with each speaker's m_nID, not with its
            // position in the list.
            int lastIndex = AcmApi.GetLastConnectSatIdx();
            FSLogger.ErrorC("lastIndex: {0}", lastIndex);
            bool addWifiSymphony = false;
            foreach (var speakerInfo in speakerInfoList)
            {
                var data = new SoundOutputData();
                SoundOutputCommon.GetMultiRoomSpeakerData(speakerInfo, ref data.soundOutputData);
                data.element = new SoundOutputElement(this, data.soundOutputData);
                soundOutputData.Add(soundOutputData.Count, data);
                FSLogger.ErrorC("is_3dcollobation_supported: {0}, speakerInfo.m_nID: {1}", currentDualType, speakerInfo.m_nID);
                if (currentDualType == (int)SoundOutputElementCommon.DualType.Wifi && speakerInfo.m_nID == lastIndex)
                {
                    GenerateDualSpeakerData((int)SoundOutputElementCommon.DualType.Wifi, SoundOutputElementCommon.DualType.Wifi);
                    addWifiSymphony = true;
                }
            }

            if (!addWifiSymphony && currentDualType == (int)SoundOutputElementCommon.DualType.Wifi)
            {
                FSLogger.ErrorC("addWifiSymphony is false but should be added");
                GenerateDualSpeakerData((int)SoundOutputElementCommon.DualType.Wifi, SoundOutputElementCommon.DualType.Wifi);
            }
        }

        private void GenerateExternalSpeakerData()
        {
            var data = new SoundOutputData();

            if (!SoundOutputCommon.GetExternalSpeakerData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        /// <summary>
        /// Adds the wall center-mode receiver entry only outside any dual mode (dualType equal to
        /// DualType.None) and only when receiver data exists. It reuses the receiver data with the
        /// output type overridden.
        /// </summary>
        private void GenerateCenterSpeakerData(int dualType)
        {
            if (dualType != (int)SoundOutputElementCommon.DualType.None)
            {
                FSLogger.InfoC($"dualType: {dualType} symphony mode do not add Center Speaker");
                return;
            }
            var data = new SoundOutputData();

            if (!SoundOutputCommon.GetReceiverData(ref data.soundOutputData))
            {
                FSLogger.ErrorC("GetReceiverData failed");
                return;
            }
            data.soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.WallCenterModeReceiver;
            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }

        private void GenerateCenterModeExternalSpeakerData()
        {
            var data = new SoundOutputData();

            if (!SoundOutputCommon.GetCenterModeExternalSpeakerData(ref data.soundOutputData))
            {
                return;
            }

            data.element = new SoundOutputElement(this, data.soundOutputData);
            soundOutputData.Add(soundOutputData.Count, data);
        }
    }
}
