using System;
using System.Collections.Generic;

namespace SmartView
{
    /// <summary>
    /// One way of finding services (MSFServiceFinder: the hosts of the ARP table): keeps the
    /// services found and tells the search's listener of each one found and lost.
    /// </summary>
    public abstract class SearchProvider
    {
        private readonly Search.ISearchListener searchListener;
        private readonly List<Service> services = new List<Service>();

        protected SearchProvider()
        {
        }

        protected SearchProvider(Search.ISearchListener searchListener)
        {
            this.searchListener = searchListener;
        }

        public abstract void Start();

        public abstract bool Stop();

        /// <summary>The services found so far.</summary>
        public List<Service> GetServices()
        {
            lock (services)
            {
                return new List<Service>(services);
            }
        }

        /// <summary>Keeps a service found (once by its id) and tells the listener.</summary>
        protected void AddService(Service service)
        {
            if (service == null)
            {
                return;
            }
            lock (services)
            {
                if (services.Exists(s => s.Id == service.Id))
                {
                    return;
                }
                services.Add(service);
            }
            searchListener?.OnFound(service);
        }

        /// <summary>Forgets a service and tells the listener it is lost.</summary>
        protected void RemoveServiceAndNotify(Service service)
        {
            bool removed;
            lock (services)
            {
                removed = services.Remove(service);
            }
            if (removed)
            {
                searchListener?.OnLost(service);
            }
        }

        protected void ClearServices()
        {
            lock (services)
            {
                services.Clear();
            }
        }

        /// <summary>The service found at that host address; null when there is none.</summary>
        protected Service GetServiceByIP(string ip)
        {
            lock (services)
            {
                return services.Find(s => s.Uri != null && s.Uri.Host == ip);
            }
        }
    }
}
