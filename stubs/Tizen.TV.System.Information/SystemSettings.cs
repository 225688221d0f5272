// Stand-in for the TV's system settings by key (Tizen.TV.System.Information.SystemSettings): a
// key's value comes from the run's settings under `systemsettings.<KeyName>` (e.g.
// `systemsettings.TvNameInModel=QN90_NIKEL`); a key the settings lack reads as "" with an error
// result. A write keeps the value there, prints `setting: systemsettings.<KeyName>=<value>` and
// calls the key's change callback on the main loop.
using StubHost;

namespace Tizen.TV.System.Information
{
    public enum SystemSettingsKey
    {
        TvNameInModel,
        // The TV's optical (S/PDIF) output setting (the sound-output component, 013).
        TvOpticalOut,
        AccessibilityHighContrast,
        AllrangeSourceFocusedDeviceInformation,
        ContentPlayingInfo,
        FACTORY_HIDDEN_OSD_SCREEN_STATUS,
        LastService,
        LocaleLanguage,
        MEMORY_MYCONTENTS_PRELOADING,
        MYCONTENTS_STATUS,
        MultimediaContentPlayingInfo,
        RegionalFormatCalendar,
        TVINFO_FULL_KEY,
        TizenMyApp1,
        MyaccountToken,
        TvdName,
        LocaleCountry,
        CtcDuid,
        CtcModelId,
        MenuLanguage,
        AccessibilityTtsEnable,
        // Keys the voice apps (073, 068) read.
        TizenInformationBuildModel,
        SystemInfoCountry,
        SystemSmarthubCountry,
        MusicActivatedProfile,
        MemoryVoiceAppMusicState,
        AmbientBgmStatus,
        UsageVoiceGuide,
        AccessibilityMsgHighContrast,
        // Keys the notification app (056) and service (076) read and write.
        SmartHubPreviewJustResetAllClear,
        SmartHubPreviewReset,
        FactoryResetNotificationState,
        BadgeCountReceiveState,
        // Keys the shortcut overlay (176) reads.
        AccessibilityTts,
        SocialSupportPinupInUse,
        FlipCountryCode,
        MemoryEdenSourceCurrentSource,
        // Keys the IoT app library (087) reads: the country and the weather location.
        CountryCode,
        LatitudeOfWeatherLocation,
        LongitudeOfWeatherLocation,
        // The universal guide's configuration (JSON) the contents browser (055) reads and writes.
        SYSTEM_SETTINGS_KEY_UNIVERSALGUIDE_CONFIG,
        // The voice guide (screen reader) on or off (the virtual remote, 213).
        UiAccessibilityScreenReaderState,
    }

    public delegate void SystemSettingsChangedCallback(SystemSettingsKey key, global::System.IntPtr userData);

    public static partial class SystemSettings
    {
        static readonly global::System.Collections.Generic.Dictionary<SystemSettingsKey, SystemSettingsChangedCallback> changed = new global::System.Collections.Generic.Dictionary<SystemSettingsKey, SystemSettingsChangedCallback>();

        /// <summary>Keeps the value under `systemsettings.<KeyName>`, prints `setting: systemsettings.<KeyName>=<value>`
        /// and calls the key's listener on the main loop.</summary>
        public static int SetValueString(SystemSettingsKey key, string value)
        {
            lock (Host.Settings)
            {
                Host.Settings["systemsettings." + key] = value;
            }
            Host.Print("setting", "systemsettings." + key + "=" + value);
            if (changed.TryGetValue(key, out var cb))
            {
                Host.Loop.Post(() => cb(key, global::System.IntPtr.Zero));
            }
            return 0;
        }

        public static int SetValueInt(SystemSettingsKey key, int value) => SetValueString(key, value.ToString());

        /// <summary>0 when the key holds a number, -1 otherwise (value 0 then).</summary>
        public static int GetValueInt(SystemSettingsKey key, out int value)
        {
            GetValueString(key, out var text);
            return int.TryParse(text, out value) ? 0 : -1;
        }

        /// <summary>0 when the key holds true/false or 1/0, -1 otherwise (value false then).</summary>
        public static int GetValueBool(SystemSettingsKey key, out bool value)
        {
            GetValueString(key, out var text);
            value = text == "1" || text.Equals("true", global::System.StringComparison.OrdinalIgnoreCase);
            return value || text == "0" || text.Equals("false", global::System.StringComparison.OrdinalIgnoreCase) ? 0 : -1;
        }

        public static int SetChangedCb(SystemSettingsKey key, SystemSettingsChangedCallback callback)
        {
            changed[key] = callback;
            return 0;
        }

        internal static int SetChangedCb(SystemSettingsKey key, SystemSettingsChangedCallback callback, global::System.IntPtr userData)
        {
            changed[key] = (k, _) => callback(k, userData);
            return 0;
        }

        public static int UnsetChangedCb(SystemSettingsKey key)
        {
            changed.Remove(key);
            return 0;
        }

        /// <summary>0 when the key has a value, -1 when it has none ("" then).</summary>
        public static int GetValueString(SystemSettingsKey key, out string value)
        {
            value = Host.Setting("systemsettings." + key);
            if (value == null)
            {
                value = "";
                return -1;
            }
            return 0;
        }
    }
}
