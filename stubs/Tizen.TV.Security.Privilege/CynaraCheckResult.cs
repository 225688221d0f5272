// Stand-in for the platform's privilege checker (Cynara): the result of a check, as CynaraCheck returns it.
namespace Tizen.TV.Security.Privilege
{
    public enum CynaraCheckResult
    {
        Deny = Cynara.CYNARA_API_ACCESS_DENIED,
        Allow = Cynara.CYNARA_API_ACCESS_ALLOWED,
    }
}
