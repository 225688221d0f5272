/*
 * Forwards calls to a remote "Slive" module over a websocket and hands back its reply as a string.
 * Each static method builds a CommandObject with the module name, a function name and, except for
 * GetFreesiaVersion, one "param" entry. It then sends the command with
 * WebsocketConnection.SendSync and returns the reply after logging it. The class holds no state of
 * its own, so the methods can be called in any order.
 */
using Tizen.TV.Service.Seal.Internals.Log;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Stateless static facade; every method follows the same build, send, log and return sequence.
    /// </summary>
    public class SealOntv
    {
        public static string GetRemoteContentConfig(string strParam)
        {
            SealLogger.D("SealOntv - getRemoteContentConfig");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Slive");
            cmd.SetFunction("getRemoteContentConfig");
            // The caller's string goes in unchanged under the single key "param". Any structure it
            // carries is for the remote side to read, since nothing here parses it.
            cmd.AddParameters("param", strParam);

            // The call waits for the reply; the string it returns is passed back as is, with no
            // parsing or checks.
            string return_value = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDevice - getRemoteContentConfig = " + return_value);

            return return_value;
        }

        public static string GetFullChannelList(string strParam)
        {
            SealLogger.D("SealOntv - getFullChannelList");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Slive");
            cmd.SetFunction("getFullChannelList");
            cmd.AddParameters("param", strParam);

            string return_value = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDevice - getFullChannelList = " + return_value);

            return return_value;
        }

        public static string GetTunableChannelList(string strParam)
        {
            SealLogger.D("SealOntv - getTunableChannelList");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Slive");
            cmd.SetFunction("getTunableChannelList");
            cmd.AddParameters("param", strParam);

            string return_value = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDevice - getTunableChannelList = " + return_value);

            return return_value;
        }

        /// <summary>
        /// Same pattern; only the function name differs, so the mapping rules live on the remote
        /// side.
        /// </summary>
        public static string GetServiceIdFromOnTVProviderAndService(string strParam)
        {
            SealLogger.D("SealOntv - getServiceIdFromOnTVProviderAndService");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Slive");
            cmd.SetFunction("getServiceIdFromOnTVProviderAndService");
            cmd.AddParameters("param", strParam);

            string return_value = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDevice - getServiceIdFromOnTVProviderAndService = " + return_value);

            return return_value;
        }

        /// <summary>
        /// Same pattern as above, with the function name "getTCServiceIdByProgramSourceID".
        /// </summary>
        public static string GetTCServiceIdByProgramSourceID(string strParam)
        {
            SealLogger.D("SealOntv - getTCServiceIdByProgramSourceID");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Slive");
            cmd.SetFunction("getTCServiceIdByProgramSourceID");
            cmd.AddParameters("param", strParam);

            string return_value = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDevice - getTCServiceIdByProgramSourceID = " + return_value);

            return return_value;
        }

        public static string GetFreesiaVersion()
        {
            SealLogger.D("SealOntv - getFreesiaVersion");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Slive");
            // No AddParameters call here, so the command carries only the module and function.
            cmd.SetFunction("getFreesiaVersion");

            string return_value = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDevice - getFreesiaVersion = " + return_value);

            return return_value;
        }

        public static string SetDeepLink(string strParam)
        {
            SealLogger.D("SealOntv - SetDeepLink");
            CommandObject cmd = new CommandObject();
            cmd.SetModule("Slive");
            // The remote function name is lower camel case ("setDeepLink") even though the C#
            // method is SetDeepLink.
            cmd.SetFunction("setDeepLink");
            cmd.AddParameters("param", strParam);

            string return_value = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDevice - SetDeepLink = " + return_value);

            return return_value;
        }
    }
}
