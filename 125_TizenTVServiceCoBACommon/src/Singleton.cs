using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// One shared instance of T per process, made on the first GetInstance call with T's own
    /// constructor, which may be private. A class either derives from Singleton of itself or is
    /// used as Singleton&lt;T&gt;.GetInstance() as it is.
    /// </summary>
    public class Singleton<T> where T : class
    {
        private static T instance = null;
        private static readonly object instanceLock = new object();

        protected Singleton()
        {
        }

        /// <summary>The log tag of the singleton's class (its name).</summary>
        protected static string Tag => typeof(T).Name;

        public static T GetInstance()
        {
            if (instance == null)
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        try
                        {
                            instance = (T)Activator.CreateInstance(typeof(T), true);
                        }
                        catch (TargetInvocationException e) when (e.InnerException != null)
                        {
                            // The constructor's own exception reaches the caller.
                            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                        }
                    }
                }
            }
            return instance;
        }
    }
}
