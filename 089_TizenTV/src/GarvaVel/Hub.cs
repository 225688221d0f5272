/*
 * Adds hub device discovery to Device. Start and stop each send the hub's LocationId and Id
 * through Requester. Each reads the Result and HubId entries from the response into a
 * HubDeviceDiscoveryResult.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Hub : Device, IHub
    {
        public Hub(Endpoint endpoint) : base(endpoint)
        {

        }

        /// <summary>
        /// Passes discoveryTime through unchanged, because this code does not define its unit. The
        /// returned HubId is read from the response, not copied from Id, so it stays empty if the
        /// response omits it.
        /// </summary>
        public async Task<HubDeviceDiscoveryResult> StartDeviceDiscoveryAsync(int discoveryTime)
        {
            Logger.Info("StartDeviceDiscoveryAsync() called");

			StartHubDeviceDiscoveryParam param = new StartHubDeviceDiscoveryParam();
            param.LocationId = LocationId;
            param.HubId = Id;
            param.discoveryTime = discoveryTime;

            Logger.Info($"StartDeviceDiscoveryAsync LocationId: {param.LocationId}, HubId: {param.HubId}, DiscoveryTime: {param.discoveryTime}");

            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            bool result = false;
            string hubId = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            resultPropertyList.ReadProperty(PropertyKey.HubId, ref hubId);

            HubDeviceDiscoveryResult hubResult = new HubDeviceDiscoveryResult();
            hubResult.IsSuccess = result;
            hubResult.HubId = hubId;
            Logger.Info($"StartDeviceDiscoveryAsync done resultPropertyList result: {result}, hubId: {hubId}");
            return hubResult;
        }

        /// <summary>
        /// Sends the same location and hub ids as the start call, with no discovery time. IsSuccess
        /// stays false unless the response sets Result.
        /// </summary>
        public async Task<HubDeviceDiscoveryResult> StopDeviceDiscoveryAsync()
        {
            Logger.Info("StopDeviceDiscoveryAsync() called");


            PropertyList resultPropertyList = await Requester.RequestAsync(new StopHubDeviceDiscoveryParam()
            {
                LocationId = LocationId,
                HubId = Id,
            });

            bool result = false;
            string hubId = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            resultPropertyList.ReadProperty(PropertyKey.HubId, ref hubId);

            HubDeviceDiscoveryResult hubResult = new HubDeviceDiscoveryResult();
            hubResult.IsSuccess = result;
            hubResult.HubId = hubId;
            Logger.Info($"StopDeviceDiscoveryAsync done resultPropertyList result: {result}, hubId: {hubId}");
            return hubResult;
        }
    }
}
