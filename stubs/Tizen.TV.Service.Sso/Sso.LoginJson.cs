// Stand-in for the sign-in service's login record as JSON (Tizen.TV.Service.Sso): the signed-in
// account in the answer form of Get_LoginInfo (Sso.Accounts.cs), also asked for with a callback
// (answered on a worker thread).
using System;
using System.Threading.Tasks;

namespace Tizen.TV.Service.Sso
{
    public enum SsoErrorCode
    {
        SsoErrorNone = 0,
    }

    public static partial class Sso
    {
        public delegate void GetUserJsonInfoCallback(IntPtr userData, int result, string responseData);

        public static string GetLoginJsonInfo() => GetAccountInfo("{\"command\":\"Get_LoginInfo\"}");

        public static SsoErrorCode GetUserJsonInfo(GetUserJsonInfoCallback callback, IntPtr userData)
        {
            string info = GetLoginJsonInfo();
            Task.Run(() => callback?.Invoke(userData, 0, info));
            return SsoErrorCode.SsoErrorNone;
        }

        public partial struct LoginInfo
        {
            /// <summary>The account's GUID (the Guid field).</summary>
            public string GUID => Guid;

            /// <summary>The signed-in user's id (GetLoginUid) when this record is the signed-in account.</summary>
            public string Uid => string.IsNullOrEmpty(LoginId) ? "" : GetLoginUid();
        }

        /// <summary>The values of GetLoginStatus by name.</summary>
        public enum SsoLoginStatus
        {
            SsoLogout = 0,
            SsoLogin = 1,
        }
    }
}
