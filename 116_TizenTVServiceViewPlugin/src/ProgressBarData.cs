/*
 * Turns a from/until range and an optional current value, all given as unsigned-integer strings,
 * into a 0–100 percentage and a flag saying whether a progress bar should show. UpdateData must
 * run first: it resets and parses the bounds. When no current value is given it switches to UTC
 * mode, and UpdateProgress then reads the current position from the clock as seconds since 1970.
 * UpdateProgress computes the percentage and sets ShowProgress, and GetProgress returns the last
 * value computed.
 */
using System;
using System.Globalization;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class ProgressBarData
    {
        internal bool ShowProgress { get; set; } = false;
        internal bool UsingUTC { get; set; } = false;

        // The minimum of linux timestamp. UTC 2000/01/01 00:00:00
        private static long invalidTime = (new DateTime(2000, 1, 1).Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks) / 10000000;

        private int progress = 0;
        private uint displayFrom = 0;
        private uint displayCurrent = 0;
        private uint displayUntil = 0;
        private bool isProgress = false;

        internal int GetProgress()
        {
            return progress;
        }

        internal void UpdateData(bool isProgress, string from = null, string until = null, string curr = null)
        {
            this.isProgress = isProgress;
            // Each call starts from zeroed bounds and non-UTC mode, so values from an earlier item
            // never carry over.
            UsingUTC = false;

            displayFrom = 0;
            displayCurrent = 0;
            displayUntil = 0;

            if (isProgress)
            {
                // A null, empty, non-numeric or out-of-range string throws, and the exception is
                // logged. Bounds parsed before the failure stay in place: a valid from with a bad
                // until keeps from and leaves until at 0.
                try
                {
                    displayFrom = uint.Parse(from, NumberStyles.Any, CultureInfo.InvariantCulture);
                    displayUntil = uint.Parse(until, NumberStyles.Any, CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(curr))
                    {
                        displayCurrent = uint.Parse(curr, NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        UsingUTC = true; // Using UTC timestamp
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                    FSLogger.ErrorC($"from-current-until = {from}-{curr}-{until}");
                }
            }
        }

        internal void UpdateProgress()
        {
            // Equal bounds would divide by zero, so they take the hide branch instead.
            if (isProgress && (displayUntil - displayFrom) != 0)
            {
                if (UsingUTC)
                {
                    // In UTC mode the clock value is capped at until, so a range that has already
                    // ended reads 100%.
                    displayCurrent = Math.Min((uint)GetCurrentTimeStamp(true), displayUntil);
                }
                // Example: from 1000, until 2000, current 1250 gives 250 / 1000 = 0.25, times 100,
                // which is 25.
                progress = (int)(((displayCurrent - displayFrom) * 1.0 / (displayUntil - displayFrom)) * 100);
                if (progress >= 0 && progress <= 100)
                {
                    ShowProgress = true;
                    FSLogger.DebugC($"Show progress for from-current-until = {displayFrom}-{displayCurrent}-{displayUntil}, {progress}%");
                }
                else
                {
                    ShowProgress = false;
                    FSLogger.ErrorC($"Hide progress for from-current-until = {displayFrom}-{displayCurrent}-{displayUntil}, {progress}%");
                }
            }
            else
            {
                ShowProgress = false;
                FSLogger.DebugC("Hide progress 'is_progress' is NOT TRUE.");
            }
        }

        /// <summary>
        /// Reads the device clock through TimeUtil, converts it to UTC and returns Unix seconds; if
        /// any step throws, the result stays 0.
        /// </summary>
        private static long GetCurrentTimeStamp(bool networkTime = false)
        {
            long currentTime = 0;
            try
            {
                long timeStamp = TimeUtil.ConvertToUtcTime(TimeUtil.CurrentTime).Ticks - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
                currentTime = timeStamp / TimeSpan.TicksPerSecond;
            }
            catch (Exception) { }

            // A value before 2000, including the 0 left by a failed read, counts as an unset
            // clock. Only callers passing networkTime true fall back to the runtime's UtcNow.
            if (currentTime < invalidTime && networkTime)
            {
                FSLogger.ErrorC($"Timeutil {currentTime} is invalid. Use network time");
                currentTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }

            return currentTime;
        }
    }
}
