/*
 * Sets the ambient off-timer from a spoken value between 1 and 4. It answers INVALID for any other
 * value, ALREADY when the timer already holds the chosen setting, and SUCCESS after storing a new
 * one. Each reply carries parameters that tell which of these cases happened.
 */
using System.Collections.Generic;
using Com.Quavilor.TV.ArtApp.DataManagement;
using Tizen.Bixby;
using Tizen.TV.System.Screen;

namespace Com.Quavilor.TV.ArtApp.UI
{
    // setAmbientAutoTimerValue
    internal class BixbyActionSetAmbientAutoTimerValue : BixbyActionBase
    {
        public override void ActionHandler (object sender, ActionRequestEventArgs arg)
        {
            var value = arg.Parameters.GetItem<string>("value");

            ArtLog.E ("value : " + value);
            var offtimeValue = ScreenManagerAmbientOfftimerSettingValue.Never;
            // Maps 1, 2, 3 and 4 to one, three, five and ten minutes. The match is exact, so "01"
            // or " 1" fall to the default, and so does a missing value, because a null string
            // matches no case.
            switch (value)
            {
                case "1":
                    offtimeValue = ScreenManagerAmbientOfftimerSettingValue.AfterOneMinute;
                    break;
                case "2":
                    offtimeValue = ScreenManagerAmbientOfftimerSettingValue.AfterThreeMinutes;
                    break;
                case "3":
                    offtimeValue = ScreenManagerAmbientOfftimerSettingValue.AfterFiveMinutes;
                    break;
                case "4":
                    offtimeValue = ScreenManagerAmbientOfftimerSettingValue.AfterTenMinutes;
                    break;
                default:
                {
                    var parameters = new Dictionary<string, string> ()
                    {
                        {"OffTimerValue_Valid", STRING_NO}
                    };
                    Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                    GenerateResponse (STRING_RESULT_CODE_INVALID,
                                                                                      null, parameters));
                }
                    // This return ends the handler after the INVALID reply, so no setting is read
                    // or written.
                    return;
            }
            
            var prevOffTime = default (ScreenManagerAmbientOfftimerSettingValue);
            DataAPI.GetAmbientOfftimerSettingValue (out prevOffTime);
            // For example, value 2 while the stored setting is AfterThreeMinutes answers ALREADY
            // with IsCurrent set to yes and writes nothing.
            if (offtimeValue == prevOffTime)
            {
                var parameters = new Dictionary<string, string> ()
                {
                    {"OffTimerValue_IsCurrent", STRING_YES}
                };
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_ALREADY,
                                                                                  null, parameters));
                return;
            }

            DataAPI.SetAmbientOfftimerSettingValue (offtimeValue);

            {
                // ChangedValue echoes the raw request value, such as 3, not the number of minutes
                // it maps to.
                var parameters = new Dictionary<string, string> ()
                {
                    {"OffTimerValue_IsCurrent", STRING_NO},
                    {"OffTimerValue_Valid", STRING_YES},
                    {"ChangedValue", value}
                };
                Bixby.Instance.CompleteExecutionRequestHandler (arg.ActionHandlerKey,
                                                                GenerateResponse (STRING_RESULT_CODE_SUCCESS, null,
                                                                                  parameters));
            }
        }

    }
}
