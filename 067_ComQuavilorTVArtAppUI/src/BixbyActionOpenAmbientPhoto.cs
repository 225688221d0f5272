/*
 * Opens the user's own photos when a category of the C_MYPHOTOS type exists, and otherwise replies
 * NOT_AMBIENT_MODE.
 */
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // openAmbientPhoto
    internal class BixbyActionOpenAmbientPhoto : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            string outCategoryID;
            var isPhotoCategory = DataAPI.GetCategoryIDByType ("C_MYPHOTOS", out outCategoryID);

            // The found category ID is only logged. LaunchPhotoContent receives just the handler
            // key, and this branch sends no reply here.
            if (isPhotoCategory)
            {
                ArtLog.E ("categoryID : " + outCategoryID);
                LaunchPhotoContent (arg.ActionHandlerKey);
            }
            else
            {
                ArtLog.E ("isPhotoCategory FALSE");
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_NOT_AMBIENT_MODE,
                                                                                  null, null));
            }
        }
    }
}
