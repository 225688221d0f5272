/*
 * Build parses the client info in a fixed order. Devices come first, so groups and modes can look
 * up their members by id. Groups and modes come next, and places come last, so each place can
 * collect the groups and devices whose PlaceId matches its id. Devices are built with true as
 * BuildDetailInfo's second argument, and the other items without it. A missing or null section is
 * skipped.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.IoT.Client
{
    /// <summary>
    /// Builds the home model from the service's client info:
    /// {"Places":[{Id, Name, Nickname, Icon}], "Groups":[{Id, Name, PlaceId, "Devices":[ids]}],
    ///  "Devices":[{Id, Name, Nickname, Icon, DeviceType, State, Color, PlaceId, GroupId, "Resources":[{URI, ...}]}],
    ///  "Modes":[{Id, Name, PlaceId, "Devices":[ids]}]}.
    /// Text that is no such JSON gives a model whose Error() is true.
    /// </summary>
    internal class PlaceBuilder
    {
        internal InstanceManager Build(string clientInfo)
        {
            InstanceManager instance = new InstanceManager();
            try
            {
                JObject root = JObject.Parse(clientInfo);
                foreach (JObject item in Items(root, "Devices"))
                {
                    Device device = new Device();
                    device.BuildDetailInfo(item, true);
                    instance.DeviceList.Add(device);
                }
                foreach (JObject item in Items(root, "Groups"))
                {
                    Group group = new Group();
                    group.BuildDetailInfo(item);
                    group.PlaceId = Base.Text(item, "PlaceId", string.Empty);
                    group.DeviceList.AddRange(Members(instance, item));
                    instance.GroupList.Add(group);
                }
                foreach (JObject item in Items(root, "Modes"))
                {
                    Mode mode = new Mode();
                    mode.BuildDetailInfo(item);
                    mode.PlaceId = Base.Text(item, "PlaceId", string.Empty);
                    mode.DeviceList.AddRange(Members(instance, item));
                    instance.ModeList.Add(mode);
                }
                foreach (JObject item in Items(root, "Places"))
                {
                    Place place = new Place();
                    place.BuildDetailInfo(item);
                    // Matching is on equal PlaceId text, so a group or device whose PlaceId names
                    // no place belongs to no Place.
                    place.GroupList.AddRange(instance.GroupList.Where(g => g.PlaceId == place.Id));
                    place.DeviceList.AddRange(instance.DeviceList.Where(d => d.PlaceId == place.Id));
                    instance.PlaceList.Add(place);
                }
            }
            catch (JsonException e)
            {
                Log.Error(Constant.tag, "client info is not a home model: " + e.Message);
                return new InstanceManager(true);
            }
            return instance;
        }

        private static IEnumerable<JObject> Items(JObject root, string key)
        {
            // A missing or null key gives no items, and array entries that are not objects are
            // skipped.
            return JToken.IsNull(root[key]) ? Enumerable.Empty<JObject>() : ((JArray)root[key]).OfType<JObject>();
        }

        /// <summary>The devices that an item lists by id under "Devices".</summary>
        private static IEnumerable<Device> Members(InstanceManager instance, JObject item)
        {
            if (JToken.IsNull(item["Devices"]))
            {
                return Enumerable.Empty<Device>();
            }
            // Each id is looked up as text, and ids with no matching device are dropped: with
            // Devices ["a", "x"] and only a known, the result is [a].
            return ((JArray)item["Devices"]).Select(id => instance.FindDevice(id.ToString())).Where(d => d.IsValidObject()).ToList();
        }
    }
}
