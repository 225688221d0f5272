using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Static facade for the "MessagePort" module; incoming messages all go to the single callback
    /// set by SetMessagePortCallback.
    /// </summary>
    public class SealMessagePort
    {
        /// <summary>
        /// Delegate for a callback
        /// </summary>
        /// <param name="InValue"> Callback data value</param>
        public delegate void CallbackDelegate(JsonData InValue);
      
        static Boolean bRegistered = false;
        private static Dictionary<string, CallbackDelegate> MessagePortCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Init Messageport
        /// </summary>
        private static void init()
        {
            if (bRegistered == false)
            {
                SealLogger.D("SealMessagePort - register callback!\n");

                WebsocketConnection.SetCallback("MessagePortCallback", MessagePortCallback);
                // Flag is set after the handler is hooked and never reset, so registration happens
                // once per process.
                bRegistered = true;
            }
        }

        /// <summary>
        /// Receive event from CS
        /// </summary>
        /// <param name="RetValue">Receive event value from CS</param>
        /// <returns></returns>
        private static string MessagePortCallback(JsonData RetValue)
        {
            // Unlike the other modules, the routing key sits inside "rsp"; a reply missing "rsp"
            // or "req" throws here.
            String req = RetValue["rsp"]["req"].ToString();
            SealLogger.D("SealMessagePort - MessagePortCallback req = " + req);

            // Only the key "MessagePortCallback" is ever stored, so only replies with that "req"
            // reach the app.
            if (MessagePortCBList.ContainsKey(req))
            {
                JsonData tmp = RetValue["rsp"];
                MessagePortCBList[req](tmp);
            }
            return "";
        }

        /// <summary>
        /// Set messageport callback
        /// </summary>
        /// <param name="cb">callback delegate function</param>
        public static void SetMessagePortCallback(CallbackDelegate cb)
        {
            SealLogger.D("SealMessagePort - SetMessagePortCallback");
            if (MessagePortCBList.ContainsKey("MessagePortCallback"))
            {
                MessagePortCBList.Remove("MessagePortCallback");
            }
            MessagePortCBList["MessagePortCallback"] = cb;
        }

        /// <summary>
        /// Register the local port for sending or receiving message
        /// </summary>
        /// <param name="port">local port name</param>
        /// <returns></returns>
        public static int RegisterLocalPort(string port)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MessagePort");
            cmd.SetFunction("registerLocalPort");
            cmd.AddParameters("localPort", port);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealMessagePort RegisterLocalPort result =" + retVal);
            // int.Parse throws FormatException on an empty or non-numeric reply and
            // OverflowException beyond the int range.
            return int.Parse(retVal);

        }

        /// <summary>
        /// Check the remoteport info to obtain the remote port status
        /// </summary>
        /// <param name="remoteappid">remote appid</param>
        /// <param name="remoteport">remote port name</param>
        /// <returns></returns>
        public static int CheckRemotePort(string remoteappid, string remoteport)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MessagePort");
            cmd.SetFunction("checkRemotePort");
            cmd.AddParameters("remoteAppid", remoteappid);
            cmd.AddParameters("remotePort", remoteport);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealMessagePort CheckRemotePort result =" + retVal);
            return int.Parse(retVal);

        }

        /// <summary>
        /// Send the json data to remote port
        /// </summary>
        /// <param name="remoteappid">remote appid</param>
        /// <param name="remoteport">remote port name</param>
        /// <param name="msg">json data</param>
        /// <returns></returns>
        public static int SendMessage(string remoteappid, string remoteport, JsonData msg)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MessagePort");
            cmd.SetFunction("sendMessage");
            cmd.AddParameters("remoteAppid", remoteappid);
            cmd.AddParameters("remotePort", remoteport);
            // The JSON object is passed as is, whereas SendMessageWithLocalport takes the data as
            // a string.
            cmd.AddParameters("data", msg);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealMessagePort SendMessage result =" + retVal);
            return int.Parse(retVal);

        }

        /// <summary>
        /// Send the message to remote port by using the local port id
        /// </summary>
        /// <param name="remoteappid">remote appid</param>
        /// <param name="remoteport">remote port name</param>
        /// <param name="msg">json data</param>
        /// <param name="localportid">local port id</param>
        /// <returns></returns>
        public static int SendMessageWithLocalport(string remoteappid, string remoteport, string msg, string localportid)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MessagePort");
            cmd.SetFunction("sendMessageWithLocalport");
            cmd.AddParameters("remoteAppid", remoteappid);
            cmd.AddParameters("remotePort", remoteport);
            cmd.AddParameters("data", msg);
            // The local port id is the value returned by RegisterLocalPort, passed back as a
            // string.
            cmd.AddParameters("localPortid", localportid);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealMessagePort SendMessageWithLocalport result =" + retVal);
            return int.Parse(retVal);

        }

        /// <summary>
        /// Unregister the local port
        /// </summary>
        /// <param name="localportid">the local port id</param>
        /// <returns></returns>
        public static int UnregisterLocalPort(string localportid)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("MessagePort");
            cmd.SetFunction("unregisterLocalPort");
            cmd.AddParameters("localPortid", localportid);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealMessagePort UnregisterLocalPort result =" + retVal);
            return int.Parse(retVal);
        }
    }
}
