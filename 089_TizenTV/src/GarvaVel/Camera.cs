/*
 * Wraps a camera device behind asynchronous calls. Each public method builds a request carrying
 * the device Id, awaits Requester.RequestAsync, copies the fields it needs out of the response
 * into locals preset to false or empty, and returns them in a result object. The streaming URL
 * path is chosen from Vid. Turning notifications on or off goes through private int overloads,
 * which update the NotificationValue bits only when the request reports success. The constructor
 * just hands the endpoint to the Device base constructor.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Camera class for streaming.
    /// </summary>
    internal class Camera : Device, ICamera
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="endpoint">Endpoint consists of Vid, Id and Name.</param>
        public Camera(Endpoint endpoint) : base(endpoint)
        {
        }

        /// <summary>
        /// The substring test is ordinal and case-sensitive, so a Vid of "AVPlatform_Cam" takes the
        /// AVP path while "avplatform" does not.
        /// </summary>
        public async Task<GetCameraStreamingUrlResult> GetStreamingUrlAsync()
        {
            Logger.Info($"GetStreamingUrlAsync() vid : {Vid}");
            if (Vid.Contains("AVPlatform"))
            {
                return await GetAvpCameraStreamingUrlAsync();
            }
            else
            {
                return await GetNoneAvpCameraStreamingUrlAsync();
            }

        }

        /// <summary>
        /// The private overloads take an int rather than a CameraNotiType and bool, so the
        /// (int)type calls below resolve to them and not back to this method.
        /// </summary>
        public async Task<CameraNotificationResult> SetNotificationAsync(CameraNotiType type, bool onOff)
        {
            Logger.Info($"CameraNotificationAsync() type: {type}, onOff: {onOff}");
            if (onOff)
            {
                // The enum is passed on as its integer value, and that same integer is later set in
                // or cleared from NotificationValue.
                return await SetNotificationAsync((int)type);
            }
            else
            {
                return await UnsetNotificationAsync((int)type);
            }
        }

        public async Task<GetCapabilityStatusResult> GetCapabilityStatusAsync()
        {
            Logger.Info($"GetCapabilityStatusAsync() id:{Id}");
            // The same fixed "main" and "webrtc" arguments are also sent by ExecuteCommandAsync,
            // so both calls address the same target on the device.
            var requestResult = await Requester.RequestAsync(new GetCapabilityStatusParam(Id, "main", "webrtc"));
            // If ReadProperty leaves a ref variable unchanged, the result carries this preset
            // false or empty value.
            var result = false;
            requestResult.ReadProperty(PropertyKey.Result, ref result);
            var deviceId = string.Empty;
            // Unlike the notification results, DeviceId here is taken from the response rather
            // than copied from Id.
            requestResult.ReadProperty(PropertyKey.DeviceId, ref deviceId);
            var data = string.Empty;
            requestResult.ReadProperty(PropertyKey.Data, ref data);
            return new GetCapabilityStatusResult(result, deviceId, data);
        }

        public async Task<ExecuteCommandResult> ExecuteCommandAsync(string command, string argument)
        {
            Logger.Info($"ExecuteCommandAsync() id:{Id}, command:{command}, argument:{argument}");
            // The command and argument strings go into the request unchanged, with no checking
            // here.
            var requestResult = await Requester.RequestAsync(new ExecuteCommandParam(Id, "main", "webrtc", command, argument));
            var result = false;
            requestResult.ReadProperty(PropertyKey.Result, ref result);
            var deviceId = string.Empty;
            requestResult.ReadProperty(PropertyKey.DeviceId, ref deviceId);
            var data = string.Empty;
            requestResult.ReadProperty(PropertyKey.Data, ref data);
            return new ExecuteCommandResult(result, deviceId, data);
        }

        private async Task<GetCameraStreamingUrlResult> GetAvpCameraStreamingUrlAsync()
        {
            Logger.Info("GetAvpCameraStreamingUrlAsync()");
            // Only this path reads an access token alongside the URL.
            var requestResult = await Requester.RequestAsync(new GetAvpCameraUrlRequestParam() { DeviceId = Id });
            string streamingUrl = string.Empty;
            string accessToken = string.Empty;
            requestResult.ReadProperty(PropertyKey.CameraStreamUrl, ref streamingUrl);
            requestResult.ReadProperty(PropertyKey.AccessToken, ref accessToken);
            return new GetCameraStreamingUrlResult()
            {
                StreamingUrl = streamingUrl,
                AccessToken = accessToken
            };
        }

        private async Task<GetCameraStreamingUrlResult> GetNoneAvpCameraStreamingUrlAsync()
        {
            Logger.Info("GetNoneAvpCameraStreamingUrlAsync()");
            // AccessToken is never set on this path, so the result keeps that property's default
            // value.
            var requestResult = await Requester.RequestAsync(new GetNoneAvpCameraUrlRequestParam() { DeviceId = Id });
            string streamingUrl = string.Empty;
            requestResult.ReadProperty(PropertyKey.CameraStreamUrl, ref streamingUrl);
            return new GetCameraStreamingUrlResult()
            {
                StreamingUrl = streamingUrl
            };
        }

        /// <summary>
        /// The returned result echoes the requested type and this camera's Id, whatever the
        /// response contains.
        /// </summary>
        private async Task<CameraNotificationResult> SetNotificationAsync(int type)
        {
            Logger.Info($"SetCameraNotificationAsync() type: {type}");
            var requestResult = await Requester.RequestAsync(new SetCameraNotificationParam() { DeviceId = Id, NotiType = type });

            bool result = false;
            requestResult.ReadProperty(PropertyKey.Result, ref result);

            var notiResult = new CameraNotificationResult();
            notiResult.IsSuccess = result;
            notiResult.DeviceId = Id;
            notiResult.NotiType = (CameraNotiType)type;
            // The bit is recorded only after a confirmed success, so a failed request leaves
            // NotificationValue as it was. For example, setting type 2 when the value is 1 gives
            // 3.
            if (result)
            {
                NotificationValue |= type;
            }
            Logger.Info($"SetCameraNotificationAsync() end IsSuccess: {notiResult.IsSuccess}, DeviceId: {notiResult.DeviceId}, NotiType: {notiResult.NotiType}");
            return notiResult;
        }

        /// <summary>
        /// Counterpart to the set overload. It sends the unset request and builds the same kind of
        /// result from it.
        /// </summary>
        private async Task<CameraNotificationResult> UnsetNotificationAsync(int type)
        {
            Logger.Info($"UnsetCameraNotificationAsync() type: {type}");
            var requestResult = await Requester.RequestAsync(new UnsetCameraNotificationParam() { DeviceId = Id, NotiType = type });

            bool result = false;
            requestResult.ReadProperty(PropertyKey.Result, ref result);

            var notiResult = new CameraNotificationResult();
            notiResult.IsSuccess = result;
            notiResult.DeviceId = Id;
            notiResult.NotiType = (CameraNotiType)type;
            // This mirrors SetNotificationAsync: the type value is cleared only when the
            // request reports success. For example, unsetting type 2 on a value of 3 makes it 1.
            if (result)
            {
                NotificationValue &= ~type;
            }
            Logger.Info($"UnsetCameraNotificationAsync() end IsSuccess: {notiResult.IsSuccess}, DeviceId: {notiResult.DeviceId}, NotiType: {notiResult.NotiType}");
            return notiResult;
        }
    }
}
