/*
 * Turns JSON objects from a recommendation response into flat records of strings. Each FromJson
 * first builds a default instance whose string properties are all empty. It then copies only the
 * keys that JToken_Check.IsNullOrEmpty judges present, converting each token to text. Any
 * exception is caught and logged as fatal under the "liverecommend" tag, and the method returns
 * false, but the out record is still assigned. The USA variant reuses the base parser, copies its
 * results over, then reads two extra keys.
 */
using System;
using Tizen;
using Newtonsoft.Json.Linq;

namespace LiveRecommendDownloader
{
    /// <summary>
    /// Shared presence test used by every FromJson in this namespace before a key's value is
    /// copied.
    /// </summary>
    public class JToken_Check
    {
        /// <summary>
        /// A token counts as absent when the reference is null (what a JObject indexer returns for
        /// a missing key), when it is an array or object with no children, when it is a zero-length
        /// string, or when it is a JSON null. A number 0 or a boolean false counts as present and
        /// is copied as "0" or "False". The ref parameter is only read.
        /// </summary>
        internal static bool IsNullOrEmpty(ref JToken token)
        {
            return (token == null) ||
                (token.Type == JTokenType.Array && !token.HasValues) ||
                (token.Type == JTokenType.Object && !token.HasValues) ||
                (token.Type == JTokenType.String && token.ToString() == String.Empty) ||
                (token.Type == JTokenType.Null);
        }
    }

    /// <summary>
    /// Live recommendation record. Every property is a string, so numeric JSON values arrive as
    /// their text form.
    /// </summary>
    public class LiveResponse_Recommendation
    {
        public string str_title { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public string image_url { get; set; }
        public string popularity { get; set; }
        public string channel_logo { get; set; }
        public string virtual_channel { get; set; }
        public string resolution { get; set; }
        public string width { get; set; }
        public string height { get; set; }
        public string position { get; set; }
        public string source_id { get; set; }
        public string debug { get; set; }
        public string affinity { get; set; }

        /// <summary>
        /// Empty strings rather than nulls mean a key absent from the JSON leaves "" in the
        /// matching property.
        /// </summary>
        public LiveResponse_Recommendation()
        {
            str_title = "";
            start = "";
            end = "";
            image_url = "";
            popularity = "";
            channel_logo = "";
            virtual_channel = "";
            resolution = "";
            width = "";
            height = "";
            position = "";
            source_id = "";
            debug = "";
            affinity = "";
        }

        /// <summary>
        /// Most keys map to the property of the same name, with three exceptions: "title" fills
        /// str_title, "image_width" fills width and "image_height" fills height. ToString on a
        /// number yields its text, for example 1080 becomes "1080". On a nested object or array it
        /// yields JSON text.
        /// </summary>
        internal static bool FromJson(JObject inJObject, out LiveResponse_Recommendation outRecommendation)
        {
            // Assigned before the try, so callers receive an instance even when false is returned;
            // fields read before the failure keep their parsed values.
            outRecommendation = new LiveResponse_Recommendation();
            try
            {
                // Reading from a null inJObject throws here, and the catch below turns that into a
                // false return.
                JToken value = inJObject["title"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.str_title = value.ToString();
                }
                value = inJObject["start"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.start = value.ToString();
                }
                value = inJObject["end"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.end = value.ToString();
                }
                value = inJObject["image_url"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.image_url = value.ToString();
                }
                value = inJObject["popularity"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.popularity = value.ToString();
                }
                value = inJObject["channel_logo"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.channel_logo = value.ToString();
                }
                value = inJObject["virtual_channel"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.virtual_channel = value.ToString();
                }
                value = inJObject["resolution"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.resolution = value.ToString();
                }
                value = inJObject["image_width"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.width = value.ToString();
                }
                value = inJObject["image_height"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.height = value.ToString();
                }
                value = inJObject["position"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.position = value.ToString();
                }
                value = inJObject["source_id"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.source_id = value.ToString();
                }
                value = inJObject["debug"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.debug = value.ToString();
                }
                value = inJObject["affinity"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.affinity = value.ToString();
                }
            }
            catch (Exception e)
            {
                // Formatting the whole exception keeps its type, message and stack trace in one
                // log entry.
                string exception = string.Format("Exception : {0}", e);
                Log.Fatal("liverecommend", exception);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Adds two US-specific fields on top of the base record and parses them after delegating the
    /// shared keys.
    /// </summary>
    public class LiveResponse_Recommendation_USA : LiveResponse_Recommendation
    {
        /// <summary>
        /// Unlike the string properties, this one is not initialised, so it stays null when
        /// "show_program_ids" is absent or empty.
        /// </summary>
        public JArray show_program_ids { get; set; }
        public string is_new_play { get; set; }
        public LiveResponse_Recommendation_USA()
        {
            // Only is_new_play gets a default here; the base constructor runs first and fills the
            // inherited strings.
            is_new_play = "";
        }

        internal static bool FromJson(JObject inJObject, out LiveResponse_Recommendation_USA outRecommendation)
        {
            outRecommendation = new LiveResponse_Recommendation_USA();
            try
            {
                LiveResponse_Recommendation cachAppMetadata;
                // The base parser assigns its out record before its own try, so the copy below
                // always reads a non-null object holding either parsed values or empty strings.
                LiveResponse_Recommendation.FromJson(inJObject, out cachAppMetadata);
                // Each inherited property is copied one by one because the base parser creates its
                // own instance rather than filling this one; a property added to the base class
                // needs a line here too.
                outRecommendation.str_title = cachAppMetadata.str_title;
                outRecommendation.start = cachAppMetadata.start;
                outRecommendation.end = cachAppMetadata.end;
                outRecommendation.image_url = cachAppMetadata.image_url;
                outRecommendation.popularity = cachAppMetadata.popularity;
                outRecommendation.channel_logo = cachAppMetadata.channel_logo;
                outRecommendation.virtual_channel = cachAppMetadata.virtual_channel;
                outRecommendation.resolution = cachAppMetadata.resolution;
                outRecommendation.width = cachAppMetadata.width;
                outRecommendation.height = cachAppMetadata.height;
                outRecommendation.position = cachAppMetadata.position;
                outRecommendation.source_id = cachAppMetadata.source_id;
                outRecommendation.debug = cachAppMetadata.debug;
                outRecommendation.affinity = cachAppMetadata.affinity;

                // If inJObject is null, the base call only logs and returns; this indexer then
                // throws, and the catch here returns false.
                JToken value = inJObject["is_new_play"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.is_new_play = value.ToString();
                }
                value = inJObject["show_program_ids"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    // Kept as a JArray instead of text, so callers can walk the ids as tokens.
                    outRecommendation.show_program_ids = value.ToObject<JArray>();
                }
            }
            catch (Exception e)
            {
                string exception = string.Format("Exception : {0}", e);
                Log.Fatal("liverecommend", exception);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// DVR recommendation record whose JSON keys are camelCase and match the property names
    /// exactly.
    /// </summary>
    public class DVRResponse_Recommendation
    {
        public string title { get; set; }
        public string imageUrl { get; set; }
        public string actionUrl { get; set; }
        public string season { get; set; }
        public string episode { get; set; }
        public string tmsProgramId { get; set; }
        public DVRResponse_Recommendation()
        {
            title = "";
            imageUrl = "";
            actionUrl = "";
            season = "";
            episode = "";
            tmsProgramId = "";
        }

        /// <summary>
        /// Same pattern as the live parser: start from empty strings, then overwrite each field
        /// whose key is present.
        /// </summary>
        internal static bool FromJson(JObject inJObject, out DVRResponse_Recommendation outRecommendation)
        {
            outRecommendation = new DVRResponse_Recommendation();
            try
            {
                JToken value = inJObject["title"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.title = value.ToString();
                }
                value = inJObject["imageUrl"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.imageUrl = value.ToString();
                }
                value = inJObject["actionUrl"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.actionUrl = value.ToString();
                }
                value = inJObject["season"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.season = value.ToString();
                }
                value = inJObject["episode"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.episode = value.ToString();
                }
                value = inJObject["tmsProgramId"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outRecommendation.tmsProgramId = value.ToString();
                }
            }
            catch (Exception e)
            {
                // Only the stack trace is logged here, so the exception type and message do not
                // appear in this entry, unlike in the other parsers.
                Log.Fatal("liverecommend", e.StackTrace);
                return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Program image record; the height and width are kept as strings just as they come from the
    /// JSON.
    /// </summary>
    public class DVRResponse_ProgramImage
    {
        public string provider_id { get; set; }
        public string image_url { get; set; }
        public string image_height { get; set; }
        public string image_width { get; set; }

        public DVRResponse_ProgramImage()
        {
            provider_id = "";
            image_url = "";
            image_height = "";
            image_width = "";
        }

        /// <summary>
        /// Keys match the property names one to one; a missing or empty key leaves that property as
        /// "".
        /// </summary>
        internal static bool FromJson(JObject inJObject, out DVRResponse_ProgramImage outImage)
        {
            outImage = new DVRResponse_ProgramImage();
            try
            {
                JToken value = inJObject["provider_id"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outImage.provider_id = value.ToString();
                }
                value = inJObject["image_url"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outImage.image_url = value.ToString();
                }
                value = inJObject["image_height"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outImage.image_height = value.ToString();
                }
                value = inJObject["image_width"];
                if (!JToken_Check.IsNullOrEmpty(ref value))
                {
                    outImage.image_width = value.ToString();
                }
            }
            catch (Exception e)
            {
                string exception = string.Format("Exception : {0}", e);
                Log.Fatal("liverecommend", exception);
                return false;
            }
            return true;
        }
    }
}
