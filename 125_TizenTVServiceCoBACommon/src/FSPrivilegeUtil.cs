/*
 * Runs a Cynara privilege check ahead of timing and watchdog work. Initialize captures the process
 * smack label, uid and client session once and starts Cynara. PrivilegeChecker is called first by
 * CheckTime, CheckDeadlock and FSTimeoutCall.Run, and rebuilds a CynaraTrace from those cached
 * values on each call. Finish ends Cynara. On TizenLite every step is skipped.
 */
using System;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Service.CoBA.Common
{
    internal class FSPrivilegeUtil
    {
        /// <summary>
        /// Set only by a completed Initialize. PrivilegeChecker does nothing until it is set, and
        /// Finish calls CynaraFinish only while it is set.
        /// </summary>
        private static bool initialized = false;
        private static string smackLabel;
        private static string uid;
        private static string clientSession = "";
        
        public static void Initialize()
        {
            if (FSSystemProperty.IsTizenLite)
            {
                return;
            }
            
            CynaraTrace ct = new CynaraTrace();
            smackLabel = ct.SmackLabel;
            uid = ct.UID;
            ct.GenerateClient();
            clientSession = ct.ClientSession;
            ct.CynaraStart();
            initialized = true;
        }
        
        public static void Finish()
        {
            if (initialized == true)
            {
                Cynara.CynaraFinish();
            }
            initialized = false;
        }

        public static void PrivilegeChecker()
        {
            if (FSSystemProperty.IsTizenLite == true)
            {
                return;
            }
            
            if (initialized == false)
            {
                return;
            }

            // Any failure is logged at debug level and swallowed, so callers continue whatever the
            // result of the check.
            try
            {
                CynaraTrace ct = new CynaraTrace();
                ct.SmackLabel = smackLabel;
                ct.UID = uid;
                ct.GenerateClient();
                ct.ClientSession = clientSession;
                ct.ApiFeature = "tizen.org/privilege";
                ct.CynaraCheck();
            }
            catch (ObjectDisposedException e)
            {
                FSLogger.DebugC("Privilege Checker Fail %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message);
            }
            catch (Exception e)
            {
                FSLogger.DebugC("Privilege Checker Fail %s1", 9999999, 9999999, 9999999, 9999999, 9999999, e.Message);
            }
            
        }

    }
}
