/*
 * Wraps the AUL module's app commands. Each method builds a command with the app id, plus a JSON
 * argument object for the launch calls. Launch and terminate send without waiting and return true
 * whatever happens. GetForegroundAppID sends without waiting, then sends again and waits, and
 * returns the text of that reply.
 */
using System;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    // AUL
    public class SealAul
    {
        public static bool LaunchApp(String appid, JsonData args)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("AUL");
            cmdObj.SetFunction("launchApp");
            cmdObj.AddParameters("appid", appid);
            // args goes in as a nested JSON value under "param".
            cmdObj.AddParameters("param", args);

            WebsocketConnection.SendAsync(cmdObj.GetCommand(), null);

            SealLogger.D("SealAul - launchApp end");
            // True here only means the command was handed off, not that the app launched.
            return true;
        }

        public static bool LaunchAppEx(String appid, JsonData args)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("AUL");
            cmdObj.SetFunction("launchAppEx");
            cmdObj.AddParameters("appid", appid);
            cmdObj.AddParameters("param", args);

            WebsocketConnection.SendAsync(cmdObj.GetCommand(), null);
            SealLogger.D("SealAul - launchAppEx end");

            return true;
        }

        public static bool TerminateApp(String appid)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("AUL");
            cmdObj.SetFunction("terminateApp");
            cmdObj.AddParameters("appid", appid);

            WebsocketConnection.SendAsync(cmdObj.GetCommand(), null);
            SealLogger.D("SealAul - terminateApp end");

            return true;
        }

        public static String GetForegroundAppID()
        {
            SealLogger.D("SealAul - GetForegroundAppID");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("AUL");
            cmdObj.SetFunction("getForegroundAppID");

            WebsocketConnection.SendAsync(cmdObj.GetCommand(), null);
            // Only the reply to this waiting send is returned; the earlier send's result is not
            // used.
            String strRet = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealAul - GetForegroundAppID end");

            return strRet;
        }
    }
}
