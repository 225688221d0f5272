/*
 * Handles mobile commands for calibration in this part of MSFCmdControl. It reports the stored
 * calibration matrices, drives the backlight and best-luminance search through LuminanceControl,
 * and turns camera RGB readings into xyY and colour temperature. It also shows MGA test patterns
 * with a matching colour tone, and gets or sets picture settings through picQulityCtrl. Almost
 * every method does its work and then replies through MSFCmdSender with a TvMsfMessage that
 * carries a command name and a payload. The RGB conversions share calibraionDataControl.MatrixInfo
 * and isSlowShutterSpeed, and the OSD path also reads and resets m_MakeOSDMatrixOFlag and
 * m_DefaultY.
 */
using System;
using System.Globalization;
using EzcalApp.Controls;
using EzcalApp.ExternalLib.AVOC;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Service.Multimedia;
using Newtonsoft.Json;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Service.MSF
{
internal partial class MSFCmdControl
{
    /// <summary>
    /// Builds one reply string with six groups separated by '/', and values inside a group
    /// separated by ','. The groups are 9 Matrix values in row order, 9 ReverseMatrix values, 3
    /// WhiteOffset, 3 GrayOffset, 15 MeasureRGB values (five rows of three) and 3 GrayGainShutter.
    /// Every number goes through plain ToString(), so it is formatted with the current culture,
    /// unlike the invariant-culture reply of ConvertRgbToXy.
    /// </summary>
    public void GetMatrix()
    {
        //Get MXW matrix value
        string msg = "" +
            calibraionDataControl.MatrixInfo.Matrix[0,0].ToString() + "," + calibraionDataControl.MatrixInfo.Matrix[0,1].ToString() + "," + calibraionDataControl.MatrixInfo.Matrix[0,2].ToString() + ","      //Matrix
            + calibraionDataControl.MatrixInfo.Matrix[1,0].ToString() + "," + calibraionDataControl.MatrixInfo.Matrix[1,1].ToString() + "," + calibraionDataControl.MatrixInfo.Matrix[1,2].ToString() + ","
            + calibraionDataControl.MatrixInfo.Matrix[2,0].ToString() + "," + calibraionDataControl.MatrixInfo.Matrix[2,1].ToString() + "," + calibraionDataControl.MatrixInfo.Matrix[2,2].ToString() + "/"
            + calibraionDataControl.MatrixInfo.ReverseMatrix[0,0].ToString() + "," + calibraionDataControl.MatrixInfo.ReverseMatrix[0,1].ToString() + "," + calibraionDataControl.MatrixInfo.ReverseMatrix[0,2].ToString() + ","  //Matrix^1
            + calibraionDataControl.MatrixInfo.ReverseMatrix[1,0].ToString() + "," + calibraionDataControl.MatrixInfo.ReverseMatrix[1,1].ToString() + "," + calibraionDataControl.MatrixInfo.ReverseMatrix[1,2].ToString() + ","
            + calibraionDataControl.MatrixInfo.ReverseMatrix[2,0].ToString() + "," + calibraionDataControl.MatrixInfo.ReverseMatrix[2,1].ToString() + "," + calibraionDataControl.MatrixInfo.ReverseMatrix[2,2].ToString() + "/"
            + calibraionDataControl.MatrixInfo.WhiteOffset[0].ToString() + "," + calibraionDataControl.MatrixInfo.WhiteOffset[1].ToString() + "," + calibraionDataControl.MatrixInfo.WhiteOffset[2].ToString() + "/" //WhiteOffset
            + calibraionDataControl.MatrixInfo.GrayOffset[0].ToString() + "," + calibraionDataControl.MatrixInfo.GrayOffset[1].ToString() + "," + calibraionDataControl.MatrixInfo.GrayOffset[2].ToString() + "/" //GrayOffset
            + calibraionDataControl.MatrixInfo.MeasureRGB[0,0].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[0,1].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[0,2].ToString() + ","      // R
            + calibraionDataControl.MatrixInfo.MeasureRGB[1,0].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[1,1].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[1,2].ToString() + ","
            + calibraionDataControl.MatrixInfo.MeasureRGB[2,0].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[2,1].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[2,2].ToString() + ","
            + calibraionDataControl.MatrixInfo.MeasureRGB[3,0].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[3,1].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[3,2].ToString() + ","
            + calibraionDataControl.MatrixInfo.MeasureRGB[4,0].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[4,1].ToString() + "," + calibraionDataControl.MatrixInfo.MeasureRGB[4,2].ToString() + "/"

            + calibraionDataControl.MatrixInfo.GrayGainShutter[0].ToString() + "," + calibraionDataControl.MatrixInfo.GrayGainShutter[1].ToString() + "," + calibraionDataControl.MatrixInfo.GrayGainShutter[2].ToString();

        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getmatrix", msg));
        FSLogger.Error("GetMatrix: " + msg);
    }

    /// <summary>
    /// Only "min", "max" and "current" change the display. "min" sets the backlight to 0, "max"
    /// sets it to the model's fmsInfo.backlightMax, and "current" reapplies the pattern and then
    /// the default backlight. Any other value changes nothing, but the param is still echoed under
    /// "setLuminanceBacklight".
    /// </summary>
    public void ShowPatternWithBacklight(string param)
    {
        if (param == "min")
        {
            Singleton<LuminanceControl>.GetInstance().SetBacklightWithDelay(0);
        }
        else if (param == "max")
        {
            Singleton<LuminanceControl>.GetInstance().SetBacklightWithDelay(Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.backlightMax);
        }
        else if (param == "current")
        {
            Singleton<LuminanceControl>.GetInstance().SetPattern();
            Singleton<LuminanceControl>.GetInstance().SetDefaultBacklightValue();
        }

        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setLuminanceBacklight", param));
    }

    /// <summary>
    /// The acknowledgement goes out before parsing, so the mobile gets "startFindLuminance" even
    /// when its parameters are bad. The expected param is four comma-separated numbers: delay,
    /// brightness range, offset and pattern peak brightness. For example, "2,10,0.5,1000" gives
    /// delay 2, range 10, offset 0.5 and peak 1000.
    /// </summary>
    public void StartFindBestLuminance(string param)
    {
        FSLogger.Error("StartFindBestLuminance");
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("startFindLuminance", param));

        BestLuminanceConfig configInfo = new BestLuminanceConfig();

        try
        {
            // The four-element array is replaced by the result of Split, so a param with fewer
            // than four fields throws IndexOutOfRangeException at the indexing below, which the
            // catch handles.
            string[] list = new string[4];
            list = param.Split(',');
            double findBestLuminanceDelay = CommonHelper.ToDouble(list[0]);
            double bestLuminanceBrightnessRange = CommonHelper.ToDouble(list[1]);
            double bestLuminanceOffset = CommonHelper.ToDouble(list[2]);
            double patternPeakBright = CommonHelper.ToDouble(list[3]);
            configInfo = new BestLuminanceConfig(findBestLuminanceDelay, bestLuminanceBrightnessRange, bestLuminanceOffset, patternPeakBright);
        }
        catch (Exception ex)
        {
            // After any parsing exception, configInfo keeps the default-constructed
            // BestLuminanceConfig, and Initialize below still runs with it.
            FSLogger.Exception(new Exception(string.Format("[SetLuminanceConfig] err: {0}", ex)));
        }

        Singleton<LuminanceControl>.GetInstance().Initialize(configInfo);
    }

    /// <summary>
    /// One step of the best-luminance search. The camera RGB in param is turned into luminance Y
    /// and checked by LuminanceControl against the configuration set by StartFindBestLuminance. The
    /// resulting report is sent back, and when the report says the current backlight is not the
    /// best, the next backlight is tried, so the mobile measures again and calls this method again.
    /// </summary>
    public void CheckBestLuminance(string param)
    {
        double y = ConvertLuminanceFromRGB(param);
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("checkBestLuminance", param));
        BestLuminanceReport report = Singleton<LuminanceControl>.GetInstance().CheckBestLuminance(y);
        string json = "";

        try
        {
            json = JsonConvert.SerializeObject(report);
        }
        catch (Exception ex)
        {
            // If serialization fails, the mobile gets ("Mobile", "ERROR") and the method returns
            // before the report is sent and before the next backlight step, so the search stops at
            // this step.
            FSLogger.Error(string.Format("Fail to SerializeObject. err: {0}", ex));
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
            return;
        }
        // There is a one-second pause before the report is sent, and another before the next
        // backlight is applied. Both block the calling thread.
        Thread.Sleep(1000);
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("reportBestLuminance", json));

        // JsonConvert serializes a null report as "null". A null report sends that text and does
        // not advance the backlight.
        if (report != null)
        {
            if (!report.isBestLuminance)
            {
                Thread.Sleep(1000);
                Singleton<LuminanceControl>.GetInstance().ProcessNextBacklight();
            }
        }
    }

    /// <summary>
    /// Replies with luminance Y as a current-culture number under "getLuminanceFromRGB". It then
    /// marks the search as not successful and sends a reportBestLuminance built from this Y, the
    /// current backlight and false. It reports a single reading without running the
    /// LuminanceControl check.
    /// </summary>
    public void GetLuminanceFromRGB(string param)
    {
        double y = ConvertLuminanceFromRGB(param);
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getLuminanceFromRGB", y.ToString()));

        int backlight = picQulityCtrl.GetBacklight();
        Thread.Sleep(1000);
        Singleton<LuminanceControl>.GetInstance().SetSuccessFindBestLuminance(false);
        BestLuminanceReport report = new BestLuminanceReport(y, backlight, false);
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("reportBestLuminance", JsonConvert.SerializeObject(report)));
    }

    /// <summary>
    /// Returns only the Y (luminance) component of the xyY result. param must hold at least three
    /// comma-separated values. When isSlowShutterSpeed is set, each channel is first multiplied by
    /// its GrayGainShutter factor. For example, "100,200,50" with gains 1.1, 1.0 and 0.9 becomes
    /// 110, 200 and 45 before conversion.
    /// </summary>
    public double ConvertLuminanceFromRGB(string param)
    {
        string[] rgb = param.Split(',');
        double[] num = new double[3];

        if (isSlowShutterSpeed)
        {
            num[0] = CommonHelper.ToDouble(rgb[0]) * calibraionDataControl.MatrixInfo.GrayGainShutter[0];
            num[1] = CommonHelper.ToDouble(rgb[1]) * calibraionDataControl.MatrixInfo.GrayGainShutter[1];
            num[2] = CommonHelper.ToDouble(rgb[2]) * calibraionDataControl.MatrixInfo.GrayGainShutter[2];
        }
        else
        {
            num[0] = CommonHelper.ToDouble(rgb[0]);
            num[1] = CommonHelper.ToDouble(rgb[1]);
            num[2] = CommonHelper.ToDouble(rgb[2]);
        }

        // The initial zeros are never read, because the out parameter replaces the array.
        double[] XYZ = new double[3] { 0, 0, 0 };

        ConvertHelper.RGBtoXYZ_WithWhiteAndGrayCalGain(num, out XYZ);

        double[] xyY = new double[3];

        ConvertHelper.XYZToxyY(XYZ, out xyY);

        return xyY[2];
    }

    /// <summary>
    /// Runs the same gain, XYZ and xyY pipeline as ConvertLuminanceFromRGB, but returns all three
    /// components as an XYY instead of only Y.
    /// </summary>
    public XYY ConvertRgb2xyY(string param)
    {
        string[] rgb = param.Split(',');
        double[] num = new double[3];

        if (isSlowShutterSpeed)
        {
            num[0] = CommonHelper.ToDouble(rgb[0]) * calibraionDataControl.MatrixInfo.GrayGainShutter[0];
            num[1] = CommonHelper.ToDouble(rgb[1]) * calibraionDataControl.MatrixInfo.GrayGainShutter[1];
            num[2] = CommonHelper.ToDouble(rgb[2]) * calibraionDataControl.MatrixInfo.GrayGainShutter[2];
        }
        else
        {
            num[0] = CommonHelper.ToDouble(rgb[0]);
            num[1] = CommonHelper.ToDouble(rgb[1]);
            num[2] = CommonHelper.ToDouble(rgb[2]);
        }

        double[] XYZ = new double[3] { 0, 0, 0 };
        ConvertHelper.RGBtoXYZ_WithWhiteAndGrayCalGain(num, out XYZ);

        double[] xyY = new double[3];
        ConvertHelper.XYZToxyY(XYZ, out xyY);

        return new XYY(xyY[0], xyY[1], xyY[2]);
    }

    /// <summary>
    /// Converts one camera RGB reading to chromaticity, luminance and CCT. It updates the on-screen
    /// debug message and replies to the mobile under either "createosdmatrix" or "convertrgbtoxy",
    /// chosen by createOSD. With createOSD set, the reading also feeds the OSD matrix step that
    /// m_MakeOSDMatrixOFlag tracks.
    /// </summary>
    public void ConvertRgbToXy(string param, bool createOSD)
    {
        FSLogger.Error(String.Format("ConvertRgbToXy: {0}, createOSD: {1}", param, createOSD), "ConvertRgbToXy");
        string[] rgb = param.Split(',');
        double[] num = new double[3];

        if (isSlowShutterSpeed)
        {
            num[0] = CommonHelper.ToDouble(rgb[0]) * calibraionDataControl.MatrixInfo.GrayGainShutter[0];
            num[1] = CommonHelper.ToDouble(rgb[1]) * calibraionDataControl.MatrixInfo.GrayGainShutter[1];
            num[2] = CommonHelper.ToDouble(rgb[2]) * calibraionDataControl.MatrixInfo.GrayGainShutter[2];
        }
        else
        {
            num[0] = CommonHelper.ToDouble(rgb[0]);
            num[1] = CommonHelper.ToDouble(rgb[1]);
            num[2] = CommonHelper.ToDouble(rgb[2]);
        }

        double[] XYZ = new double[3] { 0, 0, 0 };
        ConvertHelper.RGBtoXYZ_WithWhiteAndGrayCalGain(num, out XYZ);

        double[] xyY = new double[3];
        ConvertHelper.XYZToxyY(XYZ, out xyY);

        // This second conversion applies Matrix and WhiteOffset directly to the unscaled RGB, with
        // no shutter gain. Of its results, only z and dSum reach the log and the reply, because X,
        // Z, x, y and Y are replaced below by the helper's values. If dSum is 0, these divisions
        // give NaN or infinity rather than throwing.
        double X = calibraionDataControl.MatrixInfo.Matrix[0, 0] * CommonHelper.ToDouble(rgb[0]) * calibraionDataControl.MatrixInfo.WhiteOffset[0] + calibraionDataControl.MatrixInfo.Matrix[0, 1] * CommonHelper.ToDouble(rgb[1]) * calibraionDataControl.MatrixInfo.WhiteOffset[1] + calibraionDataControl.MatrixInfo.Matrix[0, 2] * CommonHelper.ToDouble(rgb[2]) * calibraionDataControl.MatrixInfo.WhiteOffset[2];
        double Y = calibraionDataControl.MatrixInfo.Matrix[1, 0] * CommonHelper.ToDouble(rgb[0]) * calibraionDataControl.MatrixInfo.WhiteOffset[0] + calibraionDataControl.MatrixInfo.Matrix[1, 1] * CommonHelper.ToDouble(rgb[1]) * calibraionDataControl.MatrixInfo.WhiteOffset[1] + calibraionDataControl.MatrixInfo.Matrix[1, 2] * CommonHelper.ToDouble(rgb[2]) * calibraionDataControl.MatrixInfo.WhiteOffset[2];
        double Z = calibraionDataControl.MatrixInfo.Matrix[2, 0] * CommonHelper.ToDouble(rgb[0]) * calibraionDataControl.MatrixInfo.WhiteOffset[0] + calibraionDataControl.MatrixInfo.Matrix[2, 1] * CommonHelper.ToDouble(rgb[1]) * calibraionDataControl.MatrixInfo.WhiteOffset[1] + calibraionDataControl.MatrixInfo.Matrix[2, 2] * CommonHelper.ToDouble(rgb[2]) * calibraionDataControl.MatrixInfo.WhiteOffset[2];
        double dSum = X + Y + Z;
        double x = X / dSum;
        double y = Y / dSum;
        double z = Z / dSum;

        // From here on, X and Z come from the helper's XYZ, and x, y and Y come from its xyY. The
        // logged Y is therefore the xyY luminance, which ConvertLuminanceFromRGB would also return
        // for the same input.
        X = XYZ[0];
        Z = XYZ[2];

        x = xyY[0];
        y = xyY[1];
        Y = xyY[2];
        FSLogger.Error(string.Format("[xyz: {0}, {1}, {2}] [XYZ: {3}, {4}, {5}] [sumXYZ: {6}] [isSlowShutterSpeed: {7}]", x, y, z, X, Y, Z, dSum.ToString(), isSlowShutterSpeed), "ConvertRgbToXy");
        FSLogger.Error("[Offset:" + calibraionDataControl.MatrixInfo.WhiteOffset[0].ToString() + "," + calibraionDataControl.MatrixInfo.WhiteOffset[1].ToString() + "," + calibraionDataControl.MatrixInfo.WhiteOffset[2].ToString() + "]" + m_MakeOSDMatrixOFlag.ToString(), "ConvertRgbToXy");

        // The CCT is computed from the helper's chromaticity. The debug overlay gets that xyY, the
        // possibly gain-scaled RGB in num, and the CCT.
        double cct = ColorMathHelper.CCT(x, y);
        Singleton<ViewControl>.GetInstance().UpdateCameraDebugMsg(new XYY(x, y, Y), new RGB(num[0], num[1], num[2]), cct);

        // The reply is "x,y,z,Y,cct" as comma-separated numbers formatted with the invariant
        // culture.
        string msg = x.ToString(CultureInfo.InvariantCulture) + "," + y.ToString(CultureInfo.InvariantCulture) + "," + z.ToString(CultureInfo.InvariantCulture) + "," + Y.ToString(CultureInfo.InvariantCulture) + "," + cct.ToString(CultureInfo.InvariantCulture);
        // In OSD mode, PrepareOsdMatrix receives the current step flag along with this reading. If
        // the flag is 3 after that call, this reading's Y is kept as m_DefaultY and the flag goes
        // back to 0 for the next round.
        if (createOSD)
        {
            PrepareOsdMatrix(m_MakeOSDMatrixOFlag, x, y, Y);
            if (m_MakeOSDMatrixOFlag == 3)
            {
                m_DefaultY = Y;
                m_MakeOSDMatrixOFlag = 0;
            }

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("createosdmatrix", msg));
        }
        else
        {
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("convertrgbtoxy", msg));
        }
    }

    /// <summary>
    /// param is ignored. The reply is the ToString() of whatever GetSensorControlMode returns.
    /// </summary>
    public void GetSensorControlMode(string param)
    {
        string strsensorControlMode = picQulityCtrl.GetSensorControlMode().ToString();
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getSensorControlMode", strsensorControlMode));
        FSLogger.Error("GetSensorControlMode: " + strsensorControlMode);
    }

    /// <summary>
    /// param is converted to an int before it is applied. The original string is echoed back
    /// unchanged.
    /// </summary>
    public void SetSensorControlMode(string param)
    {
        FSLogger.Error("SetSensorControlMode: " + param);
        picQulityCtrl.SetSensorControlMode(CommonHelper.ToInt32(param));
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setSensorControlMode", param));
    }

    /// <summary>
    /// Accepts two forms of param. "COLOR,level" picks the colour and level directly and leaves
    /// colour tone alone; for example, "red,50" shows Red at level 50. A bare colour name instead
    /// looks up the MGA targets, applies a matching colour tone or temperature, and takes the level
    /// from the targets. In both forms, an unknown colour resolves to Off, which hides the pattern.
    /// </summary>
    public void ShowMGAPattern(string cmd, string param, bool skipSendAck = false)
    {
        int ie_color = 0;
        int ie = 0;
        if (param.Contains(","))
        {
            string[] s = param.Split(',');
            // Only the first two fields are used. A second field is required whenever a comma is
            // present, because s[1] is read without a check.
            ie = CommonHelper.ToInt32(s[1]);

            switch (s[0].ToUpperInvariant())
            {
                case "OFF": ie_color = (int)MGA_Color.Off; break;
                case "RED": ie_color = (int)MGA_Color.Red; break;
                case "GREEN": ie_color = (int)MGA_Color.Green; break;
                case "BLUE": ie_color = (int)MGA_Color.Blue; break;
                case "WHITE": ie_color = (int)MGA_Color.White; break;
                case "BLACK": ie_color = (int)MGA_Color.Black; break;
                default: ie_color = (int)MGA_Color.Off; break;
            }
        }
        else
        {
            // mtg may be null when no targets are available, and each case below falls back to a
            // fixed tone in that case. The three settings start at sentinels (null, -1 and
            // INVALID) that mean "not chosen", so only a setting that a case assigns is applied
            // later.
            MgaTargetGroup mtg = Singleton<BasicInfoManager>.GetInstance().GetMgaTargetInfoGroup();
            string colorTone = null;
            int colorTemp = -1;
            avoc_color_temperature_expert_monitor_e colorTempExpert = avoc_color_temperature_expert_monitor_e.AVOC_COLOR_TEMPERATURE_INVALID;

            switch (param.ToUpperInvariant())
            {
                // RED, GREEN and BLUE all read colortone.rgb. A numeric value is treated as a
                // colour temperature and mapped to an expert-monitor enum on professional
                // monitors, or to an index otherwise. Any other text is used as a colour tone
                // name, and "COOL" is used when no targets exist.
                case "RED":
                    if (mtg != null && mtg.colortone != null)
                    {
                        if (CommonHelper.IsNumber(mtg.colortone.rgb))
                        {
                            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                            {
                                colorTempExpert = CommonHelper.ConvertColorTemptureToIndexForExpertMonitor(mtg.colortone.rgb);
                            }
                            else
                            {
                                colorTemp = CommonHelper.ConvertColorTemptureToIndex(mtg.colortone.rgb);
                            }
                        }
                        else
                        {
                            colorTone = mtg.colortone.rgb;
                        }
                    }
                    else
                    {
                        colorTone = "COOL";
                    }
                    break;

                case "GREEN":
                    if (mtg != null && mtg.colortone != null)
                    {
                        if (CommonHelper.IsNumber(mtg.colortone.rgb))
                        {
                            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                            {
                                colorTempExpert = CommonHelper.ConvertColorTemptureToIndexForExpertMonitor(mtg.colortone.rgb);
                            }
                            else
                            {
                                colorTemp = CommonHelper.ConvertColorTemptureToIndex(mtg.colortone.rgb);
                            }
                        }
                        else
                        {
                            colorTone = mtg.colortone.rgb;
                        }
                    }
                    else
                    {
                        colorTone = "COOL";
                    }
                    break;

                case "BLUE":
                    if (mtg != null && mtg.colortone != null)
                    {
                        if (CommonHelper.IsNumber(mtg.colortone.rgb))
                        {
                            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                            {
                                colorTempExpert = CommonHelper.ConvertColorTemptureToIndexForExpertMonitor(mtg.colortone.rgb);
                            }
                            else
                            {
                                colorTemp = CommonHelper.ConvertColorTemptureToIndex(mtg.colortone.rgb);
                            }
                        }
                        else
                        {
                            colorTone = mtg.colortone.rgb;
                        }
                    }
                    else
                    {
                        colorTone = "COOL";
                    }
                    break;

                // WHITE reads colortone.white in the same way, but falls back to "WARM2" instead
                // of "COOL".
                case "WHITE":
                    if (mtg != null && mtg.colortone != null)
                    {
                        if (CommonHelper.IsNumber(mtg.colortone.white))
                        {
                            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                            {
                                colorTempExpert = CommonHelper.ConvertColorTemptureToIndexForExpertMonitor(mtg.colortone.white);
                            }
                            else
                            {
                                colorTemp = CommonHelper.ConvertColorTemptureToIndex(mtg.colortone.white);
                            }
                        }
                        else
                        {
                            colorTone = mtg.colortone.white;
                        }
                    }
                    else
                    {
                        colorTone = "WARM2";
                    }
                    break;

                // GRAY reads colortone.gray and also falls back to "WARM2".
                case "GRAY":
                    if (mtg != null && mtg.colortone != null)
                    {
                        if (CommonHelper.IsNumber(mtg.colortone.gray))
                        {
                            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                            {
                                colorTempExpert = CommonHelper.ConvertColorTemptureToIndexForExpertMonitor(mtg.colortone.gray);
                            }
                            else
                            {
                                colorTemp = CommonHelper.ConvertColorTemptureToIndex(mtg.colortone.gray);
                            }
                        }
                        else
                        {
                            colorTone = mtg.colortone.gray;
                        }
                    }
                    else
                    {
                        colorTone = "WARM2";
                    }
                    break;

                // "OFF" and unknown names land here, so no tone or temperature is chosen for them.
                default:
                    ie_color = (int)MGA_Color.Off;
                    break;
            }

            // Each case above assigns at most one of the three settings, so at most one of these
            // calls runs for a given name.
            if (colorTone != null)
            {
                picQulityCtrl.SetColorTone(colorTone, false);
            }
            if (colorTemp != -1)
            {
                picQulityCtrl.SetColorTemperature(colorTemp);
            }
            if (colorTempExpert != avoc_color_temperature_expert_monitor_e.AVOC_COLOR_TEMPERATURE_INVALID)
            {
                picQulityCtrl.SetColorTemperatureForExpertMonitor(colorTempExpert);
            }

            // A second pass over the same name picks the pattern colour and level. Red, green and
            // blue use ire.rgb, white uses ire.white and gray uses ire.gray. Without targets the
            // level is 100, except gray, which gets 20.
            switch (param.ToUpperInvariant())
            {
                case "OFF":
                    ie_color = (int)MGA_Color.Off;
                    ie = 0;
                    break;

                case "RED":
                    ie_color = (int)MGA_Color.Red;
                    ie = (mtg != null) ? mtg.ire.rgb : 100;
                    break;
                case "GREEN":
                    ie_color = (int)MGA_Color.Green;
                    ie = (mtg != null) ? mtg.ire.rgb : 100;
                    break;
                case "BLUE":
                    ie_color = (int)MGA_Color.Blue;
                    ie = (mtg != null) ? mtg.ire.rgb : 100;
                    break;
                case "WHITE":
                    ie_color = (int)MGA_Color.White;
                    ie = (mtg != null) ? mtg.ire.white : 100;
                    break;
                case "GRAY":
                    ie_color = (int)MGA_Color.White; // PT850-33 , gray not available error on TV.
                    ie = (mtg != null) ? mtg.ire.gray : 20;
                    break;
                default: ie_color = (int)MGA_Color.Off; break;
            }
        }

        // Off hides the pattern and skips the video check. Any other colour is applied together
        // with its level.
        if (ie_color == (int)MGA_Color.Off)
        {
            HideMgaPattern();
        }
        else
        {
            picQulityCtrl.SetMGAPattern(ie_color, ie);
            FSLogger.Error("ShowMGAPattern: color:" + ie_color.ToString() + "/lux:" + ie.ToString());

            try
            {
                // When no video is playing, a callback posted through FSEventManager shows the
                // "black_v" resource in the movie layout at 1.0. Exceptions from the check or from
                // posting are only logged, so the acknowledgement below still goes out.
                if (Singleton<MultimediaManager>.GetInstance().IsShowVideo() == false)
                {
                    FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(o =>
                    {
                        var black = Singleton<ResourceCtrl>.GetInstance().GetResource("black_v");
                        Singleton<ViewControl>.GetInstance().ShowMovieLayout(black, 1.0, false);
                    }), new FSEventManager.Object(this));
                }
            }
            catch (Exception er)
            {
                FSLogger.Error("ShowMGAPattern err: " + er.Message);
            }
        }

        // The acknowledgement echoes the caller's cmd with the original param. A null cmd or
        // skipSendAck set to true suppresses it, so callers that drive the pattern internally can
        // avoid sending a reply.
        if (cmd != null)
        {
            if (skipSendAck == false)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage(cmd, param));
            }
        }
    }


    /// <summary>
    /// Passes the status string through unchanged and echoes it under "setCalibrationStatus".
    /// </summary>
    public void SetCalibrationStatus(string param)
    {
        FSLogger.Error("SetCalibrationStatus: " + param);
        picQulityCtrl.SetCalibrationStatus(param);
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setCalibrationStatus", param));
    }

    /// <summary>
    /// param is only logged. The reply carries the status read back from picQulityCtrl.
    /// </summary>
    public void GetCalibrationStatus(string param)
    {
        FSLogger.Error("GetCalibrationStatus: " + param);
        string status = picQulityCtrl.GetCalibrationStatus();
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getCalibrationStatus", status));
    }

    /// <summary>
    /// Passes the gamma type string through unchanged and echoes it under "setGammaType".
    /// </summary>
    public void SetGammaType(string param)
    {
        picQulityCtrl.SetGammaType(param);
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setGammaType", param));
    }

    /// <summary>
    /// param is ignored, and the reply is the current gamma type.
    /// </summary>
    public void GetGammaType(string param)
    {
        string gammaType = picQulityCtrl.GetGammaType();
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getGammaType", gammaType));
    }

    /// <summary>
    /// The reply command is "setLocalDimmingMode", not a name built from "Status". The mobile side
    /// matches on this string.
    /// </summary>
    public void SetLocalDimmingStatus(string param)
    {
        FSLogger.Error("SetLocalDimmingStatus: " + param);
        picQulityCtrl.SetLocaldimming(param);
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setLocalDimmingMode", param));
    }

    /// <summary>
    /// param is only logged. The reply, under "getLocalDimmingMode", is the value read from
    /// picQulityCtrl.
    /// </summary>
    public void GetLocalDimmingStatus(string param)
    {
        FSLogger.Error("GetLocalDimmingStatus: " + param);
        string Localmode = picQulityCtrl.GetLocaldimming();
        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getLocalDimmingMode", Localmode));
    }
}
}
