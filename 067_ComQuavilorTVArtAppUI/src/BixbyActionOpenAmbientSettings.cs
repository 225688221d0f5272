/*
 * Opens the ambient picture settings page through LaunchSettingApp, or replies FAIL when the
 * device does not support ambient picture settings.
 */
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // BixbyActionOpenAmbientSettings
    internal class BixbyActionOpenAmbientSettings : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            // The openSettings handler makes the same support check but replies FAILURE; this one
            // uses the FAIL code.
            if (SystemInfoUtil.IsAmbientPictureSettingSupport == false)
            {
                ArtLog.E ("picture setting is unsupported.");
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_FAIL, null,
                                                                                  null));
            }
            else
            {
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                LaunchSettingApp (SettingLaunchType.Setting));
            }
        }
    }
}
