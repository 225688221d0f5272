/*
 * Handles a voice request to lower ambient-mode color tone. It replies FAIL when the picture
 * setting is unsupported or cannot be read, and lets CheckSettingValueRange end the request when
 * the tone is already at its minimum. Otherwise it lowers the tone by ColorToneStep and replies
 * according to whether the new value was stored.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    internal class BixbyActionAmbientColorToneDown : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            if(!DataManagement.SystemInfoUtil.IsAmbientPictureSettingSupport)
            {
                ArtLog.E("picture setting is unsupported.");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_FAIL));
                return;
            }

            PictureSettingInfo info;
            DataManagement.DataAPI.GetPictureSetting(SettingPictureModes.ColorTone, out info);
            if(info == null)
            {
                ArtLog.E("fail to get ColorToneDown setting info.");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_FAIL));
                return;
            }

            var current = info.CurrentValue;
            var value = info.MinValue;
            if(!CheckSettingValueRange(current, value, arg.ActionHandlerKey))
            {
                return;
            }

            // The reply here depends on the stored result: SUCCESS when SetAmbientColorSetting
            // returns true, otherwise NOTAVAILABLE, and both carry ItemValue_MinValue set to No.
            // With a minimum of 0, current 3 and step 5 give a target of 0.
            if(SetAmbientColorSetting(current, value, ColorToneStep, SettingPictureModes.ColorTone, false))
            {
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS, null, new Dictionary<string, string>() { { "ItemValue_MinValue", STRING_NO } }));
            }
            else
            {
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse("NOTAVAILABLE", null, new Dictionary<string, string>() { { "ItemValue_MinValue", STRING_NO } }));
            }
        }
    }
}
