/*
 * Drives the DMR module of a websocket service through static state that the whole process shares.
 * Each call builds a command with module DMR and a function name, sends it with
 * WebsocketConnection.SendSync and turns the reply into a bool with CommonFunc.ParseToBool.
 * Attach, Detach and Notify first run init. init registers DmrCallback under the name DMRCallback
 * and sends Init. DmrCallback then routes each incoming reply to the handler stored under its req
 * name. Destroy clears those handlers and resets the flag, so the next call runs init again.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Seal;
using LitJson;

namespace Tizen.TV.Service.Seal
{
    public class SealDmr
    {
        /// <summary>
        /// True only after an Init reply has parsed as true; while it is false, each Attach, Detach
        /// or Notify repeats the callback registration and the Init command.
        /// </summary>
        static bool bRegistered = false;

        //Callback to application
        public delegate void CallbackDelegate(JsonData InValue);//make a template function

        public static void init()
        {
            if (!bRegistered)
            {
                SealLogger.D("SealDmr - register callback!\n");
                WebsocketConnection.SetCallback("DMRCallback", DmrCallback);

                CommandObject sendCmd = new CommandObject();
                sendCmd.SetModule("DMR");
                sendCmd.SetFunction("Init");
                string retString = WebsocketConnection.SendSync(sendCmd.GetCommand());
                SealLogger.D("SealDmr init result =" + retString);
                bRegistered = CommonFunc.ParseToBool(retString);
            }
        }

        /// <summary>
        /// Handlers are keyed by event name, and the names used here are setCallback, successCB and
        /// failCB. A reply reaches a handler only when its req value equals one of these keys.
        /// </summary>
        static Dictionary<string, CallbackDelegate> DmrCBList = new Dictionary<string, CallbackDelegate>();

        /// <summary>
        /// Callback function,  every exculsive commad will call different callback registered by
        private static string DmrCallback(JsonData RetValue)
        {
            string rsp_name = RetValue["req"].ToString();
            SealLogger.D("SealDmr - DmrCallback req = " + rsp_name);

            if (DmrCBList.ContainsKey(rsp_name))
            {
                // Only the rsp part of the reply is handed on; a reply whose req has no stored
                // handler is dropped.
                JsonData JRetValue = RetValue["rsp"];
                //rsp, req, res
                DmrCBList[rsp_name](JRetValue);
            }
            return "";
        }

        private static void AddEventListener(string eventType, CallbackDelegate cb)
        {
            SealLogger.D("SealDmr - AddEventListener eventType = " + eventType);

            // Keeps one handler per event name, so registering a name again replaces its earlier
            // handler.
            if (DmrCBList.ContainsKey(eventType))
                DmrCBList.Remove(eventType);

            DmrCBList[eventType] = cb;
        }

        //team seal API
        public static bool Destroy()
        {
            SealLogger.D("SealDmr - Destroy,remove all the callback event！");
            DmrCBList.Clear();

            CommandObject sendCmd = new CommandObject();
            sendCmd.SetModule("DMR");
            sendCmd.SetFunction("Destroy");
            string retString = WebsocketConnection.SendSync(sendCmd.GetCommand());
            SealLogger.D("SealDmr Destroy result =" + retString);
            // The flag is reset whatever Destroy's reply says, so the next Attach, Detach or
            // Notify sends Init again.
            bRegistered = false;

            return CommonFunc.ParseToBool(retString);
        }

        //Api from Dmr thin .js
        public static void SetCallback(CallbackDelegate cb)
        {
            SealLogger.D("SealDmr - setCallback");
            // Does not call init, so this handler fires only after some other call has registered
            // DMRCallback.
            AddEventListener("setCallback", cb);
        }       

        public static bool Attach(string param_input, CallbackDelegate successCB, CallbackDelegate failCB)
        {
            init();
            // Both handlers are stored before the attach command goes out, so they are in place
            // when replies to it are routed.
            AddEventListener("successCB", successCB);
            AddEventListener("failCB", failCB);

            CommandObject sendCmd = new CommandObject();
            sendCmd.SetModule("DMR");
            sendCmd.SetFunction("attach");
            sendCmd.AddParameters("input", param_input);

            string retString = WebsocketConnection.SendSync(sendCmd.GetCommand());
            SealLogger.D("SealDmr Attach result =" + retString);

            return CommonFunc.ParseToBool(retString);
        }

        public static bool Detach(string param_input)
        {
            init();
            CommandObject sendCmd = new CommandObject();
            sendCmd.SetModule("DMR");
            sendCmd.SetFunction("detach");
            sendCmd.AddParameters("input", param_input);

            string retString = WebsocketConnection.SendSync(sendCmd.GetCommand());
            SealLogger.D("SealDmr detach result =" + retString);

            return CommonFunc.ParseToBool(retString);
        }

        public static bool Notify(string param_input)
        {
            init();
            CommandObject sendCmd = new CommandObject();
            sendCmd.SetModule("DMR");
            sendCmd.SetFunction("notify");
            sendCmd.AddParameters("input", param_input);

            string retString = WebsocketConnection.SendSync(sendCmd.GetCommand());
            SealLogger.D("SealDmr notify result =" + retString);

            return CommonFunc.ParseToBool(retString);
        }
    }
}
