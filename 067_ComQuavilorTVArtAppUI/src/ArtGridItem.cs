using ArtDataManagement = Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class ArtGridItem
    {
        ArtDataManagement.Content content;

        public ArtGridItem(string contentID)
        {
            ContentID = contentID;
        }

        /// <summary>
        /// Loaded lazily on first read and cached; while the lookup yields null, each read tries
        /// again.
        /// </summary>
        public ArtDataManagement.Content ContentInfo
        {
            get
            {
                if (content == null)
                {
                    ArtDataManagement.DataAPI.GetContentItem(out content, ContentID);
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
