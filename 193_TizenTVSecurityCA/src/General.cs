/*
 * Exposes one native call, an ask-release request, behind the same Cynara privilege check the
 * other CA classes use. The static constructor runs the check once, when the type is first used,
 * so a denial leaves General unusable from then on.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Security.CA
{
    public class General
    {
        /// <summary>
        /// Same check as the other CA classes: it reads the process label, asks Cynara for the
        /// internal platform privilege, and throws MethodAccessException if access is denied.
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
                    Tizen.Log.Info(Globals.LogTag, "Failed to initialize Cynara API : Failed to perform privilege check");
                    throw;
                }
                return;
            }
        }

        static General()
        {
            CAPrivilegeCheck priv_check = new CAPrivilegeCheck();
        }

        /// <summary>
        /// Returns the native result unchanged after logging it. Nothing here checks the result or
        /// retries the call.
        /// </summary>
        public bool SendAskRelease()
        {
            bool ret = Interop.Internal.ca_general_send_ask_release();
            Log.Info(Globals.LogTag, "SendAskRelease returning: " + ret);
            return ret;
        }
    }
}
