/*
 * Sends notification requests to the "NotificationHelper" module over WebsocketConnection without
 * waiting, and delivers each answer to a callback the caller supplies. Every request method runs
 * init, which registers NotiCallback with the connection under "NOTICallback" the first time it
 * runs. The method then stores the callback in NotiCBList under the same name as the function it
 * sends, such as "add_noti", and calls SendAsync. When a message arrives, NotiCallback uses its
 * "req" field to find the stored callback and passes it the "rsp" value as JsonData. The request
 * methods themselves return an empty string, so results reach the caller only through the
 * callback.
 */
using LitJson;
using System;
using System.Collections.Generic;
using Tizen.TV.Service.Http;
using Tizen.TV.Service.Pisa.IPC;

namespace Tizen.TV.Service.Seal
{
    public class SealNotification
    {
        /// <summary>
        /// Guards init so that NotiCallback is registered with the connection only once; all
        /// callers share this flag.
        /// </summary>
        static bool bRegistered = false;

        /// <summary>
        /// Receives the "rsp" member of an incoming message as JsonData, without parsing it.
        /// </summary>
        public delegate void CallbackDelegate(JsonData InValue);

        /// <summary>
        /// Holds one callback per request name, and registering again for a name replaces the
        /// previous callback. As a result, if two add_noti requests are pending, both replies go to
        /// the callback passed last.
        /// </summary>
        static Dictionary<string, CallbackDelegate> NotiCBList = new Dictionary<string, CallbackDelegate>();

        static void init()
        {
            if(bRegistered == false)
            {
                SealLogger.D("SealNoti - register callback!\n");  
                WebsocketConnection.SetCallback("NOTICallback", new WebsocketConnection.ReceiveDelegate(NotiCallback));
                bRegistered = true;
            }
        }

        /// <summary>
        /// For example, {"req":"get_noti","rsp":{...}} calls the get_noti callback with the rsp
        /// object, while a req with no stored callback is only logged. Always returns an empty
        /// string.
        /// </summary>
        static String NotiCallback(JsonData RetValue)
        {
            string type = RetValue["req"].ToString();
            SealLogger.D("Seal - NotiCallback req = " + type);

            if (NotiCBList.ContainsKey(type))
            {
                 NotiCBList[type](RetValue["rsp"]);
            }            
            return "";
        }

        /// <summary>
        /// Public, so callers can also register for req names that none of the request methods here
        /// use. The old entry is removed first, leaving exactly one callback per eventType.
        /// </summary>
        public static void AddEventListener(string eventType, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNoti - NotiCBList eventType = " + eventType);

            if (NotiCBList.ContainsKey(eventType))
            {
                NotiCBList.Remove(eventType);
            }
            NotiCBList[eventType] = CbFunc;
        }

        /// <summary>
        /// Registers CbFunc under "add_noti" before sending, so a reply that arrives immediately
        /// still finds it.
        /// </summary>
        public static String Add(String strNotification, String strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification add_noti 111 strNotification:" + strNotification);
            string ret = "";
            init();
            AddEventListener("add_noti", CbFunc);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("NotificationHelper");
            cmd.SetFunction("add_noti");
            cmd.AddParameters("strNotification", strNotification);            
            // Does not wait for a reply; CbFunc is called later from NotiCallback if a message
            // with req "add_noti" arrives.
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D("SealNotification Add ret = " + ret.ToString());

            // Always the empty string assigned above.
            return ret;
        }

        /// <summary>
        /// Follows the same sequence as Add, but registers the callback under "delete_noti" and
        /// sends "delete_noti".
        /// </summary>
        public static String Remove(String strNotification, String strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification delete_noti strNotification:" + strNotification);
            string ret = "";
            init();
            AddEventListener("delete_noti", CbFunc);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("NotificationHelper");
            cmd.SetFunction("delete_noti");
            cmd.AddParameters("strNotification", strNotification);            
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D("SealNotification Remove ret = " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Follows the same sequence as Add, keyed and sent as "update_noti".
        /// </summary>
        public static String Update(String strNotification, String strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification update_noti strNotification:" + strNotification);
            string ret = "";
            init();
            AddEventListener("update_noti", CbFunc);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("NotificationHelper");
            cmd.SetFunction("update_noti");
            cmd.AddParameters("strNotification", strNotification);            
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D("SealNotification Update ret = " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Follows the same sequence as Add, keyed and sent as "update_list".
        /// </summary>
        public static String UpdateList(String strNotification, String strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification UpdateList strNotification:" + strNotification);
            string ret = "";
            init();
            AddEventListener("update_list", CbFunc);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("NotificationHelper");
            cmd.SetFunction("update_list");
            cmd.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D("SealNotification UpdateList ret = " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Follows the same sequence as Add, keyed and sent as "get_noti"; the requested data
        /// arrives only as the JsonData passed to CbFunc.
        /// </summary>
        public static String Get(String strNotification, String strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification get_noti strNotification:" + strNotification);
            string ret = "";
            init();
            AddEventListener("get_noti", CbFunc);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("NotificationHelper");
            cmd.SetFunction("get_noti");
            cmd.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D("SealNotification Get ret = " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// The event key "get_noti_id_list" matches the function name that is sent, which is what
        /// lets NotiCallback route the reply to CbFunc.
        /// </summary>
        public static String GetIDList(String strNotification, String strPanelName, CallbackDelegate CbFunc) 
        {
            SealLogger.D("SealNotification GetIDList strNotification:" + strNotification);
            string ret = "";
            init();
            AddEventListener("get_noti_id_list", CbFunc);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("NotificationHelper");
            cmd.SetFunction("get_noti_id_list");
            cmd.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D("SealNotification GetIDList ret = " + ret.ToString());

            return ret;
        }

        /// <summary>
        /// Follows the same pattern, registering and sending "show_remindMe"; unlike the other
        /// methods, its closing log line does not include the return value.
        /// </summary>
        public static String RemindMe(String strNotification, string strPanelName, CallbackDelegate CbFunc)
        {
            SealLogger.D("SealNotification show_remindMe 11.6 strNotification:" + strNotification);
            string ret = "";
            init();
            AddEventListener("show_remindMe", CbFunc);
            CommandObject cmd = new CommandObject();
            cmd.SetModule("NotificationHelper");
            cmd.SetFunction("show_remindMe");
            cmd.AddParameters("strNotification", strNotification);
            WebsocketConnection.SendAsync(cmd.GetCommand(), null);
            SealLogger.D("SealNotification RemindMe ret");
            return ret;
        }
    }
}
