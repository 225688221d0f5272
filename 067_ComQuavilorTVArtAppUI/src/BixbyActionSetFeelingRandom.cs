/*
 * Handles a voice request for a random feeling. When the saved full-screen item holds ambient
 * content and the lifestyle type is not DigitalClockInfoSignage, it draws a random feeling tag
 * from MoodKeywords and launches mood content with it. If that launch fails, it answers with an
 * unsupported-exception response and goes home. Otherwise it picks a random store category,
 * resolves it to a Category and deep-links to its grid view, recording the outcome as a
 * situational hint state.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class BixbyActionSetFeelingRandom : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E("random");

            SaveFullScreen ambientItem;
            // The signage lifestyle type skips the mood path even when ambient content is on
            // screen, so it falls through to the store category path.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.DigitalClockInfoSignage &&
                DataAPI.GetFullScreenInfo(out ambientItem) && ambientItem != null && ambientItem.Content?.IsAmbientContentType() == true)
            {
                var randomFeeling = MoodKeywords.GetRandomFeelingTag();
                ArtLog.E($"Mood Random feeling : {randomFeeling}");
                // The random tag is passed as both info and tag. The action key is handed to
                // LaunchContent, so on success this handler only logs the KPI and neither
                // completes the request nor changes the hint state.
                if (LaunchContent("mood", randomFeeling, randomFeeling, arg.ActionHandlerKey))
                {
                    SetVoiceKPILog("tvMoodExpression.SetFeelingRandom", "random", randomFeeling);
                    return;
                }
                ArtLog.I($"content[{ambientItem?.Content?.Title} ({ambientItem?.Content?.ContentID})] doesn't support the feeling randomly");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey,
                                        GenerateResponse(STRING_RESULT_CODE_EXCEPTION,
                                                            null,
                                                            UserDataExceptionUnSupport));
                // Returns home after reporting unsupported instead of falling through to the
                // category path.
                MainControl.Instance.ToHomeDirect();
                return;

            }

            string catID;
            // A false result and an empty ID are treated alike: a plain failure result and hint
            // State2.
            if (!DataAPI.GetRandomStoreCategoryID(out catID) || string.IsNullOrEmpty(catID))
            {
                ArtLog.E($"no category.");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                SituationalHintControl.Instance.ChangeState(SituationalHintControl.InnerMetaState.State2);
                return;
            }

            ArtLog.E($"cat {catID}");
            Category cat;
            if (!DataAPI.GetCategoryItem(out cat, catID) || cat == null)
            {
                ArtLog.E("Failed to get category");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                SituationalHintControl.Instance.ChangeState(SituationalHintControl.InnerMetaState.State2);
                return;
            }

            // The event is addressed to MainControl by type, and the grid is built from the
            // category alone. Only after it is sent is success reported, followed by hint State1.
            UIEventManager.Instance.SendEvent(new DeepLinkViewByBixbyEventArgs(new GridViewInfo(ViewTypes.Grid, cat, null, null)), typeof(MainControl));
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultSuccess);
            SituationalHintControl.Instance.ChangeState(SituationalHintControl.InnerMetaState.State1);
        }
    }
}
