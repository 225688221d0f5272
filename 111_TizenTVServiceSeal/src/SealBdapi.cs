namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Provides the functions to control BDApi.
    /// </summary>
    public class SealBdapi
    {
        /// <summary>
        /// Check whether the app can be added to home.
        /// </summary>
        /// <param name="appid">app id</param>
        /// <returns>return true or false</returns>
        public static bool IsAvailableAddToHome(string appid)
        {
            SealLogger.D("SealBdapi - IsAvailableAddToHome appid = " + appid);
            CommandObject obj = new CommandObject();
            obj.SetModule("BDApi");
            obj.SetFunction("IsAvailableAddToHome");
            obj.AddParameters("appID", appid);

            // Blocks for the reply; any text other than "true" or "false" (any casing) yields
            // false.
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealBdapi - IsAvailableAddToHome ret = " + ret);

            return CommonFunc.ParseToBool(ret);
        }

        /// <summary>
        /// Check whether the launcher item count has reached its maximum.
        /// </summary>
        /// <returns>return true or false</returns>
        public static bool IsMaxLauncherItemCount()
        {
            SealLogger.D("SealBdapi - IsMaxLauncherItemCount");
            CommandObject obj = new CommandObject();
            obj.SetModule("BDApi");
            obj.SetFunction("IsMaxLauncherItemCount");

            // A reply that does not parse as a boolean is reported as false, the same as "not at
            // max".
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealBdapi - IsMaxLauncherItemCount ret = " + ret);

            return CommonFunc.ParseToBool(ret);
        }

        /// <summary>
        /// Stop the Loader
        /// </summary>
        /// <returns>return code</returns>
        public static int DiscManagerStopLoader()
        {
            SealLogger.D("SealBdapi - DiscManagerStopLoader");
            CommandObject obj = new CommandObject();
            obj.SetModule("BDApi");
            obj.SetFunction("DiscManagerStopLoader");

            // A non-numeric reply maps to 0, so 0 cannot be told apart from a parse failure.
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealBdapi - DiscManagerStopLoader ret = " + ret);

            return CommonFunc.ParseToInt(ret);
        }

        /// <summary>
        /// Set the speed of a loader
        /// </summary>
        /// <param name="speed">speed</param>
        /// <returns>return code</returns>
        public static int SetLoaderSpeed(string speed)
        {
            SealLogger.D("SealBdapi - SetLoaderSpeed speed = " + speed);
            CommandObject obj = new CommandObject();
            obj.SetModule("BDApi");
            obj.SetFunction("SetLoaderSpeed");
            obj.AddParameters("speed", speed);

            // Speed is sent as a string, not a number; the reply is parsed like
            // DiscManagerStopLoader.
            string ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SealBdapi - SetLoaderSpeed ret = " + ret);

            return CommonFunc.ParseToInt(ret);
        }
    }
}
