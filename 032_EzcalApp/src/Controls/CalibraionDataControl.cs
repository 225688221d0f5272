/*
 * Holds the calibration state shared across the app through one Singleton instance. The state
 * covers the input data (custom data, matrix info, camera gain and camera calibration info), the
 * calibrated picture result, the current status and mode, and the target values. The constructor
 * gives most inputs non-null defaults and fills a fixed table of six colour-space targets keyed by
 * MATRIX_TYPE. Callers read and replace the properties directly, and the class adds no
 * synchronization, so the order of writes is up to them.
 */
using static EzcalApp.Configs.Enums;
using EzcalApp.Managers;
using EzcalApp.Models;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Controls
{
    /// <summary>
    /// ezcal Main info to make color calibration information 
    /// </summary>
    class CalibraionDataControl : Singleton<CalibraionDataControl>
    {
        #region Public Properties

        /// <summary>
        /// CustomData from HDCAL for automation server data
        /// </summary>
        public CustomData CustomData { get; set; }
        /// <summary>
        /// MatrixInfo from HDCAL for inverse matrix before calibration
        /// </summary>
        public MatrixInfo MatrixInfo { get; set; }
        /// <summary>
        /// RGBGain from Camera for camera info expressed with RGB
        /// </summary>
        public RGB RGBGain { get; set; }
        /// <summary>
        /// Created empty in the constructor, so it stays non-null until a caller assigns another
        /// value.
        /// </summary>
        public CameraCalibraionInfo CameraCalibraionInfo { get; set; }
        /// <summary>
        /// CalibratedPictureInfo
        /// </summary>
        public PictureInfo CalibratedPictureInfo { get; set; }

        /// <summary>
        /// Calibration Status
        /// </summary>
        public CALIBRATE_STATUS CalibrateStatus { get; set; } = CALIBRATE_STATUS.NONE;

        /// <summary>
        /// Calibration ModE
        /// </summary>
        public CALIBRATION_MODE CalibrationMode { get; set; } = CALIBRATION_MODE.NONE;

        /// <summary>
        /// Calibration start time
        /// </summary>
        public DateTime CalibrationStartTime { get; set; } = DateTime.UtcNow;

        /// <summary>
        /// Calibration mode progress weight table
        /// </summary>
        public int[] CustomModeProgressTBL { get; set; } = new int[]{ 1,38,48,102,641,960,960,960 };

        /// <summary>
        /// No default is set here, so this holds the enum's default value until assigned.
        /// </summary>
        public TARGET_PICTURE_MODE TargetPictureMode { get; set; }
        #endregion

        #region Public members
        /// <summary>
        /// The constructor fills this with six entries; Dictionary.Add throws on a duplicate key,
        /// so replacing a target needs the indexer or Remove first.
        /// </summary>
        public Dictionary<MATRIX_TYPE, ColorSpaceTarget> ColorSpaceDic = new Dictionary<MATRIX_TYPE, ColorSpaceTarget>();
        /// <summary>
        /// Calibration result (for BestMode)
        /// </summary>
        public BestCalibrationInfo BestCalibrationInfo { get; set; }

        public double FirstTargetGamma { get; set; }

        /// <summary>
        /// Never assigned in this class, so it is null until a caller sets it.
        /// </summary>
        public XY[] GammaCurveXYList { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Non-null defaults let reads of these properties work right after creation;
        /// CalibratedPictureInfo is not set and stays null.
        /// </summary>
        public CalibraionDataControl()
        {
            this.MatrixInfo = new MatrixInfo();
            // Gain of 1 on each of R, G and B until a camera value is stored.
            this.RGBGain = new RGB(1, 1, 1);
            this.CameraCalibraionInfo = new CameraCalibraionInfo();
            this.CustomData = new CustomData();

            this.BestCalibrationInfo = new BestCalibrationInfo();

            this.FirstTargetGamma = 0;

            // Each target stores its MATRIX_TYPE both as the key and inside the ColorSpaceTarget,
            // and all six use luminance Y = 150.
            ColorSpaceDic.Add(MATRIX_TYPE.COLORSPACE_RED, new ColorSpaceTarget(MATRIX_TYPE.COLORSPACE_RED, new XYY(0.64, 0.33, 150)));
            ColorSpaceDic.Add(MATRIX_TYPE.COLORSPACE_GREEN, new ColorSpaceTarget(MATRIX_TYPE.COLORSPACE_GREEN, new XYY(0.3, 0.6, 150)));
            ColorSpaceDic.Add(MATRIX_TYPE.COLORSPACE_BLUE, new ColorSpaceTarget(MATRIX_TYPE.COLORSPACE_BLUE, new XYY(0.15, 0.06, 150)));
            ColorSpaceDic.Add(MATRIX_TYPE.COLORSPACE_YELLOW, new ColorSpaceTarget(MATRIX_TYPE.COLORSPACE_YELLOW, new XYY(0.419, 0.505, 150)));
            ColorSpaceDic.Add(MATRIX_TYPE.COLORSPACE_CYAN, new ColorSpaceTarget(MATRIX_TYPE.COLORSPACE_CYAN, new XYY(0.225, 0.329, 150)));
            ColorSpaceDic.Add(MATRIX_TYPE.COLORSPACE_MAGENTA, new ColorSpaceTarget(MATRIX_TYPE.COLORSPACE_MAGENTA, new XYY(0.321, 0.154, 150)));
        }
        #endregion        

        #region Public Methodes
        /// <summary>
        /// Puts CalibratedPictureInfo back to its initial null, so readers must null-check it
        /// afterwards.
        /// </summary>
        public void ClearCalibrationPictureInfo()
        {
            FSLogger.Error("ClearCalibrationPictureInfo", nameof(ClearCalibrationPictureInfo));
            this.CalibratedPictureInfo = null;
        }

        /// <summary>
        /// Returns false only after a caller sets MatrixInfo to null, because the constructor
        /// always creates one.
        /// </summary>
        public bool IsMtrixInfoExist()
        {
            if (MatrixInfo == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds a new XYY on each call, so changing the result does not change later defaults. An
        /// LFD gives (0.28, 0.29, 590), and any other device gives (0.313, 0.329, 150).
        /// </summary>
        public XYY GetDefaultTargetxyY()
        {
            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                return new XYY(0.28, 0.29, 590);
            }
            else
            {
                return new XYY(0.313, 0.329, 150);
            }
        }
        #endregion
    }
}
