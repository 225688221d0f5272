/*
 * Measures how long the user stays in one device view (2D, 3D or Card) and reports each stay
 * longer than ten seconds through PiperLogger, as UTC Unix-millisecond enter and exit stamps. A
 * process-wide lazy instance holds the current view and start time. Every public method locks the
 * same object, and Send runs only inside those locks. Switching view closes the previous stay and
 * opens a new one. Leaving the device tab closes the stay but keeps the view for the next entry,
 * while exiting the app closes the stay and clears the view.
 */
using System;
using ZenlaLix.Common;

namespace MimeVex.Utility
{
    public class DeviceViewStayTime
    {
        private readonly object locker = new object();
        private readonly int minimumStaySeconds = 10;

        private string viewType = string.Empty;
        private DateTime startTime;
        private DateTime leaveTime;

        public static DeviceViewStayTime GetInstance()
        {
            return instance.Value;
        }

        /// <summary>
        /// Callers hold locker. Stays with no view, a non-positive length, or ten seconds or less
        /// are dropped; for example, 12.5 s is sent and 10.0 s is not. viewType is cleared in every
        /// case, so a caller that needs it afterwards must save and restore it.
        /// </summary>
        private void Send()
        {
            if (viewType != string.Empty)
            {
                Logger.Info($"Staying at {viewType} for {leaveTime - startTime}");
                if (startTime < leaveTime)
                {
                    if ((leaveTime - startTime).TotalSeconds > minimumStaySeconds)
                    {
                        long enterTs = (long)startTime.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                        long exitTs = (long)leaveTime.Subtract(DateTime.UnixEpoch).TotalMilliseconds;
                        PiperLogger.SendDeviceViewLog(viewType, enterTs.ToString(), exitTs.ToString());
                    }
                }
            }

            viewType = string.Empty;
        }

        public void EnterDeviceTab()
        {
            Logger.Start();
            lock (locker)
            {
                startTime = DateTime.UtcNow;
            }
        }

        public void ExitDeviceTab()
        {
            Logger.Start();
            lock (locker)
            {
                var savedViewType = viewType;
                leaveTime = DateTime.UtcNow;
                Send();
                viewType = savedViewType;
                // MaxValue makes any later Send fail the startTime < leaveTime check until
                // EnterDeviceTab sets a real start, so view switches outside the tab are not
                // reported.
                startTime = DateTime.MaxValue;
            }
        }

        public void ExitApp()
        {
            Logger.Start();
            lock (locker)
            {
                leaveTime = DateTime.UtcNow;
                Send();
            }
        }

        public void EnterShow2D()
        {
            Logger.Start();
            lock (locker)
            {
                // Only a change away from another non-empty view closes a stay. The first view
                // chosen after viewType was cleared keeps the existing startTime.
                if (viewType != "2D" && !viewType.IsNullOrEmpty())
                {
                    leaveTime = DateTime.UtcNow;
                    Send();
                    startTime = DateTime.UtcNow;
                }

                viewType = "2D";
            }
        }

        public void EnterShow3D()
        {
            Logger.Start();
            lock (locker)
            {
                if (viewType != "3D" && !viewType.IsNullOrEmpty())
                {
                    leaveTime = DateTime.UtcNow;
                    Send();
                    startTime = DateTime.UtcNow;
                }
                viewType = "3D";
            }
        }

        public void EnterShowCards()
        {
            Logger.Start();
            lock (locker)
            {
                if (viewType != "Card" && !viewType.IsNullOrEmpty())
                {
                    leaveTime = DateTime.UtcNow;
                    Send();
                    startTime = DateTime.UtcNow;
                }
                viewType = "Card";
            }
        }

        private static Lazy<DeviceViewStayTime> instance = new Lazy<DeviceViewStayTime>(() =>
        {
            return new DeviceViewStayTime();
        });
    }
}
