using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    /// <summary>
    /// Static facade for the "DMR" module; all state is process-wide, so every caller shares one
    /// callback table and one registration flag.
    /// </summary>
    public class SealDmr
    {
        /// <summary>
        /// Delegate for a callback
        /// </summary>
        /// <param name="InValue"> Callback data value</param>
        public delegate void CallbackDelegate(JsonData InValue);

        /// <summary>
        /// Set only from the service's reply to Init, so a failed Init leaves it false and the next
        /// call retries registration.
        /// </summary>
        static bool bRegistered = false;
        /// <summary>
        /// Keyed by the "req" value the service sends back; one callback per key, a later
        /// registration replaces the earlier one.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> DmrCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Init SealDmr
        /// </summary>
        public static void init()
        {
            if (bRegistered == false)
            {
                SealLogger.D("SealDmr - register callback!\n");

                // The reply handler is hooked before Init is sent so an event raised during Init
                // already has a route.
                WebsocketConnection.SetCallback("DMRCallback", DmrCallback);
                CommandObject cmd = new CommandObject();
                cmd.SetModule("DMR");
                cmd.SetFunction("Init");
                string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
                SealLogger.E("SealDmr init result =" + retVal);
                // A false or unparsable reply keeps the flag false, so Attach, Detach and Notify
                // send Init again each time.
                bRegistered = CommonFunc.ParseToBool(retVal);
            }
        }

        /// <summary>
        /// Receive event from CS
        /// </summary>
        /// <param name="RetValue">Receive event value from CS</param>
        /// <returns></returns>
        private static string DmrCallback(JsonData RetValue)
        {
            // Events carry the key at the top level and the payload under "rsp"; a reply without
            // "req" throws here, as nothing catches it.
            String req = RetValue["req"].ToString();

            SealLogger.E("SealDmr - DmrCallback req = " + req);

            // Events whose key has no registered callback are dropped silently.
            if (DmrCBList.ContainsKey(req))
            {
                JsonData tmp = RetValue["rsp"];
                DmrCBList[req](tmp);
            }

            return "";

        }

        /// <summary>
        /// Add Event callback function 
        /// </summary>
        /// <param name="eventType">Event type</param>
        /// <param name="cb">Event listener</param>
        private static void AddEventListener(String eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealDmr - AddEventListener eventType = " + eventType);
            if (DmrCBList.ContainsKey(eventType))
            {
                DmrCBList.Remove(eventType);
            }
            DmrCBList[eventType] = cb;
        }

        /// <summary>
        /// Destory SealDmr
        /// </summary>
        /// <returns></returns>
        public static bool Destroy()
        {
            SealLogger.D("SealDmr - Destroy,remove all the callback event£¡");
            // Callbacks are cleared before the service is told, so events arriving during Destroy
            // find no listener.
            DmrCBList.Clear();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("DMR");
            cmd.SetFunction("Destroy");
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.E("SealDmr Destroy result =" + retVal);
            bRegistered = false; //make sure the next use registers the callback again
            return CommonFunc.ParseToBool(retVal);
        }

        /// <summary>
        /// Set sealdmr callback
        /// </summary>
        /// <param name="cb">Callback delegate function</param>
        public static void SetCallback(CallbackDelegate cb)
        {
            SealLogger.D("SealDmr - setCallback");
            // Stored under "setCallback", so it fires only for events whose "req" is that same
            // string.
            AddEventListener("setCallback", cb);
        }

        /// <summary>
        /// Attach device info to DMR
        /// </summary>
        /// <param name="param_input"> The device info that will attach to DMR</param>
        /// <param name="successCB"> The callback for a successful attach</param>
        /// <param name="failCB"> The callback for a failed attach</param>
        /// <returns></returns>
        public static bool Attach(string param_input, CallbackDelegate successCB, CallbackDelegate failCB)
        {
            init();
            // Both callbacks are stored before the command is sent, so a reply that comes back at
            // once already finds them; a second Attach overwrites the first pair.
            AddEventListener("successCB", successCB);
            AddEventListener("failCB", failCB);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("DMR");
            cmd.SetFunction("attach");
            cmd.AddParameters("input", param_input);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDmr Attach result =" + retVal);
            return CommonFunc.ParseToBool(retVal);

        }

        /// <summary>
        /// Detach device info from DMR
        /// </summary>
        /// <param name="param_input"> The device info that will detach from DMR</param>
        /// <returns></returns>
        public static Boolean Detach(string param_input)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("DMR");
            cmd.SetFunction("detach");
            cmd.AddParameters("input", param_input);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDmr detach result =" + retVal);
            return CommonFunc.ParseToBool(retVal);

        }

        /// <summary>
        /// Notify device info to DMR
        /// </summary>
        /// <param name="param_input"> The device info that will notify to DMR</param>
        /// <returns></returns>
        public static Boolean Notify(string param_input)
        {
            init();
            CommandObject cmd = new CommandObject();
            cmd.SetModule("DMR");
            cmd.SetFunction("notify");
            cmd.AddParameters("input", param_input);
            string retVal = WebsocketConnection.SendSync(cmd.GetCommand());
            SealLogger.D("SealDmr notify result =" + retVal);
            return CommonFunc.ParseToBool(retVal);

        }
    }
}
