// Stand-in for the platform's privilege checker (Cynara). Every privilege is granted to the
// running process, except those that the run's settings deny:
//   cynara.denied=<privilege>[,<privilege>...]
using System;
using System.Runtime.InteropServices;
using StubHost;

namespace Tizen.TV.Security.Privilege
{
    public static class Cynara
    {
        public enum ErrorCode
        {
            CYNARA_API_SUCCESS = 0,
            CYNARA_API_ACCESS_ALLOWED = 2,
        }

        public const int CYNARA_API_ACCESS_DENIED = 1;
        public const int CYNARA_API_ACCESS_ALLOWED = 2;

        [DllImport("libc", EntryPoint = "getuid")]
        static extern uint getuid();

        public static int CynaraInitialize(bool cache)
        {
            return (int)ErrorCode.CYNARA_API_SUCCESS;
        }

        public static int CynaraFinish()
        {
            return (int)ErrorCode.CYNARA_API_SUCCESS;
        }

        /// <summary>The user id of the process, as text.</summary>
        public static string GetUid()
        {
            return getuid().ToString();
        }

        public static int CynaraCheck(string client, string session, string user, string privilege)
        {
            foreach (var denied in (Host.Setting("cynara.denied") ?? "").Split(','))
            {
                if (denied.Trim().Length > 0 && denied.Trim() == privilege)
                {
                    return CYNARA_API_ACCESS_DENIED;
                }
            }
            return CYNARA_API_ACCESS_ALLOWED;
        }
    }
}
