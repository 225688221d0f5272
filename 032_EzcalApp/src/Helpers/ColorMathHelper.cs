/*
 * Converts measured colors between chromaticity (x, y, Y), XYZ and CIE Lab, and scores how far
 * apart two colors are with the CIEDE2000 formula. It also estimates correlated color temperature
 * and builds gamma curves. The public DeltaE2000 overloads turn both colors into Lab against one
 * shared reference white through CreateLab and Omega. They then pass the pair to the private
 * Lab-based DeltaE2000. The class holds no state, and every method works only on its arguments.
 */
using static EzcalApp.Configs.Enums;
using System;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Models;

namespace EzcalApp.Helpers
{
    class ColorMathHelper
    {
        /// <summary>
        /// Maps XYZ to Lab relative to refColor by applying Omega to each channel ratio. If
        /// refColor.Y is not positive, the result stays (0, 0, 0). A refColor.X or refColor.Z that
        /// is not positive zeroes only a or b. Example: a color whose Y equals the reference Y
        /// gives Omega(1) = 1, so L = 116 - 16 = 100.
        /// </summary>
        private static Lab CreateLab(XYZ color, XYZ refColor)
        {
            Lab lab = new Lab(0, 0, 0);

            if (refColor.Y > 0) {
                lab.L = 116 * Omega(color.Y / refColor.Y) - 16;
                lab.a = refColor.X > 0 ? 500 * (Omega(color.X / refColor.X) - Omega(color.Y / refColor.Y)) : 0;
                lab.b = refColor.Z > 0 ? 200 * (Omega(color.Y / refColor.Y) - Omega(color.Z / refColor.Z)) : 0;
            }

            return lab;
        }

        /// <summary>
        /// CIEDE2000 difference between two Lab colors. Chroma is recomputed with the a axis
        /// stretched by (1 + g), where g falls toward 0 as mean chroma rises past 25. Hue angles,
        /// the weights SL, SC and SH, and the rotation term rs are then combined in one
        /// root-sum-square. Identical inputs give 0.
        /// </summary>
        private static double DeltaE2000(Lab color1, Lab color2, CAM_CASE camcase = CAM_CASE.MOST_APPLICATION)
        {
            double deltaLp = color1.L - color2.L;

            double chromaA = Math.Sqrt(color1.a * color1.a + color1.b * color1.b);
            double chromaB = Math.Sqrt(color2.a * color2.a + color2.b * color2.b);
            double avgL = (color1.L + color2.L) / 2;
            double term1 = Math.Pow((chromaA + chromaB) / 2, 7);
            double term2 = System.Math.Pow(25, 7);
            double g = (1 - Math.Sqrt(term1 / (term1 + term2))) / 2;
            double a1p = color1.a * (1 + g);
            double a2p = color2.a * (1 + g);
            double cp1 = Math.Sqrt(System.Math.Pow(a1p, 2) + System.Math.Pow(color1.b, 2));
            double cp2 = Math.Sqrt(System.Math.Pow(a2p, 2) + System.Math.Pow(color2.b, 2));
            double avgC = (cp1 + cp2) / 2;
            double deltaC = cp2 - cp1;

            // Atan2 yields -180 to 180 degrees, so adding 360 when b is negative moves the hue
            // into 0 to 360. The hue comparisons below rely on that range.
            double atTmp = ToDegree(System.Math.Atan2(color1.b, a1p)) % 360;
            double ht1 = atTmp;

            if (color1.b < 0) {
                ht1 += 360;
            }

            double at2 = ToDegree(System.Math.Atan2(color2.b, a2p)) % 360;
            double ht2 = at2;

            if (color2.b < 0) {
                ht2 += 360;
            }

            double deltaht;

            // The hue difference takes the short way round the circle. Example: hues 350 and 10
            // give 10 - 350 + 360 = 20, not -340.
            if (Math.Abs(ht1 - ht2) <= 180) {
                deltaht = ht2 - ht1;
            } else if (ht2 < ht1) {
                deltaht = ht2 - ht1 + 360;
            } else {
                deltaht = ht2 - ht1 - 360;
            }

            double deltaH = 2 * Math.Sqrt(cp1 * cp2) * Math.Sin(ToRadian(deltaht) / 2);
            double hp;

            // When the hues are more than 180 apart, 360 is added before averaging so the mean
            // falls between them across 0 degrees. Example: 350 and 10 give 360, which is 0 on the
            // circle.
            if (Math.Abs(ht1 - ht2) > 180) {
                hp = (ht1 + ht2 + 360) / 2;
            } else {
                hp = (ht1 + ht2) / 2;
            }

            double t = 1 - 0.17 * Math.Cos(ToRadian(hp - 30)) + 0.24 * Math.Cos(ToRadian(2 * hp)) + 0.32 * Math.Cos(ToRadian(3 * hp + 6)) - 0.20 * Math.Cos(ToRadian(4 * hp - 63));
            double base_ = (avgL - 50) * (avgL - 50);

            var vSL = 1 + 0.015 * base_ / Math.Sqrt(20 + base_);
            var vSC = 1 + 0.045 * avgC;
            var vSH = 1 + 0.015 * avgC * t;
            double rc = Math.Pow(avgC, 7);
            double rt = 2 * Math.Sqrt(rc / (rc + term2));
            // dTheta peaks at 60 degrees for a mean hue of 275 and drops to about 1 degree 50
            // degrees away. Multiplied with rt, it forms the rotation term that couples the chroma
            // and hue differences.
            double dTheta = 60 * Math.Exp(-Math.Pow((hp - 275) / 25, 2));
            double rs = -rt * Math.Sin(ToRadian(dTheta));
            double dvKl = 1;
            double dvKc = 1;
            double dvKh = 1;

            // Only the lightness weight kL depends on the case. TEXTTILE_INDUSTRY sets it to 2,
            // halving the lightness contribution; kC and kH stay 1.
            switch (camcase) {
                case CAM_CASE.MOST_APPLICATION:
                    dvKl = 1;
                    break;

                case CAM_CASE.TEXTTILE_INDUSTRY:
                    dvKl = 2;
                    break;
            }

            double de00Term1 = deltaLp / dvKl / vSL;
            double de00Term2 = deltaC / dvKc / vSC;
            double de00Term3 = deltaH / dvKh / vSH;

            double de00 = Math.Sqrt(de00Term1 * de00Term1 +
                                    de00Term2 * de00Term2 +
                                    de00Term3 * de00Term3 +
                                    rs * deltaC * deltaH / dvKc / vSC / dvKh / vSH);

            return de00;
        }

        /// <summary>
        /// deltaE2000 LightB
        /// </summary>
        private static double DeltaE2000L(Lab color1, Lab color2, CAM_CASE camcase = CAM_CASE.MOST_APPLICATION)
        {
            // Keeps only the lightness term of CIEDE2000, as an absolute value. Example: L of 60
            // and 50 gives a mean of 55, SL = 1 + 0.015 * 25 / sqrt(45) ≈ 1.056, and a result of
            // about 9.47.
            double deltaLp = color1.L - color2.L;
            double avgL = (color1.L + color2.L) / 2;
            double avgLBase = (avgL - 50) * (avgL - 50);
            var vSL = 1 + 0.015 * avgLBase / Math.Sqrt(20 + avgLBase);

            double dvKl = 1;

            switch (camcase) {
                case CAM_CASE.MOST_APPLICATION:
                    dvKl = 1;
                    break;

                case CAM_CASE.TEXTTILE_INDUSTRY:
                    dvKl = 2;
                    break;
            }

            return Math.Abs(deltaLp / dvKl / vSL);
        }

        /// <summary>
        /// deltaE2000 Chroma
        /// </summary>
        private static double DeltaE2000C(Lab color1, Lab color2, CAM_CASE camcase = CAM_CASE.MOST_APPLICATION)
        {
            // Uses the same chroma and hue steps as the full DeltaE2000 but leaves the lightness
            // term out of the sum. Two colors that differ only in L therefore give 0.
            double deltaLp = color1.L - color2.L;
            double chromaA = Math.Sqrt(color1.a * color1.a + color1.b * color1.b);
            double chromaB = Math.Sqrt(color2.a * color2.a + color2.b * color2.b);
            double avgL = (color1.L + color2.L) / 2;
            double term1 = Math.Pow((chromaA + chromaB) / 2, 7);
            double term2 = System.Math.Pow(25, 7);

            double g = (1 - Math.Sqrt(term1 / (term1 + term2))) / 2;
            double a1p = color1.a * (1 + g);
            double a2p = color2.a * (1 + g);

            double cp1 = Math.Sqrt(System.Math.Pow(a1p, 2) + System.Math.Pow(color1.b, 2));
            double cp2 = Math.Sqrt(System.Math.Pow(a2p, 2) + System.Math.Pow(color2.b, 2));
            double avgC = (cp1 + cp2) / 2;
            double deltaC = cp2 - cp1;

            double atTmp = ToDegree(System.Math.Atan2(color1.b, a1p)) % 360;
            double ht1 = atTmp;

            if (color1.b < 0) {
                ht1 += 360;
            }

            double at2 = ToDegree(System.Math.Atan2(color2.b, a2p)) % 360;
            double ht2 = at2;

            if (color2.b < 0) {
                ht2 += 360;
            }

            double deltaht;

            if (Math.Abs(ht1 - ht2) <= 180) {
                deltaht = ht2 - ht1;
            } else if (ht2 < ht1) {
                deltaht = ht2 - ht1 + 360;
            } else {
                deltaht = ht2 - ht1 - 360;
            }

            double deltaH = 2 * Math.Sqrt(cp1 * cp2) * Math.Sin(ToRadian(deltaht) / 2);
            double hp;

            if (Math.Abs(ht1 - ht2) > 180) {
                hp = (ht1 + ht2 + 360) / 2;
            } else {
                hp = (ht1 + ht2) / 2;
            }

            double t = 1 - 0.17 * Math.Cos(ToRadian(hp - 30)) + 0.24 * Math.Cos(ToRadian(2 * hp)) + 0.32 * Math.Cos(ToRadian(3 * hp + 6)) - 0.20 * Math.Cos(ToRadian(4 * hp - 63));
            var vSC = 1 + 0.045 * avgC;
            var vSH = 1 + 0.015 * avgC * t;
            double rc = Math.Pow(avgC, 7);
            double rt = 2 * Math.Sqrt(rc / (rc + term2));
            double dTheta = 60 * Math.Exp(-Math.Pow((hp - 275) / 25, 2));
            double rs = -rt * Math.Sin(ToRadian(dTheta));

            double dvKc = 1;
            double dvKh = 1;

            double de00Term2 = deltaC / dvKc / vSC;
            double de00Term3 = deltaH / dvKh / vSH;

            double de00 = Math.Sqrt(de00Term2 * de00Term2 +
                                    de00Term3 * de00Term3 +
                                    rs * deltaC * deltaH / dvKc / vSC / dvKh / vSH);
            return de00;
        }

        /// <summary>
        /// Takes each color as chromaticity x, y and luminance Y, and logs the inputs truncated to
        /// four decimals. It converts them to XYZ with X = xY / y and Z = (1 - x - y)Y / y. Both
        /// colors are scored against the same reference white with the default MOST_APPLICATION
        /// weights. A y of 0 gives infinite or NaN components.
        /// </summary>
        public static double DeltaE2000(double RefColor_x, double RefColor_y, double RefColor_YY, double Color1_x, double Color1_y, double Color1_YY, double Color2_x, double Color2_y, double Color2_YY, String tag = null)
        {
            FSLogger.Error(string.Format("[{0}][DeltaE2000] RefColor -> x: {1}, y: {2}, YY: {3}", tag, CommonHelper.Pad(RefColor_x), CommonHelper.Pad(RefColor_y), CommonHelper.Pad(RefColor_YY)));
            FSLogger.Error(string.Format("[{0}][DeltaE2000] Color1 -> x: {1}, y: {2}, YY: {3}", tag, CommonHelper.Pad(Color1_x), CommonHelper.Pad(Color1_y), CommonHelper.Pad(Color1_YY)));
            FSLogger.Error(string.Format("[{0}][DeltaE2000] Color2 -> x: {1}, y: {2}, YY: {3}", tag, CommonHelper.Pad(Color2_x), CommonHelper.Pad(Color2_y), CommonHelper.Pad(Color2_YY)));
            XYZ refM1 = new XYZ(RefColor_x * RefColor_YY / RefColor_y, RefColor_YY, (1.0 - RefColor_x - RefColor_y) * RefColor_YY / RefColor_y);
            XYZ colM1 = new XYZ(Color1_x * Color1_YY / Color1_y, Color1_YY, (1.0 - Color1_x - Color1_y) * Color1_YY / Color1_y);
            XYZ colM2 = new XYZ(Color2_x * Color2_YY / Color2_y, Color2_YY, (1.0 - Color2_x - Color2_y) * Color2_YY / Color2_y);
            Lab l1 = CreateLab(colM1, refM1);
            Lab l2 = CreateLab(colM2, refM1);

            return DeltaE2000(l1, l2);
        }

        /// <summary>
        /// Same as above for colors already in XYZ; here the reference white is the last argument,
        /// not the first.
        /// </summary>
        public static double DeltaE2000(XYZ Color1, XYZ Color2, XYZ RefColor)
        {
            Lab l1 = CreateLab(Color1, RefColor);
            Lab l2 = CreateLab(Color2, RefColor);

            return DeltaE2000(l1, l2);
        }

        public static double Omega(double n)
        {
            return n > 0.008856 ? Math.Pow(n, 1.0 / 3) : 7.787 * n + (16.0 / 116);
        }

        public static double ToRadian(double degree)
        {
            return degree * Math.PI / 180.0;
        }

        public static double ToDegree(double radian)
        {
            return radian * 180.0 / Math.PI;
        }

        /// <summary>
        /// McCamy's cubic estimate of correlated color temperature, in kelvin, from CIE 1931 x, y.
        /// Example: x 0.3127, y 0.3290 gives n ≈ 0.1348 and about 6505 K. A y of exactly 0.1858
        /// divides by zero.
        /// </summary>
        public static double CCT(double x, double y)
        {
            double n = (x - 0.332) / (0.1858 - y);
            return 449.0 * Math.Pow(n, 3) + 3525.0 * Math.Pow(n, 2) + 6823.30 * n + 5520.33;
        }

        /// <summary>
        /// Returns cnt + 1 samples of input^gamma, with inputs evenly spaced from 0 to 1. The last
        /// input is set to exactly 1.0 rather than step * cnt, so rounding cannot leave it short.
        /// Example: cnt 4 gives inputs 0, 0.25, 0.5, 0.75 and 1. With cnt 0, the single sample is
        /// (1, 1).
        /// </summary>
        public static XY[] GetGammaCurve(int cnt, double gamma)
        {
            XY[] tv = new XY[cnt + 1];
            double input = 0.0;
            double step = 1.0 / (double)cnt;

            for (int j = 0; j <= cnt; j++) {
                input = (j == cnt) ? 1.0 : (step * j);
                tv[j] = new XY(input, Math.Pow(input, gamma));
                tv[j].Dump(string.Format("GetGammaCurve. i: {0}", j));
            }

            return tv;
        }
    }
}
