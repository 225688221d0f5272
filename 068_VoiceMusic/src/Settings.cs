/*
 * Reads TV system settings to pick the default music content provider and to answer feature checks
 * for the voice music app. Initialize subscribes to BixbyMenu's provider-change event and runs
 * UpdateBixbySettings at once, so the default provider is set at startup and reset on each change.
 * The other static helpers are independent queries. They read the display mode, country values or
 * debug flags on every call and keep no state, except the CurrentCpId property, which this class
 * only declares.
 */
using VoiceMusic;
using System;
using Tizen;
using Tizen.Applications;
using Tizen.TV.System.Information;
using Tizen.TV.System.Config;
using Tizen.TV.FLUX;
using Tizen.TV.Application;

namespace VoiceMusic
{
    partial class Settings
    {
        public const string DEBUG_TAG_NAME = "VOICEMUSIC";
        public const string OwnPackageId = "com.quavilor.tv.voiceassistant-music";
        public const string OwnAppId = "com.quavilor.tv.voiceassistant-music";
        static public CPId CurrentCpId { get; set; }

        public const SystemSettingsKey CountryKey = SystemSettingsKey.SystemInfoCountry; // Country Info R/W Integer
        public const SystemSettingsKey SmartHubCountryKey = SystemSettingsKey.SystemSmarthubCountry; // Smarthub Country R/W String

        /// <summary>
        /// Returns true for Ambient or AoV mode, except Ambient on a Luxo model. Every other mode
        /// returns false.
        /// </summary>
        static public bool IsThisModeForHmpUi()
        {
            TvMode.TvModeEnum mode = TvModeManager.GetTvModeEnum();
            // The Luxo check comes first because the next line would otherwise return true for
            // Ambient.
            if (mode == TvMode.TvModeEnum.Ambient && Luxo.IsLuxoModels()) return false;                                                             //keep Modal modeused by luxo
            if ((mode == TvMode.TvModeEnum.Ambient) || (mode == TvMode.TvModeEnum.AoV)) return true;
            else return false;
        }

        public static string GetSmartHubCountry()
        {
            // The Boolean result of GetValueString is not checked, so the method returns whatever
            // value the out parameter holds.
            SystemSettings.GetValueString(SmartHubCountryKey, out string country);
            return country;
        }

        /// <summary>
        /// Calling this again would add a second handler, and every change would then recompute the
        /// default twice.
        /// </summary>
        static public void Initialize()
        {
            BixbyMenu.BixbyMusicCpEvent += OnBixbyMusicCpChanged;
            UpdateBixbySettings();
        }

        static private void OnBixbyMusicCpChanged(object sender, EventArgs ea)
        {
            UpdateBixbySettings();
        }

        /// <summary>
        /// The default provider depends on both the locale and the country. ko_KR needs country
        /// Korea and en_US needs country US. If the pair does not match, defaultCpId stays
        /// CP_ID_UNKNOWN and is passed on as is. For example, locale ko_KR with country US gives
        /// CP_ID_UNKNOWN. Any other locale gives CP_ID_YOUTUBE whatever the country is.
        /// </summary>
        static public void UpdateBixbySettings()
        {
            SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out string locale);
            SystemSettings.GetValueInt(CountryKey, out int country);
            // The raw integer is cast straight to the enum. A value with no named member still
            // compares unequal to KOREA and US.
            SystemInfoCountryE countryE = (SystemInfoCountryE)country;

            Log.Info(DEBUG_TAG_NAME, "country:" + country + "  countryE:" + countryE + "  locale_language:" + locale);
            // set default mcp based on Locale Language first, and modify based on Country
            CPId defaultCpId = CPId.CP_ID_UNKNOWN;
            switch (locale)
            {
                case "ko_KR":
                    {
                        if (countryE == SystemInfoCountryE.SYSTEM_INFO_COUNTRY_KOREA)
                        {
                            string bixbyDefault = BixbyMenu.GetBixbyMenuDefaultCp("KR");
                            switch (bixbyDefault)
                            {
                                // The "Quavilor Music" entry maps to Bugs, as do unknown names.
                                case "Quavilor Music":
                                    defaultCpId = CPId.CP_ID_BUGS;
                                    break;
                                case "Melon":
                                    defaultCpId = CPId.CP_ID_MELON;
                                    break;
                                case "Bugs":
                                    defaultCpId = CPId.CP_ID_BUGS;
                                    break;
                                case "YouTube":
                                    defaultCpId = CPId.CP_ID_YOUTUBE;
                                    break;
                                default:
                                    defaultCpId = CPId.CP_ID_BUGS;
                                    break;
                            }
                        }
                    }
                    break;
                case "en_US":
                    {
                        if (countryE == SystemInfoCountryE.SYSTEM_INFO_COUNTRY_US)
                        {
                            string bixbyDefault = BixbyMenu.GetBixbyMenuDefaultCp("US");
                            switch (bixbyDefault)
                            {
                                case "Spotify":
                                    defaultCpId = CPId.CP_ID_SPOTIFY;
                                    break;
                                case "YouTube":
                                    defaultCpId = CPId.CP_ID_YOUTUBE;
                                    break;
                                // Any menu name other than the two listed falls back to
                                // CP_ID_SPOTIFY. For example, a US menu default of "Melon" yields
                                // CP_ID_SPOTIFY.
                                default:
                                    defaultCpId = CPId.CP_ID_SPOTIFY;
                                    break;

                            }
                        }
                    }
                    break;
                default:
                    {
                        defaultCpId = CPId.CP_ID_YOUTUBE; // for Other Country
                    }
                    break;
            }

            CpInfoMap.SetDefaultCp(defaultCpId);

            // GetDefaultCp is read back after SetDefaultCp, so the log shows the provider name
            // that CpInfoMap actually holds.
            Log.Info(DEBUG_TAG_NAME, "country:" + country + "  countryE:" + countryE + "  defaultCpId:" + defaultCpId + "  defaultCp.Name:" + CpInfoMap.GetDefaultCp().GetCpName());
        }

        /// <summary>
        /// Only the country setting is used, not the locale. Korea maps to "KR", US maps to "US",
        /// and every other value, including unnamed ones, maps to "Other".
        /// </summary>
        static public string GetCountry()
        {
            SystemSettings.GetValueInt(CountryKey, out int country);
            SystemInfoCountryE countryE = (SystemInfoCountryE)country;

            string countryStr = "";

            if (countryE == SystemInfoCountryE.SYSTEM_INFO_COUNTRY_KOREA)
            {
                countryStr = "KR";
            }
            else if (countryE == SystemInfoCountryE.SYSTEM_INFO_COUNTRY_US)
            {
                countryStr = "US";
            }
            else
            {
                countryStr = "Other";
            }

            Log.Info(DEBUG_TAG_NAME, "country:" + country + "  countryE:" + countryE + "  countryStr:" + countryStr);
            return countryStr;
        }

        /// <summary>
        /// The debug flags override the device check in a fixed order. ForceDisableSoundWallMode
        /// wins over everything, then EnableSoundWallMode, then the MusicFlex availability result.
        /// </summary>
        public static bool IsSoundWallSupported()
        {
        	bool bSoundWallSupported = false;
            if (MusicFlex.IsAvailableMusicFlex())
            {
            	bSoundWallSupported = true;
            }
            if (Dbg.ForceDisableSoundWallMode)
            {
                bSoundWallSupported = false;
                Log.Info(DEBUG_TAG_NAME, "ForceDisableSoundWallMode");
            }
            else if (Dbg.EnableSoundWallMode)
            {
                Log.Info(DEBUG_TAG_NAME, "EnableSoundWallMode:" + Dbg.EnableSoundWallMode);
                bSoundWallSupported = true;
            }

            Log.Info(DEBUG_TAG_NAME, "bSoundWallSupported:" + bSoundWallSupported);
            return bSoundWallSupported;
        }
    }
}
