/*
 * Checks that the running process holds one fixed platform privilege, using Cynara. The
 * constructor initializes Cynara, then reads the process's security label from
 * /proc/self/attr/current and the user id, and keeps both for later checks. Check sends that
 * label, an empty session and the uid to Cynara, and throws MethodAccessException unless access is
 * granted. CynaraFinish releases Cynara.
 */
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Broadcast.TVService.Core
{
    class Privilege
    {
        /// <summary>
        /// Only this CynaraCheck result counts as granted; any other value is treated as a denial.
        /// </summary>
        private const int CynaraAccessAllowed = 2;

        private string smackLabel;
        private string uid;
        private string clientSession;

        internal Privilege()
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Logger.Error("Cynara initialization fail");
                throw new global::System.Exception("Cynara initialization fail");
            }

            smackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            clientSession = "";
        }

        ~Privilege()
        {
        }

        internal void CynaraFinish()
        {
            Cynara.CynaraFinish();
        }

        internal void Check()
        {
            try
            {
                if (CynaraAccessAllowed == Cynara.CynaraCheck(smackLabel, clientSession, uid, "http://tizen.org/privilege/internal/default/platform"))
                {
                }
                else
                {
                    Logger.Error("CynaraCheck fail");
                    throw new global::System.MethodAccessException("http://tizen.org/privilege/internal/default/platform");
                }
            }
            catch (global::System.ObjectDisposedException ex)
            {
                // An ObjectDisposedException during the check is reported as an initialization
                // failure, with the original exception kept as the inner exception.
                throw new global::System.Exception("Cynara Initialization Fail", ex);
            }
        }
    }
}
