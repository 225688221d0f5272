using System;
using EzcalApp.Helpers;
using EzcalApp.Models;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Service.MSF
{
    /// <summary>
    /// The camera calibration commands: the camera's readings of the patterns (cameracal), the
    /// white target a calibration starts from (settargetinit) and the camera matrix the phone
    /// computed (setmatrix, the form getmatrix answers in).
    /// </summary>
    partial class MSFCmdControl
    {
        /// <summary>
        /// The camera's RGB readings of the red, green, blue, white and gray patterns, as five
        /// '/'-separated "r,g,b" groups. They are kept (CameraCalValue) and become rows 0 to 4 of
        /// the measured RGB of the matrix info (row 3, white, is what setrgbgain divides by).
        /// A malformed value is answered with ERROR and changes nothing.
        /// </summary>
        public void CameraCal(string param)
        {
            FSLogger.Error("CameraCal: " + param);

            var matrixInfo = calibraionDataControl.MatrixInfo;
            string[] groups = param.Split('/');
            var readings = new double[CameraCalValue.GetLength(0), CameraCalValue.GetLength(1)];
            try
            {
                for (int i = 0; i < readings.GetLength(0); i++)
                {
                    string[] rgb = groups[i].Split(',');
                    for (int c = 0; c < readings.GetLength(1); c++)
                    {
                        readings[i, c] = CommonHelper.ToDouble(rgb[c]);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("cameracal param is malformed: " + e.Message);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                return;
            }

            CameraCalValue = readings;
            if (matrixInfo != null)
            {
                for (int i = 0; i < readings.GetLength(0); i++)
                {
                    for (int c = 0; c < readings.GetLength(1); c++)
                    {
                        matrixInfo.MeasureRGB[i, c] = readings[i, c];
                    }
                }
            }

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("cameracal", param));
        }

        /// <summary>
        /// The white target a calibration starts from, "x,y,Y": it becomes the target of the next
        /// checktargetinfo steps, its Y the 100 IRE Y the lower steps scale from, and the best
        /// result kept so far is cleared. A malformed value is answered with ERROR.
        /// </summary>
        public void SetTargetInit(string param)
        {
            FSLogger.Error("SetTargetInit: " + param);

            string[] xyY = param.Split(',');
            double[] target = new double[3];
            try
            {
                for (int i = 0; i < target.Length; i++)
                {
                    target[i] = CommonHelper.ToDouble(xyY[i]);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("settargetinit param is malformed: " + e.Message);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                return;
            }

            WhiteTarget = target;
            MaxY = target[2];
            calibraionDataControl.FirstTargetGamma = target[2];
            calibraionDataControl.BestCalibrationInfo.resetData();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("settargetinit", param));
        }

        /// <summary>
        /// The camera matrix, in the form getmatrix answers: '/'-separated groups of comma-separated
        /// numbers, Matrix (3x3 by rows), ReverseMatrix (3x3), WhiteOffset (3), GrayOffset (3),
        /// MeasureRGB (5 rows of 3), GrayGainShutter (3). The groups a value leaves off keep their
        /// values; a malformed group is answered with ERROR and changes nothing.
        /// </summary>
        public void SetMatrix(string param)
        {
            FSLogger.Error("SetMatrix: " + param);

            var current = calibraionDataControl.MatrixInfo ?? new MatrixInfo();
            var matrix = (double[,])current.Matrix.Clone();
            var reverseMatrix = (double[,])current.ReverseMatrix.Clone();
            var whiteOffset = (double[])current.WhiteOffset.Clone();
            var grayOffset = (double[])current.GrayOffset.Clone();
            var measureRGB = (double[,])current.MeasureRGB.Clone();
            var grayGainShutter = (double[])current.GrayGainShutter.Clone();

            string[] groups = param.Split('/');
            try
            {
                if (groups.Length > 0) ReadRows(groups[0], matrix, 3);
                if (groups.Length > 1) ReadRows(groups[1], reverseMatrix, 3);
                if (groups.Length > 2) ReadValues(groups[2], whiteOffset);
                if (groups.Length > 3) ReadValues(groups[3], grayOffset);
                if (groups.Length > 4) ReadRows(groups[4], measureRGB, 5);
                if (groups.Length > 5) ReadValues(groups[5], grayGainShutter);
            }
            catch (Exception e)
            {
                FSLogger.Error("setmatrix param is malformed: " + e.Message);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                return;
            }

            calibraionDataControl.MatrixInfo = new MatrixInfo(current.Uuid, matrix, reverseMatrix, measureRGB, whiteOffset, grayOffset, grayGainShutter);
            calibraionDataControl.MatrixInfo.Dump();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setmatrix", param));
        }

        /// <summary>The first rows of a matrix, by rows, from comma-separated numbers (rows x 3 of them).</summary>
        private static void ReadRows(string group, double[,] target, int rows)
        {
            string[] values = group.Split(',');
            int columns = target.GetLength(1);
            if (values.Length < rows * columns)
            {
                throw new FormatException($"{rows * columns} values expected, {values.Length} given");
            }
            for (int i = 0; i < rows * columns; i++)
            {
                target[i / columns, i % columns] = CommonHelper.ToDouble(values[i]);
            }
        }

        private static void ReadValues(string group, double[] target)
        {
            string[] values = group.Split(',');
            if (values.Length < target.Length)
            {
                throw new FormatException($"{target.Length} values expected, {values.Length} given");
            }
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = CommonHelper.ToDouble(values[i]);
            }
        }
    }
}
