/*
 * Pairs a content ID with the grid's per-item flags and fetches the matching content record lazily
 * on the first read of ContentInfo, then caches it.
 */
using ArtDataManagement = Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ArtGridItem
    {
        Com.Quavilor.TV.ArtApp.DataManagement.Content content;

        public ArtGridItem(string contentID)
        {
            ContentID = contentID;
        }

        public Com.Quavilor.TV.ArtApp.DataManagement.Content ContentInfo
        {
            get
            {
                // A null result is not cached, so every later read retries the lookup.
                if (content == null)
                {
                    Com.Quavilor.TV.ArtApp.DataManagement.DataAPI.GetContentItem(out content, ContentID);
                }
                return content;
            }
        }

        public string ContentID { get; }
        public bool CheckBoxVisibility { get; set; }
        public bool Checked { get; set; }
        public bool Disabled { get; set; }
    }
}
