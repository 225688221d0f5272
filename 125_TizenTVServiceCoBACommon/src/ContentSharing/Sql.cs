using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace Tizen.TV.Service.ContentSharing
{
    /// <summary>
    /// The address of a request: "content://&lt;provider id&gt;/&lt;path&gt;?&lt;list&gt;" or a source's own
    /// address ("ftp://user:password@host:port/path"). The list is one name and its values,
    /// "CID=a,b" (content ids) or "FileId=a,b". In JSON it is its text.
    /// </summary>
    [JsonConverter(typeof(SqlUriConverter))]
    public class SqlUri
    {
        private static readonly string CID_QUERY_NAME = "CID";
        private static readonly string FILEID_QUERY_NAME = "FileId";

        public SqlUri(string uri)
        {
            var parsed = new Uri(uri ?? throw new ArgumentNullException(nameof(uri)), UriKind.Absolute);
            Scheme = parsed.Scheme;
            Host = parsed.Host;
            Port = parsed.Port;
            defaultPort = parsed.IsDefaultPort;
            if (!string.IsNullOrEmpty(parsed.UserInfo))
            {
                string[] user = parsed.UserInfo.Split(new[] { ':' }, 2);
                UserName = Uri.UnescapeDataString(user[0]);
                Password = user.Length > 1 ? Uri.UnescapeDataString(user[1]) : null;
            }
            Path = Uri.UnescapeDataString(parsed.AbsolutePath);
            Query = parsed.Query.TrimStart('?');
        }

        private readonly bool defaultPort;

        public string Scheme { get; private set; }
        public string Host { get; private set; }
        /// <summary>The scheme's port when the address names none (-1 for content://).</summary>
        public int Port { get; private set; }
        public string UserName { get; private set; }
        public string Password { get; private set; }
        public string Path { get; private set; }
        /// <summary>The list part, without its '?'; empty when there is none.</summary>
        public string Query { get; private set; }

        public void QueryToList(out List<string> list)
        {
            QueryToList(out list, out UriQueryType type);
        }

        /// <summary>
        /// The values of the list part; null (and None) when there is no list of a known name.
        /// </summary>
        public void QueryToList(out List<string> list, out UriQueryType type)
        {
            list = null;
            type = UriQueryType.None;
            int eq = Query.IndexOf('=');
            if (eq <= 0)
            {
                return;
            }
            string name = Query.Substring(0, eq);
            if (name == CID_QUERY_NAME)
            {
                type = UriQueryType.CIDList;
            }
            else if (name == FILEID_QUERY_NAME)
            {
                type = UriQueryType.FileId;
            }
            else
            {
                return;
            }
            list = Query.Substring(eq + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToList();
        }

        /// <summary>
        /// Makes the list part from the values.
        /// </summary>
        public void ListToQuery(List<string> list, UriQueryType type)
        {
            string name = type == UriQueryType.CIDList ? CID_QUERY_NAME
                : type == UriQueryType.FileId ? FILEID_QUERY_NAME
                : throw new ArgumentException("No list of type " + type);
            Query = name + "=" + string.Join(",", (list ?? new List<string>()).Select(Uri.EscapeDataString));
        }

        /// <summary>
        /// The address in full (with the password), as it travels.
        /// </summary>
        internal string ToText(bool withPassword)
        {
            var text = new StringBuilder(Scheme).Append("://");
            if (!string.IsNullOrEmpty(UserName))
            {
                text.Append(Uri.EscapeDataString(UserName));
                if (Password != null)
                {
                    text.Append(':').Append(withPassword ? Uri.EscapeDataString(Password) : "****");
                }
                text.Append('@');
            }
            text.Append(Host);
            if (Port >= 0 && !defaultPort)
            {
                text.Append(':').Append(Port);
            }
            text.Append(string.Join("/", Path.Split('/').Select(Uri.EscapeDataString)));
            if (!string.IsNullOrEmpty(Query))
            {
                text.Append('?').Append(Query);
            }
            return text.ToString();
        }

        /// <summary>
        /// The address for logs: the password is masked.
        /// </summary>
        public override string ToString()
        {
            return ToText(false);
        }
    }

    internal sealed class SqlUriConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(SqlUri);

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return reader.TokenType == JsonToken.Null ? null : new SqlUri(reader.Value.ToString());
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(((SqlUri)value).ToText(true));
        }
    }

    /// <summary>
    /// A request to a provider: Uri names what it works on.
    /// </summary>
    public class SqlBase
    {
        public SqlUri Uri { get; set; } = null;

        public override string ToString()
        {
            return GetType().Name + " " + Uri;
        }
    }

    public class SqlInsert : SqlBase
    {
    }

    /// <summary>
    /// Lists what Uri names; ContentInfoKeyList picks the values given for each content.
    /// </summary>
    public class SqlQuery : SqlBase
    {
        public List<string> ContentInfoKeyList { get; set; } = null;
    }

    public class SqlUpdate : SqlBase
    {
    }

    public class SqlDelete : SqlBase
    {
    }

    public class SqlRefresh : SqlBase
    {
    }

    /// <summary>
    /// Copies the Sources (local files) to TargetUri.
    /// </summary>
    public class SqlCopyTo : SqlBase
    {
        public List<string> Sources { get; set; } = null;
        public SqlUri TargetUri { get; set; } = null;

        public override string ToString()
        {
            return GetType().Name + " [" + string.Join(",", Sources ?? new List<string>()) + "] to " + TargetUri;
        }
    }

    /// <summary>
    /// The JSON form of the framework's values, as they travel between the service and its clients.
    /// </summary>
    public static class Serializer
    {
        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T Deserialize<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
