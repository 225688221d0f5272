/*
 * Makes a category tile that opens a subcategory grid, with a default image when there is no logo
 * URL.
 */
namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class SubCategoryCommonBrowserItem : BrowserItem
    {
        public SubCategoryCommonBrowserItem(Category category) : base(category)
        {
            DeepLinkInfo.Command = DeepLinkDefine.CommandGrid;
            DeepLinkInfo.ContentType = DeepLinkDefine.ContentTypeSubCategory;

            SetThumbPathIfNeeded(category);
        }
    }
}
