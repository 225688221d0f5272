using System;
using System.Collections.Generic;

namespace Tizen.TV.GarvaVel
{
    /// <summary>
    /// This class is for Execution API result.
    /// </summary>
    public class ApiResult
    {
        /// <summary>
        /// Constructor of ApiResult.
        /// </summary>
        /// <param name="isSuccess">Succeeded execute or not</param>
        /// <param name="reason">ApiResult of the reason for the failure.</param>
        public ApiResult(bool isSuccess, FailedReason reason = FailedReason.NoReason)
        {
            // When reason is omitted it defaults to NoReason, even if isSuccess is false.
            this.IsSuccess = isSuccess;
            this.Reason = reason;
        }

        /// <summary>
        /// Succeeded execute or not
        /// </summary>
        public bool IsSuccess { get; }

        /// <summary>
        /// ApiResult of the reason for the failure.
        /// </summary>
        public FailedReason Reason { get; }
    }

    /// <summary>
    /// This class is for Favorite Migration status.
    /// </summary>
    public class FavoriteMigrationStatusResult
    {
        /// <summary>
        /// Succeeded execute or not
        /// </summary>
        public Boolean Result { get; set; }

        /// <summary>
        /// migration is done or not
        /// </summary>
        public Boolean IsMigrated { get; set; }

        /// <summary>
        /// location id
        /// </summary>
        public string LocationId { get; set; }

        /// <summary>
        /// last update date
        /// </summary>
        public string LastUpdatedDate { get; set; }

        /// <summary>
        /// device model
        /// </summary>
        public string DeviceModel { get; set; }
    }


    /// <summary>
    /// This class is for Create mode result.
    /// </summary>
    public class CreateModeResult
    {
        /// <summary>
        /// Constructor of CreateModeResult.
        /// </summary>
        /// <param name="isSuccess">Succeeded execute or not</param>
        /// <param name="jsonData">Success json data</param>
        public CreateModeResult(bool isSuccess, string jsonData)
        {
            this.IsSuccess = isSuccess;
            // The JSON is kept as raw text and not parsed; it may be null or empty on failure.
            this.JsonData = jsonData;
        }

        /// <summary>
        /// Succeeded execute or not
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Success json data
        /// </summary>
        public string JsonData { get; set; }
    }

    /// <summary>
    /// This class is for Get Hub information result.
    /// </summary>
    public class GetHubInfoResult
    {
        /// <summary>
        /// Hub information json
        /// </summary>
        public string HubInfoJson { get; set; }
    }

    /// <summary>
    /// This class is for Get device icon information result.
    /// </summary>
    public class GetDeviceIconResult
    {
        /// <summary>
        /// Device icon information json
        /// </summary>
        public string IconInfoJson { get; set; }
    }

    /// <summary>
    /// This class is for Get scene icon information result.
    /// </summary>
    public class GetSceneIconResult
    {
        /// <summary>
        /// Constructor of GetSceneIconResult.
        /// </summary>
        /// <param name="isSuccess">Succeeded execute or not</param>
        /// <param name="iconInfoJson">Success icon info json data</param>
        public GetSceneIconResult(bool isSuccess, string iconInfoJson)
        {
            this.IsSuccess = isSuccess;
            // The icon JSON is stored unparsed.
            this.IconInfoJson = iconInfoJson;
        }

        /// <summary>
        /// Succeeded execute or not
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Scene icon information json
        /// </summary>
        public string IconInfoJson { get; set; }
    }

    /// <summary>
    /// This class is for Get camera streaming URL result.
    /// </summary>
    public class GetCameraStreamingUrlResult
    {
        /// <summary>
        /// Streaming URL to receive streaming camera
        /// </summary>
        public string StreamingUrl { get; set; }

        /// <summary>
        /// Access Token
        /// </summary>
        public string AccessToken { get; set; }
    }

    /// <summary>
    /// This class is for Get Refrigerator innerview URL result.
    /// </summary>
    public class GetRefrigeratorInnerviewUrlResult
    {
        /// <summary>
        /// Update success
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// URL to receive innerview from refrigerator
        /// </summary>
        public string InnerviewUrl { get; set; }

        /// <summary>
        /// Datetime of received data
        /// </summary>
        public string Datetime { get; set; }
    }

    /// <summary>
    /// This class is for Update Hub device discovery result.
    /// </summary>
    public class HubDeviceDiscoveryResult
    {
        /// <summary>
        /// Update success
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Hub ID
        /// </summary>
        public string HubId { get; set; }
    }

    /// <summary>
    /// This class is for Camera nontification result.
    /// </summary>
    public class CameraNotificationResult
    {
        /// <summary>
        /// Setting notification success
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Device ID
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Noti setting type (subscribe, unsubscribe)
        /// </summary>
        public CameraNotiType NotiType { get; set; }
    }

    /// <summary>
    /// This class is for notification setting result.
    /// </summary>
    public class SetNotificationResult
    {
        /// <summary>
        /// Get input success
        /// </summary>
        public bool IsSuccess
        {
            // Defaults to false until it is set, so an unset result reads as failure.
            get; set;
        }
    }

    /// <summary>
    /// This class is for notification resutl.
    /// </summary>
    public class GetNotificationResult
    {
        /// <summary>
        /// Constructor of GetNotificationResult.
        /// </summary>
        /// <param name="isSuccess">Succeeded execute or not</param>
        /// <param name="pushProvider">Push provider</param>
        /// <param name="pushRegId">Push registration Id</param>
        /// <param name="pushAppId">Push application Id</param>
        /// <param name="locale">Locale</param>
        public GetNotificationResult(bool isSuccess, string pushProvider, string pushRegId, string pushAppId, string locale)
        {
            // All five values are fixed at construction, as the properties are get-only.
            this.IsSuccess = isSuccess;
            this.PushProvider = pushProvider;
            this.PushRegId = pushRegId;
            this.PushAppId = pushAppId;
            this.Locale = locale;
        }

        /// <summary>
        /// Succeeded execute or not
        /// </summary>
        public bool IsSuccess { get; }

        /// <summary>
        /// Push provider
        /// </summary>
        public string PushProvider { get; }

        /// <summary>
        /// Push registration id
        /// </summary>
        public string PushRegId { get; }

        /// <summary>
        /// Push application id
        /// </summary>
        public string PushAppId { get; }

        /// <summary>
        /// Locale of TV
        /// </summary>
        public string Locale { get; }
    }

    /// <summary>
    /// This class is setting notification status result.
    /// </summary>
    public class SetNotificationStatusResult
    {
        /// <summary>
        /// Set input success
        /// </summary>
        public bool IsSuccess
        {
            get; set;
        }
    }

    /// <summary>
    /// This class is notification status result.
    /// </summary>
    public class GetNotificationStatusResult
    {
        /// <summary>
        /// Get input success
        /// </summary>
        public bool IsSuccess
        {
            get; set;
        }

        /// <summary>
        /// Block device ids used to not send notification
        /// </summary>
        public List<string> BlockDeviceIds
        {
            // Null unless it is assigned, so callers must handle null as well as empty.
            get; set;
        }
    }

    /// <summary>
    /// This class is for Energy information search result.
    /// </summary>
    public class GetEnergyInfoResult
    {
        /// <summary>
        /// Get input success
        /// </summary>
        public bool IsSuccess
        {
            // Defaults to false when it is not assigned.
            get; set;
        }

        /// <summary>
        /// InstalledAppId
        /// </summary>
        public string InstalledAppId { get; set; }

        /// <summary>
        /// Energy information
        /// </summary>
        public string EnergyInfoJson { get; set; }
    }

    /// <summary>
    /// This class is for Get information result.
    /// </summary>
    public class GetInfoResult
    {
        /// <summary>
        /// Constructor of GetInfoResult.
        /// </summary>
        /// <param name="isSuccess">Succeeded execute or not</param>
        /// <param name="installedAppId">InstalledAppId</param>
        /// <param name="jsonData">Get success json data</param>
        public GetInfoResult(bool isSuccess, string installedAppId, string jsonData)
        {
            // Unlike ApiResult, these properties have public setters and can be changed after
            // construction.
            this.IsSuccess = isSuccess;
            this.InstalledAppId = installedAppId;
            this.JsonData = jsonData;
        }

        /// <summary>
        /// Succeeded execute or not
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// InstalledAppId
        /// </summary>
        public string InstalledAppId { get; set; }

        /// <summary>
        /// Get success json data
        /// </summary>
        public string JsonData { get; set; }
    }

    /// <summary>
    /// This class is for Onboarding result.
    /// </summary>
    public class OnboardingResult
    {
        /// <summary>
        /// Constructor for OnboardingResult.
        /// </summary>
        /// <param name="type">The type of onboarding</param>
        /// <param name="isSuccess">Onboarding result</param>
        public OnboardingResult(OnboardingType type, bool isSuccess)
        {
            // Immutable; IrOnboardingResult adds the codeset and device id on top.
            this.OnboardingType = type;
            this.IsSuccess = isSuccess;
        }

        /// <summary>
        /// The type of onboarding
        /// </summary>
        public OnboardingType OnboardingType { get; }

        /// <summary>
        /// Onboarding result
        /// </summary>
        public bool IsSuccess { get; }
    }

    /// <summary>
    /// This class is for IrOnboarding result.
    /// </summary>
    public class IrOnboardingResult : OnboardingResult
    {
        /// <summary>
        /// Constructor for IrOnboardingResult.
        /// </summary>
        /// <param name="type">The type of onboarding</param>
        /// <param name="isSuccess">Onboarding result</param>
        /// <param name="codeset">Onboarded codeset</param>
        /// <param name="deviceId">Onboarded device id</param>
        public IrOnboardingResult(OnboardingType type, bool isSuccess, string codeset, string deviceId) : base(type, isSuccess)
        {
            // Both strings are stored as given; on failure they may be null.
            this.Codeset = codeset;
            this.DeviceId = deviceId;
        }

        /// <summary>
        /// Onboarded codeset
        /// </summary>
        public string Codeset { get; }

        /// <summary>
        ///  Onboarded device id
        /// </summary>
        public string DeviceId { get; }

        /// <summary>
        /// Show IrOnboardingResult for debug
        /// </summary>
        public override String ToString()
            => $"{{IsSuccess:{IsSuccess}, OnboardingType:{OnboardingType}, Codeset:{Codeset}, DeviceId:{DeviceId}}}";
    }

    /// <summary>
    /// This class is for Get lock and unlock information result result.
    /// </summary>
    public class GetWifiUserSettingResult
    {
        /// <summary>
        /// Constructor for GetWifiUserSettingResult.
        /// </summary>
        /// <param name="isSuccess">get result</param>
        /// <param name="type">user setting type</param>
        public GetWifiUserSettingResult(bool isSuccess, WifiLockerUserSettingType type)
        {
            this.IsSuccess = isSuccess;
            // A type is always stored, even when isSuccess is false.
            this.Type = type;
        }

        /// <summary>
        /// get result
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// lock and unlock information json type received
        /// </summary>
        public WifiLockerUserSettingType Type { get; set; }
    }

    /// <summary>
    /// This class is for get device capaility status result.
    /// </summary>
    public class GetCapabilityStatusResult
    {
        /// <summary>
        /// Constructor for GetCapabilityStatusResult.
        /// </summary>
        /// <param name="isSuccess">Get device capaility status success or not</param>
        /// <param name="deviceId">Device id of the device</param>
        /// <param name="jsonData">Get success json data</param>
        public GetCapabilityStatusResult(bool isSuccess, string deviceId, string jsonData)
        {
            this.IsSuccess = isSuccess;
            this.DeviceId = deviceId;
            // The JSON is kept as raw text.
            this.JsonData = jsonData;
        }

        /// <summary>
        /// Get device capaility status result
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Device id of the device
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Capability status json data
        /// </summary>
        public string JsonData { get; set; }
    }

    /// <summary>
    /// This class is for execute device command result.
    /// </summary>
    public class ExecuteCommandResult
    {
        /// <summary>
        /// Constructor for ExecuteCommandResult.
        /// </summary>
        /// <param name="isSuccess">Execute device command success or not</param>
        /// <param name="deviceId">Device id of the device</param>
        /// <param name="jsonData">Execute success json data</param>
        public ExecuteCommandResult(bool isSuccess, string deviceId, string jsonData)
        {
            this.IsSuccess = isSuccess;
            this.DeviceId = deviceId;
            // Holds the raw response JSON for the device command.
            this.JsonData = jsonData;
        }

        /// <summary>
        /// Execute device command result
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Device id of the device
        /// </summary>
        public string DeviceId { get; set; }

        /// <summary>
        /// Execute device command json data
        /// </summary>
        public string JsonData { get; set; }
    }

    /// <summary>
    /// This class is for set locksmith key value result.
    /// </summary>
    public class LocksmithKeyValueResult
    {
        /// <summary>
        /// Constructor for LocksmithKeyValueResult.
        /// </summary>
        /// <param name="isSuccess">Set locksmith key value success or not</param>
        /// <param name="jsonData">Execute success json data</param>
        public LocksmithKeyValueResult(bool isSuccess, string jsonData)
        {
            this.IsSuccess = isSuccess;
            // The JSON is stored unparsed.
            this.JsonData = jsonData;
        }

        /// <summary>
        /// Set locksmith key value result
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// Set locksmith key value json data
        /// </summary>
        public string JsonData { get; set; }
    }

    /// <summary>
    /// This class is use to notify result of Server environment settings
    /// </summary>
    public class SetServerEnvResult
    {
        /// <summary>
        /// Constructor for SetServerEnvResult.
        /// </summary>
        /// <param name="isChanged">Server environment is changed to new environment or not</param>
        public SetServerEnvResult(bool isChanged)
        {
            // False means the environment was not changed to the new one.
            this.IsChanged = isChanged;
        }

        /// <summary>
        /// Server environment is changed or not
        /// </summary>
        public bool IsChanged { get; }
    }
}
