using System.Runtime.CompilerServices;

namespace Tizen.TV.FLUX.Component.Extension.Internal
{
    /// <summary>
    /// Reads the monotonic clock used to time event batches; unaffected by system clock changes.
    /// </summary>
    class SteadyClock
    {
        #region SteadyClock

        /// <summary>
        /// Return the monotonic time which doesn't change although the system clock is changed.
        /// </summary>
        /// <returns>
        /// The time value in nanosecond.
        /// </returns>
        public static ulong GetNanoseconds()
        {
            return Interop.DaliExtensionTV.GetNanoseconds();
        }

        /// <summary>
        /// Return the monotonic time which doesn't change although the system clock is changed.
        /// </summary>
        /// <returns>
        /// The time value in millisecond.
        /// </returns>
        public static uint GetMilliseconds()
        {
            return Interop.DaliExtensionTV.GetMilliseconds();
        }

        #endregion
    }
}
