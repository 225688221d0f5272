// Stand-in for the platform's privilege helper (Tizen.TV.Application.Utility.PrivilegeUtil): asks
// the privilege checker (Cynara stand-in) whether the running app holds a privilege. Called members
// only.
using Tizen.TV.Security.Privilege;

namespace Tizen.TV.Application.Utility
{
    public static class PrivilegeUtil
    {
        public static bool IsAllowedStatic(string privilege)
        {
            return Cynara.CynaraCheck(string.Empty, string.Empty, Cynara.GetUid(), privilege) == Cynara.CYNARA_API_ACCESS_ALLOWED;
        }
    }
}
