/*
 * Describes one file in a socket transfer as JSON: connection id, security key, version, file id,
 * name and type, num, total and file length. Each property is serialized under the name in its
 * JsonProperty attribute.
 */
using Newtonsoft.Json;

namespace Tizen.TV.Service.ContentSharing.ContentProvider
{
    public class ProviderSocketData
    {
        [JsonProperty("connection_id")]
        public string ConnectionID
        {
            get;
            set;
        }

        [JsonProperty("secKey")]
        public string SecKey
        {
            get;
            set;
        }

        [JsonProperty("version")]
        public string Version
        {
            get;
            set;
        }

        [JsonProperty("fileID")]
        public string FileID
        {
            get;
            set;
        }

        [JsonProperty("fileName")]
        public string FileName
        {
            get;
            set;
        }

        [JsonProperty("fileType")]
        public string FileType
        {
            get;
            set;
        }

        /// <summary>
        /// Num, Total and FileLength are strings rather than numbers, so callers format and parse
        /// them, and each stays null until set.
        /// </summary>
        [JsonProperty("num")]
        public string Num
        {
            get;
            set;
        }

        [JsonProperty("total")]
        public string Total
        {
            get;
            set;
        }

        [JsonProperty("fileLength")]
        public string FileLength
        {
            get;
            set;
        }

    }
}
