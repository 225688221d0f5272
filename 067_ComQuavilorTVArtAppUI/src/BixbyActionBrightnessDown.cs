/*
 * Lowers the picture brightness by one unit on a Bixby request. It reads the current value and the
 * allowed range through DataAPI, refuses the change if it would drop below the minimum, and
 * otherwise writes value - 1. A failed read, a failed bound check or a failed write completes the
 * request with BixbyResultFail.
 */
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionBrightnessDown : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E("BixbyActionBrightnessDown");

            int value;
            if (false == DataAPI.GetPictureSetting(SettingPictureModes.Brightness, out value))
            {
                ArtLog.E("failed to get value");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                return;
            }
            int min, max;
            if (false == DataAPI.GetPictureSettingRange(SettingPictureModes.Brightness, out min, out max))
            {
                ArtLog.E("failed to get range");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                return;
            }

            // With min 0 and value 0, 0 - 1 = -1 is below min, so the request fails and nothing
            // changes; with value 5 the setting becomes 4. The max returned by the range call is
            // not used here.
            if (value - 1 < min)
            {
                ArtLog.E("min");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                return;
            }

            ArtLog.E($"{value} -> {value - 1}");

            // Bixby is recorded as the access device before the write is attempted, including when
            // the write then fails.
            KPILog.Instance.EV021_SETTING_BRIGHT_COLOR.AccessDevice = KPILogUtil.AccessDeviceTypes.Bixby;

            if (false == DataAPI.SetPictureSetting(SettingPictureModes.Brightness, value - 1))
            {
                ArtLog.E("failed to set");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                return;
            }
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultSuccess);

            ArtLog.E("done");
        }
    }
}
