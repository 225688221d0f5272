/*
 * Wraps Newtonsoft.Json so that failures are logged instead of thrown.
 */
using Newtonsoft.Json;
using System;

namespace CSAccount.Common_Util
{
    public class Json_Util
    {
        public static T Deserialize<T>(string obj)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(obj);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
            // On bad or mismatched JSON the caller gets default(T), which is null for classes and
            // 0 for int, so the result must be checked.
            return default(T);
        }

        public static string Serialize<T>(T obj)
        {
            try
            {
                // Members that are null or at their default value (0, false) are left out, so an
                // object with only Count=0 serializes as {}.
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    DefaultValueHandling = DefaultValueHandling.Ignore
                };

                return JsonConvert.SerializeObject(obj, settings);
            }
            catch (Exception e)
            {
                SSOLogger.Err(e.Message + " : " + e.StackTrace);
            }
            // An empty string marks a failed serialization.
            return "";
        }
    }
}
