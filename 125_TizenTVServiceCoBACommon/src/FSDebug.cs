/*
 * Starts and stops the service's debugging support and routes unhandled exceptions to registered
 * callbacks. FSDebug.Initialize sets up privilege checks, memory tracing and the global handler;
 * Finish shuts down the watchdog, memory tracing, logger and lazy thread in that order.
 * GlobalExceptionHandler subscribes to AppDomain.UnhandledException, logs each exception with its
 * chain of inner exceptions, and then invokes every registered callback.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    public class FSDebug
    {
        /// <summary>
        /// Because of [Conditional("DEBUG")], calls to this method are removed from callers built
        /// without the DEBUG symbol, while Finish has no such attribute and runs wherever it is
        /// called.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Initialize()
        {
            FSPrivilegeUtil.Initialize();
            FSPrivilegeUtil.PrivilegeChecker();

            Singleton<TraceMemory>.GetInstance();
            GlobalExceptionHandler.Initialize();
        }

        public static void Finish()
        {
            FSThreadWatchdog.GetInstance().Finish();
            Singleton<TraceMemory>.GetInstance().Finish();
            FSLogger.Finish();
            FSLazyThread.Finish();
        }

        /// <summary>
        /// Both callstack helpers ignore their arguments and return an empty string.
        /// </summary>
        public static string CallstackByManagedTid(int managedTid, bool full = false)
        {
            return "";
        }

        public static string Callstack(int tid, bool full = false)
        {
            return "";
        }
    }

    public sealed class GlobalExceptionHandler
    {
        public delegate void ExceptionHandler(object sender, Exception ex);
        
        private static List<ExceptionHandler> eventList; 
        /// <summary>
        /// Set only after the handler is attached successfully; Register treats a null value as a
        /// cue to retry Initialize.
        /// </summary>
        private static object appdomain = null;
        
        public static void Initialize()
        {
            FSPrivilegeUtil.PrivilegeChecker();

            using (CheckTime chkTime = new CheckTime())
            {
                try
                {
                    AppDomain.CurrentDomain.UnhandledException += Proxy;
                    appdomain = AppDomain.CurrentDomain;
                }
                catch (Exception e)
                {
                    // Walks the InnerException chain so every nested cause is logged, not just the
                    // outer exception.
                    for (Exception ie = e; ie != null; ie = ie.InnerException)
                    {
                        Log.Debug("CSFS", ie.ToString());
                    }
                }
            }

            TizenSynchronizationContext.Initialize();
        }

        public static void Register(ExceptionHandler handler)
        {
            if (appdomain == null)
                Initialize();
            if (eventList == null)
                eventList = new List<ExceptionHandler>();
            eventList.Add(handler);
            Log.Debug("CSFS", "Register Exception Handler!");
        }

        private static void PrintException(Exception ex)
        {
            for (Exception ie = ex; ie != null; ie = ie.InnerException)
            {
                Log.Error("CSFS", ie.ToString());
            }
        }

        private static void Proxy(object sender, UnhandledExceptionEventArgs args)
        {
            Console.WriteLine("CSFS: UnhandledExceptionHandler Called");
            FSLogger.DebugC("CSFS: UnhandledExceptionHandler Called");
            Log.Error("CSFS","UnhandledExceptionHandler Called");

            Exception e = null;
            try
            {
                // If neither type name resolves, the exception thrown below is caught, so e stays
                // null and the callbacks still run with a null exception.
                Type exceptionArgs = Type.GetType("System.UnhandledExceptionEventArgs");
                if(exceptionArgs == null)
                {
                    exceptionArgs = Type.GetType("UnhandledExceptionEventArgs");
                }

                if(exceptionArgs == null)
                {
                    Log.Error("CSFS","ExceptionArgs is null");
                    throw new Exception("Error!!!");
                }

                // ExceptionObject can hold an object that is not an Exception, in which case the
                // as cast yields null.
                e = args.ExceptionObject as Exception;
                Log.Error(FSLogger.TAG, "Exception = " + e);
                FSLogger.Exception(e);
                PrintException(e);
            }
            catch(Exception ex)
            {
                PrintException(ex);
            }

            if (eventList != null)
            {
                // Each callback runs in its own try block, so one callback that throws does not
                // stop the rest; null entries are skipped.
                foreach (ExceptionHandler eh in eventList)
                {
                    if (eh != null)
                    {
                        try
                        {
                            eh(sender, e);
                        }
                        catch(Exception ex)
                        {
                            PrintException(ex);
                        }
                    }
                }
            }
        }
    }
}
