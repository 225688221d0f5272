// Stand-in for the sign-in service (Tizen.TV.Service.Sso): the login-state callback type under the
// name the SmartThings preview (048 SsoManager) subscribes with; it reaches the same subscriber slot.
using System;

namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        public delegate void SubscribeLoginStateCallback(IntPtr userData, int result, LoginState state, string account, string userIcon);

        // The unused optional parameter keeps a call with a method group (100, 087, 018) choosing
        // the LoginStateCallback overload instead of being ambiguous.
        public static int SubscribeLoginState(SubscribeLoginStateCallback callback, IntPtr userData, bool byName = true)
        {
            return SubscribeLoginState(callback == null ? null : new LoginStateCallback(callback), userData);
        }
    }
}
