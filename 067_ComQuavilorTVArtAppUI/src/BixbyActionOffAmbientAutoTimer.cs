/*
 * Sets the ambient off timer to Off on a Bixby request. The current timer setting decides the
 * reply: if it is already Off the answer is ALREADY, otherwise the setting is written and the
 * answer is SUCCESS. The OFFTIMER_ALREADY_SET item is STRING_NO in the ALREADY reply and
 * STRING_YES in the SUCCESS reply.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Tizen.TV.System.Screen;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionOffAmbientAutoTimer : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ScreenManagerAmbientOfftimerSettingValue offTimer = default(ScreenManagerAmbientOfftimerSettingValue);
            DataAPI.GetAmbientOfftimerSettingValue(out offTimer);
            // The read's result is not checked, so the comparison uses whatever value the call
            // assigned to offTimer.
            if (offTimer == ScreenManagerAmbientOfftimerSettingValue.Off)
            {
                Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                itemDictionary.Add(BixbyActionHandlerConstant.LITERAL_KEY_OFFTIMER_ALREADY_SET, STRING_NO);
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_ALREADY, null, itemDictionary));
            }
            else
            {
                // The setter's result is not read, and SUCCESS is sent right after it.
                DataAPI.SetAmbientOfftimerSettingValue(ScreenManagerAmbientOfftimerSettingValue.Off);
                Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                itemDictionary.Add(BixbyActionHandlerConstant.LITERAL_KEY_OFFTIMER_ALREADY_SET, STRING_YES);
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS, null, itemDictionary));
            }
        }
    }
}
