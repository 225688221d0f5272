/*
 * Chooses black or white text for a background image. GetFontColor asks ImageColorPicker for one
 * colour of the image and converts it with RGBToHSL. It returns Black when the lightness is above
 * 60 percent and White otherwise. GetFontColorString makes the same choice and returns the enum's
 * name. Any exception is logged and leaves the default White, so a value is always returned.
 */
using System;
using Tizen.NUI;
using Tizen.TV.NUI;

namespace Com.Quavilor.TV.ArtApp.UI
{
    public class FontUtil
    {
        public static FontColorTypes GetFontColor(string bgimagePath)
        {
            FontColorTypes ret = FontColorTypes.White;

            try
            {
                var hsl = RGBToHSL(ImageColorPicker.Instance.GetImageColorPick(bgimagePath));

                ArtLog.E("L : " + hsl.L.ToString() + " S : " + hsl.S.ToString() + " H : " + hsl.H.ToString());
                // Truncating to whole percent means lightness must reach 0.61 for Black: L = 0.7
                // gives 70 and Black, while L = 0.605 gives 60 and stays White.
                if ((int)(hsl.L * 100) > 60)
                {
                    ret = FontColorTypes.Black;
                }
            }
            catch (Exception e)
            {
                // Failures from the picker or the conversion end here, so the caller gets White
                // rather than an exception.
                ArtLog.E("BG Image file Error. " + e.ToString());
            }

            ArtLog.E("Font Style : " + ret.ToString());

            return ret;
        }

        public static string GetFontColorString(string bgimagePath)
        {
            FontColorTypes colorTypes = GetFontColor(bgimagePath);
            // Starts as "Black", so any enum value other than Black or White goes through the
            // default branch and still returns "Black".
            string colorType = FontColorTypes.Black.ToString();
            switch (colorTypes)
            {
                case FontColorTypes.Black:
                    colorType = FontColorTypes.Black.ToString();
                    break;
                case FontColorTypes.White:
                    colorType = FontColorTypes.White.ToString();
                    break;
                default:
                    ArtLog.I("default case");
                    break;
            }
            ArtLog.E("Font string : " + colorType);
            return colorType;
        }

        /// <summary>
        /// Hue in whole degrees, with saturation and lightness as fractions; Equals compares all
        /// three exactly.
        /// </summary>
        private struct HSL
        {
            public HSL(int h, float s, float l)
            {
                H = h;
                S = s;
                L = l;
            }

            public int H
            {
                get;
                set;
            }

            public float S
            {
                get;
                set;
            }

            public float L
            {
                get;
                set;
            }

            public bool Equals(HSL hsl)
            {
                return (this.H == hsl.H) && (this.S == hsl.S) && (this.L == hsl.L);
            }
        };
        /// <summary>
        /// Example (0.8, 0.8, 0.6): max 0.8, min 0.6, delta 0.2, L 0.7. Since L &gt; 0.5, S = 0.2 /
        /// (2 - 1.4) ≈ 0.33. Red is the max, so hue = (0.2 / 6) / 0.2 = 1/6, and H = 60.
        /// </summary>
        static private HSL RGBToHSL(Color rgb)
        {
            HSL hsl = new HSL();
            float r = rgb.R;
            float g = rgb.G;
            float b = rgb.B;

            ArtLog.E("[" + r.ToString() + ", " + g.ToString() + ", " + b.ToString() + "]");

            float min = (float)Math.Min(Math.Min(r, g), b);
            float max = (float)Math.Max(Math.Max(r, g), b);
            float delta = max - min;

            hsl.L = (max + min) / 2;

            // Grey input has no hue or saturation; skipping the else branch also avoids dividing
            // by a zero delta.
            if (delta == 0)
            {
                hsl.H = 0;
                hsl.S = 0.0f;
            }
            else
            {
                hsl.S = (hsl.L <= 0.5) ? (delta / (max + min)) : (delta / (2 - max - min));

                float hue;

                if (r == max)
                {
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
                // Wraps hue back into 0 to 1 before scaling it to degrees; for example, a
                // red-branch value of -1/6 becomes 5/6, which is 300 degrees.
                if (hue < 0)
                    hue += 1;
                if (hue > 1)
                    hue -= 1;

                hsl.H = (int)(hue * 360);
            }

            return hsl;
        }
    }
}
