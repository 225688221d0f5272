/*
 * Wraps the native resource-center API for multiview zones, audio focus, best-quality zone
 * switching, resource policy and per-app zone assignment. Each public RscCenter method first
 * checks one platform privilege through PrivilegeUtil, which asks Cynara using this process's
 * security label and uid, and throws MethodAccessException if the privilege is denied; it then
 * forwards to native code and returns the native code. RscZone copies a native zone's id and app
 * id, and RscAppList collects zone-to-app pairs and turns them into a native list only for the
 * span of a call that needs one. Three static events register a native callback when the first
 * handler is added and unregister it once the last is removed, building event args from the raw
 * callback values.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Tizen.TV.Security.Privilege;
using System.IO;

namespace Tizen.TV.System.RscManCenter
{
    /// <summary>
    /// Carries the zone id reported on an audio focus change, plus the user-data pointer exactly as
    /// the native callback delivers it.
    /// </summary>
    public class RscAudioFocusEventArgs : EventArgs
    {
        public int zone_id
        {
            get;
            internal set;
        }

        public IntPtr UserData
        {
            get;
            internal set;
        }
    }

    /// <summary>
    /// Values delivered by the max-resolution callback for one app; the setters are internal, so
    /// only this assembly fills them.
    /// </summary>
    public class RscMaxResolutionChangedEventArgs : EventArgs
    {
        public string AppId
        {
            get;
            internal set;
        }
        public int Width
        {
            get;
            internal set;
        }
        public int Height
        {
            get;
            internal set;
        }
        public int Framerate
        {
            get;
            internal set;
        }
    }

    /// <summary>
    /// result is normalized when the event is built, so any non-negative native result reads as 0
    /// and only negative codes pass through.
    /// </summary>
    public class RscBestQualityZoneSwitchedEventArgs : EventArgs
    {
        public int prev_zone_id
        {
            get;
            internal set;
        }

        public int cur_zone_id
        {
            get;
            internal set;
        }

        public int result
        {
            get;
            internal set;
        }

        public IntPtr UserData
        {
            get;
            internal set;
        }
    }

    /// <summary>
    /// Holds copies of a native zone's id and app id taken at construction, so an instance stays
    /// usable after the native zone list is freed.
    /// </summary>
    public class RscZone
    {
        private int zoneId;
        private string appId;

        /// <summary>
        /// Counts bytes up to the nul terminator, copies exactly that many, and decodes them as
        /// UTF-8. For the bytes 'h', 'i', 0 it copies 2 bytes and returns "hi". A zero pointer and
        /// an empty native string both give "".
        /// </summary>
        private static string PtrToStringUtf8(IntPtr ptr) // ptr is nul-terminated
        {
            if (ptr == IntPtr.Zero)
                return "";
            unsafe
            {
                int len = 0;
                while (Marshal.ReadByte(ptr, len) != 0)
                {
                    len++;
                }
                if (len == 0)
                    return "";
                byte[] array = new byte[len];
                Marshal.Copy(ptr, array, 0, len);
                return Encoding.UTF8.GetString(array);
            }
        }
        /// <summary>
        /// If the native id lookup fails, the constructor logs and returns early. The object still
        /// exists, with zoneId left at 0 and appId at null.
        /// </summary>
        internal RscZone(IntPtr zPtr)
        {
            int zId;
            int ret = Interop.RscCenter.rc_get_zone_id(zPtr, out zId);

            if (ret != 0)
            {
                Logger.Info("rc_get_zone_id Fails");
                return;
            }

            zoneId = zId;
            appId = PtrToStringUtf8(Interop.RscCenter.rc_zone_get_app_id(zPtr));

            Logger.Info("zone id: " + zoneId + ", app id : " + appId);

        }

        public int GetZoneId()
        {
            return zoneId;
        }

        public string GetAppId()
        {
            return appId;
        }
    }

    /// <summary>
    /// Gathers zone-to-app pairs in managed form and converts them to one native list on demand.
    /// Callers outside the assembly obtain it only through RscCenter.GetEmptyAppList, since the
    /// constructor is internal.
    /// </summary>
    public class RscAppList
    {
        private Dictionary<int, string> apps;
        private IntPtr appList;

        internal RscAppList()
        {
            apps = new Dictionary<int, string>();
            appList = IntPtr.Zero;
        }

        public void AddApp(int zoneId, string appId)
        {
            Logger.Info("zone id: " + zoneId + ", app id : " + appId);

            // Dictionary.Add throws ArgumentException when the zone id is already present, so each
            // zone maps to exactly one app.
            apps.Add(zoneId, appId);

            Logger.Info("zone id: " + zoneId + ", app id : " + appId + " done");
        }

        /// <summary>
        /// Once built, the native list is cached in appList and returned unchanged, so pairs added
        /// later are left out until FreeAppList clears it. Entries reach the native list in the
        /// dictionary's enumeration order.
        /// </summary>
        private IntPtr BuildAppList()
        {
            if (appList != IntPtr.Zero)
                return appList;

            appList = Interop.RscCenter.rc_app_list_create_new();

            foreach (KeyValuePair<int, string> app in apps)
            {
                Interop.RscCenter.rc_app_list_add(appList, app.Key, app.Value);
            }

            return appList;
        }

        internal IntPtr GetAppList()
        {
            return BuildAppList();
        }

        internal void FreeAppList()
        {
            if (appList == IntPtr.Zero)
                return;

            Interop.RscCenter.rc_app_list_free(appList);
            // Resetting to zero makes a second free a no-op and lets the next GetAppList rebuild
            // from the current pairs.
            appList = IntPtr.Zero;
        }
    }

    public class RscCenter
    {
        /// <summary>
        /// A null delegate maps to a zero pointer. Otherwise the pointer targets the delegate,
        /// which must stay referenced elsewhere for as long as native code may call it.
        /// </summary>
        internal static IntPtr DelegateToPtr(Delegate callback)
        {
            if (callback == null)
                return IntPtr.Zero;
            else
                return Marshal.GetFunctionPointerForDelegate(callback);
        }

        /// <summary>
        /// The single privilege that every public method here checks before touching native state.
        /// </summary>
        private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";

        public static int SetResourcePolicy(Interop.RscCenter.rc_rsc_policy_e policy)
        {
            Logger.Info("set resource policy " + policy.ToString());

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_set_resource_policy_internal(policy);

            Logger.Info("set resource policy " + policy.ToString() + " done");

            return ret;

        }

        public static RscAppList GetEmptyAppList()
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            return new RscAppList();
        }

        /// <summary>
        /// The native list is built just for this call and freed right after it, so the same
        /// appList can be passed again and will be rebuilt from its pairs. A null appList throws
        /// NullReferenceException.
        /// </summary>
        public static int SetResourcePolicy(Interop.RscCenter.rc_rsc_policy_e policy, RscAppList appList)
        {
            Logger.Info("set resource policy " + policy.ToString());

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            IntPtr rscAppList = appList.GetAppList();

            int ret = Interop.RscCenter.rc_set_resource_policy_app_zone_info(policy, rscAppList);

            appList.FreeAppList();

            Logger.Info("set resource policy " + policy.ToString() + " done");

            return ret;

        }

        public static int SetAudioFocus(int zone_id)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_set_audio_focus(zone_id);

            return ret;
        }

        /// <summary>
        /// Sends the id copied into zone, so a zone whose id lookup failed sends 0.
        /// </summary>
        public static int SetAudioFocus(RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_set_audio_focus(zone.GetZoneId());

            return ret;
        }

        public static int GetAudioFocus(out int zone_id)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_get_audio_focus(out zone_id);

            return ret;
        }

        /// <summary>
        /// Each native out-pointer goes through a pointer-sized block from AllocHGlobal: native
        /// code writes a handle into it, PtrToStructure reads it back, and the block is freed. The
        /// list handle is fetched once, then rc_get_next_zone is called until it returns non-zero,
        /// and each zone is copied into an RscZone along the way. The method returns null if
        /// fetching the list fails.
        /// </summary>
        public unsafe static List<RscZone> GetZoneList()
        {
            List<RscZone> zoneList = new List<RscZone>();
            IntPtr tempPtr = Marshal.AllocHGlobal(sizeof(IntPtr));
            IntPtr zonesPtr = Marshal.AllocHGlobal(sizeof(IntPtr));

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_get_multiview_zone_list(zonesPtr);

            if (ret != 0)
            {
                Logger.Info("Native Fails");
                Marshal.FreeHGlobal(zonesPtr);
                Marshal.FreeHGlobal(tempPtr);
                return null;
            }

            Marshal.FreeHGlobal(tempPtr);
            // tempPtr is reused: its original block is freed, and it now holds the native list
            // handle read out of zonesPtr.
            tempPtr = (IntPtr)Marshal.PtrToStructure(zonesPtr, typeof(IntPtr));
            Marshal.FreeHGlobal(zonesPtr);

            while (true)
            {
                IntPtr nextZPtr = Marshal.AllocHGlobal(sizeof(IntPtr));

                // Any non-zero result ends the walk, so a failure partway through returns the
                // zones gathered up to that point.
                if (Interop.RscCenter.rc_get_next_zone(tempPtr, nextZPtr) != 0)
                {
                    Marshal.FreeHGlobal(nextZPtr);
                    break;
                }

                RscZone tempZone = new RscZone((IntPtr)Marshal.PtrToStructure(nextZPtr, typeof(IntPtr)));
                Marshal.FreeHGlobal(nextZPtr);
                zoneList.Add(tempZone);
            }

            // The native list is freed only after the walk; the RscZone copies do not depend on
            // it.
            Interop.RscCenter.rc_free_zone_list(tempPtr);
            return zoneList;
        }

        public static int SetAppZoneInfo(string app_id, int zone_id)
        {
            Logger.Info("SetAppZoneInfo ::" + app_id);

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            Logger.Info("SetAppZoneInfo done ::" + app_id);

            int ret = Interop.RscCenter.rc_set_app_zone_info(app_id, zone_id);

            return ret;
        }

        public static int SetAppZoneInfo(string app_id, RscZone zone)
        {
            Logger.Info("SetAppZoneInfo ::" + app_id);

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            Logger.Info("SetAppZoneInfo done ::" + app_id);

            int ret = Interop.RscCenter.rc_set_app_zone_info(app_id, zone.GetZoneId());

            return ret;
        }

        public static int SetRemovableAppZoneInfo(string app_id, int zone_id)
        {
            Logger.Info("SetRemovableAppZoneInfo ::" + app_id);

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            Logger.Info("SetRemovableAppZoneInfo done ::" + app_id);

            int ret = Interop.RscCenter.rc_set_removable_app_zone_info(app_id, zone_id);

            return ret;
        }

        public static int ClearRemovableAppZoneInfo()
        {
            Logger.Info("ClearRemovableAppZoneInfo");

            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_clear_removable_app_zone_info();

            return ret;
        }

        public static int RemoveAppZoneInfo(string app_id, RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_remove_app_zone_info(app_id, zone.GetZoneId());

            return ret;
        }

        public static int SetPreAssignedAppZoneInfo(string app_id, RscZone zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_set_pre_assigned_app_zone_info(app_id, zone.GetZoneId());

            return ret;
        }

        /// <summary>
        /// As with the policy overload, the native list exists only for the duration of this call
        /// and is freed immediately afterwards.
        /// </summary>
        public static int SetPreAssignedAppList(RscAppList appList)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            IntPtr rscAppList = appList.GetAppList();

            int ret = Interop.RscCenter.rc_set_pre_assigned_app_list(rscAppList);

            appList.FreeAppList();

            return ret;
        }

        public static int SwitchBestQualityZone(RscZone cur_zone, RscZone next_zone)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_switch_best_quality_zone(cur_zone.GetZoneId(), next_zone.GetZoneId());

            // Any non-negative native result becomes 0 and negative codes pass through unchanged:
            // 3 returns 0, while -2 returns -2.
            return (ret >= 0) ? 0 : ret;
        }

        public static int RestoreBestQualityZone()
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_restore_best_quality_zone();

            return ret;
        }

        public static int NotifyLayoutState(Interop.RscCenter.RCLayoutState state)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            int ret = Interop.RscCenter.rc_notify_layout_state(state);

            return ret;
        }

        /// <summary>
        /// The static field keeps the registered delegate reachable while native code may call it,
        /// and gives StopAudioFocusRegister the same delegate to unregister.
        /// </summary>
        private static Interop.RscCenter.RscAudioFocusChangedCb RscAudioFocusEventListener;
        private static EventHandler<RscAudioFocusEventArgs> RscAudioFocusHandlers;

        /// <summary>
        /// Adding the first handler registers the native callback, and the removal that leaves the
        /// handler list empty unregisters it.
        /// </summary>
        public static event EventHandler<RscAudioFocusEventArgs> RscAudioFocusCb
        {
            add
            {

                if (RscAudioFocusHandlers == null)
                {
                    StartAudioFocusRegister();
                }
                RscAudioFocusHandlers += value;
            }
            remove
            {
                RscAudioFocusHandlers -= value;

                if (RscAudioFocusHandlers == null)
                {
                    StopAudioFocusRegister();
                }
            }
        }

        private static void StartAudioFocusRegister()
        {
            // A new listener is built for each registration cycle. It reads RscAudioFocusHandlers
            // each time it fires, so handlers added later receive events too, and the sender is
            // always null.
            RscAudioFocusEventListener = (zone_id, userData) =>
            {
                var eventArgs = new RscAudioFocusEventArgs
                {
                    zone_id = zone_id,
                    UserData = userData,
                };

                RscAudioFocusHandlers?.Invoke(null, eventArgs);
            };
            // Registration passes IntPtr.Zero as user data. Any failure is rethrown as a plain
            // Exception that carries only the original message.
            try
            {
                Interop.RscCenter.rc_register_audio_focus_changed_callback(RscCenter.DelegateToPtr(
                                                  RscAudioFocusEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        private static void StopAudioFocusRegister()
        {
            try
            {
                // Passing the pointer of the same stored listener identifies the callback that was
                // registered.
                Interop.RscCenter.rc_unregister_audio_focus_changed_callback(RscCenter.DelegateToPtr(
                                                   RscAudioFocusEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }


        private static Interop.RscCenter.RscBestQualityZoneSwitchedCb RscBestQualityZoneEventListener;
        private static EventHandler<RscBestQualityZoneSwitchedEventArgs> RscBestQualityZoneHandlers;

        public static event EventHandler<RscBestQualityZoneSwitchedEventArgs> RscBestQualityZoneCb
        {
            add
            {

                if (RscBestQualityZoneHandlers == null)
                {
                    StartBestQualityZoneRegister();
                }
                RscBestQualityZoneHandlers += value;
            }
            remove
            {
                RscBestQualityZoneHandlers -= value;

                if (RscBestQualityZoneHandlers == null)
                {
                    StopBestQualityZoneRegister();
                }
            }
        }

        private static void StartBestQualityZoneRegister()
        {
            // Follows the audio-focus pattern. The result is mapped as in SwitchBestQualityZone,
            // so a native 5 arrives as 0 and -1 arrives as -1.
            RscBestQualityZoneEventListener = (prev_zone_id, cur_zone_id, result, userData) =>
            {
                var eventArgs = new RscBestQualityZoneSwitchedEventArgs
                {
                    prev_zone_id = prev_zone_id,
                    cur_zone_id = cur_zone_id,
                    result = (result >= 0) ? 0 : result,
                    UserData = userData,
                };

                RscBestQualityZoneHandlers?.Invoke(null, eventArgs);
            };
            try
            {
                Interop.RscCenter.rc_register_best_quality_zone_switched_callback(RscCenter.DelegateToPtr(
                                                                  RscBestQualityZoneEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        private static void StopBestQualityZoneRegister()
        {
            try
            {
                Interop.RscCenter.rc_unregister_best_quality_zone_switched_callback(RscCenter.DelegateToPtr(
                                                                       RscBestQualityZoneEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Must be set through SetApplicationId before a handler is added to
        /// RscMaxResolutionChanged, because registration is made for this id.
        /// </summary>
        static string ApplicationId = string.Empty;

        public static void SetApplicationId(string AppId)
        {
            if (!PrivilegeUtil.IsAllowedStatic(PlatformPrivilege))
            {
                throw new MethodAccessException(PlatformPrivilege);
            }

            Logger.Info("Application Id (" + ApplicationId + " > " + AppId + " )");
            // Replaces the id without touching any active registration; unregistering later uses
            // whichever id is current at that time.
            ApplicationId = AppId;
        }

        private static Interop.RscCenter.RscMaxResolutionChangedCb RscMaxResolutionChangedEventListener;

        private static EventHandler<RscMaxResolutionChangedEventArgs> RscMaxResolutionChangedHandlers;

        public static event EventHandler<RscMaxResolutionChangedEventArgs> RscMaxResolutionChanged
        {
            add
            {
                // Without an application id, the handler is logged and dropped rather than stored,
                // so it will not be called even if the id is set later.
                if (string.IsNullOrEmpty(ApplicationId))
                {
                    Logger.Info("Application id is not set yet");
                    return;
                }

                if (RscMaxResolutionChangedHandlers == null)
                {
                    StartMaxResolutionChangedRegister();
                }
                RscMaxResolutionChangedHandlers += value;
            }
            remove
            {
                RscMaxResolutionChangedHandlers -= value;
                if (RscMaxResolutionChangedHandlers == null)
                {
                    StopMaxResolutionChangedRegister();
                }
            }
        }

        private static void StartMaxResolutionChangedRegister()
        {
            RscMaxResolutionChangedEventListener = (AppId, Width, Height, Framerate) =>
            {
                var eventArgs = new RscMaxResolutionChangedEventArgs
                {
                    AppId = AppId,
                    Width = Width,
                    Height = Height,
                    Framerate = Framerate,
                };

                RscMaxResolutionChangedHandlers?.Invoke(null, eventArgs);
            };

            try
            {
                // Binds the native callback to the ApplicationId current at the time the first
                // handler is added.
                Interop.RscCenter.rc_register_max_video_resolution_changed_callback(ApplicationId,
                        RscCenter.DelegateToPtr(RscMaxResolutionChangedEventListener), IntPtr.Zero);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        private static void StopMaxResolutionChangedRegister()
        {
            try
            {
                Interop.RscCenter.rc_unregister_max_video_resolution_changed_callback(ApplicationId,
                        RscCenter.DelegateToPtr(RscMaxResolutionChangedEventListener));
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
        /// <summary>
        /// Holds the Cynara session used for privilege checks. The single static instance is
        /// created on first use of PrivilegeUtil; if initialization fails there, the IOException
        /// from the static initializer reaches callers as TypeInitializationException.
        /// </summary>
        internal class PrivilegeUtil
        {
            string smackLabel;
            string uid;
            string clientSession;

            static PrivilegeUtil privUtil = new PrivilegeUtil();

            internal PrivilegeUtil()
            {
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    throw new IOException("Cynara initialization failed");
                }

                // The process reads its own security label from its proc attribute file; that
                // label, together with the uid from Cynara, identifies the client in every check.
                smackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                clientSession = "";
            }

            ~PrivilegeUtil()
            {
                // Ends the Cynara session when the instance is finalized.
                Cynara.CynaraFinish();
            }

            public bool IsAllowed(string privilegeName)
            {
                Logger.Info("IsAllowed " + privilegeName);

                // Only a check result of 2 counts as allowed; any other result returns false.
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilegeName)
                        != 2)
                {
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Every RscCenter privilege check goes through this one shared instance.
            /// </summary>
            public static bool IsAllowedStatic(string privilegeName)
            {
                return privUtil.IsAllowed(privilegeName);
            }
        };
    }
}
