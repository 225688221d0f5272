/*
 * Declares the native resource-manager calls as P/Invoke entry points, using the enums and
 * structures of Tizen.TV.System.RscMgr. The conflict accessors read one field each from a conflict
 * handle. Resource lists are obtained by category, walked with get_first and get_next, read with
 * the rm_resource_get calls, and released with rm_free_resource_list. State-change subscriptions
 * take a managed delegate, while the conflict subscription takes a raw function pointer.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.RscMgr;

public static partial class Interop
{
    /// <summary>
    /// The resource manager: resource conflicts, resource states and the resource lists of a
    /// category. Calls return 0 on success, otherwise a negative error value.
    /// </summary>
    internal static partial class RscManager
    {
        /// <summary>
        /// Each rm_conflict_get accessor returns a single value read from the conflict handle rsc.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_category_id")]
        internal static extern int rm_conflict_get_category_id(IntPtr rsc);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_device_id")]
        internal static extern int rm_conflict_get_device_id(IntPtr rsc);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_consumer_id")]
        internal static extern int rm_conflict_get_consumer_id(IntPtr rsc);

        /// <summary>
        /// The multi-view zone of the app that holds the resource.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_multiview_zone_id_consumer")]
        internal static extern int rm_conflict_get_multiview_zone_id_consumer(IntPtr rsc);

        /// <summary>
        /// The multi-view zone of the app that asks for the resource.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_multiview_zone_id_requester")]
        internal static extern int rm_conflict_get_multiview_zone_id_requester(IntPtr rsc);

        /// <summary>Returns a string that the resource manager keeps; the caller does not free it.</summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_conflict_get_app_id")]
        internal static extern IntPtr rm_conflict_get_app_id(IntPtr rsc);

        /// <summary>
        /// The state of one device id is written to state.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_get_resource_state")]
        internal static extern int rm_get_resource_state(int deviceId, out RmResourceState state);

        /// <summary>
        /// The delegate is marshalled to a function pointer for the call; it must stay referenced
        /// until unsubscribed.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_subscribe_resource_state_change")]
        internal static extern int rm_subscribe_resource_state_change(RmRscCategory category, Tizen.TV.System.RscMgr.RscManager.StateChangeCb callback, IntPtr userData);

        /// <summary>
        /// Must be given the same category and delegate as the subscription.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_unsubscribe_resource_state_change")]
        internal static extern int rm_unsubscribe_resource_state_change(RmRscCategory category, Tizen.TV.System.RscMgr.RscManager.StateChangeCb callback);

        /// <summary>
        /// The rm_rsc_state_get accessors read fields from a state handle.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_rsc_state_get_category")]
        internal static extern int rm_rsc_state_get_category(IntPtr state);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_rsc_state_get_device_id")]
        internal static extern int rm_rsc_state_get_device_id(IntPtr state);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_rsc_state_get_state")]
        internal static extern int rm_rsc_state_get_state(IntPtr state);

        /// <summary>
        /// A list of all resources in the category is written to list; it must be released with
        /// rm_free_resource_list.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_get_resource_list")]
        internal static extern int rm_get_resource_list(RmRscCategory category, out IntPtr list);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_free_resource_list")]
        internal static extern void rm_free_resource_list(IntPtr list);

        /// <summary>Returns the list moved to its next resource, or IntPtr.Zero at the end.</summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_list_get_next")]
        internal static extern IntPtr rm_resource_list_get_next(IntPtr list);

        /// <summary>
        /// Used to move to the first resource before reading it and stepping with
        /// rm_resource_list_get_next.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_list_get_first")]
        internal static extern IntPtr rm_resource_list_get_first(IntPtr list);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_get_id")]
        internal static extern int rm_resource_get_id(IntPtr resource);

        /// <summary>
        /// The resolution is returned as an RmResolution value.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_get_max_resolution")]
        internal static extern RmResolution rm_resource_get_max_resolution(IntPtr resource);

        /// <summary>
        /// I1 marshals the one-byte native bool; without it the default managed bool marshalling
        /// expects four bytes.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_support_overlay")]
        [return: MarshalAs(UnmanagedType.I1)]
        internal static extern bool rm_resource_support_overlay(IntPtr resource);

        [DllImport(Libraries.RscManager, EntryPoint = "rm_resource_get_max_sampling_format")]
        internal static extern RmSamplingFormat rm_resource_get_max_sampling_format(IntPtr resource);

        /// <summary>
        /// callback is a raw function pointer whose delegate must stay referenced while subscribed;
        /// userData is passed back to it.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_subscribe_resource_conflict_event")]
        internal static extern int rm_subscribe_resource_conflict_event(IntPtr callback, IntPtr userData);

        /// <summary>
        /// Must be given the same pointer that was subscribed.
        /// </summary>
        [DllImport(Libraries.RscManager, EntryPoint = "rm_unsubscribe_resource_conflict_event")]
        internal static extern int rm_unsubscribe_resource_conflict_event(IntPtr callback);
    }
}
