/*
 * Chooses black or white text for a background image. GetFontStyle asks ImageColorPicker for one
 * colour of the image and converts it from RGB to HSL. It picks black when the lightness is above
 * 0.6, and white otherwise or when anything throws. ConverFontStyle maps the strings "Black" and
 * "White" to the same enum, with black as its fallback.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.NUI;

namespace Tizen.TV.Service.Ambient.Util
{
    internal class CheckFontStyleUtil
    {
        /// <summary>
        /// H holds whole degrees from 0 to 360, while S and L are fractions; Equals compares all
        /// three fields exactly.
        /// </summary>
        private struct HSL {
            private int _h;
            private float _s;
            private float _l;

            public HSL(int h, float s, float l) {
                _h = h; _s = s; _l = l;
            }

            public int H { 
                get { return _h; } 
                set { _h = value; } 
            }

            public float S { 
                get { return _s; } 
                set { _s = value; }
            }

            public float L { 
              get { return _l; } 
              set { _l = value; }
            }
            public bool Equals(HSL hsl) {
                return H == hsl.H && S == hsl.S && L == hsl.L;
            }
        }

        /// <summary>
        /// Expects channels in 0 to 1. Lightness is the midpoint of the largest and smallest
        /// channel, and grey (delta 0) gets H and S of zero. Example: (1, 0.5, 0) gives L 0.5,
        /// delta 1 and S 1/(1+0) = 1; red is max, so hue = (0.5/6)/1 ≈ 0.083 and H = 30.
        /// </summary>
        private static HSL RGBToHSL(Tizen.NUI.Color rgb)
        {
            HSL result = new HSL();

            float r = rgb.R;
            float g = rgb.G;
            float b = rgb.B;

            SerialLog.E("[" + r.ToString() + "," + g.ToString() + "," + b.ToString() + "]");

            float min = Math.Min(Math.Min(r, g), b);
            float max = Math.Max(Math.Max(r, g), b);
            float delta = max - min;

            result.L = (max + min) / 2;

            if (delta == 0)
            {
                result.H = 0;
                result.S = 0.0f;
            }
            else
            {
                result.S = (result.L <= 0.5) ? (delta / (max + min)) : (delta / (2 - max - min));
                float hue;

                if (r == max)
                {
                    // Each colour sector spans a sixth of a turn; the green and blue branches add
                    // one and two thirds as offsets, and a negative red-sector result wraps by
                    // adding 1.
                    hue = ((g - b) / 6) / delta;
                }
                else if (g == max)
                {
                    hue = (1.0f / 3) + ((b - r) / 6) / delta;
                }
                else
                {
                    hue = (2.0f / 3) + ((r - g) / 6) / delta;
                }

                if (hue < 0)
                    hue += 1;
                if (hue > 1)
                    hue -= 1;

                // Truncates rather than rounds, so 0.083 × 360 = 29.9 gives 29 and a hue of
                // exactly 1 gives 360.
                result.H = (int)(hue * 360);
            }

            return result;
        }

        internal static EFontStyle GetFontStyle(string bgimagePath)
        {
            // White is the default, so a failed pick or conversion still returns white.
            EFontStyle fontStyle = EFontStyle.E_WHITE_FONT;
            try
            {
                Tizen.NUI.Color pickColor = ImageColorPicker.Instance.GetImageColorPick(bgimagePath);
                HSL hslValue = RGBToHSL(pickColor);
                SerialLog.E("L : " + hslValue.L.ToString()
                    + " S : " + hslValue.S.ToString()
                    + " H : " + hslValue.H.ToString());

                // Compares truncated percent. L 0.605 gives 60, which is not above 60, so the
                // result is white; L 0.75 gives 75, so it is black.
                if ((int)(hslValue.L * 100) > 60)
                {
                    fontStyle = EFontStyle.E_BLACK_FONT;
                }
            }
            catch (Exception err)
            {
                SerialLog.E("BG Image file Error" , err.ToString());
            }

            SerialLog.E(" Font Style : " + fontStyle.ToString());
            return fontStyle;
        }

        /// <summary>
        /// Exact, case-sensitive match; any other string, including null, returns black.
        /// </summary>
        internal static EFontStyle ConverFontStyle(string stringColor)
        {
            EFontStyle fontStyle = EFontStyle.E_BLACK_FONT;
            if (stringColor == "Black")
            {
                fontStyle = EFontStyle.E_BLACK_FONT;
            }
            else if (stringColor == "White")
            {
                fontStyle = EFontStyle.E_WHITE_FONT;
            }

            return fontStyle;
        }
    }
}
