/*
 * Launches the art app only in certain ambient states, then always replies SUCCESS whether or not
 * a launch was requested.
 */
using Tizen.Bixby;
using Tizen.TV.System.Manager;
using Tizen.Applications;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // openAmbientMode
    internal class BixbyActionOpenAmbientMode : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E ("Open Ambient Mode");
            var ambientMode = Deviced.GetAmbientMode ();
            int ambientType = Deviced.GetAmbientType ();

            ArtLog.E (string.Format (" ambientMode : {0}, ambientType : {1}", ambientMode, ambientType));

            // Launch when the mode is Standby, or when it is Disabled and the type lacks the
            // Content bit. For example, Disabled with the Content bit set skips the launch, and
            // any other mode skips it too.
            if (ambientMode == AmbientMode.Standby ||
                (ambientMode == AmbientMode.Disabled && (ambientType & AmbientType.Content) != AmbientType.Content))
            {
                ArtLog.E ("Request to Launch Art App with latest content");
                AppControl.SendLaunchRequest (new AppControl ()
                {
                    ApplicationId = Com.Quavilor.TV.ArtApp.DataManagement.Config.Define.ApplicationID.ArtApp
                });
            }

            Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                            GenerateResponse (STRING_RESULT_CODE_SUCCESS, null, null));
        }

    }
}
