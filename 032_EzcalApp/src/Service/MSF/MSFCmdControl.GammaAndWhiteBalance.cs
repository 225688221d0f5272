/*
 * Handles phone commands for gamma, 32-point white balance, target picture mode, contrast,
 * sharpness and slow shutter. Each handler turns the message's string or dynamic payload into
 * picture-quality calls and replies through the MSFCmdSender singleton. Most handlers log the
 * request, parse slash- and comma-separated fields with the CommonHelper converters, call the
 * static picQulityCtrl, and echo the command name, often with the original parameter, as an
 * acknowledgement. GetWBInitGraphInfo fills in missing axis ranges, stores a target gamma curve in
 * the CalibraionDataControl singleton, scales it into axis units and sends the serialized graph
 * setup. State shared across calls lives in static fields and in the WBOSDRangeRGB table.
 */
using EzcalApp.Configs;
using static EzcalApp.Configs.Enums;
using EzcalApp.Controls;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Tizen.TV.Service.CoBA.Common;
using System.Globalization;
using System.Threading;

namespace EzcalApp.Service.MSF
{
    partial class MSFCmdControl
    {
        /// <summary>
        /// Static, so every MSFCmdControl instance shares it; the picture-quality handlers below
        /// dereference it directly, so it has to be assigned before any of them run.
        /// </summary>
        static Controls.PictureQulityControl picQulityCtrl = null;
        static CalibraionDataControl calibraionDataControl = null;
        static int m_WhiteOffsetOnOff = 1;
        /// <summary>
        /// Holds the matrix flag from the most recent Set32pWbMatrix call, even when that flag
        /// falls outside the WBOSDRangeRGB rows.
        /// </summary>
        static int m_MakeOSDMatrixOFlag = 0;
        private static double m_DefaultY = 400;
        private static double MaxY = 0;
        private static bool isSlowShutterSpeed = false;

        public void GetWBInitGraphInfo(dynamic value)
        {
            double convertRatio = 1.0;
            WbInitGraphParam wbInitGraphParam = new WbInitGraphParam(value);

            if (wbInitGraphParam.wbX == null)
            {
                // A missing X axis defaults to 0..numOfPoint in steps of 1, one tick per curve
                // point.
                wbInitGraphParam.wbX = new MinMaxInterval(0, wbInitGraphParam.numOfPoint, 1);
            }

            if (wbInitGraphParam.wbY == null)
            {
                // A request maxY of 0 falls back to the panel's maxLuminance; a nonzero value is
                // truncated to int.
                int maxY = wbInitGraphParam.maxY == 0 ? Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.maxLuminance : (int)wbInitGraphParam.maxY;
                // Integer division rounds the axis top up past maxY: 1234 gives 1300 with ticks of
                // 100, 455 gives 460 with ticks of 10, and an exact multiple such as 1000 still
                // gives 1100.
                if (maxY >= 1000)
                {
                    wbInitGraphParam.wbY = new MinMaxInterval(0, maxY / 100 * 100 + 100, 100);
                }
                else
                {
                    wbInitGraphParam.wbY = new MinMaxInterval(0, maxY / 10 * 10 + 10, 10);
                }
            }

            if (wbInitGraphParam.rgb == null)
            {
                // A missing RGB range defaults to 80..120 in steps of 10.
                wbInitGraphParam.rgb = new MinMaxInterval(80, 120, 10);
            }

            // Scales curve points into axis units; a request maxY of 0 uses the panel's maximum
            // luminance, and if the axis max is 0 the double division yields infinity or NaN rather
            // than throwing.
            var ratioMaxY = wbInitGraphParam.maxY == 0 ? Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.maxLuminance : wbInitGraphParam.maxY;
            convertRatio = ratioMaxY / wbInitGraphParam.wbY.Max;
            FSLogger.Error($"wbInitGraphParam.maxY: {wbInitGraphParam.maxY}, wbInitGraphParam.wbY.Max: {wbInitGraphParam.wbY.Max}, convertRatio: {convertRatio}");

            //Targetdata xy
            Singleton<CalibraionDataControl>.GetInstance().GammaCurveXYList = ColorMathHelper.GetGammaCurve(wbInitGraphParam.numOfPoint, wbInitGraphParam.gamma);
            // The curve stays in the CalibraionDataControl singleton for other handlers; a null or
            // empty result still answers the phone with an empty getWbInitGraphInfo payload so the
            // request gets a reply.
            if (Singleton<CalibraionDataControl>.GetInstance().GammaCurveXYList == null || Singleton<CalibraionDataControl>.GetInstance().GammaCurveXYList.Length == 0)
            {
                FSLogger.Error("Fail GetWBInitGraphInfo. xys is empty.");
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getWbInitGraphInfo", ""));
                return;
            }

            GraphCommonXY[] _xy = new GraphCommonXY[Singleton<CalibraionDataControl>.GetInstance().GammaCurveXYList.Length];
            for (int i = 0; i < Singleton<CalibraionDataControl>.GetInstance().GammaCurveXYList.Length; i++)
            {
                // Each point carries the same convertRatio, e.g. a maxY of 1234 on a 1300 axis
                // gives about 0.949.
                _xy[i] = new GraphCommonXY(Singleton<CalibraionDataControl>.GetInstance().GammaCurveXYList[i].X, Singleton<CalibraionDataControl>.GetInstance().GammaCurveXYList[i].Y, convertRatio);
            }

            WBGraphInitWBGroup groupWB = new WBGraphInitWBGroup()
            {
                value = new GraphValueWBInitXYCurveData()
                {
                    x_axis = new GraphWBMinMaxInterval(wbInitGraphParam.wbX.Min, wbInitGraphParam.wbX.Max, wbInitGraphParam.wbX.Interval),
                    y_axis = new GraphWBMinMaxInterval(wbInitGraphParam.wbY.Min, wbInitGraphParam.wbY.Max, wbInitGraphParam.wbY.Interval),
                    xy = _xy
                }
            };
            WBGraphInitRGBGroup groupRGB = new WBGraphInitRGBGroup()
            {
                value = new GraphValueMinMaxInterval(wbInitGraphParam.rgb.Min, wbInitGraphParam.rgb.Max, wbInitGraphParam.rgb.Interval)
            };

            WBGraphInit wbGraphInit = new WBGraphInit();
            // Slot 0 carries the white-balance curve with its axes, slot 1 the RGB range.
            wbGraphInit.initValue[0] = groupWB;
            wbGraphInit.initValue[1] = groupRGB;

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getWbInitGraphInfo", wbGraphInit.Serialize()));
        }

        public void GetGammaGain()
        {
            int value = 0;
            // Expert monitors read gamma through a separate control call; the reply uses the
            // invariant culture so the digits do not depend on the TV's locale.
            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                value = picQulityCtrl.GetGammaForExpertMonitor();
            }
            else
            {
                value = picQulityCtrl.GetGamma();
            }

            FSLogger.Error($"GetGammaGain: {value}");
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getGammaGain", value.ToString(CultureInfo.InvariantCulture)));
        }

        public void SetGammaGain(string value)
        {
            FSLogger.Error($"SetGammaGain: {value}");
            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                // The string goes through CommonHelper.ToInt16 in both branches, and the ack
                // carries an empty payload rather than the value.
                picQulityCtrl.SetGammaForExpertMonitor(CommonHelper.ToInt16(value));
            }
            else
            {
                picQulityCtrl.SetGamma(CommonHelper.ToInt16(value));
            }

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setGammaGain", ""));
        }

        public void Set32pWb(string param, bool sendAck = true)
        {
            FSLogger.Error($"Set32pWb: {param}");
            // Expected format is "R,G,B/level/onOff", e.g. "5,-3,2/100/1"; Split returns at least
            // one element, so split[0] exists before the length check, and invalid input returns
            // without any reply.
            string[] split = param.Split('/');
            string[] wbRGB = split[0].Split(',');
            if (split.Length < 3 || wbRGB.Length < 3)
            {
                FSLogger.Error($"Set32pWb: invalid param {param}");
                return;
            }
            int red = CommonHelper.ToInt32(wbRGB[0]);
            int green = CommonHelper.ToInt32(wbRGB[1]);
            int blue = CommonHelper.ToInt32(wbRGB[2]);
            // Level 100 maps to interval 32; any other level is divided by 3 with truncation, so
            // 30 gives 10 and 50 gives 16.
            int interval = CommonHelper.ToInt32(split[1]) == 100 ? 32 : CommonHelper.ToInt32(split[1]) / 3;
            int onOff = CommonHelper.ToInt32(split[2]);

            // Any onOff other than 1 switches the 32-point white balance off and skips the channel
            // writes, but the original param is still acknowledged.
            picQulityCtrl.Set32pWhiteBalanceOnOff((onOff == 1) ? true : false);
            if (onOff == 1)
            {
                // Red, green and blue are written one channel at a time with a 100 ms pause after
                // each, so the call blocks its thread for about 300 ms.
                picQulityCtrl.Set32pWhiteBalanceByInterval(interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED, red);
                Thread.Sleep(100);
                picQulityCtrl.Set32pWhiteBalanceByInterval(interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN, green);
                Thread.Sleep(100);
                picQulityCtrl.Set32pWhiteBalanceByInterval(interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE, blue);
                Thread.Sleep(100);
            }

            // With sendAck false the change is applied but nothing is sent to the phone.
            if (sendAck)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("set32pwb", param));
            }
        }

        public void Set32pWbMatrix(string param, bool sendAck = true)
        {
            FSLogger.Error($"Set32pWbMatrix: {param}");
            // Format here is "R,G,B/flag/level", with the level in the third field instead of the
            // second; the same 100-to-32, otherwise divide-by-3 rule applies.
            string[] split = param.Split('/');
            string[] wbRGB = split[0].Split(',');
            if (split.Length < 3 || wbRGB.Length < 3)
            {
                FSLogger.Error($"Set32pWbMatrix: invalid param {param}");
                return;
            }
            m_MakeOSDMatrixOFlag = CommonHelper.ToInt32(split[1]);
            int interval = CommonHelper.ToInt32(split[2]) == 100 ? 32 : CommonHelper.ToInt32(split[2]) / 3;

            int red = CommonHelper.ToInt32(wbRGB[0]);
            int green = CommonHelper.ToInt32(wbRGB[1]);
            int blue = CommonHelper.ToInt32(wbRGB[2]);

            // Unlike Set32pWb, white balance is always switched on and all three channels are
            // written.
            picQulityCtrl.Set32pWhiteBalanceOnOff(true);
            picQulityCtrl.Set32pWhiteBalanceByInterval(interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED, red);
            Thread.Sleep(100);
            picQulityCtrl.Set32pWhiteBalanceByInterval(interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN, green);
            Thread.Sleep(100);
            picQulityCtrl.Set32pWhiteBalanceByInterval(interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE, blue);
            Thread.Sleep(100);

            // Only flags from 1 to the row count of WBOSDRangeRGB record values, in row flag minus
            // 1, each channel stored with 51 added; flag 2 with R=-5 stores 46 in row 1, column 0.
            if (m_MakeOSDMatrixOFlag > 0 && m_MakeOSDMatrixOFlag <= WBOSDRangeRGB.GetLength(0))
            { // 1, 2, 3
                // 사용자 조앙기준 등록
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 0] = red + 51;
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 1] = green + 51;
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 2] = blue + 51;
            }

            if (sendAck)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("set32pwbmatrix", param));
            }
        }

        public void SetTargetPictureMode(string param)
        {
            FSLogger.Error($"SetTargetPictureMode: {param}");

            // Matching ignores case, so "Custom1" selects CUSTOM_1; any other string resets the
            // mode to NONE, and the original param is echoed either way.
            switch (param.ToLowerInvariant())
            {
                case "custom1":
                    Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode = TARGET_PICTURE_MODE.CUSTOM_1;
                    break;
                case "custom2":
                    Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode = TARGET_PICTURE_MODE.CUSTOM_2;
                    break;
                default:
                    Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode = TARGET_PICTURE_MODE.NONE;
                    break;
            }

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setTargetPictureMode", param));
        }

        public void SetContrast(string param)
        {
            FSLogger.Error($"SetContrast: {param}");
            // Parsed with ToInt16 and applied with the EZCALAVOC_SAVE type; the ack echoes the raw
            // param string.
            picQulityCtrl.SetContrast(CommonHelper.ToInt16(param), ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setContrast", param));
        }

        public void SetSharpness(string param)
        {
            FSLogger.Error($"SetSharpness: {param}");
            picQulityCtrl.SetSharpness(CommonHelper.ToInt16(param), ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setSharpness", param));
        }

        public void SetSlowShutterSpeed(string param)
        {
            FSLogger.Error($"SetSlowShutterSpeed: {param}");
            // Only the exact lowercase "on" sets the flag; "ON" or any other text clears it, and
            // nothing else is changed here.
            isSlowShutterSpeed = param == "on" ? true : false;
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setSlowShutterSpeed", param));
        }
    }
}
