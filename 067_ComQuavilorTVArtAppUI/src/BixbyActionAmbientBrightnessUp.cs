/*
 * Handles a voice request to raise ambient-mode brightness. It replies FAIL when the picture
 * setting is unsupported or cannot be read, and lets CheckSettingValueRange end the request when
 * brightness already equals its maximum. Otherwise it raises brightness by BrightnessStep and
 * replies SUCCESS.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
	internal class BixbyActionAmbientBrightnessUp : BixbyActionBase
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
            DataManagement.DataAPI.GetPictureSetting(SettingPictureModes.Brightness, out info);
            if(info == null)
            {
                ArtLog.E("fail to get brightnessUp setting info.");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_FAIL));
                return;
            }

            var current = info.CurrentValue;
            var value = info.MaxValue;
            if(!CheckSettingValueRange(current, value, arg.ActionHandlerKey))
            {
                return;
            }

            // Raises by BrightnessStep but never above the maximum: with a maximum of 100, current
            // 99 and step 2 give a target of 100, not 101.
            SetAmbientColorSetting(current, value, BrightnessStep, SettingPictureModes.Brightness, true);
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_SUCCESS, null, new Dictionary<string, string>() { { "ItemValue_MaxValue", STRING_NO } }));
        }
	}
}
