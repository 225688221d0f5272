/*
 * Wraps channel, source and picture requests for a remote TUNE module. Each static method builds a
 * CommandObject with module TUNE, a function name and named parameters, then sends the result of
 * GetCommand through WebsocketConnection.SendSync. It logs the reply and hands that reply string
 * back unparsed. The methods hold no state and need no call order; callers interpret the returned
 * string themselves.
 */
using Tizen.TV.Service.Seal;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealTune
    {
        /// <summary>
        /// Sends setChannelNumberInfo with the major and minor channel numbers plus a source code;
        /// the log line echoes all three, so SetChannelNumberInfo(7, 1, 0) logs "(7,1,0)" before
        /// sending.
        /// </summary>
        public static string SetChannelNumberInfo(int major, int minor, int source)
        {
            SealLogger.D("Tune - SetChannelNumberInfo(" + major + "," + minor + "," + source + ")");

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("setChannelNumberInfo");
            commandObject.AddParameters("major", major);
            commandObject.AddParameters("minor", minor);
            commandObject.AddParameters("source", source);

            // The reply string is returned exactly as it came from SendSync; no success check is
            // made here.
            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("Tune - SetChannelNumberInfo rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// Like SetChannelNumberInfo, but sends only major and minor under the function setChannel,
        /// with no source parameter.
        /// </summary>
        public static string SetChannel(int major, int minor)
        {
            SealLogger.D("Tune - SetChannel(" + major + "," + minor + ")");

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("setChannel");
            commandObject.AddParameters("major", major);
            commandObject.AddParameters("minor", minor);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("Tune - SetChannel rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// Sends both identifiers as strings under the keys desktopid and appid; a null argument
        /// shows in the log as empty text, since C# string concatenation treats null as empty.
        /// </summary>
        public static string SetAppInfo(string desktopid, string appid)
        {
            SealLogger.D("Tune - SetAppInfo(" + desktopid + "," + appid + ")");
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("setAppInfo");
            commandObject.AddParameters("desktopid", desktopid);
            commandObject.AddParameters("appid", appid);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("Tune - SetAppInfo rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// Sends disconnectSource with no parameters, so the command carries only the module and
        /// function.
        /// </summary>
        public static string DisconnectSource()
        {
            SealLogger.D("Tune - DisconnectSource()");
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("disconnectSource");
            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("Tune - DisconnectSource rsp : " + strRsp);
            return strRsp;
        }
        /// <summary>
        /// The remote function is named setSource, not setTVSource. Source and seek travel as plain
        /// integers whose meaning is set by the receiving module.
        /// </summary>
        public static string SetTVSource(int source, int seek)
        {
            SealLogger.D("Tune - SetTVSource(" + source + "," + seek + ")");

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("setSource");
            commandObject.AddParameters("source", source);
            commandObject.AddParameters("seek", seek);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("Tune - SetTVSource rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// SetPictureNormal and SetPictureOff differ only in the function name sent; both take no
        /// parameters.
        /// </summary>
        public static string SetPictureNormal()
        {
            SealLogger.D("Tune - SetPictureNormal()");
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("setPictureNormal");
            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("Tune - SetPictureNormal rsp : " + strRsp);
            return strRsp;
        }

        public static string SetPictureOff()
        {
            SealLogger.D("Tune - SetPictureOff()");
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("setPictureOff");
            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());

            SealLogger.D("Tune - SetPictureOff rsp : " + strRsp);
            return strRsp;
        }

        /// <summary>
        /// Passes the channel URL string unchanged under the key churl.
        /// </summary>
        public static string SetMVPDChannel(string churl)
        {
            SealLogger.D("Tune - SetMVPDChannel(" + churl + ")");

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("setMVPDChannel");
            commandObject.AddParameters("churl", churl);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("Tune - SetMVPDChannel rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// The value goes out under the key chnum, not strChNum, so the receiving side looks it up
        /// by that name.
        /// </summary>
        public static string SetRVUChannel(string strChNum)
        {
            SealLogger.D("Tune - SetRVUChannel(" + strChNum + ")");

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TUNE");
            commandObject.SetFunction("setRVUChannel");
            commandObject.AddParameters("chnum", strChNum);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("Tune - SetRVUChannel rsp : " + strRsp);

            return strRsp;
        }

    }

}
