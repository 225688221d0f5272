/*
 * String values logged as a content's type, with "N/A" for none; KPILogUtil.GetRelType picks among
 * them.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class KPIContentType
    {
        public const string Image = "image";
        public const string Video = "video";
        public const string Artwork = "artwork";
        public const string MyPhoto = "myphoto";
        public const string None = "N/A";
    }
}
