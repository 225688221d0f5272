using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// Static helpers that set the text colour of a TextBox through its "TextColor" theme entry.
    /// </summary>
    public class TextBoxColorSet
    {
        /// <summary>
        /// Set theme color chip by instance
        /// </summary>
        public static void SetTextColorChip(TextBox box, string cc)
        {
            // The log gets an empty string for a null chip, but the null value itself is still
            // assigned below.
            SSOLogger.Start(cc ?? "");
            box.ThemeColor["TextColor"].ColorChip = cc;
        }

        /// <summary>
        /// Set theme color preset by instance
        /// </summary>
        public static void SetTextColorPreset(TextBox box, string cp)
        {
            // Same as the chip setter, but sets the preset of the "TextColor" entry.
            SSOLogger.Start(cp ?? "");
            box.ThemeColor["TextColor"].ColorPreset = cp;
        }
    }
}
