/*
 * Keeps the current volume state (mute, key, level, audio type) for each category of TV sound
 * output and raises OnVolumeInfoChanged when that state changes. The constants map each speaker
 * route to an output category, and each category to the vconf key whose string value holds that
 * output's volume info as JSON. The manager builds one VolumeInfo per category, subscribes to
 * change notifications for every vconf key and to SpeakerManager's master volume and mute events,
 * and seeds the current values. Vconf updates are parsed and stored under the key's category, or
 * under its Sub counterpart when audioType is "sub"; master events update the TV entry.
 * Notifications are sent only while initDone is set: AddCallback sets it, Terminate clears it, and
 * Initialize registers again.
 */
using MSView.Controls.Sound;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Linq;
using Tizen;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.BPI;

namespace MSView.Controls.Sound
{
    public class VolumeInfoConstants
    {
        public const string VCONF_VOLUME_INFO_TV = "memory/multiscreen/volumeinfo_tv";

        public const string VCONF_VOLUME_INFO_EXT = "memory/multiscreen/volumeinfo_external";

        public const string VCONF_VOLUME_INFO_RECEIVER = "memory/multiscreen/volumeinfo_receiver";

        public const string VCONF_VOLUME_INFO_SOUNDSHARE = "memory/multiscreen/volumeinfo_soundshare";

        public const string VCONF_VOLUME_INFO_MULTIROOMLINK = "memory/multiscreen/volumeinfo_multiroomlink";

        public const string VCONF_VOLUME_INFO_BT_HEADSET = "memory/multiscreen/volumeinfo_btheadset";

        public const string VCONF_VOLUME_INFO_USB_HEADSET = "memory/multiscreen/volumeinfo_usbheadset";

        public const string MUTE_ON = "on";
        public const string MUTE_OFF = "off";
        public const string AUDIO_TYPE_SUB = "sub";

        public enum SoundOutputType
        {
            None = 0,
            TV,
            External,
            Receiver,
            SoundShare,
            SoundShareSub,
            MultiroomLink,
            BTHeadset,
            BTHeadsetSub,
            USBHeadset,
        }

        /// <summary>
        /// Lists each distinct vconf key once, giving seven keys. AddVconfCallback and
        /// RemoveVconfCallback walk this list, so a key left out here is never watched even if the
        /// map below has it.
        /// </summary>
        public static List<string> VolumeVconfList { get; } = new List<string>{
            VCONF_VOLUME_INFO_TV,
            VCONF_VOLUME_INFO_EXT,
            VCONF_VOLUME_INFO_RECEIVER,
            VCONF_VOLUME_INFO_SOUNDSHARE,
            VCONF_VOLUME_INFO_MULTIROOMLINK,
            VCONF_VOLUME_INFO_BT_HEADSET,
            VCONF_VOLUME_INFO_USB_HEADSET,
        };

        /// <summary>
        /// SoundShareSub and BTHeadsetSub share their main type's key, so a reverse lookup by key
        /// matches two entries for those keys. None has no key, so UpdateCurrentVolumeInfo logs an
        /// error when the selected speaker maps to None.
        /// </summary>
        public static Dictionary<SoundOutputType, string> SoundOutputVolumeVconfMap { get; } = new Dictionary<SoundOutputType, string>
        {
            { SoundOutputType.TV, VCONF_VOLUME_INFO_TV },
            { SoundOutputType.External, VCONF_VOLUME_INFO_EXT },
            { SoundOutputType.Receiver, VCONF_VOLUME_INFO_RECEIVER },
            { SoundOutputType.SoundShare, VCONF_VOLUME_INFO_SOUNDSHARE },
            { SoundOutputType.SoundShareSub, VCONF_VOLUME_INFO_SOUNDSHARE },
            { SoundOutputType.MultiroomLink, VCONF_VOLUME_INFO_MULTIROOMLINK },
            { SoundOutputType.BTHeadset, VCONF_VOLUME_INFO_BT_HEADSET },
            { SoundOutputType.BTHeadsetSub, VCONF_VOLUME_INFO_BT_HEADSET },
            { SoundOutputType.USBHeadset, VCONF_VOLUME_INFO_USB_HEADSET }
        };

        /// <summary>
        /// Several routes collapse into one category; for example Headphone, CableOut and HDMIArc
        /// all become External. No route maps to None or to either Sub type, so any route missing
        /// here falls back to None in GetSoundOutputType.
        /// </summary>
        public static Dictionary<SoundTvOutputRoute, SoundOutputType> SoundOutputTypeMap { get; } = new Dictionary<SoundTvOutputRoute, SoundOutputType>
        {
            { SoundTvOutputRoute.TV, SoundOutputType.TV },
            { SoundTvOutputRoute.HtML, SoundOutputType.TV },
            { SoundTvOutputRoute.NfdService, SoundOutputType.TV },
            { SoundTvOutputRoute.Headphone, SoundOutputType.External },
            { SoundTvOutputRoute.CableOut, SoundOutputType.External },
            { SoundTvOutputRoute.HDMIArc, SoundOutputType.External },
            { SoundTvOutputRoute.SpeakerOut, SoundOutputType.Receiver },
            { SoundTvOutputRoute.AudioCodec, SoundOutputType.Receiver },
            { SoundTvOutputRoute.Wasapi, SoundOutputType.Receiver },
            { SoundTvOutputRoute.SoundShare, SoundOutputType.SoundShare },
            { SoundTvOutputRoute.MultiroomLink, SoundOutputType.MultiroomLink },
            { SoundTvOutputRoute.AIOT, SoundOutputType.MultiroomLink },
            { SoundTvOutputRoute.RSeAudio, SoundOutputType.BTHeadset },
            { SoundTvOutputRoute.Usb, SoundOutputType.USBHeadset }
        };
    }

    public class VolumeInfo
    {
        public string mute; // on, off
        public string volumeKey;
        public string volumeLevel;
        public string audioType; // main, sub, none

        /// <summary>
        /// The defaults describe an unmuted main output with no known key or level, and that is
        /// what a missing or unparsable entry reads as.
        /// </summary>
        public VolumeInfo(string _mute = VolumeInfoConstants.MUTE_OFF, string _volumeKey = "none",
                    string _volumeLevel = "none", string _audioType = "main")
        {
            mute = _mute;
            volumeKey = _volumeKey;
            volumeLevel = _volumeLevel;
            audioType = _audioType;
        }

        public void SetInfo(string _mute, string _volumeKey, string _volumeLevel, string _audioType = "main")
        {
            mute = _mute;
            volumeKey = _volumeKey;
            volumeLevel = _volumeLevel;

            // Multi-room VAR or SPDIF does not return audioType
            // So to avoid overwriting current audio type with null, check it before doing so
            if (!String.IsNullOrEmpty(_audioType))
            {
                audioType = _audioType;
            }
        }

        public override string ToString()
        {
            return "mute:" + mute + " volumeKey:" + volumeKey + " volumeLevel:" + volumeLevel + " type:" + audioType;
        }
    }

    /// <summary>
    /// The constructor is private, so the single instance is created through the Singleton base;
    /// the constructor already registers callbacks and reads the current state.
    /// </summary>
    class VolumeInfoManager : Singleton<VolumeInfoManager>
    {
        public delegate void onVolumeInfoChanged(VolumeInfo volumeInfo, SoundTvOutputRoute route);

        /// <summary>
        /// The empty delegate keeps the event from ever being null, so the handlers below can
        /// invoke it with no null check, even with no subscribers.
        /// </summary>
        public event onVolumeInfoChanged OnVolumeInfoChanged = delegate { };

        /// <summary>
        /// Gates only the outgoing event: handlers still update stored values while it is false.
        /// Only AddCallback's registering branch sets it, and Terminate clears it.
        /// </summary>
        private bool initDone = false;
        private bool isCallbackRegistered = false;
        /// <summary>
        /// Holds one entry for every enum value, including None and both Sub types. Entries are
        /// changed in place, so a VolumeInfo returned to a caller sees later updates.
        /// </summary>
        private Dictionary<VolumeInfoConstants.SoundOutputType, VolumeInfo> volumeInfoMap = new Dictionary<VolumeInfoConstants.SoundOutputType, VolumeInfo>();

        #region Construct
        // Set private constructor - singleton
        private VolumeInfoManager()
        {
            FSLogger.Info("Construct VolumeInfoManager");
            // The map has to exist before InitData, because the update steps read and write its
            // entries.
            CreateVolumeInfoMap();
            InitData();
        }

        ~VolumeInfoManager()
        {
            FSLogger.Error("Destruct VolumeInfoManager");
        }

        /// <summary>
        /// Useful after Terminate: it registers the callbacks again and sets initDone back. If
        /// callbacks are still registered, AddCallback skips and initDone stays as it is, but the
        /// state is still re-read.
        /// </summary>
        public void Initialize()
        {
            FSLogger.Info("Initialize");
            InitData();
        }

        /// <summary>
        /// Callbacks are removed before initDone is cleared, and later callbacks are dropped by
        /// RemoveCallback, so no event is raised after this returns.
        /// </summary>
        public void Terminate()
        {
            FSLogger.Info("Terminate");
            RemoveCallback();
            initDone = false;
        }

        private void InitData()
        {
            AddCallback();
            UpdateCurrentVolumeInfo();
            UpdateCurrentMasterVolumeInfo();
        }
        #endregion

        #region Getter/Setter
        /// <summary>
        /// A TV route reads the master level and mute from SpeakerManager first, so the TV entry is
        /// fresh; other outputs return whatever the last vconf update stored. An unknown route maps
        /// to None, which is in the map, so its default entry is returned. The result is the stored
        /// object, not a copy.
        /// </summary>
        public VolumeInfo GetVolumeInfo(SoundTvOutputRoute type)
        {
            var soundOutputType = GetSoundOutputType(type);
            if (soundOutputType == VolumeInfoConstants.SoundOutputType.TV)
            {
                UpdateCurrentMasterVolumeInfo();
            }

            if (volumeInfoMap.TryGetValue(soundOutputType, out var volumeInfo))
            {
                return volumeInfo;
            }
            else
            {
                FSLogger.Error($"Fail to get VolumeInfo on VolumeInfoMap. type:[{type}]");
                return new VolumeInfo();
            }
        }
        #endregion

        #region Callback
        private void AddCallback()
        {
            FSLogger.Error("AddCallback");

            // Without this guard, a repeated Initialize would subscribe the same handlers twice
            // and every change would be reported twice.
            if (isCallbackRegistered == true)
            {
                FSLogger.Error("Callback already registered. Skip add callback");
            }
            else
            {
                // Any earlier subscription is removed before adding, so the add below does not
                // stack on one left from a partial setup.
                RemoveVconfCallback();
                RemoveMasterVolumeCallback();

                AddVconfCallback();
                AddMasterVolumeCallback();
                this.isCallbackRegistered = true;
                // Set even if some vconf registrations failed, because AddVconfCallback only logs
                // per-key errors.
                this.initDone = true;
            }
        }

        private void RemoveCallback()
        {
            FSLogger.Error("RemoveCallback");
            if (isCallbackRegistered == false)
            {
                FSLogger.Error("Callback is not registered. Skip remove callback");
            }
            else
            { 
                RemoveMasterVolumeCallback();
                RemoveVconfCallback();
                this.isCallbackRegistered = false;
            }
        }

        private void AddVconfCallback()
        {
            // Request changed volume info on vconf value
            foreach (var vconfKey in VolumeInfoConstants.VolumeVconfList)
            {
                try
                {
                    // A nonzero return means registration failed for this key; the loop carries
                    // on, so one bad key does not stop the others being watched.
                    if (Vconf.NotifyKeyChanged(vconfKey, new Vconf.VconfCallBack(OnVolumeInfoChangedEvent), IntPtr.Zero) != 0)
                    {
                        FSLogger.Error($"vconf[{vconfKey}] Notify error");
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error("Fail to add vconf callback. err : " + e.Message);
                }
            }
        }

        private void RemoveVconfCallback()
        {
            foreach (var vconfKey in VolumeInfoConstants.VolumeVconfList)
            {
                try
                {
                    // Each failure is caught per key, so teardown keeps going through the whole
                    // list.
                    Vconf.IgnoreKeyChanged(vconfKey, new Vconf.VconfCallBack(OnVolumeInfoChangedEvent));
                }
                catch (Exception e)
                {
                    FSLogger.Error("Fail to remove vconf callback. err : " + e.Message);
                }
            }
        }

        private void AddMasterVolumeCallback()
        {
            SpeakerManager.GetInstance().OnMasterVolumeChanged += OnMasterVolumeChanged;
            SpeakerManager.GetInstance().OnMasterMuteChanged += OnMasterMuteChanged;
        }

        private void RemoveMasterVolumeCallback()
        {
            SpeakerManager.GetInstance().OnMasterVolumeChanged -= OnMasterVolumeChanged;
            SpeakerManager.GetInstance().OnMasterMuteChanged -= OnMasterMuteChanged;
        }

        private void OnMasterVolumeChanged(object sender, MasterVolumeChangeEvent e)
        {
            FSLogger.Error("OnMasterVolumeChanged : " + e.Level.ToString());
            // GetVolumeInfo refreshes the TV entry from SpeakerManager, and the event's level is
            // then written over it, so the stored level matches this event even while
            // notifications are held back.
            var volumeInfo = GetVolumeInfo(SoundTvOutputRoute.TV);
            if (volumeInfo != null)
            {
                volumeInfo.volumeLevel = e.Level.ToString();
                if (!initDone)
                {
                    return;
                }
                OnVolumeInfoChanged(volumeInfo, SoundTvOutputRoute.TV);
            }
        }

        private void OnMasterMuteChanged(object sender, MasterMuteChangeEvent e)
        {
            FSLogger.Error($"OnMasterMuteChanged : {e.Mute}");
            var volumeInfo = GetVolumeInfo(SoundTvOutputRoute.TV);
            if (volumeInfo != null)
            {
                // Only a value of 1 means muted; any other value is stored as "off".
                volumeInfo.mute = (e.Mute == 1) ? VolumeInfoConstants.MUTE_ON : VolumeInfoConstants.MUTE_OFF;
                if (!initDone)
                {
                    return;
                }
                OnVolumeInfoChanged(volumeInfo, SoundTvOutputRoute.TV);
            }
        }

        /// <summary>
        /// Runs for any of the watched vconf keys. The flow is: read the native node, map its key
        /// name to a category, parse the JSON value, store it, then notify. Each failure returns
        /// quietly.
        /// </summary>
        private void OnVolumeInfoChangedEvent(IntPtr node, IntPtr userData)
        {
            FSLogger.Error(nameof(OnVolumeInfoChangedEvent));
            var tvVconfKey = String.Empty;
            var value = String.Empty;

            if (TryGetKeyAndValue(node, ref tvVconfKey, ref value) == false)
            {
                return;
            }

            // A key not in the map gives a default KeyValuePair, whose Key is the enum's zero
            // value None, so an unrelated key stops here.
            var soundOutputType = GetSoundOutputTypeByVconf(tvVconfKey);
            if (soundOutputType == VolumeInfoConstants.SoundOutputType.None)
            {
                return;
            }

            if (TryParsingVolumeInfoData(value, out var volumeInfo))
            {
                UpdateVolumeInfo(soundOutputType, volumeInfo);
                if (!initDone)
                {
                    return;
                }
                // Subscribers get the freshly parsed object, not the stored entry. The route is
                // taken from the main category, even when the update went to a Sub entry.
                OnVolumeInfoChanged(volumeInfo, GetSoundOutputRoute(soundOutputType));
            }
        }


        #endregion

        #region Volume Info Map
        private void CreateVolumeInfoMap()
        {
            FSLogger.Error(nameof(CreateVolumeInfoMap));

            // Clearing first lets the method run again without Add throwing on duplicate keys.
            volumeInfoMap.Clear();
            // Enum.GetValues covers every member, so a new SoundOutputType value gets an entry
            // with no further change here.
            foreach (VolumeInfoConstants.SoundOutputType soundOutputType in Enum.GetValues(typeof(VolumeInfoConstants.SoundOutputType)))
            {
                volumeInfoMap.Add(soundOutputType, new VolumeInfo());
            }
        }

        private VolumeInfo GetVolumeInfo(VolumeInfoConstants.SoundOutputType type)
        {
            if (volumeInfoMap.TryGetValue(type, out var volumeInfo))
            {
                return volumeInfo;
            }
            else
            {
                FSLogger.Error($"Fail to get VolumeInfo on VolumeInfoMap. type:[{type}]");
                return new VolumeInfo();
            }
        }

        private void SetVolumeInfo(VolumeInfoConstants.SoundOutputType type, VolumeInfo info)
        {
            // The indexer adds the entry or replaces it, and never throws on an existing key.
            volumeInfoMap[type] = info;
        }
        #endregion

        #region Enum Conversion

        /// <summary>
        /// Reverse lookup that returns the first route mapped to the category. Where no route
        /// matches, as for None or the Sub types, the default pair gives
        /// default(SoundTvOutputRoute).
        /// </summary>
        private SoundTvOutputRoute GetSoundOutputRoute(VolumeInfoConstants.SoundOutputType type)
        {
            return VolumeInfoConstants.SoundOutputTypeMap
                    .Where(kvp => kvp.Value.Equals(type))
                    .FirstOrDefault()
                    .Key;
        }

        /// <summary>
        /// For a shared key such as the BT headset key, both BTHeadset and BTHeadsetSub match, and
        /// the first one enumerated is returned. UpdateVolumeInfo then uses audioType to pick main
        /// or sub.
        /// </summary>
        private VolumeInfoConstants.SoundOutputType GetSoundOutputTypeByVconf(string type)
        {
            return VolumeInfoConstants.SoundOutputVolumeVconfMap
                    .Where(kvp => kvp.Value.Equals(type))
                    .FirstOrDefault()
                    .Key;
        }

        private VolumeInfoConstants.SoundOutputType GetSoundOutputType(SoundTvOutputRoute type)
        {
            if (VolumeInfoConstants.SoundOutputTypeMap.TryGetValue(type, out var soundOutputType))
            {
                return soundOutputType;
            }
            else
            {
                FSLogger.Error("Fail to get SoundoutputType.");
                return VolumeInfoConstants.SoundOutputType.None;
            }
        }

        private VolumeInfoConstants.SoundOutputType GetSoundOutputSubType(VolumeInfoConstants.SoundOutputType type)
        {
            // Only BTHeadset and SoundShare have sub entries; every other type maps to itself, so
            // a "sub" update for TV or External lands on the main entry.
            switch (type)
            {
                case VolumeInfoConstants.SoundOutputType.BTHeadset:
                    return VolumeInfoConstants.SoundOutputType.BTHeadsetSub;
                case VolumeInfoConstants.SoundOutputType.SoundShare:
                    return VolumeInfoConstants.SoundOutputType.SoundShareSub;
                default:
                    return type;
            }
        }
        #endregion

        #region Data Processing
        private bool TryGetKeyAndValue(IntPtr node, ref string key, ref string value)
        {
            try
            {
                // The node points to a native VconfKeyNode; the key name and string value are read
                // as ANSI text. Any exception leaves key and value unusable and returns false.
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                key = Marshal.PtrToStringAnsi(keyNode.keyname);
                value = Marshal.PtrToStringAnsi(keyNode.strValue);
                FSLogger.Error($"Key:{key} Value:{value}");
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to get key and value. error:[{e.Message}]");
            }
            return false;
        }

        /// <summary>
        /// JSON that deserializes to null, such as the literal null, returns false. Exceptions, for
        /// example from a null or malformed string, return false with a default VolumeInfo in info.
        /// Callers use info only when true is returned.
        /// </summary>
        private bool TryParsingVolumeInfoData(string value, out VolumeInfo info)
        {
            try
            {
                info = JsonConvert.DeserializeObject<VolumeInfo>(value);
                if (info == null)
                {
                    FSLogger.Error("volumeInfo is null");
                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to parse data. err = $" + e.Message);
            }
            info = new VolumeInfo();
            return false;
        }
        #endregion

        /// <summary>
        /// Reads the live master state into the TV entry without raising any event;
        /// GetVolumeInfo(route) and construction use it to keep the TV entry current.
        /// </summary>
        private void UpdateCurrentMasterVolumeInfo()
        {
            var muteState = SpeakerManager.GetInstance().GetMasterMute() ? VolumeInfoConstants.MUTE_ON : VolumeInfoConstants.MUTE_OFF;
            var level = SpeakerManager.GetInstance().GetMasterVolume().ToString();
            var volumeInfo = GetVolumeInfo(VolumeInfoConstants.SoundOutputType.TV);
            if (volumeInfo != null)
            {
                volumeInfo.volumeLevel = level;
                volumeInfo.mute = muteState;
            }
        }

        private void UpdateCurrentVolumeInfo()
        {
            // Only the output selected at this moment is read from vconf; other categories keep
            // their defaults until their key changes.
            var curSoundOutput = GetSoundOutputType(SpeakerManager.GetInstance().GetSpeakerSelection());

            // Both checks must pass: the category needs a vconf key, and that key's value must
            // parse. None, or an empty or invalid value, falls to the error log.
            if (VolumeInfoConstants.SoundOutputVolumeVconfMap.TryGetValue(curSoundOutput, out var soundoutputVconf) == true &&
                TryParsingVolumeInfoData(Vconf.GetString(soundoutputVconf), out var info) == true)
            {
                UpdateVolumeInfo(curSoundOutput, info);
            }
            else
            {
                FSLogger.Error($"Fail to get vconf. curSoundOutput:[{curSoundOutput}]");
            }
        }

        /// <summary>
        /// Example: key BT headset with audioType "sub" starts on BTHeadset, is redirected to
        /// BTHeadsetSub, and that entry's fields are overwritten. SetInfo copies the fields into
        /// the stored object instead of replacing it, so references callers already hold see the
        /// change.
        /// </summary>
        private void UpdateVolumeInfo(VolumeInfoConstants.SoundOutputType type, VolumeInfo changedInfo)
        {
            var volumeInfo = GetVolumeInfo(type);
            // The null check matters because some sources send no audioType, and those updates go
            // to the main entry.
            if (changedInfo.audioType != null && changedInfo.audioType.Equals(VolumeInfoConstants.AUDIO_TYPE_SUB))
            {
                // Get VolumeInfo of Sub of its main type
                var otherType = GetSoundOutputSubType(type);
                volumeInfo = GetVolumeInfo(otherType);
                type = otherType;
            }

            volumeInfo.SetInfo(changedInfo.mute, changedInfo.volumeKey, changedInfo.volumeLevel, changedInfo.audioType);
            SetVolumeInfo(type, volumeInfo);
        }
    }
}
