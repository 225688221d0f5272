/*
 * Performs hub operations by sending one typed parameter object per operation through
 * Requester.RequestAsync and awaiting the answer. Only GetInfoAsync reads the returned
 * PropertyList, taking the HubInfo JSON from it. The other async methods discard the result, so
 * their completion means only that the request task finished, and any exception from the awaited
 * request reaches the caller. Scanning is not supported and only logs an error.
 */
using System;
using System.Threading.Tasks;
using Tizen.TV.Log;

namespace Tizen.TV.GarvaVel
{
    internal class HubService : IHubService, IService
    {
        /// <summary>
        /// This is an explicit interface implementation, so the name is visible only through an
        /// IService reference.
        /// </summary>
        string IService.ServiceName { get { return "hub-service"; } }

        public HubService()
        {
            Logger.Info("Hubservice()");
        }

        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
        }

        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
        }

        public async Task<GetHubInfoResult> GetInfoAsync()
        {
            Logger.Info("GetInfoAsync()");

            // request
            GetHubInfoParam param = new GetHubInfoParam();
            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            // result
            string hubInfoJson = string.Empty;
            // hubInfoJson starts empty and is passed by ref so that ReadProperty can overwrite it;
            // if it is left untouched, the result carries an empty string.
            resultPropertyList.ReadProperty(PropertyKey.HubInfo, ref hubInfoJson);

            Logger.Info("GetInfoAsync() Task done. HubInfoJson: " + hubInfoJson);

            GetHubInfoResult result = new GetHubInfoResult();
            result.HubInfoJson = hubInfoJson;

            return result;
        }

        public async Task ResetDongleAsync()
        {
            Logger.Info("ResetDongleAsync()");

            // request
            ResetHubDongleParam param = new ResetHubDongleParam();
            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            Logger.Info("ResetDongleAsync() Task done");
        }

        public async Task StartOnboardingAsync(string locationId, string roomId)
        {
            Logger.Info("StartOnboardingAsync()");

            // request
            StartHubOnboardingParam param = new StartHubOnboardingParam();
            // The location and room ids are passed through unchecked, so null or empty values go
            // into the request as they are.
            param.LocationId = locationId;
            param.RoomId = roomId;
            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            Logger.Info("StartOnboardingAsync() Task done");
        }

        public async Task StopOnboardingAsync()
        {
            Logger.Info("StopOnboardingAsync()");

            // request
            StopHubOnboardingParam param = new StopHubOnboardingParam();
            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            Logger.Info("StopOnboardingAsync() Task done");
        }

        public async Task ResetAsync()
        {
            Logger.Info("ResetAsync()");

            // request
            ResetHubParam param = new ResetHubParam();
            PropertyList resultPropertyList = await Requester.RequestAsync(param);

            Logger.Info("ResetAsync() Task done");
        }
    }
}
