/*
 * Holds fixed pixel layouts for mat compositions: one abstract property bag and four subclasses
 * whose constructors fill every property for 2K and 4K, landscape and portrait. Matte.GetMatteInfo
 * picks the subclass from a ComposeMode, and callers then read the sizes and rectangles for the
 * mat style they draw. Nothing here computes or validates values. The setters are public, so a
 * later assignment replaces a constant for that instance only.
 */
using OpenCvSharp;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// Declares no behaviour; instances come from the four subclasses. Sizes are OpenCvSharp
    /// Size(width, height) and rectangles Rect(x, y, width, height), all in pixels.
    /// </summary>
    internal abstract class MatteBase
    {
        public ComposeMode Mode { get; set; }
        public bool IsPortrait { get; set; }
        /// <summary>
        /// Min is 180x180 in every layout, while Max equals the full screen of the mode, such as
        /// 1920x1080 for 2K landscape and 1080x1920 for 2K portrait.
        /// </summary>
        public Size Min { get; set; }
        public Size Max { get; set; }
        /// <summary>
        /// Each Modern style comes as a bevel size, a slightly smaller artwork size and an integer
        /// mask size; in 2K landscape the Modern artwork 1590x750 is 10 px smaller than its
        /// 1600x760 bevel in each dimension.
        /// </summary>
        public Size ModernThinBevel { get; set; }
        public Size ModernThinArtWork { get; set; }
        public int ModernThinMaskSize { get; set; }
        public Size ModernBevel { get; set; }
        public Size ModernArtWork { get; set; }
        public int ModernMaskSize { get; set; }
        public Size ModernWideBevel { get; set; }
        public Size ModernWideArtWork { get; set; }
        public int ModernWideMaskSize { get; set; }
        public Size ShadowBoxMax { get; set; }
        /// <summary>
        /// CollageContentSize and the collage rectangles below keep landscape coordinates in every
        /// subclass; of the collage values, only the ResizeMax sizes change with orientation.
        /// </summary>
        public Size CollageContentSize { get; set; }
        public Rect MixedLeftRect { get; set; }
        public Rect MixedRightRect { get; set; }
        public Size MixedResizeMax { get; set; }
        public Rect SquaresLeftRect { get; set; }
        public Rect SquaresCenterRect { get; set; }
        public Rect SquaresRightRect { get; set; }
        public Size SquaresResizeMax { get; set; }
        public Rect TriptychLeftRect { get; set; }
        public Rect TriptychCenterRect { get; set; }
        public Rect TriptychRightRect { get; set; }
        public Size TriptychResizeMax { get; set; }
        public Rect PanoramicRect { get; set; }
        public Size PanoramicResizeMax { get; set; }
    }

    /// <summary>
    /// 2K landscape layout; its figures are about half of MatteInfo4KLandscape, such as ModernBevel
    /// 1600x760 against 3200x1520.
    /// </summary>
    internal class MatteInfo2KLandscape : MatteBase
    {
        internal MatteInfo2KLandscape(ComposeMode mode)
        {
            Mode = mode;
            IsPortrait = false;
            Min = new Size(180, 180);
            Max = new Size(1920, 1080);
            ModernThinBevel = new Size(1741, 901);
            ModernThinArtWork = new Size(1730, 891);
            ModernThinMaskSize = 41;
            ModernBevel = new Size(1600, 760);
            ModernArtWork = new Size(1590, 750);
            ModernMaskSize = 72;
            ModernWideBevel = new Size(1470, 630);
            ModernWideArtWork = new Size(1460, 622);
            ModernWideMaskSize = 100;
            ShadowBoxMax = new Size(1794, 972);
            CollageContentSize = new Size(1920, 1080);
            // Mixed sets a 494-wide and a 979-wide frame side by side, sharing the top edge 192
            // and height 695.
            MixedLeftRect = new Rect(184, 192, 494, 695);
            MixedRightRect = new Rect(756, 192, 979, 695);
            MixedResizeMax = new Size(1920, 1080);
            // Three 391 px squares in one row at x 215, 764 and 1314 leave gaps of 158 and 159 px;
            // 344 + 391 = 735 leaves 345 px below against 344 above, so the row is vertically
            // centred on 1080.
            SquaresLeftRect = new Rect(215, 344, 391, 391);
            SquaresCenterRect = new Rect(764, 344, 391, 391);
            SquaresRightRect = new Rect(1314, 344, 391, 391);
            SquaresResizeMax = new Size(1920, 1080);
            TriptychLeftRect = new Rect(202, 219, 426, 641);
            TriptychCenterRect = new Rect(747, 219, 426, 641);
            TriptychRightRect = new Rect(1291, 219, 426, 641);
            TriptychResizeMax = new Size(1920, 1080);
            // The 1740-wide strip from x 90 ends at 1830, leaving 90 px on the right, so it is
            // horizontally centred on 1920.
            PanoramicRect = new Rect(90, 369, 1740, 341);
            PanoramicResizeMax = new Size(1920, 1080);
        }
    }

    /// <summary>
    /// 2K portrait: Max and the bevel sizes are the landscape ones with width and height swapped
    /// (1600x760 becomes 760x1600), but artwork, mask and shadow-box values are set separately and
    /// differ, such as ModernMaskSize 40 here against 72.
    /// </summary>
    internal class MatteInfo2KPortrait : MatteBase
    {
        internal MatteInfo2KPortrait(ComposeMode mode)
        {
            Mode = mode;
            IsPortrait = true;
            Min = new Size(180, 180);
            Max = new Size(1080, 1920);
            ModernThinBevel = new Size(901, 1741);
            ModernThinArtWork = new Size(889, 1731);
            ModernThinMaskSize = 42;
            ModernBevel = new Size(760, 1600);
            ModernArtWork = new Size(750, 1590);
            ModernMaskSize = 40;
            ModernWideBevel = new Size(630, 1470);
            ModernWideArtWork = new Size(622, 1460);
            ModernWideMaskSize = 54;
            ShadowBoxMax = new Size(1009, 1849);
            // The collage canvas stays 1920x1080 with the landscape rectangles; only the ResizeMax
            // values below take a portrait shape.
            CollageContentSize = new Size(1920, 1080);
            MixedLeftRect = new Rect(184, 192, 494, 695);
            MixedRightRect = new Rect(756, 192, 979, 695);
            MixedResizeMax = new Size(1211, 1920);
            SquaresLeftRect = new Rect(215, 344, 391, 391);
            SquaresCenterRect = new Rect(764, 344, 391, 391);
            SquaresRightRect = new Rect(1314, 344, 391, 391);
            SquaresResizeMax = new Size(1265, 1920);
            TriptychLeftRect = new Rect(202, 219, 426, 641);
            TriptychCenterRect = new Rect(747, 219, 426, 641);
            TriptychRightRect = new Rect(1291, 219, 426, 641);
            TriptychResizeMax = new Size(1240, 1920);
            PanoramicRect = new Rect(90, 369, 1740, 341);
            // PanoramicResizeMax equals Max here, while the Mixed, Squares and Triptych widths
            // 1211, 1265 and 1240 differ per collage style.
            PanoramicResizeMax = new Size(1080, 1920);
        }
    }

    /// <summary>
    /// 4K landscape; most figures are the 2K ones doubled or within a few pixels of double, such as
    /// SquaresLeftRect (430, 689, 782, 782) against (215, 344, 391, 391).
    /// </summary>
    internal class MatteInfo4KLandscape : MatteBase
    {
        internal MatteInfo4KLandscape(ComposeMode mode)
        {
            Mode = mode;
            IsPortrait = false;
            Min = new Size(180, 180);
            Max = new Size(3840, 2160);
            ModernThinBevel = new Size(3483, 1802);
            ModernThinArtWork = new Size(3460, 1782);
            ModernThinMaskSize = 83;
            ModernBevel = new Size(3200, 1520);
            ModernArtWork = new Size(3178, 1502);
            ModernMaskSize = 143;
            ModernWideBevel = new Size(2940, 1260);
            ModernWideArtWork = new Size(2921, 1246);
            ModernWideMaskSize = 199;
            ShadowBoxMax = new Size(3586, 1944);
            CollageContentSize = new Size(3840, 2160);
            MixedLeftRect = new Rect(369, 385, 989, 1391);
            MixedRightRect = new Rect(1513, 385, 1958, 1391);
            MixedResizeMax = new Size(3840, 2160);
            SquaresLeftRect = new Rect(430, 689, 782, 782);
            SquaresCenterRect = new Rect(1529, 689, 782, 782);
            SquaresRightRect = new Rect(2628, 689, 782, 782);
            SquaresResizeMax = new Size(3840, 2160);
            TriptychLeftRect = new Rect(405, 439, 853, 1282);
            TriptychCenterRect = new Rect(1494, 439, 853, 1282);
            TriptychRightRect = new Rect(2582, 439, 853, 1282);
            TriptychResizeMax = new Size(3840, 2160);
            // 180 + 3480 = 3660 leaves 180 px on the right of 3840, keeping the panoramic strip
            // centred as in 2K.
            PanoramicRect = new Rect(180, 739, 3480, 683);
            PanoramicResizeMax = new Size(3840, 2160);
        }
    }

    /// <summary>
    /// 4K portrait: the collage canvas stays 3840x2160 with the 4K landscape rectangles, and the
    /// ResizeMax widths 2422, 2530 and 2480 are exactly double the 2K portrait 1211, 1265 and 1240.
    /// </summary>
    internal class MatteInfo4KPortrait : MatteBase
    {
        internal MatteInfo4KPortrait(ComposeMode mode)
        {
            Mode = mode;
            IsPortrait = true;
            Min = new Size(180, 180);
            Max = new Size(2160, 3840);
            ModernThinBevel = new Size(1802, 3483);
            ModernThinArtWork = new Size(1778, 3463);
            ModernThinMaskSize = 84;
            ModernBevel = new Size(1520, 3200);
            ModernArtWork = new Size(1499, 3183);
            ModernMaskSize = 145;
            ModernWideBevel = new Size(1260, 2940);
            ModernWideArtWork = new Size(1241, 2926);
            ModernWideMaskSize = 203;
            ShadowBoxMax = new Size(1944, 3586);
            CollageContentSize = new Size(3840, 2160);
            MixedLeftRect = new Rect(369, 385, 989, 1391);
            MixedRightRect = new Rect(1513, 385, 1958, 1391);
            MixedResizeMax = new Size(2422, 3840);
            SquaresLeftRect = new Rect(430, 689, 782, 782);
            SquaresCenterRect = new Rect(1529, 689, 782, 782);
            SquaresRightRect = new Rect(2628, 689, 782, 782);
            SquaresResizeMax = new Size(2530, 3840);
            TriptychLeftRect = new Rect(405, 439, 853, 1282);
            TriptychCenterRect = new Rect(1494, 439, 853, 1282);
            TriptychRightRect = new Rect(2582, 439, 853, 1282);
            TriptychResizeMax = new Size(2480, 3840);
            PanoramicRect = new Rect(180, 739, 3480, 683);
            PanoramicResizeMax = new Size(2160, 3840);
        }
    }
}
