/*
 * Opens the ambient content named by the request's item parameter, through LaunchContent with the
 * groupname kind.
 */
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // openAmbientContent
    internal class BixbyActionOpenAmbientContent : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            var appNameRep = arg.Parameters.GetItem<string>("item");
            ArtLog.E ("appNameRep : " + appNameRep);
            SetVoiceKPILog ("tvAmbient.OpenAmbientContent", null);
            // Only a false return produces a reply here, FAILURE with no data; on true this method
            // sends no reply of its own.
            if (LaunchContent ("groupname", appNameRep, null, arg.ActionHandlerKey) == false)
            {
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_FAILURE,
                                                                                  null, null));
            }
        }
    }
}
