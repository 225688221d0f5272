/*
 * Sends a KPIData event to the platform logger. It checks network connectivity on the caller's
 * thread and drops the event if the check fails or throws. Otherwise it logs in a background task,
 * so the caller returns at once and logging errors are caught inside that task.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.LifestyleHome.Util;

namespace Tizen.TV.Service.CoBA.Components.LifeStyle.KPI
{
    class KPIFSLogger : Singleton<KPIFSLogger>
    {
        public void SendEvent(KPIData data)
        {
            try
            {
                // Events raised while offline are not queued or retried.
                if (!FSNetworkUtil.FlagNetworkConnected())
                {
                    FSLogger.ErrorC("KPIFSLogger Network connect fail");
                    return;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("MESSAGE %s1", s1: e.Message);
                return;
            }

            // Not awaited. The task reads data's fields when it runs, so the caller should not
            // change the object after this call.
            Task.Run(() =>
            {
                try
                {
                    CommonFunction.PrintfLongStr("LifestyleBrowserKPI :  " + data.SERVICE_NAME + " " + data.eventName + " / " + data.category + "/ " + data.desc);
                    Logger.Logger.AddEventLogSync(data.SERVICE_NAME, data.eventName, data.category, data.desc);
                }
                catch (LoggerException e)
                {
                    FSLogger.DebugC("MESSAGE %s1", s1: e.Message);
                }
                catch (Exception e)
                {
                    FSLogger.DebugC(e.Message);
                }
            });
        }
    }
}
