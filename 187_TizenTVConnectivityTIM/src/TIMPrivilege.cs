/*
 * Checks through Cynara that the calling process holds each of six platform privileges, and throws
 * on the first one that is denied.
 */
using System;
using System.Runtime.CompilerServices;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Connectivity.TIM
{
    class TIMPrivilege
    {
        private static readonly string[] m_PrivilegeNames =
        {
            "http://tizen.org/privilege/internal/default/platform",
            "http://tizen.org/privilege/wifidirect",
            "http://tizen.org/privilege/network.get",
            "http://tizen.org/privilege/network.set",
            "http://tizen.org/privilege/bluetooth" ,
            "http://tizen.org/privilege/bluetooth.admin"
        };

        internal static void IsAllowed()
        {
            try
            {
                // A nonzero result from initialization throws a plain Exception before any
                // privilege is checked.
                if (Cynara.CynaraInitialize(false) != 0)
                {
                    throw new Exception("Cynara Initialization Fail");
                }

                // The process's Smack label is read from procfs and passed as the client identity
                // in every check.
                string smackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");

                string uid = Cynara.GetUid();
                string session = "";

                foreach (string PrivilegeName in m_PrivilegeNames)
                {
                    int result = Cynara.CynaraCheck(smackLabel, session, uid, PrivilegeName);
                    // Only a result of 2 counts as allowed. Any other value is logged and throws
                    // MethodAccessException carrying the privilege name, so the remaining
                    // privileges are not checked.
                    if (result != 2)
                    {
                        Log.Error(Definition.LogTag, "CynaraCheck denied (return value:" + result + " /smakeLabel:" + smackLabel + " /privilege name:" + PrivilegeName + ")");
                        throw new MethodAccessException(PrivilegeName);
                    }
                }
            }
            finally
            {
                // Runs on every path, including when initialization itself failed.
                Cynara.CynaraFinish();
            }
        }
    }
}
