/*
 * Replies with the result of LaunchSettingApp for the shadow settings page, so all launching and
 * result codes come from that helper.
 */
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // openAmbientShadowEffectsSetting
    internal class BixbyActionOpenAmbientShadowEffectsSetting : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, 
                                                            LaunchSettingApp (SettingLaunchType.Shadow));
        }

    }
}
