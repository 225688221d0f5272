/*
 * Converts an RGB code value into a target CIE xyY measurement for a display with a chosen color
 * space, white point, white luminance and transfer curve. CalculateTargetXYY is the only public
 * entry point. It picks the primaries, derives the white chromaticity and linearizes the code with
 * a gamma power or the PQ curve. It then solves how much luminance each primary needs so that full
 * RGB adds up to the white, builds an RGB-to-XYZ matrix from those luminances, and multiplies. The
 * private helpers share no state; each one returns fresh arrays or out values.
 */
using static EzcalApp.Configs.Enums;
using EzcalApp.Models;
using System;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Helpers
{
    internal class TargetMathHelper
    {
        /// <summary>
        /// Builds a matrix whose columns are the red, green and blue primaries in XYZ and whose
        /// rows are X, Y, Z; each column is scaled so its Y equals that primary's L. For example,
        /// red (0.64, 0.33) with L 0.2126 gives X about 0.412 and Z about 0.019.
        /// </summary>
        private static double[,] GetRGBtoXYZMatrix(xyL red, xyL green, xyL blue)
        {
            double[,] mat_RGB2XYZ = new double[3, 3];
            mat_RGB2XYZ[1, 0] = red.L;
            mat_RGB2XYZ[1, 1] = green.L;
            mat_RGB2XYZ[1, 2] = blue.L;
            mat_RGB2XYZ[0, 0] = (red.x / red.y) * red.L;
            mat_RGB2XYZ[0, 1] = (green.x / green.y) * (green.L);
            mat_RGB2XYZ[0, 2] = (blue.x / blue.y) * (blue.L);
            mat_RGB2XYZ[2, 0] = ((1 - red.x - red.y) / red.y) * red.L;
            mat_RGB2XYZ[2, 1] = ((1 - green.x - green.y) / green.y) * green.L;
            mat_RGB2XYZ[2, 2] = ((1 - blue.x - blue.y) / blue.y) * blue.L;

            return mat_RGB2XYZ;
        }

        /// <summary>
        /// Any type not listed leaves all three outputs at the default XY value.
        /// </summary>
        private static void GetColorXY(COLOR_SPACE_TYPE colorSpaceType, out XY red_xy, out XY green_xy, out XY blue_xy)
        {
            switch (colorSpaceType)
            {
                case COLOR_SPACE_TYPE.SRGB:
                    red_xy = new XY(0.64, 0.33);
                    green_xy = new XY(0.30, 0.60);
                    blue_xy = new XY(0.15, 0.06);
                    break;

                case COLOR_SPACE_TYPE.DCI_P3:
                    red_xy = new XY(0.68, 0.32);
                    green_xy = new XY(0.265, 0.69);
                    blue_xy = new XY(0.15, 0.06);
                    break;

                case COLOR_SPACE_TYPE.ADOBE_RGB:
                    red_xy = new XY(0.64, 0.33);
                    green_xy = new XY(0.21, 0.71);
                    blue_xy = new XY(0.15, 0.06);
                    break;

                default:
                    red_xy = new XY();
                    green_xy = new XY();
                    blue_xy = new XY();
                    break;
            }
        }

        /// <summary>
        /// Linearizes each channel as (code / max_Value) raised to gamma. A channel at half of max
        /// with gamma 2.2 gives about 0.218, and one at max gives 1.
        /// </summary>
        private static double[] InverseGamma_normalize(RGB rgb, double gamma, int max_Value)
        {
            double[] rgb_normalize = new double[3];

            rgb_normalize[0] = Math.Pow(rgb.R / max_Value, gamma);
            rgb_normalize[1] = Math.Pow(rgb.G / max_Value, gamma);
            rgb_normalize[2] = Math.Pow(rgb.B / max_Value, gamma);

            return rgb_normalize;
        }

        /// <summary>
        /// Linearizes each channel through the PQ curve, giving each channel as a fraction of
        /// 10000; CalculateTargetXYY pairs this with a white luminance of 10000.
        /// </summary>
        private static double[] HDR_EOTF_normalize(RGB rgb, int max_Value)
        {
            double[] rgb_normalize = new double[3];

            rgb_normalize[0] = EOTF_normalized(rgb.R / max_Value);
            rgb_normalize[1] = EOTF_normalized(rgb.G / max_Value);
            rgb_normalize[2] = EOTF_normalized(rgb.B / max_Value);

            return rgb_normalize;
        }

        /// <summary>
        /// The constants are those of the SMPTE ST 2084 (PQ) EOTF. Input 1 maps to 1 because 1
        /// minus c1 and c2 minus c3 both equal 21/128. Input 0 maps to 0 because the Max clamp
        /// zeroes the numerator.
        /// </summary>
        private static double EOTF_normalized(double Normalize_Input)
        {
            double m1 = 2610.0 / Math.Pow(2, 14);
            double m2 = 2523.0 / Math.Pow(2, 5);
            double c1 = 3424.0 / Math.Pow(2, 12);
            double c2 = 2413.0 / Math.Pow(2, 7);
            double c3 = 2392.0 / Math.Pow(2, 7);

            // for eotf normalize : L / 10000
            double tempD = c2 - (c3 * (Math.Pow(Normalize_Input, 1.0 / m2)));
            double tempN = Math.Max(0, Math.Pow(Normalize_Input, 1.0 / m2) - c1);
            double result = Math.Pow(tempN / tempD, 1.0 / m1);

            return result;
        }

        /// <summary>
        /// Despite the names, this computes the matrix times the column vector of linear R, G, B,
        /// which yields X, Y, Z in that order.
        /// </summary>
        private static double[] MultiplyMat(double[] Linear_Normaliz_rgb, double[,] Mat_RGB2XYZ)
        {
            double[] rgb = new double[3];

            rgb[0] = Linear_Normaliz_rgb[0] * Mat_RGB2XYZ[0, 0] + Linear_Normaliz_rgb[1] * Mat_RGB2XYZ[0, 1] + Linear_Normaliz_rgb[2] * Mat_RGB2XYZ[0, 2];
            rgb[1] = Linear_Normaliz_rgb[0] * Mat_RGB2XYZ[1, 0] + Linear_Normaliz_rgb[1] * Mat_RGB2XYZ[1, 1] + Linear_Normaliz_rgb[2] * Mat_RGB2XYZ[1, 2];
            rgb[2] = Linear_Normaliz_rgb[0] * Mat_RGB2XYZ[2, 0] + Linear_Normaliz_rgb[1] * Mat_RGB2XYZ[2, 1] + Linear_Normaliz_rgb[2] * Mat_RGB2XYZ[2, 2];

            return rgb;
        }

        /// <summary>
        /// Returns exact pairs for 6500 and 5000. For any other value, x comes from a cubic in
        /// 1/CCT whose coefficients switch at 7000, and y comes from a quadratic in x. For 9300, x
        /// is about 0.2831 and y about 0.2971.
        /// </summary>
        private static void CCT2xy(int CCT, out XY CIE)
        {
            CIE = new XY();

            if (CCT == 6500)
            {
                CIE = new XY(0.3127, 0.3290);
                return;
            }

            if (CCT == 5000)
            {
                CIE = new XY(0.34567, 0.35850);
                return;
            }
            if (CCT <= 7000)
            {
                CIE.X = -4.607 * Math.Pow(10, 9) / Math.Pow(CCT, 3) + 2.9678 * Math.Pow(10, 6) / Math.Pow(CCT, 2) + 0.09911 * Math.Pow(10, 3) / CCT + 0.244063;
            }
            else
            {
                CIE.X = -2.0064 * Math.Pow(10, 9) / Math.Pow(CCT, 3) + 1.9018 * Math.Pow(10, 6) / Math.Pow(CCT, 2) + 0.24748 * Math.Pow(10, 3) / CCT + 0.23704;
            }

            CIE.Y = -3.000 * Math.Pow(CIE.X, 2) + 2.870 * CIE.X - 0.275;
        }

        /// <summary>
        /// Solves for the luminances of red, green and blue whose XYZ sum equals the white point's
        /// XYZ. Each primary is expressed with Y = 1 as X = x/y and Z = (1-x-y)/y; the _brightness,
        /// _scale and _saturation variables hold the Z of red, green and blue respectively. The
        /// three unknowns come from Cramer's rule, where denominator is the determinant of the
        /// matrix with rows X, all ones, and Z. Because that middle row is all ones, the three
        /// results add up to White_L.
        /// </summary>
        private static double[] ColorLuminanceCalcurator(double White_x, double White_y, double White_L, XY red_xy, XY green_xy, XY blue_xy)
        {
            double[] XYL = new double[3];
            double downscaled_Y_scale;
            double downscaled_Y_saturation;
            double downscaled_Y_brightness;

            /* Red */
            double w_r_x = red_xy.X;
            double w_r_y = red_xy.Y;
            double w_r_Y = 1;
            XY downscaled_MaxBCS_red = new XY((w_r_x * w_r_Y / w_r_y), w_r_Y);
            downscaled_Y_brightness = (w_r_Y / w_r_y) * (1 - w_r_x - w_r_y);

            /* Green */
            double w_g_x = green_xy.X;
            double w_g_y = green_xy.Y;
            double w_g_Y = 1;
            XY downscaled_MaxBCS_green = new XY((w_g_x * w_g_Y / w_g_y), w_g_Y);
            downscaled_Y_scale = (w_g_Y / w_g_y) * (1 - w_g_x - w_g_y);

            /* Blue */
            double w_b_x = blue_xy.X;
            double w_b_y = blue_xy.Y;
            double w_b_Y = 1;
            XY downscaled_MaxBCS_blue = new XY((w_b_x * w_b_Y / w_b_y), w_b_Y);
            downscaled_Y_saturation = (w_b_Y / w_b_y) * (1 - w_b_x - w_b_y);

            /* White temperature */
            double downscaled_wX = (White_x * White_L) / White_y;
            double downscaled_wY = White_L;
            double downscaled_wZ = (White_L / White_y) * (1 - White_x - White_y);

            XY red = downscaled_MaxBCS_red;
            XY green = downscaled_MaxBCS_green;
            XY blue = downscaled_MaxBCS_blue;

            double denominator = red.X * (green.Y * downscaled_Y_saturation - blue.Y * downscaled_Y_scale)
                + green.X * (blue.Y * downscaled_Y_brightness - red.Y * downscaled_Y_saturation)
                + blue.X * (red.Y * downscaled_Y_scale - green.Y * downscaled_Y_brightness);

            // With sRGB primaries, a white of (0.3127, 0.3290) and White_L 1, the three results
            // come out near 0.2126, 0.7152 and 0.0722.
            XYL[0] = (downscaled_wX * (green.Y * downscaled_Y_saturation - blue.Y * downscaled_Y_scale)
                - downscaled_wY * (green.X * downscaled_Y_saturation - blue.X * downscaled_Y_scale)
                + downscaled_wZ * (green.X * blue.Y - blue.X * green.Y)) / denominator;

            XYL[1] = (downscaled_wX * (blue.Y * downscaled_Y_brightness - red.Y * downscaled_Y_saturation)
                - downscaled_wY * (blue.X * downscaled_Y_brightness - red.X * downscaled_Y_saturation)
                + downscaled_wZ * (blue.X * red.Y - red.X * blue.Y)) / denominator;

            XYL[2] = (downscaled_wX * (red.Y * downscaled_Y_scale - green.Y * downscaled_Y_brightness)
                - downscaled_wY * (red.X * downscaled_Y_scale - green.X * downscaled_Y_brightness)
                + downscaled_wZ * (red.X * green.Y - green.X * red.Y)) / denominator;

            return XYL;
        }

        /// <summary>
        /// The steps depend on each other in order: the white chromaticity and luminance must be
        /// settled before the luminance solve, and the matrix needs those solved luminances.
        /// </summary>
        public static void CalculateTargetXYY(TargetMathParam config, out XYY xyY)
        {
            double[] inverseGamma_normalize;
            XY red_xy, green_xy, blue_xy;

            GetColorXY(config.ColorSpace, out red_xy, out green_xy, out blue_xy);

            XY CIE1;
            CCT2xy(config.WhiteTemperature, out CIE1);
            // An explicit White_xy replaces the point derived from the CCT, so WhiteTemperature
            // then has no effect on the result.
            if (config.White_xy != null)
            {
                CIE1 = new XY(config.White_xy.X, config.White_xy.Y);
            }

            if(config.IsHDR)
            {
                inverseGamma_normalize = HDR_EOTF_normalize(config.Rgb, config.RgbMax);
                // HDR overwrites WhiteLuminance on the caller's config object itself, so a
                // full-scale PQ code maps to a Y of 10000.
                config.WhiteLuminance = 10000;
            }
            else
            {
                inverseGamma_normalize = InverseGamma_normalize(config.Rgb, config.Gamma, config.RgbMax);
            }

            double[] colorLuminance = ColorLuminanceCalcurator(CIE1.X, CIE1.Y, config.WhiteLuminance, red_xy, green_xy, blue_xy);

            double[,] mat_RGB2XYZ = GetRGBtoXYZMatrix(new xyL(red_xy.X, red_xy.Y, colorLuminance[0]), new xyL(green_xy.X, green_xy.Y, colorLuminance[1]), new xyL(blue_xy.X, blue_xy.Y, colorLuminance[2]));

            double[] xyz = MultiplyMat(inverseGamma_normalize, mat_RGB2XYZ);

            // Converts XYZ to xyY: x and y are X and Y divided by X + Y + Z, and Y is kept as the
            // luminance. A full-scale input linearizes to 1, 1, 1, so XYZ equals the white and the
            // result is the white point at WhiteLuminance.
            xyY = new XYY(xyz[0] / (xyz[0] + xyz[1] + xyz[2]), xyz[1] / (xyz[0] + xyz[1] + xyz[2]), xyz[1]);
            FSLogger.Error("CalculateTargetXYY. xyY: " + xyY.ToString());
        }
    }
}
