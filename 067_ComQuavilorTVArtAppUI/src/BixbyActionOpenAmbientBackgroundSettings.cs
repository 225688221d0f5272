/*
 * Replies with whatever LaunchSettingApp returns when asked for the background settings page, so
 * the response comes entirely from that helper.
 */
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // openAmbientBackgroundSettings
    internal class BixbyActionOpenAmbientBackgroundSettings : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                            LaunchSettingApp (SettingLaunchType.Bg));
        }
    }
}
