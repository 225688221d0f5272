/*
 * Handles a Bixby close command by launching the art app with the extra pair "mode" = "exit" and
 * then reporting success.
 */
using System.Collections.Generic;
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionClose : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E("CLOSE");

            List<System.Collections.Generic.KeyValuePair<string, string>> appControlExtraData = new List<System.Collections.Generic.KeyValuePair<string, string>>();
            appControlExtraData.Add(new System.Collections.Generic.KeyValuePair<string, string>(
                    "mode",
                    "exit"));
            // The success reply below is sent after this call no matter what the launch does.
            ExApplicationControl.LaunchApp("org.tizen.art-app", appControlExtraData, false, 1);

            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultSuccess);
        }
    }
}
