namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class SubCategoryCommonBrowserItem : BrowserItem
    {
        /// <summary>
        /// Every sub-category opens as an art sub-category grid.
        /// </summary>
        public SubCategoryCommonBrowserItem(Category category) : base(category)
        {
            DeepLinkInfo.Command = ServerDefine.DeepLink.CommandGrid;
            DeepLinkInfo.ContentType = ServerDefine.ContentType.ArtSubCategory;

            SetThumbPathIfNeeded(category);
        }
    }
}
