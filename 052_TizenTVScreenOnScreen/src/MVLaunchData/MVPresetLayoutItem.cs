namespace Tizen.TV.ScreenOnScreen.MVLaunchData
{
    /// <summary>
    /// Class of a single item includes a app information with app's title and app's icon
    /// </summary>
    public class MVPresetLayoutItem
    {
        //
        // Item data
        //
        public string AppId = string.Empty;

        /// <summary>
        /// Every text field starts as an empty string, so callers can read them without null checks
        /// unless a deserializer overwrites them.
        /// </summary>
        public string AppSubId = string.Empty;
        public string AppTitle = string.Empty;
        public string AppIconUrl = string.Empty;

        public string DeepLinkKeyword = string.Empty;

        /// <summary>
        /// Items count as APP unless marked otherwise.
        /// </summary>
        public MVPresetItemType ItemType = MVPresetItemType.APP;
    }
}
