/*
 * Handles commands that arrive from a mobile app. Most public methods apply a picture setting or a
 * view change, then reply through the MSFCmdSender singleton with a TvMsfMessage named after the
 * command, usually echoing the parameter. Parameters are strings split on "/" and ","; a malformed
 * one is logged as an exception and dropped with no reply. The white-balance matrix commands store
 * RGB rows in WBOSDRangeRGB, and PrepareOsdMatrix stores matching xyY rows. When the third xyY row
 * arrives, PrepareOsdMatrix builds a conversion matrix and its inverse from both arrays.
 */
using System;
using System.Linq;
using System.Text;
using Tizen.TV.Service.CoBA.Common;
using EzcalApp.Helpers;
using EzcalApp.ExternalLib;
using EzcalApp.ExternalLib.AVOC;
using Tizen.TV.Service.CoBA.Core;
using EzcalApp.Controls;
using Tizen.TV.System.Config;
using System.Threading;
using EzcalApp.Models;

namespace EzcalApp.Service.MSF
{
    partial class MSFCmdControl
    {
        /// <summary>
        /// Static, so it is shared by every instance. It is written by caldelta through its out
        /// parameter each time PrepareOsdMatrix handles row 3, and that value is then passed
        /// straight into makeInvertMatrix.
        /// </summary>
        private static double m_deltaA;

        private double[,] CameraCalValue { get; set; } = new double[5, 3];
        private double[] WhiteTarget { get; set; } = new double[3];
        /// <summary>
        /// Four rows of R, G, B. A matrix command with flag n writes row n-1, storing each channel
        /// plus 51. Flags outside 1 to 4 write nothing.
        /// </summary>
        private double[,] WBOSDRangeRGB { get; set; } = new double[4, 3];
        private double[,] WBOSDRangeMatrix { get; set; } = new double[3, 3];
        /// <summary>
        /// Four rows of x, y, Y, written by PrepareOsdMatrix with num n into row n-1.
        /// </summary>
        private double[,] WBOSDRangexyY { get; set; } = new double[4, 3];
        private double[,] WBOSDRangeInvertMatrix { get; set; } = new double[3, 3];

        /// <summary>
        /// Each instance gets its own PictureQulityControl, while the calibration data control is
        /// the shared singleton.
        /// </summary>
        public MSFCmdControl()
        {
            FSLogger.Error("MSFCmdControl created");
            picQulityCtrl = new PictureQulityControl();
            calibraionDataControl = Singleton<CalibraionDataControl>.GetInstance();
        }

        /// <summary>
        /// Records one measured xyY point. Rows 1 and 2 are only stored. Row 3 also triggers the
        /// matrix build from the current contents of WBOSDRangeRGB and WBOSDRangexyY, so the rows
        /// meant for it must already be stored. Row 4 is stored but never triggers a build.
        /// </summary>
        private void PrepareOsdMatrix(int num, double x, double y, double Y)
        {
            // num outside 1..4 is ignored silently, before any array write.
            if (num <= 0 || num > WBOSDRangexyY.GetLength(0)) return;

            var matrixInfo = calibraionDataControl.MatrixInfo;
            // Returning here means the point is not stored at all while MatrixInfo is null.
            if (matrixInfo == null)
            {
                FSLogger.Exception(new Exception("matrixInfo is null"));
                return;
            }

            //Calculate Matrix 1~3  
            WBOSDRangexyY[num - 1, 0] = x;
            WBOSDRangexyY[num - 1, 1] = y;
            WBOSDRangexyY[num - 1, 2] = Y;

            if (num == 3)
            {
                // Replaces both matrix properties with new arrays rather than filling the existing
                // ones.
                WBOSDRangeMatrix = ConvertHelper.makeConvertMatrix(WBOSDRangeRGB, WBOSDRangexyY);
                ConvertHelper.caldelta(WBOSDRangeMatrix, out m_deltaA);
                FSLogger.Error("m_deltaA: " + m_deltaA);

                WBOSDRangeInvertMatrix = ConvertHelper.makeInvertMatrix(m_deltaA, WBOSDRangeMatrix);

                FSLogger.Error("rgb to xyz =============================================================================");
                // The forward rows logged come from matrixInfo.Matrix, not from WBOSDRangeMatrix;
                // the inverse rows come from WBOSDRangeInvertMatrix.
                for (int i = 0; i < 3; i++)
                {
                    FSLogger.Error(matrixInfo.Matrix[i, 0] + ", " + matrixInfo.Matrix[i, 1] + ", " + matrixInfo.Matrix[i, 2]);
                }
                FSLogger.Error("Invert =============================================================================");
                for (int i = 0; i < 3; i++)
                {
                    FSLogger.Error(WBOSDRangeInvertMatrix[i, 0] + "," + WBOSDRangeInvertMatrix[i, 1] + "," + WBOSDRangeInvertMatrix[i, 2]);
                }
            }
        }

        public void SetPictureModeForMobileApp(string value)
        {
            FSLogger.Error("SetPictureModeForMobileApp: " + value);
            // The reply echoes the requested value, not a value read back from the control.
            picQulityCtrl.SetPictureModeForMobileApp(value);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("setpicturemode", value));
        }

        public void GetPictureModeForMobileApp()
        {
            FSLogger.Error("GetPictureModeForMobileApp");
            string ret = picQulityCtrl.GetPictureModeForMobileApp();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("getpicturemode", ret));
        }

        public void GetSystemInfo()
        {
            // The reply is four comma-joined fields: model name, Tizen version, the SerialNum
            // value, and the model code. For example, an empty model code gives a last field of
            // "None".
            string model_name = system_info.GetString(SystemInfoKeye.ModelName);
            string sw_version = system_info.GetString(SystemInfoKeye.TizenVersion);
            string gamma = system_info.GetString(SystemInfoKeye.SerialNum);
            string panel = "None";
            var PanelName = system_info.GetString(SystemInfoKeye.ModelCode);
            if(PanelName != null && !PanelName.Equals(""))
            {
                panel = PanelName;
            }
            string ret = model_name + "," + sw_version + "," + gamma + "," + panel;

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("getsysteminfo", ret));
            FSLogger.Error("GetSystemInfo: " + ret);
        }

        public void SetBacklight(string param)
        {
            FSLogger.Error("SetBacklight: " + param);
            // A non-numeric param goes through CommonHelper.ToInt32; the echo still returns the
            // raw string either way.
            picQulityCtrl.SetBacklight(CommonHelper.ToInt32(param), avoc_save_type_e.EZCALAVOC_SAVE);

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                new TvMsfMessage("setbacklight", param));
        }

        public void GetBacklight()
        {
            string ret = picQulityCtrl.GetBacklight().ToString();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("getbacklight", ret));
            FSLogger.Error("GetBacklight: " + ret);
        }

        /// <summary>
        /// Passing sendAck false applies the setting without replying to the mobile app.
        /// </summary>
        public void Set2pWb(string param, bool sendAck = true)
        {
            FSLogger.Error("Set2pWb: " + param);
            picQulityCtrl.SetWhiteBalanceStr(param);

            if(sendAck)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                new TvMsfMessage("set2pwb", param));
            }
        }

        public void Get2pWb()
        {
            string ret = picQulityCtrl.GetWhiteBalance();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("get2pwb", ret));
            FSLogger.Error("Get2pWb: " + ret);
        }

        /// <summary>
        /// Expects "r,g,b/interval/resetOn". For example, "10,20,30/80/1" gives interval 80 / 5 =
        /// 16 (integer division, so 84 also gives 16), then sets red 10, green 20 and blue 30 at
        /// that interval.
        /// </summary>
        public void Set20pWb(string param, bool sendAck = true)
        {
            FSLogger.Error("Set20pWb: " + param);

            var paramSplit = param.Split("/");
            var wbSplit = paramSplit[0].Split(",");
            // Split always returns at least one element, so paramSplit[0] is safe to read before
            // this check.
            if (paramSplit.Length < 3 || wbSplit.Length < 3)
            {
                FSLogger.Exception(new Exception("set20pwb param is malformed"));
                return;
            }
            int r = CommonHelper.ToInt32(wbSplit[0]);
            int g = CommonHelper.ToInt32(wbSplit[1]);
            int b = CommonHelper.ToInt32(wbSplit[2]);
            int interval = CommonHelper.ToInt32(paramSplit[1]) / 5;
            int resetOn = CommonHelper.ToInt32(paramSplit[2]);

            // Called with resetOn whatever its value. The per-channel writes below run only when
            // resetOn is exactly 1.
            picQulityCtrl.SetWhiteBalance20P(resetOn);

            if (resetOn == 1)
            {
                // Channels are written one at a time in red, green, blue order, with a 100 ms
                // pause after each, so the call blocks for about 300 ms.
                picQulityCtrl.SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_RED, r);
                Thread.Sleep(100);
                picQulityCtrl.SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_GREEN, g);
                Thread.Sleep(100);
                picQulityCtrl.SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_BLUE, b);
                Thread.Sleep(100);
            }

            if (sendAck)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                    new TvMsfMessage("set20pwb", param));
            }
        }

        public void Get20pWb()
        {
            string ret = picQulityCtrl.GetWhiteBalance();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("get20pwb", ret));
            FSLogger.Error("Get20pWb: " + ret);
        }

        public void SetColorTone(string param)
        {
            FSLogger.Error("SetColorTone: " + param);
            picQulityCtrl.SetColorTone(param, true);

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("setcolortone", param));
        }

		/// <summary>
		/// Expects "r,g,b". Each gain is row 3 of MeasureRGB divided by the given value. For
		/// example, a measured red of 200 with r = 100 gives a red gain of 2.
		/// </summary>
		public void SetRgbGain(string param)
        {
            FSLogger.Error("SetRgbGain: " + param);

            var matrixInfo = calibraionDataControl.MatrixInfo;
            // When MatrixInfo is null, or the parameter has fewer than three parts, RGBGain is
            // left unchanged and no reply is sent.
            if (matrixInfo == null)
            {
                FSLogger.Exception(new Exception("matrixInfo is null"));
                return;
            }

			var s = param.Split(",");
            if (s.Length < 3)
            {
                FSLogger.Exception(new Exception("setrgbgain param is malformed"));
                return;
            }
            var r = CommonHelper.ToDouble(s[0]);
            var g = CommonHelper.ToDouble(s[1]);
            var b = CommonHelper.ToDouble(s[2]);
            calibraionDataControl.RGBGain = new RGB(matrixInfo.MeasureRGB[3, 0] / r, matrixInfo.MeasureRGB[3, 1] / g, matrixInfo.MeasureRGB[3, 2] / b);
            FSLogger.Error("[setrgbgain]: " + matrixInfo.MeasureRGB[3, 0] + "/" + r);
            FSLogger.Error("[setrgbgain]: " + matrixInfo.MeasureRGB[3, 1] + "/" + g);
            FSLogger.Error("[setrgbgain]: " + matrixInfo.MeasureRGB[3, 2] + "/" + b);
            FSLogger.Error("[setrgbgain]: " + calibraionDataControl.RGBGain.R + "/" + calibraionDataControl.RGBGain.G + "/" + calibraionDataControl.RGBGain.B);

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("setrgbgain", param));
        }

        /// <summary>
        /// Expects "r,g,b/flag". The flag is stored in m_MakeOSDMatrixOFlag and chooses which
        /// WBOSDRangeRGB row to fill.
        /// </summary>
        public void Set2pWbMatrix(string param, bool sendAck = true)
        {
            FSLogger.Error("Set2pWbMatrix. param: " + param);

            var paramSplit = param.Split("/");
            var wbSplit = paramSplit[0].Split(",");
            if (paramSplit.Length < 2 || wbSplit.Length < 3)
            {
                FSLogger.Exception(new Exception("set2pwbmatrix param is malformed"));
                return;
            }
            m_MakeOSDMatrixOFlag = CommonHelper.ToInt32(paramSplit[1]);
            // Only the "r,g,b" part is applied as the white balance. The flag is not passed to the
            // picture control.
            picQulityCtrl.SetWhiteBalanceStr(paramSplit[0]);

            //Calculate Matrix1~3
            int r = CommonHelper.ToInt32(wbSplit[0]);
            int g = CommonHelper.ToInt32(wbSplit[1]);
            int b = CommonHelper.ToInt32(wbSplit[2]);
            if (m_MakeOSDMatrixOFlag > 0 && m_MakeOSDMatrixOFlag <= WBOSDRangeRGB.GetLength(0))
            {
                // For example, flag 2 with "100,120,140" stores 151, 171 and 191 in row 1.
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 0] = r + 51;
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 1] = g + 51;
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 2] = b + 51;
            }

            if (sendAck)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                    new TvMsfMessage("set2pwbmatrix", param));
            }
        }

        /// <summary>
        /// Expects "r,g,b/flag/interval". The field order differs from Set20pWb, where the interval
        /// comes second and no flag is sent.
        /// </summary>
        public void Set20pWbMatrix(string param, bool sendAck = true)
        {
            FSLogger.Error("Set20pWbMatrix: " + param);

            var paramSplit = param.Split("/");
            var wbSplit = paramSplit[0].Split(",");
            if (paramSplit.Length < 3 || wbSplit.Length < 3)
            {
                FSLogger.Exception(new Exception("set20pwbmatrix param is malformed"));
                return;
            }
            m_MakeOSDMatrixOFlag = CommonHelper.ToInt32(paramSplit[1]);
            int interval = CommonHelper.ToInt32(paramSplit[2]) / 5;
            int r = CommonHelper.ToInt32(wbSplit[0]);
            int g = CommonHelper.ToInt32(wbSplit[1]);
            int b = CommonHelper.ToInt32(wbSplit[2]);
            // 20-point mode is always switched on with 1 here; there is no reset field. The three
            // channels are then written with the same 100 ms pauses as Set20pWb.
            picQulityCtrl.SetWhiteBalance20P(1);
            picQulityCtrl.SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_RED, r);
            Thread.Sleep(100);
            picQulityCtrl.SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_GREEN, g);
            Thread.Sleep(100);
            picQulityCtrl.SetWhiteBalance20PInterval(interval, avoc_rgb_e.AVOC_RGB_BLUE, b);
            Thread.Sleep(100);

            //Calculate Matrix1~3
            if (m_MakeOSDMatrixOFlag > 0 && m_MakeOSDMatrixOFlag <= WBOSDRangeRGB.GetLength(0))
            {
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 0] = r + 51;
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 1] = g + 51;
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 2] = b + 51;
            }

            if (sendAck)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                    new TvMsfMessage("set20pwbmatrix", param));
            }
        }

        /// <summary>
        /// Sends a reply only when cmd is given, named after cmd with an empty payload.
        /// </summary>
        public void HideMgaPattern(string cmd = null)
        {
            picQulityCtrl.HideMGAPattern();

            if(cmd != null)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                    new TvMsfMessage(cmd, ""));
            }
        }

        /// <summary>
        /// Clears the picture-control patterns and every view before sending the "hideAll" reply.
        /// </summary>
        public void HideAll()
        {
            picQulityCtrl.HideAllPattern();
            Singleton<ViewControl>.GetInstance().HideAll();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("hideAll", ""));
        }

        public void HideVideoPattern()
        {
            picQulityCtrl.HideMGAPattern();
            Singleton<ViewControl>.GetInstance().HideMovieLayout();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                new TvMsfMessage("hideVideoPattern", ""));
        }

        /// <summary>
        /// Expects "resource/gain", with gain defaulting to 1 when there is no "/". For example,
        /// "clip_hdr/0.5" plays the clip_hdr resource at gain 0.5 with the false flag.
        /// </summary>
        public void ShowVideoPattern(string cmd, string param)
        {
            FSLogger.Error("ShowVideoPattern. cmd: " + cmd + ", param: " + param);

            string url = param.Split('/')[0];
            // The resource is looked up before the name is checked, so the lookup also runs for
            // names that are then rejected.
            string resPath = Singleton<ResourceCtrl>.GetInstance().GetResource(url);

            double gain = param.Split('/').Length <= 1 ? 1 : CommonHelper.ToDouble(param.Split('/')[1]);
            // "completeMovie" is tested first, so a name that also contains "_v" or "_hdr" still
            // takes this branch with the true flag.
            if (url.Contains("completeMovie"))
            {
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(resPath, gain, true);
            }
            else if (url.Contains("_v") || url.Contains("_hdr"))
            {
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(resPath, gain, false);
            }
            else
            {
                // An unknown name gets a reply of "ERROR" under the same command name, instead of
                // an echo of the parameter.
                param = "ERROR";
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                 new TvMsfMessage(cmd, param));
                FSLogger.Exception(new Exception("request is worng."));
                return;
            }
            // On success, the untouched parameter, including any gain part, is echoed back.
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(
                                 new TvMsfMessage(cmd, param));
        }
    }
}
