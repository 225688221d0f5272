/*
 * Applies compact style strings to TextLabel font, color and size, and moves focus to a view.
 * BindStyle can first map a named style through the UX_PRINCIPLE_STYLE table, then splits the
 * result on underscores and passes the weight, hex color, alpha and size parts to GetFontFamily,
 * GetTextColor and GetPixelSize. Each of those throws on a part it cannot read. The shared
 * IsHightContrastEnabled flag is read by GetTextColor here and by GUIResourceManager when it picks
 * the popup background image.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.System;
using TextResourceHPA = Tizen.Tv.App.FirstScreen.HotelPopupApp.Text.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DALi = Tizen.NUI;

namespace Tizen.Tv.App.FirstScreen.Hotel.PopupPackage.Common
{    
    public static class HotelExtensions
    {
        /// <summary>
        /// Maps named styles to raw style strings. BindStyle consults it only when
        /// isUXPrincipleStyle is set, and a name not found here is parsed as given.
        /// </summary>
        private static readonly Dictionary<string, string> UX_PRINCIPLE_STYLE = new Dictionary<string, string>()
        {
            { "R_BLACKTEXT_BODY1", "R_400_262626_1.0_24" },
            { "R_BLACKTEXT_BODY2", "R_400_262626_0.9_24" },
            { "R_BLACKTEXT_BODY3", "R_600_262626_0.9_24" },
            { "R_BLACKTEXT_CALLOUT1", "R_600_262626_1.0_26" },
        };

        /// <summary>
        /// Process-wide mutable flag. While it is true, every color set through BindStyle becomes
        /// 0xFFFFFF with the parsed alpha, so it must be set before labels are styled to affect
        /// them.
        /// </summary>
        public static bool IsHightContrastEnabled = false;

        public static void BindStyle(this TextLabel self, string strStyle, bool isUXPrincipleStyle = false)
        {
            if (isUXPrincipleStyle && UX_PRINCIPLE_STYLE.ContainsKey(strStyle))
            {
                strStyle = UX_PRINCIPLE_STYLE[strStyle];
            }
            // Fields are positional. For "R_400_262626_1.0_24", index 1 is weight 400, index 2 is
            // color 262626, index 3 is alpha 1.0 and index 4 is size 24; index 0 is never read. A
            // string with fewer than five parts throws IndexOutOfRangeException, while an empty
            // part only skips that property.
            string[] values = strStyle.Split('_');
            if (!string.IsNullOrWhiteSpace(values[1]))
            {
                self.FontFamily = GetFontFamily(values[1]);
            }
            if (!string.IsNullOrWhiteSpace(values[2]))
            {
                // An empty alpha part, as in "R_400_262626__24", falls back to full opacity.
                if (string.IsNullOrWhiteSpace(values[3]))
                {
                    self.TextColor = GetTextColor(values[2], "1.0");
                }
                else
                {
                    self.TextColor = GetTextColor(values[2], values[3]);
                }
            }
            if (!string.IsNullOrWhiteSpace(values[4]))
            {
                self.PixelSize = GetPixelSize(values[4]);
            }
        }

        /// <summary>
        /// Get font family from font weight.
        /// </summary>
        /// <param name="strFont">The font weight</param>
        /// <returns>The font family name</returns>
        private static string GetFontFamily(string strFont)
        {
            // Only the seven weights from 200 to 800 in steps of 100 are accepted; anything else,
            // such as "450", throws.
            switch (strFont)
            {
                case "200":
                    return "QuavilorOneUI_200";

                case "300":
                    return "QuavilorOneUI_300";

                case "400":
                    return "QuavilorOneUI_400";

                case "500":
                    return "QuavilorOneUI_500";

                case "600":
                    return "QuavilorOneUI_600";

                case "700":
                    return "QuavilorOneUI_700";

                case "800":
                    return "QuavilorOneUI_800";

                default:
                    throw new Exception("There is no such FontFamily whose type is " + strFont);
            }
        }

        /// <summary>
        /// Get Color from hex and alpha.
        /// </summary>
        /// <param name="strHexColor">The hex color</param>
        /// <param name="strAlpha">The alpha</param>
        /// <returns>The color</returns>
        private static DALi.Color GetTextColor(string strHexColor, string strAlpha)
        {
            uint dec;
            // The color part must parse as hexadecimal, otherwise an exception is thrown before
            // alpha is looked at.
            if (uint.TryParse(strHexColor, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dec))
            {
                float alpha;
                // An unparseable alpha silently becomes 1 instead of failing.
                if (!float.TryParse(strAlpha, NumberStyles.Any, CultureInfo.InvariantCulture, out alpha))
                {
                    alpha = 1;
                }

                if(strHexColor.Contains("WHITE") || HotelExtensions.IsHightContrastEnabled)
                {
                    return Utility.Hex2Color(0xFFFFFF, alpha);
                }
                else
                    return Utility.Hex2Color(dec, alpha);
            }
            else
            {
                throw new Exception("Invalid Hex number: " + strHexColor);
            }
        }

        /// <summary>
        /// Get size from pixel.
        /// </summary>
        /// <param name="strFontSize">The font size</param>
        /// <returns>The pixel size</returns>
        private static float GetPixelSize(string strFontSize)
        {
            int pixelSize;
            // A size that does not parse as an integer throws instead of leaving the label size
            // unchanged.
            if (int.TryParse(strFontSize, NumberStyles.Any, CultureInfo.InvariantCulture, out pixelSize))
            {
                return pixelSize;
            }
            else
            {
                throw new Exception("There is no such TextFont whose type is " + strFontSize);
            }
        }

        /// <summary>
        /// Sets Focus to view
        /// </summary>
        public static void FocusToSelf(this View self)
        {
            var currentFocusView = FocusManager.Instance.GetCurrentFocusView();
            // Skips the call when the view already holds focus, so focus is not set again on the
            // same view.
            if (currentFocusView != self)
            {
                FocusManager.Instance.SetCurrentFocusView(self);
            }
        }
    }
}
