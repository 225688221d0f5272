/*
 * Evaluates one white-balance measurement step. It parses a packed parameter string, derives the
 * xyY target for the current IRE level, and scores the measured xyY against that target with
 * DeltaE2000, a gamma window and, on expert monitors, a colour-temperature difference. It then
 * either marks the step complete or computes the next OSD values to try. State carries over
 * between calls through the WhiteTarget and MaxY fields and through calibraionDataControl's
 * FirstTargetGamma and BestCalibrationInfo. Because of this, steps below 100 IRE reuse the
 * chromaticity and MaxY left by an earlier 100 IRE call with retry 0 (or a custom-data call). Each
 * call builds a CheckTargetResponse, can send it to the mobile side as JSON, and returns a
 * CHECK_TARGET_RET carrying the same numbers.
 */
using System;
using System.Linq;
using System.Net.Sockets;
using System.Net.WebSockets;

using Newtonsoft.Json;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.NUI;
using EzcalApp.Configs;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Helpers;
using EzcalApp.Service.Multimedia;

namespace EzcalApp.Service.MSF
{
    internal partial class MSFCmdControl
    {
        /// <summary>
        /// config.param holds five '/'-separated segments, each split on commas: [0] IRE, retry,
        /// checkY, resetData, input gamma and DeltaE2000 threshold; [1] target xyY; [2] measured
        /// xyY; [3] six OSD integers; [4] the bright-level and normal-level OSD limits. A missing
        /// segment, or a missing field outside the two try blocks, throws out of the method.
        /// </summary>
        public Configs.Structs.CHECK_TARGET_RET CheckTarget(CheckTargetConfig config)
        {
            // This is the same check as the later direct IsProfessionalMonitor calls, read once
            // here for the branch logic.
            bool isExpertMonitor = Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor();

            string[] paramArray = config.param.Split('/');

            string[] paramWhiteRefData = paramArray[0].Split(',');
            double gamma = CommonHelper.ToDouble(paramWhiteRefData[0]);
            int retry = CommonHelper.ToInt32(paramWhiteRefData[1]);
            int checkY = CommonHelper.ToInt32(paramWhiteRefData[2]);
            int resetData = CommonHelper.ToInt32(paramWhiteRefData[3]);
            double inputGamma = CommonHelper.ToDouble(paramWhiteRefData[4]);
            double targetDetaE2000Th = CommonHelper.ToDouble(paramWhiteRefData[5]);

            // Every later log line and the report line use this prefix. The MaxY printed here is
            // the value left by the previous call, before this call changes it.
            string checkTargetLog = $"[CHECK TARGET LOG][{CommonHelper.GetCurVideoTag()}][IRE: {gamma}][retry: {retry}][checkY: {checkY}][inputGamma: {inputGamma}][DetaE200Th: {targetDetaE2000Th}][resetDeta: {resetData}][MaxY: {MaxY}]";

            paramWhiteRefData = paramArray[1].Split(',');

            // If anything is thrown while reading these three fields, such as fewer than three
            // comma parts, it is only logged. Any field not yet read stays 0, and the method
            // carries on with those zeros.
            double[] targetxyY_Y1000 = new double[3];

            try
            {
                targetxyY_Y1000[0] = CommonHelper.ToDouble(paramWhiteRefData[0]);
                targetxyY_Y1000[1] = CommonHelper.ToDouble(paramWhiteRefData[1]);
                targetxyY_Y1000[2] = CommonHelper.ToDouble(paramWhiteRefData[2]);
            }
            catch (Exception err)
            {
                FSLogger.Error($"[Exception] Fail to parse data. er: {err.Message}");
            }

            FSLogger.Error(targetxyY_Y1000[0].ToString() + "," + targetxyY_Y1000[1].ToString() + "," + targetxyY_Y1000[2].ToString());
            paramWhiteRefData = paramArray[2].Split(',');

            // Measured xyY from segment [2]. It is handled like the target above, so a parse
            // failure leaves zeros that then feed every gap and score.
            double[] currentWhiteRef = new double[3];

            try
            {
                currentWhiteRef[0] = CommonHelper.ToDouble(paramWhiteRefData[0]);
                currentWhiteRef[1] = CommonHelper.ToDouble(paramWhiteRefData[1]);
                currentWhiteRef[2] = CommonHelper.ToDouble(paramWhiteRefData[2]);
            }
            catch (Exception err)
            {
                FSLogger.Error($"[Exception] Fail to parse data. er: {err.Message}");
            }

            FSLogger.Error(currentWhiteRef[0].ToString() + "," + currentWhiteRef[1].ToString() + "," + currentWhiteRef[2].ToString());

            paramWhiteRefData = paramArray[3].Split(',');
            // All six values are stored in BestCalibrationInfo whenever a best or final result is
            // saved. Only the first three come back as bestosd.
            int[] currentOSD = new int[6];

            currentOSD[0] = CommonHelper.ToInt32(paramWhiteRefData[0]);
            currentOSD[1] = CommonHelper.ToInt32(paramWhiteRefData[1]);
            currentOSD[2] = CommonHelper.ToInt32(paramWhiteRefData[2]);
            currentOSD[3] = CommonHelper.ToInt32(paramWhiteRefData[3]);
            currentOSD[4] = CommonHelper.ToInt32(paramWhiteRefData[4]);
            currentOSD[5] = CommonHelper.ToInt32(paramWhiteRefData[5]);

            paramWhiteRefData = paramArray[4].Split(',');
            // These limits bound the next OSD in CheckOSdRange. When config.curOSD is null, their
            // midpoint also serves as the width for UseDefaultY.
            int osdLimitForBrightLevel = CommonHelper.ToInt32(paramWhiteRefData[0]);
            int osdLimitForNormalLevel = CommonHelper.ToInt32(paramWhiteRefData[1]);

            FSLogger.Error(currentOSD[0].ToString() + "," + currentOSD[1].ToString() + "," + currentOSD[2].ToString());
            
            // Stays -1 unless this is a professional monitor or a 32-step set. On a 32-step set,
            // the conversion below uses it for any IRE under 100.
            var gammaRatioIndex = -1;
            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor() || Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.is32WbSupport)
                gammaRatioIndex = ConvertHelper.GetGammaRatioIndexFromIRE(ire: gamma);

            if (Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.is32WbSupport)
            {
                // On a 32-step set, an IRE below 100 is replaced by 3.125 times the index; for
                // example, index 8 gives 25. Every later comparison with 100 or 20 uses this
                // converted value, while 100 itself is left as it is.
                if (gamma < 100)
                {
                    gamma = 3.125 * gammaRatioIndex;
                    FSLogger.Error($"ConvertedIRE: {gamma}");
                }
            }

            // Both branches below set these gaps as WhiteTarget minus the measured value. They
            // feed nextxyY and the logs.
            double xGap = 0, yGap = 0, yValueGap = 0;

            double[] nextxyY = new double[3];

            // The x,y of WhiteTarget are replaced only on the first try of a 100 IRE or
            // custom-data step. Otherwise the chromaticity stored by an earlier call stays in the
            // field.
            if (gamma == 100 || config.isCustomData)
            {
                if (retry == 0)
                {
                    WhiteTarget[0] = targetxyY_Y1000[0];
                    WhiteTarget[1] = targetxyY_Y1000[1];
                }
            }

            // Because && binds tighter than ||, this branch runs for the first try at 100 IRE or
            // for any call whose input gamma is 0.
            if (gamma == 100 && retry == 0 || inputGamma == 0)
            {
                if (config.useDefaultY)
                {
                    // The width is the green value of curOSD when present, otherwise the integer
                    // midpoint of the two limits; for example, 201 and 100 give 150.
                    var width = config.curOSD != null ? CommonHelper.ToInt16(config.curOSD.G.ToString()) : (osdLimitForBrightLevel + osdLimitForNormalLevel) /2;
                    ConvertHelper.UseDefaultY(WBOSDRangeInvertMatrix, WhiteTarget, width, out WhiteTarget[2]);
                }
                else
                {
                    // The requested Y is used only on an expert monitor with checkY 1. Otherwise
                    // the measured Y becomes the target, so yValueGap comes out 0.
                    WhiteTarget[2] = isExpertMonitor && checkY == 1 ? targetxyY_Y1000[2] : currentWhiteRef[2];
                }

                // MaxY follows the same choice. In the else branch the parsed target Y is also
                // overwritten, so later uses in this call see the measured Y.
                if (isExpertMonitor && checkY == 1)
                {
                    MaxY = targetxyY_Y1000[2];
                    FSLogger.Error($"Set MaxY: {MaxY}");
                }
                else
                {
                    MaxY = currentWhiteRef[2];
                    targetxyY_Y1000[2] = currentWhiteRef[2];
                    FSLogger.Error($"Set MaxY: {MaxY}");
                }

                FSLogger.Error("WhiteTarget: " + WhiteTarget[0].ToString() + "/" + WhiteTarget[1].ToString() + "/" + WhiteTarget[2].ToString());
                // nextxyY starts as WhiteTarget itself. Only an input gamma of 0 replaces it with
                // target plus gap below.
                nextxyY[0] = WhiteTarget[0];
                nextxyY[1] = WhiteTarget[1];
                nextxyY[2] = WhiteTarget[2];

                // 세팅용
                calibraionDataControl.FirstTargetGamma = WhiteTarget[2];

                // Example: WhiteTarget x 0.3127 and measured x 0.3100 give xGap 0.0027. The next
                // request then becomes target x + 0.0027, overshooting by the size of the
                // shortfall.
                xGap = WhiteTarget[0] - currentWhiteRef[0];
                yGap = WhiteTarget[1] - currentWhiteRef[1];
                yValueGap = WhiteTarget[2] - currentWhiteRef[2];

                if (inputGamma == 0)
                {
                    nextxyY[0] = targetxyY_Y1000[0] + xGap;
                    nextxyY[1] = targetxyY_Y1000[1] + yGap;
                    // At 100 IRE with input gamma 0, the next Y is simply the measured Y and the
                    // gap is not applied.
                    nextxyY[2] = gamma == 100 ? currentWhiteRef[2] : targetxyY_Y1000[2] + yValueGap;

                }
            }
            else
            {
                // The Y target is computed only on the first try. Retries keep the WhiteTarget[2]
                // and FirstTargetGamma set at retry 0.
                if (retry == 0)
                {
                    // On a professional monitor gammaRatioIndex was filled above, so
                    // config.gammaRatio is overwritten from it for every IRE other than 100.
                    if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor() && gamma != 100)
                    {
                        config.gammaRatio = ConvertHelper.GetGammaRatio(gammaRatioIndex);
                    }
                    
                    // A zero ratio takes Y from CalculateY using the input gamma, the IRE and
                    // MaxY. Otherwise Y is scaled directly; for example, MaxY 200 and ratio 0.25
                    // give 50.
                    if (config.gammaRatio == 0)
                    {
                        ConvertHelper.CalculateY(inputGamma, gamma, MaxY, out WhiteTarget[2]);
                    }
                    else
                    {
                        WhiteTarget[2] = MaxY * config.gammaRatio;
                    }
                    
                    FSLogger.Error($"gammaRatio: {config.gammaRatio}, Gamma Y: {MaxY}, current: {currentWhiteRef[2]}, TargetY: {WhiteTarget[2]}");

                    targetxyY_Y1000[2] = WhiteTarget[2];
                    calibraionDataControl.FirstTargetGamma = WhiteTarget[2];
                }

                if (isExpertMonitor)
                {
                    // On an expert monitor the Y check is dropped when checkY is 0 or the target Y
                    // is below 3. The Y target becomes the measured Y, yValueGap becomes 0, and
                    // checkY stays 0 for every later decision in this call.
                    if (WhiteTarget[2] < 3 || checkY == 0)
                    {
                        FSLogger.Error($"[{checkTargetLog}] checkY is false or TargetxyY is too small. skip checkY.");
                        checkY = 0;

                        WhiteTarget[2] = currentWhiteRef[2];
                        targetxyY_Y1000[2] = WhiteTarget[2];
                        calibraionDataControl.FirstTargetGamma = WhiteTarget[2];
                    }
                }

                xGap = WhiteTarget[0] - currentWhiteRef[0];
                yGap = WhiteTarget[1] - currentWhiteRef[1];
                yValueGap = WhiteTarget[2] - currentWhiteRef[2];

                // Chromaticity of the next request is target plus gap. Y is chosen by IRE below.
                nextxyY[0] = targetxyY_Y1000[0] + xGap;
                nextxyY[1] = targetxyY_Y1000[1] + yGap;
                if (gamma == 100)
                {
                    if (config.useDefaultY)
                    {
                        var width = config.curOSD != null ? CommonHelper.ToInt16(config.curOSD.G.ToString()) : (osdLimitForBrightLevel + osdLimitForNormalLevel) / 2;
                        ConvertHelper.UseDefaultY(WBOSDRangeInvertMatrix, nextxyY, width, out nextxyY[2]);
                    }
                    else
                    {
                        // At 100 IRE without default Y, only an expert monitor with checkY 1
                        // pursues the target Y; every other case asks for the measured Y.
                        nextxyY[2] = (isExpertMonitor && checkY == 1) ? targetxyY_Y1000[2] + yValueGap : currentWhiteRef[2];
                    }
                }
                else
                {
                    // Below 100 IRE the choice is reversed: the target Y plus gap is requested
                    // unless the monitor is expert with checkY 0. A non-expert monitor therefore
                    // always pursues the target Y here.
                    nextxyY[2] = (isExpertMonitor && checkY == 0) ? currentWhiteRef[2] : targetxyY_Y1000[2] + yValueGap;
                }
            }

            // The stored best is cleared before it is read further down, so this measurement is
            // compared against the cleared values.
            if (resetData == 1)
            {
                calibraionDataControl.BestCalibrationInfo.resetData();
            }

            FSLogger.Error($"WhiteTarget: {WhiteTarget[0]}, {WhiteTarget[1]}, {WhiteTarget[2]}");
            FSLogger.Error($"xyY: {currentWhiteRef[0]}, {currentWhiteRef[1]}, {currentWhiteRef[2]}");
            FSLogger.Error($"Diff (xyY): {xGap}, {yGap}, {yValueGap}");

            // currentGamma is the reference Y given to DeltaE2000 and printed as the target Y in
            // the result log. It is the measured Y at 100 IRE and FirstTargetGamma otherwise,
            // except that an expert monitor with checkY 1 uses FirstTargetGamma at 100 IRE too.
            double currentGamma = gamma == 100 ? currentWhiteRef[2] : calibraionDataControl.FirstTargetGamma;

            if (isExpertMonitor && gamma == 100 && checkY == 1)
            {
                currentGamma = calibraionDataControl.FirstTargetGamma;
            }

            double calculatedDeltaE = 0.0;
            // Single White Mode 이고 100IRE 인 경우만 Ref Gamma 100IRE의 Y값을 사용한다.
            if (gamma == 100 && Singleton<MultimediaManager>.GetInstance().IsShowVideo("white", 1f))
            {
                // With checkY 1 on an expert monitor, the full WhiteTarget is the reference.
                // Otherwise the reference Y is the measured Y, so the two triplets differ only in
                // x and y.
                if (isExpertMonitor && checkY == 1)
                {
                    calculatedDeltaE = ColorMathHelper.DeltaE2000(
                        WhiteTarget[0],
                        WhiteTarget[1],
                        WhiteTarget[2],
                        currentWhiteRef[0],
                        currentWhiteRef[1],
                        currentWhiteRef[2],
                        WhiteTarget[0],
                        WhiteTarget[1],
                        currentGamma,
                        checkTargetLog);
                }
                else {
                    calculatedDeltaE = ColorMathHelper.DeltaE2000(
                        WhiteTarget[0],
                        WhiteTarget[1],
                        currentWhiteRef[2],
                        currentWhiteRef[0],
                        currentWhiteRef[1],
                        currentWhiteRef[2],
                        WhiteTarget[0],
                        WhiteTarget[1],
                        currentGamma,
                        checkTargetLog);
                }
            }
            else
            {
                // Every other case compares against the white reference target in
                // BestCalibrationInfo. That target is saved by an earlier 100 IRE step on white100
                // or 100_hdr video that completed or ran out of retries.
                double[] whiteRefTarget = new double[3];
                calibraionDataControl.BestCalibrationInfo.getWhiteRefTarget(out whiteRefTarget);
                FSLogger.Error("[getWhiteRefTarget]refWhiteTarget[0]:" + whiteRefTarget[0].ToString() + ",refWhiteTarget[1]:" + whiteRefTarget[1].ToString() + ",refWhiteTarget[2]:" + whiteRefTarget[2].ToString());
                FSLogger.Error($"FirstTargetGamma: {calibraionDataControl.FirstTargetGamma}");
                calculatedDeltaE = ColorMathHelper.DeltaE2000(
                        whiteRefTarget[0],
                        whiteRefTarget[1],
                        whiteRefTarget[2],
                        currentWhiteRef[0],
                        currentWhiteRef[1],
                        currentWhiteRef[2],
                        WhiteTarget[0],
                        WhiteTarget[1],
                        currentGamma,
                        checkTargetLog);
            }

            FSLogger.Error($"xyY[0]: {currentWhiteRef[0]}, xyY[1]: {currentWhiteRef[1]}, xyY[2]: {currentWhiteRef[2]}, DiffY: {yValueGap}");
            FSLogger.Error("nextxyY[0]:" + nextxyY[0].ToString() + ",nextxyY[1]:" + nextxyY[1].ToString() + ",nextxyY[2]:" + nextxyY[2].ToString() + "/" + xGap.ToString() + "/" +
                yGap.ToString());

            FSLogger.Error($"[{checkTargetLog}][calculated DeltaE] DeltaE2000: {CommonHelper.Pad(calculatedDeltaE, 4)}");

            // currentGamma2 is the measured gamma derived from the input gamma, the measured Y,
            // MaxY and the IRE. It is what gets stored as the best gamma and checked against the
            // window below.
            ConvertHelper.CalculateGamma(inputGamma, currentWhiteRef[2], MaxY, gamma, out double currentGamma2);

            #region 280820_getBestData
            FSLogger.Error("currentGamma: " + currentGamma2.ToString());
            int isAvailableGamma = 0;

            // The window is inclusive, plus or minus 1 around the input gamma; for example, an
            // input of 2.2 accepts 1.2 to 3.2.
            if (currentGamma2 >= (inputGamma - 1) && currentGamma2 <= (inputGamma + 1))
            {
                isAvailableGamma = 1;
            }

            // 전 데이터 얻기.
            double bestgamma;
            // Snapshot of the stored best before the comparison. These locals are used in the logs
            // and replace the current values once retries run out.
            calibraionDataControl.BestCalibrationInfo.getgamma(out bestgamma);
            double bestdeltaE;
            calibraionDataControl.BestCalibrationInfo.getdetaE2000(out bestdeltaE);
            double bestCCT;
            calibraionDataControl.BestCalibrationInfo.getCTDiff(out bestCCT);
            double[] bestwhitexyY;
            calibraionDataControl.BestCalibrationInfo.getxyY(out bestwhitexyY);
            double[] bestWhiteTarget;
            calibraionDataControl.BestCalibrationInfo.getWhiteTarget(out bestWhiteTarget);
            int[] bestosd = new int[3];
            calibraionDataControl.BestCalibrationInfo.getosdinfo(out bestosd);

            double calculatedCCT = 0;
            double colorTemperatureRef = 0;
            // The CCT difference is computed only for expert monitors. Elsewhere calculatedCCT and
            // colorTemperatureRef stay 0, so the result log's CCT diff shows the negative of the
            // measured CCT.
            if (isExpertMonitor)
            {
                colorTemperatureRef = CommonHelper.ToInt32(CommonHelper.ConvertColorTemptureToStringForExpertMonitor(picQulityCtrl.GetColorTemperatureForExpertMonitor()));
                double cctVal = ColorMathHelper.CCT(currentWhiteRef[0], currentWhiteRef[1]);
                calculatedCCT = Math.Abs(colorTemperatureRef - cctVal);
                FSLogger.Error($"[{checkTargetLog}][CCT] colorTemperatureRef: {CommonHelper.Pad(colorTemperatureRef, 2)}, CCT: {CommonHelper.Pad(cctVal, 2)}, cctDiff: {CommonHelper.Pad(calculatedCCT, 2)}");
            }

            bool bestFlag = false;
            // A lower DeltaE normally becomes the new best. On an expert monitor showing white
            // video, however, an old best already under 1 is kept if the new CCT difference is
            // larger. Example: best 0.8 with diff 20 against new 0.6 with diff 40 is not stored.
            if (calculatedDeltaE < bestdeltaE)
            {
                bestFlag = true;
                if (isExpertMonitor && Singleton<MultimediaManager>.GetInstance().IsShowVideo("white", 1f) && calculatedCCT > bestCCT
                    && bestdeltaE < 1f)
                {
                    bestFlag = false;
                    FSLogger.Error($"[{checkTargetLog}] Skip set bestDeltaE. bestdeltaE2000: {bestdeltaE}, calDeltaE2000: {calculatedDeltaE}, bestCCTDiff: {bestCCT}], cctDiff: {calculatedCCT}");
                }
            }
            else if (calculatedCCT < bestCCT)
            {
                // When DeltaE is not lower, a smaller CCT difference replaces the best only on an
                // expert monitor showing white video with DeltaE under 1. Non-expert monitors
                // never take this path.
                bestFlag = false;
                if (isExpertMonitor && Singleton<MultimediaManager>.GetInstance().IsShowVideo("white", 1f) && calculatedDeltaE < 1f
                    && calculatedCCT < bestCCT)
                {
                    bestFlag = true;
                }
            }

            if (bestFlag)
            {
                // The values are stored and then read back so the best* locals match what
                // BestCalibrationInfo now holds.
                calibraionDataControl.BestCalibrationInfo.setosdinfo(currentOSD);
                calibraionDataControl.BestCalibrationInfo.setdetaE2000(calculatedDeltaE);
                calibraionDataControl.BestCalibrationInfo.setCTDiff(calculatedCCT);
                calibraionDataControl.BestCalibrationInfo.setxyY(currentWhiteRef);
                calibraionDataControl.BestCalibrationInfo.setgamma(currentGamma2);
                calibraionDataControl.BestCalibrationInfo.setWhiteTarget(WhiteTarget);

                calibraionDataControl.BestCalibrationInfo.getgamma(out bestgamma);
                calibraionDataControl.BestCalibrationInfo.getdetaE2000(out bestdeltaE);
                calibraionDataControl.BestCalibrationInfo.getCTDiff(out bestCCT);
                calibraionDataControl.BestCalibrationInfo.getxyY(out bestwhitexyY);
                calibraionDataControl.BestCalibrationInfo.getosdinfo(out bestosd);
                calibraionDataControl.BestCalibrationInfo.getWhiteTarget(out bestWhiteTarget);

                FSLogger.Error($"Changed bestdeltaE2000: {calculatedDeltaE}");
            }
            #endregion 280820_getBestData

            // Dark steps on non-expert monitors get a looser limit; for example, a threshold of
            // 1.0 becomes 1.3. The comparison below is strict.
            if (isExpertMonitor == false && gamma < 20)
            {
                targetDetaE2000Th += 0.3;
            }

            double[] racOSD = new double[3];

            double[] roundedOsd = new double[3];

            int result = 0;
            // Completion needs DeltaE strictly under the threshold and a gamma inside the window.
            // A professional monitor whose video tag contains WHITE also needs a CCT difference
            // under 50.
            if (Singleton<BasicInfoManager>.GetInstance().IsProfessionalMonitor())
            {
                if ((CommonHelper.GetCurVideoTag()?.Contains("WHITE") ?? false))
                {
                    if (calculatedDeltaE < targetDetaE2000Th && calculatedCCT < 50 && isAvailableGamma == 1)
                    {
                        result = 1;
                    }
                }
                else if (calculatedDeltaE < targetDetaE2000Th && isAvailableGamma == 1)
                {
                    result = 1;
                }
            }
            else if (calculatedDeltaE < targetDetaE2000Th && isAvailableGamma == 1)
            {
                result = 1;
            }

            if (result == 1)
            {
                // A completed step overwrites the stored best, even if its DeltaE is higher than
                // the previous best.
                calibraionDataControl.BestCalibrationInfo.setosdinfo(currentOSD);
                calibraionDataControl.BestCalibrationInfo.setdetaE2000(calculatedDeltaE);
                calibraionDataControl.BestCalibrationInfo.setCTDiff(calculatedCCT);
                calibraionDataControl.BestCalibrationInfo.setxyY(currentWhiteRef);
                calibraionDataControl.BestCalibrationInfo.setgamma(currentGamma2);
                calibraionDataControl.BestCalibrationInfo.setWhiteTarget(WhiteTarget);

                #region getBestDataAfterSet
                calibraionDataControl.BestCalibrationInfo.getgamma(out bestgamma);
                calibraionDataControl.BestCalibrationInfo.getdetaE2000(out bestdeltaE);
                calibraionDataControl.BestCalibrationInfo.getCTDiff(out bestCCT);
                calibraionDataControl.BestCalibrationInfo.getxyY(out bestwhitexyY);
                calibraionDataControl.BestCalibrationInfo.getosdinfo(out bestosd);
                calibraionDataControl.BestCalibrationInfo.getWhiteTarget(out bestWhiteTarget);
                #endregion
                targetxyY_Y1000[0] = nextxyY[0];
                targetxyY_Y1000[1] = nextxyY[1];
                targetxyY_Y1000[2] = nextxyY[2];
                
                // racOSD takes the best OSD, but roundedOsd is only filled in the else branch. On
                // completion, the next OSD in the payload and in the returned string is therefore
                // 0,0,0.
                racOSD[0] = bestosd[0];
                racOSD[1] = bestosd[1];
                racOSD[2] = bestosd[2];

                // A completed 100 IRE step sets MaxY to the measured Y, which later lower-IRE
                // steps scale from.
                if (gamma == 100)
                {
                    MaxY = currentWhiteRef[2];
                    FSLogger.Error($"Set MaxY: {MaxY}");
                }


                result = 1;
                FSLogger.Error($"Find Target:[{gamma}][MaxY: {MaxY}][gamma][{bestgamma}][delta][{bestdeltaE}][xyY][{bestwhitexyY[0]}/{bestwhitexyY[1]}/{bestwhitexyY[2]}][{bestosd[0]}/{bestosd[1]}/{bestosd[2]}]");

                // The white reference target is saved only at 100 IRE on white100 or 100_hdr
                // video. DeltaE at the other steps reads it back through getWhiteRefTarget.
                if (gamma == 100 && (Singleton<MultimediaManager>.GetInstance().IsShowVideo("white100", 1f) || Singleton<MultimediaManager>.GetInstance().IsShowVideo("100_hdr", 1f)))
                {
                    calibraionDataControl.BestCalibrationInfo.setWhiteRefTarget(bestwhitexyY);
                    FSLogger.Error($"Save White Ref Target [{bestwhitexyY[0]}/{bestwhitexyY[1]}/{bestwhitexyY[2]}]");
                }
            }
            else
            {
                double[] nextXYZ = new double[3];

                // The next OSD is derived as nextxyY to XYZ, then through WBOSDRangeInvertMatrix,
                // then bounded by CheckOSdRange with the two limits.
                ConvertHelper.xyYToXYZ(nextxyY, out nextXYZ);
                FSLogger.Error("Next TargetXYZ:" + nextXYZ[0].ToString() + ", " + nextXYZ[1].ToString() + "," + nextXYZ[2].ToString());
                ConvertHelper.useMatrix(WBOSDRangeInvertMatrix, nextXYZ, out racOSD);
                FSLogger.Error($"[{checkTargetLog}][Next OSD][BEFORE] R: {(int)racOSD[0]}, G: {(int)racOSD[1]}, B: {(int)racOSD[2]}");
                ConvertHelper.CheckOSdRange(racOSD, osdLimitForBrightLevel, osdLimitForNormalLevel, out roundedOsd);
                FSLogger.Error($"[{checkTargetLog}][Next OSD][AFTER] R: {(int)roundedOsd[0]}, G: {(int)roundedOsd[1]}, B: {(int)roundedOsd[2]}");

                result = 0;
                // From retry 9 on, the best record is logged and, at 100 IRE on the white videos,
                // saved as the white reference. At retry 10 MaxY also takes the measured Y.
                if (retry >= 9)
                {
                    FSLogger.Error($"Find Target OUT:[{gamma}][MaxY: {MaxY}][gamma][{bestgamma}][delta][{bestdeltaE}][xyY][{bestwhitexyY[0]}/{bestwhitexyY[1]}/{bestwhitexyY[2]}][{bestosd[0]}/{bestosd[1]}/{bestosd[2]}]");
                    if (gamma == 100)
                    {
                        if (Singleton<MultimediaManager>.GetInstance().IsShowVideo("white100",1f) || Singleton<MultimediaManager>.GetInstance().IsShowVideo("100_hdr", 1f))
                        {
                            calibraionDataControl.BestCalibrationInfo.setWhiteRefTarget(bestwhitexyY);
                            FSLogger.Error($"Save White Ref Target [{bestwhitexyY[0]}/{bestwhitexyY[1]}/{bestwhitexyY[2]}]");
                            if (retry == 10)
                            {
                                MaxY = currentWhiteRef[2];
                                FSLogger.Error($"Set MaxY: {MaxY}");
                            }
                        }
                    }
                }
            }

            double[] ref_xyY = new double[3];
            double[] ref_whiteTarget = new double[3];
            double ref_deltaE;
            double ref_gamma;
            
            // Past retry 9 without completion, the best record is reported instead of this
            // measurement. ref_xyY and ref_whiteTarget then refer to the best arrays themselves.
            if (retry > 9 && result == 0)
            {
                FSLogger.Error("max retry. set bestxyY");
                ref_xyY = bestwhitexyY;
                ref_whiteTarget = bestWhiteTarget;
                ref_deltaE = bestdeltaE;
                ref_gamma = bestgamma;
            }
            else
            {
                ref_xyY = currentWhiteRef;
                ref_whiteTarget = WhiteTarget;
                ref_deltaE = calculatedDeltaE;
                ref_gamma = currentGamma2;
            }

            // logic for rgb balance
            double[] targetXYZ = new double[3];
            // rgbBalance maps the reported xyY to RGB through ReverseMatrix and divides each
            // channel by the target's RGB, so 1 means a match; for example, 0.97 / 1.00 gives
            // 0.97. A zero target channel yields Infinity or NaN, not an exception.
            ConvertHelper.xyYToXYZ(ref_xyY, out targetXYZ);
            double[] targetRGB = new double[3];
            ConvertHelper.useMatrix(calibraionDataControl.MatrixInfo.ReverseMatrix, targetXYZ, out targetRGB);

            ConvertHelper.xyYToXYZ(ref_whiteTarget, out targetXYZ);
            double[] targetXYZ_white = new double[3];
            ConvertHelper.useMatrix(calibraionDataControl.MatrixInfo.ReverseMatrix, targetXYZ, out targetXYZ_white);

            RGB rgbBalance = new RGB(targetRGB[0] / targetXYZ_white[0], targetRGB[1] / targetXYZ_white[1], targetRGB[2] / targetXYZ_white[2]);

            double[] targetXYZ_BlackMixed = new double[3];
            ConvertHelper.xyYToXYZ(ref_xyY, out targetXYZ_BlackMixed);
            // Only the Y component of the XYZ is replaced by the target Y; X and Z keep the
            // measured scale. The resulting ratio has 1 subtracted, so 0 means a match; for
            // example, 1.02 gives 0.02.
            targetXYZ_BlackMixed[1] = ref_whiteTarget[2];
            double[] targetRGB_BlackMixed = new double[3];
            ConvertHelper.useMatrix(calibraionDataControl.MatrixInfo.ReverseMatrix, targetXYZ_BlackMixed, out targetRGB_BlackMixed);

            ConvertHelper.xyYToXYZ(ref_whiteTarget, out targetXYZ_BlackMixed);
            double[] targetXYZ_White = new double[3];
            ConvertHelper.useMatrix(calibraionDataControl.MatrixInfo.ReverseMatrix, targetXYZ_BlackMixed, out targetXYZ_White);

            RGB rgbTBalance = new RGB(targetRGB_BlackMixed[0] / targetXYZ_White[0] - 1, targetRGB_BlackMixed[1] / targetXYZ_White[1] - 1, targetRGB_BlackMixed[2] / targetXYZ_White[2] - 1);
            
            // cct here is the colour temperature of the reported xyY, not the difference from the
            // reference.
            var payload = new CheckTargetResponse(
                isComplete: result == 1,
                nextTarget: new XYY(nextxyY[0], nextxyY[1], nextxyY[2]),
                nextOSD: new RGB(roundedOsd[0], roundedOsd[1], roundedOsd[2]),
                bestOSD: new RGB(bestosd[0], bestosd[1], bestosd[2]),
                xyY: new XYY(ref_xyY[0], ref_xyY[1], ref_xyY[2]),
                deltaE: ref_deltaE,
                gamma: ref_gamma,
                cct: ColorMathHelper.CCT(ref_xyY[0], ref_xyY[1]),
                rgbBalance: rgbBalance,
                rgbTBalance: rgbTBalance);
            
            {
                payload.Dump();
            }

            // The JSON message is sent only when sendAck is set. The return value is built either
            // way.
            if (config.sendAck)
            {
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("checktargetinfo", JsonConvert.SerializeObject(payload)));
            }
            
            // nextOSD is three rounded OSD values followed by rgbGainDefault three times,
            // comma-separated. maxY includes any updates made during this call.
            int CHECK_TARGET_DEFAULT_GAIN = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault;
            var checkTargetRet = new Configs.Structs.CHECK_TARGET_RET
            {
                isCompleted = result == 1,
                nextOSD = $"{roundedOsd[0]},{roundedOsd[1]},{roundedOsd[2]},{CHECK_TARGET_DEFAULT_GAIN},{CHECK_TARGET_DEFAULT_GAIN},{CHECK_TARGET_DEFAULT_GAIN}",
                nextxyY = $"{nextxyY[0]},{nextxyY[1]},{nextxyY[2]}",
                maxY = MaxY,
                rgbBalance = rgbBalance,
                rgbTBalance = rgbTBalance,
                cct = payload.cct,
                dE = ref_deltaE,
                gamma = ref_gamma,
                xyY = new XYY(ref_xyY[0], ref_xyY[1], ref_xyY[2])
            };

            // The report line and the result logs are written on completion, at retry exactly 10,
            // or when the video tag is "ETC". Other tries leave only the debug logs above.
            if (payload.isComplete || retry == 10 || CommonHelper.GetCurVideoTag() == "ETC")
            {
                FSLogger.Error($"[{checkTargetLog}][RESULT][isComplete] {payload.isComplete}");
                Singleton<ReportManager>.GetInstance().AppendLine($"{checkTargetLog}[isComplete: {payload.isComplete}][xyY: {CommonHelper.Pad(payload.xyY.x, 4)}, {CommonHelper.Pad(payload.xyY.y, 4)}, {CommonHelper.Pad(payload.xyY.Y, 4)}][deltaE: {CommonHelper.Pad(payload.deltaE, 4)}][gamma: {CommonHelper.Pad(payload.gamma, 4)}][cct: {CommonHelper.Pad(payload.cct, 2)}][osd: {payload.bestOSD.R}, {payload.bestOSD.G}, {payload.bestOSD.B}]");
                FSLogger.Error($"[{checkTargetLog}][RESULT][xyY]"
                    + $"x: {CommonHelper.Pad(payload.xyY.x, 4)}, y: {CommonHelper.Pad(payload.xyY.y, 4)}, Y: {CommonHelper.Pad(payload.xyY.Y, 4)}"
                    + $", [Target xyY] x: {CommonHelper.Pad(WhiteTarget[0], 4)}, y: {CommonHelper.Pad(WhiteTarget[1], 4)}, Y: {CommonHelper.Pad(currentGamma, 4)}");
                FSLogger.Error($"[{checkTargetLog}][RESULT][deltaE] {CommonHelper.Pad(payload.deltaE, 4)}");
                FSLogger.Error($"[{checkTargetLog}][RESULT][gamma] {CommonHelper.Pad(payload.gamma, 4)}, [Target gamma]: {inputGamma}");
                FSLogger.Error($"[{checkTargetLog}][RESULT][cct] {CommonHelper.Pad(payload.cct, 2)}, diff: {CommonHelper.Pad(colorTemperatureRef - payload.cct, 2)}");
                FSLogger.Error($"[{checkTargetLog}][RESULT][osd] R: {CommonHelper.Pad(payload.bestOSD.R, 4)}, G: {CommonHelper.Pad(payload.bestOSD.G, 4)}, B: {CommonHelper.Pad(payload.bestOSD.B, 4)}");
                FSLogger.Error($"[{checkTargetLog}][RESULT][rgbBalance] R: {CommonHelper.Pad(payload.rgbBalance.R, 4)}, G: {CommonHelper.Pad(payload.rgbBalance.G, 4)}, B: {CommonHelper.Pad(payload.rgbBalance.B, 4)}");
                FSLogger.Error($"[{checkTargetLog}][RESULT][rgbTBalance] R: {CommonHelper.Pad(payload.rgbTBalance.R, 4)}, G: {CommonHelper.Pad(payload.rgbTBalance.G, 4)}, B: {CommonHelper.Pad(payload.rgbTBalance.B, 4)}");
            }

            return checkTargetRet;
        }
    }
}
