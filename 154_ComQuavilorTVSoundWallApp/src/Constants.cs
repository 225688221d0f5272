/*
 * Groups fixed string literals in one internal static class, so that any code comparing or
 * building these keys uses one shared spelling of each literal instead of repeating it.
 */
namespace Com.Quavilor.TV.SoundWallApp
{
    internal static class Constants
    {
        public const string SOMI_UPDATE_BANDS = "update_bands_info";
        public const string SOMI_BAND_NUM = "band_num";
        public const string SOMI_BAND_DATA = "band_data";
        public const string SOUND_3D = "3dsound";
        public const string SPK_CONFIG_INFO = "spkconfg";
        public const string SOUND_CLASS = "soundclass";
        public const string GENRE = "genre";
        public const string BEATS = "beats";
        public const string MSG = "msg";
        public const string SOMI_CREATE = "create";
        public const string SOMI_TERMINATE = "terminate";
    }
}
