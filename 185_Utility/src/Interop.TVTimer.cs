/*
 * Binds the native TV timer service: setup and teardown, scheduling timers at a date or after a
 * delay, cancelling, reading timer properties, halting and resuming on- and off-timers, disabled
 * periods, the timer database path, enumeration and expiry callbacks. Scheduling calls return a
 * new timer as a raw IntPtr, while the property and cancel calls take a SafeHandle. The pointer
 * must therefore be wrapped, for example in SafeTimerHandle, before it is reused. Native callbacks
 * reach managed code through the delegate types declared alongside these bindings.
 */
using System.Runtime.InteropServices;
using Tizen.TV.Application.Utility;
using static Tizen.TV.Application.Utility.TimeUtil;

internal static partial class Interop
{
    internal static partial class TVTimer
    {
        /// <summary>
        /// Wraps a native timer pointer so it can be passed to the SafeHandle parameters below;
        /// IntPtr.Zero marks an empty handle.
        /// </summary>
        internal sealed class SafeTimerHandle : SafeHandle
        {
            /// <summary>
            /// Starts invalid and owning, so a handle the marshaller fills in is released when it
            /// is disposed.
            /// </summary>
            public SafeTimerHandle() : base(System.IntPtr.Zero, true)
            {
            }

            /// <summary>
            /// The base receives Zero and the real pointer is set afterwards; with ownsHandle
            /// false, the runtime never calls ReleaseHandle for this instance.
            /// </summary>
            public SafeTimerHandle(System.IntPtr existingHandle, bool ownsHandle) : base(System.IntPtr.Zero, ownsHandle)
            {
                SetHandle(existingHandle);
            }

            /// <summary>
            /// Only Zero counts as invalid, so a value of -1 passes as a live handle.
            /// </summary>
            public override bool IsInvalid
            {
                get { return this.handle == System.IntPtr.Zero; }
            }

            /// <summary>
            /// No native call is made here, so releasing the handle only forgets the pointer. Any
            /// native cleanup needs an explicit call, such as FreeTVTimer, while the handle is
            /// still open. Returning true tells the runtime the release succeeded.
            /// </summary>
            protected override bool ReleaseHandle()
            {
                SetHandle(System.IntPtr.Zero);
                return true;
            }
        }

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_init", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int InitializeTVTimer();

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_fini", CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FinalizeTVTimer();

        /// <summary>
        /// The delegate passed as callback is not kept alive by the marshaller after this call
        /// returns. The caller must hold a reference to it for as long as the native side may
        /// invoke it, or the garbage collector can collect the thunk it calls.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_schedule_timer_at_date", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ScheduleTimerAtDate(TVTimerType type, ref TM date, WeekFlag weekFlag, int priority, TVTimerNativeExpiredCallback callback, System.IntPtr userData, out System.IntPtr timer);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_schedule_timer_after_delay", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ScheduleTimerAfterDelay(TVTimerType type, int delay, int priority, TVTimerNativeExpiredCallback callback, System.IntPtr userData, out System.IntPtr timer);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_cancel_timer_by_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CancelTimerById(int timerId);

        /// <summary>
        /// The marshaller holds a reference on the SafeHandle for the duration of the call and
        /// throws ObjectDisposedException if the handle is already closed.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_cancel_timer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int CancelTimer(SafeHandle timer);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_free", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FreeTVTimer(SafeHandle timer);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_id", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetId(SafeHandle timer, out int timerId);

        /// <summary>
        /// The wakeup timer comes back as a raw IntPtr, whereas GetWakeupOntimerItem returns an
        /// already wrapped SafeTimerHandle.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_wakeup_timer", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetWakeupTimer(out System.IntPtr timer);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetType(SafeHandle timer, out TVTimerType type);

        /// <summary>
        /// This is the only binding here resolved from the TimeUtil bridge library; it fills a TM
        /// through an out parameter.
        /// </summary>
        [DllImport(Libraries.TimeUtil, EntryPoint = "tvtimer_get_date_cs", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetDate(SafeHandle timer, out TM date);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_delay", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetDelay(SafeHandle timer, out int delay);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_priority", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetPriority(SafeHandle timer, out int priority);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_week_flag", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetWeekFlag(SafeHandle timer, out WeekFlag weekFlag);

        /// <summary>
        /// The out parameter is declared as the concrete SafeTimerHandle type, which the marshaller
        /// can create.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_wakeup_ontimer_item", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetWakeupOntimerItem(out SafeTimerHandle timer);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_halt_ontimers", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HaltOntimers();

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_resume_ontimers", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ResumeOntimers();

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_halt_offtimers", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int HaltOfftimers();

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_resume_offtimers", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ResumeOfftimers();

        /// <summary>
        /// Reads one flag for on-timers and one for off-timers, matching the two halt and resume
        /// pairs above.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_timers_halt_effect", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetTimersHaltEffect(out bool ontimerEffect, out bool offtimerEffect);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_disable_period_effect", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetDisablePeriodEffect(SafeHandle timer, out bool effect);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_set_disable_period_effect", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetDisablePeriodEffect(SafeHandle timer, bool effect);

        /// <summary>
        /// Both bounds are passed by reference, and the returned periodId is the key that
        /// RemoveDisabledPeriod accepts later.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_set_disable_period", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetDisablePeriod(ref TM startDate, ref TM endDate, out int periodId);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_remove_disabled_period", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int RemoveDisabledPeriod(int periodId);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_get_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int GetDb(string path);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_set_db", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetDb(string path);

        /// <summary>
        /// For the foreach calls, the delegate argument stays reachable during the call itself, so
        /// a temporary delegate is enough if native enumeration finishes before returning.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_foreach_disabled_period_item", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ForeachDisabledPeriodItem(TVTimerNativeDisabledPeriodItemCallback callback, System.IntPtr userData);

        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_foreach_item", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ForeachItem(TVTimerNativeTimerItemCallback callback, System.IntPtr userData);

        /// <summary>
        /// Registers an expiry callback on one timer; the same delegate lifetime rule as for
        /// scheduling applies.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_set_expire_cb", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetExpireCallback(SafeHandle timer, TVTimerNativeExpiredCallback callback, System.IntPtr userData);

        /// <summary>
        /// Registers one callback for a whole timer type instead of a single handle, so the
        /// delegate must stay referenced while that registration is active.
        /// </summary>
        [DllImport(Libraries.TVTimer, EntryPoint = "tvtimer_set_expire_cb_by_type", CallingConvention = CallingConvention.Cdecl)]
        internal static extern int SetExpireCallbackByType(TVTimerType type, TVTimerNativeExpiredCallback callback, System.IntPtr userData);
    }
}
