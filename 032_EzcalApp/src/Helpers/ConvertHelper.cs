using System;
using EzcalApp.Controls;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.System.Avoc.LibavocEnum;

namespace EzcalApp.Helpers
{
    /// <summary>
    /// Colour conversions of the calibration: xyY and XYZ, 3x3 matrices (the OSD-to-XYZ matrix of
    /// the white-balance range and its inverse), the camera's RGB to XYZ, gamma and target Y, and
    /// the names of picture settings for the log.
    /// </summary>
    static class ConvertHelper
    {
        /// <summary>The gamma of the target curve where the set gives none (professional monitors' ratio table).</summary>
        private const double DefaultGamma = 2.2;

        /// <summary>One step of the 32-point white balance, in IRE (100 / 32).</summary>
        private const double IrePerStep = 3.125;

        /// <summary>x, y and Y to X, Y and Z. A y of 0 gives all zeros.</summary>
        public static void xyYToXYZ(double[] xyY, out double[] XYZ)
        {
            XYZ = new double[3];
            if (xyY[1] == 0)
            {
                return;
            }
            XYZ[0] = xyY[0] * xyY[2] / xyY[1];
            XYZ[1] = xyY[2];
            XYZ[2] = (1 - xyY[0] - xyY[1]) * xyY[2] / xyY[1];
        }

        /// <summary>X, Y and Z to x, y and Y. A zero sum gives all zeros.</summary>
        public static void XYZToxyY(double[] XYZ, out double[] xyY)
        {
            xyY = new double[3];
            double sum = XYZ[0] + XYZ[1] + XYZ[2];
            if (sum == 0)
            {
                return;
            }
            xyY[0] = XYZ[0] / sum;
            xyY[1] = XYZ[1] / sum;
            xyY[2] = XYZ[1];
        }

        /// <summary>The matrix applied to a vector: result = matrix x input.</summary>
        public static void useMatrix(double[,] matrix, double[] input, out double[] result)
        {
            result = new double[3];
            for (int i = 0; i < 3; i++)
            {
                result[i] = matrix[i, 0] * input[0] + matrix[i, 1] * input[1] + matrix[i, 2] * input[2];
            }
        }

        /// <summary>The determinant of a 3x3 matrix.</summary>
        public static void caldelta(double[,] m, out double delta)
        {
            delta = m[0, 0] * (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1])
                  - m[0, 1] * (m[1, 0] * m[2, 2] - m[1, 2] * m[2, 0])
                  + m[0, 2] * (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]);
        }

        /// <summary>The inverse of a 3x3 matrix from its determinant (adjugate / determinant); a zero determinant gives zeros.</summary>
        public static double[,] makeInvertMatrix(double delta, double[,] m)
        {
            var inv = new double[3, 3];
            if (delta == 0)
            {
                FSLogger.Error("makeInvertMatrix: the matrix has no inverse");
                return inv;
            }
            inv[0, 0] = (m[1, 1] * m[2, 2] - m[1, 2] * m[2, 1]) / delta;
            inv[0, 1] = (m[0, 2] * m[2, 1] - m[0, 1] * m[2, 2]) / delta;
            inv[0, 2] = (m[0, 1] * m[1, 2] - m[0, 2] * m[1, 1]) / delta;
            inv[1, 0] = (m[1, 2] * m[2, 0] - m[1, 0] * m[2, 2]) / delta;
            inv[1, 1] = (m[0, 0] * m[2, 2] - m[0, 2] * m[2, 0]) / delta;
            inv[1, 2] = (m[0, 2] * m[1, 0] - m[0, 0] * m[1, 2]) / delta;
            inv[2, 0] = (m[1, 0] * m[2, 1] - m[1, 1] * m[2, 0]) / delta;
            inv[2, 1] = (m[0, 1] * m[2, 0] - m[0, 0] * m[2, 1]) / delta;
            inv[2, 2] = (m[0, 0] * m[1, 1] - m[0, 1] * m[1, 0]) / delta;
            return inv;
        }

        /// <summary>
        /// The matrix that turns OSD values into XYZ, from the first three points of the white-balance
        /// range: row i of rgb holds the OSD values set, row i of xyY what was measured with them.
        /// Solves XYZ = M x RGB over the three points: M = XYZ x RGB^-1 (points as columns).
        /// </summary>
        public static double[,] makeConvertMatrix(double[,] rgb, double[,] xyY)
        {
            var rgbCols = new double[3, 3];
            var xyzCols = new double[3, 3];
            for (int p = 0; p < 3; p++)
            {
                xyYToXYZ(new[] { xyY[p, 0], xyY[p, 1], xyY[p, 2] }, out double[] xyz);
                for (int c = 0; c < 3; c++)
                {
                    rgbCols[c, p] = rgb[p, c];
                    xyzCols[c, p] = xyz[c];
                }
            }
            caldelta(rgbCols, out double delta);
            return Multiply(xyzCols, makeInvertMatrix(delta, rgbCols));
        }

        /// <summary>
        /// The camera's RGB reading to XYZ: each channel scaled by the camera's white calibration
        /// gain (MatrixInfo.WhiteOffset) and by the gain set from the phone (RGBGain, setrgbgain,
        /// 1 until set), then through the camera matrix (MatrixInfo.Matrix).
        /// </summary>
        public static void RGBtoXYZ_WithWhiteAndGrayCalGain(double[] rgb, out double[] XYZ)
        {
            var data = Singleton<CalibraionDataControl>.GetInstance();
            var matrixInfo = data.MatrixInfo;
            var gain = data.RGBGain;
            double[] gains = gain == null ? new double[] { 1, 1, 1 } : new double[] { gain.R, gain.G, gain.B };
            var scaled = new double[3];
            for (int c = 0; c < 3; c++)
            {
                scaled[c] = rgb[c] * matrixInfo.WhiteOffset[c] * gains[c];
            }
            useMatrix(matrixInfo.Matrix, scaled, out XYZ);
        }

        /// <summary>
        /// The Y to aim at for the target chromaticity when the G channel stays at the given OSD
        /// value: the XYZ of the target at Y = 1 through the inverse matrix gives the G value per
        /// unit Y. Y stays 0 when that is 0.
        /// </summary>
        public static void UseDefaultY(double[,] invertMatrix, double[] xyY, int width, out double Y)
        {
            Y = 0;
            xyYToXYZ(new[] { xyY[0], xyY[1], 1.0 }, out double[] unitXYZ);
            useMatrix(invertMatrix, unitXYZ, out double[] unitOsd);
            if (unitOsd[1] != 0)
            {
                Y = width / unitOsd[1];
            }
        }

        /// <summary>
        /// Each OSD value rounded and kept within the two limits the phone gives (the OSD range,
        /// e.g. -50 and 50), whichever order they come in.
        /// </summary>
        public static void CheckOSdRange(double[] osd, int limit1, int limit2, out double[] roundedOsd)
        {
            int min = Math.Min(limit1, limit2);
            int max = Math.Max(limit1, limit2);
            roundedOsd = new double[osd.Length];
            for (int i = 0; i < osd.Length; i++)
            {
                double value = double.IsNaN(osd[i]) ? 0 : Math.Round(osd[i], MidpointRounding.AwayFromZero);
                roundedOsd[i] = Math.Max(min, Math.Min(max, value));
            }
        }

        /// <summary>The target Y at an IRE level on the gamma curve from the 100 IRE Y: maxY x (ire/100)^gamma.</summary>
        public static void CalculateY(double gamma, double ire, double maxY, out double Y)
        {
            Y = maxY * Math.Pow(ire / 100.0, gamma);
        }

        /// <summary>
        /// The gamma a measured Y gives at an IRE level against the 100 IRE Y: log(Y/maxY) /
        /// log(ire/100). At 100 IRE (or without a usable Y) it is the target gamma itself.
        /// </summary>
        public static void CalculateGamma(double targetGamma, double Y, double maxY, double ire, out double gamma)
        {
            if (ire <= 0 || ire >= 100 || Y <= 0 || maxY <= 0)
            {
                gamma = targetGamma;
                return;
            }
            gamma = Math.Log(Y / maxY) / Math.Log(ire / 100.0);
        }

        /// <summary>The step of the 32-point white balance an IRE level falls on (e.g. 50 IRE is step 16).</summary>
        public static int GetGammaRatioIndexFromIRE(double ire)
        {
            return (int)Math.Round(ire / IrePerStep, MidpointRounding.AwayFromZero);
        }

        /// <summary>The ratio of the target Y at a 32-point step to the 100 IRE Y, on the default gamma curve.</summary>
        public static double GetGammaRatio(int index)
        {
            if (index <= 0)
            {
                return 0;
            }
            return Math.Pow(Math.Min(index * IrePerStep, 100.0) / 100.0, DefaultGamma);
        }

        public static string GetPictureModeString(AvocPictureModee pictureMode)
        {
            return pictureMode.ToString();
        }

        public static string GetColorToneString(AvocColorToneModee colorTone)
        {
            return colorTone.ToString();
        }

        private static double[,] Multiply(double[,] a, double[,] b)
        {
            var result = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    result[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j];
                }
            }
            return result;
        }
    }
}
