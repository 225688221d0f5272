/*
 * Handles the request to turn ambient automatic brightness on. It replies FAIL when the device
 * lacks the feature, ALREADY when the setting is already on, and SUCCESS after switching it on.
 * The AutoBrightness_AlreadySet parameter tells which of the last two cases happened.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Bixby;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // onAmbientAutoBrightness
    internal class BixbyActionOnAmbientAutoBrightness : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            // Unsupported devices get FAIL with no parameters, and the stored setting is not read
            // or written.
            if (SystemInfoUtil.IsAutoBrightnessSupport == false)
            {
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_FAIL, null, null));
                return;
            }

            var isAlreadyOn = DataAPI.GetAutoBrightness ();
            if (isAlreadyOn == true)
            {
                var parameters = new Dictionary<string, string> ()
                {
                    {"AutoBrightness_AlreadySet", STRING_YES}
                };
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_ALREADY,
                                                                                  null, parameters));
            }
            else
            {
                // Only the off case writes the setting, so a repeated request changes nothing and
                // answers ALREADY with AlreadySet set to yes.
                DataAPI.SetAutoBrightness (true);

                var parameters = new Dictionary<string, string> ()
                {
                    {"AutoBrightness_AlreadySet", STRING_NO}
                };
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_SUCCESS,
                                                                                  null, parameters));
            }
        }
    }
}
