/*
 * Answers whether there are ambient photos to reset. The C_MYPHOTOS category lookup decides
 * between NOT_AMBIENT_MODE and the photo branches. The reset enability flag then picks SUCCESS, or
 * NO_PHOTOS with Photos_AlreadySet set to STRING_NO.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionIsExistsAmbientPhoto : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            // The flag is read before the category lookup, even when the lookup fails and the flag
            // goes unused.
            bool enability = DataAPI.GetAmbientPhotoResetEnability();
            ArtLog.E("photo reset enability : " + enability.ToString());
            // The returned id is only logged; the reply depends only on whether the lookup
            // succeeded.
            if(DataAPI.GetCategoryIDByType("C_MYPHOTOS", out string id))
            {
                ArtLog.E("id " + id);
                if (enability)
                {
                    Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS));
                }
                else
                {
                    Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                    itemDictionary.Add("Photos_AlreadySet", STRING_NO);
                    Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_NO_PHOTOS, null, itemDictionary));
                }
            }
            else
            {
                ArtLog.E("isPhotoCategory FALSE, there is no photo");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_NOT_AMBIENT_MODE));
            }
            
        }
    }
}
