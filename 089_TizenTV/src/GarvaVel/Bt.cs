using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// Bterface of Blutooth SDK
    /// </summary>
    internal class BT : Device, IBT
    {
        /// <summary>
        ///  ServiceType value return ServiceTypes.bT.
        /// </summary>
        /// <seealso cref="ServiceTypes.BT"/>
        public ServiceTypes ServiceType => ServiceTypes.BT;

        /// <summary>
        /// Device id.
        /// Same as MacAddress
        /// </summary>
        /// <seealso cref="MacAddress"/>
        public string Id { get; set; }

        /// <summary>
        /// Device MAC address
        /// Same as Id
        /// </summary>
        /// <seealso cref="Id"/>
        public string MacAddress { get; set; }

        /// <summary>
        /// device name, for example Phone name, Test headphone
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Value of connected state
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Value of bonded state
        /// </summary>
        public bool IsBonded { get; set; }

        /// <summary>
        /// Bluetooth device type, such as keyboard, mouse, gamepad, phone or headphone
        /// </summary>
        public BTDeviceTypes SubDeviceType { get; set; }

        /// <summary>
        /// "ture:" no need to do bonding
        /// </summary>
        public bool InfoSync { get; set; }

        /// <summary>
        /// No step in this file assigns this property, so ToString prints whatever value was set on
        /// it elsewhere.
        /// </summary>
        public BTProfileTypes ProfileType { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="endpoint">Endpoint is JSON array format including Bluetooth device information.</param>
        /// Example is : [{"id": "Test","name":"Test_XXXXXXXXXXX","status":"1","chasta":"1","subdev":"8","cod":"0x240000","sdver":"0xffffffff","modelname":"Test_XXXXXXXXXXX","prifid":"184","prid":"8208","vid":"1118","cultureCode":"en-US","sorttype":"2"}]
        public BT(Endpoint endpoint)
        {
            // The properties are filled from the endpoint, not from the base Device constructor.
            RetrieveEndpoint(endpoint);
        }

        private void RetrieveEndpoint(Endpoint endpoint)
        {
            Logger.Info($"Id:{Id}, Name:{Name}, IsConnected:{IsConnected}, IsBonded:{IsBonded}");

            // Id and MacAddress are both read from the same endpoint device id, so the two stay
            // equal after construction.
            Id = endpoint.GetDeviceId();
            MacAddress = endpoint.GetDeviceId();
            Name = endpoint.GetDeviceName();
            // Only an extra-data value of exactly 1 counts as true. Any other number gives false,
            // including 0, 2 and -1.
            IsConnected = (endpoint.GetExtraDataInt("CONNECTED") == 1) ? true : false;
            IsBonded = (endpoint.GetExtraDataInt("BONDED") == 1) ? true : false;
            // The SUBDEV integer is cast straight to the enum. A value with no matching member
            // still yields a SubDeviceType, and ConnectAsync and DisconnectAsync then take their
            // default branch and fail.
            SubDeviceType = (BTDeviceTypes)endpoint.GetExtraDataInt("SUBDEV");
            InfoSync = (endpoint.GetExtraDataInt("INFOSYNC") == 1) ? true : false;
        }

        /// <summary>
        /// Tries to begin connecting to a blutooth device 
        /// </summary>
        /// <returns>ApiResult structure with the requested value. 
        /// IsSuccess value is false if the common connection failed.</returns>
        /// example result = await BtDevice.ConnectAsync();
        public async Task<ApiResult> ConnectAsync()
        {
            // This chooses the request by device type. Keyboard, mouse and gamepad use the HID
            // connect request, while phone, headphone and speaker use the audio connect request.
            Logger.Info($"ConnectAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");

            ApiResult result;
            switch (SubDeviceType)
            {
                case BTDeviceTypes.Keyboard:
                    result = await ConnectHidAsync();
                    break;
                case BTDeviceTypes.Mouse:
                    result = await ConnectHidAsync();
                    break;
                case BTDeviceTypes.Gamepad:
                    result = await ConnectHidAsync();
                    break;
                case BTDeviceTypes.Phone:
                    result = await ConnectAudioAsync();
                    break;
                case BTDeviceTypes.HeadPhone:
                    result = await ConnectAudioAsync();
                    break;
                case BTDeviceTypes.Speaker:
                    result = await ConnectAudioAsync();
                    break;
                default:
                    // Any other device type sends no request and reports failure with
                    // FailedReason.NoReason.
                    result = new ApiResult(false, FailedReason.NoReason);
                    break;
            }
            return result;
        }


        /// <summary>
        /// Tries to begin disconnecting to a blutooth device 
        /// </summary>
        /// <returns>ApiResult structure with the requested value. 
        /// IsSuccess value is false if the disconnection failed.</returns>
        /// example result = await BtDevice.DisconnectAsync();
        public async Task<ApiResult> DisconnectAsync()
        {
            Logger.Info($"DisconnectAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");

            ApiResult result;
            // The grouping here must match ConnectAsync so that a device is disconnected through
            // the same kind of request it was connected with.
            switch (SubDeviceType)
            {
                case BTDeviceTypes.Keyboard:
                    result = await DisconnectHidAsync();
                    break;
                case BTDeviceTypes.Mouse:
                    result = await DisconnectHidAsync();
                    break;
                case BTDeviceTypes.Gamepad:
                    result = await DisconnectHidAsync();
                    break;
                case BTDeviceTypes.Phone:
                    result = await DisconnectAudioAsync();
                    break;
                case BTDeviceTypes.HeadPhone:
                    result = await DisconnectAudioAsync();
                    break;
                case BTDeviceTypes.Speaker:
                    result = await DisconnectAudioAsync();
                    break;
                default:
                    // Any other device type sends no request and reports failure, just as in
                    // ConnectAsync.
                    result = new ApiResult(false, FailedReason.NoReason);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Removes bond for given address.
        /// </summary>
        /// <returns>ApiResult structure with the requested value. 
        /// IsSuccess value is false if the disconnection failed.</returns>
        /// example result = await BtDevice.RemoveBondAsync();
        public async Task<ApiResult> RemoveBondAsync()
        {
            Logger.Info($"RemoveBondAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");

            // Unpairing is keyed only by Id and does not depend on SubDeviceType, so it is sent
            // for every device type.
            var requestParam = new RemoveBondParam(Id);
            // If the response has no Result property, isSuccess keeps this false value and the
            // call reports failure.
            bool isSuccess = false;
            var requestResult = await Requester.RequestAsync(requestParam);
            requestResult.ReadProperty(PropertyKey.Result, ref isSuccess);

            Logger.Info($"RemoveBondAsync task done isSuccess:{isSuccess}");

            // The failure reason is always NoReason, even when the request fails.
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        private async Task<ApiResult> ConnectHidAsync()
        {
            Logger.Info($"ConnectHidAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");

            var requestParam = new ConnectHidParam(Id);
            // Starts as false so that a response without a Result property counts as a failed
            // connect.
            bool isSuccess = false;
            var requestResult = await Requester.RequestAsync(requestParam);
            requestResult.ReadProperty(PropertyKey.Result, ref isSuccess);

            Logger.Info($"ConnectHidAsync task done isSuccess:{isSuccess}");

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        private async Task<ApiResult> DisconnectHidAsync()
        {
            Logger.Info($"DisconnectHidAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");

            var requestParam = new DisconnectHidParam(Id);
            // Starts as false so that a response without a Result property counts as a failed
            // disconnect.
            bool isSuccess = false;
            var requestResult = await Requester.RequestAsync(requestParam);
            requestResult.ReadProperty(PropertyKey.Result, ref isSuccess);

            Logger.Info($"DisconnectHidAsync task done isSuccess:{isSuccess}");

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        private async Task<ApiResult> ConnectAudioAsync()
        {
            Logger.Info($"ConnectAudioAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");

            var requestParam = new ConnectAudioParam(Id);
            // Starts as false so that a response without a Result property counts as a failed
            // audio connect.
            bool isSuccess = false;
            var requestResult = await Requester.RequestAsync(requestParam);
            requestResult.ReadProperty(PropertyKey.Result, ref isSuccess);

            Logger.Info($"ConnectAudioAsync task done isSuccess:{isSuccess}");

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        private async Task<ApiResult> DisconnectAudioAsync()
        {
            Logger.Info($"DisconnectAudioAsync id:{Id}, name:{Name}, device type:{SubDeviceType}");

            var requestParam = new DisconnectAudioParam(Id);
            // Starts as false so that a response without a Result property counts as a failed
            // audio disconnect.
            bool isSuccess = false;
            var requestResult = await Requester.RequestAsync(requestParam);
            requestResult.ReadProperty(PropertyKey.Result, ref isSuccess);

            Logger.Info($"DisconnectAudioAsync task done isSuccess:{isSuccess}");

            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        public override string ToString()
        {
            return $"{{ServiceType:{ServiceType}, Id:{Id}, MacAddress:{MacAddress}, Name:{Name}, IsConnected:{IsConnected}, IsBonded:{IsBonded}, SubDeviceType:{SubDeviceType}, InfoSync:{InfoSync}, ProfileType:{ProfileType}}}";
        }

        /// <summary>
        /// Override of object class. This is used by SmartThings API to
        /// to save a part of home device information of self BT device.
        /// It is used as a factor of BT object comparison on the EqualityComparer class.
        /// </summary>
        /// <param name="obj">Object you want to compare to.</param>
        /// <returns>True if equal.</returns>
        /// example code
        /// if (btDevice.Equals(otherBtDevice))
        /// {
        ///     Console.WriteLine("Found btDevice !!");
        /// } 
        public override bool Equals(object obj)
        {
            // The pattern match rejects null and any non-BT object before any fields are compared.
            if (obj is BT other)
            {
                // MacAddress and ProfileType are not part of equality. Two devices with the same
                // Id, name, connection and bond state, sub type and InfoSync compare equal even if
                // those two fields differ.
                return Id == other?.Id &&
                    Name == other?.Name &&
                    IsConnected == other?.IsConnected &&
                    IsBonded == other?.IsBonded &&
                    SubDeviceType == other?.SubDeviceType &&
                    InfoSync == other?.InfoSync;
            }
            return false;
        }
    }
}
