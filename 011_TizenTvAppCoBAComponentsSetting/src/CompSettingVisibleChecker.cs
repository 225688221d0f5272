/*
 * Decides which of the subtitle and caption settings to show. Unless the configured interface
 * level is 3, both are shown. At level 3, subtitles win when the tuner, region and country checks
 * allow them, and captions are shown only when the enable checker reports the caption menu as
 * visible. For some South and Latin American regions, the region and country checks fall back to
 * the broadcast caption data mode read from the TV service.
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
        /// Result of VisibilitySubtitleCaption; All means both settings are shown.
        /// </summary>
        public enum SubtitleCaption
        {
            None,
            Subtitle,
            Caption,
            All
        }

        /// <summary>
        /// Created eagerly when the type is first used, and GetInstance always returns this one
        /// object.
        /// </summary>
        private static readonly CompSettingVisibleChecker instance = new CompSettingVisibleChecker();

        public static CompSettingVisibleChecker GetInstance()
        {
            return instance;
        }

        public SubtitleCaption VisibilitySubtitleCaption()
        {
            int value;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.INT_KEY_INTERFACE_LEVEL, out value);
            // Example: interface level 2 returns All with no further checks; only level 3 goes on.
            if (3 != value)
                return SubtitleCaption.All;

            if (FlagSupportSubtilte())
                return SubtitleCaption.Subtitle;

            bool flag;
            // Caption is returned only when the checker both gives an answer and reports the menu
            // visible; otherwise the result is None.
            if (Singleton<CompSettingEnableChecker>.GetInstance().FlagMenuVisible(CompSettingEnableChecker.CAPTION_MENU_ID, out flag))
            {
                if (flag)
                {
                    return SubtitleCaption.Caption;
                }
            }

            return SubtitleCaption.None;
        }

        /// <summary>
        /// Subtitles need a non-ATSC region, DTV and tuner counts that are both non-zero, and a
        /// region that supports them, checked in that order.
        /// </summary>
        private bool FlagSupportSubtilte()
        {
            if (CompSettingCommon.FlagATSC())
            {
                FSLogger.DebugC("ATSC region do not add subtitle component");
                return false;
            }

            if (!FlagSupportDTV())
            {
                FSLogger.DebugC("DTV is not supported do not add subtitle component");
                return false;
            }

            if (!FlagRegionSupportSubtitle())
            {
                FSLogger.DebugC("Region do not support subtilte. do not add subtitle component");
                return false;
            }

            return true;
        }


        private bool FlagRegionSupportSubtitle()
        {
            SystemInfoRegionE systemInfoRegion = CompSettingCommon.GetSystemRegion();
            // ISDB regions are refused before the region switch is reached.
            if (CompSettingCommon.FlagIsdbRegion(systemInfoRegion))
            {
                FSLogger.DebugC("ISDB do not support subtilte");
                return false;
            }

            // The three South American regions defer to the country check, the four listed mixed
            // regions depend on the caption data mode, and any other region supports subtitles.
            switch (systemInfoRegion)
            {
                case SystemInfoRegionE.SYSTEM_INFO_REGION_SOUTH_AMERICA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_SOUTH_AMERICA_CANADA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_SOUTH_AMERICAN_RUSSIA:
                    return FlagSelaCountrySupportSubtitle();

                case SystemInfoRegionE.SYSTEM_INFO_REGION_NORTH_AND_SOUTH_AMERICA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_SOUTH_AMERICA_KOREA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_LATIN_AUSTRALIA:
                case SystemInfoRegionE.SYSTEM_INFO_REGION_NORTH_AND_LATIN_AMERICA:
                    return FlagDigtalCaptionMode();
            }

            return true;
        }

        private bool FlagSelaCountrySupportSubtitle()
        {
            int systemInfoCountryVal;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.INT_KEY_COUNTRY_SETTING, out systemInfoCountryVal);
            SystemInfoCountryE systemInfoCountry = (SystemInfoCountryE)systemInfoCountryVal;
            FSLogger.DebugC("KEY_COUNTRY_SETTING: %d1 /systemInfoCountry: %s1", d1: systemInfoCountryVal, s1: FSLogger.GetEnumName(systemInfoCountry));
            // Ecuador, Venezuela and Paraguay never get subtitles, Argentina and Chile depend on
            // the caption data mode, and all other countries get them.
            switch (systemInfoCountry)
            {
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_ECUADOR:
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_VENEZUELA:
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_PARAGUAY:
                    return false;
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_ARGENTINA:
                case SystemInfoCountryE.SYSTEM_INFO_COUNTRY_CHILE:
                    return FlagDigtalCaptionMode();
            }
            return true;
        }

        private bool FlagDigtalCaptionMode()
        {
            try
            {
                // A data control for the main profile is opened and disposed on each call.
                using (IDataControl tvDataControl = TVServiceAPI.Instance().CreateDataControl(Profile.PROFILE_TYPE_MAIN, 0))
                {
                    CaptionDataMode captionDataMode = CaptionDataMode.CAPTION_DATA_INVALID;
                    // A result above zero means the mode was read. User-data captions rule
                    // subtitles out and any other mode allows them. A failed read or an exception
                    // also gives false.
                    if (tvDataControl.GetCaptionDataMode(ref captionDataMode) > 0)
                    {
                        FSLogger.DebugC("captionDataMode: %s1", s1: FSLogger.GetEnumName(captionDataMode));
                        if (captionDataMode == CaptionDataMode.CAPTION_DATA_USER_DATA)
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        FSLogger.ErrorC("GetCaptionDataMode failed");
                        return false;
                    }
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
            int numberDtv = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.INT_KEY_NUM_OF_DTV, out numberDtv);

            int numberTuner = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.INT_KEY_NUM_OF_TUNER, out numberTuner);

            FSLogger.DebugC("KEY_NUM_OF_DTV: %d1 /KEY_NUM_OF_TUNER: %d2", d1: numberDtv, d2: numberTuner);
            // Only an exact zero counts as missing, so any other value, negatives included,
            // passes.
            if (0 == numberTuner || 0 == numberDtv)
            {
                return false;
            }
            return true;
        }
    }
}
