// Stand-in for the sign-in service's account view (Tizen.TV.Service.Sso): asking for it prints
// `sso: accountview <package>`; the view is the user's to answer, so the callback is not called.
using System;
using StubHost;

namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        public delegate void ShowCallback(IntPtr userData, int result, int state);

        public static int ShowAccountView(string packageName, ShowCallback callback)
        {
            Host.Print("sso", "accountview " + packageName);
            return 0;
        }
    }
}
