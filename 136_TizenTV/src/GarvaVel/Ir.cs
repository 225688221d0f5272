/*
 * Models an IR-controlled device described by its codeset. It extends Device but does not use any
 * of Device's endpoint handling: the base default constructor runs first, and then Ir's own
 * RetrieveEndpoint fills only the members declared here. Id, Name, DeviceType and ServiceType are
 * redeclared with new, so code holding a Device reference reads the base values, which this class
 * leaves unset. Every request method sends the codeset through Requester.RequestAsync.
 */
using System;
using System.Threading.Tasks;

namespace Tizen.TV.GarvaVel
{
    class Ir : Device, IIr
    {
        public new ServiceTypes ServiceType => ServiceTypes.Ir;
        new public string Id { get;  set; }
        
        public string Codeset { get; set; }
        public string Name { get; set; }
        public IrDeviceType DeviceType { get; set; }

        public string DetectionType { get; set; }
        public bool Visible { get; set; }
        /// <summary>
        /// Starts at true for every instance, because the endpoint does not set it. It takes part
        /// in Equals.
        /// </summary>
        public bool Registered { get; set; } = true;
        public IrControlState ControlState { get; set; }
        public int Index { get; set; }

        /// <summary>
        /// Calls the private RetrieveEndpoint in this class, not the one in Device, so base fields
        /// such as Icon and SubDevices stay null.
        /// </summary>
        public Ir(Endpoint endpoint)
        {
            Logger.Info("Ir Constructor");
            RetrieveEndpoint(endpoint);
        }

        public async Task<ApiResult> SetVisibilityAsync(bool isVisible)
        {
            Logger.Info($"SetVisibilityAsync. isVisible: {isVisible}");

            // Identifies the device by Codeset. The local Visible property is not updated from the
            // result.
            var req = new SetIrVisibilityParam(Codeset, isVisible);
            var result = await Requester.RequestAsync(req);
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);

            Logger.Info($"SetVisibilityAsync Task Done. result: {isSuccess}");
            return new ApiResult(isSuccess, FailedReason.NoReason); 
        }

        public async Task<ApiResult> BlastIrAsync(IrCommand irCommand)
        {
            Logger.Info($"BlastIrAsync. irCommand: {irCommand}");

            // The hidden IrDeviceType is converted back to its string form for the request,
            // reversing the conversion made in RetrieveEndpoint.
            var req = new BlastIrParam(Codeset, IrUtil.ConvertTypeToString(DeviceType), irCommand);
            var result = await Requester.RequestAsync(req);
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);

            Logger.Info($"BlastIrAsync Task Done. result: {isSuccess}");
            return new ApiResult(isSuccess, FailedReason.NoReason);
        }

        /// <summary>
        /// Returns only the state string, which is empty if the reply has no AirconState. The
        /// success flag is read and logged but not returned, so callers cannot tell a failure from
        /// an empty state.
        /// </summary>
        public async Task<string> GetAirconStateAsync()
        {
            Logger.Info($"GetAirconState.");

            var req = new GetAirconStateParam(Codeset);
            var result = await Requester.RequestAsync(req);
            bool isSuccess = false;
            result.ReadProperty(PropertyKey.Result, ref isSuccess);

            var airconState = string.Empty;
            result.ReadProperty(IrPropertyKey.AirconState, ref airconState);

            Logger.Info($"GetAirconStateAsync Task Done. result: {isSuccess}, airconState: {airconState}");
            return airconState;
        }

        void RetrieveEndpoint(Endpoint endpoint)
        {
            // Id and Codeset come from the same endpoint key, so they always match after
            // construction.
            Id = endpoint.GetExtraData(IrPropertyKey.Codeset);
            Codeset = endpoint.GetExtraData(IrPropertyKey.Codeset);
            Name = endpoint.GetExtraData(IrPropertyKey.Name);

            Logger.Info("device type from endpoint : " + endpoint.GetExtraData(IrPropertyKey.DeviceType));
            DeviceType = IrUtil.ConvertStringToType(endpoint.GetExtraData(IrPropertyKey.DeviceType));

            DetectionType = endpoint.GetExtraData(IrPropertyKey.DetectionType);
            Visible = endpoint.GetExtraDataBool(IrPropertyKey.Visible);
            // Casts the raw integer without checking it. As with Device's flags, a missing key
            // gives whatever GetExtraDataInt returns.
            ControlState = (IrControlState)endpoint.GetExtraDataInt(IrPropertyKey.ControlState);
            Index = endpoint.GetExtraDataInt(IrPropertyKey.DeviceIndex);
        }

        public override string ToString() => $"{{ServiceType:{ServiceType}, Id:{Id}, Codeset:{Codeset}, Name:{Name}, DeviceType:{DeviceType}, DetectionType:{DetectionType}, Visible:{Visible}, ControlState:{ControlState}, Index:{Index}, Registered:{Registered}}}";
        /// <summary>
        /// Compares codeset, name, device type, visibility, registration and detection type only.
        /// Two entries that differ just in ControlState, Index or Id are treated as equal. A null
        /// or non-Ir argument gives false, because each lifted comparison is then against null.
        /// </summary>
        public override bool Equals(object obj)
        {
            Ir compareTarget = obj as Ir;

            return Codeset == compareTarget?.Codeset
                && Name == compareTarget?.Name
                && DeviceType == compareTarget?.DeviceType
                && Visible == compareTarget?.Visible
                && Registered == compareTarget?.Registered
                && DetectionType == compareTarget?.DetectionType;
        }
    }
}
