namespace Tizen.TV.Application.Utility
{
    /// <summary>
    /// Defines a weekday in a week for a timer.
    /// </summary>
    /// <since_tizen> 5 </since_tizen>
    public enum WeekFlag
    {
        /// <summary>
        /// The timer does not repeat and expires once at a specified date and time.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Once = 0x0000,

        /// <summary>
        /// The timer is expired on Sunday.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Sunday = 0x0001,

        /// <summary>
        /// The timer is expired on Monday.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Monday = 0x0002,

        /// <summary>
        /// The timer is expired on Tuesday.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Tuesday = 0x0004,

        /// <summary>
        /// The timer is expired on Wednesday.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Wednesday = 0x0008,

        /// <summary>
        /// The timer is expired on Thurday.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Thurday = 0x0010,

        /// <summary>
        /// The timer is expired on Firday.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Friday = 0x0020,

        /// <summary>
        /// The timer is expired on Saturday.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Saturday = 0x0040,

        /// <summary>
        /// The timer is expired every day.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        Everyday = 0x007F,
    };
}
