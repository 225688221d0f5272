/*
 * Handles requests from the mobile device during a calibration session. It parses slash- and
 * comma-separated parameters or JSON payloads, then applies colour space, backlight and
 * medical-mode settings through picQulityCtrl or hands work to other singletons. Most handlers end
 * by sending a TvMsfMessage through the MSFCmdSender singleton that echoes the command name with a
 * result, or a "Mobile"/"ERROR" message when input is rejected. Session state is shared through
 * calibraionDataControl and through WBOSDRangeRGB and m_MakeOSDMatrixOFlag. SetMedicalData writes
 * ObbevanData.json, and AdjustResult renames it to and from a ".back" copy, which switches medical
 * mode off and on.
 */
using System;
using EzcalApp.Configs;
using static EzcalApp.Configs.Enums;
using EzcalApp.Controls;
using EzcalApp.ExternalLib.AVOC;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Service.TVServcie;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

namespace EzcalApp.Service.MSF
{
    /// <summary>
    /// Class to responsible command from TV to Mobile device
    /// </summary>
    internal partial class MSFCmdControl
    {
        /// <summary>
        /// Expects "r,g,b/COLOR". For example, "255,0,128/cyan" splits into ["255,0,128", "cyan"],
        /// the colour upper-cases to CYAN, which gives index 4, and the RGB triple is written as
        /// the custom value for index 4. When sendAck is false, no reply is sent at all, not even
        /// on error.
        /// </summary>
        public void SetColorSpace(string param, bool sendAck = true)
        {
            FSLogger.Error("SetColorSpace: " + param);
            string[] param1 = param.Split("/");
            string[] param2 = param1[0].Split(",");
            // Split never returns an empty array, so a string with no "/" gives param1.Length == 1
            // and is rejected here before param1[1] is read.
            if (param1.Length < 2 || param2.Length < 3)
            {
                FSLogger.Error("SetColorSpace: invalid param " + param);
                if (sendAck)
                {
                    Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                }
                return;
            }
            string param3 = param1[1].ToUpperInvariant(); //R,G,B,C Y,M

            // The int-to-byte cast keeps only the low 8 bits when the default unchecked context
            // applies, so a component of 300 becomes 44 instead of failing.
            byte red = (byte)CommonHelper.ToInt32(param2[0]);
            byte green = (byte)CommonHelper.ToInt32(param2[1]);
            byte blue = (byte)CommonHelper.ToInt32(param2[2]);
            int colorindex = 0;
            switch (param3)
            {
                case "RED":
                    colorindex = 0;
                    break;
                case "GREEN":
                    colorindex = 1;
                    break;
                case "BLUE":
                    colorindex = 2;
                    break;
                case "YELLOW":
                    colorindex = 3;
                    break;
                case "CYAN":
                    colorindex = 4;
                    break;
                case "MAGENTA":
                    colorindex = 5;
                    break;
                // An unrecognised colour name silently falls back to index 0, the same as RED.
                default:
                    colorindex = 0;
                    break;
            };

            avoc_tpt_rgb_s param4;
            param4.red = red;
            param4.green = green;
            param4.blue = blue;

            picQulityCtrl.SetColorSpaceCustom(colorindex, param4);

            if (sendAck)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setcolorspace", param));
            }
        }

        /// <summary>
        /// Expects "r,g,b/matrixIndex/colorSpace/highlightColor", for example
        /// "10,20,30/2/DCI_P3/green". It sets the colour space, records the RGB in the on-screen
        /// matrix, and stores the RGB as the custom value for the highlight colour.
        /// </summary>
        public void SetColorSpaceMatrix(string param)
        {
            FSLogger.Error("SetColorSpaceMatrix: " + param);
            string[] data = param.Split("/");
            string[] color = data[0].Split(",");
            if (data.Length < 4 || color.Length < 3)
            {
                FSLogger.Error("SetColorSpaceMatrix: invalid param " + param);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                return;
            }
            int matrixFlag = CommonHelper.ToInt32(data[1]);
            // Accepts 0 through the row count of WBOSDRangeRGB inclusive. Value 0 means no row is
            // written, and value n writes row n-1, so the upper bound stays in range.
            if (matrixFlag < 0 || matrixFlag > WBOSDRangeRGB.GetLength(0))
            {
                FSLogger.Error("SetColorSpaceMatrix: invalid matrix index " + data[1]);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                return;
            }
            // The field keeps the last accepted index after this call, including 0.
            m_MakeOSDMatrixOFlag = matrixFlag;
            string param3 = data[2].ToUpperInvariant(); //AUTO, NATIVE, CUSTOM, DCI_P3, ADOBE_RGB, BT709
            string highlightColor = data[3].ToUpperInvariant(); //R,G,B,C Y,M

            FSLogger.Error("SetColorSpaceMatrix: " + param3 + " /" + highlightColor + " /" + data[2] + "/ " + color[0] + "/" + color[1] + "/" + color[2]);
            byte red = (byte)CommonHelper.ToInt32(color[0]);
            byte green = (byte)CommonHelper.ToInt32(color[1]);
            byte blue = (byte)CommonHelper.ToInt32(color[2]);

            // Each stored component is offset by 51. For the example above, row 1 becomes 61, 71,
            // 81.
            if (m_MakeOSDMatrixOFlag != 0)
            {
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 0] = red + 51;
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 1] = green + 51;
                WBOSDRangeRGB[m_MakeOSDMatrixOFlag - 1, 2] = blue + 51;
            }

            avoc_detail_color_space_e ColorSpaceType = avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO;

            switch (param3)
            {
                case "AUTO":
                    ColorSpaceType = avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO;
                    break;
                case "NATIVE":
                    ColorSpaceType = avoc_detail_color_space_e.AVOC_COLOR_SPACE_NATIVE;
                    break;
                case "CUSTOM":
                    ColorSpaceType = avoc_detail_color_space_e.AVOC_COLOR_SPACE_CUSTOM;
                    break;
                case "DCI_P3":
                    ColorSpaceType = avoc_detail_color_space_e.AVOC_COLOR_SPACE_DCI_P3;
                    break;
                case "ADOBE_RGB":
                    ColorSpaceType = avoc_detail_color_space_e.AVOC_COLOR_SPACE_ADOBE_RGB;
                    break;
                case "BT709":
                    ColorSpaceType = avoc_detail_color_space_e.AVOC_COLOR_SPACE_BT709;
                    break;
                // An unknown colour space name falls back to AUTO rather than being rejected.
                default:
                    ColorSpaceType = avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO;
                    break;
            };

            FSLogger.Error($"ColorSpaceType: {param3}, {ColorSpaceType}");
            // The colour space is applied before the custom highlight colour. Both calls receive
            // the same RGB triple that was written to the matrix.
            picQulityCtrl.SetColorSpace(ColorSpaceType);

            int colorindex = 0;
            switch (highlightColor)
            {
                case "RED":
                    colorindex = 0;
                    break;
                case "GREEN":
                    colorindex = 1;
                    break;
                case "BLUE":
                    colorindex = 2;
                    break;
                case "YELLOW":
                    colorindex = 3;
                    break;
                case "CYAN":
                    colorindex = 4;
                    break;
                case "MAGENTA":
                    colorindex = 5;
                    break;
                default:
                    colorindex = 0;
                    break;
            };

            avoc_tpt_rgb_s param4;
            param4.red = red;
            param4.green = green;
            param4.blue = blue;

            FSLogger.Error($"ColorSpaceColor: {highlightColor}, {colorindex}");

            picQulityCtrl.SetColorSpaceCustom(colorindex, param4);

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setcolorspacematrix", param));
        }
        /// <summary>
        /// The index picks which colour slot to read. Professional monitors report the
        /// expert-monitor values, while other models report the raw custom values. The reply is a
        /// plain "r,g,b" string.
        /// </summary>
        public void GetColorSpace(string param)
        {
            int index = CommonHelper.ToInt32(param);
            FSLogger.Error("GetColorSpace: " + param);
            string result;
            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                result = $"{picQulityCtrl.GetColorSpaceForExpertMonitor(index).red.ToString()},{picQulityCtrl.GetColorSpaceForExpertMonitor(index).green.ToString()},{picQulityCtrl.GetColorSpaceForExpertMonitor(index).blue.ToString()}";
            }
            else
            {
                result = $"{picQulityCtrl.GetColorSpaceCustomRaw(index).red.ToString()},{picQulityCtrl.GetColorSpaceCustomRaw(index).green.ToString()},{picQulityCtrl.GetColorSpaceCustomRaw(index).blue.ToString()}";
            }
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getcolorspace", result));
        }
        public void StorePictureInfo()
        {
            picQulityCtrl.StorePictureInfo();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("storePictureInfo", ""));
        }

        /// <summary>
        /// Restores the stored snapshot and then discards it, so the stored copy does not outlive
        /// the restore.
        /// </summary>
        public void RecoverPictureInfo()
        {
            picQulityCtrl.RecoverPictureInfo(false, true);
            picQulityCtrl.RemovePictureInfo();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("recoverPictureInfo", ""));
        }

        public void RemovePictureInfo()
        {
            picQulityCtrl.RemovePictureInfo();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("removePictureInfo", ""));
        }

        public void GetFmsInfo()
        {
            string strResult = Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.Serialize();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getFmsInfo", strResult));
        }
        /// <summary>
        /// The JSON is parsed here only to read its type field. The full original param string is
        /// passed to the typed reader. "enum" and "int" share the integer reader. Any other type
        /// leaves strResult empty, and an empty reply is still sent. The reply reuses the
        /// "getFmsInfo" tag that GetFmsInfo also uses.
        /// </summary>
        public void ReadFmsData(string param)
        {
            string strResult = "";
            var fms = JsonConvert.DeserializeObject<ReadFmsDataRequest>(param);

            if (fms == null)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                FSLogger.Exception(new Exception("Fail to ReadFmsData"));
                return;
            }
            switch (fms.type)
            {
                case "bool":
                    strResult = Singleton<BasicInfoManager>.GetInstance().ReadFmsBoolData(param).ToString();
                    break;
                case "enum":
                case "int":
                    strResult = Singleton<BasicInfoManager>.GetInstance().ReadFmsIntData(param).ToString();
                    break;
                case "string":
                    strResult = Singleton<BasicInfoManager>.GetInstance().ReadFmsStringData(param);
                    break;
            }
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getFmsInfo", strResult));
        }
        public void PrepareMeasureCustomData()
        {
            Singleton<CustomModeControl>.GetInstance().PrepareMeasureCustomData();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("prepareMeasureCustomData", ""));
        }

        /// <summary>
        /// Measurement runs on FSParallelThread. The "measureCustomData" ack is sent right after
        /// the task is queued, without waiting for the measurement to finish.
        /// </summary>
        public void MeasureCustomData()
        {
            FSLogger.Error("MeasureCustomData.");
            FSParallelThread.Task((object o) =>
            {
                Singleton<CustomModeControl>.GetInstance().MeasureCustomData();
                return null;
            }, null, false, 5000);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("measureCustomData", ""));
        }

        /// <summary>
        /// Parses synchronously. If the CustomData constructor throws, the mobile gets ERROR and
        /// CustomModeControl is not prepared.
        /// </summary>
        public void PrepareAdjustCustomData(dynamic value)
        {
            CustomData data = null;
            try
            {
                data = new CustomData(value);

            }
            catch (Exception ex)
            {
                FSLogger.Error("Fail parse json. err: " + ex.Message);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                return;
            }
            data?.Dump();
            Singleton<CustomModeControl>.GetInstance().PrepareAdjustCustomData(data);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("prepareAdjustCustomData", ""));
        }

        /// <summary>
        /// Parsing happens inside the background task, so a parse failure reports ERROR from that
        /// task. That error can arrive after the "adjustCustomData" ack, which is sent as soon as
        /// the task is queued.
        /// </summary>
        public void AdjustCustomData(dynamic value)
        {
            FSLogger.Error("AdjustCustomData.");
            FSParallelThread.Task((object o) =>
            {
                CustomData data = null;
                try
                {
                    data = new CustomData(value);

                }
                catch (Exception ex)
                {
                    FSLogger.Error("Fail parse json. err: " + ex.Message);
                    Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                    return null;
                }

                Singleton<CustomModeControl>.GetInstance().AdjustCustomData(data);
                return null;
            }, null, false, 5000);

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("adjustCustomData", ""));
        }

        /// <summary>
        /// The payload is built into ObbevanInfo. Backlight and colour target are chosen from the
        /// DetailInfo entry whose index matches the TV's current wcrIndex. The data is persisted to
        /// ObbevanData.json, where AdjustResult later toggles it.
        /// </summary>
        public void SetMedicalData(dynamic value)
        {
            FSLogger.Error("SetMedicalData.");
            try
            {
                ObbevanInfo data = new ObbevanInfo(value);
                FSLogger.Error("MedicalData / ver:" + data.version);
                // Defaults to the first DetailInfo entry. An empty array throws here and ends in
                // the catch block, which replies with ERROR.
                string targetxyY = string.Format("{0},{1},150.0", data.DetailInfo[0].ColorTone.target.X, data.DetailInfo[0].ColorTone.target.Y);
                int blVal = data.DetailInfo[0].Backlight;
                int currentWcrIdx = Singleton<BasicInfoManager>.GetInstance().BasicInfo.wcrIndex;

                // The first entry whose index matches wins. If nothing matches, the defaults from
                // entry 0 stay in place.
                for (int i = 0; i < data.DetailInfo.Length; i++)
                {
                    FSLogger.Error(string.Format("Check WCR data idx[{0}] : wcr index [{1}]", i, data.DetailInfo[i].index));
                    if (currentWcrIdx == data.DetailInfo[i].index)
                    {
                        blVal = data.DetailInfo[i].Backlight;
                        targetxyY = string.Format("{0},{1},150.0", data.DetailInfo[i].ColorTone.target.X, data.DetailInfo[i].ColorTone.target.Y);
                        FSLogger.Error(string.Format("Find!! WCRidx[{0}], BL:{1}, targetxyY:{2}", currentWcrIdx, blVal, targetxyY));
                        break;
                    }
                }

                // Backlight and medical mode are applied only when the file write succeeds. The
                // target "x,y,150.0" reply is sent either way.
                if (CommonHelper.WriteJsonToFile(data.ToJson(), "/opt/data/com.quavilor.tv.ezcalapp/ObbevanData.json", true))
                {
                    picQulityCtrl.SetBacklight(blVal, avoc_save_type_e.EZCALAVOC_SAVE);
                    picQulityCtrl.SetMedicalMode(1);
                }


                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("setMedicalData", targetxyY));
            }
            catch (Exception ex)
            {
                FSLogger.Error("Fail parse json. err: " + ex.Message);

                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
            }
        }
        /// <summary>
        /// The reply carries the caller's command name and is sent before the app is paused.
        /// </summary>
        public void StopCalibration(string cmd)
        {
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage(cmd, ""));
            Singleton<PowerManager>.GetInstance().PauseApp();
        }


        public void RequestExit()
        {
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("requestExit", ""));
        }

        public void ShowGuideView(string param)
        {
            Singleton<TvCommonControl>.GetInstance().HideNewHome();
            Singleton<TVServiceControl>.GetInstance().TurnOffQrGuideApp();
            // While an EWBS warning is active, the app exits and no "showGuideView" reply is sent.
            if (Singleton<EWBSControl>.GetInstance().IsEWBSWarning)
            {
                FSLogger.Error("IsEWBSWarning is true. skip to ShowGuideView");
                Singleton<PowerManager>.GetInstance().ExitApp();
                return;
            }
            //reset calibratedPictureInfo and status
            calibraionDataControl.CalibratedPictureInfo = null;
            calibraionDataControl.CalibrateStatus = CALIBRATE_STATUS.NONE;
            calibraionDataControl.CalibrationMode = CALIBRATION_MODE.NONE;
            calibraionDataControl.TargetPictureMode = TARGET_PICTURE_MODE.NONE;
            // The start time is taken in UTC when the guide opens, after the other session fields
            // have been cleared.
            calibraionDataControl.CalibrationStartTime = DateTime.UtcNow;

            Singleton<ViewControl>.GetInstance().ShowGuideLayout();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showGuideView", param));
        }

        public void ShowMeasureCompleteView()
        {
            //hide qrcode
            Singleton<TVServiceControl>.GetInstance().TurnOffQrGuideApp();

            Singleton<ViewControl>.GetInstance().ShowMeasureCompleteLayout();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showMeasureCompleteView", ""));
        }

        public void HideGuideView()
        {
            Singleton<ViewControl>.GetInstance().HideGuideLayout();

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("hideGuideView", ""));
        }

        /// <summary>
        /// Dump logs the sensor info before it is serialised into the reply.
        /// </summary>
        public void GetColorSensorInfo()
        {
            ColorSensorInfo data = picQulityCtrl.GetColorSensorInfo();
            data.Dump();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getColorSensorInfo", data.Serialize()));
        }

        public void GetBasicInfo()
        {
            BasicInfo data = Singleton<BasicInfoManager>.GetInstance().BasicInfo;
            data.Dump();
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("getBasicInfo", data.Serialize()));
        }

        /// <summary>
        /// Switches between the original and the calibrated picture. Only "original" and
        /// "calibrated" are accepted; anything else returns ERROR and leaves the status unchanged.
        /// </summary>
        public void AdjustResult(string param)
        {
            FSLogger.Error("AdjustResult. param: " + param);
            CALIBRATE_STATUS status = CALIBRATE_STATUS.NONE;
            if (param == "original")
            {
                status = CALIBRATE_STATUS.ORIGINAL;
            }
            else if (param == "calibrated")
            {
                status = CALIBRATE_STATUS.CALIBRATED;
            }
            else
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("Mobile", "ERROR"));
                FSLogger.Exception(new Exception("[AdjustResult] param: " + param + " is not valid"));
                return;
            }

            // If the requested status is already active, no switching is done. The status is still
            // assigned and the reply is still sent below.
            if (calibraionDataControl.CalibrateStatus == status)
            {
                FSLogger.Error($"CalibrateStatus is same. skip AdjustResult. CalibrateStatus: {calibraionDataControl.CalibrateStatus}");
            }
            else
            {
                // Picture settings are blocked for the length of the switch and unblocked
                // afterwards, in both branches.
                picQulityCtrl.BlockPictureSetting(true);

                if (status == CALIBRATE_STATUS.ORIGINAL)
                {
                    // Renaming the medical data file aside turns medical mode off only when the
                    // rename succeeds. The original picture info is restored regardless of the
                    // rename result.
                    if (CommonHelper.RenameFile("/opt/data/com.quavilor.tv.ezcalapp/ObbevanData.json", "/opt/data/com.quavilor.tv.ezcalapp/ObbevanData.json.back"))
                    {
                        picQulityCtrl.SetMedicalMode(0);
                    }

                    picQulityCtrl.RecoverOriginalPictureInfo();
                }
                else if (status == CALIBRATE_STATUS.CALIBRATED)
                {
                    // This mirrors the ORIGINAL branch. Restoring the file from its ".back" copy
                    // re-enables medical mode, and the calibrated snapshot from ShowCompleteMovie
                    // is reapplied.
                    if (CommonHelper.RenameFile("/opt/data/com.quavilor.tv.ezcalapp/ObbevanData.json.back", "/opt/data/com.quavilor.tv.ezcalapp/ObbevanData.json"))
                    {
                        picQulityCtrl.SetMedicalMode(1);
                    }

                    picQulityCtrl.RecoverCalibratedPictureInfo();
                }

                picQulityCtrl.BlockPictureSetting(false);
            }

            calibraionDataControl.CalibrateStatus = status;
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("adjustResult", param));
        }

        public void FinishCalibration(string param)
        {
            FSLogger.Error("FinishCalibration. param: " + param);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("finishCalibration", param));
        }

        /// <summary>
        /// Marks the session as calibrated and stores the calibrated snapshot that AdjustResult
        /// later restores. A null filename is replied as an empty string.
        /// </summary>
        public void ShowCompleteMovie(string filename)
        {
            FSLogger.Error("ShowCompleteMovie. filename: " + filename);
            calibraionDataControl.CalibrateStatus = CALIBRATE_STATUS.CALIBRATED;
            picQulityCtrl.StoreCalibratedPictureInfo();

            Singleton<ViewControl>.GetInstance().ShowCompleteMovie(filename);
            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("showCompleteMovie", filename ?? ""));
        }
    }
}
