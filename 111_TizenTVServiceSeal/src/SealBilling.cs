using System;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Provides the functions to control BILLING.
    /// </summary>
    public class SealBilling
    {
        /// <summary>
        /// Buy an item synchronously with a product role like an APP purchase, a errand, a game, etc.
        /// </summary>
        /// <param name="strAppid">application id</param>
        /// <param name="strType">buy item type</param>
        /// <param name="strDetail">details of item buy request</param>
        /// <returns>
        /// result of buyItem
        /// </returns>
        public static string BuyItem(string strAppid, string strType, string strDetail)
        {
            SealLogger.D("billing - BuyItem(" + strAppid + "," + strType + "," + strDetail + ")");
            CommandObject obj = new CommandObject();
            obj.SetModule("Billing");
            obj.SetFunction("buyItem");
            obj.AddParameters("appid", strAppid);
            obj.AddParameters("type", strType);
            // strDetail must be valid JSON; it is embedded as a nested object, and a parse failure
            // throws to the caller.
            obj.AddParameters("detail", LitJson.JsonMapper.ToObject(strDetail));
            String ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("billing - BuyItem rsp : " + ret);
            return ret;
        }
    }
}
