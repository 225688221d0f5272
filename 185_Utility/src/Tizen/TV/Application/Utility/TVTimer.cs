using System;
using System.Collections.Generic;
using static Tizen.TV.Application.Utility.TimeUtil;

namespace Tizen.TV.Application.Utility
{
    /// <summary>
    /// A timer of the TV's timer service (on/off timers that can wake the TV) over the native
    /// library (Interop.TVTimer): made with its type, date, week days and priority, booked with
    /// Register, removed with Unregister. Its Id is the service's id once it is booked (else 0).
    /// </summary>
    public class TVTimer : IDisposable
    {
        private readonly TVTimerType type;
        private readonly DateTime date;
        private readonly WeekFlag weekFlag;
        private readonly int priority;
        private Interop.TVTimer.SafeTimerHandle handle;
        private int id;

        public TVTimer(TVTimerType type, DateTime date, WeekFlag weekFlag, int priority)
        {
            this.type = type;
            this.date = date;
            this.weekFlag = weekFlag;
            this.priority = priority;
        }

        /// <summary>A timer the service already holds (a native timer it gave).</summary>
        internal TVTimer(global::System.IntPtr timer)
        {
            handle = new Interop.TVTimer.SafeTimerHandle(timer, false);
            Interop.TVTimer.GetId(handle, out id);
            Interop.TVTimer.GetType(handle, out type);
            Interop.TVTimer.GetPriority(handle, out priority);
            Interop.TVTimer.GetWeekFlag(handle, out weekFlag);
        }

        public int Id => id;

        public TVTimerType Type => type;

        /// <summary>Books the timer with the service; the service's result (0: booked).</summary>
        public int Register()
        {
            var tm = new TM
            {
                tm_year = date.Year - 1900,
                tm_mon = date.Month - 1,
                tm_mday = date.Day,
                tm_hour = date.Hour,
                tm_min = date.Minute,
                tm_sec = date.Second,
                tm_isdst = -1,
            };
            int ret = Interop.TVTimer.ScheduleTimerAtDate(type, ref tm, weekFlag, priority, null, global::System.IntPtr.Zero, out global::System.IntPtr timer);
            if (ret == 0 && timer != global::System.IntPtr.Zero)
            {
                handle = new Interop.TVTimer.SafeTimerHandle(timer, true);
                Interop.TVTimer.GetId(handle, out id);
            }
            return ret;
        }

        /// <summary>Removes the booked timer from the service.</summary>
        public int Unregister()
        {
            return Interop.TVTimer.CancelTimerById(id);
        }

        public void Dispose()
        {
            if (handle != null && !handle.IsInvalid)
            {
                Interop.TVTimer.FreeTVTimer(handle);
            }
            handle?.Dispose();
            handle = null;
        }
    }

    /// <summary>The TV timer service's list of booked timers.</summary>
    public static class TVTimerControl
    {
        public static List<TVTimer> GetRegisteredTimers()
        {
            var timers = new List<TVTimer>();
            Interop.TVTimer.ForeachItem((item, userData) => timers.Add(new TVTimer(item)), global::System.IntPtr.Zero);
            return timers;
        }
    }
}
