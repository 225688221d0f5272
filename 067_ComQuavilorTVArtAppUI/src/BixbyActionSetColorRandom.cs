/*
 * Relaunches the current ambient full-screen content with a randomly chosen color tag, and answers
 * EXCEPTION with the unsupported data whenever it cannot.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// setColorRandom
    /// </summary>
    internal class BixbyActionSetColorRandom : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            SaveFullScreen latestContentInfo;

            // Unlike the color and feeling handlers, this one has no lifestyle type check; only
            // saved, ambient full-screen content opens the mood path.
            if (DataAPI.GetFullScreenInfo (out latestContentInfo) &&
                latestContentInfo?.Content?.IsAmbientContentType () == true)
            {
                string colorTag = MoodKeywords.GetRandomColorTag ();

                ArtLog.I ("Mood random color : " + colorTag + " , latest content : " +
                          latestContentInfo?.Content?.ContentID);

                // The random tag is picked without regard to the content's tags, so a tag the
                // content lacks also ends in the EXCEPTION reply below.
                if (latestContentInfo?.Content?.Tags?.Contains (colorTag) == true)
                {
                    if (LaunchContent ("content",
                                       latestContentInfo?.Content?.ContentID,
                                       colorTag,
                                       arg.ActionHandlerKey))
                    {
                        // On success the handler returns without a reply of its own and without
                        // touching the hint state.
                        SetVoiceKPILog ("tvMoodExpression.SetColorRandom", "random", colorTag);
                        return;
                    }
                }
            }

            // When the full-screen content is missing or not ambient, the reply is EXCEPTION too.
            Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                            GenerateResponse (STRING_RESULT_CODE_EXCEPTION,
                                                                              null,
                                                                              UserDataExceptionUnSupport));
        }
    }
}
