/*
 * Decides whether the quick settings show a subtitle entry, a caption entry, both or neither.
 * VisibilitySubtitleCaption returns All for any input source other than TV. For TV, it first tries
 * the subtitle chain: not an ATSC region, at least one DTV and one tuner, and a region or country
 * rule that may query the digital caption data mode from the TV service. If that chain fails, it
 * falls back to the caption menu check from CompSettingEnableChecker.
 */
using System;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Config;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingVisibleChecker
    {
        /// <summary>
        /// Created eagerly as a static field, so GetInstance always returns the same object.
        /// </summary>
        private static readonly CompSettingVisibleChecker instance = new();

        /// <summary>
        /// Result of VisibilitySubtitleCaption; All is used for non-TV inputs, and the other values
        /// for the TV source.
        /// </summary>
        public enum SubtitleCaption
        {
            None = 0,
            Subtitle,
            Caption,
            All
        };

        public static CompSettingVisibleChecker GetInstance()
        {
            return instance;
        }
        
        public SubtitleCaption VisibilitySubtitleCaption()
        {
            int tvInputSource;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_TV_INPUT_SOURCE, out tvInputSource);
            if ((int)FSConfigAdapter.TVInputSource.TV != tvInputSource)
            {
                return SubtitleCaption.All;
            }

            // Subtitle takes priority, so on a TV source where subtitles are supported, Caption is
            // never returned.
            if (true == FlagSupportSubtilte())
            {
                return SubtitleCaption.Subtitle;
            }

            bool flagCaptionEnabled;
            // Caption is returned only when the menu check succeeds and also reports the caption
            // menu as enabled; otherwise the result is None.
            if (true
                == Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuVisible(
                    CompSettingEnableChecker.CAPTION_MENU_ID, out flagCaptionEnabled))
            {
                if (flagCaptionEnabled)
                {
                    return SubtitleCaption.Caption;
                }
            }

            return SubtitleCaption.None;
        }

        /// <summary>
        /// Checks run from cheapest to the one that may open a TV service data control, and the
        /// first failure decides the result.
        /// </summary>
        private bool FlagSupportSubtilte()
        {
            if (true == CompSettingCommon.FlagATSC())
            {
                FSLogger.DebugC("ATSC region do not add subtitle component");
                return false;
            }

            if (false == FlagSupportDTV())
            {
                FSLogger.DebugC("DTV is not supported do not add subtitle component");
                return false;
            }

            if (false == FlagRegionSupportSubtitle())
            {//AUS, SELA는 분기 처리. ISDB 제외
                FSLogger.DebugC("Region do not support subtilte. do not add subtitle component");
                return false;
            }

            return true;
        }

        private bool FlagRegionSupportSubtitle()
        {
            var systemInfoRegion = CompSettingCommon.GetSystemRegion();
            // ISDB regions are rejected before the switch, so the region-specific rules below
            // never see them.
            if (true == CompSettingCommon.FlagIsdbRegion(systemInfoRegion))
            {//ISDB 미지원
                FSLogger.DebugC("ISDB do not support subtilte");
                return false;
            }

            switch (systemInfoRegion)
            {
                // Australia, Myanmar and New Zealand are decided by country through
                // FlagSelaCountrySupportSubtitle.
                case SystemInfoRegionE.TWOAUSTRALIA:
                case SystemInfoRegionE.TWOMYANMAR:
                case SystemInfoRegionE.TWONEWZEALAND:
                    return FlagSelaCountrySupportSubtitle();
                // In these regions subtitles depend on the current digital caption data mode.
                case SystemInfoRegionE.TWOATSC:
                case SystemInfoRegionE.TWOJAPAN:
                case SystemInfoRegionE.TWOSELA:
                case SystemInfoRegionE.TWOTAIWAN:
                    return FlagDigtalCaptionMode();
                // Korea and any unlisted region fall through to true.
                case SystemInfoRegionE.TWOKOREA:
                default:
                    break;
            }

            return true;
        }

        private bool FlagSelaCountrySupportSubtitle()
        {
            int countryConfig;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_COUNTRY_SETTING, out countryConfig);
            var systemInfoCountry = (SystemInfoCountryE)countryConfig;
            FSLogger.DebugC("KEY_COUNTRY_SETTING: %d1 /systemInfoCountry: %s1", countryConfig,
                s1: FSLogger.GetEnumName(systemInfoCountry));

            switch (systemInfoCountry)
            {
                // These countries never show subtitles, while Brunei and Malaysia depend on the
                // caption data mode and every other country gets true.
                case SystemInfoCountryE.THAILAND:
                case SystemInfoCountryE.PH:
                case SystemInfoCountryE.INDONESIA:
                    return false;
                case SystemInfoCountryE.BN:
                case SystemInfoCountryE.MY:
                    return FlagDigtalCaptionMode();
                default:
                    break;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the caption data mode is read successfully and is not the
        /// earthquake emergency warning mode; a failed read or any exception gives false.
        /// </summary>
        private bool FlagDigtalCaptionMode()
        {
            try
            {
                using (IDataControl dataControl =
                    TVServiceAPI.Instance().CreateDataControl(Profile.Digital, 0))
                {
                    // An out-of-range sentinel that is replaced when GetCaptionDataMode fills the
                    // ref argument.
                    CaptionDataMode captionDataMode = (CaptionDataMode)(-1);
                    // A positive return is treated as success, and zero or a negative value as
                    // failure.
                    if (0 < dataControl.GetCaptionDataMode(ref captionDataMode))
                    {
                        FSLogger.DebugC("captionDataMode: %s1", s1: FSLogger.GetEnumName(captionDataMode));
                        if (captionDataMode == CaptionDataMode.IsdbCcEarthquakeEmergencyWarning)
                        {
                            return false;
                        }

                        return true;
                    }

                    FSLogger.ErrorC("GetCaptionDataMode failed");
                    return false;
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
                return false;
            }
        }

        private bool FlagSupportDTV()
        {
            int config = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_NUM_OF_DTV, out config);
            int tunerConfig = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_NUM_OF_TUNER, out tunerConfig);
            FSLogger.DebugC("KEY_NUM_OF_DTV: %d1 /KEY_NUM_OF_TUNER: %d2", config, tunerConfig);
            // Either count equal to zero means DTV is unavailable; any other value, negative ones
            // included, counts as supported.
            if (0 == tunerConfig
                || 0 == config)
            {
                return false;
            }

            return true;
        }
    }
}
