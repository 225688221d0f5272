/*
 * Reports the start of the multiview-selected scenario to the device tracker's STApi. A non-zero
 * return code and any thrown exception are both logged and swallowed, so the caller never sees a
 * failure.
 */
using System;
using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.DeviceTracker;

namespace MSView.Controls.Common.Test
{
    public class ScenarioTracker
    {
        public static void MVLaunchStartCall()
        {
            try
            {
                int ret = STApi.StartCall("MULTI_VIEW_SELECTED");
                if (ret != 0)
                {
                    FSLogger.Error(String.Format("Fail to call MVLaunchStart operation. ret:[{0}]", ret));
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("Fail to call MVLaunchStart operation. error:[" + e.Message + "]");
            }
        }
    }
}
