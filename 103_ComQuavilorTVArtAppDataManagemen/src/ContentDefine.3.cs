namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public partial class ContentDefine
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 is not a valid tag. Later entries count up
        /// from there.
        /// </summary>
        public enum Tag
        {
            Exciting = 1,
            Happy,
            Relaxing,
            Dreamy,
            Romantic,
            Refreshing,
            Beautiful,
            Curious,
            sad,
            serious,
            tough,
            holy
        }

    }
}
