/*
 * Fetches data sets from the UBHelper and UBHelper2 modules. Each method sends one function
 * request, with at most one string parameter, over the synchronous websocket call. It logs the
 * reply and returns it as an unparsed string. The class keeps no state between calls.
 */
using Tizen.TV.Service.Seal;

namespace Tizen.TV.Service.Seal
{
    public class SealUBHelper
    {
        public static string GetUBPreview()
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper");
            commandObject.SetFunction("getUBPreview");
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper getUBPreview result =" + strRet);

            return strRet;
        }

        /// <summary>
        /// The parameterless overload asks for getCWData; the overload below, which takes a list
        /// argument, asks for a different function, getCWDataDirect.
        /// </summary>
        public static string GetCWData()
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper");
            commandObject.SetFunction("getCWData");
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + strRet);

            return strRet;
        }

        /// <summary>
        /// strParam goes out under the key cw_list, and its format is left to the caller.
        /// </summary>
        public static string GetCWData(string strParam)
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper");
            commandObject.SetFunction("getCWDataDirect");
            commandObject.AddParameters("cw_list", strParam);

            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + strRet);

            return strRet;
        }

        /// <summary>
        /// Uses the same cw_list parameter as the overload above, but asks for the function
        /// getCWNewData.
        /// </summary>
        public static string GetCWData2(string strParam)
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper");
            commandObject.SetFunction("getCWNewData");
            commandObject.AddParameters("cw_list", strParam);

            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper getCWData result =" + strRet);

            return strRet;
        }

        /// <summary>
        /// Asks UBHelper for getMVPDChList; GetMVPDChannelList2 further down asks UBHelper2 for
        /// getChList instead.
        /// </summary>
        public static string GetMVPDChannelList()
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper");
            commandObject.SetFunction("getMVPDChList");

            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper GetMVPDChannelList result =" + strRet);

            return strRet;
        }


        /// <summary>
        /// The app id is sent under the key named key. The reply is logged under the label
        /// GetNetflixDataList whatever app id is given.
        /// </summary>
        public static string GetPreviewDataList(string strAppId)
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper");
            commandObject.SetFunction("getPreview");
            commandObject.AddParameters("key", strAppId);
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper GetNetflixDataList result =" + strRet);
            return strRet;
        }

        /// <summary>
        /// Uses the UBHelper module's getChList function, with no parameters.
        /// </summary>
        public static string GetChannelList()
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper");
            commandObject.SetFunction("getChList");

            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper getChList result =" + strRet);

            return strRet;
        }

        /// <summary>
        /// Sends exactly the same module and function pair, UBHelper2 and getChList, as
        /// GetChannelList2. The two methods issue identical requests and differ only in their log
        /// label.
        /// </summary>
        public static string GetMVPDChannelList2()
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper2");
            commandObject.SetFunction("getChList");

            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper GetMVPDChannelList result =" + strRet);

            return strRet;
        }

        /// <summary>
        /// The UBHelper2 counterpart of GetChannelList.
        /// </summary>
        public static string GetChannelList2()
        {
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("UBHelper2");
            commandObject.SetFunction("getChList");

            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("UBHelper getChList result =" + strRet);

            return strRet;
        }
    }

}
