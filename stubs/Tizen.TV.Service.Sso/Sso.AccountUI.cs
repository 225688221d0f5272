// Stand-in for the sign-in service's login states and its account UI app (Tizen.TV.Service.Sso):
// GetLoginStatus answers ApplicationSsoLogin.LOGIN_TYPE_SUCCESS (1) when signed in; the account
// UI app's id comes from the run's settings `sso.accountui=<app id>` (default empty).
using StubHost;

namespace Tizen.TV.Service.Sso
{
    public enum ApplicationSsoLogin
    {
        LOGIN_TYPE_SUCCESS = 1,
    }

    public static partial class Sso
    {
        public static string GetAccountUIApplicationPackageID()
        {
            return Host.Setting("sso.accountui", "");
        }
    }
}
