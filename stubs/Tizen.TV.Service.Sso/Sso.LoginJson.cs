// Stand-in for the sign-in service's login record as JSON (Tizen.TV.Service.Sso): the signed-in
// account in the answer form of Get_LoginInfo (Sso.Accounts.cs).
namespace Tizen.TV.Service.Sso
{
    public static partial class Sso
    {
        public static string GetLoginJsonInfo() => GetAccountInfo("{\"command\":\"Get_LoginInfo\"}");

        public partial struct LoginInfo
        {
            /// <summary>The account's GUID (the Guid field).</summary>
            public string GUID => Guid;
        }
    }
}
