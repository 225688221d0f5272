/*
 * Answers device and product-information queries by turning each one into a ProductInfo-module
 * command, sending it with WebsocketConnection.SendSync and handing back the reply. Every method
 * follows the same path: build a fresh CommandObject, set the function name, add any parameters,
 * serialize with GetCommand, send, log through SealLogger.D and return. The class holds no fields,
 * so calls are independent and need no set-up order within this code. All replies come back as raw
 * strings except in GetIOTDeviceInfo, which maps a "-1" reply to null and parses anything else
 * into LitJson JsonData.
 */
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealProductInfo
    {
        /// <summary>
        /// The function string sent is the lowerCamel form of the method name, here getDuid. Only
        /// that string reaches the command, not the C# name, so renaming the method leaves the
        /// request unchanged.
        /// </summary>
        public static string GetDuid()
        {
            SealLogger.D("SealProductInfo - GetDuid");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getDuid");

            // No parameters are added, so the command carries only the module and function name.
            // The reply, whatever it is, is logged and returned without a check.
            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetDuid = " + ret);

            return ret;
        }

        public static string GetMobileUBInfo()
        {
            SealLogger.D("SealProductInfo - GetMobileUBInfo");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getMobileUBInfo");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetMobileUBInfo = " + ret);

            return ret;
        }

        public static string GetMobileUBTuneInfo()
        {
            SealLogger.D("SealProductInfo - GetMobileUBTuneInfo");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getMobileUBTuneInfo");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetMobileUBTuneInfo = " + ret);

            return ret;
        }

        public static string GetPsid()
        {
            SealLogger.D("SealProductInfo - GetPsid");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getPsid");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetPsid = " + ret);

            return ret;
        }

        public static string GetSmartTVServerType()
        {
            SealLogger.D("SealProductInfo - GetSmartTVServerType");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getSmartTVServerType");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetSmartTVServerType = " + ret);

            return ret;
        }

        public static string GetSmartTVServerVersion()
        {
            SealLogger.D("SealProductInfo - GetSmartTVServerVersion");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getSmartTVServerVersion");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetSmartTVServerVersion = " + ret);

            return ret;
        }

        /// <summary>
        /// Though it is named like a predicate, it returns the reply as a string rather than a
        /// bool, so callers must convert it themselves. The same holds for every other Is... method
        /// in this class.
        /// </summary>
        public static string IsUDPanelSupported()
        {
            SealLogger.D("SealProductInfo - IsUDPanelSupported");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("isUDPanelSupported");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - IsUDPanelSupported = " + ret);

            return ret;
        }

        public static string GetFirmware()
        {
            SealLogger.D("SealProductInfo - GetFirmware");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getFirmware");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetFirmware = " + ret);

            return ret;
        }

        public static string GetModelCode()
        {
            SealLogger.D("SealProductInfo - GetModelCode");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getModelCode");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetModelCode = " + ret);

            return ret;
        }

        public static string GetModel()
        {
            SealLogger.D("SealProductInfo - GetModel");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getModel");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetModel = " + ret);

            return ret;
        }

        public static string GetTunerEpop()
        {
            SealLogger.D("SealProductInfo - GetTunerEpop");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getTunerEpop");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetTunerEpop = " + ret);

            return ret;
        }

        public static string IsSoccerModeEnabled()
        {
            SealLogger.D("SealProductInfo - IsSoccerModeEnabled");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("isSoccerModeEnabled");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - IsSoccerModeEnabled = " + ret);

            return ret;
        }

        public static string IsTtvSupported()
        {
            SealLogger.D("SealProductInfo - IsTtvSupported");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("isTtvSupported");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - IsTtvSupported = " + ret);

            return ret;
        }

        /// <summary>
        /// GetRealModel and GetModel send different function strings, getRealModel and getModel, so
        /// they are separate queries. Nothing here relates one answer to the other.
        /// </summary>
        public static string GetRealModel()
        {
            SealLogger.D("SealProductInfo - GetRealModel");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getRealModel");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetRealModel = " + ret);

            return ret;
        }

        /// <summary>
        /// Like the other getters without arguments, this differs from its neighbours only in the
        /// function string. Adding a query therefore means copying this shape with a new name.
        /// </summary>
        public static string GetNoGlass3dSupport()
        {
            SealLogger.D("SealProductInfo - GetNoGlass3dSupport");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getNoGlass3dSupport");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetNoGlass3dSupport = " + ret);

            return ret;
        }

        public static string GetLocalSet()
        {
            SealLogger.D("SealProductInfo - GetLocalSet");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getLocalSet");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetLocalSet = " + ret);

            return ret;
        }

        /// <summary>
        /// Reads one system setting chosen by an integer key. The key goes into the command under
        /// the name "key" as an int, and the meaning of each key value is not defined in this
        /// class.
        /// </summary>
        public static string GetSystemConfig(int key)
        {
            SealLogger.D("SealProductInfo - GetSystemConfig");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getSystemConfig");
            // For GetSystemConfig(5), the command gets function getSystemConfig with one
            // parameter, key = 5.
            cmdObj.AddParameters("key", key);

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - GetSystemConfig = " + ret);

            return ret;
        }

        /// <summary>
        /// Writes a setting. The int key and the string value are both added before GetCommand, so
        /// the command carries the pair. The reply is returned without checking whether the write
        /// took effect.
        /// </summary>
        public static string SetSystemConfig(int key, string value)
        {
            SealLogger.D("SealProductInfo - SetSystemConfig");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("setSystemConfig");
            cmdObj.AddParameters("key", key);
            cmdObj.AddParameters("value", value);

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            // The logged text is the reply, not the value sent, so the log shows only what came
            // back.
            SealLogger.D("SealProductInfo - SetSystemConfig = " + ret);

            return ret;
        }

        /// <summary>
        /// Only the registration request is sent, and its reply is returned. This class keeps no
        /// handler or record of registered keys, so calling it twice for one key sends two
        /// identical requests.
        /// </summary>
        public static string AddSystemConfigChangeListener(int propertyKey)
        {
            SealLogger.D("SealProductInfo - AddSystemConfigChangeListener");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("addSystemConfigChangeListener");
            // The key is sent under the name "propertyKey", not "key" as in getSystemConfig and
            // setSystemConfig. This string is part of the command, so changing it changes what is
            // sent.
            cmdObj.AddParameters("propertyKey", propertyKey);

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - AddSystemConfigChangeListener = " + ret);

            return ret;
        }

        /// <summary>
        /// Sends the matching removal request for a propertyKey. Nothing here checks that a
        /// listener was added for that key first, so unmatched calls are still sent.
        /// </summary>
        public static string RemoveSystemConfigChangeListener(int propertyKey)
        {
            SealLogger.D("SealProductInfo - RemoveSystemConfigChangeListener");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("removeSystemConfigChangeListener");
            cmdObj.AddParameters("propertyKey", propertyKey);

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - RemoveSystemConfigChangeListener = " + ret);

            return ret;
        }

        /// <summary>
        /// Reads a menu value using the same propertyKey parameter name as the listener methods,
        /// not the "key" name used by getSystemConfig.
        /// </summary>
        public static string GetMenuValue(int propertyKey)
        {
            SealLogger.D("SealProductInfo - GetMenuValue");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getMenuValue");
            cmdObj.AddParameters("propertyKey", propertyKey);

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - getMenuValue = " + ret);

            return ret;
        }

        public static string IsTVSPicSizeResized()
        {
            SealLogger.D("SealProductInfo - IsTVSPicSizeResized");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("isTVSPicSizeResized");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            SealLogger.D("SealProductInfo - isTVSPicSizeResized = " + ret);

            return ret;
        }

        /// <summary>
        /// Unlike the other methods, this one returns parsed JsonData instead of the reply string,
        /// and it maps one reply to null.
        /// </summary>
        public static JsonData GetIOTDeviceInfo()
        {
            SealLogger.D("SealProductInfo - getIOTDeviceInfo");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("ProductInfo");
            cmdObj.SetFunction("getIOTDeviceInfo");

            string ret = (WebsocketConnection.SendSync(cmdObj.GetCommand()));

            // A reply of exactly "-1" returns null before anything is logged or parsed, so callers
            // must check for null. Any other string goes on to CommonFunc.ParseToJson.
            if (ret == "-1")
            {
                return null;
            }

            // Logging sits after the "-1" check, so only replies that will be parsed are logged
            // here.
            SealLogger.D("SealProductInfo - getIOTDeviceInfo = " + ret);

            // Whatever ParseToJson does with text that is not valid JSON is also what this method
            // does, since it adds no handling of its own around the call.
            return CommonFunc.ParseToJson(ret);
        }

    }
}
