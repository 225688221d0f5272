/*
 * Builds the localized strings and JSON preview payloads for a sound output selection list. Text
 * maps a TextType to a resource string, sometimes formatted or picked by projector mode. Data
 * turns an InputData into a ResourcePreview, picks focused and unfocused icons by UIType, rewrites
 * the subtitle for combined TV-plus-device outputs, and serializes the result with Json.NET.
 * SpeakerListData does the same for one fixed Bluetooth list entry. The dual paths also read a
 * stored external speaker name and a cached symphony-support flag from system config. Both enums
 * carry alias members that share values with the main members, so an alias lands in the same
 * switch case as its target.
 */
using System;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common; 
using Tizen.TV.System;
using Tizen.Tv.App.CoBA.Components.Hotel;
using Config = Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Resource and JSON data for Sound Output.
    /// </summary>
    public sealed class ResourceSoundOutput
    {
        /// <summary>
        /// Enumeration of text types.
        /// </summary>
        public enum TextType
        {
            /// <summary>
            /// For GetBTAudioDevices
            /// </summary>
            BtDeviceList,
            /// <summary>
            /// Disable surround title text
            /// </summary>
            DisableSurround,
            /// <summary>
            /// Disconnect text
            /// </summary>
            Disconnect,
            /// <summary>
            /// Disconect guide text
            /// </summary>
            DisconnectContents,
            /// <summary>
            /// Edit surround title text
            /// </summary>
            EditSurround,
            /// <summary>
            /// Setup surround title text
            /// </summary>
            SetupSurround,
            /// <summary>
            /// TV Speaker text
            /// </summary>
            TvSpeaker,
            /// <summary>
            /// BT Audio device text
            /// </summary>
            BtAudioDevices,
            /// <summary>
            /// Optical text
            /// </summary>
            Optical,
            /// <summary>
            /// Optical mix text
            /// </summary>
            OpticalMixWithDeviceName,
            /// <summary>
            /// Audio out text
            /// </summary>
            AudioOut,
            /// <summary>
            /// Audio Out Optical
            /// </summary>
            AudioOutOptical,
            /// <summary>
            /// Guide to turn off sound mirroring
            /// </summary>
            GuideToTurnoffSoundMirroring,
            /// <summary>
            /// Ok text
            /// </summary>
            Ok,
            /// <summary>
            /// Cancel text
            /// </summary>
            Cancel,
            /// <summary>
            /// Disconnection complete text
            /// </summary>
            DisconnectCompelete,
            /// <summary>
            /// Failed text
            /// </summary>
            Failed,
            /// <summary>
            /// Auto setting text
            /// </summary>
            AutoSetting,
            /// <summary>
            /// Setup Guide
            /// </summary>
            SetupGuide,
            /// <summary>
            /// Direct message text
            /// </summary>
            PushDirectMessage,
            /// <summary>
            /// Wall multi room optical text
            /// </summary>
            CenterModeOptical,
            /// <summary>
            /// Wall multi room receiver text
            /// </summary>
            CenterModeReceiver,
            /// <summary>
            /// lineout text
            /// </summary>
            LineOut,
            /// <summary>
            /// Headphone text
            /// </summary>
            HeadPhone,
            /// <summary>
            /// Sound Output text
            /// </summary>
            SoundOutput,
            /// <summary>
            /// This function is unavailable
            /// </summary>
            FunctionUnavailable,

            // The names the hotel and setting components (013, 011) give these.
            OK = Ok,
            /// <summary>
            /// An alias and its target have the same numeric value, so Text(TextType.CANCEL) takes
            /// the Cancel case and returns the same string as Text(TextType.Cancel).
            /// </summary>
            CANCEL = Cancel,
            DISABLE_SURROUND = DisableSurround,
            DISCONNECT = Disconnect,
            DISCONNECT_COMPLETE = DisconnectCompelete,
            DISCONNECT_CONTENS = DisconnectContents,
            /// <summary>
            /// DISCONNECT_FAIL, OFFLINE_ERROR_MESSAGE and SoundOutput_MessageBox_Error all equal
            /// Failed, so all three resolve to one resource string.
            /// </summary>
            DISCONNECT_FAIL = Failed,
            EDIT_SURROUND = EditSurround,
            SETUP_SURROUND = SetupSurround,
            OFFLINE_ERROR_MESSAGE = Failed,
            SoundOutput_MessageBox_Error = Failed,
            SoundOutput_MessageBox_ButtonOk = Ok,
            /// <summary>
            /// SoundOutput_MessageBox_ButtonYes and SoundOutput_MessageBox_ButtonOk both equal Ok,
            /// so the two buttons get identical text.
            /// </summary>
            SoundOutput_MessageBox_ButtonYes = Ok,
            SoundOutput_MessageBox_ButtonNo = Cancel,
            SoundOutput_MessageBox_PushDirect_Content = PushDirectMessage,
            SoundOutput_MessageBox_PushDirect_Title = AutoSetting,
            Headphone = HeadPhone,
            Bluetooth = BtAudioDevices,
            /// <summary>
            /// Bluetooth and AuraCast both equal BtAudioDevices and share its list text.
            /// </summary>
            AuraCast = BtAudioDevices,
            /// <summary>
            /// GeneralSpeaker, Hdmi, MultiRoom and SoundFrame2 all equal AudioOut, so Text returns
            /// the same audio-out string for each.
            /// </summary>
            GeneralSpeaker = AudioOut,
            Hdmi = AudioOut,
            MultiRoom = AudioOut,
            SoundFrame2 = AudioOut,
            Message_Performance_All_Speakers_Not_Rec_Bt_On = GuideToTurnoffSoundMirroring,
        }


        /// <summary>
        /// Enumeration of UI Type
        /// </summary>
        public enum UIType
        {
            /// <summary>
            /// Values run from 0 to 29 in declaration order, as the trailing markers show. Data has
            /// a case for each of these 30 values. Any other integer cast to UIType falls to its
            /// default branch and gets an empty string instead of JSON.
            /// </summary>
            Tv, //0
            BtAudioDevice,
            BtAudioSpeaker,
            BtAudioDualSpeaker,
            BtBuds,
            BtBudsDual, //5
            OnlyOptical,
            AuidoOutOptical,
            Headphone,
            Receiver,
            Ambient360, //10
            Radient360,
            Surround,
            SoundBar,
            SurrondSoundBar,
            Speaker, //15
            VL,
            SoundFrame,
            SoundFrameStero,
            TvDualReceiver,
            TvDualOnlyOptical, //20
            TvDualAudioOutOptical,
            TvDualMultiRoom,
            WallCenterModeOptical,
            WallCenterModeReceiver,
            LineOut, //25
            HeadPhone,
            UsbSpeaker,
            UsbDualSpeaker,
            TVDualSoundFrame, //29

            // The names the hotel and setting components (013, 011) give these.
            Aura = BtAudioDevice,
            BluetoothDevice = BtAudioDevice,
            BluetoothHeadphone = BtAudioDevice,
            BluetoothSingle = BtAudioSpeaker,
            BluetoothDual = BtAudioDualSpeaker,
            BluetoothBudsSingle = BtBuds,
            BluetoothBudsDual = BtBudsDual,
            DualUsbSpeaker = UsbSpeaker,
            DualUsbHeadphone = UsbDualSpeaker,
            /// <summary>
            /// Hdmi and MultiRoomReceiver both equal Receiver and get the single receiver icons.
            /// HdmiDual and ReceiverDual equal TvDualReceiver and take the combined TV-plus-device
            /// subtitle path instead.
            /// </summary>
            Hdmi = Receiver,
            HdmiDual = TvDualReceiver,
            Optical = OnlyOptical,
            OpticalDual = TvDualOnlyOptical,
            ReceiverDual = TvDualReceiver,
            /// <summary>
            /// MultiRoom and WirelessMultiRoom map to the single Surround value. Only MultiRoomDual
            /// reaches the dual multi-room case.
            /// </summary>
            MultiRoom = Surround,
            MultiRoomDual = TvDualMultiRoom,
            MultiRoomReceiver = Receiver,
            WirelessMultiRoom = Surround,
            Headphones = HeadPhone,
            Soundbar = SoundBar,
            /// <summary>
            /// SpeakerFront and SpeakerFloor share the Speaker icons. SpeakerCenter gets the VL
            /// icons.
            /// </summary>
            SpeakerCenter = VL,
            SpeakerFront = Speaker,
            SpeakerFloor = Speaker,
            WallCenterModeExternalSpeaker = WallCenterModeOptical,
        }


        /// <summary>
        /// Directory for the loading animation images. Data stores it with the "loading_whites_"
        /// prefix appended, so loading_icon holds a path prefix rather than a complete file name.
        /// </summary>
        private static readonly string LOADING_UI_RES_PATH = "/usr/share/resources/image/component/c_loading/loading_whites/";

        /// <summary>
        /// Cache for IsSymphonyLite. Null means the system value has not been read yet. It stays
        /// null if the read throws, so the next access tries again.
        /// </summary>
        private static bool? isSymphonyLite = null;

        /// <summary>
        /// Sound Output UI Data
        /// </summary>
        public sealed class InputData
        {
            /// <summary>
            /// Main text.
            /// </summary>
            public string subtitle { get; set; }


            /// <summary>
            /// Flag loading
            /// </summary>
            public bool flagLoading { get; set; } = false;


            /// <summary>
            /// Use title
            /// </summary>
            public bool useTitle { get; set; } = true;


            /// <summary>
            /// Check status.
            /// </summary>
            public bool currentSelect { get; set; } = false;


            /// <summary>
            /// Preview UI type
            /// </summary>
            public UIType uiType { get; set; }
        }

        /// <summary>
        /// Combine 2 speaker
        /// </summary>
        /// <param name="deviceName1">First device name</param>
        /// <param name="deviceName2">Second device name</param>
        /// <returns>Combined string</returns>
        public static string Combine2Speaker(string deviceName1, string deviceName2)
        {
            // The resource template receives the two names as format arguments {0} and {1}.
            // String.Format puts an empty string in place of a null name. It throws
            // FormatException if the template refers to an index above 1.
            return String.Format(ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"), deviceName1, deviceName2);
        }

        /// <summary>
        /// Getter the ResourceCommon_CommonListData UI text
        /// </summary>
        /// <param name="type">Select menu type</param>
        /// <returns>text</returns>
        public static string Text(TextType type)
        {
            // Every named TextType value has a case here, aliases included because they share
            // values. So the default branch is reached only by integers cast to TextType that
            // match no member.
            switch (type)
            {
            case TextType.BtDeviceList:
                // The list text is a template whose placeholder is filled with the separately
                // localized Bluetooth word, rather than a single fixed string.
                return String.Format(ResourceSettingHelper.Text("TV_SID_SPEAKER_MIX_SPEAKER_LIST"), ResourceSettingHelper.Text("COM_SID_BLUETOOTH_KR_BLUE"));
            case TextType.DisableSurround:
                return ResourceSettingHelper.Text("COM_SID_DIABLE_SURROUND");
            case TextType.Disconnect:
                return ResourceSettingHelper.Text("COM_TV_SID_DISCONNECT");
            case TextType.DisconnectContents:
                return ResourceSettingHelper.Text("COM_TV_SID_MIX_WANT_DISCONNECT");
            case TextType.EditSurround:
                return ResourceSettingHelper.Text("TV_SID_EDIT_SURROUDN");
            case TextType.SetupSurround:
                // A single fixed character, not a localized string, fills the template
                // placeholder.
                return String.Format(ResourceSettingHelper.Text("TV_SID_SPEAKER_SURROND_SUTUP"), "\xf00a");
            case TextType.TvSpeaker:
                // Projectors and TVs use different resource keys for the built-in speaker name.
                // Both go through ResourceMessage.CombineProductText with no extra argument,
                // rather than a plain lookup.
                if (FSSystemProperty.IsProjector)
                    return ResourceMessage.CombineProductText("PJT_SID_TV_SPEAKER", null);
                else
                    return ResourceMessage.CombineProductText("TV_SID_MIX_CBJAN_SPEAKER", null);
            case TextType.BtAudioDevices:
                return ResourceSettingHelper.Text("COM_TV_SID_BLUETOOTH_AUDIO_DEVICES_KR_LIST");
            case TextType.Optical:
                // The receiver-type template is filled with the localized optical label, so the
                // result is the two resource strings combined.
                return String.Format(ResourceSettingHelper.Text("TV_SID_SOUND_MIX_CBAUG_RECEIVER_TIYPE"), ResourceSettingHelper.Text("TV_SID_OPTICAL_KR_EVK"));
            case TextType.OpticalMixWithDeviceName:
                return ResourceSettingHelper.Text("TV_SID_SOUND_MIX_OPTICAL");
            case TextType.AudioOut:
                return ResourceSettingHelper.Text("TV_SID_AUDIO_OUT");
            case TextType.AudioOutOptical:
                return ResourceSettingHelper.Text("TV_SID_AUDIO_OUT_OPTICAL");
            case TextType.GuideToTurnoffSoundMirroring:
                return ResourceSettingHelper.Text("TV_SID_BULETOOTH_AUDIO_DEVICE_TURN_OFF_SOUND_MIRRORING");
            case TextType.Ok:
                return ResourceSettingHelper.Text("COM_SID_OK");
            case TextType.Cancel:
                return ResourceSettingHelper.Text("COM_SID_CANCEL");
            case TextType.DisconnectCompelete:
                return ResourceSettingHelper.Text("TV_SID_MIX_IS_DISCONNECTED");
            case TextType.Failed:
                return ResourceSettingHelper.Text("COM_IDWS_MOIP_SKYPE_FAILED");
            case TextType.AutoSetting:
                return ResourceSettingHelper.Text("SID_AUTO_SETTING");
            case TextType.SetupGuide:
                return ResourceSettingHelper.Text("COM_SID_SETUP_GUIDE");
            case TextType.PushDirectMessage:
                // Like TvSpeaker, this message goes through CombineProductText rather than
                // ResourceSettingHelper.Text.
                return ResourceMessage.CombineProductText("PJT_SID_SOUND_WIRELESS_BANDWIDTH_MSG", null);
            case TextType.CenterModeOptical:
                // The center-mode optical text fills a device template with a second localized
                // string.
                return String.Format(ResourceSettingHelper.Text("TV_SID_MLED_MIX_CAOCT_DEVICE_OPTICAL"), ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"));
            case TextType.CenterModeReceiver:
                return ResourceSettingHelper.Text("COM_SID_AV_RECEIVER");
            case TextType.LineOut:
                return ResourceSettingHelper.Text("COM_TV_SID_AUDIO_OUT");
            case TextType.HeadPhone:
                return ResourceSettingHelper.Text("SID_HEADPHONE");
            case TextType.SoundOutput:
                return ResourceSettingHelper.Text("COM_BDP_SID_SOUND_MODE_TEXT");
            case TextType.FunctionUnavailable:
                return ResourceSettingHelper.Text("COM_TV_SID_THIS_FUNCTION_ISNT_AVAILABLE");
            default:
                // FSLogger uses its own "%s1" placeholder style, not String.Format syntax. The
                // empty return lets callers detect an unmapped value.
                FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(type));
                return "";
            }
        }

        /// <summary>
        /// Convert the ResourceSoundOutput device_list data to JSON string
        /// </summary>
        /// <returns>JSON string</returns>
        public static string SpeakerListData()
        {
            // Builds a fixed preview for the Bluetooth device list entry. Unlike Data, it sets no
            // title, no dim flag and no loading or check state.
            ResourcePreview uiData = new ResourcePreview();
            // These three animation settings match the ones Data applies, so list entries and
            // output entries serialize with the same extension values.
            uiData.extension.animation_support = false;
            uiData.extension.focused_icon_animation_count = 1;
            uiData.extension.focused_icon_animation_end_index = 0;

            // The subtitle comes from Text, so it follows the same template-plus-Bluetooth-word
            // formatting as TextType.BtDeviceList.
            uiData.subtitle = Text(TextType.BtDeviceList);
            uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_bluetoothspeaker");
            uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_bluetoothspeaker");

            // Json.NET serializes the whole ResourcePreview, including fields left at their
            // defaults.
            return JsonConvert.SerializeObject(uiData);
        }

        /// <summary>
        /// Convert ResourceSoundOutput data to JSON string.
        /// </summary>
        /// <param name="inputData">Input Data</param>
        /// <returns>JSON string.</returns>
        public static string Data(InputData inputData, bool dim)
        {
            // Data fills one ResourcePreview step by step: first the common extension settings,
            // then title and subtitle, then loading and check state, and last the icons and any
            // subtitle rewrite chosen by uiType. The dual cases read uiData.subtitle, so the
            // subtitle must be set before the switch.
            ResourcePreview uiData = new ResourcePreview();
            uiData.extension.animation_support = false;
            uiData.extension.focused_icon_animation_count = 1;
            uiData.extension.focused_icon_animation_end_index = 0;
            // The caller's dim flag is passed through unchanged into the extension block.
            uiData.extension.dim = dim;

            // Both branches copy the caller's subtitle. useTitle only decides whether the fixed
            // sound-mode title is added above it. With useTitle false, title keeps whatever
            // default ResourcePreview gives it.
            if (inputData.useTitle)
            {
                uiData.title = ResourceSettingHelper.Text("COM_BDP_SID_SOUND_MODE_TEXT");
                uiData.subtitle = inputData.subtitle;
            }
            else
            {
                uiData.subtitle = inputData.subtitle;
            }

            // current_source mirrors currentSelect. Each flag is read back from the extension
            // block to decide whether its icon is added.
            uiData.extension.flag_loading = inputData.flagLoading;
            uiData.extension.current_source = inputData.currentSelect;
            if (uiData.extension.flag_loading)
            {
                // Only a loading entry gets loading_icon. Otherwise the field keeps its
                // ResourcePreview default.
                uiData.extension.loading_icon = LOADING_UI_RES_PATH + "loading_whites_";
            }
            if (uiData.extension.current_source)
            {
                // The check icon is added only for the currently selected output.
                uiData.extension.check_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_thumbnailinfo_check");
            }

            // Icons come from three lookups: GetPrincipleFluxPath with an icon name, BASE_PATH
            // plus an .svg file name, or GetResourcePath with an .svg file name. Each case sets
            // both the focused and unfocused icon. Aliases take the case of the value they share.
            switch (inputData.uiType)
            {
                case UIType.Tv:
                    if (FSSystemProperty.IsProjector)
                    {
                        // Only projectors check IsLightHome. Such a device gets the two .svg files
                        // under BASE_PATH; other projectors get the projector icon pair.
                        if (FSSystemProperty.IsLightHome)
                        {
                            uiData.focused_icon = ResourceSettingHelper.BASE_PATH + "quickset_soundoutput_luxo_f.svg";
                            uiData.unfocused_icon = ResourceSettingHelper.BASE_PATH + "quickset_soundoutput_luxo_n.svg";
                        }
                        else
                        {
                            uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_projectortv");
                            uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_projectortv");
                        }
                    }
                    else
                    {
                        uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_tv");
                        uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_tv");
                    }
                    break;

                case UIType.BtAudioDevice:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_bluetooth");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_bluetooth");
                    break;

                case UIType.BtAudioSpeaker:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_bluetoothspeaker");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_bluetoothspeaker");
                    break;

                case UIType.BtAudioDualSpeaker:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_2_bluetooth_speaker");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_2_bluetooth_speaker");
                    break;

                case UIType.BtBuds:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_buds");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_buds");
                    break;

                case UIType.BtBudsDual:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_2_buds");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_2_buds");
                    break;

                case UIType.UsbSpeaker:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_usb_speaker");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_usb_speaker_n");
                    break;

                case UIType.UsbDualSpeaker:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_2_usb_speaker");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_2_usb_speaker");
                    break;

                case UIType.OnlyOptical:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_opticalaudio1");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_opticalaudio1");
                    break;

                // This case pairs an optical focused icon with an audio-out unfocused icon, unlike
                // OnlyOptical, which uses one icon family for both.
                case UIType.AuidoOutOptical:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_opticalaudio");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_audioout");
                    break;

                // Headphone (value 8) and HeadPhone (value 26) are separate values, but both cases
                // set the same headphone icons.
                case UIType.Headphone:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_headphone");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_headphone");
                    break;

                case UIType.Receiver:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_receiver");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_receiver");
                    break;

                case UIType.Ambient360:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_ambient360");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_ambient360");
                    break;

                case UIType.Radient360:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_radient360");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_radient360");
                    break;

                case UIType.Surround:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_surround");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_surround");
                    break;

                case UIType.SoundBar:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_soundbar");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_soundbar");
                    break;

                case UIType.SurrondSoundBar:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_soundbar+surround");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_soundbar+surround");
                    break;

                case UIType.Speaker:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_speaker");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_speaker");
                    break;

                case UIType.VL:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_vlspeaker");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_vlspeaker");
                    break;

                case UIType.SoundFrame:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_soundframe");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_soundframe");
                    break;

                case UIType.SoundFrameStero:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_soundframe_stereo");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_soundframe_stereo");
                    break;

                // Both dual cases set a marker, replace the caller's subtitle with a
                // TV-plus-device combination built around it, and then use the shared
                // TV-plus-soundbar icons.
                case UIType.TvDualReceiver:
                case UIType.TvDualMultiRoom:
                    uiData.extension.support_marker = true;

                    // With a wall version above 0, the template is filled directly with a
                    // localized label and the wrapped name. Otherwise CombineProductText builds
                    // the text from the same key and the wrapped name.
                    if (ResourceMessage.WallVersion > 0)
                    {
                        // Each name is wrapped in "&#x200e;" references on both sides so that it
                        // keeps left-to-right order inside the combined text. For example, a
                        // subtitle "X" becomes "&#x200e;X&#x200e;" before formatting.
                        uiData.subtitle = String.Format(
                            ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"),
                            ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"),
                            "&#x200e;" + uiData.subtitle + "&#x200e;"
                        );
                    }
                    else
                    {
                        uiData.subtitle = ResourceMessage.CombineProductText("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR",
                            "&#x200e;" + uiData.subtitle + "&#x200e;");
                    }

                    // Icons are picked after the subtitle, and the choice depends only on
                    // IsSymphonyLite, not on the output type.
                    SetDualIcon(ref uiData);
                    break;
                case UIType.TvDualOnlyOptical:
                    // The two optical dual cases differ only in the resource key passed as the
                    // fallback label. SetDualOpticalSubtitle ignores the caller's subtitle and
                    // builds a new one from the stored speaker name.
                    SetDualOpticalSubtitle(ref uiData, "TV_SID_OPTICAL_KR_EVK");
                    SetDualIcon(ref uiData);
                    break;
                case UIType.TvDualAudioOutOptical:
                    SetDualOpticalSubtitle(ref uiData, "TV_SID_AUDIO_OUT_OPTICAL");
                    SetDualIcon(ref uiData);
                    break;
                // Center-mode outputs use .svg files looked up through GetResourcePath, not icon
                // names. Center-mode optical keeps the caller's subtitle unchanged.
                case UIType.WallCenterModeOptical:
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("quickset_soundoutput_centerspeaker_f.svg");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("quickset_soundoutput_centerspeaker_n.svg");
                    break;
                case UIType.WallCenterModeReceiver:
                    // Center-mode receiver always uses the String.Format form with the localized
                    // label, whatever the wall version, then takes the same center speaker icons
                    // as the optical case.
                    uiData.extension.support_marker = true;

                    uiData.subtitle = String.Format(
                        ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"),
                        ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"),
                        "&#x200e;" + uiData.subtitle + "&#x200e;"
                    );
                    uiData.focused_icon = ResourceSettingHelper.GetResourcePath("quickset_soundoutput_centerspeaker_f.svg");
                    uiData.unfocused_icon = ResourceSettingHelper.GetResourcePath("quickset_soundoutput_centerspeaker_n.svg");
                    break;

                case UIType.LineOut:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_opticalaudio2");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_opticalaudio2");
                    break;

                case UIType.HeadPhone:
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_headphone");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_l_headphone");
                    break;

                case UIType.TVDualSoundFrame:
                    // This logs the caller's subtitle before the next lines replace it with the
                    // combined product text.
                    FSLogger.DebugC(uiData.subtitle);
                    uiData.extension.support_marker = true;
                    // Unlike the dual receiver cases, this path does not check the wall version
                    // and has its own TV-plus-sound-frame icons rather than calling SetDualIcon.
                    uiData.subtitle = ResourceMessage.CombineProductText("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR",
                            "&#x200e;" + uiData.subtitle + "&#x200e;");
                    uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_tv+soundframe");
                    uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_tv+soundframe");
                    break;

                default:
                    FSLogger.DebugC("Wrong type !!! : %s1", FSLogger.GetEnumName(inputData.uiType));
                    // Returning an empty string here skips serialization, so callers get no JSON
                    // for an unmapped uiType.
                    return "";
            }

            // Every case that breaks out of the switch reaches this line, so the JSON always
            // reflects the icon and subtitle changes made above.
            return JsonConvert.SerializeObject(uiData);
        }

        /// <summary>
        /// Builds the dual optical subtitle in four ways, from whether a stored speaker name exists
        /// and whether the wall version is above 0. With a name of "Bar" and no wall version, the
        /// result is CombineProductText(key, "Bar") followed by " (", the localized fallback label
        /// and ")".
        /// </summary>
        private static void SetDualOpticalSubtitle(ref ResourcePreview uiData, string defaultString)
        {
            // The external Bluetooth speaker name is read from vconf each time. Null and empty are
            // both treated as no name.
            string speakerName = Vconf.GetString("memory/org.tizen.bt-settings-external-controller/ext_bt_spk_name");
            FSLogger.DebugC("speakerName: %s1", speakerName);

            if (string.IsNullOrEmpty(speakerName))
            {
                // With no name, the localized fallback label stands in for the device name in
                // either formatting path.
                if (ResourceMessage.WallVersion > 0)
                {
                    uiData.subtitle = String.Format(
                            ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"),
                            ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"), ResourceSettingHelper.Text(defaultString));
                }
                else
                {
                    uiData.subtitle = ResourceMessage.CombineProductText("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR",
                            ResourceSettingHelper.Text(defaultString));
                }
            }
            else
            {
                // With a wall version, the name alone fills the template and the fallback label is
                // not shown. Without one, the label is appended in parentheses.
                if (ResourceMessage.WallVersion > 0)
                {
                    uiData.subtitle = String.Format(
                            ResourceSettingHelper.Text("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR"),
                            ResourceSettingHelper.Text("TV_SID_MLED_CAOCT_NON_MICRO_LED"), speakerName);
                }
                else
                {
                    uiData.subtitle = ResourceMessage.CombineProductText("PJT_SID_SOUND_MIX_TV_PLUS_SOUNDBAR", speakerName) + " (" +
                            ResourceSettingHelper.Text(defaultString) + ")";
                }
            }
        }

        /// <summary>
        /// Picks the TV-plus-soundbar icon pair for every dual case, switching to the _uhd variants
        /// when IsSymphonyLite is true.
        /// </summary>
        private static void SetDualIcon(ref ResourcePreview uiData)
        {
            // The log line reads IsSymphonyLite first, so the condition below normally uses the
            // cached value. After a failed read, the property queries system info again.
            FSLogger.DebugC("IsSymphonyLite: %s1", IsSymphonyLite ? "T" : "F");

            if (IsSymphonyLite)
            {
                uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_tv+soundbar_uhd");
                uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_tv+soundbar_uhd");
            }
            else
            {
                uiData.focused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_device_m_tv+soundbar");
                uiData.unfocused_icon = ResourceSettingHelper.GetPrincipleFluxPath("i_icon_convergence_s_tv+soundbar");
            }
        }

        //This device isSymphony_lite and isSFF will be supported only through SystemInfo API. F_TV_GENERIC_SUPPORTED_SYMPHONY
        private static bool IsSymphonyLite
        {
            get
            {
                try
                {
                    // The system-info query runs only while the cache is null. After one
                    // successful read, later calls return the stored value.
                    if (isSymphonyLite == null)
                    {
                        int symphonySupport = Config.system_info.GetInt(Config.SystemInfoKeye.SYMPHONY_SUPPORT);
                        FSLogger.ErrorC("symphonySupport?: %d1", symphonySupport);

                        // Only a symphony support value of exactly 2 counts as lite. Any other
                        // integer caches false.
                        if (symphonySupport == 2)
                            isSymphonyLite = true;
                        else
                            isSymphonyLite = false;
                    }

                    // The cast cannot see null, because both branches above set the cache before
                    // reaching it.
                    return (bool)isSymphonyLite;
                }
                catch (Exception ex)
                {
                    // When the system-info query throws, the exception is logged, the cache stays
                    // null and the property returns false for this call.
                    FSLogger.Exception(ex);
                }

                return false;
            }
        }
    }
}
