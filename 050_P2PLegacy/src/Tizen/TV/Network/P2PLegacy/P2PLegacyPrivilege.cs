using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Network.P2PLegacy
{
    /// <summary>
    /// Class for checking app's privileges.
    /// </summary>
    internal class P2PLegacyPrivilege
    {
        /// <summary>
        /// Check if the privilege is allowed for the app
        /// </summary>
        /// <param name="privilegeName">Privilege name</param>
        /// <returns>Returns true if allowed, otherwise, false</returns>
        internal static bool IsAllowed(string privilegeName)
        {
            // A Cynara session is opened and closed on each call; nothing is kept between checks.
            if (Cynara.CynaraInitialize(false) != 0)
                throw new global::System.Exception("Cynara Initialization Fail");
            // The process's own SMACK label identifies the app to Cynara.
            string smackLabel = File.ReadAllText("/proc/self/attr/current");
            string userId = Cynara.GetUid();
            string privilege = "";

            int ret = Cynara.CynaraCheck(smackLabel, privilege, userId, privilegeName);

            Cynara.CynaraFinish();

            // Only a return of 2 counts as allowed. Any other value, including error codes, is
            // treated as a denial.
            if (2 != ret)
            {
                Tizen.Log.Error(Globals.LogTag, "CynaraCheck denied (return value:" + ret + " /smakeLabel:" + smackLabel + " /privilege name:" + privilegeName +")");
                return false;
            }

            return true;
        }
    }
}
