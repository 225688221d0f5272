/*
 * Represents a classic Bluetooth device built from an Endpoint, and sends connect, disconnect and
 * unbond requests for it through Requester. The constructor copies the endpoint's id, name and
 * integer extra flags into properties. ConnectAsync and DisconnectAsync then pick the HID or audio
 * request by SubDeviceType, and every request is keyed by Id. Each request method reads only the
 * Result property of the reply and wraps it in an ApiResult whose reason is always NoReason.
 */
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class BT : Device, IBT
    {
        public ServiceTypes ServiceType => ServiceTypes.BT;
        public string Id { get; set; }
        public string MacAddress { get; set; }
        public string Name { get; set; }
        public bool IsConnected { get; set; }
        public bool IsBonded { get; set; }
        public BTDeviceTypes SubDeviceType { get; set; }
        public bool InfoSync { get; set; }
        /// <summary>
        /// ProfileType is not assigned anywhere in this class, so it keeps its default unless other
        /// code sets it.
        /// </summary>
        public BTProfileTypes ProfileType { get; set; }

        public BT(Endpoint endpoint)
        {
            RetrieveEndpoint(endpoint);
        }

        private void RetrieveEndpoint(Endpoint endpoint)
        {
            Logger.Info($"Id:{Id}, Name:{Name}, IsConnected:{IsConnected}, IsBonded:{IsBonded}");
            Id = endpoint.GetDeviceId();
            MacAddress = endpoint.GetDeviceId();
            Name = endpoint.GetDeviceName();
            // Each flag is true only when the extra value is exactly 1; 0, 2 or any other number
            // gives false.
            IsConnected = (endpoint.GetExtraDataInt("CONNECTED") == 1) ? true : false;
            IsBonded = (endpoint.GetExtraDataInt("BONDED") == 1) ? true : false;
            // SUBDEV is cast to BTDeviceTypes with no check, and ConnectAsync and DisconnectAsync
            // rely on this value to choose a request.
            SubDeviceType = (BTDeviceTypes)endpoint.GetExtraDataInt("SUBDEV");
            InfoSync = (endpoint.GetExtraDataInt("INFOSYNC") == 1) ? true : false;
        }

        public async Task<ApiResult> ConnectAsync()
        {
            Logger.Info($"ConnectAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");
            // Keyboard, Mouse and Gamepad go to the HID request, and Phone, HeadPhone and Speaker
            // go to the audio request; for example, a Speaker sends ConnectAudioParam(Id).
            switch (SubDeviceType)
            {
                case BTDeviceTypes.Keyboard:
                    return await ConnectHidAsync();

                case BTDeviceTypes.Mouse:
                    return await ConnectHidAsync();

                case BTDeviceTypes.Gamepad:
                    return await ConnectHidAsync();

                case BTDeviceTypes.Phone:
                    return await ConnectAudioAsync();

                case BTDeviceTypes.HeadPhone:
                    return await ConnectAudioAsync();

                case BTDeviceTypes.Speaker:
                    return await ConnectAudioAsync();
            }

            // Any other device type sends no request and returns a failure with NoReason, so
            // callers cannot tell it apart from a refused request by the result alone.
            return new ApiResult(false, FailedReason.NoReason);
        }

        public async Task<ApiResult> DisconnectAsync()
        {
            Logger.Info($"DisconnectAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");
            // Mirrors the mapping in ConnectAsync, so a new device type must be added to both
            // switches.
            switch (SubDeviceType)
            {
                case BTDeviceTypes.Keyboard:
                    return await DisconnectHidAsync();

                case BTDeviceTypes.Mouse:
                    return await DisconnectHidAsync();

                case BTDeviceTypes.Gamepad:
                    return await DisconnectHidAsync();

                case BTDeviceTypes.Phone:
                    return await DisconnectAudioAsync();

                case BTDeviceTypes.HeadPhone:
                    return await DisconnectAudioAsync();

                case BTDeviceTypes.Speaker:
                    return await DisconnectAudioAsync();
            }

            // Unlisted types fail here without sending a request, as they do in ConnectAsync.
            return new ApiResult(false, FailedReason.NoReason);
        }

        public async Task<ApiResult> RemoveBondAsync()
        {
            Logger.Info($"RemoveBondAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");
            // The unbond request is sent for every device type, unlike connect and disconnect.
            var param = new RemoveBondParam(Id);
            // isSuccess starts false, so the result stays a failure if ReadProperty does not write
            // the Result property.
            var isSuccess = false;
            var resultPropertylist = await Requester.RequestAsync(param);
            resultPropertylist.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"RemoveBondAsync task done isSuccess:{isSuccess}");
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        private async Task<ApiResult> ConnectHidAsync()
        {
            Logger.Info($"ConnectHidAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");
            var param = new ConnectHidParam(Id);
            var isSuccess = false;
            // The reply is awaited as a property list, and the same read-and-wrap steps repeat in
            // all four private helpers, which differ only in the parameter type.
            var resultPropertylist = await Requester.RequestAsync(param);
            resultPropertylist.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"ConnectHidAsync task done isSuccess:{isSuccess}");
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        private async Task<ApiResult> DisconnectHidAsync()
        {
            Logger.Info($"DisconnectHidAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");
            var param = new DisconnectHidParam(Id);
            var isSuccess = false;
            var resultPropertylist = await Requester.RequestAsync(param);
            resultPropertylist.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"DisconnectHidAsync task done isSuccess:{isSuccess}");
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        private async Task<ApiResult> ConnectAudioAsync()
        {
            Logger.Info($"ConnectAudioAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");
            var param = new ConnectAudioParam(Id);
            var isSuccess = false;
            var resultPropertylist = await Requester.RequestAsync(param);
            resultPropertylist.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"ConnectAudioAsync task done isSuccess:{isSuccess}");
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        private async Task<ApiResult> DisconnectAudioAsync()
        {
            Logger.Info($"DisconnectAudioAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");
            var param = new DisconnectAudioParam(Id);
            var isSuccess = false;
            var resultPropertylist = await Requester.RequestAsync(param);
            resultPropertylist.ReadProperty(PropertyKey.Result, ref isSuccess);
            Logger.Info($"DisconnectAudioAsync task done isSuccess:{isSuccess}");
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        public override string ToString()
        {
            return $"{{ServiceType:{ServiceType}, Id:{Id}, MacAddress:{MacAddress}, Name:{Name}, IsConnected:{IsConnected}, IsBonded:{IsBonded}, SubDeviceType:{SubDeviceType}, InfoSync:{InfoSync}, ProfileType:{ProfileType}}}";
        }

        public override bool Equals(object obj)
        {
            BT bt = obj as BT;
            // Equality compares Id, Name, the connection and bond flags, SubDeviceType and
            // InfoSync; MacAddress and ProfileType are not compared, so two instances that differ
            // only in those count as equal.
            return this.Id == bt?.Id && this.Name == bt?.Name && this.IsConnected == bt?.IsConnected && this.IsBonded == bt?.IsBonded && this.SubDeviceType == bt?.SubDeviceType && this.InfoSync == bt?.InfoSync;
        }
    }
}
