/*
 * Simulates the outcome of an auto free trial start after a three-second delay. It sends a
 * DataUpdatePreferenceCommand to ArtDataManager that writes the AutoFreeTrialStatus preference and
 * carries a DataUpdated event. The mode and result strings from the constructor choose what is
 * written: mode "start" produces a trial record and a DoneAutoFreeTrialStart message whose content
 * depends on result. Any other mode sends an empty value and no message.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    /// <summary>
    /// This is a command to test auto free trial start
    /// </summary>
    public class TestAutoFreeTrialStartCommand : CommandBase
    {
        string mode;
        string result;

        /// <summary>
        /// Constructor for TestAutoFreeTrialStartCommand
        /// </summary>
        /// <param name="mode">If the mode is start, free trial start process is processed sequentially.</param>
        /// <param name="result">If the result is fail, free trial start process fails.</param>
        public TestAutoFreeTrialStartCommand(string mode, string result)
        {
            this.mode = mode;
            this.result = result;
        }

        public override void Execute()
        {
            try
            {
                // Execute blocks on Wait until the delayed work and the command request are done;
                // errors from inside the task arrive wrapped in an AggregateException and are
                // logged by the catch.
                Task.Run(async () =>
                {
                    long currentUTC = DataUtil.GetUtcDateTimeSeconds();
                    ArtLog.E($"{mode}/{result}/{currentUTC}");

                    await Task.Delay(3000);

                    string autoFreeTrialInfo = string.Empty;
                    DataEventMessage message = null;

                    // Only the exact, case-sensitive string "start" builds a record; otherwise
                    // autoFreeTrialInfo stays empty and message stays null, and both are still
                    // sent.
                    if (mode == "start")
                    {
                        // The trial lasts 80 minutes: with currentUTC 1000, StartTime is "1000"
                        // and EndTime is "5800", both seconds written as text.
                        AutoFreeTrialInfo autoFreeTrialSuccess = new AutoFreeTrialInfo()
                        {
                            IsAutoFreeTrialString = "Yes",
                            AutoFreeTrialAvailable = "No",
                            StartTime = currentUTC.ToString(),
                            EndTime = (currentUTC + 80 * 60).ToString()
                        };

                        autoFreeTrialInfo = JsonConvert.SerializeObject(autoFreeTrialSuccess);
                        message = new DataEventMessage();

                        message.AddItem(DataEventKey.Mode, DataUpdatedMode.DoneAutoFreeTrialStart);

                        // Any result other than "success" is treated as failure and asks for a
                        // popup with a fixed error code.
                        if (result == "success")
                        {
                            message.AddItem(DataEventKey.Result, true);
                            message.AddItem(DataEventKey.ShowPopup, false);
                        }
                        else
                        {
                            message.AddItem(DataEventKey.Result, false);
                            message.AddItem(DataEventKey.ShowPopup, true);
                            message.AddItem(DataEventKey.ErrorCode, "40XXX");
                        }
                    }
                    CommandTask.RequestCommand("ArtDataManager",
                        new DataUpdatePreferenceCommand(PreferenceKeyDefine.AutoFreeTrialStatus, autoFreeTrialInfo, DataEventType.DataUpdated, message));
                    ArtLog.E("--");
                }).Wait();
            }
            catch (Exception e)
            {
                ArtLog.E(e.ToString());
            }
            ArtLog.E("TestAutoFreeTrialStartCommand Execute-");
        }

        public override string ToString()
        {
            return "TestAutoFreeTrialStartCommand, thread ID : " + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
        }
    }
}
