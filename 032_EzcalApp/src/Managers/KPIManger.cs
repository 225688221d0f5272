/*
 * Turns entry to and exit from the calibration content into KPI records and hands each one to the
 * Tizen TV logger on a background task. The service name is picked once, when the singleton is
 * constructed. SendKpiContentIn and SendKpiContentOut fill a KPIData. SendKPI drops it unless the
 * default disclaimer agreement is set, then gets the event name, category and description from its
 * TcName. SendKPIEvent queues the logger call, and logger failures are caught and logged inside
 * the task.
 */
using System;
using static EzcalApp.Configs.Enums;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using Config = Tizen.TV.System.Config;

namespace EzcalApp.Managers
{
    class KPIManger : Singleton<KPIManger>
    {
        private bool IsInitialized = false;

        /// <summary>
        /// This is the default service name; the constructor swaps in the "_sign_smartcalibration"
        /// suffix when the product_type feature value is 4.
        /// </summary>
        public string KPI_SERVICE_NAME = FSSystemProperty.TizenYear + "_smartcalibration";

        public KPIManger()
        {
            var product_type = Config.system_info.GetCustomInt("com.quavilor/featureconf/product.product_type");
            if (product_type == 4)
            {
                KPI_SERVICE_NAME = FSSystemProperty.TizenYear + "_sign_smartcalibration";
            }

            FSLogger.Error("KPIManger created. KPI_SERVICE_NAME: $" + KPI_SERVICE_NAME);
        }

        public void Initialize()
        {
            // Repeat calls return early, so the flag is set and the name is logged only once.
            if (IsInitialized)
            {
                return;
            }

            IsInitialized = true;
            FSLogger.Error("KPI_SERVICE_NAME: " + KPI_SERVICE_NAME);
        }

        private void SendKPI(KPIData data)
        {
            // This gate applies to every event: when the default agreement is unset, nothing is
            // queued.
            if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                FSLogger.Error("Skip send KPI. IsDisclaimerAgreeDefault is false");
                return;
            }

            data.GetEventInformation(data.TcName, out string eventName, out string category, out string desc);

            // This only catches failures while queuing the task; errors raised while the logger
            // runs are handled inside the task body.
            try
            {
                SendKPIEvent(eventName, category, desc);
            }
            catch (Exception e)
            {
                FSLogger.Exception(new Exception("Fail to SendKPI. err: " + e.Message + ")"));
            }
        }

        private void SendKPIEvent(string eventName, string category, string desc)
        {
            FSParallelThread.Task(new WorkerTask((o) =>
            {
                FSLogger.Error("Start Send KPI Event. [" + eventName + " | " + category + " | " + desc + "]");
                try
                {
                    // A LoggerException is logged at debug level only, while any other exception
                    // goes through FSLogger.Exception.
                    Tizen.TV.Logger.Logger.AddEventLogSync(KPI_SERVICE_NAME, eventName, category, desc);
                }
                catch (Tizen.TV.Logger.LoggerException e)
                {
                    FSLogger.Debug("MESSAGE " + e);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(new Exception("Fail to SendKPIEvent. err: " + e.Message + ")"));
                }

                FSLogger.Error("End Send KPI Event " + eventName);

                return null;
            }), null, false, 5000);
        }

        public void SendKpiContentIn()
        {
            FSLogger.Error("SendKpiContentIn");

            KPIData data = new KPIData();
            data.TcName = KPIData.TcNameType.CONTENT_IN;
            data.CONTENT_IN = new KPIData.EV100_CONTENT_IN();
            // enter_by is always the fixed value "1" for this event.
            data.CONTENT_IN.enter_by = "1";

            SendKPI(data);
        }

        public void SendKpiContentOut(CALIBRATION_MODE mode, CALIBRATE_STATUS status, int time = 0)
        {
            FSLogger.Error($"SendKpiContentOut. mode: {mode}, status: {status}, time: {time}");

            // Forcing ORIGINAL means a CUSTOM_MEASURE exit is never skipped for status NONE and
            // always reports exit_by Original, whatever status was passed.
            if (mode == CALIBRATION_MODE.CUSTOM_MEASURE)
            {
                status = CALIBRATE_STATUS.ORIGINAL;
            }

            if (mode == CALIBRATION_MODE.NONE || status == CALIBRATE_STATUS.NONE)
            {
                FSLogger.Error($"invaild param. mode: {mode}, status: {status}, time: {time}. skip SendKpiContentOut");
                return;
            }

            KPIData.KPI_MODE_STATUS modeStatus;

            // Both PROFESSIONAL modes map to the same professional value, and any mode not listed
            // here is logged and dropped.
            switch (mode)
            {
                case CALIBRATION_MODE.BASIC:
                    modeStatus = KPIData.KPI_MODE_STATUS.basic;
                    break;

                case CALIBRATION_MODE.PROFESSIONAL:
                case CALIBRATION_MODE.PROFESSIONAL_HDR:
                    modeStatus = KPIData.KPI_MODE_STATUS.professional;
                    break;
                case CALIBRATION_MODE.CUSTOM_MEASURE:
                    modeStatus = KPIData.KPI_MODE_STATUS.custom_measure;
                    break;
                case CALIBRATION_MODE.CUSTOM_ADJUST:
                    modeStatus = KPIData.KPI_MODE_STATUS.custom_set;
                    break;
                default:
                    FSLogger.Error($"invalid mode: {mode}. skip SendKpiContentOut");
                    return;
            }

            KPIData.KPI_EXIT_BY? exitBy;

            switch (status)
            {
                case CALIBRATE_STATUS.ORIGINAL:
                    exitBy = KPIData.KPI_EXIT_BY.Original;
                    break;

                case CALIBRATE_STATUS.CALIBRATED:
                    exitBy = KPIData.KPI_EXIT_BY.calibrated;
                    break;

                default:
                    FSLogger.Error($"invalid status: {status}. skip SendKpiContentOut");
                    return;
            }

            KPIData data = new KPIData();
            data.TcName = KPIData.TcNameType.CONTENT_OUT;
            data.CONTENT_OUT = new KPIData.EV101_CONTENT_OUT();
            // Enum ToString yields member names. For example, PROFESSIONAL_HDR with CALIBRATED and
            // time 30 gives exit_by "calibrated", mode_status "professional" and time "30", and an
            // omitted time sends "0".
            data.CONTENT_OUT.exit_by = exitBy.ToString();
            data.CONTENT_OUT.mode_status = modeStatus.ToString();
            data.CONTENT_OUT.time = time.ToString();

            SendKPI(data);
        }
    }
}
