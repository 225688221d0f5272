using System;
using System.Collections.Generic;

namespace SmartView
{
    /// <summary>One party connected to a channel (the TV app, a phone), as the channel server describes it.</summary>
    public class Client
    {
        private Client(Channel channel, string id, bool host)
        {
            Channel = channel;
            Id = id;
            Host = host;
        }

        public Channel Channel { get; }

        public string Id { get; }

        /// <summary>Whether this client is the channel's host (the TV app).</summary>
        public bool Host { get; }

        /// <summary>A client from the server's description of it: its "id" and "isHost".</summary>
        public static Client Create(Channel channel, Dictionary<String, Object> data)
        {
            data.TryGetValue("id", out Object id);
            data.TryGetValue("isHost", out Object isHost);
            return new Client(channel, id?.ToString(), string.Equals(isHost?.ToString(), "true", StringComparison.OrdinalIgnoreCase));
        }
    }
}
