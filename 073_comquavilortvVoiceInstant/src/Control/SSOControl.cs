/*
 * Keeps the account name, account id and login state in static properties and fills them from a
 * JSON payload. SetSSOInformation reads the object under the top-level SSOInformation key and
 * passes each field to its setter, which also logs the value. Fields are applied in the order
 * name, id, login, so a failure on a later field leaves the earlier ones already updated.
 * Exceptions are not caught here and go to the caller.
 */
using com.quavilor.tv.VoiceInstant.Common;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.Sso;

namespace com.quavilor.tv.VoiceInstant.Control
{
    public class SSOControl
    {
        // U, User information for pairing
        // A, Account information for pairing

        //For User pairing.
        public static bool LoginState { get; set; } = false;
        public static void SetLoginState(bool loginState)
        {
            LoginState = loginState;
            VoiceInstantLogger.E("LoginState" + LoginState.ToString());
        }

        //For User and Account pairing.
        public static string AccountID { get; set; } = "";
        public static void SetAccountID(string accountID)
        {
            AccountID = accountID;
            VoiceInstantLogger.E("AccountID" + AccountID);
        }

        //For User and Account pairing.
        public static string AccountName { get; set; } = "";
        public static void SetAccountName(string accountName)
        {
            AccountName = accountName;
            VoiceInstantLogger.E("AccountName" + AccountName);
        }

        public static void SetSSOInformation(string strSSOinfo)
        {
            //eg) strSSOinfo ={"SSOInformation":{"UserName":"","UserID":"","Company":"QUAVILOR","IntegrationID":"","DUID":"","Language":"","Country":"","UserLogin":"False"}}
            VoiceInstantLogger.E("strSSOinfo : " + strSSOinfo);



            // A missing SSOInformation key gives null and the next GetValue call throws; a value
            // that is not an object fails the cast.
            JObject obj = (JObject)JObject.Parse(strSSOinfo)["SSOInformation"];

            //Account Name
            string userName = obj.GetValue("UserName").ToString();
            VoiceInstantLogger.E("userName :" + userName);
            SetAccountName(userName);

            //Account ID
            string userID = obj.GetValue("UserID").ToString();
            VoiceInstantLogger.E("userID :" + userID);
            SetAccountID(userID);

            //Login State
            bool userLogin = bool.Parse(obj.GetValue("UserLogin").ToString());
            VoiceInstantLogger.E("UserLogin :" + userLogin.ToString());
            SetLoginState(userLogin);
        }
    }
}
