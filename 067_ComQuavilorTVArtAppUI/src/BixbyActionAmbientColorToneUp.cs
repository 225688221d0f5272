/*
 * Handles a Bixby request to raise the ambient color tone by one step. It first checks that the
 * device supports ambient picture settings. It then reads the current and maximum color tone
 * values, lets the inherited CheckSettingValueRange vet them, and asks SetAmbientColorSetting to
 * apply ColorToneStep. Every exit except a failed range check completes the Bixby request from
 * this method with a result code, and both the success and NOTAVAILABLE replies carry
 * ItemValue_MaxValue set to STRING_NO.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionAmbientColorToneUp : BixbyActionBase
    {
        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            if (SystemInfoUtil.IsAmbientPictureSettingSupport == false)
            {
                ArtLog.E("picture setting is unsupported.");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_FAIL));
            }
            else
            {
                PictureSettingInfo pictureSettingInfo;
                DataAPI.GetPictureSetting(SettingPictureModes.ColorTone, out pictureSettingInfo);
                // A null info means the values could not be read, so the request fails before
                // CurrentValue or MaxValue is read.
                if (pictureSettingInfo == null)
                {
                    ArtLog.E("fail to get ColorToneUp setting info.");
                    Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(STRING_RESULT_CODE_FAIL));
                    return;
                }
                int currentValue = pictureSettingInfo.CurrentValue;
                int maxValue = pictureSettingInfo.MaxValue;

                // When the range check returns false, this method returns without sending a reply
                // of its own.
                if (!CheckSettingValueRange(currentValue, maxValue, arg.ActionHandlerKey))
                {
                    return;
                }

                // ColorToneStep is passed as the step size, and a false result is answered with
                // the NOTAVAILABLE code rather than FAIL.
                if (SetAmbientColorSetting(currentValue, maxValue, BixbyActionBase.ColorToneStep, SettingPictureModes.ColorTone, true))
                {
                    Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                    itemDictionary.Add("ItemValue_MaxValue", BixbyActionBase.STRING_NO);
                    Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse(BixbyActionBase.STRING_RESULT_CODE_SUCCESS, null, itemDictionary));
                }
                else
                {
                    Dictionary<string, string> itemDictionary = new Dictionary<string, string>();
                    itemDictionary.Add("ItemValue_MaxValue", BixbyActionBase.STRING_NO);
                    Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, GenerateResponse("NOTAVAILABLE", null, itemDictionary));
                }
            }
        }
    }
}
