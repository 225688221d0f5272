using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// Class that provides DisplayManager API.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class DDDisplay
    {
        /// <summary>
        /// This is the same privilege string that RscManager checks.
        /// </summary>
        private static string PlatformPrivilege = "http://tizen.org/privilege/internal/default/platform";

        /// <summary>
        /// Gets the number of currently available display devices.
        /// </summary>
        /// <returns>The number of currently available display devices.</returns>
        ///
        /// <since_tizen> 4 </since_tizen>
        public static int DisplayGetCount()
        {
            // The count is fixed at 1; the privilege check below can throw, but it never changes
            // the value returned.
            int count = 1;

            if (PrivilegeUtil.IsAllowedStatic(PlatformPrivilege) == false) throw new MethodAccessException(PlatformPrivilege);

            return count;
        }

        /// <summary>
        /// This is a separate copy of the access-control helper with its own static session, so
        /// this class and RscManager each open their own connection.
        /// </summary>
        internal class PrivilegeUtil
        {

            private string smackLabel;
            private string uid;
            private string clientSession;

            /// <summary>
            /// If the access-control service fails to start, the first call to DisplayGetCount
            /// throws TypeInitializationException.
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

            ~PrivilegeUtil()
            {
                /* Close the connection to the cynara service */
                Cynara.CynaraFinish();
            }

            /// <summary>
            /// Only an explicit allowed result returns true.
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
