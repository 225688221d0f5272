/*
 * Collects the fixed strings that deep-link fields are matched against: one mode value, the
 * command names, and content-type groups for general content, how-to items, marker directions and
 * auto wallpaper. The class is sealed and holds only constants, so it is never instantiated.
 * Because the members are const, their values are copied into calling assemblies at compile time,
 * and changing one means rebuilding every assembly that reads it.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public sealed class DeepLinkDefine
    {
        public const string ModeDeepLink = "deeplink";
        public const string CommandGrid = "grid";
        public const string CommandContent = "content";
        public const string CommandFullscreen = "fullscreen";
        public const string CommandBookmark = "bookmark";
        public const string CommandHowto = "howto";
        public const string CommandBLMarker = "blmarker";
        public const string CommandAutoWallpaper = "autowallpaper";
        public const string CommandFTE = "fte";
        public const string CommandMembership = "membership";
        public const string CommandFreeTrialMembership = "freetrialmembership";
        public const string CommandPaymentInfo = "paymentinfo";
        public const string CommandRecent = "recent";
        public const string CommandDetail = "detail";
        public const string CommandUnEditable = "uneditable";
        public const string CommandUnEditableTlog = "uneditable_tlog";
        public const string CommandSlideShow = "slideshow";
        public const string CommandSlideShowArtist = "slideshow_artist";
        public const string CommandVideo = "video";
        public const string CommandMediaHome = "media_home";

        /// <summary>
        /// Casing differs between groups, for example "art" versus "VIDEO", so a case-sensitive
        /// comparison must use the exact spelling given here.
        /// </summary>
        public const string ContentTypeArtist = "art_artist";
        public const string ContentTypeSubCategory = "art_subcategory";
        public const string ContentTypeArtContent = "art";
        public const string ContentTypeCategory = "category";
        public const string ContentTypeTemplateApp = "TEMPLATEAPP";
        public const string ContentTypeStaticImage = "STATIC_IMAGE";
        public const string ContentTypeVideo = "VIDEO";
        public const string ContentTypeRoutine = "ROUTINE";

        /// <summary>
        /// How-to content types, grouped after CommandHowto.
        /// </summary>
        public const string ContentTypeHowtoBackground = "background";
        public const string ContentTypeHowtoShadow = "shadow";
        public const string ContentTypeHowtoPhoto = "photo";
        public const string ContentTypeHowtoRoutine = "routine";

        /// <summary>
        /// Direction values, grouped after CommandBLMarker.
        /// </summary>
        public const string ContentTypeBLMarkerLeft = "left";
        public const string ContentTypeBLMarkerRight = "right";
        public const string ContentTypeBLMarkerUp = "up";

        /// <summary>
        /// Same text as CommandAutoWallpaper, so either constant gives "autowallpaper".
        /// </summary>
        public const string ContentTypeAutoWallpaper = "autowallpaper";
    }
}
