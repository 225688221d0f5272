/*
 * Asks the "TuneHelper" service to tune using one of several channel descriptions and returns its
 * raw reply. Every method sends function "setChannel" with a tuneType string plus a nested
 * "channel" JSON object. Only the fields in that object differ, chosen by which method is called:
 * major/minor/serviceId, major/minor/programId, major/minor with a separate source, a url, or a
 * chNum. tuneType is forwarded unchecked, so the caller must pass one that fits the fields the
 * chosen method sends.
 */
using System;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// SealTuneHelper
    /// </summary>
    public class SealTuneHelper
    {
        /// <summary>
        /// Set Antenna
        /// </summary>
        /// <param name="tuneType">tune type</param>
        /// <param name="major">major number</param>
        /// <param name="minor">minor number</param>
        /// <param name="serviceId">service id</param>
        /// <returns>result message</returns>
        public static string SetAntenna(string tuneType, int major, int minor, int serviceId)
        {
            JsonData ch = new JsonData();
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TuneHelper");
            cmdObj.SetFunction("setChannel");
            cmdObj.AddParameters("tuneType", tuneType);
            // Makes ch a JSON object so the keyed Add calls below build named fields.
            ch.SetJsonType(JsonType.Object);
            ch.Add("major", major);
            ch.Add("minor", minor);
            ch.Add("serviceId", serviceId);
            // ch now holds e.g. {"major":7,"minor":1,"serviceId":3} and goes out as the single
            // channel parameter.
            cmdObj.AddParameters("channel", ch);

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetAntenna rsp : " + jsonStr);

            // The reply is returned as received; no success check is made here.
            return jsonStr;
        }

        /// <summary>
        /// Set Antenna using programSourceId
        /// </summary>
        /// <param name="tuneType">tuneType</param>
        /// <param name="major">major</param>
        /// <param name="minor">minor</param>
        /// <param name="programSourceId">programSourceId</param>
        /// <returns>result message</returns>
        public static string SetAntennaUsingPrgSrcId(string tuneType, int major, int minor, string programSourceId)
        {
            JsonData ch = new JsonData();
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TuneHelper");
            cmdObj.SetFunction("setChannel");
            cmdObj.AddParameters("tuneType", tuneType);
            ch.SetJsonType(JsonType.Object);
            ch.Add("major", major);
            ch.Add("minor", minor);
            // The program source id is a string and goes under "programId", in place of the
            // numeric serviceId that SetAntenna sends.
            ch.Add("programId", programSourceId);
            cmdObj.AddParameters("channel", ch);

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetAntenna rsp : " + jsonStr);

            return jsonStr;
        }

        /// <summary>
        /// Set MBR
        /// </summary>
        /// <param name="tuneType">tune type</param>
        /// <param name="major">major number</param>
        /// <param name="minor">minor number</param>
        /// <param name="source">source</param>
        /// <returns>result message</returns>
        public static string SetMBR(string tuneType, int major, int minor, int source)
        {
            JsonData ch = new JsonData();
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TuneHelper");
            cmdObj.SetFunction("setChannel");
            cmdObj.AddParameters("tuneType", tuneType);
            ch.SetJsonType(JsonType.Object);
            ch.Add("major", major);
            ch.Add("minor", minor);
            cmdObj.AddParameters("channel", ch);
            // source is added beside channel, not inside it, unlike the channel numbers.
            cmdObj.AddParameters("source", source);

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetMBR rsp : " + jsonStr);

            return jsonStr;
        }

        /// <summary>
        /// Set MVPD
        /// </summary>
        /// <param name="tuneType">tune type</param>
        /// <param name="url">url</param>
        /// <returns>result message</returns>
        public static string SetMVPD(string tuneType, string url)
        {
            JsonData ch = new JsonData();
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TuneHelper");
            cmdObj.SetFunction("setChannel");
            cmdObj.AddParameters("tuneType", tuneType);
            ch.SetJsonType(JsonType.Object);
            // Only the url goes into the channel object; no major or minor numbers are sent.
            ch.Add("url", url);
            cmdObj.AddParameters("channel", ch);

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SEAL_CS_TEST - SetMVPD rsp : " + jsonStr);

            return jsonStr;
        }

        /// <summary>
        /// Set RVU
        /// </summary>
        /// <param name="tuneType">tune type</param>
        /// <param name="chNum">chNum</param>
        /// <returns>result message</returns>
        public static string SetRVU(string tuneType, string chNum)
        {
            JsonData ch = new JsonData();
            CommandObject cmdObj = new CommandObject();
            cmdObj.SetModule("TuneHelper");
            cmdObj.SetFunction("setChannel");
            cmdObj.AddParameters("tuneType", tuneType);
            ch.SetJsonType(JsonType.Object);
            // The channel number stays a string under "chNum".
            ch.Add("chNum", chNum);
            cmdObj.AddParameters("channel", ch);

            string jsonStr = WebsocketConnection.SendSync(cmdObj.GetCommand());
            SealLogger.D("SEAL_CS_TEST - GetVconfString rsp : " + jsonStr);

            return jsonStr;
        }
    }
}
