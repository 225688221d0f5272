/*
 * Handles a spoken feeling request in one of two ways. When the lifestyle type is not
 * PhaseAScreenTypes and the full-screen content is ambient, the feeling becomes a mood tag and
 * content is launched for that mood. Otherwise the feeling is mapped through a fixed table to a
 * tag, the tag to a category ID and the ID to a category, and the main screen is deep-linked to
 * that category's grid. Each outcome updates the situational hint state.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using System.Collections.Generic;
using Tizen.Bixby;
using static Com.Quavilor.TV.ArtApp.DataManagement.ContentDefine;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// setFeeling
    /// </summary>
    internal class BixbyActionSetFeeling : BixbyActionBase
    {
        /// <summary>
        /// Maps twelve lower-case feeling words to content tags. Lookups use the default
        /// case-sensitive comparer, so "Happy" finds nothing.
        /// </summary>
        private Dictionary<string, Tag> dicFeelding = new Dictionary<string, Tag>
        {
            ["exciting"] = Tag.FEELING_EXCITING,
            ["happy"] = Tag.FEELING_HAPPY,
            ["relaxing"] = Tag.FEELING_RELAXING,
            ["dreamy"] = Tag.FEELING_DREAMY,
            ["romantic"] = Tag.FEELING_ROMANTIC,
            ["refreshing"] = Tag.FEELING_REFRESHING,
            ["beautiful"] = Tag.FEELING_BEAUTIFUL,
            ["curious"] = Tag.FEELING_CURIOUS,
            ["sad"] = Tag.FEELING_SAD,
            ["serious"] = Tag.FEELING_SERIOUS,
            ["tough"] = Tag.FEELING_TOUGH,
            ["holy"] = Tag.FEELING_HOLY
        };

        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            SaveFullScreen latestContentInfo;

            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.PhaseAScreenTypes &&
                DataAPI.GetFullScreenInfo (out latestContentInfo) &&
                latestContentInfo?.Content?.IsAmbientContentType () == true)
            {
                var moodFeeling = arg.Parameters.GetItem<string>("moodFeeling");

                ArtLog.I ("Mood feeling : " + moodFeeling);

                if (MoodKeywords.TryGetFeelingTag (moodFeeling, out var feelingTag))
                {
                    // The mood tag serves both as the launch target and as the tag passed to
                    // LaunchContent; on success no reply is sent here.
                    if (LaunchContent ("mood", feelingTag, feelingTag, arg.ActionHandlerKey))
                    {
                        SetVoiceKPILog ("tvMoodExpression.SetFeeling", moodFeeling, feelingTag);
                        return;
                    }
                }

                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_EXCEPTION,
                                                                                  null,
                                                                                  UserDataExceptionUnSupport));
                // A failed mood launch reports State3 through ReportInnerState, whereas the table
                // path's failures call ChangeState with State2.
                SituationalHintControl.Instance.ReportInnerState (
                    SituationalHintControl.InnerMetaState.State3);
                return;
            }

            // A false FlagValidArg ends the handler with no reply sent from this method.
            if (FlagValidArg (arg) == false)
                return;

            var feel = arg.Parameters.GetItem<string>("moodFeeling");

            ArtLog.E ("feel " + feel + " ");

            if (dicFeelding.ContainsKey (feel) == false)
            {
                ArtLog.E ("no feeling in table.");
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, BixbyResultFail);
                SituationalHintControl.Instance.ChangeState (SituationalHintControl.InnerMetaState.State2);
                return;
            }

            // The tag's integer value is the lookup key, and a null or empty ID counts as failure,
            // for example when "sad" yields no ID for FEELING_SAD.
            DataAPI.GetCategoryIDbyTag ((int)dicFeelding [feel], out var cateID);
            if (string.IsNullOrEmpty (cateID))
            {
                ArtLog.E ("no category.");
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, BixbyResultFail);
                SituationalHintControl.Instance.ChangeState (SituationalHintControl.InnerMetaState.State2);
                return;
            }

            Category category;
            // Both a false return and a null category count as failure, so only a loaded category
            // reaches the deep link.
            if (DataAPI.GetCategoryItem (out category, cateID) == false || category == null)
            {
                ArtLog.E ("Failed to get category");
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, BixbyResultFail);
                SituationalHintControl.Instance.ChangeState (SituationalHintControl.InnerMetaState.State2);
                return;
            }

            UIEventManager.Instance.SendEvent (new DeepLinkViewByBixbyEventArgs (new GridViewInfo (ViewTypes.Grid,
                                                                                                   category)),
                                               typeof(MainControl));
            // Success replies after the grid event is sent and moves the hint state to State1.
            Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, BixbyResultSuccess);
            SituationalHintControl.Instance.ChangeState (SituationalHintControl.InnerMetaState.State1);
        }

    }
}
