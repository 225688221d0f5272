using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    internal class Device : Base, IDevice
    {
        private readonly List<Resource> resources = new List<Resource>();

        public string DeviceType { get; set; } = string.Empty;
        public DeviceStatus Status { get; set; } = DeviceStatus.Unknown;
        public int CardColor { get; set; }
        public string PlaceId { get; set; } = string.Empty;
        public string GroupId { get; set; } = string.Empty;
        public IEnumerable<string> ResourceUris => resources.Select(r => r.Uri).ToList();

        /// <summary>The id with its last '-' segment masked, for the log.</summary>
        internal string SecuredId
        {
            get
            {
                int cut = Id.LastIndexOf('-');
                return Id.Substring(0, cut + 1) + new string('*', Id.Length - cut - 1);
            }
        }

        public event EventHandler<DeviceStatusEventArgs> StatusChanged;
        public event EventHandler<DeviceUpdatedEventArgs> Updated;

        public string GetResource(string uri)
        {
            Resource resource = resources.FirstOrDefault(r => r.Uri == uri);
            return resource?.Detail?.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>Reads the device's profile and state; its resources too when withResources.</summary>
        internal void BuildDetailInfo(JObject detail, bool withResources)
        {
            BuildDetailInfo(detail);
            DeviceType = Text(detail, "DeviceType", DeviceType);
            PlaceId = Text(detail, "PlaceId", PlaceId);
            GroupId = Text(detail, "GroupId", GroupId);
            DeviceStatus status;
            if (Enum.TryParse(Text(detail, "State", string.Empty), out status))
            {
                Status = status;
            }
            string color = Text(detail, "Color", string.Empty);
            if (color.Length > 0)
            {
                CardColor = int.Parse(color, CultureInfo.InvariantCulture);
            }
            if (withResources && !JToken.IsNull(detail["Resources"]))
            {
                foreach (JObject item in (JArray)detail["Resources"])
                {
                    Resource resource = new Resource();
                    resource.BuildDetailInfo(item);
                    AddResource(resource);
                }
            }
        }

        /// <summary>Adds the resource, or replaces the one with the same URI.</summary>
        internal void AddResource(Resource resource)
        {
            resources.RemoveAll(r => r.Uri == resource.Uri);
            resources.Add(resource);
        }

        /// <summary>The resource with that URI; a new one (added when create) if there is none.</summary>
        internal Resource FindResource(string uri, bool create)
        {
            Resource resource = resources.FirstOrDefault(r => r.Uri == uri);
            if (resource == null)
            {
                resource = new Resource();
                if (create)
                {
                    resources.Add(resource);
                }
            }
            return resource;
        }

        /// <summary>Takes the profile, state and resources of a newer copy; resources it does not list are kept.</summary>
        internal void ApplyChanges(Device newer)
        {
            ApplyProfile(newer);
            DeviceType = newer.DeviceType;
            Status = newer.Status;
            CardColor = newer.CardColor;
            PlaceId = newer.PlaceId;
            GroupId = newer.GroupId;
            foreach (Resource resource in newer.resources)
            {
                AddResource(resource);
            }
        }

        /// <summary>Tells the listeners the new state; false when nobody listens.</summary>
        internal bool Notify(DeviceStatus status)
        {
            EventHandler<DeviceStatusEventArgs> handler = StatusChanged;
            handler?.Invoke(this, new DeviceStatusEventArgs(status));
            return handler != null;
        }

        /// <summary>Tells the listeners what was updated; false when nobody listens.</summary>
        internal bool Notify(string what)
        {
            EventHandler<DeviceUpdatedEventArgs> handler = Updated;
            handler?.Invoke(this, new DeviceUpdatedEventArgs(what));
            return handler != null;
        }
    }
}
