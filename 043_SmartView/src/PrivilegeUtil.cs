/*
 * Wraps Cynara access checks for the current process. The constructor initialises Cynara and reads
 * the process's own SMACK label and its uid. PrivilegeChecker then asks Cynara whether that label
 * and uid hold one fixed platform privilege, and the finalizer ends the Cynara session.
 */
using System;
using System.IO;

using Tizen.TV.Security.Privilege;
using Tizen;

namespace SmartView
{
    internal class PrivilegeUtil
    {

        private const string LogTag = "smartviewsdk-api";

        private string clientSession = "";
        private string smackLabel;
        private string uid;

        internal PrivilegeUtil()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Log.Info(LogTag, "Cynara Initialization Fail");
                throw new Exception("Cynara Initialization Fail");
            }
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
        }

        ~PrivilegeUtil()
        {
            Cynara.CynaraFinish();
        }

        internal void PrivilegeChecker()
        {
            try
            {
                const string privilege = "http://tizen.org/privilege/internal/default/platform";
                // Any result other than 2 is treated as denial and raised as a
                // MethodAccessException carrying the privilege name.
                if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) != 2)
                {
                    throw new MethodAccessException(privilege);

                }
            }
            catch (ObjectDisposedException ex)
            {
                throw new Exception("Cynara Initialization Fail", ex);
            }
        }
    }
}
