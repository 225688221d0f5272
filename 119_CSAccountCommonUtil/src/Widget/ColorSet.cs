/*
 * Sets the colour chip or colour preset of a component's PlaneColorInternal theme colour and logs
 * the value first. A null value is logged as empty but still assigned.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace CSAccount.Common_Util.Widget
{
    public class ColorSet
    {
        public static void SetPlaneThemeColorChip(Component box, string cc)
        {
            SSOLogger.Start(cc ?? "");
            box.ThemeColor["PlaneColorInternal"].ColorChip = cc;
        }

        public static void SetPlaneThemeColorPreset(Component box, string cp)
        {
            SSOLogger.Start(cp ?? "");
            box.ThemeColor["PlaneColorInternal"].ColorPreset = cp;
        }

    }
}
