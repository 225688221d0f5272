/*
 * Sends channel requests to the TuneHelperV2 module. Every value is passed as a flat string
 * parameter rather than a nested channel object, and the raw reply from the synchronous websocket
 * send is returned.
 */
using Tizen.TV.Service.Seal;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealTuneHelperV2
    {
        /// <summary>
        /// channelNumber and sourceId are both strings, so any formatting of the number is up to
        /// the caller.
        /// </summary>
        public static string SetChannel(string channelNumber, string sourceId)
        {
            JsonData jPara = new JsonData();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TuneHelperV2");
            commandObject.SetFunction("setChannel");
            commandObject.AddParameters("channelNumber", channelNumber);
            commandObject.AddParameters("sourceId", sourceId);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetChannel rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// Sends setTVPlusChannel with four flat string parameters. Its reply is logged under the
        /// same SetChannel label as the method above, so log lines alone do not tell the two apart.
        /// </summary>
        public static string SetTVPlusChannel(string linkType, string providerId, string serviceId, string programId)
        {
            JsonData jPara = new JsonData();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TuneHelperV2");
            commandObject.SetFunction("setTVPlusChannel");
            commandObject.AddParameters("linkType", linkType);
            commandObject.AddParameters("providerId", providerId);
            commandObject.AddParameters("serviceId", serviceId);
            commandObject.AddParameters("programId", programId);
            
            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetChannel rsp : " + strRsp);

            return strRsp;
        }
    }
}
