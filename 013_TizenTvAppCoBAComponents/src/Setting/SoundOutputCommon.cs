/*
 * Reads and changes the TV's sound output route, and builds SoundOutputElementData records for
 * receiver, Bluetooth, USB, multiroom and external speakers so a settings screen can list them.
 * Feature flags are read once from system info or Bluetooth, then cached in static nullable
 * fields, and later calls reuse the cached value. The push-direct popup and its Yes callback share
 * the static directPopupId. ShowPushDirectPopup must store the multiroom id before the callback
 * can write it, with offsets added, to the NETSPEAKERSEL config key. Several methods fall back to
 * a fixed default when a config read fails, and each one picks its own default.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Tizen.Applications;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.Network.Bluetooth;
using Tizen.TV.System;
using Tizen.TV.System.Config;
using Tizen.TV.Multimedia;
using Tizen.TV.Network.BluetoothDevice;
using Tizen.TV.Network.Speaker;
using Tizen.TV.System.Hdmicec;

using ComponentResource;
using Tizen.TV.Accessory.Usbsound;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class SoundOutputCommon
    {
        /// <summary>
        /// Cached Bluetooth-enabled result. It stays null until a read succeeds or throws
        /// NotSupportedException, so any other exception leaves it unset and the next call tries
        /// again.
        /// </summary>
        private static bool? flagSupportBt = null;
        /// <summary>
        /// This constant and the next one are added to the stored multiroom id in
        /// OnAutoSettingButtonSelected before it is written to config.
        /// </summary>
        private static readonly int MULTI_ROOM_PUSH_DIRECT_MAGIC_NUMBER = 10000;
        private static readonly int MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER = 1000;
        /// <summary>
        /// Multiroom id from the latest ShowPushDirectPopup call, and -1 before any popup has been
        /// shown. It is static so the button callback, which takes no arguments, can read it.
        /// </summary>
        private static int directPopupId = -1;

        /// <summary>
        /// Returns the cached flag, or queries the Bluetooth adapter when no value is cached or
        /// forceUpdate is true. A true forceUpdate always re-reads, even after an earlier false was
        /// cached.
        /// </summary>
        public static bool FlagSupportBt(bool forceUpdate = false)
        {
            if (flagSupportBt == null || forceUpdate)
            {
                using(var logger = new CheckDeadlock("FlagSupportBt"))
                {
                    try
                    {
                        flagSupportBt = BluetoothAdapter.IsBluetoothEnabled;
                        FSLogger.ErrorC($"IsBluetoothEnabled: {(flagSupportBt.GetValueOrDefault() ? "T" : "F")}");
                    }
                    catch (InvalidOperationException ex)
                    {
                        FSLogger.DebugC($"InvalidOperationException: {ex.Message}");
                        // Returns false without caching, so the next call queries the adapter
                        // again.
                        return false;
                    }
                    catch (NotSupportedException ex)
                    {
                        FSLogger.ErrorC($"NotSupportedException: {ex.Message}");
                        // An unsupported adapter is cached as false, so later calls return false
                        // at once unless forceUpdate is passed.
                        flagSupportBt = false;
                    }
                    catch(Exception e)
                    {
                        FSLogger.Exception(e);
                        return false;
                    }
                }
            }

            FSLogger.DebugC($"flagSupportBt: {(flagSupportBt.GetValueOrDefault() ? "T" : "F")}");
            // Every path that reaches here has assigned flagSupportBt, so Value does not throw.
            return flagSupportBt.Value;
        }

        public static void LaunchNetworkSpeaker()
        {
            // The launch parameters carry this process's name from CompSettingCommon under the
            // relocate key, next to the window entry.
            Dictionary<string, string> param = new Dictionary<string, string> { { "window", "eden" }, { "__K_RELOCATE_BELOW", CompSettingCommon.GetProcessName() } };
            AppLauncher.LaunchApp("org.tizen.NetworkSpeaker", param, false);
        }

        /// <summary>
        /// Returns true only when the caller app id equals the Bluetooth audio list app and the app
        /// control data is null, empty or "{}". Any other caller, or any non-empty payload, gives
        /// false.
        /// </summary>
        public static bool CheckReturnFromSpeakerList()
        {
            string callerAppId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
            FSLogger.DebugC($"CallerAppId: {callerAppId}");

            if (callerAppId != "org.tizen.btaudiolist")
            {
                return false;
            }

            string AppControlData = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
            FSLogger.DebugC($"AppControlData: {AppControlData}");

            if (AppControlData == null || AppControlData == "" || AppControlData == "{}")
            {
                return true;
            }
            return false;
        }

        internal static void ChangeSpeaker(SoundTvOutputRoute speakerSelection)
        {
            SoundOutputElementCommon.SoundOutput currentOutput = SoundOutput();
            FSLogger.InfoC($"speakerSelection: {FSLogger.GetEnumName(speakerSelection)}");

            // For HDMI, the CEC receiver is switched on before the sound manager route is changed.
            if (speakerSelection == SoundTvOutputRoute.HDMI)
            {
                HdmiCec.CecSetReceiverOn();
                Audio.SoundManagerSetSpeakerSelection(speakerSelection);
            }
            else if (speakerSelection == SoundTvOutputRoute.BluetoothHeadset)
            {
                Tizen.TV.Network.BluetoothDevice.BluetoothAudio btAudio = new BluetoothAudio();
                btAudio.ConnectLastBluetoothSpeakers(false);
            }
            else
            {
                Audio.SoundManagerSetSpeakerSelection(speakerSelection);
                // Only the TV speaker route also clears the master mute after the route is set.
                if (speakerSelection == SoundTvOutputRoute.TvSpeaker)
                {
                    FSLogger.DebugC("SoundManagerSetMasterMute as false");
                    Audio.SoundManagerSetMasterMute(false);
                }
            }
        }

        /// <summary>
        /// Reads the current route from the sound manager and maps it to the settings enum. The
        /// route starts as Unknown in case the getter leaves it unchanged.
        /// </summary>
        public static SoundOutputElementCommon.SoundOutput SoundOutput()
        {
            SoundTvOutputRoute speakerSelection = SoundTvOutputRoute.Unknown;
            Audio.SoundManagerGetSpeakerSelection(ref speakerSelection);
            FSLogger.DebugC($"speakerSelection: {FSLogger.GetEnumName(speakerSelection)}");

            // BluetoothAudio and AlwaysOnConnectedBT are folded into BluetoothHeadset, so callers
            // see a single Bluetooth entry.
            if (speakerSelection == SoundTvOutputRoute.BluetoothAudio ||
                speakerSelection == SoundTvOutputRoute.AlwaysOnConnectedBT)
            {
                speakerSelection = SoundTvOutputRoute.BluetoothHeadset;
            }

            // The cast keeps the numeric value, so each SoundOutput member must share its value
            // with the matching SoundTvOutputRoute member.
            SoundOutputElementCommon.SoundOutput soundOutput = (SoundOutputElementCommon.SoundOutput)speakerSelection;
            FSLogger.DebugC($"soundOutput: {FSLogger.GetEnumName(soundOutput)}");
            return soundOutput;
        }

        internal static bool GetReceiverData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WirelessAvailableDevicelist, out string recevierInfomation);
            FSLogger.DebugC($"recevierInfomation: {recevierInfomation}");

            // RemoveEmptyEntries drops blank lines, so a trailing newline does not change the line
            // count used by the switch below.
            string[] deviceInformation = recevierInfomation.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            FSLogger.DebugC($"deviceInformation's Length: {deviceInformation.Length}");
            if (deviceInformation.Length == 0)
            {
                return false;
            }

            // The first line is parsed with the invariant culture. A non-numeric first line makes
            // Int32.Parse throw, and the exception leaves this method.
            if (Int32.Parse(deviceInformation[0], NumberStyles.Any, CultureInfo.InvariantCulture) == 1)
            {
                FSLogger.DebugC($"Connection Type is 1, Do not Add Receiver");
                return false;
            }
            else
            {
                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.Receiver;
                // For example, "2\nSoundbar\nHW1" gives 3 lines, with name "Soundbar" and model
                // "HW1". With 4 lines the model comes from index 3 and index 2 is skipped.
                switch (deviceInformation.Length)
                {
                    case 3:
                        soundOutputData.deviceName = deviceInformation[1];
                        soundOutputData.modelName = deviceInformation[2];
                        break;
                    case 4:
                        soundOutputData.deviceName = deviceInformation[1];
                        soundOutputData.modelName = deviceInformation[3];
                        break;
                    // Any other count sets a fixed name and leaves modelName as the caller passed
                    // it, but the method still returns true.
                    default:
                        FSLogger.ErrorC("Wrong length!!!");
                        soundOutputData.deviceName = "Receiver";
                        break;
                }
                FSLogger.DebugC($"deviceName: {soundOutputData.deviceName}");
                FSLogger.DebugC($"modelName: {soundOutputData.modelName}");
            }
            return true;
        }

        /// <summary>
        /// Fills a BluetoothHeadSet entry from the last connected speakers. Returns false when
        /// there are none or when any exception is thrown, and in that case the caller's data may
        /// already be partly written.
        /// </summary>
        internal static bool GetBtDeviceData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            try
            {
                Tizen.TV.Network.BluetoothDevice.BluetoothAudio btAudio = new BluetoothAudio();
                List<LastBluetoothSpeaker> btSpeakerList = btAudio.GetLastConnectedSpeakerInfo();
                if (btSpeakerList == null || btSpeakerList.Count == 0)
                {
                    FSLogger.InfoC("btSpeakerList == null || btSpeakerList.Count == 0");
                    return false;
                }

                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.BluetoothHeadSet;
                // Only the first two speakers are used. With more than two, the third and later
                // speakers are ignored.
                if (btSpeakerList.Count == 1)
                {
                    soundOutputData.deviceName = btSpeakerList[0].Info.Name;
                    FSLogger.ErrorC($"{btSpeakerList[0].Info.IconType}");
                    // Icon type "SB" selects the buds model label. In the dual branch, both
                    // speakers must be "SB" to get the buds dual label.
                    if (btSpeakerList[0].Info.IconType == "SB")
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
                    if (btSpeakerList[0].Info.IconType == "SB" && btSpeakerList[1].Info.IconType == "SB")
                    {
                        soundOutputData.modelName = "BT Buds Dual";
                    }
                    else
                    {
                        soundOutputData.modelName = "BT Dual";
                    }
                }
            }catch(Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills a UsbHeadSet entry from the USB sound service. Like the Bluetooth version, it
        /// returns false when the list is empty or on any exception.
        /// </summary>
        internal static bool GetUsbDeviceData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            try
            {
                UsbSoundApi.UsbSoundDeviceListInfo[] usbdeviceList = UsbSoundApi.UsbSoundServiceGetDeviceListInfo(out int listCount);
                FSLogger.InfoC($"listCount = {listCount}");
                // The count reported by the service is checked rather than the array length. The
                // dual branch then reads index 1, which assumes the array holds at least listCount
                // entries.
                if (usbdeviceList == null || listCount <= 0)
                {
                    FSLogger.InfoC("usbdeviceList == null || listCount <= 0");
                    return false;
                }

                soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.UsbHeadSet;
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
            catch(Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stores the id for the Yes callback and then shows a full-screen popup.
        /// </summary>
        internal static void ShowPushDirectPopup(int multiRoomId)
        {
            directPopupId = multiRoomId;
            FSLogger.DebugC($"ShowPushDirectPopup directPopupId: {directPopupId}");

            string message1 = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SoundOutput_MessageBox_ButtonYes);
            string message2 = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SoundOutput_MessageBox_ButtonNo);
            List<MessageBox.Button> buttons = new List<MessageBox.Button>
            {
                new MessageBox.Button(message1, OnAutoSettingButtonSelected),
                new MessageBox.Button(message2, null)
            };
            string title = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SoundOutput_MessageBox_PushDirect_Title);
            string content = ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SoundOutput_MessageBox_PushDirect_Content);
            MessageBox messageBox = new MessageBox(title, content, buttons, 0, DimType.FullScreen);
            messageBox.Show();
        }

        /// <summary>
        /// Copies one multiroom speaker entry into the element data. Only m_nSelected equal to 2
        /// marks it selected, and every other value counts as not selected.
        /// </summary>
        internal static void GetMultiRoomSpeakerData(AcmApi.NetSpkListInfo speakerInfo, ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.MultiroomLink;
            soundOutputData.deviceName = speakerInfo.m_strListName;
            soundOutputData.modelName = speakerInfo.m_strSpeakerType;
            soundOutputData.multiRoomSelected = (speakerInfo.m_nSelected == 2);
            soundOutputData.multiRoomId = speakerInfo.m_nID;
            FSLogger.DebugC($"deviceName: {soundOutputData.deviceName}");
            FSLogger.DebugC($"modelName: {soundOutputData.modelName}");
            FSLogger.DebugC($"multiRoomSelected: {speakerInfo.m_nSelected}");
            FSLogger.DebugC($"multiRoomId: {soundOutputData.multiRoomId}");
        }

        /// <summary>
        /// Yes handler of the push-direct popup. It reads the current output only to log it.
        /// </summary>
        private static void OnAutoSettingButtonSelected()
        {
            FSLogger.DebugC($"OnAutoSettingButtonSelected directPopupId: {directPopupId}");
            SoundOutputElementCommon.SoundOutput currentSoundOutput = SoundOutput();
            FSLogger.DebugC($"currentSoundOutput: {FSLogger.GetEnumName(currentSoundOutput)}");
            // Writes the stored id plus both offsets. For example, an id of 3 is written as 3 +
            // 10000 + 1000 = 11003. If no popup has been shown, the id is -1 and the value written
            // is 10999.
            FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.NETSPEAKERSEL, directPopupId + MULTI_ROOM_PUSH_DIRECT_MAGIC_NUMBER + MULTI_ROOM_EXCEPT_LOADING_MAGIC_NUMBER);
        }

        /// <summary>
        /// Returns false only when the MrtHpLine setting is SPEAKER_ONLY or HEADPHONE_ONLY. A
        /// failed config read counts as supported.
        /// </summary>
        internal static bool IsAudioOutSupport()
        {
            if(!FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MrtHpLine, out int mrtHpLine))
            {
                FSLogger.ErrorC("Fail to get Systeminfo of MrtHpLine");
                return true;
            }

            if(mrtHpLine == (int)FSConfigAdapter.SettingMrtHpLine.SPEAKER_ONLY ||
                mrtHpLine == (int)FSConfigAdapter.SettingMrtHpLine.HEADPHONE_ONLY)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false only when audio out is unsupported and SPDIF is also unsupported. A failed
        /// SPDIF read returns true before the audio out check runs.
        /// </summary>
        internal static bool ExternalSpeakerAvailable()
        {
            if(!FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SpdifSupport, out bool spdifSupport))
            {
                FSLogger.ErrorC("Fail to get Systeminfo of SpdifSupport");
                return true;
            }

            FSLogger.DebugC($"SpdifSupport: {(spdifSupport ? "T" : "F")}");
            if (!IsAudioOutSupport() && !spdifSupport)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds an ExternalSpeaker entry with empty names when ExternalSpeakerAvailable allows it.
        /// </summary>
        internal static bool GetExternalSpeakerData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            if(!ExternalSpeakerAvailable())
            {
                FSLogger.DebugC("ExternalSpeaker does not available");
                return false;
            }

            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.ExternalSpeaker;
            soundOutputData.deviceName = "";
            soundOutputData.modelName = "";

            return true;
        }

        /// <summary>
        /// Adds the center-mode entry with no availability check, so it always returns true.
        /// </summary>
        internal static bool GetCenterModeExternalSpeakerData(ref SoundOutputElementCommon.SoundOutputElementData soundOutputData)
        {
            soundOutputData.soundOutputType = SoundOutputElementCommon.SoundOutput.WallCenterModeExternalSpeaker;
            soundOutputData.deviceName = "";
            soundOutputData.modelName = "";
            return true;
        }

        /// <summary>
        /// Cached center speaker flag. If reading it throws, the getter returns false and leaves
        /// the cache null, so the next access reads again.
        /// </summary>
        private static bool? isCenterSpeaker = null;
        public static bool FlagCenterSpeaker
        {
            get
            {
                try
                {
                    if (isCenterSpeaker == null)
                    {
                        isCenterSpeaker = system_info.GetCustomBoolean("com.quavilor/featureconf/sound.center_speaker_support");
                        FSLogger.DebugC($"isCenterSpeaker? : {(isCenterSpeaker == true ? "T" : "F")}");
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

        public static void ShowMessageBox(string message)
        {
            List<MessageBox.Button> buttons = new List<MessageBox.Button> {
                            new MessageBox.Button(ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SoundOutput_MessageBox_ButtonOk), null)
            };
            MessageBox messageBox = new MessageBox(ResourceSoundOutput.Text(ResourceSoundOutput.TextType.SoundOutput_MessageBox_Error), message, buttons, 0, DimType.FullScreen);

            messageBox.Show();
        }

        /// <summary>
        /// Unlike the other cached flags, a failed read here returns true, so the internal speaker
        /// is treated as supported. The cache stays null, so the next access reads again.
        /// </summary>
        private static bool? flagSupportInternalSpeaker = null;
        public static bool FlagSupportInternalSpeaker
        {
            get
            {
                try
                {
                    if (flagSupportInternalSpeaker == null)
                    {
                        flagSupportInternalSpeaker = system_info.GetCustomBoolean("com.quavilor/featureconf/internal_speaker_supported");
                        FSLogger.DebugC($"flagSupportInternalSpeaker? : {(flagSupportInternalSpeaker == true ? "T" : "F")}");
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

        /// <summary>
        /// Line-out jack flag, cached like the others. A failed read returns false and is not
        /// cached.
        /// </summary>
        private static bool? flagSupportLineOut = null;
        public static bool FlagSupportLineOut
        {
            get
            {
                try
                {
                    if (flagSupportLineOut == null)
                    {
                        flagSupportLineOut = system_info.GetCustomBoolean("com.quavilor/featureconf/product.hp_lineout_common_jack_support");
                        FSLogger.InfoC($"flagSupportLineOut? : {(flagSupportLineOut == true ? "T" : "F")}");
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

        /// <summary>
        /// Returns true only when the enable checker both finds the SOUND_OUTPUT entry and reports
        /// it enabled. A failed lookup counts as disabled.
        /// </summary>
        public static bool FlagSoundOutputEnable()
        {
            bool enable;
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuEnable(CompSettingEnableChecker.SOUND_OUTPUT, out enable))
            {
                FSLogger.DebugC((enable == true ? "T" : "F"));
                if (enable == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true after showing the shared disabled message when sound output is disabled.
        /// Returns false with no message when it is enabled.
        /// </summary>
        public static bool ShowDisableInfomation()
        {
            if (FlagSoundOutputEnable())
            {
                return false;
            }
            CompSettingCommon.ShowDisableMessage();
            return true;
        }

        /// <summary>
        /// Returns false at once on models with the shared headphone and line-out jack, and
        /// whenever MrtHpLine cannot be read or is not HEADPHONE_ONLY.
        /// </summary>
        internal static bool IsHeadPhoneConnected()
        {
            if (FlagSupportLineOut)
            {
                return false;
            }

            int mrtHpLine;
            if (!FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.MrtHpLine, out mrtHpLine))
            {
                FSLogger.ErrorC("Fail to get Systeminfo of MrtHpLine");
                return false;
            }

            if (mrtHpLine != (int)FSConfigAdapter.SettingMrtHpLine.HEADPHONE_ONLY)
            {
                return false;
            }

            int value;
            // Only an earjack value of exactly 1 counts as connected. The return value of GetInt
            // is not checked, so this relies on what the call leaves in value.
            Vconf.GetInt("memory/sysman/earjack", out value);
            return value == 1;
        }
    }
}
