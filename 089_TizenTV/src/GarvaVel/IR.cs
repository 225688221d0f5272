/*
 * Models an infrared device. Its constructor runs Device's parameterless constructor, so none of
 * Device's endpoint fields are set. Its own RetrieveEndpoint fills the properties declared here,
 * several of which hide Device members. Requests are keyed by Codeset, and Equals compares a fixed
 * set of the IR fields.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    internal class Ir : Device, IIr
    {
        /// <summary>
        /// Hides Device.ServiceType. Code holding this object through a Device reference still
        /// reads SmartThings.
        /// </summary>
        public ServiceTypes ServiceType => ServiceTypes.Ir;
        /// <summary>
        /// Hides Device.Id, which stays null. The value here is the codeset string.
        /// </summary>
        public new string Id { get; set; }
        public new string Codeset { get; set; }
        public new string Name { get; set; }
        public IrDeviceType DeviceType { get; set; }
        public string DetectionType { get; set; }
        public bool Visible { get; set; }
        public IrControlState ControlState { get; set; }
        /// <summary>
        /// Starts true and is not read from the endpoint.
        /// </summary>
        public bool Registered { get; set; } = true;
        public int Index { get; set; }

        public Ir(Endpoint endpoint)
        {
            Logger.Info("Ir Constructor");
            // Calls Ir's private RetrieveEndpoint. Device's private one of the same name does not
            // run.
            RetrieveEndpoint(endpoint);
        }

        public async Task<ApiResult> SetVisibilityAsync(bool isVisible)
        {
            Logger.Info($"SetVisibilityAsync. isVisible: {isVisible}");

            // Keyed by Codeset, which must already be set by the constructor.
            PropertyList properties = await Requester.RequestAsync(new SetIrVisibilityParam(Codeset, isVisible));

            bool result = false;
            properties.ReadProperty(PropertyKey.Result, ref result);

            Logger.Info($"SetVisibilityAsync Task Done. result: {result}");
            return new ApiResult(result, FailedReason.NoReason);
        }

        public async Task<ApiResult> BlastIrAsync(IrCommand irCommand)
        {
            Logger.Info($"BlastIrAsync. irCommand: {irCommand}");

            // The device type is converted back to its string form for the request.
            PropertyList properties = await Requester.RequestAsync(new BlastIrParam(Codeset,
                IrUtil.ConvertTypeToString(DeviceType), irCommand));

            bool result = false;
            properties.ReadProperty(PropertyKey.Result, ref result);

            Logger.Info($"BlastIrAsync Task Done. result: {result}");
            return new ApiResult(result, FailedReason.NoReason);
        }

        /// <summary>
        /// The result is only logged. The state string is returned whether or not the call
        /// succeeded, and it is empty if the response has no AirconState entry.
        /// </summary>
        public async Task<string> GetAirconStateAsync()
        {
            Logger.Info($"GetAirconState.");
            PropertyList properties = await Requester.RequestAsync(new GetAirconStateParam(Codeset));

            bool result = false;
            properties.ReadProperty(PropertyKey.Result, ref result);

            string airconState = string.Empty;
            properties.ReadProperty(IrPropertyKey.AirconState, ref airconState);

            Logger.Info($"GetAirconStateAsync Task Done. result: {result}, airconState: {airconState}");
            return airconState;

        }
        private void RetrieveEndpoint(Endpoint endpoint)
        {
            // Id and Codeset are both taken from the codeset key, so they always hold the same
            // value after construction.
            Id = endpoint.GetExtraData(IrPropertyKey.Codeset);
            Codeset = endpoint.GetExtraData(IrPropertyKey.Codeset);
            Name = endpoint.GetExtraData(IrPropertyKey.Name);
            Logger.Info("device type from endpoint : " + endpoint.GetExtraData(IrPropertyKey.DeviceType));
            DeviceType = IrUtil.ConvertStringToType(endpoint.GetExtraData(IrPropertyKey.DeviceType));
            DetectionType = endpoint.GetExtraData(IrPropertyKey.DetectionType);
            Visible = endpoint.GetExtraDataBool(IrPropertyKey.Visible);
            // Cast straight to the enum, so an integer with no named member is kept as an unnamed
            // value.
            ControlState = (IrControlState)endpoint.GetExtraDataInt(IrPropertyKey.ControlState);
            Index = endpoint.GetExtraDataInt(IrPropertyKey.DeviceIndex);
        }

        public override string ToString()
        {
            return $"{{ServiceType:{ServiceType}, Id:{Id}, Codeset:{Codeset}, Name:{Name}, DeviceType:{DeviceType}, " +
                $"DetectionType:{DetectionType}, Visible:{Visible}, ControlState:{ControlState}, " +
                $"Index:{Index}, Registered:{Registered}}}";
        }

        /// <summary>
        /// Id, ControlState and Index do not take part. For null or a non-Ir argument, comparisons
        /// such as Visible == null are false, so the result is false.
        /// </summary>
        public override bool Equals(Object obj)
        {
            Ir other = obj as Ir;
            return Codeset == other?.Codeset && Name == other?.Name && DeviceType == other?.DeviceType
                && Visible == other?.Visible && Registered == other?.Registered && DetectionType == other?.DetectionType;
        }
    }
}
