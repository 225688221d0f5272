using System.Threading.Tasks;


namespace Tizen.TV.GarvaVel
{
    #region Hub service ==============================================================================================
    /// <summary> Service Class of Hub Device manipulating </summary>
    internal class HubService : IHubService
    {
        /// <summary>
        /// The service name is implemented explicitly for IService, so it is reachable only through
        /// the interface and not through a HubService reference.
        /// </summary>
        string IService.ServiceName { get; } = "hub-service";

        public HubService()
        {
            Logger.Info("Hubservice()");
        }


        /// <summary>
        /// Scanning is not available for the hub; this only logs an error and returns, so callers
        /// get no exception and no scan starts.
        /// </summary>
        public void StartScan(uint timeoutSec)
        {
            DetailLogger.Error("Not Supported");
        }

        public void StopScan()
        {
            DetailLogger.Error("Not Supported");
        }

        /// <returns> HUB의 정보를 담고 있는 GetHubInfoResult 객체 </returns>
        public async Task<GetHubInfoResult> GetInfoAsync()
        {
            Logger.Info("GetInfoAsync()");
            // Any failure of the request surfaces from this await; the info string is read only
            // after the request has completed.
            PropertyList result = await Requester.RequestAsync(new GetHubInfoParam());

            // If the reply has no HubInfo property the result carries an empty string rather than
            // null.
            string hubInfoJson = string.Empty;
            result.ReadProperty(PropertyKey.HubInfo, ref hubInfoJson);
            Logger.Info($"GetInfoAsync() Task done. HubInfoJson: {hubInfoJson}");
            return new GetHubInfoResult
            {
                HubInfoJson = hubInfoJson
            };
        }

        /// <summary>
        /// HUB 내부의 동글을 리셋하는 메서드 입니다.
        /// </summary>
        public async Task ResetDongleAsync()
        {
            Logger.Info("ResetDongleAsync()");
            // Completion of the await means the request returned; it does not report whether the
            // dongle reset succeeded.
            await Requester.RequestAsync(new ResetHubDongleParam());
            Logger.Info("ResetDongleAsync() Task done");
        }

        /// <summary> Zigbee Device 연결을 위해 HUB를 등록 모드로 전환합니다. 모드 전환 성공 여부는 핸들러를 통하여 확인하시면 됩니다. </summary>
        /// <returns> Task 객체 (대기 가능_Awaitable) </returns>
        public async Task StartOnboardingAsync(string locationId, string roomId)
        {
            Logger.Info("StartOnboardingAsync()");
            // The location and room ids are passed through unchanged; no check for null or empty
            // is made here.
            await Requester.RequestAsync(new StartHubOnboardingParam
            {
                LocationId = locationId,
                RoomId = roomId
            });
            Logger.Info("StartOnboardingAsync() Task done");
        }

        /// <summary> Zigbee Device 연결을 위해 HUB를 등록 모드를 해제합니다. 모드 전환 성공 여부는 핸들러를 통하여 확인하시면 됩니다. </summary>
        /// <returns> Task 객체 (대기 가능_Awaitable) </returns>
        public async Task StopOnboardingAsync()
        {
            Logger.Info("StopOnboardingAsync()");
            await Requester.RequestAsync(new StopHubOnboardingParam());
            Logger.Info("StopOnboardingAsync() Task done");
        }

        /// <summary>
        /// HUB를 리셋합니다.
        /// </summary>
        public async Task ResetAsync()
        {
            Logger.Info("ResetAsync()");
            await Requester.RequestAsync(new ResetHubParam());
            Logger.Info("ResetAsync() Task done");
        }
    }
    #endregion
}
