/*
 * Place holds a place's groups and devices, and Group holds its devices and place id. Each
 * IEnumerable property returns its internal list itself, typed as the public interface.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.IoT.Client
{
    internal class Place : Base, IPlace
    {
        internal List<Group> GroupList { get; } = new List<Group>();
        internal List<Device> DeviceList { get; } = new List<Device>();

        public IEnumerable<IGroup> Groups => GroupList;
        public IEnumerable<IDevice> Devices => DeviceList;
    }

    internal class Group : Base, IGroup
    {
        internal List<Device> DeviceList { get; } = new List<Device>();

        public string PlaceId { get; set; } = string.Empty;
        public IEnumerable<IDevice> Devices => DeviceList;
    }
}
