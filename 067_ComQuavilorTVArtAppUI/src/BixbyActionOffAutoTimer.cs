/*
 * Switches the motion sensor auto timer off on a Bixby request by writing setting index 0, the
 * same index the value table elsewhere maps from "0", and reports success or failure from that
 * write.
 */
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionOffAutoTimer : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E("BixbyActionOffAutoTimer");

            // Bixby is recorded as the KPI access device before the write, so it is set on both
            // the success and fail paths.
            KPILog.Instance.EV022_SETTING_SLEEPAFTER.AccessDevice = KPILogUtil.AccessDeviceTypes.Bixby;

            if (DataAPI.SetMotionSensorSettingValue(0)) // 0 = off.
            {
                ArtLog.E("success");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultSuccess);
            }
            else
            {
                ArtLog.E("fail");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
            }
        }
    }
}
