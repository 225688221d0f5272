/*
 * Forwards KPI event logs to the TV logger under one fixed service name, either synchronously or
 * asynchronously. Both methods drop the event and log an error when any of the three strings is
 * null or empty.
 */
using System;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.PConScreen
{
    internal class KPILoggerUtil
    {
        private static readonly string KPI_SERVICE_NAME = "23_workspace";

        /// <summary>
        /// Any exception from the synchronous logger call is caught and logged, so callers never
        /// see a failure from this method.
        /// </summary>
        public static void SendKpiLogSync(string eventName, string category, string description)
        {
            try
            {
                if (!string.IsNullOrEmpty(eventName) && !string.IsNullOrEmpty(category) && !string.IsNullOrEmpty(description))
                {
                    FSLogger.Debug("kpi-AddEventLogSync success : category=" + category + ", description=" + description + " --dv2");
                    Logger.AddEventLogSync(KPI_SERVICE_NAME, eventName, category, description);
                }
                else
                {
                    FSLogger.Error("KPI-22_pcontv-SendKpiLogSync err : data is null --dv2");
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error("User doesn't agree terms and confition : can't syng kpi log --dv2 " + ex.ToString());
            }
        }

        public static void SendKpiLogAsync(string eventName, string category, string description)
        {
            if (!string.IsNullOrEmpty(eventName) && !string.IsNullOrEmpty(category) && !string.IsNullOrEmpty(description))
            {
                // This callback treats error code 1 as success; every other code is logged as a
                // failure.
                NativeCallback nativeCallback = delegate (int errorCode, IntPtr userData)
                {
                    if (errorCode == 1)
                    {
                        FSLogger.Info("Send log by asynchronous method success!");
                    }
                    else
                    {
                        FSLogger.Error("Send log by asynchronous method failed! --dv2");
                    }
                };
                FSLogger.Debug("kpi-AddEventLogSync success : category=" + category + ", description=" + description + " --dv2");
                // There is no try/catch here, unlike SendKpiLogSync, so an exception thrown by
                // AddEventLogAsync reaches the caller; IntPtr.Zero is passed as the callback's
                // user data.
                Logger.AddEventLogAsync(KPI_SERVICE_NAME, eventName, category, description, nativeCallback, IntPtr.Zero);
            }
            else
            {
                FSLogger.Error("KPI-22_pcontv-SendKpiLogAsync err : data is null --dv2");
            }
        }
    }
}
