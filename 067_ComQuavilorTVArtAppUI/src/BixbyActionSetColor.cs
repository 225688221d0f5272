/*
 * Handles a spoken color request in one of two ways. When the lifestyle type is not
 * PhaseAScreenTypes and the full-screen content is ambient, the color becomes a mood tag and the
 * current content is relaunched with that tag. Otherwise the color is looked up in a table loaded
 * from colortable.txt at construction, and the main screen is deep-linked to a grid of the
 * matching category. The situational hint state is updated after each outcome.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using static Com.Quavilor.TV.ArtApp.DataManagement.Config;
using System.Collections.Generic;
using System;
using System.IO;
using Tizen.Applications;
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    /// <summary>
    /// setColor
    /// </summary>
    internal class BixbyActionSetColor : BixbyActionBase
    {
        /// <summary>
        /// Maps a spoken color to a category's English name. It is filled once by InitColorTable
        /// and only read afterwards.
        /// </summary>
        private Dictionary<string, string> dicColor = new Dictionary<string, string> ();

        public BixbyActionSetColor ()
        {
            InitColorTable ();
        }

        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            SaveFullScreen latestContentInfo;

            // The null-conditional chain turns missing content into null, which does not equal
            // true, so that case takes the table path.
            if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.PhaseAScreenTypes &&
                DataAPI.GetFullScreenInfo (out latestContentInfo) &&
                latestContentInfo?.Content?.IsAmbientContentType () == true)
            {
                var moodColor = arg.Parameters.GetItem<string>("moodColor");

                ArtLog.I ("Mood color : " + moodColor + " , latest content : " + latestContentInfo?.Content?.ContentID);
                if (MoodKeywords.TryGetColorTag (moodColor, out var colorTag))
                {
                    // The mood path needs the current content to carry the color tag. Content
                    // without that tag falls through to the EXCEPTION reply instead of launching.
                    if (latestContentInfo?.Content?.Tags?.Contains (colorTag) == true)
                    {
                        if (LaunchContent ("content",
                                           latestContentInfo?.Content?.ContentID,
                                           colorTag,
                                           arg.ActionHandlerKey))
                        {
                            // After a successful launch no reply is sent here, and the handler
                            // returns before any hint-state update or the table path.
                            SetVoiceKPILog ("tvMoodExpression.SetColor", moodColor, colorTag);
                            return;
                        }
                    }
                }

                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_EXCEPTION, null,
                                                                                  UserDataExceptionUnSupport));
                // This failure reports State4 through ReportInnerState, while table-path failures
                // call ChangeState with State3.
                SituationalHintControl.Instance.ReportInnerState (
                    SituationalHintControl.InnerMetaState.State4);
                return;
            }

            // If FlagValidArg returns false, the handler returns without replying here.
            if (FlagValidArg (arg) == false)
                return;

            var paramColor = arg.Parameters.GetItem<string>("moodColor");

            ArtLog.E ("color " + paramColor + " ");

            string retColor;
            if (dicColor.TryGetValue (paramColor, out retColor) == false)
            {
                ArtLog.E ("no color in table " + paramColor);
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, BixbyResultFail);
                SituationalHintControl.Instance.ChangeState (SituationalHintControl.InnerMetaState.State3);
                return;
            }

            Category category;
            if (DataAPI.GetCategoryByEnglishName (out category, retColor) == false)
            {
                ArtLog.E ("no category found.");
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, BixbyResultFail);
                SituationalHintControl.Instance.ChangeState (SituationalHintControl.InnerMetaState.State3);
                return;
            }

            UIEventManager.Instance.SendEvent (new DeepLinkViewByBixbyEventArgs (new GridViewInfo (ViewTypes.Grid,
                                                                                                   category)),
                                               typeof(MainControl));

            Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey, BixbyResultSuccess);
            SituationalHintControl.Instance.ChangeState (SituationalHintControl.InnerMetaState.State1);
        }

        /// <summary>
        /// Reads the resource colortable.txt, one key,value pair per line, with both sides trimmed.
        /// A line without exactly one comma is logged and skipped, a repeated key keeps its last
        /// value, and any exception is logged, keeping whatever was added before it.
        /// </summary>
        private void InitColorTable ()
        {
            try
            {
                string[] lines = File.ReadAllLines (Application.Current.DirectoryInfo.Resource + "colortable.txt");
                foreach (string line in lines)
                {
                    string[] split = line.Split (',');
                    if (split.Length != 2)
                    {
                        ArtLog.E ("invalid input " + line);
                        continue;
                    }
                    dicColor [split [0].Trim ()] = split [1].Trim ();
                }
                ArtLog.E (string.Format ("{0} added", dicColor.Count));
            }
            catch (Exception e)
            {
                ArtLog.E (e.ToString ());
            }
        }
    }
}
