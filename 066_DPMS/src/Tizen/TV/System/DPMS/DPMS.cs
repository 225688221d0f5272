/*
 * Gates a native DPMS call behind a Cynara privilege check run once in the static constructor;
 * GoToDPMS forwards the wake-up source unchanged.
 */
using System;
using System.Security;
using Tizen.TV.Security;
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.System.DPMS
{
    public class DpmsAPI
    {
        static DpmsAPI()
        {
            string SmackLabel;
            string uid;

            string privilege = "http://tizen.org/privilege/internal/default/platform";

            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }

            try
            {
                // The process's own Smack label serves as the client identity for the check.
                SmackLabel = global::System.IO.File.ReadAllText("/proc/self/attr/current");
                uid = Cynara.GetUid();
                // Any result other than 2 denies access; the exception surfaces as
                // TypeInitializationException on first use of DpmsAPI.
                if (Cynara.CynaraCheck(SmackLabel, "", uid, privilege) != 2)
                {
                    throw new MethodAccessException(privilege);
                }
            }
            finally
            {
                // Releases Cynara whether the check passes or throws.
                Cynara.CynaraFinish();
            }
        }

		~DpmsAPI()
		{
		}

        public static int GoToDPMS(int nWakeUpSource)
        {
            int ret = Interop.DPMSAPIs.ep_goto_dpms(nWakeUpSource);
            return ret;
        }
    }

    public class DpmsUtil
    {
        public static string LogTag = "ep-power-manager-interface-api-cs";
    }
}
