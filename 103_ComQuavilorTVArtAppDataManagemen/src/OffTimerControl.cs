/*
 * Runs a one-shot timer that raises OffTimerExpired after a configured delay. It runs only on the
 * Frame lifestyle, without a motion sensor, and only when the setting is neither off nor invalid.
 * The delay comes from the vconf setting in hours, or, when a debug file exists, from that file in
 * minutes. StartTimer creates the timer on a background task, ResetTimer restarts its countdown
 * and StopTimer disposes it. The timer field is shared by all three methods and the callback.
 */
using System.Threading.Tasks;
using System.Threading;
using System.IO;
using Tizen.TV.Multimedia;

namespace Com.Quavilor.TV.ArtApp.DataManagement
{
    internal sealed class OffTimerControl
    {
        public static OffTimerControl Instance { get; } = new OffTimerControl();
        private Timer offTimer = null;
        private readonly string debugTimePath = "/opt/.art_offtimer";
        private OffTimerControl()
        {
            //set the default vconf value as 4h
            VconfKeyUtil.GetVconfInt(VconfKeyDefine.OffTimer, out int vconfVal);
            // Only a stored -1 is replaced. Zero and all other values are kept.
            if(vconfVal == -1)
            {
                VconfKeyUtil.SetVconfInt(VconfKeyDefine.OffTimer, 4);
            }
        }

        public void StartTimer(bool isNeedReset = false)
        {
            // Runs on a thread-pool task, so the timer may not exist yet when StartTimer returns.
            Task.Run(async () =>
            {
                if (VconfKeyUtil.GetVconfInt(VconfKeyDefine.OffTimer, out int offTimerValue) == false)
                {
                    ArtLog.E("Fail to get vconf keys {VconfKeyDefine.OffTimer}");
                    return;
                }

                if (offTimerValue == (int)OffTimerValue.Off || offTimerValue == (int)OffTimerValue.Invalid)
                {
                    ArtLog.I($"setting is off or invalid. value : {offTimerValue}");
                    return;
                }

                if (SystemInfoUtil.LifeStyleType != LifeStyleTypes.Frame)
                {
                    return;
                }

                if (SensorUtil.IsMotionSensorSupported() == true)
                {
                    return;
                }
                
                // An existing timer is kept. It is only restarted when isNeedReset is true.
                if (offTimer != null)
                {
                    if (isNeedReset == false)
                    {
                        ArtLog.I("Already working");
                    }
                    else
                    {
                        ResetTimer();
                    }
                    return;
                }

                if (GetOffTimerTimeValue(out int timeValue))
                {
                    ArtLog.I($"start offtimer time: {timeValue}");
                    // Timeout.Infinite as the period makes it fire once.
                    offTimer = new Timer(OnOffTimerCallback, null, timeValue, Timeout.Infinite);
                }
            });
        }

        public void StopTimer()
        {
            if (offTimer != null)
            {
                ArtLog.I("stop timer");
                offTimer.Dispose();
                offTimer = null;
            }
        }

        public void ResetTimer()
        {
            if (offTimer != null)
            {
                if (GetOffTimerTimeValue(out int timeValue))
                {
                    ArtLog.I("reset timer");
                    offTimer.Change(timeValue, Timeout.Infinite);
                }
            }
        }

        private void OnOffTimerCallback(object state)
        {
            AppUIStatus uiStatus = ArtScreenAPI.GetUIStatus();
            ArtLog.E("uiStatus : " + uiStatus);
            // When the UI is not full screen, the timer stays non-null and does not fire again. A
            // later StartTimer without reset then only logs "Already working".
            if (uiStatus != AppUIStatus.FullScreen)
            {
                return;
            }
            DataEventManager.Instance.SendEvent(new DataEventArgs(DataEventType.OffTimerExpired));
            StopTimer();
        }

        private bool GetOffTimerTimeValue(out int timeValue)
        {
            int time = 0;
            // When the debug file exists, the vconf value is not read at all. Unparsable text or a
            // value of zero or less leaves time at 0 and returns false.
            if (File.Exists(debugTimePath))
            {
                string timeString = File.ReadAllText(debugTimePath);
                if (string.IsNullOrEmpty(timeString) == false)
                {
                    if(NumericUtil.TryParse(timeString, out int testOffTimerValue))
                    {
                        if (testOffTimerValue > 0)
                        {
                            // Minutes to milliseconds: for example, "30" gives 1,800,000.
                            time = testOffTimerValue * 60 * 1000;
                        }

                    }
                }
            }
            else
            {
                VconfKeyUtil.GetVconfInt(VconfKeyDefine.OffTimer, out int vconfOffTimerValue);
                // Hours to milliseconds: the default 4 gives 14,400,000. Values above 596 overflow
                // int to a negative number and are reported as invalid.
                time = vconfOffTimerValue * 60 * 60 * 1000;
            }

            timeValue = time;

            if (time <= 0)
            {
                ArtLog.E("Invalid time value");
                return false;
            }

            return true;
        }

    }
}
