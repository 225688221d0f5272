/*
 * Runs a TV picture calibration by setting OSD values through MSFCmdControl, reading the screen
 * with MobileCameraControl.TakePicture, and passing each measured xyY back to MSFCmdControl.
 * MakeOSDMatrix starts a test video, then makes three probe measurements at fixed OSD settings.
 * StartCheckTarget calls itself to iterate toward a target, stopping when CheckTarget reports
 * completion or after 11 passes. Each pass writes chart data into the shared EzCalGraphManager
 * objects and sends it to the mobile side through MSFCmdSender. Work stops at each step once
 * PowerManager leaves RESUME. The Thread.Sleep calls block the caller for seconds per call.
 */
using static EzcalApp.Configs.Enums;
using static EzcalApp.Configs.Structs;
using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Service;
using EzcalApp.Service.MSF;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Threading;

namespace EzcalApp.Controls
{
    /// <summary>
    /// A single instance, reached through the Singleton base, because every method works through
    /// the one msfCtrl instance below.
    /// </summary>
    class CalibrationControl : Singleton<CalibrationControl>
    {
        /// <summary>
        /// The command channel used for every OSD write, every CaculateOSDMatix call and every
        /// CheckTarget call in this class.
        /// </summary>
        readonly MSFCmdControl msfCtrl;

        public CalibrationControl()
        {
            // Writes "create" at error level each time an instance is built.
            FSLogger.Error("create");
            msfCtrl = new MSFCmdControl();
        }

        /// <summary>
        /// Writes one probe matrix string through the matrix-form command for the pattern family,
        /// then waits delayTime ms. When power is not RESUME it returns at once and skips the wait.
        /// A type with no case here sends nothing but still waits.
        /// </summary>
        void PrepareOSDMatrix(MATRIX_TYPE matrixTyp, string osdInfo, int delayTime)
        {
            if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
            {
                return;
            }
            // Both 20-point white types share one command, and all six colour-space types share
            // SetColorSpace. The osdInfo strings from MakeOSDMatrix already end in
            // "/CUSTOM/<COLOR>".
            switch (matrixTyp)
            {
                case MATRIX_TYPE.WB2P_WHITE:
                    {
                        msfCtrl.Set2pWbMatrix(osdInfo, false);
                        break;
                    }
                case MATRIX_TYPE.WB20P_WHITE:
                case MATRIX_TYPE.WB20P_WHITE_HDR:
                    {
                        msfCtrl.Set20pWbMatrix(osdInfo, false);
                        break;
                    }
                case MATRIX_TYPE.COLORSPACE_RED:
                case MATRIX_TYPE.COLORSPACE_GREEN:
                case MATRIX_TYPE.COLORSPACE_BLUE:
                case MATRIX_TYPE.COLORSPACE_YELLOW:
                case MATRIX_TYPE.COLORSPACE_CYAN:
                case MATRIX_TYPE.COLORSPACE_MAGENTA:
                    {
                        msfCtrl.SetColorSpace(osdInfo, false);
                        break;
                    }
            }
            // Runs after the command so that the camera capture that follows sees the new setting.
            System.Threading.Thread.Sleep(delayTime);
        }

        /// <summary>
        /// Applies the current OSD value for one check-target pass. Unlike PrepareOSDMatrix, it has
        /// no power check, and for the 20-point and colour-space types it adds a suffix to osdInfo.
        /// It then sleeps delay ms, 500 by default.
        /// </summary>
        void SetCMDOSD(MATRIX_TYPE matrixTyp, string osdInfo, int ire, int delay = 500)
        {
            switch (matrixTyp)
            {
                case MATRIX_TYPE.WB2P_WHITE:
                    {
                        msfCtrl.Set2pWb(osdInfo, false);
                        break;
                    }
                case MATRIX_TYPE.WB20P_WHITE:
                case MATRIX_TYPE.WB20P_WHITE_HDR:
                    {
                        // Sends "<osdInfo>/<ire>/1"; for example, osdInfo "0,0,0,0,0,0" at ire 50
                        // is sent as "0,0,0,0,0,0/50/1".
                        msfCtrl.Set20pWb(osdInfo + "/" + ire.ToString() + "/1", false);
                        break;
                    }
                case MATRIX_TYPE.COLORSPACE_RED:
                    {
                        // Each colour-space case appends its colour name in capitals, so the RED
                        // case sends "<osdInfo>/RED".
                        msfCtrl.SetColorSpace(osdInfo + "/RED", false);
                        break;
                    }
                case MATRIX_TYPE.COLORSPACE_GREEN:
                    {
                        msfCtrl.SetColorSpace(osdInfo + "/GREEN", false);
                        break;
                    }
                case MATRIX_TYPE.COLORSPACE_BLUE:
                    {
                        msfCtrl.SetColorSpace(osdInfo + "/BLUE", false);
                        break;
                    }
                case MATRIX_TYPE.COLORSPACE_YELLOW:
                    {
                        msfCtrl.SetColorSpace(osdInfo + "/YELLOW", false);
                        break;
                    }
                case MATRIX_TYPE.COLORSPACE_CYAN:
                    {
                        msfCtrl.SetColorSpace(osdInfo + "/CYAN", false);
                        break;
                    }
                case MATRIX_TYPE.COLORSPACE_MAGENTA:
                    {
                        msfCtrl.SetColorSpace(osdInfo + "/MAGENTA", false);
                        break;
                    }
            }
            // Waits after every type, including a type with no case, where nothing was sent.
            System.Threading.Thread.Sleep(delay);
        }

        /// <summary>
        /// Plays the pattern clip for matrixType at the given IRE. It then applies three probe OSD
        /// settings in turn and captures one camera reading after each. Each reading goes to
        /// CaculateOSDMatix in probe order 1, 2, 3. A power check comes before the clip and before
        /// each probe. A suspend part-way leaves only the probes already taken.
        /// </summary>
        public void MakeOSDMatrix(MATRIX_TYPE matrixType, int ire, int[] centerOSDValue = null)
        {
            if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
            {
                return;
            }
            // A null centerOSDValue becomes three copies of rgbGainDefault. Only the 2-point white
            // row uses it.
            if (centerOSDValue == null)
            {
                centerOSDValue = new int[3];
                centerOSDValue[0] = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault;
                centerOSDValue[1] = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault;
                centerOSDValue[2] = Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainDefault;
            }
            string[,] matrixInfo;
            // The two tables differ only in the 2-point white row, whose three trailing values are
            // 0 when rgbGainMax is 50 and 128 otherwise.
            if (Singleton<BasicInfoManager>.GetInstance().BasicInfo.rgbGainMax == 50)
            {
                // Each row has five columns: a command name, a colour word for the resource key,
                // then probe strings 1 to 3. The row index is the integer value of MATRIX_TYPE, so
                // the nine rows must follow the enum order; a value of 9 or more throws
                // IndexOutOfRangeException. In the 2-point row, centre 64 at ire 100 gives probe 1
                // as "99, 29, 29,0,0,0/1/100", probe 2 as "29, 29, 99,0,0,0/2/100", and probe 3 as
                // the centre itself.
                matrixInfo = new string[,] 
                {
                    {
                        "set2pwbmatrix",
                        "white",
                        String.Format("{0}, {1}, {2},0,0,0/1/{3}", centerOSDValue[0]+35, centerOSDValue[1]-35, centerOSDValue[2]-35, ire),
                        String.Format("{0}, {1}, {2},0,0,0/2/{3}", centerOSDValue[0]-35, centerOSDValue[1]-35, centerOSDValue[2]+35, ire),
                        String.Format("{0}, {1}, {2},0,0,0/3/{3}", centerOSDValue[0], centerOSDValue[1], centerOSDValue[2], ire),
                    },
                    {
                        "set20pwbmatrix",
                        "white",
                        String.Format("50,-50,-50,0,0,0/1/{0}", ire),
                        String.Format("-50,-50,50,0,0,0/2/{0}", ire),
                        String.Format("0,0,0,0,0,0/3/{0}", ire),
                    },
                    {
                        "setcolorspacematrix",
                        "red",
                        "85,15,40,0,0,0/1/CUSTOM/RED",
                        "40,85,40,0,0,0/2/CUSTOM/RED",
                        "40,15,70,0,0,0/3/CUSTOM/RED",
                    },
                    {
                        "setcolorspacematrix",
                        "green",
                        "85,15,40,0,0,0/1/CUSTOM/GREEN",
                        "40,85,40,0,0,0/2/CUSTOM/GREEN",
                        "40,15,70,0,0,0/3/CUSTOM/GREEN",
                    },
                    {
                        "setcolorspacematrix",
                        "blue",
                        "85,15,40,0,0,0/1/CUSTOM/BLUE",
                        "40,85,40,0,0,0/2/CUSTOM/BLUE",
                        "40,15,70,0,0,0/3/CUSTOM/BLUE",
                    },
                    {
                        "setcolorspacematrix",
                        "yellow",
                        "85,15,40,0,0,0/1/CUSTOM/YELLOW",
                        "40,85,40,0,0,0/2/CUSTOM/YELLOW",
                        "40,15,70,0,0,0/3/CUSTOM/YELLOW",
                    },
                    {
                        "setcolorspacematrix",
                        "cyan",
                        "85,15,40,0,0,0/1/CUSTOM/CYAN",
                        "40,85,40,0,0,0/2/CUSTOM/CYAN",
                        "40,15,70,0,0,0/3/CUSTOM/CYAN",
                    },
                    {
                        "setcolorspacematrix",
                        "magenta",
                        "85,15,40,0,0,0/1/CUSTOM/MAGENTA",
                        "40,85,40,0,0,0/2/CUSTOM/MAGENTA",
                        "40,15,70,0,0,0/3/CUSTOM/MAGENTA",
                    },
                    {
                        "set20pwbmatrix",
                        "white",
                        String.Format("30,-30,-30,0,0,0/1/{0}", ire),
                        String.Format("-30,-30,30,0,0,0/2/{0}", ire),
                        String.Format("0,0,0,0,0,0/3/{0}", ire),
                    },
                };
            }
            else
            {
                // Same layout and order as the table above; the 2-point probes end in 128,128,128
                // before the probe index.
                matrixInfo = new string[,] 
                {
                    {
                        "set2pwbmatrix",
                        "white",
                        String.Format("{0}, {1}, {2},128,128,128/1/{3}", centerOSDValue[0]+35, centerOSDValue[1]-35, centerOSDValue[2]-35, ire),
                        String.Format("{0}, {1}, {2},128,128,128/2/{3}", centerOSDValue[0]-35, centerOSDValue[1]-35, centerOSDValue[2]+35, ire),
                        String.Format("{0}, {1}, {2},128,128,128/3/{3}", centerOSDValue[0], centerOSDValue[1], centerOSDValue[2], ire),
                    },
                    {
                        "set20pwbmatrix",
                        "white",
                        String.Format("50,-50,-50,0,0,0/1/{0}", ire),
                        String.Format("-50,-50,50,0,0,0/2/{0}", ire),
                        String.Format("0,0,0,0,0,0/3/{0}", ire),
                    },
                    {
                        "setcolorspacematrix",
                        "red",
                        "85,15,40,0,0,0/1/CUSTOM/RED",
                        "40,85,40,0,0,0/2/CUSTOM/RED",
                        "40,15,70,0,0,0/3/CUSTOM/RED",
                    },
                    {
                        "setcolorspacematrix",
                        "green",
                        "85,15,40,0,0,0/1/CUSTOM/GREEN",
                        "40,85,40,0,0,0/2/CUSTOM/GREEN",
                        "40,15,70,0,0,0/3/CUSTOM/GREEN",
                    },
                    {
                        "setcolorspacematrix",
                        "blue",
                        "85,15,40,0,0,0/1/CUSTOM/BLUE",
                        "40,85,40,0,0,0/2/CUSTOM/BLUE",
                        "40,15,70,0,0,0/3/CUSTOM/BLUE",
                    },
                    {
                        "setcolorspacematrix",
                        "yellow",
                        "85,15,40,0,0,0/1/CUSTOM/YELLOW",
                        "40,85,40,0,0,0/2/CUSTOM/YELLOW",
                        "40,15,70,0,0,0/3/CUSTOM/YELLOW",
                    },
                    {
                        "setcolorspacematrix",
                        "cyan",
                        "85,15,40,0,0,0/1/CUSTOM/CYAN",
                        "40,85,40,0,0,0/2/CUSTOM/CYAN",
                        "40,15,70,0,0,0/3/CUSTOM/CYAN",
                    },
                    {
                        "setcolorspacematrix",
                        "magenta",
                        "85,15,40,0,0,0/1/CUSTOM/MAGENTA",
                        "40,85,40,0,0,0/2/CUSTOM/MAGENTA",
                        "40,15,70,0,0,0/3/CUSTOM/MAGENTA",
                    },
                    {
                        "set20pwbmatrix",
                        "white",
                        String.Format("30,-30,-30,0,0,0/1/{0}", ire),
                        String.Format("-30,-30,30,0,0,0/2/{0}", ire),
                        String.Format("0,0,0,0,0,0/3/{0}", ire),
                    },
                };
            }
            var cmdType = matrixInfo[(int)matrixType, 0];
            // Builds the resource key from the colour word, the IRE and "_v"; for example, row
            // "white" at ire 50 gives "white50_v".
            var jobType = matrixInfo[(int)matrixType, 1] + ire.ToString() + "_v";
            var osdData1 = matrixInfo[(int)matrixType, 2];
            var osdData2 = matrixInfo[(int)matrixType, 3];
            var osdData3 = matrixInfo[(int)matrixType, 4];
            var delay = 1000;
            // HDR uses a different key shape, "white10_50_hdr" at ire 50, and doubles the wait
            // before the first probe to 2000 ms.
            if (matrixType == MATRIX_TYPE.WB20P_WHITE_HDR)
            {
                jobType = matrixInfo[(int)matrixType, 1] + "10_" + ire.ToString() + "_hdr";
                delay = 2000;
            }

            // Resolves the key to a file URI before the callback is queued, so the lambda captures
            // a resolved value.
            var fileUri = Singleton<ResourceCtrl>.GetInstance().GetResource(jobType);
            // Hands the clip display to FSEventManager as a callback instead of calling
            // ViewControl directly. The wait below then blocks this thread while the event is
            // handled.
            FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>((p1) =>
            {
                Singleton<ViewControl>.GetInstance().ShowMovieLayout(fileUri, 1, false);
            }), new FSEventManager.Object(this), FSEventManager.Priority.DEFAULT);

            // Gives the clip 1000 ms, or 2000 ms for HDR, before the first probe is set.
            System.Threading.Thread.Sleep(delay);

            // Checked before every probe, so a suspend stops the sequence between captures and
            // does not leave it waiting on the camera.
            if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
            {
                return;
            }
            // Each probe is applied and then held for 1000 ms, so each capture reads the setting
            // just sent.
            PrepareOSDMatrix(matrixType, osdData1, 1000);

            var takePictureRet = Singleton<MobileCameraControl>.GetInstance().TakePicture();
            // Converts the camera's xyY to an array; the three calls to CaculateOSDMatix must stay
            // in probe order 1, 2, 3.
            msfCtrl.CaculateOSDMatix(CommonHelper.XYYToArray(takePictureRet.xyY));

            if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
            {
                return;
            }
            PrepareOSDMatrix(matrixType, osdData2, 1000);

            takePictureRet = Singleton<MobileCameraControl>.GetInstance().TakePicture();
            msfCtrl.CaculateOSDMatix(CommonHelper.XYYToArray(takePictureRet.xyY));

            if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
            {
                return;
            }
            PrepareOSDMatrix(matrixType, osdData3, 1000);

            takePictureRet = Singleton<MobileCameraControl>.GetInstance().TakePicture();
            msfCtrl.CaculateOSDMatix(CommonHelper.XYYToArray(takePictureRet.xyY));
        }

        /// <summary>
        /// Runs one check-target pass: applies the current OSD, measures it, asks CheckTarget for
        /// the verdict, and updates the charts. If the target is not reached, it raises retryCnt on
        /// the same config and calls itself.
        /// </summary>
        public void StartCheckTarget(CustomCheckTargetConfig customCheckTargetConfig)
        {
            if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
            {
                return;
            }
            customCheckTargetConfig.Dump();
            // Caps the recursion. Passes run with retryCnt 0 to 10, so there are at most 11; a
            // call with 11 returns before touching the screen.
            if (customCheckTargetConfig.retryCnt > 10)
            {
                return;
            }
            var isScanExecute = 0;
            // The scan flag in the parameter string is 1 only on the first pass and 0 on every
            // retry.
            if (customCheckTargetConfig.retryCnt == 0)
            {
                isScanExecute = 1;
            }
            // Uses the default 500 ms wait, so the capture below reads the OSD value just applied.
            SetCMDOSD(customCheckTargetConfig.checkTargetInfo.matrixType, customCheckTargetConfig.checkTargetInfo.osd, customCheckTargetConfig.checkTargetInfo.ire);

            var takePictureRet = Singleton<MobileCameraControl>.GetInstance().TakePicture();
            // Builds "ire,retryCnt,checkY,scan,gamma,deltaETh/<target xyY>/<measured
            // x,y,Y>/<osd>/<osdRange>". For example, the first pass at ire 50 starts
            // "50,0,...,1,..." and then has four more slash-separated fields.
            var param = String.Format("{0},{1},{2},{3},{4},{5}/", customCheckTargetConfig.checkTargetInfo.ire, customCheckTargetConfig.retryCnt, customCheckTargetConfig.checkTargetInfo.checkY, isScanExecute, customCheckTargetConfig.checkTargetInfo.gamma, customCheckTargetConfig.checkTargetInfo.deltaETh)
                + customCheckTargetConfig.checkTargetInfo.xyY
                + "/"
                + String.Format("{0},{1},{2}/", takePictureRet.xyY.x, takePictureRet.xyY.y, takePictureRet.xyY.Y)
                + customCheckTargetConfig.checkTargetInfo.osd
                + "/"
                + customCheckTargetConfig.checkTargetInfo.osdRange;

            // The measurement is passed to CaculateOSDMatix before CheckTarget is called.
            msfCtrl.CaculateOSDMatix(CommonHelper.XYYToArray(takePictureRet.xyY));

            // The ack flag is always false here; the other flags are copied unchanged from the
            // caller's config.
            var checkTargetCfg = new CheckTargetConfig
            {
                param = param,
                sendAck = false,
                isCustomData = customCheckTargetConfig.isCustomData,
                useFixedTarget = customCheckTargetConfig.useFixedTarget,
                useDefaultY = customCheckTargetConfig.useDefaultY,
                gammaRatio = customCheckTargetConfig.gammaRatio,
                curOSD = customCheckTargetConfig.curOSD,
            };
            checkTargetCfg.Dump();
            // The result holds the completion verdict, next OSD and xyY, the corrected xyY, and
            // the balance, CCT, dE, gamma and maxY values that feed the charts below.
            var ret = msfCtrl.CheckTarget(checkTargetCfg);

            var newCheckTargetInfo = customCheckTargetConfig.checkTargetInfo;
            newCheckTargetInfo.osd = ret.nextOSD;
            newCheckTargetInfo.xyY = ret.nextxyY;

            // Chooses which chart objects to fill. WB20P_WHITE_HDR has no case, so for it only the
            // retry step at the end runs.
            switch (customCheckTargetConfig.checkTargetInfo.matrixType)
            {
                // Writes the white point into slot 0 of updateGamut. Nothing is sent from this
                // case; the colour-space passes send that gamut later.
                case MATRIX_TYPE.WB2P_WHITE:
                    {
                        Singleton<EzCalGraphManager>.GetInstance().updateGamut.value.xy[0].x = ret.xyY.x.ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateGamut.value.xy[0].y = ret.xyY.y.ToString();
                        break;
                    }
                // A 20-point pass at 100 IRE counts as final when the verdict is complete or this
                // is retry 10. Other IRE levels update the charts on every pass.
                case MATRIX_TYPE.WB20P_WHITE:
                    {
                        // On the final 100 IRE pass, it rescales the Y axis of the WB chart to the
                        // measured peak and sends a fresh initGraph before the update below.
                        if (customCheckTargetConfig.checkTargetInfo.ire == 100 && (ret.isCompleted || customCheckTargetConfig.retryCnt == 10))
                        {
                            // Picks the axis step from the peak: 10 below 200, 50 below 800, and
                            // 100 from 800 up.
                            var scale = (ret.maxY < 200) ? 10 : ((ret.maxY < 800) ? 50 : 100);
                            // Rounds the peak up to a whole step, then adds 10. For example, maxY
                            // 453.7 with step 50 gives (int)502.7 = 502, then 502/50*50 = 500,
                            // then 510.
                            var axis = ((Int32)(ret.maxY + scale - 1) / scale * scale) + 10;
                            // The fraction of the new axis that the peak fills; in the example
                            // above, 453.7/510 is about 0.89.
                            var axisFactor = ret.maxY / axis;
                            Singleton<EzCalGraphManager>.GetInstance().iniWB.value.y_axis.max_wb = axis.ToString();
                            Singleton<EzCalGraphManager>.GetInstance().iniWB.value.y_axis.interval_wb = scale.ToString();
                            // Point 10 is the reference for scaling. It is read as a number and
                            // left unchanged, while points 0 to 9 are rewritten as their ratio to
                            // it times axisFactor.
                            var max = CommonHelper.ToDouble(Singleton<EzCalGraphManager>.GetInstance().iniWB.value.xy[10].y);
                            for(var i=0;i<10;i++)
                            {
                                var ratio = CommonHelper.ToDouble(Singleton<EzCalGraphManager>.GetInstance().iniWB.value.xy[i].y) / max;
                                Singleton<EzCalGraphManager>.GetInstance().iniWB.value.xy[i].y = (ratio * axisFactor).ToString();
                            }
                            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("initGraph", Singleton<EzCalGraphManager>.GetInstance().GetInitGraphJSON(eStep.WB)));
                        }
                        // For other IRE levels this runs on every pass; at 100 IRE it runs only on
                        // the final pass, the same condition as above.
                        if (customCheckTargetConfig.checkTargetInfo.ire != 100 || ((customCheckTargetConfig.checkTargetInfo.ire == 100) && (ret.isCompleted || customCheckTargetConfig.retryCnt == 10)))
                        {
                            double[] xyY = new double[3];
                            // On the final retry, the luminance comes from the best result stored
                            // so far rather than this capture. Otherwise only index 2 (Y) is
                            // filled from the camera, and x and y stay 0.
                            if (customCheckTargetConfig.retryCnt == 10)
                            {
                                Singleton<CalibraionDataControl>.GetInstance().BestCalibrationInfo.getxyY(out xyY);
                            }
                            else
                            {
                                xyY[2] = takePictureRet.xyY.Y;
                            }
                            // The chart point index is ire/10, so ire 50 plots as point 5,
                            // labelled "50".
                            Singleton<EzCalGraphManager>.GetInstance().updateWBGraph.setXY(customCheckTargetConfig.checkTargetInfo.ire/10, customCheckTargetConfig.checkTargetInfo.ire.ToString(), xyY[2].ToString());
                            // The live RGB bars are shown as percentages (×100); the result table
                            // below keeps the raw balance values.
                            Singleton<EzCalGraphManager>.GetInstance().updateRGBGraph.value.rgb[0].R = (ret.rgbBalance.R * 100).ToString();
                            Singleton<EzCalGraphManager>.GetInstance().updateRGBGraph.value.rgb[0].G = (ret.rgbBalance.G * 100).ToString();
                            Singleton<EzCalGraphManager>.GetInstance().updateRGBGraph.value.rgb[0].B = (ret.rgbBalance.B * 100).ToString();
                            // Rounds to four decimals by scaling, for example 0.312749 → 3127.49 →
                            // 3127 → 0.3127. The same is done for Y, CCT and dE.
                            Singleton<EzCalGraphManager>.GetInstance().updateInfo.value.x = (Math.Round(takePictureRet.xyY.x * 10000) / 10000).ToString(); 
                            Singleton<EzCalGraphManager>.GetInstance().updateInfo.value.y = (Math.Round(takePictureRet.xyY.y * 10000) / 10000).ToString();
                            Singleton<EzCalGraphManager>.GetInstance().updateInfo.value.Y = (Math.Round(takePictureRet.xyY.Y * 10000) / 10000).ToString();
                            Singleton<EzCalGraphManager>.GetInstance().updateInfo.value.CCT = (Math.Round(ret.cct * 10000) / 10000).ToString();
                            Singleton<EzCalGraphManager>.GetInstance().updateInfo.value.dE = (Math.Round(ret.dE * 10000) / 10000).ToString();
                            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("updateGraph", Singleton<EzCalGraphManager>.GetInstance().GetUpdateGraphJSON(eStep.WB)));

                            // Gamma and dE results use slot ire/10 - 1, so ire 10 to 100 maps to
                            // slots 0 to 9. An ire below 10 gives slot -1 and throws.
                            Singleton<EzCalGraphManager>.GetInstance().resultValGamma.value.xy[customCheckTargetConfig.checkTargetInfo.ire / 10 - 1].x = (customCheckTargetConfig.checkTargetInfo.ire / 10).ToString();
                            Singleton<EzCalGraphManager>.GetInstance().resultValGamma.value.xy[customCheckTargetConfig.checkTargetInfo.ire / 10 - 1].y = ret.gamma.ToString();
                            Singleton<EzCalGraphManager>.GetInstance().resultValDeltaE.value.xy[customCheckTargetConfig.checkTargetInfo.ire / 10 - 1].x = (customCheckTargetConfig.checkTargetInfo.ire / 10).ToString();
                            Singleton<EzCalGraphManager>.GetInstance().resultValDeltaE.value.xy[customCheckTargetConfig.checkTargetInfo.ire / 10 - 1].y =  ret.dE.ToString();
                            // RGB results use slot ire/10 with no offset, so ire 100 goes to slot
                            // 10.
                            Singleton<EzCalGraphManager>.GetInstance().resultValRGB.value.rgb[customCheckTargetConfig.checkTargetInfo.ire / 10].R = ret.rgbBalance.R.ToString();
                            Singleton<EzCalGraphManager>.GetInstance().resultValRGB.value.rgb[customCheckTargetConfig.checkTargetInfo.ire / 10].G = ret.rgbBalance.G.ToString();
                            Singleton<EzCalGraphManager>.GetInstance().resultValRGB.value.rgb[customCheckTargetConfig.checkTargetInfo.ire / 10].B = ret.rgbBalance.B.ToString();
                        }
                        break;
                    }
                case MATRIX_TYPE.COLORSPACE_RED:
                case MATRIX_TYPE.COLORSPACE_GREEN:
                case MATRIX_TYPE.COLORSPACE_BLUE:
                case MATRIX_TYPE.COLORSPACE_YELLOW:
                case MATRIX_TYPE.COLORSPACE_CYAN:
                case MATRIX_TYPE.COLORSPACE_MAGENTA:
                    {
                        // These five tables are indexed together; entry 0 is white and entries 1
                        // to 6 are red to magenta, matching the order of the colour-space cases.
                        var imgs = new string[] { "zoom_crop_white", "zoom_crop_red", "zoom_crop_green", "zoom_crop_blue", "zoom_crop_yellow", "zoom_crop_cyan", "zoom_crop_magenta" };
                        // Each colour has a 0.1-wide window in x and in y for the zoomed detail
                        // chart.
                        var minX = new double[] { 0.25, 0.6, 0.25, 0.1, 0.35, 0.15, 0.25 };
                        var minY = new double[] { 0.3, 0.3, 0.55, 0, 0.45, 0.3, 0.1 };
                        var maxX = new double[] { 0.35, 0.7, 0.35, 0.2, 0.45, 0.25, 0.35 };
                        var maxY = new double[] { 0.4, 0.4, 0.65, 0.1, 0.55, 0.4, 0.2 };
                        // One less than the enum value; it indexes the five tables, updateGamut
                        // and resultValAVG.
                        var colorspace = (int)customCheckTargetConfig.checkTargetInfo.matrixType - 1;

                        // The zoom image and initGraph are sent only on the first pass for each
                        // colour; retries send updates only.
                        if (customCheckTargetConfig.retryCnt == 0)
                        {
                            Singleton<EzCalGraphManager>.GetInstance().iniGamutDetail.value.imgId = imgs[colorspace];
                            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("initGraph", Singleton<EzCalGraphManager>.GetInstance().GetInitGraphJSON(eStep.RGB)));
                        }
                        // The T balance is sent unscaled, while the B balance below is multiplied
                        // by 100.
                        Singleton<EzCalGraphManager>.GetInstance().updateRGB_T.value.rgb[0].R = ret.rgbTBalance.R.ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateRGB_T.value.rgb[0].G = ret.rgbTBalance.G.ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateRGB_T.value.rgb[0].B = ret.rgbTBalance.B.ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateRGB_B.value.rgb[0].R = (ret.rgbBalance.R * 100).ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateRGB_B.value.rgb[0].G = (ret.rgbBalance.G * 100).ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateRGB_B.value.rgb[0].B = (ret.rgbBalance.B * 100).ToString();
                        // Writes into the same updateGamut array whose slot 0 holds the white
                        // point from the 2-point case.
                        Singleton<EzCalGraphManager>.GetInstance().updateGamut.value.xy[colorspace].x = ret.xyY.x.ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateGamut.value.xy[colorspace].y = ret.xyY.y.ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateGamutDetail.value.imgId = imgs[colorspace];
                        // Places the corrected xy as a percentage of the colour's window. For red,
                        // x 0.64 gives (0.64 - 0.6)/0.1 × 100 = 40. Values outside the window give
                        // results below 0 or above 100, since nothing clamps them.
                        Singleton<EzCalGraphManager>.GetInstance().updateGamutDetail.value.xy[0].x = ((ret.xyY.x - minX[colorspace]) / (maxX[colorspace] - minX[colorspace]) * 100).ToString();
                        Singleton<EzCalGraphManager>.GetInstance().updateGamutDetail.value.xy[0].y = ((ret.xyY.y - minY[colorspace]) / (maxY[colorspace] - minY[colorspace]) * 100).ToString();
                        Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("updateGraph", Singleton<EzCalGraphManager>.GetInstance().GetUpdateGraphJSON(eStep.RGB)));
                        // Stores the colour's index and its latest dE, so each retry overwrites
                        // the value from the pass before.
                        Singleton<EzCalGraphManager>.GetInstance().resultValAVG.value.xy[colorspace].x = colorspace.ToString();
                        Singleton<EzCalGraphManager>.GetInstance().resultValAVG.value.xy[colorspace].y = ret.dE.ToString();
                        break;
                    }
            }

            // Stops as soon as CheckTarget reports completion. Otherwise the next pass runs only
            // while power is still RESUME.
            if (!ret.isCompleted)
            {
                if (Singleton<PowerManager>.GetInstance().PowerState != POWER_STATE.RESUME)
                {
                    return;
                }
                // Raises the retry count on the caller's config before calling again, so the next
                // pass skips the scan flag and meets the limit of 10 checked at the top.
                customCheckTargetConfig.retryCnt++;
                StartCheckTarget(customCheckTargetConfig);
            }
        }
    }
}
