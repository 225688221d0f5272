/*
 * Marshals work onto the UI thread. Initialize captures the current thread's synchronization
 * context, installing the Tizen one first if none is current, and Send queues a callback with its
 * argument to that context. Initialize must run on the UI thread before Send, because until then
 * posts are silently dropped.
 */
using System;
using System.Threading;

namespace com.quavilor.tv.CameraLauncher
{
    public class CLEventManager
    {
        private static SynchronizationContext uiSynchronizationContext;

        /// <summary>
        /// Holds one user-data object together with a variable-length list of parameters.
        /// </summary>
        public class Object
        {
            public object userData;
            public object[] param;

            public Object(object ud, params object[] param)
            {
                this.userData = ud;
                this.param = param;
            }

            ~Object()
            {
            }
        }

        public static void Initialize()
        {
            if (Tizen.Applications.TizenSynchronizationContext.Current == null)
            {
                Tizen.Applications.TizenSynchronizationContext.Initialize();
            }
            uiSynchronizationContext = SynchronizationContext.Current;
        }

        ///<summary> 
        ///Send event to UI Thread as delegate
        ///</summary>
        ///<param name="callback">Event function</param>
        ///<param name="obj">Event paramter</param>
        public static void Send<T>(Action<T> callback, T obj)
        {
            // The argument is captured in the closure, so the state passed to Post is null and
            // ignored; Post queues the call rather than running it immediately.
            CLEventManager.SendCallback((o) =>
            {
                callback(obj);
            }, null);
        }

        ///<summary> 
        ///Send event to UI Thread
        ///</summary>
        ///<param name="func">Event function</param>
        ///<param name="obj">Event paramter</param>
        private static void SendCallback(Action<object> func, object obj)
        {
            uiSynchronizationContext?.Post((state) => func(state), obj);
        }
    }
}
