/*
 * Leaves ambient content on a Bixby request by sending MainControl a switch event with the
 * ReturnKeyPressed reason, then reports success at once.
 */
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;


namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionCloseAmbientMode : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E("Close Ambient Content");

            // Both KPI records get Bixby as the exit cause before the switch event is sent.
            KPILog.Instance.PG004_ROUTINE.ExitBy = KPILogUtil.ExitBy.Bixby;
            KPILog.Instance.EV902_CONTENT_PLAY.ExitBy = KPILogUtil.ExitBy.Bixby;
            UIEventManager.Instance.SendEvent(new SwitchByReturnEventArgs(SwitchByReturnEventArgs.SwitchReason.ReturnKeyPressed, null), typeof(MainControl));

            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultSuccess);
        }
    }
}
