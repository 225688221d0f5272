using System.Collections.Concurrent;
using System.Threading;
using System.Timers;
using Tizen.TV.Service.CoBA.Common;
using Timer = System.Timers.Timer;

namespace ContentsBrowser
{
    /// <summary>
    /// Timer wrapper class
    /// @brief timer class
    /// @ingroup CompManager
    /// @{
    /// </summary>
    public class TimerMgr
    {
        public enum TIMER_TYPE
        {
            NONE = 0,                           /**< type : none */
            UPDATE_ALL_DATA,                    /**< type : update all data */
            UPDATE_ON_AIR,                      /**< type : update on air */
            UPDATE_HOME_DATA,                   /**< type : update home data */
            UPDATE_LOCK_VALUE,                  /**< type : update lock value */
            CHANGE_LOCK,                        /**< type : change lock */
            UPDATE_CONTINUE_WATCHING_DATA,      /**< type : update continue watching data */
            SSO_LOGIN_STATUS,                   /**< type : sso login status */
            NETWORK_STATUS_CHANGE,              /**< type : network status change */
            LANGUAGE_CHANGE,                    /**< type : language change */
            PARENTLOCK_CHANGE,                  /**< type : parent lock change */
            MSO_CHANGE_OR_CHANNEL_DONE,         /**< type : Mso Change or Channel Done(Hide Event) */
            SEND_KPILOG,                        /**< type : send kpi log */
            NETWORK_SETTING_TIME,               /**< type : network setting time */
            SEAL_INIT,                          /**< type : seal init */
            MAX                                 /**< type : max */
        }
        /**
        * @fn  static public TimerMgr Instance { get; }
        * @brief Instance getter method
        * @return reference to timer manager.
        */
        public static TimerMgr Instance
        {
            get { return instance; }
        }
        /// <summary>
        /// Created eagerly with the class, so every caller shares the same instance and timer map.
        /// </summary>
        private static TimerMgr instance = new TimerMgr();
        private static readonly int MAIN_THREAD_ID = 1;
        /// <summary>
        /// Static and concurrent because Elapsed callbacks run on thread-pool threads and may start
        /// or stop timers while the UI thread does too.
        /// </summary>
        private static ConcurrentDictionary<TIMER_TYPE, Timer> timerDict = new ConcurrentDictionary<TIMER_TYPE, Timer>();

        private TimerMgr()
        {
        }

        /**
        * @fn         public void StartTimer(TIMER_TYPE timerType, uint interval, ElapsedEventHandler callback)
        * @brief      start timer method
        * @param[in]  timerType  timer type
        * @param[in]  interval  interval
        * @param[in]  callback  callback
        */
        public void StartTimer(TIMER_TYPE timerType, uint interval, ElapsedEventHandler callback)
        {
            // The arguments are passed as interval first and then the type name, so the logged
            // values are not in the order of the format placeholders.
            FSLogger.InfoC("[CBHome] timerType = %s1,interval = %d1", interval, FSLogger.GetEnumName(timerType));

            // NONE and MAX are rejected so they can never become keys in the map.
            if (CheckTimerTypeValid(timerType) == false)
            {
                FSLogger.ErrorC("[CBHome] timer type error");
                return;
            }

            CreateAndStartTimer(timerType, interval, callback);
        }

        /**
        * @fn         public void StopTimer(TIMER_TYPE timerType)
        * @brief      stop timer method
        * @param[in]  timerType  timer type
        */
        public void StopTimer(TIMER_TYPE timerType)
        {
            FSLogger.InfoC("[CBHome] timerType = %s1", FSLogger.GetEnumName(timerType));

            if (CheckTimerTypeValid(timerType) == false)
            {
                FSLogger.ErrorC("[CBHome] timer type error");
                return;
            }

            StopAndRemoveTimer(timerType);
        }

        /**
        * @fn         public void ResetTimer(TIMER_TYPE timerType)
        * @brief      reset timer method
        * @param[in]  timerType  timer type
        */
        public void ResetTimer(TIMER_TYPE timerType)
        {
            FSLogger.InfoC("[CBHome] timerType = %s1", FSLogger.GetEnumName(timerType));

            if (CheckTimerTypeValid(timerType) == false)
            {
                FSLogger.ErrorC("[CBHome] timer type error");
                return;
            }

            // Only restarts a timer that already exists. Stop followed by Start counts the full
            // interval again from now, and the callback is kept. An unknown type is ignored
            // without logging.
            if (timerDict.ContainsKey(timerType) == true && timerDict[timerType] != null)
            {
                timerDict[timerType].Stop();
                timerDict[timerType].Start();
            }
        }

        private void CreateAndStartTimer(TIMER_TYPE timerType, uint interval, ElapsedEventHandler callback)
        {
            FSLogger.InfoC("[CBHome] timerType = %s1", FSLogger.GetEnumName(timerType));

            // An existing timer of the same type is disposed and removed first. Otherwise TryAdd
            // below would fail and the new timer would run without being tracked, so it could
            // never be stopped.
            if (timerDict.ContainsKey(timerType) == true && timerDict[timerType] != null)
            {
                timerDict[timerType].Stop();
                timerDict[timerType].Dispose();
                Timer tm;
                timerDict.TryRemove(timerType, out tm);
            }

            Timer expiredTimer = new Timer();
            // The uint is widened to a double of milliseconds. System.Timers.Timer throws on an
            // interval of 0, so callers must pass at least 1.
            expiredTimer.Interval = interval;
            expiredTimer.Elapsed += callback;
            // One-shot: the callback runs once per StartTimer or ResetTimer call.
            expiredTimer.AutoReset = false;
            timerDict.TryAdd(timerType, expiredTimer);

            expiredTimer.Start();
        }

        private void StopAndRemoveTimer(TIMER_TYPE timerType)
        {
            FSLogger.InfoC("[CBHome] timerType = %s1", FSLogger.GetEnumName(timerType));

            // Stopping a type that has no timer only logs an error. The call is harmless when
            // repeated.
            if (timerDict.ContainsKey(timerType) == false)
            {
                FSLogger.ErrorC("[CBHome] timer do not exist for type %s1", FSLogger.GetEnumName(timerType));
                return;
            }

            if (timerDict[timerType] != null)
            {
                timerDict[timerType].Stop();
                timerDict[timerType].Dispose();
                Timer tm;
                timerDict.TryRemove(timerType, out tm);
            }
        }

        private bool CheckMainThread()
        {
            return (Thread.CurrentThread.ManagedThreadId == MAIN_THREAD_ID);
        }

        /// <summary>
        /// Relies on the enum order, with NONE = 0 and MAX as the end marker. A new type must be
        /// added before MAX, or it will be rejected.
        /// </summary>
        private bool CheckTimerTypeValid(TIMER_TYPE timerType)
        {
            return (timerType > 0 && timerType < TIMER_TYPE.MAX);
        }

        /**
        * @fn         public bool SetAutoResetOfTimer(TIMER_TYPE timerType, bool autoResetValue)
        * @brief      set auto reset of timer method
        * @param[in]  timerType  timer type
        * @param[in]  autoResetValue  auto reset value
        * @return     bool
        */
        public bool SetAutoResetOfTimer(TIMER_TYPE timerType, bool autoResetValue)
        {
            FSLogger.InfoC("[CBHome] timerType = %s1 ,autoReset = %s2", FSLogger.GetEnumName(timerType), ( autoResetValue ? "TRUE" : "FALSE" ));

            // Returns false when no timer exists for the type. AutoReset applies only to the
            // current timer, and the next StartTimer creates a fresh one-shot timer.
            if (timerDict.ContainsKey(timerType) == true && timerDict[timerType] != null)
            {
                timerDict[timerType].AutoReset = autoResetValue;
                return true;
            }

            return false;
        }
    }
    /**@}*/
}
