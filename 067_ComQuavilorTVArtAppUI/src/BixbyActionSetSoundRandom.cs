/*
 * Picks a random sound tag and relaunches the current ambient content with it, but only if the
 * content already carries that tag. Assistant music is stopped before the launch. Any failure gets
 * an unsupported response, and unlike the named-sound handler there is no navigation home.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Bixby;


namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class BixbyActionSetSoundRandom : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            SaveFullScreen ambientItem;
            if (DataAPI.GetFullScreenInfo(out ambientItem) && ambientItem != null && ambientItem.Content?.IsAmbientContentType() == true)
            {
                var randomSound = MoodKeywords.GetRandomSoundTag();
                ArtLog.I($"Mood random sound : {randomSound} , latest content : {ambientItem.Content.ContentID}");
                // The tag is drawn from all 17 sound tags, not from the content's own tags. A
                // content tagged only "sound_rain" therefore succeeds on about 1 draw in 17, and
                // the rest end in the unsupported response.
                if (ambientItem.Content.Tags?.Contains(randomSound) == true)
                {
                    RequestToStopVoiceAssistantMusic();
                    if (LaunchContent(type: "content", info: ambientItem?.Content?.ContentID, tag: randomSound, actionKey: arg.ActionHandlerKey))
                    {
                        SetVoiceKPILog("tvMoodExpression.SetSoundRandom", "random", randomSound);
                        return;
                    }
                }
            }
            // Covers three cases: non-ambient content, a missing tag and a failed launch.
            ArtLog.I($"content[{ambientItem?.Content?.Title} ({ambientItem?.Content?.ContentID})] doesn't support the mood sound randomly");
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey,
                                                           GenerateResponse(STRING_RESULT_CODE_EXCEPTION,
                                                                            null,
                                                                            UserDataExceptionUnSupport));
        }
    }
}
