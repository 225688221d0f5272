/*
 * Asks Cynara whether the running process, identified by its /proc security label and user id,
 * holds a named privilege; only result 2 counts as allowed, and denials are logged.
 */
using System;
using System.IO;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Network.Bluetooth
{
    internal class BluetoothPrivilege
    {
        const string LogTag = "Tizen.TV.Network.Bluetooth";
        const int CynaraAccessAllowed = 2;

        internal static bool IsAllowed(string privilegeName)
        {
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            string smackLabel = File.ReadAllText("/proc/self/attr/current");
            string uid = Cynara.GetUid();
            string session = "";
            int ret = Cynara.CynaraCheck(smackLabel, session, uid, privilegeName);
            // Finished before the result is examined, so both the allowed and the denied return
            // leave Cynara released.
            Cynara.CynaraFinish();
            if (ret != CynaraAccessAllowed)
            {
                Log.Error(LogTag, "CynaraCheck denied (return value:" + ret +
                        " /smakeLabel:" + smackLabel +
                        " /privilege name:" + privilegeName + ")");
                return false;
            }

            return true;
        }
    }
}
