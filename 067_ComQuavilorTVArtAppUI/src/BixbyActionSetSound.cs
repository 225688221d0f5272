/*
 * Plays a named mood sound on the ambient content now on screen. The spoken "moodSound" parameter
 * is mapped to a sound tag through MoodKeywords, and the request goes on only if that tag is among
 * the content's own tags. Assistant music is then asked to stop, and the content is relaunched by
 * its ID with the tag. An unknown or untagged sound gets an unsupported response and hint State5
 * but stays on screen. Non-ambient content or a failed launch gets the same response and then goes
 * home.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class BixbyActionSetSound : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            SaveFullScreen ambientItem;
            if (DataAPI.GetFullScreenInfo(out ambientItem) && ambientItem != null && ambientItem.Content?.IsAmbientContentType() == true)
            {
                var moodSound = arg.Parameters.GetItem<string>("moodSound");
                ArtLog.I($"Mood sound : {moodSound} , latest content : {ambientItem?.Content?.ContentID}");
                // Matching is exact. For example, "rain" maps to "sound_rain", which must then
                // appear in Content.Tags. "crowd" is not a key (only "crowdeds" is), so it fails
                // here.
                if (!MoodKeywords.TryGetSoundTag(moodSound, out var sound) || ambientItem == null || ambientItem.Content?.Tags?.Contains(sound) != true)
                {
                    Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey,
                                            GenerateResponse(STRING_RESULT_CODE_EXCEPTION,
                                                                null,
                                                                UserDataExceptionUnSupport));
                    SituationalHintControl.Instance.ReportInnerState(SituationalHintControl.InnerMetaState.State5);
                    return;
                }
                // Stop is requested only after the sound is known to be supported, and just before
                // the launch.
                RequestToStopVoiceAssistantMusic();
                if (LaunchContent(type: "content", info: ambientItem?.Content?.ContentID, tag: sound, actionKey: arg.ActionHandlerKey))
                {
                    SetVoiceKPILog("tvMoodExpression.SetSound", moodSound, sound);
                    return;
                }
            }
            // Reached when no ambient content is shown or LaunchContent returned false.
            ArtLog.I($"content[{ambientItem?.Content?.Title} ({ambientItem?.Content?.ContentID})] doesn't support the mood sound");
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey,
                                                           GenerateResponse(STRING_RESULT_CODE_EXCEPTION,
                                                                            null,
                                                                            UserDataExceptionUnSupport));
            MainControl.Instance.ToHomeDirect();
        }
    }
}
