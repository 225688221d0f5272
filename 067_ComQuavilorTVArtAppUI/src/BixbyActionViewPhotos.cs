/*
 * Opens the user's photos for a voice request. With ambient content on screen, it checks that a
 * "C_MYPHOTOS" category type exists and launches photo content, or else answers with the
 * not-ambient-mode code. Without ambient content, it resolves that same category to a Category and
 * deep-links to its grid view.
 */
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class BixbyActionViewPhotos : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E("view");

            SaveFullScreen ambientItem;
            if (DataAPI.GetFullScreenInfo(out ambientItem) &&
                ambientItem != null &&
                ambientItem.Content?.IsAmbientContentType() == true)
            {
                ArtLog.E($"Open Ambient Photo");
                var categoryID = string.Empty;
                // The found ID is only logged. LaunchPhotoContent receives just the action key.
                if (DataAPI.GetCategoryIDByType("C_MYPHOTOS", out categoryID))
                {
                    ArtLog.E($"categoryID : {categoryID}");
                    LaunchPhotoContent(arg.ActionHandlerKey);
                }
                else
                {
                    ArtLog.E("isPhotoCategory FALSE");
                    string response = GenerateResponse(STRING_RESULT_CODE_NOT_AMBIENT_MODE, null, null);
                    Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, response);
                }
                return;
            }

            string catID;
            // The return value is ignored here. A failed lookup leaves catID as whatever DataAPI
            // set, and GetCategoryItem must reject it below.
            DataAPI.GetCategoryIDByType("C_MYPHOTOS", out catID);
            ArtLog.E($"id {catID}");
            Category cat;
            if (!DataAPI.GetCategoryItem(out cat, catID) || cat == null)
            {
                ArtLog.E("Failed to get category");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                SituationalHintControl.Instance.ChangeState(SituationalHintControl.InnerMetaState.State2);
                return;
            }

            UIEventManager.Instance.SendEvent(new DeepLinkViewByBixbyEventArgs(new GridViewInfo(ViewTypes.Grid, cat, null, null)), typeof(MainControl));
            // Unlike the random-feeling handler, success here sets no situational hint state.
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultSuccess);
        }
    }
}
