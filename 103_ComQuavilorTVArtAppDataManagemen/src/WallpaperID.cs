/*
 * Builds wallpaper and shadow IDs in the form year_variant_kind_name, for example
 * "Y_AMBIENTLITE_WALLPAPER_IVORY" on a Lite device with year Y. Year and variant are computed on
 * first use and cached, and only the year can be refreshed later.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Wallpaper ID names and methods
    /// </summary>
    internal static class WallpaperID
    {
        private const string Ambient = "AMBIENT";
        private const string AmbientLite = "AMBIENTLITE";
        private const string AmbientLuxo = "LUXO";

        private const string Wallpaper = "WALLPAPER";
        private const string Shadow = "SHADOW";

        private static Lazy<string> lazyYear = new Lazy<string>(() => {
            // A stored non-empty server year wins; otherwise "20" is prefixed to
            // SystemInfoUtil.GetYear().
            if (PreferenceUtil.GetPreference(PreferenceKeyDefine.WallpaperServerYear, out string year) && year != string.Empty)
            {
                return year;
            }
            else
            {
                return $"20{SystemInfoUtil.GetYear()}";
            }
        });
        /// <summary>
        /// Luxo support is checked before Lite support, so a device reporting both gets LUXO. This
        /// value is never refreshed.
        /// </summary>
        private static Lazy<string> lazyAmbient = new Lazy<string>(() => SystemInfoUtil.IsAmbientLuxoSupport ? AmbientLuxo :
                                                                         SystemInfoUtil.IsAmbientLiteSupport ? AmbientLite :
                                                                         Ambient);

        public static string GetWallpaperID(string name)
        {
            return lazyYear.Value + "_" + lazyAmbient.Value + "_" + Wallpaper + "_" + name;
        }

        public static string GetShadowID(string name)
        {
            return lazyYear.Value + "_" + lazyAmbient.Value + "_" + Shadow + "_" + name;
        }

        /// <summary>
        /// A missing or empty preference leaves the current year unchanged. Otherwise a new Lazy is
        /// installed, so the next ID call sees the new year while IDs already built keep the old
        /// one.
        /// </summary>
        public static void UpdateLazyYear()
        {
            if (PreferenceUtil.GetPreference(PreferenceKeyDefine.WallpaperServerYear, out string year) && year != string.Empty)
            {
                lazyYear = new Lazy<string>(() => year);
            }
        }
    }
}
