/*
 * Checks through Cynara whether the current process holds a named privilege. The process is
 * identified by the SMACK label read from /proc/self/attr/current and by Cynara's uid. A failed
 * initialization throws an exception. A check result other than 2, or an ObjectDisposedException,
 * gives false.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;
using Log = Tizen.Log;

namespace Tizen.TV.Service.UtteranceRecommender
{
    internal class PrivilegeChecker
    {
        private const string logTag = "UTTERANCE-API";

        internal static bool IsAllowed(string privilegeName)
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                Log.Info(logTag, "Cynara Initialization Fail");
                throw new Exception("Cynara Initialization Fail");
            }

            string clientSmacklabel;
            string userClientUid;
            // The client session argument is passed as an empty string.
            string file = "";

            clientSmacklabel = File.ReadAllText("/proc/self/attr/current");
            userClientUid = Cynara.GetUid();

            Log.Info(logTag, "Cynara initialized");
            try
            {
                int ret = Cynara.CynaraCheck(clientSmacklabel, file, userClientUid, privilegeName);
                // Cynara is finished before the result is examined, so both the allowed path and
                // the denied path release it.
                Cynara.CynaraFinish();

                // Only a return value of exactly 2 counts as granted.
                if (ret != 2)
                {
                    Log.Info(logTag, "CynaraCheck denied (return value:" + ret + " /smakeLabel:" + clientSmacklabel + " /privilege name:" + privilegeName + ")");
                    return false;
                }
            }
            catch (ObjectDisposedException exception)
            {
                Log.Info(logTag, " error case : " + exception.ToString());
                return false;
            }

            return true;
        }
    }
}
