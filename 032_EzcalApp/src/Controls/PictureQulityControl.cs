/*
 * Wraps a TV picture-quality driver, reached through Avocd and ExternalLib.AVOC.AVOCControl,
 * behind typed and string getters and setters, and uses them to save and later restore picture
 * settings around a calibration run. StorePictureInfo visits several picture modes and reads each
 * one through GeneratePictureInfoItem and GenerateCurrentPictureInfoItem. It writes the resulting
 * groups, plus the global feature states, to a JSON file. RecoverPictureInfo,
 * RecoverOriginalPictureInfo and AdjustFinalPictureInfo read that file back and push its items
 * through AdjustPictureInfo and ExcuteRecoverPictureInfo. Calibrated values live in the
 * CalibraionDataControl singleton; StoreCalibratedPictureInfo fills them, and
 * AdjustFinalPictureInfo clears them and deletes the file at its end. Many steps branch on the
 * device kind reported by BasicInfoManager (LFD, monitor or professional monitor), and HDR items
 * are handled after the HDR black pattern is put on screen.
 */
using EzcalApp.Service.Multimedia;
using EzcalApp.Service.TVServcie;
using EzcalApp.Managers;
using EzcalApp.Helpers;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.TV.Multimedia;
using Tizen.TV.System.Avoc;
using static Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.TV.Service.CoBA.Common;
using System.Runtime.CompilerServices;

namespace EzcalApp.Controls
{
    /// <summary>
    /// Declares no fields. All state lives in the driver, in vconf keys, in the JSON file and in
    /// other singletons, so every call reads the device afresh and no instance keeps settings of
    /// its own.
    /// </summary>
    class PictureQulityControl
    {
        public PictureQulityControl()
        {
            FSLogger.Error("PictureQulityControl created");
        }

        #region private methods...

        /// <summary>
        /// use only StorePictureInfo.
        /// skipShowVideoPattern : skip ShowMovieLayout(NOT changed MultimediaManager)!!!
        /// </summary>
        Models.PictureInfoItem GeneratePictureInfoItem(AvocPictureModee pictureMode, bool isHDR, bool skipShowVideoPattern = false)
        {
            // Takes one snapshot for pictureMode. Unless skipShowVideoPattern is set, it first
            // makes sure the matching black pattern (SDR or HDR) is playing. On LFD the mode is
            // never switched: the method sleeps 500 ms and then reads whatever mode is active, so
            // pictureMode is ignored there. The returned item comes from
            // GenerateCurrentPictureInfoItem and reflects the driver after any switch.
            string blackPattern = null;
            blackPattern = Singleton<ResourceCtrl>.GetInstance().GetResource(isHDR ? "black_fhd_hdr" : "black_v");

            if (!skipShowVideoPattern)
            {
                // Restarts the pattern only when the movie layout is hidden or MultimediaManager
                // reports that a different video is playing. Repeated calls for the same pattern
                // therefore leave the running video untouched.
                if (!Singleton<ViewControl>.GetInstance().movieLayout.IsVisible() || !Singleton<MultimediaManager>.GetInstance().IsShowVideo(blackPattern, GlobalDefine.Number.NUMBER_ONE))
                {
                    Singleton<ViewControl>.GetInstance().ShowMovieLayout(blackPattern, GlobalDefine.Number.NUMBER_ONE, false);
                }
            }

            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                Thread.Sleep(500);
            }
            else
            {
                // Sets the mode with save and calls the wait helper with that same mode before
                // anything is read. This keeps the reads below from landing on the previous mode.
                SetPictureMode(pictureMode);
                CommonHelper.WaitUntilPictureModeChanged(pictureMode);
            }

            return GenerateCurrentPictureInfoItem();
        }

        /// <summary>
        /// use only StorePictureInfo.
        /// skipShowVideoPattern : skip ShowMovieLayout(NOT changed MultimediaManager)!!!
        /// </summary>
        Models.PictureInfoGroup GeneratePictureInfoGroup(AvocPictureModee[] pictureModeList, bool skipShowVideoPattern = false)
        {
            // The SDR item always comes from pictureModeList[0]. An HDR item is read only when
            // patterns may be shown and the list has a second entry, so a one-entry list, as
            // produced in basic-only mode, or a skip flag gives a group whose HDR is null. An
            // empty list throws IndexOutOfRangeException here.
            Models.PictureInfoItem sdrInfo = GeneratePictureInfoItem(pictureModeList[0], false, skipShowVideoPattern);
            Models.PictureInfoItem hdrInfo = null;
            if (!skipShowVideoPattern)
            {
                if (pictureModeList.Length > 1)
                {
                    hdrInfo = GeneratePictureInfoItem(pictureModeList[1], true, skipShowVideoPattern);
                }
            }
            return new Models.PictureInfoGroup(sdrInfo, hdrInfo);
        }

        /// <summary>
        /// use only RecoverPictureInfo.
        /// skipShowVideoPattern : skip ShowMovieLayout(NOT changed MultimediaManager)!!!
        /// </summary>
        void AdjustPictureInfo(Models.PictureInfoGroup pictureInfoGroup, bool isMeasureCustomData = false, bool skipShowVideoPattern = false)
        {
            // A null group makes the whole call a no-op, including the pattern switch. Callers
            // rely on this when they pass sections of a missing file through ?.
            if (pictureInfoGroup == null)
            {
                return;
            }

            // SDR values are written while the SDR black pattern plays, unless the caller already
            // controls the screen and passed skipShowVideoPattern.
            if (!skipShowVideoPattern)
            {
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"), GlobalDefine.Number.NUMBER_ONE, false);
            }

            // LFD devices never switch picture mode here; they only pause 500 ms. The item's
            // values are then written into whatever mode is active.
            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                Thread.Sleep(500);
            }
            else
            {
                SetPictureMode(pictureInfoGroup.SDR.pictureMode);
                CommonHelper.WaitUntilPictureModeChanged(pictureInfoGroup.SDR.pictureMode);
            }

            // Passes isMeasureCustomData through, which makes ExcuteRecoverPictureInfo force the
            // enhancer to 0 and clarity to OFF instead of using the stored values.
            ExcuteRecoverPictureInfo(pictureInfoGroup.SDR, isMeasureCustomData);

            // The HDR half runs only when the group carries an HDR item. Groups saved as
            // previousGroup by StorePictureInfo never do.
            if (pictureInfoGroup.HDR != null)
            {
                FSLogger.Error($"HDR pictureInfo is exists");
                if (!skipShowVideoPattern)
                {
                    // Shows the HDR pattern before the HDR values are written, so they are applied
                    // while HDR content is on screen.
                    Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_fhd_hdr"), GlobalDefine.Number.NUMBER_ONE, false);
                }

                // Unlike the SDR branch, no SetPictureMode precedes this wait. On non-LFD devices,
                // ExcuteRecoverPictureInfo sets the HDR item's mode as its first write.
                if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
                {
                    Thread.Sleep(500);
                }
                else
                {
                    CommonHelper.WaitUntilPictureModeChanged(pictureInfoGroup.HDR.pictureMode);
                }

                ExcuteRecoverPictureInfo(pictureInfoGroup.HDR, isMeasureCustomData);
            }
        }

        /// <summary>
        /// Writes one saved item back into the driver. The steps run in this order: mode or
        /// enhancer, colour temperature, basic levels, local dimming, gamma, tone mapping, clarity,
        /// colour tone, 2-point white balance, 20-point white balance, then colour space. The first
        /// exception is logged and every step after it is skipped, so a partial restore is
        /// possible.
        /// </summary>
        void ExcuteRecoverPictureInfo(Models.PictureInfoItem picInfoItem, bool isMeasureCustomData = false)
        {
            // Reads the active mode only for the log line; the restore does not depend on it.
            AvocPictureModee curPictureMode = GetPictureMode();
            string curPictureModeStr = ConvertHelper.GetPictureModeString(curPictureMode);
            FSLogger.Error($"ExcuteRecoverPictureInfo. curPictureMode: ${curPictureModeStr}, ${curPictureMode}");
            try
            {
                // LFD restores the enhancer instead of the picture mode; measuring custom data
                // forces the enhancer to 0. Every other device kind switches to the item's saved
                // mode.
                if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
                {
                    SetPictureEnhancer(isMeasureCustomData ? 0 : picInfoItem.pictureEnhancer);
                }
                else
                {
                    SetPictureMode(picInfoItem.pictureMode);
                }

                // Colour temperature is written only on a professional monitor, after casting to
                // the expert-monitor enum, or on LFD. On other devices the stored value, which
                // GenerateCurrentPictureInfoItem sets to 0 there, is never sent.
                if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                {
                    SetColorTemperatureForExpertMonitor((ExternalLib.AVOC.avoc_color_temperature_expert_monitor_e)picInfoItem.colorTemperture);
                }
                else if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
                {
                    SetColorTemperature(picInfoItem.colorTemperture);
                }

                // Brightness uses SetBrightness's own save type, while backlight, contrast and
                // sharpness pass EZCALAVOC_SAVE explicitly.
                SetBrightness(picInfoItem.brightness);
                SetBacklight(picInfoItem.backlight, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                SetContrast(picInfoItem.contrast, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                SetSharpness(picInfoItem.sharpness, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                SetLocaldimming(picInfoItem.localDimming);
                SetGammaType(picInfoItem.gammaType);

                // Tone mapping is toggled only when the driver supports it and its current state
                // differs from the saved flag. This avoids a redundant call, and the toggle is
                // skipped entirely on unsupported hardware.
                if (IsEnableHdrToneMapping() && IsActiveHdrToneMapping() != picInfoItem.hdrToneMapping)
                {
                    ActiveHdrToneMapping(picInfoItem.hdrToneMapping);
                }

                // Measuring custom data forces clarity to OFF regardless of the saved value.
                SetPictureClarity(isMeasureCustomData ? "OFF" : picInfoItem.pictureClarity);
                SetColorTone(picInfoItem.colorTone, true);


                // The 2-point white balance is written only when present. Each double goes through
                // CommonHelper.DoubleToInt32 into the six gain and offset fields of the driver
                // struct.
                if (picInfoItem.whiteBalance2P != null)
                {
                    ExternalLib.AVOC.avoc_tpt_wb_s _wb = new ExternalLib.AVOC.avoc_tpt_wb_s();
                    _wb.gain_r = CommonHelper.DoubleToInt32(picInfoItem.whiteBalance2P.rgb.R);
                    _wb.gain_g = CommonHelper.DoubleToInt32(picInfoItem.whiteBalance2P.rgb.G);
                    _wb.gain_b = CommonHelper.DoubleToInt32(picInfoItem.whiteBalance2P.rgb.B);
                    _wb.offset_r = CommonHelper.DoubleToInt32(picInfoItem.whiteBalance2P.offset.R);
                    _wb.offset_g = CommonHelper.DoubleToInt32(picInfoItem.whiteBalance2P.offset.G);
                    _wb.offset_b = CommonHelper.DoubleToInt32(picInfoItem.whiteBalance2P.offset.B);
                    SetWhiteBalance(_wb);
                }

                // The 20-point switch is always written, even with no interval data. Saved
                // intervals are written by their own interval number, one call per channel, so
                // their order in the array does not matter.
                SetWhiteBalance20P(picInfoItem.whiteBalance20POnOff ? 1 : 0);
                if (picInfoItem.whiteBalance20P != null)
                {
                    foreach (Models.WhiteBalance20P _wb20p in picInfoItem.whiteBalance20P)
                    {
                        SetWhiteBalance20PInterval(_wb20p.interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED, CommonHelper.DoubleToInt32(_wb20p.rgb.R));
                        SetWhiteBalance20PInterval(_wb20p.interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN, CommonHelper.DoubleToInt32(_wb20p.rgb.G));
                        SetWhiteBalance20PInterval(_wb20p.interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE, CommonHelper.DoubleToInt32(_wb20p.rgb.B));
                    }
                }

                // The colour space is always written. The six custom colour entries are pushed
                // only in CUSTOM mode, each using its array index as the colour index.
                SetColorSpace(picInfoItem.colorspace);
                if (picInfoItem.colorspace == ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_CUSTOM)
                {
                    for (int i = 0; i < picInfoItem.colorRGB.Length; i++)
                    {
                        // The byte cast keeps only the low 8 bits in the default unchecked
                        // context, so 256 would become 0 and 300 would become 44. Values from 0 to
                        // 255 pass unchanged.
                        byte red = (byte)Convert.ToInt32(picInfoItem.colorRGB[i].R);
                        byte green = (byte)Convert.ToInt32(picInfoItem.colorRGB[i].G);
                        byte blue = (byte)Convert.ToInt32(picInfoItem.colorRGB[i].B);
                        ExternalLib.AVOC.avoc_tpt_rgb_s _rgb = new ExternalLib.AVOC.avoc_tpt_rgb_s()
                        {
                            red = red,
                            green = green,
                            blue = blue,
                        };
                        SetColorSpaceCustom(i, _rgb);
                    }
                }
            }
            catch(Exception e)
            {
                FSLogger.Error($"Fail to RestorePictureInfo. err: {e}");
            }
        }

        #endregion

        #region public functions...

        /// <summary>
        /// only EzcalGrpcService
        /// </summary>
        /// <param name="gain"></param>
        public void SetMgaTargetGain(double gain)
        {
            // Sends the gain to the driver as a master value scaled by 100000. For example, a gain
            // of 0.02899 gives roughly 2899, with the exact rounding left to DoubleToInt32. Driver
            // exceptions are logged, not rethrown.
            try
            {
                ExternalLib.AVOC.AVOCMasterValue_s mv = new ExternalLib.AVOC.AVOCMasterValue_s();
                mv.arg1 = CommonHelper.DoubleToInt32(gain * 100000);
                mv.arg2 = 0;
                mv.arg3 = 0;
                mv.args = null;
                ExternalLib.AVOC.AVOCControl.avoc_set_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_SET_GAIN_TARGET, mv);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail SetMgaTargetGain. err : {e.Message}");
            }
        }
        public string GetCalibrationTargetInfo()
        {
            // Returns null when factory calibration data is disabled, and a fixed fallback string
            // whenever the factory reply is unusable. Only a reply with at least one non-zero
            // triple among its first five segments is returned as read.
            if (!Singleton<global::EzcalApp.Configs.EzcalConfig>.GetInstance().IsUsedFactoryCalData)
            {
                FSLogger.Error("IsUsedFactoryCalData is false. skip get calibrationTargetInfo from factory");
                return null;
            }

            string calibrationTargetInfo;
            Models.MgaTargetGroup mtg = Singleton<BasicInfoManager>.GetInstance().GetMgaTargetInfoGroup();
            // When BasicInfoManager has no target group, the fixed values 100, 100, 20 and a gain
            // of 0.02899 are used instead.
            int rgb = mtg == null ? 100: mtg.ire.rgb;
            int white = mtg == null ? 100 : mtg.ire.white;
            int gray = mtg == null ? 20 : mtg.ire.gray;
            double gain = mtg == null ? 0.02899 : mtg.gain;

            // Sends the gain before the target request, as a separate master call outside this try
            // block.
            SetMgaTargetGain(gain);
            try
            {
                ExternalLib.AVOC.AVOCMasterValue_s mv = new ExternalLib.AVOC.AVOCMasterValue_s();
                mv.arg1 = rgb;
                mv.arg2 = white;
                mv.arg3 = gray;
                mv.args = null;

                // The key is reset to "none" before the driver is asked, so a reply left from an
                // earlier call cannot be mistaken for a fresh one. If the reset fails, the
                // fallback string is returned at once.
                if (!VconfHelper.SetVconfString("memory/ezcal/calibration_target_info", "none"))
                {
                    FSLogger.Error($"Fail to init vconf string. use dummy data");
                    return "0.6800,0.3200,106.39/0.2650,0.6900,335.59/0.1500,0.0600,58.01/0.2800,0.2800,500.00/0.2800,0.2800,14.50/0.3127,0.329,237.0/1/1";
                }

                // The driver call carries the rgb, white and gray levels; the answer is read back
                // from the same vconf key right after.
                ExternalLib.AVOC.AVOCControl.avoc_set_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_GET_CALIBRATION_TARGET_INFO, mv);
                // Falls back when the read fails, or when the value is null, empty or still
                // "none", meaning the driver wrote nothing.
                if (!VconfHelper.GetVconfString("memory/ezcal/calibration_target_info", "none", out calibrationTargetInfo)
                    || calibrationTargetInfo == null || calibrationTargetInfo.Length == 0 || calibrationTargetInfo == "none")
                {
                    FSLogger.Error($"Fail to GetCalibrationTargetInfo from factorys. use dummy data");
                    return "0.6800,0.3200,106.39/0.2650,0.6900,335.59/0.1500,0.0600,58.01/0.2800,0.2800,500.00/0.2800,0.2800,14.50/0.3127,0.329,237.0/1/1";
                }
                else
                {
                    // Checks the first five slash-separated segments, each a comma triple. If all
                    // five are 0,0,0 the reply counts as empty and the fallback is used. A reply
                    // with fewer segments or fields throws inside the try block, which also leads
                    // to the fallback.
                    int emptyCnt = 0;
                    string[] V1 = calibrationTargetInfo.Split("/");
                    for(int i=0; i< 5; i++)
                    {
                        string[] V2 = V1[i].Split(",");
                        double X = CommonHelper.ToDouble(V2[0]);
                        double Y = CommonHelper.ToDouble(V2[1]);
                        double Z = CommonHelper.ToDouble(V2[2]);
                        if(X == 0 && Y == 0 && Z == 0)
                        {
                            emptyCnt++;
                        }
                    }

                    if (emptyCnt == 5)
                    {
                        FSLogger.Error($"[emptyCnt: {emptyCnt}] targetInfo is empty value. Use FACTORY_CAL_DATA_DUMMY");
                        return "0.6800,0.3200,106.39/0.2650,0.6900,335.59/0.1500,0.0600,58.01/0.2800,0.2800,500.00/0.2800,0.2800,14.50/0.3127,0.329,237.0/1/1";
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception from the driver call, the vconf access or the parsing lands here
                // and returns the same fallback string.
                FSLogger.Error($"Fail to targetInfo vaildCheck. err: {e}. Use FACTORY_CAL_DATA_DUMMY");
                FSLogger.Error($"Use FACTORY_CAL_DATA_DUMMY");
                return "0.6800,0.3200,106.39/0.2650,0.6900,335.59/0.1500,0.0600,58.01/0.2800,0.2800,500.00/0.2800,0.2800,14.50/0.3127,0.329,237.0/1/1";
            }

            FSLogger.Error("VCONF_KEY_CALIBRATION_TARGET_INFO: " + calibrationTargetInfo);
            return calibrationTargetInfo;
        }
        public void ShowBlackMGAPattern()
        {
            FSLogger.Error("ShowBlackMGAPattern");
            // Black at level 100 through the same driver pattern call that HideMGAPattern uses.
            SetMGAPattern((int)ExternalLib.AVOC.avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_BLACK, 100);
        }
        public void HideMGAPattern()
        {
            FSLogger.Error("HideMGAPattern");
            // Hiding is done by requesting white at level 0 rather than by a separate off call,
            // and the movie layout is hidden as well.
            SetMGAPattern((int)ExternalLib.AVOC.avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_WHITE, 0);
            Singleton<ViewControl>.GetInstance().HideMovieLayout();
        }
        public void SetMGAPattern(int color, int ire)
        {
            // Packs the colour code into arg1 and the level into arg2 of one master-value request;
            // the other fields are zeroed.
            ExternalLib.AVOC.AVOCMasterValue_s value = new ExternalLib.AVOC.AVOCMasterValue_s();
            value.arg1 = color;
            value.arg2 = ire;
            value.arg3 = 0;
            value.args = null;
            ExternalLib.AVOC.AVOCControl.avoc_set_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_SHOW_MG_PATTERN, value);
        }
        /// <summary>
        /// ThirtParty SensorControl Mode
        /// </summary>
        /// <returns>sensor_control_mode</returns>
        public int GetSensorControlMode()
        {
            int rt;
            ExternalLib.AVOC.AVOCMasterValue_s value;
            // The mode is trusted only when the driver echoes the request type back in arg1.
            // Otherwise -1 is returned, so callers can tell a failed read from any real mode value
            // carried in arg2.
            ExternalLib.AVOC.AVOCControl.avoc_get_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_PROCESS_THIRD_PARTY_CS, out value);
            if ((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_PROCESS_THIRD_PARTY_CS == value.arg1)
            {
                rt = value.arg2;
            }
            else
            {
                rt = -1;
            }
            return rt;
        }

        /// <summary>
        /// ThirtParty SensorControl Mode
        /// </summary>
        /// <returns>sensor_control_mode</returns>
        public int SetSensorControlMode(int OnOff)
        {
            // Only arg1 carries the on/off value. The method always returns 0 and ignores the
            // driver's outcome.
            ExternalLib.AVOC.AVOCMasterValue_s value = new ExternalLib.AVOC.AVOCMasterValue_s();
            value.arg1 = OnOff;
            value.arg2 = 0;
            value.arg3 = 0;
            value.args = null;
            ExternalLib.AVOC.AVOCControl.avoc_set_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_PROCESS_THIRD_PARTY_CS, value);

            return 0;
        }

        public int SetPictureMode(AvocPictureModee picmode)
        {
            // Switching uses ECO_AVOC_SAVE, so the mode is stored, while GetPictureMode reads with
            // NO_SAVE.
            return Avocd.AvocSetPictureMode(picmode, AvocSaveTypee.ECO_AVOC_SAVE); //save
        }

        public AvocPictureModee GetPictureMode()
        {
            AvocPictureModee picmode;
            Avocd.AvocGetPictureMode(out picmode, AvocSaveTypee.ECO_AVOC_NO_SAVE);
            return picmode;
        }

        public void SetPictureModeForMobileApp(string picmode)
        {
            // Matching is case-insensitive and works on substrings, in a fixed order. A string
            // containing both "dynamic" and "eco" selects dynamic, and "ezcal" maps to EXPERT1. A
            // null argument throws NullReferenceException at ToLowerInvariant.
            picmode = picmode.ToLowerInvariant();
            if (picmode.Contains("dynamic")) SetPictureMode(AvocPictureModee.AVOC_PICTURE_MODE_DYNAMIC);
            else if (picmode.Contains("standard")) SetPictureMode(AvocPictureModee.AVOC_PICTURE_MODE_STANDARD);
            else if (picmode.Contains("natural")) SetPictureMode(AvocPictureModee.AVOC_PICTURE_MODE_NATURAL);
            else if (picmode.Contains("movie")) SetPictureMode(AvocPictureModee.AVOC_PICTURE_MODE_MOVIE);
            else if (picmode.Contains("eco")) SetPictureMode(AvocPictureModee.AVOC_PICTURE_MODE_ECO);
            else if (picmode.Contains("ezcal")) SetPictureMode(AvocPictureModee.AVOC_PICTURE_MODE_EXPERT1);

            // The reset check is independent of the mode match, so "movie reset" first switches to
            // movie and then runs PictureReset on it.
            if (picmode.Contains("reset"))
            {
                PictureReset();
            }
        }

        public string GetPictureModeForMobileApp()
        {
            AvocPictureModee picmode;
            Avocd.AvocGetPictureMode(out picmode, AvocSaveTypee.ECO_AVOC_NO_SAVE);
            FSLogger.Error($"picturemode: {picmode}");

            string resultValue = "";
            // HDR modes fold into their SDR names, and both expert modes report "EzCal". Any mode
            // not listed returns "etc".
            if (picmode == AvocPictureModee.AVOC_PICTURE_MODE_DYNAMIC)
                resultValue = "Dynamic";
            else if (picmode == AvocPictureModee.AVOC_PICTURE_MODE_STANDARD || picmode == AvocPictureModee.AVOC_PICTURE_MODE_HDR_STANDARD)
                resultValue = "Standard";
            else if (picmode == AvocPictureModee.AVOC_PICTURE_MODE_MOVIE || picmode == AvocPictureModee.AVOC_PICTURE_MODE_HDR_MOVIE)
                resultValue = "Movie";
            else if (picmode == AvocPictureModee.AVOC_PICTURE_MODE_NATURAL)
                resultValue = "Natual";
            else if (picmode == AvocPictureModee.AVOC_PICTURE_MODE_ECO || picmode == AvocPictureModee.AVOC_PICTURE_MODE_HDR_ECO)
                resultValue = "Eco";
            else if (picmode == AvocPictureModee.AVOC_PICTURE_MODE_EXPERT1 || picmode == AvocPictureModee.AVOC_PICTURE_MODE_EXPERT2)
                resultValue = "EzCal";
            else resultValue = "etc";

            return resultValue;
        }

        /// <summary>
        /// GetDynamicContrast
        /// </summary>
        /// <returns>Off/Low/High</returns>
        public string GetDynamicContrast()
        {
            string rt;
            AvocDynamicContrastTypee level;
            Avocd.AvocGetDynamicContrast(out level, AvocSaveTypee.ECO_AVOC_NO_SAVE);
            // An unrecognised driver level is reported as "High", the same string used for a real
            // HIGH level.
            switch (level)
            {
                case AvocDynamicContrastTypee.AVOC_DYNAMIC_CONTRAST_OFF:
                    rt = "Off";
                    break;
                case AvocDynamicContrastTypee.AVOC_DYNAMIC_CONTRAST_LOW:
                    rt = "Low";
                    break;
                case AvocDynamicContrastTypee.AVOC_DYNAMIC_CONTRAST_HIGH:
                    rt = "High";
                    break;
                default:
                    rt = "High";
                    break;
            }
            return rt;
        }

        /// <summary>
        /// SetDynamicContrast
        /// </summary>
        /// <param name="value">Off/Low/High</param>
        /// <returns></returns>
        public string SetDynamicContrast(string value)
        {
            AvocDynamicContrastTypee level;
            // Matching is exact and case-sensitive. An unknown string stores OFF, yet the method
            // still returns the input unchanged, so the return value does not confirm what was
            // written.
            if (value == "Off")
            {
                level = AvocDynamicContrastTypee.AVOC_DYNAMIC_CONTRAST_OFF;
            }
            else if (value == "Low")
            {
                level = AvocDynamicContrastTypee.AVOC_DYNAMIC_CONTRAST_LOW;
            }
            else if (value == "High")
            {
                level = AvocDynamicContrastTypee.AVOC_DYNAMIC_CONTRAST_HIGH;
            }
            else
            {
                level = AvocDynamicContrastTypee.AVOC_DYNAMIC_CONTRAST_OFF;
            }
            Avocd.AvocSetDynamicContrast(level, AvocSaveTypee.ECO_AVOC_SAVE); //save
            return value;
        }

        /// <summary>
        /// GetLux
        /// </summary>
        /// <returns>Lux</returns>
        public int GetLux()
        {
            AvocColorSensorInfos info;
            // Each call reads the sensor anew, so a lux reading from GetLux and a CCT reading from
            // GetCCT come from two separate samples.
            Avocd.AvocGetColorSensorInfoLibaveBypass(out info);
            return info.iLux;
        }

        public int GetCCT()
        {
            AvocColorSensorInfos info;
            Avocd.AvocGetColorSensorInfoLibaveBypass(out info);
            return info.iCCT;
        }

        /// <summary>
        /// GetBacklight
        /// </summary>
        /// <returns>Backlight</returns>
        public int GetBacklight()
        {
            int backlight;
            // Reads the current mode's backlight without saving and logs it.
            ExternalLib.AVOC.AVOCControl.avoc_get_backlight((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out backlight, ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error($"GetBacklight!!!: value: {backlight}");
            return backlight;
        }

        /// <summary>
        /// SetBacklight
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetBacklight(int value, 
            ExternalLib.AVOC.avoc_save_type_e saveType = ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE)
        {
            FSLogger.Error($"SetBacklight!!!: value: {value}, saveType: {saveType}");
            // Defaults to EZCALAVOC_SAVE. PictureReset passes EZCAL_AVOC_NO_SAVE instead, so the
            // value it sets is not stored.
            ExternalLib.AVOC.AVOCControl.avoc_set_backlight((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, value, saveType); //save
            return value;
        }

        /// <summary>
        /// PictureReset
        /// </summary>
        /// <returns>reseted</returns>
        public int PictureReset()
        {
            // Resets the current mode in a fixed order. First the driver reset and eco sensor off,
            // then the LFD-only modes, then the common features, then a colour tone chosen by
            // device kind, and finally backlight at the FMS maximum without save. It always
            // returns 0.
            string curPictureMode = ConvertHelper.GetPictureModeString(GetPictureMode());
            FSLogger.Error($"PictureReset. current picture mode: {curPictureMode}");
            // picture mode to current
            ExternalLib.AVOC.AVOCControl.avoc_reset_picture((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT);
            ExternalLib.AVOC.AVOCControl.avoc_set_eco_sensor((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE, 0);

            // Game, DICOM, director and enhancer are cleared only on LFD devices.
            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                SetGameMode(AvocGameModee.ECOE_GAME_MODE_OFF);
                SetDicomMode(0);
                SetDirectorMode(0);
                SetPictureEnhancer(0);
            }

            // Local dimming LOW, clarity OFF, AI features off, see-colour off, adaptive picture
            // off, eye saver off and apply-to-all-sources run for every device kind.
            SetLocaldimming("LOW");
            SetPictureClarity("OFF");
            TurnOffAiIntelligent();
            SetSeeColorMode(false);
            SetAdaptivePicture(ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF);
            SetEyeSaverMode(ExternalLib.AVOC.avoc_eye_saver_mode_e.AVOC_EYE_SAVER_MODE_OFF);
            SetApplyPictureMode(ExternalLib.AVOC.avoc_apply_picture_mode_e.AVOC_APPLY_PICTURE_MODE_ALL_SOURCES);

            // LFD gets tone OFF and standard colour temperature, both saved. Non-professional
            // monitors get STANDARD without save; professional monitors get no tone change. All
            // other devices get WARM2 without save and have tone mapping turned off when it is
            // supported and active.
            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                SetColorTone("OFF", true);
                SetColorTemperature((int)ExternalLib.AVOC.avoc_color_temperature_e.AVOC_COLOR_TEMPERATURE_STANDARD);
            }
            else if (Singleton<BasicInfoManager>.GetInstance().IsMonitor())
            {
                if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                {
                    SetColorTone("STANDARD", false);
                }
            }
            else
            {
                SetColorTone("WARM2", false);
                if(IsEnableHdrToneMapping() && IsActiveHdrToneMapping())
                {
                    ActiveHdrToneMapping(false);
                }
            }
            // Backlight comes from the FMS maximum in BasicInfo and is written with NO_SAVE.
            SetBacklight(Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.backlightMax,
               ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            return 0;
        }

        /// <summary>
        /// SetWhiteBalanceInterval
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetWhiteBalanceInterval(int value)
        {
            // Writes the 20-point interval setting with save and echoes the input rather than any
            // driver result.
            ExternalLib.AVOC.AVOCControl.avoc_set_20p_white_balance_interval(value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        /// <summary>
        /// GetWhiteBalanceInterval
        /// </summary>
        /// <returns>white balance interval</returns>
        public int GetWhiteBalanceInterval()
        {
            int value;
            ExternalLib.AVOC.AVOCControl.avoc_get_20p_white_balance_interval(out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public int SetGamma(int value)
        {
            // Writes gamma for the current mode with save and echoes the input value.
            ExternalLib.AVOC.AVOCControl.avoc_set_gamma((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public int GetGamma()
        {
            int value;
            ExternalLib.AVOC.AVOCControl.avoc_get_gamma((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public void SetGammaType(string gammaType)
        {
            FSLogger.Error("SetGammaType: " + gammaType);
            // Maps a gamma name to the driver enum. "2.4", "1886", "BT1886" and any unknown name
            // all select BT1886; matching is exact and case-sensitive.
            ExternalLib.AVOC.avoc_gamma_config_e _egc = ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_MAX;
            switch (gammaType)
            {
                case "ST2084":
                    _egc = ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_ST2084;
                    break;
                case "HLG":
                    _egc = ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_HLG;
                    break;
                case "2.2":
                    _egc = ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_2P2;
                    break;
                case "DICOM":
                    _egc = ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_DICOM;
                    break;
                case "2.4":
                case "1886":
                case "BT1886":
                    _egc = ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_BT1886;
                    break;
                default:
                    _egc = ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_BT1886;
                    break;
            }
            ExternalLib.AVOC.AVOCControl.avoc_set_gamma_config(_egc, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public string GetGammaType()
        {
            // Maps the driver enum back to the names SetGammaType accepts. BT1886 comes back as
            // "1886" and unknown values as "2.2". SCURVE is reported as "SCURVE", but SetGammaType
            // has no such case, so writing it back selects BT1886.
            string gammaType = "OFF";
            ExternalLib.AVOC.avoc_gamma_config_e _egc;
            ExternalLib.AVOC.AVOCControl.avoc_get_gamma_config(out _egc, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            switch (_egc)
            {
                case ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_ST2084:
                    gammaType = "ST2084";
                    break;
                case ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_HLG:
                    gammaType = "HLG";
                    break;
                case ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_BT1886:
                    gammaType = "1886";
                    break;
                case ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_2P2:
                    gammaType = "2.2";
                    break;
                case ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_DICOM:
                    gammaType = "DICOM";
                    break;
                case ExternalLib.AVOC.avoc_gamma_config_e.AVOC_GAMMA_SCURVE:
                    gammaType = "SCURVE";
                    break;
                default:
                    gammaType = "2.2";
                    break;
            }

            FSLogger.Error("GetGammaType: " + gammaType);
            return gammaType;
        }

        /// <summary>
        /// SetBrightness
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetBrightness(int value)
        {
            // The char cast wraps negative values into 16 bits, so -5 becomes 65531, which is the
            // form the getter maps back to -5. Contrast, tint and sharpness setters use the same
            // cast.
            char cValue = (char)value;
            ExternalLib.AVOC.AVOCControl.avoc_set_brightness((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, cValue,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        /// <summary>
        /// GetBrightness
        /// </summary>
        /// <returns>Brightness</returns>
        public int GetBrightness()
        {
            char value;
            ExternalLib.AVOC.AVOCControl.avoc_get_brightness((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            // The driver returns signed values in an unsigned 16-bit char. Values above the
            // threshold are shifted down by 65536, so for example 65531 becomes -5. The same rule
            // applies to contrast, tint, sharpness, blur and judder.
            if (value > GlobalDefine.Number.SHORT_MAX_VALUE)
            {
                return value - 65536;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// SetContrast
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetContrast(int value, 
            ExternalLib.AVOC.avoc_save_type_e saveType = ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE)
        {
            FSLogger.Error($"SetContrast. value: {value}, saveType: {saveType}");
            // Same 16-bit wrapping as SetBrightness. The save type is a parameter here so
            // ExcuteRecoverPictureInfo and AdjustFinalPictureInfo can choose it.
            char cValue = (char)value;
            ExternalLib.AVOC.AVOCControl.avoc_set_contrast((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, cValue,
                saveType);
            return value;
        }

        /// <summary>
        /// GetContrast
        /// </summary>
        /// <returns>Contrast</returns>
        public int GetContrast()
        {
            char value;
            ExternalLib.AVOC.AVOCControl.avoc_get_contrast((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            // Applies the same signed conversion as GetBrightness.
            if (value > GlobalDefine.Number.SHORT_MAX_VALUE)
            {
                return value - 65536;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// SetColorTint
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetColorTint(int value)
        {
            // Wraps negative tint values into the unsigned 16-bit form the driver takes.
            char cValue = (char)value;
            ExternalLib.AVOC.AVOCControl.avoc_set_color_tint((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, cValue,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        /// <summary>
        /// GetColorTint
        /// </summary>
        /// <returns>ColorTint</returns>
        public int GetColorTint()
        {
            char value;
            ExternalLib.AVOC.AVOCControl.avoc_get_color_tint((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            // Applies the same signed conversion as GetBrightness.
            if (value > GlobalDefine.Number.SHORT_MAX_VALUE)
            {
                return value - 65536;
            }
            else
            {
                return value;
            }
        }

        /// <summary>
        /// SetSharpness
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public int SetSharpness(int value, 
            ExternalLib.AVOC.avoc_save_type_e saveType = ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE)
        {
            FSLogger.Error($"SetSharpness. value: {value}, saveType: {saveType}");
            // Wraps negative values into 16 bits like SetContrast, and takes a save type.
            char cValue = (char)value;
            ExternalLib.AVOC.AVOCControl.avoc_set_sharpness((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, cValue,
                saveType);
            return value;
        }

        /// <summary>
        /// GetSharpness
        /// </summary>
        /// <returns>Sharpness</returns>
        public int GetSharpness()
        {
            char value;
            ExternalLib.AVOC.AVOCControl.avoc_get_sharpness((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            // Applies the same signed conversion as GetBrightness.
            if (value > GlobalDefine.Number.SHORT_MAX_VALUE)
            {
                return value - 65536;
            }
            else
            {
                return value;
            }
        }

        public string GetHDMIBlackLevel()
        {
            string value = "OFF";
            ExternalLib.AVOC.avoc_hdmi_black_level_e hbl;
            ExternalLib.AVOC.AVOCControl.avoc_get_hdmi_black_level((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out hbl,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // An unrecognised level is reported as "AUTO"; the initial "OFF" is always overwritten
            // by the switch.
            switch (hbl)
            {
                case ExternalLib.AVOC.avoc_hdmi_black_level_e.AVOC_HDMI_BLACK_LEVEL_AUTO:
                    value = "AUTO";
                    break;
                case ExternalLib.AVOC.avoc_hdmi_black_level_e.AVOC_HDMI_BLACK_LEVEL_NORMAL:
                    value = "NORMAL";
                    break;
                case ExternalLib.AVOC.avoc_hdmi_black_level_e.AVOC_HDMI_BLACK_LEVEL_LOW:
                    value = "LOW";
                    break;
                default:
                    value = "AUTO";
                    break;
            }
            return value;
        }
        public string GetDigitalCleanView()
        {
            string value = "OFF";
            ExternalLib.AVOC.avoc_digital_clean_view_e dcv;
            ExternalLib.AVOC.AVOCControl.avoc_get_digital_clean_view((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out dcv,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // An unrecognised value is reported as "OFF".
            switch (dcv)
            {
                case ExternalLib.AVOC.avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_OFF:
                    value = "OFF";
                    break;
                case ExternalLib.AVOC.avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_LOW:
                    value = "LOW";
                    break;
                case ExternalLib.AVOC.avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_MEDIUM:
                    value = "MEDIUM";
                    break;
                case ExternalLib.AVOC.avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_HIGH:
                    value = "HIGH";
                    break;
                case ExternalLib.AVOC.avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_AUTO:
                    value = "AUTO";
                    break;
                case ExternalLib.AVOC.avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_AUTO_VISUALIZATION:
                    value = "AUTO_VISUAL";
                    break;
                case ExternalLib.AVOC.avoc_digital_clean_view_e.AVOC_DIGITAL_CLEAN_VIEW_DEMO:
                    value = "DEMO";
                    break;
                default:
                    value = "OFF";
                    break;
            }
            return value;
        }

        public ExternalLib.AVOC.avoc_led_clear_motion_e GetLedClearMotion()
        {
            ExternalLib.AVOC.avoc_led_clear_motion_e value;
            // Returns the raw driver enum, read from the current mode without save.
            ExternalLib.AVOC.AVOCControl.avoc_get_led_clear_motion((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            return value;
        }

        /// <summary>
        /// GetColorTone
        /// </summary>
        /// <returns>AvocColorToneModee</returns>
        public AvocColorToneModee GetColorTone()
        {
            AvocColorToneModee ctm;
            // Reads without save and returns the driver enum as is.
            Avocd.AvocGetColorToneMode(out ctm, AvocSaveTypee.ECO_AVOC_NO_SAVE);
            return ctm;
        }

        /// <summary>
        /// SetColorTone
        /// </summary>
        /// <param name="mode">AvocColorToneModee</param>
        /// <returns></returns>
        public void SetColorTone(AvocColorToneModee mode, bool isSave = true)
        {
            // isSave selects between storing the tone and applying it only for now.
            Avocd.AvocSetColorToneMode(mode, isSave ? AvocSaveTypee.ECO_AVOC_SAVE : AvocSaveTypee.ECO_AVOC_NO_SAVE); //save
        }

        /// <summary>
        /// SetColorTone
        /// </summary>
        /// <param name="inputData">None/Off/Cool/Standard/Warm1/Warm2</param>
        /// <returns></returns>
        public int SetColorTone(string inputData, bool isSave = true)
        {
            FSLogger.Error($"SetColorTone. inputData: {inputData}, isSave: {isSave}");
            // Exact, case-sensitive match. "STANDARD" and "NORMAL" both select NORMAL, any other
            // string selects OFF, and the method always returns 0.
            switch (inputData)
            {
                case "None":
                    SetColorTone(AvocColorToneModee.AVOC_COLOR_TONE_NONE, isSave);
                    break;
                case "OFF":
                    SetColorTone(AvocColorToneModee.AVOC_COLOR_TONE_OFF, isSave);
                    break;
                case "COOL":
                    SetColorTone(AvocColorToneModee.AVOC_COLOR_TONE_COOL, isSave);
                    break;
                case "STANDARD":
                case "NORMAL":
                    SetColorTone(AvocColorToneModee.AVOC_COLOR_TONE_NORMAL, isSave);
                    break;
                case "WARM1":
                    SetColorTone(AvocColorToneModee.AVOC_COLOR_TONE_WARM1, isSave);
                    break;
                case "WARM2":
                    SetColorTone(AvocColorToneModee.AVOC_COLOR_TONE_WARM2, isSave);
                    break;
                default:
                    SetColorTone(AvocColorToneModee.AVOC_COLOR_TONE_OFF, isSave);
                    break;
            }
            return 0;
        }


        /// <summary>
        /// GetMotionLighting
        /// </summary>
        /// <returns>MotionLighting</returns>
        public int GetMotionLighting()
        {
            int value;
            // Reads the current mode's value; the driver's status is not checked.
            ExternalLib.AVOC.AVOCControl.avoc_get_motion_lighting((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value);
            return value;
        }

        /// <summary>
        /// GetColorSensorInfo
        /// </summary>
        /// <returns>Models.ColorSensorInfo</returns>
        public Models.ColorSensorInfo GetColorSensorInfo()
        {
            ExternalLib.AVOC.avoc_color_sensor_info_s csInfo;
            // Copies only lux and CCT out of the driver struct.
            ExternalLib.AVOC.AVOCControl.avoc_get_color_sensor_info(out csInfo);
            return new Models.ColorSensorInfo(csInfo.iLux, csInfo.iCCT);
        }


        /// <summary>
        /// GetEcoSensor
        /// </summary>
        /// <returns>onOff</returns>
        public int GetEcoSensor()
        {
            int value;
            // Reads the eco sensor state of the current mode without save.
            ExternalLib.AVOC.AVOCControl.avoc_get_eco_sensor((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE, out value);
            return value;
        }

        /// <summary>
        /// SetEcoSensor
        /// </summary>
        /// <param name="onOff"></param>
        public void SetEcoSensor(bool onOff)
        {
            // Maps true to 1 and false to 0 and always saves.
            ExternalLib.AVOC.AVOCControl.avoc_set_eco_sensor((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE,
                onOff ? 1 : 0);
        }

        /// <summary>
        /// SetWhiteBalance
        /// </summary>
        /// <param name="value">avoc_tpt_wb_s</param>
        /// <returns></returns>
        public int SetWhiteBalance(ExternalLib.AVOC.avoc_tpt_wb_s value)
        {
            // Each field is logged before the write; the struct is passed by ref to the driver
            // call and the method always returns 0.
            FSLogger.Error("SetWhiteBalance");
            FSLogger.Error($"gain_r: {value.gain_r}");
            FSLogger.Error($"gain_g: {value.gain_g}");
            FSLogger.Error($"gain_b: {value.gain_b}");
            FSLogger.Error($"offset_r: {value.offset_r}");
            FSLogger.Error($"offset_g: {value.offset_g}");
            FSLogger.Error($"offset_b: {value.offset_b}");

            ExternalLib.AVOC.AVOCControl.avoc_set_white_balance((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, ref value);
            return 0;
        }
        /// <summary>
        /// SetWhiteBalance
        /// </summary>
        /// <param name="inputData">gain_r,gain_g,gain_b,offset_r,offset_g,offset_b</param>
        /// <returns></returns>
        public int SetWhiteBalanceStr(string inputData)
        {
            FSLogger.Error("SetWhiteBalance:" + inputData);
            // Expects six comma-separated fields in the order gain r, g, b and offset r, g, b, the
            // same format GetWhiteBalance produces. Fewer than six fields throw
            // IndexOutOfRangeException.
            string[] tmp = inputData.Split(",");
            ExternalLib.AVOC.avoc_tpt_wb_s pWB;
            pWB.gain_r = CommonHelper.ToInt32(tmp[0]);
            pWB.gain_g = CommonHelper.ToInt32(tmp[1]);
            pWB.gain_b = CommonHelper.ToInt32(tmp[2]);
            pWB.offset_r = CommonHelper.ToInt32(tmp[3]);
            pWB.offset_g = CommonHelper.ToInt32(tmp[4]);
            pWB.offset_b = CommonHelper.ToInt32(tmp[5]);
            SetWhiteBalance(pWB);
            return 0;
        }

        /// <summary>
        /// GetWhiteBalance
        /// </summary>
        /// <returns>avoc_tpt_wb_s</returns>
        public ExternalLib.AVOC.avoc_tpt_wb_s GetWhiteBalanceRaw()
        {
            // Reads the current mode's 2-point gains and offsets; GetWhiteBalance and
            // GenerateCurrentPictureInfoItem build on this.
            ExternalLib.AVOC.avoc_tpt_wb_s pWB;
            ExternalLib.AVOC.AVOCControl.avoc_get_white_balance((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out pWB);
            return pWB;
        }

        /// <summary>
        /// ResetWhiteBalance
        /// </summary>
        /// <returns>white balance</returns>
        public int ResetWhiteBalance()
        {
            // Resets the current mode's white balance and always returns 0.
            ExternalLib.AVOC.AVOCControl.avoc_reset_white_balance((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT);
            return 0;
        }

        public int SetColorSpaceConfig(ExternalLib.AVOC.avoc_color_space_custom_config_e value)
        {
            // Writes the custom colour-space configuration of the current mode with save.
            ExternalLib.AVOC.AVOCControl.avoc_set_color_space_config((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return 0;
        }
        public ExternalLib.AVOC.avoc_color_space_custom_config_e GetColorSpaceConfig()
        {
            ExternalLib.AVOC.avoc_color_space_custom_config_e value;
            // Reads the configuration without save.
            ExternalLib.AVOC.AVOCControl.avoc_get_color_space_config((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            return value;
        }
        public int SetColorSpaceCustom(int color, ExternalLib.AVOC.avoc_tpt_rgb_s value)
        {
            // Professional monitors use the expert-monitor call, which takes no mode; other
            // devices write to the current mode. The return value is the colour index passed in,
            // not a driver status.
            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                ExternalLib.AVOC.AVOCControl.avoc_set_color_space_expert_monitor(color, value);
            }
            else
            {
                ExternalLib.AVOC.AVOCControl.avoc_set_color_space_custom_rgb((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                color, value);
            }
            return color;
        }
        public ExternalLib.AVOC.avoc_tpt_rgb_s GetColorSpaceCustomRaw(int color)
        {
            ExternalLib.AVOC.avoc_tpt_rgb_s value;

            // Uses the same device split as SetColorSpaceCustom, so values read here can be
            // written back through it unchanged.
            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                ExternalLib.AVOC.AVOCControl.avoc_get_color_space_expert_monitor(color, out value);
            }
            else
            {
                ExternalLib.AVOC.AVOCControl.avoc_get_color_space_custom_rgb((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, color, out value);
            }
            return value;
        }

        public int SetWhiteBalance20PInterval(int interval, ExternalLib.AVOC.avoc_rgb_e rgb, int value)
        {
            // Writes one channel of one 20-point interval with save and echoes the value.
            ExternalLib.AVOC.AVOCControl.avoc_set_20p_white_balance_by_interval((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                interval, rgb, value, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public void SetWhiteBalance20PInterval(string inputData)
        {
            // Parses the format GetWhiteBalance20PInterval produces: on/off first, then twenty
            // "r,g,b" groups for intervals 1 to 20. At least 21 slash-separated parts are needed.
            // The getter's trailing slash adds a 22nd, empty part, which is ignored.
            string[] V1 = inputData.Split("/");
            SetWhiteBalance20P(CommonHelper.ToInt32(V1[0]));
            for (int i = 1; i <= 20; i++)
            {
                string[] V2 = V1[i].Split(",");
                SetWhiteBalance20PInterval(i, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED, CommonHelper.ToInt32(V2[0]));
                SetWhiteBalance20PInterval(i, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN, CommonHelper.ToInt32(V2[1]));
                SetWhiteBalance20PInterval(i, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE, CommonHelper.ToInt32(V2[2]));
            }
        }

        public int GetWhiteBalance20PIntervalRaw(int interval, ExternalLib.AVOC.avoc_rgb_e rgb)
        {
            int value;
            // Reads one channel of one interval for the current mode.
            ExternalLib.AVOC.AVOCControl.avoc_get_20p_white_balance_by_interval((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                interval, rgb, out value, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public string GetWhiteBalance20PInterval()
        {
            // Builds "onoff/" followed by "r,g,b/" for each interval from 1 to 20. A slash follows
            // the blue value and a comma follows every other channel, so the string ends with a
            // slash, for example "1/10,20,30/.../10,20,30/".
            string rt = GetWhiteBalance20P().ToString() + "/";
            for (int i = 1; i <= 20; i++)
            {
                for(ExternalLib.AVOC.avoc_rgb_e j=ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED; j< ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_MAX; j=j+1)
                {
                    rt += GetWhiteBalance20PIntervalRaw(i, j).ToString();
                    if (j == ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE)
                        rt = rt + "/";
                    else
                        rt = rt + ",";
                }
            }
            return rt;
        }
        public int SetWhiteBalance20P(int value)
        {
            // Writes the 20-point on/off value with save and echoes it.
            ExternalLib.AVOC.AVOCControl.avoc_set_20p_white_balance((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }
        public int GetWhiteBalance20P()
        {
            int value;
            // GenerateCurrentPictureInfoItem treats only a result of exactly 1 as on.
            ExternalLib.AVOC.AVOCControl.avoc_get_20p_white_balance((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public int SetColorSpace(ExternalLib.AVOC.avoc_detail_color_space_e value)
        {
            // Writes the colour space enum directly with save and always returns 0.
            ExternalLib.AVOC.AVOCControl.avoc_set_color_space((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return 0;
        }
        public ExternalLib.AVOC.avoc_detail_color_space_e GetColorSpace()
        {
            ExternalLib.AVOC.avoc_detail_color_space_e value;
            // GenerateCurrentPictureInfoItem stores this enum, and ExcuteRecoverPictureInfo checks
            // it for CUSTOM.
            ExternalLib.AVOC.AVOCControl.avoc_get_color_space((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
            return value;
        }

        public int SetColorSpace(string value)
        {
            // Exact, case-sensitive match. An unknown string is logged and AUTO is written anyway;
            // the return value is the driver's result.
            ExternalLib.AVOC.avoc_detail_color_space_e cs = ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO;
            switch (value)
            {
                case "AUTO":
                    cs = ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO;
                    break;
                case "NATIVE":
                    cs = ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_NATIVE;
                    break;
                case "CUSTOM":
                    cs = ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_CUSTOM;
                    break;
                default:
                    FSLogger.Error("Fail set SetColorSpace. Invalid value. value: " + value);
                    break;
            }
            return ExternalLib.AVOC.AVOCControl.avoc_set_color_space((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, cs,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }
        public string GetColorSpaceStr()
        {
            // Returns null for any colour space other than AUTO, NATIVE or CUSTOM, after logging
            // it.
            string rt = null;
            ExternalLib.AVOC.avoc_detail_color_space_e cs = GetColorSpace();
            switch (cs)
            {
                case ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_AUTO:
                    rt = "AUTO";
                    break;
                case ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_NATIVE:
                    rt = "NATIVE";
                    break;
                case ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_CUSTOM:
                    rt = "CUSTOM";
                    break;
                default:
                    FSLogger.Error($"Fail GetColorSpaceStr. Invalid value. ColorSpace: {cs}");
                    break;
            }
            return rt;
        }

        public string GetWhiteBalance()
        {
            // Produces the six-field comma format that SetWhiteBalanceStr parses.
            ExternalLib.AVOC.avoc_tpt_wb_s wb = GetWhiteBalanceRaw();
            return wb.gain_r.ToString() + "," + wb.gain_g.ToString() + "," + wb.gain_b.ToString() + ","
                + wb.offset_r.ToString() + "," + wb.offset_g.ToString() + "," + wb.offset_b.ToString();
        }

        public string GetPictureClarity()
        {
            string value = "";
            ExternalLib.AVOC.avoc_auto_motion_plus_e value2;
            ExternalLib.AVOC.AVOCControl.avoc_get_auto_motion_plus((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value2,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // An unrecognised driver value is reported as "OFF".
            switch (value2)
            {
                case ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_OFF:
                    value = "OFF";
                    break;
                case ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_CLEAR:
                    value = "CLEAR";
                    break;
                case ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_STANDARD:
                    value = "STANDARD";
                    break;
                case ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_SMOOTH:
                    value = "SMOOTH";
                    break;
                case ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_CUSTOM:
                    value = "CUSTOM";
                    break;
                default:
                    value = "OFF";
                    break;
            }
            return value;
        }

        public void SetPictureClarity(string setValue)
        {
            FSLogger.Error("SetPictureClarity : " + setValue);
            // Exact, case-sensitive match on the five names GetPictureClarity returns; any other
            // string writes nothing. Each case saves its value.
            switch (setValue)
            {
                case "OFF":
                    ExternalLib.AVOC.AVOCControl.avoc_set_auto_motion_plus((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                        ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_OFF,
                        ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                    break;
                case "CLEAR":
                    ExternalLib.AVOC.AVOCControl.avoc_set_auto_motion_plus((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                        ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_CLEAR,
                        ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                    break;
                case "STANDARD":
                    ExternalLib.AVOC.AVOCControl.avoc_set_auto_motion_plus((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                        ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_STANDARD,
                        ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                    break;
                case "SMOOTH":
                    ExternalLib.AVOC.AVOCControl.avoc_set_auto_motion_plus((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                        ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_SMOOTH,
                        ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                    break;
                case "CUSTOM":
                    ExternalLib.AVOC.AVOCControl.avoc_set_auto_motion_plus((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT,
                        ExternalLib.AVOC.avoc_auto_motion_plus_e.AVOC_AUTO_MOTION_PLUS_CUSTOM,
                        ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                    break;
                default:
                    break;
            }
        }

        public int GetBlurreduction()
        {
            char value;
            ExternalLib.AVOC.AVOCControl.avoc_get_blur_reduction((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // Applies the same signed conversion as GetBrightness.
            if (value > GlobalDefine.Number.SHORT_MAX_VALUE)
            {
                return value - 65536;
            }
            else
            {
                return value;
            }
        }

        public int GetJudderreduction()
        {
            char value;
            ExternalLib.AVOC.AVOCControl.avoc_get_juddler_reduction((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // Applies the same signed conversion as GetBrightness.
            if (value > GlobalDefine.Number.SHORT_MAX_VALUE)
            {
                return value - 65536;
            }
            else
            {
                return value;
            }
        }


        /// <summary>
        /// GetLocaldimming
        /// </summary>
        /// <returns>Off/Low/STANDARD/High/Demo/Auto</returns>
        public string GetLocaldimming()
        {
            string value = "";
            ExternalLib.AVOC.avoc_smart_led_e smartLed;
            ExternalLib.AVOC.AVOCControl.avoc_get_smart_led((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out smartLed,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error(string.Format("GetLocaldimming. {0}", smartLed));
            // An unrecognised driver value is reported as "AUTO".
            switch (smartLed)
            {
                case ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_OFF:
                    value = "OFF";
                    break;
                case ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_LOW:
                    value = "LOW";
                    break;
                case ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_STANDARD:
                    value = "STANDARD";
                    break;
                case ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_HIGH:
                    value = "HIGH";
                    break;
                case ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_DEMO:
                    value = "DEMO";
                    break;
                case ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_AUTO:
                    value = "AUTO";
                    break;
                default:
                    value = "AUTO";
                    break;
            }
            return value;
        }


        /// <summary>
        /// SetLocaldimming
        /// </summary>
        /// <param name="value">Off/Low/STANDARD/High/Demo/Auto</param>
        /// <returns></returns>
        public void SetLocaldimming(string value)
        {
            ExternalLib.AVOC.avoc_smart_led_e smartLed = ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_OFF;
            // Matching is case-sensitive on the upper-case names that GetLocaldimming returns; any
            // other string selects STANDARD. PictureReset relies on "LOW".
            switch (value)
            {
                case "OFF":
                    smartLed = ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_OFF;
                    break;
                case "LOW":
                    smartLed = ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_LOW;
                    break;
                case "STANDARD":
                    smartLed = ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_STANDARD;
                    break;
                case "HIGH":
                    smartLed = ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_HIGH;
                    break;
                case "DEMO":
                    smartLed = ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_DEMO;
                    break;
                case "AUTO":
                    smartLed = ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_AUTO;
                    break;
                default:
                    smartLed = ExternalLib.AVOC.avoc_smart_led_e.AVOC_SMART_LED_STANDARD;
                    break;
            }
            ExternalLib.AVOC.AVOCControl.avoc_set_smart_led((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, smartLed,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }


        /// <summary>
        /// GetFlimMode
        /// </summary>
        /// <returns>Off/Auto1/Auto2/Cinema smooth</returns>
        public string GetFlimMode()
        {
            string value = "";
            ExternalLib.AVOC.avoc_film_mode_e filmMode;
            ExternalLib.AVOC.AVOCControl.avoc_get_film_mode((int)ExternalLib.AVOC.avoc_mode_e.AVOC_PIC_MODE_CURRENT, out filmMode,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            // An unrecognised driver value is reported as "OFF".
            switch (filmMode)
            {
                case ExternalLib.AVOC.avoc_film_mode_e.AVOC_FILM_MODE_OFF:
                    value = "OFF";
                    break;
                case ExternalLib.AVOC.avoc_film_mode_e.AVOC_FILM_MODE_AUTO1:
                    value = "AUTO1";
                    break;
                case ExternalLib.AVOC.avoc_film_mode_e.AVOC_FILM_MODE_AUTO2:
                    value = "AUTO2";
                    break;
                case ExternalLib.AVOC.avoc_film_mode_e.AVOC_FILM_MODE_CINEMA_SMOOTH:
                    value = "CINEMA_SMOOTH";
                    break;
                default:
                    value = "OFF";
                    break;
            }
            return value;
        }

        public void SetCalibrationStatus(string value)
        {
            // The input is upper-cased, so "on" and "ON" both enable; any other value disables and
            // a null value throws. The status applies to the driver's current picture mode.
            ExternalLib.AVOC.avoc_setting_on_off_e onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF;
            FSLogger.Error(string.Format("SetCalibrationStatus: {0}, curPictureMode: {1}", value.ToUpperInvariant(), GetPictureMode()));
            switch (value.ToUpperInvariant())
            {
                case "OFF":
                    onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF;
                    break;
                case "ON":
                    onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_ON;
                    break;
                default:
                    onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF;
                    break;
            } // End switch of calibrationStatus

            ExternalLib.AVOC.AVOCControl.avoc_set_ezcal_status(onOff);
        }

        public void SetCalibrationStatusByPictureMode(int pMode, string value)
        {
            // Same mapping as SetCalibrationStatus, but the status goes to the picture mode given
            // as an int. AdjustFinalPictureInfo uses it for the custom target mode.
            ExternalLib.AVOC.avoc_setting_on_off_e onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF;
            FSLogger.Error(string.Format("SetCalibrationStatusByPictureMode: {0}, pMode: {1}", value.ToUpperInvariant(), pMode));
            switch (value.ToUpperInvariant())
            {
                case "OFF":
                    onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF;
                    break;
                case "ON":
                    onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_ON;
                    break;
                default:
                    onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF;
                    break;
            } // End switch of calibrationStatus
            ExternalLib.AVOC.AVOCControl.avoc_set_ezcal_status_by_pmode(pMode, onOff);
        }

        public string GetCalibrationStatus()
        {
            ExternalLib.AVOC.avoc_setting_on_off_e onOff = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF;
            // Anything but ON reads as "OFF".
            ExternalLib.AVOC.AVOCControl.avoc_get_ezcal_status(out onOff);
            FSLogger.Error("getCalibrationStatus:" + onOff.ToString());
            string value;
            switch (onOff)
            {
                case ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF:
                    value = "OFF";
                    break;
                case ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_ON:
                    value = "ON";
                    break;
                default:
                    value = "OFF";
                    break;
            }
            return value;
        }

        public AvocPictureModee[] GetPictureModeListToRecover(AvocPictureModee previousPictureMode)
        {
            // In basic-only mode each list has a single SDR entry; otherwise it pairs the SDR mode
            // at index 0 with its HDR partner at index 1. Either member of a pair yields the same
            // list, so HDR_MOVIE gives [MOVIE, HDR_MOVIE]. Modes outside the five pairs give a
            // single-entry list holding the mode itself.
            bool isBasicOnlyMode = false;
            if (Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.ezcalMode == Configs.Enums.FMS_ENUM_EZCAL_MODE.FMS_ENUM_EZCAL_MODE_BASIC_ONLY)
            {
                isBasicOnlyMode = true;
            }

            AvocPictureModee[] pictureModeListForRecover;
            switch (previousPictureMode)
            {
                case AvocPictureModee.AVOC_PICTURE_MODE_ECO:
                case AvocPictureModee.AVOC_PICTURE_MODE_HDR_ECO:
                    pictureModeListForRecover = new AvocPictureModee[isBasicOnlyMode ? 1 : 2];
                    pictureModeListForRecover[0] = AvocPictureModee.AVOC_PICTURE_MODE_ECO;
                    if (!isBasicOnlyMode)
                    {
                        pictureModeListForRecover[1] = AvocPictureModee.AVOC_PICTURE_MODE_HDR_ECO;
                    }
                    break;

                case AvocPictureModee.AVOC_PICTURE_MODE_STANDARD:
                case AvocPictureModee.AVOC_PICTURE_MODE_HDR_STANDARD:
                    pictureModeListForRecover = new AvocPictureModee[isBasicOnlyMode ? 1 : 2];
                    pictureModeListForRecover[0] = AvocPictureModee.AVOC_PICTURE_MODE_STANDARD;
                    if (!isBasicOnlyMode)
                    {
                        pictureModeListForRecover[1] = AvocPictureModee.AVOC_PICTURE_MODE_HDR_STANDARD;
                    }
                    break;

                case AvocPictureModee.AVOC_PICTURE_MODE_MOVIE:
                case AvocPictureModee.AVOC_PICTURE_MODE_HDR_MOVIE:
                    pictureModeListForRecover = new AvocPictureModee[isBasicOnlyMode ? 1 : 2];
                    pictureModeListForRecover[0] = AvocPictureModee.AVOC_PICTURE_MODE_MOVIE;
                    if (!isBasicOnlyMode)
                    {
                        pictureModeListForRecover[1] = AvocPictureModee.AVOC_PICTURE_MODE_HDR_MOVIE;
                    }
                    break;

                // The two expert modes are paired as if EXPERT2 were EXPERT1's HDR partner.
                case AvocPictureModee.AVOC_PICTURE_MODE_EXPERT1:
                case AvocPictureModee.AVOC_PICTURE_MODE_EXPERT2:
                    pictureModeListForRecover = new AvocPictureModee[isBasicOnlyMode ? 1 : 2];
                    pictureModeListForRecover[0] = AvocPictureModee.AVOC_PICTURE_MODE_EXPERT1;
                    if (!isBasicOnlyMode)
                    {
                        pictureModeListForRecover[1] = AvocPictureModee.AVOC_PICTURE_MODE_EXPERT2;
                    }
                    break;

                case AvocPictureModee.AVOC_PICTURE_MODE_DYNAMIC:
                case AvocPictureModee.AVOC_PICTURE_MODE_HDR_VIVID:
                    pictureModeListForRecover = new AvocPictureModee[isBasicOnlyMode ? 1 : 2];
                    pictureModeListForRecover[0] = AvocPictureModee.AVOC_PICTURE_MODE_DYNAMIC;
                    if (!isBasicOnlyMode)
                    {
                        pictureModeListForRecover[1] = AvocPictureModee.AVOC_PICTURE_MODE_HDR_VIVID;
                    }
                    break;

                // Unlisted modes are never given an HDR partner, even outside basic-only mode.
                default:
                    pictureModeListForRecover = new AvocPictureModee[1];
                    pictureModeListForRecover[0] = previousPictureMode;
                    break;
            }

            return pictureModeListForRecover;
        }

        public Models.PictureInfoItem GenerateCurrentPictureInfoItem()
        {
            // Reads every setting of the driver's current picture mode into one item. The item
            // holds the value shapes ExcuteRecoverPictureInfo writes back, plus the calibration
            // status and the current input source.
            string calStatus = GetCalibrationStatus();

            AvocPictureModee pictureMode = GetPictureMode();
            AvocColorToneModee colorTone = GetColorTone();
            int backlight = GetBacklight();
            int brightness = GetBrightness();
            int contrast = GetContrast();
            int sharpness = GetSharpness();
            string localDimming = GetLocaldimming();
            string gammaType = GetGammaType();
            // True only when tone mapping is both supported and active, so unsupported hardware
            // always stores false.
            bool hdrToneMapping = (IsEnableHdrToneMapping() && IsActiveHdrToneMapping()) ? true : false;
            string pictureClarity = GetPictureClarity();

            // Colour temperature and enhancer stay 0 unless the device is LFD; a professional
            // monitor reads only the expert colour temperature. These are the same device kinds
            // for which ExcuteRecoverPictureInfo writes them back.
            int colorTemperature = 0;
            int pictureEnhancer = 0;
            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                colorTemperature = GetColorTemperature();
                pictureEnhancer = GetPictureEnhancer();
            }else if(Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor()){
                colorTemperature = (int)GetColorTemperatureForExpertMonitor();
            }

            ExternalLib.AVOC.avoc_tpt_wb_s wbRaw = GetWhiteBalanceRaw();
            Models.WhiteBalance2P whiteBalance2P = new Models.WhiteBalance2P(
                new Models.RGB(wbRaw.gain_r, wbRaw.gain_g, wbRaw.gain_b),
                new Models.RGB(wbRaw.offset_r, wbRaw.offset_g, wbRaw.offset_b)
                );
            bool whiteBalance20POnOff = (GetWhiteBalance20P() == 1) ? true : false;

            // Intervals 1 to 20 go into slots 0 to 19. Each entry keeps its own interval number,
            // and that number is what the restore uses.
            Models.WhiteBalance20P[] wb20pInfoArray = new Models.WhiteBalance20P[20];
            for (int i = 1; i <= 20; i++)
            {
                Models.RGB rt = new Models.RGB(
                        GetWhiteBalance20PIntervalRaw(i, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED),
                        GetWhiteBalance20PIntervalRaw(i, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN),
                        GetWhiteBalance20PIntervalRaw(i, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE)
                        );

                Models.WhiteBalance20P _wb20p = new Models.WhiteBalance20P(i, rt);
                wb20pInfoArray[i - 1] = _wb20p;
            }

            // Reads the six custom colour entries by index 0 to 5; ExcuteRecoverPictureInfo writes
            // them back by array position.
            Models.RGB[] customRGBInfo = new Models.RGB[6];
            for (int color = 0; color < 6; color++)
            {
                ExternalLib.AVOC.avoc_tpt_rgb_s cs = GetColorSpaceCustomRaw(color);
                customRGBInfo[color] = new Models.RGB(
                    CommonHelper.ToInt32(cs.red),
                    CommonHelper.ToInt32(cs.green),
                    CommonHelper.ToInt32(cs.blue)
                    );
            }

            Models.PictureInfoItem pictureInfoCurrentItem = new Models.PictureInfoItem(
                    calStatus
                  , pictureMode
                  , colorTone
                  , backlight
                  , brightness
                  , contrast
                  , sharpness
                  , localDimming
                  , gammaType
                  , hdrToneMapping
                  , pictureClarity
                  , whiteBalance2P
                  , wb20pInfoArray
                  , whiteBalance20POnOff
                  , pictureEnhancer
                  , colorTemperature
                  , GetColorSpace()
                  , customRGBInfo
                  , Singleton<TVServiceControl>.GetInstance().GetCurrentSource()
                );

            return pictureInfoCurrentItem;
        }

        /// <summary>
        /// use only measure.
        /// store original(SDR/HDR) and current picture info
        /// </summary>
        public void StorePictureInfo()
        {
            // Saves the pre-calibration state to the JSON file in a fixed order. It captures and
            // turns off the global features, reads the source's own mode without a pattern, then
            // reads SDR items and, if enabled, HDR items for the current, movie, dynamic and
            // standard modes. It restores the mode that was active with the video, writes the file
            // in the background and lifts the black screen.
            FSLogger.Error("StorePictureInfo");

            Singleton<TvCommonControl>.GetInstance().HideNewHome();

            Models.PictureInfoGroup previousGroup = null;
            Models.PictureInfoGroup standardGroup = null;
            Models.PictureInfoGroup movieGroup = null;
            Models.PictureInfoGroup dynamicGroup = null;
            Models.PictureInfoGroup currentGroup = null;

            // ShowMuteLayout is called on both sides of HideAll, so the black mute layout is the
            // last thing shown.
            Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Black);
            Singleton<ViewControl>.GetInstance().HideAll();
            Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Black);
            // Root transparency is on only while waiting for the input source to become active,
            // then turned off again.
            Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(true);
            Singleton<TVServiceControl>.GetInstance().WaitUntilActivateSourceState();
            Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(false);

            // The global feature states are captured before they are switched off, so the file
            // keeps the user's values. DICOM and director are read only on LFD and stored as 0
            // elsewhere.
            Models.AIIntelligent aiIntelligent = GetAIIntelligentInfo();
            bool seeColor = GetSeeColorMode();
            AvocGameModee gameMode = GetGameMode();
            ExternalLib.AVOC.avoc_eye_saver_mode_e eyeSaver = GetEyeSaverMode();
            ExternalLib.AVOC.avoc_setting_on_off_e adaptivePicture = GetAdaptivePicture();
            ExternalLib.AVOC.avoc_apply_picture_mode_e applyPicMode = GetApplyPictureMode();
            int dicomMode = Singleton<BasicInfoManager>.GetInstance().IsLFD() ? GetDicomMode() : 0;
            int directorMode = Singleton<BasicInfoManager>.GetInstance().IsLFD() ? GetDirectorMode() : 0;

            // These features are all switched off before any picture mode is visited. The captured
            // values go into the file for the recover paths to reapply.
            TurnOffAiIntelligent();
            SetSeeColorMode(false);
            SetGameMode(AvocGameModee.ECOE_GAME_MODE_OFF);
            SetEyeSaverMode(ExternalLib.AVOC.avoc_eye_saver_mode_e.AVOC_EYE_SAVER_MODE_OFF);
            SetAdaptivePicture(ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF);
            SetApplyPictureMode(ExternalLib.AVOC.avoc_apply_picture_mode_e.AVOC_APPLY_PICTURE_MODE_ALL_SOURCES);
            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                SetDicomMode(0);
                SetDirectorMode(0);
            }

            // previousGroup is read from the mode active on the input source, before any pattern
            // is shown. It uses only the SDR member of that mode's pair, so a previous HDR_MOVIE
            // is read as MOVIE on non-LFD devices, and its HDR part is always null.
            AvocPictureModee previousPictureMode = GetPictureMode();
            FSLogger.Error($"previousPictureMode: {previousPictureMode}");
            AvocPictureModee[] previousPictureModeListToRecover = GetPictureModeListToRecover(previousPictureMode);
            previousGroup = new Models.PictureInfoGroup(GeneratePictureInfoItem(previousPictureModeListToRecover[0], false, skipShowVideoPattern:true), null);
            // After the black SDR video starts and 300 ms pass, the mode is read again. This
            // value, curMMSourcePictureMode, drives the current group and is restored at the end,
            // separately from previousPictureMode.
            Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"), GlobalDefine.Number.NUMBER_ONE, false);
            Thread.Sleep(300);
            AvocPictureModee curMMSourcePictureMode = GetPictureMode();
            FSLogger.Error($"curMMSourcePicMode: {curMMSourcePictureMode}");
            AvocPictureModee[] curPictureModeListToRecover = GetPictureModeListToRecover(curMMSourcePictureMode);
            // The list named standard holds the movie pair and feeds movieGroup; the one named
            // movte holds the standard pair and feeds standardGroup.
            AvocPictureModee[] standardPictureModeListToRecover = GetPictureModeListToRecover(AvocPictureModee.AVOC_PICTURE_MODE_MOVIE);
            AvocPictureModee[] dynamicPictureModeListToRecover = GetPictureModeListToRecover(AvocPictureModee.AVOC_PICTURE_MODE_DYNAMIC);
            AvocPictureModee[] movtePictureModeListToRecover = GetPictureModeListToRecover(AvocPictureModee.AVOC_PICTURE_MODE_STANDARD);

            // Each call switches mode on non-LFD devices, so the active mode changes four times
            // here. All calls skip the pattern step because the SDR video is already running.
            currentGroup = new Models.PictureInfoGroup(GeneratePictureInfoItem(curPictureModeListToRecover[0], false, skipShowVideoPattern: true), null);
            movieGroup = new Models.PictureInfoGroup(GeneratePictureInfoItem(standardPictureModeListToRecover[0], false, skipShowVideoPattern: true), null);
            dynamicGroup = new Models.PictureInfoGroup(GeneratePictureInfoItem(dynamicPictureModeListToRecover[0], false, skipShowVideoPattern: true), null);
            standardGroup = new Models.PictureInfoGroup(GeneratePictureInfoItem(movtePictureModeListToRecover[0], false, skipShowVideoPattern: true), null);

            // The HDR pass runs only outside basic-only mode, where every list has two entries.
            // The HDR pattern is shown once, and all four HDR items are read under it.
            if (Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.ezcalMode != Configs.Enums.FMS_ENUM_EZCAL_MODE.FMS_ENUM_EZCAL_MODE_BASIC_ONLY)
            {
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_fhd_hdr"), GlobalDefine.Number.NUMBER_ONE, false);
                if (curPictureModeListToRecover.Length > 1)
                {
                    currentGroup.HDR = GeneratePictureInfoItem(curPictureModeListToRecover[1], true, skipShowVideoPattern: true);
                }
                if (standardPictureModeListToRecover.Length > 1)
                {
                    movieGroup.HDR = GeneratePictureInfoItem(standardPictureModeListToRecover[1], true, skipShowVideoPattern: true);
                }
                if (dynamicPictureModeListToRecover.Length > 1)
                {
                    dynamicGroup.HDR = GeneratePictureInfoItem(dynamicPictureModeListToRecover[1], true, skipShowVideoPattern: true);
                }
                if (movtePictureModeListToRecover.Length > 1)
                {
                    standardGroup.HDR = GeneratePictureInfoItem(movtePictureModeListToRecover[1], true, skipShowVideoPattern: true);
                }
            }

            // movie_v pattern 출력
            if (Singleton<MultimediaManager>.GetInstance().IsShowVideo("hdr", GlobalDefine.Number.NUMBER_ONE))
            {
                // When the HDR video is still reported, the SDR black video is put back before the
                // final mode switch.
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"), GlobalDefine.Number.NUMBER_ONE, false);
            }

            // The item reads above left the last visited mode active, so the mode seen with the
            // video pattern is restored. On LFD the wait is skipped, as it is throughout.
            SetPictureMode(curMMSourcePictureMode);
            if (!Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                CommonHelper.WaitUntilPictureModeChanged(curMMSourcePictureMode);
            }

            // The file holds the five groups (previous, current, movie, dynamic, standard)
            // together with the global features captured earlier.
            Models.PictureInfo pictureInfoFinal = new Models.PictureInfo(
                aiIntelligent, seeColor,gameMode,eyeSaver,adaptivePicture,applyPicMode,dicomMode,directorMode,previousGroup,currentGroup
                ,movieGroup,dynamicGroup,standardGroup);

            pictureInfoFinal.Dump();

            // The JSON is written on a worker task with waitMs 5000, and the write is timed. A
            // failure is only logged, so the recover paths later see whatever file exists, or skip
            // when there is none.
            FSParallelThread.Task(new WorkerTask((object o) =>
            {
                using (CheckTime cTime = new CheckTime("WriteAllText checkTime"))
                {
                    try
                    {
                        cTime.Check();
                        File.WriteAllText("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json", pictureInfoFinal.ToJson());
                        cTime.Check();
                    }
                    catch (Exception e)
                    {
                        FSLogger.Error($"Fail to save pictureInfo json file. err: {e}");
                    }
                }
                // After the write, the worker posts a request to lift the black mute layout
                // through the event manager, in addition to the direct call below.
                FSEventManager.Send(delegate (FSEventManager.Object obj)
                {
                    Singleton<ViewControl>.GetInstance().HideMuteLayout();
                }, new FSEventManager.Object(this), FSEventManager.Priority.NORMAL, "StorePictureInfo");
                return null;
                })
            , null, waitMs: 5000);

            Singleton<ViewControl>.GetInstance().HideMuteLayout();
        }

        /// <summary>
        /// use only measure.
        /// recover original(SDR/HDR) picture info
        /// </summary>
        /// <returns></returns>
        public void RecoverPictureInfo(bool isMeasureCustomData = false, bool recoverPreviousGroup = true)
        {
            // Restores the saved groups without deleting the file. A read or parse error deletes
            // the file and returns. A file that parses as empty is also deleted, but the steps
            // below still run with null sections, so only the screen handling and the LFD resets
            // take effect.
            FSLogger.Error("RecoverPictureInfo");
            if (!File.Exists("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json"))
            {
                FSLogger.Error("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json is not exists");
                FSLogger.Error($"skip RecoverPictureInfo");
                return;
            }

            Models.PictureInfo pictureInfo = null;
            try
            {
                // A parsed but empty file is treated like a missing one.
                pictureInfo = new Models.PictureInfo(File.ReadAllText("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json"));
                if (pictureInfo != null && pictureInfo.isEmpty)
                {
                    pictureInfo = null;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to read /opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json. err: {e}");
                RemovePictureInfo();
                return;
            }

            if(pictureInfo == null)
            {
                RemovePictureInfo();
            }

            // Restores movie, dynamic and standard, then current. Current runs last, so its mode
            // is the one active afterwards unless the previous group is applied next.
            AdjustPictureInfo(pictureInfo?.movieGroup, isMeasureCustomData);
            AdjustPictureInfo(pictureInfo?.dynamicGroup, isMeasureCustomData);
            AdjustPictureInfo(pictureInfo?.standardGroup, isMeasureCustomData);
            AdjustPictureInfo(pictureInfo?.currentGroup, isMeasureCustomData);

            // movie_v 패턴만 제거
            Singleton<MultimediaManager>.GetInstance().StopVideo();

            // With recoverPreviousGroup set, the screen is blacked out, the method waits for the
            // source and then restores the mode the source originally had.
            if (recoverPreviousGroup)
            {
                Singleton<ViewControl>.GetInstance().HideAll();
                Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Black);
                Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(true);
                Singleton<TVServiceControl>.GetInstance().WaitUntilActivateSourceState();
                Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(false);
                AdjustPictureInfo(pictureInfo?.previousGroup, isMeasureCustomData);
            }

            // On LFD, game, DICOM and director are always zeroed first. They are set back to the
            // file's values only when not measuring custom data; when measuring, AI features are
            // switched off instead.
            if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                SetGameMode(AvocGameModee.ECOE_GAME_MODE_OFF);
                SetDicomMode(0);
                SetDirectorMode(0);

                // only custom picture info measure.
                if (isMeasureCustomData)
                {
                    TurnOffAiIntelligent();
                }
                else
                {
                    if (pictureInfo != null)
                    {
                        SetGameMode(pictureInfo.gameMode);
                        SetDicomMode(pictureInfo.dicomMode);
                        SetDirectorMode(pictureInfo.directorMode);
                        SetAIIntelligentInfo(pictureInfo.aiIntelligent);
                        // These features are written only when the current state differs, so
                        // unchanged ones cause no driver call. AI settings make the same
                        // comparison inside SetAIIntelligentInfo.
                        if (GetSeeColorMode() != pictureInfo.seeColor)
                        {
                            SetSeeColorMode(pictureInfo.seeColor);
                        }
                        if (GetAdaptivePicture() != pictureInfo.adaptivePicture)
                        {
                            SetAdaptivePicture(pictureInfo.adaptivePicture);
                        }
                        if (GetEyeSaverMode() != pictureInfo.eyeSaver)
                        {
                            SetEyeSaverMode(pictureInfo.eyeSaver);
                        }
                        if (GetApplyPictureMode() != pictureInfo.applyPicMode)
                        {
                            SetApplyPictureMode(pictureInfo.applyPicMode);
                        }
                    }
                }
            }
            else
            {
                // Other devices restore the game mode and the global features from the file but
                // have no DICOM or director values to restore.
                if (pictureInfo != null)
                {
                    SetGameMode(pictureInfo.gameMode);
                    SetAIIntelligentInfo(pictureInfo.aiIntelligent);
                    if (GetSeeColorMode() != pictureInfo.seeColor)
                    {
                        SetSeeColorMode(pictureInfo.seeColor);
                    }
                    if (GetAdaptivePicture() != pictureInfo.adaptivePicture)
                    {
                        SetAdaptivePicture(pictureInfo.adaptivePicture);
                    }
                    if (GetEyeSaverMode() != pictureInfo.eyeSaver)
                    {
                        SetEyeSaverMode(pictureInfo.eyeSaver);
                    }
                    if (GetApplyPictureMode() != pictureInfo.applyPicMode)
                    {
                        SetApplyPictureMode(pictureInfo.applyPicMode);
                    }
                }
            }
        }

        /// <summary>
        /// only EzcalGrpcService
        /// </summary>
        public void AdjustFinalPictureInfo()
        {
            // Finishes a calibration session. It records the calibrated mode in vconf and reads
            // the saved file. It then either finalises the calibrated values or restores the
            // original groups, applies extra per-device data, and finally deletes the file and
            // resets the calibration state in CalibraionDataControl. The restore steps depend on
            // whether the status is CALIBRATED and on the device kind.
            FSLogger.Error("AdjustFinalPictureInfo");
            bool isMonitor = Singleton<BasicInfoManager>.GetInstance().IsMonitor();
            bool isLFD = Singleton<BasicInfoManager>.GetInstance().IsLFD();

            // The preset name is used only for the CUSTOM_ADJUST label; with no custom data it is
            // null and the label becomes "custom_".
            string _presetName = Singleton<CalibraionDataControl>.GetInstance().CustomData?.presetName;

            Configs.Enums.CALIBRATE_STATUS calStatus = Singleton<CalibraionDataControl>.GetInstance().CalibrateStatus;
            Configs.Enums.CALIBRATION_MODE calMode = Singleton<CalibraionDataControl>.GetInstance().CalibrationMode;
            FSLogger.Error($"AdjustFinalPictureInfo. calStatus: {calStatus}, calMode: {calMode}");

            if (calStatus == Configs.Enums.CALIBRATE_STATUS.CALIBRATED)
            {
                // Maps the calibration mode to the label stored in vconf: both professional modes
                // give "professional", and NONE or any other mode gives "basic". A failed write is
                // only logged.
                string calibratedMode = "";
                switch (calMode)
                {
                    case Configs.Enums.CALIBRATION_MODE.BASIC:
                        calibratedMode = "basic";
                        break;
                    case Configs.Enums.CALIBRATION_MODE.PROFESSIONAL:
                    case Configs.Enums.CALIBRATION_MODE.PROFESSIONAL_HDR:
                        calibratedMode = "professional";
                        break;
                    case Configs.Enums.CALIBRATION_MODE.CUSTOM_ADJUST:
                        calibratedMode = "custom_" + _presetName;
                        break;
                    default:
                        calibratedMode = "basic";
                        break;
                }

                FSLogger.Error($"write Calibrated mode to vconf. calibratedMode: " + calibratedMode);
                if ( !VconfHelper.SetVconfString("db/ezcal/calibrated_mode", calibratedMode) )
                {
                    FSLogger.Error($"Fail to VCONF_KEY_CALIBRATED_MODE. calibratedMode: " + calibratedMode);
                }
            }

            // Unlike RecoverPictureInfo, a missing or unreadable file does not stop this method.
            // pictureInfo stays null and the steps that need it are skipped.
            Models.PictureInfo pictureInfo = null;
            if (!File.Exists("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json"))
            {
                FSLogger.Error("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json is not exists");
            }
            else
            {
                try
                {
                    pictureInfo = new Models.PictureInfo(File.ReadAllText("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json"));
                    if (pictureInfo != null && pictureInfo.isEmpty)
                    {
                        pictureInfo = null;
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Fail to read /opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json. err: {e}");
                    RemovePictureInfo();
                }

                if (pictureInfo == null)
                {
                    RemovePictureInfo();
                }
            }

            // Captured here, before ClearCalibrationPictureInfo runs at the end.
            Models.PictureInfo calibratedPictureInfo = Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo;

            // Monitors get their standard group back and then return to the mode active before,
            // because AdjustPictureInfo leaves the standard mode selected.
            if (isMonitor)
            {
                if (pictureInfo == null)
                {
                    FSLogger.Error($"originalPicInfo is null. skip AdjustPictureInfo");
                }
                else
                {
                    AvocPictureModee preMode = GetPictureMode();
                    AdjustPictureInfo(pictureInfo.standardGroup);
                    SetPictureMode(preMode);
                }
            }

            // Calibrated path: the status is switched on under the SDR pattern and again under the
            // HDR pattern, so it is set for both the SDR and the HDR modes.
            if (calStatus == Configs.Enums.CALIBRATE_STATUS.CALIBRATED && calibratedPictureInfo != null)
            {
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"), GlobalDefine.Number.NUMBER_ONE, false);
                Thread.Sleep(300);
                SetCalibrationStatus("ON");

                if(Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                {
                    // Only a professional monitor in PROFESSIONAL mode has its 32-point intervals
                    // 1 and 2 overwritten with interval 3's red, green and blue values.
                    if(calMode == Configs.Enums.CALIBRATION_MODE.PROFESSIONAL)
                    {
                        Set32pWhiteBalanceByInterval(1, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED, Get32pWhiteBalanceByInterval(3, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED));
                        Set32pWhiteBalanceByInterval(1, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN, Get32pWhiteBalanceByInterval(3, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN));
                        Set32pWhiteBalanceByInterval(1, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE, Get32pWhiteBalanceByInterval(3, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE));
                        Set32pWhiteBalanceByInterval(2, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED, Get32pWhiteBalanceByInterval(3, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED));
                        Set32pWhiteBalanceByInterval(2, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN, Get32pWhiteBalanceByInterval(3, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN));
                        Set32pWhiteBalanceByInterval(2, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE, Get32pWhiteBalanceByInterval(3, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE));

                        // targetPictureMode stays -1 unless a custom target was chosen, and then
                        // the copy step is skipped.
                        int targetPictureMode = -1;
                        if (Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode == Configs.Enums.TARGET_PICTURE_MODE.CUSTOM_1)
                        {
                            targetPictureMode = (int)ExternalLib.AVOC.avoc_picture_mode_e.AVOC_PICTURE_MODE_CUSTOM1;
                        }
                        else if (Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode == Configs.Enums.TARGET_PICTURE_MODE.CUSTOM_2)
                        {
                            targetPictureMode = (int)ExternalLib.AVOC.avoc_picture_mode_e.AVOC_PICTURE_MODE_CUSTOM2;
                        }

                        int gamma = GetGammaForExpertMonitor();
                        if (targetPictureMode != -1)
                        {
                            // Gamma is lowered by 2 only while the movie mode's values are copied
                            // into the target mode and its calibration status is set; for example,
                            // 5 becomes 3 for the copy and is restored to 5 below.
                            SetGammaForExpertMonitor(gamma - 2);
                            CopyPictureModeCurrentToCurrent((int)AvocPictureModee.AVOC_PICTURE_MODE_MOVIE, targetPictureMode);
                            SetCalibrationStatusByPictureMode(targetPictureMode, "ON");
                        }
                        // Contrast 45 and sharpness 0 are written with save after the copy, so
                        // they do not reach the target mode through it.
                        SetContrast(45, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                        SetSharpness(0, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                        SetGammaForExpertMonitor(gamma);
                    }
                }
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_fhd_hdr"), GlobalDefine.Number.NUMBER_ONE, false);
                Thread.Sleep(300);
                SetCalibrationStatus("ON");

                // With PROFESSIONAL_HDR the HDR white balance is left as calibrated; otherwise the
                // SDR 2-point values saved in the calibrated info are copied into the HDR mode.
                if (calMode == Configs.Enums.CALIBRATION_MODE.PROFESSIONAL_HDR)
                {
                    FSLogger.Error($"Skip copy SDR's 2pwb data to HDR's 2pwb");
                }
                else
                {
                    FSLogger.Error($"Copy SDR's 2pwb data to HDR's 2pwb");
                    Models.WhiteBalance2P pictureInfoItem = calibratedPictureInfo.currentGroup.SDR.whiteBalance2P;
                    if (pictureInfoItem != null)
                    {
                        ExternalLib.AVOC.avoc_tpt_wb_s _wb = new ExternalLib.AVOC.avoc_tpt_wb_s();
                        _wb.gain_r = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.R);
                        _wb.gain_g = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.G);
                        _wb.gain_b = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.B);
                        _wb.offset_r = CommonHelper.DoubleToInt32(pictureInfoItem.offset.R);
                        _wb.offset_g = CommonHelper.DoubleToInt32(pictureInfoItem.offset.G);
                        _wb.offset_b = CommonHelper.DoubleToInt32(pictureInfoItem.offset.B);
                        // Professional monitors skip this copy even though the values were
                        // prepared.
                        if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                        {
                            SetWhiteBalance(_wb);
                        }
                    }
                }
                // The SDR black video is restored after the HDR steps.
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"), GlobalDefine.Number.NUMBER_ONE, false);
            }
            else
            {
                // Non-calibrated path: all four groups and the global features are restored from
                // the file, as in RecoverPictureInfo, except that the previous group waits until
                // later.
                if (pictureInfo == null)
                {
                    FSLogger.Error($"originalPicInfo is null. skip AdjustPictureInfo to original");
                }
                else
                {
                    AdjustPictureInfo(pictureInfo.movieGroup);
                    AdjustPictureInfo(pictureInfo.dynamicGroup);
                    AdjustPictureInfo(pictureInfo.standardGroup);
                    AdjustPictureInfo(pictureInfo.currentGroup);

                    // On LFD, game, DICOM and director are zeroed and then set to the file's
                    // values; other devices restore only the game mode.
                    if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
                    {
                        SetGameMode(AvocGameModee.ECOE_GAME_MODE_OFF);
                        SetDicomMode(0);
                        SetDirectorMode(0);
                        SetGameMode(pictureInfo.gameMode);
                        SetDicomMode(pictureInfo.dicomMode);
                        SetDirectorMode(pictureInfo.directorMode);
                    }
                    else
                    {
                        SetGameMode(pictureInfo.gameMode);
                    }

                    // As in RecoverPictureInfo, each feature is written only when it differs from
                    // the current state.
                    SetAIIntelligentInfo(pictureInfo.aiIntelligent);
                    if (GetSeeColorMode() != pictureInfo.seeColor)
                    {
                        SetSeeColorMode(pictureInfo.seeColor);
                    }
                    if (GetAdaptivePicture() != pictureInfo.adaptivePicture)
                    {
                        SetAdaptivePicture(pictureInfo.adaptivePicture);
                    }
                    if (GetEyeSaverMode() != pictureInfo.eyeSaver)
                    {
                        SetEyeSaverMode(pictureInfo.eyeSaver);
                    }
                    if (GetApplyPictureMode() != pictureInfo.applyPicMode)
                    {
                        SetApplyPictureMode(pictureInfo.applyPicMode);
                    }
                }
            }

            // All layouts are hidden before the final per-device step, which works on the source
            // picture.
            Singleton<ViewControl>.GetInstance().HideAll();

            if (calStatus == Configs.Enums.CALIBRATE_STATUS.CALIBRATED)
            {
                if (isMonitor)
                {
                    // preMode falls back to the enum default when the file or its previous SDR
                    // item is missing.
                    AvocPictureModee preMode = (pictureInfo == null ||
                        pictureInfo.previousGroup == null ||
                        pictureInfo.previousGroup.SDR == null ||
                        pictureInfo.previousGroup.SDR.pictureMode == null) ? default(AvocPictureModee) : pictureInfo.previousGroup.SDR.pictureMode;

                    // Basic calibration, or any non-professional monitor, gets the extra
                    // calibrated white balance only when the source's original mode counts as a PC
                    // picture mode.
                    if(Singleton<CalibraionDataControl>.GetInstance().CalibrationMode == Configs.Enums.CALIBRATION_MODE.BASIC ||
                        !Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
                    {
                        if (CommonHelper.IsPcPictureMode(preMode))
                        {
                            AdjustMonitorExtraCalibratedData();
                        }
                    }

                    // A professional monitor after PROFESSIONAL calibration, with a PC source
                    // mode, is switched to the chosen custom target mode.
                    if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor() &&
                        Singleton<CalibraionDataControl>.GetInstance().CalibrationMode == Configs.Enums.CALIBRATION_MODE.PROFESSIONAL &&
                        CommonHelper.IsPcPictureMode(preMode))
                    {
                        if (Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode == Configs.Enums.TARGET_PICTURE_MODE.CUSTOM_1)
                        {
                            SetPictureMode((AvocPictureModee)ExternalLib.AVOC.avoc_picture_mode_e.AVOC_PICTURE_MODE_CUSTOM1);
                        }
                        else if (Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode == Configs.Enums.TARGET_PICTURE_MODE.CUSTOM_2)
                        {
                            SetPictureMode((AvocPictureModee)ExternalLib.AVOC.avoc_picture_mode_e.AVOC_PICTURE_MODE_CUSTOM2);
                        }
                    }
                }
                else if (isLFD)
                {
                    // LFD devices always get the calibrated extras when the status is CALIBRATED,
                    // whatever the source mode.
                    AdjustLFDExtraCalibratedData();
                }
            }
            else
            {
                // Without calibration, the source's original mode is restored under a black
                // screen. On LFD no pattern is shown during this step.
                if (pictureInfo == null)
                {
                    FSLogger.Error($"originalPicInfo is null. skip AdjustPictureInfo to original");
                }
                else
                {
                    Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Black);
                    Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(true);
                    Singleton<TVServiceControl>.GetInstance().WaitUntilActivateSourceState();
                    Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(false);

                    AdjustPictureInfo(pictureInfo.previousGroup, skipShowVideoPattern: isLFD);

                    if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
                    {
                        SetGameMode(AvocGameModee.ECOE_GAME_MODE_OFF);
                        SetDicomMode(0);
                        SetDirectorMode(0);
                        SetGameMode(pictureInfo.gameMode);
                        SetDicomMode(pictureInfo.dicomMode);
                        SetDirectorMode(pictureInfo.directorMode);
                    }
                    else
                    {
                        SetGameMode(pictureInfo.gameMode);
                    }

                    SetAIIntelligentInfo(pictureInfo.aiIntelligent);
                    if (GetSeeColorMode() != pictureInfo.seeColor)
                    {
                        SetSeeColorMode(pictureInfo.seeColor);
                    }
                    if (GetAdaptivePicture() != pictureInfo.adaptivePicture)
                    {
                        SetAdaptivePicture(pictureInfo.adaptivePicture);
                    }
                    if (GetEyeSaverMode() != pictureInfo.eyeSaver)
                    {
                        SetEyeSaverMode(pictureInfo.eyeSaver);
                    }
                    if (GetApplyPictureMode() != pictureInfo.applyPicMode)
                    {
                        SetApplyPictureMode(pictureInfo.applyPicMode);
                    }
                }
            }

            // Runs on every path: the files are deleted, the calibrated info is cleared, and
            // status, mode and target are reset to NONE, so a later session starts from nothing.
            RemovePictureInfo();
            Singleton<CalibraionDataControl>.GetInstance().ClearCalibrationPictureInfo();
            Singleton<CalibraionDataControl>.GetInstance().CalibrateStatus = Configs.Enums.CALIBRATE_STATUS.NONE;
            Singleton<CalibraionDataControl>.GetInstance().CalibrationMode = Configs.Enums.CALIBRATION_MODE.NONE;
            Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode = Configs.Enums.TARGET_PICTURE_MODE.NONE;
            Singleton<ViewControl>.GetInstance().HideMuteLayout();
        }

        public void RemovePictureInfo()
        {
            // Deletes both the older and the v2 JSON file. Each deletion has its own try, so a
            // failure on the first does not stop the second.
            try
            {
                if(File.Exists("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo.json"))
                {
                    File.Delete("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo.json");
                }
            }
            catch(Exception e)
            {
                FSLogger.Error($"Fail to delete /opt/data/com.quavilor.tv.ezcalapp/pictureinfo.json. err: {e}");
            }


            try
            {
                if (File.Exists("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json"))
                {
                    File.Delete("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json");
                }
            }
            catch(Exception e)
            {
                FSLogger.Error($"Fail to delete /opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json. err: {e}");
            }
        }

        public void StoreCalibratedPictureInfo()
        {
            // Shows the SDR black video and waits 300 ms before checking. If calibrated info is
            // already stored the method returns, so only the first call after
            // AdjustFinalPictureInfo's reset records values.
            FSLogger.Error("StoreCalibratedPictureInfo");

            Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"), GlobalDefine.Number.NUMBER_ONE, false);
            Thread.Sleep(300);
            CalibraionDataControl calData = Singleton<CalibraionDataControl>.GetInstance();
            if (calData.CalibratedPictureInfo != null)
            {
                FSLogger.Error($"CalibratedPictureInfo is not null. skip StoreCalibratedPictureInfo.");
                return;
            }

            // Stores only the current SDR item plus the global features; the previous, movie,
            // dynamic and standard slots stay null. DICOM and director are read on every device
            // kind here.
            calData.CalibratedPictureInfo = new Models.PictureInfo(GetAIIntelligentInfo(), GetSeeColorMode(),
                GetGameMode(),
                GetEyeSaverMode(),
                GetAdaptivePicture(),
                GetApplyPictureMode(),
                GetDicomMode(),
                GetDirectorMode(),
                null, new Models.PictureInfoGroup(GenerateCurrentPictureInfoItem(), null), null, null, null);
            calData.CalibratedPictureInfo.Dump();
        }

        public void RecoverCalibratedPictureInfo()
        {
            // Applies only the calibrated current SDR item. The picture mode is set here on
            // non-LFD devices and set again inside ExcuteRecoverPictureInfo.
            FSLogger.Error("RecoverCalibratedPictureInfo");
            Models.PictureInfo pictureInfo = Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo;
            if(pictureInfo == null)
            {
                FSLogger.Error($"pictureInfo is null. skip RecoverCalibratedPictureInfo");
                return;
            }

            if (!Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                SetPictureMode(pictureInfo.currentGroup.SDR.pictureMode);
            }
            ExcuteRecoverPictureInfo(pictureInfo.currentGroup.SDR);
        }

        public void RecoverOriginalPictureInfo()
        {
            // Applies the saved current SDR item from the file without deleting it. A read error,
            // or a file that parses as empty, deletes the file and returns.
            FSLogger.Error("RecoverOriginalPictureInfo");
            if (!File.Exists("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json"))
            {
                FSLogger.Error("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json is not exists");
                FSLogger.Error($"skip RecoverOriginalPictureInfo");
                return;
            }

            Models.PictureInfo pictureInfo = null;
            try
            {
                pictureInfo = new Models.PictureInfo(File.ReadAllText("/opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json"));
                if (pictureInfo != null && pictureInfo.isEmpty)
                {
                    pictureInfo = null;
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail to read /opt/data/com.quavilor.tv.ezcalapp/pictureinfo_v2.json. err: {e}");
                RemovePictureInfo();
                return;
            }

            if (pictureInfo == null)
            {
                RemovePictureInfo();
                return;
            }

            // 패턴 출력 없이 PictrueMode만 변경하여 HDR에서 적용하려면 출력해야 바뀜..
            if (!Singleton<BasicInfoManager>.GetInstance().IsLFD())
            {
                SetPictureMode(pictureInfo.currentGroup.SDR.pictureMode);
            }
            ExcuteRecoverPictureInfo(pictureInfo.currentGroup.SDR);

            // After PROFESSIONAL calibration on a professional monitor, the custom target mode's
            // values are copied into the movie mode, and the movie mode is selected.
            if (Singleton<CalibraionDataControl>.GetInstance().CalibrationMode == Configs.Enums.CALIBRATION_MODE.PROFESSIONAL &&
                Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                int sourcePictrueMode = (int)ExternalLib.AVOC.avoc_picture_mode_e.AVOC_PICTURE_MODE_CUSTOM1;
                if(Singleton<CalibraionDataControl>.GetInstance().TargetPictureMode == Configs.Enums.TARGET_PICTURE_MODE.CUSTOM_2)
                {
                    sourcePictrueMode = (int)ExternalLib.AVOC.avoc_picture_mode_e.AVOC_PICTURE_MODE_CUSTOM2;
                }

                int destPictrueMode = (int)ExternalLib.AVOC.avoc_picture_mode_e.AVOC_PICTURE_MODE_MOVIE;
                CopyPictureModeCurrentToCurrent(sourcePictrueMode, destPictrueMode);
                SetPictureMode((AvocPictureModee)destPictrueMode);
            }
        }

        public void AdjustMonitorExtraCalibratedData()
        {
            // Writes the calibrated 2-point white balance into the mode active on the source, then
            // sets colour tone STANDARD with save and switches the calibration status on. It
            // returns early when either the calibrated info or its white balance is missing.
            FSLogger.Error("AdjustMonitorExtraCalibratedData");
            if(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo == null)
            {
                FSLogger.Error($"skip AdjustMonitorExtraCalibratedData. CalibratedPictureInfo is null");
                return;
            }

            Models.WhiteBalance2P pictureInfoItem = Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.whiteBalance2P;
            if(pictureInfoItem == null)
            {
                FSLogger.Error($"skip AdjustMonitorExtraCalibratedData. calibratedWb2P is null");
                return;
            }

            // Waits for the source under a black screen, so the values land in the source's own
            // mode.
            Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Black);
            Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(true);
            Singleton<TVServiceControl>.GetInstance().WaitUntilActivateSourceState();
            Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(false);

            FSLogger.Error($"adjust picture data!! curPicmode: {GetPictureMode()}");
            ExternalLib.AVOC.avoc_tpt_wb_s _wb = new ExternalLib.AVOC.avoc_tpt_wb_s();
            _wb.gain_r = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.R);
            _wb.gain_g = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.G);
            _wb.gain_b = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.B);
            _wb.offset_r = CommonHelper.DoubleToInt32(pictureInfoItem.offset.R);
            _wb.offset_g = CommonHelper.DoubleToInt32(pictureInfoItem.offset.G);
            _wb.offset_b = CommonHelper.DoubleToInt32(pictureInfoItem.offset.B);
            SetWhiteBalance(_wb);

            SetColorTone("STANDARD", true);
            SetCalibrationStatus("ON");
        }

        public void AdjustLFDExtraCalibratedData()
        {
            // Writes the calibrated LFD values into the mode active on the source: game, DICOM and
            // director, gamma type, enhancer, colour temperature, backlight, 2-point and 20-point
            // white balance and colour space, and finally the calibration status. It returns early
            // when the calibrated info or its 2-point white balance is missing.
            FSLogger.Error("AdjustLFDExtraCalibratedData");
            if (Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo == null)
            {
                FSLogger.Error($"skip AdjustLFDExtraCalibratedData. CalibratedPictureInfo is null");
                return;
            }

            Models.WhiteBalance2P pictureInfoItem = Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.whiteBalance2P;
            Models.WhiteBalance20P[] wb20POnOff = Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.whiteBalance20P;
            if (pictureInfoItem == null)
            {
                FSLogger.Error($"skip AdjustLFDExtraCalibratedData. calibratedWb2P is null");
                return;
            }

            Singleton<ViewControl>.GetInstance().ShowMuteLayout(Color.Black);
            Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(true);
            Singleton<TVServiceControl>.GetInstance().WaitUntilActivateSourceState();
            Singleton<ViewControl>.GetInstance().rootLayout.SetTransparency(false);

            FSLogger.Error("adjust picture data!! curPicmode: " + ConvertHelper.GetPictureModeString(GetPictureMode()));

            // Game, DICOM and director are zeroed first and then set to the calibrated values.
            SetGameMode(AvocGameModee.ECOE_GAME_MODE_OFF);
            SetDicomMode(0);
            SetDirectorMode(0);
            SetGameMode(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.gameMode);
            SetDicomMode(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.dicomMode);
            SetDirectorMode(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.directorMode);

            SetGammaType(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.gammaType);
            SetPictureEnhancer(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.pictureEnhancer);
            SetColorTemperature(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.colorTemperture);
            SetBacklight(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.backlight,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);

            ExternalLib.AVOC.avoc_tpt_wb_s _wb = new ExternalLib.AVOC.avoc_tpt_wb_s();
            _wb.gain_r = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.R);
            _wb.gain_g = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.G);
            _wb.gain_b = CommonHelper.DoubleToInt32(pictureInfoItem.rgb.B);
            _wb.offset_r = CommonHelper.DoubleToInt32(pictureInfoItem.offset.R);
            _wb.offset_g = CommonHelper.DoubleToInt32(pictureInfoItem.offset.G);
            _wb.offset_b = CommonHelper.DoubleToInt32(pictureInfoItem.offset.B);
            SetWhiteBalance(_wb);

            // The 20-point values are written only when the calibrated item had them on; otherwise
            // the switch is left as the device has it.
            if (Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.whiteBalance20POnOff)
            {
                SetWhiteBalance20P(1);
                foreach (Models.WhiteBalance20P _wbOnOff in wb20POnOff)
                {
                    SetWhiteBalance20PInterval(_wbOnOff.interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_RED, CommonHelper.DoubleToInt32(_wbOnOff.rgb.R));
                    SetWhiteBalance20PInterval(_wbOnOff.interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_GREEN, CommonHelper.DoubleToInt32(_wbOnOff.rgb.G));
                    SetWhiteBalance20PInterval(_wbOnOff.interval, ExternalLib.AVOC.avoc_rgb_e.AVOC_RGB_BLUE, CommonHelper.DoubleToInt32(_wbOnOff.rgb.B));
                }
            }


            SetColorSpace(Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.colorspace);
            if (Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.colorspace == ExternalLib.AVOC.avoc_detail_color_space_e.AVOC_COLOR_SPACE_CUSTOM)
            {
                Models.RGB[] customRGB = Singleton<CalibraionDataControl>.GetInstance().CalibratedPictureInfo.currentGroup.SDR.colorRGB;
                for (int i = 0; i < customRGB.Length; i++)
                {
                    // The same byte cast as in ExcuteRecoverPictureInfo, keeping the low 8 bits of
                    // each value.
                    byte red = (byte)Convert.ToInt32(customRGB[i].R);
                    byte green = (byte)Convert.ToInt32(customRGB[i].G);
                    byte blue = (byte)Convert.ToInt32(customRGB[i].B);
                    ExternalLib.AVOC.avoc_tpt_rgb_s _rgb = new ExternalLib.AVOC.avoc_tpt_rgb_s()
                    {
                        red = red,
                        green = green,
                        blue = blue,
                    };
                    SetColorSpaceCustom(i, _rgb);
                }
            }

            SetCalibrationStatus("ON");
        }

        public Models.AIIntelligent GetAIIntelligentInfo()
        {
            // Reads the seven AI-related vconf keys. The helpers' return values are ignored, and
            // any exception yields a default AIIntelligent instead of a partial one.
            try
            {
                bool aiTech;
                VconfHelper.GetVconfBool("db/aitech/enable", out aiTech);
                int aiBrightness;
                VconfHelper.GetVconfInt("db/last/enable/ai_brightness", out aiBrightness);
                int aiSound;
                VconfHelper.GetVconfInt("db/last/enable/ai_sound", out aiSound);
                int avaOnOff;
                VconfHelper.GetVconfInt("db/aisound-app/ava_onoff_flag", out avaOnOff);
                int activeVoiceAmpifier;
                VconfHelper.GetVconfInt("db/last/enable/active_voice_amplifier", out activeVoiceAmpifier);
                int aiVolume;
                VconfHelper.GetVconfInt("db/last/enable/ai_volume", out aiVolume);
                int volumeSetting;
                VconfHelper.GetVconfInt("db/menu/ai/volume_setting", out volumeSetting);

                Models.AIIntelligent rt = new Models.AIIntelligent(aiTech, aiBrightness, aiSound, avaOnOff, activeVoiceAmpifier, aiVolume, volumeSetting);
                rt.Dump();
                return rt;
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to GetAIIntelligentInfo. err: " + e.Message);
                return new Models.AIIntelligent();
            }
        }

        public void SetAIIntelligentInfo(Models.AIIntelligent aiIntelligent)
        {
            // A null argument is logged and ignored.
            if (aiIntelligent == null)
            {
                FSLogger.Error($"skip SetAIIntelligentInfo. aiIntelligent is null");
                return;
            }

            // Reads the same seven keys as GetAIIntelligentInfo and writes nothing when all seven
            // match the target.
            bool isSame = true;

            bool aiTech;
            VconfHelper.GetVconfBool("db/aitech/enable", out aiTech);
            int aiBrightness;
            VconfHelper.GetVconfInt("db/last/enable/ai_brightness", out aiBrightness);
            int aiSound;
            VconfHelper.GetVconfInt("db/last/enable/ai_sound", out aiSound);
            int avaOnOff;
            VconfHelper.GetVconfInt("db/aisound-app/ava_onoff_flag", out avaOnOff);
            int activeVoiceAmpifier;
            VconfHelper.GetVconfInt("db/last/enable/active_voice_amplifier", out activeVoiceAmpifier);
            int aiVolume;
            VconfHelper.GetVconfInt("db/last/enable/ai_volume", out aiVolume);
            int volumeSetting;
            VconfHelper.GetVconfInt("db/menu/ai/volume_setting", out volumeSetting);

            if (aiTech != aiIntelligent.aiTech)
            { 
                isSame = false;
            }

            if (aiBrightness != aiIntelligent.aiBrightness)
            {
                isSame = false;
            }

            if (aiSound != aiIntelligent.aiSound)
            {
                isSame = false;
            }

            if (avaOnOff != aiIntelligent.avaOnOff)
            {
                isSame = false;
            }

            if (activeVoiceAmpifier != aiIntelligent.activeVoiceAmpifier)
            {
                isSame = false;
            }

            if (aiVolume != aiIntelligent.aiVolume)
            {
                isSame = false;
            }

            if (volumeSetting != aiIntelligent.volumeSetting)
            {
                isSame = false;
            }

            if (isSame)
            {
                FSLogger.Error($"skip SetAIIntelligentInfo. isSame {isSame}");
                return;
            }

            try
            {
                // When the AI switch is currently off, it is turned on before the other keys are
                // written. The target switch value is written last, after every int key.
                if (!aiTech)
                {
                    VconfHelper.SetVconfBool("db/aitech/enable", true);
                }

                VconfHelper.SetVconfInt("db/last/enable/ai_brightness", aiIntelligent.aiBrightness);
                VconfHelper.SetVconfInt("db/last/enable/ai_sound", aiIntelligent.aiSound);
                VconfHelper.SetVconfInt("db/aisound-app/ava_onoff_flag", aiIntelligent.avaOnOff);
                VconfHelper.SetVconfInt("db/last/enable/active_voice_amplifier", aiIntelligent.activeVoiceAmpifier);
                VconfHelper.SetVconfInt("db/last/enable/ai_volume", aiIntelligent.aiVolume);
                VconfHelper.SetVconfInt("db/menu/ai/volume_setting", aiIntelligent.volumeSetting);
                VconfHelper.SetVconfBool("db/aitech/enable", aiIntelligent.aiTech); // last
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to SetAIIntelligentInfo. err: " + e.Message);
            }
        }

        public void TurnOffAiIntelligent()
        {
            try
            {
                // Turns everything off through SetAIIntelligentInfo: switch false and all six ints
                // 0. This does nothing when that is already the state.
                SetAIIntelligentInfo(new Models.AIIntelligent(false, 0, 0, 0, 0, 0, 0));
            }
            catch(Exception e)
            {
                FSLogger.Error("fail TurnOffAiIntelligent. err: " + e.Message);
            }
        }

        public int GetColorTemperature()
        {
            int value;
            // Reads the LFD colour temperature value without save and logs it.
            ExternalLib.AVOC.AVOCControl.avoc_get_color_temperature(out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error(string.Format("GetColorTemperature: {0}", value));
            return value;
        }
        public int SetColorTemperature(int value)
        {
            FSLogger.Error(string.Format("SetColorTemperature: {0}", value));
            // Writes with save and returns the driver's result.
            return ExternalLib.AVOC.AVOCControl.avoc_set_color_temperature(value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public int GetPictureEnhancer()
        {
            int value;
            // Reads the enhancer's active mode without save.
            ExternalLib.AVOC.AVOCControl.avoc_get_enhancer_active_mode(out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error(string.Format("GetPictureEnhancer: {0}", value));
            return value;
        }
        public int SetPictureEnhancer(int value)
        {
            FSLogger.Error(string.Format("SetPictureEnhancer: {0}", value));
            // Writes the enhancer mode with save and returns the driver's result.
            return ExternalLib.AVOC.AVOCControl.avoc_set_enhancer_active_mode(value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public AvocGameModee GetGameMode()
        {
            AvocGameModee value;
            // Reads the game mode through Avocd without save.
            Avocd.AvocGetGameMode(AvocSaveTypee.ECO_AVOC_NO_SAVE, out value);
            FSLogger.Error(string.Format("GetGameMode: {0}", value));
            return value;
        }

        public int SetGameMode(AvocGameModee mode)
        {
            FSLogger.Error(string.Format("SetGameMode: {0}", mode));
            // Writes the game mode through Avocd with save and returns its result.
            return Avocd.AvocSetGameMode(AvocSaveTypee.ECO_AVOC_SAVE, mode);
        }
        public int GetDicomMode()
        {
            int value;
            // Reads the DICOM mode without save.
            ExternalLib.AVOC.AVOCControl.avoc_get_dicom_mode(out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error(string.Format("GetDicomMode: {0}", value));
            return value;
        }
        public int SetDicomMode(int mode)
        {
            FSLogger.Error(string.Format("SetDicomMode: {0}", mode));
            // Writes the DICOM mode with save and returns the driver's result.
            return ExternalLib.AVOC.AVOCControl.avoc_set_dicom_mode(mode,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public int GetDirectorMode()
        {
            int value;
            // Reads the director mode without save.
            ExternalLib.AVOC.AVOCControl.avoc_get_director_mode(out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error(string.Format("GetDirectorMode: {0}", value));
            return value;
        }
        public int SetDirectorMode(int mode)
        {
            FSLogger.Error(string.Format("SetDirectorMode: {0}", mode));
            // Writes the director mode with save and returns the driver's result.
            return ExternalLib.AVOC.AVOCControl.avoc_set_director_mode(mode,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public int GetHDR10PlusMode()
        {
            int value;
            // Reads the HDR10+ mode without save.
            ExternalLib.AVOC.AVOCControl.avoc_get_hdr10_plus_mode(out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE);
            FSLogger.Error(string.Format("GetHDR10PlusMode: {0}", value));
            return value;
        }
        public int SetHDR10PlusMode(int mode)
        {
            FSLogger.Error(string.Format("SetHDR10PlusMode: {0}", mode));
            // Writes the HDR10+ mode with save and returns the driver's result.
            return ExternalLib.AVOC.AVOCControl.avoc_set_hdr10_plus_mode(mode,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public void SetMedicalMode(int onoff)
        {
            try
            {
                // Sends the on/off value in arg1 of a master-value request; exceptions are logged
                // only.
                ExternalLib.AVOC.AVOCMasterValue_s mv = new ExternalLib.AVOC.AVOCMasterValue_s();
                mv.arg1 = onoff;
                mv.arg2 = 0;
                mv.arg3 = 0;
                mv.args = null;
                ExternalLib.AVOC.AVOCControl.avoc_set_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_SET_MEDICAL_DATA_UPDATE_FLAING, mv);
            }
            catch (Exception e)
            {
                FSLogger.Error($"Fail SetMedicalDataUpdateFlag. err : {e.Message}");
            }
        }
        public int GetMgaTargetType()
        {
            try
            {
                // Uses the same vconf handshake as GetCalibrationTargetInfo: the key is reset to
                // "none", the driver is asked, and the key is read back. Any failure, an empty
                // reply or a leftover "none" returns 0, and so does any exception.
                ExternalLib.AVOC.AVOCMasterValue_s mv = new ExternalLib.AVOC.AVOCMasterValue_s();
                mv.arg1 = 0;
                mv.arg2 = 0;
                mv.arg3 = 0;
                mv.args = null;

                if (!VconfHelper.SetVconfString("memory/ezcal/materValue", "none"))
                {
                    FSLogger.Error($"Fail to init vconf string. use dummy data");
                    return 0;
                }
                ExternalLib.AVOC.AVOCControl.avoc_set_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_GET_MGA_TARGET, mv);
                string materValue;
                if (!VconfHelper.GetVconfString("memory/ezcal/materValue", "none", out materValue)
                    || materValue == null || materValue.Length == 0 || materValue == "none")
                {
                    FSLogger.Error($"Fail to GetMgaTargetType from factorys. use dummy data");
                    return 0;
                }
                // The reply is parsed with CommonHelper.ToInt16 and returned as int.
                return CommonHelper.ToInt16(materValue);
            }
            catch(Exception e)
            {
                FSLogger.Error($"Fail to GetMgaTargetType. err: {e}");
                return 0;
            }
        }

        public void BlockPictureSetting(bool onOff)
        {
            FSLogger.Error($"not implement yet");
        }

        public int GetWCRIndex()
        {
            try
            {
                // Returns arg1 of the driver's reply, or 0 when the call throws.
                ExternalLib.AVOC.AVOCMasterValue_s mv;
                ExternalLib.AVOC.AVOCControl.avoc_get_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_WHITE_COLOR_REFINEMENT_INDEX, out mv);
                return mv.arg1;
            }
            catch(Exception e)
            {
                FSLogger.Error($"Fail GetWCRIndex. err : {e.Message}");
                return 0;
            }
        }

        public void ActiveHdrToneMapping(bool onOff)
        {
            FSLogger.Error(string.Format("ActiveHdrToneMapping: {0}", onOff));
            try
            {
                // Maps true to 1 and false to 0; a throwing driver call is logged as unsupported.
                ExternalLib.AVOC.AVOCControl.avoc_set_hdr_tone_mapping(onOff ? 1 : 0);
            }
            catch(Exception e)
            {
                FSLogger.Error("Not supported function. " + e.Message);
            }
        }

        public bool IsActiveHdrToneMapping()
        {
            try
            {
                // True only when the driver call returns 0 and reports active as 1; any failure or
                // exception gives false.
                int isSuccess, isActive;
                isSuccess = ExternalLib.AVOC.AVOCControl.avoc_get_hdr_tone_mapping(out isActive);

                bool ret = (isSuccess == 0 && isActive == 1) ? true : false;
                FSLogger.Error(string.Format("IsActiveHdrToneMapping. isSuccess: {0}, ret: {1}", isSuccess, ret));
                return ret;
            }
            catch (Exception e)
            {
                FSLogger.Error("Not supported function. " + e.Message);
                return false;
            }
        }

        public bool IsEnableHdrToneMapping()
        {
            try
            {
                // True only when the check returns exactly 1; exceptions give false.
                bool ret = (ExternalLib.AVOC.AVOCControl.avoc_check_hdr_tone_mapping() == 1) ? true : false;
                FSLogger.Error(string.Format("IsEnableHdrToneMapping. ret: {0}", ret));
                return ret;
            }
            catch (Exception e)
            {
                FSLogger.Error("Not supported function. " + e.Message);
                return false;
            }
        }

        public bool GetSeeColorMode()
        {
            try
            {
                ExternalLib.AVOC.avoc_error_e isSuccess;
                ExternalLib.AVOC.avoc_setting_on_off_e isOnOff;
                // True only when the call succeeds and the effect is ON; a failure reads as off.
                isSuccess = ExternalLib.AVOC.AVOCControl.avoc_get_color_effect_on_off(out isOnOff);

                bool ret = (isSuccess == ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL && isOnOff == ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_ON) ? true : false;
                FSLogger.Error(string.Format("GetSeeColorMode. err: {0}, ret: {1}", isSuccess, ret));
                return ret;
            }
            catch (Exception e)
            {
                FSLogger.Error("Not supported function. " + e.Message);
                return false;
            }
        }

        public void SetSeeColorMode(bool onOff)
        {
            FSLogger.Error(string.Format("SetSeeColorMode: {0}", onOff));
            try
            {
                // Turning the effect on also switches the picture mode to SEECOLOR; turning it off
                // leaves the mode as it is.
                ExternalLib.AVOC.AVOCControl.avoc_set_color_effect_on_off(onOff ? 
                    ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_ON : ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF);

                if (onOff)
                {
                    SetPictureMode(AvocPictureModee.AVOC_PICTURE_MODE_SEECOLOR);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Not supported function. " + e.Message);
            }
        }

        public void ShowScalerPattern(string value)
        {
            FSLogger.Error("ShowScalerPattern. value: " + value);
            // Sends "SC_ON" and then the pattern value as two separate commands, waits 100 ms, and
            // requests an MGA pattern of white at level 0.
            SetTDDG(new string[] { "SC_ON", value });
            Thread.Sleep(100);
            SetMGAPattern((int)ExternalLib.AVOC.avoc_demo_mg_color_e.AVOC_DEMO_MG_COLOR_WHITE, GlobalDefine.Number.NUMBER_ZERO);
        }
        public void HideScalerPattern()
        {
            FSLogger.Error("HideScalerPattern.");
            // Sends "SC_OFF" and hides the movie layout.
            SetTDDG(new string[] { "SC_OFF" });
            Singleton<ViewControl>.GetInstance().HideMovieLayout();
        }

        public void SetTDDG(string[] cmds)
        {
            // A null or empty command list is logged and ignored.
            if (cmds == null || cmds.Length == 0)
            {
                FSLogger.Error("cmds is null. skip SetTDDG");
                return;
            }

            try
            {
                // Each command is written to one vconf key, and a master request with all-zero
                // arguments follows; the request itself carries no command. When the key cannot be
                // written, that command's request is skipped and the loop continues with the next
                // one.
                foreach (string cmd in cmds)
                {
                    FSLogger.Error("SetTDDG. cmd: " + cmd);
                    if(!VconfHelper.SetVconfString("memory/ezcal/setTDDG", cmd))
                    {
                        FSLogger.Error("Fail to set VCONF_KEY_EZCAL_SET_TDDG");
                    }
                    else
                    {
                        ExternalLib.AVOC.AVOCControl.avoc_set_master_value((int)ExternalLib.AVOC.avoc_master_type_e.AVOC_MASTER_SET_TDDG, new ExternalLib.AVOC.AVOCMasterValue_s()
                        {
                            arg1 = 0,
                            arg2 = 0,
                            arg3 = 0,
                            args = null,
                        });
                    }
                }
            }
            catch(Exception e)
            {
                // Release images only log the failure; other image types report it through
                // FSLogger.Exception.
                if (Singleton<Configs.EzcalConfig>.GetInstance().ImageType == Configs.Enums.IMAGE_TYPE.RELEASE)
                {
                    FSLogger.Error("Fail SetTDDG. err: " + e.Message);
                }
                else
                {
                    FSLogger.Exception(new Exception("Fail SetTDDG. err: " + e.Message));
                }
            }
        }

        /// <summary>
        /// ShowScalerPattern, ShowMgaPattern, BlockPicSetting
        /// </summary>
        /// <returns></returns>
        public void HideAllPattern()
        {
            FSLogger.Error("HideAllPattern");
            // Hides the scaler pattern, the MGA pattern and the movie layout in that order. Both
            // hide helpers also hide the movie layout, so the last call repeats the step.
            HideScalerPattern();
            HideMGAPattern();
            BlockPictureSetting(false);
            Singleton<ViewControl>.GetInstance().HideMovieLayout();
        }

        // Get32pWhiteBalanceOnOff 
        public bool Get32pWhiteBalanceOnOff()
        {
            // All 32-point white balance calls first check the FMS support flag. When unsupported,
            // getters return false or -1 and setters do nothing.
            if(!Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.is32WbSupport)
            {
                FSLogger.Error("is32WbSupport is false. skip Get32pWhiteBalanceOnOff.");
                return false;
            }

            ExternalLib.AVOC.avoc_setting_on_off_e onOff;
            // True only when the call succeeds and reports ON; a failed call is logged and returns
            // false.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_32p_white_balance(out onOff,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE) == ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error(string.Format("Get32pWhiteBalanceOnOff. onOff: {0}", onOff));
                if (onOff != ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_ON)
                {
                    return false;
                }
                return true;
            }

            FSLogger.Error("Fail avoc_get_32p_white_balance");
            return false;
        }

        // Set32pWhiteBalanceOnOff 
        public void Set32pWhiteBalanceOnOff(bool onOnff)
        {
            if (!Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.is32WbSupport)
            {
                FSLogger.Error("is32WbSupport is false. skip Set32pWhiteBalanceOnOff.");
                return;
            }

            FSLogger.Error(string.Format("Set32pWhiteBalanceOnOff. onOff: {0}", onOnff));
            // Maps the bool to the driver's on/off enum and saves it.
            ExternalLib.AVOC.AVOCControl.avoc_set_32p_white_balance(onOnff ? 
                ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_ON : ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        // Get32pWhiteBalanceInterval 
        public int Get32pWhiteBalanceInterval()
        {
            if (!Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.is32WbSupport)
            {
                FSLogger.Error("is32WbSupport is false. skip Get32pWhiteBalanceInterval.");
                return -1;
            }

            int interval;
            // Returns -1 when the call fails, the same value used for unsupported hardware.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_32p_white_balance_interval(out interval,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE) == ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error(string.Format("Get32pWhiteBalanceInterval. interval: {0}", interval));
                return interval;
            }

            FSLogger.Error("Fail avoc_get_32p_white_balance_interval");
            return -1;
        }

        // Set32pWhiteBalanceInterval 
        public void Set32pWhiteBalanceInterval(int value)
        {
            if (!Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.is32WbSupport)
            {
                FSLogger.Error("is32WbSupport is false. skip Set32pWhiteBalanceInterval.");
                return;
            }

            FSLogger.Error(string.Format("Set32pWhiteBalanceInterval. value: {0}", value));
            // Writes the interval setting with save.
            ExternalLib.AVOC.AVOCControl.avoc_set_32p_white_balance_interval(value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        // Get32pWhiteBalanceByInterval 
        public int Get32pWhiteBalanceByInterval(int interval, ExternalLib.AVOC.avoc_rgb_e rgb)
        {
            if (!Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.is32WbSupport)
            {
                FSLogger.Error("is32WbSupport is false. skip Get32pWhiteBalanceByInterval.");
                return -1;
            }

            int value;
            // Returns -1 on failure. A caller copying this value, as AdjustFinalPictureInfo does
            // for interval 3, receives the -1.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_32p_white_balance_by_interval(interval, rgb, out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE) == ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error(string.Format("Get32pWhiteBalanceByInterval. interval: {0}, rgb: {1}, value: {2}", interval, rgb, value));
                return value;
            }

            FSLogger.Error("Fail avoc_get_32p_white_balance_by_interval");
            return -1;
        }

        // Set32pWhiteBalanceByInterval
        public void Set32pWhiteBalanceByInterval(int interval, ExternalLib.AVOC.avoc_rgb_e rgb, int value)
        {
            if (!Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.is32WbSupport)
            {
                FSLogger.Error("is32WbSupport is false. skip Set32pWhiteBalanceByInterval.");
                return;
            }

            FSLogger.Error(string.Format("Set32pWhiteBalanceInterval. interval: {0}, rgb: {1}, value:{2}", interval, rgb, value));
            // Writes one channel of one interval with save.
            ExternalLib.AVOC.AVOCControl.avoc_set_32p_white_balance_by_interval(interval, rgb, value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        // GetColorTemperatureForExpertMonitor 
        public ExternalLib.AVOC.avoc_color_temperature_expert_monitor_e GetColorTemperatureForExpertMonitor()
        {
            // Expert-monitor calls are gated on IsProfessionalMonitor. The getters return INVALID,
            // -1 or an empty struct when the device is not one or when the call fails.
            if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                FSLogger.Error("isProfessionalMonitorSupport is false. skip GetColorTemperatureForExpertMonitor.");
                return ExternalLib.AVOC.avoc_color_temperature_expert_monitor_e.AVOC_COLOR_TEMPERATURE_INVALID;
            }

            ExternalLib.AVOC.avoc_color_temperature_expert_monitor_e colorTemperature;
            // Only a normal exit counts as success; any other result gives INVALID.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_color_temperature_expert_monitor(out colorTemperature,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE) == ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error(string.Format("GetColorTemperatureForExpertMonitor. colorTemperature: {0}", colorTemperature));
                return colorTemperature;
            }

            FSLogger.Error("Fail avoc_get_color_temperature_expert_monitor");
            return ExternalLib.AVOC.avoc_color_temperature_expert_monitor_e.AVOC_COLOR_TEMPERATURE_INVALID;
        }

        // SetColorTemperatureForExpertMonitor
        // SetColorTemperature wrapper. but value is ExternalLib.AVOC.avoc_color_temperature_expert_monitor_e
        public void SetColorTemperatureForExpertMonitor(ExternalLib.AVOC.avoc_color_temperature_expert_monitor_e value)
        {
            if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                FSLogger.Error("isProfessionalMonitorSupport is false. skip SetColorTemperatureForExpertMonitor.");
                return;
            }

            FSLogger.Error(string.Format("SetColorTemperatureForExpertMonitor. temperature: {0}", value));
            // Writes with save. ExcuteRecoverPictureInfo calls this after casting the stored int
            // to this enum.
            ExternalLib.AVOC.AVOCControl.avoc_set_color_temperature_expert_monitor(value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public bool IsEnableGammaForExpertMonitor()
        {
            if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                FSLogger.Error("isProfessionalMonitorSupport is false. skip IsEnableGammaForExpertMonitor.");
                return false;
            }

            // True only when the check returns AVOC_EXIT_CHECK_ENABLE; any other result, including
            // a normal exit, gives false.
            if (ExternalLib.AVOC.AVOCControl.avoc_check_gamma_expert_monitor() !=
                ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_CHECK_ENABLE)
            {
                return false;
            }
            return true;
        }

        public int GetGammaForExpertMonitor()
        {
            if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                FSLogger.Error("isProfessionalMonitorSupport is false. skip GetGammaForExpertMonitor.");
                return -1;
            }

            int value;
            // Returns -1 on failure. AdjustFinalPictureInfo subtracts 2 from this value and
            // restores it afterwards.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_gamma_expert_monitor(out value,
                ExternalLib.AVOC.avoc_save_type_e.EZCAL_AVOC_NO_SAVE) == ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error(string.Format("GetGammaForExpertMonitor. value: {0}", value));
                return value;
            }

            FSLogger.Error("Fail avoc_get_gamma_expert_monitor");
            return -1;
        }

        public void SetGammaForExpertMonitor(int value)
        {
            if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                FSLogger.Error("isProfessionalMonitorSupport is false. skip SetGammaForExpertMonitor.");
                return;
            }

            FSLogger.Error(string.Format("SetGammaForExpertMonitor. gamma: {0}", value));
            // Writes the expert gamma with save.
            ExternalLib.AVOC.AVOCControl.avoc_set_gamma_expert_monitor(value,
                ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
        }

        public ExternalLib.AVOC.avoc_tpt_rgb_s GetColorSpaceForExpertMonitor(int color)
        {
            if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                FSLogger.Error("isProfessionalMonitorSupport is false. skip GetColorSpaceForExpertMonitor.");
                return new ExternalLib.AVOC.avoc_tpt_rgb_s();
            }

            ExternalLib.AVOC.avoc_tpt_rgb_s value;
            // A failed read returns a zeroed struct rather than the partial output.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_color_space_expert_monitor(color, out value) ==
                ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error(string.Format("GetColorSpaceForExpertMonitor. value: {0}", value));
                return value;
            }

            FSLogger.Error("Fail avoc_get_color_space_expert_monitor");
            return new ExternalLib.AVOC.avoc_tpt_rgb_s();
        }

        public void SetColorSpaceForExpertMonitor(int color, ExternalLib.AVOC.avoc_tpt_rgb_s value)
        {
            if (!Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                FSLogger.Error("isProfessionalMonitorSupport is false. skip SetColorSpaceForExpertMonitor.");
                return;
            }

            // Writes one colour index through the same call that SetColorSpaceCustom uses on
            // professional monitors.
            ExternalLib.AVOC.AVOCControl.avoc_set_color_space_expert_monitor(color, value);
        }

        public ExternalLib.AVOC.avoc_apply_picture_mode_e GetApplyPictureMode()
        {
            ExternalLib.AVOC.avoc_apply_picture_mode_e value = ExternalLib.AVOC.avoc_apply_picture_mode_e.AVOC_APPLY_PICTURE_MODE_ALL_SOURCES;
            // Logs a failed read and returns the value as received; 0 is passed as the second
            // argument.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_apply_picture_mode(out value, 0) != ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error("Fail GetApplyPictureMode.");
            }
            return value;
        }

        public void SetApplyPictureMode(ExternalLib.AVOC.avoc_apply_picture_mode_e mode)
        {
            FSLogger.Error(string.Format("SetApplyPictureMode. mode: {0}", mode));
            // Writes the mode with 0 as the second argument; the driver's result is not checked.
            ExternalLib.AVOC.AVOCControl.avoc_set_apply_picture_mode(mode, 0);
        }

        public ExternalLib.AVOC.avoc_eye_saver_mode_e GetEyeSaverMode()
        {
            ExternalLib.AVOC.avoc_eye_saver_mode_e value = ExternalLib.AVOC.avoc_eye_saver_mode_e.AVOC_EYE_SAVER_MODE_OFF;
            // Logs a failed read and returns the value as received.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_eye_saver_mode(out value) != ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error("Fail GetEyeSaverMode.");
            }
            return value;
        }

        public void SetEyeSaverMode(ExternalLib.AVOC.avoc_eye_saver_mode_e mode)
        {
            FSLogger.Error(string.Format("SetEyeSaverMode. mode: {0}", mode));
            // Writes the eye saver mode; the driver's result is not checked.
            ExternalLib.AVOC.AVOCControl.avoc_set_eye_saver_mode_with_save_type(mode);
        }

        public ExternalLib.AVOC.avoc_setting_on_off_e GetAdaptivePicture()
        {
            ExternalLib.AVOC.avoc_setting_on_off_e value = ExternalLib.AVOC.avoc_setting_on_off_e.AVOC_SETTING_OFF;

            // Logs a failed read and returns the value as received.
            if (ExternalLib.AVOC.AVOCControl.avoc_get_adaptive_picture(out value) != ExternalLib.AVOC.avoc_error_e.AVOC_EXIT_NORMAL)
            {
                FSLogger.Error("Fail GetDaptivePicture.");
            }
            return value;
        }

        public void SetAdaptivePicture(ExternalLib.AVOC.avoc_setting_on_off_e onOFf)
        {
            FSLogger.Error(string.Format("SetAdaptivePicture. mode: {0}", onOFf));
            // Writes the setting; the driver's result is not checked.
            ExternalLib.AVOC.AVOCControl.avoc_set_adaptive_picture(onOFf);
        }

        public void CopyPictureModeDefaultToCurrent(int from, int to)
        {
            FSLogger.Error(string.Format("CopyPictureModeDefaultToCurrent. from: {0}, to: {1}", from, to));
            // Copies the default values of mode "from" into the current values of mode "to"; both
            // are int mode codes.
            ExternalLib.AVOC.AVOCControl.avoc_set_picture_mode_default_value_to_current_value(from, to);
        }

        public void CopyPictureModeCurrentToCurrent(int from, int to)
        {
            FSLogger.Error(string.Format("CopyPictureModeCurrentToCurrent. from: {0}, to: {1}", from, to));
            // Copies the current values of one mode into another. AdjustFinalPictureInfo copies
            // movie into the custom target, and RecoverOriginalPictureInfo copies the target back
            // into movie.
            ExternalLib.AVOC.AVOCControl.avoc_set_picture_mode_current_value_to_current_value(from, to);
        }

        #endregion
    }
}
