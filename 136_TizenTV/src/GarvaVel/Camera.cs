/*
 * Represents a camera device and turns each public call into one Requester request keyed by the
 * device Id, then reads fields from the returned property list into a result object. Streaming URL
 * requests pick between two request types by whether Vid contains AVPlatform, and only that path
 * also returns an access token. Notification calls keep the inherited NotificationValue bit set in
 * step with successful set and unset replies. Capability and command calls both target the main
 * component and webrtc capability, and pass back the reply's result flag, device id and data
 * string.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Camera : Device, ICamera
    {
        /// <summary>
        /// Unlike Ble and BT, the endpoint is passed to the Device constructor rather than read
        /// here.
        /// </summary>
        public Camera(Endpoint endpoint) : base(endpoint)
        {

        }

        public async Task<GetCameraStreamingUrlResult> GetStreamingUrlAsync()
        {
            Logger.Info("GetStreamingUrlAsync() vid : " + Vid);
            // The test is a case-sensitive substring match on Vid, so any Vid containing
            // AVPlatform takes the path that also returns an access token.
            if (Vid.Contains("AVPlatform"))
            {
                return await GetAvpCameraStreamingUrlAsync();
            }
            else
            {
                return await GetNoneAvpCameraStreamingUrlAsync();
            }
        }

        public async Task<CameraNotificationResult> SetNotificationAsync(CameraNotiType type, bool onOff)
        {
            Logger.Info($"CameraNotificationAsync() type: {type}, onOff: {onOff}");
            // onOff chooses between the set and unset requests. The enum is passed on as its
            // integer value, which those methods also use as a bit in NotificationValue.
            if (onOff == true)
            {
                return await SetNotificationAsync((int)type);
            }
            else
            {
                return await UnsetNotificationAsync((int)type);
            }
        }

        public async Task<GetCapabilityStatusResult> GetCapabilityStatusAsync()
        {
            Logger.Info("GetCapabilityStatusAsync() id:" + Id);
            var param = new GetCapabilityStatusParam(Id, "main", "webrtc");
            var resultPropertyList = await Requester.RequestAsync(param);
            // Each field starts at false or empty, and that is what the result carries if
            // ReadProperty does not fill it.
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            string deviceId = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);
            string data = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.Data, ref data);
            return new GetCapabilityStatusResult(result, deviceId, data);
        }

        public async Task<ExecuteCommandResult> ExecuteCommandAsync(string command, string argument)
        {
            Logger.Info("ExecuteCommandAsync() id:" + Id + ", command:" + command + ", argument:" + argument);
            // command and argument are passed through unchecked, with the same main and webrtc
            // targets as GetCapabilityStatusAsync.
            var param = new ExecuteCommandParam(Id, "main", "webrtc", command, argument);
            var resultPropertyList = await Requester.RequestAsync(param);
            bool result = false;
            resultPropertyList.ReadProperty(PropertyKey.Result, ref result);
            string deviceId = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.DeviceId, ref deviceId);
            string data = string.Empty;
            resultPropertyList.ReadProperty(PropertyKey.Data, ref data);
            return new ExecuteCommandResult(result, deviceId, data);
        }

        private async Task<GetCameraStreamingUrlResult> GetAvpCameraStreamingUrlAsync()
        {
            Logger.Info("GetAvpCameraStreamingUrlAsync()");
            var param = new GetAvpCameraUrlRequestParam();
            // Only DeviceId is set on the request, and the reply supplies both the URL and the
            // token.
            param.DeviceId = Id;

            var resultPropertylist = await Requester.RequestAsync(param);

            string streamingUrl = string.Empty;
            string accessToken = string.Empty;
            resultPropertylist.ReadProperty(PropertyKey.CameraStreamUrl, ref streamingUrl);
            resultPropertylist.ReadProperty(PropertyKey.AccessToken, ref accessToken);
            GetCameraStreamingUrlResult result = new GetCameraStreamingUrlResult();
            result.StreamingUrl = streamingUrl;
            result.AccessToken = accessToken;

            return result;
        }

        private async Task<GetCameraStreamingUrlResult> GetNoneAvpCameraStreamingUrlAsync()
        {
            Logger.Info("GetNoneAvpCameraStreamingUrlAsync()");
            var param = new GetNoneAvpCameraUrlRequestParam();
            param.DeviceId = Id;

            var resultPropertylist = await Requester.RequestAsync(param);

            string streamingUrl = string.Empty;
            // No access token is read on this path, so AccessToken keeps whatever default
            // GetCameraStreamingUrlResult gives it.
            resultPropertylist.ReadProperty(PropertyKey.CameraStreamUrl, ref streamingUrl);
            GetCameraStreamingUrlResult result = new GetCameraStreamingUrlResult();
            result.StreamingUrl = streamingUrl;  

            return result;
        }

        private async Task<GetCameraStreamingUrlResult> GetRingDoorbellCameraStreamingUrlAsync()
        {
            Logger.Info("GetRingDoorbellCameraStreamingUrlAsync()");
            var param = new GetRingDoorbellUrlRequestParam();
            // Builds the same single-field request as the other URL helpers but with
            // GetRingDoorbellUrlRequestParam, and reads only the URL.
            param.DeviceId = Id;

            var resultPropertylist = await Requester.RequestAsync(param);

            string streamingUrl = string.Empty;
            resultPropertylist.ReadProperty(PropertyKey.CameraStreamUrl, ref streamingUrl);
            GetCameraStreamingUrlResult result = new GetCameraStreamingUrlResult();
            result.StreamingUrl = streamingUrl;

            return result;
        }

        private async Task<CameraNotificationResult> SetNotificationAsync(int type)
        {
            Logger.Info($"SetCameraNotificationAsync() type: {type}");
            var param = new SetCameraNotificationParam();
            param.DeviceId = Id;
            param.NotiType = type;

            var resultPropertylist = await Requester.RequestAsync(param);
            bool notiResult = false;
            resultPropertylist.ReadProperty(PropertyKey.Result, ref notiResult);    

            CameraNotificationResult result = new CameraNotificationResult();
            result.IsSuccess = notiResult;
            result.DeviceId = Id;
            // NotiType echoes the requested type back even on failure, so callers must check
            // IsSuccess.
            result.NotiType = (CameraNotiType)type;

            // NotificationValue is only set on success, so it holds the bits of the types turned
            // on. For example, turning on types 1 and 4 gives 5.
            if(notiResult)
            {
                NotificationValue |= type;
            }

            Logger.Info($"SetCameraNotificationAsync() end IsSuccess: {result.IsSuccess}, DeviceId: {result.DeviceId}, NotiType: {result.NotiType}");
            return result;
        }

        private async Task<CameraNotificationResult> UnsetNotificationAsync(int type)
        {
            Logger.Info($"UnsetCameraNotificationAsync() type: {type}");
            var param = new UnsetCameraNotificationParam();
            param.DeviceId = Id;
            param.NotiType = type;

            var resultPropertylist = await Requester.RequestAsync(param);
            bool notiResult = false;
            resultPropertylist.ReadProperty(PropertyKey.Result, ref notiResult);

            // The result is built the same way as in SetNotificationAsync, so both directions
            // report success, device id and type alike.
            CameraNotificationResult result = new CameraNotificationResult();
            result.IsSuccess = notiResult;
            result.DeviceId = Id;
            result.NotiType = (CameraNotiType)type;

            // AND NOT removes only this type's bits; for example, a value of 5 with type 4 unset
            // becomes 1, and the other types stay on.
            if (notiResult)
            {
                // Cleared only on success.
                NotificationValue &= ~type;
            }

            Logger.Info($"UnsetCameraNotificationAsync() end IsSuccess: {result.IsSuccess}, DeviceId: {result.DeviceId}, NotiType: {result.NotiType}");
            return result;
        }
    }
}
