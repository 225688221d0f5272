/*
 * Exposes product and system queries as static methods that each build a ProductInfo command, send
 * it over the shared websocket connection with SendSync and hand the reply back to the caller.
 * Every call follows the same path: a new CommandObject gets the module name, a function name and,
 * for the config, listener and menu calls, an int key or a key plus a value. GetCommand then
 * serializes the command for sending. Replies come back as raw strings, so parsing is left to the
 * caller. GetIOTDeviceInfo is the exception: it maps the reply "-1" to null and parses any other
 * reply into JsonData.
 */
using System.Net.WebSockets;
using Tizen;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// All members are static and each builds its own CommandObject, so no request data carries
    /// over between calls and the class needs no setup before use.
    /// </summary>
    public class SealProductInfo
    {
        #region public method
        /// <summary>
        /// Sends getDuid with no parameters and returns the reply text from SendSync unparsed; the
        /// same shape repeats for every parameterless query below, differing only in the function
        /// name.
        /// </summary>
        public static string GetDuid()
        {
            SealLogger.D("SealProductInfo - GetDuid");

            // The module and function set here name the remote call that GetCommand serializes;
            // every method in this class uses module ProductInfo.
            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getDuid");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetDuid = " + strResult);
            
            return strResult;
        }

        /// <summary>
        /// Returns the raw getMobileUBInfo reply; any structure in it is left to the caller to
        /// parse.
        /// </summary>
        public static string GetMobileUBInfo()
        {
            SealLogger.D("SealProductInfo - GetMobileUBInfo");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getMobileUBInfo");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetMobileUBInfo = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Same request shape as GetMobileUBInfo with function getMobileUBTuneInfo; the reply is
        /// returned as a string.
        /// </summary>
        public static string GetMobileUBTuneInfo()
        {
            SealLogger.D("SealProductInfo - GetMobileUBTuneInfo");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getMobileUBTuneInfo");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetMobileUBTuneInfo = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Queries getPsid with no parameters and returns the reply unchanged.
        /// </summary>
        public static string GetPsid()
        {
            SealLogger.D("SealProductInfo - GetPsid");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getPsid");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetPsid = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Server type and server version are two separate round trips, so a caller needing both
        /// makes two SendSync calls.
        /// </summary>
        public static string GetSmartTVServerType()
        {
            SealLogger.D("SealProductInfo - GetSmartTVServerType");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getSmartTVServerType");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetSmartTVServerType = " + strResult);

            return strResult;
        }
        
        public static string GetSmartTVServerVersion()
        {
            SealLogger.D("SealProductInfo - GetSmartTVServerVersion");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getSmartTVServerVersion");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetSmartTVServerVersion = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Despite the Is prefix the result is the reply string, not a bool, so callers must
        /// compare or parse it; the same holds for IsSoccerModeEnabled, IsTtvSupported and
        /// IsTVSPicSizeResized.
        /// </summary>
        public static string IsUDPanelSupported()
        {
            SealLogger.D("SealProductInfo - IsUDPanelSupported");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("isUDPanelSupported");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - IsUDPanelSupported = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Returns the getFirmware reply text as received.
        /// </summary>
        public static string GetFirmware()
        {
            SealLogger.D("SealProductInfo - GetFirmware");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getFirmware");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetFirmware = " + strResult);

            return strResult;
        }

        /// <summary>
        /// GetModelCode, GetModel and GetRealModel send three distinct function names and return
        /// three independent replies; none of them is derived from another here.
        /// </summary>
        public static string GetModelCode()
        {
            SealLogger.D("SealProductInfo - GetModelCode");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getModelCode");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetModelCode = " + strResult);

            return strResult;
        }

        public static string GetModel()
        {
            SealLogger.D("SealProductInfo - GetModel");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getModel");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetModel = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Sends getTunerEpop with no parameters and returns the reply text.
        /// </summary>
        public static string GetTunerEpop()
        {
            SealLogger.D("SealProductInfo - GetTunerEpop");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getTunerEpop");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetTunerEpop = " + strResult);

            return strResult;
        }

        public static string IsSoccerModeEnabled()
        {
            SealLogger.D("SealProductInfo - IsSoccerModeEnabled");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("isSoccerModeEnabled");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - IsSoccerModeEnabled = " + strResult);

            return strResult;
        }

        public static string IsTtvSupported()
        {
            SealLogger.D("SealProductInfo - IsTtvSupported");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("isTtvSupported");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - IsTtvSupported = " + strResult);

            return strResult;
        }

        public static string GetRealModel()
        {
            SealLogger.D("SealProductInfo - GetRealModel");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getRealModel");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetRealModel = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Returns the getNoGlass3dSupport reply as a string rather than a bool.
        /// </summary>
        public static string GetNoGlass3dSupport()
        {
            SealLogger.D("SealProductInfo - GetNoGlass3dSupport");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getNoGlass3dSupport");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetNoGlass3dSupport = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Sends getLocalSet and returns its reply string unchanged.
        /// </summary>
        public static string GetLocalSet()
        {
            SealLogger.D("SealProductInfo - GetLocalSet");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getLocalSet");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetLocalSet = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Reads one system config entry by its int key; for example GetSystemConfig(5) sends
        /// function getSystemConfig with parameter key set to 5 and returns the reply text.
        /// </summary>
        public static string GetSystemConfig(int key)
        {
            SealLogger.D("SealProductInfo - GetSystemConfig");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getSystemConfig");
            // The parameter name here is key, while the listener and menu calls use propertyKey;
            // the name is part of the sent command, so changing it changes the request.
            command.AddParameters("key", key);

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - GetSystemConfig = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Writes a config entry by sending both key and value in one command, for example key 5
        /// with value "on"; the reply string is returned and no success check happens here.
        /// </summary>
        public static string SetSystemConfig(int key, string value)
        {
            SealLogger.D("SealProductInfo - SetSystemConfig");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("setSystemConfig");
            command.AddParameters("key", key);
            command.AddParameters("value", value);

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - SetSystemConfig = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Only sends addSystemConfigChangeListener with propertyKey and returns the reply; no
        /// local callback is stored, so this class does not itself receive or route change
        /// notifications.
        /// </summary>
        public static string AddSystemConfigChangeListener(int propertyKey)
        {
            SealLogger.D("SealProductInfo - AddSystemConfigChangeListener");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("addSystemConfigChangeListener");
            command.AddParameters("propertyKey", propertyKey);

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - AddSystemConfigChangeListener = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Counterpart to AddSystemConfigChangeListener, sending the same propertyKey under
        /// removeSystemConfigChangeListener; it keeps no record of earlier adds, so it sends even
        /// for keys never added.
        /// </summary>
        public static string RemoveSystemConfigChangeListener(int propertyKey)
        {
            SealLogger.D("SealProductInfo - RemoveSystemConfigChangeListener");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("removeSystemConfigChangeListener");
            command.AddParameters("propertyKey", propertyKey);

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - RemoveSystemConfigChangeListener = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Reads a menu value by propertyKey and returns the reply text; for example
        /// GetMenuValue(3) sends getMenuValue with propertyKey 3.
        /// </summary>
        public static string GetMenuValue(int propertyKey)
        {
            SealLogger.D("SealProductInfo - GetMenuValue");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getMenuValue");
            command.AddParameters("propertyKey", propertyKey);

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - getMenuValue = " + strResult);

            return strResult;
        }

        /// <summary>
        /// Sends isTVSPicSizeResized with no parameters and returns the reply string.
        /// </summary>
        public static string IsTVSPicSizeResized()
        {
            SealLogger.D("SealProductInfo - IsTVSPicSizeResized");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("isTVSPicSizeResized");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealProductInfo - isTVSPicSizeResized = " + strResult);

            return strResult;
        }

        /// <summary>
        /// The only method here that parses its reply: it returns JsonData, or null when the
        /// connection replies with the exact text -1.
        /// </summary>
        public static JsonData GetIOTDeviceInfo()
        {
            SealLogger.D("SealProductInfo - getIOTDeviceInfo");

            CommandObject command = new CommandObject();
            command.SetModule("ProductInfo");
            command.SetFunction("getIOTDeviceInfo");

            //Send Data
            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            // Only the exact string -1 is treated as failure and returned as null without logging;
            // any other reply goes on to the parser.
            if (strResult == "-1")
            {
                return null;
            }
            else
            {
                SealLogger.D("SealProductInfo - getIOTDeviceInfo = " + strResult);
                // CommonFunc.ParseToJson converts the reply text into JsonData; callers must check
                // for null before indexing into the result.
                return (CommonFunc.ParseToJson(strResult));
            }
        }
        
        #endregion

    }
}
