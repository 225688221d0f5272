/*
 * Wraps PVR queries as static calls that each build a PVR command carrying the caller's string
 * under the parameter name "param", send it with SendSync and convert the reply. IsRecordingFile
 * and GetCIThumbType turn the reply into JsonData through JsonHelper.ConvertJsonObject, while
 * IsFileExpired turns it into a bool through CommonFunc.ParseToBool.
 */
using Tizen;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealPvr
    {
        #region public method
        /// <summary>
        /// api IsRecordingFile
        /// </summary>
        /// <param name="param_input"></param>
        public static JsonData IsRecordingFile(string param_input)
        {
            SealLogger.D("SealPvr - IsRecordingFile");

            CommandObject command = new CommandObject();
            command.SetModule("PVR");
            command.SetFunction("isRecordingFile");
            // The caller's input is passed through unchanged as "param"; no validation happens
            // here.
            command.AddParameters("param", param_input);

            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealPvr - isRecordingFile = "+ strResult);
            return JsonHelper.ConvertJsonObject(strResult);
        }

        /// <summary>
        /// api getCIThumbType
        /// </summary>
        /// <param name="param_input"></param>
        public static JsonData GetCIThumbType(string param_input)
        {
            SealLogger.D("SealPvr - getCIThumbType");

            CommandObject command = new CommandObject();
            command.SetModule("PVR");
            command.SetFunction("getCIThumbType");
            command.AddParameters("param", param_input);

            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealPvr - getCIThumbType = " + strResult);
            return JsonHelper.ConvertJsonObject(strResult);
        }

        /// <summary>
        /// api IsFileExpired
        /// </summary>
        /// <param name="param_input"></param>
        public static bool IsFileExpired(string param_input)
        {
            SealLogger.D("SealPvr - getCIThumbType");

            CommandObject command = new CommandObject();
            command.SetModule("PVR");
            // The function name here starts with a capital I, unlike the other two PVR calls;
            // changing its case changes the request that is sent.
            command.SetFunction("IsFileExpired");
            command.AddParameters("param", param_input);

            string strResult = WebsocketConnection.SendSync(command.GetCommand());
            SealLogger.D("SealPvr - IsFileExpired = " + strResult);
            return CommonFunc.ParseToBool(strResult);
        }
        #endregion
    }
}
