/*
 * Manages the edge-blending session through vconf keys, native picture calls and key-change
 * callbacks. StartCalibration resets the per-run flags, raises the calibration key, creates one
 * EBInfo for each of devices 0 and 1, and hands the work to a background worker.
 * FinalizeEdgeBlendingMode tears this down: it unregisters the image-size handler, frees the
 * capture buffers, clears the vconf flags, and restores backlight and picture mode. The string and
 * bias setters write a key and read it back up to twice, rewriting it on a mismatch. Each Notify
 * method clears its completion flag and then registers a handler that sets the flag again, so a
 * caller waits on the flag only after calling Notify.
 */
using System;
using OpenCvSharp;
using Tizen.TV.System.EzblendingControl.Helpers;

namespace Tizen.TV.System.EzblendingControl
{

    /// <summary>
    /// Provides the methods to control edge blending.
    /// </summary>
    /// <privilege>http://tizen.org/privilege/tv.system.edgeblendingcontrol</privilege>
    /// <privlevel>partner</privlevel>
    /// <feature>N.A</feature>
    public partial class EBControl
    {
        /// <summary>
        /// [ED] Ensure the EB Mode
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        public int FinalizeEdgeBlendingMode()
        {
            Log.Error(Tag, "Call FinalizeEdgeBlendingMode");

            // Each teardown step has its own try with an empty catch, so a failure in one step
            // does not stop the later steps or the vconf and backlight restore.
            try
            {
                // Only the image-size handler is removed here; the warping and ToF handlers have
                // their own Close methods.
                CloseCallBack_ImageSize();
            }
            catch
            {
                ;
            }


            Log.Error(Tag, "Memory dispose");

            try
            {
                if (Capture != null)
                {
                    Capture.Dispose();
                }
            }
            catch
            {
                ;
            }

            try
            {
                // Managed arrays are released by dropping the reference, while the Mat-like
                // captures are disposed.
                if (GreenArray != null)
                {
                    GreenArray = null;
                }
            }
            catch
            {
                ;
            }

            try
            {
                if (binaryCapture != null)
                {
                    binaryCapture.Dispose();
                }
            }
            catch
            {
                ;
            }


            try
            {
                if (CaptureArray != null)
                {
                    CaptureArray = null;
                }
            }
            catch
            {
                ;
            }


            try
            {
                if (SmallCapture != null)
                {
                    SmallCapture.Dispose();
                }
            }
            catch
            {
                ;
            }





            Log.Error(Tag, "SetVconfBool VCONF_KEY_EDGE_BLENDING_CALIBRATION false");
            // Clears the flag that StartCalibration sets to true.
            VconfHelper.SetVconfBool("db/projector/menu/edge_blending_calibration", false);

            // The default ebMode of 0 is used, so the edge-blending menu key is reset to 0.
            this.Set_VCONF_KEY_EDGE_BLENDING();
            
            Log.Error(Tag, "Call Avocd.AvocSetBacklight for SetInitial = " + brightnessOfSetInitial);
            // Restores the backlight to brightnessOfSetInitial as a user setting; ret is only
            // logged, so the method returns 1 whatever the outcome.
            var ret = Avoc.Avocd.AvocSetBacklight(brightnessOfSetInitial, Avoc.LibavocEnum.AvocSaveTypee.USER);
            Log.Error(Tag, "ret = " + ret);

            Log.Error(Tag, "Call Avocd.AvocSetCommonPictureMode(0)");
            Avoc.Avocd.AvocSetCommonPictureMode(0);
            Log.Error(Tag, "Finish FinalizeEdgeBlendingMode");
            // Returns 1 unconditionally, because every failure above is either swallowed or only
            // logged.
            return 1;

        }

        

        /// <summary>
        /// [ED] Change Edgeblending OSD from VCONF  
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        private int Set_VCONF_KEY_EDGE_BLENDING(int ebMode = 0)
        {
            // There is no read-back here, unlike the string setters, so 1 is returned without
            // checking the stored value.
            Log.Error(Tag, "SetVconfInt VCONF_KEY_EDGE_BLENDING = " + ebMode);

            VconfHelper.SetVconfInt("db/projector/menu/edge_blending", ebMode);


            return 1;
        }

        /// <summary>
        /// [ED] Change ExternalWarpingOSD from VCONF  
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        private int Set_VCONF_KEY_EXTERN_WARPING_POINTS(string warp = "0,0,0,0,0,0,0")
        {
            string curstr = "";
            Log.Error(Tag, $"SetVconfString VCONF_KEY_EXTERN_WARPING_POINTS = {warp}");
            // Writes once, then the loop verifies the value. If the first read matches, the method
            // returns 1. If it differs, the key is rewritten and read again. If both reads differ,
            // there are three writes in total and the method returns 0 without reading the last
            // write back.
            VconfHelper.SetVconfString("db/projector/menu/extern_warping_points", warp);

            for (int i = 0; i < 2; i++)
            {
                VconfHelper.GetVconfString("db/projector/menu/extern_warping_points", "", out curstr);

                Log.Error(Tag, $"GetVconfString VCONF_KEY_EXTERN_WARPING_POINTS = {curstr}");
                if (curstr != warp)
                {
                    Log.Error(Tag, "SetVconfString VCONF_KEY_EXTERN_WARPING_POINTS = " + warp);
                    VconfHelper.SetVconfString("db/projector/menu/extern_warping_points", warp);
                }
                else
                    return 1;
            }

            return 0;
        }

        /// <summary>
        /// [ED] Change EBgainOSD from VCONF  
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        private int Set_VCONF_KEY_EDGE_BLENDING_GAIN(string gain = "0,0,0,0,0,0,0")
        {
            string curstr = "";
            // Unlike the warping setter, there is no initial write. If the key already equals
            // gain, the method returns 1 without writing. Otherwise it writes and rereads, and
            // returns 0 if the second read still differs.
            for (int i = 0; i < 2; i++)
            {

                VconfHelper.GetVconfString("db/projector/menu/edge_blending_gain", "", out curstr);

                Log.Error(Tag, $"GetVconfString VCONF_KEY_EDGE_BLENDING_GAIN = {curstr}");

                if (curstr != gain)
                {
                    Log.Error(Tag, $"SetVconfString VCONF_KEY_EDGE_BLENDING_GAIN = " + gain);
                    VconfHelper.SetVconfString("db/projector/menu/edge_blending_gain", gain);
                }
                else
                    return 1;
            }

            return 0;
        }

        /// <summary>
        /// [ED] Change EB Pallet OSD from VCONF 
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        private int Set_VCONF_KEY_EDGE_BLENDING_PALLET()
        {
            // Performs no work and reports success.
            return 1;
        }

        /// <summary>
        /// [ED] Change EB Bias OSD from VCONF 
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        private int Set_VCONF_KEY_EDGE_BLENDING_BIAS(int onoff, int pallete = 50)
        {
            // Only onoff == 1 recomputes the bias area; any other value goes straight to writing
            // the on/off key.
            if (onoff == 1)
            {
                // This early return also skips writing the bias on/off key, so that key keeps its
                // previous value in this projection mode.
                if (projection_mode == "front-ceiling")
                {
                    Log.Error(Tag, $"in front-ceiling case, bias calc will skip now.");
                    return 1;
                }

                Point2d[][] OuterEdges;
                try
                {
                    // If this throws, the method returns 0 before touching either bias key.
                    OuterEdges = GetOutsideArea(43);

                }
                catch (Exception e)
                {
                    Log.Error(Tag, "GetOutsideArea err = " + e.Message);
                    return 0;
                }
                // The selected entry must hold at least four points, because indexes 0 to 3 are
                // read below.
                var outlines = OuterEdges[this.CurrentDeviceID];

                // Builds nine comma-separated fields: pallete followed by four x,y pairs rounded
                // half-to-even. For example, pallete 50 and a first point of (10.5, 11.5) start
                // the string as "50,10,12".
                var value = pallete + "," + (int)global::System.Math.Round(outlines[0].X, MidpointRounding.ToEven) + "," + (int)global::System.Math.Round(outlines[0].Y, MidpointRounding.ToEven)
                                + "," + (int)global::System.Math.Round(outlines[1].X, MidpointRounding.ToEven) + "," + (int)global::System.Math.Round(outlines[1].Y, MidpointRounding.ToEven)
                                + "," + (int)global::System.Math.Round(outlines[2].X, MidpointRounding.ToEven) + "," + (int)global::System.Math.Round(outlines[2].Y, MidpointRounding.ToEven)
                                + "," + (int)global::System.Math.Round(outlines[3].X, MidpointRounding.ToEven) + "," + (int)global::System.Math.Round(outlines[3].Y, MidpointRounding.ToEven);
                Log.Error(Tag, $"SetVconfString VCONF_KEY_EDGE_BLENDING_BIASAREA = " + value);
                VconfHelper.SetVconfString("db/projector/menu/edge_blending_bias_area", value);


                var curstr = "";
                // Retries the area write at most twice, but the result is not reported: the return
                // value depends only on the on/off key below.
                for (int i = 0; i < 2; i++)
                {
                    VconfHelper.GetVconfString("db/projector/menu/edge_blending_bias_area", "", out curstr);

                    if (curstr != value)
                    {
                        Log.Error(Tag, $"SetVconfString VCONF_KEY_EDGE_BLENDING_BIASAREA(Retry) = " + value);
                        VconfHelper.SetVconfString("db/projector/menu/edge_blending_bias_area", value);
                    }
                    else
                        break;

                }

            }


            // -1 is a starting value that stays in place if GetVconfInt does not assign one.
            int curonoff = -1;

            Log.Error(Tag, $"SetVconfInt VCONF_KEY_EDGE_BLENDING_BIAS = " + onoff);
            VconfHelper.SetVconfInt("db/projector/menu/edge_blending_bias", onoff);


            // Uses the same pattern as the warping setter: it returns 1 on the first matching read
            // and 0 after two mismatches.
            for (int i = 0; i < 2; i++)
            {
                VconfHelper.GetVconfInt("db/projector/menu/edge_blending_bias", out curonoff);

                Log.Error(Tag, $"GetVconfInt VCONF_KEY_EDGE_BLENDING_BIAS = " + curonoff);
                if (curonoff != onoff)
                {
                    Log.Error(Tag, $"SetVconfInt VCONF_KEY_EDGE_BLENDING_BIAS = " + onoff);
                    VconfHelper.SetVconfInt("db/projector/menu/edge_blending_bias", onoff);
                }
                else
                    return 1;
            }

            return 0;
        }

        /// <summary>
        /// [ED API] Start EB Calibration
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        public int StartCalibration(ImageStyle imageStyle, string path)
        {
            Log.Error(Tag, "Call StartCalibration");
            // Reset so that a CancelCalibration from an earlier run does not abort this one.
            callCancellation = false;

            // Cleared here so that only the new run can report success.
            this.EBSuccess = false;
            this.IsEBCalibrating = true;
            this.ImageStyle = imageStyle;


            Log.Error(Tag, "SetVconfBool VCONF_KEY_EDGE_BLENDING_CALIBRATION = true");
            VconfHelper.SetVconfBool("db/projector/menu/edge_blending_calibration", true);
            imagePath = path;

            Log.Error(Tag, "ImagePath = " + imagePath);

            // The array is replaced on every start, so results from a previous run are discarded.
            // Each entry carries the same imageStyle and its own device index.
            this.EBInfos = new EBInfo[] { new EBInfo("0,0"), new EBInfo("0,0") };
            this.EBInfos[0].ImageStyle = imageStyle;
            this.EBInfos[0].DeviceID = 0;
            this.EBInfos[1].ImageStyle = imageStyle;
            this.EBInfos[1].DeviceID = 1;

            // Starts the worker and returns at once, so a return value of 1 means the run was
            // launched, not that calibration succeeded.
            bwEBCalibration.RunWorkerAsync();

            Log.Error(Tag, "Finish StartCalibration (It means Run BwEBCalibration_DoWork)");
            return 1;
        }

        /// <summary>
        /// [ED] Ensure to BackLight
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        internal int SetEdgeBlendingPictureMode(bool bOn)
        {
            // Performs no work and reports success.
            return 1;
        }

        /// <summary>
        /// [ED API] Cancel Edgeblending
        /// </summary>
        /// <returns>1 on success, otherwise others on failed</returns>
        public int CancelCalibration()
        {
            // Only sets a flag. The running calibration stops only where it checks
            // callCancellation, and this method returns 1 at once.
            this.callCancellation = true;

            return 1;
        }

        private void NotifyCallBack_ImageSize()
        {
            Log.Error(Tag, "call NotifyCallBack db/projector/menu/ezblending_image_size");

            // OnImageSizeChange then runs on every change of the image-size key until
            // CloseCallBack_ImageSize removes it.
            Vconf.NotifyKeyChanged("db/projector/menu/ezblending_image_size", OnImageSizeChange, nint.Zero);

            Log.Error(Tag, "Notified NotifyCallBack db/projector/menu/ezblending_image_size");
        }

        private void NotifyCallBack_WarpingDone()
        {
            // Cleared before registering, so a flag left by an earlier change is not taken as the
            // new completion; OnWarpingChange sets it back to true.
            this.bWarpingDone = false;

            Log.Error(Tag, $"bWarpingDone = " + this.bWarpingDone);
            Log.Error(Tag, "call NotifyCallBack db/projector/menu/edge_blending_warping_done");
            Vconf.NotifyKeyChanged("db/projector/menu/edge_blending_warping_done", OnWarpingChange, nint.Zero);

            Log.Error(Tag, "Notified NotifyCallBack db/projector/menu/edge_blending_warping_done");
        }
        private void NotifyCallBack_ToF()
        {
            // Uses the same reset-then-register order as the warping callback; OnToFChange sets
            // the flag.
            this.bToFDone = false;

            Log.Error(Tag, $"bToFDone = " + this.bToFDone);
            Log.Error(Tag, "call NotifyCallBack db/projector/menu/projection_points_from_libKeystone");
            Vconf.NotifyKeyChanged("db/projector/menu/projection_points_from_libKeystone", OnToFChange, nint.Zero);

            Log.Error(Tag, "Notified NotifyCallBack db/projector/menu/projection_points_from_libKeystone");
        }
        private void CloseCallBack_ImageSize()
        {
            // The same handler delegate that was registered must be passed for the removal to
            // match.
            Vconf.IgnoreKeyChanged("db/projector/menu/ezblending_image_size", OnImageSizeChange);
        }
        private void CloseCallBack_WarpingDone()
        {
            Vconf.IgnoreKeyChanged("db/projector/menu/edge_blending_warping_done", OnWarpingChange);
        }
        private void CloseCallBack_ToF()
        {
            Vconf.IgnoreKeyChanged("db/projector/menu/projection_points_from_libKeystone", OnToFChange);
        }

        /// <summary>
        /// Recomputes and stores the image rects each time the size key changes.
        /// </summary>
        private void OnImageSizeChange(nint nodePtr, nint userData)
        {
            this.CallBackImageRect();

        }
        internal void OnWarpingChange(nint nodePtr, nint userData)
        {
            try
            {

                // The result is loaded before bWarpingDone is set, so a waiter that sees the flag
                // finds warpingResult already filled in. If the read throws, the flag stays false.
                VconfHelper.GetVconfInt("db/projector/menu/edge_blending_warping_done", out this.warpingResult);

                Log.Error(Tag, "Load VCONF_KEY_WARPING_DONE = " + this.warpingResult);
                this.bWarpingDone = true;

            }
            catch
            {

            }
        }
        internal void OnToFChange(nint nodePtr, nint userData)
        {
            // Only signals completion; the projection points themselves are not read here.
            this.bToFDone = true;

        }
        private void CallBackImageRect()
        {
            string imageSizeText = "";

            Size imageSize = new Size();
            try
            {
                VconfHelper.GetVconfString("db/projector/menu/ezblending_image_size", "", out imageSizeText);
                Log.Error(Tag, $"Load VCONF_KEY_EDGE_BLEDNING_IMAGE_SIZE = " + imageSizeText);
                // Expects "width,height". A text without a comma makes arg[1] throw, and the empty
                // catch below swallows that. For example, "1920.7,1080" parses and truncates to a
                // Size of (1920, 1080).
                var arg = imageSizeText.Split(',');
                if (NumericUtil.TryParse(arg[0], out float imageSizeWidth) && NumericUtil.TryParse(arg[1], out float imageSizeHeight))
                {
                    imageSize = new Size((int)imageSizeWidth, (int)imageSizeHeight);

                    // The return value of GetImageRect is ignored. Index 0 and index 1 of both
                    // arrays are read next.
                    this.GetImageRect(imageSize, out RectangleF[] ImageRects, out Rectangle[] FSRects);

                    // Joins four rects in their ToString forms, in the same layout that
                    // WriteVconfForMirroring writes.
                    string imageRectText = ImageRects[0].ToString() + "," + ImageRects[1].ToString() + "," + FSRects[0].ToString() + "," + FSRects[1].ToString();

                    // Writing image_rect does not re-enter this handler, which watches only
                    // image_size.
                    VconfHelper.SetVconfString("db/projector/menu/ezblending_image_rect", imageRectText);

                    Log.Error(Tag, "Save VCONF_KEY_EDGE_BLEDNING_IMAGE_RECT = " + imageRectText);
                }
                else
                {
                    Log.Error(Tag, "Load Fail VCONF_KEY_EDGE_BLEDNING_IMAGE_SIZE == " + imageSizeText);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Writes the size first, then the combined rect text, each in an independent try block.
        /// While the image-size handler is registered, the size write can trigger
        /// CallBackImageRect, which writes image_rect again from GetImageRect.
        /// </summary>
        private void WriteVconfForMirroring(Size imageSize, RectangleF primaryImageRect, RectangleF secondaryImageRect, Rectangle primaryFSRect, Rectangle secondaryFSRect)
        {
            //write image size
            try
            {
                var imageSizeText = imageSize.ToString();
                VconfHelper.SetVconfString("db/projector/menu/ezblending_image_size", imageSizeText);
                Log.Error(Tag, "Save VCONF_KEY_EDGE_BLEDNING_IMAGE_SIZE = " + imageSizeText);
            }
            catch
            {

            }

            //write Image Rect And FSRect 
            try
            {
                var imageRectText = primaryImageRect.ToString() + "," + secondaryImageRect.ToString() + "," + primaryFSRect.ToString() + "," + secondaryFSRect.ToString();

                VconfHelper.SetVconfString("db/projector/menu/ezblending_image_rect", imageRectText);
                Log.Error(Tag, "Save VCONF_KEY_EDGE_BLEDNING_IMAGE_RECT = " + imageRectText);
            }
            catch
            {

            }
        }

        /// <summary>
        /// [EB information]  Calculate the default rect of Left Image and Right Image, FSrect
        /// </summary>
        /// <param name="imageSize">Image Size</param>
        /// <param name="ImageRects">Left Image Rect</param>
        /// <param name="FSRects">Right Image Rect</param>
        /// <returns>0 if failed</returns>
        public int GetDefaultImageRect(Size imageSize, out RectangleF[] ImageRects, out Rectangle[] FSRects)
        {
            // The flag is set and never reset here, so it also affects later GetImageRect calls.
            UseDefaultImage = true;
            return GetImageRect(imageSize, out ImageRects, out FSRects);
        }

        /// <summary>
        /// Zeroes both position and size through ref, so the caller's struct is changed. The
        /// overload below does the same for integer rects.
        /// </summary>
        private void ToBlack(ref RectangleF imageRect)
        {
            imageRect.Left = 0;
            imageRect.Top = 0;
            imageRect.Width = 0;
            imageRect.Height = 0;
        }

        private void ToBlack(ref Rectangle fsRect)
        {
            fsRect.Left = 0;
            fsRect.Top = 0;
            fsRect.Width = 0;
            fsRect.Height = 0;
        }
    }
}
