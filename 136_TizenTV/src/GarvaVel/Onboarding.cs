using System;
using Newtonsoft.Json;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// This class is to supply parameter to start ir onboarding.
    /// </summary>
    public class IrDeviceParam
    {
        /// <summary>
        /// Get or set device codeset.
        /// </summary>
        public string Codeset
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set device display name.
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set device type.
        /// </summary>
        public string DeviceType
        {
            get;
            set;
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so ToString and callers never see null
        /// unless it is set explicitly.
        /// </summary>
        public string DetectionType { get; set; } = String.Empty;

        /// <summary>
        /// Hidden by default; the caller must opt in to make the device visible.
        /// </summary>
        public bool Visible { get; set; } = false;

        /// <summary>
        /// Get or set the state of the controler
        /// </summary>
        public int ControlState
        {
            // Defaults to 0 when not set, because int has no unset value.
            get;
            set;
        }

        /// <summary>
        /// Get or set the index of MVNO device
        /// </summary>
        public int Index
        {
            // Defaults to 0, which cannot be told apart from a real first index.
            get;
            set;
        }

        /// <summary>
        /// Show MVNO Ir device information for debug
        /// </summary>
        public override string ToString()
            => $"{{Codeset:{Codeset}, Name:{Name}, DeviceType:{DeviceType}, DetectionType:{DetectionType}, Visible:{Visible}, ControlState:{ControlState}, Index:{Index}}}";
    }

    /// <summary>
    /// This is base class that receives onboarding related information.
    /// Each actual onboarding parameter is used by inheriting this type.
    /// </summary>
    public class OnboardingParam
    {
        /// <summary>
        /// Constructor of OnboardingParam class.
        /// </summary>
        /// <param name="type">The type of onboarding</param>
        public OnboardingParam(OnboardingType type)
        {
            // The type is settable later as well, so it can drift from the concrete subclass that
            // was built.
            this.Type = type;
        }

        /// <summary>
        /// Get or set the type of onboarding.
        /// </summary>
        public OnboardingType Type
        {
            get;
            set;
        }
    }

    /// <summary>
    /// This class is to supply parameter to finish ir onboarding.
    /// </summary>
    public class IrOnboardingParam : OnboardingParam
    {
        /// <summary>
        /// Constructor of IrOnboardingParam.
        /// </summary>
        /// <param name="type">The type of onboarding</param>
        public IrOnboardingParam(OnboardingType type) : base(type)
        {
        }

        /// <summary>
        /// Get or set device codeset.
        /// </summary>
        public string Codeset
        {
            // Passed together with BrandName and DeviceType to finish IR onboarding; nothing here
            // checks that they are present.
            get;
            set;
        }

        /// <summary>
        /// Get or set Brand name.
        /// </summary>
        public string BrandName
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set device type.
        /// </summary>
        public IrDeviceType DeviceType
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set device display name.
        /// </summary>
        public string DisplayName
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set the parent device Id.
        /// </summary>
        public string ParentId
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set the device room Id.
        /// </summary>
        public string RoomId
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set the airConditione state json.
        /// </summary>
        public string AirconStateJson
        {
            // Raw JSON text, stored without parsing or validation.
            get;
            set;
        }

        /// <summary>
        /// Show Ir device information for debug
        /// </summary>
        public override string ToString()
            => $"{{Codeset:{Codeset}, BrandName:{BrandName}, DeviceType:{DeviceType}, DisplayName:{DisplayName}, ParentId:{ParentId}, RoomId:{RoomId}, AirconStateJson:{AirconStateJson}}}";
    }
}
