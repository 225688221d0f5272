/*
 * Test hook that reads the "type" extra from a received app control. autofreetrial_start queues an
 * auto free-trial start command on the data queue. autofreetrial_reset clears the stored trial
 * status and queues a reset command. Any other value does nothing.
 */
using Tizen.Applications;

using Com.Quavilor.TV.ArtApp.DataManagement;
using Com.Quavilor.TV.ArtApp.UI;

namespace ArtApp.src.Common.Test
{
    class AutoFreeTrialTestHandler : TestHandlerBase
    {
        private const string Start = "autofreetrial_start";
        private const string Reset = "autofreetrial_reset";

        public override void Invoke(ReceivedAppControl arg)
        {
            string type = string.Empty;
            // When ExtraData is null the call is skipped and type stays empty, so neither branch
            // below matches.
            arg.ExtraData?.TryGet("type", out type);

            ArtLog.E("type : (" + type + ")");

            if (type == Start)
            {
                CommandTask.QuickRequestCommand(DataAPI.DataCommand, new ServerPutAutoFreeTrialStartCommand());
            }
            else if (type == Reset)
            {
                // Clears the locally stored status first, then queues the reset on the server
                // command queue rather than the data queue that start uses.
                PreferenceUtil.RemovePreferenceKey(PreferenceKeyDefine.AutoFreeTrialStatus);
                CommandTask.QuickRequestCommand(DataAPI.ServerCommand, new TestAutoFreeTrialResetCommand()); 
            }
        }
    }
}
