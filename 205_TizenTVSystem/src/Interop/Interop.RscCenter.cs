/*
 * Declares the native resource-center calls as P/Invoke entry points, together with the enums and
 * callback delegate types they take. Handles such as zones, zone lists and app lists are passed as
 * IntPtr and are built and freed only through these calls. Callbacks are handed over as raw
 * function pointers, so the managed delegate behind each pointer must stay referenced for as long
 * as it is registered, or the native side may call into a collected delegate.
 */
using System;
using System.Runtime.InteropServices;

public static partial class Interop
{
    /// <summary>
    /// The resource center: multi-view zones, the apps placed in them, audio focus and the
    /// best-quality zone. Calls return 0 on success, otherwise a negative error value.
    /// </summary>
    public static partial class RscCenter
    {
        /// <summary>
        /// How the resource center shares the device's resources between apps.
        /// </summary>
        public enum rc_rsc_policy_e
        {
            /// <summary>
            /// No sharing policy between apps.
            /// </summary>
            RC_RSC_POLICY_NONE = 0,
            /// <summary>
            /// The policy that places apps in multi-view zones.
            /// </summary>
            RC_RSC_POLICY_MULTIVIEW,
        }

        /// <summary>
        /// The state of a multi-view layout change that the caller reports.
        /// </summary>
        public enum RCLayoutState
        {
            /// <summary>
            /// Reported before the layout change begins.
            /// </summary>
            RSC_LAYOUT_START = 0,
            /// <summary>
            /// Reported once the layout change is finished.
            /// </summary>
            RSC_LAYOUT_DONE,
        }

        /// <summary>
        /// Cdecl matches the native calling convention; the zone id is the one that now has audio
        /// focus.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void RscAudioFocusChangedCb(int zone_id, IntPtr userData);

        /// <summary>
        /// Carries both zone ids and a result value for the switch.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void RscBestQualityZoneSwitchedCb(int prev_zone_id, int cur_zone_id, int result, IntPtr userData);

        /// <summary>
        /// Unlike the other two, this callback gets no user data, only the app id and its new
        /// limits.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void RscMaxResolutionChangedCb(string appId, int width, int height, int framerate);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_get_zone_id")]
        internal static extern int rc_get_zone_id(IntPtr zone, out int zoneId);

        /// <summary>
        /// Returns a pointer to native text, not a marshalled string; it must be read with a
        /// Marshal string conversion.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_zone_get_app_id")]
        internal static extern IntPtr rc_zone_get_app_id(IntPtr zone);

        /// <summary>
        /// An app list is made here, filled with rc_app_list_add, passed to a policy or
        /// pre-assignment call, and released with rc_app_list_free.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_app_list_create_new")]
        internal static extern IntPtr rc_app_list_create_new();

        /// <summary>
        /// Each call adds one app id with the zone it belongs to.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_app_list_add")]
        internal static extern int rc_app_list_add(IntPtr appList, int zoneId, string appId);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_app_list_free")]
        internal static extern void rc_app_list_free(IntPtr appList);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_resource_policy_internal")]
        internal static extern int rc_set_resource_policy_internal(rc_rsc_policy_e policy);

        /// <summary>
        /// Sets the policy together with an app list, unlike rc_set_resource_policy_internal, which
        /// sets the policy alone.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_resource_policy_app_zone_info")]
        internal static extern int rc_set_resource_policy_app_zone_info(rc_rsc_policy_e policy, IntPtr appList);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_audio_focus")]
        internal static extern int rc_set_audio_focus(int zoneId);

        /// <summary>
        /// The zone that holds audio focus is written to zoneId.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_get_audio_focus")]
        internal static extern int rc_get_audio_focus(out int zoneId);

        /// <summary>Writes the zone list handle where zoneList points.</summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_get_multiview_zone_list")]
        internal static extern int rc_get_multiview_zone_list(IntPtr zoneList);

        /// <summary>Writes the next zone handle where zone points; nonzero when no zone is left.</summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_get_next_zone")]
        internal static extern int rc_get_next_zone(IntPtr zoneList, IntPtr zone);

        /// <summary>
        /// Releases the list obtained from rc_get_multiview_zone_list; zone handles from it should
        /// not be used afterwards.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_free_zone_list")]
        internal static extern void rc_free_zone_list(IntPtr zoneList);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_app_zone_info")]
        internal static extern int rc_set_app_zone_info(string appId, int zoneId);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_removable_app_zone_info")]
        internal static extern int rc_set_removable_app_zone_info(string appId, int zoneId);

        /// <summary>
        /// Takes no arguments, so it clears every entry set by rc_set_removable_app_zone_info at
        /// once.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_clear_removable_app_zone_info")]
        internal static extern int rc_clear_removable_app_zone_info();

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_remove_app_zone_info")]
        internal static extern int rc_remove_app_zone_info(string appId, int zoneId);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_pre_assigned_app_zone_info")]
        internal static extern int rc_set_pre_assigned_app_zone_info(string appId, int zoneId);

        /// <summary>
        /// Takes an app list built with rc_app_list_create_new and rc_app_list_add.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_set_pre_assigned_app_list")]
        internal static extern int rc_set_pre_assigned_app_list(IntPtr appList);

        /// <summary>
        /// The outcome is also delivered to a callback registered with
        /// rc_register_best_quality_zone_switched_callback.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_switch_best_quality_zone")]
        internal static extern int rc_switch_best_quality_zone(int curZoneId, int nextZoneId);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_restore_best_quality_zone")]
        internal static extern int rc_restore_best_quality_zone();

        /// <summary>
        /// A layout change is reported as RSC_LAYOUT_START followed by RSC_LAYOUT_DONE.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_notify_layout_state")]
        internal static extern int rc_notify_layout_state(RCLayoutState state);

        /// <summary>
        /// The pointer comes from a RscAudioFocusChangedCb delegate, and userData is passed back
        /// unchanged on each call.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_register_audio_focus_changed_callback")]
        internal static extern int rc_register_audio_focus_changed_callback(IntPtr callback, IntPtr userData);

        /// <summary>
        /// Unregistering takes the same function pointer that was registered, so the pointer or its
        /// delegate must be kept.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_unregister_audio_focus_changed_callback")]
        internal static extern int rc_unregister_audio_focus_changed_callback(IntPtr callback);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_register_best_quality_zone_switched_callback")]
        internal static extern int rc_register_best_quality_zone_switched_callback(IntPtr callback, IntPtr userData);

        [DllImport(Libraries.RscCenter, EntryPoint = "rc_unregister_best_quality_zone_switched_callback")]
        internal static extern int rc_unregister_best_quality_zone_switched_callback(IntPtr callback);

        /// <summary>
        /// Registered per app id; the pointer comes from a RscMaxResolutionChangedCb delegate.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_register_max_video_resolution_changed_callback")]
        internal static extern int rc_register_max_video_resolution_changed_callback(string appId, IntPtr callback, IntPtr userData);

        /// <summary>
        /// Both the app id and the pointer must match the earlier registration.
        /// </summary>
        [DllImport(Libraries.RscCenter, EntryPoint = "rc_unregister_max_video_resolution_changed_callback")]
        internal static extern int rc_unregister_max_video_resolution_changed_callback(string appId, IntPtr callback);
    }
}
