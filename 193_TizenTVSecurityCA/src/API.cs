/*
 * Serves as the entry point that hands out shared instances of General, OperatorProfile and
 * OperatorApplications, plus one SignalSubscriber per callback delegate. Its static constructor
 * runs a Cynara privilege check before any of these methods can run, so an app without the
 * privilege fails the first time it touches API. Every getter locks the same sync object, creates
 * its object lazily on the first call and returns the cached one after that. Signal subscribers
 * stay in a dictionary keyed by delegate until ReleaseSignalSubscriber disposes and removes them.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Security.CA
{
    /// <summary>
    /// <para>Privilege: http://tizen.org/privilege/internal/default/platform<para>
    /// <para>System administrator can check and grant this privilege.<para>
    /// </summary>
    public static class API
    {
        /// <summary>
        /// Does its whole check in the constructor. It reads the process security label from
        /// /proc/self/attr/current, gets the user id from Cynara, then asks Cynara whether that
        /// label and user hold the internal platform privilege, using an empty session string. A
        /// denial throws MethodAccessException. A failed CynaraInitialize is only logged, and the
        /// check still goes ahead.
        /// </summary>
        internal class CAPrivilegeCheck
        {
            public CAPrivilegeCheck()
            {
                string appLabel = "";
                string uId = "";
                string session = "";
                try {
                    if (Cynara.CynaraInitialize(false) != (int)Cynara.ErrorCode.CYNARA_API_SUCCESS) {
                        Tizen.Log.Info(Globals.LogTag, "Failed to initialize Cynara API");
                    }
                    appLabel = File.ReadAllText("/proc/self/attr/current");
                    uId = Cynara.GetUid();
                    int ret = Cynara.CynaraCheck(appLabel, (string)session, uId, "http://tizen.org/privilege/internal/default/platform");
                    if (ret == (int)Cynara.ErrorCode.CYNARA_API_ACCESS_ALLOWED) {
                        Tizen.Log.Info(Globals.LogTag, "Cynara Privilege Check success : App has privilege");
                    } else {
                        Tizen.Log.Info(Globals.LogTag, "Cynara Privilege Check success : App doesn't have privilege");
                        throw new MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                    }
                    Cynara.CynaraFinish ();
                } catch (ObjectDisposedException e) {
                    // Only ObjectDisposedException is caught, and it is rethrown after logging, so
                    // neither it nor MethodAccessException is swallowed here.
                    Tizen.Log.Info(Globals.LogTag, "Failed to initialize Cynara API : Failed to perform privilege check");
                    throw;
                }
                return;
            }
        }

        private static General general_instance;
        private static OperatorProfile op_instance;
        private static OperatorApplications oa_instance;
        /// <summary>
        /// Maps each callback delegate to its subscriber. Keeping the subscriber here also keeps
        /// its delegate reachable, since native code holds that delegate's function pointer until
        /// release.
        /// </summary>
        private static Dictionary<SignalSubscriber.SignalCallback, SignalSubscriber> sig_instances;
        private static object instances_sync;

        static API()
        {
            sig_instances = new Dictionary<SignalSubscriber.SignalCallback, SignalSubscriber>();
            instances_sync = new Object();
            // If this throws, the static constructor fails, and every later use of API raises
            // TypeInitializationException for the rest of the app domain's life.
            CAPrivilegeCheck priv_check = new CAPrivilegeCheck();
        }

        /// <summary>
        /// Instance for general class
        /// </summary>
        /// <returns>The general.</returns>
        public static General GetGeneral()
        {
            // The check and the creation share one lock, so two threads calling at once still get
            // the same single General.
            lock(instances_sync) {
                if (general_instance == null)
                {
                    general_instance = new General();
                    Log.Info(Globals.LogTag, "General instance obtained");
                }
            }
            return general_instance;
        }
        /// <summary>
        /// Instance for operator profile class
        /// </summary>
        /// <returns>The operator profile.</returns>
        public static OperatorProfile GetOperatorProfile()
        {
            lock(instances_sync) {
                if (op_instance == null)
                {
                    op_instance = new OperatorProfile();
                    Log.Info(Globals.LogTag, "Operator Profile instance obtained");
                }
            }
            return op_instance;
        }
        /// <summary>
        /// Instance for operator applications class
        /// </summary>
        /// <returns>The operator applications.</returns>
        public static OperatorApplications GetOperatorApplications()
        {
            lock (instances_sync)
            {
                if (oa_instance == null)
                {
                    oa_instance = new OperatorApplications();
                    Log.Info(Globals.LogTag, "Operator Applications instance obtained");
                }
            }
            return oa_instance;
        }
        /// <summary>
        /// Instance for signal subscriber class
        /// </summary>
        /// <returns>The signal subscriber.</returns>
        /// <param name="callback">Callback.</param>
        public static SignalSubscriber GetSignalSubscriber(SignalSubscriber.SignalCallback callback)
        {
            SignalSubscriber ret = null;
            lock (instances_sync)
            {
                // Delegates compare equal when they wrap the same method on the same target.
                // Passing the same handler twice therefore returns the existing subscriber and
                // does not register a second native one.
                if (!sig_instances.ContainsKey(callback))
                {
                    sig_instances.Add(callback, new SignalSubscriber(callback));
                    Log.Info(Globals.LogTag, "Signal Subscriber callback added");
                }
                ret = sig_instances[callback];
            }
            return ret;
        }

        /// <summary>
        /// Release the signal subscriber object instantiated with GetSignalSubscriber api
        /// </summary>
        /// <returns>True if signal subscriber is successfully released, otherwise False.</returns>
        /// <param name="callback">Callback.</param>
        public static bool ReleaseSignalSubscriber(SignalSubscriber.SignalCallback callback)
        {
            bool ret = false;

            lock (instances_sync)
            {
                if (sig_instances.ContainsKey(callback))
                {
                    // Dispose releases the native handle before the entry is dropped. A callback
                    // not in the map returns false and leaves everything untouched.
                    sig_instances[callback].Dispose();
                    sig_instances.Remove(callback);
                    ret = true;
                    Log.Info(Globals.LogTag, "Signal Subscriber removed");
                }
            }
            return ret;
        }
    }
}
