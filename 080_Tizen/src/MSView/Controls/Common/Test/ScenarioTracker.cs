/*
 * Reports a multiview selection to a scenario tracking service through STApi.StartCall. A nonzero
 * return code or a thrown exception is only logged, so callers never see a failure and the static
 * method can be called without any setup.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.DeviceTracker;

namespace MSView.Controls.Common.Test
{
    /// <summary>
    /// Scenario management class between some DDs
    /// </summary>
    public class ScenarioTracker
    {
        public static void MVLaunchStartCall()
        {
            try
            {
                var ret = STApi.StartCall("MULTI_VIEW_SELECTED");
                if (ret != 0)
                {
                    FSLogger.Error(string.Format("Fail to call MVLaunchStart operation. ret:[{0}]", ret));
                }
            }
            catch (System.Exception e)
            {
                FSLogger.Error("Fail to call MVLaunchStart operation. error:[" + e.Message + "]");
            }
        }
    }
}
