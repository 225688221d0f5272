using System;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// The home model of one build: places, groups, devices and modes, each place, group and mode
    /// holding its devices. A lookup of an unknown id answers an object that is not valid.
    /// </summary>
    internal class InstanceManager
    {
        private readonly bool error;

        internal List<Place> PlaceList { get; private set; } = new List<Place>();
        internal List<Group> GroupList { get; private set; } = new List<Group>();
        internal List<Device> DeviceList { get; private set; } = new List<Device>();
        internal List<Mode> ModeList { get; private set; } = new List<Mode>();

        internal InstanceManager()
        {
        }

        /// <summary>A model whose build failed: Error() is true.</summary>
        internal InstanceManager(bool error)
        {
            this.error = error;
        }

        internal bool Error()
        {
            return error;
        }

        internal IEnumerable<IPlace> GetPlaces(OrderingOption option) => Order(PlaceList, option);
        internal IEnumerable<IDevice> GetDevices(OrderingOption option) => Order(DeviceList, option);
        internal IEnumerable<IMode> GetModes(OrderingOption option) => Order(ModeList, option);

        internal Place FindPlace(string id) => PlaceList.FirstOrDefault(p => p.Id == id) ?? new Place();
        internal Group FindGroup(string id) => GroupList.FirstOrDefault(g => g.Id == id) ?? new Group();
        internal Device FindDevice(string id) => DeviceList.FirstOrDefault(d => d.Id == id) ?? new Device();
        internal Mode FindMode(string id) => ModeList.FirstOrDefault(m => m.Id == id) ?? new Mode();

        /// <summary>The types of the devices that are online, each once.</summary>
        internal IEnumerable<string> GetConnectedDeviceTypes()
        {
            return DeviceList.Where(d => d.Status == DeviceStatus.Online).Select(d => d.DeviceType).Distinct().ToList();
        }

        /// <summary>
        /// Takes a newer build: objects that stay keep their identity and take the newer values,
        /// new ones are added, and those the newer build lacks are dropped.
        /// </summary>
        internal void ApplyChanges(InstanceManager newer)
        {
            DeviceList = Merge(DeviceList, newer.DeviceList, (current, next) => current.ApplyChanges(next));
            GroupList = Merge(GroupList, newer.GroupList, (current, next) =>
            {
                current.ApplyProfile(next);
                current.PlaceId = next.PlaceId;
                Relink(current.DeviceList, next.DeviceList);
            });
            PlaceList = Merge(PlaceList, newer.PlaceList, (current, next) =>
            {
                current.ApplyProfile(next);
                Relink(current.GroupList, next.GroupList.Select(g => FindGroup(g.Id)));
                Relink(current.DeviceList, next.DeviceList);
            });
            ModeList = Merge(ModeList, newer.ModeList, (current, next) =>
            {
                current.ApplyProfile(next);
                current.PlaceId = next.PlaceId;
                Relink(current.DeviceList, next.DeviceList);
            });
        }

        private static List<T> Merge<T>(List<T> current, List<T> newer, Action<T, T> apply) where T : Base
        {
            List<T> merged = new List<T>();
            foreach (T next in newer)
            {
                T kept = current.FirstOrDefault(c => c.Id == next.Id);
                if (kept != null)
                {
                    apply(kept, next);
                    merged.Add(kept);
                }
                else
                {
                    merged.Add(next);
                }
            }
            return merged;
        }

        /// <summary>Points a member list at this model's devices with the ids of the newer list.</summary>
        private void Relink(List<Device> members, IEnumerable<Device> newer)
        {
            List<Device> devices = newer.Select(d => FindDevice(d.Id)).Where(d => d.IsValidObject()).ToList();
            members.Clear();
            members.AddRange(devices);
        }

        private static void Relink(List<Group> members, IEnumerable<Group> groups)
        {
            List<Group> kept = groups.Where(g => g.IsValidObject()).ToList();
            members.Clear();
            members.AddRange(kept);
        }

        private static IEnumerable<T> Order<T>(List<T> items, OrderingOption option) where T : Base
        {
            return option == OrderingOption.Name ? items.OrderBy(i => i.Name, StringComparer.CurrentCulture).ToList() : items.ToList();
        }
    }
}
