/*
 * Wraps the EBHelper module: each method builds a command with module EBHelper, a function name
 * and usually a numeric field code, then sends it through SendSyncData. SendSyncData picks the
 * transport by TV product year, using WebsocketConnection below 23 and PISAClient otherwise. The
 * Get methods parse a non-empty reply into JsonData and return null for an empty one, while the
 * Add and Delete methods hand back the raw reply string. Change notifications take a separate
 * path: SubscribeDataChanged registers CWCallback with the websocket connection once, and every
 * notification is then passed to each delegate in CWCallbackList.
 */
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Seal;
using Tizen.TV.Service.SealIPC;

namespace Tizen.TV.Service.Seal
{
    // Field Type
    public class SealEBHelper
    {
        /// <summary>
        /// The numeric values are what travels in the field parameter through an int cast; for
        /// example, SEARCH_ALL is sent as 1 and ETC as 10.
        /// </summary>
        public enum EBFieldType
        {
            NONE = -1,
            CONTINUE_WATCHING = 0,
            SEARCH_ALL = 1,
            MY_CONTENT = 2,
            ETC = 10,
            // The name the contents browser (055) deletes an app's continue-watching items by.
            EB_FIELD_APP_ID = CONTINUE_WATCHING
        }

        /// <summary>
        /// Set once CWCallback has been registered and never cleared in this class, so registration
        /// happens on the first SubscribeDataChanged only.
        /// </summary>
        static bool bRegistered = false;
        /// <summary>
        /// Target name passed to PISAClient.SendSync on product years 23 and later.
        /// </summary>
        static string className = "EBHelper";

        /// <summary>
        /// Subscribers that CWCallback notifies in the order they were added. The same delegate may
        /// appear more than once, and each UnsubscribeDataChanged removes one occurrence.
        /// </summary>
        static List<CallbackDelegate> CWCallbackList = new List<CallbackDelegate>();

        //Callback to Tizen Native Apps
        public delegate void CallbackDelegate(JsonData InValue);//make a template function

        // Continue Watching
        public static string AddContinueWatchingItem(JsonData parameters)
        {
            SealLogger.D("EBHelper - AddContinueWatchingItem");

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("AddItem");
            // The caller's parameters form the payload, and the field code 0 for continue watching
            // is added to them, so callers need not supply it.
            jsonObj.SetParameters(parameters);
            jsonObj.AddParameters("field", (int)EBFieldType.CONTINUE_WATCHING);

            string retString = SendSyncData(jsonObj.GetCommand());
            SealLogger.D("EBHelper - AddItem = " + retString );

            return retString;
        }

        // Continue Watching
        public static JsonData GetContinueWatchingItems()
        {
            SealLogger.D("EBHelper - GetContinueWatchingItems");

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("GetItems");
            jsonObj.AddParameters("field", (int)EBFieldType.CONTINUE_WATCHING);

            string retString = SendSyncData(jsonObj.GetCommand());

            // Callers must check for null, because an empty reply is not parsed.
            if (string.IsNullOrEmpty(retString))
            {
                return null;
            }

            SealLogger.D("EBHelper - GetItems = " + retString );
            return JsonMapper.ToObject(retString);
        }

        // Continue Watching
        public static JsonData GetContinueWatchingItemsWithAppId(string appId)
        {
            SealLogger.D("EBHelper - GetContinueWatchingItems");

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("GetItems");
            jsonObj.AddParameters("field", (int)EBFieldType.CONTINUE_WATCHING);
            // Same request as GetContinueWatchingItems, plus an app_id filter.
            jsonObj.AddParameters("app_id", appId);

            string retString = SendSyncData(jsonObj.GetCommand());

            if (string.IsNullOrEmpty(retString))
            {
                return null;
            }

            SealLogger.D("EBHelper - GetItems = " + retString);
            return JsonMapper.ToObject(retString);
        }

        // Entertainment Bar
        public static string AddEBItem(EBFieldType eType, JsonData parameters)
        {
            SealLogger.D("EBHelper - AddEBItem");

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("AddItem");
            jsonObj.SetParameters(parameters);
            // Same payload handling as AddContinueWatchingItem, but the field code comes from
            // eType; for example, MY_CONTENT sends 2.
            jsonObj.AddParameters("field", (int)eType);

            string retString = SendSyncData(jsonObj.GetCommand());
            SealLogger.D("EBHelper - AddItem = " + retString );

            return retString;
        }

        // Entertainment Bar
        public static JsonData GetEBItems(EBFieldType eType)
        {
            SealLogger.D("EBHelper - GetEBItems");

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("GetItems");
            jsonObj.AddParameters("field", (int)eType);

            string retString = SendSyncData(jsonObj.GetCommand());

            if (string.IsNullOrEmpty(retString))
            {
                return null;
            }

            SealLogger.D("EBHelper - GetItems = " + retString );
            return JsonMapper.ToObject(retString);
        }

        // Entertainment Bar
        public static JsonData GetEBItems()
        {
            SealLogger.D("EBHelper - Get All EBItems");

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            // No field parameter is added, so unlike the overload that takes eType, this request
            // carries no field filter.
            jsonObj.SetFunction("GetItems");

            string retString = SendSyncData(jsonObj.GetCommand());

            if (string.IsNullOrEmpty(retString))
            {
                return null;
            }

            SealLogger.D("EBHelper - GetItems = " + retString );
            return JsonMapper.ToObject(retString);
        }

        // Entertainment Bar 
        public static JsonData GetEBItemsWithAppId(EBFieldType eType, string appId)
        {
            SealLogger.D("EBHelper - GetEBItemsWithAppId");

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("GetItems");
            jsonObj.AddParameters("field", (int)eType); 
            jsonObj.AddParameters("app_id", appId);

            string retString = SendSyncData(jsonObj.GetCommand());

            if (string.IsNullOrEmpty(retString))
            {
                return null;
            }

            SealLogger.D("EBHelper - GetItems = " + retString);
            return JsonMapper.ToObject(retString);
        }

        // Entertainment Bar
        public static string DeleteEBItemsAll(EBFieldType eType, string appId)
        {
            SealLogger.D("EBHelper - DeleteEBItemsAll");

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("DeleteItem");
            jsonObj.AddParameters("field", (int)eType);
            jsonObj.AddParameters("app_id", appId);
            // content_id is set to the literal ALL instead of one item's id, so the delete is
            // scoped only by field and app_id.
            jsonObj.AddParameters("content_id", "ALL");

            string retString = SendSyncData( jsonObj.GetCommand());
            SealLogger.D("EBHelper - DeleteEBItemsAll = " + retString );

            return retString;
        }

        private static string CWCallback(JsonData RetValue)
        {
            // The result value is read only for the log line; subscribers get the whole RetValue,
            // not just its rsp part.
            string result = RetValue["rsp"]["result"].ToString();
            SealLogger.D("EBHelper - CWCallback result = " + result);

            foreach (var CbFunction in CWCallbackList)
            {
                // Each subscriber runs in its own try, so one that throws is logged and the rest
                // are still called.
                try
                {
                    CbFunction(RetValue);
                }
                catch (global::System.Exception er)
                {
                    SealLogger.D("SealWas - WasCallback error = " + er);
                }
            }

            return "";
        }

        // SubscribeDataChanged 
        public static void SubscribeDataChanged(CallbackDelegate CbFunc)
        {
            SealLogger.D("EBHelper - SubscribeDataChanged, bRegistered:" + bRegistered);

            // CWCallback is registered on the first subscription only; later subscribers are
            // reached through CWCallbackList.
            if (!bRegistered)
            {
                WebsocketConnection.SetCallback("CWCallback", CWCallback);
                bRegistered = true;
            }

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("SubscribeDataChanged");

            // A SubscribeDataChanged command goes out on every call, and the delegate is added
            // whatever the reply says.
            string retString = SendSyncData(jsonObj.GetCommand());
            SealLogger.D("EBHelper - SubscribeDataChanged ret : " + retString );
            CWCallbackList.Add(CbFunc);
        }

        // UnsubscribeDataChanged 
        public static void UnsubscribeDataChanged(CallbackDelegate CbFunc)
        {
            SealLogger.D("EBHelper - UnsubscribeDataChanged" );

            CommandObject jsonObj = new CommandObject();
            jsonObj.SetModule("EBHelper");
            jsonObj.SetFunction("UnsubscribeDataChanged");

            // The UnsubscribeDataChanged command is sent even while other delegates remain in the
            // list.
            string retString = SendSyncData(jsonObj.GetCommand());
            SealLogger.D("EBHelper - UnsubscribeDataChanged ret : " + retString );

            CWCallbackList.Remove(CbFunc);
        }

        static string SendSyncData(string sendMsg)
        {
            // Product years before 23 use the websocket connection: for example, year 22 goes
            // through WebsocketConnection.SendSync and year 23 through PISAClient.
            if (WebsocketConnection.GetTVProductYear() < 23)
            {
                return WebsocketConnection.SendSync(sendMsg.ToString());
            }
            else
            {
                // PISA requests are sent only after PISAClient reports that its Seal
                // initialization is complete.
                if (PISAClient.CheckSealInitStatus())
                {
                    return PISAClient.SendSync(className, sendMsg.ToString());
                }
                else
                {
                    SealLogger.E("Not connect Dseal PISA service yet");
                    // An empty reply comes back here, so the Get methods return null and the Add
                    // and Delete methods return an empty result.
                    return string.Empty;
                }                
            }
        }
    }
}
