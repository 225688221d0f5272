using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    /// <summary>
    /// Static helpers for the two shadow plane colours of a UIPlate; each touches a single theme
    /// entry.
    /// </summary>
    public class UIPlateColorSet
    {
        /// <summary>
        /// Set theme color chip by instance
        /// </summary>
        public static void SetShadow1ThemeColorChip(UIPlate box, string cc)
        {
            // Changes only the first shadow plane; the second needs its own call below.
            SSOLogger.Start(cc ?? "");
            box.ThemeColor["Shadow1PlaneColor"].ColorChip = cc;
        }

        /// <summary>
        /// Set theme color chip by instance
        /// </summary>
        public static void SetShadow2ThemeColorChip(UIPlate box, string cc)
        {
            // A null chip is logged as an empty string but still assigned.
            SSOLogger.Start(cc ?? "");
            box.ThemeColor["Shadow2PlaneColor"].ColorChip = cc;
        }
    }
}
