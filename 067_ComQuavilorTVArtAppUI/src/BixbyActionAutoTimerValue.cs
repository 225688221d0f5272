/*
 * Sets the motion sensor setting from the Bixby "value" parameter. The string is checked in three
 * stages: the argument check, a non-empty test and a known-key test. It is then turned into an
 * index through the static lookup table and written with SetMotionSensorSettingValue. Failures
 * after the argument check complete the request with BixbyResultFail.
 */
using System.Collections.Generic;
using Tizen.Bixby;
using Com.Quavilor.TV.ArtApp.DataManagement;

namespace Com.Quavilor.TV.ArtApp.UI
{
    class BixbyActionAutoTimerValue : BixbyActionBase
    {
        /// <summary>
        /// Maps each accepted value string to the index stored in the setting; for example "30"
        /// becomes 3. Matching is exact, so "030" or " 30" is rejected.
        /// </summary>
        static Dictionary<string, int> motionSettingValueDictionary = new Dictionary<string, int>()
        {
            { "0", 0 },
            { "5", 1 },
            { "15", 2 },
            { "30", 3 },
            { "60", 4 },
            { "120", 5 },
            { "240", 6 }
        };

        public override void ActionHandler(object sender, ActionRequestEventArgs arg)
        {
            ArtLog.E("BixbyActionAutoTimerValue");

            // If the argument check fails, the method returns without completing the request here.
            if (false == FlagValidArg(arg))
            {
                ArtLog.E("invalid param1");
                return;
            }

            string value = arg.Parameters.GetItem<string>("value");
            if (string.IsNullOrEmpty(value))
            {
                ArtLog.E("invalid param2");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                return;
            }
            if (motionSettingValueDictionary.ContainsKey(value) == false)
            {
                ArtLog.E("invalid param3");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                return;
            }
            
            // Bixby is recorded as the KPI access device before the setting is written, so it is
            // set even when the write then fails.
            KPILog.Instance.EV022_SETTING_SLEEPAFTER.AccessDevice = KPILogUtil.AccessDeviceTypes.Bixby;

            if (false == DataAPI.SetMotionSensorSettingValue(motionSettingValueDictionary[value]))
            {
                ArtLog.E("failed to set");
                Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultFail);
                return;
            }
            Bixby.Instance.CompleteExecutionRequestHandler(arg.ActionHandlerKey, BixbyResultSuccess);

            ArtLog.E("done");
        }
    }
}
