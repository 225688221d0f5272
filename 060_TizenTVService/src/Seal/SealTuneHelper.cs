/*
 * Builds setChannel requests for the TuneHelper module for several kinds of channel. Every method
 * puts the caller's tuneType at the top level and the channel details inside a nested JSON object
 * under the key channel. It then sends the command synchronously over the websocket, logs the
 * reply and returns it as a raw string. Only the contents of that nested object, plus one extra
 * top-level parameter in SetMBR, change from method to method.
 */
using Tizen.TV.Service.Seal;
using System;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealTuneHelper
    {
        public static string SetAntenna(string tuneType, int major, int minor, int serviceId)
        {
            // Holds the nested channel object. It is typed as a JSON object before keys are added,
            // so it goes out as key/value pairs.
            JsonData jPara = new JsonData();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TuneHelper");
            commandObject.SetFunction("setChannel");
            commandObject.AddParameters("tuneType", tuneType);

            jPara.SetJsonType(JsonType.Object);
            jPara.Add("major", major);
            jPara.Add("minor", minor);
            jPara.Add("serviceId", serviceId);
            // For a call SetAntenna("T", 11, 2, 3), the channel parameter carries major 11, minor
            // 2 and serviceId 3, next to the top-level tuneType "T".
            commandObject.AddParameters("channel", jPara);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetAntenna rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// Same request shape as SetAntenna, but the third channel field is the programSourceId
        /// string under the key programId instead of an integer serviceId.
        /// </summary>
        public static string SetAntennaUsingPrgSrcId(string tuneType, int major, int minor, string programSourceId)
        {
            JsonData jPara = new JsonData();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TuneHelper");
            commandObject.SetFunction("setChannel");
            commandObject.AddParameters("tuneType", tuneType);

            jPara.SetJsonType(JsonType.Object);
            jPara.Add("major", major);
            jPara.Add("minor", minor);
            jPara.Add("programId", programSourceId);
            commandObject.AddParameters("channel", jPara);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetAntenna rsp : " + strRsp);

            return strRsp;
        }

        public static string SetMBR(string tuneType, int major, int minor, int source)
        {
            JsonData jPara = new JsonData();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TuneHelper");
            commandObject.SetFunction("setChannel");
            commandObject.AddParameters("tuneType", tuneType);

            jPara.SetJsonType(JsonType.Object);
            jPara.Add("major", major);
            jPara.Add("minor", minor);
            commandObject.AddParameters("channel", jPara);
            // source is added beside channel at the top level, not inside the nested object, so
            // the channel object holds only major and minor.
            commandObject.AddParameters("source", source);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetMBR rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// The nested channel object carries only the url string; no channel numbers are sent.
        /// </summary>
        public static string SetMVPD(string tuneType, string url)
        {
            JsonData jPara = new JsonData();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TuneHelper");
            commandObject.SetFunction("setChannel");
            commandObject.AddParameters("tuneType", tuneType);

            jPara.SetJsonType(JsonType.Object);
            jPara.Add("url", url);
            commandObject.AddParameters("channel", jPara);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetMVPD rsp : " + strRsp);

            return strRsp;
        }

        /// <summary>
        /// Sends the channel number as a string in chNum inside the channel object.
        /// </summary>
        public static string SetRVU(string tuneType, string chNum)
        {
            JsonData jPara = new JsonData();

            CommandObject commandObject = new CommandObject();
            commandObject.SetModule("TuneHelper");
            commandObject.SetFunction("setChannel");
            commandObject.AddParameters("tuneType", tuneType);

            jPara.SetJsonType(JsonType.Object);
            jPara.Add("chNum", chNum);
            commandObject.AddParameters("channel", jPara);

            string strRsp = WebsocketConnection.SendSync(commandObject.GetCommand());
            SealLogger.D("SEAL_CS_TEST - GetVconfString rsp : " + strRsp);

            return strRsp;
        }

    }

}
