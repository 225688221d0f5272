using System;
using System.Collections.Generic;

namespace SmartView
{
    /// <summary>The clients connected to a channel, and which of them is this app.</summary>
    public class Clients
    {
        private readonly Channel channel;
        private readonly Dictionary<string, Client> clients = new Dictionary<string, Client>();
        private string myClientId;

        public Clients(Channel channel)
        {
            this.channel = channel;
        }

        public void Add(Client client)
        {
            if (client?.Id != null)
            {
                clients[client.Id] = client;
            }
        }

        public void Add(List<Client> clientList)
        {
            foreach (Client client in clientList)
            {
                Add(client);
            }
        }

        /// <summary>The client with this id; null when there is none.</summary>
        public Client Get(String id)
        {
            return id != null && clients.TryGetValue(id, out Client client) ? client : null;
        }

        public void Remove(Client client)
        {
            if (client?.Id != null)
            {
                clients.Remove(client.Id);
            }
        }

        public void Reset()
        {
            clients.Clear();
            myClientId = null;
        }

        public void SetMyClientId(String id)
        {
            myClientId = id;
        }

        /// <summary>How many clients are connected to the channel, this app's own included.</summary>
        public int Size()
        {
            return clients.Count;
        }

        /// <summary>This app's own client; null before the channel is connected.</summary>
        public Client Me()
        {
            return Get(myClientId);
        }
    }
}
