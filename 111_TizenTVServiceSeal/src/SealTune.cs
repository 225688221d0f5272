/*
 * Sends tuning commands to the TV over the websocket connection and hands back the service's reply
 * string. Each method builds a CommandObject under module "TUNE", sets one function name, adds its
 * arguments as named parameters, and returns whatever SendSync returns. Nothing is parsed or
 * validated here, so interpreting the reply is left to the caller. The methods share no state and
 * need no particular call order.
 */
namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Tv tuning tool
    /// </summary>
    public class SealTune
    {
        /// <summary>
        /// Set channel with MajorNum, MinorNum, Source
        /// </summary>
        /// <param name="major">Major channel number</param>
        /// <param name="minor">Minor channel number</param>
        /// <param name="source">Source number</param>
        /// <returns>Command result</returns>
        public static string SetChannelNumberInfo(int major, int minor, int source)
        {
            // Logged through E, unlike the other methods here that log through D, so this call
            // appears at error priority.
            SealLogger.E("Tune - SetChannelNumberInfo(" + major + "," + minor + "," + source + ")");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            cmdObj.SetFunction("setChannelNumberInfo");
            // The numbers are passed on without any range check.
            cmdObj.AddParameters("major", major);
            cmdObj.AddParameters("minor", minor);
            cmdObj.AddParameters("source", source);

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - SetChannelNumberInfo rsp : " + result);

            // The reply is returned unparsed, so callers get the same string that was logged,
            // error text included.
            return result;
        }

        /// <summary>
        /// Set channel
        /// </summary>
        /// <param name="major">Major channel number</param>
        /// <param name="minor">Minor channel number</param>
        /// <returns>Command result</returns>
        public static string SetChannel(int major, int minor)
        {
            SealLogger.D("Tune - SetChannel(" + major + "," + minor + ")");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            cmdObj.SetFunction("setChannel");
            cmdObj.AddParameters("major", major);
            cmdObj.AddParameters("minor", minor);

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - SetChannel rsp : " + result);

            return result;
        }

        /// <summary>
        /// Set app ID to remap the soucrce
        /// </summary>
        /// <param name="desktopid">Old application ID</param>
        /// <param name="appid">New application ID</param>
        /// <returns>Command result</returns>
        public static string SetAppInfo(string desktopid, string appid)
        {
            SealLogger.D("Tune - SetAppInfo(" + desktopid + "," + appid + ")");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            cmdObj.SetFunction("setAppInfo");
            // Per the parameter docs, desktopid is the id being remapped and appid is its
            // replacement.
            cmdObj.AddParameters("desktopid", desktopid);
            cmdObj.AddParameters("appid", appid);

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - SetAppInfo rsp : " + result);

            return result;
        }

        public static string DisconnectSource()
        {
            SealLogger.D("Tune - DisconnectSource()");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            // No parameters are added; the function name alone selects the action.
            cmdObj.SetFunction("disconnectSource");

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - DisconnectSource rsp : " + result);

            return result;
        }

        public static string SetTVSource(int source, int seek)
        {
            SealLogger.D("Tune - SetTVSource(" + source + "," + seek + ")");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            // The function sent is "setSource", not a name matching this method.
            cmdObj.SetFunction("setSource");
            cmdObj.AddParameters("source", source);
            // seek is forwarded as given alongside source.
            cmdObj.AddParameters("seek", seek);

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - SetTVSource rsp : " + result);

            return result;
        }

        public static string SetPictureNormal()
        {
            SealLogger.D("Tune - SetPictureNormal()");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            cmdObj.SetFunction("setPictureNormal");

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - SetPictureNormal rsp : " + result);

            return result;
        }

        public static string SetPictureOff()
        {
            SealLogger.D("Tune - SetPictureOff()");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            // Counterpart of SetPictureNormal; both send only a function name and differ in
            // nothing else.
            cmdObj.SetFunction("setPictureOff");

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - SetPictureOff rsp : " + result);

            return result;
        }

        public static string SetMVPDChannel(string churl)
        {
            SealLogger.D("Tune - SetMVPDChannel(" + churl + ")");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            cmdObj.SetFunction("setMVPDChannel");
            // The channel URL string is sent unchanged under the key "churl".
            cmdObj.AddParameters("churl", churl);

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - SetMVPDChannel rsp : " + result);

            return result;
        }

        public static string SetRVUChannel(string strChNum)
        {
            SealLogger.D("Tune - SetRVUChannel(" + strChNum + ")");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TUNE");
            cmdObj.SetFunction("setRVUChannel");
            // The argument travels under the key "chnum" and stays text rather than a number.
            cmdObj.AddParameters("chnum", strChNum);

            string result = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("Tune - SetRVUChannel rsp : " + result);

            return result;
        }
    }
}
