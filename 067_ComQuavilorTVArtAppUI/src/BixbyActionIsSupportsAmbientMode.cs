/*
 * Answers every ambient mode support query with SUCCESS, without checking the device.
 */
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionIsSupportsAmbientMode : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS));
        }
    }
}
