/*
 * Maps a content ID to the full resource path of its preinstalled thumbnail, choosing one of four
 * static tables by the ambient feature set the device reports. PreInstallContentThumbnail checks
 * the SystemInfoUtil flags in a fixed order and searches only the first matching table. A hit is
 * turned into a full path with Config.GetResourcePath; a miss returns string.Empty rather than
 * null. The tables are static and are never modified here, so every caller shares them.
 */
using System;
using System.Collections.Generic;


namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    class AmbientDefaultDataUtil
    {
        /// <summary>
        /// Default table, used only when none of the Luxo, Lite or slide-show-only flags is set.
        /// Keys are matched exactly and case-sensitively, because the dictionary uses the default
        /// string comparer. Values are paths relative to the resource root, which
        /// PreInstallContentThumbnail resolves with Config.GetResourcePath.
        /// </summary>
        static Dictionary<string, string> _preInstallContentList =
            new Dictionary<string, string>
            {
                {"3202107024480", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_flowers.webp"},
                {"3201812017568", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_palette.webp"},
                {"3202006020931", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_cozyroom.webp"},
                {"3202006020962", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_dynamic_filter.webp"},
                {"eU0Ac4SWTm-KDa5zEFk9n9I5P5CWfYcG", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_opal.webp"},
                {"3201909019127", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_vibe.webp"},
                {"3201807016693", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_butterfly.webp"},
                {"3201807016696", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_light_grid.webp"},
                {"3201712015375", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_weather.webp"}
            };

        /// <summary>
        /// Table for Lite devices. Some IDs also appear in the default table, such as the cozy room
        /// and dynamic filter entries, and they point to the same files there, so a shared ID gives
        /// the same thumbnail on both kinds of device.
        /// </summary>
        static Dictionary<string, string> _preInstallContentList_Lite =
            new Dictionary<string, string>
            {
                {"3202006020931", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_cozyroom.webp"},
                {"3202006020932", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_rainy_day.webp"},
                {"3202006020946", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_fire_place.webp"},
                {"3202006020928", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_forest.webp"},
                {"3202006020962", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_dynamic_filter.webp"},
                {"3201904018261", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_screen_photo.webp"},
                {"3201909019150", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_auto_gallery.webp"},
                {"3201711015274", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_Board.webp"},
                {"3201712015407", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_mono.webp"},
                {"3201808016724", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_mono_mat.webp"}
            };
        
        /// <summary>
        /// Table for Luxo devices. It mixes paths under freestyle/contents with paths under
        /// ambient/preinstall_thumb, and some file names contain spaces. Each value must match the
        /// resource file name exactly, or the returned path will not point to an existing file.
        /// </summary>
        static Dictionary<string, string> _preInstallContentList_FreeStyle =
            new Dictionary<string, string>
            {
                {"wyQ2QBeDRMOFWelRf3zKQecSsiG1FcJa", "freestyle/contents/preinstall_thumb/lighting_01_butterfly.webp"},
                {"h0QUHPTeQri7lzdXowTODbFkcjWZEccf", "freestyle/contents/preinstall_thumb/lighting_02_welcome.webp"},
                {"I3vlwwmBTcm9mLjjZd-WVTwDrDa4cQoq", "freestyle/contents/preinstall_thumb/lighting_03_happy_birthday.webp"},
                {"bA6ws-J1Sy6ABDNxNw6VomrqRFIY3gKG", "freestyle/contents/preinstall_thumb/lighting_04_cheers.webp"},
                {"h6sLSUB0SpekRMyCrW05lY23HCVjDjDd", "freestyle/contents/preinstall_thumb/lighting_05_Happy New Year.webp"},
                {"FtYjph_KRGC1p94S6nfrT2hOOen_E4x1", "freestyle/contents/preinstall_thumb/lighting_06_city_view.webp"},
                {"OWsQHmGMS5uB-1w6VGBMD1-p4azrbgvK", "freestyle/contents/preinstall_thumb/lighting_07_single_circle.webp"},
                {"UFOPzdRhRAGGKycBPvRh5Gy9K5gPl8vJ", "freestyle/contents/preinstall_thumb/lighting_08_moon waves.webp"},
                {"HWM_6HQCR4qrDCqLaEX6K5nBYODewHlk", "freestyle/contents/preinstall_thumb/scene_01_sunset.webp"},
                {"pNeVQ9F5Ri-6ipTnvl7IyvVwdt6E3Hfg", "freestyle/contents/preinstall_thumb/scene_02_Field.webp"},
                {"5vpPVRTORMaWO9zUVogDNCLacqkZIN", "freestyle/contents/preinstall_thumb/scene_03_Mountain.webp"},
                {"_OesB45FSJOi1F5vyEiyLlqbv8xoNrm5", "freestyle/contents/preinstall_thumb/scene_04_Moon.webp"},
                {"zwY_dp5BSAm8OA7huBbYjwnw_ADJcc1T", "freestyle/contents/preinstall_thumb/scene_05_Santa.webp"},
                {"3202110025389", "freestyle/contents/preinstall_thumb/cinemagraph_01_Fireplace.webp"},
                {"3202110025459", "freestyle/contents/preinstall_thumb/cinemagraph_02_Star.webp"},
                {"3202110025458", "freestyle/contents/preinstall_thumb/cinemagraph_03_christmas light.webp"},
                {"3202110025406", "freestyle/contents/preinstall_thumb/cinemagraph_04_Aurora.webp"},
                {"3202110025460", "freestyle/contents/preinstall_thumb/cinemagraph_05_Winter waves.webp"},
                {"oemI7Gh-RKeX7imOr8e7u4r1tOG4vwOg", "freestyle/contents/preinstall_thumb/prism_01_pink_marble.webp"},
                {"HgSRc5ZKRZeNkHYUH32EwlGisoDGP_ti", "freestyle/contents/preinstall_thumb/prism_02_blue_marble.webp"},
                {"m99-RxInTHS8iVyq50lQ4PnEwIQa7REe", "freestyle/contents/preinstall_thumb/prism_03_red_cocktail.webp"},
                {"FpNlEgfLTCGkT5cnqWXZSE_VtU6iMf2L", "freestyle/contents/preinstall_thumb/prism_04_emerald.webp"},
                {"mDiDOiGDSOeZuRDVIT-9LH0AJX-efPbw", "freestyle/contents/preinstall_thumb/prism_05_snowflake.webp"},
                {"3201904018261", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_screen_photo.webp"},
                {"3201712015407", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_mono.webp"},
                {"3201711015274", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_Board.webp"},
                {"3201808016851", "freestyle/contents/preinstall_thumb/myalbum_01_monthly_calendar.webp"},
                {"3201909019150", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_auto_gallery.webp"},
                {"3201808016850", "freestyle/contents/preinstall_thumb/myalbum_02_daily_calendar.webp"},
                {"3201712015474", "freestyle/contents/preinstall_thumb/myalbum_03_duo.webp"}
            };

        /// <summary>
        /// Table for slide-show-only devices. Most entries point into ambient/qd_preinstall_thumb,
        /// but a few reuse files from ambient/preinstall_thumb that the default table also lists.
        /// </summary>
        static Dictionary<string, string> _preInstallContentList_QD =
            new Dictionary<string, string>
            {
                {"3202107024480", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_flowers.webp"},
                {"3202107024477", "ambient/qd_preinstall_thumb/island_flyover.webp"},
                {"3202006021119", "ambient/qd_preinstall_thumb/tranquil_nature.webp"},
                {"3202006021101", "ambient/qd_preinstall_thumb/journey.webp"},
                {"3202006021093", "ambient/qd_preinstall_thumb/one_line_drawing.webp"},
                {"3202006021094", "ambient/qd_preinstall_thumb/adventure.webp"},
                {"3201807016693", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_butterfly.webp"},
                {"3201712015450", "ambient/qd_preinstall_thumb/water.webp"},
                {"3201807016535", "ambient/qd_preinstall_thumb/sand.webp"},
                {"3201808016777", "ambient/qd_preinstall_thumb/spring.webp"},
                {"3201807016536", "ambient/qd_preinstall_thumb/Window.webp"},
                {"3201909019259", "ambient/qd_preinstall_thumb/mountain_view.webp"},
                {"3201808016779", "ambient/qd_preinstall_thumb/sheltering_tree.webp"},
                {"3201908018920", "ambient/qd_preinstall_thumb/skipping_stone.webp"},
                {"3201712015321", "ambient/qd_preinstall_thumb/mountain.webp"},
                {"3201807016696", "ambient/preinstall_thumb/lifestyle_ambient_pre_thumb_light_grid.webp"},
                {"3201807016701", "ambient/qd_preinstall_thumb/rotating_tiles.webp"},
                {"3201807016697", "ambient/qd_preinstall_thumb/light_cones_.webp"},
                {"3201712015448", "ambient/qd_preinstall_thumb/gravity.webp"},
                {"3201907018891", "ambient/qd_preinstall_thumb/floating_Spheres.webp"},
                {"3201807016694", "ambient/qd_preinstall_thumb/bathtub.webp"},
                {"3201907018890", "ambient/qd_preinstall_thumb/skylight.webp"}
            };

        /// <summary>
        /// Returns the resolved thumbnail path, or string.Empty when the active table has no such
        /// ID. A null contentId makes Dictionary.TryGetValue throw ArgumentNullException, so
        /// callers must pass a non-null ID.
        /// </summary>
        public static String PreInstallContentThumbnail(string contentId)
        {
            // The flags are tested in order and the first one set wins. For example,
            // "3202006020932" (rainy day) exists only in the Lite table, so on a device that
            // reports Luxo support this returns empty even if Lite support is also reported.
            if (SystemInfoUtil.IsAmbientLuxoSupport)
            {
                if (true == _preInstallContentList_FreeStyle.TryGetValue(contentId, out var pathFreeStyle))
                    return Config.GetResourcePath(pathFreeStyle);
                // There is no fallback to the default table: a device in a specialised mode only
                // ever gets thumbnails from its own table.
                return string.Empty;
            }

            else if (SystemInfoUtil.IsAmbientLiteSupport)
            {
                // Only a Lite device that is not also reported as Luxo reaches this lookup.
                if (true == _preInstallContentList_Lite.TryGetValue(contentId, out var pathLite))
                    return Config.GetResourcePath(pathLite);
                return string.Empty;
            }

            else if (SystemInfoUtil.IsAmbientSlideShowOnlySupport)
            {
                // Reached only when neither the Luxo nor the Lite flag is set.
                if (true == _preInstallContentList_QD.TryGetValue(contentId, out var pathQD))
                    return Config.GetResourcePath(pathQD);
                return string.Empty;
            }

            else if (true == _preInstallContentList.TryGetValue(contentId, out var path))
            {
                // The default-table lookup is folded into the else-if condition, so a miss here
                // falls through to the final return.
                return Config.GetResourcePath(path);
            }

            // Reached only when no feature flag is set and the ID is not in the default table.
            return string.Empty;
        }
    
    }
}
