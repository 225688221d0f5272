namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class StoreArtistAllBrowserItem : BrowserItem
    {
        /// <summary>
        /// Opens the artist bookmark view with the category content type.
        /// </summary>
        public StoreArtistAllBrowserItem(Category category) : base(category)
        {
            DeepLinkInfo.Command = ServerDefine.DeepLink.CommandBookmark;
            DeepLinkInfo.ContentType = ServerDefine.DeepLink.TypeCategory;

            SetThumbPathIfNeeded(category);
        }
    }
}
