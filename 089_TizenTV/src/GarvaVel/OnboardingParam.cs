/*
 * Holds the inputs for an onboarding request: the base class keeps only the OnboardingType, and
 * IrOnboardingParam adds settable codeset, brand, device type, naming, parent, room and
 * aircon-state JSON fields.
 */
namespace Tizen.TV.GarvaVel
{
    public class OnboardingParam
    {
        public OnboardingType Type {get; set;}

        public OnboardingParam(OnboardingType type)
        {
            Type = type;
        }
    }

    public class IrOnboardingParam : OnboardingParam
    {
        public string Codeset {get; set;}

        public string BrandName {get; set;}

        public IrDeviceType DeviceType {get; set;}

        public string DisplayName {get; set;}

        public string ParentId {get; set;}

        public string RoomId {get; set;}

        public string AirconStateJson {get; set;}

        /// <summary>
        /// Only Type is set here; the other properties stay null, or default for DeviceType, until
        /// the caller assigns them.
        /// </summary>
        public IrOnboardingParam(OnboardingType type) : base(type) 
        {
        }

        public override string ToString()
        {
            return $"{{Codeset:{Codeset}, BrandName:{BrandName}, DeviceType:{DeviceType}, DisplayName:{DisplayName}, ParentId:{ParentId}, RoomId:{RoomId}, AirconStateJson:{AirconStateJson}}}";
        }
    }
}
