/*
 * Keeps one lazily made instance per type T, shared by every thread: the first caller builds it
 * and all later calls get the same object.
 */
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Tizen.Tv.App.FirstScreen.Hotel.QuickEditorApp.Common
{
    /// <summary>One instance of T per process, made on the first GetInstance with T's own (private) constructor.</summary>
    internal class Singleton<T> where T : class
    {
        private static T instance;
        private static readonly object instanceLock = new object();

        protected Singleton()
        {
        }

        public static T GetInstance()
        {
            // The unlocked test keeps later calls free of the lock; the second test, inside it,
            // stops two threads that both saw null from each building one.
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        try
                        {
                            // true lets Activator use a non-public constructor.
                            instance = (T)Activator.CreateInstance(typeof(T), true);
                        }
                        catch (TargetInvocationException e) when (e.InnerException != null)
                        {
                            // Rethrows the constructor's own exception with its stack, instead of
                            // the reflection wrapper.
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                }
            }
            return instance;
        }
    }
}
