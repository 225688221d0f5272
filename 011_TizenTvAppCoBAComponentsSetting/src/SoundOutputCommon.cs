/*
 * Supplies the data and actions behind a TV sound output setting: it reads and changes the current
 * audio route, and it detects which outputs are present. Those outputs are a receiver, Bluetooth,
 * USB, external, center-mode, multiroom and broadcast. Each Get...Data method fills a
 * SoundOutputElementData passed by ref, sets its soundOutputType, and returns false when that
 * output is absent or its data cannot be read. Hardware feature flags are read from system info
 * and cached in nullable static fields, and FlagSupportBt can be refreshed with forceUpdate.
 * ShowPushDirectPopup stores a multiroom id in static state, which its button callback later adds
 * to two offsets and writes to config.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Linq;
using Newtonsoft.Json;

using Tizen.Network.Bluetooth;
using Tizen.TV.Accessory.Usbsound;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Connectivity.Datamgr;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Network.Speaker;
using Tizen.TV.Service.GameBar;
using Tizen.TV.System.Boost;
using Tizen.TV.System.Hdmicec;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.ServiceElementData;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /**
    * @typename Tizen.Tv.App.CoBA.Components.Setting.SoundOutputCommon
    * @brief soundoutput component common class
    */
    public sealed class SoundOutputCommon
    {
        /// <summary>
        /// Data manager key read by IsBroadcasting; the flag stored under it decides whether
        /// GetBroadcastingData reports an output.
        /// </summary>
        public const string BROADCAST_STATUS = "db/vd-connectivity-data-mgr/BroadcastStatus";

        /// <summary>
        /// Cached Bluetooth enabled state; null means it has not been read yet, or the last read
        /// failed in a way that was not cached.
        /// </summary>
        private static bool? flagSupportBt = null;
        /**
        * @fn FlagSupportBt
        * @brief flag bt available
        * @return bool
        */
        public static bool FlagSupportBt(bool forceUpdate = false)
        {
            // The adapter is queried only on the first call or when forceUpdate is set; otherwise
            // the cached value is returned. An InvalidOperationException or any other unexpected
            // exception returns false without caching, so the next call queries again, while
            // NotSupportedException caches false until a forced update.
            if (flagSupportBt == null || forceUpdate)/* Bt On/Off UI refresh*/
            {
                // The adapter query runs inside a CheckDeadlock scope, which is disposed on
                // leaving the using block even when a catch branch returns early.
                using (new CheckDeadlock())
                {
                    try
                    {
                        flagSupportBt = BluetoothAdapter.IsBluetoothEnabled;
                        FSLogger.Error("IsBluetoothEnabled: {0}", (flagSupportBt.GetValueOrDefault() ? "T" : "F"));
                    }
                    catch (InvalidOperationException error)
                    {
                        FSLogger.Debug("InvalidOperationException: {0}", error.Message);
                        return false;
                    }
                    catch (NotSupportedException error)
                    {
                        FSLogger.Error("NotSupportedException: {0}", error.Message);
                        flagSupportBt = false;
                    }
                    catch (Exception e)
                    {
                        FSLogger.Exception(e);
                        return false;
                    }
                }
            }
            FSLogger.Debug("flagSupportBt: {0}", flagSupportBt.GetValueOrDefault() ? "T" : "F");
            // flagSupportBt is non-null here, because every path that leaves it null has already
            // returned false.
            return flagSupportBt.Value;
        }

        /**
        * @fn LaunchNetworkSpeaker
        * @brief launch network speaker
        */
        public static void LaunchNetworkSpeaker()
        {
            // The extras passed to the launched app include this process's name, taken from
            // CompSettingCommon, under the relocate key.
            Dictionary<string, string> appControlData = new Dictionary<string, string>
            {
                { "window", "eden" },
                { "__K_EX_FORCE_BOOST", "enable"},
                { "__K_RELOCATE_BELOW", CompSettingCommon.GetProcessName()}
            };
            AppLauncher.LaunchApp("org.tizen.NetworkSpeaker", appControlData);
        }

        /**
        * @fn CheckReturnFromSpeakerList
        * @brief check whether return from speakerlist app
        */
        public static bool CheckReturnFromSpeakerList()
        {
            // Returns true only when both stored strings match: the caller app id equals the fixed
            // id below, and the multiroom data string is null, empty or "{}". Any other caller, or
            // any other multiroom payload, gives false.
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.SndOutActivitySpeakerListCallerAppID);
            FSLogger.Debug("CallerAppId: {0}", callerAppId);
            if (callerAppId != "org.tizen.btaudiolist")
            {
                return false;
            }

            string appControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.SndOutActivitySpeakerListDataFromMultiRoom);
            FSLogger.Debug("AppControlData: {0}", appControlData);
            // An empty JSON object "{}" is treated the same as no data at all.
            if (appControlData is null || appControlData == "" || appControlData == ("{}"))
            {
                return true;
            }

            return false;
        }

        /**
        * @fn ChangeSpeaker
        * @brief change speaker
        * @param[in] speakerSelection new speaker selection
        */
        internal static void ChangeSpeaker(SoundTvOutputRoute speakerSelection)
        {
            SoundOutputElementCommon.SoundOutput prevSoundOutput = SoundOutput();
            FSLogger.Info("speakerSelection: {0}", FSLogger.GetEnumName(speakerSelection));
            // For HDMI ARC, the CEC receiver-on request is issued before the speaker selection is
            // set.
            if (speakerSelection == SoundTvOutputRoute.HDMIARC)
            {
                HdmiCec.CecSetReceiverOn();
                Audio.SoundManagerSetSpeakerSelection(speakerSelection);
            }
            else if (speakerSelection == SoundTvOutputRoute.Bluetooth)
            {
                // Bluetooth does not go through SoundManagerSetSpeakerSelection here; the last
                // connected Bluetooth speakers are reconnected instead, with a false argument.
                BluetoothAudio bluetoothAudio = new BluetoothAudio();
                bluetoothAudio.ConnectLastBluetoothSpeakers(false);
            }
            else
            {
                Audio.SoundManagerSetSpeakerSelection(speakerSelection);
                // Only the TV speaker route also clears master mute; every other route in this
                // branch keeps the current mute state.
                if (speakerSelection == SoundTvOutputRoute.Tv)
                {
                    FSLogger.Debug("SoundManagerSetMasterMute as false");
                    Audio.SoundManagerSetMasterMute(false);
                }
            }
        }

        /**
        * @fn SoundOutput
        * @brief current sound output
        * @return SoundOutput
        */
        public static SoundOutputElementCommon.SoundOutput SoundOutput()
        {
            /* get speaker selection */
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.None;
            // The route starts as None, so if the sound manager leaves the ref unchanged, None is
            // what gets cast below.
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.Debug("speakerSelection: {0}", FSLogger.GetEnumName(speakerSelection));
            /* ARC and first bt speaker of earc both returns BT instend of HP, calibrate that */
            if (speakerSelection == SoundTvOutputRoute.ARC || speakerSelection == SoundTvOutputRoute.EARC)
            {
                // After this remap, the enum cast below converts by underlying integer value, so
                // each remaining route maps to the SoundOutput member with the same number.
                speakerSelection = SoundTvOutputRoute.Bluetooth;
            }

            /* sound output from speaker selection */
            SoundOutputElementCommon.SoundOutput soundOutput = (SoundOutputElementCommon.SoundOutput)speakerSelection;

            FSLogger.Debug("soundOutput: {0}", FSLogger.GetEnumName(soundOutput));
            return soundOutput;
        }


        /**
        * @fn GetReceiverData
        * @brief get receiver data
        * @param[out] soundOutputData data to save receiver data
        * @return bool true if succeed(false when we can't get receiver info)
        */
        internal static bool GetReceiverData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            // The config string holds newline-separated fields. The split drops empty lines, so a
            // blank line shifts later fields to lower indexes. For example, "2\nAVR\nX100" gives
            // three entries, so deviceName becomes AVR and modelName becomes X100.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ARC5221_INTERNAL_DEVICE_INFO, out string receiverInfomation);
            FSLogger.Debug("recevierInfomation: {0}", receiverInfomation);
            string[] deviceInformation = receiverInfomation.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            FSLogger.Debug("deviceInformation's Length: {0}", deviceInformation.Length);

            if (deviceInformation.Length == 0)
            {
                return false;
            }

            // The first field is parsed as an integer with invariant culture, and a value of 1
            // means no receiver entry. Nothing in this method catches a parse failure, so a
            // non-numeric first field makes int.Parse throw to the caller.
            if (int.Parse(deviceInformation[0], NumberStyles.Any, CultureInfo.InvariantCulture) == 1)
            {
                FSLogger.Debug("Connection Type is 1, Do not Add Receiver");
                return false;
            }

            // The type is set before the field count is examined, so even an unexpected count
            // still yields a Receiver entry returning true.
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.Receiver;
            switch (deviceInformation.Length)
            {
                case 3:
                    soundOutputData.deviceName = deviceInformation[1];
                    soundOutputData.modelName = deviceInformation[2];
                    break;
                // With four fields, the third is skipped and the fourth is used as the model name.
                case 4:
                    soundOutputData.deviceName = deviceInformation[1];
                    soundOutputData.modelName = deviceInformation[3];
                    break;
                // Any other count (1, 2, or more than 4) sets a default device name and leaves
                // modelName as it was passed in.
                default:
                    FSLogger.Error("Wrong length!!!");
                    soundOutputData.deviceName = "Receiver";
                    break;
            }

            FSLogger.Debug("deviceName: {0}", soundOutputData.deviceName);
            FSLogger.Debug("modelName: {0}", soundOutputData.modelName);

            return true;
        }

        /**
        * @fn GetBtDeviceData
        * @brief get BT device data
        * @param[out] soundOutputData data to save BT device data
        * @return bool true if succeed
        */
        internal static bool GetBtDeviceData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            try
            {
                BluetoothAudio bluetoothAudio = new BluetoothAudio();
                // The speaker count decides the entry. One speaker gives its own name plus a model
                // label chosen from its icon type. Two or more combine the first two names, and
                // any further speakers are ignored.
                List<LastBluetoothSpeaker> btSpeakerList = bluetoothAudio.GetLastConnectedSpeakerInfo();
                if (btSpeakerList == null || btSpeakerList.Count == 0)
                {
                    FSLogger.Info("btSpeakerList == null || btSpeakerList.Count == 0");
                    return false;
                }

                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.BluetoothHeadSet;
                if (btSpeakerList.Count == 1)
                {
                    soundOutputData.deviceName = btSpeakerList[0].Info.Name;
                    FSLogger.Error("{0}", btSpeakerList[0].Info.IconType);
                    // Icon type "SA" is copied as the model label, "SB" maps to the buds label,
                    // and any other value maps to the single label.
                    if (btSpeakerList[0].Info.IconType == "SA")
                    {
                        soundOutputData.modelName = "SA";
                    }
                    else if (btSpeakerList[0].Info.IconType == "SB")
                    {
                        soundOutputData.modelName = "BT Buds";
                    }
                    else
                    {
                        soundOutputData.modelName = "BT Single";
                    }
                }
                else
                {
                    soundOutputData.deviceName = ResourceSoundOutput.Combine2Speaker(btSpeakerList[0].Info.Name, btSpeakerList[1].Info.Name);
                    // The dual buds label requires both of the first two speakers to report "SB";
                    // one mismatch gives the plain dual label.
                    if (btSpeakerList[0].Info.IconType == "SB" && btSpeakerList[1].Info.IconType == "SB")
                    {
                        soundOutputData.modelName = "BT Buds Dual";
                    }
                    else
                    {
                        soundOutputData.modelName = "BT Dual";
                    }
                }
            }
            catch (Exception e)
            {
                // On an exception the method returns false, but soundOutputData may already be
                // partly filled, for example with its type set.
                FSLogger.Exception(e);
                return false;
            }
            return true;
        }

        /**
        * @fn GetUsbDeviceData
        * @brief get usb device data
        * @param[out] soundOutputData data to save usb sound device data
        * @return bool true if succeed
        */
        internal static bool GetUsbDeviceData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            try
            {
                int listCount = 0;
                // The service returns the array and reports the count through listCount; the
                // checks below use listCount rather than the array's length.
                UsbSoundApi.UsbSoundDeviceListInfo[] usbdeviceList = UsbSoundApi.UsbSoundServiceGetDeviceListInfo(out listCount);
                FSLogger.Info("listCount = {0}", listCount);
                if (usbdeviceList == null || listCount <= 0)
                {
                    FSLogger.Info("usbdeviceList == null || listCount <= 0");
                    return false;
                }

                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.UsbHeadSet;
                // As with Bluetooth, two or more devices combine only the first two product names,
                // and the rest are ignored.
                if (listCount == 1)
                {
                    soundOutputData.deviceName = usbdeviceList[0].Product;
                    soundOutputData.modelName = "USB Single";
                }
                else
                {
                    soundOutputData.deviceName = ResourceSoundOutput.Combine2Speaker(usbdeviceList[0].Product, usbdeviceList[1].Product);
                    soundOutputData.modelName = "USB Dual";
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Multiroom id of the most recent popup, read later by OnAutoSettingButtonSelected. A
        /// second popup shown before the button is pressed overwrites the id the first popup's
        /// button would use.
        /// </summary>
        private static int directPopupId;
        /// <summary>
        /// Offsets added to the stored id before it is written to config.
        /// </summary>
        private static readonly int MULTI_ROOM_PUSH_DIRECT_MAGIC_NUMBER = 10000;
        private static readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;

        /**
        * @fn ShowPushDirectPopup
        * @brief show popup, postponed!!!
        * @param[in] multiRoomId for decision of which serverthrough library
        */
        internal static void ShowPushDirectPopup(int multiRoomId)
        {
            // The id is kept in static state because the button callback takes no arguments.
            directPopupId = multiRoomId;
            FSLogger.Debug("ShowPushDirectPopup directPopupId: {0}", directPopupId);

            string autoSettingButtonText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.AutoSetting);
            string cancelButtonText = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.Cancel);
            // Only the auto-setting button has a handler; the cancel button passes null.
            List<MessageBox.Button> buttonList = new List<MessageBox.Button>
            {
                new MessageBox.Button(autoSettingButtonText, OnAutoSettingButtonSelected),
                new MessageBox.Button(cancelButtonText, null)
            };
            string title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.PopupTitle);
            string message = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.PopupMessage);
            MessageBox networkSpeakerPopup = new MessageBox(title, message, buttonList);
            networkSpeakerPopup.Show();
        }

        internal static void GetMultiRoomSpeakerData(AcmApi.NetSpkListInfo speakerInfo, ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.MultiroomLink;
            soundOutputData.deviceName = speakerInfo.m_strListName;
            soundOutputData.modelName = speakerInfo.m_strSpeakerType;
            // Only m_nSelected equal to 2 marks the speaker as selected; every other value,
            // including 1, counts as unselected.
            soundOutputData.multiRoomSelected = (speakerInfo.m_nSelected == 2 ? true : false);
            soundOutputData.multiRoomId = speakerInfo.m_nID;

            FSLogger.Debug("deviceName: {0}", soundOutputData.deviceName);
            FSLogger.Debug("modelName: {0}", soundOutputData.modelName);
            FSLogger.Debug("multiRoomSelected: {0}", speakerInfo.m_nSelected);
            FSLogger.Debug("multiRoomId: {0}", soundOutputData.multiRoomId);
        }

        private static void OnAutoSettingButtonSelected()
        {
            FSLogger.Debug("OnAutoSettingButtonSelected directPopupId: {0}", directPopupId);
            var currentSoundOutput = SoundOutput();
            FSLogger.Debug("currentSoundOutput: {0}", FSLogger.GetEnumName(currentSoundOutput));
            // The config value is the stored id plus both offsets; for example, directPopupId 3
            // writes 3 + 10000 + 1000 = 11003.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.MRT_PD_CONFIG, (directPopupId + MULTI_ROOM_PUSH_DIRECT_MAGIC_NUMBER + MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER));
        }

        internal static bool IsAudioOutSupport()
        {
            // If the config read fails, the method returns true, treating audio out as supported.
            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MRT_HP_LINE, out int mrtHpLineValue) == false)
            {
                FSLogger.Error("Fail to get Systeminfo of MrtHpLine");
                return true;
            }

            // Values 0 and 2 return false; any other value, such as 1, returns true.
            if (mrtHpLineValue == 2 || mrtHpLineValue == 0)
            {
                return false;
            }

            return true;
        }

        internal static bool ExternalSpeakerAvailable()
        {
            // A failed SPDIF read also returns true, so the external speaker counts as available.
            if (FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IS_SPDIF_SUPPORT, out bool isSpdifSupport) == false)
            {
                FSLogger.Error("Fail to get Systeminfo of SpdifSupport");
                return true;
            }
            FSLogger.Debug("SpdifSupport: {0}", isSpdifSupport ? "T" : "F");
            // The external speaker is unavailable only when both checks fail: IsAudioOutSupport is
            // false and SPDIF is unsupported. If either one is true, it stays available.
            if (IsAudioOutSupport() == false && isSpdifSupport == false)
            {
                return false;
            }

            return true;
        }

        internal static bool GetExternalSpeakerData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            if (ExternalSpeakerAvailable() == false)
            {
                FSLogger.Debug("ExternalSpeaker does not available");
                return false;
            }

            // When available, the entry gets empty device and model names.
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.ExternalSpeaker;
            soundOutputData.deviceName = "";
            soundOutputData.modelName = "";

            return true;
        }

        /**
        * @fn GetCenterModeExternalSpeakerData
        * @brief get center mode external device data
        * @param[out] soundOutputData data to save external sound device data
        * @return bool true if succeed
        */
        internal static bool GetCenterModeExternalSpeakerData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            /* Currently, not available to get device data */
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.WallCenterModeExternalSpeaker;
            // No availability check is made, so this method returns true with empty names whenever
            // it is called.
            soundOutputData.deviceName = "";
            soundOutputData.modelName = "";

            return true;
        }

        private static bool? isCenterSpeaker = null;
        /**
        * @fn FlagCenterSpeaker
        * @brief flag center speaker support
        * @return bool
        */
        public static bool FlagCenterSpeaker
        {
            get
            {
                try
                {
                    // The value is read from system info once and then cached. An exception is
                    // logged and false is returned without caching, so the next access reads
                    // again.
                    if (isCenterSpeaker == null)
                    {
                        isCenterSpeaker = system_info.GetCustomBoolean("com.quavilor/featureconf/sound.center_speaker_support");
                        FSLogger.Debug("isCenterSpeaker? : {0}", (isCenterSpeaker.GetValueOrDefault() ? "T" : "F"));
                    }
                    return isCenterSpeaker.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return false;
            }
        }

        private static bool? flagSupportInternalSpeaker = null;
        /**
        * @fn FlagSupportInternalSpeaker
        * @brief flag internal speaker support
        * @return bool
        */
        public static bool FlagSupportInternalSpeaker
        {
            get
            {
                try
                {
                    if (flagSupportInternalSpeaker == null)
                    {
                        // Same caching as FlagCenterSpeaker, but on an exception this flag falls
                        // back to true rather than false.
                        flagSupportInternalSpeaker = system_info.GetCustomBoolean("com.quavilor/featureconf/internal_speaker_supported");
                        FSLogger.Debug("flagSupportInternalSpeaker? : {0}", (flagSupportInternalSpeaker.GetValueOrDefault() ? "T" : "F"));
                    }
                    return flagSupportInternalSpeaker.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return true;
            }
        }

        private static bool? flagSupportLineOut = null;
        /**
         * @fn FlagSupportLineOut
         * @brief flag line out support
         * @return bool
         */
        public static bool FlagSupportLineOut
        {
            get
            {
                try
                {
                    // Same caching as FlagCenterSpeaker, falling back to false on an exception.
                    if (flagSupportLineOut == null)
                    {
                        flagSupportLineOut = system_info.GetCustomBoolean("com.quavilor/featureconf/product.hp_lineout_common_jack_support");
                        FSLogger.Info("flagSupportLineOut? : {0}", (flagSupportLineOut.GetValueOrDefault() ? "T" : "F"));
                    }
                    return flagSupportLineOut.Value;
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return false;
            }
        }

        /**
        * @fn FlagSoundOutputEnable
        * @brief Is sound output setting enabled?
        * @return bool
        */
        public static bool FlagSoundOutputEnable()
        {
            bool enable; /* Is enabled by enable checker? */
            // True only when the enable checker has an answer for the sound output menu and that
            // answer is enabled; no answer counts as disabled.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.SOUND_OUTPUT, out enable))
            {
                FSLogger.Debug(enable ? "T" : "F");
                if (enable)
                {
                    return true;
                }
            }
            return false;
        }

        /**
        * @fn ShowDisableInfomation
        * @brief Invoke if disable, show disable message
        * @return bool
        */
        public static bool ShowDisableInfomation()
        {
            // Returns true when it has shown the disabled message, and false when the setting is
            // enabled and nothing was shown.
            if (FlagSoundOutputEnable())
            {
                return false;
            }
            else
            {
                CompSettingCommon.ShowDisableMessage();
                return true;
            }
        }

        /**
        * @fn IsHeadPhoneConnected
        * @brief Is headphone connected
        * @return bool
        */
        internal static bool IsHeadPhoneConnected()
        {
            // A combined headphone/line-out jack makes this return false before any jack state is
            // read.
            if (FlagSupportLineOut)
            {
                return false;
            }

            // A failed config read counts as no headphone connected.
            if (FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MRT_HP_LINE, out int mrtHpLine) == false)
            {
                FSLogger.Error("Fail to get Systeminfo of MrtHpLine");
                return false;
            }

            if (mrtHpLine != 2)  /*Coax Output is No. 1, HeadPhone/LineOut is No. 2.*/
            {
                return false;
            }

            // Only an earjack value of exactly 1 counts as connected.
            Vconf.GetInt("memory/sysman/earjack", out int jackConnectStatus);
            return jackConnectStatus == 1 ? true : false;
        }

        internal static bool IsBroadcasting()
        {
            try
            {
                // A new data manager instance is created on each call. status starts as false, and
                // any exception also gives false.
                var datamgr = new CDatamgr();
                bool status = false;
                datamgr.Get(BROADCAST_STATUS, ref status);
                return status;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        internal static bool GetBroadcastingData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            if (!IsBroadcasting())
            {
                FSLogger.Info("Not broadcasting");
                return false;
            }

            // Only the type is set here; deviceName and modelName are left as they were passed in.
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.AuraCast;
            return true;
        }
    }
}
