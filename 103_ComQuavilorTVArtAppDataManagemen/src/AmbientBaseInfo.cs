/*
 * Maps thumbnail kinds to pixel-size strings and turns them into thumbnail ids. GetUISize compares
 * the device's maximum graphics resolution from SystemInfoUtil with the 4K window size.
 * GetThumbnailSize uses that result, together with the lifestyle type, to pick the UI4K or UI2K
 * table. GetThumbnailId then puts an image or video prefix in front of the chosen size. Nothing is
 * cached, so each call reads SystemInfoUtil again and follows the current device state.
 */
using System.Collections.Generic;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal class AmbientBaseInfo
    {
        /// <summary>
        /// Both tables hold an entry for every one of the 13 Types values, so indexing with any
        /// declared value finds a key. The strings are width x height and are copied unchanged into
        /// ids by GetThumbnailId.
        /// </summary>
        public class ThumbnailSize
        {
            public enum Types
            {
                CatUF = 0,
                CatF,
                CatAbout,
                AppDefault,
                AppPreview,
                AppDetail,
                ArtPreview,
                ArtPreviewSquare,
                ArtDetail,
                ArtOrigin,
                RoutinePreview,
                RoutineIcon,
                RoutineContsThumb
            };

            /// <summary>
            /// Sizes used when the UI runs at 2K, or always on the Frame lifestyle type.
            /// </summary>
            public static readonly Dictionary<Types, string> UI2K = new Dictionary<Types, string>
            {
                {Types.CatUF,               "224x136"},
                {Types.CatF,                "270x152"},
                {Types.CatAbout,            "168x168"},

                {Types.AppDefault,          "398x224"},
                {Types.AppPreview,          "398x224"},
                {Types.AppDetail,           "800x450"},

                {Types.ArtPreview,          "398x224"},
                {Types.ArtPreviewSquare,    "320x320"},
                {Types.ArtDetail,           "796x448"},
                {Types.ArtOrigin,           "3840x2160"},
                {Types.RoutinePreview,      "496x224"},
                {Types.RoutineIcon,         "64x64"},
                {Types.RoutineContsThumb,  "712x104"},
            };

            /// <summary>
            /// ArtPreviewSquare, ArtDetail, ArtOrigin and RoutineIcon have the same size here as in
            /// UI2K, so ids built from them do not change with resolution.
            /// </summary>
            public static readonly Dictionary<Types, string> UI4K = new Dictionary<Types, string>
            {
                {Types.CatUF,               "448X272"},
                {Types.CatF,                "540x304"},
                {Types.CatAbout,            "336x336"},

                {Types.AppDefault,          "796x448"},
                {Types.AppPreview,          "796x448"},
                {Types.AppDetail,           "1280x720"},

                {Types.ArtPreview,          "796x448"},
                {Types.ArtPreviewSquare,    "320x320"},
                {Types.ArtDetail,           "796x448"},
                {Types.ArtOrigin,           "3840x2160"},
                {Types.RoutinePreview,      "992x448"},
                {Types.RoutineIcon,         "64x64"},
                {Types.RoutineContsThumb,   "1424x208"},
            };
        }

        /// <summary>
        /// Reference resolutions; only the 4K pair is compared in GetUISize.
        /// </summary>
        public class WindowSize
        {
            public const int Width2K = 1920;
            public const int Height2K = 1080;

            public const int Width4K = 3840;
            public const int Height4K = 2160;
        }

        public enum ThumbnailIds
        {
            ArtImagePreview,
            ArtImagePreviewSquare,
            ArtImageDetail,
            ArtImageOrigin,
            ArtVideoPreview,
            ArtVideoDetail,
            ArtVideoOrigin,
        };

        public enum UISizes
        {
            Invalid = -1,
            UI2K,
            UI4K
        };


        /// <summary>
        /// Returns UI4K only when the maximum resolution equals 3840x2160 exactly. Any other value,
        /// larger ones included, falls back to UI2K.
        /// </summary>
        private static UISizes GetUISize()
        {
            var UISize = UISizes.UI2K;

            if (SystemInfoUtil.GraphicsMaxResolutionWidth == WindowSize.Width4K && SystemInfoUtil.GraphicsMaxResolutionHeight == WindowSize.Height4K)
            {
                UISize = UISizes.UI4K;
            }
            return UISize;
        }

        public static string GetThumbnailSize(ThumbnailSize.Types type)
        {
            string size = null;
            // The Frame lifestyle type always takes the 2K table, even on a 4K panel; other types
            // use 4K only when GetUISize reports it.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame && GetUISize() == UISizes.UI4K)
            {
                // Dictionary indexing throws KeyNotFoundException for an undeclared enum value
                // cast into Types.
                size = ThumbnailSize.UI4K[type];
            }
            else
            {
                size = ThumbnailSize.UI2K[type];
            }
            return size;
        }

        /// <summary>
        /// Each id is a media prefix plus a size from GetThumbnailSize; preview and detail ids
        /// carry "_thumb_", origin ids do not.
        /// </summary>
        public static string GetThumbnailId(ThumbnailIds id)
        {
            string ret = null;

            switch (id)
            {
                case ThumbnailIds.ArtImagePreview:
                    // Example: on a 2K device ArtImagePreview gives "img_thumb_398x224"; on a
                    // non-Frame 4K device it gives "img_thumb_796x448".
                    ret = "img_thumb_" + GetThumbnailSize(ThumbnailSize.Types.ArtPreview);
                    break;
                case ThumbnailIds.ArtImagePreviewSquare:
                    ret = "img_thumb_" + GetThumbnailSize(ThumbnailSize.Types.ArtPreviewSquare);
                    break;
                case ThumbnailIds.ArtImageDetail:
                    ret = "img_thumb_" + GetThumbnailSize(ThumbnailSize.Types.ArtDetail);
                    break;
                case ThumbnailIds.ArtImageOrigin:
                    ret = "img_" + GetThumbnailSize(ThumbnailSize.Types.ArtOrigin);
                    break;
                case ThumbnailIds.ArtVideoPreview:
                    ret = "video_thumb_" + GetThumbnailSize(ThumbnailSize.Types.ArtPreview);
                    break;
                case ThumbnailIds.ArtVideoDetail:
                    ret = "video_thumb_" + GetThumbnailSize(ThumbnailSize.Types.ArtDetail);
                    break;
                case ThumbnailIds.ArtVideoOrigin:
                    ret = "video_" + GetThumbnailSize(ThumbnailSize.Types.ArtOrigin);
                    break;
                // A value outside the declared ThumbnailIds leaves ret null, so callers must
                // handle a null id.
                default:
                    break;
            }

            return ret;
        }
    }

}
