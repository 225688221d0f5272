/*
 * Deep-links the main screen to the screen settings view when ambient picture settings are
 * supported. The category the view opens with depends on the current full-screen content. The
 * request ends with SUCCESS after the event is sent, or with FAILURE when the feature is
 * unsupported.
 */
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // openSettings
    internal class BixbyActionOpenSettings : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E ("open settings");
            if (SystemInfoUtil.IsAmbientPictureSettingSupport == false)
            {
                ArtLog.E ("picture setting is unsupported.");
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_FAILURE, null,
                                                                                  null));
                return;

            }
            Category category = null;
            SaveFullScreen fullScreenInfo;

            // When the saved full-screen content is ambient, category stays null and the view gets
            // no category. Otherwise the brightness category is looked up first by type and then
            // by ID.
            if (DataAPI.GetFullScreenInfo (out fullScreenInfo) && fullScreenInfo.Content.IsAmbientContentType ())
            {
                ArtLog.E ("Open Ambient Content Settings");
            }
            else
            {
                string brightnessId;
                DataAPI.GetCategoryIDByType ("C_BRIGHTNESS", out brightnessId);
                ArtLog.E ("id " + brightnessId);
                DataAPI.GetCategoryItem (out category, brightnessId);

            }
            // The event targets MainControl, and the reply that follows does not wait for the deep
            // link to be handled.
            UIEventManager.Instance.SendEvent (new DeepLinkViewByBixbyEventArgs (new SettingViewInfo (ViewTypes.ScreenSettings, category)),
                                               typeof(MainControl));
            Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                            GenerateResponse (STRING_RESULT_CODE_SUCCESS, null, null));

        }
    }
}
