/*
 * Wraps Newtonsoft.Json so callers receive a fallback value instead of an exception. A string is
 * parsed into a JObject, single keys are read as string, int, ulong or bool with a fixed default,
 * and two helpers extract the newClientData or clientList member from a message and deserialize it
 * into a typed object. Each parse step catches its own exceptions and reports them through LOG.E.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VisualController
{
    class JsonUtil
    {
        /// <summary>
        /// Returns null for a null or empty string, and also for any text JObject.Parse rejects,
        /// such as a JSON array like [1], which is not an object.
        /// </summary>
        public static JObject GetJsonObjectFromString(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                LOG.E("jsonString is null or empty.");
                return null;
            }

            try
            {
                JObject jsonObject = JObject.Parse(jsonString);
                if (null == jsonObject)
                {
                    LOG.E("jsonObject is null.");
                    return null;
                }

                return jsonObject;
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }

            return null;
        }

        /// <summary>
        /// Returns string.Empty for a null object, an empty key, a missing key or a JSON null, so
        /// an absent key cannot be told apart from a stored "". A present value comes back through
        /// ToString; for example, {"a":"x"} gives x without quotes and {"a":5} gives 5.
        /// </summary>
        public static string GetJsonValueStringByKey(JObject jsonObject, string key)
        {

            if (null == jsonObject)
            {
                LOG.E("jsonObject is null.");
                return string.Empty;
            }

            if (string.IsNullOrEmpty(key))
            {
                LOG.E("key is null or empty.");
                return string.Empty;
            }

            try
            {
                JToken jToken = jsonObject[key];
                if ((null == jToken) || (JTokenType.Null == jToken.Type))
                {
                    return string.Empty;
                }

                return jToken.ToString();
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }

            return string.Empty;
        }


        /// <summary>
        /// This method has no null check, so a null jsonObject throws inside the try and also ends
        /// at -1. A stored -1 therefore cannot be told apart from a missing key.
        /// </summary>
        public static int GetJsonValueIntByKey(JObject jsonObject, string key)
        {
            try
            {
                JToken jToken = jsonObject[key];
                if ((null == jToken) || (JTokenType.Null == jToken.Type))
                {
                    return -1;
                }

                return (int)jToken;
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }

            return -1;
        }

        /// <summary>
        /// Returns 0 for a missing key or a JSON null, and also when the conversion throws, so a
        /// stored 0 cannot be told apart from these cases.
        /// </summary>
        public static ulong GetJsonValueUlongByKey(JObject jsonObject, string key)
        {
            try
            {
                JToken jToken = jsonObject[key];
                if ((null == jToken) || (JTokenType.Null == jToken.Type))
                {
                    return 0;
                }

                return (ulong)jToken;
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }

            return 0;
        }

        /// <summary>
        /// Returns false for a missing key, a JSON null or a failed conversion, so a stored false
        /// cannot be told apart from these cases.
        /// </summary>
        public static bool GetJsonValueBoolByKey(JObject jsonObject, string key)
        {
            try
            {
                JToken jToken = jsonObject[key];
                if ((null == jToken) || (JTokenType.Null == jToken.Type))
                {
                    return false;
                }

                return (bool)jToken;
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }

            return false;
        }

        /// <summary>
        /// The nested member is turned back into text and then parsed a second time here.
        /// Deserialization runs outside any try, so a mapping error reaches the caller, and an
        /// empty string from a missing member gives null.
        /// </summary>
        public static VirtualScreenNewClientData GetNewClientData(string json)
        {
            string newClientDataJsonString = GetNewClientDataJsonString(json);
            return JsonConvert.DeserializeObject<VirtualScreenNewClientData>(newClientDataJsonString);
        }

        public static VirtualScreenClientList GetClientList(string json)
        {
            string clientListJsonString = GetClientListJsonString(json);
            return JsonConvert.DeserializeObject<VirtualScreenClientList>(clientListJsonString);
        }

        /// <summary>
        /// The null-conditional operators turn a failed parse or a missing member into string.Empty
        /// rather than throwing.
        /// </summary>
        private static string GetNewClientDataJsonString(string jsonMessage)
        {
            try
            {
                JObject jsonObect = GetJsonObjectFromString(jsonMessage);
                string newClientDataJsonString = jsonObect?["newClientData"]?.ToString() ?? string.Empty;
                return newClientDataJsonString;
            }
            catch (Exception e)
            {
                LOG.E(e.ToString());
            }
            return string.Empty;
        }

        private static string GetClientListJsonString(string jsonMessage)
        {
            try
            {
                JObject jsonObect = GetJsonObjectFromString(jsonMessage);
                string clientListJsonString = jsonObect?["clientList"]?.ToString() ?? string.Empty;
                return clientListJsonString;
            }
            catch (Exception e)
            {
                LOG.E("Exception: "+e.Message);
            }
            return string.Empty;
        }
    }
}
