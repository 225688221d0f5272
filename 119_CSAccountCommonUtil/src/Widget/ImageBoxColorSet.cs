using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    public class ImageBoxColorSet
    {
        /// <summary>
        /// Set theme color preset by instance
        /// </summary>
        public static void SetOverlayThemeColorPreset(ImageBox box, string cp)
        {
            // Sets only the overlay entry; the other theme entries of the ImageBox stay as they
            // are.
            SSOLogger.Start(cp ?? "");
            box.ThemeColor["OverlayColor"].ColorPreset = cp;
        }
    }
}
