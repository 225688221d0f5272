/*
 * Sends BDApi queries and loader commands, each as a synchronous request, and converts the reply
 * text into the type the caller needs. The two Is methods use ParseToBool, so any reply other than
 * "true" or "false" reads as false. The loader methods use ParseToInt, so a non-numeric reply
 * reads as 0.
 */
using System;

namespace Tizen.TV.Service.Seal
{
    // BDApi
    public class SealBdapi
    {
        public static bool IsAvailableAddToHome(String appid)
        {
            SealLogger.D("SealBdapi - IsAvailableAddToHome appid = " + appid);
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("BDApi");
            cmdObj.SetFunction("IsAvailableAddToHome");
            // The key here is "appID", unlike "appid" in the other modules.
            cmdObj.AddParameters("appID", appid);

            String strTemp =WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealBdapi - IsAvailableAddToHome ret = " + strTemp);

            return CommonFunc.ParseToBool(strTemp);
        }

        public static bool IsMaxLauncherItemCount()
        {
            SealLogger.D("SealBdapi - IsMaxLauncherItemCount");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("BDApi");
            cmdObj.SetFunction("IsMaxLauncherItemCount");

            String strTemp =WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealBdapi - IsMaxLauncherItemCount ret = " + strTemp);
            return CommonFunc.ParseToBool(strTemp);
        }

        public static int DiscManagerStopLoader()
        {
            SealLogger.D("SealBdapi - DiscManagerStopLoader");
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("BDApi");
            cmdObj.SetFunction("DiscManagerStopLoader");

            String strTemp =WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealBdapi - DiscManagerStopLoader ret = " + strTemp);
            // A failed parse and a real 0 reply both return 0.
            return CommonFunc.ParseToInt(strTemp);
        }

        public static int SetLoaderSpeed(String speed)
        {
            SealLogger.D("SealBdapi - SetLoaderSpeed speed = " + speed);

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("BDApi");
            cmdObj.SetFunction("SetLoaderSpeed");
            // Speed is sent as a string, so "2" arrives as text rather than as a number.
            cmdObj.AddParameters("speed", speed);

            String strTemp =WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealBdapi - SetLoaderSpeed ret = " + strTemp);

            return CommonFunc.ParseToInt(strTemp);
        }
    }
}
