namespace Tizen.TV.KnoxBrowser
{
    /// <summary>
    /// Structure Bookmark
    /// </summary>
    public struct Bookmark
    {
        /// <summary>
        /// string title
        /// </summary>
        public string title;

        /// <summary>
        /// string url
        /// </summary>
        public string url;

        /// <summary>
        /// string icon
        /// </summary>
        public string icon;

        /// <summary>
        /// int height
        /// </summary>
        public int height;

        /// <summary>
        /// int width
        /// </summary>
        public int width;
    };
}
