/*
 * Sends usage events to the TV logger. A static table maps each known event name to a code.
 * AddEventLog looks up that code, turns an optional JSON object into a semicolon-separated
 * description and passes the service name, event name, code and description to
 * Logger.AddEventLogSync. Init must run before any event is logged, because the table starts empty
 * and names not in it are dropped.
 */
using LitJson;
using System;
using System.Collections.Generic;
using Tizen.TV.Logger;

namespace Tizen.TV.Service.MyContents
{
    public static class MCKpiLogger
    {
        /// <summary>
        /// Maps each event name to its event code. Only InitEventList fills it, and AddEventLog
        /// reads it both for the membership check and for the code it sends.
        /// </summary>
        static Dictionary<string, string> eventItems = new Dictionary<string, string>();
        const string serviceName = "21_mycontents";
        static JsonData pageKPIInfo = new JsonData();

        public static void Init()
        {
            MCLogger.E("Init.");
            InitEventList();
        }

        private static void InitEventList()
        {
            // Clearing first lets Init run more than once, since Dictionary.Add throws on a key
            // that is already present.
            eventItems.Clear();
            pageKPIInfo.Clear();

            eventItems.Add("B_HOME", "PG001");
            eventItems.Add("B_COTNENT", "PG002");

            eventItems.Add("MP_HOME", "PG301");
            eventItems.Add("SCREEN_MUTE", "EV301");
            eventItems.Add("MP_PREV", "EV302");
            eventItems.Add("MP_PP", "EV303");
            eventItems.Add("MP_NEXT", "EV304");
            eventItems.Add("MP_SHUFFLE", "EV305");
            eventItems.Add("MP_REPEAT", "EV306");
            eventItems.Add("MP_SELECT_MUSIC", "EV307");

            eventItems.Add("FIRST_SELECT_ITEM", "EV001");
            eventItems.Add("CONTENT_CLICK", "EV002");
            eventItems.Add("OPEN_FILTER_OPTION", "EV003");
            eventItems.Add("SELECT_FILTER", "EV004");
            eventItems.Add("OPEN_SORT_OPTION", "EV005");
            eventItems.Add("SELECT_SORT", "EV006");
            eventItems.Add("OPEN_OPTION", "EV007");
            eventItems.Add("SELECT_OPTION", "EV008");
            eventItems.Add("SELECT_INFO", "EV009");
            eventItems.Add("SELECT_DELETE", "EV010");
            eventItems.Add("SEND_TO_USB", "EV011");
            eventItems.Add("APKINSTALL", "EV012");
        }

        /// <summary>
        /// Never throws. An unknown name returns after a log line, and any exception from building
        /// the description or from the logger call is caught and only logged.
        /// </summary>
        public static void AddEventLog(string eventName, JsonData optionDes = null)
        {
            MCLogger.Log("eventName = " + eventName);
            MCLogger.Log("optionDes = " + optionDes);

            try
            {
                if (!eventItems.ContainsKey(eventName))
                {
                    MCLogger.Log("Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }

                var description = BuildDes(optionDes);
                MCLogger.Log("description = " + description);

                Tizen.TV.Logger.Logger.AddEventLogSync(serviceName, eventName, eventItems[eventName], description);
            }
            catch (Exception e)
            {
                MCLogger.Log("Exception error = " + e.Message);
            }
        }

        /// <summary>
        /// Flattens a JSON object of string values into key=value; pairs inside braces and always
        /// ends with the fixed sappid and sappver fields. For example, {"a":"1","b":"2"} gives
        /// {a=1;b=2; followed by those two fields and a closing brace. A null object yields only
        /// the fixed fields in braces.
        /// </summary>
        static string BuildDes(JsonData jsonObj)
        {
            string des = "{";

            if (jsonObj == null)
            {
                des += "sappid=com.quavilor.tv.mycontents;sappver=1.23.0614";
                des += "}";
                return des;
            }

            des = "{";
            // Serializes the object and reads it back as string-to-string pairs; any exception
            // here propagates to the catch in AddEventLog.
            Dictionary<string, string> jsonItemsDict = JsonMapper.ToObject<Dictionary<string, string>>(jsonObj.ToJson());
            foreach (KeyValuePair<string, string> keyValue in jsonItemsDict)
            {
                des += keyValue.Key;
                des += "=";
                des += keyValue.Value;
                des += ";";
            }
            des += "sappid=com.quavilor.tv.mycontents;sappver=1.23.0614";
            des += "}";
            MCLogger.E("Build Des, des = " + des);
            return des;
        }
    }

}
