/*
 * Sends the AppCommon setScreenSaver command with the state, timeout and interval as JSON
 * parameters. It waits for the synchronous reply and returns that text unchanged to the caller.
 */
using System;
using LitJson;
using Tizen.TV.Service.Pisa;

namespace Tizen.TV.Service.Seal
{
    // App Common
    public class SEALAppCommon
    {
        public static String SetScreenSaver(Boolean state, int timeOut, int interval)
        {
            SealLogger.D("SEALAppCommon - SetWideScreenMode");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("AppCommon");
            cmdObj.SetFunction("setScreenSaver");
            cmdObj.AddParameters("state", state);
            cmdObj.AddParameters("timeOut", timeOut);
            cmdObj.AddParameters("interval", interval);

            String ret =WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SEALAppCommon - SetScreenSaver = " + ret);
            return ret;
        }
    }
}
