/*
 * Searches for the backlight level at which measured luminance reaches a target, by stepping the
 * backlight and asking the mobile side for a new measurement. SetDefaultBacklightValue must run
 * before Initialize, because Initialize uses defaultBacklight to size the search. Initialize
 * either settles at once, sending reportBestLuminance itself, or starts the first step through
 * ProcessNextBacklight. ProcessNextBacklight sets a new backlight, waits, and sends
 * requestRgbValue. Each measured luminance is then given to CheckBestLuminance, which returns a
 * report and uses up one of the RETRY_MAX attempts.
 */
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.Common;

using EzcalApp.Helpers;
using EzcalApp.Managers;
using EzcalApp.Models;
using EzcalApp.Service.MSF;
using System;
using System.Threading;

using static EzcalApp.Configs.Enums;

namespace EzcalApp.Controls
{
    class LuminanceControl : Singleton<LuminanceControl>
    {
        /// <summary>
        /// Number of CheckBestLuminance calls allowed per search before it reports as finished
        /// without a match.
        /// </summary>
        private const int RETRY_MAX = 10;

        private double targetLuminance;
        private double currentLuminance;

        private double minLuminance;
        private double maxLuminance;

        /// <summary>
        /// Estimated luminance change per backlight unit, assumed linear over the active range; it
        /// is set in Initialize.
        /// </summary>
        private double changePerOneStep;
        private int defaultBacklight;
        private int retryCnt;

        private PictureQulityControl picQulityCtrl;

        private bool successFindBestLuminance;

        public LuminanceControl()
        {
            FSLogger.Error("create");
            picQulityCtrl = new PictureQulityControl();
            successFindBestLuminance = false;
        }

        /// <summary>
        /// Reads the fields instead of its parameters. CheckBestLuminance sets currentLuminance
        /// just before the call, so the two agree. A gap smaller than one backlight step counts as
        /// a match.
        /// </summary>
        bool IsBestLuminance(double target, double current)
        {
            if (Math.Abs(targetLuminance - currentLuminance) < changePerOneStep)
            {
                return true;
            }

            return false;
        }       

        /// <summary>
        /// Turns the luminance gap into a number of backlight units and applies it to the live
        /// backlight. Example: backlight 30, target 300, current 200, changePerOneStep 10 gives
        /// round(30 + 100/10) = 40.
        /// </summary>
        int GetNextTargetBacklight(double target, double current)
        {
            int resultBacklight = 0;
            int backlightMax = Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.backlightMax;

            FSLogger.Error($"target: {target}, current: {current}");

            // Starts from the backlight the panel reports now, not from defaultBacklight, so every
            // step builds on the previous one.
            int nextBacklight = picQulityCtrl.GetBacklight();
            if (target > current)
            {
                // When raising, only the upper bound backlightMax is enforced.
                int  result = CommonHelper.DoubleToInt32(Math.Round(nextBacklight + ((target - current) / changePerOneStep)));
                resultBacklight = result;
                if (result > backlightMax)
                {
                    resultBacklight = backlightMax;
                }
                FSLogger.Error($"nextBacklight pre[{result}] post[{resultBacklight}]");
            }
            else
            {
                // When lowering, or when target equals current, only the lower bound 0 is
                // enforced.
                int result = CommonHelper.DoubleToInt32(Math.Round(nextBacklight - ((current - target) / changePerOneStep)));
                resultBacklight = result;
                if (resultBacklight < 0)
                {
                    resultBacklight = 0;
                }
                FSLogger.Error($"nextBacklight pre[{result}] post[{resultBacklight}]");
            }

            return resultBacklight;
        }

        public void SetDefaultBacklightValue()
        {
            // Records the backlight at the moment of the call; this sets the starting point and
            // the step count of the next search.
            defaultBacklight = picQulityCtrl.GetBacklight();

            FSLogger.Error($"defaultBacklight: {defaultBacklight}");
        }

        /// <summary>
        /// Blocks the calling thread for the delay, so callers on the UI thread stall. A delay of 0
        /// or below skips the sleep.
        /// </summary>
        public void SetBacklightWithDelay(int backlight, int delay = 500)
        {
            FSLogger.Error($"SetBacklightWithDelay. backlight: {backlight}, delay: {delay}");

            picQulityCtrl.SetBacklight(backlight, ExternalLib.AVOC.avoc_save_type_e.EZCALAVOC_SAVE); // setting value

            if (delay > 0)
            {
                Thread.Sleep(delay);
            }
        }


        public void SetPattern()
        {        
            string filePath = ResourceCtrl.GetInstance().GetResource("white100_v");            
            ViewControl.GetInstance().ShowMovieLayout(filePath, 1d, false); // show movie
        }

        /// <summary>
        /// The search range is narrowed to the side of current that the target lies on. Example:
        /// current 200, max 400, target 300, backlightMax 50, defaultBacklight 30 gives
        /// backlightStep 20 and changePerOneStep (400−200)/20 = 10.
        /// </summary>
        public void Initialize(BestLuminanceConfig config)
        {
            FSLogger.Error($"Initialize");

            int backlightStep = 0;
            int backLightMax = Singleton<BasicInfoManager>.GetInstance().BasicInfo.fmsInfo.backlightMax;            

            // Each new search restarts the retry budget and clears the success flag.
            retryCnt = RETRY_MAX;

            successFindBestLuminance = false;

            config.Dump();

            targetLuminance = config.target;
            currentLuminance = config.current;
            minLuminance = config.min;
            maxLuminance = config.max;

            if (targetLuminance > config.current)
            {
                minLuminance = config.current;
                maxLuminance = config.max;

                // Raising can use only the units between the default and the maximum backlight.
                backlightStep = Math.Abs(backLightMax - defaultBacklight);
            }
            else if (targetLuminance < config.current)
            {
                minLuminance = config.min;
                maxLuminance = config.current;

                // Lowering can use only the units between 0 and the default backlight.
                backlightStep = Math.Abs(defaultBacklight - 0);
            }
            else
            {
                // If target equals current, the search ends here with the default backlight and a
                // success report, and changePerOneStep is not recomputed.
                SetBacklightWithDelay(defaultBacklight, 0); //for same value                                       
                FSLogger.Error($"current value is same with target. cur: {config.current}, target: {targetLuminance}");

                successFindBestLuminance = true;
                BestLuminanceReport data = new BestLuminanceReport(config.current, defaultBacklight, true);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("reportBestLuminance", JsonConvert.SerializeObject(data)));
                return;
            }

            changePerOneStep = (maxLuminance - minLuminance) / backlightStep;

            FSLogger.Error($"target: {targetLuminance}");
            FSLogger.Error($"current: {currentLuminance}");
            FSLogger.Error($"min: {minLuminance}");
            FSLogger.Error($"max: {maxLuminance}");
            FSLogger.Error($"defaultBacklight: {defaultBacklight}, step: {backlightStep}, changePerOneStep: {changePerOneStep}");

            // A target at or beyond the upper end of the range is answered with the maximum
            // backlight. The report carries true, but successFindBestLuminance stays false, so
            // GetSuccessFindBestLuminance still shows that the target was not met.
            if (targetLuminance >= maxLuminance)
            {
                SetBacklightWithDelay(backLightMax, 0); //for same value     
                FSLogger.Error($"targetLuminance is big more than maxLuminance. targetLuminance: {targetLuminance}, maxLuminance: {maxLuminance}");
                successFindBestLuminance = false;
                BestLuminanceReport data = new BestLuminanceReport(maxLuminance, backLightMax, true);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("reportBestLuminance", JsonConvert.SerializeObject(data)));
                return;
            }
            else if (targetLuminance <= minLuminance)
            {
                // The same applies at the lower end, with backlight 0 and minLuminance.
                SetBacklightWithDelay(0, 0); //for same value   
                FSLogger.Error($"targetLuminance is small more than minLuminance. targetLuminance: {targetLuminance}, minLuminance: {minLuminance}");
                successFindBestLuminance = false;
                BestLuminanceReport data = new BestLuminanceReport(minLuminance, 0, true);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("reportBestLuminance", JsonConvert.SerializeObject(data)));
                return;
            }
            else if (Math.Abs(targetLuminance - config.current) <= changePerOneStep)
            {
                SetBacklightWithDelay(defaultBacklight, 0); //for same value     
                FSLogger.Error($"current value is almost same with target. cur: {config.current}, target: {targetLuminance}");
                successFindBestLuminance = true;
                BestLuminanceReport data = new BestLuminanceReport(config.current, defaultBacklight, true);
                Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("reportBestLuminance", JsonConvert.SerializeObject(data)));
                return;
            }

            // 여기까지 제대로 들어왔으면 정상
            ProcessNextBacklight();
        }

        public BestLuminanceReport CheckBestLuminance(double luminance)
        {
            // Counted before the check, so the tenth call with no match returns the
            // exhausted-retry report.
            retryCnt--;
            currentLuminance = luminance;

            // 계산한 현재 밝기값을 리포트 함.


            int backlight = picQulityCtrl.GetBacklight();

            if (IsBestLuminance(targetLuminance, currentLuminance))
            {
                FSLogger.Error($"Bingo!!! Found Best Luminance. target: {targetLuminance}, current: {currentLuminance}, current backlight: {backlight}");
                successFindBestLuminance = true;
                return new BestLuminanceReport(currentLuminance, backlight, true);
            }
            else
            {
                // The report's flag is true both on a match and when retries run out; only
                // successFindBestLuminance tells these two cases apart.
                if (retryCnt <= 0)
                {
                    FSLogger.Error($"limit retry count. {RETRY_MAX}");
                    successFindBestLuminance = false;
                    return new BestLuminanceReport(currentLuminance, backlight, true);
                }
            }
            // A false flag in the report means the search is still open; the updated
            // currentLuminance feeds the next GetNextTargetBacklight.
            successFindBestLuminance = false;
            return new BestLuminanceReport(currentLuminance, backlight, successFindBestLuminance);
        }

        public void ProcessNextBacklight()
        {
            int backlight = GetNextTargetBacklight(targetLuminance, currentLuminance);

            // Uses the default 500 ms sleep, so requestRgbValue is sent only after that pause.
            SetBacklightWithDelay(backlight);

            Singleton<MSFCmdSender>.GetInstance().SendDataToMobile(new TvMsfMessage("requestRgbValue", ""));
        }

        /// <summary>
        /// Lets other code override the result flag that CheckBestLuminance and Initialize set.
        /// </summary>
        public void SetSuccessFindBestLuminance(bool value)
        {
            successFindBestLuminance = value;
        }

        public bool GetSuccessFindBestLuminance()
        {
            return successFindBestLuminance;
        }
    }
}
