/*
 * Turns off ambient auto brightness on a Bixby request. Devices without auto brightness get FAIL.
 * Otherwise the current state decides between an ALREADY reply and switching the feature off, and
 * both replies carry AutoBrightness_AlreadyOff to show which case applied.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionOffAmbientAutoBrightness : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            if (false == SystemInfoUtil.IsAutoBrightnessSupport)
            {
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_FAIL));
                return;
            }

            // When it is already off, nothing is written and the flag is STRING_YES.
            if (false == DataAPI.GetAutoBrightness())
            {
                Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                itemDictionary.Add("AutoBrightness_AlreadyOff", STRING_YES);
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_ALREADY, null, itemDictionary));
            }
            else
            {
                // The return value is not read, so SUCCESS with AlreadyOff set to STRING_NO
                // follows this call whatever its outcome.
                DataAPI.SetAutoBrightness(false);

                Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                itemDictionary.Add("AutoBrightness_AlreadyOff", STRING_NO);
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS, null, itemDictionary));
            }
        }
    }
}
