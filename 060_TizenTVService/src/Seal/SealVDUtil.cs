/*
 * Asks the websocket peer, under module "VDUTil", whether an app id may be added to home, for a
 * version string and for a connection count. Each method fills a new CommandObject, sends it with
 * WebsocketConnection.SendSync, logs the reply and returns it as parsed JSON, as the raw string or
 * as an int.
 */
using LitJson;
using System;


namespace Tizen.TV.Service.Seal
{
	public class SealVDUtil   
	{

        public static JsonData IsAvailableAddToHome(string appId)
        {
            SealLogger.D("SealVDUtil - IsAvailableAddToHome appid = " + appId);

            CommandObject commandObj = new CommandObject();
            commandObj.SetModule("VDUTil");
            commandObj.SetFunction("IsAvailableAddToHome");
            commandObj.AddParameters("appId", appId);
            string str = WebsocketConnection.SendSync(commandObj.GetCommand());

            SealLogger.D("SealVDUtil - IsAvailableAddToHome ret = " + str);

            // LitJson parses the reply as it is, so the peer decides the shape of the returned
            // JsonData.
            return JsonMapper.ToObject(str);

        }

        public static string GetSealayerVersion()
        {
            SealLogger.D("SealVDUtil - GetSealayerVersion");

            CommandObject commandObj = new CommandObject();
            commandObj.SetModule("VDUTil");
            commandObj.SetFunction("GetSealayerVersion");
            string str = WebsocketConnection.SendSync(commandObj.GetCommand());

            SealLogger.D("SealVDUtil - GetSealayerVersion ret = " + str);

            return str;


        }

        public static int GetSealayerConnectCount()
        {
            SealLogger.D("SealVDUtil - GetSealayerConnectCount");

            CommandObject commandObj = new CommandObject();
            commandObj.SetModule("VDUTil");
            commandObj.SetFunction("GetSealayerConnectCount");
            string str = WebsocketConnection.SendSync(commandObj.GetCommand());

            SealLogger.D("SealVDUtil - GetSealayerConnectCount ret = " + str);

            // A null reply gives 0, and text that is no whole number, such as "error", makes
            // Convert.ToInt32 throw.
            return Convert.ToInt32(str);

        }
    }//class SealVDUtil
    

}//namespace Tizen.TV.Service.Seal
