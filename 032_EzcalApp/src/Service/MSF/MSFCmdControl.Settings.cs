/*
 * Handles commands from the mobile calibration client for the partial class MSFCmdControl. Each
 * method applies a setting or reads a value through picQulityCtrl, the calibration data holder or
 * a singleton manager, then answers with a TvMsfMessage through MSFCmdSender, usually named after
 * the command. State shared with the rest of the class includes calibraionDataControl,
 * picQulityCtrl, m_MakeOSDMatrixOFlag, m_DefaultY and isSlowShutterSpeed. Several handlers depend
 * on step order inside them: PrepareMakeMatrix switches picture mode and waits before it resets
 * the picture, and SetCalibrationMode stores the mode before it opens a report.
 */
using System;
using EzcalApp.Configs;
using EzcalApp.Controls;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.ExternalLib;
using EzcalApp.Models;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using EzcalApp.ExternalLib.AVOC;
using AvocPictureModee = Tizen.TV.System.Avoc.LibavocEnum.AvocPictureModee;

namespace EzcalApp.Service.MSF
{
    partial class MSFCmdControl
    {
        /// <summary>
        /// Set calibraton mode.
        /// </summary>
        /// <param name="value">Calibraton mode</param>
        public void SetCalibrationMode(string value)
        {
            FSLogger.Error($"SetCalibrationMode. value: {value}");
            // The mode starts as NONE, so any string the switch does not match leaves NONE in
            // place.
            var mode = Enums.CALIBRATION_MODE.NONE;
            // Refer to Calibraion Mode
            switch (value)
            {
                // Matching is exact and case-sensitive, so "Basic" falls to the default branch,
                // for example, while "professional_hdr" maps to PROFESSIONAL_HDR.
                case "basic":
                    mode = Enums.CALIBRATION_MODE.BASIC;
                    break;
                case "professional":
                    mode = Enums.CALIBRATION_MODE.PROFESSIONAL;
                    break;
                case "professional_hdr":
                    mode = Enums.CALIBRATION_MODE.PROFESSIONAL_HDR;
                    break;
                case "custom_adjust":
                    mode = Enums.CALIBRATION_MODE.CUSTOM_ADJUST;
                    break;
                case "custom_measure":
                    mode = Enums.CALIBRATION_MODE.CUSTOM_MEASURE;
                    break;
                default:
                    FSLogger.Error($"invalid mode. value: {value}");
                    break;
            }
            // The mode is stored even when it is NONE, so an unrecognized value replaces any mode
            // set by an earlier call.
            calibraionDataControl.CalibrationMode = mode;
            // Each calibration writes its report (ReportManager): a new file for the mode.
            if (mode != Enums.CALIBRATION_MODE.NONE)
            {
                // A report is opened only for a recognized mode, and it uses the raw command
                // string both to create the file and to set its description.
                Singleton<ReportManager>.GetInstance().CreateReportFile(value);
                Singleton<ReportManager>.GetInstance().SetDescription(value);
            }
            // The reply goes out for every input and echoes the raw value, including a value the
            // switch rejected.
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setCalibrationMode", value));
        }

        /// <summary>
        /// Prepare Make Matrix.
        /// </summary>
        public void PrepareMakeMatrix()
        {
            FSLogger.Error("PrepareMakeMatrix");
            // The home screen is hidden and the "black_v" resource is shown as a movie layout
            // before any picture setting changes.
            Singleton<TvCommonControl>.GetInstance().HideNewHome();
            Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"), 1d, false);
            var infoManager = Singleton<BasicInfoManager>.GetInstance();
            // LFD devices keep their current picture mode, but the pattern, the reset and the
            // later steps still run for them.
            if (infoManager.IsLFD())
            {
                FSLogger.Error($"Skip set pictureMode.");
            }
            else
            {
                // Non-monitor devices get DEFAULT. A professional monitor gets EXPERT_MONITOR, and
                // any other monitor gets PROFESSIONAL.
                var pictureMode = AvocPictureModee.AVOC_PICTURE_MODE_DEFAULT;
                if (infoManager.IsMonitor())
                {
                    if (infoManager.IsProfessionalMonitor())
                    {
                        pictureMode = AvocPictureModee.AVOC_PICTURE_MODE_EXPERT_MONITOR;
                    }
                    else
                    {
                        pictureMode = AvocPictureModee.AVOC_PICTURE_MODE_PROFESSIONAL;
                    }
                }
                picQulityCtrl.SetPictureMode(pictureMode);
                // Blocks until the new mode has taken effect, so the pattern and reset that follow
                // act on the new mode rather than the old one.
                CommonHelper.WaitUntilPictureModeChanged(pictureMode);
            }
            // The pattern is set first and the picture is reset after it, in that order.
            picQulityCtrl.SetMGAPattern(4, 10);
            picQulityCtrl.PictureReset();
            // This check is separate from the LFD branch. For professional monitors, color space,
            // backlight, contrast and sharpness are applied with NO_SAVE, together with gamma.
            if (infoManager.IsProfessionalMonitor())
            {
                picQulityCtrl.SetColorSpace("NATIVE");
                // The backlight goes to the device's own maximum, taken from fmsInfo.
                picQulityCtrl.SetBacklight(infoManager.BasicInfo.fmsInfo.backlightMax, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
                picQulityCtrl.SetGammaForExpertMonitor(2);
                picQulityCtrl.SetContrast(50, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
                picQulityCtrl.SetSharpness(10, avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            }
            //Set flag
            Singleton<LuminanceControl>.GetInstance().SetSuccessFindBestLuminance(false);
            // Inform the prepare is complete.
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("prepareMakeMatrix", ""));
        }

        /// <summary>
        /// Response SetMGATargetInfo.
        /// </summary>
        /// <param name="value">MGATargetInfo json.</param>
        public void SetMgaTargetInfo(object value)
        {
            MgaTargetInfo mgaTargetInfo;
            try
            {
                // The dynamic value goes to the constructor. Any exception it throws is caught, so
                // bad input never reaches BasicInfoManager.
                mgaTargetInfo = new MgaTargetInfo((dynamic)value);
            }
            catch(Exception e)
            {
                FSLogger.Error($"Fail parse json. err: {e.Message}");
                // On a parse failure the reply is the command "Mobile" with payload "ERROR", and
                // setMgaTargetInfo is not sent.
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                return;
            }
            // The target info is stored only after parsing succeeds, and only then is the
            // acknowledgement sent.
            Singleton<BasicInfoManager>.GetInstance().SetMgaTargetInfo(mgaTargetInfo);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setMgaTargetInfo", ""));
        }

        /// <summary>
        /// Response SetUserSetting.
        /// </summary>
        public void SetUserSetting(object value)
        {
            FSLogger.Error($"SetUserSetting: {value}");
            // No try block wraps this method, so an exception from building the JObject or reading
            // entries leaves to the caller and no reply is sent.
            var jsonObject = new Newtonsoft.Json.Linq.JObject((dynamic)value);
            // dynamicRange is always set to "sdr", and only the entries under the "SDR" key are
            // read.
            Singleton<UserSetting>.GetInstance().dynamicRange = "sdr";
            foreach (var jtoken in jsonObject["SDR"])
            {
                string key = jtoken["key"].ToString();
                // Keys that match no case are ignored. A repeated key overwrites the earlier one,
                // so with two "Gamma" entries the last one wins.
                switch (key)
                {
                    case "Luminance":
                        Singleton<UserSetting>.GetInstance().luminance = jtoken["value"].ToString();
                        break;
                    case "Gamma":
                        Singleton<UserSetting>.GetInstance().gamma = jtoken["value"].ToString();
                        break;
                    case "ColorTemperature":
                        Singleton<UserSetting>.GetInstance().colorTemp = jtoken["value"].ToString();
                        break;
                    case "ColorSpace":
                        Singleton<UserSetting>.GetInstance().colorSpace = jtoken["value"].ToString();
                        break;
                    case "Pattern Size":
                        Singleton<UserSetting>.GetInstance().patternSize = jtoken["value"].ToString();
                        break;
                    case "Local Dimming":
                        Singleton<UserSetting>.GetInstance().localDimming = jtoken["value"].ToString();
                        break;
                }
            }
            // Dump runs only after every entry has been applied, followed by the acknowledgement.
            Singleton<UserSetting>.GetInstance().Dump();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setUserSetting", ""));
        }

        /// <summary>
        /// Response take picture performed.
        /// </summary>
        public void OnReceiveTakePicture(object value)
        {
            FSLogger.Error($"OnReceiveTakePicture : {value}");
            // The acknowledgement is sent before parsing, so a bad payload gives the client both
            // takePictureRet and a "Mobile"/"ERROR" message.
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("takePictureRet", ""));
            RGB avgRgb;
            try
            {
                // The payload is parsed into an average RGB and then passed to
                // MobileCameraControl; nothing is handed on if parsing fails.
                avgRgb = new RGB((dynamic)value);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail parse json. err: {e.Message}");
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                return;
            }
            Singleton<MobileCameraControl>.GetInstance().OnReceiveTakePicture(avgRgb);
        }

        /// <summary>
        /// Calculate OSD Matix And Send to mobile.
        /// </summary>
        public void CaculateOSDMatix(double[] dataxyY)
        {
            // Measurements are handled only when the power state is RESUME. Otherwise the method
            // returns without a reply and leaves the flag and m_DefaultY unchanged.
            if (Singleton<PowerManager>.GetInstance().PowerState != Enums.POWER_STATE.RESUME)
            {
                return; // Power off or before resume are not processed.
            }

            // dataxyY holds x, y and Y in that order. CCT is derived from the chromaticity x and
            // y, and only the log uses it.
            double x = dataxyY[0];
            double y = dataxyY[1];
            double Y = dataxyY[2];
            double CCT = ColorMathHelper.CCT(x, y);

            FSLogger.Error("[xyz:" + x.ToString() + "," + y.ToString() + "," + Y.ToString() + "," + CCT.ToString() + "]isSlowShutterSpeed:" + isSlowShutterSpeed.ToString());
            FSLogger.Error("[Offset:" + calibraionDataControl.MatrixInfo.WhiteOffset[0] + "," + calibraionDataControl.MatrixInfo.WhiteOffset[1] + "," + calibraionDataControl.MatrixInfo.WhiteOffset[2] + "]" + m_MakeOSDMatrixOFlag);
            // The flag is read again after PrepareOsdMatrix. When it equals 0x3, meaning both low
            // bits are set, the Y just measured becomes m_DefaultY and the flag goes back to 0.
            PrepareOsdMatrix(m_MakeOSDMatrixOFlag, x, y, Y);
            if (m_MakeOSDMatrixOFlag == 0x3)
            {
                m_DefaultY = Y;
                m_MakeOSDMatrixOFlag = 0x0;
            }
        }

        /// <summary>
        /// Set Picture Clarity.
        /// </summary>
        /// <param name="value">Picture Clarity Value</param>
        public void SetPictureClarity(string value)
        {
            // The clarity string goes straight to picQulityCtrl without checks, and an empty
            // acknowledgement follows.
            picQulityCtrl.SetPictureClarity(value);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setPictureClairy", ""));
        }

        /// <summary>
        /// Get Picture Clarity.
        /// </summary>
        public void GetPictureClarity()
        {
            // The reply carries the current clarity as picQulityCtrl returns it.
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getPictureClairy", picQulityCtrl.GetPictureClarity()));
        }

        /// <summary>
        /// Set Color Temperature.
        /// </summary>
        /// <param name="value">Color Temperature Value</param>
        public void SetColorTemperature(string value)
        {
            // Professional monitors use their own conversion to an expert-monitor enum index.
            // Other devices use a plain integer index.
            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                int colorTempIndex = (int)CommonHelper.ConvertColorTemptureToIndexForExpertMonitor(value);
                FSLogger.Error($"SetColorTemperatureForExpertMonitor: {value}K. colorTempIndex: {colorTempIndex}");
                // The integer index is cast to the expert-monitor enum, so it must be one of that
                // enum's values.
                picQulityCtrl.SetColorTemperatureForExpertMonitor((avoc_color_temperature_expert_monitor_e)colorTempIndex);
            }
            else
            {
                int colorTempIndex = CommonHelper.ConvertColorTemptureToIndex(value);
                FSLogger.Error($"SetColorTemperature: {value}K. colorTempIndex: {colorTempIndex}");
                picQulityCtrl.SetColorTemperature(colorTempIndex);
            }
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setColorTemperature", ""));
        }

        /// <summary>
        /// Get Color Temperature.
        /// </summary>
        public void GetColorTemperature()
        {
            // Reading the temperature always uses the non-expert index-to-string conversion, with
            // no professional-monitor branch.
            var temp = CommonHelper.ConvertColorTemptureToString(picQulityCtrl.GetColorTemperature());
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getColorTemperature", temp));
        }

        /// <summary>
        /// Set Color Space Mode.
        /// </summary>
        /// <param name="value">Color Space  Temperature Value</param>
        public void SetColorSpaceMode(string value)
        {
            // The reply echoes the requested value and does not read back the color space that was
            // applied.
            picQulityCtrl.SetColorSpace(value);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setColorSpaceMode", value));
        }

        /// <summary>
        /// Set Progress Bar.
        /// </summary>
        public void SetProgress(int progress, int max)
        {
            FSLogger.Error($"SetProgress. progress: {progress}, max: {max}");
            // The payload is a serialized Progress built from the current step and the maximum.
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setProgress", new Progress(progress, max).Serialize()));
        }

        /// <summary>
        /// Add Progress Bar.
        /// </summary>
        public void AddProgress(int progress)
        {
            FSLogger.Error($"AddProgress. progress: {progress}");
            // This uses the same command name as SetProgress, but the payload is only the number
            // as text, so 5 is sent as "5".
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setProgress", progress.ToString()));
        }

        /// <summary>
        /// Update measure step.
        /// </summary>
        public void UpdateMeasureStep(int step)
        {
            FSLogger.Error($"UpdateMeasureStep. step: {step}");
            // The step travels as plain decimal text.
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("updateMeasureStep", step.ToString()));
        }

        /// <summary>
        /// Send luminance info with json format.
        /// </summary>
        public void GetFmsLuminanceInfo()
        {
            FSLogger.Error("GetFmsLuminanceInfo");
            // Both values come from fmsInfo: default luminance first, then maximum luminance.
            var luminanceInfo = new FmsLuminacneInfo(Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.defaultLuminance, Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.maxLuminance);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getFmsLuminanceInfo", luminanceInfo.Serialize()));
        }

        /// <summary>
        /// Set Dicom mode.
        /// </summary>
        public void SetDicomMode(string value)
        {
            FSLogger.Error($"SetDicomMode");
            // DICOM mode is applied only on LFD devices. Other devices still receive the
            // acknowledgement, with no change made.
            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                // The string is converted with CommonHelper.ToInt16 before it is passed on.
                picQulityCtrl.SetDicomMode(CommonHelper.ToInt16(value));
            }
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setDicomMode", ""));
        }

        /// <summary>
        /// Set Server json data.
        /// </summary>
        /// <param name="value">Server json data.</param>
        public void SetServerJson(object value)
        {
            FSLogger.Error($"SetServerJson");
            // Nothing catches exceptions here, so a failure in GenerateServerJsonData propagates
            // and setServerJson is not sent.
            Singleton<ServerJsonDataControl>.GetInstance().GenerateServerJsonData((dynamic)value);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setServerJson", ""));
        }

        /// <summary>
        /// Get App version.
        /// </summary>
        public void GetAppVersion()
        {
            // The version comes from the cached BasicInfo and is sent unchanged.
            var version = Singleton<BasicInfoManager>.GetInstance().BasicInfo.version;
            FSLogger.Error($"GetAppVersion. version: {version}");
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getAppVersion", version));
        }

        /// <summary>
        /// Set TargetXYY.
        /// </summary>
        /// <param name="value">TargetMathParam</param>
        public void GetTargetXYY(object value)
        {
            FSLogger.Error($"GetTargetXYY. value: {value}");
            // The incoming value is wrapped in TargetMathParam, and the helper returns the result
            // through an out parameter, which is serialized as the reply.
            var param = new TargetMathParam((dynamic)value);
            XYY targetXYY;
            TargetMathHelper.CalculateTargetXYY(param, out targetXYY);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getTargetXYY", targetXYY.Serialize()));
        }

        /// <summary>
        /// Show Scaler Pattern.
        /// </summary>
        public void ShowScalerPattern(string value)
        {
            FSLogger.Error($"ShowScalerPattern. value: {value}");

            // The value goes to picQulityCtrl unchanged, and the reply is empty.
            picQulityCtrl.ShowScalerPattern(value);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showScalerPattern", ""));
        }

        /// <summary>
        /// Hide Scaler Pattern.
        /// </summary>
        public void HideScalerPattern()
        {
            FSLogger.Error($"HideScalerPattern.");

            // Hiding takes no argument, and the acknowledgement follows right away.
            picQulityCtrl.HideScalerPattern();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("hideScalerPattern", ""));
        }

        /// <summary>
        /// Splits the value on '/' and passes every part to picQulityCtrl, so "a/b/c" yields three
        /// parts. The finally block acknowledges every call, including early returns and failures.
        /// </summary>
        public void SetTDDG(string value)
        {
            try
            {
                string[] parts = value?.Split('/');
                // A null value returns here, but the finally block still sends setTDDG.
                if (parts == null || parts.Length == 0)
                {
                    return;
                }

                picQulityCtrl.SetTDDG(parts);
            }
            catch (Exception e)
            {
                // Release images record only the error message. Other images log it through
                // FSLogger.Exception.
                if (Singleton<EzcalConfig>.GetInstance().ImageType == Enums.IMAGE_TYPE.RELEASE)
                {
                    FSLogger.Error($"Fail SetTDDG. err: {e.Message}");
                }
                else
                {
                    FSLogger.Exception(new Exception($"Fail SetTDDG. err: {e.Message}"));
                }
            }
            finally
            {
                // The acknowledgement carries no status, so the client cannot tell success from
                // failure.
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setTDDG", ""));
            }
        }
    }
}
