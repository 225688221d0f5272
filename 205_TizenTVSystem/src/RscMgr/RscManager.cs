using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using Tizen.TV.Security.Privilege;
using Logger = Tizen.TV.System.RscManCenter.Logger;


namespace Tizen.TV.System.RscMgr
{
    /// <summary>
    /// Class that provides ResourceManager API.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class RscManager
    {
        /// <summary>
        /// Defines the delegate for the callback of the rm_subscribe_resource_state_change() function.
        /// </summary>
        /// <remarks>
        /// You have to release the resource state handle of the callback using rm_free_resource_state().
        /// </remarks>
        /// <param name="state">Resource state handle</param>
        /// <param name="userData">User data</param>
        /// <since_tizen> 4 </since_tizen>
        public delegate void StateChangeCb(IntPtr state, IntPtr userData);
        /// <summary>
        /// Per category, each callback is stored as its own key and value; the entry is what gets
        /// passed back to the native unsubscribe call, and the dictionary key blocks a second
        /// subscription of the same delegate in one category.
        /// </summary>
        private static Dictionary<RmRscCategory, Dictionary<StateChangeCb, StateChangeCb>> StateChangeCallBack = new Dictionary<RmRscCategory, Dictionary<StateChangeCb, StateChangeCb>>();
        /// <summary>
        /// Guards StateChangeCallBack only; the conflict event add and remove accessors run without
        /// this lock.
        /// </summary>
        private static readonly object _locker = new object();
        private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";
        /// <summary>
        /// Kept in a static field so the delegate behind the native function pointer stays
        /// reachable while the native side may still call it.
        /// </summary>
        private static ConflictEventCb ConflictEventListener;

        /// <summary>
        /// Ptr to UTF8 encoded string
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr)
        {
            // A null native pointer gives an empty string, never null, so callers cannot tell "no
            // value" from an empty value.
            if (ptr == IntPtr.Zero)
                return ""; // NULL pointer -> empty string
            // Scans for the terminating zero byte by hand because the byte length is needed to
            // decode as UTF-8 rather than the platform default encoding.
            int len = 0;
            while (Marshal.ReadByte(ptr, len) != 0) len++;
            // An empty native string returns early, so no zero-length array is allocated or
            // copied.
            if (len == 0)
                return "";
            byte[] buffer = new byte[len];
            Marshal.Copy(ptr, buffer, 0, len);
            // For example, the bytes 0x61 0x62 give a length of 2 and decode to "ab".
            return Encoding.UTF8.GetString(buffer);
        }

        /// <summary>
        /// A null delegate maps to IntPtr.Zero; any other delegate must be kept alive by the caller
        /// for as long as native code holds the pointer.
        /// </summary>
        internal static IntPtr DelegateToPtr(Delegate callback)
	    {
 	        return (callback == null) ? IntPtr.Zero : Marshal.GetFunctionPointerForDelegate(callback);
        }

        /// <summary>
        /// Gets the category ID of the conflict resource.
        /// </summary>
        /// <param name="rsc">Resource conflict handle</param>
        /// <returns>category id</returns>
        /// This will return the category id of resource
        /// <since_tizen> 4 </since_tizen>
        public static int ConflictGetCategoryId(IntPtr rsc)
        {
            // Every public call runs this privilege check before logging or touching native code,
            // so a denied caller gets MethodAccessException and nothing reaches the resource
            // manager.
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg rsc: " + rsc.ToString());

            return Interop.RscManager.rm_conflict_get_category_id(rsc);
        }

        /// <summary>
        /// Gets the device id of the conflicted resource.
        /// </summary>
        /// <param name="rsc">Resource conflict handle</param>
        /// <returns>resource id</returns>
        /// This will return the device id of the conflict resource
        /// <since_tizen> 4 </since_tizen>
        public static int ConflictGetDeviceId(IntPtr rsc)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg rsc: " + rsc.ToString());

            return Interop.RscManager.rm_conflict_get_device_id(rsc);
        }

        /// <summary>
        /// Gets the consumer ID of the resource that is in conflict.
        /// </summary>
        /// <remarks>
        /// hwc_id, dd_id id is present in device_id (receiver/recorder/player_id).\n
        /// splitter_id is present in device_id (receiver/recorder/player_id).\n
        /// pip_id is present in device_id (m_vf_id).\n
        /// m_vf_id is present in device_id (m_vf_id).
        /// </remarks>
        /// <param name="rsc">Resource conflict handle</param>
        /// <returns>The consumer ID\n
        /// This will return the consumer id of hwc, pip, splitter and dd</returns>
        /// <since_tizen> 4 </since_tizen>
        public static int ConflictGetConsumerId(IntPtr rsc)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg rsc: " + rsc.ToString());

            return Interop.RscManager.rm_conflict_get_consumer_id(rsc);
        }

        /// <summary>
        /// Gets the zone id of the Multi-view Zone resource that is in conflict and used by the consumer.
        /// </summary>
        /// <remarks>
        /// If the category is not PRIM_MULTIVIEW_ZONE, or no consumer uses the resource, the API will return NULL.
        /// </remarks>
        /// <param name="rsc">The resource conflict handle</param>
        /// <returns>The zone id of the conflict resource</returns>
        /// This will return the zone id of the resource that is in the conflict and used by the consumer
        /// <since_tizen> 4 </since_tizen>
        public static int ConflictGetMultiviewZoneIdConsumer(IntPtr rsc)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg rsc: " + rsc.ToString());

            return Interop.RscManager.rm_conflict_get_multiview_zone_id_consumer(rsc);
        }

        /// <summary>
        /// Gets the zone id of the Multi-view Zone resource that is in conflict and requested to use by the requester.
        /// </summary>
        /// <remarks>
        /// If the category is not PRIM_MULTIVIEW_ZONE, or no requester uses the resource, the API will return NULL.
        /// </remarks>
        /// <param name="rsc">Resource conflict handle</param>
        /// <returns>The zone id of the conflict resource</returns>
        /// This will return the zone id of the resource that is in conflict and requested to use by the requester
        /// <since_tizen> 4 </since_tizen>
        public static int ConflictGetMultiviewZoneIdRequester(IntPtr rsc)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg rsc: " + rsc.ToString());

            return Interop.RscManager.rm_conflict_get_multiview_zone_id_requester(rsc);
        }

        /// <summary>
        /// Gets the application ID of the resource that is in conflict.
        /// </summary>
        /// <remarks>
        /// Only when the category of the resource is overlay display(OD) of the registered resource,\n
        /// this api will return the application ID of the registered OD resource.
        /// </remarks>
        /// <param name="rsc">Resource conflict handle</param>
        /// <returns>app_id</returns>
        /// This will return the application ID of the registered OD resource
        /// <since_tizen> 4 </since_tizen>
        public static string ConflictGetAppId(IntPtr rsc)
        {

            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg rsc: " + rsc.ToString());

            IntPtr ptr = Interop.RscManager.rm_conflict_get_app_id(rsc);
            // The returned native pointer is only read and copied here; this method never frees
            // it.
            string result = PtrToStringUtf8(ptr);
            return result;
        }

        /// <summary>
        /// Gets the state of the resource.
        /// </summary>
        /// <param name="rsc_id">The id of device.</param>
        /// <param name="state">The state of device</param>
        /// <returns> 0 on success, otherwise a negative error value</returns>
        /// <exception cref="InvalidOperationException">
        /// Internal error
        /// </exception>
        /// This will  get the state of the resource
        /// <since_tizen> 4 </since_tizen>
        /// <privlevel>platform</privlevel>
        public static int GetResourceState(RmDevice rsc_id, out RmResourceState state)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg rsc_id: " + rsc_id.ToString());

            // The enum is cast to int because the native call takes the raw device id.
            return Interop.RscManager.rm_get_resource_state((int)rsc_id, out state);

        }

        /// <summary>
        /// Starts the subscription of resource state change event.
        /// </summary>
        /// <remarks>
        /// Call rm_free_resource_state() in your subscribe state change callback
        /// function after the callback completes its execution.
        /// </remarks>
        /// <param name="category">The category of device.</param>
        /// <param name="callback">The state change callback or device.</param>
        /// <param name="userData">The user data to be passed to the callback function.</param>
        /// <returns></returns>
        /// <exception cref="InvalidOperationException">
        /// Internal error
        /// </exception>
        /// This will  Start the subscription of resource state change.
        /// <since_tizen> 4 </since_tizen>
        /// <privlevel>platform</privlevel>
        public static int SubscribeResourceStateChange(RmRscCategory category, StateChangeCb callback, IntPtr userData)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            // Checked before the lock and registration, so a null callback is never stored or
            // handed to native code.
            if (callback == null)
                throw new ArgumentNullException("Input value is Null");

            Logger.Info("arg category: " + category.ToString() + " callback: " + callback +
                               " userData: " + userData.ToString());

            // The callback is recorded before the native subscribe call; if that call then fails,
            // the entry stays and a later subscribe of the same callback returns -1.
            lock (_locker)
            {
                if (!StateChangeCallBack.ContainsKey(category))
                {
                    StateChangeCallBack.Add(category, new Dictionary<StateChangeCb, StateChangeCb> { { callback, callback } });
                }
                else
                {
                    try
                    {
                        // Dictionary.Add throws ArgumentException on a duplicate key, and that is
                        // how a repeated subscription is detected.
                        StateChangeCallBack[category].Add(callback, callback);

                    }
                    catch (ArgumentException)
                    {
                        Logger.Info("Already added callback: " + callback);
                        // A duplicate returns -1 without calling native code, so the first
                        // subscription is left as it was.
                        return -1;
                    }

                }
            }

            // The delegate goes to native code while the static dictionary keeps it referenced,
            // which stops the garbage collector from collecting it while it is subscribed.
            return Interop.RscManager.rm_subscribe_resource_state_change(category, callback, userData);

        }

        /// <summary>
        /// Stops the subscription of resource state change event.
        /// </summary>
        /// <param name="category">The category of device.</param>
        /// <param name="callback">The state change callback or device.</param>
        /// <returns> 0 on success, otherwise a negative error value</returns>
        /// <exception cref="InvalidOperationException">
        /// Internal error
        /// </exception>
        /// <since_tizen> 4 </since_tizen>
        /// This will  Stops the subscription of resource state change.
        /// <privlevel>platform</privlevel>
        public static int UnsubscribeResourceStateChange(RmRscCategory category, StateChangeCb callback)
        {
            // This starting value is only returned if the lock block is left without assigning a
            // native result, and every path through it either assigns or throws.
            int ret = -1;

            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            if (callback == null)
                throw new ArgumentNullException("Input value is Null");

            Logger.Info("arg category: " + category.ToString() + " callback: " + callback);

            lock (_locker)
            {
                // An unknown category or callback throws a plain Exception rather than returning
                // an error code, unlike the subscribe path.
                if (!StateChangeCallBack.ContainsKey(category))
                {
                    throw new Exception("cannot find registered callback");
                }

                if (!StateChangeCallBack[category].ContainsKey(callback))
                {
                    throw new Exception("cannot find registered callback");
                }

                // The native unsubscribe must run before Remove; removing first could drop the
                // last managed reference while native code still holds the callback.
                ret = Interop.RscManager.rm_unsubscribe_resource_state_change(category, StateChangeCallBack[category][callback]);
                // The entry is removed even when the native call returns an error, and an empty
                // inner dictionary is left in place for the category.
                StateChangeCallBack[category].Remove(callback);
            }

            return ret;
        }

        /// <summary>
        /// Gets the category from the resource state handle.
        /// </summary>
        /// <param name="state">Resource state handle</param>
        /// <returns> 0 on success, otherwise a negative error value</returns>
        /// This will get the category from the resource state handle
        /// <since_tizen> 4 </since_tizen>
        public static int ResourceStateGetCategory(IntPtr state)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg state: " + state.ToString());

            return Interop.RscManager.rm_rsc_state_get_category(state);
        }

        /// <summary>
        /// Gets the device id from the resource state handle.
        /// </summary>
        /// <param name="state">Resource state handle</param>
        /// <returns> 0 on success, otherwise a negative error value</returns>
        /// This will get the device ID from the resource state handle.
        /// <since_tizen> 4 </since_tizen>
        public static int ResourceStateGetDeviceId(IntPtr state)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg state: " + state.ToString());

            return Interop.RscManager.rm_rsc_state_get_device_id(state);
        }

        /// <summary>
        /// Gets the resource state (available or unavailable) from the resource state handle.
        /// </summary>
        /// <param name="state">Resource state handle</param>
        /// <returns> 0 on success, otherwise a negative error value</returns>
        /// This will get the state from the resource state handle.
        /// <since_tizen> 4 </since_tizen>
        public static int ResourceStateGetState(IntPtr state)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg state: " + state.ToString());

            return Interop.RscManager.rm_rsc_state_get_state(state);
        }

        /// <summary>
        /// Gets the resource list of the category.
        /// </summary>
        /// <param name="category">Resource category</param>
        /// <param name="list">Resource iterator</param>
        /// <returns> 0 on success, otherwise a negative error value</returns>
        /// This will get the resource list of the specified category
        /// <since_tizen> 4 </since_tizen>
        public static int GetResourceList(RmRscCategory category, out IntPtr list)
        {
            // This method logs before the privilege check, unlike the others, so a denied call
            // still writes one log line.
            Logger.Info("arg category: " + category.ToString());
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            // When ret is nonzero, list holds whatever native code wrote and must not be passed to
            // FreeResourceList.
            int ret = Interop.RscManager.rm_get_resource_list(category, out list);

            if (ret != 0)
            {
                Logger.Info("rm_get_resource_list Fails");
                return ret;
            }

            Logger.Info("list: " + list.ToString());

            return 0;

        }

        /// <summary>
        /// Frees the resource list that is got by GetResourceList()
        /// </summary>
        /// <param name="list">Resource iterator</param>
        /// <since_tizen> 4 </since_tizen>
        public static void FreeResourceList(IntPtr list)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg list: " + list.ToString());

            Interop.RscManager.rm_free_resource_list(list);
        }

        /// <summary>
        /// Moves to the next resource iterator in the resource list.
        /// </summary>
        /// <param name="list">The resource list that will move to the next resource iterator</param>
        /// <returns>The pointer to the resource list moved to the next resource iterator, or
        ///NULL if no more iterator exists </returns>
        /// <since_tizen> 4 </since_tizen>
        public static IntPtr ResourceListGetNext(IntPtr list)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg list: " + list.ToString());

            return Interop.RscManager.rm_resource_list_get_next(list);
        }

        /// <summary>
        /// Returns the first resource.
        /// </summary>
        /// <param name="list">The resource list</param>
        /// <returns>The resource handle</returns>
        /// <since_tizen> 4 </since_tizen>
        public static IntPtr ResourceListGetFirst(IntPtr list)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg list: " + list.ToString());

            return Interop.RscManager.rm_resource_list_get_first(list);
        }

        /// <summary>
        /// Gets the resource id from the resource handle.
        /// </summary>
        /// <param name="resource">Resource handle</param>
        /// <returns>The resource id</returns>
        /// <since_tizen> 4 </since_tizen>
        public static int ResourceGetId(IntPtr resource)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg resource: " + resource.ToString());

            return Interop.RscManager.rm_resource_get_id(resource);
        }

        /// <summary>
        /// Gets the maximum resolution of the resource.
        /// </summary>
        /// <param name="resource">Resource handle</param>
        /// <returns> The resource resolution enumeration value</returns>
        /// This will return the maximum resolution of the resource.
        /// <since_tizen> 4 </since_tizen>
        public static RmResolution ResourceGetMaxResolution(IntPtr resource)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg resource: " + resource.ToString());

            return Interop.RscManager.rm_resource_get_max_resolution(resource);
        }

        /// <summary>
        /// checks whether resource can overlay display or not.
        /// </summary>
        /// <param name="resource">Resource handle</param>
        /// <returns>non zero on success if resource support for overlay, otherwise zero</returns>
        /// This will return whether resource can overlay display or not.
        /// <since_tizen> 4 </since_tizen>
        public static bool ResourceSupportOverlay(IntPtr resource)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg resource: " + resource.ToString());

            return Interop.RscManager.rm_resource_support_overlay(resource);
        }

        /// <summary>
        /// Gets the max sampling format from the resource handle.
        /// </summary>
        /// <param name="resource">Resource handle</param>
        /// <returns> The resource sampling format enumeration value</returns>
        /// This will get the max sampling format of the resource
        /// <since_tizen> 4 </since_tizen>
        public static RmSamplingFormat ResourceMaxSamplingFormat(IntPtr resource)
        {
            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            Logger.Info("arg resource: " + resource.ToString());
            return Interop.RscManager.rm_resource_get_max_sampling_format(resource);
        }


        /// <summary>
        /// Backing store for ConflictCb; when it is null, no native conflict subscription is
        /// active.
        /// </summary>
        private static event EventHandler<RscManConflictEventArgs> ConflictEventHandlers;
        /// <summary>
        /// ChildCaputureClosed event occurs when resource conflict has occurred.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// Cannot Register
        /// </exception>
        /// <since_tizen> 4 </since_tizen>
        /// <privlevel>platform</privlevel>
        /// This will give that conflict event has occurred
        public static event EventHandler<RscManConflictEventArgs> ConflictCb
        {
            add
            {
                // The first handler added opens the single native subscription; later handlers
                // only join the multicast delegate.
                if (ConflictEventHandlers == null)
                {
                    StartConflictEventRegister();
                }
                // If StartConflictEventRegister throws, this line is skipped and the handler is
                // not added.
                ConflictEventHandlers += value;
            }
            remove
            {
                ConflictEventHandlers -= value;
                // Removing the last handler tears down the native subscription; removing a handler
                // that was never added to an empty list also lands here.
                if (ConflictEventHandlers == null)
                {
                    StopConflictEventRegister();
                }
            }
        }

        private static void StartConflictEventRegister()
        {
            // A new delegate is assigned on every start, so the field always matches the pointer
            // most recently given to native code.
            ConflictEventListener = (IntPtr rm_conflict_resource_h, IntPtr userData) =>
            {
                RscManConflictEventArgs eventargs = new RscManConflictEventArgs() { rm_conflict_resource_h = rm_conflict_resource_h, UserData = userData };
                // The handler list is read when the event fires, so handlers added after the start
                // are also called; the sender is always null.
                ConflictEventHandlers?.Invoke(null, eventargs);
            };
            try
            {
                Interop.RscManager.rm_subscribe_resource_conflict_event(DelegateToPtr(ConflictEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                // The original exception type and stack are replaced by a plain Exception that
                // carries only the message.
                throw new Exception(e.Message);
            }
        }

        private static void StopConflictEventRegister()
        {
            try
            {
                // The pointer is rebuilt from the same stored delegate, which yields the function
                // pointer that was subscribed.
                Interop.RscManager.rm_unsubscribe_resource_conflict_event(DelegateToPtr(ConflictEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Each call opens one access-control service session per process, created when this type
        /// is first used.
        /// </summary>
        internal class PrivilegeUtil
        {

            private string smackLabel;
            private string uid;
            private string clientSession;

            /// <summary>
            /// If the constructor throws here, the type initializer fails and every later privilege
            /// check throws TypeInitializationException.
            /// </summary>
            private static PrivilegeUtil privUtil = new PrivilegeUtil();

            internal PrivilegeUtil()
            {
                /* Initialize the connection to cynara service */
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    throw new IOException("Cynara initialization failed");
                }

                /* Retrieve the client smack label */
                smackLabel = File.ReadAllText("/proc/self/attr/current");
                /* Retrieve the uid of the client */
                uid = Cynara.GetUid();
                /* Session is meaningless */
                clientSession = "";
            }

            /// <summary>
            /// The session is closed only when the finalizer runs; the static instance stays
            /// reachable, so this happens at process teardown at the earliest.
            /// </summary>
            ~PrivilegeUtil()
            {
                /* Close the connection to the cynara service */
                Cynara.CynaraFinish();
            }

            /// <summary>
            /// Any result other than access allowed, including an error code, counts as denied.
            /// </summary>
            public bool IsAllowed(string privilegeName)
            {
                /* Check the permission inside the cynara service */
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName) != Cynara.CYNARA_API_ACCESS_ALLOWED)
                {
                    return false;
                }
                return true;
            }

            public static bool IsAllowedStatic(string privilegeName)
            {
                return privUtil.IsAllowed(privilegeName);
            }
        }

    }

}
