/*
 * Builds and applies custom picture presets. Measuring reads the TV's raw white balance and colour
 * space values through PictureQulityControl. It then shows white and colour patterns, stores a
 * camera reading for each, writes the result to a JSON file and reports it. Adjusting first
 * applies a stored preset's basic settings, then runs CalibrationControl check targets (2-point
 * white, ten white levels, six colour primaries) while sending progress ranges through
 * MSFCmdControl. Long steps recheck that PowerManager is in RESUME and return early otherwise.
 * PrepareAdjustCustomData initializes EzCalGraphManager, whose result graph AdjustCustomData
 * sends, so the prepare call is expected first.
 */
using System;
using System.Linq;
using Tizen.TV.System.Avoc;
using static EzcalApp.Configs.Enums;
using EzcalApp.ExternalLib;
using AVOC = EzcalApp.ExternalLib.AVOC;
using EzcalApp.Helpers;
using EzcalApp.Models;
using EzcalApp.Managers;
using EzcalApp.Service.MSF;
using Tizen.TV.Service.CoBA.Common;
using System.Threading;

namespace EzcalApp.Controls
{
    /// <summary>
    /// One shared instance through Singleton. Its only state is the two controllers below; every
    /// flow works on the CustomData passed in or built locally.
    /// </summary>
    class CustomModeControl : Singleton<CustomModeControl>
    {
        /// <summary>
        /// Reads and writes the picture settings for both the measure and the prepare flows.
        /// </summary>
        PictureQulityControl picCtrl;
        /// <summary>
        /// Receives the progress ranges from the adjust flows and the measure-step numbers from
        /// ProcessMeasureData.
        /// </summary>
        MSFCmdControl msfCtrl;
        public CustomModeControl()
        {
            FSLogger.Error("create");
            this.picCtrl = new PictureQulityControl();
            this.msfCtrl = new MSFCmdControl();
        }
        /// <summary>
        /// Applies the basic settings of a measured preset before AdjustMeasuredCustomData runs its
        /// check targets.
        /// </summary>
        private void PrepareAdjustMesuredCustomData(CustomData customData) 
        {
            FSLogger.Error("PrepareAdjustMesuredCustomData");

            // A missing measureData or sdrInfo yields null. Then no setting is applied below, but
            // the black layout is still shown.
            CustomMeasureDataInfo sdrCustomData = customData.measureData?.sdrInfo;
            sdrCustomData?.Dump("SDR");

            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
            {
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"));
            }, new FSEventManager.Object(this));

            // Gives the black layout request time to take effect before the picture settings
            // change.
            Thread.Sleep(300);

            if (sdrCustomData != null)
            {
                // Picture mode is applied only on non-LFD models. LFD models keep their current
                // mode.
                if (Singleton<BasicInfoManager>.GetInstance().IsLFD() == false)
                {
                    this.picCtrl.SetPictureModeForMobileApp(sdrCustomData.pictureMode);
                }

                // Zero or negative values count as unset and leave the current sharpness, colour
                // temperature or backlight unchanged.
                if (sdrCustomData.sharpness > 0)
                {
                    this.picCtrl.SetSharpness(sdrCustomData.sharpness, AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                }

                if (sdrCustomData.colorTemperature > 0)
                {
                    this.picCtrl.SetColorTemperature(sdrCustomData.colorTemperature);
                }

                if (sdrCustomData.backlight > 0)
                {
                    this.picCtrl.SetBacklight(sdrCustomData.backlight, AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                }

                if (sdrCustomData.gamma != null)
                {
                    this.picCtrl.SetGammaType(sdrCustomData.gamma);
                }

                // wb2p with both rgb and offset must be non-null here. Each value goes through
                // ToString and then CommonHelper.ToInt32.
                AVOC.avoc_tpt_wb_s sdrWb = new AVOC.avoc_tpt_wb_s
                {
                    gain_r = CommonHelper.ToInt32(sdrCustomData.wb2p.rgb.R.ToString()),
                    gain_g = CommonHelper.ToInt32(sdrCustomData.wb2p.rgb.G.ToString()),
                    gain_b = CommonHelper.ToInt32(sdrCustomData.wb2p.rgb.B.ToString()),
                    offset_r = CommonHelper.ToInt32(sdrCustomData.wb2p.offset.R.ToString()),
                    offset_g = CommonHelper.ToInt32(sdrCustomData.wb2p.offset.G.ToString()),
                    offset_b = CommonHelper.ToInt32(sdrCustomData.wb2p.offset.B.ToString())
                };

                // White balance is always written whenever sdrInfo exists, unlike the guarded
                // settings above.
                this.picCtrl.SetWhiteBalance(sdrWb);
            }
        }
        /// <summary>
        /// Applies the basic settings of a created preset before AdjustCreatedCustomData runs its
        /// check targets. The preset's colour temperature and gamma are given as labels rather than
        /// raw values.
        /// </summary>
        private void PrepareAdjustCreatedCustomData(CustomData customData)
        {
            FSLogger.Error("PrepareAdjustCreatedCustomData");
            #region ( Print Created Preset Data )
            CustomCreateDataInfo sdrCreatedData = customData.createData?.sdrInfo;
            sdrCreatedData?.Dump("SDR");
            #endregion

            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
            {
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"));
            }, new FSEventManager.Object(this));

            Thread.Sleep(300);

            if (sdrCreatedData != null)
            {
                if (sdrCreatedData.sharpness > 0)
                {
                    this.picCtrl.SetSharpness(sdrCreatedData.sharpness, AVOC.avoc_save_type_e.EZCALAVOC_SAVE);
                }

                if (sdrCreatedData.colorTemperature > 0)
                {
                    // Created presets hold a temperature value, which is converted to an index
                    // first. The measured path passes the value read from GetColorTemperature
                    // unchanged.
                    this.picCtrl.SetColorTemperature(CommonHelper.ConvertColorTemptureToIndex(sdrCreatedData.colorTemperature.ToString()));
                }

                if (sdrCreatedData.gamma != null)
                {
                    // Any gamma containing "gsdf" in any case turns on DICOM mode 1, but only on
                    // LFD models. On other models that gamma changes nothing.
                    if (sdrCreatedData.gamma?.ToLowerInvariant().Contains("gsdf") ?? false)
                    {
                        if (Singleton<BasicInfoManager>.GetInstance().IsLFD())
                        {
                            this.picCtrl.SetDicomMode(1);
                        }
                    }
                    else
                    {
                        // Every other non-null gamma label, such as "2.2", is passed to
                        // SetGammaType as it stands.
                        this.picCtrl.SetGammaType(sdrCreatedData.gamma);
                    }
                }

                if (sdrCreatedData.colorSpace != null)
                {
                    // Any colour space containing "native" in any case selects NATIVE. Every other
                    // non-null value, for example "sRGB", selects CUSTOM.
                    if (sdrCreatedData.colorSpace?.ToLowerInvariant().Contains("native") ?? false)
                    {
                        this.picCtrl.SetColorSpace("NATIVE");
                    }
                    else
                    {
                        this.picCtrl.SetColorSpace("CUSTOM");
                    }
                }
            }
        }

        /// <summary>
        /// Calibrates toward a created preset in three stages: 2-point white at 100 IRE, ten white
        /// levels from 100 down to 10 IRE, then six colour primaries for sRGB only. The stages use
        /// progress table entries 3 to 6.
        /// </summary>
        private void AdjustCreatedCustomData(CustomData customData)
        {
            CustomCreateDataInfo sdrCreatedData = customData.createData?.sdrInfo;
            // Indexes 3 to 6 of this table mark the stage boundaries of the progress bar.
            int[] customModeProgressTBL = Singleton<CalibraionDataControl>.GetInstance().CustomModeProgressTBL;

            // Without sdrInfo nothing is calibrated. AdjustCustomData still sends the completion
            // message afterwards.
            if (sdrCreatedData == null)
            {
                FSLogger.Error("sdrInfo is null. skip AdjustCreatedCustomData.");
                return;
            }
            else
                sdrCreatedData?.Dump();

            // The lambda checks power state itself, so the black layout is skipped if the TV left
            // RESUME before it runs.
            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"));
            }, new FSEventManager.Object(this), FSEventManager.Priority.MIDDLE);

            Thread.Sleep(300);

            bool successFindBestLuminance = Singleton<LuminanceControl>.GetInstance().GetSuccessFindBestLuminance();

            // This single instance is mutated and passed to every StartCheckTarget call below.
            // Each call therefore sees the fields as set just before it.
            CheckTargetInfo checkTargetInfo = new CheckTargetInfo();
            checkTargetInfo.checkY = 0;
            checkTargetInfo.gamma = 0;
            checkTargetInfo.deltaETh = 1.0;

            int rgbGainDefault = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault;
            int rgbGainMin = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainMin;
            int rgbGainMax = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainMax;

            // Six copies of the default gain. For example, a default of 128 gives
            // "128,128,128,128,128,128". The range string is "min,max".
            checkTargetInfo.osd = $"{rgbGainDefault},{rgbGainDefault},{rgbGainDefault},{rgbGainDefault},{rgbGainDefault},{rgbGainDefault}";
            checkTargetInfo.osdRange = $"{rgbGainMin},{rgbGainMax}";
            checkTargetInfo.ire = 100;
            checkTargetInfo.matrixType = MATRIX_TYPE.WB2P_WHITE;

            ColorTemperatureTarget colorTemperatureTarget = null;

            // There is no break, so if several targets share the temperature, the last one in the
            // list is used.
            foreach (var colortemperature in Singleton<ServerJsonDataControl>.GetInstance().ColorTemperatureTargets)
            {
                if (colortemperature.temperature == sdrCreatedData.colorTemperature)
                {
                    colorTemperatureTarget = colortemperature;
                }
            }

            // With no matching temperature target, the method returns before any check target or
            // progress update.
            if (colorTemperatureTarget == null)
            {
                FSLogger.Error("Fail find colorTemperature target");
                return;
            }

            // Target chromaticity comes from the colour temperature table. The luminance is fixed
            // at 150.0.
            checkTargetInfo.xyY = $"{colorTemperatureTarget.x},{colorTemperatureTarget.y},150.0";

            Singleton<CalibrationControl>.GetInstance().MakeOSDMatrix(checkTargetInfo.matrixType, checkTargetInfo.ire);

            // First stage, 2-point white. useDefaultY is set whenever LuminanceControl did not
            // find a best luminance.
            Singleton<CalibrationControl>.GetInstance().StartCheckTarget(
                new CustomCheckTargetConfig
                {
                    checkTargetInfo = checkTargetInfo,
                    retryCnt = 0,
                    isCustomData = true,
                    useFixedTarget = false,
                    useDefaultY = !successFindBestLuminance,
                    gammaRatio = 0
                });

            // Reports the white-level stage range, table entry 3 to entry 4.
            msfCtrl.SetProgress(customModeProgressTBL[3], customModeProgressTBL[4]);

            int midProgress = customModeProgressTBL[3];
            // The ten white levels start from zero offsets within -50 to 50, unlike the absolute
            // gains used in the first stage.
            checkTargetInfo.osd = "0,0,0,0,0,0";
            checkTargetInfo.osdRange = "-50,50";
            checkTargetInfo.xyY = $"{colorTemperatureTarget.x},{colorTemperatureTarget.y},150.0";
            checkTargetInfo.matrixType = MATRIX_TYPE.WB20P_WHITE;

            // Gamma labels map to the target gamma: "2.2" gives 2.2, any label containing "1886"
            // gives 2.4, and "GSDF" in any case gives 3. Any other label keeps the 0 set above.
            if (sdrCreatedData.gamma == "2.2")
            {
                checkTargetInfo.gamma = 2.2;
            }
            else if (sdrCreatedData.gamma?.Contains("1886") ?? false)
            {
                checkTargetInfo.gamma = 2.4;
            }
            else if (sdrCreatedData.gamma?.ToUpperInvariant() == "GSDF")
            {
                checkTargetInfo.gamma = 3;
            }


            // i from 0 to 9 gives ire 100, 90, down to 10. Leaving RESUME returns at once,
            // skipping the remaining progress updates.
            for (int i = 0; i < 10; i++)
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                checkTargetInfo.ire = (10 - i) * 10;
                Singleton<CalibrationControl>.GetInstance().MakeOSDMatrix(checkTargetInfo.matrixType, checkTargetInfo.ire);

                Singleton<CalibrationControl>.GetInstance().StartCheckTarget(
                    new CustomCheckTargetConfig
                    {
                        checkTargetInfo = checkTargetInfo,
                        retryCnt = 0,
                        isCustomData = true,
                        useFixedTarget = true,
                        useDefaultY = false,
                        gammaRatio = checkTargetInfo.gamma,
                        curOSD = null
                    });

                // Each level advances the bar by 52. After i = 0 the range is entry 3 + 52 to
                // entry 3 + 104; after ten levels the start sits 520 past entry 3.
                midProgress += 52;
                msfCtrl.SetProgress(midProgress, midProgress + 52);
            }

            // The colour stage range is reported even when the colour space is not sRGB and the
            // loop below does nothing.
            msfCtrl.SetProgress(customModeProgressTBL[4], customModeProgressTBL[5]);

            midProgress = customModeProgressTBL[4];
            MATRIX_TYPE[] colorspaceMatrixs = {
                MATRIX_TYPE.COLORSPACE_RED,
                MATRIX_TYPE.COLORSPACE_GREEN,
                MATRIX_TYPE.COLORSPACE_BLUE,
                MATRIX_TYPE.COLORSPACE_YELLOW,
                MATRIX_TYPE.COLORSPACE_CYAN,
                MATRIX_TYPE.COLORSPACE_MAGENTA
            };

            // Colour targets start from offsets 50,50,50,0,0,0 within the range 0 to 100.
            checkTargetInfo.osd = "50,50,50,0,0,0";
            checkTargetInfo.osdRange = "0,100";

            // Only an exact "SRGB" match in any case runs the six primaries. Any other colour
            // space jumps straight to the final progress range.
            if (sdrCreatedData.colorSpace?.ToUpperInvariant() == "SRGB")
            {
                for (int i = 0; i < colorspaceMatrixs.Length; i++)
                {
                    if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                        return;

                    // Progress moves 53 per primary before its check runs, so six primaries move
                    // 318 past table entry 4.
                    midProgress += 53;
                    msfCtrl.SetProgress(midProgress, midProgress + 53);

                    checkTargetInfo.ire = 100;
                    checkTargetInfo.matrixType = colorspaceMatrixs[i];
                    ColorSpaceTarget colorSpaceTarget = null;
                    // Primaries missing from ColorSpaceDic are logged and skipped without a check
                    // target. Their progress step has already been taken.
                    Singleton<CalibraionDataControl>.GetInstance().ColorSpaceDic.TryGetValue(checkTargetInfo.matrixType, out colorSpaceTarget);

                    if (colorSpaceTarget == null)
                    {
                        FSLogger.Error($"colorSpaceTarget is null. skip ${checkTargetInfo.matrixType}");
                        continue;
                    }

                    checkTargetInfo.xyY = $"{colorSpaceTarget.XYY.x},{colorSpaceTarget.XYY.y},{colorSpaceTarget.XYY.Y}";

                    Singleton<CalibrationControl>.GetInstance().MakeOSDMatrix(checkTargetInfo.matrixType, checkTargetInfo.ire);

                    Singleton<CalibrationControl>.GetInstance().StartCheckTarget(
                        new CustomCheckTargetConfig
                        {
                            checkTargetInfo = checkTargetInfo,
                            retryCnt = 0,
                            isCustomData = true,
                            useFixedTarget = false,
                            useDefaultY = false,
                            gammaRatio = 0,
                            curOSD = null
                        });
                }
            }
            // The final range, table entry 5 to entry 6, is sent on every path that gets past the
            // colour temperature lookup and keeps RESUME.
            msfCtrl.SetProgress(customModeProgressTBL[5], customModeProgressTBL[6]);
        }

        /// <summary>
        /// Calibrates toward a measured preset using the camera readings stored by
        /// ProcessMeasureData. It follows the same three stages and progress entries as
        /// AdjustCreatedCustomData.
        /// </summary>
        private void AdjustMeasuredCustomData(CustomData customData)
        {
            FSLogger.Error($"start AdjustMeasuredCustomData.");
            CustomMeasureDataInfo measuredSDRData = customData.measureData?.sdrInfo;
            int[] customModeProgressTBL = Singleton<CalibraionDataControl>.GetInstance().CustomModeProgressTBL;

            // Without sdrInfo nothing is calibrated. AdjustCustomData still reports completion.
            if (measuredSDRData == null)
            {
                FSLogger.Error("sdrInfo is null. skip AdjustMeasuredCustomData.");
                return;
            }

            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"));
            }, new FSEventManager.Object(this), FSEventManager.Priority.MIDDLE);

            Thread.Sleep(300);
            CheckTargetInfo checkTargetInfo = new CheckTargetInfo();

            bool successFindBestLuminance = Singleton<LuminanceControl>.GetInstance().GetSuccessFindBestLuminance();

            checkTargetInfo.checkY = 0;
            // Only the exact label "2.2" gives 2.2. Every other label, including null, gives 2.4.
            checkTargetInfo.gamma = measuredSDRData.gamma == "2.2" ? 2.2 : 2.4;
            checkTargetInfo.deltaETh = 1.0;
            int rgbGainDefault = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault;
            int rgbGainMin = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainMin;
            int rgbGainMax = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainMax;

            // The first three OSD values are the preset's stored RGB gains, read as Int16. The
            // last three are the default gain.
            checkTargetInfo.osd = $"{CommonHelper.ToInt16(measuredSDRData.wb2p.rgb.R.ToString())}," +
                    $"{CommonHelper.ToInt16(measuredSDRData.wb2p.rgb.G.ToString())}," +
                    $"{CommonHelper.ToInt16(measuredSDRData.wb2p.rgb.B.ToString())}," +
                    $"{rgbGainDefault},{rgbGainDefault},{rgbGainDefault}";
            checkTargetInfo.osdRange = $"{rgbGainMin},{rgbGainMax}";
            checkTargetInfo.ire = 100;
            checkTargetInfo.matrixType = MATRIX_TYPE.WB2P_WHITE;
            // xyY_2p is the camera reading of the 100% white pattern, stored when
            // ProcessMeasureData handles index 0.
            checkTargetInfo.xyY = $"{measuredSDRData.xyY_2p.x},{measuredSDRData.xyY_2p.y},{measuredSDRData.xyY_2p.Y}";
            // The stored gains are passed so the first matrix starts from the preset's own white
            // balance, not the defaults.
            Singleton<CalibrationControl>.GetInstance().MakeOSDMatrix(checkTargetInfo.matrixType, checkTargetInfo.ire,
                                                                  new int[] {CommonHelper.ToInt16(measuredSDRData.wb2p.rgb.R.ToString()),
                                                                             CommonHelper.ToInt16(measuredSDRData.wb2p.rgb.G.ToString() ),
                                                                             CommonHelper.ToInt16(measuredSDRData.wb2p.rgb.B.ToString()) });

            Singleton<CalibrationControl>.GetInstance().StartCheckTarget(
                new CustomCheckTargetConfig
                {
                    checkTargetInfo = checkTargetInfo,
                    retryCnt = 0,
                    isCustomData = true,
                    useFixedTarget = false,
                    useDefaultY = !successFindBestLuminance,
                    gammaRatio = 0,
                    curOSD = measuredSDRData.wb2p.rgb
                });

            msfCtrl.SetProgress(customModeProgressTBL[3], customModeProgressTBL[4]);

            checkTargetInfo.osd = "0,0,0,0,0,0";
            checkTargetInfo.osdRange = "-50,50";

            int midProgress = customModeProgressTBL[3];

            // The loop length comes from xyY_20p, and ratio_20p needs at least as many entries.
            // With ten entries, ire runs from 100 down to 10, the same top-down order as
            // ProcessMeasureData's white patterns.
            for (int i = 0; i < measuredSDRData.xyY_20p.Length; i++)
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                checkTargetInfo.ire = (10 - i) * 10;
                checkTargetInfo.matrixType = MATRIX_TYPE.WB20P_WHITE;
                checkTargetInfo.xyY = $"{measuredSDRData.xyY_20p[i].x},{measuredSDRData.xyY_20p[i].y},{measuredSDRData.xyY_20p[i].Y}";
                Singleton<CalibrationControl>.GetInstance().MakeOSDMatrix(checkTargetInfo.matrixType, checkTargetInfo.ire);

                Singleton<CalibrationControl>.GetInstance().StartCheckTarget(
                    new CustomCheckTargetConfig
                    {
                        checkTargetInfo = checkTargetInfo,
                        retryCnt = 0,
                        isCustomData = true,
                        useFixedTarget = true,
                        useDefaultY = false,
                        gammaRatio = measuredSDRData.ratio_20p[i],
                        curOSD = null
                    });
                // Same progress stepping as the created path: 52 per level from table entry 3.
                midProgress += 52;
                msfCtrl.SetProgress(midProgress, midProgress + 52);
            }

            msfCtrl.SetProgress(customModeProgressTBL[4], customModeProgressTBL[5]);

            midProgress = customModeProgressTBL[4];

            MATRIX_TYPE[] colorSpaceMatrixs = {
                MATRIX_TYPE.COLORSPACE_RED,
                MATRIX_TYPE.COLORSPACE_GREEN,
                MATRIX_TYPE.COLORSPACE_BLUE,
                MATRIX_TYPE.COLORSPACE_YELLOW,
                MATRIX_TYPE.COLORSPACE_CYAN,
                MATRIX_TYPE.COLORSPACE_MAGENTA
            };

            checkTargetInfo.osd = "50,50,50,0,0,0";
            checkTargetInfo.osdRange = "0,100";

            // colorSpaceMatrixs has six entries, so xyY_colorspace must hold at most six. Index i
            // pairs the i-th reading with red, green, blue, yellow, cyan and magenta in that
            // order.
            for (int i = 0; i < measuredSDRData.xyY_colorspace.Length; i++)
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                midProgress += 53;
                msfCtrl.SetProgress(midProgress, midProgress + 53);

                checkTargetInfo.ire = 100;
                checkTargetInfo.matrixType = colorSpaceMatrixs[i];
                checkTargetInfo.xyY = $"{measuredSDRData.xyY_colorspace[i].x},{measuredSDRData.xyY_colorspace[i].y},{measuredSDRData.xyY_colorspace[i].Y}";
                Singleton<CalibrationControl>.GetInstance().MakeOSDMatrix(checkTargetInfo.matrixType, checkTargetInfo.ire);

                Singleton<CalibrationControl>.GetInstance().StartCheckTarget(
                    new CustomCheckTargetConfig
                    {
                        checkTargetInfo = checkTargetInfo,
                        retryCnt = 0,
                        isCustomData = true,
                        useFixedTarget = false,
                        useDefaultY = false,
                        gammaRatio = 0,
                        curOSD = null
                    });
            }

            msfCtrl.SetProgress(customModeProgressTBL[5], customModeProgressTBL[6]);
        }
        /// <summary>
        /// Hides the home screen and restores picture info before MeasureCustomData reads settings
        /// from the TV.
        /// </summary>
        public void PrepareMeasureCustomData()
        {
            FSLogger.Error("PrepareMeasureCustomData");

            Singleton<TvCommonControl>.GetInstance().HideNewHome();
            this.picCtrl.RecoverPictureInfo(true, true);
        }
        /// <summary>
        /// A null preset is logged and ignored. Otherwise the graph manager is reset, and the
        /// preset's basic settings are applied by its type. Other preset types only reset the
        /// graph.
        /// </summary>
        public void PrepareAdjustCustomData(CustomData customData)
        {
            if (customData == null)
            {
                FSLogger.Error("skip PrepareAdjustCustomData. customData is null");
                return;
            }

            Singleton<EzCalGraphManager>.GetInstance().Initialize();
            
            if (customData.presetType == CUSTOM_PRESET_TYPE.MEASURE)
            {
                this.PrepareAdjustMesuredCustomData(customData);
            }
            else if (customData.presetType == CUSTOM_PRESET_TYPE.CREATE)
            {
                this.PrepareAdjustCreatedCustomData(customData);
            }
        }

        /// <summary>
        /// customData must be non-null. presetName is read before any check. The completion message
        /// carrying the result graph is sent after every return from the adjust methods, including
        /// their early returns, and also for unknown preset types.
        /// </summary>
        public void AdjustCustomData(CustomData customData)
        {
            FSLogger.Error("AdjustCustomData. presetName: "+ customData.presetName);
            if (customData.presetType == CUSTOM_PRESET_TYPE.MEASURE)
            {
                 AdjustMeasuredCustomData(customData);
            }
            else if (customData.presetType == CUSTOM_PRESET_TYPE.CREATE)
            {
                AdjustCreatedCustomData(customData);
            }

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("adjustCustomDataCompleted", Singleton<EzCalGraphManager>.GetInstance().GetResultGraphJSON(false)));
        }
        /// <summary>
        /// Captures the current picture settings, raw white balance, 20-point white balance and six
        /// colour space values for SDR, then again for HDR. Each set gets its camera readings from
        /// ProcessMeasureData. Leaving RESUME at any loop returns without writing the file or
        /// reporting.
        /// </summary>
        public void MeasureCustomData()
        {
            FSLogger.Error("MeasureCustomData");

            CustomData customData = new CustomData
            {
                modelCode = Singleton<BasicInfoManager>.GetInstance().BasicInfo.systemInfo.productCodeBom,
                presetType = CUSTOM_PRESET_TYPE.MEASURE
            };

            CustomMeasureData measureData = new CustomMeasureData();
            // Saved so the HDR pass can tell whether the TV actually switched picture mode.
            LibavocEnum.AvocPictureModee originPictureMode = this.picCtrl.GetPictureMode();

            FSLogger.Error("Measure SDR");

            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_v"));
            }, new FSEventManager.Object(this), FSEventManager.Priority.MIDDLE);

            Thread.Sleep(300);
            AVOC.avoc_tpt_wb_s whiteBalanceRaw = this.picCtrl.GetWhiteBalanceRaw();
            WhiteBalance2P wb2p = new WhiteBalance2P(new RGB(whiteBalanceRaw.gain_r, whiteBalanceRaw.gain_g, whiteBalanceRaw.gain_b), new RGB(whiteBalanceRaw.offset_r, whiteBalanceRaw.offset_g, whiteBalanceRaw.offset_b));

            this.picCtrl.GetWhiteBalance20P();
            WhiteBalance20P[] wb20P = new WhiteBalance20P[20];

            // Points are numbered 1 to 20 for the picture control and stored at index i - 1. So
            // wb20P[0] holds point 1.
            for (int i = 1; i <= 20; i++)
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                RGB whiteBalance20P = new RGB(
                    this.picCtrl.GetWhiteBalance20PIntervalRaw(i, AVOC.avoc_rgb_e.AVOC_RGB_RED),
                    this.picCtrl.GetWhiteBalance20PIntervalRaw(i, AVOC.avoc_rgb_e.AVOC_RGB_GREEN), this.picCtrl.GetWhiteBalance20PIntervalRaw(i, AVOC.avoc_rgb_e.AVOC_RGB_BLUE));
                WhiteBalance20P whiteBalance2Point = new WhiteBalance20P(i, whiteBalance20P);
                wb20P[i - 1] = whiteBalance2Point;
            }

            RGB[] xyY_colorspace = new RGB[6];

            // Six colour space entries, indexed 0 to 5, stored as RGB values.
            for (int j = 0; j < 6; j++)
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                AVOC.avoc_tpt_rgb_s colorSpaceCustomRaw = this.picCtrl.GetColorSpaceCustomRaw(j);
                xyY_colorspace[j] = new RGB(CommonHelper.ToInt32(colorSpaceCustomRaw.red), CommonHelper.ToInt32(colorSpaceCustomRaw.green), CommonHelper.ToInt32(colorSpaceCustomRaw.blue));
            }

            measureData.sdrInfo = new CustomMeasureDataInfo(
                this.picCtrl.GetPictureModeForMobileApp(),
                this.picCtrl.GetSharpness(),
                this.picCtrl.GetColorTemperature(),
                this.picCtrl.GetBacklight(),
                this.picCtrl.GetGammaType(),
                this.picCtrl.GetLocaldimming(),
                this.picCtrl.GetDicomMode(),
                wb2p,
                wb20P,
                xyY_colorspace);

            // Adds the camera readings of the white and colour patterns to the SDR record.
            this.ProcessMeasureData(measureData.sdrInfo);

            FSLogger.Error("Measure HDR");

            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                // Shows the HDR black pattern, which is expected to switch the TV into an HDR
                // picture mode.
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource("black_fhd_hdr"));
            }, new FSEventManager.Object(this), FSEventManager.Priority.MIDDLE);

            Thread.Sleep(300);

            bool skipHdr = false;

            // An unchanged picture mode means no HDR mode is in effect. HDR is then skipped and
            // hdrInfo stays unset.
            if (originPictureMode == this.picCtrl.GetPictureMode())
            {
                FSLogger.Error("Picture mode is same with SDR. skip HDR measure");
                skipHdr = true;
            }

            if(!skipHdr)
            {
                whiteBalanceRaw = this.picCtrl.GetWhiteBalanceRaw();
                wb2p = new WhiteBalance2P(new RGB(whiteBalanceRaw.gain_r, whiteBalanceRaw.gain_g, whiteBalanceRaw.gain_b), new RGB(whiteBalanceRaw.offset_r, whiteBalanceRaw.offset_g, whiteBalanceRaw.offset_b));
                this.picCtrl.GetWhiteBalance20P();
                wb20P = new WhiteBalance20P[20];
                xyY_colorspace = new RGB[6];

                for (int i = 1; i <= 20; i++)
                {
                    if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                        return;

                    RGB whiteBalance20P = new RGB(
                        this.picCtrl.GetWhiteBalance20PIntervalRaw(i, AVOC.avoc_rgb_e.AVOC_RGB_RED),
                        this.picCtrl.GetWhiteBalance20PIntervalRaw(i, AVOC.avoc_rgb_e.AVOC_RGB_GREEN), this.picCtrl.GetWhiteBalance20PIntervalRaw(i, AVOC.avoc_rgb_e.AVOC_RGB_BLUE));
                    WhiteBalance20P whiteBalance2Point = new WhiteBalance20P(i, whiteBalance20P);
                    wb20P[i - 1] = whiteBalance2Point;
                }

                for (int j = 0; j < 6; j++)
                {
                    if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                        return;

                    AVOC.avoc_tpt_rgb_s colorSpaceCustomRaw = this.picCtrl.GetColorSpaceCustomRaw(j);
                    xyY_colorspace[j] = new RGB(CommonHelper.ToInt32(colorSpaceCustomRaw.red), CommonHelper.ToInt32(colorSpaceCustomRaw.green), CommonHelper.ToInt32(colorSpaceCustomRaw.blue));
                }

                measureData.hdrInfo = new CustomMeasureDataInfo(
                    this.picCtrl.GetPictureModeForMobileApp(),
                    this.picCtrl.GetSharpness(),
                    this.picCtrl.GetColorTemperature(),
                    this.picCtrl.GetBacklight(),
                    this.picCtrl.GetGammaType(),
                    this.picCtrl.GetLocaldimming(),
                    this.picCtrl.GetDicomMode(),
                    wb2p,
                    wb20P,
                    xyY_colorspace);

                this.ProcessMeasureData(measureData.hdrInfo);
            }
            
            // hdrInfo may be missing here when HDR was skipped.
            customData.measureData = measureData;
            customData.Dump();

            // Overwrites the saved measurement JSON on the device before the report is sent.
            CommonHelper.WriteJsonToFile(customData.ToJson(), "/opt/data/com.quavilor.tv.ezcalapp/customMeasureData.json", true);

            // The report is sent through the event manager, like the layout changes.
            FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("reportCustomData", customData.Serialize()));
            }, new FSEventManager.Object(this));
        }
        /// <summary>
        /// Shows each test pattern in turn and stores the camera's xyY reading in the given record.
        /// White goes from 100% down to 10%, then the six colour primaries. Leaving RESUME returns
        /// at once, leaving the record partly filled.
        /// </summary>
        private void ProcessMeasureData(CustomMeasureDataInfo measureDataInfo) 
        {
            if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                return;

            string[] whitePattern = {
                "white100_v",
                "white90_v",
                "white80_v",
                "white70_v",
                "white60_v",
                "white50_v",
                "white40_v",
                "white30_v",
                "white20_v",
                "white10_v" };

            string[] colorPattern = {
                "red100_v",
                "green100_v",
                "blue100_v",
                "yellow100_v",
                "cyan100_v",
                "magenta100_v"
            };
            
            // lum100 holds the luminance of the 100% white reading. wp100 holds each level's
            // luminance relative to it.
            double lum100 = 0;
            double wp100 = 1;

            for (int i=0;i< whitePattern.Length;i++)
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
                {
                    Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource(whitePattern[i]));
                }, new FSEventManager.Object(this), FSEventManager.Priority.MIDDLE);

                // Waits 1.5 s so the pattern is on screen before the camera reading.
                Thread.Sleep(1500); // wait for pattern apply

                TakePictureRet pictureRet = Singleton<MobileCameraControl>.GetInstance().TakePicture();

                // The first pattern is 100% white. Its reading becomes the 2-point target, and its
                // luminance is the reference for every later ratio.
                if (i == 0)
                {
                    measureDataInfo.xyY_2p = pictureRet.xyY;
                    lum100 = pictureRet.xyY.Y;
                    wp100 = 1;
                }

                if (i > 0)
                {
                    // For example, lum100 = 200 and a 50% white reading of Y = 40 give 0.2. A zero
                    // lum100 makes this double division yield Infinity or NaN rather than throw.
                    wp100 = pictureRet.xyY.Y / lum100;
                }
                measureDataInfo.SetCustomDataWhiteXYY(i, pictureRet.xyY, wp100);
            }

            // Step 2 is reported once all ten white readings are stored.
            msfCtrl.UpdateMeasureStep(2);

            for (int i = 0; i < colorPattern.Length; i++)
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                    return;

                FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object param) =>
                {
                    Singleton<ViewControl>.GetInstance().ShowMovieLayout(Singleton<ResourceCtrl>.GetInstance().GetResource(colorPattern[i]));
                }, new FSEventManager.Object(this), FSEventManager.Priority.MIDDLE);

                Thread.Sleep(1500); // wait for pattern apply
                TakePictureRet pictureRet = Singleton<MobileCameraControl>.GetInstance().TakePicture();

                // Index i follows colorPattern order: red, green, blue, yellow, cyan, magenta.
                measureDataInfo.SetCustomDataColorXYY(i, pictureRet.xyY);
            }

            // Step 3 is reported after all six colour readings.
            msfCtrl.UpdateMeasureStep(3);
        }
    }
}
