/*
 * Queries and changes the TV's source and service through "TVS" commands sent over the websocket
 * connection. Each method builds a CommandObject, sends it through SendSync and converts the
 * reply. GetCurrentSourceInfo converts it through CommonFunc.ParseToInt, SetSource and SetService
 * through CommonFunc.ParseToBool, and FindService returns the reply string as is.
 */
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Tv system tool
    /// </summary>
    public class SealTvs
    {
        /// <summary>
        /// Get current source information
        /// </summary>
        /// <param name="type">type</param>
        /// <returns>current source information</returns>
        public static int GetCurrentSourceInfo(int type)
        {
            SealLogger.D("SealTvs - getCurrentSourceInfo");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TVS");
            cmdObj.SetFunction("getCurrentSourceInfo");
            // The requested type is passed through unchecked, and the reply text is handed to
            // ParseToInt.
            cmdObj.AddParameters("type", type);
            
            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealTvs - getCurrentSourceInfo = " + jsonStr);

            return CommonFunc.ParseToInt(jsonStr);
        }

        /// <summary>
        /// Set source
        /// </summary>
        /// <param name="Appid">App id</param>
        /// <param name="ESource">Source</param>
        /// <returns>Command result</returns>
        public static bool SetSource(string Appid, int ESource)
        {
            SealLogger.D("SealTvs - setSource");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TVS");
            cmdObj.SetFunction("setSource");
            // The keys keep their capital letters, "Appid" and "ESource", exactly as written here.
            cmdObj.AddParameters("Appid", Appid);
            cmdObj.AddParameters("ESource", ESource);
            
            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealTvs - setSource = " + jsonStr);

            // The result is whatever ParseToBool makes of the reply text; the raw reply is only
            // logged.
            return CommonFunc.ParseToBool(jsonStr);
        }

        /// <summary>
        /// Set Service
        /// </summary>
        /// <param name="Serviceid">Service id</param>
        /// <returns>Command result</returns>
        public static bool SetService(string Serviceid)
        {
            SealLogger.D("SealTvs - setService");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TVS");
            cmdObj.SetFunction("setService");
            cmdObj.AddParameters("Serviceid", Serviceid);
            
            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealTvs - setService = " + jsonStr);

            return CommonFunc.ParseToBool(jsonStr);
        }

        /// <summary>
        /// Find Service
        /// </summary>
        /// <param name="args">args</param>
        /// <returns>Command result</returns>
        public static string FindService(string args)
        {
            SealLogger.D("SealTvs - findService");

            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TVS");
            cmdObj.SetFunction("findService");
            // args sets the whole parameter block through SetParameters instead of adding one
            // named field, so the caller supplies the complete parameter text.
            cmdObj.SetParameters(args);
            
            
            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SealTvs - findService = " + jsonStr);

            return jsonStr;
        }
    }
}
