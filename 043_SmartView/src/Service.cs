using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Tizen.TV.System;

namespace SmartView
{
    /// <summary>
    /// A SmartView service: the channel server of a TV, described by its web address (the v2 API
    /// of port 8001). <see cref="GetLocal"/> asks this TV's own server for its description;
    /// channels are opened on a service by their id.
    /// </summary>
    public class Service
    {
        private const string LocalServiceUri = "http://127.0.0.1:8001/api/v2/";
        private const string LocalServiceUriKey = "memory/msf/local_uri";
        private const int LocalServiceTimeout = 5000;

        private Service(string id, string name, Uri uri)
        {
            Id = id;
            Name = name;
            Uri = uri;
        }

        public string Id { get; }

        public string Name { get; }

        public Uri Uri { get; }

        /// <summary>Asks this TV's channel server for its description; the handler gets the service or the error.</summary>
        public static void GetLocal(OnResultHandler<Service> handler)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(LocalServiceTimeout) })
                    {
                        string json = await client.GetStringAsync(LocalUri()).ConfigureAwait(false);
                        Dictionary<string, object> description = JsonSerializer.Deserialize<Dictionary<string, object>>(json);
                        description.TryGetValue("id", out object id);
                        description.TryGetValue("name", out object name);
                        string uri = description.TryGetValue("uri", out object u) ? u?.ToString() : LocalUri();
                        handler?.Invoke(new Service(id?.ToString(), name?.ToString(), new Uri(uri)), null);
                    }
                }
                catch (Exception e)
                {
                    handler?.Invoke(null, Error.Create(e));
                }
            });
        }

        /// <summary>
        /// Asks the server at the address for its description, waiting at most timeout ms; the
        /// handler gets the service, or an error named after the address's host (what a search
        /// keeps its hosts by).
        /// </summary>
        public static void GetByURI(Uri uri, int timeout, OnResultHandler<Service> handler)
        {
            Task.Run(async () =>
            {
                try
                {
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromMilliseconds(timeout) })
                    {
                        string json = await client.GetStringAsync(uri).ConfigureAwait(false);
                        Dictionary<string, object> description = JsonSerializer.Deserialize<Dictionary<string, object>>(json);
                        description.TryGetValue("id", out object id);
                        description.TryGetValue("name", out object name);
                        string serviceUri = description.TryGetValue("uri", out object u) ? u?.ToString() : uri.ToString();
                        handler?.Invoke(new Service(id?.ToString(), name?.ToString(), new Uri(serviceUri)), null);
                    }
                }
                catch (Exception e)
                {
                    handler?.Invoke(null, Error.Create(e.HResult, uri.Host, e.Message));
                }
            });
        }

        /// <summary>This TV's server: the address the system settings give (memory/msf/local_uri), else the v2 API of port 8001 here.</summary>
        private static string LocalUri()
        {
            string uri = Vconf.GetString(LocalServiceUriKey);
            return string.IsNullOrEmpty(uri) ? LocalServiceUri : uri;
        }

        /// <summary>The channel with this id on the service (not connected yet).</summary>
        public Channel CreateChannel(String channelId)
        {
            return Channel.Create(this, channelId);
        }
    }
}
