/*
 * Tracks calls that run too long. CheckDeadlock and the (name, true) CheckTime constructor
 * register a CallObject for the current thread in a shared static list, and remove it on Dispose.
 * The singleton FSThreadWatchdog runs its own thread. About once a second it snapshots that list,
 * counts down each entry's budget and logs a TimeoutException for entries that run out. Every
 * watchPeriod passes it also posts a callback to FSEventManager, counts how many are still
 * pending, and logs CPU use or calls an optional IWatchdogHandler as they pile up. CheckTime also
 * sums elapsed times per call site.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// CheckDeadlock, CheckTime과 동기화 됩니다.
    /// 엔진 내부에서 사용됩니다. 사용은 CheckDeadlock과 함께해서 사용해 주십시오.
    /// </summary>
    class FSThreadWatchdog
    {
        /// <summary>
        /// One registered call: who made it, on which thread, and when. time is a budget in
        /// watchdog passes (about one second each), counted down only while the entry is
        /// registered. slow records that the single grace extension has been used.
        /// </summary>
        public class CallObject
        {
            public long tick;
            public string memberName;
            public string sourceFilePath;
            public int sourceLineNumber;
            public string caller;
            public string name;
            public Thread th;
            public int time = (FSSystemProperty.IsTizenLite == true || FSSystemProperty.Chipset == "OSCARS") ? 70 : 50;
            public int slow = 0;

            public CallObject(string name, Thread th, string memberName, string sourceFilePath, int sourceLineNumber)
            {
                this.caller = string.Format("{0}/{1}/({2})", memberName, sourceFilePath, sourceLineNumber);
                this.name = name;
                this.th = th;
                this.memberName = memberName;
                this.sourceFilePath = sourceFilePath;
                this.sourceLineNumber = sourceLineNumber;
                // tick comes from FSLogger.CurrentTime so it can be compared with other entries to
                // find the later registration.
                tick = FSLogger.CurrentTime();
            }
        }

        /// <summary>
        /// Maximum count of the semaphore that the watchdog thread waits on. Finish releases it to
        /// wake the thread early.
        /// </summary>
        private const int inittime = /* for initialize settop app*/50;
        #region for singleton
        private static readonly FSThreadWatchdog watchdog = new FSThreadWatchdog();
        #endregion
        /// <summary>
        /// Guards count, which is shared between the watchdog thread and CbMainThread.
        /// </summary>
        private static readonly object autolock = new object();

        /// <summary>
        /// The live registrations. Register and Unregister lock on this list, and the watchdog
        /// thread copies it under the same lock at the start of each pass.
        /// </summary>
        public static List<CallObject> listCallObject = new List<CallObject>();

        /// <summary>
        /// An overdue entry gets its grace extension only if its thread logged within this many
        /// FSLogger.CurrentTime units.
        /// </summary>
        private static int GAP_SLOW_TIME = 3000000;
        /// <summary>
        /// When an entry runs out, another entry whose budget is at or below this value and which
        /// registered later is reported instead.
        /// </summary>
        private static int IN_EXCEPTION_TIME = 2;

        private int escape = 0;
        private static double prev = 0;
        private IWatchdogHandler handler = null;
        /// <summary>
        /// The handler fires when count is a positive multiple of this value. Any value below 1
        /// disables it.
        /// </summary>
        private int watchdogCount = -1;
        private uint perfCount = 0;
        /// <summary>
        /// Number of callbacks posted by m_Main that CbMainThread has not yet run. m_Main raises it
        /// each period and CbMainThread lowers it.
        /// </summary>
        private static int count = 0;
        private ulong watchPeriod = 5;

        Semaphore sem = new Semaphore(0, inittime);
        /// <summary>
        /// For each OS thread id, that thread's CPU time in ms at the last MonitorCPU sample, used
        /// to report growth between samples.
        /// </summary>
        private Dictionary<int, double> dicThreadId = new Dictionary<int, double>();

        /// <summary>
        /// CheckDeadlock.SetWatchdogEvent 에 의해서 불립니다.
        /// </summary>
        /// <param name="handler">견착 핸들러</param>
        /// <param name="count">견착될 경우, 견착 횟수보다 큰 값에 대하여 카운트 될 때마다 이벤트를 발생시킵니다. -1은 비활성화 입니다.</param>
        public void SetWatchdogEvent(IWatchdogHandler handler, int count)
        {
            this.handler = handler;
            this.watchdogCount = count;
        }

        /// <summary>
        /// Runs when the static watchdog field is initialised, so the first use of the class starts
        /// the watchdog thread. That thread is not marked background and runs until Finish sets
        /// escape.
        /// </summary>
        private FSThreadWatchdog()
        {
            try
            {
                Thread m_WatchdogThread = new Thread(m_Main);
                m_WatchdogThread.Start();

                using (Process p = Process.GetCurrentProcess())
                {
                    prev = p.TotalProcessorTime.TotalMilliseconds;
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("MESSAGE : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message);
            }
        }

        ~FSThreadWatchdog()
        {
            this.Finish();
        }

        public void Finish()
        {
            FSLogger.DebugC("%s1", 9999999, 9999999, 9999999, 9999999, 9999999, "STEP");
            escape = 1;
            sem.Release();
        }

        public static FSThreadWatchdog GetInstance()
        {
            return watchdog;
        }

        /// <summary>
        /// Returns the last segment after splitting on both slash kinds; for example,
        /// "src/lib/a.cs" gives "a.cs". Null or empty input is returned unchanged.
        /// </summary>
        internal static string GetFileName(string source)
        {
            try
            {
                if (string.IsNullOrEmpty(source) == true)
                {
                    return source;
                }
                var sourceFolder = source.Split(new char[] { '/', '\\' });

                return sourceFolder[sourceFolder.Length - 1];
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
            }

            return source;
        }

        /// <summary>
        /// Posted by m_Main through FSEventManager. When it runs, it marks one posted callback as
        /// handled. A count above 1 means earlier callbacks were still queued, and that is logged.
        /// </summary>
        private void CbMainThread(FSEventManager.Object obj)
        {
            lock (autolock)
            {
                if (count > 1)
                {
                    FSLogger.InfoC("PP[Out(%d1)] %d2", (long)watchPeriod, count);
                }
                count--;
            }
        }

        /// <summary>
        /// Works only in develop mode. Per-thread CPU is reported only when the process used at
        /// least half of ms in CPU time since the last sample; with ms 5000 that is 2500 ms. prev
        /// is updated even when nothing is reported.
        /// </summary>
        private void MonitorCPU(int ms)
        {
            if (FSSystemProperty.IsDevelopMode == false)
            {
                return;
            }
            
            try
            {
                using (Process p = Process.GetCurrentProcess())
                {
                    double cur = p.TotalProcessorTime.TotalMilliseconds;
                    double gap = cur - prev;
                    prev = cur;

                    if (gap < ms / 2)
                    {
                        return;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.ErrorC("MESSAGE : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message);
                return;
            }

            string kill = "";

            try
            {
                ProcessThreadCollection pcoll = Process.GetCurrentProcess().Threads;

                kill = string.Format("PERF[{0}]: [TOTAL {1}:{2}] ", ++perfCount, Process.GetCurrentProcess().Id, Process.GetCurrentProcess().TotalProcessorTime.TotalMilliseconds);
                foreach (ProcessThread thd in pcoll)
                {
                    // A thread seen for the first time is reported if its total exceeds 200 ms,
                    // and a known thread if it grew by more than 200 ms; for example, 150 to 400
                    // appears as [id:150->400]. An error reading one thread skips only that
                    // thread.
                    try
                    {
                        double tmp = thd.TotalProcessorTime.TotalMilliseconds;

                        if (dicThreadId.ContainsKey(thd.Id) == false)
                        {
                            if (tmp > /* 200 ms */200)
                            {
                                kill += string.Format("[{0}:{1}] ", thd.Id, tmp);
                            }
                            dicThreadId.Add(thd.Id, tmp);
                        }
                        else
                        {
                            var prevThd = dicThreadId[thd.Id];

                            if (tmp - prevThd > /* 200ms */200)
                            {
                                kill += string.Format("[{0}:{1}->{2}] ", thd.Id, prevThd, tmp);
                            }
                            dicThreadId[thd.Id] = tmp;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                FSLogger.ErrorC("%s1", 9999999, 9999999, 9999999, 9999999, 9999999, kill);

            }
            catch (Exception e)
            {
                FSLogger.ErrorC("MESSAGE : %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message);
            }
        }

        /// <summary>
        /// Called by m_Main under autolock, before count is raised. In develop mode with
        /// watchdogCount 3, OnDeadlock fires when count is 3, 6, 9 and so on.
        /// </summary>
        private void CheckWatchdogHandler()
        {
            if (count > 0)
            {
                FSLogger.DebugC("CheckWatchdogHandler %d1 / %d2 / %s1", count, this.watchdogCount, 9999999, 9999999, 9999999, (this.handler != null) ? "TRUE" : "FALSE");
            }

            // is developer mode
            if (FSSystemProperty.IsDevelopMode == false)
            {
                return;
            }

            if (watchdogCount > 0 && handler != null)
            {
                if (count > 0 && count % this.watchdogCount == 0)
                {
                    handler.OnDeadlock();
                }
            }
        }

        /// <summary>
        /// Logs num samples of PerformanceInfo.CountingSpeed on one line. m_Main calls it with 1
        /// when more than two callbacks are pending.
        /// </summary>
        private void CheckCountingSpeed(int num)
        {
            string log = "";
            for (int i = 0; i < num; i++)
            {
                log += string.Format("{0} ", PerformanceInfo.CountingSpeed());
            }

            FSLogger.InfoC("PERF: count[%d1]: %s1", num, 9999999, 9999999, 9999999, 9999999, log);
        }

        /// <summary>
        /// Body of the watchdog thread. Each pass waits up to 1000 ms on sem, so entry budgets and
        /// the t counter advance roughly once a second.
        /// </summary>
        private void m_Main()
        {
            FSThread.SetName("WatchDog");

            // A local snapshot that shadows the static list. It is refilled from the static list
            // at the start of each pass and cleared at the end, so only entries still registered
            // are counted down.
            List<CallObject> listCallObject = new List<CallObject>();

            int time = 0;
            ulong t = 0;
            // Grace extension in passes: 15 normally, 30 on TizenLite or the OSCARS chipset, and
            // 50 there in develop mode.
            int dband = 15; /* msec */

            if (FSSystemProperty.IsTizenLite == true || FSSystemProperty.Chipset == "OSCARS")
            {
                dband += 15;
                if (FSSystemProperty.IsDevelopMode == true)
                {
                    dband += 20;
                }
            }

            using (Process p = Process.GetCurrentProcess())
            {
                // A process id below 2000 is treated as just after boot, and the first 120 passes
                // then skip the periodic checks. Entry budgets are still counted down during that
                // time.
                if (p.Id < 2000)
                {
                    time = 120; // 시스템 부팅 직후에는 쿨링 타임을 잠시 둔다.
                }
            }
            FSLogger.DebugC("FSWatchdog starts after %d1 sec", time);
            while (escape == 0)
            {
                lock (FSThreadWatchdog.listCallObject)
                {
                    foreach (CallObject item in FSThreadWatchdog.listCallObject)
                    {
                        listCallObject.Add(item);
                    }
                }

                /* 초기 부팅 중일 때 CallStack을 체크하더라도,
                   부팅 시간 중의 모든 요청은 느려지기 때문에
                   이 시간을 벌어주기로 합니다.
                 */
                if (time > 0)
                {
                    time--;
                }
                else
                {
                    // With watchPeriod 5 this runs every fifth pass. t keeps counting during the
                    // cooling time, so the first check falls on the next multiple of 5 after it
                    // ends.
                    if (t % watchPeriod == 0)
                    {
                        lock (autolock)
                        {
                            if (count > 2)
                            {
                                CheckCountingSpeed(1);
                            }

                            if (count != 0)
                            {
                                FSLogger.InfoC("PP[IN(%d1)] %d2", (long)watchPeriod, count);
                            }

                            CheckWatchdogHandler();
                            // count is raised before the callback below is posted and lowered when
                            // it runs. A value that keeps growing therefore means the posted
                            // HighShortWork callbacks are not being run.
                            count++;
                            MonitorCPU((int)watchPeriod * 1000);
                        }
                        FSEventManager.Send(CbMainThread, new FSEventManager.Object(this), FSEventManager.Priority.HighShortWork);
                    }
                }

                List<int> list = new List<int>();
                List<CallObject> copyList = new List<CallObject>(listCallObject);

                foreach (CallObject obj in listCallObject)
                {
                    obj.time--;

                    // Fires when the budget reaches 0 and again every 10 passes after that, at
                    // -10, -20 and so on. With a 50-pass budget the first report comes about 50 s
                    // after registration.
                    if (obj.time <= 0 && (obj.time % 10 == 0))
                    {
                        int threadId = obj.th.ManagedThreadId;

                        // On the first time out, a thread that logged recently is treated as slow,
                        // not stuck, and gets dband more passes once. For example, with dband 15
                        // the budget goes from 0 to 15 and reaches 0 again 15 passes later; slow
                        // is already 1 then, so the entry is reported.
                        if ((FSLogger.CurrentTime() - FSLogger.LastTime(threadId)) < GAP_SLOW_TIME && obj.slow == 0)
                        {
                            obj.slow = 1;
                            obj.time += dband;
                        }
                        else
                        {
                            CallObject suspect = obj;

                            // Picks the first other entry that is itself at or below
                            // IN_EXCEPTION_TIME and registered later than obj. If there is none,
                            // obj itself is reported.
                            foreach (CallObject obj2 in copyList)
                            {
                                if (obj == obj2)
                                {
                                    continue;
                                }
                                if (obj2.time <= IN_EXCEPTION_TIME && suspect.tick < obj2.tick)
                                {
                                    suspect = obj2;
                                    break;
                                }
                            }

                            Exception exception = new TimeoutException(string.Format("??? {0} : {1} /SS T:{2} /SE\n", suspect.caller, suspect.name, suspect.th.ManagedThreadId));
                            // The report carries the suspect's call site. The entry stays
                            // registered, so it is reported again every 10 passes until it is
                            // disposed.
                            FSLogger.Exception(exception, suspect.memberName, suspect.sourceFilePath, suspect.sourceLineNumber, suspect);
                        }
                    }
                }

                listCallObject.Clear();

                // Returns after 1000 ms, or as soon as Finish releases the semaphore, so escape is
                // seen without waiting out the second.
                this.sem.WaitOne(1000);
                t++;
            }
            FSLogger.DebugC("%s1", 9999999, 9999999, 9999999, 9999999, 9999999, "Finish Watchdog thread");
        }

        /// <summary>
        /// Adds an entry for th with a budget of 50 or 70 passes. The returned handle must be
        /// passed to Unregister, or the entry keeps being reported.
        /// </summary>
        internal CallObject Register(string name, Thread th, string memberName, string sourceFilePath, int sourceLineNumber)
        {
            CallObject m_obj = new CallObject(name, th, memberName, sourceFilePath, sourceLineNumber);
            lock (listCallObject)
            {
                listCallObject.Add(m_obj);
            }
            return m_obj;
        }

        internal void Unregister(CallObject handle)
        {
            lock (listCallObject)
            {
                listCallObject.Remove(handle);
            }
        }
    }

    /// <summary>
    /// CheckTime과 동기화됩니다.
    /// </summary>
    public class CheckDeadlock : IDisposable
    {
        private string member;
        private string source;
        private int line;
        private FSThreadWatchdog.CallObject handle = null;
        private string checkName = "";

        /// <param name="name">로그에 남는 함수명</param>
        public CheckDeadlock(string name = "", [CallerMemberName] string memberName = "",
                            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();
            this.checkName = name;
            // Registers the current thread, so the watchdog reports this call if it is still open
            // after its budget runs out; Dispose removes it.
            handle = FSThreadWatchdog.GetInstance().Register(name, Thread.CurrentThread, memberName, sourceFilePath, sourceLineNumber);

            member = memberName;
            source = sourceFilePath;
            line = sourceLineNumber;

            FSLogger.DebugC("CheckDeadlock BEGIN: %s1", 9999999, 9999999, 9999999, 9999999, 9999999,
                            name, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999,
                            memberName, sourceFilePath, sourceLineNumber);
        }

        public static void SetWatchdogEvent(IWatchdogHandler handler, int count)
        {
            FSLogger.DebugC("SetWatchdogEvent %d1", count);
            FSThreadWatchdog.GetInstance().SetWatchdogEvent(handler, count);
        }

        #region IDisposable Support

        private bool disposedValue = false; // 중복 호출을 검색하려면

        /// <summary>
        /// disposedValue makes the unregister happen only once even if Dispose is called again. The
        /// END log in Dispose is still written on every call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    FSThreadWatchdog.GetInstance().Unregister(handle);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 이 코드를 변경하지 마세요. 위 Dispose(bool disposing)에 정리 코드를 입력합니다.
            FSLogger.DebugC("CheckDeadlock END  :%s1", 9999999, 9999999, 9999999, 9999999, 9999999,
                            checkName, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999,
                            member, source, line);
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    /// <summary>
    /// CheckTime, CheckDeadlock은 Dispose()에 의해서 마감됩니다.
    /// </summary>
    public class CheckTime : IDisposable
    {
        /// <summary>
        /// Cumulative elapsed time per call site, keyed by the source path followed by the line
        /// number. It is shared by all instances and locked in Dispose.
        /// </summary>
        private static Dictionary<string, long> total = new Dictionary<string, long>();
        private Stopwatch watch;
        private string checkName = "";
        private string memberName, sourceFilePath;
        private int sourceLineNumber;
        private FSThreadWatchdog.CallObject handle = null;

        /// <summary>
        /// The elapsed value at the previous Check, so each Check also logs the time since the last
        /// one.
        /// </summary>
        private long prevtime = 0;

        /// <param name="name">로그에 출력될 함수명 또는 임의의 구분 이름 (없으면 함수명)</param>
        public CheckTime(string name = null, [CallerMemberName] string memberName = "",
                                            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            // A null name falls back to the caller's member name; an empty string is kept as it
            // is.
            name = name ?? memberName;
            FSPrivilegeUtil.PrivilegeChecker();

            this.watch = Stopwatch.StartNew();
            FSLogger.DebugC("CheckTime BEGIN: %s1", 9999999, 9999999, 9999999, 9999999, 9999999,
                            name, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999,
                            memberName, sourceFilePath, sourceLineNumber);
            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            this.checkName = name;
        }

        /// <param name="hwclock">하드웨어 타이머에 의존하는 측정 서비스가 제공됩니다. 가속된 타이머. 시간을 너무 많이 사용하지 마십시오.</param>
        public CheckTime(int hwclock, string name, [CallerMemberName] string memberName = "",
            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            this.watch = Stopwatch.StartNew();

            // Only a value of 1 also writes the extra CheckTimeC line; any other value behaves
            // like the plain constructor.
            if (hwclock == 1)
            {
                FSLogger.CheckTimeC("%s1", 9999999, 9999999, 9999999, 9999999, 9999999, name);
            }

            FSLogger.DebugC("CheckTime BEGIN: %s1", 9999999, 9999999, 9999999, 9999999, 9999999,
                            name, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999,
                            memberName, sourceFilePath, sourceLineNumber);
            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            this.checkName = name;
        }

        /// <summary>
        /// with thread checker.
        /// </summary>
        /// <param name="name">로그에 출력될 함수명 또는 임의의 구분 이름</param>
        /// <param name="checkdeadlock">checkdeadlock true일시, ANR시 해당 함수명을 출력합니다.</param>
        public CheckTime(string name, bool checkdeadlock, [CallerMemberName] string memberName = "",
                            [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            this.watch = Stopwatch.StartNew();
            FSLogger.DebugC("CheckTime BEGIN: %s1", 9999999, 9999999, 9999999, 9999999, 9999999,
                            name, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999,
                            memberName, sourceFilePath, sourceLineNumber);

            this.memberName = memberName;
            this.sourceFilePath = sourceFilePath;
            this.sourceLineNumber = sourceLineNumber;
            this.checkName = name;

            // Only this constructor registers with the watchdog. The others leave handle null, and
            // Dispose then skips Unregister.
            if (checkdeadlock)
            {
                handle = FSThreadWatchdog.GetInstance().Register(name, Thread.CurrentThread, memberName, sourceFilePath, sourceLineNumber);
            }
        }

        public void Check([CallerLineNumber]int sourceLineNumber = 0)
        {
            Check(null, sourceLineNumber);
        }

        public void Check(string message, [CallerLineNumber]int sourceLineNumber = 0)
        {
            // Despite the name, this gives microseconds: ns per tick by integer division, times
            // ticks, divided by 1000. With Stopwatch.Frequency at 10,000,000 that is 100 ns per
            // tick, so 25,000 ticks give 2,500.
            long mstime = (1000L * 1000L * 1000L / Stopwatch.Frequency * watch.ElapsedTicks) / 1000L;
            string msMsg = "";

            if (string.IsNullOrEmpty(message) == false)
            {
                msMsg = "-- MSG: " + message;
            }

            FSLogger.DebugC("CheckTime CHECK: %s1 TIME:%d1 / %d2 %s2", mstime, mstime - prevtime, 9999999, 9999999, 9999999,
                checkName, msMsg, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999,
                memberName, sourceFilePath, sourceLineNumber);
            prevtime = mstime;
        }

        #region IDisposable Support
        public void Dispose()
        {
            long mstime = (1000L * 1000 * 1000L / Stopwatch.Frequency * watch.ElapsedTicks) / 1000L;
            string nkey = sourceFilePath + sourceLineNumber.ToString();
            long tmsec = 0;

            if (handle != null)
            {
                FSThreadWatchdog.GetInstance().Unregister(handle);
            }

            // For example, two disposals at one site taking 3,000 and 2,000 leave a total of
            // 5,000, which is logged as the second value.
            lock (total)
            {
                if (total.ContainsKey(nkey) == false)
                {
                    total.Add(nkey, mstime);
                }
                else
                {
                    total[nkey] += mstime;
                }
                tmsec = total[nkey];
            }

            // 10,000,000 microseconds is 10 s; longer calls are logged as errors.
            if (mstime > 10 * 1000 * 1000)
            {
                FSLogger.ErrorC("CheckTime END  : %s1 TIME:%d1 / %d2", mstime, tmsec, 9999999, 9999999, 9999999,
                                checkName, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999,
                                memberName, sourceFilePath, sourceLineNumber);
            }
            else
            {
                FSLogger.DebugC("CheckTime END  : %s1 TIME:%d1 / %d2", mstime, tmsec, 9999999, 9999999, 9999999,
                                checkName, null, null, null, null, 9999999, 9999999, 9999999, 9999999, 9999999,
                                memberName, sourceFilePath, sourceLineNumber);
            }

            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
