/*
 * Stores a calibration record keyed by a uuid: a 3x3 matrix and its reverse, six measured rows of
 * three values each, and three-element white offset, gray offset and gray gain-shutter vectors.
 * Newtonsoft writes the two-dimensional arrays as nested JSON arrays. The parameterless
 * constructor starts every array at its fixed size filled with zeros. The full constructor instead
 * keeps the caller's arrays themselves, since arrays are reference types. Dump prints each array
 * row by row through FSLogger.Error, with a header before each block.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Models
{
    class MatrixInfo
    {
        [JsonProperty("uuid")]
        public string Uuid;
        /// <summary>
        /// Dump reads indices 0 to 2 on both dimensions, so an array smaller than 3x3 makes it
        /// throw IndexOutOfRangeException.
        /// </summary>
        [JsonProperty("matrix")]
        public double[,] Matrix = new double[3,3];
        [JsonProperty("reverseMatrix")]
        public double[,] ReverseMatrix = new double[3,3];
        /// <summary>
        /// Six rows of three values; Dump prints rows 0 through 5.
        /// </summary>
        [JsonProperty("measureRGB")]
        public double[,] MeasureRGB = new double[6,3];
        /// <summary>
        /// The JSON key is "whiteOffsset", spelled as written here, and "grayOffsset" below
        /// likewise, so any data read or written must use these exact spellings.
        /// </summary>
        [JsonProperty("whiteOffsset")]
        public double[] WhiteOffset = new double[3];
        [JsonProperty("grayOffsset")]
        public double[] GrayOffset = new double[3];
        [JsonProperty("grayGainShutter")]
        public double[] GrayGainShutter = new double[3];

        public MatrixInfo()
        {
        }

        /// <summary>
        /// No size or null checks are done, and the caller's arrays are stored as they are, so
        /// later changes the caller makes to them show up here. Dump then needs at least 3x3, 3x3,
        /// 6x3 and three-element arrays, and throws on a null one.
        /// </summary>
        public MatrixInfo(string uuid, double[,] matrix, double[,] reverseMatrix, double[,] measureRGB, double[] whiteOffset, double[] grayOffset, double[] grayGainShutter)
        {
            this.Uuid = uuid;
            this.Matrix = matrix;
            this.ReverseMatrix = reverseMatrix;
            this.MeasureRGB = measureRGB;
            this.WhiteOffset = whiteOffset;
            this.GrayOffset = grayOffset;
            this.GrayGainShutter = grayGainShutter;
        }

        public void Dump()
        {
            FSLogger.Error("==================");
            FSLogger.Error("===== Matrix =====");
            FSLogger.Error("==================");
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("UUID");
            FSLogger.Error("-----------------------------------------------------------------");
            // A null Uuid logs an empty line instead of failing.
            FSLogger.Error(this.Uuid ?? "");
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("Matrix");
            FSLogger.Error("-----------------------------------------------------------------");
            // Each row is printed as three comma-separated values in current-culture formatting.
            FSLogger.Error(this.Matrix[0,0].ToString() + ", " + this.Matrix[0,1].ToString() + ", " + this.Matrix[0,2].ToString());
            FSLogger.Error(this.Matrix[1,0].ToString() + ", " + this.Matrix[1,1].ToString() + ", " + this.Matrix[1,2].ToString());
            FSLogger.Error(this.Matrix[2,0].ToString() + ", " + this.Matrix[2,1].ToString() + ", " + this.Matrix[2,2].ToString());
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("ReverseMatrix");
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error(this.ReverseMatrix[0,0].ToString() + ", " + this.ReverseMatrix[0,1].ToString() + ", " + this.ReverseMatrix[0,2].ToString());
            FSLogger.Error(this.ReverseMatrix[1,0].ToString() + ", " + this.ReverseMatrix[1,1].ToString() + ", " + this.ReverseMatrix[1,2].ToString());
            FSLogger.Error(this.ReverseMatrix[2,0].ToString() + ", " + this.ReverseMatrix[2,1].ToString() + ", " + this.ReverseMatrix[2,2].ToString());
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("MeasureRGB");
            FSLogger.Error("-----------------------------------------------------------------");
            // All six measured rows are printed, matching the 6x3 default size.
            FSLogger.Error(this.MeasureRGB[0,0].ToString() + ", " + this.MeasureRGB[0,1].ToString() + ", " + this.MeasureRGB[0,2].ToString());
            FSLogger.Error(this.MeasureRGB[1,0].ToString() + ", " + this.MeasureRGB[1,1].ToString() + ", " + this.MeasureRGB[1,2].ToString());
            FSLogger.Error(this.MeasureRGB[2,0].ToString() + ", " + this.MeasureRGB[2,1].ToString() + ", " + this.MeasureRGB[2,2].ToString());
            FSLogger.Error(this.MeasureRGB[3,0].ToString() + ", " + this.MeasureRGB[3,1].ToString() + ", " + this.MeasureRGB[3,2].ToString());
            FSLogger.Error(this.MeasureRGB[4,0].ToString() + ", " + this.MeasureRGB[4,1].ToString() + ", " + this.MeasureRGB[4,2].ToString());
            FSLogger.Error(this.MeasureRGB[5,0].ToString() + ", " + this.MeasureRGB[5,1].ToString() + ", " + this.MeasureRGB[5,2].ToString());
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("WhiteOffset");
            FSLogger.Error("-----------------------------------------------------------------");
            // The three vectors below each print on a single line of three values.
            FSLogger.Error(this.WhiteOffset[0].ToString() + ", " + this.WhiteOffset[1].ToString() + ", " + this.WhiteOffset[2].ToString());
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("GrayOffset");
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error(this.GrayOffset[0].ToString() + ", " + this.GrayOffset[1].ToString() + ", " + this.GrayOffset[2].ToString());
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error("GrayGainShutter");
            FSLogger.Error("-----------------------------------------------------------------");
            FSLogger.Error(this.GrayGainShutter[0].ToString() + ", " + this.GrayGainShutter[1].ToString() + ", " + this.GrayGainShutter[2].ToString());
        }
    }
}
