/*
 * Makes a tile that opens an artist grid for a store artist category. It refuses categories with
 * no content and prefers the preinstalled thumbnail of the category's representative content.
 */
using System;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class StoreArtistBrowserItem : BrowserItem
    {
        public StoreArtistBrowserItem(Category category) : base(category)
        {
            // Num comes from the base constructor, so an artist category with zero content throws
            // ArgumentException and no tile is made.
            if (this.Num == 0)
            {
                throw new ArgumentException("There is no content in the category. StoreArtist[" + category.CategoryID + "] RepresentativeContentID:" + category.RepresentativeContentID);
            }

            ArtLog.E.Invoke("StoreArtist[" + category.CategoryID + "] RepresentativeContentID:" + category.RepresentativeContentID);
            DeepLinkInfo.Command = DeepLinkDefine.CommandGrid;
            DeepLinkInfo.ContentType = DeepLinkDefine.ContentTypeArtist;
            if (IsPreinstallContentThumbnail(category.RepresentativeContentID, out string preinstallThumbnailPath))
            {
                this.ThumbPath = preinstallThumbnailPath;
            }

            SetThumbPathIfNeeded(category);
        }
    }
}
