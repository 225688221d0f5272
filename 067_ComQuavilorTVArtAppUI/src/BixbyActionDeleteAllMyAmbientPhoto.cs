/*
 * Resets all ambient photos on a Bixby request, but only while ambient content is on the full
 * screen. The reset enability flag from DataAPI decides between sending a
 * DataResetAllAmbientPhotosCommand and answering NO_PHOTOS. The flag is also written to the EV106
 * KPI record.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionDeleteAllMyAmbientPhoto : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E("Reset Photo");

            // If the info cannot be read, or the content is not ambient, the reply is
            // NOT_AMBIENT_MODE.
            if(DataAPI.GetFullScreenInfo(out SaveFullScreen saveFullScreen))
            {
                // The == true test turns a null screen info or content into false, which leads to
                // the NOT_AMBIENT_MODE reply below.
                if (saveFullScreen?.Content?.IsAmbientContentType() == true)
                {
                    bool enability = DataAPI.GetAmbientPhotoResetEnability();
                    KPILog.Instance.EV106_RESET_PHOTOS.DeleteValue = enability;
                    ArtLog.E("photo reset enability : " + enability.ToString());
                    if(enability)
                    {
                        // The reset command is handed to DataAPI.DataCommand, and success is
                        // answered right after the call.
                        CommandTask.QuickRequestCommand(DataAPI.DataCommand, new DataResetAllAmbientPhotosCommand());
                        Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS));
                    }
                    else
                    {
                        Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                        itemDictionary.Add(BixbyActionHandlerConstant.LITERAL_KEY_PHOTOS_ALREADY_SET, STRING_NO);
                        Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_NO_PHOTOS, null, itemDictionary));

                        // The EV106 log is sent from here only in the no-photos branch, after the
                        // reply.
                        KPILog.Instance.EV106_RESET_PHOTOS.SendKPILog(KPIServiceType.EV_BIXBY);
                    }

                    // Returning here stops both ambient branches from also sending the
                    // NOT_AMBIENT_MODE reply.
                    return;
                }
            }                
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_NOT_AMBIENT_MODE));
        }
    }
}
