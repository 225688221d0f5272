/*
 * Makes a category tile whose deep link uses the bookmark command with the category content type,
 * and a default image when there is no logo URL.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class StoreArtistAllBrowserItem : BrowserItem
    {
        public StoreArtistAllBrowserItem(Category category) : base(category)
        {
            DeepLinkInfo.Command = DeepLinkDefine.CommandBookmark;
            DeepLinkInfo.ContentType = DeepLinkDefine.ContentTypeCategory;

            SetThumbPathIfNeeded(category);
        }
    }
}
