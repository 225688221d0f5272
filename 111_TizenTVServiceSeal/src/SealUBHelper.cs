/*
 * Fetches preview, CW and MVPD channel list data from the "UBHelper" service over the websocket
 * connection, returning each reply string unparsed. The methods differ only in the function name
 * sent and, for the two that take a string, a "cw_list" parameter. They keep no state, so they can
 * be called in any order.
 */
namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// UBHelper
    /// </summary>
    public class SealUBHelper
    {
        static void init()
        {

        }

        /// <summary>
        /// Get UBPreview
        /// </summary>
        /// <returns>UBPreview</returns>
        public static string GetUBPreview()
        {
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("UBHelper");
            cmdObj.SetFunction("getUBPreview");

            // The reply is returned even when empty or an error text; only the log records it.
            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("UBHelper getUBPreview result =" + jsonStr);
            return jsonStr;
        }

        /// <summary>
        /// Get CW data
        /// </summary>
        /// <returns>CW information data</returns>
        public static string GetCWData()
        {
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("UBHelper");
            // With no argument the function is "getCWData"; the string overload below sends
            // "getCWDataDirect" instead.
            cmdObj.SetFunction("getCWData");

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + jsonStr);
            return jsonStr;
        }

        /// <summary>
        /// Get CW data
        /// </summary>
        /// <param name="strParam">strParam</param>
        /// <returns>CW information data</returns>
        public static string GetCWData(string strParam)
        {
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("UBHelper");
            cmdObj.SetFunction("getCWDataDirect");
            // strParam is sent unchanged under "cw_list".
            cmdObj.AddParameters("cw_list", strParam);

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + jsonStr);
            return jsonStr;
        }

        /// <summary>
        /// Get CW data2
        /// </summary>
        /// <param name="strParam">strParam</param>
        /// <returns>CW information data</returns>
        public static string GetCWData2(string strParam)
        {
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("UBHelper");
            // Uses the same "cw_list" parameter as GetCWData(string), but sends the function
            // "getCWNewData".
            cmdObj.SetFunction("getCWNewData");
            cmdObj.AddParameters("cw_list", strParam);

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + jsonStr);
            return jsonStr;
        }

        /// <summary>
        /// Get MVPD channel list
        /// </summary>
        /// <returns>MVPD channel list</returns>
        public static string GetMVPDChannelList()
        {
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("UBHelper");
            // The function name sent is "getMVPDChList".
            cmdObj.SetFunction("getMVPDChList");

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("UBHelper GetMVPDChannelList result =" + jsonStr);
            return jsonStr;
        }
    }
}
