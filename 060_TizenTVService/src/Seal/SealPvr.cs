/*
 * Bridges PVR requests and events over WebsocketConnection. Init registers PVRCallback under the
 * name "PVRCallback" and sends a synchronous PVR Init command; bRegistered makes this happen once.
 * Incoming events are routed by rsp.eventType to the delegates that AddEventListener stores in
 * PvrCBList and RemoveEventListener takes out. The query methods each build a PVR CommandObject
 * with the caller's string as "param", block on SendSync, and turn the reply into JsonData or a
 * bool. Listeners can be added before Init, because PvrCBList is created statically and is only
 * read when an event arrives.
 */
using System;
using System.Collections.Generic;
using LitJson;

using Log = Tizen.Log;

namespace Tizen.TV.Service.Seal
{
    public class SealPvr
    {
        public static void Init()
        {
            // The flag is set only after SendSync returns, so if SendSync throws, the next Init
            // call registers and sends again.
            if (bRegistered == false)
            {
                SealLogger.D("SealPvr - register callback!\n");
                WebsocketConnection.SetCallback("PVRCallback", PVRCallback);

                CommandObject cmd = new CommandObject();

                cmd.SetModule("PVR");
                cmd.SetFunction("Init");

                // The reply string is never read; Init's only effects are the callback
                // registration and the command itself.
                string resultDataString = WebsocketConnection.SendSync(cmd.GetCommand());

                bRegistered = true;
            }

            return;
        }

        private static string PVRCallback(JsonData RetValue)
        {
            // The event type is the routing key, so it must match the string given to
            // AddEventListener exactly.
            string cbEventType = RetValue["rsp"]["eventType"].ToString();
            SealLogger.D("SealWas - WasCallback eventType = " + cbEventType);

            string data = RetValue["rsp"].ToString();
            // Listeners receive only the rsp object, parsed again from its JSON text, not the
            // whole incoming message.
            JsonData jValue = JsonHelper.ConvertJsonObject(data);

            if (PvrCBList.ContainsKey(cbEventType) == true)
            {
                // Walking the invocation list, instead of calling the combined delegate, lets each
                // listener run in its own try block, so one that throws is logged and the rest
                // still run.
                Delegate[] funcs = PvrCBList[cbEventType].GetInvocationList();
                // now you have a list of those delegates, and can do with it what you please...

                foreach (Delegate func in funcs)
                {
                    CallbackDelegate pFunc = (CallbackDelegate)func;

                    try
                    {
                        pFunc(jValue);
                    }
                    catch (Exception e)
                    {
                        SealLogger.D("SealWas - WasCallback error = " + e);
                    }
                }
            }
            // The return value is empty for every event, and nothing from the listeners is
            // reported back.
            return "";
        }

        public static void AddEventListener(string eventType, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealWas - addEventListener eventType = " + eventType);

            // Delegate.Combine appends, so the same function added twice is called twice per
            // event, in the order it was added.
            if (PvrCBList.ContainsKey(eventType) == true)
            {
                PvrCBList[eventType] = (CallbackDelegate)Delegate.Combine(PvrCBList[eventType], CbFunc);
            }
            else
            {
                PvrCBList[eventType] = CbFunc;
            }
        }

        public static void RemoveEventListener(string eventType, CallbackDelegate CbFunc=null)
        {
            SealLogger.D("SealWas - addEventListener eventType = " + eventType);

            if (PvrCBList.ContainsKey(eventType) == true)
            {
                // Passing no function drops every listener for the event type at once.
                if (CbFunc == null)
                {
                    PvrCBList.Remove(eventType);
                }
                else
                {
                    // If the last delegate is removed the key is dropped rather than left holding
                    // null, so a later event for that type finds no entry.
                    CallbackDelegate remaining = (CallbackDelegate)Delegate.Remove(PvrCBList[eventType], CbFunc);
                    // Delegate.Remove takes out only the last matching entry: with A, B, A
                    // registered, removing A leaves A, B. Removing a function that was never added
                    // leaves the list unchanged.
                    if (remaining == null)
                    {
                        PvrCBList.Remove(eventType);
                    }
                    else
                    {
                        PvrCBList[eventType] = remaining;
                    }
                }
            }
        }

        public static JsonData IsRecordingFile(string param_input)
        {
            SealLogger.D("SealPvr - IsRecordingFile");

            CommandObject cmd = new CommandObject();

            cmd.SetModule("PVR");
            cmd.SetFunction("isRecordingFile");
            cmd.AddParameters("param", param_input);

            // SendSync blocks until the reply arrives; the raw string is logged and then parsed.
            string resultDataString = WebsocketConnection.SendSync(cmd.GetCommand());

            SealLogger.D("SealPvr - isRecordingFile = " + resultDataString);
            return JsonHelper.ConvertJsonObject(resultDataString);
        }

        public static JsonData GetCIThumbType(string param_input)
        {
            SealLogger.D("SealPvr - getCIThumbType");

            CommandObject cmd = new CommandObject();

            cmd.SetModule("PVR");
            cmd.SetFunction("getCIThumbType");
            cmd.AddParameters("param", param_input);

            string resultDataString = WebsocketConnection.SendSync(cmd.GetCommand());

            SealLogger.D("SealPvr - getCIThumbType = " + resultDataString);
            return JsonHelper.ConvertJsonObject(resultDataString);
        }

        public static bool IsFileExpired(string param_input)
        {
            SealLogger.D("SealPvr - getCIThumbType");

            CommandObject cmd = new CommandObject();

            cmd.SetModule("PVR");
            cmd.SetFunction("IsFileExpired");
            cmd.AddParameters("param", param_input);

            string resultDataString = WebsocketConnection.SendSync(cmd.GetCommand());

            SealLogger.D("SealPvr - IsFileExpired = " + resultDataString);
            return CommonFunc.ParseToBool(resultDataString);
        }


        private static bool bRegistered = false;
        /// <summary>
        /// Maps each event type to one multicast delegate that holds all of that type's listeners.
        /// </summary>
        private static Dictionary<string, CallbackDelegate> PvrCBList = new Dictionary<string, CallbackDelegate>();
        public delegate void CallbackDelegate(JsonData InValue);
        public const string EVENT_SVC_PVR_REGISTER_RESULT = "svc_pvr_register_result_pvr_point_cb";
    }
}
