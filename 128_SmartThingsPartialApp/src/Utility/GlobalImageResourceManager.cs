using Tizen.Applications;
using Tizen.TV.UIFW.UIConfig;

namespace SmartThingsPartialApp.Utility
{
    /// <summary>
    /// ColorChip manager
    /// </summary>
    public static class ColorChipManager
    {
        /// <summary>
        /// Update color chip table.
        /// </summary>
        public static void RegisterColorChip()
        {
            // The table path is taken from GlobalImageResourceManager, so the colour table has to
            // sit under the images resource folder.
            ColorChipTable.Instance.UpdateColorChipTable(GlobalImageResourceManager.GetColorTablePath());
        }
    }

    /// <summary>
    /// GlobalImageResourceManager manager
    /// </summary>
    public static class GlobalImageResourceManager
    {
        /// <summary>
        /// Resource folder path
        /// </summary>
        public static readonly string resourcePath = Application.Current.DirectoryInfo.Resource + "/images";

        /// <summary>
        /// Compose the path of image
        /// </summary>
        /// <param name="fileName">file name</param>
        /// <returns>The path of given image file</returns>
        public static string GetImageResourcePath(string fileName)
        {
            // The file name is added without any checks, so it may contain subfolders, for example
            // "icons/a.png" becomes ".../images/icons/a.png".
            return resourcePath + "/" + fileName;
        }

        /// <summary>
        /// Compose the path of colortable
        /// </summary>
        /// <returns>The path of color table</returns>
        public static string GetColorTablePath()
        {
            // This is a fixed file inside the images folder, at
            // ".../images/colortable/smartthings_custom_colortable.json".
            return resourcePath + "/colortable/smartthings_custom_colortable.json";
        }
    }
}
