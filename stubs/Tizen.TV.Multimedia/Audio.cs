// Stand-in for the TV's sound manager (Tizen.TV.Multimedia.Audio): the speaker the sound goes to
// (setting audio.speaker, a SoundTvOutputRoute name; default the TV speaker), the master mute and
// volume, and Multi View's mixing, zone speakers and balances.
// A change is printed ("audio: <call> <value>") and raises speakerChanged.
using System;
using StubHost;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// Where the TV's sound goes. The first values line up with the sound-output component's own
    /// list (SoundOutputElementCommon.SoundOutput, 011), which it casts to these.
    /// </summary>
    public enum SoundTvOutputRoute
    {
        Unknown = -1,
        TvSpeaker = 0,
        HDMI = 1,
        Receiver = 2,
        BluetoothAudio = 3,
        Multiroom = 4,
        BluetoothHeadset = 5,
        Optical = 6,
        AlwaysOnConnectedBT = 7,
        // The selection names of the older calls (sound mode): off, the TV and an external speaker both, external only.
        SOUND_TV_OUT_OFF = 100,
        SOUND_TV_OUT_BOTH = 101,
        SOUND_TV_OUT_EXTERNAL = 102,
        BluetoothDevice = BluetoothAudio,
        // No speaker chosen (Multi View, 037).
        Off = Unknown,
        // The speaker kinds the multi-view plug-in (037) tells apart, each its own value.
        None = 200,
        TV = 201,
        TV_SPEAKER = 202,
        TvInternalSpeaker = 203,
        SpeakerOut = 204,
        HDMIArc = 205,
        SOUND_BAR_ARC = 206,
        ARC_TTS_SPEAKER = 207,
        AnynetTx_SOundbar = 208,
        AnynetTx_Receiver = 209,
        AnynetTx_Radio = 210,
        AnynetTx_AudioOut = 211,
        OPTIC = 212,
        OpticalJack = 213,
        SOUND_BAR_OPTIC = 214,
        ARC_TTS_OPTIC = 215,
        ACM_OPTIC = 216,
        ACM_SPEAKER = 217,
        SOUND_BAR_SPEAKER = 218,
        BT_SPEAKER_OUT = 219,
        BtAudioAccesory = 220,
        Bluetooth_SoundShare = 221,
        SoundShare = 222,
        AnynetTx_BTWithoutDPA = 223,
        Headphone = 224,
        TvInternalHeadphone = 225,
        HEADSET_OUT = 226,
        MultiroomLink = 227,
        USB = 228,
        Usb = 229,
        USB_SPEAKER_OUT = 230,
        LINEOUT = 231,
        CableOut = 232,
        JackAudioCable = 233,
        AnynetTx_JjakAudioCable = 234,
        Nfc = 235,
        AnynetTx_NFC = 236,
        AIOT = 237,
        AudioCodec = 238,
        HtML = 239,
        MultimediaDevice = 240,
        NfdService = 241,
        Other = 242,
        RSeAudio = 243,
        Wasapi = 244,
    }

    public class MasterMuteChangeEvent : EventArgs
    {
        public MasterMuteChangeEvent(int mute)
        {
            Mute = mute;
        }

        /// <summary>1 muted, 0 not.</summary>
        public int Mute { get; }
    }

    public class MasterVolumeChangeEvent : EventArgs
    {
        public MasterVolumeChangeEvent(int level)
        {
            Level = level;
        }

        public int Level { get; }
    }

    /// <summary>The speaker a Multi View zone's sound goes to changed (zone -1: every zone).</summary>
    public class MultiviewSpeakerSelectionChangedEventArgs : EventArgs
    {
        public MultiviewSpeakerSelectionChangedEventArgs(int zoneid, SoundTvOutputRoute route)
        {
            Zoneid = zoneid;
            Route = route;
        }

        public int Zoneid { get; }
        public SoundTvOutputRoute Route { get; }
    }

    public class SpeakerSelectionChangeEvent : EventArgs
    {
        public SpeakerSelectionChangeEvent(SoundTvOutputRoute route)
        {
            Route = route;
        }

        public SoundTvOutputRoute Route { get; }
    }

    public static class Audio
    {
        static SoundTvOutputRoute? speaker;

        public static event EventHandler<SpeakerSelectionChangeEvent> speakerChanged;

        public static int SoundManagerGetSpeakerSelection(ref SoundTvOutputRoute route)
        {
            if (speaker != null)
            {
                route = speaker.Value;
            }
            else if (!Enum.TryParse(Host.Setting("audio.speaker", ""), out route))
            {
                route = SoundTvOutputRoute.TvSpeaker;
            }
            return 0;
        }

        public static int SoundManagerSetSpeakerSelection(SoundTvOutputRoute route)
        {
            speaker = route;
            Host.Print("audio", "SetSpeakerSelection " + route);
            speakerChanged?.Invoke(null, new SpeakerSelectionChangeEvent(route));
            return 0;
        }

        public static int SoundManagerSetMasterMute(bool mute)
        {
            Host.Print("audio", "SetMasterMute " + mute);
            masterMute = mute;
            masterMuteChanged?.Invoke(null, new MasterMuteChangeEvent(mute ? 1 : 0));
            return 0;
        }

        // Multi View (037): the master volume (setting audio.volume, default 10) and mute, whether
        // the zones' sounds are mixed, and each zone's speaker and volume balance (by resource id).
        static bool? masterMute;
        static int? masterVolume;
        static bool mixingMode;
        static readonly global::System.Collections.Generic.Dictionary<int, SoundTvOutputRoute> zoneSpeakers = new global::System.Collections.Generic.Dictionary<int, SoundTvOutputRoute>();
        static readonly global::System.Collections.Generic.Dictionary<int, int> zoneBalances = new global::System.Collections.Generic.Dictionary<int, int>();

        public static event EventHandler<MasterMuteChangeEvent> masterMuteChanged;
        public static event EventHandler<MasterVolumeChangeEvent> masterVolumeChanged;
        public static event EventHandler<MultiviewSpeakerSelectionChangedEventArgs> multiviewSpeakerSelectionChanged;

        public static int SoundManagerGetMasterMute(ref bool mute)
        {
            mute = masterMute ?? Host.Setting("audio.mute", "0") == "1";
            return 0;
        }

        public static int SoundManagerGetMasterVolume(ref int volume)
        {
            volume = masterVolume ?? (int.TryParse(Host.Setting("audio.volume", "10"), out var v) ? v : 10);
            return 0;
        }

        public static int SoundManagerSetMasterVolume(int volume)
        {
            masterVolume = volume;
            Host.Print("audio", "SetMasterVolume " + volume);
            masterVolumeChanged?.Invoke(null, new MasterVolumeChangeEvent(volume));
            return 0;
        }

        public static int SoundManagerGetMultiviewMixingMode(ref bool onoff)
        {
            onoff = mixingMode;
            return 0;
        }

        public static int SoundManagerSetMultiviewMixingMode(bool onoff)
        {
            mixingMode = onoff;
            Host.Print("audio", "SetMultiviewMixingMode " + onoff);
            return 0;
        }

        /// <summary>Mixes (or stops mixing) the sounds of the two zones' resources.</summary>
        public static int SoundManagerSetMultiviewMixingMode(bool onoff, int zone1, int zone2)
        {
            mixingMode = onoff;
            Host.Print("audio", "SetMultiviewMixingMode " + onoff + " " + zone1 + " " + zone2);
            return 0;
        }

        public static int SoundManagerGetMultiviewSpeakerSelectionWithZoneId(ref SoundTvOutputRoute route, int zone)
        {
            if (!zoneSpeakers.TryGetValue(zone, out route))
            {
                SoundManagerGetSpeakerSelection(ref route);
            }
            return 0;
        }

        public static int SoundManagerSetMultiviewSpeakerSelectionWithZoneId(SoundTvOutputRoute route, int zone)
        {
            zoneSpeakers[zone] = route;
            Host.Print("audio", "SetMultiviewSpeakerSelection " + zone + " " + route);
            multiviewSpeakerSelectionChanged?.Invoke(null, new MultiviewSpeakerSelectionChangedEventArgs(zone, route));
            return 0;
        }

        public static int SoundManagerGetMultiviewVolumeBalanceWithZoneId(ref int volume, int zone)
        {
            volume = zoneBalances.TryGetValue(zone, out var v) ? v : 50;
            return 0;
        }

        public static int SoundManagerSetMultiviewVolumeBalanceWithZoneId(int rate, int zone)
        {
            zoneBalances[zone] = rate;
            Host.Print("audio", "SetMultiviewVolumeBalance " + zone + " " + rate);
            return 0;
        }
    }
}
