using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Provides the functions to perform several Application Utility Library tasks.
    /// </summary>
    public class SealAul
    {
        /// <summary>
        /// This function launches App with particular application ID of Tizen UIX Application.
        /// </summary>
        /// <param name="appid">Application of target</param>
        /// <param name="args">Parameters</param>
        /// <returns>
        /// </returns>
        public static bool LaunchApp(string appid, JsonData args)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);

            CommandObject obj = new CommandObject();
            obj.SetModule("AUL");
            obj.SetFunction("launchApp");
            obj.AddParameters("appid", appid);
            obj.AddParameters("param", args);
            // Fire-and-forget: true is returned whether or not the launch succeeds.
            WebsocketConnection.SendAsync(obj.GetCommand());

            SealLogger.D("SealAul - launchApp end");
            return true;
        }

        /// <summary>
        /// This function launches App with particular application ID of Tizen UIX Application.
        /// </summary>
        /// <param name="appid">Application of target</param>
        /// <param name="args">Parameters</param>
        /// <returns>
        /// </returns>
        public static bool LaunchAppEx(string appid, JsonData args)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);

            CommandObject obj = new CommandObject();
            obj.SetModule("AUL");
            obj.SetFunction("launchAppEx");
            obj.AddParameters("appid", appid);
            obj.AddParameters("param", args);
            // Same payload shape as LaunchApp; only the function name sent to the service differs.
            WebsocketConnection.SendAsync(obj.GetCommand());

            SealLogger.D("SealAul - launchAppEx end");
            return true;
        }

        /// <summary>
        /// This function terminates App with particular application ID of Tizen UIX Application.
        /// </summary>
        /// <param name="appid">Application of target</param>
        /// <returns>
        /// </returns>
        public static bool TerminateApp(string appid)
        {
            SealLogger.D("SealAul - launchApp appid = " + appid);

            CommandObject obj = new CommandObject();
            obj.SetModule("AUL");
            obj.SetFunction("terminateApp");
            obj.AddParameters("appid", appid);
            // Returns true without waiting for any reply, so the result says nothing about
            // termination.
            WebsocketConnection.SendAsync(obj.GetCommand());

            SealLogger.D("SealAul - terminateApp end");
            return true;
        }

        /// <summary>
        /// Get foreground application ID.
        /// </summary>
        /// <returns>
        /// Foreground application ID.
        /// </returns>
        public static string GetForegroundAppID()
        {
            SealLogger.D("SealAul - GetForegroundAppID");

            CommandObject obj = new CommandObject();
            obj.SetModule("AUL");
            obj.SetFunction("getForegroundAppID");
            //wait for response
            WebsocketConnection.SendAsync(obj.GetCommand());
            string ret = WebsocketConnection.SendSync(obj.GetCommand());

            SealLogger.D("SealAul - GetForegroundAppID end");
            return ret;
        }
    }
}
