/*
 * Makes a tile that opens a grid, using the category's own type as the deep link content type and
 * a default image when there is no logo URL.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /*
     * Recent
     * Favorite
     * Purchased
     */
    public class CategoryCommonBrowserItem : BrowserItem
    {
        public CategoryCommonBrowserItem(Category category) : base(category)
        {
            DeepLinkInfo.Command = DeepLinkDefine.CommandGrid;
            DeepLinkInfo.ContentType = category.CategoryType;

            SetThumbPathIfNeeded(category);
        }
    }
}
