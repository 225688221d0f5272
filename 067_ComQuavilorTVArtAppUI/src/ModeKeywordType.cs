/*
 * Holds the lowercase keywords that Test matches against the first underscore-separated segment of
 * an app control's "type" value; each constant is one key of Test's handler table, mapped to its
 * own handler type.
 */
namespace Com.Quavilor.TV.ArtApp.UI
{
    public class ModeKeywordType
    {
        public const string Content = "content";
        public const string AutoFreeTrial = "autofreetrial";
        public const string HotelClone = "hotelclone";
        public const string Json = "json";
        public const string Preference = "preference";
        public const string ServerSync = "serversync";
        public const string Slideshow = "slideshow";
        public const string UnEditable = "uneditable";
        public const string Video = "video";
        public const string View = "view";
        public const string State = "state";
        public const string MainControlUtil = "maincontrolutil";
    }
}
