/*
 * Works out, for two projectors that blend into one picture, which part of a source image each
 * projector shows and where that part sits on a 1920x1080 output frame. It also carries the web
 * API entry points that switch edge blending through vconf keys, load and export the shared
 * two-device configuration string, drive auto and manual focus, and finish a calibration run.
 * State is shared through instance members. SetSecondaryEdgeBlendingInfo fills EBInfos,
 * CurrentDeviceID, PrimaryPosition, ImageStyle and EBViewingSizeF, and both GetImageRect overloads
 * read them, so it has to run before either overload. The call_Reload flag links configuration
 * loading, calibration completion and SetEdgeBlendingMode.
 */
using System;
using System.ComponentModel;
using Tizen.TV.System.EzblendingControl.Helpers;
using OpenCvSharp;

using Tizen.TV.Security;
using Tizen.TV.System.EzblendingControl;

namespace Tizen.TV.System.EzblendingControl
{
    public partial class EBControl
    {
        /// <summary>
        /// Picks a fitting routine, which yields pRectF and sRectF: the area each projector covers,
        /// in image pixels. These can start at a negative Left or Top or run past the image edge.
        /// Each one is clipped to the image to give ImageRects, and the clipped part is scaled back
        /// onto the 1920x1080 frame to give FSRects. Index 0 is the primary and 1 the secondary.
        /// The method returns 1 on every path and clears UseDefaultImage, so a default-image fit
        /// applies to a single call only.
        /// </summary>
        public int GetImageRect(Size imageSize, out RectangleF[] ImageRects, out Rectangle[] FSRects)
        {
            SizeF imageSizeF = new SizeF(imageSize.Width, imageSize.Height);//argb888
            ImageRects = new RectangleF[2];
            FSRects = new Rectangle[2];

            RectangleF pRectF, sRectF;
            Tizen.Log.Error(Tag, "Call GetImageRectF", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3377);
            Tizen.Log.Error(Tag, "imageSize = " + imageSize.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3378);
            
            // The ratios pick the fitting axis. A 3840x1080 viewing size gives 3.56 and a
            // 1920x1080 image gives 1.78, so screenRatio is not smaller and the FitToHeight
            // routine runs. The division is float division, so a zero height gives Infinity or NaN
            // rather than an exception, and a NaN comparison falls through to the FitToHeight
            // branch.
            float screenRatio = EBViewingSizeF.Width/EBViewingSizeF.Height;
            float imageRatio = imageSizeF.Width/imageSizeF.Height;
            // A pending default image overrides the orientation stored in EBInfos[0] and uses the
            // full-stretch fit.
            if (UseDefaultImage)
            {
                FitToFullStrech(imageSizeF, out pRectF, out sRectF);
            }
            else if (EBInfos[0].ImageStyle == ImageStyle.Landscape)
            {
                if (screenRatio < imageRatio) FitToWidth_Horizontal(imageSizeF, out pRectF, out sRectF);
                else FitToHeight_Horizontal(imageSizeF, out pRectF, out sRectF);
            }
            else
            {
                if (screenRatio < imageRatio) FitToWidth_Vertical(imageSizeF, out pRectF, out sRectF);
                else FitToHeight_Vertical(imageSizeF, out pRectF, out sRectF);
            }
            Tizen.Log.Error(Tag, "pRectF = " + pRectF.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3403);
            Tizen.Log.Error(Tag, "sRectF = " + sRectF.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3404);

            // Each overflow is how far the rectangle's far edge (Left plus Width) reaches past the
            // image's right or bottom edge. It is floored at 0. With an image 1000 wide and pRectF
            // at Left 600, Width 500, the overflow is 600 + 500 - 1000 = 100.
            float pWidthGabage = Math.Max(0, pRectF.Width - imageSizeF.Width + pRectF.Left);
            float pHeightGabage = Math.Max(0, pRectF.Height - imageSizeF.Height + pRectF.Top);
            float sWidthGabage = Math.Max(0, sRectF.Width - imageSizeF.Width + sRectF.Left);
            float sHeightGabage = Math.Max(0, sRectF.Height - imageSizeF.Height + sRectF.Top);
            Tizen.Log.Error(Tag, "pWGabage = " + pWidthGabage.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3410);
            Tizen.Log.Error(Tag, "pHGabage = " + pHeightGabage.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3411);
            Tizen.Log.Error(Tag, "sWGabage = " + sWidthGabage.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3412);
            Tizen.Log.Error(Tag, "sHGabage = " + sHeightGabage.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3413);


            // The primary is clipped to the image. Left and Top are floored at 0, and the size is
            // the covered span (Left plus Width, minus the overflow), capped by the room left in
            // the image. Example: Left -200, Width 1000, image 1000 gives overflow 0, Left 0 and
            // Width min(1000, 800) = 800.
            ImageRects[0].Left = Math.Max(0, pRectF.Left);
            ImageRects[0].Top = Math.Max(0, pRectF.Top);
            ImageRects[0].Width = Math.Min(imageSize.Width - ImageRects[0].Left, pRectF.Width + pRectF.Left - pWidthGabage);
            ImageRects[0].Height = Math.Min(imageSize.Height - ImageRects[0].Top, pRectF.Height + pRectF.Top - pHeightGabage);
            Tizen.Log.Error(Tag, "ImageRects[0] = " + ImageRects[0].ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3419);

            ImageRects[1].Left = Math.Max(0, sRectF.Left);
            ImageRects[1].Top = Math.Max(0, sRectF.Top);
            // This reads this.ImageStyle, while the fit above used EBInfos[0].ImageStyle. For
            // Landscape the secondary width subtracts min(0, Left), so a negative Left adds to the
            // width instead of cutting it. Example: Left -200, Width 1000, image 1000 gives
            // min(1000, 1200) = 1000. The portrait branch applies the same rule to height.
            if (this.ImageStyle == ImageStyle.Landscape)
            {
                ImageRects[1].Width = Math.Min(imageSize.Width - ImageRects[1].Left, sRectF.Width - Math.Min(0, sRectF.Left) - sWidthGabage);
                ImageRects[1].Height = Math.Min(imageSize.Height - ImageRects[1].Top, sRectF.Height + sRectF.Top - sHeightGabage);
            }
            else
            {
                ImageRects[1].Width = Math.Min(imageSize.Width - ImageRects[1].Left, sRectF.Width + sRectF.Left - sWidthGabage);
                ImageRects[1].Height = Math.Min(imageSize.Height - ImageRects[1].Top, sRectF.Height - Math.Min(0, sRectF.Top) - sHeightGabage);
            }
            Tizen.Log.Error(Tag, "ImageRects[1] = " + ImageRects[1].ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3433);

            // The clipped image part is mapped back into frame pixels by the scale 1920 /
            // pRectF.Width (1080 / Height vertically). Left is the share of the frame that lies
            // before the image. Continuing the example, 200 * 1920 / 1000 = 384, and Width is 800
            // * 1.92 = 1536, capped at 1920 - 384. Math.Round with 0 digits rounds midpoints to
            // even.
            FSRects[0].Left = (int)Math.Max(0, Math.Round((-Math.Min(0, pRectF.Left) * 1920 / pRectF.Width), 0));
            FSRects[0].Top = (int)Math.Max(0, Math.Round((-Math.Min(0, pRectF.Top) * 1080 / pRectF.Height), 0));
            FSRects[0].Width = (int)Math.Min(1920 - FSRects[0].Left, Math.Round((ImageRects[0].Width * 1920 / pRectF.Width), 0));
            FSRects[0].Height = (int)Math.Min(1080 - FSRects[0].Top, Math.Round((ImageRects[0].Height * 1080 / pRectF.Height), 0));
            Tizen.Log.Error(Tag, "DisplayRects[0] = " + FSRects[0].ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3439);
            
            // The secondary uses -Left directly. Flooring at 0 gives the same result as the
            // primary's Min(0, …) form, because a positive Left maps to 0.
            FSRects[1].Left = (int)Math.Max(0, Math.Round((-sRectF.Left * 1920 / sRectF.Width), 0));
            FSRects[1].Top = (int)Math.Max(0, Math.Round((-sRectF.Top * 1080 / sRectF.Height), 0));
            FSRects[1].Width = (int)Math.Min(1920 - FSRects[1].Left, Math.Round((ImageRects[1].Width * 1920 / sRectF.Width), 0));
            FSRects[1].Height = (int)Math.Min(1080 - FSRects[1].Top, Math.Round((ImageRects[1].Height * 1080 / sRectF.Height), 0));
            Tizen.Log.Error(Tag, "DisplayRects[1] = " + FSRects[1].ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3445);


            // Any rectangle whose width or height came out zero or negative is handed to ToBlack
            // instead of being returned as is.
            if (ImageRects[0].Width <= 0 || ImageRects[0].Height <= 0)
                ToBlack(ref ImageRects[0]);
            if (ImageRects[1].Width <= 0 || ImageRects[1].Height <= 0)
                ToBlack(ref ImageRects[1]);
                        
            if (FSRects[0].Width <= 0 || FSRects[0].Height <= 0)
                ToBlack(ref FSRects[0]);
            if (FSRects[1].Width <= 0 || FSRects[1].Height <= 0)
                ToBlack(ref FSRects[1]);
            
            UseDefaultImage = false;
            return 1;
        }

        /// <summary>
        /// Turns the integer size into SizeF and forwards it to the private float overload,
        /// returning that overload's result.
        /// </summary>
        public int GetImageRect(Size imageSize, out RectangleF primaryImageRect, out RectangleF secondaryImageRect, out Rectangle primaryFSRect, out Rectangle secondaryFSRect)
        {
            int ret = GetImageRect(new SizeF(imageSize.Width, imageSize.Height), out primaryImageRect, out secondaryImageRect, out primaryFSRect, out secondaryFSRect);
            return ret;
        }
        /// <summary>
        /// Unlike the array overload, this one neither reads nor resets UseDefaultImage. It builds
        /// the clipped image areas (match rects) and the frame rectangles directly from the fit, by
        /// orientation. Then it swaps primary and secondary according to PrimaryPosition. It
        /// returns 1 on every path.
        /// </summary>
        private int GetImageRect(SizeF imageSizeF, out RectangleF primaryImageRect, out RectangleF secondaryImageRect, out Rectangle primaryFSRect, out Rectangle secondaryFSRect)
        {


            Tizen.Log.Error(Tag, "Call GetImageRectF", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3482);

            float screenH = EBViewingSizeF.Height;
            float screenRatio = EBViewingSizeF.Width/EBViewingSizeF.Height;
            float imageRatio = imageSizeF.Width/imageSizeF.Height;

            // The frame rectangles are set one member at a time, so they start from default to
            // count as definitely assigned.
            RectangleF pRectF, sRectF, pFSRectF = default(RectangleF), sFSRectF = default(RectangleF), pMatchRectF, sMatchRectF;
            if (EBInfos[0].ImageStyle == ImageStyle.Landscape)
            {
                if (screenRatio < imageRatio) FitToWidth_Horizontal(imageSizeF, out pRectF, out sRectF);
                else FitToHeight_Horizontal(imageSizeF, out pRectF, out sRectF);
                // The primary match rect is pinned at the image origin and shrunk by any negative
                // Left or Top. Example: pRectF Left -200, Width 1000 gives width 800. The
                // secondary match rect runs from sRectF.Left to the image's right edge, so an
                // image 1000 wide with Left 500 gives width 500.
                pMatchRectF = new RectangleF(0, 0, pRectF.Width + Math.Min(pRectF.Left,0), pRectF.Height + Math.Min(pRectF.Top,0));
                sMatchRectF = new RectangleF(sRectF.Left,0, imageSizeF.Width-sRectF.Left, sRectF.Height+Math.Min(sRectF.Top,0));
                
                // The frame offset is the share of the frame that falls before the image. For
                // example, Top -60 with Height 1200 gives 1080 * 60 / 1200 = 54. Height is 1080
                // minus 2 * 54 = 972, which keeps top and bottom margins equal, and Width runs
                // from the offset to the frame's right edge.
                pFSRectF.Left = Math.Max(1920 * -pRectF.Left / pRectF.Width, 0);
                pFSRectF.Top = Math.Max(1080 * -pRectF.Top / pRectF.Height, 0);
                pFSRectF.Width = 1920 - pFSRectF.Left;
                pFSRectF.Height = 1080 - pFSRectF.Top*2;

                // The secondary always starts at frame x 0. Its width is the matched image width
                // scaled to the frame and capped at 1920: width 500 of a 1000-wide sRectF gives
                // 960.
                sFSRectF.Left = 0;
                sFSRectF.Top = Math.Max(1080 * -sRectF.Top / sRectF.Height, 0);
                sFSRectF.Width = Math.Min(1920 * sMatchRectF.Width / sRectF.Width, 1920);
                sFSRectF.Height = 1080 - sFSRectF.Top*2;
            }
            else
            {
                // Portrait swaps the axes of the landscape case. Margins are kept equal left and
                // right, and the secondary starts at frame y 0 with its height scaled from the
                // matched height.
                if (screenRatio < imageRatio) FitToWidth_Vertical(imageSizeF, out pRectF, out sRectF);
                else FitToHeight_Vertical(imageSizeF, out pRectF, out sRectF);
                pMatchRectF = new RectangleF(0, 0, pRectF.Width + Math.Min(pRectF.Left,0), pRectF.Height + Math.Min(pRectF.Top,0));
                sMatchRectF = new RectangleF(0,sRectF.Top, sRectF.Width+Math.Min(sRectF.Left,0), imageSizeF.Height-sRectF.Top);

                pFSRectF.Left = Math.Max(1920 * -pRectF.Left / pRectF.Width, 0);
                pFSRectF.Top = Math.Max(1080 * -pRectF.Top / pRectF.Height, 0);
                pFSRectF.Width = 1920-pFSRectF.Left*2;
                pFSRectF.Height = 1080 - pFSRectF.Top;

                sFSRectF.Left = Math.Max(1920 * -sRectF.Left / sRectF.Width, 0);
                sFSRectF.Top = 0;
                sFSRectF.Width = 1920 - sFSRectF.Left*2;
                sFSRectF.Height = Math.Min(1080 * sMatchRectF.Height / sRectF.Height, 1080);
            }
            // Only Right and Bottom swap the computed primary and secondary results. None, Left,
            // Top and any other value keep the computed order.
            switch (PrimaryPosition)
            {
                case Location.None:
                    primaryImageRect = pMatchRectF;
                    secondaryImageRect = sMatchRectF;
                    primaryFSRect = new Rectangle(pFSRectF);
                    secondaryFSRect = new Rectangle(sFSRectF);
                    break;
                case Location.Left:
                    primaryImageRect = pMatchRectF;
                    secondaryImageRect = sMatchRectF;
                    primaryFSRect = new Rectangle(pFSRectF);
                    secondaryFSRect = new Rectangle(sFSRectF);
                    break;
                case Location.Right:
                    primaryImageRect = sMatchRectF;
                    secondaryImageRect = pMatchRectF;
                    primaryFSRect = new Rectangle(sFSRectF);
                    secondaryFSRect = new Rectangle(pFSRectF);
                    break;
                case Location.Top:
                    primaryImageRect = pMatchRectF;
                    secondaryImageRect = sMatchRectF;
                    primaryFSRect = new Rectangle(pFSRectF);
                    secondaryFSRect = new Rectangle(sFSRectF);
                    break;
                case Location.Bottom:
                    primaryImageRect = sMatchRectF;
                    secondaryImageRect = pMatchRectF;
                    primaryFSRect = new Rectangle(sFSRectF);
                    secondaryFSRect = new Rectangle(pFSRectF);
                    break;
                default:
                    primaryImageRect = pMatchRectF;
                    secondaryImageRect = sMatchRectF;
                    primaryFSRect = new Rectangle(pFSRectF);
                    secondaryFSRect = new Rectangle(sFSRectF);
                    break;
            }

            Tizen.Log.Error(Tag, "ImageSize = " + imageSizeF.Width.ToString() + ", " + imageSizeF.Height.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3599);
            Tizen.Log.Error(Tag, "primaryImageRect = " + primaryImageRect.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3600);
            Tizen.Log.Error(Tag, "secondaryImageRect = " + secondaryImageRect.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3601);
            Tizen.Log.Error(Tag, "primaryFSRect = " + primaryFSRect.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3602);
            Tizen.Log.Error(Tag, "secondaryFSRect = " + secondaryFSRect.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetImageRect", 3603);
            return 1;
        }
        #region Set by WebAPI

        /// <summary>
        /// Applies or removes edge blending by writing vconf keys, and returns true on every path,
        /// including a failed or timed-out warp. When UseSaveImage is set it does nothing. A
        /// pending reload turns blending on by writing 3 to the edge blending key and skips the
        /// warping sequence.
        /// </summary>
        public bool SetEdgeBlendingMode(bool bOn)
        {
            Tizen.Log.Error(Tag, "Call SetEdgeBlendingMode = " + bOn.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetEdgeBlendingMode", 3614);

            if (UseSaveImage)
                return true;
            if (bOn)
            {
                if (call_Reload)
                {
                    Set_VCONF_KEY_EDGE_BLENDING(3);
                    return true;
                }
                // The warping result is cleared and the notify callback runs first. Exceptions
                // from the callbacks are swallowed so they cannot stop the sequence.
                warpingResult = 0;
                try { NotifyCallBack_WarpingDone(); } catch { }
                // If the key cannot be read, "---" is used. That matches no mode, so the normal
                // (non-ceiling) branch runs.
                if (!VconfHelper.GetVconfString("memory/projector/menu/projection_mode", "", out projection_mode))
                    projection_mode = "---";
                Tizen.Log.Error(Tag, "GetVconfString VCONF_KEY_PROJECTION_MODE = " + projection_mode.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetEdgeBlendingMode", 3630);
                
                bool bResult;
                // In front-ceiling mode each corner is mirrored through the centre of a 1920x1080
                // frame, so x 100 becomes 1819 and y 50 becomes 1029. The corners are written in
                // the order RB, LB, RT, LT.
                if (projection_mode == "front-ceiling")
                {
                    string flippedWarpingPoints =
                        (1919 - EBInfos[CurrentDeviceID].RB.X).ToString("0") + "," +
                        (1079 - EBInfos[CurrentDeviceID].RB.Y).ToString("0") + "," +
                        (1919 - EBInfos[CurrentDeviceID].LB.X).ToString("0") + "," +
                        (1079 - EBInfos[CurrentDeviceID].LB.Y).ToString("0") + "," +
                        (1919 - EBInfos[CurrentDeviceID].RT.X).ToString("0") + "," +
                        (1079 - EBInfos[CurrentDeviceID].RT.Y).ToString("0") + "," +
                        (1919 - EBInfos[CurrentDeviceID].LT.X).ToString("0") + "," +
                        (1079 - EBInfos[CurrentDeviceID].LT.Y).ToString("0");
                    Set_VCONF_KEY_EXTERN_WARPING_POINTS(flippedWarpingPoints);
                    
                    string flippedEBGain;
                    // Mirroring swaps sides: the flags for Left and Right trade places, and so do
                    // the flags for Top and Bottom. None or any other position gives all zeros.
                    if (EBInfos[CurrentDeviceID].BlendingPosition == Location.Left) flippedEBGain = "0,1,0,0"; 
                    else if (EBInfos[CurrentDeviceID].BlendingPosition == Location.Right) flippedEBGain = "1,0,0,0"; 
                    else if (EBInfos[CurrentDeviceID].BlendingPosition == Location.Top) flippedEBGain = "0,0,0,1";
                    else if (EBInfos[CurrentDeviceID].BlendingPosition == Location.Bottom) flippedEBGain = "0,0,1,0"; 
                    else flippedEBGain = "0,0,0,0";
                    
                    // The gain string is the four side flags, the blending pixel count twice, and
                    // a trailing 1.
                    string temp = flippedEBGain + "," + EBInfos[CurrentDeviceID].BlendingPixel.ToString() + "," +
                                             EBInfos[CurrentDeviceID].BlendingPixel.ToString()+",1";
                    Set_VCONF_KEY_EDGE_BLENDING_GAIN(temp);
                }
                else
                {
                    // Without ceiling mounting, the current device's warping points and gain
                    // strings are written as they are.
                    Set_VCONF_KEY_EXTERN_WARPING_POINTS(EBInfos[CurrentDeviceID].WarpingPoints("0"));
                    Set_VCONF_KEY_EDGE_BLENDING_GAIN(EBInfos[CurrentDeviceID].EBGain());                    
                }
                // The warp is completed, then the callback is closed, and only after that is the
                // bias set. bResult changes only which message is logged.
                bResult = Warping_Done(2);
                try { CloseCallBack_WarpingDone(); } catch { }

                Set_VCONF_KEY_EDGE_BLENDING_BIAS(1, 50);


                if (bResult)
                    Log.Error(Tag, "Finish SetEdgeBlendingMode On", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetEdgeBlendingMode", 3660);
                else
                    Log.Error(Tag, "Finish SetEdgeBlendingMode - timeout or failed", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetEdgeBlendingMode", 3662);
                return true;
            }
            else
            {
                // Turning off clears the bias first and then writes 0 to the edge blending key.
                Set_VCONF_KEY_EDGE_BLENDING_BIAS(0, 50);
                Set_VCONF_KEY_EDGE_BLENDING(0);
                Tizen.Log.Error(Tag, "Finish SetEdgeBlendingMode Off", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetEdgeBlendingMode", 3672);
                return true;
            }
        }

        /// <summary>
        /// Mirrors a side: Left and Right swap, Top and Bottom swap. None and any unknown value
        /// give None. It is used to place the primary opposite the current device.
        /// </summary>
        private Location ReverseLocation(Location location)
        {
            switch (location)
            {
                case Location.None:
                    return Location.None;
                case Location.Left:
                    return Location.Right;
                case Location.Right:
                    return Location.Left;
                case Location.Top:
                    return Location.Bottom;
                case Location.Bottom:
                    return Location.Top;
                default:
                    return Location.None;
            }
        }
        /// <summary>
        /// Reads the comma-separated configuration. Field 0 is the device id. Fields 1–36 are two
        /// 18-field EBInfo blocks, fields 37–44 are the primary ToF corners, and fields 45–60 are
        /// eight mark points, for 61 fields in all. A shorter string makes Array.Copy or the index
        /// reads throw. Clearing call_Reload first means a later SetEdgeBlendingMode(true) runs the
        /// full warping sequence.
        /// </summary>
        public int SetSecondaryEdgeBlendingInfo(string mergedEBInfo)
        {
            Tizen.Log.Error(Tag, "Call SetSecondaryEdgeBlendingInfo = " + mergedEBInfo, "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetSecondaryEdgeBlendingInfo", 3703);
            call_Reload = false;

            string[] value = mergedEBInfo.Split(',');
            int position = 0;
            
            int deviceID;
            // An unparsable id falls back to 0. An id other than 0 or 1 makes the
            // EBInfos[CurrentDeviceID] reads below throw.
            CurrentDeviceID = NumericUtil.TryParse(value[position], out deviceID) ? deviceID : 0;
            EBInfos = new EBInfo[2];
            for (int i = 0; i < EBInfos.Length; i++)
            {
                string[] tInfo = new string[18];
                // Block i starts at 18 * i + 1: fields 1–18 for device 0 and fields 19–36 for
                // device 1.
                Array.Copy(value, 18 * i + 1, tInfo, 0, 18);
                EBInfos[i] = new EBInfo(tInfo);
            }
            // 37 is one id field plus two 18-field blocks.
            position = 37;
            
            string[] tPrimaryToFInfo = new string[8];
            Array.Copy(value, position, tPrimaryToFInfo, 0, 8);
            primaryToFInfo = new EBInfo(tPrimaryToFInfo);
            position += 8;
            // The ToF corners are also kept as a string in LT, RT, LB, RB order, x before y.
            primaryToF = primaryToFInfo.LT.X.ToString() + "," + primaryToFInfo.LT.Y.ToString() + "," + primaryToFInfo.RT.X.ToString() + "," + primaryToFInfo.RT.Y.ToString() + "," + primaryToFInfo.LB.X.ToString() + "," + primaryToFInfo.LB.Y.ToString() + "," + primaryToFInfo.RB.X.ToString() + "," + primaryToFInfo.RB.Y.ToString();


            // The primary sits opposite the current device's location. A device at Left makes
            // PrimaryPosition Right, which swaps outputs in the float GetImageRect.
            PrimaryPosition = ReverseLocation(EBInfos[CurrentDeviceID].CurrentLocation);
            this.ImageStyle = EBInfos[CurrentDeviceID].ImageStyle;

            double tValueX, tValueY;

            // The marks are read in pairs, x then y: four primary marks, then four secondary
            // marks. The TryParse results are not checked.
            NumericUtil.TryParse(value[position], out tValueX); position++;
            NumericUtil.TryParse(value[position], out tValueY); position++;
            primaryMark1 = new LED(tValueX, tValueY);
            NumericUtil.TryParse(value[position], out tValueX); position++;
            NumericUtil.TryParse(value[position], out tValueY); position++;
            primaryMark2 = new LED(tValueX, tValueY);
            NumericUtil.TryParse(value[position], out tValueX); position++;
            NumericUtil.TryParse(value[position], out tValueY); position++;
            primaryMark3 = new LED(tValueX, tValueY);
            NumericUtil.TryParse(value[position], out tValueX); position++;
            NumericUtil.TryParse(value[position], out tValueY); position++;
            primaryMark4 = new LED(tValueX, tValueY);
            NumericUtil.TryParse(value[position], out tValueX); position++;
            NumericUtil.TryParse(value[position], out tValueY); position++;
            secondaryMark1 = new LED(tValueX, tValueY);
            NumericUtil.TryParse(value[position], out tValueX); position++;
            NumericUtil.TryParse(value[position], out tValueY); position++;
            secondaryMark2 = new LED(tValueX, tValueY);
            NumericUtil.TryParse(value[position], out tValueX); position++;
            NumericUtil.TryParse(value[position], out tValueY); position++;
            secondaryMark3 = new LED(tValueX, tValueY);
            NumericUtil.TryParse(value[position], out tValueX); position++;
            NumericUtil.TryParse(value[position], out tValueY); position++;
            secondaryMark4 = new LED(tValueX, tValueY);

            // The rotation centre is the mean of the four ToF corners. Corners (0,0), (100,0),
            // (0,50) and (100,50) give (50,25).
            rotateAxes = new Point2d((primaryToFInfo.LT.X + primaryToFInfo.RT.X + primaryToFInfo.LB.X + primaryToFInfo.RB.X) / 4, (primaryToFInfo.LT.Y + primaryToFInfo.RT.Y + primaryToFInfo.LB.Y + primaryToFInfo.RB.Y) / 4);
            // The viewing size always comes from device 0's block, whichever device is current.
            // Both GetImageRect overloads read it for the screen ratio.
            EBViewingSizeF = EBInfos[0].EBViewingSizeF;
            // The four move steps are reset before recalculation. CalcToF, CalculateViewingArea
            // and LastMemory then run only after EBInfos, the marks and rotateAxes have all been
            // set.
            moveCBstep = 0;
            moveCTstep = 0;
            moveLCstep = 0;
            moveRCstep = 0;
            CalcToF(false);
            CalculateViewingArea(CurrentDeviceID);
            LastMemory();


            Tizen.Log.Error(Tag, "Finish SetSecondaryEdgeBlendingInfo", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetSecondaryEdgeBlendingInfo", 3768);
            return 1;
        }

        /// <summary>
        /// Builds a string in the layout SetSecondaryEdgeBlendingInfo reads, so the other device
        /// can load it. The id written is the other device's, (CurrentDeviceID + 1) % 2, so 0
        /// becomes 1 and 1 becomes 0. Merge output fills the slot read as the two EBInfo blocks.
        /// The last mark has no trailing comma.
        /// </summary>
        public string GetSecondaryEdgeBlendingInfo()
        {
            Tizen.Log.Error(Tag, "Call GetSecondaryEdgeBlendingInfo", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "GetSecondaryEdgeBlendingInfo", 3778);
            string mergedInfo = EBInfo.Merge(EBInfos);
            global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder(1000);
            sb.Append(((CurrentDeviceID + 1) % 2).ToString() + ",");
            sb.Append(mergedInfo + ",");
            sb.Append(primaryToFInfo.LT.X.ToString() + "," + primaryToFInfo.LT.Y.ToString() + ",");
            sb.Append(primaryToFInfo.RT.X.ToString() + "," + primaryToFInfo.RT.Y.ToString() + ",");
            sb.Append(primaryToFInfo.LB.X.ToString() + "," + primaryToFInfo.LB.Y.ToString() + ",");
            sb.Append(primaryToFInfo.RB.X.ToString() + "," + primaryToFInfo.RB.Y.ToString() + ",");

            sb.Append(primaryMark1.X.ToString() + "," + primaryMark1.Y.ToString() + ",");
            sb.Append(primaryMark2.X.ToString() + "," + primaryMark2.Y.ToString() + ",");
            sb.Append(primaryMark3.X.ToString() + "," + primaryMark3.Y.ToString() + ",");
            sb.Append(primaryMark4.X.ToString() + "," + primaryMark4.Y.ToString() + ",");
            sb.Append(secondaryMark1.X.ToString() + "," + secondaryMark1.Y.ToString() + ",");
            sb.Append(secondaryMark2.X.ToString() + "," + secondaryMark2.Y.ToString() + ",");
            sb.Append(secondaryMark3.X.ToString() + "," + secondaryMark3.Y.ToString() + ",");
            sb.Append(secondaryMark4.X.ToString() + "," + secondaryMark4.Y.ToString());
            return sb.ToString();
        }

        /// <summary>
        /// Re-arms autofocus once its status key reads 0. It polls up to 100 times with no delay,
        /// and as soon as the status is 0 it writes the mode false and then true. If the status
        /// never reads 0, nothing is written. The method returns 1 either way.
        /// </summary>
        public int SetAutoFocus()
        {
            Tizen.Log.Error(Tag, "Call SetAutoFocus", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetAutoFocus", 3807);
            //Set autofocus status must be ready(0) status.
            //Disable autofocus and enable autofocus.
            int focus_status;
            int i = 0;
            do
            {
                VconfHelper.GetVconfInt( "db/projector/menu/autofocus_mode_status", out focus_status);
                if (focus_status == 0)
                {
                    VconfHelper.SetVconfBool("db/projector/menu/autofocus_mode", false);
                    VconfHelper.SetVconfBool("db/projector/menu/autofocus_mode", true);
                    break;
                }
            } while (++i < 100);

            Tizen.Log.Error(Tag, "Finish SetAutoFocus", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetAutoFocus", 3823);
            return 1;
        }
        /// <summary>
        /// Turns autofocus off if it is on, then reads the motor's limit state. A motor turn is
        /// issued only when the state is "0,0". The other known states map to Working, RightLimit
        /// and LeftLimit, and any other value, including the empty default, gives Error.
        /// </summary>
        public ManualFocusStatus SetManualFocus(string leftOrRight)
        {
            Tizen.Log.Error(Tag, "Call SetManualFocus", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetManualFocus", 3835);
            //Set autofocus status must be disabled(false) status.
            bool autoFocus;            
            VconfHelper.GetVconfBool("db/projector/menu/autofocus_mode", out autoFocus);
            if (autoFocus)
            {
                VconfHelper.SetVconfBool("db/projector/menu/autofocus_mode", false);
            }
            VconfHelper.GetVconfString("db/projector/menu/focus_motor_turn_limit_reached", "", out string val);

            if (val == "0,0")
            {
                // The direction is matched case-insensitively by substring, and "left" is checked
                // first, so a string containing both words turns left. A null argument throws
                // here, but only when the state is "0,0".
                if (leftOrRight.ToLowerInvariant().Contains("left"))
                {
                    VconfHelper.SetVconfString("db/projector/menu/focus_motor_turn", "turn-left");
                }
                else if (leftOrRight.ToLowerInvariant().Contains("right"))
                {
                    VconfHelper.SetVconfString("db/projector/menu/focus_motor_turn", "turn-right");
                }
                else
                {
                    Log.Error(Tag, "Error SetManualFocus", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetManualFocus", 3858);
                    return ManualFocusStatus.Error;
                }
                Log.Error(Tag, "Finish SetManualFocus", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetManualFocus", 3861);
                return ManualFocusStatus.Done;
            }
            else if (val == "1,0")
            {
                return ManualFocusStatus.Working;
            }
            else if (val == "0,1")
            {
                return ManualFocusStatus.RightLimit;
            }
            else if (val == "0,-1")
            {
                return ManualFocusStatus.LeftLimit;
            }
            else
            {
                Log.Error(Tag, "Error SetManualFocus", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "SetManualFocus", 3876);
                return ManualFocusStatus.Error;
            }
        }
        #endregion

        /// <summary>
        /// Runs when the calibration worker finishes. It clears the calibration key and
        /// call_Reload, then raises EzBlendingCalibrationDone with a null sender and the stored
        /// ebEvent. IsEBCalibrating is cleared only after the handlers return, so handlers still
        /// see it as true. The elapsed time since startT is logged last.
        /// </summary>
        private void BwEBCalibration_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Tizen.Log.Error(Tag, "Call BwEBCalibration_RunWorkerCompleted", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "BwEBCalibration_RunWorkerCompleted", 3884);
            Tizen.Log.Error(Tag, "ebEvent = " + ebEvent.ToString(), "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "BwEBCalibration_RunWorkerCompleted", 3885);
            VconfHelper.SetVconfBool("db/projector/menu/edge_blending_calibration", false);
            call_Reload = false;
            EzBlendingCalibrationDone?.Invoke(null, new EzBlendingCalibrationEventArgs(ebEvent));
            IsEBCalibrating = false;
            Tizen.Log.Error(Tag, "Finish BwEBCalibration_RunWorkerCompleted", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "BwEBCalibration_RunWorkerCompleted", 3890);
            TimeSpan diffTime = DateTime.Now - startT;
            Tizen.Log.Error(Tag, "Calibration Time = " + diffTime.Seconds.ToString() + "s " + diffTime.Milliseconds.ToString() + "ms", "/home/abuild/rpmbuild/BUILD/csapi-tv-system-ezblending-1.0.0/Tizen.TV.System.EzblendingControl/Tizen.TV.System.EzblendingControl/EBControl.cs", "BwEBCalibration_RunWorkerCompleted", 3892);
        }
    }

}
