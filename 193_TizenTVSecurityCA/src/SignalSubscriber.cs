/*
 * Registers a managed callback with native code for CA signals, then subscribes or unsubscribes it
 * per signal type, profile and screen. The constructor checks the Cynara privilege, turns the
 * delegate into a function pointer and creates a native handle. Subscribe and Unsubscribe then act
 * on that handle. Dispose, which the finalizer also runs, releases the handle once and zeroes it,
 * after which both methods throw.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Tizen.TV.Security.Privilege;
using TVService = Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Security.CA
{
    public class SignalSubscriber
    {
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
                    Tizen.Log.Info(Globals.LogTag, "Failed to initialize Cynara API : Failed to perform privilege check");
                    throw;
                }
                return;
            }
        }

        /// <summary>
        /// Cast to int for the native calls, so PIN_REPLY_TO_PIN_CMD is 0 and each member's
        /// position is its code. Adding a member in the middle shifts all later codes.
        /// </summary>
        public enum SignalType
        {

            PIN_REPLY_TO_PIN_CMD,

            READY_STATUS_CHANGED,

            UGRADE_STATUS_CHANGE,

            OPERATOR_PROFILE_STATUS_CHANGE,

            SAS_STATUS_CHANGE,

            CAM_MONITOR_STATUS,

            CHECK_PARENTAL_RATING_HANDLERS,

            RECORD_STOP_REQUEST,

            TIMESHIFT_STOP_REQUEST,

            PLAYBACK_STOP_REQUEST,

            APPMMI_MESSAGE,

            TUNE_ACK_SERVICE_CHANGE_ALLOWED,

            TUNE_ACK_SERVICE_CHANGE_NOT_ALLOWED,

            TUNE_ACK_SOURCE_CHANGE_ALLOWED,

            TUNE_ACK_SOURCE_CHANGE_NOT_ALLOWED,

            OPERATOR_APPLICATIONS_STATUS_CHANGED,

            PRE_START_RECORDING,

            PRE_START_PLAYBACK,

            STOP_RECORDING,

            TRICKMODE_INFO_UPDATE,

            PRE_START_THUMBNAIL,

            PLAYBACK_ERROR,

            THUMBNAIL_ERROR,

            SAC_STATUS_CHANGE,
            SIGNALID_OPERATOR_DL_ACTIVATE_SERVICE,
            SIGNALID_OPERATOR_DL_REMOVE_SERVICE,
        };

        /// <summary>
        /// Native code calls this through a function pointer, so the parameter list and int return
        /// form the native callback signature.
        /// </summary>
        public delegate int SignalCallback
            (
                SignalType signal_type,
                TVService.Types.Profile profile,
                UInt16 screenId,
                TVService.Types.SignalData signal_data,
                IntPtr user_data
            );

        /// <summary>
        /// Kept so the delegate stays reachable while native code holds its function pointer. The
        /// marshaled pointer alone does not keep the delegate alive.
        /// </summary>
        private SignalCallback callback;

        IntPtr native_handle;

        public SignalSubscriber(SignalCallback callback)
        {
            // The check runs for every new subscriber, before any native handle is created, so a
            // denied app never reaches ca_sig_sub_create.
            CAPrivilegeCheck priv_check = new CAPrivilegeCheck();
            this.callback = callback;
            native_handle = Interop.Internal.ca_sig_sub_create(Marshal.GetFunctionPointerForDelegate<SignalCallback>(callback));
            Log.Info(Globals.LogTag, "Registered signal subscriber");
        }

        /// <summary>
        /// Runs Dispose if the owner never did, so the native handle is released when the object is
        /// collected.
        /// </summary>
        ~SignalSubscriber()
        {
            Dispose();
            Log.Info(Globals.LogTag, "Deregistered signal subscriber");
        }

        public void Dispose()
        {
            // Zeroing the handle makes a second Dispose, such as the finalizer's after an explicit
            // call, skip the native release.
            if (native_handle != IntPtr.Zero) {
                Interop.Internal.ca_sig_sub_release(native_handle);
                native_handle = IntPtr.Zero;
            }
            callback = null;
        }

        /// <summary>
        /// The defaults target the single profile and screen 0. user_data is passed to native code
        /// unchanged.
        /// </summary>
        public bool Subscribe(SignalType type, IntPtr user_data, TVService.Types.Profile profile = TVService.Types.Profile.PROFILE_SINGLE, UInt16 screenId=0)
        {
            // A zero handle means the subscriber was disposed or creation returned zero, so the
            // call throws instead of reaching native code.
            if (native_handle == IntPtr.Zero) {
                throw new Exception("Signal subscriber not initialized");
            }
            return Interop.Internal.ca_sig_subscribe(native_handle, (int)type, user_data, (int)profile, screenId);
        }

        public bool Unsubscribe(SignalType type, TVService.Types.Profile profile = TVService.Types.Profile.PROFILE_SINGLE, UInt16 screenId = 0)
        {
            // Same guard as Subscribe. After Dispose, unsubscribing throws instead of returning
            // false.
            if (native_handle == IntPtr.Zero) {
                throw new Exception("Signal subscriber not initialized");
            }
            return Interop.Internal.ca_sig_unsubscribe(native_handle, (int)type, (int)profile, screenId);
        }
    }
}
