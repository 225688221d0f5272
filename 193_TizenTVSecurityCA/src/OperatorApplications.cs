/*
 * Wraps native calls for operator applications: launching one by type, and reading its URL and
 * whether it must be connected. Each native call receives the application type enum cast to int.
 * GetApplicationInfo copies the native strings into a managed Info before it asks native code to
 * free them. A Cynara privilege check in the static constructor guards every use of the type.
 */
using System.Runtime.InteropServices;
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Security.CA
{
    public class OperatorApplications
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
        /// The numeric order matters. EUNDEFINED_OPERATOR_APP is 0 and ECHANNELLIST_APP is 5, and
        /// these ints go straight to native code, so inserting a member shifts every later value.
        /// </summary>
        public enum OperatorAppType
        {
            EUNDEFINED_OPERATOR_APP,
            EDEFAULT_APP,
            ESOURCE_APP,
            ERICHUI_APP,
            EGUIDE_APP,
            ECHANNELLIST_APP
        };

        /// <summary>
        /// Managed copy of the native application info. It stays valid after the native buffer is
        /// released.
        /// </summary>
        public class Info
        {
            public string applicationURL;
            public bool mustBeConnected;
        }

        static OperatorApplications()
        {
            CAPrivilegeCheck priv_check = new CAPrivilegeCheck();
        }

        public void TryLaunchOperatorApplication(OperatorAppType type)
        {
            Log.Info(Globals.LogTag, "TryLaunchOperatorApplication launching application type: " + type);
            // The method returns nothing, so the caller learns nothing here about whether the
            // launch happened.
            Interop.Internal.ca_op_app_try_launch((int)type);
        }

        public unsafe Info GetApplicationInfo(OperatorAppType type)
        {
            Info info = new Info ();
            Interop.OperatorApplicationsInfo c_operator_application_info = new Interop.OperatorApplicationsInfo ();
            Interop.Internal.ca_op_app_get_info((int)type, out c_operator_application_info);
            // The URL is copied to a managed string before the release call below, because that
            // call frees the native buffer it points into.
            info.applicationURL = Marshal.PtrToStringAnsi((IntPtr)(c_operator_application_info.applicationURL));
            info.mustBeConnected = c_operator_application_info.mustBeConnected;
            Interop.Internal.ca_op_app_release_info_mem(c_operator_application_info);
            Log.Info(Globals.LogTag, "GetApplicationInfo returning URL: " + info.applicationURL);
            Log.Info(Globals.LogTag, "GetApplicationInfo returning connected: " + info.mustBeConnected);
            return info;
        }
    }
}
