// Stand-in for the sign-in service's login status numbers (Tizen.TV.Service.Sso.Sso.Status): the
// values Sso.GetLoginStatus() returns.
namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        public enum Status
        {
            NOT_LOGINED = 0,
            LOGINED = 1,
        }

        /// <summary>The same numbers under the names the lifestyle components (053) use.</summary>
        public enum LoginStatus
        {
            OFF = 0,
            ON = 1,
        }
    }
}
