/*
 * Sends a Billing buyItem command and returns the synchronous reply text unchanged. strDetail must
 * be JSON text because it is parsed into a nested "detail" object. Malformed text throws before
 * anything is sent.
 */
using System;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealBilling
    {
        // Return : jSon format - result
        public static String BuyItem(String strAppid, String strType, String strDetail)
        {
            SealLogger.D("billing - BuyItem(" + strAppid + "," + strType + "," + strDetail + ")");
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("Billing");
            cmdObj.SetFunction("buyItem");
            cmdObj.AddParameters("appid", strAppid);
            cmdObj.AddParameters("type", strType);
            cmdObj.AddParameters("detail", JsonMapper.ToObject(strDetail));

            String ret = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("billing - BuyItem rsp : " + ret);

            return ret;
        }
    }
}
