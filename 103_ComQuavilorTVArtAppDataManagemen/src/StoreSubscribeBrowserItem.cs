/*
 * Makes a category tile whose deep link opens membership, with a default image when there is no
 * logo URL.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class StoreSubscribeBrowserItem : BrowserItem
    {
        public StoreSubscribeBrowserItem(Category category) : base(category)
        {
            DeepLinkInfo.Command = DeepLinkDefine.CommandMembership;
            SetThumbPathIfNeeded(category);
        }
    }
}
