/*
 * Holds preview fields whose names match the JSON keys that Newtonsoft.Json maps by name, with
 * string flags under a nested extension. Deserializer is a generic helper that times the parse and
 * logs any failure before throwing it on.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Newtonsoft.Json;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    /// <summary>
    /// The class for DH Preview data.
    /// </summary>
    internal class DHPreviewData
    {
        public string age = null;
        public string title = null;
        public string focused_icon = null;
        public Extension extension = null;

        public DHPreviewData()
        {
        }

        /// <summary>
        /// The Extension class.
        /// </summary>
        public class Extension
        {
            public string is_lock = null;
            public string display_from = null;
            public string display_until = null;
            public string is_progress = null;

            public Extension()
            {
            }
        }

        internal static T Deserializer<T>(string str) where T : class, new()
        {
            T deserializedResponse = new T();
            // The "Deserializer" CheckTime is disposed when the block ends, whether by return or
            // by throw.
            using (CheckTime checker = new CheckTime("Deserializer"))
            {
                try
                {
                    // The result replaces the instance from new T(), so that instance is never
                    // used.
                    deserializedResponse = JsonConvert.DeserializeObject<T>(str);
                }
                catch (Exception e)
                {
                    FSLogger.ErrorC("Exception: %s1", e.Message);
                    // Callers still see the failure, so they must handle the exception themselves.
                    throw e;
                }
                return deserializedResponse;
            }
        }
    }
}
