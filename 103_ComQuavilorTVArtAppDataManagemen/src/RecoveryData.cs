/*
 * String constants used as recovery data keys and values. Each constant's value equals its own
 * name.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// recovery의 key값과 Value 값들
    /// </summary>
    public class RecoveryData
    {
        public const string ChecksumPath = "ChecksumPath";
        public const string Original = "Original";
        public const string Thumbnail = "Thumbnail";
        public const string RecoveryType = "RecoveryType";
    }
}
