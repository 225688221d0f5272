/*
 * Holds one matte choice, its type and color as enums and strings, its color value and its text
 * resource IDs. It derives resource paths and localized labels from those values. The paths are
 * computed by MatteControl on every read, and the labels are looked up in the app's text resources
 * using SIDMatte and SIDColor.
 */
using static Com.Quavilor.TV.ArtApp.DataManagement.Config.Define;
using System.Text;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    public class MatteInfo
    {
        public MatteType MatteType { get; set; }
        public string MatteTypeStr { get; set; }
        public MatteColor MatteColor { get; set; }
        public string MatteColorStr { get; set; }
        public string MatteStr { get; set; }
        public Tizen.NUI.Color HexColor { get; set; }
        public string SIDMatte { get; set; }
        public string SIDColor { get; set; }
        /// <summary>
        /// Recomputed from MatteType on each read, so it follows any later change to MatteType.
        /// </summary>
        public string NinePatchResourcePath => MatteControl.GetNinePathResourcePath(MatteType);
        /// <summary>
        /// Derived from MatteColorStr rather than the MatteColor enum.
        /// </summary>
        public string ThumbnailColorBGResourcePath => MatteControl.GetColorBGResourcePath(MatteColorStr);
        public string MatteText
        {
            get
            {
                // A null or empty resource ID gives an empty label without doing a resource
                // lookup.
                if (string.IsNullOrEmpty(this.SIDMatte))
                {
                    return string.Empty;
                }
                else
                {
                    // Looks up the localized string for the ID using the resource class's current
                    // Culture.
                    return ArtAppTextResources.Resources.ResourceManager.GetString(this.SIDMatte, ArtAppTextResources.Resources.Culture);
                }
            }
        }

        public string ColorText
        {
            get
            {
                // As with MatteText, a null or empty ID gives an empty string instead of a
                // resource lookup.
                if (string.IsNullOrEmpty(this.SIDColor))
                {
                    return string.Empty;
                }
                else
                {
                    return ArtAppTextResources.Resources.ResourceManager.GetString(this.SIDColor, ArtAppTextResources.Resources.Culture);
                }
            }
        }
    }
}
