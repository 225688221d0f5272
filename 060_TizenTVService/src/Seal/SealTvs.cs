/*
 * Calls the TVS module over the websocket and converts some of the replies. GetCurrentSourceInfo
 * yields an int through CommonFunc.ParseToInt, and SetSource and SetService yield a bool through
 * CommonFunc.ParseToBool. FindService returns the reply string as it is. No state is kept between
 * calls.
 */
using Tizen.TV.Service.Seal;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealTvs
    {

        /// <summary>
        /// type is forwarded as it is; what the method returns for a reply that is not a number
        /// depends on CommonFunc.ParseToInt.
        /// </summary>
        public static int GetCurrentSourceInfo(int type)
        {
            SealLogger.D("SealTvs - getCurrentSourceInfo");
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TVS");
            commandObject.SetFunction("getCurrentSourceInfo");
            commandObject.AddParameters("type", type);

            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SealTvs - getCurrentSourceInfo = " + strRet);

            return CommonFunc.ParseToInt(strRet);
        }

        /// <summary>
        /// Parameter keys are sent as Appid and ESource, with exactly this capitalization.
        /// </summary>
        public static bool SetSource(string Appid, int ESource)
        {
            SealLogger.D("SealTvs - setSource");
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TVS");
            commandObject.SetFunction("setSource");
            commandObject.AddParameters("Appid", Appid);
            commandObject.AddParameters("ESource", ESource);
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SealTvs - setSource = " + strRet);
            return CommonFunc.ParseToBool(strRet);
        }

        /// <summary>
        /// The service id travels as a string under the key Serviceid, and the reply is reduced to
        /// a bool by CommonFunc.ParseToBool.
        /// </summary>
        public static bool SetService(string Serviceid)
        {
            SealLogger.D("SealTvs - setService");
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TVS");
            commandObject.SetFunction("setService");
            commandObject.AddParameters("Serviceid", Serviceid);
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SealTvs - setService = " + strRet);
            return CommonFunc.ParseToBool(strRet);
        }
        
        /// <summary>
        /// Unlike the other methods, args is handed to SetParameters whole instead of as one named
        /// parameter, so the caller supplies the full parameter payload.
        /// </summary>
        public static string FindService(string args)
        {
            SealLogger.D("SealTvs - findService");
            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TVS");
            commandObject.SetFunction("findService");
            commandObject.SetParameters(args);
            string strRet = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SealTvs - findService = " + strRet);
            return strRet;
        }
    }
}
