/*
 * Runs a single-argument delegate under a time limit. Outside TizenLite, or when forced, the
 * delegate runs on a new background thread while the caller waits up to the timeout. If the
 * timeout expires, the worker is interrupted and the result is false; an exception the delegate
 * throws is rethrown on the caller's thread. On TizenLite without force, the delegate runs inline
 * under a watchdog-registered CheckTime and the result is always true.
 */
using System;
using System.Threading;
using System.Runtime.CompilerServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// 지정된 시간안에 기능을 수행하고, 지정된 시간안에 손을 놓아주는 역할
    /// </summary>
    public class FSTimeoutCall
    {
        public delegate void FunctionCall<in T>(T obj);

        /// <summary>The time limit (ms) of a call that gives none.</summary>
        public const int DEFAULT_TIMEOUT = 5000;

        /// <summary>
        /// TizenLite의 경우, 타임체크 후 타임아웃체크를 포기합니다.
        /// </summary>
        /// <typeparam name="T">파라미터 타입</typeparam>
        /// <param name="func">실행 함수</param>
        /// <param name="obj">파라미터</param>
        /// <param name="timeout">실행 제한시간 단위: ms</param>
        /// <param name="force">TizenLite에서도 강제로 실행</param>
        public static bool Run<T>(FunctionCall<T> func, T obj, int timeout, bool force, [CallerMemberName] string memberName = "",
                                    [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            FSPrivilegeUtil.PrivilegeChecker();

            string fileName = FSThreadWatchdog.GetFileName(sourceFilePath);

            // No limit applies here: the call blocks until func returns, however long it takes.
            if (force == false && FSSystemProperty.IsTizenLite == true)
            {
                using (new CheckTime("Run", true, memberName, sourceFilePath, sourceLineNumber))
                {
                    func(obj);
                }
                return true;
            }

            Exception theException = null;

            bool successd = true;
            Thread th = new Thread(() =>
            {
                FSThread.SetName("FSTC." + memberName);
                try
                {
                    using (new CheckTime("Run", false, memberName, sourceFilePath, sourceLineNumber))
                    {
                        func(obj);
                    }
                }
                catch (Exception e)
                {
                    // Walks the InnerException chain so that an interrupt wrapped by func is still
                    // recognised as the timeout interrupt and is not passed back to the caller.
                    Exception exc = e;
                    bool handle = true;
                    while (exc != null)
                    {
                        if (exc is ThreadInterruptedException)
                        {
                            handle = false;
                            FSLogger.ErrorC("Interrupted by Timeout");
                            break;
                        }

                        exc = exc.InnerException;
                    }
                    if (handle)
                    {
                        theException = e;
                    }
                }
            });
            // The thread is marked background so that a worker still stuck after a timeout does
            // not hold the process open.
            th.IsBackground = true;
            th.Start();

            if (th.Join(timeout) == false)
            {
                FSLogger.ErrorC("timeout %d1 expired", timeout);
                // Interrupt takes effect only when the worker blocks in a wait, sleep or join. The
                // worker is not joined again, so it may still be running after false is returned.
                th.Interrupt();
                successd = false;
            }

            if (theException != null)
            {
                throw theException;
            }

            return successd;
        }

        public static bool Run<T>(FunctionCall<T> func, T obj, int timeout = 5000, [CallerMemberName] string memberName = "",
                                    [CallerFilePath] string sourceFilePath = "", [CallerLineNumber] int sourceLineNumber = 0)
        {
            return Run<T>(func, obj, timeout, false, memberName, sourceFilePath, sourceLineNumber);
        }
    }
}
