/*
 * Adds hub-only requests to a Device: starting and stopping discovery of devices through a hub.
 * Both methods send this hub's LocationId and Id through Requester.RequestAsync and return the
 * success flag and hub id read from the reply. Either field keeps its default, false or empty,
 * when the reply does not supply it.
 */
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class Hub : Device, IHub
    {
        /// <summary>
        /// All state comes from the base Device constructor, so LocationId and Id hold the
        /// endpoint's "location_id" value and device id before either request is made.
        /// </summary>
        public Hub(Endpoint endpoint) : base(endpoint)
        {
        }

        public async Task<HubDeviceDiscoveryResult> StartDeviceDiscoveryAsync(int discoveryTime)
        {
            Logger.Info("StartDeviceDiscoveryAsync() called");

            var param = new StartHubDeviceDiscoveryParam();
            param.LocationId = LocationId;
            param.HubId = Id;
            // Passed on as given, with no check of its range.
            param.discoveryTime = discoveryTime;

            Logger.Info($"StartDeviceDiscoveryAsync LocationId: {param.LocationId}, HubId: {param.HubId}, DiscoveryTime: {param.discoveryTime}");

            var resultPropertyList = await Requester.RequestAsync(param);

            bool isSuccess = false;
            string hubId = string.Empty;
            
            resultPropertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            // The returned hub id is read from the reply rather than copied from Id. It is empty
            // if the reply does not include one.
            resultPropertyList.ReadProperty(PropertyKey.HubId, ref hubId);

            var result = new HubDeviceDiscoveryResult();
            result.IsSuccess = isSuccess;
            result.HubId = hubId;

            Logger.Info($"StartDeviceDiscoveryAsync done resultPropertyList result: {isSuccess}, hubId: {hubId}");

            return result;
        }

        /// <summary>
        /// Sends the same location and hub id as the start request, with no discovery time, and
        /// returns its result in the same form.
        /// </summary>
        public async Task<HubDeviceDiscoveryResult> StopDeviceDiscoveryAsync()
        {
            Logger.Info("StopDeviceDiscoveryAsync() called");

            var param = new StopHubDeviceDiscoveryParam();
            param.LocationId = LocationId;
            param.HubId = Id;

            var resultPropertyList = await Requester.RequestAsync(param);

            bool isSuccess = false;
            string hubId = string.Empty;
            
            resultPropertyList.ReadProperty(PropertyKey.Result, ref isSuccess);
            resultPropertyList.ReadProperty(PropertyKey.HubId, ref hubId);

            var result = new HubDeviceDiscoveryResult();
            result.IsSuccess = isSuccess;
            result.HubId = hubId;

            Logger.Info($"StopDeviceDiscoveryAsync done resultPropertyList result: {isSuccess}, hubId: {hubId}");

            return result;
        }
    }
}
