// Stand-in for the platform's privilege check session (Tizen.TV.Security.Privilege.CynaraTrace):
// the process's security label and user, a client session, and a check of ApiFeature through the
// Cynara stand-in (which grants all but the privileges the settings deny). A denied check throws.
using System;
using System.IO;

namespace Tizen.TV.Security.Privilege
{
    public class CynaraTrace
    {
        public CynaraTrace()
        {
            try
            {
                SmackLabel = File.ReadAllText("/proc/self/attr/current").TrimEnd('\0', '\n');
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                SmackLabel = "";
            }
            UID = Cynara.GetUid();
        }

        public string SmackLabel { get; set; }
        public string UID { get; set; }
        public string ClientSession { get; set; } = "";
        /// <summary>The privilege that CynaraCheck checks.</summary>
        public string ApiFeature { get; set; } = "";

        public void GenerateClient()
        {
            ClientSession = Environment.ProcessId.ToString();
        }

        public void CynaraStart()
        {
            Cynara.CynaraInitialize(false);
        }

        public void CynaraCheck()
        {
            if (Cynara.CynaraCheck(SmackLabel, ClientSession, UID, ApiFeature) != Cynara.CYNARA_API_ACCESS_ALLOWED)
            {
                throw new UnauthorizedAccessException("Privilege denied: " + ApiFeature);
            }
        }
    }
}
