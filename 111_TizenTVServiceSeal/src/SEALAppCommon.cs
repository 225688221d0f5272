namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Provides the functions to control SE.AL.
    /// </summary>
    public class SEALAppCommon
    {
        /// <summary>
        /// Enable the screensaver feature.
        /// </summary>
        /// <param name="state">Screensaver on/off</param>
        /// <param name="timeOut">Timeout</param>
        /// <param name="interval">interval (sec)</param>
        public static string SetScreenSaver(bool state, int timeOut, int interval)
        {
            SealLogger.D("SEALAppCommon - SetWideScreenMode");

            // Blocks until the service answers and returns the raw reply string unparsed.
            CommandObject obj = new CommandObject();
            obj.SetModule("AppCommon");
            obj.SetFunction("setScreenSaver");
            obj.AddParameters("state", state);
            obj.AddParameters("timeOut", timeOut);
            obj.AddParameters("interval", interval);
            string ret;
            ret = WebsocketConnection.SendSync(obj.GetCommand());
            SealLogger.D("SEALAppCommon - SetScreenSaver = " + ret);

            return ret;
        }
    }
}
