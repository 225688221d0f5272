/*
 * Keeps one shared controller for edge-blending calibration of a primary and a secondary
 * projector, and stores its state in vconf keys and the Avoc picture service. getInstance creates
 * the controller on first access, applies the stored brightness, sets the allowed move directions
 * for each edge and corner, and loads the saved viewing size. PrepareCalibration puts the picture
 * into a fixed state and writes the edge_blending key for the chosen device. It then blocks in
 * Warping_Done, which polls the shared bWarpingDone flag and warpingResult value until the
 * expected result arrives or the wait runs out. InitializeEdgeBlendingMode restores the saved
 * device id, EBInfos, ToF corners, LED marks and user-adjust values from comma-separated vconf
 * strings.
 */
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.EzblendingControl.Helpers;

namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        internal bool UseSplit = false;
        /// <summary>
        /// When true, PrepareCalibration returns true right after writing the blending keys,
        /// without waiting for a warping result.
        /// </summary>
        internal bool UseSaveImage = false;
        internal bool UseToFRead = true;
        internal bool UseMobile = false;

        internal bool UseFrontCeiling = false;

        internal int EdgeGap = 80;

        internal string TestTag = "";

        private bool UseUserAdjust = false;

        internal bool UsePlanB = false;

        //20220608 min max brightness (0 ~ 100)
        public int MinBrightness { get; private set; } = 0;

        public int MaxBrightness { get; private set; } = 50;

        /// <summary>
        /// Holds the brightness read from vconf when the singleton is first created in getInstance.
        /// </summary>
        private int brightnessOfSetInitial = 50;

        /// <summary>
        /// Last value written through the Brightness setter. The getter does not return it; it asks
        /// Avoc for the current backlight instead.
        /// </summary>
        private int brightness = 50;

        /// <summary>
        /// InitializeEdgeBlendingMode overwrites this only when the stored vconf id is zero or
        /// more. Otherwise the current value stays, which is -1 until something sets it.
        /// </summary>
        public int CurrentDeviceID { get; set; } = -1; // external apk is called

        /// <summary>
        /// Float viewing size parsed from the "width,height" vconf string. EBViewingSize is this
        /// value rounded to whole numbers.
        /// </summary>
        private float EBOverlayPixels;
        private SizeF EBViewingSizeF;

        //20220126 test for warping
        private bool callCancellation = false;

        //20220308
        private bool call_Reload = false;

        //Primary projector position
        private Location PrimaryPosition;

        private EBEvent ebEvent = EBEvent.None;

        /// <summary>
        /// Polled by Warping_Done. It is reset to false there when the reported result does not
        /// match the target, so only a later report can end the wait.
        /// </summary>
        private bool bWarpingDone = false;
        private bool bToFDone = false;

        //Default = 0
        private int warpingResult = 0;

        //Default image is the smallest shape (img01.jpg)
        private bool UseDefaultImage = false;

        /// <summary>
        /// Set by PrepareCalibration. Any value other than Primary or Secondary falls back to
        /// Primary, while the key is written as 0.
        /// </summary>
        private EBDeviceType fsDeviceType;
        private int[] DeviceList;

        private double scaleRatio = 1.0;

        //Recycle baklight control (max, min)
        private double MaxLevel;
        private double MinLevel;

        private List<LED> Marks;

        //Current c++ code using RGB Mat format (8-bit) (255x255x255)
        private Mat Capture;

        //But Tizen CS return values using BGRX Mat format, size = 128x72x4 (8-bit) (BGRX)
        //B = blue channel, G = Green channel, R = Red
        //X = alpha, but must be 255 all
        private Mat SmallCapture;

        private Mat binaryCapture;

        //20220116 Temporary CS array variable
        private byte[,] GreenArray;
        private byte[,] CaptureArray;

        private Point2d[] EBPointsInLeft;
        private Point2d[] EBPointsInSub;
        private Point2d[] EBPointsInRight;

        //20220116 perspective angle test
        internal EBInfo primaryToFInfo;

        private Point2d rotateAxes;
        private double currentAngle;

        private string imagePath;

        /// <summary>
        /// Cancellation is enabled and the DoWork and RunWorkerCompleted handlers are bound in the
        /// private constructor.
        /// </summary>
        private BackgroundWorker bwEBCalibration = new BackgroundWorker();

        int ImageWidth;
        int ImageHeight;

        #region Memory variables (Similar with primaryToFInfo)

        DateTime startT = new DateTime();

        //Primary projector 3in(resource), 9out
        private EBInfo memory_primaryToFInfo;

        private EBInfo[] memory_EBInfos;

        private double memory_currentAngle = 0;

        //memory values apply / share same control CMapping
        private List<Point2d> memory_primaryToFEdgePoints;

        private List<Point2d> memory_secondaryToFEdgePoints;

        //original input to F
        private double memory_moveCTstep = 0;

        private double memory_moveCBstep = 0;
        private double memory_moveLCstep = 0;
        private double memory_moveRCstep = 0;

        //20220615 projection mode
        internal string projection_mode = "";

        //current visible input
        private double moveCTstep = 0;

        private double moveCBstep = 0;
        private double moveLCstep = 0;
        private double moveRCstep = 0;

        #endregion Memory variables (Similar with primaryToFInfo)

        //Ttmp variables for plan-B
        //Maybe 0 ~ 10
        internal LED primaryMark1;

        /// <summary>
        /// These marks, together with primaryMark1, are filled by InitializeEdgeBlendingMode from
        /// fields 8 to 15 of the stored primary ToF string, with ids 191 to 194 in that order.
        /// </summary>
        internal LED primaryMark2;
        internal LED primaryMark3;
        internal LED primaryMark4;

        /// <summary>
        /// Filled from fields 16 to 23 of the same string, with ids 291 to 294.
        /// </summary>
        internal LED secondaryMark1;
        internal LED secondaryMark2;
        internal LED secondaryMark3;
        internal LED secondaryMark4;

        //put the points from LED
        private List<Point2d> primaryToFEdgePoints;

        private List<Point2d> secondaryToFEdgePoints;

        //Putting the Floyd graph
        //Always primary is bigger than secondary
        private Point2d[] AreaPointsInA;

        private Point2d[] AreaPointsInB;

        //Current value
        private string primaryToF = "-510,-536.875,510,-536.875,-510,36.875,510,36.875";

        /// <summary>
        /// from ToF to View
        /// </summary>
        private double[,] primaryMatrixToFToView;

        /// <summary>
        /// from View to ToF
        /// </summary>
        private double[,] primaryMatrixViewToToF;

        /// <summary>
        /// from ToF to View
        /// </summary>
        private double[,] secondaryMatrixToFToView;

        /// <summary>
        /// from View to ToF
        /// </summary>
        private double[,] secondaryMatrixViewToToF;

        /// <summary>
        /// Filled once in the constructor from WarpingFunction.DicAveAdjust().
        /// </summary>
        internal double[] MobileTable;

        //light condition
        private double threshold = 100;

        private List<Rect> exceptAreas;

        //cv::Mat cut input data
        private int arrayWidth;
        private int arrayHeight;

        //20200416 Variable for apply gain and bias from user setting.
        //Default -> Must be 0
        private bool UseGreenArrayForPrimary = false;

        private int realMarkTryCount = 0;

        #region Generated Properties

        /// <summary>
        /// Private, so instances come only from getInstance.
        /// </summary>
        private EBControl()
        {
            MobileTable = WarpingFunction.DicAveAdjust();

            EBSuccess = false;
            IsEBCalibrating = false;

            bwEBCalibration.WorkerSupportsCancellation = true;

            // Add event handlers
            bwEBCalibration.DoWork -= new DoWorkEventHandler(BwEBCalibration_DoWork);
            // Removing a handler that was never added has no effect, so the -= then += pair leaves
            // each handler attached exactly once on this worker.
            bwEBCalibration.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(BwEBCalibration_RunWorkerCompleted);

            //Bind again
            bwEBCalibration.DoWork += new DoWorkEventHandler(BwEBCalibration_DoWork);
            bwEBCalibration.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BwEBCalibration_RunWorkerCompleted);
        }

        /// <summary>
        /// Builds the singleton lazily. Only the first call reads vconf, applies brightness, sets
        /// directions and loads the viewing size; later calls return the same object unchanged.
        /// </summary>
        public static EBControl getInstance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EBControl();

                    //new from SystemInfo
                    int bright = 50;

                    // bright starts at 50, so there is a value to apply when the vconf read
                    // throws; the exception is swallowed.
                    try
                    {
                        VconfHelper.GetVconfInt("db/projector/menu/ezblending_brightness", out bright);
                        Log.Error(Tag, "Call VCONF_KEY_EDGE_BLEDNING_BRIGHTNESS = " + bright.ToString());
                    }
                    catch
                    {
                    }

                    instance.brightnessOfSetInitial = bright;
                    // The setter writes the value back to the same vconf key and pushes it to the
                    // Avoc backlight. On first creation the backlight therefore matches the stored
                    // setting.
                    instance.Brightness = bright;

                    // The edge centers may only move along one axis: left and right for the left
                    // and right centers, up and down for the top and bottom centers. The corners
                    // get AllDirections().
                    instance.AllowedDirectionsInLeftCenter = new Direction[] { Direction.None, Direction.Left, Direction.Right };
                    instance.AllowedDirectionsInRightCenter = new Direction[] { Direction.None, Direction.Left, Direction.Right };
                    instance.AllowedDirectionsInCenterTop = new Direction[] { Direction.None, Direction.Up, Direction.Down };
                    instance.AllowedDirectionsInCenterBottom = new Direction[] { Direction.None, Direction.Up, Direction.Down };

                    instance.AllowedDirectionsInLeftTop = instance.AllDirections();
                    instance.AllowedDirectionsInRightTop = instance.AllDirections();
                    instance.AllowedDirectionsInLeftBottom = instance.AllDirections();
                    instance.AllowedDirectionsInRightBottom = instance.AllDirections();

                    // This static helper writes through the instance field, so it must run after
                    // instance is assigned above.
                    Load_LastMemory_Of_EBViewingSize();
                }

                return instance;
            }
        }

        internal SizeF[] EBCalculatedSizeF { get; set; }

        public bool IsEBCalibrating { get; private set; }

        public bool EBSuccess { get; private set; }

        public bool EBOn { get; private set; }

        public Size EBViewingSize { get; private set; }

        /// <summary>
        /// Ezblending Backlight, if set same value, control last value from SystemInfo
        /// </summary>
        public int Brightness
        {
            //Avoc get last memory
            get
            {
                //Up logic to avoid API call always
                int bl = 50;

                //Call vconf normal value will reduce API call
                //side effect is writer & listener method.
                //if some user change from native VCONF
                //this value will not updated, for avoc case
                //same, it write /opt/usr/data/avoc/
                int lev;

                try
                {
                    // The vconf value read here is only logged. The value returned comes from
                    // AvocGetBacklight.
                    VconfHelper.GetVconfInt("db/projector/menu/ezblending_brightness", out lev);
                    Log.Error(Tag, "Call VCONF_KEY_EDGE_BLEDNING_BRIGHTNESS = " + lev.ToString());
                }
                catch
                {
                }

                //Backup value from Avoc class
                //Will slow up the apply speed.
                int ret = Avocd.AvocGetBacklight(out bl, LibavocEnum.AvocSaveTypee.AvocSaveTypeOn);

                //Value is not current code based pure backlight value
                //possible range is 0 ~ 50
                Log.Error(Tag, "Call Avocd.AvocGetBacklight = " + bl.ToString());
                // ret is only logged. bl is returned whatever ret reports.
                Log.Error(Tag, "ret = " + ret.ToString());
                return bl;
            }

            //Resource = bl
            set
            {
                // No clamping to MinBrightness or MaxBrightness happens here. For example, setting
                // 30 stores 30, writes 30 to vconf and calls AvocSetBacklight(30). A vconf write
                // failure is swallowed, and the Avoc call still runs.
                brightness = value;

                //Save it to vconf too.
                try
                {
                    VconfHelper.SetVconfInt("db/projector/menu/ezblending_brightness", brightness);
                }
                catch
                {
                }

                Log.Error(Tag, "Call Avocd.AvocSetBacklight = " + brightness.ToString());
                int ret = Avocd.AvocSetBacklight(brightness, LibavocEnum.AvocSaveTypee.AvocSaveTypeOn);
                Log.Error(Tag, "ret = " + ret.ToString());
            }
        }

        /// <summary>
        /// Set / Get both of TV has 1 or 3 projector infos, this array saved for these three cases.
        /// </summary>
        public EBInfo[] EBInfos { get; set; }

        /// <summary>
        /// Image's style from EBInfos parameter, for set again the image style when back from child.
        /// </summary>
        public ImageStyle ImageStyle { get; private set; }

        #endregion Generated Properties

        #region Core Methods

        public event EventHandler<EzBlendingCalibrationEventArgs> EzBlendingCalibrationDone;

        /// <summary>
        /// Returns the result of the final warping wait, or true at once when UseSaveImage is set.
        /// Order matters: the callback is registered before the key is written, and the wait comes
        /// before the callback is closed.
        /// </summary>
        public bool PrepareCalibration(EBDeviceType fsPriority)
        {
            Log.Error(Tag, "Call PrepareCalibration");
            Log.Error(Tag, "Call Avocd.AvocSetBasePictureModeForCommonPictureMode(AvocPictureModee.AvocPictureModeStandard)");
            // Sets a fixed picture state before calibration: standard base mode, motion plus off,
            // dynamic contrast off and common picture mode 1.
            Avocd.AvocSetBasePictureModeForCommonPictureMode(LibavocEnum.AvocPictureModee.AvocPictureModeStandard);
            Log.Error(Tag, "Call Avocd.AvocSetAutoMotionPlus(AvocAutoMotionPluse.AvocAutoMotionPlusOff)");
            Avocd.AvocSetAutoMotionPlus(LibavocEnum.AvocAutoMotionPluse.AvocAutoMotionPlusOff, LibavocEnum.AvocSaveTypee.AvocSaveTypeOn);
            Log.Error(Tag, "Call Avocd.AvocSetDynamicContrast(AvocDynamicContrastTypee.AvocDynamicContrastTypeOff)");
            Avocd.AvocSetDynamicContrast(LibavocEnum.AvocDynamicContrastTypee.AvocDynamicContrastTypeOff, LibavocEnum.AvocSaveTypee.AvocSaveTypeOn);
            //PATH_AVOC_API
            //Remove Project Control (Test for Call internal Vconf)
            Log.Error(Tag, "Call Avocd.AvocSetCommonPictureMode(1)");
            Avocd.AvocSetCommonPictureMode(1);

            bool ret = false;

            //Update SDK EBRect of Resolution
            try
            {
                NotifyCallBack_ImageSize();
            }
            catch { }

            // Cleared so that only a result reported after this point can end the following wait.
            warpingResult = -1;

            int ikey = -1;

            // Unlike the other vconf reads, this one is not inside a try block, so a failure here
            // leaves the method.
            VconfHelper.GetVconfInt("db/projector/menu/edge_blending", out ikey);
            Log.Error(Tag, "GetVconfInt VCONF_KEY_EDGE_BLENDING = " + ikey.ToString());

            // When a previous mode is still active (key 1 or 2), the key is first set back to 0
            // and the method waits for result 0. Only then is the new mode written.
            if (ikey != 0)
            {
                try
                {
                    NotifyCallBack_WarpingDone();
                }
                catch { }

                Set_VCONF_KEY_EDGE_BLENDING(0);

                // This result is replaced by the wait at the end unless UseSaveImage returns
                // first.
                ret = Warping_Done(0);

                try
                {
                    CloseCallBack_WarpingDone();
                }
                catch { }
            }

            //Reset warpingResult
            warpingResult = -1;
            //Register callback for warping done
            try
            {
                NotifyCallBack_WarpingDone();
            }
            catch { }

            // Primary writes key 1 and Secondary writes key 2. Any other value writes 0 but still
            // records Primary as the device type.
            switch (fsPriority)
            {
                case EBDeviceType.Primary:
                    Set_VCONF_KEY_EDGE_BLENDING(1);
                    fsDeviceType = EBDeviceType.Primary;
                    break;

                case EBDeviceType.Secondary:
                    Set_VCONF_KEY_EDGE_BLENDING(2);
                    fsDeviceType = EBDeviceType.Secondary;
                    break;

                default:
                    Set_VCONF_KEY_EDGE_BLENDING(0);
                    fsDeviceType = EBDeviceType.Primary;
                    break;
            }

            // Resets gain to seven zero fields and sets bias with the arguments 0 and 50 before
            // the new warping starts.
            Set_VCONF_KEY_EDGE_BLENDING_GAIN("0,0,0,0,0,0,0");
            Set_VCONF_KEY_EDGE_BLENDING_BIAS(0, 50);

            // This return comes before CloseCallBack_WarpingDone and NotifyCallBack_ToF, so
            // neither runs in this case.
            if (UseSaveImage)
            {
                //Use pattern image, no need real task
                return true;
            }

            // Waits for warpingResult 1 whatever key value was written above.
            ret = Warping_Done(1);

            try
            {
                CloseCallBack_WarpingDone();
            }
            catch { }

            if (ret)
            {
                Log.Error(Tag, "Set_VCONF_KEY_EDGE_BLENDING Pass");
            }
            else
            {
                Log.Error(Tag, "Set_VCONF_KEY_EDGE_BLENDING - timeout or failed");
            }

            //Restart ToF registration for created warped image size changed.

            NotifyCallBack_ToF();

            Log.Error(Tag, "Finish PrepareCalibration = " + fsDeviceType.ToString() + ", Result = " + ret.ToString());
            // false means Warping_Done ran out of polls without seeing the target result.
            return ret;
        }

        #region Warping Callback Code area

        /// <summary>
        /// Polls up to 5000 times with a 1 ms sleep, so it waits at least about five seconds before
        /// returning false. For example, with target 1, a report of -1 clears the flag and polling
        /// goes on; a later report of 1 returns true. Mismatched reports do not restart the poll
        /// budget.
        /// </summary>
        private bool Warping_Done(int targetValue = 0)
        {
            for (int iloop = 0; iloop < 5000; iloop++)
            {
                Thread.Sleep(1); //sleep 0.001
                if (bWarpingDone)
                {
                    //20220127 bWarpingDone sometime changed before warpingResult changed
                    if (warpingResult == targetValue)
                    {
                        Log.Error(Tag, "bWarpingDone = " + bWarpingDone.ToString());
                        Log.Error(Tag, "warpingResult = " + warpingResult.ToString());

                        return true;
                    }
                    else
                    {
                        bWarpingDone = false;

                        Log.Error(Tag, "warpingResult = " + warpingResult.ToString() + ", wait for next callback.");
                    }
                }
            }

            return false;
        }

        #endregion Warping Callback Code area

        private void LoadSavedEBInfo()
        {
            // Math.Round with 0 digits uses round-half-to-even. A width of 1919.6 becomes 1920,
            // but 2.5 becomes 2.
            EBViewingSize = new Size((int)Math.Round(EBViewingSizeF.Width, 0), (int)Math.Round(EBViewingSizeF.Height, 0));
        }

        /// <summary>
        /// Always returns 1. Every vconf read failure is swallowed and leaves the matching field at
        /// its previous or default value.
        /// </summary>
        public int InitializeEdgeBlendingMode()
        {
            Log.Error(Tag, "Call InitializeEdgeBlendingMode. CurrentDeviceID = " + CurrentDeviceID);

            Log.Error(Tag, "Call Avocd.AvocSetBasePictureModeForCommonPictureMode(AvocPictureModee.AvocPictureModeStandard)");
            Avocd.AvocSetBasePictureModeForCommonPictureMode(LibavocEnum.AvocPictureModee.AvocPictureModeStandard);
            Log.Error(Tag, "Call Avocd.AvocSetAutoMotionPlus(AvocAutoMotionPluse.AvocAutoMotionPlusOff)");
            Avocd.AvocSetAutoMotionPlus(LibavocEnum.AvocAutoMotionPluse.AvocAutoMotionPlusOff, LibavocEnum.AvocSaveTypee.AvocSaveTypeOn);
            Log.Error(Tag, "Call Avocd.AvocSetDynamicContrast(AvocDynamicContrastTypee.AvocDynamicContrastTypeOff)");
            Avocd.AvocSetDynamicContrast(LibavocEnum.AvocDynamicContrastTypee.AvocDynamicContrastTypeOff, LibavocEnum.AvocSaveTypee.AvocSaveTypeOn);
            //PATH_AVOC_API
            //Remove Project Control (Test for Call internal Vconf)
            Log.Error(Tag, "Call Avocd.AvocSetCommonPictureMode(1)");
            Avocd.AvocSetCommonPictureMode(1);

            call_Reload = true;

            Load_LastMemory_Of_EBViewingSize();

            int bright = 50;

            try
            {
                VconfHelper.GetVconfInt("db/projector/menu/ezblending_brightness", out bright);
                Log.Error(Tag, "Load last memory brightness = " + bright.ToString());
            }
            catch
            {
            }

            //Apply Vconf to Backlight region
            try
            {
                // Goes through the Brightness setter, so the value read from vconf is written back
                // to vconf and applied to the Avoc backlight.
                Brightness = bright;
            }
            catch
            {
            }

            //From hard-wired to current primary id
            int currentDeviceID = -1;
            string test = null;

            try
            {
                VconfHelper.GetVconfInt("db/projector/menu/ezblending_current_device_id", out currentDeviceID);
                Log.Error(Tag, "Load last memory currentdeviceid = " + currentDeviceID);
            }
            catch
            {
            }

            if (currentDeviceID >= 0)
            {
                CurrentDeviceID = currentDeviceID;
            }
            else
            {
                Log.Error(Tag, "Call VCONF_KEY_EDGE_BLEDNING_CURRENT_DEVICE_ID = " + currentDeviceID);
            }

            //EBInfos 방향 값을기억하지 못함
            try
            {
                // Reads with an empty default. The string is handed to EBInfo.Split whenever it is
                // not null.
                VconfHelper.GetVconfString("db/projector/menu/ezblending_ebinfos", "", out test);
                Log.Error(Tag, "Load last memory ebinfos = " + test);
            }
            catch
            {
            }

            if (test != null)
            {
                EBInfos = EBInfo.Split(test, out int infoCount);

                // ImageStyle is copied from the first entry of the restored EBInfos.
                this.ImageStyle = EBInfos[0].ImageStyle;
            }
            else
            {
                Log.Error(Tag, "Call VCONF_KEY_EDGE_BLEDNING_EBINFOS = null");
            }

            //Use VCONF_KEY_EDGE_BLENDING_PRIMARY_TOF for requirements
            //post internal key
            string value = "";

            try
            {
                VconfHelper.GetVconfString("db/projector/menu/ezblending_primary_tof", "", out value);
                Log.Error(Tag, "Load last memory primaryToFInfo && primaryMarks && secondaryMarks = " + value);
            }
            catch
            {
            }

            // Expects 24 fields. Fields 0 to 7 are the x,y pairs of the LT, RT, LB and RB corners;
            // 8 to 15 are the primary marks; 16 to 23 are the secondary marks. Any other field
            // count is ignored without a log.
            if (value != "")
            {
                string[] valueArray = value.Split(',');

                if (valueArray.Length == 24)
                {
                    //LTRB point
                    primaryToFInfo = new EBInfo();

                    if (NumericUtil.TryParse(valueArray[0], out float left)) primaryToFInfo.LT.X = left;
                    if (NumericUtil.TryParse(valueArray[1], out float top)) primaryToFInfo.LT.Y = top;
                    if (NumericUtil.TryParse(valueArray[2], out float right)) primaryToFInfo.RT.X = right;
                    if (NumericUtil.TryParse(valueArray[3], out float top2)) primaryToFInfo.RT.Y = top2;
                    if (NumericUtil.TryParse(valueArray[4], out float left2)) primaryToFInfo.LB.X = left2;
                    if (NumericUtil.TryParse(valueArray[5], out float bottom)) primaryToFInfo.LB.Y = bottom;
                    if (NumericUtil.TryParse(valueArray[6], out float right2)) primaryToFInfo.RB.X = right2;
                    if (NumericUtil.TryParse(valueArray[7], out float bottom2)) primaryToFInfo.RB.Y = bottom2;

                    //TOP-LEFT / RIGHT / LEFT-DOWN / RIGHT-DOWN
                    //Incoming value = x, y
                    if (NumericUtil.TryParse(valueArray[8], out double value1) && NumericUtil.TryParse(valueArray[9], out double value2))
                        primaryMark1 = new LED(value1, value2, 191);

                    // Both coordinates must parse for a mark to be replaced. For example, if field
                    // 10 is not a number, primaryMark2 keeps its earlier object.
                    if (NumericUtil.TryParse(valueArray[10], out double value3) && NumericUtil.TryParse(valueArray[11], out double value4))
                        primaryMark2 = new LED(value3, value4, 192);

                    if (NumericUtil.TryParse(valueArray[12], out double value5) && NumericUtil.TryParse(valueArray[13], out double value6))
                        primaryMark3 = new LED(value5, value6, 193);

                    if (NumericUtil.TryParse(valueArray[14], out double value7) && NumericUtil.TryParse(valueArray[15], out double value8))
                        primaryMark4 = new LED(value7, value8, 194);

                    //TOP-LEFT / RIGHT / LEFT-DOWN / RIGHT-DOWN
                    //Incoming value = x, y
                    if (NumericUtil.TryParse(valueArray[16], out double value9) && NumericUtil.TryParse(valueArray[17], out double value10))
                        secondaryMark1 = new LED(value9, value10, 291);

                    if (NumericUtil.TryParse(valueArray[18], out double value11) && NumericUtil.TryParse(valueArray[19], out double value12))
                        secondaryMark2 = new LED(value11, value12, 292);

                    if (NumericUtil.TryParse(valueArray[20], out double value13) && NumericUtil.TryParse(valueArray[21], out double value14))
                        secondaryMark3 = new LED(value13, value14, 293);

                    if (NumericUtil.TryParse(valueArray[22], out double value15) && NumericUtil.TryParse(valueArray[23], out double value16))
                        secondaryMark4 = new LED(value15, value16, 294);
                }
            }
            else
            {
                Log.Error(Tag, "Call VCONF_KEY_EDGE_BLEDNING_PRIMARY_TOF = null");
            }

            //userAdjust
            string value2_1 = "";

            try
            {
                VconfHelper.GetVconfString("db/projector/menu/ezblending_user_adjust", "", out value2_1);
                Log.Error(Tag, "Load last memory userAdjust = " + value2_1);
            }
            catch
            {
            }

            if (value2_1 != "")
            {
                // Expects seven fields: the rotation axis x and y, the angle, then the CT, CB, LC
                // and RC steps. For example, "0,0,1.5,2,0,0,0" gives rotateAxes (0,0),
                // currentAngle 1.5 and moveCTstep 2.
                string[] valueArray2 = value2_1.Split(',');

                if (valueArray2.Length == 7)
                {
                    if (NumericUtil.TryParse(valueArray2[0], out double value1) && NumericUtil.TryParse(valueArray2[1], out double value2))
                        rotateAxes = new Point2d(value1, value2);

                    // Each remaining field is parsed on its own, so one bad field leaves only that
                    // value unchanged.
                    if (NumericUtil.TryParse(valueArray2[2], out value1))
                        currentAngle = value1;

                    if (NumericUtil.TryParse(valueArray2[3], out value1))
                        moveCTstep = value1;

                    if (NumericUtil.TryParse(valueArray2[4], out value1))
                        moveCBstep = value1;

                    if (NumericUtil.TryParse(valueArray2[5], out value1))
                        moveLCstep = value1;

                    if (NumericUtil.TryParse(valueArray2[6], out value1))
                        moveRCstep = value1;
                }
                else
                {
                    Log.Error(Tag, "Error - load last memory userAdjust = " + value2_1);
                }
            }
            else
            {
                Log.Error(Tag, "Call VCONF_KEY_EDGE_BLEDNING_PRIMARY_TOF = null");
            }

            //20200317 Always update
            //Load externally saved primaryToFInfo & primaryMarks & secondaryMarks & EBInfos
            Log.Error(Tag, "Finish InitializeEdgeBlendingMode");

            try
            {
                // Sends the image size update after every stored value has been restored; any
                // exception is ignored.
                NotifyCallBack_ImageSize();
            }
            catch { }

            return 1;
        }

        /// <summary>
        /// Static, so it works through instance and needs the singleton to exist already. It
        /// expects the stored string to hold at least two comma-separated fields.
        /// </summary>
        private static void Load_LastMemory_Of_EBViewingSize()
        {
            string test = null;

            try
            {
                VconfHelper.GetVconfString("db/projector/menu/ezblending_ebviewing_sizef", "", out test);
                Log.Error(Tag, "Load last memory ebviewingsizeF = " + test);
            }
            catch
            {
            }

            if (test != null)
            {
                string[] valueArray2_s = test.Split(',');

                // If either part fails to parse, EBViewingSizeF keeps its earlier value, and
                // EBViewingSize below is still rebuilt from it. For example, "1919.6,1080.4" gives
                // Size(1920,1080).
                if (NumericUtil.TryParse(valueArray2_s[0], out float valueF1) && NumericUtil.TryParse(valueArray2_s[1], out float valueF2))
                {
                    instance.EBViewingSizeF = new SizeF(valueF1, valueF2);
                }

                try
                {
                    instance.EBViewingSize = new Size((int)Math.Round(instance.EBViewingSizeF.Width, 0), (int)Math.Round(instance.EBViewingSizeF.Height, 0));
                }
                catch { }
            }
            else
            {
                Log.Error(Tag, "Call VCONF_KEY_EDGE_BLEDNING_EBVIEWING_SIZEF = null");
            }
        }

        private static void Set_Vconf_Pallete()
        {
            //Camera ISO
            //Move to NativeDLL
            Log.Error(Tag, "SetVconfString VCONF_KEY_EDGE_BLENDING_PALLET");
            // Writes a fixed list of ten comma-separated values to the pallete key.
            VconfHelper.SetVconfString("db/projector/menu/edge_blending_pallete", "0,32,28,24,20,16,12,8,4,2");
        }

        #endregion Core Methods
    }
}
